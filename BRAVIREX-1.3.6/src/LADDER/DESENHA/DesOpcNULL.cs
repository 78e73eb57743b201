/*
 * Draws the vertical parallel connector of a NULL instruction: a line from PosDes, shifted right
 * by half its width, going ParHeight pixels down.
 */
using System.Drawing;
using System.Drawing.Text;

namespace LADDER.DESENHA {
//---------------------------------------------------------------
public class DesOpcNULL
{
//___________________________________________________________

public static void DesParalelo(Opc_NULL instr_null)
{
Point p = instr_null.PosDes;
    
    p.X = p.X + instr_null.Width/2;

    Defs.grpLadder.DrawLine(Defs.mPen_Des,
                          p.X, p.Y,
                          p.X, p.Y + instr_null.ParHeight);
}
}
}
