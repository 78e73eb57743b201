/*
 * Shows a month calendar with two labels for the picked day's weekday and date, and keeps the
 * picked day, month and year readable by the host form. Entering the calendar, changing its date
 * or selecting a date all go through AtualizaDataSel. That method reads the calendar's selection
 * start, refreshes the cached fields and the labels, then raises MudouSel. Until one of those
 * calendar events fires, the labels keep their designer placeholder text, MesSel and AnoSel are 0,
 * and DataSel is the default DateTime.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UTIL
{
	public class ucDiaMesAno : System.Windows.Forms.UserControl
	{
		private int mes_sel, ano_sel;
		private DateTime data_sel;
		public System.Windows.Forms.MonthCalendar cldMes;
		internal System.Windows.Forms.Label lblDataSel;
		internal System.Windows.Forms.Label lblDiaSemSel;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ucDiaMesAno()
		{
			// This call is required by the Windows.Forms Designer.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cldMes = new System.Windows.Forms.MonthCalendar();
			this.lblDataSel = new System.Windows.Forms.Label();
			this.lblDiaSemSel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cldMes
			// 
			this.cldMes.Location = new System.Drawing.Point(8, 69);
			this.cldMes.Name = "cldMes";
			this.cldMes.TabIndex = 13;
			this.cldMes.Enter += new System.EventHandler(this.cldMes_Enter);
			this.cldMes.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.cldMes_DateSelected);
			this.cldMes.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.cldMes_DateChanged);
			// 
			// lblDataSel
			// 
			this.lblDataSel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblDataSel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDataSel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblDataSel.Location = new System.Drawing.Point(40, 39);
			this.lblDataSel.Name = "lblDataSel";
			this.lblDataSel.Size = new System.Drawing.Size(130, 20);
			this.lblDataSel.TabIndex = 12;
			this.lblDataSel.Text = "dd/mm/aaaa";
			this.lblDataSel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblDiaSemSel
			// 
			this.lblDiaSemSel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblDiaSemSel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDiaSemSel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblDiaSemSel.Location = new System.Drawing.Point(40, 9);
			this.lblDiaSemSel.Name = "lblDiaSemSel";
			this.lblDiaSemSel.Size = new System.Drawing.Size(130, 20);
			this.lblDiaSemSel.TabIndex = 11;
			this.lblDiaSemSel.Text = "Segunda-Feira";
			this.lblDiaSemSel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ucDiaMesAno
			// 
			this.Controls.Add(this.cldMes);
			this.Controls.Add(this.lblDataSel);
			this.Controls.Add(this.lblDiaSemSel);
			this.Name = "ucDiaMesAno";
			this.Size = new System.Drawing.Size(208, 232);
			this.ResumeLayout(false);

		}
		#endregion
		public delegate void MudouSelEventHandler();  
		public event MudouSelEventHandler MudouSel;
		public System.DateTime DataSel	{			get	{ return(data_sel);	}		}
		public int MesSel { get	{ return(mes_sel);	}		}
		public int AnoSel { get	{ return(ano_sel);	}		}
		public string StrMesSel { get { return(data_sel.ToString("MMMM")); } }
		public string StrAnoSel { get { return(data_sel.ToString("yyyy")); } }
		/// <summary>
		/// Keeps all cached values in step with the calendar, so callers should rely on the
		/// properties only after it has run at least once. The weekday and date labels use
		/// current-culture names, for example a full weekday name and a "05/mar/2024"-style date in
		/// a Portuguese culture.
		/// </summary>
		public void AtualizaDataSel()
		{ 
			data_sel = cldMes.SelectionStart;
			mes_sel = this.data_sel.Month;
			ano_sel = this.data_sel.Year;
			lblDiaSemSel.Text = data_sel.ToString("dddd");
			lblDataSel.Text = this.data_sel.ToString("dd/MMM/yyyy");

			// Raised after the fields and labels are updated, so handlers already see the new
			// values. It is skipped when no handler is attached.
			if (MudouSel != null) MudouSel();
		}

		/// <summary>
		/// All three calendar events share one refresh path, so the cache never depends on which
		/// event fired.
		/// </summary>
		private void cldMes_DateChanged(object sender, System.Windows.Forms.DateRangeEventArgs e) {	AtualizaDataSel();}	
		private void cldMes_Enter(object sender, System.EventArgs e) { AtualizaDataSel(); }

		private void cldMes_DateSelected(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			AtualizaDataSel();
		}
	}
}
