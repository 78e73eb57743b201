using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the selector box at PosDes, Width x Height, with its name and address, and the number
	/// of each pole on the right side at the row that posYPontos gives for it.
	/// </summary>
	public class DesOpcSEL
	{
		public static void DesInstr(Opc_SEL instr)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;

			Defs.grpLadder.DrawRectangle(Defs.mPen_Des, x, y, instr.Width, instr.Height);
			Defs.Texto("SEL", Defs.mFont_Des, Defs.mBrush_Des, x, y + 2, instr.Width, Defs.KALTTEXTO);
			Defs.Texto(InstrGeral.StrLetraEndr(instr.Endr, instr.OpCode), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y + 2 + Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
			DesOpcINA.DesPontos(instr, x + instr.Width - 14);
		}
	}
}
