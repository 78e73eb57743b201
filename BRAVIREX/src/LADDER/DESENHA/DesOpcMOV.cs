using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws the MOV box at PosDes, Width x Height: its name, the source (ORIG) and the destination
	/// (DEST) registers. DesCaixa draws the box of MOVKW and MOVKB too.
	/// </summary>
	public class DesOpcMOV
	{
		public static void DesInstr(Opc_MOV instr)
		{
			DesCaixa(instr, "MOV", "ORIG " + InstrGeral.StrEndrREG(instr.EndrOrig), "DEST " + InstrGeral.StrEndrREG(instr.EndrDest));
		}

		// caixa da instrução com o nome em cima e um operando em cada linha abaixo
		internal static void DesCaixa(ObjInstr instr, string nome, string oper1, string oper2)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;
			int alt = Defs.KALTTEXTO;

			Defs.grpLadder.DrawRectangle(Defs.mPen_Des, x, y, instr.Width, instr.Height);
			Defs.Texto(nome, Defs.mFont_Des, Defs.mBrush_Des, x, y + 4, instr.Width, alt);
			Defs.Texto(oper1, Defs.mFont_Endr, Defs.mBrush_Endr, x, y + 4 + alt + 4, instr.Width, alt);
			Defs.Texto(oper2, Defs.mFont_Endr, Defs.mBrush_Endr, x, y + 4 + 2 * (alt + 4), instr.Width, alt);
		}
	}
}
