/*
 * Keeps a CPU model code, the model object looked up for it, and a baud rate, and flags any change
 * to them. Both values are saved and loaded as a tagged binary record ended by ENDCMDPRJ. The
 * model object is fetched from Projeto.ModelosCPU whenever CodModelo changes through its setter.
 */
using System.IO;

namespace GaltaNex.TALNELIA
{
    public class Cpu
    {
        private bool falterado;
        private clsModeloCPU.TCodModeloCPU codmodelo;
        private int baudrate;
        private clsModeloCPU modelo;

        public Cpu()
        {
            falterado = false;
        }//constructor

        public clsModeloCPU.TCodModeloCPU CodModelo
        {
            get { return codmodelo; }
            set
            {
                if (value != codmodelo)
                {
                    codmodelo = value;
                    // The lookup happens only on a real change; assigning the current code does
                    // not reload the model.
                    modelo = Projeto.ModelosCPU.GetModelo(value);
                    falterado = true;
                }
            }
        }
        public int BaudRate
        {
            get { return baudrate; }
            set
            {
                if (value != baudrate)
                {
                    baudrate = value;
                    falterado = true;
                }
            }
        }
        public clsModeloCPU Modelo
        {
            get { return modelo; }
        }
        public bool fAlterado
        {
            get { return falterado; }
        }

        public void Inicializa()
        {
            CodModelo = clsModeloCPU.TCodModeloCPU.GENERICO;
            // If codmodelo already equals GENERICO, the setter returns early without loading a
            // model, so it is fetched here explicitly. The flag is then cleared so the defaults
            // count as unchanged.
            modelo = Projeto.ModelosCPU.GetModelo(CodModelo);
            falterado = false;
        }//Inicializa

        public enum TCmdPrj : short { CODMODELO = 1, BAUDRATE = 2, ENDCMDPRJ = 999 }
        public bool SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.CODMODELO);
            // The model code is stored as 16 bits, and LePrj casts it back from ReadInt16.
            wr.Write((short)codmodelo);
            wr.Write((short)TCmdPrj.BAUDRATE);
            wr.Write((ushort)baudrate);
            //fim
            wr.Write((short)TCmdPrj.ENDCMDPRJ);
            falterado = false;
            return true;
        }
        public bool LePrj(BinaryReader rd)
        {
            bool ffim = false;
            do
            {
                switch ((TCmdPrj)rd.ReadInt16())
                {
                    case TCmdPrj.CODMODELO:
                        // This goes through the setter, so the model object is resolved along with
                        // the code.
                        CodModelo = (clsModeloCPU.TCodModeloCPU)rd.ReadInt16();
                        break;
                    case TCmdPrj.BAUDRATE:
                        // The baud rate is stored as unsigned 16-bit, so up to 65535 (57600) reads
                        // back correctly.
                        BaudRate = rd.ReadUInt16();
                        break;
                    case TCmdPrj.ENDCMDPRJ:
                        ffim = true;
                        break;
                    default:
                        GBL.Msg.MostraMsgOk("Comando PRJ Desconhecido em CPU");
                        return false;
                }//switch
            } while (!ffim); //do
            // The setters marked the CPU altered while loading; the flag is cleared because the
            // values now match the file.
            falterado = false;
            return true;
        }//LePrj
    }//class CPU
}
