/*
 * Sets a 100 x 60 box and fixed display counts for MOV.
 */
namespace LADDER
{
    public class InstrMov : ObjInstr
    {
        public const int NumCEndr = 4;
        public const int NumLetra = 1;

        public InstrMov()
        {
            Width = 100;
            Height = 60;
        }
    }
}
