using System.Drawing;

using static GaltaNex.TALNELIA.GBL;

namespace LADDER.DESENHA
{
	public class DesOpcPar
	{
		public static void DesInstr(InstrParalelo instr, bool fppar)
		{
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
