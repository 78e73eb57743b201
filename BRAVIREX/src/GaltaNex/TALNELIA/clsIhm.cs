/*
 * Keeps the screens of one HMI project together with its model code and password, and tracks
 * whether anything changed since the last load, save or reset. Adding, inserting or deleting a
 * screen sets the change flag, as does a setter given a new value. SalvaPrj and LePrj write and
 * read the same stream of Int16 command tags, and both clear the flag.
 */
using System.IO;
using System.Collections;

namespace GaltaNex.TALNELIA
{
	public class clsIhm: CollectionBase
	{
		private clsModeloIHM.TCodModeloIHM codmodelo;
		private clsModeloIHM modelo;
		private int senha;
		private bool falterado;

		public enum TCmdPrj: short {TELA = 1, CODMODELO, SENHA,ENDCMDPRJ = 999}

		public clsIhm()
		{
			falterado = false;
			senha = 0;
			// sem modelo até o primeiro CodModelo, que então sempre procura o modelo (FR005 é 0)
			codmodelo = clsModeloIHM.TCodModeloIHM.NULO;
		}

		// Propriedades
		public clsModeloIHM.TCodModeloIHM CodModelo
		{get{return codmodelo;}
			// The model is looked up only when the code actually changes, so setting the same code
			// again is a no-op.
			set
			{
				if (value != codmodelo)
				{
					codmodelo = value;
					modelo = Projeto.ModelosIHM.GetModelo(value);
					falterado = true;
				}
			}
		}

		public clsModeloIHM Modelo {get{return modelo;}}
		public int NumMaxCarac { get {return modelo.NumLin * modelo.NumCol;}}
		public int NumTelas { get { return this.List.Count;}}
		public int Senha
		{get{return senha;}
			set
			{
				if (value != senha) {senha = value;falterado = true;}
			}
		}
		public bool fAlterado 
		{get
			{
				// The flag is sticky: once any screen reports a change, it stays set until
				// SalvaPrj, LePrj or Inicializa clears it.
				if (VerifTelaAlterado()) 
					falterado = true;
				return falterado;
			}
		}

		// Metodos
		public void Inicializa()
		{
			string nometela;
			Clear();

			CodModelo = clsModeloIHM.TCodModeloIHM.FR003;
			modelo    = Projeto.ModelosIHM.GetModelo(CodModelo);
			nometela  = "Apresentação";
			AddTela(new Tela(modelo,Tela.TTipoTela.Apresentacao, nometela));
			falterado = false;
		}

		private bool VerifTelaAlterado()
		{
			foreach (Tela tela in List)
				if (tela.fAlterado) return true;

			return false;
		}

		public void InsertTela(Tela tela, int posins)
		{
			List.Insert(posins,tela);
			falterado = true;
		}

		public void AddTela(Tela tela)
		{
			List.Add(tela);
			falterado = true;
		}

		public Tela GetTela(int posTela)
		{
			return ( (Tela) List[posTela]);
		}

		public void DeletaTela(int posdel)
		{
			RemoveAt(posdel);
			falterado = true;
		}

		// Salva e Le Projeto
		public bool SalvaPrj(BinaryWriter wr)
		{
			// The model code is written before any screen so that LePrj has a model when it builds
			// each Tela. Senha is written as a short, so it round-trips only within the Int16
			// range.
			wr.Write((short) clsIhm.TCmdPrj.CODMODELO);	wr.Write((short) codmodelo);
			foreach(Tela tl in List)
			{
				wr.Write((short) clsIhm.TCmdPrj.TELA); tl.SalvaPrj(wr);
			}
			wr.Write((short) clsIhm.TCmdPrj.SENHA);	wr.Write((short) senha);
			wr.Write((short) clsIhm.TCmdPrj.ENDCMDPRJ);
			falterado = false;
			return true;
		}

		public bool LePrj(BinaryReader rd)
		{
			bool fchega_endcmdprj;
			Tela tela;
			clsIhm.TCmdPrj cmd_proj;

			Clear();
			fchega_endcmdprj = false;
			do
			{
				cmd_proj = ((clsIhm.TCmdPrj) rd.ReadInt16());
				switch (cmd_proj)
				{
					case clsIhm.TCmdPrj.CODMODELO:
						CodModelo = ((clsModeloIHM.TCodModeloIHM) rd.ReadInt16());
						break;
					case clsIhm.TCmdPrj.TELA:
						tela = new Tela(modelo);
						// On a failed screen or an unknown tag, the method returns at once. The
						// screens read so far stay in the list, and the flag set by AddTela is
						// left on.
						if (tela.LePrj(rd)) AddTela(tela);
						else return false;
						break;
					case clsIhm.TCmdPrj.SENHA:
						// This reads straight into the field and bypasses the setter, so loading
						// the password does not mark the project changed.
						senha = rd.ReadInt16();
						break;
					case clsIhm.TCmdPrj.ENDCMDPRJ:
						fchega_endcmdprj = true;
						break;
					default: 
						GBL.Msg.MostraMsgOk("Comando PRJ Desconhecido em IHM");
						return false;
				}
			} while(! fchega_endcmdprj);

			falterado = false;
			return true;
		}
	}
}
