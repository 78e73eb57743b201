using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Holds no members yet; the drawing for this opcode is not placed here.
	/// </summary>
	public class DesOpcJMPCALL
	{
		public static void DesInstr(Opc_JMPCALL instr)
		{
		}
	}
}
