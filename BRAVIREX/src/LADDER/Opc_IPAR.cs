using System;
using System.IO;
using static GaltaNex.TALNELIA.GBL;

namespace LADDER
{
    /// <summary>
    /// Start of a parallel block. It stores the positions of its PPAR and FPAR in the line, and the
    /// ANDP and ORP counters live in that FPAR.
    /// </summary>
    public class Opc_IPAR : InstrParalelo
    {
        public int PosPPAR;   // posicao do PPAR ;
        public int PosFPAR;   // posicao do FPAR correspondente;
        public int nPSP;      // num posicoes SPACE;

        public int NumBytes = 0;     // num bytes que a Instr ocupa ...

        /// <summary>
        /// Not saved to the project file; always false after construction.
        /// </summary>
        public bool fInsere;          // flag de controle; 1=inserindo...

        public Opc_IPAR()
        {
            InitOpc( -1, -1, 0);
        }
        public Opc_IPAR( int pPPAR, int pFPAR, int npsp)
        {
            InitOpc( pPPAR, pFPAR, npsp);
        }

        private void InitOpc( int pPPAR, int pFPAR, int npsp)
        {
            // tipo do objeto ...
            this.OpCode = LADDERDEFS.TOpCode.IPAR;
            fInsere = false;
            PosPPAR = pPPAR;
            PosFPAR = pFPAR;
            nPSP = npsp;
        }

        /// <summary>
        /// Assumes PosFPAR points to an Opc_FPAR in linlad. If it is still the default -1 or points
        /// elsewhere, the cast or the lookup fails.
        /// </summary>
        public void IncrANDP( LinhaLadder linlad)
        {
            // cade o ANDP existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            fpar.nANDP++;        // incr primeira ocorrencia de desvio;
        }

        public void IncrORP( LinhaLadder linlad)
        {
            // cade o ORP existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            fpar.nORP++;        // incr primeira ocorrencia de desvio;
        }

        /// <summary>
        /// The counter never goes below zero; a decrement at zero is ignored.
        /// </summary>
        public void DecrANDP( LinhaLadder linlad)
        {
            // cade o ANDP existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            if( fpar.nANDP > 0)
                fpar.nANDP--;        // decr primeira ocorrencia de desvio;
        }

        public void DecrORP( LinhaLadder linlad)
        {
            // cade o ORP existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            if( fpar.nORP > 0)
                fpar.nORP--;        // decr primeira ocorrencia de desvio;
        }

		/// <summary>
		/// Positions are written as Int16, so an index above 32767 would wrap when the file is read
		/// back.
		/// </summary>
		public void SalvaPrj( BinaryWriter wr)
		{
			wr.Write( (Int16) TCmdPrj.OPCODE);
			wr.Write( (Int16) OpCode);
			wr.Write( (Int16) TCmdPrj.TIPO);
			wr.Write( (Int16) Tipo);

			wr.Write( (Int16) TCmdPrj.POSPPAR);
			wr.Write( (Int16) PosPPAR);
			wr.Write( (Int16) TCmdPrj.POSFPAR);
			wr.Write( (Int16) PosFPAR);
			wr.Write( (Int16) TCmdPrj.NPSP);
			wr.Write( (Int16) nPSP);

			wr.Write( (Int16) TCmdPrj.ENDCMDPRJ);
		}

		public bool LePrj( BinaryReader rd)
		{
			bool fsai = false;

			do
			{
				TCmdPrj t_cmdprj = (TCmdPrj) rd.ReadInt16();

				switch( t_cmdprj)
				{
					case TCmdPrj.TIPO:
						this.Tipo = rd.ReadInt16();
						break;
					case TCmdPrj.POSPPAR:
						this.PosPPAR = rd.ReadInt16();
						break;
					case TCmdPrj.POSFPAR:
						this.PosFPAR = rd.ReadInt16();
						break;
					case TCmdPrj.NPSP:
						this.nPSP = rd.ReadInt16();
						break;
					case TCmdPrj.ENDCMDPRJ:
						fsai = true;
						break;
					default:
						Msg.MostraMsgOk( "Comando ARQPRJ desconhecido em Opc_IPAR.LePrj");
						return( false);
				}

			} while( !fsai);

			return( true);
		}
		
		/// <summary>
		/// The numbers differ from Opc_PPAR's TCmdPrj even for fields with the same name (POSFPAR
		/// is 4 here, 6 there).
		/// </summary>
		private enum TCmdPrj : Int16
		{
			OPCODE = 1,	// parametro = OpCode;
			TIPO = 2,	// parametro = Tipo;

			POSPPAR = 3,	// PosPPAR;
			POSFPAR = 4,	// PosFPAR;
			NPSP = 5,	// nPSP;

			ENDCMDPRJ = 999	// fim de cmd prj;
		}
    }
}
