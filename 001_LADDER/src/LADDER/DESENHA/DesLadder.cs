using System.Drawing;
using System.Drawing.Drawing2D;

namespace LADDER.DESENHA
{
	public class DesLadder
	{
		private Point pinilindes;
		private Point pmax;
		private Pen cursor_pen;

		public DesLadder()
		{
			cursor_pen = new Pen(Color.Red, 2);
		}

		public Color BackCor
		{
			get {return Defs.BackCor;}
			set {Defs.BackCor = value; }
		}

		public Point PMax
		{
			get {return pmax;}
			set {pmax = value;}
		}
		
		public Point PIniLinDes
		{
			get {return pinilindes;}
			set {pinilindes = value;}
		}

		
		/// <summary>
		/// Must be called before any drawing: it binds the Graphics object, loads the device's
		/// parameters and clears the surface with that device's background.
		/// </summary>
		public void Inicializa(Graphics grpDes, Defs.TDvcDes dvcDes, Point p_inilin, Point Pmax)
		{ 
			Defs.grpLadder = grpDes;
			pmax = Pmax; 
			pinilindes = p_inilin;
			switch (dvcDes)
			{
				case Defs.TDvcDes.VIDEO:
					Defs.InitParamDesVideo();
					break;
				case Defs.TDvcDes.PRT:
					Defs.InitParamDesPRT();
					break;
			}
			Defs.grpLadder.Clear(Defs.BackCor); 
		}

		
		// rotina que desenha um instrução
		private void DesenhaInstr(ObjInstr instr, Point pdes, GaltaNex.TALNELIA.ListComentarios lstCmt) 
		{
			// The drawing position is stored on the instruction so that later cursor drawing can
			// use its CursorRect.
			instr.PosDes = pdes;

			switch (instr.OpCode) 
			{
				case LADDERDEFS.TOpCode.NULL:
					Opc_NULL opcnull = (Opc_NULL)instr;
					
					// desenha instr.
					DesOpcNULL.DesInstr(opcnull);

					// desenha encadeadamento para baixo
					if (opcnull.fDesPar) DesOpcNULL.DesParalelo(opcnull);
					break;

				case LADDERDEFS.TOpCode.CTT:				// CONTATOS 
					Opc_CTT opcctt = (Opc_CTT)instr;
					DesOpcCTT.DesInstr(opcctt, lstCmt);
					break;

				case LADDERDEFS.TOpCode.OUT:				// OUT
					Opc_OUT opcout = (Opc_OUT)instr;
					DesOpcOUT.DesInstr(opcout, lstCmt);
					break;
				
				case LADDERDEFS.TOpCode.TMRCTD:			// TMRCTD
					Opc_TMRCTD opctmrctd = (Opc_TMRCTD)instr;
					DesOpcTMRCTD.DesInstr(opctmrctd);
					break;

				case LADDERDEFS.TOpCode.IPAR:				// PARALELO
					Opc_IPAR opcipar = (Opc_IPAR)instr;
					DesOpcPar.DesInstr(opcipar, false);
					DesOpcPar.DesParalelo(opcipar); 
					break;

				case LADDERDEFS.TOpCode.PPAR:		// PARALELO
					Opc_PPAR opcppar = (Opc_PPAR)instr;
					// For PPAR, the vertical link is drawn before the symbol so that the symbol is
					// painted over the link.
					if (opcppar.fDesPar) DesOpcPar.DesParalelo(opcppar);
					DesOpcPar.DesInstr(opcppar, true); 
					break;
				
				case LADDERDEFS.TOpCode.FPAR:					// PARALELO
					Opc_FPAR opcfpar = (Opc_FPAR)instr;
					DesOpcPar.DesInstr(opcfpar, false);
					DesOpcPar.DesParalelo(opcfpar);
					break;
				
				case LADDERDEFS.TOpCode.SEL:			// SELECIONADOR
					Opc_SEL opcsel = (Opc_SEL)instr;
					DesOpcSEL.DesInstr(opcsel);
					break;
				
				case LADDERDEFS.TOpCode.INA:	// INSTRUÇÕES ENCADEADAS

					Opc_INA opcina = (Opc_INA)instr;
					DesOpcINA.DesInstr(opcina);
					break;
				
				case LADDERDEFS.TOpCode.OUTA:	// INSTRUÇÕES ENCADEADAS
					Opc_OUTA opcouta = (Opc_OUTA)instr;
					DesOpcOUTA.DesInstr(opcouta);
					break;

				case LADDERDEFS.TOpCode.JMPCALL:	// INSTRUÇÕES JMP e CALL
					Opc_JMPCALL opcjmpcall = (Opc_JMPCALL)instr;
					DesOpcJMPCALL.DesInstr(opcjmpcall);
					break;
				
				case LADDERDEFS.TOpCode.MOVKW:			// INSTRUÇÃO MOVKW
					Opc_MOVKW opcmovkw = (Opc_MOVKW)instr;
					DesOpcMOVKW.DesInstr(opcmovkw);
					break;
				
				
				case LADDERDEFS.TOpCode.MOVKB:			// INSTRUÇÕES MOVKB
					Opc_MOVKB opcmovkb = (Opc_MOVKB)instr;
					DesOpcMOVKB.DesInstr(opcmovkb);
					break;
				
				case LADDERDEFS.TOpCode.MOV:			// INSTRUÇÕES MOV 
					Opc_MOV opcmov = (Opc_MOV)instr;
					DesOpcMOV.DesInstr(opcmov);
					break;
			}
		}

		
		/// <summary>
		/// At PosLin -1 the rectangle frames the rung header, placed relative to the rung's drawing
		/// origin and sized from pmax instead of any instruction.
		/// </summary>
		public int DesenhaLadder(Ladder ladder, int nlinatual) { return 300; } // TEMPSTUB
		public void DesCursor(Ladder ladder) 
		{
			if (ladder.Cursor.PosLin != -1)
				Defs.grpLadder.DrawRectangle(cursor_pen, ladder.Cursor.Instr.CursorRect);
			else
				Defs.grpLadder.DrawRectangle(cursor_pen, pinilindes.X - 18, pinilindes.Y - 49,
					pmax.X - 2, pinilindes.Y - 35);
		}
	}
}
