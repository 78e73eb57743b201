/*
 * Sets a 70 x 40 box and fixed display counts for jumps and calls.
 */
namespace LADDER
{
    public class InstrJumpCall : ObjInstr
    {
        public const int NumCEndr = 2;
        public const int NumLetra = 1;

        public InstrJumpCall()
        {
            Width = 70;
            Height = 40;
        }
    }
}
