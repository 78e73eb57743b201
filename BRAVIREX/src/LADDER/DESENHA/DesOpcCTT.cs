using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws a contact -| |- (NF: -|/|-) in its Width x Height cell at PosDes, the wire through the
	/// middle; the address and, above it, the tag go in the two text lines over the cell.
	/// </summary>
	public class DesOpcCTT
	{
		public static void DesInstr(Opc_CTT instr, GaltaNex.TALNELIA.ListComentarios lstCmt)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;
			int ym = y + instr.Height / 2;			// altura do fio
			int xe = x + instr.Width / 2 - 5;		// barra esquerda
			int xd = x + instr.Width / 2 + 5;		// barra direita

			Defs.grpLadder.DrawLine(Defs.mPen_Des, x, ym, xe, ym);
			Defs.grpLadder.DrawLine(Defs.mPen_Des, xe, y + 2, xe, y + instr.Height - 2);
			Defs.grpLadder.DrawLine(Defs.mPen_Des, xd, y + 2, xd, y + instr.Height - 2);
			Defs.grpLadder.DrawLine(Defs.mPen_Des, xd, ym, x + instr.Width, ym);

			// NF: traço inclinado entre as barras
			if (instr.NANF == LADDERDEFS.TCTTNANF.NF)
				Defs.grpLadder.DrawLine(Defs.mPen_Des, xe - 3, y + instr.Height - 3, xd + 3, y + 3);

			// endereço logo acima do contato e tag acima dele
			Defs.Texto(InstrGeral.StrLetraEndr(instr.Endr, instr.OpCode), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y - Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
			if (lstCmt != null)
				Defs.Texto(lstCmt.GetTag(instr.Endr), Defs.mFont_Tag, Defs.mBrush_Tag,
					x, y - 2 * Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
		}
	}
}
