using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the timer/counter box at PosDes, Width x Height (the layout makes it reach from its
	/// first input row down to PosBaixoY), with its type, address, preset and effective value.
	/// </summary>
	public class DesOpcTMRCTD
	{
		public static void DesInstr(Opc_TMRCTD instr)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;
			int alt = Defs.KALTTEXTO;

			Defs.grpLadder.DrawRectangle(Defs.mPen_Des, x, y, instr.Width, instr.Height);
			Defs.Texto(InstrGeral.NomeInstr(instr), Defs.mFont_Des, Defs.mBrush_Des, x, y + 2, instr.Width, alt);
			Defs.Texto(InstrGeral.StrEndrTMPCTD(instr.Endr, instr.Tipo), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y + 2 + alt, instr.Width, alt);
			Defs.Texto("P " + InstrTempCont.StrPreset(instr), Defs.mFont_Des, Defs.mBrush_Des,
				x, y + 2 + 2 * alt, instr.Width, alt);
			Defs.Texto("E " + InstrTempCont.StrEfetivo(instr), Defs.mFont_Des, Defs.mBrush_Des,
				x, y + 2 + 3 * alt, instr.Width, alt);
		}
	}
}
