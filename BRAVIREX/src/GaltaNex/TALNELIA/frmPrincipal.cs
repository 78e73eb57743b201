using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using LADDER;
using LADDER.DESENHA;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Janela principal: menus, desenho do ladder do projeto aberto e linha de status.
	/// </summary>
	public class frmPrincipal : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mnuPrincipal;
		private System.Windows.Forms.MenuItem mnuArquivo;
		private System.Windows.Forms.MenuItem mnuNovo;
		private System.Windows.Forms.MenuItem mnuAbrir;
		private System.Windows.Forms.MenuItem mnuSalvar;
		private System.Windows.Forms.MenuItem mnuSalvarComo;
		private System.Windows.Forms.MenuItem mnuImprimir;
		private System.Windows.Forms.MenuItem mnuSep1;
		private System.Windows.Forms.MenuItem mnuSair;
		private System.Windows.Forms.MenuItem mnuEditar;
		private System.Windows.Forms.MenuItem mnuContatoNA;
		private System.Windows.Forms.MenuItem mnuContatoNF;
		private System.Windows.Forms.MenuItem mnuBobina;
		private System.Windows.Forms.MenuItem mnuTempCont;
		private System.Windows.Forms.MenuItem mnuParalelo;
		private System.Windows.Forms.MenuItem mnuJumpCall;
		private System.Windows.Forms.MenuItem mnuSelAnalog;
		private System.Windows.Forms.MenuItem mnuMov;
		private System.Windows.Forms.MenuItem mnuEdSep1;
		private System.Windows.Forms.MenuItem mnuAlterar;
		private System.Windows.Forms.MenuItem mnuApagar;
		private System.Windows.Forms.MenuItem mnuEdSep2;
		private System.Windows.Forms.MenuItem mnuInsLinha;
		private System.Windows.Forms.MenuItem mnuApagaLinha;
		private System.Windows.Forms.MenuItem mnuEdSep3;
		private System.Windows.Forms.MenuItem mnuNovoLadder;
		private System.Windows.Forms.MenuItem mnuLadder;
		private System.Windows.Forms.MenuItem mnuProjeto;
		private System.Windows.Forms.MenuItem mnuPropriedades;
		private System.Windows.Forms.MenuItem mnuConfigPLC;
		private System.Windows.Forms.MenuItem mnuComentarios;
		private System.Windows.Forms.MenuItem mnuIhm;
		private System.Windows.Forms.MenuItem mnuRefCruzada;
		private System.Windows.Forms.MenuItem mnuPLC;
		private System.Windows.Forms.MenuItem mnuCompilar;
		private System.Windows.Forms.MenuItem mnuSalvarImagem;
		private System.Windows.Forms.MenuItem mnuEnviarProg;
		private System.Windows.Forms.MenuItem mnuEnviarModem;
		private System.Windows.Forms.Panel pnlLadder;
		private System.Windows.Forms.PictureBox picLadder;
		private System.Windows.Forms.StatusBar stbStatus;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int nlinatual;                                  // linha ativa do ladder mostrado
		private LinhaLadder linbak;                             // cópia da linha ativa tirada ao entrar nela
		private bool fenviando;                                 // enviando o programa ao PLC

		public frmPrincipal()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			GBL.frmOrig = this;
			AtualizaTitulo();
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
			this.mnuPrincipal = new System.Windows.Forms.MainMenu();
			this.mnuArquivo = new System.Windows.Forms.MenuItem();
			this.mnuNovo = new System.Windows.Forms.MenuItem();
			this.mnuAbrir = new System.Windows.Forms.MenuItem();
			this.mnuSalvar = new System.Windows.Forms.MenuItem();
			this.mnuSalvarComo = new System.Windows.Forms.MenuItem();
			this.mnuImprimir = new System.Windows.Forms.MenuItem();
			this.mnuSep1 = new System.Windows.Forms.MenuItem();
			this.mnuSair = new System.Windows.Forms.MenuItem();
			this.mnuEditar = new System.Windows.Forms.MenuItem();
			this.mnuContatoNA = new System.Windows.Forms.MenuItem();
			this.mnuContatoNF = new System.Windows.Forms.MenuItem();
			this.mnuBobina = new System.Windows.Forms.MenuItem();
			this.mnuTempCont = new System.Windows.Forms.MenuItem();
			this.mnuParalelo = new System.Windows.Forms.MenuItem();
			this.mnuJumpCall = new System.Windows.Forms.MenuItem();
			this.mnuSelAnalog = new System.Windows.Forms.MenuItem();
			this.mnuMov = new System.Windows.Forms.MenuItem();
			this.mnuEdSep1 = new System.Windows.Forms.MenuItem();
			this.mnuAlterar = new System.Windows.Forms.MenuItem();
			this.mnuApagar = new System.Windows.Forms.MenuItem();
			this.mnuEdSep2 = new System.Windows.Forms.MenuItem();
			this.mnuInsLinha = new System.Windows.Forms.MenuItem();
			this.mnuApagaLinha = new System.Windows.Forms.MenuItem();
			this.mnuEdSep3 = new System.Windows.Forms.MenuItem();
			this.mnuNovoLadder = new System.Windows.Forms.MenuItem();
			this.mnuLadder = new System.Windows.Forms.MenuItem();
			this.mnuProjeto = new System.Windows.Forms.MenuItem();
			this.mnuPLC = new System.Windows.Forms.MenuItem();
			this.mnuCompilar = new System.Windows.Forms.MenuItem();
			this.mnuSalvarImagem = new System.Windows.Forms.MenuItem();
			this.mnuEnviarProg = new System.Windows.Forms.MenuItem();
			this.mnuEnviarModem = new System.Windows.Forms.MenuItem();
			this.mnuPropriedades = new System.Windows.Forms.MenuItem();
			this.mnuConfigPLC = new System.Windows.Forms.MenuItem();
			this.mnuComentarios = new System.Windows.Forms.MenuItem();
			this.mnuIhm = new System.Windows.Forms.MenuItem();
			this.mnuRefCruzada = new System.Windows.Forms.MenuItem();
			this.pnlLadder = new System.Windows.Forms.Panel();
			this.picLadder = new System.Windows.Forms.PictureBox();
			this.stbStatus = new System.Windows.Forms.StatusBar();
			this.pnlLadder.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuPrincipal
			// 
			this.mnuPrincipal.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.mnuArquivo,
																						 this.mnuEditar,
																						 this.mnuProjeto,
																						 this.mnuPLC});
			// 
			// mnuArquivo
			// 
			this.mnuArquivo.Index = 0;
			this.mnuArquivo.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuNovo,
																					   this.mnuAbrir,
																					   this.mnuSalvar,
																					   this.mnuSalvarComo,
																					   this.mnuImprimir,
																					   this.mnuSep1,
																					   this.mnuSair});
			this.mnuArquivo.Text = "&Arquivo";
			// 
			// mnuNovo
			// 
			this.mnuNovo.Index = 0;
			this.mnuNovo.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.mnuNovo.Text = "&Novo...";
			this.mnuNovo.Click += new System.EventHandler(this.mnuNovo_Click);
			// 
			// mnuAbrir
			// 
			this.mnuAbrir.Index = 1;
			this.mnuAbrir.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.mnuAbrir.Text = "&Abrir...";
			this.mnuAbrir.Click += new System.EventHandler(this.mnuAbrir_Click);
			// 
			// mnuSalvar
			// 
			this.mnuSalvar.Index = 2;
			this.mnuSalvar.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.mnuSalvar.Text = "&Salvar";
			this.mnuSalvar.Click += new System.EventHandler(this.mnuSalvar_Click);
			// 
			// mnuSalvarComo
			// 
			this.mnuSalvarComo.Index = 3;
			this.mnuSalvarComo.Text = "Salvar &como...";
			this.mnuSalvarComo.Click += new System.EventHandler(this.mnuSalvarComo_Click);
			// 
			// mnuImprimir
			// 
			this.mnuImprimir.Index = 4;
			this.mnuImprimir.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.mnuImprimir.Text = "&Imprimir...";
			this.mnuImprimir.Click += new System.EventHandler(this.mnuImprimir_Click);
			// 
			// mnuSep1
			// 
			this.mnuSep1.Index = 5;
			this.mnuSep1.Text = "-";
			// 
			// mnuSair
			// 
			this.mnuSair.Index = 6;
			this.mnuSair.Text = "Sai&r";
			this.mnuSair.Click += new System.EventHandler(this.mnuSair_Click);
			// 
			// mnuEditar
			// 
			this.mnuEditar.Index = 1;
			this.mnuEditar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuContatoNA,
																					  this.mnuContatoNF,
																					  this.mnuBobina,
																					  this.mnuTempCont,
																					  this.mnuParalelo,
																					  this.mnuJumpCall,
																					  this.mnuSelAnalog,
																					  this.mnuMov,
																					  this.mnuEdSep1,
																					  this.mnuAlterar,
																					  this.mnuApagar,
																					  this.mnuEdSep2,
																					  this.mnuInsLinha,
																					  this.mnuApagaLinha,
																					  this.mnuEdSep3,
																					  this.mnuNovoLadder,
																					  this.mnuLadder});
			this.mnuEditar.Text = "&Editar";
			// 
			// mnuContatoNA
			// 
			this.mnuContatoNA.Index = 0;
			this.mnuContatoNA.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.mnuContatoNA.Text = "Contato N&A...";
			this.mnuContatoNA.Click += new System.EventHandler(this.mnuContatoNA_Click);
			// 
			// mnuContatoNF
			// 
			this.mnuContatoNF.Index = 1;
			this.mnuContatoNF.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.mnuContatoNF.Text = "Contato N&F...";
			this.mnuContatoNF.Click += new System.EventHandler(this.mnuContatoNF_Click);
			// 
			// mnuBobina
			// 
			this.mnuBobina.Index = 2;
			this.mnuBobina.Shortcut = System.Windows.Forms.Shortcut.F4;
			this.mnuBobina.Text = "&Bobina...";
			this.mnuBobina.Click += new System.EventHandler(this.mnuBobina_Click);
			// 
			// mnuTempCont
			// 
			this.mnuTempCont.Index = 3;
			this.mnuTempCont.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.mnuTempCont.Text = "&Temporizador / contador...";
			this.mnuTempCont.Click += new System.EventHandler(this.mnuTempCont_Click);
			// 
			// mnuParalelo
			// 
			this.mnuParalelo.Index = 4;
			this.mnuParalelo.Shortcut = System.Windows.Forms.Shortcut.F6;
			this.mnuParalelo.Text = "&Paralelo (início / fim)";
			this.mnuParalelo.Click += new System.EventHandler(this.mnuParalelo_Click);
			// 
			// mnuJumpCall
			// 
			this.mnuJumpCall.Index = 5;
			this.mnuJumpCall.Shortcut = System.Windows.Forms.Shortcut.F7;
			this.mnuJumpCall.Text = "&Jump / call / return...";
			this.mnuJumpCall.Click += new System.EventHandler(this.mnuJumpCall_Click);
			// 
			// mnuSelAnalog
			// 
			this.mnuSelAnalog.Index = 6;
			this.mnuSelAnalog.Shortcut = System.Windows.Forms.Shortcut.F8;
			this.mnuSelAnalog.Text = "&Seletora / entrada analógica / saída analógica...";
			this.mnuSelAnalog.Click += new System.EventHandler(this.mnuSelAnalog_Click);
			// 
			// mnuMov
			// 
			this.mnuMov.Index = 7;
			this.mnuMov.Shortcut = System.Windows.Forms.Shortcut.F9;
			this.mnuMov.Text = "&MOVKW / MOVKB / MOV...";
			this.mnuMov.Click += new System.EventHandler(this.mnuMov_Click);
			// 
			// mnuEdSep1
			// 
			this.mnuEdSep1.Index = 8;
			this.mnuEdSep1.Text = "-";
			// 
			// mnuAlterar
			// 
			this.mnuAlterar.Index = 9;
			this.mnuAlterar.Text = "A&lterar instrução...\tEnter";
			this.mnuAlterar.Click += new System.EventHandler(this.mnuAlterar_Click);
			// 
			// mnuApagar
			// 
			this.mnuApagar.Index = 10;
			this.mnuApagar.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.mnuApagar.Text = "Apa&gar instrução";
			this.mnuApagar.Click += new System.EventHandler(this.mnuApagar_Click);
			// 
			// mnuEdSep2
			// 
			this.mnuEdSep2.Index = 11;
			this.mnuEdSep2.Text = "-";
			// 
			// mnuInsLinha
			// 
			this.mnuInsLinha.Index = 12;
			this.mnuInsLinha.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.mnuInsLinha.Text = "&Inserir linha";
			this.mnuInsLinha.Click += new System.EventHandler(this.mnuInsLinha_Click);
			// 
			// mnuApagaLinha
			// 
			this.mnuApagaLinha.Index = 13;
			this.mnuApagaLinha.Shortcut = System.Windows.Forms.Shortcut.CtrlDel;
			this.mnuApagaLinha.Text = "Apagar lin&ha";
			this.mnuApagaLinha.Click += new System.EventHandler(this.mnuApagaLinha_Click);
			// 
			// mnuEdSep3
			// 
			this.mnuEdSep3.Index = 14;
			this.mnuEdSep3.Text = "-";
			// 
			// mnuNovoLadder
			// 
			this.mnuNovoLadder.Index = 15;
			this.mnuNovoLadder.Text = "N&ovo ladder (sub-rotina)";
			this.mnuNovoLadder.Click += new System.EventHandler(this.mnuNovoLadder_Click);
			// 
			// mnuLadder
			// 
			this.mnuLadder.Index = 16;
			this.mnuLadder.Text = "La&dder mostrado";
			// mnuProjeto
			// 
			this.mnuProjeto.Index = 2;
			this.mnuProjeto.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuPropriedades,
																					   this.mnuConfigPLC,
																					   this.mnuComentarios,
																					   this.mnuIhm,
																					   this.mnuRefCruzada});
			this.mnuProjeto.Text = "&Projeto";
			// 
			// mnuPLC
			// 
			this.mnuPLC.Index = 3;
			this.mnuPLC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.mnuCompilar,
																				   this.mnuSalvarImagem,
																				   this.mnuEnviarProg,
																				   this.mnuEnviarModem});
			this.mnuPLC.Text = "P&LC";
			// 
			// mnuCompilar
			// 
			this.mnuCompilar.Index = 0;
			this.mnuCompilar.Text = "&Compilar";
			this.mnuCompilar.Click += new System.EventHandler(this.mnuCompilar_Click);
			// 
			// mnuSalvarImagem
			// 
			this.mnuSalvarImagem.Index = 1;
			this.mnuSalvarImagem.Text = "Salvar &imagem";
			this.mnuSalvarImagem.Click += new System.EventHandler(this.mnuSalvarImagem_Click);
			// 
			// mnuEnviarProg
			// 
			this.mnuEnviarProg.Index = 2;
			this.mnuEnviarProg.Text = "&Enviar programa";
			this.mnuEnviarProg.Click += new System.EventHandler(this.mnuEnviarProg_Click);
			// 
			// mnuEnviarModem
			// 
			this.mnuEnviarModem.Index = 3;
			this.mnuEnviarModem.Text = "Enviar via &modem";
			this.mnuEnviarModem.Click += new System.EventHandler(this.mnuEnviarModem_Click);
			// 
			// mnuPropriedades
			// 
			this.mnuPropriedades.Index = 0;
			this.mnuPropriedades.Text = "&Propriedades...";
			this.mnuPropriedades.Click += new System.EventHandler(this.mnuPropriedades_Click);
			// 
			// mnuConfigPLC
			// 
			this.mnuConfigPLC.Index = 1;
			this.mnuConfigPLC.Text = "Con&figuração do PLC...";
			this.mnuConfigPLC.Click += new System.EventHandler(this.mnuConfigPLC_Click);
			// 
			// mnuComentarios
			// 
			this.mnuComentarios.Index = 2;
			this.mnuComentarios.Text = "&Comentários...";
			this.mnuComentarios.Click += new System.EventHandler(this.mnuComentarios_Click);
			// 
			// mnuIhm
			// 
			this.mnuIhm.Index = 3;
			this.mnuIhm.Text = "&IHM...";
			this.mnuIhm.Click += new System.EventHandler(this.mnuIhm_Click);
			// 
			// mnuRefCruzada
			// 
			this.mnuRefCruzada.Index = 4;
			this.mnuRefCruzada.Text = "&Referência cruzada...";
			this.mnuRefCruzada.Click += new System.EventHandler(this.mnuRefCruzada_Click);
			// 
			// pnlLadder
			// 
			this.pnlLadder.AutoScroll = true;
			this.pnlLadder.BackColor = System.Drawing.Color.Navy;
			this.pnlLadder.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.picLadder});
			this.pnlLadder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlLadder.Name = "pnlLadder";
			this.pnlLadder.TabIndex = 0;
			// 
			// picLadder
			// 
			this.picLadder.Location = new System.Drawing.Point(0, 0);
			this.picLadder.Name = "picLadder";
			this.picLadder.Size = new System.Drawing.Size(GBL.KLADDERWIDTH + 48, 100);
			this.picLadder.TabIndex = 0;
			this.picLadder.TabStop = false;
			this.picLadder.Paint += new System.Windows.Forms.PaintEventHandler(this.picLadder_Paint);
			this.picLadder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picLadder_MouseDown);
			// 
			// stbStatus
			// 
			this.stbStatus.Name = "stbStatus";
			this.stbStatus.TabIndex = 1;
			// 
			// frmPrincipal
			// 
			this.ClientSize = new System.Drawing.Size(GBL.KLADDERWIDTH + 70, 560);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnlLadder,
																		  this.stbStatus});
			this.KeyPreview = true;
			this.Menu = this.mnuPrincipal;
			this.Name = "frmPrincipal";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPrincipal_Closing);
			this.Load += new System.EventHandler(this.frmPrincipal_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPrincipal_KeyDown);
			this.pnlLadder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// ############################################################ projeto

		// prepara um ladder como ArqPrj.Le prepara o ladder 0: comentários, faixas de endereço e linha vazia
		private static void PreparaLadder(Ladder lad)
		{
			lad.ComentCTTOUT = GBL.Prj.ListComentCTTOUT;
			lad.Inicializa(GBL.Prj.CfgPLC.Range);
			if (lad.NumLinhas == 0)
			{
				LinhaLadder linlad = new LinhaLadder();
				linlad.AddInstr(new Opc_NULL(LADDERDEFS.TTipoNull.INILIN));
				lad.InsereLinha(linlad, 0);
			}
			lad.InitLinha(lad.GetLinhaLadder(0));
		}

		// cria o projeto nome na pasta dir, com o ladder 0 tendo uma linha vazia
		public void NovoPrj(string dir, string nome)
		{
			GBL.Prj.Inicializa(nome);
			GBL.Prj.Opcoes.DiretorioProjeto = dir;
			GBL.Prj.Ladder = new Ladder(0);
			GBL.Prj.Ladders.Add(GBL.Prj.Ladder);
			PreparaLadder(GBL.Prj.Ladder);
			nlinatual = 0;
			EntraLinha();
			AtualizaTela();
		}

		// abre o projeto do arquivo arq (.PGL); retorna false se não é um projeto válido
		public bool AbrePrj(string arq)
		{
			arq = Path.GetFullPath(arq);
			GBL.Prj.Inicializa(Path.GetFileNameWithoutExtension(arq));
			GBL.Prj.Opcoes.DiretorioProjeto = Path.GetDirectoryName(arq);
			bool fok = false;
			try
			{
				fok = ArqPrj.Le();
			}
			catch (Exception e)
			{
				GBL.Msg.MostraErro("Abrir " + arq, e);
			}
			if (fok)
			{
				// ArqPrj.Le prepara só o ladder 0; as sub-rotinas precisam do mesmo
				foreach (Ladder lad in GBL.Prj.Ladders)
					PreparaLadder(lad);
				nlinatual = 0;
				EntraLinha();
			}
			else
				GBL.Prj.fOK = false;
			AtualizaTela();
			return fok;
		}

		// salva o projeto na pasta e nome atuais
		public void SalvaPrj()
		{
			ArqPrj.Salva(true, false);
			AtualizaTitulo();
		}

		// ############################################################ tela

		private void AtualizaTitulo()
		{
			Text = GBL.NomApp + " " + GBL.Cfg.VersaoApp + "." + GBL.Cfg.VersaoRev +
				(GBL.Prj.fOK ? " - " + GBL.Prj.Nome : "");
			mnuSalvar.Enabled = GBL.Prj.fOK;
			mnuSalvarComo.Enabled = GBL.Prj.fOK;
			mnuIhm.Enabled = GBL.Prj.fOK && GBL.Prj.Cpu.Modelo.fIHM;
			// depois dos comandos e diálogos o teclado volta a esta janela, o que o Mono não faz
			Focus();
		}

		// redesenha o ladder e atualiza título e status
		private void AtualizaTela()
		{
			AtualizaTitulo();
			AtualizaStatus();
			AtualizaMenuLadder();
			picLadder.Invalidate();
		}

		// instrução do cursor: nome, endereço com a letra e tag
		private void AtualizaStatus()
		{
			if (!GBL.Prj.fOK)
			{
				stbStatus.Text = "Nenhum projeto aberto";
				return;
			}
			Ladder lad = GBL.Prj.Ladder;
			string s = "Ladder " + lad.nLad + "  Linha " + nlinatual + "  ";
			if (lad.Cursor.PosLin == -1)
				s += "Cabeçalho da linha";
			else
			{
				ObjInstr instr = lad.Cursor.Instr;
				s += InstrGeral.NomeInstr(instr);
				int endr = EndrInstr(instr);
				if (endr != int.MinValue)
					s += "  " + InstrGeral.StrLetraEndr(endr, instr.OpCode) + "  " + ListComentInstr(instr).GetTag(endr);
			}
			if (lad.Paralelo.fAtivo)
				s += "  -  Paralelo aberto: F6 fecha, Esc cancela";
			stbStatus.Text = s;
		}

		// lista de comentários do tipo da instrução
		private static ListComentarios ListComentInstr(ObjInstr instr)
		{
			switch (instr.OpCode)
			{
				case LADDERDEFS.TOpCode.TMRCTD: return GBL.Prj.ListComentTMRCTD;
				case LADDERDEFS.TOpCode.SEL: return GBL.Prj.ListComentSEL;
				case LADDERDEFS.TOpCode.INA: return GBL.Prj.ListComentINA;
				case LADDERDEFS.TOpCode.OUTA: return GBL.Prj.ListComentOUTA;
				default: return GBL.Prj.ListComentCTTOUT;
			}
		}

		// endereço da instrução com endereço; int.MinValue se não tem
		private static int EndrInstr(ObjInstr instr)
		{
			switch (instr.OpCode)
			{
				case LADDERDEFS.TOpCode.CTT: return ((Opc_CTT)instr).Endr;
				case LADDERDEFS.TOpCode.OUT: return ((Opc_OUT)instr).Endr;
				case LADDERDEFS.TOpCode.TMRCTD: return ((Opc_TMRCTD)instr).Endr;
				case LADDERDEFS.TOpCode.SEL: return ((Opc_SEL)instr).Endr;
				case LADDERDEFS.TOpCode.INA: return ((Opc_INA)instr).Endr;
				case LADDERDEFS.TOpCode.OUTA: return ((Opc_OUTA)instr).Endr;
				default: return int.MinValue;
			}
		}

		private void picLadder_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (!GBL.Prj.fOK)
			{
				e.Graphics.Clear(pnlLadder.BackColor);
				return;
			}
			DesLadder des = GBL.Prj.Ladder.Desenha;
			// origem da primeira linha: o cabeçalho fica 49 pontos acima, o cursor 18 à esquerda
			des.Inicializa(e.Graphics, Defs.TDvcDes.VIDEO, new Point(24, 52), new Point(GBL.KLADDERWIDTH + 38, picLadder.Height));
			int altura = 3 + des.DesenhaLadder(GBL.Prj.Ladder, nlinatual) + 20;
			if (altura != picLadder.Height)
				picLadder.Height = altura;
		}

		// mantém o cursor visível na área de desenho
		private void MostraCursor()
		{
			Ladder lad = GBL.Prj.Ladder;
			Rectangle rect = (lad.Cursor.PosLin == -1) ? new Rectangle(0, lad.Desenha.PIniLinDes.Y - 49, 1, 60) : lad.Cursor.Instr.CursorRect;
			int topo = -pnlLadder.AutoScrollPosition.Y;
			if (rect.Top < topo || rect.Bottom > topo + pnlLadder.ClientSize.Height)
				pnlLadder.AutoScrollPosition = new Point(0, Math.Max(0, rect.Top - 60));
		}

		// ############################################################ teclado e mouse

		private void frmPrincipal_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Esc durante o envio cancela a comunicação
			if (fenviando && e.KeyCode == Keys.Escape)
			{
				GBL.DrvComm.fCancelComm = true;
				return;
			}
			if (!GBL.Prj.fOK) return;
			Ladder lad = GBL.Prj.Ladder;
			switch (e.KeyCode)
			{
				case Keys.Left:
					lad.Cursor.MoveLeft();
					break;
				case Keys.Right:
					lad.Cursor.MoveRight();
					break;
				case Keys.Up:
					lad.Cursor.MoveUp();
					break;
				case Keys.Down:
					lad.Cursor.MoveDown();
					break;
				case Keys.PageUp:
					MudaLinha(nlinatual - 1);
					break;
				case Keys.PageDown:
					MudaLinha(nlinatual + 1);
					break;
				case Keys.Enter:
					Edita(new Edicao(AlteraInstr));
					break;
				case Keys.Escape:
					CancelaParalelo();
					break;
				default:
					return;
			}
			e.Handled = true;
			AtualizaTela();
			picLadder.Update();
			MostraCursor();
		}

		// as setas movem o cursor do ladder, não o foco
		protected override bool ProcessDialogKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Enter:
				case Keys.Escape:
					frmPrincipal_KeyDown(this, new KeyEventArgs(keyData));
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		// clique numa instrução: sua linha passa a ativa e o cursor vai para ela
		private void picLadder_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			// o clique devolve o teclado à janela, que o Mono não devolve quando um diálogo se fecha
			Focus();
			Ladder lad = GBL.Prj.Ladder;
			for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
			{
				int pos = lad.ProcInstrPos(lad.GetLinhaLadder(nlin), e.X, e.Y);
				if (pos >= 0)
				{
					if (MudaLinha(nlin))
						lad.Cursor.Move(pos);
					AtualizaTela();
					return;
				}
			}
		}

		// ############################################################ menu Arquivo

		// escolhe pasta e nome do arquivo de projeto; null se cancelou
		private string EscolheArq(FileDialog dlg)
		{
			dlg.Filter = "Projetos " + GBL.NomApp + " (*." + GBL.KEXTARQPRJ + ")|*." + GBL.KEXTARQPRJ;
			dlg.DefaultExt = GBL.KEXTARQPRJ;
			dlg.InitialDirectory = GBL.Prj.Opcoes.DiretorioProjeto;
			string arq = (dlg.ShowDialog(this) == DialogResult.OK) ? dlg.FileName : null;
			AtualizaTitulo();
			return arq;
		}

		private void mnuNovo_Click(object sender, System.EventArgs e)
		{
			if (Projeto.VerifAlterado()) return;
			string arq = EscolheArq(new SaveFileDialog());
			if (arq != null)
				NovoPrj(Path.GetDirectoryName(arq), Path.GetFileNameWithoutExtension(arq));
		}

		private void mnuAbrir_Click(object sender, System.EventArgs e)
		{
			if (Projeto.VerifAlterado()) return;
			string arq = EscolheArq(new OpenFileDialog());
			if (arq != null)
				AbrePrj(arq);
		}

		private void mnuSalvar_Click(object sender, System.EventArgs e)
		{
			SalvaPrj();
		}

		private void mnuSalvarComo_Click(object sender, System.EventArgs e)
		{
			string arq = EscolheArq(new SaveFileDialog());
			if (arq == null) return;
			GBL.Prj.Opcoes.DiretorioProjeto = Path.GetDirectoryName(arq);
			GBL.Prj.Nome = Path.GetFileNameWithoutExtension(arq);
			SalvaPrj();
		}

		private void mnuSair_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		// projeto da linha de comando
		private void frmPrincipal_Load(object sender, System.EventArgs e)
		{
			if (GBL.ArqProjIni != null && GBL.ArqProjIni != "")
				AbrePrj(GBL.ArqProjIni);
			else
				AtualizaTela();
		}

		// fechar a janela: pergunta se salva; Cancela mantém a janela aberta
		private void frmPrincipal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!GBL.Finaliza())
				e.Cancel = true;
		}

		// ############################################################ menu Editar

		// uma edição do ladder mostrado; false: a posição do cursor não aceita a instrução
		private delegate bool Edicao();

		// executa a edição com projeto aberto e redesenha; um erro do ladder vira mensagem
		private void Edita(Edicao edicao)
		{
			if (!GBL.Prj.fOK) return;
			bool fok = true;
			try
			{
				fok = edicao();
			}
			catch (Exception e)
			{
				GBL.Msg.MostraErro("Editar", e);
			}
			AtualizaTela();
			if (!fok)
				stbStatus.Text += "  -  a instrução não cabe nesta posição";
			picLadder.Update();
			MostraCursor();
		}

		// guarda a cópia da linha ativa, que SaiLinha pode restaurar
		private void EntraLinha()
		{
			Ladder lad = GBL.Prj.Ladder;
			linbak = new LinhaLadder();
			lad.BackLinha(lad.GetLinhaLadder(nlinatual), linbak);
		}

		// o cursor vai deixar a linha ativa: VerifLinha a verifica e, se ela não casa, o usuário
		// pode voltar à cópia tirada ao entrar nela; false se ele fica na linha
		private bool SaiLinha()
		{
			Ladder lad = GBL.Prj.Ladder;
			LinhaLadder linlad = lad.GetLinhaLadder(nlinatual);
			CancelaParalelo();
			if (lad.VerifLinha(linlad))
				return true;
			Mensagem.TMsgResp resp = GBL.Msg.MostraMsgSimNaoCancel("A linha " + nlinatual + " do ladder " + lad.nLad +
				" está incompleta: seus paralelos e saídas não casam.\n" +
				"Sim: volta a linha como estava ao entrar nela.\n" +
				"Não: deixa a linha como está.\n" +
				"Cancela: continua na linha.");
			switch (resp)
			{
				case Mensagem.TMsgResp.SIM:
					lad.RestoreLinha(linlad, linbak);
					return true;
				case Mensagem.TMsgResp.NAO:
					return true;
				default:
					return false;
			}
		}

		// passa a linha ativa para nlin, verificando a que é deixada; true se nlin é a ativa na volta
		private bool MudaLinha(int nlin)
		{
			Ladder lad = GBL.Prj.Ladder;
			if (nlin < 0 || nlin >= lad.NumLinhas) return false;
			if (nlin == nlinatual) return true;
			if (!SaiLinha()) return false;
			nlinatual = lad.MoveLinha(nlinatual, nlin);
			EntraLinha();
			return true;
		}

		// a linha ativa foi apagada e nlin é a que ficou ativa; sem nenhuma (-1), o ladder ganha de
		// volta sua linha vazia
		private void LinhaApagada(int nlin)
		{
			if (nlin < 0)
			{
				PreparaLadder(GBL.Prj.Ladder);
				nlin = 0;
			}
			nlinatual = nlin;
			EntraLinha();
		}

		// Esc: desiste do paralelo em aberto
		private void CancelaParalelo()
		{
			Ladder lad = GBL.Prj.Ladder;
			if (lad.Paralelo.fAtivo)
				lad.Paralelo.Cancela();
		}

		// F2..F5, F7..F9: pede os operandos de uma das instruções opcodes (começa com o tipo dado)
		// e a insere no cursor
		private bool InsereInstr(string titulo, short tipo, params LADDERDEFS.TOpCode[] opcodes)
		{
			Ladder lad = GBL.Prj.Ladder;
			LinhaLadder linlad = lad.GetLinhaLadder(nlinatual);
			CancelaParalelo();
			if (lad.Cursor.PosLin < 0) return false;
			// os blocos são montados a partir do início da linha
			if ((opcodes[0] == LADDERDEFS.TOpCode.TMRCTD || opcodes[0] == LADDERDEFS.TOpCode.SEL) && linlad.Count != 1)
			{
				GBL.Msg.MostraMsgOk(titulo + ": o bloco só pode ser inserido numa linha vazia.");
				return true;
			}
			frmOperando frm = new frmOperando();
			frm.Tipo = tipo;
			frm.NumPontos = 2;
			// temporizador novo: o próximo livre
			if (opcodes[0] == LADDERDEFS.TOpCode.TMRCTD)
				frm.Endr = lad.RefCrz.ProcProxEndr_TMRCTD(lad);
			if (!frm.Mostra(titulo, false, opcodes))
				return true;
			int ninstr = linlad.Count;
			switch (frm.OpCode)
			{
				case LADDERDEFS.TOpCode.CTT:
					lad.InsereContato(linlad, (LADDERDEFS.TCTTNANF)frm.Tipo, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.OUT:
					lad.InsereSaida(linlad, (LADDERDEFS.TTipoOUT)frm.Tipo, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.TMRCTD:
					lad.InsereTimer(linlad, (LADDERDEFS.TTmrCtd)frm.Tipo, frm.Endr, frm.Preset, frm.Efetivo);
					break;
				case LADDERDEFS.TOpCode.JMPCALL:
					lad.InsereJumpCall(linlad, (LADDERDEFS.TJmpCall)frm.Tipo, frm.NLabel);
					break;
				case LADDERDEFS.TOpCode.SEL:
					lad.InsereSeletora(linlad, frm.NumPontos, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.INA:
					lad.InsereEntrAnalog(linlad, frm.NumPontos, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.OUTA:
					lad.InsereSaidaAnalog(linlad, frm.NumPontos, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.MOVKW:
					lad.InsereMovKW(linlad);
					break;
				case LADDERDEFS.TOpCode.MOVKB:
					lad.InsereMovKB(linlad);
					break;
				case LADDERDEFS.TOpCode.MOV:
					lad.InsereMov(linlad);
					break;
			}
			if (linlad.Count == ninstr)
				return false;
			// os MOV entram sem operandos; o cursor está neles
			if (frm.OpCode == LADDERDEFS.TOpCode.MOVKW || frm.OpCode == LADDERDEFS.TOpCode.MOVKB || frm.OpCode == LADDERDEFS.TOpCode.MOV)
				AltInstr(linlad, lad.Cursor.PosLin, frm);
			return true;
		}

		// Enter: altera a instrução do cursor, ou label e descrição da linha no cabeçalho
		private bool AlteraInstr()
		{
			Ladder lad = GBL.Prj.Ladder;
			LinhaLadder linlad = lad.GetLinhaLadder(nlinatual);
			CancelaParalelo();
			frmOperando frm = new frmOperando();
			if (lad.Cursor.PosLin < 0)
			{
				frm.OpCode = LADDERDEFS.TOpCode.NULL;
				frm.NLabel = linlad.nLabel;
				frm.Descr = linlad.Descr;
				if (frm.Mostra("Linha " + nlinatual, true, LADDERDEFS.TOpCode.NULL))
					lad.AltLinha(linlad, frm.NLabel, frm.Descr);
				return true;
			}
			ObjInstr instr = lad.Cursor.Instr;
			frm.OpCode = instr.OpCode;
			switch (instr.OpCode)
			{
				case LADDERDEFS.TOpCode.CTT:
					frm.Tipo = (short)((Opc_CTT)instr).NANF;
					frm.Endr = ((Opc_CTT)instr).Endr;
					break;
				case LADDERDEFS.TOpCode.OUT:
					frm.Tipo = (short)((Opc_OUT)instr).Tipo;
					frm.Endr = ((Opc_OUT)instr).Endr;
					break;
				case LADDERDEFS.TOpCode.TMRCTD:
					Opc_TMRCTD tmr = (Opc_TMRCTD)instr;
					frm.Tipo = (short)tmr.Tipo;
					frm.Endr = tmr.Endr;
					frm.Preset = tmr.Preset;
					frm.Efetivo = tmr.Efetivo;
					break;
				case LADDERDEFS.TOpCode.SEL:
					frm.Endr = ((Opc_SEL)instr).Endr;
					frm.NumPontos = ((Opc_SEL)instr).numPontos;
					break;
				case LADDERDEFS.TOpCode.INA:
					frm.Endr = ((Opc_INA)instr).Endr;
					frm.NumPontos = ((Opc_INA)instr).numPontos;
					break;
				case LADDERDEFS.TOpCode.OUTA:
					frm.Endr = ((Opc_OUTA)instr).Endr;
					frm.NumPontos = ((Opc_OUTA)instr).numPontos;
					break;
				case LADDERDEFS.TOpCode.JMPCALL:
					frm.Tipo = (short)((Opc_JMPCALL)instr).Tipo;
					frm.NLabel = ((Opc_JMPCALL)instr).nLabel;
					break;
				case LADDERDEFS.TOpCode.MOVKW:
					frm.VConst = ((Opc_MOVKW)instr).Vconst;
					frm.Endr = ((Opc_MOVKW)instr).Endr;
					break;
				case LADDERDEFS.TOpCode.MOVKB:
					frm.VConst = ((Opc_MOVKB)instr).Vconst;
					frm.Endr = ((Opc_MOVKB)instr).Endr;
					break;
				case LADDERDEFS.TOpCode.MOV:
					frm.Endr = ((Opc_MOV)instr).EndrOrig;
					frm.EndrDest = ((Opc_MOV)instr).EndrDest;
					break;
				default:
					// NULL e paralelos não têm operandos
					return true;
			}
			// a bobina de bloco ainda sem tipo (INDEF) não tem nome
			string nome = (frm.Tipo == (short)LADDERDEFS.TTipoOUT.INDEF && instr.OpCode == LADDERDEFS.TOpCode.OUT ? "bobina" : InstrGeral.NomeInstr(instr));
			if (frm.Mostra("Altera " + nome, true, instr.OpCode))
				AltInstr(linlad, lad.Cursor.PosLin, frm);
			return true;
		}

		// passa os operandos do diálogo para a instrução na posição pos (AltInstr* do ladder)
		private void AltInstr(LinhaLadder linlad, int pos, frmOperando frm)
		{
			Ladder lad = GBL.Prj.Ladder;
			switch (frm.OpCode)
			{
				case LADDERDEFS.TOpCode.CTT:
					lad.AltInstrCTT(linlad, pos, frm.Endr, (LADDERDEFS.TCTTNANF)frm.Tipo);
					break;
				case LADDERDEFS.TOpCode.OUT:
					lad.AltInstrOUT(linlad, pos, frm.Endr, (LADDERDEFS.TTipoOUT)frm.Tipo);
					break;
				case LADDERDEFS.TOpCode.TMRCTD:
					lad.AltInstrTMRCTD(linlad, pos, frm.Endr, (LADDERDEFS.TTmrCtd)frm.Tipo, frm.Preset, frm.Efetivo);
					break;
				case LADDERDEFS.TOpCode.SEL:
					lad.AltInstrSEL(linlad, pos, frm.Endr, ((Opc_SEL)linlad.GetInstr(pos)).pSel);
					break;
				case LADDERDEFS.TOpCode.INA:
					lad.AltInstrINA(linlad, pos, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.OUTA:
					lad.AltInstrOUTA(linlad, pos, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.JMPCALL:
					lad.AltInstrJMPCALL(linlad, pos, frm.NLabel, (LADDERDEFS.TJmpCall)frm.Tipo);
					break;
				case LADDERDEFS.TOpCode.MOVKW:
					lad.AltInstrMOVKW(linlad, pos, frm.VConst, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.MOVKB:
					lad.AltInstrMOVKB(linlad, pos, frm.VConst, frm.Endr);
					break;
				case LADDERDEFS.TOpCode.MOV:
					lad.AltInstrMOV(linlad, pos, frm.Endr, frm.EndrDest);
					break;
			}
		}

		// Delete: apaga a instrução do cursor (VerifDeletaInstrucao apaga a linha que só tem o início)
		private bool ApagaInstr()
		{
			Ladder lad = GBL.Prj.Ladder;
			CancelaParalelo();
			if (lad.Cursor.PosLin < 0) return true;
			int nlinhas = lad.NumLinhas;
			int nlin = lad.VerifDeletaInstrucao(lad.GetLinhaLadder(nlinatual), nlinatual);
			if (lad.NumLinhas != nlinhas)
				LinhaApagada(nlin);
			return true;
		}

		// Insert: linha nova, vazia, depois da ativa
		private bool InsereLinha()
		{
			if (!SaiLinha()) return true;
			nlinatual = GBL.Prj.Ladder.InsereLinhaApos(nlinatual);
			EntraLinha();
			return true;
		}

		// Ctrl+Delete: apaga a linha ativa
		private bool ApagaLinha()
		{
			CancelaParalelo();
			LinhaApagada(GBL.Prj.Ladder.DeletaLinha(nlinatual));
			return true;
		}

		// F6: início do paralelo; com um em aberto, o fim
		private bool InsereParalelo()
		{
			Ladder lad = GBL.Prj.Ladder;
			LinhaLadder linlad = lad.GetLinhaLadder(nlinatual);
			if (lad.Cursor.PosLin < 0) return false;
			int ninstr = linlad.Count;
			lad.InsereParalelo(-1);
			return lad.Paralelo.fAtivo || linlad.Count != ninstr;
		}

		// sub-rotina nova: o ladder de número seguinte ao maior, preparado como o ladder 0, passa a
		// ser o mostrado
		private bool NovoLadder()
		{
			if (!SaiLinha()) return true;
			int n = 0;
			foreach (Ladder l in GBL.Prj.Ladders)
				n = Math.Max(n, l.nLad + 1);
			Ladder lad = new Ladder(n);
			GBL.Prj.Ladders.Add(lad);
			PreparaLadder(lad);
			MostraLadder(lad);
			return true;
		}

		// passa a mostrar e editar o ladder lad, a partir da sua primeira linha
		private void MostraLadder(Ladder lad)
		{
			GBL.Prj.Ladder = lad;
			lad.InitLinha(lad.GetLinhaLadder(0));
			nlinatual = 0;
			EntraLinha();
			pnlLadder.AutoScrollPosition = new Point(0, 0);
		}

		// um item em Ladder mostrado para cada ladder do projeto, marcado o que está na tela
		private void AtualizaMenuLadder()
		{
			int nlads = (GBL.Prj.fOK ? GBL.Prj.Ladders.Count : 0);
			if (mnuLadder.MenuItems.Count != nlads)
			{
				mnuLadder.MenuItems.Clear();
				for (int i = 0; i < nlads; i++)
				{
					Ladder lad = GBL.Prj.GetLadder(i);
					MenuItem mnu = new MenuItem("Ladder " + lad.nLad + (lad.nLad == 0 ? " (principal)" : ""),
						new System.EventHandler(this.mnuLadderN_Click));
					mnu.RadioCheck = true;
					mnuLadder.MenuItems.Add(mnu);
				}
			}
			for (int i = 0; i < nlads; i++)
				mnuLadder.MenuItems[i].Checked = (GBL.Prj.GetLadder(i) == GBL.Prj.Ladder);
		}

		private void mnuContatoNA_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Contato NA", (short)LADDERDEFS.TCTTNANF.NA, LADDERDEFS.TOpCode.CTT); });
		}

		private void mnuContatoNF_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Contato NF", (short)LADDERDEFS.TCTTNANF.NF, LADDERDEFS.TOpCode.CTT); });
		}

		private void mnuBobina_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Bobina", (short)LADDERDEFS.TTipoOUT.OUTP, LADDERDEFS.TOpCode.OUT); });
		}

		private void mnuTempCont_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Temporizador / contador", (short)LADDERDEFS.TTmrCtd.TMRUP100, LADDERDEFS.TOpCode.TMRCTD); });
		}

		private void mnuParalelo_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(InsereParalelo));
		}

		private void mnuJumpCall_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Jump / call / return", (short)LADDERDEFS.TJmpCall.JMP, LADDERDEFS.TOpCode.JMPCALL); });
		}

		private void mnuSelAnalog_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("Seletora / entrada analógica / saída analógica", 0,
				LADDERDEFS.TOpCode.SEL, LADDERDEFS.TOpCode.INA, LADDERDEFS.TOpCode.OUTA); });
		}

		private void mnuMov_Click(object sender, System.EventArgs e)
		{
			Edita(delegate { return InsereInstr("MOVKW / MOVKB / MOV", 0,
				LADDERDEFS.TOpCode.MOVKW, LADDERDEFS.TOpCode.MOVKB, LADDERDEFS.TOpCode.MOV); });
		}

		private void mnuAlterar_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(AlteraInstr));
		}

		private void mnuApagar_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(ApagaInstr));
		}

		private void mnuInsLinha_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(InsereLinha));
		}

		private void mnuApagaLinha_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(ApagaLinha));
		}

		private void mnuNovoLadder_Click(object sender, System.EventArgs e)
		{
			Edita(new Edicao(NovoLadder));
		}

		// item de Ladder mostrado: o ladder do mesmo índice em Prj.Ladders
		private void mnuLadderN_Click(object sender, System.EventArgs e)
		{
			Edita(delegate
			{
				Ladder lad = GBL.Prj.GetLadder(((MenuItem)sender).Index);
				if (lad != GBL.Prj.Ladder && SaiLinha())
					MostraLadder(lad);
				return true;
			});
		}

		// ############################################################ menu Projeto: Comentários

		// edita as listas de comentários; os tags aparecem no ladder e na linha de status
		private void mnuComentarios_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			frmComentarios frm = new frmComentarios();
			frm.ShowDialog(this);
			frm.Dispose();
			AtualizaTela();
		}

		// ############################################################ menu Projeto

		// descrição, modelo e baud rate da CPU, modelo e senha da IHM
		private void mnuPropriedades_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			frmPropriedades frm = new frmPropriedades();
			frm.ShowDialog(this);
			frm.Dispose();
			AtualizaTela();
		}

		// faixas de endereço, quantidades e endereço Modbus da PLC
		private void mnuConfigPLC_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			frmConfigPLC frm = new frmConfigPLC();
			frm.ShowDialog(this);
			frm.Dispose();
			AtualizaTela();
		}

		// ############################################################ menu Projeto: IHM

		// telas da IHM do projeto
		private void mnuIhm_Click(object sender, System.EventArgs e)
		{
			frmIhm frm = new frmIhm(GBL.Prj.Ihm);
			frm.ShowDialog(this);
			frm.Dispose();
			AtualizaTela();
		}

		// ############################################################ menu Projeto: Referência cruzada

		private void mnuRefCruzada_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			frmRefCruzada frm = new frmRefCruzada(this);
			// no canto de baixo à direita, deixando à vista o ladder com o uso escolhido
			frm.StartPosition = FormStartPosition.Manual;
			frm.Location = new Point(Right - frm.Width, Bottom - frm.Height);
			frm.ShowDialog(this);
			frm.Dispose();
			AtualizaTela();
		}

		// mostra o ladder nlad (índice em GBL.Prj.Ladders) com a linha nlin ativa e o cursor na posição pos
		public void MostraInstr(int nlad, int nlin, int pos)
		{
			Ladder lad = GBL.Prj.GetLadder(nlad);
			if (lad != GBL.Prj.Ladder)
				MostraLadder(lad);
			nlinatual = lad.MoveLinha(nlinatual, nlin);
			lad.Cursor.Move(pos);
			EntraLinha();
			AtualizaTela();
			picLadder.Update();
			MostraCursor();
		}
	
		// ############################################################ menu PLC

		// verifica as linhas de todos os ladders e compila o projeto no Buffer; false se recusou
		public bool Compila()
		{
			if (!GBL.Prj.fOK) return false;
			try
			{
				for (int nlad = 0; nlad < GBL.Prj.Ladders.Count; nlad++)
				{
					Ladder lad = GBL.Prj.GetLadder(nlad);
					for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
						if (!lad.VerifLinha(lad.GetLinhaLadder(nlin)))
						{
							MostraInstr(nlad, nlin, 0);
							GBL.Msg.MostraMsgOk("Ladder " + lad.nLad + " Linha " + nlin + ": os ramos da linha não fecham !");
							return false;
						}
				}
				if (!GBL.Prj.Buffer.Preenche()) return false;
			}
			catch (Exception e)
			{
				GBL.Msg.MostraMsgOk("Erro ao compilar: " + e.Message);
				return false;
			}
			stbStatus.Text = "Compilado: programa " + GBL.Prj.Buffer.NumBytesProg + " bytes, IHM " + GBL.Prj.Buffer.NumBytesIHM + " bytes";
			return true;
		}

		// compila e envia o programa ao PLC (e a IHM, se houver); fmodem: disca antes pelo modem
		public bool EnviaPrj(bool fmodem)
		{
			if (!Compila()) return false;
			COMMDRIVER.DrvCommModBus drv = GBL.DrvComm;
			Opcoes opc = GBL.Prj.Opcoes;
			bool fok = false;
			fenviando = true;
			drv.MudouStatusEnviaProg += new COMMDRIVER.DrvCommModBus.MudouStatusEnviaProgHandler(drv_MudouStatusEnviaProg);
			try
			{
				if (drv.AbrePortComm(opc.nPortComm, opc.nBaudRate, fmodem))
				{
					drv.SlaveAddr = opc.EndrPLCComm;
					drv.nTimeout = opc.nTimeout;
					fok = drv.HabEnviaProg() && drv.EnviaProgPLC(GBL.Prj) &&
						(!GBL.Prj.Cpu.Modelo.fIHM || GBL.Prj.Buffer.NumBytesIHM == 0 || drv.EnviaIHMPLC(GBL.Prj)) &&
						drv.GravaEEPROM();
					drv.FechaPortComm();
				}
				if (fok)
					GBL.Msg.MostraMsgOk("Programa enviado ao PLC !");
				else
					GBL.Msg.MostraMsgOk(drv.MsgErr);
			}
			catch (Exception e)
			{
				drv.FechaPortComm();
				GBL.Msg.MostraErro("Enviar programa", e);
			}
			finally
			{
				drv.MudouStatusEnviaProg -= new COMMDRIVER.DrvCommModBus.MudouStatusEnviaProgHandler(drv_MudouStatusEnviaProg);
				fenviando = false;
			}
			return fok;
		}

		// progresso do envio na linha de status
		private void drv_MudouStatusEnviaProg(string MsgEnviaProg, int NumBytesEnviado)
		{
			stbStatus.Text = MsgEnviaProg + " " + NumBytesEnviado + " bytes (Esc cancela)";
			stbStatus.Refresh();
		}

		private void mnuCompilar_Click(object sender, System.EventArgs e)
		{
			if (Compila())
				GBL.Msg.MostraMsgOk(stbStatus.Text);
		}

		// compila e salva a imagem ao lado do projeto: nome.USU e nome.TXT
		private void mnuSalvarImagem_Click(object sender, System.EventArgs e)
		{
			if (!Compila()) return;
			string arq = GBL.Prj.Opcoes.DiretorioProjeto + "\\" + GBL.Prj.Nome;
			try
			{
				GBL.Prj.Buffer.SalvaArq(arq);
				GBL.Msg.MostraMsgOk("Imagem salva em " + arq + ".USU e .TXT");
			}
			catch (Exception ex)
			{
				GBL.Msg.MostraErro("Salvar imagem", ex);
			}
		}

		private void mnuEnviarProg_Click(object sender, System.EventArgs e)
		{
			EnviaPrj(false);
		}

		private void mnuEnviarModem_Click(object sender, System.EventArgs e)
		{
			EnviaPrj(true);
		}

		// ############################################################ Arquivo: Imprimir

		// origem das linhas na página: o número da linha fica 16 pontos à esquerda da barra
		private const int KXIMPR = 18;
		private const int KLARGIMPR = KXIMPR + GBL.KLADDERWIDTH + 2;	// largura do ladder na página
		private const int KRESIMPR = 3;			// 300 pontos por polegada na imagem da página

		private DesLadder desimpr;		// desenho da impressão; o da tela fica como está
		private int nlinimpr;			// próxima linha do ladder a imprimir

		// documento que imprime o ladder mostrado, em cada página as linhas que cabem nela
		public PrintDocument DocImpressao()
		{
			PrintDocument doc = new PrintDocument();
			doc.DocumentName = GBL.NomApp + " - " + GBL.Prj.Nome;
			doc.BeginPrint += new PrintEventHandler(this.docImpr_BeginPrint);
			doc.PrintPage += new PrintPageEventHandler(this.docImpr_PrintPage);
			doc.EndPrint += new PrintEventHandler(this.docImpr_EndPrint);
			return doc;
		}

		// mostra as páginas; a impressão sai da janela de visualização
		private void mnuImprimir_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			try
			{
				using (PrintDocument doc = DocImpressao())
				using (PrintPreviewDialog dlg = new PrintPreviewDialog())
				{
					// sem impressora a visualização falha dentro da janela, com mensagem própria
					if (!doc.PrinterSettings.IsValid)
						throw new InvalidPrinterException(doc.PrinterSettings);
					dlg.Document = doc;
					// do tamanho da janela principal, sobre ela
					dlg.StartPosition = FormStartPosition.Manual;
					dlg.Bounds = Bounds;
					// no Mono o botão de imprimir (o primeiro da barra) só escreve no console:
					// a impressão é feita aqui
					foreach (Control ctl in dlg.Controls)
						if (ctl is ToolBar)
							((ToolBar)ctl).ButtonClick += delegate(object s, ToolBarButtonClickEventArgs ev)
							{
								if (ev.Button == ((ToolBar)s).Buttons[0])
									ImprimeDoc(doc);
							};
					dlg.ShowDialog(this);
				}
				AtualizaTitulo();
			}
			catch (Exception ex)
			{
				GBL.Msg.MostraErro("Imprimir", ex);
			}
		}

		// manda o documento para a impressora; a visualização deixou no documento o seu
		// controlador, que desenha nas suas páginas, e o tem de volta depois
		private static void ImprimeDoc(PrintDocument doc)
		{
			PrintController ctlprev = doc.PrintController;
			try
			{
				doc.PrintController = new StandardPrintController();
				doc.Print();
			}
			catch (Exception ex)
			{
				GBL.Msg.MostraErro("Imprimir", ex);
			}
			finally
			{
				doc.PrintController = ctlprev;
			}
		}

		private void docImpr_BeginPrint(object sender, PrintEventArgs e)
		{
			desimpr = new DesLadder();
			nlinimpr = 0;
		}

		// desenha, em PRT, as linhas a partir de nlinimpr que cabem na área de impressão; o
		// ladder é reduzido quando é mais largo que ela. O desenho é feito numa imagem, com
		// KRESIMPR pontos por centésimo de polegada, que vai para a página: na impressora do
		// Mono os textos desenhados direto na página saem fora do lugar (e os centrados nem saem)
		private void docImpr_PrintPage(object sender, PrintPageEventArgs e)
		{
			Ladder lad = GBL.Prj.Ladder;
			Rectangle area = e.MarginBounds;
			float escala = Math.Min(1f, (float)area.Width / KLARGIMPR);
			int altura = (int)(area.Height / escala);

			using (Bitmap bmp = new Bitmap(area.Width * KRESIMPR, area.Height * KRESIMPR))
			{
				bmp.SetResolution(100, 100);		// fontes do tamanho que teriam na página
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.ScaleTransform(escala * KRESIMPR, escala * KRESIMPR);
					desimpr.Inicializa(g, Defs.TDvcDes.PRT, new Point(KXIMPR, 49), new Point(KLARGIMPR, altura));
					// a primeira linha da página vai nela mesmo que não caiba
					int y = 0;
					while (nlinimpr < lad.NumLinhas && (y == 0 || y + desimpr.AlturaLinha(lad.GetLinhaLadder(nlinimpr)) <= altura))
						y = desimpr.DesenhaLinha(lad, nlinimpr++, y);
				}
				e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				e.Graphics.DrawImage(bmp, area);
			}
			e.HasMorePages = nlinimpr < lad.NumLinhas;
		}

		// a impressão mudou Defs e as posições das instruções: a tela volta a ser desenhada em VIDEO
		private void docImpr_EndPrint(object sender, PrintEventArgs e)
		{
			AtualizaTela();
			picLadder.Update();
		}
	}
}
