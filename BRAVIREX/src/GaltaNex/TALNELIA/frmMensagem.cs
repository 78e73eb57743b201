/*
 * Shows a message in a read-only multi-line text box as a modal dialog and records which button
 * closed it. Mostra sets up OK and optionally Cancela, while MostraSimNao hides OK and makes Sim
 * and Cancela the Enter and Esc buttons. Both go through Exibe, which clears the answer flags,
 * shows the dialog, derives fCancel and logs the answer. Callers read fSim, fNao and fCancel after
 * the call returns.
 */
using System;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Janela modal de mensagens: OK, OK/Cancela ou Sim/Não/Cancela.
	/// </summary>
	public class frmMensagem : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtMsg;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdSim;
		private System.Windows.Forms.Button cmdNao;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private clsLog log;
		/// <summary>
		/// Answer flags, reset by each Exibe. At most one of the three ends true, and after a plain
		/// OK all three stay false.
		/// </summary>
		public bool fSim;
		public bool fNao;
		public bool fCancel;

		public frmMensagem(clsLog Log)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			log = Log;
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
			this.txtMsg = new System.Windows.Forms.TextBox();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdSim = new System.Windows.Forms.Button();
			this.cmdNao = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtMsg
			// 
			this.txtMsg.Location = new System.Drawing.Point(12, 12);
			this.txtMsg.Multiline = true;
			this.txtMsg.Name = "txtMsg";
			this.txtMsg.ReadOnly = true;
			this.txtMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtMsg.Size = new System.Drawing.Size(392, 100);
			this.txtMsg.TabIndex = 4;
			this.txtMsg.TabStop = false;
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(90, 124);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(100, 24);
			this.cmdOk.TabIndex = 0;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdSim
			// 
			this.cmdSim.Location = new System.Drawing.Point(30, 124);
			this.cmdSim.Name = "cmdSim";
			this.cmdSim.Size = new System.Drawing.Size(100, 24);
			this.cmdSim.TabIndex = 1;
			this.cmdSim.Text = "Sim";
			this.cmdSim.Click += new System.EventHandler(this.cmdSim_Click);
			// 
			// cmdNao
			// 
			this.cmdNao.Location = new System.Drawing.Point(158, 124);
			this.cmdNao.Name = "cmdNao";
			this.cmdNao.Size = new System.Drawing.Size(100, 24);
			this.cmdNao.TabIndex = 2;
			this.cmdNao.Text = "Não";
			this.cmdNao.Click += new System.EventHandler(this.cmdNao_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(286, 124);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(100, 24);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Cancela";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// frmMensagem
			// 
			this.ClientSize = new System.Drawing.Size(416, 160);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdCancel,
																		  this.cmdNao,
																		  this.cmdSim,
																		  this.cmdOk,
																		  this.txtMsg});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMensagem";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = GBL.NomApp;
			this.ResumeLayout(false);

		}
		#endregion

		// mostra a mensagem; fok: com botão OK
		public void Mostra(string msg, bool fok)
		{
			Mostra(msg, fok, false);
		}

		// retorna TRUE se OK
		public bool Mostra(string msg, bool fok, bool fcancel)
		{
			// With Cancela shown, OK sits left at 90 and Cancela at 226. Alone, OK moves to 158,
			// centred under the text box that spans 12 to 404.
			cmdOk.Location = new System.Drawing.Point(fcancel ? 90 : 158, 124);
			cmdCancel.Location = new System.Drawing.Point(226, 124);
			cmdOk.Visible = fok;
			cmdCancel.Visible = fcancel;
			cmdSim.Visible = false;
			cmdNao.Visible = false;
			AcceptButton = cmdOk;
			// Without Cancela, Esc presses OK, so the call returns true.
			CancelButton = (fcancel ? cmdCancel : cmdOk);
			return Exibe(msg) == DialogResult.OK;
		}

		// pergunta Sim/Não/Cancela; fecha a janela conta como Cancela
		public void MostraSimNao(string msg)
		{
			cmdOk.Visible = false;
			AcceptButton = cmdSim;
			CancelButton = cmdCancel;
			Exibe(msg);
		}

		private DialogResult Exibe(string msg)
		{
			fSim = fNao = fCancel = false;
			// Turns every line break into \r\n. Existing \r\n pairs are first folded to \n so they
			// are not doubled, e.g. "a\r\nb\nc" becomes "a\r\nb\r\nc".
			txtMsg.Text = msg.Replace("\r\n", "\n").Replace("\n", "\r\n");
			// Places the caret at the start with nothing selected, so the text shows from its
			// first line.
			txtMsg.Select(0, 0);
			DialogResult res = ShowDialog();
			// o teclado volta à janela principal, o que o Mono não faz ao fechar um diálogo
			if (GBL.frmOrig != null) GBL.frmOrig.Focus();
			// Any close that is not Sim, Não or OK, such as Cancela, Esc or the window's close
			// box, counts as Cancela.
			if (!fSim && !fNao && res != DialogResult.OK) fCancel = true;
			log.Msg = "Resposta: " + (fSim ? "Sim" : fNao ? "Não" : res == DialogResult.OK ? "OK" : "Cancela");
			return res;
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void cmdSim_Click(object sender, System.EventArgs e)
		{
			// The flag is set before DialogResult closes the dialog, so Exibe sees it when
			// ShowDialog returns.
			fSim = true;
			DialogResult = DialogResult.Yes;
		}

		private void cmdNao_Click(object sender, System.EventArgs e)
		{
			fNao = true;
			DialogResult = DialogResult.No;
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
