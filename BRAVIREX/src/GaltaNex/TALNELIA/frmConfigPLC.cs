/*
 * Dialog that copies the project's PLC configuration into numeric boxes for editing. On OK it
 * writes the values back and reinitializes every ladder with the configuration's Range. Address
 * ranges use hexadecimal boxes, while counts and the Modbus address use decimal ones, and every
 * box accepts 0 to 32767. Cancel only closes the dialog and leaves the configuration untouched.
 */
using System.Windows.Forms;
using LADDER;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Configuração do PLC: faixas de endereço de entradas, saídas e memória interna (em hexa,
	/// como o ladder mostra os endereços), quantidades e endereço Modbus da PLC.
	/// </summary>
	public class frmConfigPLC : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblIni;
		private System.Windows.Forms.Label lblFim;
		private System.Windows.Forms.Label lblED;
		private System.Windows.Forms.Label lblSD;
		private System.Windows.Forms.Label lblIT;
		private System.Windows.Forms.Label lblTMRCTD;
		private System.Windows.Forms.Label lblSEL;
		private System.Windows.Forms.Label lblEA;
		private System.Windows.Forms.Label lblSA;
		private System.Windows.Forms.Label lblSlaveAddr;
		private System.Windows.Forms.NumericUpDown nudEDIni;
		private System.Windows.Forms.NumericUpDown nudEDFim;
		private System.Windows.Forms.NumericUpDown nudSDIni;
		private System.Windows.Forms.NumericUpDown nudSDFim;
		private System.Windows.Forms.NumericUpDown nudITIni;
		private System.Windows.Forms.NumericUpDown nudITFim;
		private System.Windows.Forms.NumericUpDown nudTMRCTD;
		private System.Windows.Forms.NumericUpDown nudSEL;
		private System.Windows.Forms.NumericUpDown nudEA;
		private System.Windows.Forms.NumericUpDown nudSA;
		private System.Windows.Forms.NumericUpDown nudSlaveAddr;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmConfigPLC()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.lblIni = new System.Windows.Forms.Label();
			this.lblFim = new System.Windows.Forms.Label();
			this.lblED = new System.Windows.Forms.Label();
			this.lblSD = new System.Windows.Forms.Label();
			this.lblIT = new System.Windows.Forms.Label();
			this.lblTMRCTD = new System.Windows.Forms.Label();
			this.lblSEL = new System.Windows.Forms.Label();
			this.lblEA = new System.Windows.Forms.Label();
			this.lblSA = new System.Windows.Forms.Label();
			this.lblSlaveAddr = new System.Windows.Forms.Label();
			this.nudEDIni = new System.Windows.Forms.NumericUpDown();
			this.nudEDFim = new System.Windows.Forms.NumericUpDown();
			this.nudSDIni = new System.Windows.Forms.NumericUpDown();
			this.nudSDFim = new System.Windows.Forms.NumericUpDown();
			this.nudITIni = new System.Windows.Forms.NumericUpDown();
			this.nudITFim = new System.Windows.Forms.NumericUpDown();
			this.nudTMRCTD = new System.Windows.Forms.NumericUpDown();
			this.nudSEL = new System.Windows.Forms.NumericUpDown();
			this.nudEA = new System.Windows.Forms.NumericUpDown();
			this.nudSA = new System.Windows.Forms.NumericUpDown();
			this.nudSlaveAddr = new System.Windows.Forms.NumericUpDown();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudEDIni)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEDFim)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSDIni)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSDFim)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudITIni)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudITFim)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTMRCTD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSEL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEA)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSA)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSlaveAddr)).BeginInit();
			this.SuspendLayout();
			// 
			// lblIni
			// 
			this.lblIni.Location = new System.Drawing.Point(210, 12);
			this.lblIni.Name = "lblIni";
			this.lblIni.Size = new System.Drawing.Size(90, 16);
			this.lblIni.TabIndex = 20;
			this.lblIni.Text = "Início (hexa)";
			// 
			// lblFim
			// 
			this.lblFim.Location = new System.Drawing.Point(300, 12);
			this.lblFim.Name = "lblFim";
			this.lblFim.Size = new System.Drawing.Size(90, 16);
			this.lblFim.TabIndex = 21;
			this.lblFim.Text = "Fim (hexa)";
			// 
			// lblED
			// 
			this.lblED.Location = new System.Drawing.Point(12, 38);
			this.lblED.Name = "lblED";
			this.lblED.Size = new System.Drawing.Size(190, 16);
			this.lblED.TabIndex = 22;
			this.lblED.Text = "Entradas digitais (E):";
			// 
			// nudEDIni
			// 
			this.nudEDIni.Hexadecimal = true;
			this.nudEDIni.Location = new System.Drawing.Point(210, 34);
			this.nudEDIni.Maximum = new decimal(32767);
			this.nudEDIni.Name = "nudEDIni";
			this.nudEDIni.Size = new System.Drawing.Size(80, 21);
			this.nudEDIni.TabIndex = 0;
			// 
			// nudEDFim
			// 
			this.nudEDFim.Hexadecimal = true;
			this.nudEDFim.Location = new System.Drawing.Point(300, 34);
			this.nudEDFim.Maximum = new decimal(32767);
			this.nudEDFim.Name = "nudEDFim";
			this.nudEDFim.Size = new System.Drawing.Size(80, 21);
			this.nudEDFim.TabIndex = 1;
			// 
			// lblSD
			// 
			this.lblSD.Location = new System.Drawing.Point(12, 68);
			this.lblSD.Name = "lblSD";
			this.lblSD.Size = new System.Drawing.Size(190, 16);
			this.lblSD.TabIndex = 23;
			this.lblSD.Text = "Saídas digitais (S):";
			// 
			// nudSDIni
			// 
			this.nudSDIni.Hexadecimal = true;
			this.nudSDIni.Location = new System.Drawing.Point(210, 64);
			this.nudSDIni.Maximum = new decimal(32767);
			this.nudSDIni.Name = "nudSDIni";
			this.nudSDIni.Size = new System.Drawing.Size(80, 21);
			this.nudSDIni.TabIndex = 2;
			// 
			// nudSDFim
			// 
			this.nudSDFim.Hexadecimal = true;
			this.nudSDFim.Location = new System.Drawing.Point(300, 64);
			this.nudSDFim.Maximum = new decimal(32767);
			this.nudSDFim.Name = "nudSDFim";
			this.nudSDFim.Size = new System.Drawing.Size(80, 21);
			this.nudSDFim.TabIndex = 3;
			// 
			// lblIT
			// 
			this.lblIT.Location = new System.Drawing.Point(12, 98);
			this.lblIT.Name = "lblIT";
			this.lblIT.Size = new System.Drawing.Size(190, 16);
			this.lblIT.TabIndex = 24;
			this.lblIT.Text = "Memória interna (I):";
			// 
			// nudITIni
			// 
			this.nudITIni.Hexadecimal = true;
			this.nudITIni.Location = new System.Drawing.Point(210, 94);
			this.nudITIni.Maximum = new decimal(32767);
			this.nudITIni.Name = "nudITIni";
			this.nudITIni.Size = new System.Drawing.Size(80, 21);
			this.nudITIni.TabIndex = 4;
			// 
			// nudITFim
			// 
			this.nudITFim.Hexadecimal = true;
			this.nudITFim.Location = new System.Drawing.Point(300, 94);
			this.nudITFim.Maximum = new decimal(32767);
			this.nudITFim.Name = "nudITFim";
			this.nudITFim.Size = new System.Drawing.Size(80, 21);
			this.nudITFim.TabIndex = 5;
			// 
			// lblTMRCTD
			// 
			this.lblTMRCTD.Location = new System.Drawing.Point(12, 128);
			this.lblTMRCTD.Name = "lblTMRCTD";
			this.lblTMRCTD.Size = new System.Drawing.Size(190, 16);
			this.lblTMRCTD.TabIndex = 25;
			this.lblTMRCTD.Text = "Quantidade de TMR/CTD:";
			// 
			// nudTMRCTD
			// 
			this.nudTMRCTD.Location = new System.Drawing.Point(210, 124);
			this.nudTMRCTD.Maximum = new decimal(32767);
			this.nudTMRCTD.Name = "nudTMRCTD";
			this.nudTMRCTD.Size = new System.Drawing.Size(80, 21);
			this.nudTMRCTD.TabIndex = 6;
			// 
			// lblSEL
			// 
			this.lblSEL.Location = new System.Drawing.Point(12, 158);
			this.lblSEL.Name = "lblSEL";
			this.lblSEL.Size = new System.Drawing.Size(190, 16);
			this.lblSEL.TabIndex = 26;
			this.lblSEL.Text = "Quantidade de SEL:";
			// 
			// nudSEL
			// 
			this.nudSEL.Location = new System.Drawing.Point(210, 154);
			this.nudSEL.Maximum = new decimal(32767);
			this.nudSEL.Name = "nudSEL";
			this.nudSEL.Size = new System.Drawing.Size(80, 21);
			this.nudSEL.TabIndex = 7;
			// 
			// lblEA
			// 
			this.lblEA.Location = new System.Drawing.Point(12, 188);
			this.lblEA.Name = "lblEA";
			this.lblEA.Size = new System.Drawing.Size(190, 16);
			this.lblEA.TabIndex = 27;
			this.lblEA.Text = "Quantidade de EA:";
			// 
			// nudEA
			// 
			this.nudEA.Location = new System.Drawing.Point(210, 184);
			this.nudEA.Maximum = new decimal(32767);
			this.nudEA.Name = "nudEA";
			this.nudEA.Size = new System.Drawing.Size(80, 21);
			this.nudEA.TabIndex = 8;
			// 
			// lblSA
			// 
			this.lblSA.Location = new System.Drawing.Point(12, 218);
			this.lblSA.Name = "lblSA";
			this.lblSA.Size = new System.Drawing.Size(190, 16);
			this.lblSA.TabIndex = 28;
			this.lblSA.Text = "Quantidade de SA:";
			// 
			// nudSA
			// 
			this.nudSA.Location = new System.Drawing.Point(210, 214);
			this.nudSA.Maximum = new decimal(32767);
			this.nudSA.Name = "nudSA";
			this.nudSA.Size = new System.Drawing.Size(80, 21);
			this.nudSA.TabIndex = 9;
			// 
			// lblSlaveAddr
			// 
			this.lblSlaveAddr.Location = new System.Drawing.Point(12, 248);
			this.lblSlaveAddr.Name = "lblSlaveAddr";
			this.lblSlaveAddr.Size = new System.Drawing.Size(190, 16);
			this.lblSlaveAddr.TabIndex = 29;
			this.lblSlaveAddr.Text = "Endereço Modbus da PLC:";
			// 
			// nudSlaveAddr
			// 
			this.nudSlaveAddr.Location = new System.Drawing.Point(210, 244);
			this.nudSlaveAddr.Maximum = new decimal(32767);
			this.nudSlaveAddr.Name = "nudSlaveAddr";
			this.nudSlaveAddr.Size = new System.Drawing.Size(80, 21);
			this.nudSlaveAddr.TabIndex = 10;
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(90, 284);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(100, 24);
			this.cmdOk.TabIndex = 11;
			this.cmdOk.Text = "OK";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Location = new System.Drawing.Point(210, 284);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(100, 24);
			this.cmdCancel.TabIndex = 12;
			this.cmdCancel.Text = "Cancela";
			// 
			// frmConfigPLC
			// 
			this.AcceptButton = this.cmdOk;
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(400, 320);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			                                                                          this.cmdCancel,
			                                                                          this.cmdOk,
			                                                                          this.nudSlaveAddr,
			                                                                          this.nudSA,
			                                                                          this.nudEA,
			                                                                          this.nudSEL,
			                                                                          this.nudTMRCTD,
			                                                                          this.nudITFim,
			                                                                          this.nudITIni,
			                                                                          this.nudSDFim,
			                                                                          this.nudSDIni,
			                                                                          this.nudEDFim,
			                                                                          this.nudEDIni,
			                                                                          this.lblSlaveAddr,
			                                                                          this.lblSA,
			                                                                          this.lblEA,
			                                                                          this.lblSEL,
			                                                                          this.lblTMRCTD,
			                                                                          this.lblIT,
			                                                                          this.lblSD,
			                                                                          this.lblED,
			                                                                          this.lblFim,
			                                                                          this.lblIni});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConfigPLC";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Configuração do PLC";
			((System.ComponentModel.ISupportInitialize)(this.nudEDIni)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEDFim)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSDIni)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSDFim)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudITIni)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudITFim)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudTMRCTD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSEL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudEA)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSA)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudSlaveAddr)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// carrega os valores da configuração do projeto aberto
		private void InicializaFRM()
		{
			// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
			// each stored value must lie in 0..32767 for the dialog to open.
			ConfigPLC cfg = GBL.Prj.CfgPLC;
			nudEDIni.Value = cfg.ED_Ini;
			nudEDFim.Value = cfg.ED_Fim;
			nudSDIni.Value = cfg.SD_Ini;
			nudSDFim.Value = cfg.SD_Fim;
			nudITIni.Value = cfg.INTERNO_Ini;
			nudITFim.Value = cfg.INTERNO_Fim;
			nudTMRCTD.Value = cfg.TMRCTD;
			nudSEL.Value = cfg.SEL;
			nudEA.Value = cfg.EA;
			nudSA.Value = cfg.SA;
			nudSlaveAddr.Value = cfg.SlaveAddr;
		}

		// passa os valores à configuração, que se marca alterada quando um valor muda, e os
		// ladders passam a usar as novas faixas
		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			ConfigPLC cfg = GBL.Prj.CfgPLC;
			// Each box is capped at 32767, which is also the largest short value.
			cfg.ED_Ini = (short)GBL.ValorNud(nudEDIni);
			cfg.ED_Fim = (short)GBL.ValorNud(nudEDFim);
			cfg.SD_Ini = (short)GBL.ValorNud(nudSDIni);
			cfg.SD_Fim = (short)GBL.ValorNud(nudSDFim);
			cfg.INTERNO_Ini = (short)GBL.ValorNud(nudITIni);
			cfg.INTERNO_Fim = (short)GBL.ValorNud(nudITFim);
			cfg.TMRCTD = (short)GBL.ValorNud(nudTMRCTD);
			cfg.SEL = (short)GBL.ValorNud(nudSEL);
			cfg.EA = (short)GBL.ValorNud(nudEA);
			cfg.SA = (short)GBL.ValorNud(nudSA);
			cfg.SlaveAddr = GBL.ValorNud(nudSlaveAddr);
			// Ladders are reinitialized only after every field is assigned, so the Range read here
			// comes from the updated configuration.
			foreach (Ladder lad in GBL.Prj.Ladders)
				lad.Inicializa(GBL.Prj.CfgPLC.Range);
			// Setting DialogResult closes the modal dialog and reports OK to the caller; the
			// Cancel button closes it through its own DialogResult without reaching this code.
			DialogResult = DialogResult.OK;
		}
	}
}
