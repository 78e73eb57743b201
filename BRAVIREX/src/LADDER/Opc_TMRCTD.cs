/*
 * Holds a ladder timer/counter instruction: its kind Tipo from TTmrCtd, an address Endr and the
 * Preset and Efetivo values. It saves them to and loads them from the .PRJ file as Int16 tag/value
 * pairs closed by ENDCMDPRJ. PosBaixoY tracks the lower vertical edge of the drawn block and
 * derives Height from it. LePrj has no OpCode case, so the caller must read the OpCode pair that
 * SalvaPrj writes first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_TMRCTD : InstrTempCont
    {
        /// <summary>
        /// This Tipo is typed TTmrCtd. It is stored as its number narrowed to short and restored by
        /// casting the read Int16.
        /// </summary>
        public LADDERDEFS.TTmrCtd Tipo;

        public const int NumBytes = 2;
        public const int NumInstr = 2;

        public int posY_CD;
        public int posY_H;
        public int posY_D;
        public int posY_A;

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
                // Height follows only real changes. For PosDes.Y = 10 and a value of 90, Height =
                // 90 - 10 + 20 = 100. Repeating 90 leaves Height untouched.
                if (value != posbaixoy)
                {
                    posbaixoy = value;
                    Height = posbaixoy - PosDes.Y + 20;
                }
            }
        }  // posição final vertical

        /// <summary>
        /// The defaults are address 0, kind TMRUP100, and Preset and Efetivo 0.
        /// </summary>
        public Opc_TMRCTD() => InitOpc(0, LADDERDEFS.TTmrCtd.TMRUP100, 0, 0);
        public Opc_TMRCTD(int endr, LADDERDEFS.TTmrCtd tipo, int preset, int efetivo) => InitOpc(endr, tipo, preset, efetivo);

        private void InitOpc(int endr, LADDERDEFS.TTmrCtd tipo, int preset, int efetivo)
        {
            OpCode = LADDERDEFS.TOpCode.TMRCTD;
            this.Endr = endr;
            this.Tipo = tipo;
            this.Preset = preset;
            this.Efetivo = efetivo;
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
            wr.Write((short)TCmdPrj.PRESET);
            // Preset and Efetivo are narrowed to short, so values outside -32768..32767 do not
            // read back unchanged; 40000 would come back as -25536.
            wr.Write((short)Preset);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.EFETIVO);
            wr.Write((short)Efetivo);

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
                // One tag per pass in any order; a stream that ends early makes ReadInt16 throw
                // EndOfStreamException.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_TMRCTD.TCmdPrj.TIPO:

                        Tipo = (LADDERDEFS.TTmrCtd)rd.ReadInt16();
                        break;

                    case Opc_TMRCTD.TCmdPrj.ENDR:

                        Endr = rd.ReadInt16();
                        break;

                    case Opc_TMRCTD.TCmdPrj.PRESET:

                        Preset = rd.ReadInt16();
                        break;

                    case Opc_TMRCTD.TCmdPrj.EFETIVO:

                        Efetivo = rd.ReadInt16();
                        break;

                    case Opc_TMRCTD.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // An unknown tag, OpCode included, shows a message and ends with false;
                        // fields already read keep their new values.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_TMRCTD.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// Implicit numbering gives TIPO=2, ENDR=3, PRESET=4 and EFETIVO=5, so reordering the
            /// members would change the meaning of saved files.
            /// </summary>
            OpCode = 1,
            TIPO,
            ENDR,
            PRESET,
            EFETIVO,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
