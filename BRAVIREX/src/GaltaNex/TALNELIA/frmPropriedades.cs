/*
 * Edits the open project's description, CPU model and baud rate, and HMI model and password. The
 * constructor builds the controls and then copies the current values from GBL.Prj into them, and
 * nothing is written back until OK. OK copies every field back to GBL.Prj. When the CPU model
 * differs, it also reloads the PLC address configuration and reinitializes each ladder with the
 * new range. Cancel closes through its DialogResult and leaves the project untouched.
 */
using System;
using System.Windows.Forms;
using COMMDRIVER;
using LADDER;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Propriedades do projeto: descrição, modelo e baud rate da CPU, modelo e senha da IHM.
	/// </summary>
	public class frmPropriedades : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDescr;
		private System.Windows.Forms.TextBox txtDescr;
		private System.Windows.Forms.Label lblModeloCPU;
		private ListModelosCPU lstModeloCPU;
		private System.Windows.Forms.Label lblBaudRate;
		private System.Windows.Forms.ComboBox cboBaudRate;
		private System.Windows.Forms.Label lblModeloIHM;
		private ListModelosIHM lstModeloIHM;
		private System.Windows.Forms.Label lblSenha;
		private System.Windows.Forms.NumericUpDown nudSenha;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmPropriedades()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must run after InitializeComponent, because it fills controls that exist only once
			// that call has created them.
			InicializaFRM();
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
			this.lblDescr = new System.Windows.Forms.Label();
			this.txtDescr = new System.Windows.Forms.TextBox();
			this.lblModeloCPU = new System.Windows.Forms.Label();
			this.lstModeloCPU = new ListModelosCPU();
			this.lblBaudRate = new System.Windows.Forms.Label();
			this.cboBaudRate = new System.Windows.Forms.ComboBox();
			this.lblModeloIHM = new System.Windows.Forms.Label();
			this.lstModeloIHM = new ListModelosIHM();
			this.lblSenha = new System.Windows.Forms.Label();
			this.nudSenha = new System.Windows.Forms.NumericUpDown();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudSenha)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDescr
			// 
			this.lblDescr.Location = new System.Drawing.Point(12, 16);
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size(130, 16);
			this.lblDescr.TabIndex = 10;
			this.lblDescr.Text = "Descrição:";
			// 
			// txtDescr
			// 
			this.txtDescr.Location = new System.Drawing.Point(150, 12);
			this.txtDescr.Name = "txtDescr";
			this.txtDescr.Size = new System.Drawing.Size(250, 21);
			this.txtDescr.TabIndex = 0;
			this.txtDescr.Text = "";
			// 
			// lblModeloCPU
			// 
			this.lblModeloCPU.Location = new System.Drawing.Point(12, 46);
			this.lblModeloCPU.Name = "lblModeloCPU";
			this.lblModeloCPU.Size = new System.Drawing.Size(130, 16);
			this.lblModeloCPU.TabIndex = 11;
			this.lblModeloCPU.Text = "Modelo da CPU:";
			// 
			// lstModeloCPU
			// 
			this.lstModeloCPU.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstModeloCPU.Location = new System.Drawing.Point(150, 42);
			this.lstModeloCPU.Name = "lstModeloCPU";
			this.lstModeloCPU.Size = new System.Drawing.Size(160, 21);
			this.lstModeloCPU.TabIndex = 1;
			// 
			// lblBaudRate
			// 
			this.lblBaudRate.Location = new System.Drawing.Point(12, 76);
			this.lblBaudRate.Name = "lblBaudRate";
			this.lblBaudRate.Size = new System.Drawing.Size(130, 16);
			this.lblBaudRate.TabIndex = 12;
			this.lblBaudRate.Text = "Baud rate da CPU:";
			// 
			// cboBaudRate
			// 
			this.cboBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBaudRate.Location = new System.Drawing.Point(150, 72);
			this.cboBaudRate.Name = "cboBaudRate";
			this.cboBaudRate.Size = new System.Drawing.Size(100, 21);
			this.cboBaudRate.TabIndex = 2;
			// 
			// lblModeloIHM
			// 
			this.lblModeloIHM.Location = new System.Drawing.Point(12, 106);
			this.lblModeloIHM.Name = "lblModeloIHM";
			this.lblModeloIHM.Size = new System.Drawing.Size(130, 16);
			this.lblModeloIHM.TabIndex = 13;
			this.lblModeloIHM.Text = "Modelo da IHM:";
			// 
			// lstModeloIHM
			// 
			this.lstModeloIHM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstModeloIHM.Location = new System.Drawing.Point(150, 102);
			this.lstModeloIHM.Name = "lstModeloIHM";
			this.lstModeloIHM.Size = new System.Drawing.Size(100, 21);
			this.lstModeloIHM.TabIndex = 3;
			// 
			// lblSenha
			// 
			this.lblSenha.Location = new System.Drawing.Point(12, 136);
			this.lblSenha.Name = "lblSenha";
			this.lblSenha.Size = new System.Drawing.Size(130, 16);
			this.lblSenha.TabIndex = 14;
			this.lblSenha.Text = "Senha da IHM:";
			// 
			// nudSenha
			// 
			this.nudSenha.Location = new System.Drawing.Point(150, 132);
			this.nudSenha.Maximum = new decimal(9999);
			this.nudSenha.Name = "nudSenha";
			this.nudSenha.Size = new System.Drawing.Size(100, 21);
			this.nudSenha.TabIndex = 4;
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(100, 172);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(100, 24);
			this.cmdOk.TabIndex = 5;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(212, 172);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(100, 24);
			this.cmdCancel.TabIndex = 6;
			this.cmdCancel.Text = "Cancela";
			// 
			// frmPropriedades
			// 
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(412, 210);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdCancel,
																		  this.cmdOk,
																		  this.nudSenha,
																		  this.lblSenha,
																		  this.lstModeloIHM,
																		  this.lblModeloIHM,
																		  this.cboBaudRate,
																		  this.lblBaudRate,
																		  this.lstModeloCPU,
																		  this.lblModeloCPU,
																		  this.txtDescr,
																		  this.lblDescr});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPropriedades";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Propriedades do Projeto";
			((System.ComponentModel.ISupportInitialize)(this.nudSenha)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// carrega os valores do projeto aberto
		private void InicializaFRM()
		{
			txtDescr.Text = GBL.Prj.Descr;
			lstModeloCPU.InicializaList();
			lstModeloCPU.CodSel = GBL.Prj.Cpu.CodModelo;
			// Items are added in KBaudRate order, so a combo index is also an index into
			// KBaudRate, which cmdOk_Click relies on when it writes the rate back.
			foreach (int baud in CommDefs.KBaudRate)
				cboBaudRate.Items.Add(baud.ToString());
			// um baud rate fora da lista fica sem seleção e não é alterado
			cboBaudRate.SelectedIndex = Array.IndexOf(CommDefs.KBaudRate, GBL.Prj.Cpu.BaudRate);
			lstModeloIHM.InicializaList();
			lstModeloIHM.CodSel = GBL.Prj.Ihm.CodModelo;
			// NumericUpDown rejects a Value outside 0..9999 with ArgumentOutOfRangeException, so a
			// stored password beyond that range stops the dialog from being built.
			nudSenha.Value = GBL.Prj.Ihm.Senha;
		}

		// passa os valores ao projeto; os setters marcam o projeto alterado quando o valor muda
		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			GBL.Prj.Descr = txtDescr.Text;
			// um novo modelo de CPU traz suas faixas de endereço, e os ladders passam a usá-las
			if (lstModeloCPU.CodSel != GBL.Prj.Cpu.CodModelo)
			{
				GBL.Prj.Cpu.CodModelo = lstModeloCPU.CodSel;
				// The new code is stored before Cpu.Modelo is read. ConfigPLC is reinitialized
				// before the loop, which then reads CfgPLC.Range for each ladder.
				ConfigPLC.Inicializa(GBL.Prj.Cpu.Modelo.Rng);
				foreach (Ladder lad in GBL.Prj.Ladders)
					lad.Inicializa(GBL.Prj.CfgPLC.Range);
			}
			if (cboBaudRate.SelectedIndex >= 0)
				GBL.Prj.Cpu.BaudRate = CommDefs.KBaudRate[cboBaudRate.SelectedIndex];
			GBL.Prj.Ihm.CodModelo = lstModeloIHM.CodSel;
			GBL.Prj.Ihm.Senha = GBL.ValorNud(nudSenha);
			DialogResult = DialogResult.OK;
		}
	}
}
