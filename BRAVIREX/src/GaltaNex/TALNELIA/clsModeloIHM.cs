/*
 * Holds one model's code, line and column counts, name and alarm line count; the constructor sets
 * them once and read-only properties expose them.
 */
namespace GaltaNex.TALNELIA {
	public class clsModeloIHM {
		/// <summary>
		/// Codes are not contiguous: NULO is -1 and FR050 jumps to 50, so a code can't be used as
		/// an array index.
		/// </summary>
		public enum TCodModeloIHM: short {
			NULO = -1,
			FR005 = 0,
			FR003 = 1,
			FR007 = 2,
			FR006 = 3,
			FR014 = 4,
			FR018 = 5,
			FR022 = 6,
			FR050 = 50
		};
		
		private TCodModeloIHM _codigo;
		public TCodModeloIHM Codigo {
			get{ return _codigo;}
		}
		private int _NumLin;
		public int NumLin {
			get{ return _NumLin;}
		}
		private int _NumCol;
		public int NumCol {
			get{ return _NumCol;}
		}
		private string _Nome;
		public string Nome {
			get{ return _Nome;}
		}
		private int _NumLinAlrm;
		public int NumLinAlrm {
			get{ return _NumLinAlrm;}
		}
		/// <summary>
		/// Arguments are stored unchecked, so a null name or negative count passes through.
		/// </summary>
		public clsModeloIHM(TCodModeloIHM codigo, int nlin, int ncol, string nome, int nlinalrm) {
			_codigo = codigo;
			_NumLin = nlin;
			_NumCol = ncol;
			_Nome = nome;
			_NumLinAlrm = nlinalrm;
		}		
	}
}
