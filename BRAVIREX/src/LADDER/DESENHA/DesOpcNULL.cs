using System.Drawing;

namespace LADDER.DESENHA
{
    /// <summary>
    /// A NULL is the wire between its neighbours: a line across its Width at PosDes.Y, which the
    /// layout (DesLadder) puts at the wire's height, the middle of the row's cell, so that the
    /// branch line of DesParalelo starts on the wire.
    /// </summary>
    public class DesOpcNULL
    {
        public static void DesInstr(Opc_NULL instr)
        {
            Point pdes = instr.PosDes;

            Defs.grpLadder.DrawLine(Defs.mPen_Des, pdes.X, pdes.Y, pdes.X + instr.Width, pdes.Y);
        }

        // Des uma instr NULL paralela ...
        public static void DesParalelo(Opc_NULL instr_null)
        {
            // The line starts at the horizontal middle of the instruction and goes down by
            // ParHeight from its top, joining this row to the row of the branch below. PosDes is a
            // struct, so moving pdes leaves the instruction's own position unchanged.
            Point pdes = instr_null.PosDes;

            pdes.X += instr_null.Width / 2;
            Defs.grpLadder.DrawLine(Defs.mPen_Des, pdes.X, pdes.Y, pdes.X, pdes.Y + instr_null.ParHeight);
        }
    }
}
