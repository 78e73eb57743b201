/*
 * A coil instruction holding its output type and address, taking two program bytes, saved and
 * loaded as Int16 tag/value pairs ended by ENDCMDPRJ.
 */
using System;
using System.IO;
using static GaltaNex.TALNELIA.GBL;

namespace LADDER
{
    public class Opc_OUT : InstrBitSimples
    {
        public int NumBytes;
        public LADDERDEFS.TTipoOUT Tipo;
        public int Endr;

        /// <summary>
        /// The default is a plain OUTP coil with address -1, which the label shows as '????'.
        /// </summary>
        public Opc_OUT()
        {
            InitOpc( LADDERDEFS.TTipoOUT.OUTP, -1);
        }

        public Opc_OUT( LADDERDEFS.TTipoOUT tipoOUT, int endr)
        {
            InitOpc( tipoOUT, endr);
        }

        private void InitOpc( LADDERDEFS.TTipoOUT tipoOUT, int endr)
        {
            OpCode = LADDERDEFS.TOpCode.OUT;
            Tipo = tipoOUT;
            Endr = endr;
            NumBytes = 2;
        }		

		public void SalvaPrj( BinaryWriter wr)
		{
			wr.Write( (Int16) TCmdPrj.OPCODE);
			wr.Write( (Int16) OpCode);
			wr.Write( (Int16) TCmdPrj.TIPO);
			wr.Write( (Int16) Tipo);
			wr.Write( (Int16) TCmdPrj.ENDR);
			wr.Write( (Int16) Endr);
			wr.Write( (Int16) TCmdPrj.ENDCMDPRJ);
		}

		/// <summary>
		/// Tags may come in any order until ENDCMDPRJ. OPCODE has no case, so the caller must read
		/// it before this call, and an unknown tag shows a message and returns false.
		/// </summary>
		public bool LePrj( BinaryReader rd)
		{
			bool fsai = false;

			do
			{
				TCmdPrj t_cmdprj = (TCmdPrj) rd.ReadInt16();

				switch( t_cmdprj)
				{
					case TCmdPrj.TIPO:
						this.Tipo = (LADDERDEFS.TTipoOUT) rd.ReadInt16();
						break;
					case TCmdPrj.ENDR:
						this.Endr = rd.ReadInt16();
						break;
					case TCmdPrj.ENDCMDPRJ:
						fsai = true;
						break;
					default:
						Msg.MostraMsgOk( "Comando ARQPRJ desconhecido em Opc_OUT.LePrj");
						return( false);
				}

			} while( !fsai);

			return( true);
		}
		
		/// <summary>
		/// These tag numbers differ from those of Opc_CTT, so a coil record can only be read here.
		/// </summary>
		private enum TCmdPrj : Int16
		{
			OPCODE = 1,	// parametro = OpCode;
			TIPO = 2,	// parametro = Tipo;
			ENDR = 3,	// parametro = Endr;
			ENDCMDPRJ =	999	// fim de cmd prj;
		}
    }
}
