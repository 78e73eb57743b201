/*
 * Tracks an editing cursor over one ladder line, held as a flat sequence of instructions addressed
 * by index through LinhaLadder.GetInstr. PosLin is the current index and instr caches the
 * instruction there. Each move computes a new PosLin and then reloads instr, so the two agree
 * after every call except where a move returns early. Parallel blocks are walked through the index
 * links that their IPAR, PPAR and FPAR entries carry. Searches for line starts and outputs are
 * handed to LinhaLadder. A PosLin of -1 is a slot before index 0 that holds no instruction.
 */
using System.Drawing;

namespace LADDER
{
//---------------------------------------------------------------
public class Cursor {
//---------------------------------------------------------------

	public int PosLin;
    /// <summary>
    /// Instruction at PosLin, cached so Instr and the move logic need not look it up again; it is
    /// left unchanged when PosLin becomes -1.
    /// </summary>
    ObjInstr instr;
    LinhaLadder linlad;

    public ObjInstr Instr {
        get { return instr; }
    }
//___________________________________________________________

public Cursor(LinhaLadder linlad, Point posdes)
{
    this.linlad = linlad;
	PosLin = 0;
    // Every cursor starts on index 0.
    instr = (ObjInstr)this.linlad.GetInstr(PosLin);
}

//___________________________________________________________
//
public void Move(int poslin)
{
    // Move takes the index as given, with no range check, and reloads instr from it at once.
    PosLin = poslin;
    instr = (ObjInstr)linlad.GetInstr(PosLin);
} 

//___________________________________________________________

public void MoveLeft()
{
int poslin;
Opc_PPAR opc_ppar;
Opc_FPAR opc_fpar;

	// From index 0 the cursor steps to -1 without touching instr, which still holds the
	// instruction at index 0.
	if (PosLin == 0){  //Atingiu o limite de PosLin pra esquerda (PosLin==0)
		PosLin = -1;
		return;
	}
    
    // At -1 there is nothing further left, so the call does nothing.
    if (PosLin == -1)
    {
        return;
    }

    // Parallel markers are skipped as units; anything else moves one slot left.
    switch(instr.OpCode)
    {
    case LADDERDEFS.TOpCode.FPAR:
        opc_fpar = (Opc_FPAR)instr;
        poslin = opc_fpar.PosPPAR;
        // From an FPAR the cursor lands one before the position in PosPPAR, e.g. an FPAR with
        // PosPPAR 6 gives PosLin 5.
        PosLin = poslin - 1;
        break;

    case LADDERDEFS.TOpCode.PPAR:
        opc_ppar = (Opc_PPAR)instr;

            int posipar = opc_ppar.PosIPAR;
            int pospai = opc_ppar.PosPPAI;
            // A PPAR leads to the PPAR before it, or to the IPAR when PosPPAI is negative.
            PosLin = pospai >= 0 ? pospai : posipar;
        break;

    default:
        PosLin--;
        break;
    }
    instr = (ObjInstr)linlad.GetInstr(PosLin);
}

//___________________________________________________________

public void MoveRight()
{
Opc_PPAR opc;

	// Stays put on the last index; from -1 this test fails for a non-empty line and the cursor
	// moves to 0.
	if(PosLin >= linlad.Count - 1)
        return;

    PosLin++;
    instr = (ObjInstr)linlad.GetInstr(PosLin);
	// Only a PPAR triggers a jump.
	if (instr.OpCode != LADDERDEFS.TOpCode.PPAR)
        return;

    opc = (Opc_PPAR)instr;
    // Landing on a PPAR jumps straight to its PosFPAR, so everything between the two is passed
    // over; e.g. stepping from 4 onto a PPAR at 5 with PosFPAR 12 ends at 12.
    PosLin = opc.PosFPAR;
    instr = (ObjInstr)linlad.GetInstr(PosLin);
}

//___________________________________________________________

public void MoveDown()
{
int poslin, auxpos;
Opc_NULL opc_null;
Opc_CTT opc_ctt;

	//Se posição for no Bloco de Instrução

	if (PosLin == -1)
	{
		// From -1 the cursor always goes to index 0.
		PosLin = 0;
		instr  = (ObjInstr)linlad.GetInstr(PosLin);
		return;
	}

    //Se Cond_Alim de Cond_Nova.OpCode = ANDC, Obtém XLD acima
    //Retorna a posição encontrada se Retorn>0
    //Pega a posição Anterior como atual
    poslin = PosLin;

    ObjInstr instrlin = instr;
    // An ANDC has no case of its own below; if ProcXLDCAntes returns a position above 0, that
    // position drives the decisions that follow, so the move acts as if made from it, while PosLin
    // itself is not changed here.
    if (instrlin.OpCode == LADDERDEFS.TOpCode.CTT)
    {
        opc_ctt = (Opc_CTT)instrlin;
        if (opc_ctt.Tipo == LADDERDEFS.TTipoCTT.ANDC)
        {
            auxpos = linlad.ProcXLDCAntes(poslin);
            if (auxpos > 0)
            {
                poslin = auxpos;
            }
        }
    }
    // Neighbour indexes of the chosen position, used as poslin-1 and poslin+1 in the cases below.
    int poslin_ctt_ant = poslin - 1;
    int poslin_ctt_pos = poslin + 1;
    instrlin = (ObjInstr)linlad.GetInstr(poslin);
    switch (instrlin.OpCode)
    {
    case LADDERDEFS.TOpCode.NULL:
        opc_null = (Opc_NULL)instrlin;
        if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
        {
            // On a line-start NULL, PosLin becomes whatever ProcIniLinApos returns for it.
            auxpos = linlad.ProcIniLinApos(poslin,linlad);
            PosLin = auxpos;
        }
        break;

    //Se é CTT/ORC
    case LADDERDEFS.TOpCode.CTT:
        ObjInstr instrant;
        Opc_CTT ctt;
        Opc_NULL nul;
        Opc_PPAR ppar;
        Opc_IPAR ipar;
        int pos;

        ctt = (Opc_CTT)instrlin;
            switch (ctt.Tipo)
            {
            case LADDERDEFS.TTipoCTT.LDC:
            case LADDERDEFS.TTipoCTT.ORC:
                // LDC and ORC move only when poslin+1 is below the last index, i.e. at least two
                // instructions follow; otherwise the cursor stays.
                if (poslin_ctt_pos < linlad.Count-1)
                {
                    // The instruction before an LDC or ORC is cast to Opc_NULL, so it must be one;
                    // the cast throws InvalidCastException otherwise.
                    nul = (Opc_NULL)linlad.GetInstr(poslin_ctt_ant);
        			if (nul.Tipo == LADDERDEFS.TTipoNull.INILIN) 	
        			{
        				pos = linlad.ProcIniLinApos(poslin_ctt_ant, linlad);
  				// Goes one past the position ProcIniLinApos returns for that line-start NULL.
  				PosLin = pos + 1;
                        }
                        else
        			{
                        	// Otherwise the choice depends on the instruction two slots back.
                        	instrant = (ObjInstr)linlad.GetInstr(poslin_ctt_ant - 1);
        				switch (instrant.OpCode)
        				{
        				case LADDERDEFS.TOpCode.NULL:
        					pos = linlad.ProcIniLinApos(poslin_ctt_pos, linlad);
        					PosLin = pos + 1;
        				break;

     				    //CTT aponta para IPAR
        				case LADDERDEFS.TOpCode.IPAR:
        					ipar = (Opc_IPAR)instrant;
        					// e.g. an IPAR whose PosPPAR is 10 gives PosLin 12.
        					PosLin = ipar.PosPPAR + 2;
        				break;

        				//Antes é PPAR
				
        				case LADDERDEFS.TOpCode.PPAR:
        					ppar = (Opc_PPAR)instrant;
        					// A PPAR with PosPPAR 0 or less leaves the cursor where it is.
        					if (ppar.PosPPAR > 0)
        						PosLin = ppar.PosPPAR + 2;
        				break;
                    }
        				
        			}
                }
            break;
        }
        break;
		
	    //OUT
    case LADDERDEFS.TOpCode.OUT:
        // Searches for an OUT from the slot after the current one; a result of 0 or less leaves
        // the cursor in place.
        auxpos = linlad.ProcInstrApos(LADDERDEFS.TOpCode.OUT, poslin_ctt_pos);
        if (auxpos>0)
        {
            PosLin = auxpos;
        }
        break;

        //Se é IPAR
    case LADDERDEFS.TOpCode.IPAR:
        ipar = (Opc_IPAR)instrlin;
        // An IPAR jumps to the position in its PosPPAR.
        poslin = ipar.PosPPAR;
        PosLin = poslin;
        break;
    case LADDERDEFS.TOpCode.PPAR:
        ppar = (Opc_PPAR)instrlin;
        poslin = ppar.PosPPAR;
        // A negative PosPPAR on a PPAR leaves the cursor in place.
        if (poslin >= 0) PosLin = poslin;
        break;
    case LADDERDEFS.TOpCode.FPAR:
        // From an FPAR the cursor steps back one slot.
        PosLin--;
        break;

    default:
        break;
    }
    // Refreshes instr for whichever PosLin the case chose, including an unchanged one.
    instr = (ObjInstr)linlad.GetInstr(PosLin);
}

//___________________________________________________________

public void MoveUp()
{
int poslin, posppai, auxpos, auxpos_xld, poslin_ctt_ant;
Opc_PPAR opc_ppar;
Opc_NULL opc_null;
Opc_CTT opc_ctt;
ObjInstr instrant;

	// At -1 there is no row above, so nothing changes.
	if (PosLin == -1) return;

    poslin = PosLin;

    ObjInstr instrlin = instr;
    // Same ANDC redirection as in MoveDown: a positive result from ProcXLDCAntes replaces poslin
    // for the cases below.
    if (instrlin.OpCode == LADDERDEFS.TOpCode.CTT)
    {
        opc_ctt = (Opc_CTT)instrlin;
        if (opc_ctt.Tipo == LADDERDEFS.TTipoCTT.ANDC)
        {
            auxpos_xld = linlad.ProcXLDCAntes(poslin);
            if (auxpos_xld > 0)
            {
                poslin = auxpos_xld;
            }
        }
    }
    poslin_ctt_ant = poslin - 1;
    instrlin = (ObjInstr)linlad.GetInstr(poslin);
    switch (instrlin.OpCode)
    {

    case LADDERDEFS.TOpCode.NULL:
        opc_null = (Opc_NULL)instrlin;
        if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
        {
			// A line-start NULL at index 0 sends the cursor to -1 and leaves instr as it was.
			if(poslin == 0)	                //primeiro carater
			{
				PosLin = -1;
	    		return;
			}

            //Se INILIN retorna PosFim da linha Anterior
            auxpos = linlad.ProcIniLinAntes(poslin);

            // Otherwise takes the position ProcIniLinAntes returns for this line start.
            PosLin = auxpos;
        }
        else
        {
            // A NULL that is not a line start moves onto the next slot only if that slot is an
            // FPAR.
            int i=poslin+1;
            instrlin = (ObjInstr)linlad.GetInstr(i);
            if (instrlin.OpCode == LADDERDEFS.TOpCode.FPAR) PosLin = i;
        }
        break;

    case LADDERDEFS.TOpCode.CTT:
        //Se Preced (Anterior) for Começo de Linha, retorna Ponteiro
        //para último nó paralelo

        opc_ctt = (Opc_CTT)instrlin;
        switch (opc_ctt.Tipo)
        {
        case LADDERDEFS.TTipoCTT.LDC:
        case LADDERDEFS.TTipoCTT.ORC:
                // An LDC or ORC at index 1 or less stays put.
                if (poslin_ctt_ant > 0)
                {
                    opc_null = (Opc_NULL)linlad.GetInstr(poslin_ctt_ant);
                    if (opc_null.Tipo == LADDERDEFS.TTipoNull.INILIN)
                    {
                        auxpos = linlad.ProcIniLinAntes(poslin_ctt_ant - 1);
                        // Lands one past the position ProcIniLinAntes returns for the slot before
                        // the NULL.
                        PosLin = auxpos + 1;
                    }
					else
					{
                        instrant = (ObjInstr)linlad.GetInstr(poslin_ctt_ant - 1);

						switch(instrant.OpCode)
						{
						case LADDERDEFS.TOpCode.NULL:
							auxpos = linlad.ProcIniLinAntes(poslin_ctt_ant);
							PosLin = auxpos + 1;
						    break;
						
					    //CTT aponta para IPAR
						case LADDERDEFS.TOpCode.IPAR:
							// Returning here skips the final reload; PosLin is unchanged, so instr
							// still matches it.
							return;

						//Antes é PPAR
						
						case LADDERDEFS.TOpCode.PPAR:

							opc_ppar = (Opc_PPAR)instrant;
							// Prefers PosIPAR+2, then PosPPAI+2, each only when positive; e.g.
							// PosIPAR 0 and PosPPAI 7 give 9.
							if (opc_ppar.PosIPAR > 0)
								PosLin = opc_ppar.PosIPAR + 2;
                            else
                                if (opc_ppar.PosPPAI > 0)
                                    PosLin = opc_ppar.PosPPAI + 2;
							break;
						}
					}
                }
            break;
        }
        break;

    case LADDERDEFS.TOpCode.OUT:
        //ProcInstrAntes OR ProcIniLin
        auxpos = linlad.ProcInstrAntes(LADDERDEFS.TOpCode.OUT, poslin_ctt_ant);

        // The backward search for an OUT starts from the slot before; a result of 0 or less keeps
        // the cursor.
        if (auxpos > 0)
        {
            PosLin = auxpos;
            }
        break;

    //Se é PPAR
    case LADDERDEFS.TOpCode.PPAR:
        opc_ppar = (Opc_PPAR)instrlin;
        // Previous parallel node; negative means this is the first PPAR, so go to the IPAR.
        posppai = opc_ppar.PosPPAI;
        if (posppai >= 0) 
            PosLin = posppai;
        else
        {
            auxpos = opc_ppar.PosIPAR;
            PosLin = auxpos;
        }
        break;

    
    default:
        break;
    }
    instr = (ObjInstr)linlad.GetInstr(PosLin);
}

//-------------------------------
} //class

} //namespace
