/*
 * Demo window for three UTIL date selectors and the ItemImpr report formatter. Each selector's
 * MudouSel handler rewrites its own label with a description of the selection and, for the two
 * month/year selectors, an SQL filter on column data. At startup the handlers run once, so the
 * labels are filled before any user change. ImprimeItens then writes a double rule, one field of
 * each of six types and a single rule, all formatted for one 40-column page, into the read-only
 * text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UTIL;

namespace UTILExemplo
{
	/// <summary>
	/// Exemplo do UTIL: os tres seletores de data, o filtro que cada um monta a cada MudouSel e
	/// algumas linhas de relatorio (ItemImpr).
	/// </summary>
	public class frmExemplo : System.Windows.Forms.Form
	{
		private UTIL.ucMesAnoHorizNetC ucHoriz;
		private UTIL.ucMesAnoNetC ucVert;
		private UTIL.ucDiaMesAno ucDia;
		private System.Windows.Forms.Label lblSelHoriz;
		private System.Windows.Forms.Label lblSelVert;
		private System.Windows.Forms.Label lblSelDia;
		private System.Windows.Forms.Label lblImpr;
		private System.Windows.Forms.TextBox txtImpr;

		public frmExemplo()
		{
			InitializeComponent();
			InicializaFRM();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.ucHoriz = new UTIL.ucMesAnoHorizNetC();
			this.ucVert = new UTIL.ucMesAnoNetC();
			this.ucDia = new UTIL.ucDiaMesAno();
			this.lblSelHoriz = new System.Windows.Forms.Label();
			this.lblSelVert = new System.Windows.Forms.Label();
			this.lblSelDia = new System.Windows.Forms.Label();
			this.lblImpr = new System.Windows.Forms.Label();
			this.txtImpr = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ucHoriz
			// 
			this.ucHoriz.Location = new System.Drawing.Point(8, 8);
			this.ucHoriz.Name = "ucHoriz";
			this.ucHoriz.TabIndex = 0;
			this.ucHoriz.MudouSel += new UTIL.ucMesAnoHorizNetC.MudouSelEventHandler(this.ucHoriz_MudouSel);
			// 
			// ucVert
			// 
			this.ucVert.Location = new System.Drawing.Point(8, 56);
			this.ucVert.Name = "ucVert";
			this.ucVert.TabIndex = 1;
			this.ucVert.MudouSel += new UTIL.ucMesAnoNetC.MudouSelEventHandler(this.ucVert_MudouSel);
			// 
			// ucDia
			// 
			// Verdana 8 no calendario, como nos seletores: no Mono a linha de texto a 8.25 e mais alta que a celula do dia e ele nao desenha os dias
			this.ucDia.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ucDia.Location = new System.Drawing.Point(120, 56);
			this.ucDia.Name = "ucDia";
			this.ucDia.TabIndex = 2;
			this.ucDia.MudouSel += new UTIL.ucDiaMesAno.MudouSelEventHandler(this.ucDia_MudouSel);
			// 
			// lblSelHoriz
			// 
			this.lblSelHoriz.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblSelHoriz.Location = new System.Drawing.Point(336, 56);
			this.lblSelHoriz.Name = "lblSelHoriz";
			this.lblSelHoriz.Size = new System.Drawing.Size(320, 72);
			this.lblSelHoriz.TabIndex = 3;
			// 
			// lblSelVert
			// 
			this.lblSelVert.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblSelVert.Location = new System.Drawing.Point(336, 136);
			this.lblSelVert.Name = "lblSelVert";
			this.lblSelVert.Size = new System.Drawing.Size(320, 72);
			this.lblSelVert.TabIndex = 4;
			// 
			// lblSelDia
			// 
			this.lblSelDia.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblSelDia.Location = new System.Drawing.Point(336, 216);
			this.lblSelDia.Name = "lblSelDia";
			this.lblSelDia.Size = new System.Drawing.Size(320, 72);
			this.lblSelDia.TabIndex = 5;
			// 
			// lblImpr
			// 
			this.lblImpr.Location = new System.Drawing.Point(8, 300);
			this.lblImpr.Name = "lblImpr";
			this.lblImpr.Size = new System.Drawing.Size(648, 16);
			this.lblImpr.TabIndex = 6;
			this.lblImpr.Text = "Linhas ItemImpr (página de 40 colunas):";
			// 
			// txtImpr
			// 
			this.txtImpr.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtImpr.Location = new System.Drawing.Point(8, 320);
			this.txtImpr.Multiline = true;
			this.txtImpr.Name = "txtImpr";
			this.txtImpr.ReadOnly = true;
			this.txtImpr.Size = new System.Drawing.Size(648, 150);
			this.txtImpr.TabIndex = 7;
			// 
			// frmExemplo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 14);
			this.ClientSize = new System.Drawing.Size(664, 478);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.txtImpr,
																		  this.lblImpr,
																		  this.lblSelDia,
																		  this.lblSelVert,
																		  this.lblSelHoriz,
																		  this.ucDia,
																		  this.ucVert,
																		  this.ucHoriz});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "frmExemplo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "UTIL - Exemplo";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new frmExemplo());
		}

		private void InicializaFRM()
		{
			// Called directly, because the labels stay empty until the first MudouSel.
			ucHoriz_MudouSel();
			ucVert_MudouSel();
			ucDia.AtualizaDataSel(); // Le o dia do calendario e dispara MudouSel
			ImprimeItens();
		}

		//
		// Cada seletor mostra o seu filtro quando a selecao muda
		//
		private void ucHoriz_MudouSel() { lblSelHoriz.Text = "ucMesAnoHorizNetC\n" + ucHoriz.DescrMesAno() + "\n" + ucHoriz.SqlMesAno("data"); }
		private void ucVert_MudouSel() { lblSelVert.Text = "ucMesAnoNetC\n" + ucVert.DescrMesAno() + "\n" + ucVert.SqlMesAno("data"); }
		/// <summary>
		/// In a custom format, / takes the culture's date separator, so 15 March 2024 shows as
		/// 15/03/2024 only where that separator is /.
		/// </summary>
		private void ucDia_MudouSel() { lblSelDia.Text = "ucDiaMesAno\nDia " + ucDia.DataSel.ToString("dd/MM/yyyy") + "\nMês " + ucDia.MesSel + " de " + ucDia.AnoSel; }

		//
		// Um campo de cada tipo entre uma linha dupla e uma simples
		//
		private void ImprimeItens()
		{
			PaginaImpr pag = new PaginaImpr();
			pag.ncolspag = 40;
			// GetType().Name labels these Int32, Double, Decimal, Single, DateTime and String,
			// each padded to 10 columns before its formatted field.
			object[] campos = { 1234, 1234.5, 99.9m, 2.5f, new DateTime(2024, 3, 15), "Texto" };
			string txt = NovoItem(pag, ItemImpr.TTipoImpr.LINHADUPLA, null) + "\r\n";
			foreach (object campo in campos)
				txt += campo.GetType().Name.PadRight(10) + NovoItem(pag, ItemImpr.TTipoImpr.CAMPO, campo) + "\r\n";
			txtImpr.Text = txt + NovoItem(pag, ItemImpr.TTipoImpr.LINHASIMPLES, null);
		}

		private static string NovoItem(PaginaImpr pag, ItemImpr.TTipoImpr tipo, object obj)
		{
			// A new item is made for each call, all of them tied to the one shared page and its
			// 40-column ncolspag.
			ItemImpr item = new ItemImpr(pag);
			item.TipoImpr = tipo;
			item.ObjImpr = obj;
			return item.ToString();
		}
	}
}
