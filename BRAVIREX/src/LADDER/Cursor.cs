/*
 * Tracks the edit cursor inside one ladder rung and moves it in four directions. The cursor is
 * kept as a position in the rung's instruction list, plus the instruction found there. Position -1
 * stands for the rung header, which DesLadder.DesCursor frames instead of an instruction's
 * CursorRect. Each move works out the new PosLin from the opcode under the cursor and the links
 * stored in IPAR, PPAR and FPAR, then re-reads instr from the rung so the two stay paired. When no
 * case applies, the position is kept.
 */
using System.Drawing;

namespace LADDER {
	// ################ CLASSE CURSOR ################################
	public class Cursor {
		/// <summary>
		/// Writing PosLin directly leaves instr on the old instruction; Move updates both together.
		/// </summary>
		public int PosLin = 0;
		private ObjInstr instr;
		private LinhaLadder linlad;

		public ObjInstr Instr { get { return instr; } }

		// construtor
		public Cursor(LinhaLadder linlad, Point posdes) {
			this.linlad = linlad;
			PosLin = 0;// posição relativa a linha
			// A new cursor starts on the first instruction of the rung, not on the header.
			instr = (ObjInstr)linlad.GetInstr(PosLin);
		}

		public void Move(int poslin) {
			PosLin = poslin;
			instr = (ObjInstr)linlad.GetInstr(PosLin);
		}

		/// <summary>
		/// Left from position 0 reaches the header (-1); left from the header does nothing.
		/// </summary>
		public void MoveLeft() {
			if (PosLin == 0) {
				PosLin = -1;
				return;
			}
			else if (PosLin == -1) return;

			// From an FPAR, the cursor lands just before the PPAR it refers to; from a PPAR, it
			// jumps to PosPPAI, or to PosIPAR when PosPPAI is negative.
			switch (instr.OpCode) {
				case LADDERDEFS.TOpCode.FPAR:
					Opc_FPAR opc_fpar = (Opc_FPAR)instr;
					int posppar = opc_fpar.PosPPAR;
					PosLin = posppar -1;
					break;
				case LADDERDEFS.TOpCode.PPAR:
					Opc_PPAR opc_ppar = (Opc_PPAR)instr;
					int posipar = opc_ppar.PosIPAR;
					int posppai = opc_ppar.PosPPAI;
					PosLin = (posppai >= 0)? posppai : posipar;
					break;
				default:
					PosLin--;
					break;
			}
			instr = (ObjInstr)linlad.GetInstr(PosLin);
		}

		
		
		public void MoveRight() {
			// Stops on the last instruction: with Count 5, a cursor at 4 stays at 4.
			if (PosLin >= linlad.Count - 1)
				return;

			PosLin++;
			instr = (ObjInstr)linlad.GetInstr(PosLin);
			// A PPAR is not a resting place going right; the cursor jumps on to the PosFPAR it
			// stores.
			if (instr.OpCode == LADDERDEFS.TOpCode.PPAR)
			{
				Opc_PPAR opc_ppar = (Opc_PPAR)instr;
				PosLin = opc_ppar.PosFPAR;
				instr = (ObjInstr)linlad.GetInstr(PosLin);
			}
		}

		
		
		public void MoveDown()
		{
			int i;
			Opc_NULL opc_null;
			Opc_PPAR opc_ppar;
			Opc_IPAR opc_ipar;
			int posfinal, posppar, posfinalprx; 
			int poscur = PosLin;

			// Down from the header goes to the first instruction.
			if (poscur == -1)
			{
				PosLin = 0;
				instr = (ObjInstr)linlad.GetInstr(PosLin);
				return;
			}

			Opc_CTT opc_ctt;
			ObjInstr pinstr = instr;
			// On an ANDC contact, the search starts from the position ProcXLDCAntes returns, when
			// that is above 0.
			if (pinstr.OpCode == LADDERDEFS.TOpCode.CTT)
			{
				opc_ctt = (Opc_CTT)pinstr;
				if (opc_ctt.Tipo == LADDERDEFS.TTipoCTT.ANDC)
				{
					i = linlad.ProcXLDCAntes(poscur);
					if (i > 0)
						poscur = i;
				}
			}
			// posfinal and posfinalprx are the neighbours of the starting position, used below to
			// pick the target row.
			posfinal = poscur - 1;
			posfinalprx = poscur + 1;

			pinstr = (ObjInstr)linlad.GetInstr(poscur);
			switch (pinstr.OpCode)
			{
				case LADDERDEFS.TOpCode.NULL:
					opc_null = (Opc_NULL)pinstr;
					if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
					{
						i = linlad.ProcIniLinApos(poscur, linlad);
						PosLin = i;
					}
					break;
				case LADDERDEFS.TOpCode.CTT:
					opc_ctt = (Opc_CTT)pinstr;
					switch (opc_ctt.Tipo)
					{
						case LADDERDEFS.TTipoCTT.LDC:
						case LADDERDEFS.TTipoCTT.ORC:
							// Moves only while poscur+1 is before the last index; otherwise the
							// cursor stays.
							if (posfinalprx < linlad.Count - 1)
							{
								opc_null = (Opc_NULL)linlad.GetInstr(posfinal);
								if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
								{
									i = linlad.ProcIniLinApos(posfinal, linlad);
									PosLin = i + 1;
								}
								else
								{							
									// Looks two places before the starting position to choose the
									// target.
									ObjInstr instr_final = (ObjInstr)linlad.GetInstr(posfinal -1);
									switch (instr_final.OpCode)
									{
										case LADDERDEFS.TOpCode.NULL:
											i = linlad.ProcIniLinApos(posfinalprx, linlad);
											PosLin = i + 1;
											break;
										case LADDERDEFS.TOpCode.IPAR:
											opc_ipar = (Opc_IPAR)instr_final;
											// Example: an IPAR with PosPPAR 7 sends the cursor to
											// 9.
											PosLin = opc_ipar.PosPPAR + 2;
											break;
										case LADDERDEFS.TOpCode.PPAR:
											opc_ppar = (Opc_PPAR)instr_final;
											if (opc_ppar.PosPPAR > 0)
												PosLin = opc_ppar.PosPPAR + 2;
											break;
									}
								}
							}
							break;
					}
					break;
				case LADDERDEFS.TOpCode.OUT:
					// Goes to the next OUT after poscur+1; a result of 0 or less keeps the cursor
					// where it is.
					i = linlad.ProcInstrApos(LADDERDEFS.TOpCode.OUT, posfinalprx);
					if (i > 0)
						PosLin = i;
					break;
				case LADDERDEFS.TOpCode.IPAR:
					opc_ipar = (Opc_IPAR)pinstr;
					posppar = opc_ipar.PosPPAR;
					PosLin = posppar;
					break;
				case LADDERDEFS.TOpCode.PPAR:
					opc_ppar = (Opc_PPAR)pinstr;
					posppar = opc_ppar.PosPPAR;
					if (posppar >= 0)
						PosLin = posppar;
					break;
				case LADDERDEFS.TOpCode.FPAR:
					// From an FPAR, down steps back to the previous instruction.
					PosLin--;
					break;
			}
			instr = (ObjInstr)linlad.GetInstr(PosLin);
		}

		
		public void MoveUp()
		{
			// Up from the header does nothing.
			if (PosLin == -1)
				return;
			int i; 
			Opc_NULL opc_null;
			Opc_PPAR opc_ppar;
			int posfinal, posipar, posppai, posfinalprx;
			
			int poscur = PosLin;
			Opc_CTT opc_ctt;
			ObjInstr pinstr = instr;
			if (pinstr.OpCode == LADDERDEFS.TOpCode.CTT)
			{
				opc_ctt = (Opc_CTT)pinstr;
				if (opc_ctt.Tipo == LADDERDEFS.TTipoCTT.ANDC)
				{
					i = linlad.ProcXLDCAntes(poscur);
					if (i > 0)
						poscur = i;
				}
			}
			posfinal = poscur - 1;
			
			pinstr = (ObjInstr)linlad.GetInstr(poscur);
			switch (pinstr.OpCode)
			{
				case LADDERDEFS.TOpCode.NULL:
					opc_null = (Opc_NULL)pinstr;
					if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
					{
						// The first row's INILIN leads up to the header.
						if (poscur == 0)
						{
							PosLin = -1;
							return;
						}
						else
						{
							i = linlad.ProcIniLinAntes(poscur);
							PosLin = i;
						}
					}
					else
					{
						posfinalprx = poscur + 1;
						pinstr = (ObjInstr)linlad.GetInstr(posfinalprx);
						// A non-INILIN NULL moves onto a directly following FPAR.
						if (pinstr.OpCode == LADDERDEFS.TOpCode.FPAR)
							PosLin = posfinalprx;
					}
					break;
				case LADDERDEFS.TOpCode.CTT:
					opc_ctt = (Opc_CTT)pinstr;
					switch (opc_ctt.Tipo)
					{
						case LADDERDEFS.TTipoCTT.LDC:
						case LADDERDEFS.TTipoCTT.ORC:
							if (posfinal > 0)
							{
								opc_null = (Opc_NULL)linlad.GetInstr(posfinal);
								if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
								{
									i = linlad.ProcIniLinAntes(posfinal - 1);
									PosLin = i + 1;
								}
								else
								{							
									ObjInstr instr_final = (ObjInstr)linlad.GetInstr(posfinal -1);
									switch (instr_final.OpCode)
									{
										case LADDERDEFS.TOpCode.NULL:
											i = linlad.ProcIniLinAntes(posfinal);
											PosLin = i + 1;
											break;
										case LADDERDEFS.TOpCode.IPAR:
											// Leaves both PosLin and instr unchanged.
											return;			// sobe para cima do IPAR e interrompe
										case LADDERDEFS.TOpCode.PPAR:
											opc_ppar = (Opc_PPAR)instr_final;
											// PosIPAR is preferred; PosPPAI is used only when
											// PosIPAR is not above 0.
											if (opc_ppar.PosIPAR > 0)
												PosLin = opc_ppar.PosIPAR + 2;
											else if (opc_ppar.PosPPAI > 0)
												PosLin = opc_ppar.PosPPAI + 2;
											break;
									}
								}
							}
							break;
					}
					break;
				case LADDERDEFS.TOpCode.OUT:
					i = linlad.ProcInstrAntes(LADDERDEFS.TOpCode.OUT, posfinal);
					if (i > 0)
						PosLin = i;
					break;
				case LADDERDEFS.TOpCode.PPAR:
					opc_ppar = (Opc_PPAR)pinstr;
					posppai = opc_ppar.PosPPAI;
					// A PPAR goes up to PosPPAI, or to its IPAR when PosPPAI is negative.
					if (posppai >= 0)
						PosLin = posppai;
					else
					{
						posipar = opc_ppar.PosIPAR;
						PosLin = posipar;
					}
					break;
			}
			// Re-reads instr for the final position, even when PosLin did not change.
			instr = (ObjInstr)linlad.GetInstr(PosLin);
		}
	}
}
