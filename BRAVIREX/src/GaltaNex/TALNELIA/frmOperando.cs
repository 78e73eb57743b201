using System;
using System.Windows.Forms;
using LADDERDEFS;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Operandos de uma instrução do ladder, para inserir ou alterar: mostra só os campos do tipo
	/// da instrução. Com OpCode NULL edita o cabeçalho da linha (label e descrição).
	/// </summary>
	public class frmOperando : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInstr;
		private System.Windows.Forms.ComboBox cboInstr;
		private System.Windows.Forms.Label lblTipo;
		private System.Windows.Forms.ComboBox cboTipo;
		private System.Windows.Forms.Label lblEndr;
		private TextEndrHexa txtEndr;
		private System.Windows.Forms.Label lblEndrDest;
		private TextEndrHexa txtEndrDest;
		private System.Windows.Forms.Label lblConst;
		private System.Windows.Forms.NumericUpDown nudConst;
		private System.Windows.Forms.Label lblPontos;
		private System.Windows.Forms.NumericUpDown nudPontos;
		private System.Windows.Forms.Label lblPreset;
		private System.Windows.Forms.NumericUpDown nudPreset;
		private System.Windows.Forms.Label lblEfetivo;
		private System.Windows.Forms.NumericUpDown nudEfetivo;
		private System.Windows.Forms.Label lblLabel;
		private System.Windows.Forms.NumericUpDown nudLabel;
		private System.Windows.Forms.Label lblDescr;
		private System.Windows.Forms.TextBox txtDescr;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// valores dos campos: postos antes de Mostra, lidos depois do OK
		public TOpCode OpCode;					// instrução; NULL: cabeçalho da linha
		public short Tipo;						// tipo (valor do enum do tipo da instrução)
		public int Endr;						// endereço; origem no MOV, destino nos MOVK
		public int EndrDest;					// destino do MOV
		public int VConst;						// constante dos MOVK
		public int NumPontos;					// pontos da SEL, INA e OUTA
		public int Preset;
		public int Efetivo;
		public int NLabel;						// label do JMP, ladder do CALL, label da linha
		public string Descr;					// descrição da linha
		private TOpCode[] opcodes;				// instruções que se pode escolher
		private bool faltera;					// instrução já existe: não muda o número de pontos

		public frmOperando()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInstr = new System.Windows.Forms.Label();
			this.cboInstr = new System.Windows.Forms.ComboBox();
			this.lblTipo = new System.Windows.Forms.Label();
			this.cboTipo = new System.Windows.Forms.ComboBox();
			this.lblEndr = new System.Windows.Forms.Label();
			this.txtEndr = new GaltaNex.TALNELIA.TextEndrHexa();
			this.lblEndrDest = new System.Windows.Forms.Label();
			this.txtEndrDest = new GaltaNex.TALNELIA.TextEndrHexa();
			this.lblConst = new System.Windows.Forms.Label();
			this.nudConst = new System.Windows.Forms.NumericUpDown();
			this.lblPontos = new System.Windows.Forms.Label();
			this.nudPontos = new System.Windows.Forms.NumericUpDown();
			this.lblPreset = new System.Windows.Forms.Label();
			this.nudPreset = new System.Windows.Forms.NumericUpDown();
			this.lblEfetivo = new System.Windows.Forms.Label();
			this.nudEfetivo = new System.Windows.Forms.NumericUpDown();
			this.lblLabel = new System.Windows.Forms.Label();
			this.nudLabel = new System.Windows.Forms.NumericUpDown();
			this.lblDescr = new System.Windows.Forms.Label();
			this.txtDescr = new System.Windows.Forms.TextBox();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudConst)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPontos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPreset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEfetivo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudLabel)).BeginInit();
			this.SuspendLayout();
			// 
			// lblInstr
			// 
			this.lblInstr.Name = "lblInstr";
			this.lblInstr.Size = new System.Drawing.Size(100, 20);
			this.lblInstr.Text = "Instrução:";
			// 
			// cboInstr
			// 
			this.cboInstr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboInstr.Name = "cboInstr";
			this.cboInstr.Size = new System.Drawing.Size(200, 21);
			this.cboInstr.TabIndex = 0;
			this.cboInstr.SelectedIndexChanged += new System.EventHandler(this.cboInstr_SelectedIndexChanged);
			// 
			// lblTipo
			// 
			this.lblTipo.Name = "lblTipo";
			this.lblTipo.Size = new System.Drawing.Size(100, 20);
			this.lblTipo.Text = "Tipo:";
			// 
			// cboTipo
			// 
			this.cboTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTipo.Name = "cboTipo";
			this.cboTipo.Size = new System.Drawing.Size(200, 21);
			this.cboTipo.TabIndex = 1;
			this.cboTipo.SelectedIndexChanged += new System.EventHandler(this.cboTipo_SelectedIndexChanged);
			// 
			// lblEndr
			// 
			this.lblEndr.Name = "lblEndr";
			this.lblEndr.Size = new System.Drawing.Size(100, 20);
			this.lblEndr.Text = "Endereço:";
			// 
			// txtEndr
			// 
			this.txtEndr.fMostraLetra = true;
			this.txtEndr.Name = "txtEndr";
			this.txtEndr.Size = new System.Drawing.Size(80, 21);
			this.txtEndr.TabIndex = 2;
			// 
			// lblEndrDest
			// 
			this.lblEndrDest.Name = "lblEndrDest";
			this.lblEndrDest.Size = new System.Drawing.Size(100, 20);
			this.lblEndrDest.Text = "Destino:";
			// 
			// txtEndrDest
			// 
			this.txtEndrDest.fMostraLetra = true;
			this.txtEndrDest.Name = "txtEndrDest";
			this.txtEndrDest.Size = new System.Drawing.Size(80, 21);
			this.txtEndrDest.TabIndex = 3;
			// 
			// lblConst
			// 
			this.lblConst.Name = "lblConst";
			this.lblConst.Size = new System.Drawing.Size(100, 20);
			this.lblConst.Text = "Constante:";
			// 
			// nudConst
			// 
			this.nudConst.Name = "nudConst";
			this.nudConst.Size = new System.Drawing.Size(100, 21);
			this.nudConst.TabIndex = 4;
			// 
			// lblPontos
			// 
			this.lblPontos.Name = "lblPontos";
			this.lblPontos.Size = new System.Drawing.Size(100, 20);
			this.lblPontos.Text = "Pontos:";
			// 
			// nudPontos
			// 
			this.nudPontos.Minimum = new decimal(1);
			this.nudPontos.Maximum = new decimal(CONST.KMAXPONTOS);
			this.nudPontos.Name = "nudPontos";
			this.nudPontos.Size = new System.Drawing.Size(60, 21);
			this.nudPontos.TabIndex = 5;
			// 
			// lblPreset
			// 
			this.lblPreset.Name = "lblPreset";
			this.lblPreset.Size = new System.Drawing.Size(100, 20);
			this.lblPreset.Text = "Preset:";
			// 
			// nudPreset
			// 
			this.nudPreset.Maximum = new decimal(65535);
			this.nudPreset.Name = "nudPreset";
			this.nudPreset.Size = new System.Drawing.Size(100, 21);
			this.nudPreset.TabIndex = 6;
			// 
			// lblEfetivo
			// 
			this.lblEfetivo.Name = "lblEfetivo";
			this.lblEfetivo.Size = new System.Drawing.Size(100, 20);
			this.lblEfetivo.Text = "Efetivo:";
			// 
			// nudEfetivo
			// 
			this.nudEfetivo.Maximum = new decimal(65535);
			this.nudEfetivo.Name = "nudEfetivo";
			this.nudEfetivo.Size = new System.Drawing.Size(100, 21);
			this.nudEfetivo.TabIndex = 7;
			// 
			// lblLabel
			// 
			this.lblLabel.Name = "lblLabel";
			this.lblLabel.Size = new System.Drawing.Size(100, 20);
			this.lblLabel.Text = "Label:";
			// 
			// nudLabel
			// 
			this.nudLabel.Maximum = new decimal(32767);
			this.nudLabel.Name = "nudLabel";
			this.nudLabel.Size = new System.Drawing.Size(100, 21);
			this.nudLabel.TabIndex = 8;
			// 
			// lblDescr
			// 
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size(100, 20);
			this.lblDescr.Text = "Descrição:";
			// 
			// txtDescr
			// 
			this.txtDescr.Name = "txtDescr";
			this.txtDescr.Size = new System.Drawing.Size(300, 21);
			this.txtDescr.TabIndex = 9;
			// 
			// cmdOk
			// 
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(100, 24);
			this.cmdOk.TabIndex = 10;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(100, 24);
			this.cmdCancel.TabIndex = 11;
			this.cmdCancel.Text = "Cancela";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// frmOperando
			// 
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(436, 300);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdCancel,
																		  this.cmdOk,
																		  this.txtDescr,
																		  this.lblDescr,
																		  this.nudLabel,
																		  this.lblLabel,
																		  this.nudEfetivo,
																		  this.lblEfetivo,
																		  this.nudPreset,
																		  this.lblPreset,
																		  this.nudPontos,
																		  this.lblPontos,
																		  this.nudConst,
																		  this.lblConst,
																		  this.txtEndrDest,
																		  this.lblEndrDest,
																		  this.txtEndr,
																		  this.lblEndr,
																		  this.cboTipo,
																		  this.lblTipo,
																		  this.cboInstr,
																		  this.lblInstr});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOperando";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.nudConst)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPontos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPreset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEfetivo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudLabel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Mostra os campos da instrução escolhida e retorna true se OK. opcodes são as instruções
		/// que se pode escolher; começa escolhida a de OpCode, ou a primeira. faltera: a instrução já
		/// está na linha, e o número de pontos não muda.
		/// </summary>
		public bool Mostra(string titulo, bool faltera, params TOpCode[] opcodes)
		{
			Text = titulo;
			this.faltera = faltera;
			this.opcodes = opcodes;
			cboInstr.Items.Clear();
			foreach (TOpCode opc in opcodes)
				cboInstr.Items.Add(NomeInstr(opc));
			int i = Array.IndexOf(opcodes, OpCode);
			// muda o OpCode e arruma os campos, com os valores de entrada
			cboInstr.SelectedIndex = (i < 0 ? 0 : i);
			nudConst.Value = Math.Min(VConst & 0xFFFF, nudConst.Maximum);
			nudPontos.Value = Math.Min(Math.Max(NumPontos, 1), CONST.KMAXPONTOS);
			nudPreset.Value = Preset & 0xFFFF;
			nudEfetivo.Value = Efetivo & 0xFFFF;
			nudLabel.Value = Math.Max(NLabel, nudLabel.Minimum);
			txtDescr.Text = Descr;
			if (ShowDialog() != DialogResult.OK)
				return false;

			Tipo = (cboTipo.SelectedItem == null ? (short)0 : Convert.ToInt16(cboTipo.SelectedItem));
			Endr = txtEndr.ValHex;
			EndrDest = txtEndrDest.ValHex;
			VConst = GBL.ValorNud(nudConst);
			NumPontos = GBL.ValorNud(nudPontos);
			Preset = GBL.ValorNud(nudPreset);
			Efetivo = GBL.ValorNud(nudEfetivo);
			NLabel = GBL.ValorNud(nudLabel);
			Descr = txtDescr.Text;
			return true;
		}

		// nome da instrução na escolha
		private static string NomeInstr(TOpCode opc)
		{
			switch (opc)
			{
				case TOpCode.SEL: return "SEL - seletora";
				case TOpCode.INA: return "INA - entrada analógica";
				case TOpCode.OUTA: return "OUTA - saída analógica";
				case TOpCode.MOVKW: return "MOVKW - constante para word";
				case TOpCode.MOVKB: return "MOVKB - constante para byte";
				case TOpCode.MOV: return "MOV - entre registradores";
				default: return opc.ToString();
			}
		}

		// tipos da instrução; null se ela não tem tipo
		private static Array Tipos(TOpCode opc)
		{
			switch (opc)
			{
				case TOpCode.CTT: return Enum.GetValues(typeof(TCTTNANF));
				case TOpCode.OUT: return new TTipoOUT[] { TTipoOUT.OUTP, TTipoOUT.MONU, TTipoOUT.MOND, TTipoOUT.FLIP, TTipoOUT.OSET, TTipoOUT.ORST };
				case TOpCode.TMRCTD: return Enum.GetValues(typeof(TTmrCtd));
				case TOpCode.JMPCALL: return Enum.GetValues(typeof(TJmpCall));
				default: return null;
			}
		}

		// outra instrução escolhida: seus tipos, seu endereço e seus campos
		private void cboInstr_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// o endereço já escrito passa para a outra instrução
			if (Visible)
			{
				Endr = txtEndr.ValHex;
				EndrDest = txtEndrDest.ValHex;
			}
			OpCode = opcodes[cboInstr.SelectedIndex];
			cboTipo.Items.Clear();
			Array tipos = Tipos(OpCode);
			if (tipos != null)
			{
				foreach (object t in tipos)
				{
					cboTipo.Items.Add(t);
					if (Convert.ToInt16(t) == Tipo)
						cboTipo.SelectedIndex = cboTipo.Items.Count - 1;
				}
				// tipo que a instrução não tem (bobina INDEF do bloco): o primeiro
				if (cboTipo.SelectedIndex < 0)
					cboTipo.SelectedIndex = 0;
			}
			if (OpCode != TOpCode.NULL && OpCode != TOpCode.JMPCALL)
			{
				// endereço -1 (ainda não definido) começa em 0
				txtEndr.Opcode = OpCode;
				txtEndr.ValHex = Math.Max(Endr, 0);
				txtEndrDest.Opcode = OpCode;
				txtEndrDest.ValHex = Math.Max(EndrDest, 0);
			}
			nudConst.Maximum = (OpCode == TOpCode.MOVKB ? 255 : 65535);
			nudLabel.Minimum = (OpCode == TOpCode.NULL ? -1 : 0);
			Arruma();
		}

		private void cboTipo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Arruma();
		}

		// mostra só os campos da instrução, um abaixo do outro
		private void Arruma()
		{
			bool fmov = (OpCode == TOpCode.MOVKW || OpCode == TOpCode.MOVKB || OpCode == TOpCode.MOV);
			bool fpontos = (OpCode == TOpCode.SEL || OpCode == TOpCode.INA || OpCode == TOpCode.OUTA);
			bool fjmp = (OpCode == TOpCode.JMPCALL);
			object tipo = cboTipo.SelectedItem;
			bool fret = fjmp && tipo != null && ((TJmpCall)tipo == TJmpCall.RET || (TJmpCall)tipo == TJmpCall.RETC);
			bool fcall = fjmp && tipo != null && ((TJmpCall)tipo == TJmpCall.CALL || (TJmpCall)tipo == TJmpCall.CALLC);

			lblEndr.Text = (OpCode == TOpCode.MOV ? "Origem:" : fmov ? "Destino:" : "Endereço:");
			lblLabel.Text = (fcall ? "Ladder:" : OpCode == TOpCode.NULL ? "Label (-1 sem):" : "Label:");
			nudPontos.Enabled = !faltera;

			int y = 12;
			y = Linha(lblInstr, cboInstr, opcodes.Length > 1, y);
			y = Linha(lblTipo, cboTipo, cboTipo.Items.Count > 0, y);
			y = Linha(lblConst, nudConst, OpCode == TOpCode.MOVKW || OpCode == TOpCode.MOVKB, y);
			y = Linha(lblEndr, txtEndr, OpCode != TOpCode.NULL && !fjmp, y);
			y = Linha(lblEndrDest, txtEndrDest, OpCode == TOpCode.MOV, y);
			y = Linha(lblPontos, nudPontos, fpontos, y);
			y = Linha(lblPreset, nudPreset, OpCode == TOpCode.TMRCTD, y);
			y = Linha(lblEfetivo, nudEfetivo, OpCode == TOpCode.TMRCTD, y);
			y = Linha(lblLabel, nudLabel, OpCode == TOpCode.NULL || (fjmp && !fret), y);
			y = Linha(lblDescr, txtDescr, OpCode == TOpCode.NULL, y);
			// a descrição da linha pede a janela mais larga
			int largura = (OpCode == TOpCode.NULL ? 436 : 336);
			cmdOk.Location = new System.Drawing.Point(largura / 2 - 108, y + 8);
			cmdCancel.Location = new System.Drawing.Point(largura / 2 + 8, y + 8);
			ClientSize = new System.Drawing.Size(largura, y + 44);
		}

		// põe o rótulo e o campo na altura y se visíveis; retorna a altura da linha seguinte
		private static int Linha(Control lbl, Control campo, bool fvisivel, int y)
		{
			lbl.Visible = fvisivel;
			campo.Visible = fvisivel;
			if (!fvisivel)
				return y;
			lbl.Location = new System.Drawing.Point(12, y + 3);
			campo.Location = new System.Drawing.Point(120, y);
			return y + 28;
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
