/*
 * Base for contacts and coils: a 40 x 20 cell, three address characters, and monitoring off at
 * start.
 */
namespace LADDER
{
    public class InstrBitSimples : ObjInstr
    {
        public int NumCEndr;
        public int NumLetra;
        public bool fMonitON;

        public InstrBitSimples()
        {
            Width = 40;
            Height = 20;
            NumCEndr = 3;
            NumLetra = LADDERDEFS.CONST.INSTRBITS_NUMLETRA;
            fMonitON = false;
        }
    }
}
