using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the MOVKB box at PosDes, Width x Height: its name, the constant (K) and the
	/// destination register (DEST).
	/// </summary>
	public class DesOpcMOVKB
	{
		public static void DesInstr(Opc_MOVKB instr)
		{
			DesOpcMOV.DesCaixa(instr, "MOVKB", "K " + instr.Vconst, "DEST " + InstrGeral.StrEndrREG(instr.Endr));
		}
	}
}
