using System;
using System.IO;
using static GaltaNex.TALNELIA.GBL;

namespace LADDER
{
    /// <summary>
    /// Middle part of a parallel block. It links to its IPAR, FPAR and to another PPAR; when that
    /// PPAR link is set, it draws a vertical branch line.
    /// </summary>
    public class Opc_PPAR : InstrParalelo
    {
        public int NumBytes;       // num bytes que a Instr ocupa ...

        public int PosIPAR;   // posicao do IPAR referente a instr actual ;
        public int PosFPAR;   // posicao do FPAR referente a instr actual ;
        public int PosPPAR;   // posicao do PPAR referente a instr actual ;
        
        /// <summary>
        /// Depends on whether the element is in series or in parallel, so its meaning follows
        /// fdespar.
        /// </summary>
        public int PosPPAI;   // posicao do PPAR atual (se em serie, o menos prox a sup esq);
                                        // se paralelo(fdespar=true), a posicao do etapa abaixo do PPAR ;
        
        public int nPSP;      // num posicoes SPACE ;

        public bool fInsere;          // flag de controle; 1=inserindo...

        private bool fdespar;
        public bool fDesPar { get { return (fdespar); } }

        public Opc_PPAR()
        {
            InitOpc( -1, -1, -1, -1, 0);
        }
        public Opc_PPAR( int pIPAR, int pFPAR, int pPPAI, int pPPAR, int npsp)
        {
            InitOpc( pIPAR, pFPAR, pPPAI, pPPAR,npsp);
        }

        private void InitOpc( int pIPAR, int pFPAR, int pPPAI, int pPPAR, int npsp)
        {
            // tipo do objeto ...
            OpCode = LADDERDEFS.TOpCode.PPAR;

            PosIPAR = pIPAR;
            PosFPAR = pFPAR;
            PosPPAR = pPPAR;
            PosPPAI = pPPAI;

            nPSP = npsp;

            fInsere = false;
            fdespar = false;
            NumBytes = 0;
        }
        
        /// <summary>
        /// Same as Opc_NULL.SETParalelo: it turns on the drawing and sets the height. RESParalelo
        /// keeps the height.
        /// </summary>
        public void SETParalelo( int h)
        {
            this.fdespar = true;
            this.ParHeight = h;
        }

        public void RESParalelo()
        {
            fdespar = false;
        }

        public bool IsParalelo { get { return (fdespar); } }

        /// <summary>
        /// Same as the IPAR versions: the counters live in the FPAR at PosFPAR. Decrements stop at
        /// zero.
        /// </summary>
        public void IncrANDP( LinhaLadder linlad)
        {
            // cade o FPAR existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            fpar.nANDP++;        // incr primeira ocorrencia de desvio;
        }

        public void IncrORP( LinhaLadder linlad)
        {
            // cade o FPAR existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            fpar.nORP++;        // incr primeira ocorrencia de desvio;
        }

        public void DecrANDP( LinhaLadder linlad)
        {
            // cade o FPAR existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            if( fpar.nANDP > 0)
                fpar.nANDP--;        // decr primeira ocorrencia de desvio;
        }

        public void DecrORP( LinhaLadder linlad)
        {
            // cade o FPAR existente?
            Opc_FPAR fpar = (Opc_FPAR) linlad.GetInstr( this.PosFPAR);
            if( fpar.nORP > 0)
                fpar.nORP--;        // decr primeira ocorrencia de desvio;
        }

		/// <summary>
		/// fdespar and ParHeight are not written; LePrj rebuilds the flag from PosPPAR.
		/// </summary>
		public void SalvaPrj( BinaryWriter wr)
		{
			wr.Write( (Int16) TCmdPrj.OpCode);
			wr.Write( (Int16) OpCode);
			wr.Write( (Int16) TCmdPrj.TIPO);
			wr.Write( (Int16) Tipo);

			wr.Write( (Int16) TCmdPrj.POSIPAR);
			wr.Write( (Int16) PosIPAR);
			wr.Write( (Int16) TCmdPrj.POSPPAR);
			wr.Write( (Int16) PosPPAR);
			wr.Write( (Int16) TCmdPrj.POSPPAI);
			wr.Write( (Int16) PosPPAI);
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
					case TCmdPrj.POSIPAR:
						this.PosIPAR = rd.ReadInt16();
						break;
					case TCmdPrj.POSPPAR:
						this.PosPPAR = rd.ReadInt16();
						break;
					case TCmdPrj.POSPPAI:
						this.PosPPAI = rd.ReadInt16();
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
						Msg.MostraMsgOk( "Comando ARQPRJ desconhecido em Opc_PPAR.LePrj");
						return( false);
				}

			} while( !fsai);
			
			// A PPAR link greater than 0 marks this element as a drawn parallel. Position 0 and
			// the default -1 both leave it off, and an element read earlier keeps its flag.
			if( PosPPAR > 0)
				fdespar = true;

			return( true);
		}
		
		/// <summary>
		/// The enum member is named OpCode, not OPCODE as in the other classes; the value 1 is the
		/// same.
		/// </summary>
		private enum TCmdPrj : Int16
		{
			OpCode = 1,	// parametro = OpCode;
			TIPO = 2,	// parametro = Tipo;

			POSIPAR = 3,
			POSPPAR = 4,
			POSPPAI = 5,
			POSFPAR = 6,
			NPSP = 7,

			ENDCMDPRJ = 999	// fim de cmd prj;
		}
    }
}
