using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the analog input box at PosDes, Width x Height, with its name and address, and the
	/// number of each point on the right side at the row that posYPontos gives for it. DesPontos
	/// writes those numbers for SEL and OUTA too.
	/// </summary>
	public class DesOpcINA
	{
		public static void DesInstr(Opc_INA instr)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;

			Defs.grpLadder.DrawRectangle(Defs.mPen_Des, x, y, instr.Width, instr.Height);
			Defs.Texto("INA", Defs.mFont_Des, Defs.mBrush_Des, x, y + 2, instr.Width, Defs.KALTTEXTO);
			Defs.Texto(InstrGeral.StrLetraEndr(instr.Endr, instr.OpCode), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y + 2 + Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
			DesPontos(instr, x + instr.Width - 14);
		}

		// número de cada ponto (1, 2, ...) na coluna xp, na altura do fio da fileira dele
		internal static void DesPontos(InstrAvancMultiplas instr, int xp)
		{
			for (int i = 0; i < instr.numPontos && i < instr.posYPontos.Length; i++)
				Defs.Texto((i + 1).ToString(), Defs.mFont_Des, Defs.mBrush_Des, xp, instr.posYPontos[i] + 3, 14, 14);
		}
	}
}
