using System;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Tela de apresentação mostrada durante a inicialização: nome, versão e mensagem de progresso.
	/// </summary>
	public class frmApresentacao : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblNome;
		private System.Windows.Forms.Label lblVersao;
		private System.Windows.Forms.Label lblMsg;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// a tela é a mesma para qualquer fSobre; o início (TalneLia.Main) passa false
		public frmApresentacao(bool fSobre)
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
			this.lblNome = new System.Windows.Forms.Label();
			this.lblVersao = new System.Windows.Forms.Label();
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblNome
			// 
			this.lblNome.Font = new System.Drawing.Font("Verdana", 24F, System.Drawing.FontStyle.Bold);
			this.lblNome.ForeColor = System.Drawing.Color.Yellow;
			this.lblNome.Location = new System.Drawing.Point(20, 30);
			this.lblNome.Name = "lblNome";
			this.lblNome.Size = new System.Drawing.Size(360, 48);
			this.lblNome.TabIndex = 0;
			this.lblNome.Text = GBL.NomApp;
			this.lblNome.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblVersao
			// 
			this.lblVersao.ForeColor = System.Drawing.Color.White;
			this.lblVersao.Location = new System.Drawing.Point(20, 86);
			this.lblVersao.Name = "lblVersao";
			this.lblVersao.Size = new System.Drawing.Size(360, 20);
			this.lblVersao.TabIndex = 1;
			this.lblVersao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblMsg
			// 
			this.lblMsg.ForeColor = System.Drawing.Color.Aqua;
			this.lblMsg.Location = new System.Drawing.Point(20, 140);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(360, 20);
			this.lblMsg.TabIndex = 2;
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmApresentacao
			// 
			this.BackColor = System.Drawing.Color.Navy;
			this.ClientSize = new System.Drawing.Size(400, 180);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblMsg,
																		  this.lblVersao,
																		  this.lblNome});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmApresentacao";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = GBL.NomApp;
			this.ResumeLayout(false);

		}
		#endregion

		// linha de mensagem de progresso
		public string Msg
		{
			get { return lblMsg.Text; }
			set
			{
				// a versão vem de GBL.Cfg, lida em GBL.Inicializa, antes da primeira mensagem
				lblVersao.Text = "Versão " + GBL.Cfg.VersaoApp + "." + GBL.Cfg.VersaoRev + GBL.KVERSAOBETA;
				lblMsg.Text = value;
				Refresh();
			}
		}
	}
}
