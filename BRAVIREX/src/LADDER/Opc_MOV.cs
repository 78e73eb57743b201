/*
 * Holds a ladder MOV instruction with a source address EndrOrig and a destination address
 * EndrDest. It writes them to and reads them from the .PRJ file as Int16 tag/value pairs ending
 * with ENDCMDPRJ. No TIPO pair is written or accepted here. LePrj knows only the two addresses and
 * the end tag, so the caller must already have read the OpCode pair that SalvaPrj writes first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_MOV : InstrMov
    {
        public const int NumBytes = 6;
        public const int NumInstr = 2;

        public int EndrOrig;
        public int EndrDest;

        /// <summary>
        /// Both addresses start at -1.
        /// </summary>
        public Opc_MOV() => InitOpc(-1, -1);

        public Opc_MOV(int endr_orig, int endr_dest)
        {
            InitOpc(endr_orig, endr_dest);
        }

        private void InitOpc(int endr_orig, int endr_dest)
        {
            OpCode = LADDERDEFS.TOpCode.MOV;
            EndrOrig = endr_orig;
            EndrDest = endr_dest;
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OPCODE);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR_ORIG);
            // Addresses are narrowed to short, so only values in -32768..32767 round-trip.
            wr.Write((short)EndrOrig);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR_DEST);     // comando que esta sendo salvo, endereco do comando
            wr.Write((short)EndrDest);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDCMDPRJ);      // marca final do comando
        }

        // le bytecode do prooprio comando no arquivo .PRJ
        public bool LePrj(BinaryReader rd)
        {
            bool fFim = false;
            TCmdPrj Cmd;

            do
            {
                // Pairs are read in whatever order they appear, and a repeated tag overwrites the
                // earlier value.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_MOV.TCmdPrj.ENDR_ORIG:

                        EndrOrig = rd.ReadInt16();
                        break;

                    case Opc_MOV.TCmdPrj.ENDR_DEST:

                        EndrDest = rd.ReadInt16();
                        break;

                    case Opc_MOV.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // Any other tag, including OPCODE, shows a message and ends the read with
                        // false.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_MOV.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// ENDR_ORIG is 2 and ENDR_DEST is 3; reordering the members would change the file
            /// format.
            /// </summary>
            OPCODE = 1,
            ENDR_ORIG,
            ENDR_DEST,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
