/*
 * Holds seven independent boolean fields, one per day, with no logic.
 */
using System.Windows.Forms;

namespace UTIL
{
	public struct TDiasSemana 
	{
		public bool Seg;
		public bool Ter;
		public bool Qua;
		public bool Qui;
		public bool Sex;
		public bool Sab;
		public bool Dom;
	}
}
