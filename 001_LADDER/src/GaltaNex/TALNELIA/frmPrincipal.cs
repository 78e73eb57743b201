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
			// mnuProjeto
			// 
			this.mnuProjeto.Index = 1;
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
			this.mnuPLC.Index = 2;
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

		// cria o projeto nome na pasta dir, com o ladder 0 holding uma linha vazia
		public void NovoPrj(string dir, string nome)
		{
			GBL.Prj.Inicializa(nome);
			GBL.Prj.Opcoes.DiretorioProjeto = dir;
			GBL.Prj.Ladder = new Ladder(0);
			GBL.Prj.Ladders.Add(GBL.Prj.Ladder);
			PreparaLadder(GBL.Prj.Ladder);
			nlinatual = 0;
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
				PreparaLadder(GBL.Prj.Ladder);
				nlinatual = 0;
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
		}

		// redesenha o ladder e atualiza título e status
		private void AtualizaTela()
		{
			AtualizaTitulo();
			AtualizaStatus();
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
					s += "  " + InstrGeral.StrLetraEndr(endr, instr.OpCode) + "  " + lad.ComentCTTOUT.GetTag(endr);
			}
			stbStatus.Text = s;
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
					nlinatual = lad.LinhaAnterior(nlinatual);
					break;
				case Keys.PageDown:
					nlinatual = lad.LinhaProxima(nlinatual);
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
					frmPrincipal_KeyDown(this, new KeyEventArgs(keyData));
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		// clique numa instrução: sua linha passa a ativa e o cursor vai para ela
		private void picLadder_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			Ladder lad = GBL.Prj.Ladder;
			for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
			{
				int pos = lad.ProcInstrPos(lad.GetLinhaLadder(nlin), e.X, e.Y);
				if (pos >= 0)
				{
					nlinatual = lad.MoveLinha(nlinatual, nlin);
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
			return (dlg.ShowDialog(this) == DialogResult.OK) ? dlg.FileName : null;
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
			if (frm.ShowDialog(this) == DialogResult.OK)
				AtualizaTela();
			frm.Dispose();
		}

		// faixas de endereço, quantidades e endereço Modbus da PLC
		private void mnuConfigPLC_Click(object sender, System.EventArgs e)
		{
			if (!GBL.Prj.fOK) return;
			frmConfigPLC frm = new frmConfigPLC();
			if (frm.ShowDialog(this) == DialogResult.OK)
				AtualizaTela();
			frm.Dispose();
		}

		// ############################################################ menu Projeto: IHM

		// telas da IHM do projeto
		private void mnuIhm_Click(object sender, System.EventArgs e)
		{
			frmIhm frm = new frmIhm(GBL.Prj.Ihm);
			frm.ShowDialog(this);
			frm.Dispose();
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
		public void MostraInstrRefCruzada(int nlad, int nlin, int pos)
		{
			MostraLadderRefCruzada(nlad);
			Ladder lad = GBL.Prj.Ladder;
			nlinatual = lad.MoveLinha(nlinatual, nlin);
			lad.Cursor.Move(pos);
			AtualizaTela();
			picLadder.Update();
			MostraCursor();
		}

		// passa a mostrar o ladder nlad, preparado como o ladder 0
		private void MostraLadderRefCruzada(int nlad)
		{
			Ladder lad = GBL.Prj.GetLadder(nlad);
			if (lad == GBL.Prj.Ladder) return;
			GBL.Prj.Ladder = lad;
			PreparaLadder(lad);
			nlinatual = 0;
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
							MostraInstrRefCruzada(nlad, nlin, 0);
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
