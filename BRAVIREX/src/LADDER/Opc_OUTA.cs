/*
 * Represents the ladder OUTA instruction, which holds an address Endr and a point count numPontos.
 * It saves them, together with Tipo, to the .PRJ file as Int16 tag/value pairs closed by
 * ENDCMDPRJ, and reads them back in any order. PosBaixoY holds the lower vertical edge of the
 * drawn instruction and keeps Height in step with it. LePrj has no OpCode case, so the caller must
 * read the leading OpCode pair first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_OUTA : InstrAvancMultiplas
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
                // Height is refreshed only on a real change. For PosDes.Y = 40 and a new value of
                // 120, Height = 120 - 40 + 20 = 100. Setting 120 again does nothing, even if
                // PosDes.Y has changed since.
                if (value != posbaixoy)
                {
                    posbaixoy = value;
                    Height = posbaixoy - PosDes.Y + 20;
                }
            }
        }  // posição final vertical

        public const int NumInstr = 2;

        /// <summary>
        /// Without a count, the instruction starts with 2 points; without an address, Endr is -1.
        /// </summary>
        public Opc_OUTA() => InitOpc(2, -1);
        public Opc_OUTA(int Endr) => InitOpc(2, Endr);
        public Opc_OUTA(int numPontos, int Endr) => InitOpc(numPontos, Endr);

        private void InitOpc(int numPontos, int Endr)
        {
            OpCode = LADDERDEFS.TOpCode.OUTA;
            this.Endr = Endr;
            this.numPontos = numPontos;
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
            // numPontos is narrowed to short like the other fields, so counts above 32767 do not
            // read back unchanged.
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
                // Reads one tag per pass; if the stream ends before ENDCMDPRJ, ReadInt16 throws
                // EndOfStreamException.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_OUTA.TCmdPrj.TIPO:

                        Tipo = rd.ReadInt16();
                        break;

                    case Opc_OUTA.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_OUTA.TCmdPrj.NUMPONTOS:

                        numPontos = rd.ReadInt16();
                        break;

                    case Opc_OUTA.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // An unknown tag, OpCode included, shows a message and returns false;
                        // fields read before it keep their new values.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_OUTA.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// Implicit numbering gives TIPO=2, ENDR=3 and NUMPONTOS=4; changing it changes how
            /// saved files are read.
            /// </summary>
            OpCode = 1,
            TIPO,
            ENDR,
            NUMPONTOS,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
