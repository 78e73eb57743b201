/*
 * Shows a fixed dialog that drives a Modem object supplied by the caller. The modem's Msg events
 * appear in the status label. The user can dial a number with an editable dial command, or wait on
 * a port and then send a rising counter every half second. The dial result is kept in fmodemok,
 * which the caller reads through fModemOk after the dialog closes. Cancel and Escape set the
 * modem's fCancel flag, and Escape also closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace COMMDRIVER
{
	/// <summary>
	/// Summary description for frmModem.
	/// </summary>
	public class frmModem : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.Button cmdConectar;
		private System.Windows.Forms.TextBox txtNumTel;
		private System.Windows.Forms.Label lblTelefone;
		private System.Windows.Forms.Label lblModem;
		private System.Windows.Forms.TextBox txtModemPort;
		private System.Windows.Forms.Button cmdAutoDetecta;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdAguardar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCmdDiscar;
		private System.Windows.Forms.Timer tmrEscrModem;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The caller owns this modem; the form subscribes to it and calls into it but never
		/// disposes it.
		/// </summary>
		private Modem modem;
		private bool fmodemok;
		private bool ffechaconectado;
		private int nportcomm;
		/// <summary>
		/// Holds the port number parsed from txtModemPort on each Conectar or Aguardar click, or 0
		/// when parsing fails.
		/// </summary>
		private int nportmodem=0;
		private int cont=0;
		public frmModem(Modem Modm,int nPortComm,bool fFechaConectado)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must follow InitializeComponent, because InicializaFRM writes into text boxes
			// that InitializeComponent creates.
			InicializaFRM(Modm,nPortComm,fFechaConectado);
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
			this.components = new System.ComponentModel.Container();
			this.lblMsg = new System.Windows.Forms.Label();
			this.cmdConectar = new System.Windows.Forms.Button();
			this.txtNumTel = new System.Windows.Forms.TextBox();
			this.lblTelefone = new System.Windows.Forms.Label();
			this.lblModem = new System.Windows.Forms.Label();
			this.cmdAutoDetecta = new System.Windows.Forms.Button();
			this.txtModemPort = new System.Windows.Forms.TextBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdAguardar = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtCmdDiscar = new System.Windows.Forms.TextBox();
			this.tmrEscrModem = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblMsg
			// 
			this.lblMsg.BackColor = System.Drawing.Color.Aqua;
			this.lblMsg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblMsg.Location = new System.Drawing.Point(28, 20);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(364, 28);
			this.lblMsg.TabIndex = 0;
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cmdConectar
			// 
			this.cmdConectar.Location = new System.Drawing.Point(240, 124);
			this.cmdConectar.Name = "cmdConectar";
			this.cmdConectar.Size = new System.Drawing.Size(160, 24);
			this.cmdConectar.TabIndex = 1;
			this.cmdConectar.Text = "Discar e Conectar PLC";
			this.cmdConectar.Click += new System.EventHandler(this.cmdConectar_Click);
			// 
			// txtNumTel
			// 
			this.txtNumTel.Location = new System.Drawing.Point(112, 124);
			this.txtNumTel.Name = "txtNumTel";
			this.txtNumTel.Size = new System.Drawing.Size(120, 21);
			this.txtNumTel.TabIndex = 2;
			this.txtNumTel.Text = "24";
			// 
			// lblTelefone
			// 
			this.lblTelefone.Location = new System.Drawing.Point(36, 128);
			this.lblTelefone.Name = "lblTelefone";
			this.lblTelefone.Size = new System.Drawing.Size(68, 16);
			this.lblTelefone.TabIndex = 3;
			this.lblTelefone.Text = "Telefone:";
			// 
			// lblModem
			// 
			this.lblModem.Location = new System.Drawing.Point(32, 60);
			this.lblModem.Name = "lblModem";
			this.lblModem.Size = new System.Drawing.Size(96, 20);
			this.lblModem.TabIndex = 4;
			this.lblModem.Text = "Porta Modem:";
			// 
			// cmdAutoDetecta
			// 
			this.cmdAutoDetecta.Location = new System.Drawing.Point(240, 56);
			this.cmdAutoDetecta.Name = "cmdAutoDetecta";
			this.cmdAutoDetecta.Size = new System.Drawing.Size(152, 24);
			this.cmdAutoDetecta.TabIndex = 5;
			this.cmdAutoDetecta.Text = "AutoDetecta Modem";
			this.cmdAutoDetecta.Visible = false;
			this.cmdAutoDetecta.Click += new System.EventHandler(this.cmdAutoDetecta_Click);
			// 
			// txtModemPort
			// 
			this.txtModemPort.Location = new System.Drawing.Point(152, 56);
			this.txtModemPort.Name = "txtModemPort";
			this.txtModemPort.Size = new System.Drawing.Size(76, 21);
			this.txtModemPort.TabIndex = 6;
			this.txtModemPort.Text = "3";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(244, 160);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(116, 24);
			this.cmdCancel.TabIndex = 7;
			this.cmdCancel.Text = "Esc - Finaliza";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdAguardar
			// 
			this.cmdAguardar.Location = new System.Drawing.Point(64, 160);
			this.cmdAguardar.Name = "cmdAguardar";
			this.cmdAguardar.Size = new System.Drawing.Size(116, 24);
			this.cmdAguardar.TabIndex = 8;
			this.cmdAguardar.Text = "Aguardar";
			this.cmdAguardar.Click += new System.EventHandler(this.cmdAguardar_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(36, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 10;
			this.label1.Text = "CmdDiscar:";
			// 
			// txtCmdDiscar
			// 
			this.txtCmdDiscar.Location = new System.Drawing.Point(124, 92);
			this.txtCmdDiscar.Name = "txtCmdDiscar";
			this.txtCmdDiscar.Size = new System.Drawing.Size(184, 21);
			this.txtCmdDiscar.TabIndex = 9;
			this.txtCmdDiscar.Text = "";
			// 
			// tmrEscrModem
			// 
			this.tmrEscrModem.Interval = 500;
			this.tmrEscrModem.Tick += new System.EventHandler(this.tmrEscrModem_Tick);
			// 
			// frmModem
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 14);
			this.ClientSize = new System.Drawing.Size(416, 199);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.txtCmdDiscar,
																		  this.cmdAguardar,
																		  this.cmdCancel,
																		  this.txtModemPort,
																		  this.cmdAutoDetecta,
																		  this.lblModem,
																		  this.lblTelefone,
																		  this.txtNumTel,
																		  this.cmdConectar,
																		  this.lblMsg});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmModem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Verifica Conexão Via-Modem";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmModem_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		private void InicializaFRM(Modem Modm,int nPortComm,bool fFechaConectado){
			modem=Modm; // Modem c/ Todos os Drivers Definidor por caller
			// Each Msg raised by the modem goes to modem_Msg, which overwrites lblMsg with the
			// latest text.
			modem.Msg+=new COMMDRIVER.Modem.MsgHandler(modem_Msg);
			nportcomm=nPortComm; // Parte Comum Comunicação
			// The port box starts from the driver's port number and replaces the designer default.
			txtModemPort.Text=nportcomm.ToString();
			lblMsg.Text="";
			fmodemok=false; // Inicialmente Conectou Mas Modem não Conectado
			// ConectaModem passes true, so the dialog closes itself on a successful connection.
			ffechaconectado=fFechaConectado; // Fecha Após Conexão com Modem
			txtCmdDiscar.Text=Modem.KCMD_DISCAR; // Padrão TeleMecanique ??
		}
		/// <summary>
		/// This is read-only, and it is true only when the latest Conectar call returned true.
		/// </summary>
		public bool fModemOk { 
			get { return fmodemok; } 
		}
		//
		// Eventos recebidos do modem
		//
		private void modem_Msg(string msg){lblMsg.Text=msg;}

		private void frmModem_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			Keys code=e.KeyCode;
			// Escape cancels the modem operation and closes, leaving fModemOk as last set.
			if(code==Keys.Escape){
				// Escape calls the cancel handler directly, so it sets the same flag as the
				// button.
				cmdCancel_Click(sender,new EventArgs());
				Close();
			}
		}

		private void cmdConectar_Click(object sender, System.EventArgs e) {
			// An empty phone number does nothing. Non-numeric port text leaves nportmodem at 0.
			if(txtNumTel.Text.Trim() != ""){
				Int32.TryParse(txtModemPort.Text.Trim(),out nportmodem);
				// ConectaModem reads this through fModemOk after ShowDialog returns.
				fmodemok=modem.Conectar(txtCmdDiscar.Text.Trim(),txtNumTel.Text.Trim());
				// If the caller did not ask for closing, a successful dial leaves the dialog open
				// for Aguardar or Escape.
				if(fmodemok) { // Se Conectar Pô no Modem
					if(ffechaconectado) {
						Close();
					}
				}
			}
		}

		private void cmdAutoDetecta_Click(object sender, System.EventArgs e) {
		}

		private void cmdCancel_Click(object sender, System.EventArgs e) {
			// This only sets the flag and leaves the form open.
			modem.fCancel=true;
		}

		private void cmdAguardar_Click(object sender, System.EventArgs e) {
			Int32.TryParse(txtModemPort.Text.Trim(),out nportmodem);
			// After a successful Aguardar, a counter is sent every 500 ms: "1", "2" and so on.
			if(modem.Aguardar(nportmodem)) {// Se Retornou positivo
				// When Aguardar returns false, the timer stays off and nothing is sent.
				tmrEscrModem.Enabled=true;
			}
		}

		private void tmrEscrModem_Tick(object sender, System.EventArgs e) {
			// cont is never reset, so a second Aguardar continues the count.
			cont++;
			// Nothing in this form disables the timer once it has started.
			modem.Envia(cont.ToString());
		}
	}
}
