using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// Draws a coil -( )- in its Width x Height cell at PosDes, with the letter of its type inside
	/// (none for OUTP; S, R, U, D, F for OSET, ORST, MONU, MOND, FLIP; ? while INDEF); address and
	/// tag go over the cell as for a contact.
	/// </summary>
	public class DesOpcOUT
	{
		public static void DesInstr(Opc_OUT instr, GaltaNex.TALNELIA.ListComentarios lstCmt)
		{
			int x = instr.PosDes.X, y = instr.PosDes.Y;
			int ym = y + instr.Height / 2;			// altura do fio
			int xm = x + instr.Width / 2;			// meio da bobina

			Defs.grpLadder.DrawLine(Defs.mPen_Des, x, ym, xm - 10, ym);
			Defs.grpLadder.DrawArc(Defs.mPen_Des, xm - 10, y + 2, 10, instr.Height - 4, 90, 180);
			Defs.grpLadder.DrawArc(Defs.mPen_Des, xm, y + 2, 10, instr.Height - 4, 270, 180);
			Defs.grpLadder.DrawLine(Defs.mPen_Des, xm + 10, ym, x + instr.Width, ym);

			string stipo;
			switch (instr.Tipo)
			{
				case LADDERDEFS.TTipoOUT.OSET:	stipo = "S"; break;
				case LADDERDEFS.TTipoOUT.ORST:	stipo = "R"; break;
				case LADDERDEFS.TTipoOUT.MONU:	stipo = "U"; break;
				case LADDERDEFS.TTipoOUT.MOND:	stipo = "D"; break;
				case LADDERDEFS.TTipoOUT.FLIP:	stipo = "F"; break;
				case LADDERDEFS.TTipoOUT.INDEF:	stipo = "?"; break;
				default:						stipo = ""; break;
			}
			Defs.Texto(stipo, Defs.mFont_Des, Defs.mBrush_Des, xm - 6, y + 2, 12, instr.Height - 4);

			Defs.Texto(InstrGeral.StrLetraEndr(instr.Endr, instr.OpCode), Defs.mFont_Endr, Defs.mBrush_Endr,
				x, y - Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
			if (lstCmt != null)
				Defs.Texto(lstCmt.GetTag(instr.Endr), Defs.mFont_Tag, Defs.mBrush_Tag,
					x, y - 2 * Defs.KALTTEXTO, instr.Width, Defs.KALTTEXTO);
		}
	}
}
