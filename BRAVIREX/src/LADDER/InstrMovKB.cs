/*
 * Sets a 100 x 60 box and fixed display counts for MOVKB.
 */
namespace LADDER
{
    public class InstrMovKB : ObjInstr
    {
        public const int NumCEndr = 4;
        public const int NumLetra = 1;

        public InstrMovKB()
        {
            Width = 100;
            Height = 60;
        }
    }
}
