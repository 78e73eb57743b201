using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	public class ListModelosIHM : System.Windows.Forms.ComboBox
	{
		/// <summary>
		/// Until InicializaList runs, CodSel reads as NULO and ignores writes.
		/// </summary>
		private bool finit;
		private ArrayList _cod;
		private clsModeloIHM.TCodModeloIHM _codsel;

		public ListModelosIHM(System.ComponentModel.IContainer container) ///<summary> Construtor para uso em designer windows Forms. </summary>
		{
			finit = false;
			///<remarks> Necessario para o suporte do designer Windows Forms </remarks>
			container.Add(this);
			InitializeComponent();
		}

		public ListModelosIHM() ///<summary> Construtor Padrao </summary>
		{
			finit = false;
			InitializeComponent();
		}

		private void InitializeComponent() ///<summary> Metodo necessario para o suporte ao designer - não modificar usando o editor de codigo </summary>
		{
			this.Name = "listModelosIHM";
		}

		// Metodos e Funcoes do COMBOBOX
		public clsModeloIHM.TCodModeloIHM CodSel
		{
			// Code is read from the current selection, not from _codsel.
			get {return finit ? (clsModeloIHM.TCodModeloIHM) _cod[this.SelectedIndex] : clsModeloIHM.TCodModeloIHM.NULO;}
			set {if (finit) {_codsel = value; SetIndexCod();}}
		}

		// Metodos e Funcoes do COMBOBOX
		private void InitList()
		{
			this.Items.Clear();
			this.BeginUpdate();
			foreach (clsModeloIHM modelo in Projeto.ModelosIHM)
			{
				Items.Add(modelo.Nome);
				_cod.Add(modelo.Codigo);
			}
			this.EndUpdate();
			// With no models in the catalogue this assignment throws.
			this.SelectedIndex = 0;
		}

		private void SetIndexCod()
		{
			if (Items.Count > 0)
			{
				for (int i = 0; i < Items.Count; i ++)
					if ( ((clsModeloIHM.TCodModeloIHM)_cod[i]) == _codsel)
						{SelectedIndex = i; return;}
				SelectedIndex = 0;
			}
		}

		public void InicializaList()
		{
			_cod = new ArrayList();
			this.InitList();
			// Set after the list is filled, so CodSel never indexes an empty _cod.
			finit = true;
		}
	}
}
