/*
 * Holds the fixed table of HMI models and looks models up by code. The constructor fills the
 * table. Lookups scan in insertion order and take the first match; an unknown code gives "??" for
 * a name and null for a model.
 */
using System.Collections;

namespace GaltaNex.TALNELIA
{
	public class clsModelosIHM : CollectionBase
	{
		//Construtor
		public clsModelosIHM()
		{
			InitModIHM();
		}

		public void InitModIHM()
		{
			// Clearing first lets InitModIHM be called again without duplicating models.
			List.Clear();

			// The arguments are code, lines, columns, name and the number of alarm lines; FR014 has
			// 2 lines, the others 4.
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR005, 4,20,"FR005",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR003, 4,20,"FR003",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR007, 4,20,"FR007",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR006, 4,20,"FR006",1));

			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR014, 2,20,"FR014",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR018, 4,20,"FR018",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR022, 4,20,"FR022",1));
			List.Add(new clsModeloIHM(clsModeloIHM.TCodModeloIHM.FR050, 4,20,"FR050",1));

		}

		// Propriedades
		public string GetNome(clsModeloIHM.TCodModeloIHM codmodihm)
		{
			foreach (clsModeloIHM modelo in List)
				if (modelo.Codigo == codmodihm) return modelo.Nome;
			
			return "??";
		}

		public clsModeloIHM GetModelo(clsModeloIHM.TCodModeloIHM codmodihm)
		{
			foreach (clsModeloIHM modelo in List)
				if (modelo.Codigo == codmodihm) return modelo;
			
			// Codes with no entry, such as NULO, give null, so callers must check before using the
			// model.
			return null;
		}

	}
}
