/*
 * Finds every use of one address, either contact/coil or timer/counter, across all lines of all
 * ladders in GBL.Prj, lists those uses and can rewrite them. Each list row keeps the ladder index,
 * line and position in its Tag. Selecting a row passes those values to the main window's
 * MostraInstr. Swapping and inverting walk every line through each ladder's RefCrz and then
 * relist, reselecting by row index. Changing the address type resets both address boxes to 0 and
 * clears the list, so rows of different types are never mixed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LADDER;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Referência cruzada: os usos de um endereço em todas as linhas de todos os ladders;
	/// troca o endereço em todos os usos ou inverte NA/NF dos contatos que o usam.
	/// </summary>
	public class frmRefCruzada : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton optCTTOUT;
		private System.Windows.Forms.RadioButton optTMRCTD;
		private System.Windows.Forms.Label lblEndr;
		private TextEndrHexa txtEndr;
		private System.Windows.Forms.Button cmdProcurar;
		private System.Windows.Forms.ListView lstUsos;
		private System.Windows.Forms.ColumnHeader colLadder;
		private System.Windows.Forms.ColumnHeader colLinha;
		private System.Windows.Forms.ColumnHeader colPos;
		private System.Windows.Forms.ColumnHeader colInstr;
		private System.Windows.Forms.Label lblEndrNovo;
		private TextEndrHexa txtEndrNovo;
		private System.Windows.Forms.Button cmdTrocar;
		private System.Windows.Forms.Button cmdInverter;
		private System.Windows.Forms.Button cmdFechar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private frmPrincipal frmprincipal;                      // janela que mostra o uso escolhido

		public frmRefCruzada(frmPrincipal frmPrinc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			frmprincipal = frmPrinc;
			// optCTTOUT starts checked, so this call sets both boxes to CTT with value 0 and
			// enables inversion. The handler itself runs only on a later switch of the radio
			// buttons.
			optTMRCTD_CheckedChanged(this, EventArgs.Empty);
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
			this.optCTTOUT = new System.Windows.Forms.RadioButton();
			this.optTMRCTD = new System.Windows.Forms.RadioButton();
			this.lblEndr = new System.Windows.Forms.Label();
			this.txtEndr = new TextEndrHexa();
			this.cmdProcurar = new System.Windows.Forms.Button();
			this.lstUsos = new System.Windows.Forms.ListView();
			this.colLadder = new System.Windows.Forms.ColumnHeader();
			this.colLinha = new System.Windows.Forms.ColumnHeader();
			this.colPos = new System.Windows.Forms.ColumnHeader();
			this.colInstr = new System.Windows.Forms.ColumnHeader();
			this.lblEndrNovo = new System.Windows.Forms.Label();
			this.txtEndrNovo = new TextEndrHexa();
			this.cmdTrocar = new System.Windows.Forms.Button();
			this.cmdInverter = new System.Windows.Forms.Button();
			this.cmdFechar = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// optCTTOUT
			// 
			this.optCTTOUT.Checked = true;
			this.optCTTOUT.Location = new System.Drawing.Point(12, 10);
			this.optCTTOUT.Name = "optCTTOUT";
			this.optCTTOUT.Size = new System.Drawing.Size(140, 20);
			this.optCTTOUT.TabIndex = 0;
			this.optCTTOUT.TabStop = true;
			this.optCTTOUT.Text = "&Contato/Bobina";
			// 
			// optTMRCTD
			// 
			this.optTMRCTD.Location = new System.Drawing.Point(160, 10);
			this.optTMRCTD.Name = "optTMRCTD";
			this.optTMRCTD.Size = new System.Drawing.Size(180, 20);
			this.optTMRCTD.TabIndex = 1;
			this.optTMRCTD.Text = "&Temporizador/Contador";
			this.optTMRCTD.CheckedChanged += new System.EventHandler(this.optTMRCTD_CheckedChanged);
			// 
			// lblEndr
			// 
			this.lblEndr.Location = new System.Drawing.Point(12, 44);
			this.lblEndr.Name = "lblEndr";
			this.lblEndr.Size = new System.Drawing.Size(100, 16);
			this.lblEndr.TabIndex = 2;
			this.lblEndr.Text = "&Endereço:";
			// 
			// txtEndr
			// 
			this.txtEndr.fMostraLetra = true;
			this.txtEndr.Location = new System.Drawing.Point(116, 40);
			this.txtEndr.Name = "txtEndr";
			this.txtEndr.Size = new System.Drawing.Size(60, 21);
			this.txtEndr.TabIndex = 3;
			// 
			// cmdProcurar
			// 
			this.cmdProcurar.Location = new System.Drawing.Point(188, 39);
			this.cmdProcurar.Name = "cmdProcurar";
			this.cmdProcurar.Size = new System.Drawing.Size(100, 24);
			this.cmdProcurar.TabIndex = 4;
			this.cmdProcurar.Text = "&Procurar";
			this.cmdProcurar.Click += new System.EventHandler(this.cmdProcurar_Click);
			// 
			// lstUsos
			// 
			this.lstUsos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.colLadder,
																					  this.colLinha,
																					  this.colPos,
																					  this.colInstr});
			this.lstUsos.FullRowSelect = true;
			this.lstUsos.HideSelection = false;
			this.lstUsos.Location = new System.Drawing.Point(12, 72);
			this.lstUsos.MultiSelect = false;
			this.lstUsos.Name = "lstUsos";
			this.lstUsos.Size = new System.Drawing.Size(396, 200);
			this.lstUsos.TabIndex = 5;
			this.lstUsos.View = System.Windows.Forms.View.Details;
			this.lstUsos.SelectedIndexChanged += new System.EventHandler(this.lstUsos_SelectedIndexChanged);
			// 
			// colLadder
			// 
			this.colLadder.Text = "Ladder";
			this.colLadder.Width = 70;
			// 
			// colLinha
			// 
			this.colLinha.Text = "Linha";
			this.colLinha.Width = 70;
			// 
			// colPos
			// 
			this.colPos.Text = "Posição";
			this.colPos.Width = 70;
			// 
			// colInstr
			// 
			this.colInstr.Text = "Instrução";
			this.colInstr.Width = 160;
			// 
			// lblEndrNovo
			// 
			this.lblEndrNovo.Location = new System.Drawing.Point(12, 288);
			this.lblEndrNovo.Name = "lblEndrNovo";
			this.lblEndrNovo.Size = new System.Drawing.Size(100, 16);
			this.lblEndrNovo.TabIndex = 6;
			this.lblEndrNovo.Text = "&Novo endereço:";
			// 
			// txtEndrNovo
			// 
			this.txtEndrNovo.fMostraLetra = true;
			this.txtEndrNovo.Location = new System.Drawing.Point(116, 284);
			this.txtEndrNovo.Name = "txtEndrNovo";
			this.txtEndrNovo.Size = new System.Drawing.Size(60, 21);
			this.txtEndrNovo.TabIndex = 7;
			// 
			// cmdTrocar
			// 
			this.cmdTrocar.Location = new System.Drawing.Point(188, 283);
			this.cmdTrocar.Name = "cmdTrocar";
			this.cmdTrocar.Size = new System.Drawing.Size(100, 24);
			this.cmdTrocar.TabIndex = 8;
			this.cmdTrocar.Text = "T&rocar";
			this.cmdTrocar.Click += new System.EventHandler(this.cmdTrocar_Click);
			// 
			// cmdInverter
			// 
			this.cmdInverter.Location = new System.Drawing.Point(12, 320);
			this.cmdInverter.Name = "cmdInverter";
			this.cmdInverter.Size = new System.Drawing.Size(130, 24);
			this.cmdInverter.TabIndex = 9;
			this.cmdInverter.Text = "&Inverter NA/NF";
			this.cmdInverter.Click += new System.EventHandler(this.cmdInverter_Click);
			// 
			// cmdFechar
			// 
			this.cmdFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdFechar.Location = new System.Drawing.Point(308, 320);
			this.cmdFechar.Name = "cmdFechar";
			this.cmdFechar.Size = new System.Drawing.Size(100, 24);
			this.cmdFechar.TabIndex = 10;
			this.cmdFechar.Text = "&Fechar";
			// 
			// frmRefCruzada
			// 
			this.AcceptButton = this.cmdProcurar;
			this.CancelButton = this.cmdFechar;
			this.ClientSize = new System.Drawing.Size(420, 356);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdFechar,
																		  this.cmdInverter,
																		  this.cmdTrocar,
																		  this.txtEndrNovo,
																		  this.lblEndrNovo,
																		  this.lstUsos,
																		  this.cmdProcurar,
																		  this.txtEndr,
																		  this.lblEndr,
																		  this.optTMRCTD,
																		  this.optCTTOUT});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmRefCruzada";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Referência cruzada";
			this.ResumeLayout(false);

		}
		#endregion

		// contato/bobina (CTT) ou temporizador/contador (TMRCTD)
		private LADDERDEFS.TOpCode TipoEndr
		{
			// Read at each use, so listing and swapping follow whichever radio button is checked
			// at the moment of the click.
			get { return optTMRCTD.Checked ? LADDERDEFS.TOpCode.TMRCTD : LADDERDEFS.TOpCode.CTT; }
		}

		// troca de tipo: os dois endereços passam a ser do tipo escolhido; só contatos se invertem
		private void optTMRCTD_CheckedChanged(object sender, System.EventArgs e)
		{
			txtEndr.Opcode = TipoEndr;
			txtEndr.ValHex = 0;
			txtEndrNovo.Opcode = TipoEndr;
			txtEndrNovo.ValHex = 0;
			cmdInverter.Enabled = (TipoEndr == LADDERDEFS.TOpCode.CTT);
			// Rows found for the other type would no longer match the address boxes, so the list
			// is emptied.
			lstUsos.Items.Clear();
		}

		// lista os usos do endereço, linha por linha de cada ladder do projeto
		private void Lista()
		{
			lstUsos.Items.Clear();
			// The Tag keeps the loop index nlad, which GetLadder and MostraInstr take, while the
			// first column shows lad.nLad instead.
			for (int nlad = 0; nlad < GBL.Prj.Ladders.Count; nlad++)
			{
				Ladder lad = GBL.Prj.GetLadder(nlad);
				for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
				{
					ArrayList arl_pos, arl_objinstr;
					// arl_pos and arl_objinstr come back as parallel lists: entry i of each
					// describes the same use.
					lad.RefCrz.ProcPosEndrLinha(TipoEndr, lad, nlin, txtEndr.ValHex, out arl_pos, out arl_objinstr);
					for (int i = 0; i < arl_pos.Count; i++)
					{
						ListViewItem item = new ListViewItem(new string[] {
							lad.nLad.ToString(), nlin.ToString(), arl_pos[i].ToString(), InstrGeral.NomeInstr((ObjInstr)arl_objinstr[i]) });
						item.Tag = new int[] { nlad, nlin, (int)arl_pos[i] };
						lstUsos.Items.Add(item);
					}
				}
			}
		}

		// depois de uma troca: refaz a lista e escolhe de novo o mesmo uso, que mostra a troca no ladder
		private void Relista()
		{
			// With no selection, index 0 is kept, so the first row gets selected if the new list
			// has any rows. Selecting a row fires lstUsos_SelectedIndexChanged, which shows that
			// use.
			int isel = (lstUsos.SelectedIndices.Count > 0) ? lstUsos.SelectedIndices[0] : 0;
			Lista();
			// Reselection is by row position. For example, with row 4 selected and a new list of 3
			// rows, nothing is selected.
			if (isel < lstUsos.Items.Count)
				lstUsos.Items[isel].Selected = true;
		}

		private void cmdProcurar_Click(object sender, System.EventArgs e)
		{
			Lista();
		}

		// o uso escolhido aparece no ladder, com o cursor nele
		private void lstUsos_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing or changing the selection can fire this event while no row is selected.
			if (lstUsos.SelectedItems.Count == 0) return;
			int[] uso = (int[])lstUsos.SelectedItems[0].Tag;
			frmprincipal.MostraInstr(uso[0], uso[1], uso[2]);
		}

		// troca o endereço pelo novo em todas as linhas; temporizadores e contadores juntos, como listados
		private void cmdTrocar_Click(object sender, System.EventArgs e)
		{
			int endr = txtEndr.ValHex;
			int endr_novo = txtEndrNovo.ValHex;
			foreach (Ladder lad in GBL.Prj.Ladders)
			{
				for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
				{
					if (TipoEndr == LADDERDEFS.TOpCode.CTT)
						lad.RefCrz.TrocaEndrLinhaContato(lad, nlin, endr, endr_novo);
					else
					{
						// Each line is passed twice before the next line, once with true and once
						// with false.
						lad.RefCrz.TrocaEndrLinhaTempCont(true, lad, nlin, endr, endr_novo);
						lad.RefCrz.TrocaEndrLinhaTempCont(false, lad, nlin, endr, endr_novo);
					}
				}
			}
			// The search box takes the new address, so Relista lists the uses under it, including
			// those just changed. For example, swapping 0x10 for 0x20 lists every use of 0x20.
			txtEndr.ValHex = endr_novo;
			Relista();
		}

		// inverte NA/NF dos contatos do endereço em todas as linhas
		private void cmdInverter_Click(object sender, System.EventArgs e)
		{
			foreach (Ladder lad in GBL.Prj.Ladders)
			{
				for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
					lad.RefCrz.TrocaNANFLinha(lad, nlin, txtEndr.ValHex);
			}
			// The address is unchanged, so the same uses are listed again, now with their contacts
			// inverted.
			Relista();
		}
	}
}
