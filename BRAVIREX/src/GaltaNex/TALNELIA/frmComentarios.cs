/*
 * Dialog for editing the project's comment lists. The combo box picks one of seven lists, each
 * paired by index with an opcode that sets how the address box formats addresses. Each change
 * re-sorts the chosen list by address and rebuilds the ListView, so row i shows lista.Item(i). The
 * selection, delete and tag-change handlers rely on that to use row indices as list indices. Edits
 * go directly into the ListComentarios objects of GBL.Prj.
 */
using System;
using System.Windows.Forms;
using LADDER;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Comentários do projeto: escolhe a lista, mostra seus comentários em ordem de endereço,
	/// adiciona, altera o tag e apaga.
	/// </summary>
	public class frmComentarios : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblLista;
		private System.Windows.Forms.ComboBox cboLista;
		private System.Windows.Forms.ListView lvwComent;
		private System.Windows.Forms.ColumnHeader colEndr;
		private System.Windows.Forms.ColumnHeader colTag;
		private System.Windows.Forms.Label lblEndr;
		private GaltaNex.TALNELIA.TextEndrHexa txtEndr;
		private System.Windows.Forms.Label lblTag;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Button cmdAdiciona;
		private System.Windows.Forms.Button cmdAltera;
		private System.Windows.Forms.Button cmdApaga;
		private System.Windows.Forms.Button cmdFecha;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ListComentarios[] listas;					// listas do projeto, na ordem de cboLista
		private LADDERDEFS.TOpCode[] opcodes;				// opcode do endereço de cada lista
		private ListComentarios lista;						// lista escolhida

		public frmComentarios()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			listas = new ListComentarios[] {
				GBL.Prj.ListComentCTTOUT, GBL.Prj.ListComentTMRCTD, GBL.Prj.ListComentSEL, GBL.Prj.ListComentINA,
				GBL.Prj.ListComentOUTA, GBL.Prj.ListComentJMPCALL, GBL.Prj.ListComentREG };
			// This array must keep the same count and order as listas and the cboLista items,
			// since all three are indexed by SelectedIndex; the register list uses MOVKW.
			opcodes = new LADDERDEFS.TOpCode[] {
				LADDERDEFS.TOpCode.CTT, LADDERDEFS.TOpCode.TMRCTD, LADDERDEFS.TOpCode.SEL, LADDERDEFS.TOpCode.INA,
				LADDERDEFS.TOpCode.OUTA, LADDERDEFS.TOpCode.JMPCALL, LADDERDEFS.TOpCode.MOVKW };
			// This runs after both arrays exist because moving SelectedIndex from none to 0 raises
			// cboLista_SelectedIndexChanged, which indexes them and fills the list.
			cboLista.SelectedIndex = 0;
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
			this.lblLista = new System.Windows.Forms.Label();
			this.cboLista = new System.Windows.Forms.ComboBox();
			this.lvwComent = new System.Windows.Forms.ListView();
			this.colEndr = new System.Windows.Forms.ColumnHeader();
			this.colTag = new System.Windows.Forms.ColumnHeader();
			this.lblEndr = new System.Windows.Forms.Label();
			this.txtEndr = new GaltaNex.TALNELIA.TextEndrHexa();
			this.lblTag = new System.Windows.Forms.Label();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.cmdAdiciona = new System.Windows.Forms.Button();
			this.cmdAltera = new System.Windows.Forms.Button();
			this.cmdApaga = new System.Windows.Forms.Button();
			this.cmdFecha = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLista
			// 
			this.lblLista.Location = new System.Drawing.Point(12, 15);
			this.lblLista.Name = "lblLista";
			this.lblLista.Size = new System.Drawing.Size(64, 16);
			this.lblLista.TabIndex = 0;
			this.lblLista.Text = "&Lista:";
			// 
			// cboLista
			// 
			this.cboLista.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLista.Items.AddRange(new object[] {
														  "Contatos e Bobinas",
														  "Temporizadores e Contadores",
														  "Seletores",
														  "Entradas Estendidas",
														  "Saídas Estendidas",
														  "Jumps e Subrotinas",
														  "Registradores"});
			this.cboLista.Location = new System.Drawing.Point(80, 12);
			this.cboLista.Name = "cboLista";
			this.cboLista.Size = new System.Drawing.Size(360, 21);
			this.cboLista.TabIndex = 1;
			this.cboLista.SelectedIndexChanged += new System.EventHandler(this.cboLista_SelectedIndexChanged);
			// 
			// lvwComent
			// 
			this.lvwComent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colEndr,
																						this.colTag});
			this.lvwComent.FullRowSelect = true;
			this.lvwComent.GridLines = true;
			this.lvwComent.HideSelection = false;
			this.lvwComent.Location = new System.Drawing.Point(12, 44);
			this.lvwComent.MultiSelect = false;
			this.lvwComent.Name = "lvwComent";
			this.lvwComent.Size = new System.Drawing.Size(428, 220);
			this.lvwComent.TabIndex = 2;
			this.lvwComent.View = System.Windows.Forms.View.Details;
			this.lvwComent.SelectedIndexChanged += new System.EventHandler(this.lvwComent_SelectedIndexChanged);
			// 
			// colEndr
			// 
			this.colEndr.Text = "Endereço";
			this.colEndr.Width = 90;
			// 
			// colTag
			// 
			this.colTag.Text = "Tag";
			this.colTag.Width = 316;
			// 
			// lblEndr
			// 
			this.lblEndr.Location = new System.Drawing.Point(12, 279);
			this.lblEndr.Name = "lblEndr";
			this.lblEndr.Size = new System.Drawing.Size(64, 16);
			this.lblEndr.TabIndex = 3;
			this.lblEndr.Text = "&Endereço:";
			// 
			// txtEndr
			// 
			this.txtEndr.Location = new System.Drawing.Point(80, 276);
			this.txtEndr.Name = "txtEndr";
			this.txtEndr.Size = new System.Drawing.Size(64, 20);
			this.txtEndr.TabIndex = 4;
			// 
			// lblTag
			// 
			this.lblTag.Location = new System.Drawing.Point(160, 279);
			this.lblTag.Name = "lblTag";
			this.lblTag.Size = new System.Drawing.Size(36, 16);
			this.lblTag.TabIndex = 5;
			this.lblTag.Text = "&Tag:";
			// 
			// txtTag
			// 
			this.txtTag.Location = new System.Drawing.Point(200, 276);
			this.txtTag.Name = "txtTag";
			this.txtTag.Size = new System.Drawing.Size(240, 20);
			this.txtTag.TabIndex = 6;
			this.txtTag.Text = "";
			// 
			// cmdAdiciona
			// 
			this.cmdAdiciona.Location = new System.Drawing.Point(12, 312);
			this.cmdAdiciona.Name = "cmdAdiciona";
			this.cmdAdiciona.Size = new System.Drawing.Size(98, 24);
			this.cmdAdiciona.TabIndex = 7;
			this.cmdAdiciona.Text = "&Adiciona";
			this.cmdAdiciona.Click += new System.EventHandler(this.cmdAdiciona_Click);
			// 
			// cmdAltera
			// 
			this.cmdAltera.Location = new System.Drawing.Point(122, 312);
			this.cmdAltera.Name = "cmdAltera";
			this.cmdAltera.Size = new System.Drawing.Size(98, 24);
			this.cmdAltera.TabIndex = 8;
			this.cmdAltera.Text = "Alte&ra Tag";
			this.cmdAltera.Click += new System.EventHandler(this.cmdAltera_Click);
			// 
			// cmdApaga
			// 
			this.cmdApaga.Location = new System.Drawing.Point(232, 312);
			this.cmdApaga.Name = "cmdApaga";
			this.cmdApaga.Size = new System.Drawing.Size(98, 24);
			this.cmdApaga.TabIndex = 9;
			this.cmdApaga.Text = "A&paga";
			this.cmdApaga.Click += new System.EventHandler(this.cmdApaga_Click);
			// 
			// cmdFecha
			// 
			this.cmdFecha.Location = new System.Drawing.Point(342, 312);
			this.cmdFecha.Name = "cmdFecha";
			this.cmdFecha.Size = new System.Drawing.Size(98, 24);
			this.cmdFecha.TabIndex = 10;
			this.cmdFecha.Text = "&Fecha";
			this.cmdFecha.Click += new System.EventHandler(this.cmdFecha_Click);
			// 
			// frmComentarios
			// 
			this.CancelButton = this.cmdFecha;
			this.ClientSize = new System.Drawing.Size(452, 348);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdFecha,
																		  this.cmdApaga,
																		  this.cmdAltera,
																		  this.cmdAdiciona,
																		  this.txtTag,
																		  this.lblTag,
																		  this.txtEndr,
																		  this.lblEndr,
																		  this.lvwComent,
																		  this.cboLista,
																		  this.lblLista});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmComentarios";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Comentários";
			this.ResumeLayout(false);

		}
		#endregion

		// endereço como na caixa de endereço da lista: com a letra, ou só os dígitos se o opcode não tem letra
		private string EndrLista(int endr)
		{
			LADDERDEFS.TOpCode opcode = txtEndr.Opcode;
			if (txtEndr.fMostraLetra)
				return InstrGeral.StrLetraEndr(endr, opcode);
			// Drops the first 4 − VerifNumCEndr(opcode) characters of the address string; for an
			// opcode with 2 digits this is Substring(2).
			return InstrGeral.StrEndr(endr).Substring(4 - InstrGeral.VerifNumCEndr(opcode));
		}

		// comentários da lista em ordem crescente de endereço
		private void MostraLista()
		{
			// Sorting before filling keeps row order equal to list order.
			lista.OrdenaCresc();
			lvwComent.BeginUpdate();
			lvwComent.Items.Clear();
			for (int i = 0; i < lista.NumComents; i++)
			{
				Coment coment = lista.Item(i);
				ListViewItem item = new ListViewItem(EndrLista(coment.Endr));
				item.SubItems.Add(coment.Tag);
				lvwComent.Items.Add(item);
			}
			lvwComent.EndUpdate();
			// Clearing the rows drops any selection, so the buttons that act on a selected row are
			// disabled.
			cmdAltera.Enabled = false;
			cmdApaga.Enabled = false;
		}

		// seleciona a linha do comentário do endereço endr
		private void SelecionaEndr(int endr)
		{
			for (int i = 0; i < lista.NumComents; i++)
			{
				if (lista.Item(i).Endr == endr)
				{
					// Selecting raises lvwComent_SelectedIndexChanged, which enables the buttons
					// and copies the comment into the boxes; with no matching address nothing is
					// selected.
					lvwComent.Items[i].Selected = true;
					lvwComent.EnsureVisible(i);
					return;
				}
			}
		}

		private void cboLista_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			lista = listas[cboLista.SelectedIndex];
			// Opcode antes de ValHex: define quantos dígitos e letras a caixa mostra
			txtEndr.Opcode = opcodes[cboLista.SelectedIndex];
			// JMPCALL não tem letra: só os dígitos
			txtEndr.fMostraLetra = InstrGeral.VerifNumLetra(txtEndr.Opcode) > 0;
			txtEndr.ValHex = 0;
			txtTag.Text = "";
			MostraLista();
		}

		// a linha escolhida vai para as caixas de endereço e tag
		private void lvwComent_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This is also raised when the selection is cleared, which disables both buttons.
			bool fsel = lvwComent.SelectedIndices.Count > 0;
			cmdAltera.Enabled = fsel;
			cmdApaga.Enabled = fsel;
			if (!fsel) return;
			Coment coment = lista.Item(lvwComent.SelectedIndices[0]);
			txtEndr.ValHex = coment.Endr;
			txtTag.Text = coment.Tag;
		}

		// endereço já existente: AddComent avisa e não adiciona
		private void cmdAdiciona_Click(object sender, System.EventArgs e)
		{
			int endr = txtEndr.ValHex;
			lista.AddComent(new Coment(endr, txtTag.Text));
			MostraLista();
			// If AddComent rejected a duplicate address, this selects the comment already at that
			// address.
			SelecionaEndr(endr);
		}

		// novo tag do comentário escolhido
		private void cmdAltera_Click(object sender, System.EventArgs e)
		{
			if (lvwComent.SelectedIndices.Count == 0) return;
			Coment coment = lista.Item(lvwComent.SelectedIndices[0]);
			// The Tag setter marks the comment altered only when the text differs.
			coment.Tag = txtTag.Text;
			MostraLista();
			SelecionaEndr(coment.Endr);
		}

		private void cmdApaga_Click(object sender, System.EventArgs e)
		{
			if (lvwComent.SelectedIndices.Count == 0) return;
			// The row index equals the list index because MostraLista sorted the list before
			// building the rows.
			lista.DelComentario(lvwComent.SelectedIndices[0]);
			MostraLista();
		}

		private void cmdFecha_Click(object sender, System.EventArgs e)
		{
			// cmdFecha is also the CancelButton, so Esc closes the dialog the same way.
			Close();
		}
	}
}
