/*
 * Holds a ladder JMPCALL instruction: its kind Tipo from TJmpCall, a label number nLabel and an
 * address Endr. It saves and loads the instruction in the .PRJ file as Int16 tag/value pairs
 * closed by ENDCMDPRJ. After the opcode, only Tipo and nLabel are stored, so after LePrj Endr
 * keeps the value the constructor gave it. LePrj also has no OpCode case, so the caller must read
 * that pair first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_JMPCALL : InstrJumpCall
    {
        public const int NumBytes = 4;
        public const int NumInstr = 2;

        /// <summary>
        /// This Tipo is typed TJmpCall. It is stored as its underlying number narrowed to short and
        /// rebuilt by a cast when read.
        /// </summary>
        public LADDERDEFS.TJmpCall Tipo;
        public int Endr;
        public int nLabel;

        /// <summary>
        /// The defaults are label -1, kind JMP and address -1.
        /// </summary>
        public Opc_JMPCALL() => InitOpc(-1, LADDERDEFS.TJmpCall.JMP, -1);
        public Opc_JMPCALL(int nlabel, LADDERDEFS.TJmpCall tipo, int endr) => InitOpc(nlabel, tipo, endr);

        private void InitOpc(int nlabel, LADDERDEFS.TJmpCall tipo, int endr)
        {
            OpCode = LADDERDEFS.TOpCode.JMPCALL;
            this.nLabel = nlabel;
            this.Tipo = tipo;
            this.Endr = endr;
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OPCODE);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            wr.Write((short)TCmdPrj.TIPO);      // comando que esta sendo salvo, tipo deste comando
            wr.Write((short)Tipo);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.LABEL);     // nLabel
            wr.Write((short)nLabel);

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
                // Tags may arrive in any order; reading stops only at ENDCMDPRJ.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_JMPCALL.TCmdPrj.TIPO:

                        Tipo = (LADDERDEFS.TJmpCall)rd.ReadInt16();
                        break;

                    case Opc_JMPCALL.TCmdPrj.LABEL:

                        nLabel = rd.ReadInt16();
                        break;

                    case Opc_JMPCALL.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // An unlisted tag shows a message and returns false, leaving the reader
                        // just past that tag.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_JMPCALL.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// TIPO is 2 and LABEL is 3 by implicit numbering, and ENDCMDPRJ is pinned to 999.
            /// </summary>
            OPCODE = 1,
            TIPO,
            LABEL,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
