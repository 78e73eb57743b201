/*
 * Lets a user pick a reporting period in one of five modes (all dates, month and year, year, one
 * day, or a date range) and turns that choice into a period string, a readable text, and a SQL
 * filter clause. Inicializa fills the year and month lists and checks the month/year option. Each
 * option click goes through opcGeral_CheckedChanged, which sets seldata, enables only the inputs
 * that mode uses, and raises MudouSel. Every list or date change also raises MudouSel. DescrMesAno
 * and SqlMesAno read MesAno, which follows the checked option, and then branch on seldata, so the
 * two must agree for their parsing to succeed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

namespace UTIL {
    public class ucMesAnoHorizNetC : System.Windows.Forms.UserControl {
        internal GroupBox qdrAnoMes;
        internal RadioButton opcData;
        internal RadioButton opcAno;
        internal ComboBox lstMes;
        internal ComboBox lstAno;
        internal RadioButton opcAnoMes;
        internal RadioButton opcTodos;
        internal DateTimePicker dtpDataIni;
        internal RadioButton opcFaixa;
        internal DateTimePicker dtpDataFim;
        private TipoSelData seldata;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Both constructors must call InitializeComponent before Inicializa, because Inicializa
        /// fills and selects controls that InitializeComponent creates.
        /// </summary>
        public ucMesAnoHorizNetC() {
            InitializeComponent();
            Inicializa();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// All nine inputs are placed inside the qdrAnoMes group box, so the five radio buttons
        /// form one group and checking one unchecks the others. Each option's Tag text is the key
        /// that opcGeral_CheckedChanged switches on. The lstAno handler is wired to both
        /// SelectedIndexChanged and TabIndexChanged.
        /// </summary>
        private void InitializeComponent() {
            this.qdrAnoMes = new System.Windows.Forms.GroupBox();
            this.dtpDataFim = new System.Windows.Forms.DateTimePicker();
            this.opcData = new System.Windows.Forms.RadioButton();
            this.dtpDataIni = new System.Windows.Forms.DateTimePicker();
            this.opcAno = new System.Windows.Forms.RadioButton();
            this.lstMes = new System.Windows.Forms.ComboBox();
            this.lstAno = new System.Windows.Forms.ComboBox();
            this.opcAnoMes = new System.Windows.Forms.RadioButton();
            this.opcTodos = new System.Windows.Forms.RadioButton();
            this.opcFaixa = new System.Windows.Forms.RadioButton();
            this.qdrAnoMes.SuspendLayout();
            this.SuspendLayout();
            // 
            // qdrAnoMes
            // 
            this.qdrAnoMes.Controls.Add(this.dtpDataFim);
            this.qdrAnoMes.Controls.Add(this.opcData);
            this.qdrAnoMes.Controls.Add(this.dtpDataIni);
            this.qdrAnoMes.Controls.Add(this.lstMes);
            this.qdrAnoMes.Controls.Add(this.lstAno);
            this.qdrAnoMes.Controls.Add(this.opcAno);
            this.qdrAnoMes.Controls.Add(this.opcAnoMes);
            this.qdrAnoMes.Controls.Add(this.opcTodos);
            this.qdrAnoMes.Controls.Add(this.opcFaixa);
            this.qdrAnoMes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.qdrAnoMes.Location = new System.Drawing.Point(4, 0);
            this.qdrAnoMes.Name = "qdrAnoMes";
            this.qdrAnoMes.Size = new System.Drawing.Size(640, 36);
            this.qdrAnoMes.TabIndex = 1;
            this.qdrAnoMes.TabStop = false;
            this.qdrAnoMes.Text = "Período de Análise:";
            // 
            // dtpDataFim
            // 
            this.dtpDataFim.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpDataFim.CalendarFont = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpDataFim.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataFim.Location = new System.Drawing.Point(398, 10);
            this.dtpDataFim.Name = "dtpDataFim";
            this.dtpDataFim.Size = new System.Drawing.Size(90, 21);
            this.dtpDataFim.TabIndex = 8;
            this.dtpDataFim.Tag = "DATAINI";
            this.dtpDataFim.ValueChanged += new System.EventHandler(this.dtpDataFim_TextChanged);
            this.dtpDataFim.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtpDataFim_KeyDown);
            // 
            // opcData
            // 
            this.opcData.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opcData.Location = new System.Drawing.Point(196, 14);
            this.opcData.Name = "opcData";
            this.opcData.Size = new System.Drawing.Size(54, 16);
            this.opcData.TabIndex = 6;
            this.opcData.Tag = "DATA";
            this.opcData.Text = "Data";
            this.opcData.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
            // 
            // dtpDataIni
            // 
            this.dtpDataIni.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpDataIni.CalendarFont = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpDataIni.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDataIni.Location = new System.Drawing.Point(308, 10);
            this.dtpDataIni.Name = "dtpDataIni";
            this.dtpDataIni.Size = new System.Drawing.Size(90, 21);
            this.dtpDataIni.TabIndex = 5;
            this.dtpDataIni.Tag = "DATAINI";
            this.dtpDataIni.ValueChanged += new System.EventHandler(this.dtpDataIni_TextChanged);
            this.dtpDataIni.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtpDataIni_KeyDown);
            // 
            // opcAno
            // 
            this.opcAno.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opcAno.Location = new System.Drawing.Point(66, 14);
            this.opcAno.Name = "opcAno";
            this.opcAno.Size = new System.Drawing.Size(48, 16);
            this.opcAno.TabIndex = 4;
            this.opcAno.Tag = "ANO";
            this.opcAno.Text = "Ano";
            this.opcAno.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
            // 
            // lstMes
            // 
            this.lstMes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstMes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstMes.Location = new System.Drawing.Point(566, 10);
            this.lstMes.Name = "lstMes";
            this.lstMes.Size = new System.Drawing.Size(70, 21);
            this.lstMes.TabIndex = 3;
            this.lstMes.Tag = "SELMES";
            this.lstMes.SelectedIndexChanged += new System.EventHandler(this.lstMes_SelectedIndexChanged);
            // 
            // lstAno
            // 
            this.lstAno.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstAno.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstAno.Location = new System.Drawing.Point(494, 10);
            this.lstAno.Name = "lstAno";
            this.lstAno.Size = new System.Drawing.Size(70, 21);
            this.lstAno.TabIndex = 2;
            this.lstAno.Tag = "SELANO";
            this.lstAno.TabIndexChanged += new System.EventHandler(this.lstAno_SelectedIndexChanged);
            this.lstAno.SelectedIndexChanged += new System.EventHandler(this.lstAno_SelectedIndexChanged);
            // 
            // opcAnoMes
            // 
            this.opcAnoMes.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opcAnoMes.Location = new System.Drawing.Point(116, 14);
            this.opcAnoMes.Name = "opcAnoMes";
            this.opcAnoMes.Size = new System.Drawing.Size(80, 16);
            this.opcAnoMes.TabIndex = 1;
            this.opcAnoMes.Tag = "ANOMES";
            this.opcAnoMes.Text = "Ano/Mes";
            this.opcAnoMes.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
            // 
            // opcTodos
            // 
            this.opcTodos.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opcTodos.Location = new System.Drawing.Point(4, 14);
            this.opcTodos.Name = "opcTodos";
            this.opcTodos.Size = new System.Drawing.Size(64, 16);
            this.opcTodos.TabIndex = 0;
            this.opcTodos.Tag = "TODOS";
            this.opcTodos.Text = "Todos";
            this.opcTodos.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
            // 
            // opcFaixa
            // 
            this.opcFaixa.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.opcFaixa.Location = new System.Drawing.Point(252, 14);
            this.opcFaixa.Name = "opcFaixa";
            this.opcFaixa.Size = new System.Drawing.Size(58, 16);
            this.opcFaixa.TabIndex = 7;
            this.opcFaixa.Tag = "FAIXA";
            this.opcFaixa.Text = "Faixa";
            this.opcFaixa.CheckedChanged += new System.EventHandler(this.opcGeral_CheckedChanged);
            // 
            // ucMesAnoHorizNetC
            // 
            this.Controls.Add(this.qdrAnoMes);
            this.Name = "ucMesAnoHorizNetC";
            this.Size = new System.Drawing.Size(648, 40);
            this.qdrAnoMes.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Carries no arguments, so subscribers read MesAno, SelecaoData, DescrMesAno or SqlMesAno
        /// themselves after the event.
        /// </summary>
        public delegate void MudouSelEventHandler();
        public event MudouSelEventHandler MudouSel;

        /// <summary>
        /// With no subscriber the event is null and nothing happens. This is the case during
        /// construction, so the selections made in Inicializa raise nothing.
        /// </summary>
        protected virtual void OnMudouSel() {
            if ((MudouSel != null)) {
                MudouSel();
            }
        }


        public enum TipoSelData {
            TODOS,
            ANOMES,
            ANO,
            DATA,
            FAIXA
        }


        /// <summary>
        /// Overrides the current year and month that Inicializa selected. AnoSel must match a
        /// four-digit list entry such as "2024", or IndexOf gives -1. MesSel "3" selects index 2.
        /// Non-numeric text makes Convert.ToInt32 throw, and a value outside 1 to 12 makes the
        /// SelectedIndex setter throw.
        /// </summary>
        public ucMesAnoHorizNetC(string MesSel, string AnoSel) {
            InitializeComponent();
            Inicializa();
            lstAno.SelectedIndex = lstAno.Items.IndexOf(AnoSel);
            lstMes.SelectedIndex = Convert.ToInt32(MesSel) - 1;
        }

        /// <summary>
        /// The setter changes only the mode. It neither checks an option nor enables or disables
        /// controls, so a value set here can differ from the option MesAno reads.
        /// </summary>
        public TipoSelData SelecaoData {
            get { return seldata; }
            set { seldata = value; }
        }


        /// <summary>
        /// Builds the period string that DescrMesAno and SqlMesAno parse, from whichever option is
        /// checked. Month/year gives "/MM/yy" (March 2024 gives "/03/24"), year gives "/01/yy", one
        /// day gives "dd/MM/yy", and a range gives "dd/MM/yy;dd/MM/yy".
        /// </summary>
        public string MesAno {
            // The options are tested in a fixed order, and the first checked one decides the
            // result.
            get {
                if (opcTodos.Checked) {
                    return "";
                }
                else if (opcAnoMes.Checked) {
                    string varano;
                    string varmes;
                    // Needs a valid year selection. An index of -1 makes the Items lookup throw.
                    varano = (string)lstAno.Items[lstAno.SelectedIndex];
                    // Keeps only the last two digits of the four-digit year text, so "2024"
                    // becomes "24". Callers then parse a two-digit year.
                    varano = varano.Substring(2, 2);
                    // The month index is zero-based, so one is added. Index 2 gives "3", which is
                    // then padded to "03".
                    varmes = (lstMes.SelectedIndex + 1).ToString().Trim();
                    if (varmes.Length == 1) {
                        varmes = "0" + varmes;
                    }
                    return "/" + varmes + "/" + varano;
                }
                else if (opcAno.Checked) {
                    string varano;
                    varano = (string)lstAno.Items[lstAno.SelectedIndex];
                    varano = varano.Substring(2, 2);
                    // Year mode pins the month to January. The consumers use only the year part of
                    // this value.
                    return "/01/" + varano;
                }
                else if (opcData.Checked) {
                    // InvariantCulture keeps '/' as the separator whatever the current culture is,
                    // so the ParseExact calls with InvariantCulture read this text back. The time
                    // of day is dropped.
                    return dtpDataIni.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture);
                }
                else if (opcFaixa.Checked) {
                    // The two dates are joined by ';'. No check is made that the end date is after
                    // the start date.
                    return dtpDataIni.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture) + ";" + dtpDataFim.Value.ToString("dd/MM/yy", CultureInfo.InvariantCulture);
                }
                else {
                    // Reached only when no option is checked.
                    return "";
                }
            }
        }

        private void Inicializa() {
            string varmesext;
            DateTime datames;
            int i;
            int idxsel_mes = 0;
            int idxsel_ano = 0;

            int iniano;
            int cnt_ano = 0;
            iniano = 2000;
            // BeginUpdate and EndUpdate stop the list from redrawing while items are added one at
            // a time.
            lstAno.BeginUpdate();
            // Lists the years from 2000 through three years past the current one. If the current
            // year is 2024, that is 28 entries and the current year sits at index 24.
            for (i = iniano; (i <= (DateTime.Now.Year + 3)); i += 1) {
                if ((i == DateTime.Now.Year)) {
                    idxsel_ano = cnt_ano;
                }
                lstAno.Items.Add(i.ToString());
                cnt_ano += 1;
            }
            lstAno.EndUpdate();
            // Setting the index raises SelectedIndexChanged, but MudouSel has no subscribers yet.
            lstAno.SelectedIndex = idxsel_ano;

            lstMes.BeginUpdate();
            for (i = 1; (i <= 12); i += 1) {
                if ((i == DateTime.Now.Month)) {
                    idxsel_mes = (i - 1);
                }
                // The month abbreviations come from the current culture.
                datames = new DateTime(DateTime.Now.Year, i, 1);
                varmesext = datames.ToString("MMM");
                lstMes.Items.Add(varmesext.ToUpper());
            }
            lstMes.EndUpdate();
            lstMes.SelectedIndex = idxsel_mes;
            dtpDataIni.Value = System.DateTime.Now;
            // The range starts as today through seven days later, so that range mode has a span
            // ready to use.
            dtpDataFim.Value = System.DateTime.Now.AddDays(7);
            lstAno.Enabled = true;
            lstMes.Enabled = true;
            opcAnoMes.Checked = true;
        }

        /// <summary>
        /// Gives a readable text for the current choice. It follows seldata, while MesAno follows
        /// which option is checked. The two stay in step only through opcGeral_CheckedChanged.
        /// </summary>
        public string DescrMesAno() {
            DateTime vardata;
            string varmesano;
            varmesano = this.MesAno;

            // The branch follows seldata, but each parse expects the text shape of the option that
            // is checked. A mismatch makes ParseExact throw.
            switch (seldata) {
                case TipoSelData.TODOS:
                    return "Todas as datas";

                case TipoSelData.ANOMES:
                    // Prefixes day "01" to "/MM/yy", so "/03/24" parses day first as "01/03/24".
                    vardata = DateTime.ParseExact("01" + varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    // The "yy" part is expanded to four digits by the invariant calendar's
                    // two-digit-year rule, so "24" prints as 2024.
                    return "Mês " + cUtil.NomeMes(vardata.Month) + " de " + vardata.Year;

                case TipoSelData.ANO:
                    vardata = DateTime.ParseExact("01" + varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    return "Ano de " + vardata.Year;

                case TipoSelData.DATA:
                    vardata = DateTime.ParseExact(varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    // DateTime.ToString() with no format uses the current culture's general
                    // format, so the text includes the midnight time part.
                    return "Dia " + vardata.ToString();

                case TipoSelData.FAIXA:
                    string varfaixa1;
                    string varfaixa2;
                    int p;

                    varfaixa1 = "";
                    varfaixa2 = "";
                    // The last ';' is used. "01/03/24;10/03/24" gives p = 8, splitting into
                    // "01/03/24" and "10/03/24".
                    p = varmesano.LastIndexOf(";");
                    // A range always has a ';' after a non-empty first date, so p is greater than
                    // zero there. Any other shape returns an empty text.
                    if ((p > 0)) {
                        varfaixa2 = varmesano.Substring(p + 1);
                        varfaixa1 = varmesano.Substring(0, p);
                    }
                    else {
                        return "";
                    }
                    DateTime vardt1;
                    DateTime vardt2;
                    // These parses throw on unreadable text, even though the result only uses the
                    // original strings.
                    vardt1 = DateTime.ParseExact(varfaixa1, "dd/MM/yy", CultureInfo.InvariantCulture);
                    vardt2 = DateTime.ParseExact(varfaixa2, "dd/MM/yy", CultureInfo.InvariantCulture);
                    return "Entre os dias " + varfaixa1 + " e " + varfaixa2;

                default:
                    return "??";
            }

        }

        /// <summary>
        /// Returns a filter clause on the column campo_data, or an empty string when all dates are
        /// chosen. The column name is placed into the text as given. Dates are written as
        /// 'yyyy/MM/dd' literals, and the separator in that format follows the current culture.
        /// </summary>
        public string SqlMesAno(string campo_data) {
            DateTime vardata;
            string varmesanoaux;
            string varmesano;
            int p;
            varmesano = this.MesAno;

            switch (seldata) {
                case TipoSelData.TODOS:
                    return "";

                case TipoSelData.ANOMES:
                    vardata = DateTime.ParseExact("01" + varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    varmesanoaux = "'" + vardata.ToString("yyyy/MM/dd") + "'";
                    // Compares month and year separately, so any time of day in the column still
                    // matches.
                    return "MONTH(" + campo_data + ") = MONTH(" + varmesanoaux + ")" + "  AND YEAR(" + campo_data + ") = YEAR(" + varmesanoaux + ") ";

                case TipoSelData.ANO:
                    vardata = DateTime.ParseExact("01" + varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    varmesanoaux = "'" + vardata.ToString("yyyy/MM/dd") + "'";
                    // Matches any date in that year.
                    return "YEAR(" + campo_data + ") = YEAR(" + varmesanoaux + ")";

                case TipoSelData.DATA:
                    vardata = DateTime.ParseExact(varmesano, "dd/MM/yy", CultureInfo.InvariantCulture);
                    varmesanoaux = "'" + vardata.ToString("yyyy/MM/dd") + "'";

                    // Uses plain day, month and year numbers, so the time part of the column does
                    // not matter. The quoted literal built just above is not used here.
                    return "DAY(" + campo_data + ") = " + vardata.Day + " AND MONTH(" + campo_data + ") = " + vardata.Month + " AND YEAR(" + campo_data + ") = " + vardata.Year + " ";

                case TipoSelData.FAIXA:
                    string varfaixa1;
                    string varfaixa2;
                    string varfaixastr1;
                    string varfaixastr2;
                    DateTime vardt1;
                    DateTime vardt2;
                    varfaixa1 = "";
                    varfaixa2 = "";
                    // A range without a ';' yields no filter, the same as all dates.
                    p = varmesano.LastIndexOf(";");
                    if ((p > 0)) {
                        varfaixa2 = varmesano.Substring(p + 1);
                        varfaixa1 = varmesano.Substring(0, p);
                    }
                    else {
                        return "";
                    }
                    vardt1 = DateTime.ParseExact(varfaixa1, "dd/MM/yy", CultureInfo.InvariantCulture);
                    vardt2 = DateTime.ParseExact(varfaixa2, "dd/MM/yy", CultureInfo.InvariantCulture);
                    varfaixastr1 = "'" + vardt1.ToString("yyyy/MM/dd") + "'";
                    // End date 10/03/24 gives '2024/03/11'. The string is built from the next day
                    // because the clause below uses '<'.
                    varfaixastr2 = "'" + vardt2.AddDays(1).ToString("yyyy/MM/dd") + "'";
                    // Up to the day after the end day, left out, so any time of day on the end day
                    // is inside the range.
                    return campo_data + " >= " + varfaixastr1 + " AND " + campo_data + " < " + varfaixastr2 + " ";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Also runs when the year list's TabIndex changes, because both events are wired to it.
        /// </summary>
        private void lstAno_SelectedIndexChanged(object sender, System.EventArgs e) {
            OnMudouSel();
        }

        private void lstMes_SelectedIndexChanged(object sender, System.EventArgs e) {
            OnMudouSel();
        }

        /// <summary>
        /// Raises MudouSel on Enter even when the date has not changed. A real change already
        /// raises it through ValueChanged.
        /// </summary>
        private void dtpDataIni_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if ((e.KeyCode == Keys.Enter)) {
                OnMudouSel();
            }
        }

        /// <summary>
        /// Despite its name, this handler is attached to ValueChanged. It fires on every date
        /// change, including the one Inicializa makes while no subscriber exists.
        /// </summary>
        private void dtpDataIni_TextChanged(object sender, System.EventArgs e) {
            OnMudouSel();
        }

        private void dtpDataFim_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if ((e.KeyCode == Keys.Enter)) {
                OnMudouSel();
            }
        }

        /// <summary>
        /// Also attached to ValueChanged, so every change to the end date raises MudouSel, even in
        /// modes where this picker is disabled.
        /// </summary>
        private void dtpDataFim_TextChanged(object sender, System.EventArgs e) {
            OnMudouSel();
        }

        /// <summary>
        /// Shared handler for all five options. The Tag text picks the mode. Each unchecked option
        /// also fires this handler, and the Checked test makes only the newly checked one act, so
        /// MudouSel is raised once per switch.
        /// </summary>
        private void opcGeral_CheckedChanged(object sender, System.EventArgs e) {
            Control c;
            c = (Control)sender;

            // The Tag is cast to string, and the match is case-sensitive. A null Tag falls to
            // default and does nothing.
            switch (((string)(c.Tag))) {
                case ("TODOS"):
                    if (opcTodos.Checked) {
                        this.SelecaoData = TipoSelData.TODOS;
                        lstAno.Enabled = false;
                        lstMes.Enabled = false;
                        dtpDataIni.Enabled = false;
                        dtpDataFim.Enabled = false;
                        OnMudouSel();

                    }
                    break;

                case ("ANO"):
                    if (opcAno.Checked) {
                        // Year mode leaves the month list disabled but keeps its selection. MesAno
                        // ignores that selection in this mode.
                        this.SelecaoData = TipoSelData.ANO;
                        lstAno.Enabled = true;
                        lstMes.Enabled = false;
                        dtpDataIni.Enabled = false;
                        dtpDataFim.Enabled = false;
                        OnMudouSel();
                    }
                    break;

                case ("ANOMES"):
                    if (opcAnoMes.Checked) {
                        this.SelecaoData = TipoSelData.ANOMES;
                        lstAno.Enabled = true;
                        lstMes.Enabled = true;
                        dtpDataIni.Enabled = false;
                        dtpDataFim.Enabled = false;
                        OnMudouSel();
                    }
                    break;

                case ("DATA"):
                    if (opcData.Checked) {
                        this.SelecaoData = TipoSelData.DATA;
                        lstAno.Enabled = false;
                        lstMes.Enabled = false;
                        dtpDataIni.Enabled = true;
                        dtpDataFim.Enabled = false;
                        OnMudouSel();
                    }
                    break;

                case ("FAIXA"):
                    if (opcFaixa.Checked) {
                        // Range mode is the only mode that enables both date pickers, since MesAno
                        // reads both of them here.
                        this.SelecaoData = TipoSelData.FAIXA;
                        lstAno.Enabled = false;
                        lstMes.Enabled = false;
                        dtpDataIni.Enabled = true;
                        dtpDataFim.Enabled = true;
                        OnMudouSel();
                    }
                    break;

                default:
                    break;
            }
        }

    }

}
