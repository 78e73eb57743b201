using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the MOVKW box at PosDes, Width x Height: its name, the constant (K) and the
	/// destination register (DEST).
	/// </summary>
	public class DesOpcMOVKW
	{
		public static void DesInstr(Opc_MOVKW instr)
		{
			DesOpcMOV.DesCaixa(instr, "MOVKW", "K " + instr.Vconst, "DEST " + InstrGeral.StrEndrREG(instr.Endr));
		}
	}
}
