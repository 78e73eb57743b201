using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the jump/call/return box at PosDes, Width x Height, with its kind (JMP, CALLC, RET...)
	/// and its target (LBL n or LAD n; none for RET).
	/// </summary>
	public class DesOpcJMPCALL
	{
		public static void DesInstr(Opc_JMPCALL instr)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;

			Defs.grpLadder.DrawRectangle(Defs.mPen_Des, x, y, instr.Width, instr.Height);
			Defs.Texto(InstrGeral.NomeInstr(instr), Defs.mFont_Des, Defs.mBrush_Des, x, y + 4, instr.Width, Defs.KALTTEXTO);
			Defs.Texto(InstrGeral.StrEndrJMPCALL(instr.nLabel, instr.Tipo), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y + 4 + Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
		}
	}
}
