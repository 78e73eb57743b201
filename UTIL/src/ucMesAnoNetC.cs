/*
 * Lets the user choose a date filter in one of five modes: all dates, a year and month, a year, a
 * single day, or a day range. Each radio button's Tag selects the mode in opcGeral_CheckedChanged,
 * which sets seldata, enables only the inputs that mode uses and raises MudouSel. MesAno turns the
 * checked radio and the inputs into a dd/MM/yy-style text. DescrMesAno and SqlMesAno both parse
 * that text back, according to seldata, into a readable caption and a SQL condition. seldata and
 * the checked radio agree only because every check change goes through opcGeral_CheckedChanged.
 * Inicializa fills the lists and checks Ano/Mes, so a new control starts in ANOMES mode.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;

namespace UTIL
{
	public class ucMesAnoNetC : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.GroupBox qdrAnoMes;
		internal System.Windows.Forms.RadioButton opcData;
		internal System.Windows.Forms.RadioButton opcAno;
		internal System.Windows.Forms.ComboBox lstMes;
		internal System.Windows.Forms.ComboBox lstAno;
		internal System.Windows.Forms.RadioButton opcAnoMes;
		internal System.Windows.Forms.RadioButton opcTodos;
		internal System.Windows.Forms.DateTimePicker dtpDataIni;
		internal System.Windows.Forms.RadioButton opcFaixa;
		internal System.Windows.Forms.DateTimePicker dtpDataFim;

		/// <summary> 
		/// Variável de designer necessária.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public delegate void MudouSelEventHandler();  
		public event MudouSelEventHandler MudouSel;
		protected virtual void OnMudouSel() { if (this.MudouSel != null) MudouSel(); }

		/// <summary>
		/// The mode values are ordered to match the radio buttons from top to bottom.
		/// </summary>
		public enum TipoSelData { TODOS, ANOMES, ANO, DATA, FAIXA };
		TipoSelData seldata;
		/// <summary>
		/// Starts as the construction time and afterwards follows dtpDataIni only. The year and
		/// month lists never change it.
		/// </summary>
		DateTime a_dt_sel;

		
		public ucMesAnoNetC()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			InitializeComponent();
			Inicializa();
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
			this.qdrAnoMes = new System.Windows.Forms.GroupBox();
			this.dtpDataFim = new System.Windows.Forms.DateTimePicker();
			this.opcFaixa = new System.Windows.Forms.RadioButton();
			this.opcData = new System.Windows.Forms.RadioButton();
			this.dtpDataIni = new System.Windows.Forms.DateTimePicker();
			this.opcAno = new System.Windows.Forms.RadioButton();
			this.lstMes = new System.Windows.Forms.ComboBox();
			this.lstAno = new System.Windows.Forms.ComboBox();
			this.opcAnoMes = new System.Windows.Forms.RadioButton();
			this.opcTodos = new System.Windows.Forms.RadioButton();
			this.qdrAnoMes.SuspendLayout();
			this.SuspendLayout();
			// 
			// qdrAnoMes
			// 
			this.qdrAnoMes.Controls.Add(this.dtpDataFim);
			this.qdrAnoMes.Controls.Add(this.opcFaixa);
			this.qdrAnoMes.Controls.Add(this.opcData);
			this.qdrAnoMes.Controls.Add(this.dtpDataIni);
			this.qdrAnoMes.Controls.Add(this.opcAno);
			this.qdrAnoMes.Controls.Add(this.lstMes);
			this.qdrAnoMes.Controls.Add(this.lstAno);
			this.qdrAnoMes.Controls.Add(this.opcAnoMes);
			this.qdrAnoMes.Controls.Add(this.opcTodos);
			this.qdrAnoMes.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.qdrAnoMes.Name = "qdrAnoMes";
			this.qdrAnoMes.Size = new System.Drawing.Size(100, 230);
			this.qdrAnoMes.TabIndex = 1;
			this.qdrAnoMes.TabStop = false;
			this.qdrAnoMes.Text = "Período";
			// 
			// dtpDataFim
			// 
			this.dtpDataFim.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dtpDataFim.CalendarFont = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dtpDataFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDataFim.Location = new System.Drawing.Point(5, 150);
			this.dtpDataFim.Name = "dtpDataFim";
			this.dtpDataFim.Size = new System.Drawing.Size(90, 21);
			this.dtpDataFim.TabIndex = 8;
			this.dtpDataFim.Tag = "DATAINI";
			this.dtpDataFim.ValueChanged += new System.EventHandler(this.dtpDataFim_TextChanged);
			this.dtpDataFim.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtpDataFim_KeyDown);
			// 
			// opcFaixa
			// 
			this.opcFaixa.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.opcFaixa.Location = new System.Drawing.Point(10, 100);
			this.opcFaixa.Name = "opcFaixa";
			this.opcFaixa.Size = new System.Drawing.Size(75, 16);
			this.opcFaixa.TabIndex = 7;
			this.opcFaixa.Tag = "FAIXA";
			this.opcFaixa.Text = "Faixa";
			this.opcFaixa.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
			// 
			// opcData
			// 
			this.opcData.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.opcData.Location = new System.Drawing.Point(10, 80);
			this.opcData.Name = "opcData";
			this.opcData.Size = new System.Drawing.Size(75, 16);
			this.opcData.TabIndex = 6;
			this.opcData.Tag = "DATA";
			this.opcData.Text = "Data";
			this.opcData.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
			// 
			// dtpDataIni
			// 
			this.dtpDataIni.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dtpDataIni.CalendarFont = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dtpDataIni.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDataIni.Location = new System.Drawing.Point(5, 120);
			this.dtpDataIni.Name = "dtpDataIni";
			this.dtpDataIni.Size = new System.Drawing.Size(90, 21);
			this.dtpDataIni.TabIndex = 5;
			this.dtpDataIni.Tag = "DATAINI";
			this.dtpDataIni.ValueChanged += new System.EventHandler(this.dtpDataIni_TextChanged);
			this.dtpDataIni.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtpDataIni_KeyDown);
			// 
			// opcAno
			// 
			this.opcAno.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.opcAno.Location = new System.Drawing.Point(10, 40);
			this.opcAno.Name = "opcAno";
			this.opcAno.Size = new System.Drawing.Size(75, 16);
			this.opcAno.TabIndex = 4;
			this.opcAno.Tag = "ANO";
			this.opcAno.Text = "Ano";
			this.opcAno.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
			// 
			// lstMes
			// 
			this.lstMes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstMes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstMes.Location = new System.Drawing.Point(15, 200);
			this.lstMes.Name = "lstMes";
			this.lstMes.Size = new System.Drawing.Size(70, 21);
			this.lstMes.TabIndex = 3;
			this.lstMes.Tag = "SELMES";
			this.lstMes.SelectedIndexChanged += new System.EventHandler(this.lstMes_SelectedIndexChanged);
			// 
			// lstAno
			// 
			this.lstAno.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstAno.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lstAno.Location = new System.Drawing.Point(15, 175);
			this.lstAno.Name = "lstAno";
			this.lstAno.Size = new System.Drawing.Size(70, 21);
			this.lstAno.TabIndex = 2;
			this.lstAno.Tag = "SELANO";
			this.lstAno.TabIndexChanged += new System.EventHandler(this.lstAno_SelectedIndexChanged);
			this.lstAno.SelectedIndexChanged += new System.EventHandler(this.lstAno_SelectedIndexChanged);
			// 
			// opcAnoMes
			// 
			this.opcAnoMes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.opcAnoMes.Location = new System.Drawing.Point(10, 60);
			this.opcAnoMes.Name = "opcAnoMes";
			this.opcAnoMes.Size = new System.Drawing.Size(80, 16);
			this.opcAnoMes.TabIndex = 1;
			this.opcAnoMes.Tag = "ANOMES";
			this.opcAnoMes.Text = "Ano/Mes";
			this.opcAnoMes.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
			// 
			// opcTodos
			// 
			this.opcTodos.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.opcTodos.Location = new System.Drawing.Point(10, 20);
			this.opcTodos.Name = "opcTodos";
			this.opcTodos.Size = new System.Drawing.Size(75, 16);
			this.opcTodos.TabIndex = 0;
			this.opcTodos.Tag = "TODOS";
			this.opcTodos.Text = "Todos";
			this.opcTodos.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
			// 
			// ucMesAnoNetC
			// 
			this.Controls.Add(this.qdrAnoMes);
			this.Name = "ucMesAnoNetC";
			this.Size = new System.Drawing.Size(104, 235);
			this.qdrAnoMes.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Starts on the month (1 to 12) and four-digit year given.
		/// </summary>
		public ucMesAnoNetC(string MesSel, string AnoSel)
		{
			InitializeComponent();
			this.Inicializa();
			// IndexOf returns -1 when the year text isn't in the list, which clears the selection,
			// and MesAno would then fail in the year-based modes. Setting the index fires
			// SelectedIndexChanged, but no handler can be attached yet inside the constructor.
			lstAno.SelectedIndex = lstAno.Items.IndexOf(AnoSel);
			// The month is 1-based text, so "3" selects index 2.
			lstMes.SelectedIndex = Convert.ToInt32(MesSel) - 1;
		}

		public TipoSelData SelecaoData
		{
			get { return(seldata);}
			set { seldata = value; }
		}

		public string MesAno
		{
			get 
			{
				string ano, mês;
				
				if (opcTodos.Checked == true)
					return("");
				else if (opcAnoMes.Checked == true)
				{
					ano = (string) lstAno.Items[lstAno.SelectedIndex];
					// Keeps the last two digits, for example "2024" becomes "24".
					ano = ano.Substring(2, 2);
					mês = ((lstMes.SelectedIndex + 1).ToString()).Trim();
					// Pads the month, for example index 2 becomes "3" and then "03", giving
					// "/03/24".
					if (mês.Length == 1) mês = '0' + mês;
					return("/" + mês + "/" + ano);
				}
				else if (opcAno.Checked == true)
				{
					ano = (string) lstAno.Items[lstAno.SelectedIndex];
					ano = ano.Substring(2, 2);
					return("/01/" + ano);
				}
				else if (opcData.Checked == true)
					return(dtpDataIni.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture));
				else if (opcFaixa.Checked == true)
				{
					return(dtpDataIni.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture) + ";" + dtpDataFim.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture));
				}
				else
					return(""); 
			}
		}
		
		public DateTime DataSel	{			get	{ return(this.a_dt_sel);	}		}

		private void Inicializa()
		{
			string strMes = "";
			DateTime dtMes;
			int i;
			
			int index_mes = 0;
			int index_ano = 0;
			int cnt_ano = 0;
			
			this.a_dt_sel = System.DateTime.Now;
			lstAno.BeginUpdate();

			// Years run from 2000 through three years past the current one, and index_ano records
			// where the current year lands, so it is preselected.
			for(i = 2000; i <= System.DateTime.Now.Year+3; i++)
			{
				if (i == System.DateTime.Now.Year) index_ano = cnt_ano;
				lstAno.Items.Add(i.ToString());
				cnt_ano++;
			}
			lstAno.EndUpdate();
			lstAno.SelectedIndex = index_ano;

			lstMes.BeginUpdate();
			for(i = 1; i <= 12; i++)
			{
				if (i == System.DateTime.Now.Month) index_mes = i - 1;

				// Day 1 of month i; the month names follow the current culture.
				dtMes = new DateTime(System.DateTime.Now.Year, i, 1);
				strMes = dtMes.ToString("MMM");
				lstMes.Items.Add(strMes.ToUpper());
			}
			lstMes.EndUpdate();
			lstMes.SelectedIndex = index_mes;
			dtpDataIni.Value = System.DateTime.Now;
			// The range defaults to now through seven days later.
			dtpDataFim.Value = System.DateTime.Now.AddDays(7);
			lstAno.Enabled = true;
			lstMes.Enabled = true;
			// Checking this radio runs opcGeral_CheckedChanged, which sets seldata to ANOMES and
			// raises MudouSel.
			opcAnoMes.Checked = true;
		}
	
		public string DescrMesAno()
		{
			DateTime dtmes;
			int n;
			string data = this.MesAno;
			// Switches on seldata while MesAno follows the radios, so both must agree. Every
			// ParseExact here throws FormatException when the text doesn't fit dd/MM/yy.
			switch(this.seldata)
			{
				case TipoSelData.TODOS:
					return ("Todas as datas");
				case TipoSelData.ANOMES:
					// "01" + "/03/24" gives "01/03/24", read day first as 1 March 2024.
					dtmes = DateTime.ParseExact("01" + data, "dd/MM/yy", CultureInfo.InvariantCulture);
					return("Mês " + cUtil.NomeMes(dtmes.Month) + " de " + dtmes.Year);
				case TipoSelData.ANO:
					dtmes = DateTime.ParseExact("01" + data, "dd/MM/yy", CultureInfo.InvariantCulture);
					return("Ano de " + dtmes.Year);
				case TipoSelData.DATA:
					dtmes = DateTime.ParseExact(data, "dd/MM/yy", CultureInfo.InvariantCulture);
					// DateTime.ToString() with no format uses the current culture and includes the
					// time, which is midnight after the parse.
					return("Dia " + dtmes.ToString());
				case TipoSelData.FAIXA:
					string mes1, mes2;
					mes1 = "";
					mes2 = "";
					// Splits "05/03/24;12/03/24" at position 8 into "05/03/24" and "12/03/24". Any
					// text without ';' gives an empty caption.
					n = data.LastIndexOf(";");
					if (n > 0)
					{
						mes2 = data.Substring(n + 1);
						mes1 = data.Substring(0, n);

					}
					else
						return("");
					DateTime dtmes1, dtmes2;
					dtmes1 = DateTime.ParseExact(mes1, "dd/MM/yy", CultureInfo.InvariantCulture);
					dtmes2 = DateTime.ParseExact(mes2, "dd/MM/yy", CultureInfo.InvariantCulture);
					// The two parses only check that both halves are valid dates. The caption
					// repeats the original strings.
					return("Entre os dias " + mes1 + " e " + mes2);
				default:
					return ("??");
			}
		}

		public string SqlMesAno(string campo_data)
		{
			
			DateTime dtmes;
			string data = this.MesAno;
			string d;
			switch(this.seldata)
			{
				case TipoSelData.TODOS:
					return ("");
				case TipoSelData.ANOMES:
					dtmes = DateTime.ParseExact("01" + data, "dd/MM/yy", CultureInfo.InvariantCulture);
					// A "/03/24" selection becomes the literal '2024/03/01', and the condition
					// compares only its MONTH and YEAR with the field.
					d = "'" + dtmes.ToString("yyyy/MM/dd") + "'";
					return("MONTH(" + campo_data + ") = MONTH(" + d + ")  AND YEAR(" + campo_data + ") = YEAR(" + d + ") ");
				case TipoSelData.ANO:
					dtmes = DateTime.ParseExact("01" + data, "dd/MM/yy", CultureInfo.InvariantCulture);
					d = "'" + dtmes.ToString("yyyy/MM/dd") + "'";
					return("YEAR(" + campo_data + ") = YEAR(" + d +")");
				case TipoSelData.DATA:
					dtmes = DateTime.ParseExact(data, "dd/MM/yy", CultureInfo.InvariantCulture);
					d = "'" + dtmes.ToString("yyyy/MM/dd") + "'";
					// Compares day, month and year as separate numbers, for example DAY(f) = 5 AND
					// MONTH(f) = 3 AND YEAR(f) = 2024. The literal built into d is not used here.
					return("DAY(" + campo_data + ") = " + dtmes.Day + " AND MONTH(" + campo_data + ") = " + dtmes.Month + " AND YEAR(" + campo_data + ") = " + dtmes.Year + " ");
				case TipoSelData.FAIXA:
					string mes1, mes2, mes1sql, mes2sql;
					mes1 = "";
					mes2 = "";
					int n = data.LastIndexOf(";");
					if (n > 0)
					{
						mes2 = data.Substring(n + 1);
						mes1 = data.Substring(0, n);

					}
					else
						return("");
					DateTime dtmes1, dtmes2;
					dtmes1 = DateTime.ParseExact(mes1, "dd/MM/yy", CultureInfo.InvariantCulture);
					dtmes2 = DateTime.ParseExact(mes2, "dd/MM/yy", CultureInfo.InvariantCulture);

					mes1sql = "'" + dtmes1.ToString("yyyy/MM/dd") + "'";
					// For "05/03/24;12/03/24" this yields f >= '2024/03/05' AND f < '2024/03/13'.
					mes2sql = "'" + dtmes2.AddDays(1).ToString("yyyy/MM/dd") + "'";
					// Up to the day after the end day, left out, so any time of day on the end day
					// is inside the range.
					return(campo_data + " >= " + mes1sql + " AND " + campo_data + " < " + mes2sql + " ");
				default:
					return ("");
			}
		}

		/// <summary>
		/// Every input change is passed to the host only through OnMudouSel. The host then reads
		/// MesAno or SqlMesAno again.
		/// </summary>
		private void lstAno_SelectedIndexChanged(object sender, System.EventArgs e) { OnMudouSel(); }
		private void lstMes_SelectedIndexChanged(object sender, System.EventArgs e)	{ OnMudouSel(); }

		private void dtpDataIni_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter re-raises MudouSel even when the value hasn't changed.
			if(e.KeyCode == Keys.Enter) { OnMudouSel(); }		
		}

		private void dtpDataIni_TextChanged(object sender, System.EventArgs e)
		{
			// Only the start picker feeds DataSel.
			this.a_dt_sel = dtpDataIni.Value;
			OnMudouSel(); 
		}

		private void dtpDataFim_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter) { OnMudouSel(); }		
		}

		private void dtpDataFim_TextChanged(object sender, System.EventArgs e)
		{
			OnMudouSel(); 
		}

		private void opcGeral_CheckedChanged(object sender, System.EventArgs e)
		{
			// Every radio button shares this handler and is identified by its Tag. Each case acts
			// only for the radio being checked, so the unchecking of the previous radio, which
			// also fires, changes nothing.
			Control ctrl = (Control) sender;
			switch(ctrl.Tag.ToString())
			{
				case "TODOS":
					if (opcTodos.Checked == true)
					{
						this.SelecaoData = TipoSelData.TODOS;
						lstAno.Enabled = false; lstMes.Enabled = false;
						dtpDataIni.Enabled = false; dtpDataFim.Enabled = false;
						OnMudouSel();
					}
					break;
				case "ANO":
					if (opcAno.Checked == true)
					{
						this.SelecaoData = TipoSelData.ANO;
						lstAno.Enabled = true; lstMes.Enabled = false;
						dtpDataIni.Enabled = false; dtpDataFim.Enabled = false;
						OnMudouSel();
					}
					break;
				case "ANOMES":
					if (opcAnoMes.Checked == true)
					{
						this.SelecaoData = TipoSelData.ANOMES;
						lstAno.Enabled = true; lstMes.Enabled = true;
						dtpDataIni.Enabled = false; dtpDataFim.Enabled = false;
						OnMudouSel();
					}
					break;
				case "DATA":
					if (opcData.Checked == true)
					{
						this.SelecaoData = TipoSelData.DATA;
						lstAno.Enabled = false; lstMes.Enabled = false;
						dtpDataIni.Enabled = true; dtpDataFim.Enabled = false;
						// Refreshes DataSel with the picker's current value, because switching to
						// Data doesn't fire ValueChanged.
						this.a_dt_sel = dtpDataIni.Value;
						OnMudouSel();
					}
					break;
				case "FAIXA":
					if (opcFaixa.Checked == true)
					{
						this.SelecaoData = TipoSelData.FAIXA;
						lstAno.Enabled = false; lstMes.Enabled = false;
						dtpDataIni.Enabled = true; dtpDataFim.Enabled = true;
						OnMudouSel();
					}
					break;
			}
		}
	}
}
