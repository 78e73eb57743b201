/*
 * Edits the screens of the HMI passed in, in place: the screen list on the left picks which Tela
 * is loaded into the controls on the right, and each edit handler writes straight back to that
 * Tela. While controls are being filled from a Tela, fcarrega is raised so their change events
 * don't write back, and every edit handler checks it first. The model's line and column counts
 * size the text boxes and limit the field coordinates. After each add or delete, the screen list
 * and the field list are rebuilt from the HMI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Editor das telas da IHM do projeto: lista de telas e, da tela escolhida, nome, tipo, texto,
	/// caracter de sincronismo, habilitação das linhas e campos. As alterações vão direto para as
	/// telas do projeto.
	/// </summary>
	public class frmIhm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTelas;
		private System.Windows.Forms.ListBox lstTelas;
		private System.Windows.Forms.Label lblTipoNova;
		private System.Windows.Forms.ComboBox cboTipoNova;
		private System.Windows.Forms.Label lblNomeNova;
		private System.Windows.Forms.TextBox txtNomeNova;
		private System.Windows.Forms.Button cmdAdicionaTela;
		private System.Windows.Forms.Button cmdInsereTela;
		private System.Windows.Forms.Button cmdDeletaTela;
		private System.Windows.Forms.GroupBox grpTela;
		private System.Windows.Forms.Label lblNome;
		private System.Windows.Forms.TextBox txtNome;
		private System.Windows.Forms.Label lblTipo;
		private System.Windows.Forms.ComboBox cboTipo;
		private System.Windows.Forms.Label lblTexto;
		private System.Windows.Forms.TextBox txtLin1;
		private System.Windows.Forms.TextBox txtLin2;
		private System.Windows.Forms.TextBox txtLin3;
		private System.Windows.Forms.TextBox txtLin4;
		private System.Windows.Forms.CheckBox chkHabLin1;
		private System.Windows.Forms.CheckBox chkHabLin2;
		private System.Windows.Forms.CheckBox chkHabLin3;
		private System.Windows.Forms.CheckBox chkHabLin4;
		private System.Windows.Forms.Label lblCarSinc;
		private System.Windows.Forms.NumericUpDown nudCarSinc;
		private System.Windows.Forms.GroupBox grpCampos;
		private System.Windows.Forms.ListBox lstCampos;
		private System.Windows.Forms.Label lblFuncao;
		private GaltaNex.TALNELIA.ListFuncoesCampo lstFuncao;
		private System.Windows.Forms.Label lblModo;
		private System.Windows.Forms.ComboBox cboModo;
		private System.Windows.Forms.Label lblNFunc;
		private System.Windows.Forms.NumericUpDown nudNFunc;
		private System.Windows.Forms.Label lblLinha;
		private System.Windows.Forms.NumericUpDown nudLinha;
		private System.Windows.Forms.Label lblColuna;
		private System.Windows.Forms.NumericUpDown nudColuna;
		private System.Windows.Forms.Button cmdAddCampo;
		private System.Windows.Forms.Button cmdDelCampo;
		private System.Windows.Forms.Button cmdMostraCampos;
		private System.Windows.Forms.Button cmdFechar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// List position i in lstTelas is screen i of this HMI, as TelaSel reads it with
		/// GetTela(SelectedIndex).
		/// </summary>
		private clsIhm ihm;
		/// <summary>
		/// Index i in txtLin and chkHabLin is text line i; chkHabLin_CheckedChanged finds the line
		/// by the sender's position in chkHabLin.
		/// </summary>
		private TextBox[] txtLin;
		private CheckBox[] chkHabLin;
		private int nlintexto;                                  // linhas do texto mostradas na tela escolhida
		private bool fcarrega;                                  // preenchendo os controles: nada passa para a tela

		public frmIhm(clsIhm Ihm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InicializaFRM(Ihm);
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
			this.lblTelas = new System.Windows.Forms.Label();
			this.lstTelas = new System.Windows.Forms.ListBox();
			this.lblTipoNova = new System.Windows.Forms.Label();
			this.cboTipoNova = new System.Windows.Forms.ComboBox();
			this.lblNomeNova = new System.Windows.Forms.Label();
			this.txtNomeNova = new System.Windows.Forms.TextBox();
			this.cmdAdicionaTela = new System.Windows.Forms.Button();
			this.cmdInsereTela = new System.Windows.Forms.Button();
			this.cmdDeletaTela = new System.Windows.Forms.Button();
			this.grpTela = new System.Windows.Forms.GroupBox();
			this.lblNome = new System.Windows.Forms.Label();
			this.txtNome = new System.Windows.Forms.TextBox();
			this.lblTipo = new System.Windows.Forms.Label();
			this.cboTipo = new System.Windows.Forms.ComboBox();
			this.lblTexto = new System.Windows.Forms.Label();
			this.txtLin1 = new System.Windows.Forms.TextBox();
			this.txtLin2 = new System.Windows.Forms.TextBox();
			this.txtLin3 = new System.Windows.Forms.TextBox();
			this.txtLin4 = new System.Windows.Forms.TextBox();
			this.chkHabLin1 = new System.Windows.Forms.CheckBox();
			this.chkHabLin2 = new System.Windows.Forms.CheckBox();
			this.chkHabLin3 = new System.Windows.Forms.CheckBox();
			this.chkHabLin4 = new System.Windows.Forms.CheckBox();
			this.lblCarSinc = new System.Windows.Forms.Label();
			this.nudCarSinc = new System.Windows.Forms.NumericUpDown();
			this.grpCampos = new System.Windows.Forms.GroupBox();
			this.lstCampos = new System.Windows.Forms.ListBox();
			this.lblFuncao = new System.Windows.Forms.Label();
			this.lstFuncao = new GaltaNex.TALNELIA.ListFuncoesCampo();
			this.lblModo = new System.Windows.Forms.Label();
			this.cboModo = new System.Windows.Forms.ComboBox();
			this.lblNFunc = new System.Windows.Forms.Label();
			this.nudNFunc = new System.Windows.Forms.NumericUpDown();
			this.lblLinha = new System.Windows.Forms.Label();
			this.nudLinha = new System.Windows.Forms.NumericUpDown();
			this.lblColuna = new System.Windows.Forms.Label();
			this.nudColuna = new System.Windows.Forms.NumericUpDown();
			this.cmdAddCampo = new System.Windows.Forms.Button();
			this.cmdDelCampo = new System.Windows.Forms.Button();
			this.cmdMostraCampos = new System.Windows.Forms.Button();
			this.cmdFechar = new System.Windows.Forms.Button();
			this.grpTela.SuspendLayout();
			this.grpCampos.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTelas
			// 
			this.lblTelas.Location = new System.Drawing.Point(12, 12);
			this.lblTelas.Name = "lblTelas";
			this.lblTelas.Size = new System.Drawing.Size(220, 16);
			this.lblTelas.TabIndex = 0;
			this.lblTelas.Text = "Telas:";
			// 
			// lstTelas
			// 
			this.lstTelas.IntegralHeight = false;
			this.lstTelas.Location = new System.Drawing.Point(12, 30);
			this.lstTelas.Name = "lstTelas";
			this.lstTelas.Size = new System.Drawing.Size(220, 300);
			this.lstTelas.TabIndex = 1;
			this.lstTelas.SelectedIndexChanged += new System.EventHandler(this.lstTelas_SelectedIndexChanged);
			// 
			// lblTipoNova
			// 
			this.lblTipoNova.Location = new System.Drawing.Point(12, 343);
			this.lblTipoNova.Name = "lblTipoNova";
			this.lblTipoNova.Size = new System.Drawing.Size(46, 16);
			this.lblTipoNova.TabIndex = 2;
			this.lblTipoNova.Text = "Tipo:";
			// 
			// cboTipoNova
			// 
			this.cboTipoNova.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTipoNova.Items.AddRange(new object[] {
															 "Apresentação",
															 "Função",
															 "Alarme",
															 "Parâmetros"});
			this.cboTipoNova.Location = new System.Drawing.Point(60, 340);
			this.cboTipoNova.Name = "cboTipoNova";
			this.cboTipoNova.Size = new System.Drawing.Size(172, 21);
			this.cboTipoNova.TabIndex = 3;
			// 
			// lblNomeNova
			// 
			this.lblNomeNova.Location = new System.Drawing.Point(12, 371);
			this.lblNomeNova.Name = "lblNomeNova";
			this.lblNomeNova.Size = new System.Drawing.Size(46, 16);
			this.lblNomeNova.TabIndex = 4;
			this.lblNomeNova.Text = "Nome:";
			// 
			// txtNomeNova
			// 
			this.txtNomeNova.Location = new System.Drawing.Point(60, 368);
			this.txtNomeNova.Name = "txtNomeNova";
			this.txtNomeNova.Size = new System.Drawing.Size(172, 21);
			this.txtNomeNova.TabIndex = 5;
			this.txtNomeNova.Text = "";
			// 
			// cmdAdicionaTela
			// 
			this.cmdAdicionaTela.Location = new System.Drawing.Point(12, 398);
			this.cmdAdicionaTela.Name = "cmdAdicionaTela";
			this.cmdAdicionaTela.Size = new System.Drawing.Size(70, 24);
			this.cmdAdicionaTela.TabIndex = 6;
			this.cmdAdicionaTela.Text = "Adicionar";
			this.cmdAdicionaTela.Click += new System.EventHandler(this.cmdAdicionaTela_Click);
			// 
			// cmdInsereTela
			// 
			this.cmdInsereTela.Location = new System.Drawing.Point(87, 398);
			this.cmdInsereTela.Name = "cmdInsereTela";
			this.cmdInsereTela.Size = new System.Drawing.Size(70, 24);
			this.cmdInsereTela.TabIndex = 7;
			this.cmdInsereTela.Text = "Inserir";
			this.cmdInsereTela.Click += new System.EventHandler(this.cmdInsereTela_Click);
			// 
			// cmdDeletaTela
			// 
			this.cmdDeletaTela.Location = new System.Drawing.Point(162, 398);
			this.cmdDeletaTela.Name = "cmdDeletaTela";
			this.cmdDeletaTela.Size = new System.Drawing.Size(70, 24);
			this.cmdDeletaTela.TabIndex = 8;
			this.cmdDeletaTela.Text = "Excluir";
			this.cmdDeletaTela.Click += new System.EventHandler(this.cmdDeletaTela_Click);
			// 
			// grpTela
			// 
			this.grpTela.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.lblNome,
																				  this.txtNome,
																				  this.lblTipo,
																				  this.cboTipo,
																				  this.lblTexto,
																				  this.txtLin1,
																				  this.txtLin2,
																				  this.txtLin3,
																				  this.txtLin4,
																				  this.chkHabLin1,
																				  this.chkHabLin2,
																				  this.chkHabLin3,
																				  this.chkHabLin4,
																				  this.lblCarSinc,
																				  this.nudCarSinc,
																				  this.grpCampos});
			this.grpTela.Location = new System.Drawing.Point(248, 8);
			this.grpTela.Name = "grpTela";
			this.grpTela.Size = new System.Drawing.Size(460, 414);
			this.grpTela.TabIndex = 9;
			this.grpTela.TabStop = false;
			this.grpTela.Text = "Tela";
			// 
			// lblNome
			// 
			this.lblNome.Location = new System.Drawing.Point(10, 24);
			this.lblNome.Name = "lblNome";
			this.lblNome.Size = new System.Drawing.Size(48, 16);
			this.lblNome.TabIndex = 0;
			this.lblNome.Text = "Nome:";
			// 
			// txtNome
			// 
			this.txtNome.Location = new System.Drawing.Point(60, 21);
			this.txtNome.Name = "txtNome";
			this.txtNome.Size = new System.Drawing.Size(200, 21);
			this.txtNome.TabIndex = 1;
			this.txtNome.Text = "";
			this.txtNome.TextChanged += new System.EventHandler(this.txtNome_TextChanged);
			// 
			// lblTipo
			// 
			this.lblTipo.Location = new System.Drawing.Point(272, 24);
			this.lblTipo.Name = "lblTipo";
			this.lblTipo.Size = new System.Drawing.Size(40, 16);
			this.lblTipo.TabIndex = 2;
			this.lblTipo.Text = "Tipo:";
			// 
			// cboTipo
			// 
			this.cboTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTipo.Items.AddRange(new object[] {
														 "Apresentação",
														 "Função",
														 "Alarme",
														 "Parâmetros"});
			this.cboTipo.Location = new System.Drawing.Point(314, 21);
			this.cboTipo.Name = "cboTipo";
			this.cboTipo.Size = new System.Drawing.Size(134, 21);
			this.cboTipo.TabIndex = 3;
			this.cboTipo.SelectedIndexChanged += new System.EventHandler(this.cboTipo_SelectedIndexChanged);
			// 
			// lblTexto
			// 
			this.lblTexto.Location = new System.Drawing.Point(10, 54);
			this.lblTexto.Name = "lblTexto";
			this.lblTexto.Size = new System.Drawing.Size(48, 16);
			this.lblTexto.TabIndex = 4;
			this.lblTexto.Text = "Texto:";
			// 
			// txtLin1
			// 
			this.txtLin1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLin1.Location = new System.Drawing.Point(60, 51);
			this.txtLin1.Name = "txtLin1";
			this.txtLin1.Size = new System.Drawing.Size(200, 22);
			this.txtLin1.TabIndex = 5;
			this.txtLin1.Text = "";
			this.txtLin1.TextChanged += new System.EventHandler(this.txtLin_TextChanged);
			// 
			// txtLin2
			// 
			this.txtLin2.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLin2.Location = new System.Drawing.Point(60, 76);
			this.txtLin2.Name = "txtLin2";
			this.txtLin2.Size = new System.Drawing.Size(200, 22);
			this.txtLin2.TabIndex = 6;
			this.txtLin2.Text = "";
			this.txtLin2.TextChanged += new System.EventHandler(this.txtLin_TextChanged);
			// 
			// txtLin3
			// 
			this.txtLin3.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLin3.Location = new System.Drawing.Point(60, 101);
			this.txtLin3.Name = "txtLin3";
			this.txtLin3.Size = new System.Drawing.Size(200, 22);
			this.txtLin3.TabIndex = 7;
			this.txtLin3.Text = "";
			this.txtLin3.TextChanged += new System.EventHandler(this.txtLin_TextChanged);
			// 
			// txtLin4
			// 
			this.txtLin4.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtLin4.Location = new System.Drawing.Point(60, 126);
			this.txtLin4.Name = "txtLin4";
			this.txtLin4.Size = new System.Drawing.Size(200, 22);
			this.txtLin4.TabIndex = 8;
			this.txtLin4.Text = "";
			this.txtLin4.TextChanged += new System.EventHandler(this.txtLin_TextChanged);
			// 
			// chkHabLin1
			// 
			this.chkHabLin1.Location = new System.Drawing.Point(272, 52);
			this.chkHabLin1.Name = "chkHabLin1";
			this.chkHabLin1.Size = new System.Drawing.Size(176, 20);
			this.chkHabLin1.TabIndex = 9;
			this.chkHabLin1.Text = "Linha 1 habilitada";
			this.chkHabLin1.CheckedChanged += new System.EventHandler(this.chkHabLin_CheckedChanged);
			// 
			// chkHabLin2
			// 
			this.chkHabLin2.Location = new System.Drawing.Point(272, 77);
			this.chkHabLin2.Name = "chkHabLin2";
			this.chkHabLin2.Size = new System.Drawing.Size(176, 20);
			this.chkHabLin2.TabIndex = 10;
			this.chkHabLin2.Text = "Linha 2 habilitada";
			this.chkHabLin2.CheckedChanged += new System.EventHandler(this.chkHabLin_CheckedChanged);
			// 
			// chkHabLin3
			// 
			this.chkHabLin3.Location = new System.Drawing.Point(272, 102);
			this.chkHabLin3.Name = "chkHabLin3";
			this.chkHabLin3.Size = new System.Drawing.Size(176, 20);
			this.chkHabLin3.TabIndex = 11;
			this.chkHabLin3.Text = "Linha 3 habilitada";
			this.chkHabLin3.CheckedChanged += new System.EventHandler(this.chkHabLin_CheckedChanged);
			// 
			// chkHabLin4
			// 
			this.chkHabLin4.Location = new System.Drawing.Point(272, 127);
			this.chkHabLin4.Name = "chkHabLin4";
			this.chkHabLin4.Size = new System.Drawing.Size(176, 20);
			this.chkHabLin4.TabIndex = 12;
			this.chkHabLin4.Text = "Linha 4 habilitada";
			this.chkHabLin4.CheckedChanged += new System.EventHandler(this.chkHabLin_CheckedChanged);
			// 
			// lblCarSinc
			// 
			this.lblCarSinc.Location = new System.Drawing.Point(10, 161);
			this.lblCarSinc.Name = "lblCarSinc";
			this.lblCarSinc.Size = new System.Drawing.Size(150, 16);
			this.lblCarSinc.TabIndex = 13;
			this.lblCarSinc.Text = "Caracter de sincronismo:";
			// 
			// nudCarSinc
			// 
			this.nudCarSinc.Location = new System.Drawing.Point(164, 158);
			this.nudCarSinc.Maximum = new System.Decimal(new int[] {255, 0, 0, 0});
			this.nudCarSinc.Name = "nudCarSinc";
			this.nudCarSinc.Size = new System.Drawing.Size(60, 21);
			this.nudCarSinc.TabIndex = 14;
			this.nudCarSinc.ValueChanged += new System.EventHandler(this.nudCarSinc_ValueChanged);
			this.nudCarSinc.Leave += new System.EventHandler(this.nudCarSinc_Leave);
			// 
			// grpCampos
			// 
			this.grpCampos.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lstCampos,
																					this.lblFuncao,
																					this.lstFuncao,
																					this.lblModo,
																					this.cboModo,
																					this.lblNFunc,
																					this.nudNFunc,
																					this.lblLinha,
																					this.nudLinha,
																					this.lblColuna,
																					this.nudColuna,
																					this.cmdAddCampo,
																					this.cmdDelCampo,
																					this.cmdMostraCampos});
			this.grpCampos.Location = new System.Drawing.Point(10, 188);
			this.grpCampos.Name = "grpCampos";
			this.grpCampos.Size = new System.Drawing.Size(440, 216);
			this.grpCampos.TabIndex = 15;
			this.grpCampos.TabStop = false;
			this.grpCampos.Text = "Campos";
			// 
			// lstCampos
			// 
			this.lstCampos.IntegralHeight = false;
			this.lstCampos.Location = new System.Drawing.Point(10, 20);
			this.lstCampos.Name = "lstCampos";
			this.lstCampos.Size = new System.Drawing.Size(420, 94);
			this.lstCampos.TabIndex = 0;
			// 
			// lblFuncao
			// 
			this.lblFuncao.Location = new System.Drawing.Point(10, 127);
			this.lblFuncao.Name = "lblFuncao";
			this.lblFuncao.Size = new System.Drawing.Size(50, 16);
			this.lblFuncao.TabIndex = 1;
			this.lblFuncao.Text = "Função:";
			// 
			// lstFuncao
			// 
			this.lstFuncao.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstFuncao.Location = new System.Drawing.Point(62, 124);
			this.lstFuncao.Name = "lstFuncao";
			this.lstFuncao.Size = new System.Drawing.Size(150, 21);
			this.lstFuncao.TabIndex = 2;
			// 
			// lblModo
			// 
			this.lblModo.Location = new System.Drawing.Point(222, 127);
			this.lblModo.Name = "lblModo";
			this.lblModo.Size = new System.Drawing.Size(40, 16);
			this.lblModo.TabIndex = 3;
			this.lblModo.Text = "Modo:";
			// 
			// cboModo
			// 
			this.cboModo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboModo.Items.AddRange(new object[] {
														 "Leitura",
														 "Escrita"});
			this.cboModo.Location = new System.Drawing.Point(264, 124);
			this.cboModo.Name = "cboModo";
			this.cboModo.Size = new System.Drawing.Size(80, 21);
			this.cboModo.TabIndex = 4;
			// 
			// lblNFunc
			// 
			this.lblNFunc.Location = new System.Drawing.Point(354, 127);
			this.lblNFunc.Name = "lblNFunc";
			this.lblNFunc.Size = new System.Drawing.Size(24, 16);
			this.lblNFunc.TabIndex = 5;
			this.lblNFunc.Text = "Nº:";
			// 
			// nudNFunc
			// 
			this.nudNFunc.Location = new System.Drawing.Point(380, 124);
			this.nudNFunc.Maximum = new System.Decimal(new int[] {255, 0, 0, 0});
			this.nudNFunc.Name = "nudNFunc";
			this.nudNFunc.Size = new System.Drawing.Size(50, 21);
			this.nudNFunc.TabIndex = 6;
			// 
			// lblLinha
			// 
			this.lblLinha.Location = new System.Drawing.Point(10, 157);
			this.lblLinha.Name = "lblLinha";
			this.lblLinha.Size = new System.Drawing.Size(50, 16);
			this.lblLinha.TabIndex = 7;
			this.lblLinha.Text = "Linha:";
			// 
			// nudLinha
			// 
			this.nudLinha.Location = new System.Drawing.Point(62, 154);
			this.nudLinha.Name = "nudLinha";
			this.nudLinha.Size = new System.Drawing.Size(50, 21);
			this.nudLinha.TabIndex = 8;
			// 
			// lblColuna
			// 
			this.lblColuna.Location = new System.Drawing.Point(122, 157);
			this.lblColuna.Name = "lblColuna";
			this.lblColuna.Size = new System.Drawing.Size(50, 16);
			this.lblColuna.TabIndex = 9;
			this.lblColuna.Text = "Coluna:";
			// 
			// nudColuna
			// 
			this.nudColuna.Location = new System.Drawing.Point(174, 154);
			this.nudColuna.Name = "nudColuna";
			this.nudColuna.Size = new System.Drawing.Size(50, 21);
			this.nudColuna.TabIndex = 10;
			// 
			// cmdAddCampo
			// 
			this.cmdAddCampo.Location = new System.Drawing.Point(234, 152);
			this.cmdAddCampo.Name = "cmdAddCampo";
			this.cmdAddCampo.Size = new System.Drawing.Size(96, 24);
			this.cmdAddCampo.TabIndex = 11;
			this.cmdAddCampo.Text = "Adicionar";
			this.cmdAddCampo.Click += new System.EventHandler(this.cmdAddCampo_Click);
			// 
			// cmdDelCampo
			// 
			this.cmdDelCampo.Location = new System.Drawing.Point(334, 152);
			this.cmdDelCampo.Name = "cmdDelCampo";
			this.cmdDelCampo.Size = new System.Drawing.Size(96, 24);
			this.cmdDelCampo.TabIndex = 12;
			this.cmdDelCampo.Text = "Excluir";
			this.cmdDelCampo.Click += new System.EventHandler(this.cmdDelCampo_Click);
			// 
			// cmdMostraCampos
			// 
			this.cmdMostraCampos.Location = new System.Drawing.Point(10, 184);
			this.cmdMostraCampos.Name = "cmdMostraCampos";
			this.cmdMostraCampos.Size = new System.Drawing.Size(180, 24);
			this.cmdMostraCampos.TabIndex = 13;
			this.cmdMostraCampos.Text = "Mostrar campos no texto";
			this.cmdMostraCampos.Click += new System.EventHandler(this.cmdMostraCampos_Click);
			// 
			// cmdFechar
			// 
			this.cmdFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdFechar.Location = new System.Drawing.Point(628, 432);
			this.cmdFechar.Name = "cmdFechar";
			this.cmdFechar.Size = new System.Drawing.Size(80, 24);
			this.cmdFechar.TabIndex = 10;
			this.cmdFechar.Text = "Fechar";
			this.cmdFechar.Click += new System.EventHandler(this.cmdFechar_Click);
			// 
			// frmIhm
			// 
			this.CancelButton = this.cmdFechar;
			this.ClientSize = new System.Drawing.Size(720, 468);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblTelas,
																		  this.lstTelas,
																		  this.lblTipoNova,
																		  this.cboTipoNova,
																		  this.lblNomeNova,
																		  this.txtNomeNova,
																		  this.cmdAdicionaTela,
																		  this.cmdInsereTela,
																		  this.cmdDeletaTela,
																		  this.grpTela,
																		  this.cmdFechar});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmIhm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Telas da IHM";
			this.grpCampos.ResumeLayout(false);
			this.grpTela.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void InicializaFRM(clsIhm Ihm)
		{
			ihm = Ihm;
			// Built after InitializeComponent, once the controls exist.
			txtLin = new TextBox[] {txtLin1, txtLin2, txtLin3, txtLin4};
			chkHabLin = new CheckBox[] {chkHabLin1, chkHabLin2, chkHabLin3, chkHabLin4};
			// uma caixa e uma habilitação por linha do modelo da IHM, com tantos caracteres quantas
			// colunas ele tem
			for (int i = 0; i < txtLin.Length; i++)
			{
				// One box per model line, capped at NumCol characters: with 20 columns each box
				// takes at most 20, the same size as the slices of Tela.Texto.
				txtLin[i].MaxLength = ihm.Modelo.NumCol;
				txtLin[i].Visible = i < ihm.Modelo.NumLin;
				chkHabLin[i].Visible = i < ihm.Modelo.NumLin;
			}
			lstFuncao.InicializaList();
			// depois de InicializaList, para CodSel já estar na função escolhida
			lstFuncao.SelectedIndexChanged += new System.EventHandler(this.lstFuncao_SelectedIndexChanged);
			// The column limit depends on the selected function's format, so it is set once here
			// and again on each function change.
			AjustaColuna();
			// Lines count from zero: a 4-line model allows 0 to 3.
			nudLinha.Maximum = ihm.Modelo.NumLin - 1;
			cboModo.SelectedIndex = (int)Campo.TModo.READ;
			// Screen type values sit one above the combo indices, hence the -1 here and the +1 in
			// NovaTela.
			cboTipoNova.SelectedIndex = (int)Tela.TTipoTela.Funcao - 1;
			// With no screens, no item is selected and MostraTela disables the editor.
			MostraTelas(0);
		}

		// ############################################################ telas

		private Tela TelaSel
		{
			// grpTela is disabled while this is null, so the edit handlers inside it only run with
			// a screen selected.
			get { return (lstTelas.SelectedIndex >= 0) ? ihm.GetTela(lstTelas.SelectedIndex) : null; }
		}

		private static string DescrTela(Tela tl)
		{
			return tl.Nome + " (" + tl.NomeTipoTela + ")";
		}

		// preenche a lista de telas e escolhe a tela nsel
		private void MostraTelas(int nsel)
		{
			// Clearing the list can change SelectedIndex; the flag stops that event from loading a
			// screen mid-rebuild.
			fcarrega = true;
			lstTelas.Items.Clear();
			foreach (Tela tl in ihm)
				lstTelas.Items.Add(DescrTela(tl));
			fcarrega = false;
			if (nsel >= 0 && nsel < lstTelas.Items.Count)
				lstTelas.SelectedIndex = nsel;
			// Called even when no item was selected, so the editor and the delete button are
			// disabled.
			MostraTela();
		}

		// passa a tela escolhida para os controles
		private void MostraTela()
		{
			Tela tl = TelaSel;
			grpTela.Enabled = (tl != null);
			cmdDeletaTela.Enabled = (tl != null);
			if (tl == null) return;
			// Without the flag, setting txtNome.Text would fire txtNome_TextChanged and write the
			// same values back as edits.
			fcarrega = true;
			txtNome.Text = tl.Nome;
			cboTipo.SelectedIndex = (int)tl.TipoTela - 1;
			MostraTexto(tl);
			nudCarSinc.Value = tl.CarSinc;
			for (int i = 0; i < chkHabLin.Length; i++)
				chkHabLin[i].Checked = tl.HabLin[i];
			MostraCampos(tl);
			fcarrega = false;
			// Runs after the flag is cleared; it only changes Enabled states.
			HabilitaTipo(tl);
		}

		// linhas do texto; a tela de alarme só leva as linhas de alarme do modelo
		private void MostraTexto(Tela tl)
		{
			// Called both from MostraTela, with the flag already up, and from handlers, with it
			// down; restoring the saved value keeps the caller's state.
			bool fcarregaant = fcarrega;
			int ncol = ihm.Modelo.NumCol;
			// An alarm screen edits only NumLinAlrm lines; the other boxes are disabled and empty,
			// but their text stays in the Tela.
			nlintexto = (tl.TipoTela == Tela.TTipoTela.Alarmes) ? ihm.Modelo.NumLinAlrm : ihm.Modelo.NumLin;
			fcarrega = true;
			for (int i = 0; i < ihm.Modelo.NumLin; i++)
			{
				txtLin[i].Enabled = i < nlintexto;
				// sem os espaços do fim, que não deixariam escrever na caixa cheia
				txtLin[i].Text = (i < nlintexto) ? tl.Texto.Substring(i * ncol, ncol).TrimEnd() : "";
			}
			fcarrega = fcarregaant;
		}

		// o que cada tipo de tela leva para a IHM: campos só a de função, habilitação de linha só a de
		// parâmetros, sincronismo as duas
		private void HabilitaTipo(Tela tl)
		{
			bool ffuncao = (tl.TipoTela == Tela.TTipoTela.Funcao);
			bool fparametros = (tl.TipoTela == Tela.TTipoTela.Parametros);
			for (int i = 0; i < chkHabLin.Length; i++)
				chkHabLin[i].Enabled = fparametros;
			nudCarSinc.Enabled = ffuncao || fparametros;
			grpCampos.Enabled = ffuncao;
		}

		private void lstTelas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!fcarrega) MostraTela();
		}

		private Tela NovaTela()
		{
			// The name is taken from txtNomeNova as typed.
			return new Tela(ihm.Modelo, (Tela.TTipoTela)(cboTipoNova.SelectedIndex + 1), txtNomeNova.Text);
		}

		private void cmdAdicionaTela_Click(object sender, System.EventArgs e)
		{
			ihm.AddTela(NovaTela());
			// The new screen is the last one, so it is selected.
			MostraTelas(ihm.NumTelas - 1);
		}

		// insere antes da tela escolhida
		private void cmdInsereTela_Click(object sender, System.EventArgs e)
		{
			// With nothing selected, the new screen goes first.
			int npos = Math.Max(lstTelas.SelectedIndex, 0);
			ihm.InsertTela(NovaTela(), npos);
			MostraTelas(npos);
		}

		private void cmdDeletaTela_Click(object sender, System.EventArgs e)
		{
			int npos = lstTelas.SelectedIndex;
			if (npos < 0) return;
			ihm.DeletaTela(npos);
			// Deleting index 2 of 3 selects index 1; deleting the only screen gives -1, which
			// MostraTelas skips, disabling the editor.
			MostraTelas(Math.Min(npos, ihm.NumTelas - 1));
		}

		private void txtNome_TextChanged(object sender, System.EventArgs e)
		{
			if (fcarrega) return;
			TelaSel.Nome = txtNome.Text;
			AtualizaItemTela();
		}

		private void cboTipo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (fcarrega) return;
			Tela tl = TelaSel;
			tl.TipoTela = (Tela.TTipoTela)(cboTipo.SelectedIndex + 1);
			AtualizaItemTela();
			MostraTexto(tl);
			HabilitaTipo(tl);
		}

		private void AtualizaItemTela()
		{
			fcarrega = true;
			// The flag keeps any SelectedIndexChanged raised by replacing the item from reloading
			// the controls while the user types.
			lstTelas.Items[lstTelas.SelectedIndex] = DescrTela(TelaSel);
			fcarrega = false;
		}

		// o texto da tela é o das linhas, cada uma completada com espaços até o fim
		private void txtLin_TextChanged(object sender, System.EventArgs e)
		{
			if (fcarrega) return;
			Tela tl = TelaSel;
			int ncol = ihm.Modelo.NumCol;
			string texto = "";
			// The whole text is rebuilt: edited lines are padded, so "ABC" in 20 columns becomes
			// "ABC" plus 17 spaces, and lines past nlintexto are copied back unchanged from the
			// current text.
			for (int i = 0; i < ihm.Modelo.NumLin; i++)
				texto += (i < nlintexto) ? txtLin[i].Text.PadRight(ncol) : tl.Texto.Substring(i * ncol, ncol);
			tl.Texto = texto;
		}

		private void nudCarSinc_ValueChanged(object sender, System.EventArgs e)
		{
			// The box's Maximum of 255 bounds the value.
			if (!fcarrega) TelaSel.CarSinc = (int)nudCarSinc.Value;
		}

		// no Mono o Value não segue um dígito digitado e deixado com Tab: passa para ele o que a caixa mostra
		private void nudCarSinc_Leave(object sender, System.EventArgs e)
		{
			nudCarSinc.Value = GBL.ValorNud(nudCarSinc);
		}

		private void chkHabLin_CheckedChanged(object sender, System.EventArgs e)
		{
			if (fcarrega) return;
			Tela tl = TelaSel;
			// The sender's position in chkHabLin gives the line whose flag is set.
			tl.HabLin[Array.IndexOf(chkHabLin, sender)] = ((CheckBox)sender).Checked;
			// o vetor não marca a tela alterada
			tl.fAlterado = true;
		}

		// ############################################################ campos

		private static string DescrCampo(Campo cpo)
		{
			// One row of lstCampos per field, in the Tela's field order, so row i is field i for
			// DelCampo.
			return Projeto.FuncoesCampos.GetNome(cpo.Funcao) + " " + cpo.NFunc + "  " +
				(cpo.Modo == Campo.TModo.READ ? "Leitura" : "Escrita") +
				"  linha " + cpo.Linha + " coluna " + cpo.Coluna;
		}

		private void MostraCampos(Tela tl)
		{
			lstCampos.Items.Clear();
			for (int i = 0; i < tl.NumCampos; i++)
				lstCampos.Items.Add(DescrCampo(tl.GetCampo(i)));
		}

		// o formato da função tem de caber na linha
		private void AjustaColuna()
		{
			// With 20 columns and a 5-character format, the highest column is 15, so the field
			// ends at column 19.
			nudColuna.Maximum = ihm.Modelo.NumCol - Projeto.FuncoesCampos.GetFormato(lstFuncao.CodSel).Length;
		}

		private void lstFuncao_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			AjustaColuna();
		}

		private void cmdAddCampo_Click(object sender, System.EventArgs e)
		{
			Tela tl = TelaSel;
			// ValorNud reads what each box shows, so digits typed but not yet confirmed still
			// count; the mode is the combo index cast to TModo.
			tl.AddCampo(new Campo(lstFuncao.CodSel, (Campo.TModo)cboModo.SelectedIndex, GBL.ValorNud(nudNFunc),
				GBL.ValorNud(nudLinha), GBL.ValorNud(nudColuna)));
			MostraCampos(tl);
			// Selects the last row of the rebuilt list.
			lstCampos.SelectedIndex = tl.NumCampos - 1;
		}

		private void cmdDelCampo_Click(object sender, System.EventArgs e)
		{
			Tela tl = TelaSel;
			int npos = lstCampos.SelectedIndex;
			if (npos < 0) return;
			tl.DelCampo(npos);
			MostraCampos(tl);
			// Keeps the selection at the same row, or at the new last row when the last field was
			// removed.
			if (tl.NumCampos > 0)
				lstCampos.SelectedIndex = Math.Min(npos, tl.NumCampos - 1);
		}

		// coloca o formato de cada campo no texto da tela
		private void cmdMostraCampos_Click(object sender, System.EventArgs e)
		{
			Tela tl = TelaSel;
			tl.MostraCampos();
			// Reloads the text boxes so they show what tl.MostraCampos wrote into the screen text.
			MostraTexto(tl);
		}

		private void cmdFechar_Click(object sender, System.EventArgs e)
		{
			// Escape does the same, since cmdFechar is the CancelButton.
			Close();
		}
	}
}
