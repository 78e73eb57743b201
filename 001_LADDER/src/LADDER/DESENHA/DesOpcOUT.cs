using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Holds no members yet; the drawing for this opcode is not placed here.
	/// </summary>
	public class DesOpcOUT
	{
		public static void DesInstr(Opc_OUT instr, GaltaNex.TALNELIA.ListComentarios lstCmt)
		{
		}
	}
}
