/*
 * Defines the CPU models the editor knows, and a combo box to pick one. clsModelosCPU fills itself
 * with six clsModeloCPU entries, each holding a code, a name, a flag, two addresses and the
 * address ranges it was built with. ListModelosCPU lists the models from Projeto.ModelosCPU by
 * name and keeps their codes in a parallel list, so the selected row maps back to a code. The
 * combo box reads and writes no code until InicializaList has been called.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace GaltaNex.TALNELIA
{
    public class ListModelosCPU : ComboBox
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Parallel to Items: cod[i] is the code of the model shown in row i. CodSel, SetIndexCod
        /// and the selection handler rely on this.
        /// </summary>
        private System.Collections.ArrayList cod;
        /// <summary>
        /// Last code chosen, either by the user through the selection handler or by the CodSel
        /// setter.
        /// </summary>
        private clsModeloCPU.TCodModeloCPU codsel;
        /// <summary>
        /// False until InitList has filled the list; until then CodSel reads NULO and ignores
        /// writes.
        /// </summary>
        private bool finit;

        public ListModelosCPU(System.ComponentModel.IContainer container)
        {
            finit = false;
            container.Add(this);
            InitializeComponent();
        }
        public ListModelosCPU()
        {
            finit = false;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        /// <summary>
        /// Reading returns the code of the selected row, not codsel; writing looks the code up and
        /// selects its row.
        /// </summary>
        public clsModeloCPU.TCodModeloCPU CodSel
        {
            get { return (finit ? (clsModeloCPU.TCodModeloCPU)cod[SelectedIndex] : clsModeloCPU.TCodModeloCPU.NULO); }
            set
            {
                if (finit)
                {
                    codsel = value;
                    SetIndexCod();
                }
            }
        }

        private void InitList()
        {
            cod = new System.Collections.ArrayList();
            Items.Clear();
            BeginUpdate();
            foreach (clsModeloCPU modelo in Projeto.ModelosCPU)
            {
                Items.Add(modelo.Nome);
                cod.Add(modelo.Codigo);
            }
            EndUpdate();
            // Selecting row 0 raises SelectedIndexChanged, so codsel holds the first model's code
            // before finit turns true.
            SelectedIndex = 0;
            finit = true;
        }//InitList
        /// <summary>
        /// Linear search of cod for codsel: if cod holds GENERICO, MD28DISP, MD28LCD and codsel is
        /// MD28LCD, row 2 is selected. A code that isn't listed selects row 0, and an empty list
        /// changes nothing.
        /// </summary>
        private void SetIndexCod()
        {
            if (Items.Count > 0)
            {
                // carrega o modelo da cpu na lista de combo
                for (int i = 0; i < Items.Count; i++)
                    if ((clsModeloCPU.TCodModeloCPU)cod[i] == codsel)
                    {
                        SelectedIndex = i;
                        return;
                    } //if
                SelectedIndex = 0;
            }
        }//SetIndexCod

        // eventos
        private void ListModelosCPU_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            codsel = (clsModeloCPU.TCodModeloCPU)cod[SelectedIndex];
        }//ListModelosCPU_SelectedIndexChanged

        /// <summary>
        /// Has to be called before CodSel works; the handler is subscribed before the list is
        /// filled, so the initial selection already updates codsel.
        /// </summary>
        public void InicializaList()
        {
            SelectedIndexChanged += new System.EventHandler(this.ListModelosCPU_SelectedIndexChanged);
            InitList();
        }
    }//class ListModelosCPU

    /// <summary>
    /// One CPU model: code, display name, fIHM flag, program and Ihm addresses, and the address
    /// ranges given to its constructor.
    /// </summary>
    public class clsModeloCPU
    {
        public enum TCodModeloCPU : int { NULO = 0, GENERICO = 3, MD28DISP = 4, MD28LCD = 7, CORTESOLDA = 8, MD30=9, DALROLIO = 10 };
        private string nome;
        private bool fihm;
        private TCodModeloCPU codigo;
        private int endrprog;
        private int endrihm;
        private LADDERDEFS.RangeEndr rng;

        /// <summary>
        /// Copies the range fields from Rng one at a time into this model's rng.
        /// </summary>
        public clsModeloCPU(TCodModeloCPU Codigo, string Nome, bool fIhm, int EndrProg, int EndrIHM, LADDERDEFS.RangeEndr Rng)
        {
            codigo = Codigo;
            nome = Nome;
            fihm = fIhm;
            endrprog = EndrProg;
            endrihm = EndrIHM;
            rng.ED_Ini = Rng.ED_Ini;
            rng.ED_Fim = Rng.ED_Fim;
            rng.SD_Ini = Rng.SD_Ini;
            rng.SD_Fim = Rng.SD_Fim;
            rng.BT_Ini = Rng.BT_Ini;
            rng.BT_Fim = Rng.BT_Fim;
            rng.LED_Ini = Rng.LED_Ini;
            rng.LED_Fim = Rng.LED_Fim;
            rng.INTERNO_Ini = Rng.INTERNO_Ini;
            rng.INTERNO_Fim = Rng.INTERNO_Fim;
            rng.EndrModCPU = Rng.EndrModCPU;
            rng.EndrBaudRate = Rng.EndrBaudRate;
            rng.EndrEEPROM = Rng.EndrEEPROM;
            rng.EndrHabProg = Rng.EndrHabProg;
        }//constructor

        public TCodModeloCPU Codigo
        {
            get{ return codigo;}
        }
        public LADDERDEFS.RangeEndr Rng
        {
            get { return rng; }
        }
        public string Nome
        {
            get { return nome; }
        }
        public bool fIHM
        {
            get { return fihm; }
        }
        public int EndrProg
        {
            get { return endrprog; }
        }
        public int EndrIHM
        {
            get { return endrihm; }
        }
    }//class clsModelos

    public class clsModelosCPU : System.Collections.CollectionBase
    {
        /// <summary>
        /// Working range set, filled by ValRngDefault or ValRngDalrolio and passed to each model's
        /// constructor as that model is built.
        /// </summary>
        private LADDERDEFS.RangeEndr rng;

        public clsModelosCPU()
        {
            InitModCPU();
        }//constructor

        /// <summary>
        /// Ranges for the first five models. Each _Ini/_Fim pair bounds one address block; ED_Ini 0
        /// to ED_Fim 127, for example, spans 128 addresses.
        /// </summary>
        private void ValRngDefault()
        {
            rng.ED_Ini = 0;
            rng.ED_Fim = 127;
            rng.SD_Ini = 128;
            rng.SD_Fim = 255;
            rng.BT_Ini = 256;
            rng.BT_Fim = 319;
            rng.LED_Ini = 528;
            rng.LED_Fim = 591;
            rng.INTERNO_Ini = 320;
            rng.INTERNO_Fim = 1023;
            rng.EndrModCPU = 32766;
            rng.EndrBaudRate = 32765;
            rng.EndrEEPROM = 32767;
            rng.EndrHabProg = 32748;
        }
        /// <summary>
        /// Ranges used only by the DALROLIO model; here BT_Ini and BT_Fim are both 0.
        /// </summary>
        private void ValRngDalrolio()
        {
            rng.ED_Ini = 256;
            rng.ED_Fim = 279;
            rng.SD_Ini = 288;
            rng.SD_Fim = 303;
            rng.BT_Ini = 0;
            rng.BT_Fim = 0;
            rng.LED_Ini = 280;
            rng.LED_Fim = 287;
            rng.INTERNO_Ini = 304;
            rng.INTERNO_Fim = 511;
            rng.EndrModCPU = 2046;
            rng.EndrBaudRate = 2045;
            rng.EndrEEPROM = 2047;
            rng.EndrHabProg = 2028;
        }
        /// <summary>
        /// The default ranges have to be loaded before the first five models are added, and the
        /// DALROLIO ranges just before that model, because every constructor copies whatever rng
        /// holds at that moment.
        /// </summary>
        public void InitModCPU()
        {
            // Clearing first lets InitModCPU run again without duplicating models.
            base.List.Clear();

            ValRngDefault();
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.GENERICO, "Genérico", true, 32768, 35584, rng));
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.MD28DISP, "MD28 Display", false, 32768, 0, rng));
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.MD28LCD, "MD28 LCD", true, 32768, 35584, rng));
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.CORTESOLDA, "Corte & Solda", true, 32768, 35840, rng));
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.MD30, "MD30", true, 32768, 35840, rng));
            ValRngDalrolio();
            base.List.Add(new clsModeloCPU(clsModeloCPU.TCodModeloCPU.DALROLIO, "DALROLIO", false, 512, 0, rng));
       }//InitModCPU

        /// <summary>
        /// Linear search by code; returns "??" when no model has the code, which includes NULO,
        /// since NULO is never added.
        /// </summary>
        public string GetNome(clsModeloCPU.TCodModeloCPU codmodCPU)
        {
            foreach (clsModeloCPU modelo in base.List)
                if (modelo.Codigo == codmodCPU)
                    return modelo.Nome;
            return "??";
        }
        /// <summary>
        /// Same search, but returns null for an unknown code, so callers must check the result
        /// before using it.
        /// </summary>
        public clsModeloCPU GetModelo(clsModeloCPU.TCodModeloCPU codmodCPU)
        {
            foreach (clsModeloCPU modelo in base.List)
                if (modelo.Codigo == codmodCPU)
                    return modelo;
            return null;
        }
    }//class clsModelos
}
