/*
 * Represents the ladder SEL instruction. It holds an address Endr, a point count numPontos and a
 * value pSel, which starts at 0. SalvaPrj stores these, with Tipo, in the .PRJ file as Int16
 * tag/value pairs ended by ENDCMDPRJ, and LePrj accepts them in any order. PosBaixoY tracks the
 * lower vertical edge and recomputes Height whenever it changes. The caller must read the OpCode
 * pair before LePrj, because LePrj sends that tag to the unknown-tag branch.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_SEL : InstrAvancMultiplas
    {
        public const int NumBytes = 4;
        public int Endr;
        /// <summary>
        /// Set to 0 by every constructor and saved and read as a short alongside the other fields.
        /// </summary>
        public int pSel;

        private int posbaixoy = 0;

        public int PosBaixoY
        {
            get
            {
                return posbaixoy;
            }

            set
            {
                // The update happens only on a change. With PosDes.Y = 60 and a value of 200,
                // Height = 200 - 60 + 20 = 160. An equal assignment leaves Height unchanged.
                if (value != posbaixoy)
                {
                    posbaixoy = value;
                    Height = posbaixoy - PosDes.Y + 20;
                }
            }
        }  // posição final vertical

        public const int NumInstr = 2;

        /// <summary>
        /// The defaults are 2 points and, for the parameterless constructor, address -1.
        /// </summary>
        public Opc_SEL() => InitOpc(2, -1);
        public Opc_SEL(int Endr) => InitOpc(2, Endr);
        public Opc_SEL(int numPontos, int Endr) => InitOpc(numPontos, Endr);

        private void InitOpc(int numPontos, int Endr)
        {
            OpCode = LADDERDEFS.TOpCode.SEL;
            this.Endr = Endr;
            this.numPontos = numPontos;
            this.pSel = 0;
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OPCODE);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            wr.Write((short)TCmdPrj.TIPO);      // comando que esta sendo salvo, tipo deste comando
            wr.Write((short)Tipo);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR);     // comando que esta sendo salvo, endereco do comando
            wr.Write((short)Endr);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.NUMPONTOS);
            wr.Write((short)numPontos);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.PSEL);
            // pSel is written last before the end tag, but LePrj does not depend on that position.
            wr.Write((short)pSel);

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
                // A tag that is never written keeps its prior field value, so a record without
                // PSEL leaves pSel as the constructor set it.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_SEL.TCmdPrj.TIPO:

                        Tipo = rd.ReadInt16();
                        break;

                    case Opc_SEL.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_SEL.TCmdPrj.NUMPONTOS:

                        numPontos = rd.ReadInt16();
                        break;

                    case Opc_SEL.TCmdPrj.PSEL:

                        pSel = rd.ReadInt16();
                        break;

                    case Opc_SEL.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // An unlisted tag shows a message and returns false; the reader then sits
                        // just after that tag.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_SEL.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// Implicit numbering gives TIPO=2, ENDR=3, NUMPONTOS=4 and PSEL=5, with the end tag
            /// pinned at 999.
            /// </summary>
            OPCODE = 1,
            TIPO,
            ENDR,
            NUMPONTOS,
            PSEL,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
