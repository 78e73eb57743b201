/*
 * Holds a ladder FPAR instruction's parenthesis data and saves it to or loads it from the .PRJ
 * project file. That data is the column positions PosIPAR and PosPPAR and the counters nANDP and
 * nORP. SalvaPrj writes each field as a pair of Int16 values, a TCmdPrj tag followed by the value,
 * and closes the record with the ENDCMDPRJ tag. LePrj reads such pairs in any order until it meets
 * that tag. SalvaPrj writes the OpCode pair first, but LePrj has no case for it, so the caller
 * must read that pair before calling LePrj.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LADDER
{
    public class Opc_FPAR : InstrParalelo
    {
        public int NumBytes;
        public int PosPPAR;            // posicao coluna do parenteses
        public int PosIPAR;            // posicao coluna do parenteses
        public int nANDP;
        public int nORP;
        /// <summary>
        /// Starts false here and is reset to false again by every constructor through InitOpc.
        /// </summary>
        public bool fInsere = false;

        /// <summary>
        /// The parameterless constructor starts both column positions at -1 and both counters at 0.
        /// </summary>
        public Opc_FPAR() => InitOpc(-1, -1, 0, 0);
        public Opc_FPAR(int pIPAR, int pPPAR, int nANDP, int nORP) => InitOpc(pIPAR, pPPAR, nANDP, nORP);

        private void InitOpc(int pIPAR, int pPPAR, int nANDP, int nORP)
        {
            OpCode = LADDERDEFS.TOpCode.FPAR;
            fInsere = false;
            PosIPAR = pIPAR;
            PosPPAR = pPPAR;
            this.nANDP = nANDP;
            this.nORP = nORP;
            // NumBytes is an instance field here and is reset to 0 on every construction.
            NumBytes = 0;
        }

        public void IncrANDP()
        {
            this.nANDP += 1;
        }
        public void IncrORP()
        {
            this.nORP += 1;
        }
        public void DecrANDP()
        {
            // Decrementing stops at zero, so these methods never make a counter negative; the
            // increments have no upper bound.
            if (this.nANDP > 0)
                this.nANDP -= 1;
        }
        public void DecrORP()
        {
            if (this.nORP > 0)
                this.nORP -= 1;
        }

        // salva bytecode do comando no arquivo .PRJ
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.OpCode);    // comando que esta sendo salvo, OpCode deste comando
            wr.Write((short)OpCode);

            wr.Write((short)TCmdPrj.TIPO);      // comando que esta sendo salvo, tipo deste comando
            wr.Write((short)Tipo);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.POSIPAR);
            // Each value is narrowed to short, so only values in -32768..32767 read back
            // unchanged; a column of 40000 would be stored as -25536.
            wr.Write((short)PosIPAR);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.POSPPAR);
            wr.Write((short)PosPPAR);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.NANDP);
            wr.Write((short)nANDP);

            //------------------------------------------------------------------------
            wr.Write((short)TCmdPrj.NORP);
            wr.Write((short)nORP);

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
                // Each pass reads one tag; if the stream ends before ENDCMDPRJ, ReadInt16 throws
                // EndOfStreamException instead of returning false.
                Cmd = (TCmdPrj)rd.ReadInt16();
                switch (Cmd)
                {
                    case Opc_FPAR.TCmdPrj.TIPO:

                        Tipo = rd.ReadInt16();
                        break;

                    case Opc_FPAR.TCmdPrj.POSIPAR:

                        PosIPAR = rd.ReadInt16();
                        break;

                    case Opc_FPAR.TCmdPrj.POSPPAR:

                        PosPPAR = rd.ReadInt16();
                        break;

                    case Opc_FPAR.TCmdPrj.NANDP:

                        nANDP = rd.ReadInt16();
                        break;

                    case Opc_FPAR.TCmdPrj.NORP:

                        nORP = rd.ReadInt16();
                        break;

                    case Opc_FPAR.TCmdPrj.ENDCMDPRJ:

                        fFim = true;
                        break;

                    default:
                        // Any tag not listed, OpCode included, shows a message and returns false;
                        // fields already read in this record keep their new values.
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em Opc_FPAR.LePrj");
                        return false;
                }
            } while (!fFim);
            return true;
        }

        // definiintes dos dados gravados no arquivo .PRJ 
        private enum TCmdPrj : Int16
        {
            /// <summary>
            /// Tags are numbered upward from 1 (TIPO=2, POSIPAR=3, POSPPAR=4, NANDP=5, NORP=6), so
            /// inserting or reordering members changes how existing .PRJ files are read.
            /// </summary>
            OpCode = 1,
            TIPO,
            POSIPAR,
            POSPPAR,            // posicao coluna do parenteses
            NANDP,
            NORP,
            ENDCMDPRJ = 999     // marca final do comando
        }
    }
}
