/*
 * A contact instruction holding its address, its type (LDC, ANDC, ORC) and its NA/NF kind, taking
 * two program bytes. SalvaPrj writes it to a project file as Int16 tag/value pairs ended by
 * ENDCMDPRJ, and LePrj reads those pairs back into the fields.
 */
using System;
using System.IO;
using static GaltaNex.TALNELIA.GBL;

namespace LADDER
{
    public class Opc_CTT : InstrBitSimples
    {
        public const int NumInstr = 2;   //num bytes que a Instrucao ocupa ...
        public int NumBytes;
        public int Endr;
        public LADDERDEFS.TTipoCTT Tipo;
        public LADDERDEFS.TCTTNANF NANF;

        /// <summary>
        /// The default is an NA ANDC contact with address -1, which the address label shows as
        /// '????'.
        /// </summary>
        public Opc_CTT()
        {
            InitOpc( LADDERDEFS.TTipoCTT.ANDC, LADDERDEFS.TCTTNANF.NA, -1);
        }

        public Opc_CTT( LADDERDEFS.TTipoCTT tipo, int endr)
        {
            InitOpc( tipo, LADDERDEFS.TCTTNANF.NA, endr);
        }

        public Opc_CTT( LADDERDEFS.TTipoCTT tipo, LADDERDEFS.TCTTNANF tipoNANF, int endr)
        {
            InitOpc( tipo, tipoNANF, endr);
        }

        private void InitOpc( LADDERDEFS.TTipoCTT tipo, LADDERDEFS.TCTTNANF tipoNANF, int endr)
        {
            OpCode = LADDERDEFS.TOpCode.CTT;
            NANF = tipoNANF;
            Tipo = tipo;
            Endr = endr;
			NumBytes = NumInstr;
        }		

		public void SalvaPrj( BinaryWriter wr)
		{
			wr.Write( (Int16) TCmdPrj.OPCODE);
			wr.Write( (Int16) OpCode);
			wr.Write( (Int16) TCmdPrj.TIPO);
			wr.Write( (Int16) Tipo);
            wr.Write( (Int16) TCmdPrj.ENDR);
            wr.Write( (Int16) Endr);
            wr.Write( (Int16) TCmdPrj.NANF);
            wr.Write( (Int16) NANF);
            wr.Write( (Int16) TCmdPrj.ENDCMDPRJ);
		}

		/// <summary>
		/// Reads pairs in any order until ENDCMDPRJ, a repeated tag overwriting the earlier value.
		/// There is no OPCODE case, so the caller must already have read the OPCODE pair that
		/// SalvaPrj writes first, or loading stops. Values come in as Int16, and a stream that ends
		/// before ENDCMDPRJ makes ReadInt16 throw.
		/// </summary>
		public bool LePrj( BinaryReader rd)
		{
			bool fsai = false;

			do
			{
				TCmdPrj t_cmdprj = (TCmdPrj) rd.ReadInt16();

				switch( t_cmdprj)
				{
                    case TCmdPrj.ENDR:
                        this.Endr = rd.ReadInt16();
                        break;
					case TCmdPrj.TIPO:
						this.Tipo = (LADDERDEFS.TTipoCTT) rd.ReadInt16();
						break;
                    case TCmdPrj.NANF:
                        this.NANF = (LADDERDEFS.TCTTNANF) rd.ReadInt16();
                        break;
					case TCmdPrj.ENDCMDPRJ:
						fsai = true;
						break;
					// An unknown tag shows a message and returns false, leaving the fields read so
					// far set.
					default:
						Msg.MostraMsgOk( "Comando ARQPRJ desconhecido em Opc_CTT.LePrj");
						return( false);
				}

			} while( !fsai);

			return( true);
		}

		/// <summary>
		/// Tag numbers belong to this class only (TIPO is 3 here but 2 in Opc_OUT), so a record
		/// must be read by the class that wrote it.
		/// </summary>
		private enum TCmdPrj : Int16
		{
			OPCODE = 1,	// parametro = OpCode;
			NANF = 2,   // parametro = NANF;
			TIPO = 3,	// parametro = Tipo;
            ENDR = 4,   // parametro = Endr;
			ENDCMDPRJ = 999	// fim de cmd prj;
		}
    }
}
