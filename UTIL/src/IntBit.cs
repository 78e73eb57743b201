/*
 * Holds an int and reads, sets or writes single bits of it by position, each through a mask built
 * as 1 << nbit.
 */
namespace UTIL
{
    public class IntBit
    {
        private int _vl;

        public IntBit() { _vl = 0; }
        public IntBit(int vl) { _vl = vl; }

        public int Valor { get { return _vl; } set { _vl = value; } }

        public bool GetBit(int nbit)
        {
            // Bit 0 is the lowest; C# uses only the low five bits of nbit, so 33 acts as 1.
            int mask = 1 << (nbit);
            int valor = _vl & mask;
            return (valor != 0 ? true : false);
        }

        public void SetBit(int nbit)
        {
            int mask = 1 << (nbit);
            _vl = _vl | (mask);
        }

        public void MovBit(int nbit, bool fvl)
        {
            int mask = 1 << (nbit);
            if (fvl) _vl = _vl | (mask);
            else _vl = _vl & (~mask);
        }
        
    }
}
