using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Drop-down of field functions; _cod holds the code for each item at the same index.
	/// </summary>
	public class ListFuncoesCampo : System.Windows.Forms.ComboBox
	{
		private ArrayList _cod;
		private FuncaoCampo.TCodFuncCampo _codsel;

		private System.ComponentModel.Container components = null;

		public ListFuncoesCampo(System.ComponentModel.IContainer container) ///<summary> Construtor para uso em designer windows Forms. </summary>
		{
			///<remarks> Necessario para o suporte do designer Windows Forms </remarks>
			container.Add(this);
			InitializeComponent();
		}

		public ListFuncoesCampo() ///<summary> Construtor Padrao </summary>
		{
			InitializeComponent();
		}

		private void InitializeComponent() ///<summary> Metodo necessario para o suporte ao designer - não modificar usando o editor de codigo </summary>
		{
			components = new System.ComponentModel.Container();
		}

		// Metodos e Funcoes do COMBOBOX
		public FuncaoCampo.TCodFuncCampo CodSel
		{
			get {return _codsel;}
			// Setting the code moves the selection to the matching item, or to the first one when
			// it is absent.
			set {_codsel = value; SetIndexCod();}
		}

		// Metodos e Funcoes do COMBOBOX
		private void InitList()
		{
			this.Items.Clear();
			this.BeginUpdate();
			// Names and codes are added together so item index and _cod index stay aligned.
			foreach (FuncaoCampo funccampo in Projeto.FuncoesCampos)
			{
				Items.Add(funccampo.Nome);
				_cod.Add (funccampo.Codigo);
			}
			this.EndUpdate();
			// Throws if the catalogue is empty, since index 0 would not exist.
			this.SelectedIndex = 0;
		}

		private void SetIndexCod()
		{
			if (Items.Count > 0)
			{
				for (int i = 0; i < Items.Count; i ++)
					if ( ((FuncaoCampo.TCodFuncCampo)_cod[i]) == _codsel)
						{SelectedIndex = i; return;}
				SelectedIndex = 0;
			}
		}

		private void ListFuncoesCampo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Keeps _codsel in step with user choices so CodSel reflects the visible selection.
			_codsel = (FuncaoCampo.TCodFuncCampo) _cod[SelectedIndex];
		}

		/// <summary>
		/// Must be called once before use; _cod is created here and a second call would attach the
		/// handler again.
		/// </summary>
		public void InicializaList()
		{
			_cod = new ArrayList();
			this.SelectedIndexChanged += new System.EventHandler(this.ListFuncoesCampo_SelectedIndexChanged);
			InitList();
		}
	}
}
