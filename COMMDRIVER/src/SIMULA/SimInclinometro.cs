using System.Windows.Forms;
using System.Timers;
using COMMDRIVER;

namespace COMMDRIVER.SIMULA
{
    // Classe de simulação do Inclinômetro
    public class SimInclinometro
    {
        public SimInclinometro()   // Construtor da classe
        {
        }

        // Variáveis locais dinâmicas..
        private int cregread;

        // Metodo de leitura de registradores
        // Parametros de entrada:
        //  addr - Endereco do registrador inicial
        //  numreg - quantidade de registradores a serem lidos
        // Parametro de saida:
        //  regs_value - Ponteiro para o array contendo os valores lidos
        public void ReadMem(int addr, int numreg, out int[] regs_value)
        {
            regs_value = new int[40];
            int valmem = 48 + numreg;
            if (cregread > 8)
                cregread = 0;
            else
                cregread++;

            for (int i = 0; i < 40; i++)
                regs_value[i] = valmem;
        }
    }

}
