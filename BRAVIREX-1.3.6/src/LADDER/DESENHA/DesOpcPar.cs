/*
 * Draws the vertical connector of a parallel instruction at the horizontal middle of its box, from
 * PosDes down by ParHeight; e.g. Width 6 shifts X by 3.
 */
using System.Drawing;

namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcPar
{
    //___________________________________________________________

    public static void DesParalelo(InstrParalelo instr)
    {
        Point p = instr.PosDes;

        p.X = p.X + instr.Width / 2;

        Defs.grpLadder.DrawLine(Defs.mPen_Des,
                            p.X, p.Y,
                            p.X, p.Y + instr.ParHeight);
    }
}
}
