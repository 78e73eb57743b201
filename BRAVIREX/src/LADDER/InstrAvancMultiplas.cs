/*
 * Base for instructions with several points: a 70-wide box with height 0 at start, two address
 * characters, and a posYPontos row for each point.
 */
namespace LADDER
{
    public class InstrAvancMultiplas : ObjInstr
    {
        public int NumCEndr;
        public int NumLetra;
        public int numPontos;
        public int Tipo = 0;
        public int[] posYPontos = new int[LADDERDEFS.CONST.KMAXPONTOS];

        public InstrAvancMultiplas()
        {
            Height = 0;
            Width = 70;

            NumCEndr = 2;
            NumLetra = LADDERDEFS.CONST.INSTRAVM_NUMLETRA;
        }
    }
}
