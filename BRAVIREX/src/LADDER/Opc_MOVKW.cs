using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    // os comandos MOVK move constante para End/Reg
    // MOVKW que faz move palavra(int16) para endr/reg 
    public class Opc_MOVKW : InstrMovKW
    {
        public const int NumBytes = 6;
        public const int NumInstr = 2;

        public int Vconst;
        public int Endr;

        /// <summary>
        /// Constant 0 and address -1 mark a move with no destination assigned yet.
        /// </summary>
        public Opc_MOVKW() => InitOpc(0, -1);

        public Opc_MOVKW(int vconst, int endr)
        {
            InitOpc(vconst, endr);
        }

        private void InitOpc(int vconst, int endr)
        {
            OpCode = LADDERDEFS.TOpCode.MOVKW;
            Vconst = vconst;
            Endr = endr;
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OPCODE);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.VCONST);    // constante usada para comparar (pode ser um endereco tb)
            wr.Write((short)Vconst);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR);     // comando que esta sendo salvo, endereco do comando
            wr.Write((short)Endr);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDCMDPRJ);      // marca final do comando
        }

        // le bytecode do prooprio comando no arquivo .PRJ
        public bool LePrj(BinaryReader rd)
        {
            // The OpCode tag has no case, so the stream must start after it. VCONST and ENDR may
            // come in either order.
            bool fFim = false;
            TCmdPrj Cmd;

            do
            {
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_MOVKW.TCmdPrj.VCONST:

                        Vconst = rd.ReadInt16();
                        break;

                    case Opc_MOVKW.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_MOVKW.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    // An unknown tag ends the read with false, since the size of its value is
                    // unknown.
                    default:
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_MOVKW.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            OPCODE = 1,
            VCONST,
            ENDR,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
