using System.Drawing;

using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	/// <summary>
	/// IPAR, PPAR and FPAR are drawn, like NULL, as wire at PosDes.Y (the wire's height), with the
	/// branch line of DesParalelo going down from there.
	/// </summary>
	public class DesOpcPar
	{
		// IPAR e FPAR: fio em toda a largura; PPAR (fppar): só do meio, onde chega a ligação de
		// cima, para a direita
		public static void DesInstr(InstrParalelo instr, bool fppar)
		{
			Point pdes = instr.PosDes;
			int xini = fppar ? pdes.X + instr.Width / 2 : pdes.X;

			Defs.grpLadder.DrawLine(Defs.mPen_Des, xini, pdes.Y, pdes.X + instr.Width, pdes.Y);
		}

        // Des uma instr PAR paralela ...
        public static void DesParalelo(InstrParalelo instr)
        {
            // Same drawing as the NULL parallel: a vertical line at the centre column, ParHeight
            // long. With Width 6 the line falls 3 pixels right of PosDes.
            Point pdes = instr.PosDes;

            pdes.X += instr.Width / 2;
            Defs.grpLadder.DrawLine(Defs.mPen_Des, pdes.X, pdes.Y, pdes.X, pdes.Y + instr.ParHeight);
        }
	}
}
