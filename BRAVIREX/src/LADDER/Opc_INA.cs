/*
 * Represents the ladder INA instruction, which holds an address Endr and a point count numPontos.
 * It saves them to the .PRJ file as Int16 tag/value pairs ended by ENDCMDPRJ and reads them back
 * the same way. PosBaixoY tracks the lower vertical edge of the drawn instruction and recomputes
 * Height from it. LePrj has no case for OpCode, so the caller must read the OpCode pair that
 * SalvaPrj writes first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_INA : InstrAvancMultiplas
    {
        public const int NumBytes = 4;
        public int Endr;
        private int posbaixoy = 0;

        public int PosBaixoY
        {
            get
            {
                return posbaixoy;
            }

            set
            {
                // Height is recomputed only when the value changes. With PosDes.Y = 100 and a new
                // PosBaixoY of 180, Height becomes 180 - 100 + 20 = 100. Assigning the same value
                // again leaves Height alone, even if PosDes.Y has moved since.
                if (value != posbaixoy)
                {
                    posbaixoy = value;
                    Height = posbaixoy - PosDes.Y + 20;
                }
            }
        }  // posição final vertical

        public const int NumInstr = 2;

        /// <summary>
        /// The parameterless and address-only constructors default to 2 points; the parameterless
        /// one also sets the address to -1.
        /// </summary>
        public Opc_INA() => InitOpc(2, -1);
        public Opc_INA(int Endr) => InitOpc(2, Endr);
        public Opc_INA(int nPontos, int Endr) => InitOpc(nPontos, Endr);

        private void InitOpc(int nPontos, int Endr)
        {
            OpCode = LADDERDEFS.TOpCode.INA;
            this.Endr = Endr;
            this.numPontos = nPontos;   
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OpCode);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            wr.Write((short)TCmdPrj.TIPO);      // comando que esta sendo salvo, tipo deste comando
            wr.Write((short)Tipo);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.ENDR);     // comando que esta sendo salvo, endereco do comando
            wr.Write((short)Endr);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.NUMPONTOS);
            // Endr and numPontos are narrowed to short, so only values in -32768..32767 read back
            // unchanged.
            wr.Write((short)numPontos);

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
                // Pairs may come in any order; a repeated tag overwrites the earlier value, and a
                // missing tag leaves the field as it was.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_INA.TCmdPrj.TIPO:

                        Tipo = rd.ReadInt16();
                        break;

                    case Opc_INA.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_INA.TCmdPrj.NUMPONTOS:

                        numPontos = rd.ReadInt16();
                        break;

                    case Opc_INA.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // An unlisted tag, OpCode included, shows a message and returns false
                        // without reading further.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_INA.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// Numbering continues from 1 (TIPO=2, ENDR=3, NUMPONTOS=4); changing the order changes
            /// how saved files are read.
            /// </summary>
            OpCode = 1,
            TIPO,
            ENDR,
            NUMPONTOS,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
