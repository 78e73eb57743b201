using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    // os comandos MOVK move constante para End/Reg
    // MOVK que faz move bytes para endr/reg 
    public class Opc_MOVKB : InstrMovKB
    {
        public const int NumBytes = 5;
        public const int NumInstr = 2;
        public int Vconst;
        public int Endr;

        public Opc_MOVKB() => InitOpc(0, -1);

        public Opc_MOVKB(int vconst, int endr)
        {
            InitOpc(vconst, endr);
        }

        private void InitOpc(int vconst, int endr)
        {
            OpCode = LADDERDEFS.TOpCode.MOVKB;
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
            wr.Write((byte)Vconst);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR);     // comando que esta sendo salvo, endereco do comando
            wr.Write((short)Endr);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDCMDPRJ);      // marca final do comando
        }

        // le bytecode do prooprio comando no arquivo .PRJ
        public bool LePrj(BinaryReader rd)
        {
            // The OpCode tag has no case, so the caller must have read it first.
            bool fFim = false;
            TCmdPrj Cmd;

            do
            {
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_MOVKB.TCmdPrj.VCONST:

                        // The VCONST tag must be followed by exactly one byte here, to match the
                        // one-byte write in SalvaPrj.
                        Vconst = rd.ReadByte();
                        break;

                    case Opc_MOVKB.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_MOVKB.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    // An unknown tag ends the read with false, since its value length is unknown.
                    default:
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_MOVKB.LePrj");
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
