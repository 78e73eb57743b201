/*
 * Builds and removes parallel branches in one ladder line held by a LinhaLadder, whose entries are
 * addressed by position and whose branch markers IPAR, PPAR and FPAR store each other's positions
 * as links. IniParalelo records a start at the cursor and either leaves it pending or, on a
 * contact or output, picks both ends itself and calls FimParalelo at once. FimParalelo takes the
 * cursor as the end, checks the range, picks the instruction for the new branch and inserts
 * markers, blank spacers and that instruction. Each insertion path and each deletion then calls
 * AcertaIndices to shift the stored links of markers that moved. Remove deletes a branch through
 * Del1InstrPar and DelLinPPAR, and Cancela drops a pending start; posini, posfim and fativo carry
 * the start between these calls, so a start must come before FimParalelo or Cancela.
 */
using System;
using LADDERDEFS;

namespace LADDER
{
    /// <summary>
    /// Holds at most one pending parallel start for the line given at construction and edits that
    /// line in place.
    /// </summary>
    public class Paralelo
    {
        /// <summary>
        /// The line edited by every method; all positions handled here are indexes into it.
        /// </summary>
        LinhaLadder linlad;
        /// <summary>
        /// Start and end of the range being built. FimParalelo swaps them when the cursor lies
        /// before the start, and steps either one over markers or instructions before inserting.
        /// </summary>
        int posini, posfim;
        /// <summary>
        /// True while a start recorded by IniParalelo waits for FimParalelo or Cancela; IniParalelo
        /// ignores new starts while it is set.
        /// </summary>
        bool fativo = false;


        public Paralelo(LinhaLadder linlad)
        {
            fativo = false;
            this.linlad = linlad;
        }

        /// <summary>
        /// Reports the pending flag; it stays true after a FimParalelo call that returns early
        /// without inserting.
        /// </summary>
        public bool fAtivo
        {
            get { return fativo; }
        }

        /// <summary>
        /// Records the cursor position as both start and end, then decides by the instruction under
        /// the cursor. A blank or a PPAR gets marked and left pending, an IPAR is left pending
        /// unmarked, a contact or output is wrapped at once by moving the cursor and calling
        /// FimParalelo with -1 as address, and FPAR, JMPCALL and the MOV instructions do nothing.
        /// The code reads neighbouring instructions two positions away and spacer blanks one
        /// position away.
        /// </summary>
        public void IniParalelo(Cursor crs)
        {
            Opc_CTT optCTT;

            // A second start while one is pending is ignored rather than replacing it.
            if (fativo) return;
            posini = crs.PosLin;
            posfim = crs.PosLin;
            ObjInstr instr = (ObjInstr) linlad.GetInstr( crs.PosLin);
            switch( instr.OpCode)
            {
                // On a blank, a line with a single entry yields no start; otherwise the
                // instruction beside the blank decides whether the blank is marked as a pending
                // start.
                case TOpCode.NULL:
                    // se insere em branco, sem implicacoes
                    if( linlad.Count == 1) return;
                    // At the last position nothing follows, so the entry before the blank decides;
                    // for example a final blank after an OUT becomes a start, one after a MOV does
                    // not.
                    if( crs.PosLin >= linlad.Count-1)
                    {
                        ObjInstr AuxInstr = (ObjInstr) linlad.GetInstr( crs.PosLin-1);
                        switch( AuxInstr.OpCode)
                        {
                            case TOpCode.FPAR:
                            case TOpCode.CTT:
                            case TOpCode.OUT:
                                Opc_NULL opt = (Opc_NULL) instr;
                                opt.SETParalelo(40);
                                fativo = true;
                                break;
                            case TOpCode.TMRCTD:
                            case TOpCode.SEL:
                            case TOpCode.INA:
                            case TOpCode.JMPCALL:
                            case TOpCode.MOVKW:
                            case TOpCode.MOVKB:
                            case TOpCode.MOV:
                                return;
                            // Any other instruction before a final blank raises an exception.
                            default:
                                throw new Exception("INSTR ANTES NULL(FIM-LINHA)?...");
                        }
                        break;
                    }
                    else
                    {
                        // Inside the line the entry after the blank decides; only SEL and INA
                        // refuse the start, and opcodes outside the listed ones throw.
                        ObjInstr AuxInstr = (ObjInstr) linlad.GetInstr( crs.PosLin+1);
                        switch( AuxInstr.OpCode)
                        {
                            case TOpCode.NULL:
                            case TOpCode.IPAR:
                            case TOpCode.FPAR:
                            case TOpCode.PPAR:
                            case TOpCode.TMRCTD:
                            case TOpCode.CTT:
                            case TOpCode.OUT:
                            case TOpCode.JMPCALL:
                            case TOpCode.MOVKW:
                            case TOpCode.MOVKB:
                            case TOpCode.MOV:
                                Opc_NULL opt = (Opc_NULL) instr;
                                opt.SETParalelo(40);
                                fativo = true;
                                break;
                            case TOpCode.SEL:
                            case TOpCode.INA:
                                // maquina de estado nao pode ser colocada em paralelo
                                return;
                            default:
                                throw new Exception("INSTR APOS NULL?...");
                        }
                        break;
                    }
                // An existing IPAR becomes the start without a mark, so Cancela has nothing to
                // clear for it.
                case TOpCode.IPAR:
                    fativo = true;
                    break;
                // An existing PPAR becomes the start, so FimParalelo can add another branch to its
                // group.
                case TOpCode.PPAR:
                    Opc_PPAR opt4 = (Opc_PPAR) instr;
                    opt4.SETParalelo(40);
                    fativo = true;
                    break;
                // These entries cannot start a branch; fativo stays false and only posini and
                // posfim are recorded.
                case TOpCode.FPAR:
                case TOpCode.JMPCALL:
                case TOpCode.MOVKW:
                case TOpCode.MOVKB:
                case TOpCode.MOV:
                    break;
                // On a contact the branch is built at once: posini goes to the blank before it and
                // the cursor to the blank after it or to a marker's FPAR, then FimParalelo runs
                // without a second cursor position. Contact kinds other than LDC, ANDC and ORC
                // fall through with no effect.
                case TOpCode.CTT:
                    optCTT = (Opc_CTT) instr;
                    switch( optCTT.Tipo)
                    {
                        // What stands two positions before an LDC decides whether the wrap covers
                        // this contact alone or a whole existing branch.
                        case TTipoCTT.LDC:
                            // pega instr2
                            if( posini > 1)
                            {
                                // A blank two positions back means the contact alone is wrapped.
                                ObjInstr instr2 = (ObjInstr) linlad.GetInstr(crs.PosLin-2);
                                switch( instr2.OpCode)
                                {
                                    // Example: a contact at 7 gives posini 6 and cursor 8, so
                                    // FimParalelo receives the range 6 to 8.
                                    case TOpCode.NULL:
                                        posini = crs.PosLin-1;
                                        crs.PosLin++;
                                        FimParalelo(crs, -1);
                                        break;
                                    // The contact follows an IPAR or PPAR, so the entry two
                                    // positions after it decides how far the wrap reaches; an ANDC
                                    // contact or an IPAR there keeps the wrap to this contact.
                                    case TOpCode.IPAR:
                                    case TOpCode.PPAR:
                                        // pega instr3
                                        ObjInstr instr3 = (ObjInstr) linlad.GetInstr(crs.PosLin+2);
                                        switch( instr3.OpCode)
                                        {
                                            case TOpCode.CTT:
                                                // IPAR/PPAR/LDC/ANDC
                                                optCTT = (Opc_CTT) instr3;
                                                switch( optCTT.Tipo)
                                                {
                                                    case TTipoCTT.ANDC:
                                                        posini = crs.PosLin-1;
                                                        crs.PosLin++;
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR APOS(LDC/ORC) ??...");
                                                }
                                                break;
                                            case TOpCode.IPAR:
                                                posini = crs.PosLin-1;
                                                crs.PosLin++;
                                                break;
                                            case TOpCode.PPAR:
                                                // For a contact followed by a PPAR, the branch
                                                // starts at the IPAR or PPAR before it and the
                                                // cursor jumps to the FPAR that marker points to,
                                                // so the new branch covers the whole existing one.
                                                posini = crs.PosLin-2;
                                                crs.PosLin = (instr2.OpCode == TOpCode.IPAR) ? ((Opc_IPAR) instr2).PosFPAR : ((Opc_PPAR) instr2).PosFPAR;
                                                break;
                                            default:
                                                throw new Exception("INSTR APOS ??...");
                                        }
                                        // Each path above that does not throw has set posini and
                                        // moved the cursor, so the end is read from the cursor.
                                        FimParalelo(crs, -1);
                                        break;
                                    default:
                                        throw new Exception("INSTR ANTES XLDC?...");
                                }
                            }
                            else
                            {
                                // With at most one entry before the contact, only the contact
                                // itself is wrapped.
                                posini = crs.PosLin-1;
                                crs.PosLin++;
                                FimParalelo(crs, -1);
                            }
                            break;
                        // An ANDC in series is wrapped alone, from the blank before it to the
                        // blank after it.
                        case TTipoCTT.ANDC:
                            posini = crs.PosLin-1;
                            crs.PosLin++;
                            FimParalelo(crs, -1);
                            break;
                        // An ORC gets no branch of its own: the start moves back two positions
                        // onto the PPAR expected there and the end jumps to that PPAR's FPAR, so a
                        // new branch joins that group. fativo is not set here; FimParalelo clears
                        // it if it inserts.
                        case TTipoCTT.ORC:
                            crs.PosLin -=2;
                            //pega instr1
                            int pposini = crs.PosLin;
                            // The cast throws if the entry two before the ORC is not a PPAR.
                            Opc_PPAR pini = (Opc_PPAR) linlad.GetInstr(pposini);
                            pini.SETParalelo(40);
                            posini = pposini;
                            crs.PosLin = pini.PosFPAR;
                            FimParalelo(crs, -1);
                            break;
                    }
                    break;
                // An output is wrapped alone like a series contact; FimParalelo then sees this OUT
                // before the blank end and picks an OUTP output as the new branch's instruction.
                case TOpCode.OUT:
                    posini = crs.PosLin-1;
                    crs.PosLin++;
                    FimParalelo(crs, -1);
                    break;
                default:
                    throw new Exception("INSTR INI PAR?...");
            }
        }

        /// <summary>
        /// Adds numinstr to the stored links of each IPAR, PPAR and FPAR from pos_ini up to
        /// pos_fim, and to partner links outside that span, after entries were inserted (positive)
        /// or removed (negative). The fInsere flag makes each link move once: the first marker of a
        /// group that is visited shifts its partners' links and sets the flag, and the FPAR that
        /// closes the group clears flags instead of shifting again. Entries in the range must
        /// already sit at their new positions, since partners are fetched by shifted index.
        /// </summary>
        public void AcertaIndices(int pos_ini, int pos_fim, int numinstr)
        {
            ObjInstr instr;
            Opc_PPAR optPPAR;
            Opc_PPAR optPPARaux;
            Opc_IPAR optIPAR;
            Opc_FPAR optFPAR;
            int i, ppar;
            int fpar;
            int ipar;

            for (i=pos_ini; i < pos_fim; i++)
            {
                instr = (ObjInstr) linlad.GetInstr(i);
                switch( instr.OpCode)
                {
                    // An IPAR in the range means its whole group moved. Example: links 14 and 20
                    // with numinstr 4 become 18 and 24, and the PPAR read at 18 and the FPAR read
                    // at 24 get their IPAR link raised by 4.
                    case TOpCode.IPAR:
                        optIPAR = (Opc_IPAR) instr;
                        optIPAR.fInsere = true;
                        optIPAR.PosPPAR = (short) (optIPAR.PosPPAR + numinstr);
                        ppar = optIPAR.PosPPAR;
                        optPPAR = (Opc_PPAR) linlad.GetInstr(ppar);
                        optPPAR.PosIPAR = (short) (optPPAR.PosIPAR + numinstr);
                        optIPAR.PosFPAR = (short) (optIPAR.PosFPAR + numinstr);
                        fpar = optIPAR.PosFPAR;
                        optFPAR = (Opc_FPAR) linlad.GetInstr(fpar);
                        optFPAR.PosIPAR = (short) (optFPAR.PosIPAR + numinstr);
                        break;
                    // A PPAR in the range moved; its IPAR is shifted only when that IPAR was not
                    // visited, meaning it lies before the range and still points at this PPAR's
                    // old position.
                    case TOpCode.PPAR:
                        optPPAR = (Opc_PPAR) instr;
                        optPPAR.fInsere = true;
                        ipar = optPPAR.PosIPAR;
                        if( ipar >= 0)
                        {
                            optIPAR = (Opc_IPAR) linlad.GetInstr(ipar);
                            if (optIPAR.fInsere == false)
                                optIPAR.PosPPAR = (short) (optIPAR.PosPPAR + numinstr);
                        }
                        optPPAR.PosFPAR = (short) (optPPAR.PosFPAR + numinstr);
                        fpar = optPPAR.PosFPAR;
                        optFPAR = (Opc_FPAR) linlad.GetInstr(fpar);
                        // The FPAR's PPAR link moves only if it names this PPAR's old position, i
                        // - numinstr, and is then flagged so later PPARs of the group leave it
                        // alone.
                        if(!(optFPAR.fInsere)) {
                            if(optFPAR.PosPPAR == i-numinstr) {
                                optFPAR.PosPPAR += (short) numinstr;
                                optFPAR.fInsere=true;
                            }
                        }
                        // A following PPAR moved too, so this forward link and that PPAR's
                        // back-link are both shifted.
                        ppar = optPPAR.PosPPAR;
                        if (ppar >= 0)
                        {
                            ppar += numinstr;
                            optPPAR.PosPPAR = (short) ppar;
                            optPPARaux = (Opc_PPAR) linlad.GetInstr(ppar);
                            optPPARaux.PosPPAI = (short) (optPPARaux.PosPPAI + numinstr);
                        }
                        // A preceding PPAR that was not visited lies before the range, so its
                        // forward link to this PPAR is stale and gets shifted.
                        int ppai = optPPAR.PosPPAI;
                        if (ppai >= 0)
                        {
                            optPPARaux = (Opc_PPAR) linlad.GetInstr(ppai);
                            if (optPPARaux.fInsere == false)
                                optPPARaux.PosPPAR = (short) (optPPARaux.PosPPAR + numinstr);
                        }
                        break;
                    // At the FPAR, for its IPAR and each PPAR reached through the chain, a set
                    // flag means that marker already shifted its FPAR link and the flag is just
                    // cleared; a clear flag means the marker lies before the range and its FPAR
                    // link is shifted now.
                    case TOpCode.FPAR:
                        optFPAR = (Opc_FPAR) instr;
                        optFPAR.fInsere = false;
                        ipar = optFPAR.PosIPAR;
                        optIPAR = (Opc_IPAR) linlad.GetInstr(ipar);
                        if (optIPAR.fInsere == true)
                            optIPAR.fInsere = false;
                        else
                            optIPAR.PosFPAR = (short)(optIPAR.PosFPAR + numinstr);
                        ppar = optFPAR.PosPPAR;
                        optPPAR = (Opc_PPAR) linlad.GetInstr(ppar);
                        if( optPPAR.fInsere == true)
                            optPPAR.fInsere = false;
                        else
                            optPPAR.PosFPAR = (short)(optPPAR.PosFPAR + numinstr);
                        // Follows PosPPAR from branch to branch until a negative link ends the
                        // chain.
                        ppar = optPPAR.PosPPAR;
                        while (ppar >= 0)
                        {
                            optPPAR = (Opc_PPAR) linlad.GetInstr(ppar);
                            if( optPPAR.fInsere == true)
                                optPPAR.fInsere = false;
                            else
                                optPPAR.PosFPAR = (short)(optPPAR.PosFPAR + numinstr);
                            ppar = optPPAR.PosPPAR;
                        }
                        break;
                }
            }
        }

        /*SE OS PARES INTERNOS ESTIVEREM COMPLETOS RETORNA TRUE, SE ESTIVEREM INCOMPLETOS RET FALSE*/
        private bool VerifParInternos(int pini, int pfim)
        {
            // Counts IPAR and FPAR markers between pini and pfim, leaving out an IPAR at pini
            // itself. Only the counts are compared, not their order, so a range holding one FPAR
            // and then one IPAR still passes.
            int contIPAR = 0;
            int contFPAR = 0;
            int i = pini;
            ObjInstr instr = (ObjInstr) linlad.GetInstr(pini);
            if(instr.OpCode == TOpCode.IPAR)
                i++;
            for (;i<pfim;i++)
            {
                instr = (ObjInstr) linlad.GetInstr(i);
                switch( instr.OpCode)
                {
                    case TOpCode.IPAR:
                        contIPAR++;
                        break;
                    case TOpCode.FPAR:
                        contFPAR++;
                        break;
                }
            }
            // Example: range 4 to 20 holding an IPAR at 6 and its FPAR at 18 counts 1 and 1 and
            // passes; ending at 12 instead cuts the group and fails.
            if( contIPAR != contFPAR) return false; else return true;
        }


        /// <summary>
        /// Completes the branch from posini to the cursor and inserts it: orders and checks the
        /// range, moves the end past a contact or output, settles the start against what follows
        /// the end, chooses the new instruction from what precedes the end, inserts markers by the
        /// kind of start entry, shifts links, puts the cursor on the new instruction and clears
        /// fativo. endr is the address of the new contact or output. Every early return leaves
        /// fativo as it was, so a pending start stays pending.
        /// </summary>
        public void FimParalelo(Cursor crs, int endr)
        {
            // A cursor still on the start gives an empty range and inserts nothing.
            if( crs.PosLin == posini) return;

            bool fimAntesIni;
            // An end before the start swaps the two so posini is the lower index; fimAntesIni
            // records the swap.
            if( crs.PosLin < posini)
            {
                posfim = posini;
                posini=crs.PosLin;
                fimAntesIni=true;
            }
            else
            {
                posfim=crs.PosLin;
                fimAntesIni=false;
            }

            // A range that would cut an existing group is refused, and the swap is undone by
            // putting posini back on the original start.
            if( VerifParInternos(posini,posfim) == false)
            {
                if( fimAntesIni) posini = posfim;
                return;
            }
            ObjInstr instr = (ObjInstr) linlad.GetInstr(posini);
            Opc_NULL optN;
            Opc_CTT optCTT;
            Opc_PPAR optPPAR;
            Opc_IPAR optIPAR;
            Opc_FPAR optFPAR;
            ObjInstr instrIniA;
            // pega FIMPAR
            ObjInstr InstrFim = (ObjInstr) linlad.GetInstr(posfim);
            ObjInstr instrF, instrI;
            Opc_PPAR par = new Opc_PPAR();
            // tratamento para FIMPAR=NULL, CTT, OUT
            switch( InstrFim.OpCode)
            {
                case TOpCode.NULL:
                    break;
                // An end on a contact or output steps one on, to the entry after it, so the branch
                // spans that instruction; an end on a blank stays.
                case TOpCode.CTT:
                    posfim++;
                    InstrFim = (ObjInstr) linlad.GetInstr(posfim);
                    break;
                case TOpCode.OUT:
                    posfim++;
                    InstrFim = (ObjInstr) linlad.GetInstr(posfim);
                    break;
            }
            // From here only a blank, an FPAR or a JMPCALL or MOV instruction is a valid end;
            // anything else throws.
            switch( InstrFim.OpCode)
            {
                // On a blank end the mark left by IniParalelo is cleared, and the entry after the
                // blank decides whether the start must step over an IPAR or PPAR.
                case TOpCode.NULL:
                    // trata entrada em paralelo em branco
                    optN = (Opc_NULL) InstrFim;
                    optN.RESParalelo();
                    // At the last entry there is nothing after the end to check.
                    if( posfim < linlad.Count-1)
                    {
                        instrI = (ObjInstr) linlad.GetInstr( posfim+1);
                        switch( instrI.OpCode)
                        {
                            case TOpCode.NULL: // garante que fim de linha PA=INA=NULL
                                optN = (Opc_NULL) instrI;
                                if( optN.Tipo == TTipoNull.INILIN)
                                    throw new Exception("INSTR NULL !INILIN...");
                                break;
                            // More series logic follows the end: a start on an IPAR or PPAR steps
                            // one forward, a PPAR also losing its mark, so the later start switch
                            // sees the entry after that marker. A contact other than ANDC there
                            // throws.
                            case TOpCode.CTT:
                                optCTT = (Opc_CTT) instrI;
                                if( optCTT.Tipo == TTipoCTT.ANDC)
                                {
                                    switch( instr.OpCode)
                                    {
                                        case TOpCode.IPAR:
                                            posini++;
                                            break;
                                        case TOpCode.PPAR:
                                            optPPAR = (Opc_PPAR) instr;
                                            optPPAR.RESParalelo();
                                            posini++;
                                            break;
                                        case TOpCode.NULL:
                                            break;
                                        default:
                                            throw new Exception("INSTR INI PAR?...");
                                    }
                                }
                                else
                                    throw new Exception("INSTR APOS FIM PARALELO(LDC/ORC)?...");
                                break;
                            // An output after the end allows only a PPAR or a blank as start; a
                            // PPAR start steps forward the same way.
                            case TOpCode.OUT:
                                // verifica se inicio do paralelo eh PPAR
                                switch( instr.OpCode)
                                {
                                    case TOpCode.PPAR:
                                        optPPAR = (Opc_PPAR) instr;
                                        optPPAR.RESParalelo();
                                        posini ++;
                                        break;
                                    case TOpCode.NULL: // instr vazia
                                        break;
                                    default:
                                        throw new Exception("INSTR INICIO PARALELO?...");
                                }
                                break;
                            // An IPAR after the end means a group follows in series; a start on an
                            // IPAR or PPAR steps one past it.
                            case TOpCode.IPAR:
                                switch( instr.OpCode)
                                {
                                    case TOpCode.IPAR:
                                        posini ++;
                                        break;
                                    case TOpCode.PPAR:
                                        optPPAR = (Opc_PPAR) instr;
                                        optPPAR.RESParalelo();
                                        posini ++;
                                        break;
                                    case TOpCode.NULL:
                                        break;
                                    default:
                                        throw new Exception("INSTR INI PAR?...");
                                }
                                break;
                            case TOpCode.PPAR:
                                break;
                            case TOpCode.FPAR:
                                // verifica se inicio do paralelo eh antes do PPAR
                                optFPAR = (Opc_FPAR) instrI;
                                // The entry two before the enclosing group's PPAR decides; only an
                                // OUT there leads to adjusting the start, judged by the entry just
                                // before the blank end.
                                ObjInstr InsPPAR = (ObjInstr) linlad.GetInstr(optFPAR.PosPPAR-2);
                                switch( InsPPAR.OpCode)
                                {
                                    case TOpCode.CTT:
                                    case TOpCode.FPAR:
                                    case TOpCode.JMPCALL:
                                    case TOpCode.MOVKW:
                                    case TOpCode.MOVKB:
                                    case TOpCode.MOV:
                                        break;
                                    case TOpCode.OUT:
                                        // pega instr3
                                        instrF = (ObjInstr) linlad.GetInstr(posfim-1);
                                        switch( instrF.OpCode)
                                        {
                                            // A blank or contact just before the end: a PPAR start
                                            // steps forward, a blank start stays.
                                            case TOpCode.NULL:
                                            case TOpCode.CTT:
                                                // parenteses vazio
                                                switch( instr.OpCode)
                                                {
                                                    case TOpCode.NULL:
                                                        break;
                                                    case TOpCode.PPAR:
                                                        posini ++;
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR INI PAR(FIMPAR=NULL/CTT)?...");
                                                }
                                                break;
                                            // An output just before the end with a blank start:
                                            // when a PPAR stands just before that blank, the mark
                                            // moves from the blank to the PPAR and posini steps
                                            // back onto it, so the new branch joins that PPAR's
                                            // group.
                                            case TOpCode.OUT:
                                                switch( instr.OpCode)
                                                {
                                                    case TOpCode.NULL:
                                                        // pega instr1
                                                        ObjInstr instr1 = (ObjInstr) linlad.GetInstr(posini-1);
                                                        switch( instr1.OpCode)
                                                        {
                                                            case TOpCode.CTT:
                                                            case TOpCode.IPAR:
                                                            case TOpCode.FPAR:
                                                                break;
                                                            case TOpCode.PPAR:
                                                                optN = (Opc_NULL) instr;
                                                                optN.RESParalelo();
                                                                optPPAR = (Opc_PPAR) instr1;
                                                                optPPAR.SETParalelo(50);
                                                                posini --;
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES INI PAR(FIMPAR=OUT)?...");
                                                        }
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR INI PAR(FIMPAR=OUT)?...");
                                                }
                                                // corrige tratamento na saida para efetuar a listagem
                                                posfim = posfim + 1;
                                                break;
                                        }
                                        break;
                                    default:
                                        throw new Exception("INSTR ANTES FPAR??...");
                                }
                                break;
                            // These instructions after the end leave the start as it is.
                            case TOpCode.TMRCTD:
                            case TOpCode.OUTA:
                            case TOpCode.JMPCALL:
                            case TOpCode.MOVKW:
                            case TOpCode.MOVKB:
                            case TOpCode.MOV:
                                break;
                            default:
                                throw new Exception("INSTR APOS FIM PARALELO?...");
                        }
                    }
                    break;
                case TOpCode.FPAR:
                case TOpCode.JMPCALL:
                case TOpCode.MOVKW:
                case TOpCode.MOVKB:
                case TOpCode.MOV:
                    // nao precisa
                    break;
                default:
                    throw new Exception("INSTR FIM PARALELO?...");
            }

            // pposini and pposfim become the insert positions of the new start and branch markers
            // and posfimmem the FPAR position; the three counters go into the new markers.
            int pposini = posini;
            int pposfim = posfim;
            int posfimmem = posfim;
            int ninseridas = 0;
            int nPPAREMAND = 0;
            int nPPAROUTA = 0;
            int nPSP = 0; // soh no ultimo paralelo, para corrigir contador na listagem
            int poslin2;
            int posacerta, poscursor;

            //pega instr1
            instrIniA = new ObjInstr();
            // With posini at 0 no entry precedes the start, and instrIniA stays a new ObjInstr
            // rather than a line entry.
            if (posini>0)
            {
                instrIniA = (ObjInstr) linlad.GetInstr(posini-1);
            }
            //pegar instr2
            ObjInstr instrI_ex = (ObjInstr) linlad.GetInstr(posini+1);
            // pega fim
            InstrFim = (ObjInstr) linlad.GetInstr(posfim);
            // pega fim anterior
            int posfimanterior;
            int posfimpossum;
            // posfimanterior indexes the instruction before the end and posfimpossum the one after
            // it: one step from a blank end, two from a contact or FPAR end. An end on JMPCALL or
            // a MOV instruction inserts nothing.
            switch( InstrFim.OpCode)
            {
                case TOpCode.NULL:
                    posfimanterior = posfim-1;
                    posfimpossum = posfim+1;
                    break;
                case TOpCode.CTT:
                    optCTT = (Opc_CTT) InstrFim;
                    switch( optCTT.Tipo)
                    {
                        case TTipoCTT.LDC:
                        case TTipoCTT.ANDC:
                            posfimanterior = posfim-2;
                            posfimpossum = posfim+2;
                            break;
                        default:
                            throw new Exception("INSTR ANTES POSFIM(ORC)??...");
                    }
                    break;
                case TOpCode.FPAR:
                    posfimanterior = posfim-2;
                    posfimpossum = posfim+2;
                    break;
                case TOpCode.JMPCALL:
                case TOpCode.MOVKW:
                case TOpCode.MOVKB:
                case TOpCode.MOV:
                    return;
                default:
                    throw new Exception("INSTR ANTES POSFIM??...");
            }
            // pega antes do posfim
            ObjInstr InstrFimA = (ObjInstr) linlad.GetInstr(posfimanterior);
            // opttr is the one instruction placed on the new branch, chosen by the instruction
            // before the end: after an output another output with address endr, mostly an LDC
            // contact that opens the new path, and an ANDC when the end is an FPAR whose group has
            // an OUT, JMPCALL or MOV two entries before its PPAR.
            ObjInstr opttr;
            switch( InstrFimA.OpCode)
            {
                case TOpCode.NULL:
                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                    break;
                // nPSP is set only here, and only when the start is not the first entry.
                case TOpCode.OUT:
                    if (posini > 0)
                        nPSP = 1;
                    opttr = new Opc_OUT(TTipoOUT.OUTP, endr);
                    break;
                case TOpCode.CTT:
                    optCTT = (Opc_CTT) InstrFimA;
                    switch( optCTT.Tipo)
                    {
                        case TTipoCTT.LDC:
                        case TTipoCTT.ANDC:
                            switch( InstrFim.OpCode)
                            {
                                case TOpCode.NULL:
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                case TOpCode.CTT:
                                    optCTT = (Opc_CTT) InstrFim;
                                    switch( optCTT.Tipo)
                                    {
                                        case TTipoCTT.LDC:
                                        case TTipoCTT.ANDC:
                                            opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                            break;
                                        default:
                                            throw new Exception("INSTR FIM(ORC)??...");
                                    }
                                    break;
                                case TOpCode.FPAR:
                                    // pega instr3
                                    optFPAR = (Opc_FPAR) InstrFim;
                                    ObjInstr instrF1 = (ObjInstr) linlad.GetInstr(optFPAR.PosPPAR-2);
                                    switch( instrF1.OpCode)
                                    {
                                        case TOpCode.CTT:
                                            opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                            break;
                                        case TOpCode.OUT:
                                        case TOpCode.JMPCALL:
                                        case TOpCode.MOVKW:
                                        case TOpCode.MOVKB:
                                        case TOpCode.MOV:
                                            opttr = new Opc_CTT(TTipoCTT.ANDC, endr);
                                            break;
                                        default:
                                            throw new Exception("INSTR ANTES FPAR??...");
                                    }
                                    break;
                                case TOpCode.IPAR:
                                default:
                                    throw new Exception("INSTR FIM??...");
                            }
                            break;
                        // An ORC before the end: the new branch gets an LDC in every accepted
                        // case.
                        case TTipoCTT.ORC:
                            switch( instrIniA.OpCode)
                            {
                                case TOpCode.NULL:
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                case TOpCode.CTT:
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                case TOpCode.IPAR:
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                // With a PPAR before the start, that PPAR's IncrORP runs and the
                                // ORC before the end is turned in place into an LDC.
                                case TOpCode.PPAR:
                                    optPPAR=(Opc_PPAR)instrIniA;
                                    optPPAR.IncrORP(linlad);
                                    optCTT.Tipo=TTipoCTT.LDC;
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                case TOpCode.FPAR:
                                    // FPAR dps de ORC
                                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                                    break;
                                default:
                                    throw new Exception("INSTR ANTES INI??...");
                            }
                            break;
                        default:
                            throw new Exception("INSTR ANTES ANTES FIM(CTT)??...");
                    }
                    break;
                case TOpCode.FPAR:
                    opttr = new Opc_CTT(TTipoCTT.LDC, endr);
                    break;
                // After these instructions no branch is added; the method returns before inserting
                // anything.
                case TOpCode.OUTA:
                case TOpCode.JMPCALL:
                case TOpCode.MOVKW:
                case TOpCode.MOVKB:
                case TOpCode.MOV:
                    return;
                default:
                    throw new Exception("INSTR ANTES FIM??...");
            }
            // a linha nova aberta por LDC fecha com um OR no FPAR
            if( opttr.OpCode == TOpCode.CTT && ((Opc_CTT) opttr).Tipo == TTipoCTT.LDC)
                nPPAROUTA++;
            // pega inicio
            instr = (ObjInstr) linlad.GetInstr(posini);
            // The start entry picks the insertion pattern: a blank builds a whole new IPAR, PPAR
            // and FPAR group of 8 entries, an IPAR gets a new first branch of 4 entries, and a
            // PPAR gets a new branch of 4 entries after it.
            switch( instr.OpCode)
            {
                // The entry after the blank start becomes the first instruction of the upper path;
                // an FPAR, TMRCTD, JMPCALL or MOV there ends the method without inserting.
                case TOpCode.NULL:
                    ninseridas = 8;
                    switch( instrI_ex.OpCode)
                    {
                        case TOpCode.CTT:
                            optCTT = (Opc_CTT) instrI_ex;
                            switch( optCTT.Tipo)
                            {
                                case TTipoCTT.ANDC:
                                    InstrFimA = (ObjInstr) linlad.GetInstr(posfimanterior);
                                    switch( InstrFimA.OpCode)
                                    {
                                        case TOpCode.CTT:
                                            // An ANDC that now begins a path becomes an LDC when a
                                            // contact precedes the end, and nPPAREMAND counts that
                                            // change for the new FPAR.
                                            optCTT.Tipo = TTipoCTT.LDC;
                                            nPPAREMAND++;
                                            break;
                                        case TOpCode.OUT:
                                        case TOpCode.JMPCALL:
                                        case TOpCode.MOVKW:
                                        case TOpCode.MOVKB:
                                        case TOpCode.MOV:
                                            break;
                                        default:
                                            throw new Exception("INSTR ANTES POSFIM ??...");
                                    }
                                    break;
                                case TTipoCTT.LDC:
                                    break;
                                case TTipoCTT.ORC:
                                    break;
                            }
                            break;
                        case TOpCode.OUT:
                        case TOpCode.IPAR:
                            break;
                        case TOpCode.FPAR:
                        case TOpCode.TMRCTD:
                        case TOpCode.JMPCALL:
                        case TOpCode.MOVKW:
                        case TOpCode.MOVKB:
                        case TOpCode.MOV:
                            return;
                        default:
                            throw new Exception("INSTR APOS INI??...");
                    }
                    // Worked case, posini 4 and posfim 8: IPAR at 5, blank 6, old entries 5 to 8
                    // move to 7 to 10, PPAR at 11, blank 12, opttr 13, blank 14, FPAR 15, blank
                    // 16, and all after the old 8 move up by 8. The IPAR holds 11 and 15, the PPAR
                    // 5 and 15, the FPAR 5 and 11.
                    pposini++;
                    pposfim += 3;
                    posfimmem += 7;
                    int poslin1 = pposini;
                    poslin2 = pposfim;
                    int poslin3 = posfimmem;
                    linlad.InsertInstr(new Opc_IPAR(pposfim, posfimmem, nPSP), poslin1);
                    linlad.InsertInstr(new Opc_NULL(), poslin1+1);
                    linlad.InsertInstr(new Opc_PPAR(pposini, posfimmem, -1, -1, 0), poslin2);
                    linlad.InsertInstr(new Opc_NULL(), poslin2+1);
                    linlad.InsertInstr(opttr, poslin2+2);
                    linlad.InsertInstr(new Opc_NULL(), poslin3-1);
                    linlad.InsertInstr(new Opc_FPAR(pposini, pposfim, nPPAREMAND, nPPAROUTA), poslin3);
                    linlad.InsertInstr(new Opc_NULL(), poslin3+1);
                    // Only the markers enclosed between the new IPAR and PPAR are shifted by 2
                    // here; the later shift by ninseridas uses posacerta.
                    AcertaIndices(poslin1+1, poslin3-4, 2);
                    // The shift by 8 starts at the blank after the new FPAR, so the new markers,
                    // whose links are already final, are not touched.
                    posacerta = poslin3+1;
                    poscursor = poslin2+2;
                    break;
                // An IPAR start puts the new branch at the group's current first PPAR, so it
                // becomes the first branch; the old first PPAR drops its IPAR link and takes the
                // new marker's position as its previous-branch link.
                case TOpCode.IPAR:
                    ninseridas = 4;
                    optIPAR = (Opc_IPAR) instr;
                    if( nPSP > 0)
                        optIPAR.nPSP = (short)(optIPAR.nPSP + nPSP);
                    pposini = posini;
                    pposfim = optIPAR.PosPPAR;
                    posfimmem = optIPAR.PosFPAR;
                    poslin2 = pposfim;
                    optPPAR = (Opc_PPAR) linlad.GetInstr(optIPAR.PosPPAR);
                    optPPAR.PosPPAI = (short) pposfim;
                    optPPAR.PosIPAR = -1;
                    // The FPAR's nORP grows by nPPAROUTA, and fInsere on it keeps AcertaIndices
                    // from moving its PPAR link onto the displaced old branch.
                    optFPAR = (Opc_FPAR) linlad.GetInstr(optIPAR.PosFPAR);
                    optFPAR.nORP += nPPAROUTA;
                    optFPAR.fInsere = true;
                    par.PosIPAR = (short) pposini;
                    par.PosPPAR = (short) pposfim;
                    par.PosPPAI = -1;
                    par.PosFPAR = (short) posfimmem;
                    par.nPSP = 0;
                    par.SETParalelo(50);
                    // Example: IPAR at 3 with first PPAR at 9: blank at 8, new PPAR at 9, blank at
                    // 10, opttr at 11, so the old blank and PPAR move to 12 and 13; the IPAR keeps
                    // 9 as its first-branch link and the cursor goes to 11.
                    linlad.InsertInstr(new Opc_NULL(), poslin2-1);
                    linlad.InsertInstr(par, poslin2);
                    linlad.InsertInstr(new Opc_NULL(), poslin2+1);
                    linlad.InsertInstr(opttr, poslin2+2);
                    poscursor = pposfim+2;
                    posacerta = pposfim+1;
                    break;
                // A PPAR start adds a branch to its group: appended after it when it is the last
                // branch, or placed where the next branch stands when one follows.
                case TOpCode.PPAR:
                    ninseridas = 4;
                    // A blank marked as line start after the end throws; an FPAR there moves
                    // posfim forward by one.
                    if (posfimpossum < linlad.Count)
                    {
                        ObjInstr iaux = (ObjInstr) linlad.GetInstr(posfimpossum);
                        switch( iaux.OpCode)
                        {
                            case TOpCode.NULL:
                                optN = (Opc_NULL) iaux;
                                if( optN.Tipo == TTipoNull.INILIN)
                                    throw new Exception("INSTR NULL APOS FIM !INILIN...");
                                break;
                            case TOpCode.FPAR:
                                posfim++;
                                break;
                            case TOpCode.CTT:
                            case TOpCode.IPAR:
                            case TOpCode.PPAR:
                            case TOpCode.OUT:
                            case TOpCode.TMRCTD:
                            case TOpCode.JMPCALL:
                            case TOpCode.MOVKW:
                            case TOpCode.MOVKB:
                            case TOpCode.MOV:
                                break;
                            default:
                                throw new Exception("INSTR APOS FIM??...");
                        }
                    }
                    optPPAR = (Opc_PPAR) instr;
                    // IncrORP runs on the start PPAR only when the new instruction is an LDC.
                    if( nPPAROUTA > 0)
                        optPPAR.IncrORP(linlad);
                    if( nPSP > 0)
                        optPPAR.nPSP = (short) (optPPAR.nPSP + nPSP);
                    par.PosIPAR = -1;
                    par.PosPPAI = (short) posini;
                    par.nPSP = 0;
                    // A link of 0 or less means no next branch: the start PPAR links forward to
                    // the new marker, which becomes the last branch and shares the group's FPAR.
                    if(optPPAR.PosPPAR <= 0)
                    {
                        optPPAR.PosPPAR = (short) posfim;
                        par.PosPPAR = -1;
                        par.PosFPAR = optPPAR.PosFPAR;
                        poslin2 = posfim;
                    }
                    else
                    {
                        // With a next branch, the start PPAR's FPAR link and the new marker's
                        // links get their post-insert values here; fInsere on both keeps the
                        // FPAR's chain walk in AcertaIndices from adding 4 again.
                        optPPAR.fInsere = true;
                        optPPAR.PosFPAR = (short) (optPPAR.PosFPAR + ninseridas);
                        par.PosPPAR = (short) (optPPAR.PosPPAR + ninseridas);
                        par.PosFPAR = optPPAR.PosFPAR;
                        par.fInsere = true;
                        par.SETParalelo(50);
                        poslin2 = optPPAR.PosPPAR;
                        Opc_PPAR optPPARprox = (Opc_PPAR) linlad.GetInstr(optPPAR.PosPPAR);
                        optPPARprox.PosPPAI = (short) (optPPARprox.PosPPAI + ninseridas);
                    }
                    // posacerta is the slot after the new marker, so the shift covers the new
                    // instruction and every entry that moved.
                    posacerta = poslin2+1;
                    linlad.InsertInstr(par, poslin2);
                    linlad.InsertInstr(new Opc_NULL(), poslin2+1);
                    linlad.InsertInstr(opttr, poslin2+2);
                    linlad.InsertInstr(new Opc_NULL(), poslin2+3);
                    poscursor = poslin2+2;
                    break;
                default:
                    throw new Exception("INSTR INI PAR??...");
            }
            // Each path reaching here has set ninseridas and posacerta; entries from posacerta on
            // are shifted by the inserted count.
            if (ninseridas > 0)
            {
                AcertaIndices(posacerta, linlad.Count, ninseridas);
                crs.PosLin = poscursor;
                // Clears the mark on a blank beside the new group; for an IPAR or PPAR start
                // pposini-1 is the entry before that marker, and the cast throws if it is not a
                // blank.
                if( fimAntesIni)
                {
                    optN = (Opc_NULL) linlad.GetInstr(posfimmem-1);
                    optN.RESParalelo();
                }
                else if (pposini >= 0)
                {
                    optN = (Opc_NULL) linlad.GetInstr(pposini-1);
                    optN.RESParalelo();
                }
                // Clearing fativo lets IniParalelo record the next start.
                fativo = false;
            }
        }


        // diminui um par, partindo de (del_pos)
        private void Del1InstrPar( int del_pos)
        {
            // Removes the entry at del_pos and the spacer after it, first unlinking a marker from
            // its group; a contact needs no unlinking. The later entry is removed first so del_pos
            // still names the marker, and AcertaIndices then lowers every link past it by 2.
            ObjInstr instrTipo = (ObjInstr) linlad.GetInstr(del_pos);
            Opc_PPAR optPPAR;
            Opc_IPAR optIPAR;

            switch( instrTipo.OpCode)
            {
                case TOpCode.CTT:
                    break;

                // Removing an FPAR leaves its IPAR and the PPAR it links to with -1 as FPAR link.
                case TOpCode.FPAR:
                    Opc_FPAR instr_FPAR = instrTipo as Opc_FPAR;
                    // trava nos dois ext.
                    optIPAR = (Opc_IPAR)(linlad.GetInstr( instr_FPAR.PosIPAR));
                    optIPAR.PosFPAR = -1;
                    optPPAR = (Opc_PPAR)(linlad.GetInstr( instr_FPAR.PosPPAR));
                    optPPAR.PosFPAR = -1;
                    break;

                // Removing a PPAR joins its previous and next branches directly; links of 0 or
                // less count as none here.
                case TOpCode.PPAR:
                    optPPAR = instrTipo as Opc_PPAR;

                    int ipar = optPPAR.PosIPAR;
                    int ppar_def = optPPAR.PosPPAR;
                    int ppar_ant = optPPAR.PosPPAI;

                    // The first branch with no branch after it: the IPAR loses its PPAR link.
                    if( ipar > 0 && ppar_def <= 0)
                    {
                        optIPAR = (Opc_IPAR)(linlad.GetInstr(ipar));
                        optIPAR.PosPPAR = -1;
                    }


                    // The previous branch now links past the removed one, and with nothing beyond
                    // it also loses its mark.
                    if(ppar_ant > 0)
                    {
                        optPPAR = (Opc_PPAR)(linlad.GetInstr(ppar_ant));
                        optPPAR.PosPPAR = (short) ppar_def;
                        if(ppar_def <= 0)
                          optPPAR.RESParalelo();
                    }


                    // The next branch takes over the removed one's IPAR and previous-branch links.
                    if(ppar_def > 0)
                    {
                        {
                            optPPAR = (Opc_PPAR)(linlad.GetInstr(ppar_def));
                            optPPAR.PosPPAI = (short) ppar_ant;
                            // coloca link com IPAR se o ppar eh o primeiro
                            optPPAR.PosIPAR = (short) ipar;
                            if( ipar > 0)
                            {
                                optIPAR = (Opc_IPAR)(linlad.GetInstr(ipar));
                                // This +2 comes before the -2 pass below, which subtracts 2 from
                                // this link when it reaches that PPAR and finds the IPAR's fInsere
                                // flag clear.
                                optIPAR.PosPPAR += 2;
                            }
                        }

                    }

                    break;
            }

            linlad.RemoveInstr(del_pos+1);
            linlad.RemoveInstr(del_pos);
            AcertaIndices( del_pos, linlad.Count, -2);
        }

        // deleta um (ou mais) par(es) desde del_ini ate del_fim
        private void DelLinPPAR(int del_ini, int del_fim)
        {
            // Calls Del1InstrPar on every second entry from del_fim down to del_ini, so each
            // removed pair lies after those still to remove and their indexes stay valid. Example:
            // 10 down to 6 removes the pairs at 10, 8 and 6.
            for(int del_pos = del_fim; del_pos >= del_ini ;  del_pos-=2)
                Del1InstrPar(del_pos);
        }

        /// <summary>
        /// Removes the branch whose PPAR is at del_ini and returns a line position for the caller,
        /// or -1. A group's only PPAR takes the whole group with it, FPAR, branch and IPAR, leaving
        /// the IPAR's own path in series; otherwise only this PPAR and its entries up to the next
        /// branch or the FPAR go. An entry other than a PPAR throws.
        /// </summary>
        public int Remove(int del_ini)
        {
            ObjInstr instrTipo = (ObjInstr) linlad.GetInstr(del_ini);
            int poslista_ret = -1;

            switch( instrTipo.OpCode)
            {
                case TOpCode.PPAR:

                    Opc_PPAR optPPAR = instrTipo as Opc_PPAR;

                    // No next and no previous branch: this PPAR is the group's only one.
                    if ((optPPAR.PosPPAR < 0) && (optPPAR.PosPPAI < 0))
                    {
                        // The FPAR goes first because it has the highest index, so the lower
                        // positions used afterwards do not move.
                        int eFPAR = optPPAR.PosFPAR;
                        Del1InstrPar(eFPAR);
                        int pFPAR = eFPAR-2;
                        DelLinPPAR(del_ini, pFPAR);

                        // The IPAR lies before every removed entry, so its index is the same as
                        // before.
                        int eIPAR = optPPAR.PosIPAR;
                        Del1InstrPar(eIPAR);
                        // The caller gets the position just before the removed IPAR.
                        poslista_ret = eIPAR-1;
                    }
                    else
                    {
                        // With a previous branch the result is that branch's position; with a next
                        // branch it becomes del_ini, where the next branch lands once the entries
                        // before it are gone.
                        if (optPPAR.PosPPAI > 0)
                        poslista_ret = optPPAR.PosPPAI; // ultimo par
                        int ppar_def = optPPAR.PosPPAR;
                        int pFPAR;
                        // The last pair removed starts two before the next PPAR or, for the last
                        // branch, two before the FPAR, so everything from del_ini up to just
                        // before that marker goes.
                        if( ppar_def > 0)
                        {
                            pFPAR = ppar_def-2;
                            poslista_ret = del_ini;     // p_o do par anterior
                        }
                        else
                        pFPAR = optPPAR.PosFPAR-2;
                        DelLinPPAR(del_ini,pFPAR);
                    }
                    break;
                default:
                    throw new Exception("INSTR PARALELO??...");
            }
            return poslista_ret;
    }


        /// <summary>
        /// Drops a pending start by clearing the mark IniParalelo left on it: a blank entry or a
        /// PPAR. An IPAR start carries no mark.
        /// </summary>
        public void Cancela()
        {
            ObjInstr instr = (ObjInstr)(linlad.GetInstr(posini));
            if (instr.OpCode == TOpCode.NULL)
                ((Opc_NULL) instr).RESParalelo();
            else if (instr.OpCode == TOpCode.PPAR)
                ((Opc_PPAR) instr).RESParalelo();
            // Clearing fativo lets the next IniParalelo call record a new start.
            fativo = false;
        }
    }
}
