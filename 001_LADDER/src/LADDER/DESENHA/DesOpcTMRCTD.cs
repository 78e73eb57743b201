using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Holds no members yet; the drawing for this opcode is not placed here.
	/// </summary>
	public class DesOpcTMRCTD
	{
		public static void DesInstr(Opc_TMRCTD instr)
		{
		}
	}
}
