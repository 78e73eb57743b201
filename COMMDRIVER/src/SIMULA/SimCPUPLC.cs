using System.Timers;
using System.Windows.Forms;

namespace COMMDRIVER.SIMULA
{
    // Classe de simulação da CPU do PLC
    public class SimCPUPLC
    {
        public SimCPUPLC()   // Construtor da classe
        {
        }

        private int[] mem = new int[0x10000];   // Registradores escritos pelo mestre

        // Metodo de escrita de numreg registradores a partir de addr
        public void WriteMem(int addr, int numreg, int[] regs_value)
        {
            for (int i = 0; i < numreg; i++)
                mem[(addr + i) & 0xFFFF] = regs_value[i];
        }

        // Metodo de leitura de registradores
        // Parametros de entrada:
        //  addr - Endereco do registrador inicial
        //  numreg - quantidade de registradores a serem lidos
        // Parametro de saida:
        //  regs_value - Ponteiro para o array contendo os valores lidos
        public void ReadMem(int addr, int numreg, out int[] regs_value)
        {
            int nBytes = numreg * 2;
            regs_value = new int[nBytes];

            switch (addr)
            {
                // Address 32766 returns the bytes 3 and 0. It needs numreg of at least 1, or the
                // array is too short.
                case 32766:
                    regs_value[0] = 3;
                    regs_value[1] = 0;
                    break;
                default:
                    // Dois bytes por registrador, o alto primeiro
                    for (int i = 0; i < nBytes; i++)
                        regs_value[i] = (mem[(addr + i / 2) & 0xFFFF] >> (i % 2 == 0 ? 8 : 0)) & 0xFF;
                    break;
            }
        }
    }
}
