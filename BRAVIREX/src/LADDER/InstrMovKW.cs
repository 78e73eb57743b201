/*
 * Sets a 100 x 60 box and fixed display counts for MOVKW.
 */
namespace LADDER
{
    public class InstrMovKW : ObjInstr
    {
        public const int NumCEndr = 4;
        public const int NumLetra = 1;

        public InstrMovKW()
        {
            Width = 100;
            Height = 60;
        }
    }
}
