/*
 * An empty wire cell with a subtype, taking no program bytes, that can also carry a branch line.
 * SETParalelo turns the branch on with its height, RESParalelo turns it off, and
 * DesOpcNULL.DesParalelo draws a vertical line ParHeight long from the middle of the cell. Only
 * OpCode and Tipo go to the project file.
 */
using System;
using System.IO;
using static GaltaNex.TALNELIA.GBL;

namespace LADDER
{
    public class Opc_NULL : ObjInstr
    {
        public LADDERDEFS.TTipoNull Tipo;
        public int NumBytes;            // num bytes que a Instr ocupa ...

        /// <summary>
        /// Both fDesPar and IsParalelo return this same flag.
        /// </summary>
        private bool fdespar;           // a impressora deve desenhar o paralelo ou nao ?
        public bool fDesPar { get { return (fdespar); } }

        public int ParHeight;           // altura do paralelo ...

        public bool IsParalelo { get { return (fdespar); } }

        public Opc_NULL( LADDERDEFS.TTipoNull tipo)
        {
            InitOpc( tipo);
        }

        public Opc_NULL()
        {
            InitOpc( LADDERDEFS.TTipoNull.NINILIN);
        }

        private void InitOpc( LADDERDEFS.TTipoNull tipo)
        {
            Width = LADDERDEFS.CONST.KINSTRNULL_WIDTH;
            Height = LADDERDEFS.CONST.KINSTRNULL_HEIGHT;
            OpCode = LADDERDEFS.TOpCode.NULL;
            fdespar = false;
        
            Tipo = tipo;

            NumBytes = 0;
        }

        public void SETParalelo( int h)
        {
            this.fdespar = true;
            this.ParHeight = h;
        }

        /// <summary>
        /// Clears only the flag; ParHeight keeps its old value until the next SETParalelo.
        /// </summary>
        public void RESParalelo()
        {
            this.fdespar = false;
        }

		public void SalvaPrj( BinaryWriter wr)
		{
			wr.Write( (Int16) TCmdPrj.OPCODE);
			wr.Write( (Int16) OpCode);
			wr.Write( (Int16) TCmdPrj.TIPO);
			wr.Write( (Int16) Tipo);
			wr.Write( (Int16) TCmdPrj.ENDCMDPRJ);
		}

		/// <summary>
		/// The branch flag and ParHeight are not stored, so a loaded NULL has no branch line until
		/// SETParalelo is called again; as for the other opcodes, the caller reads the OPCODE pair
		/// before this call.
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
						this.Tipo = (LADDERDEFS.TTipoNull) rd.ReadInt16();
						break;
					case TCmdPrj.ENDCMDPRJ:
						fsai = true;
						break;
					default:
						Msg.MostraMsgOk( "Comando ARQPRJ desconhecido em Opc_NULL.LePrj");
						return( false);
				}

			} while( !fsai);

			return( true);
		}
		
		private enum TCmdPrj : Int16
		{
			OPCODE = 1,	// parametro = OpCode;
			TIPO = 2,	// parametro = Tipo;
			ENDCMDPRJ = 999	// fim de cmd prj;
		}
    }
}
