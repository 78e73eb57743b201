/*
 * Adds and removes parallel branches in one ladder line, treating each element in the instruction
 * list as followed by a NULL slot. IniParalelo records and flags a start slot, or wraps a single
 * contact or output at once by calling FimParalelo. FimParalelo takes the span from the start to
 * the cursor, adjusts it by the neighbouring elements and chooses the new branch's instruction. It
 * then inserts IPAR, PPAR, FPAR and NULL slots and leaves the cursor on the new instruction. IPAR,
 * PPAR and FPAR entries store each other's positions, so every insert or delete is followed by
 * AcertaIndices, which shifts those links by the slot count. Remove and its helpers delete
 * branches from the back so that lower positions stay valid.
 */
using System;

namespace LADDER
{
    #region Opcoes de INSTRUCOES COM PARALELO

    /// <summary>
    /// One instance serves one LinhaLadder. posini, posfim and fativo carry a pending start from
    /// IniParalelo to FimParalelo or Cancela. IniParalelo returns at once while fativo is set, so
    /// at most one branch can be pending at a time.
    /// </summary>
    public class Paralelo
    {
        /// <summary>
        /// Line whose list every method reads with GetInstr and edits with InsertInstr and
        /// RemoveInstr; every position in this class is an index into that list.
        /// </summary>
        private LinhaLadder linlad;
        /// <summary>
        /// Slot where the pending branch starts. FimParalelo swaps it with the cursor when the
        /// cursor lies before it, so from then on it is the lower end of the span.
        /// </summary>
        private int posini;
        /// <summary>
        /// End slot of the span. FimParalelo sets it and then moves it past a CTT, OUT or FPAR as
        /// the span is widened.
        /// </summary>
        private int posfim;
        /// <summary>
        /// True while a start waits for a later FimParalelo; a FimParalelo that inserts its block,
        /// or Cancela, sets it back to false.
        /// </summary>
        private bool fativo;

        /// <summary>
        /// fativo starts false, and posini and posfim keep the default 0 until IniParalelo sets
        /// them, so a Cancela before any start reads slot 0.
        /// </summary>
        public Paralelo(LinhaLadder linlad)
        {
            fativo = false;
            this.linlad = linlad;
        }

        public bool fAtivo
        {
            get { return(fativo); }
        }

        /// <summary>
        /// Starts a branch at the cursor. A NULL, IPAR or PPAR may become a pending start. A CTT or
        /// OUT is closed at once through FimParalelo with address -1, with the span chosen from the
        /// contact type and its neighbours. Opcodes that the switches do not list raise an
        /// exception.
        /// </summary>
        public void IniParalelo(Cursor crs)
        {

            // A second start while one is pending is ignored, so the first posini stays.
            if (fativo) return;

            // Both ends start on the cursor; FimParalelo returns at once if the cursor is still on
            // this slot.
            posini = crs.PosLin;
            posfim = crs.PosLin;

            Opc_NULL opc_null;
            Opc_CTT opc_ctt;

            ObjInstr vobjinstr = (ObjInstr)linlad.GetInstr(crs.PosLin);

            switch (vobjinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:

                    // A line holding only this slot has nothing to branch around, so nothing is
                    // flagged.
                    if (linlad.Count == 1) return;

                    // On the last slot only the element before it can be checked, because PosLin +
                    // 1 would be past the end of the list.
                    if (crs.PosLin >= linlad.Count - 1)
                    {
                        ObjInstr objinstr1 = (ObjInstr)linlad.GetInstr(crs.PosLin - 1);

                        switch (objinstr1.OpCode)
                        {
                            case LADDERDEFS.TOpCode.FPAR:
                            case LADDERDEFS.TOpCode.CTT:
                            case LADDERDEFS.TOpCode.OUT:
                                opc_null = (Opc_NULL)vobjinstr;
                                // Flags the NULL as the pending start; FimParalelo or Cancela
                                // later clears that flag with RESParalelo.
                                opc_null.SETParalelo(40);
                                fativo = true;
                                break;
                            case LADDERDEFS.TOpCode.SEL:
                            case LADDERDEFS.TOpCode.INA:
                            case LADDERDEFS.TOpCode.TMRCTD:
                            case LADDERDEFS.TOpCode.JMPCALL:
                                // These neighbours leave the slot unflagged and fativo false, so
                                // the call has no effect.
                                break;
                            default:
                                throw new Exception("INSTR ANTES NULL(FIM-LINHA)?...");
                        }
                    }
                    else
                    {
                        // Inside the line, the element after the NULL decides whether a branch may
                        // start here.
                        ObjInstr objinstr2 = (ObjInstr)linlad.GetInstr(crs.PosLin + 1);

                        switch (objinstr2.OpCode)
                        {
                            case LADDERDEFS.TOpCode.NULL:
                            case LADDERDEFS.TOpCode.FPAR:
                            case LADDERDEFS.TOpCode.CTT:
                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.PPAR:
                            case LADDERDEFS.TOpCode.IPAR:
                            case LADDERDEFS.TOpCode.TMRCTD:
                            case LADDERDEFS.TOpCode.JMPCALL:
                                opc_null = (Opc_NULL)vobjinstr;
                                opc_null.SETParalelo(40);
                                fativo = true;
                                break;
                            // A NULL that comes before SEL or INA is not made a start; the call
                            // ends with nothing changed.
                            case LADDERDEFS.TOpCode.SEL:
                            case LADDERDEFS.TOpCode.INA:
                                break;
                            default:
                                throw new Exception("INSTR APOS NULL?...");
                        }
                    }

                    break;
                case LADDERDEFS.TOpCode.CTT:

                    // A contact is wrapped at once, and its type decides which slots the span
                    // covers.
                    opc_ctt = (Opc_CTT)vobjinstr;

                    // The switch has no default, so a contact type other than these three leaves
                    // the call without changes and with no start pending.
                    switch (opc_ctt.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.LDC:

                            // posini still equals PosLin here, so this tests that a slot exists
                            // two places back, before the contact's leading NULL. The test also
                            // keeps PosLin - 2 from going negative.
                            if (posini > 1)
                            {
                                ObjInstr objinstr1 = (ObjInstr)linlad.GetInstr(crs.PosLin - 2);

                                switch (objinstr1.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.NULL:

                                        // After a plain NULL, the span runs from the NULL before
                                        // the contact to the NULL after it. For example, a contact
                                        // at 5 gives posini 4 and cursor 6.
                                        posini = crs.PosLin - 1;
                                        crs.PosLin++;

                                        FimParalelo(crs, -1);
                                        break;

                                    case LADDERDEFS.TOpCode.IPAR:
                                    case LADDERDEFS.TOpCode.PPAR:

                                        // When the contact follows an IPAR or PPAR, the element
                                        // two slots after it decides how far the span reaches.
                                        ObjInstr objinstr2 = (ObjInstr)linlad.GetInstr(crs.PosLin + 2);

                                        switch (objinstr2.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:

                                                Opc_CTT OPCAPOS = (Opc_CTT)objinstr2;

                                                // When an ANDC follows, only this contact is
                                                // wrapped. The break leaves the inner switch, so the
                                                // FimParalelo call below still runs.
                                                if (OPCAPOS.Tipo == LADDERDEFS.TTipoCTT.ANDC)
                                                {
                                                    posini = crs.PosLin - 1;
                                                    crs.PosLin++;
                                                    break;
                                                }

                                                // Any other contact type after the LDC raises an
                                                // exception.
                                                throw new Exception("INSTR APOS(LDC/ORC) ??...");

                                            case LADDERDEFS.TOpCode.IPAR:

                                                // When another IPAR follows, only this contact is
                                                // wrapped, with the same slots as the ANDC case.
                                                posini = crs.PosLin - 1;
                                                crs.PosLin++;
                                                break;

                                            // When another branch follows, the end jumps to the
                                            // FPAR of the enclosing paralelo, read from the IPAR or
                                            // PPAR before the contact, so the new branch spans
                                            // that whole block.
                                            case LADDERDEFS.TOpCode.PPAR:

                                                // posini moves back onto the IPAR or PPAR itself,
                                                // two slots before the contact, so the span begins
                                                // on that entry.
                                                posini = crs.PosLin - 2;

                                                if (objinstr1.OpCode == LADDERDEFS.TOpCode.IPAR)
                                                    crs.PosLin = ((Opc_IPAR)objinstr1).PosFPAR;
                                                else
                                                    crs.PosLin = ((Opc_PPAR)objinstr1).PosFPAR;
                                                break;

                                            default:
                                                throw new Exception("INSTR APOS ??...");
                                        }

                                        // Runs for every inner case that did not throw.
                                        FimParalelo(crs, -1);
                                        break;

                                    default:
                                        throw new Exception("INSTR ANTES XLDC?...");
                                }
                            }
                            else
                            {
                                // Near the head of the line there is nothing two slots back to
                                // inspect, so the contact alone is wrapped.
                                posini = crs.PosLin - 1;
                                crs.PosLin++;
                                FimParalelo(crs, -1);
                            }

                            break;

                        case LADDERDEFS.TTipoCTT.ANDC:

                            // An ANDC is always wrapped alone, using the same slots as the plain
                            // LDC case.
                            posini = crs.PosLin - 1;
                            crs.PosLin++;
                            FimParalelo(crs, -1);
                            break;

                        case LADDERDEFS.TTipoCTT.ORC:

                            // An ORC's branch starts two slots back. The cast below throws
                            // InvalidCastException unless that slot holds a PPAR.
                            crs.PosLin -= 2;

                            int npos = crs.PosLin;
                            Opc_PPAR opc_ppar = (Opc_PPAR)linlad.GetInstr(npos);
                            // The PPAR is flagged as the start; FimParalelo may clear the flag
                            // once it takes the span.
                            opc_ppar.SETParalelo(40);

                            posini = npos;

                            // The end is set to the FPAR of that PPAR's block, so the new branch
                            // spans the rest of the block.
                            crs.PosLin = opc_ppar.PosFPAR;

                            FimParalelo(crs, -1);
                            break;
                    }

                    break;
                case LADDERDEFS.TOpCode.OUT:

                    // An output is wrapped like a single contact: from the NULL before it to the
                    // NULL after it.
                    posini = crs.PosLin - 1;
                    crs.PosLin++;
                    FimParalelo(crs, -1);
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                    // An IPAR start is pending without any slot being flagged; FimParalelo then
                    // adds a branch to that existing block.
                    fativo = true;
                    break;

                case LADDERDEFS.TOpCode.PPAR:

                    Opc_PPAR OPC_PPAR = (Opc_PPAR)vobjinstr;
                    // A PPAR start is flagged like a NULL start; FimParalelo then adds a branch to
                    // that PPAR's block.
                    OPC_PPAR.SETParalelo(40);
                    fativo = true;
                    break;

                default:
                    throw new Exception("INSTR INI PAR?...");
            }
        }

        /// <summary>
        /// Shifts the stored links of every IPAR, PPAR and FPAR in [pos_ini, pos_fim) by numinstr:
        /// positive after an insert, negative after a delete. It must run after the list has
        /// changed, because it reads each link after shifting it and then visits the entry at the
        /// new slot. fInsere marks a link already moved in this pass, so another entry that reaches
        /// it does not move it twice. When an FPAR is reached, it clears the marks on its block's
        /// entries.
        /// </summary>
        public void AcertaIndices(int pos_ini, int pos_fim, int numinstr)
        {
            ObjInstr objinstr;
            Opc_IPAR opc_ipar;
            Opc_PPAR opc_ppar;
            Opc_PPAR cppar;
            Opc_FPAR opc_fpar;

            int npos_ppar;
            int npos_ppai;
            int npos_ipar;
            int npos_fpar;

            // The upper bound is exclusive; callers pass linlad.Count to shift everything after an
            // edit.
            for (int i = pos_ini; i < pos_fim; i++)
            {
                objinstr = (ObjInstr)(linlad.GetInstr(i));

                switch (objinstr.OpCode)
                {
                    case LADDERDEFS.TOpCode.IPAR:

                        opc_ipar = (Opc_IPAR)objinstr;
                        // The mark tells the block's PPAR and FPAR, when the loop reaches them,
                        // that this IPAR's links are already moved.
                        opc_ipar.fInsere = true;
                        // Example with numinstr 2: PosPPAR 5 and PosFPAR 9 become 7 and 11. The
                        // PPAR at 7 and the FPAR at 11 then each have PosIPAR raised by 2.
                        // Positions are stored as short, so each sum is cast back to short.
                        opc_ipar.PosPPAR = (short)(opc_ipar.PosPPAR + numinstr);
                        npos_ppar = opc_ipar.PosPPAR;
                        opc_ppar = (Opc_PPAR)(linlad.GetInstr(npos_ppar));
                        opc_ppar.PosIPAR = (short)(opc_ppar.PosIPAR + numinstr);
                        opc_ipar.PosFPAR = (short)(opc_ipar.PosFPAR + numinstr);
                        npos_fpar = opc_ipar.PosFPAR;
                        opc_fpar = (Opc_FPAR)(linlad.GetInstr(npos_fpar));
                        opc_fpar.PosIPAR = (short)(opc_fpar.PosIPAR + numinstr);

                        break;

                    case LADDERDEFS.TOpCode.PPAR:

                        opc_ppar = (Opc_PPAR)objinstr;
                        opc_ppar.fInsere = true;
                        npos_ipar = opc_ppar.PosIPAR;
                        // A negative PosIPAR means there is no IPAR link to follow.
                        if (npos_ipar >= 0)
                        {
                            opc_ipar = (Opc_IPAR)(linlad.GetInstr(npos_ipar));
                            // An IPAR met earlier in this pass has already moved its PosPPAR, so
                            // it is left alone.
                            if (!opc_ipar.fInsere)
                                opc_ipar.PosPPAR = (short)(opc_ipar.PosPPAR + numinstr);
                        }

                        opc_ppar.PosFPAR = (short)(opc_ppar.PosFPAR + numinstr);
                        npos_fpar = opc_ppar.PosFPAR;
                        opc_fpar = (Opc_FPAR)(linlad.GetInstr(npos_fpar));
                        // The FPAR's back link moves only if it is unmarked and still holds this
                        // PPAR's old slot, i - numinstr. For example, a PPAR now at 9 after +2
                        // moves an FPAR whose PosPPAR is 7 to 9.
                        if (!opc_fpar.fInsere && opc_fpar.PosPPAR == i - numinstr)
                        {
                            opc_fpar.PosPPAR += (short)numinstr;
                            opc_fpar.fInsere = true;
                        }

                        npos_ppar = opc_ppar.PosPPAR;
                        // When a next PPAR is linked, both this forward link and that PPAR's back
                        // link move.
                        if (npos_ppar >= 0)
                        {
                            npos_ppar = npos_ppar + numinstr;
                            opc_ppar.PosPPAR = (short)npos_ppar;
                            cppar = (Opc_PPAR)(linlad.GetInstr(npos_ppar));
                            cppar.PosPPAI = (short)(cppar.PosPPAI + numinstr);
                        }

                        npos_ppai = opc_ppar.PosPPAI;
                        // Back link to the previous PPAR. That PPAR's forward link moves unless it
                        // was already marked in this pass.
                        if (npos_ppai >= 0)
                        {
                            cppar = (Opc_PPAR)(linlad.GetInstr(npos_ppai));
                            if (!cppar.fInsere)
                                cppar.PosPPAR = (short)(cppar.PosPPAR + numinstr);
                        }

                        break;

                    case LADDERDEFS.TOpCode.FPAR:

                        opc_fpar = (Opc_FPAR)objinstr;

                        // Reaching the FPAR ends its block for this pass, so below it clears the
                        // marks on the block's entries instead of shifting them again.
                        opc_fpar.fInsere = false;

                        npos_ipar = opc_fpar.PosIPAR;
                        opc_ipar = (Opc_IPAR)(linlad.GetInstr(npos_ipar));
                        // A marked entry has already moved its PosFPAR. An unmarked one was not
                        // visited, for example because it lies before pos_ini, so it is moved
                        // here.
                        if (opc_ipar.fInsere)
                            opc_ipar.fInsere = false;
                        else
                            opc_ipar.PosFPAR = (short)(opc_ipar.PosFPAR + numinstr);

                        npos_ppar = opc_fpar.PosPPAR;
                        opc_ppar = (Opc_PPAR)(linlad.GetInstr(npos_ppar));
                        if (opc_ppar.fInsere)
                            opc_ppar.fInsere = false;
                        else
                            opc_ppar.PosFPAR = (short)(opc_ppar.PosFPAR + numinstr);

                        // From the PPAR the FPAR points to, the walk follows PosPPAR forward links
                        // and treats each PPAR on the way the same way.
                        npos_ppar = opc_ppar.PosPPAR;

                        // The walk stops at the first negative link.
                        if (npos_ppar >= 0)
                        {
                            do
                            {
                                opc_ppar = (Opc_PPAR)(linlad.GetInstr(npos_ppar));
                                if (opc_ppar.fInsere)
                                    opc_ppar.fInsere = false;
                                else
                                    opc_ppar.PosFPAR = (short)(opc_ppar.PosFPAR + numinstr);
                                npos_ppar = opc_ppar.PosPPAR;
                            } while (npos_ppar >= 0);
                        }

                        break;

                    default:
                        break;

                }
            }
        }

        /// <summary>
        /// Returns true when [pini, pfim) holds as many IPARs as FPARs, meaning the span does not
        /// cut through a nested block. An IPAR at pini itself is not counted, and PPARs are never
        /// counted. For example, a span from 2 to 8 holding an IPAR at 3 and its FPAR at 9 counts
        /// one IPAR and no FPAR, and returns false.
        /// </summary>
        private bool VerifParInternos(int pini, int pfim)
        {
            int parini = 0;
            int parfim = 0;

            int pos = pini;

            ObjInstr vobjinstr = (ObjInstr)linlad.GetInstr(pini);

            if (vobjinstr.OpCode == LADDERDEFS.TOpCode.IPAR) pos++;

            for (; pos < pfim; pos++)
            {
                vobjinstr = (ObjInstr)linlad.GetInstr(pos);

                switch (vobjinstr.OpCode)
                {
                    case LADDERDEFS.TOpCode.IPAR:

                        parini++;
                        break;

                    case LADDERDEFS.TOpCode.FPAR:

                        parfim++;
                        break;
                }
            }

            return (parini == parfim ? true : false);
        }

        /// <summary>
        /// Closes the branch at the cursor. It takes the span between posini and the cursor,
        /// adjusts it by the neighbouring elements and chooses the instruction for the new branch.
        /// It then inserts slots according to what stands at posini, shifts later links, and leaves
        /// the cursor on the new instruction, whose address is endr. It returns before inserting
        /// anything when the span is empty or unbalanced, or when a JMPCALL, OUTA, FPAR or TMRCTD
        /// ends the checks; fativo then stays set. Other unexpected neighbours throw.
        /// </summary>
        public void FimParalelo(Cursor crs, int endr)
        {

            // Cursor still on the start means nothing is spanned, so the start stays pending.
            if (crs.PosLin == posini) return;

            bool par_anterior;

            // A cursor before the start swaps the ends. par_anterior records this, and the flag
            // cleared at the end is taken from the other side.
            if (crs.PosLin < posini)
            {
                posfim = posini;
                posini = crs.PosLin;
                par_anterior = true;
            }
            else
            {
                posfim = crs.PosLin;
                par_anterior = false;
            }

            // An unbalanced span returns with the start still pending and no slot changed.
            if (!VerifParInternos(posini, posfim)) return;

            Opc_NULL opc_null;
            Opc_CTT opc_ctt;
            Opc_PPAR opc_ppar;
            Opc_IPAR opc_ipar;
            Opc_FPAR opc_fpar;

            ObjInstr pobjinstr = (ObjInstr)linlad.GetInstr(posini);
            ObjInstr fobjinstr = (ObjInstr)linlad.GetInstr(posfim);
            ObjInstr objinstr;

            // Built here, but used only by the IPAR and PPAR start cases further down.
            Opc_PPAR ppar_novo = new Opc_PPAR();

            // An end on a CTT or OUT moves to the slot after it, so the element under the cursor
            // falls inside the span.
            switch (fobjinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:
                    break;

                case LADDERDEFS.TOpCode.CTT:
                    posfim = posfim + 1;
                    fobjinstr = (ObjInstr)linlad.GetInstr(posfim);
                    break;

                case LADDERDEFS.TOpCode.OUT:
                    posfim = posfim + 1;
                    fobjinstr = (ObjInstr)linlad.GetInstr(posfim);
                    break;
            }

            switch (fobjinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:

                    opc_null = (Opc_NULL)fobjinstr;
                    // Clears any start flag left on the end slot.
                    opc_null.RESParalelo();

                    // The next element can be checked only when a slot follows the end.
                    if (posfim < linlad.Count - 1)
                    {
                        objinstr = (ObjInstr)linlad.GetInstr(posfim + 1);

                        switch (objinstr.OpCode)
                        {
                            case LADDERDEFS.TOpCode.NULL:

                                opc_null = (Opc_NULL)objinstr;

                                if (opc_null.Tipo == LADDERDEFS.TTipoNUL.FIMLIN)
                                    throw new Exception("INSTR NULL !INILIN...");
                                break;

                            case LADDERDEFS.TOpCode.CTT:

                                opc_ctt = (Opc_CTT)objinstr;

                                // After the span, only an ANDC contact may follow. When the span
                                // began on an IPAR or PPAR, the start moves one slot forward past
                                // that entry, and a PPAR also loses its flag.
                                if (opc_ctt.Tipo != LADDERDEFS.TTipoCTT.ANDC)
                                    throw new Exception("INSTR APOS FIM PARALELO(LDC/ORC)?...");

                                switch (pobjinstr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.IPAR:

                                        posini = posini + 1;
                                        break;

                                    case LADDERDEFS.TOpCode.PPAR:

                                        opc_ppar = (Opc_PPAR)pobjinstr;
                                        opc_ppar.RESParalelo();
                                        posini = posini + 1;
                                        break;

                                    case LADDERDEFS.TOpCode.NULL:
                                        break;

                                    default:
                                        throw new Exception("INSTR INI PAR?...");
                                }

                                break;

                            case LADDERDEFS.TOpCode.OUT:


                                // With an output after the span, only a PPAR or NULL start is
                                // allowed; a PPAR start is unflagged and stepped past.
                                switch (pobjinstr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.PPAR:

                                        opc_ppar = (Opc_PPAR)pobjinstr;
                                        opc_ppar.RESParalelo();
                                        posini = posini + 1;
                                        break;

                                    case LADDERDEFS.TOpCode.NULL:
                                        break;

                                    default:
                                        throw new Exception("INSTR INICIO PARALELO?...");
                                }

                                break;

                            case LADDERDEFS.TOpCode.IPAR:

                                // An IPAR after the span is handled like an ANDC: an IPAR or PPAR
                                // start is stepped past.
                                switch (pobjinstr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.IPAR:

                                        posini = posini + 1;
                                        break;

                                    case LADDERDEFS.TOpCode.PPAR:

                                        opc_ppar = (Opc_PPAR)pobjinstr;
                                        opc_ppar.RESParalelo();
                                        posini = posini + 1;
                                        break;

                                    case LADDERDEFS.TOpCode.NULL:
                                        break;

                                    default:
                                        throw new Exception("INSTR INI PAR?...");
                                }

                                break;

                            case LADDERDEFS.TOpCode.PPAR:

                                // A PPAR after the end needs no adjustment.
                                break;

                            case LADDERDEFS.TOpCode.FPAR:

                                opc_fpar = (Opc_FPAR)objinstr;
                                // The element two slots before the PPAR linked from this FPAR
                                // decides how the start and end are adjusted.
                                ObjInstr objinstra = (ObjInstr)linlad.GetInstr(opc_fpar.PosPPAR - 2);

                                switch (objinstra.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.CTT:

                                        break;

                                    case LADDERDEFS.TOpCode.OUT:
                                        ObjInstr objinstr1 = (ObjInstr)linlad.GetInstr(posfim - 1);
                                        // The slot just inside the end, posfim - 1, selects the
                                        // sub-case.
                                        switch (objinstr1.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.NULL:
                                            case LADDERDEFS.TOpCode.CTT:

                                                switch (pobjinstr.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.NULL:
                                                        break;

                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        posini = posini + 1;
                                                        break;

                                                    default:
                                                        throw new Exception("INSTR INI PAR(FIMPAR=NULL/CTT)?...");
                                                }

                                                break;

                                            case LADDERDEFS.TOpCode.OUT:

                                                switch (pobjinstr.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.NULL:
                                                        // With outputs on both sides, a NULL start that
                                                        // follows a PPAR moves back onto that PPAR, and the
                                                        // flag moves with it.
                                                        ObjInstr objinstrp = (ObjInstr)linlad.GetInstr(posini - 1);
                                                        switch (objinstrp.OpCode)
                                                        {
                                                            case LADDERDEFS.TOpCode.CTT:
                                                            case LADDERDEFS.TOpCode.IPAR:
                                                            case LADDERDEFS.TOpCode.FPAR:
                                                                break;

                                                            case LADDERDEFS.TOpCode.PPAR:

                                                                opc_null = (Opc_NULL)pobjinstr;
                                                                opc_null.RESParalelo();
                                                                opc_ppar = (Opc_PPAR)objinstrp;
                                                                opc_ppar.SETParalelo(50);
                                                                posini = posini - 1;
                                                                break;

                                                            default:
                                                                throw new Exception("INSTR ANTES INI PAR(FIMPAR=OUT)?...");
                                                        }
                                                        break;

                                                    default:
                                                        throw new Exception("INSTR INI PAR(FIMPAR=OUT)?...");
                                                }

                                                // The end then takes in the FPAR slot that follows
                                                // it.
                                                posfim++;
                                                break;
                                        }

                                        break;

                                    case LADDERDEFS.TOpCode.FPAR:
                                    case LADDERDEFS.TOpCode.JMPCALL:

                                        break;

                                    default:
                                        throw new Exception("INSTR ANTES FPAR??...");
                                }
                                break;

                            case LADDERDEFS.TOpCode.TMRCTD:

                                break;

                            case LADDERDEFS.TOpCode.OUTA:
                            case LADDERDEFS.TOpCode.JMPCALL:

                                break;

                            default:
                                throw new Exception("INSTR APOS FIM PARALELO?...");
                        }

                    }
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.JMPCALL:

                    // An end on an FPAR or JMPCALL needs no check here.
                    break;

                default:
                    throw new Exception("INSTR FIM PARALELO?...");
            }

            // Working copies of the ends; each start case below rewrites them to the slots where
            // entries go.
            int posinir = posini;
            int posfimr = posfim;

            int posinil = posini;
            int posfiml = posfim;

            int posinid;

            // NumInstrInsere stays 0 and is passed to the new FPAR. NumInstrFpar becomes 1 only
            // for an output branch that does not start at slot 0. NumInstrNull is the number of
            // slots inserted: 8 for a new block, 4 for an added branch.
            int NumInstrInsere = 0;
            int NumInstrFpar = 0;
            int NumInstrNull = 0;

            // Passed to the new FPAR; raised when an ANDC right after the start is turned into an
            // LDC.
            int grupopar = 0;

            // When posini is 0, opobjinstr stays a new ObjInstr, and its opcode then decides the
            // ORC case below.
            ObjInstr opobjinstr = new ObjInstr();
            if (posini > 0)
            {
                int pos = posini - 1;
                opobjinstr = (ObjInstr)(linlad.GetInstr(pos));
            }

            int ppos = posini + 1;
            // The element just after the start; it is used only when the start is a NULL.
            ObjInstr ppbjinstr = (ObjInstr)(linlad.GetInstr(ppos));

            // Read again because the checks above may have moved posfim.
            fobjinstr = (ObjInstr)linlad.GetInstr(posfim);

            int ppospatual;
            int pposanterior;

            // ppospatual is the last element inside the span, and pposanterior is the first slot
            // past it. A NULL end lies one slot from each; a CTT or FPAR end lies two slots from
            // each.
            switch (fobjinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:

                    ppospatual = posfim - 1;
                    pposanterior = posfim + 1;

                    break;

                case LADDERDEFS.TOpCode.CTT:

                    opc_ctt = (Opc_CTT)fobjinstr;

                    switch (opc_ctt.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.LDC:
                        case LADDERDEFS.TTipoCTT.ANDC:

                            ppospatual = posfim - 2;
                            pposanterior = posfim + 2;

                            break;

                        default:
                            throw new Exception("INSTR ANTES POSFIM(ORC)??...");
                    }
                    break;

                case LADDERDEFS.TOpCode.FPAR:

                    ppospatual = posfim - 2;
                    pposanterior = posfim + 2;

                    break;

                case LADDERDEFS.TOpCode.JMPCALL:

                    // A JMPCALL end inserts nothing and leaves the start pending.
                    return;

                default:
                    throw new Exception("INSTR ANTES POSFIM??...");
            }

            ObjInstr ppobjinstr = (ObjInstr)(linlad.GetInstr(ppospatual));
            ObjInstr novainstr;

            // The last element inside the span picks the new instruction. It is an ORC contact,
            // except that an OUT there yields an OUT, and an FPAR end whose linked PPAR has an OUT
            // or JMPCALL two slots before it yields an LDC.
            switch (ppobjinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:

                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                    break;

                case LADDERDEFS.TOpCode.OUT:

                    // When an element comes before the span, the output branch adds one to nPSP if
                    // the start is an IPAR or PPAR below.
                    if (posini > 0) NumInstrFpar = 1;
                    novainstr = new Opc_OUT(LADDERDEFS.TTipoOUT.SAI, (short)endr);
                    break;

                case LADDERDEFS.TOpCode.CTT:

                    Opc_CTT opc_ctt_ppos = (Opc_CTT)ppobjinstr;

                    switch (opc_ctt_ppos.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.LDC:
                        case LADDERDEFS.TTipoCTT.ANDC:

                            switch (fobjinstr.OpCode)
                            {
                                case LADDERDEFS.TOpCode.NULL:

                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;

                                case LADDERDEFS.TOpCode.CTT:

                                    opc_ctt = (Opc_CTT)fobjinstr;

                                    switch (opc_ctt.Tipo)
                                    {
                                        case LADDERDEFS.TTipoCTT.LDC:
                                        case LADDERDEFS.TTipoCTT.ANDC:

                                            novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                            break;

                                        default:
                                            throw new Exception("INSTR FIM(ORC)??...");
                                    }

                                    break;

                                case LADDERDEFS.TOpCode.FPAR:

                                    opc_fpar = (Opc_FPAR)fobjinstr;
                                    // Same test as in the checks above: the element two slots
                                    // before the PPAR that this FPAR links to.
                                    ObjInstr objinstrif = (ObjInstr)linlad.GetInstr(opc_fpar.PosPPAR - 2);

                                    switch (objinstrif.OpCode)
                                    {
                                        case LADDERDEFS.TOpCode.CTT:

                                            novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                            break;

                                        case LADDERDEFS.TOpCode.OUT:
                                        case LADDERDEFS.TOpCode.JMPCALL:

                                            novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.LDC, (short)endr);
                                            break;

                                        default:
                                            throw new Exception("INSTR ANTES FPAR??...");
                                    }
                                    break;

                                default:
                                    throw new Exception("INSTR FIM??...");
                            }
                            break;

                        case LADDERDEFS.TTipoCTT.ORC:

                            // When the span ends on an ORC, the element before the span decides.
                            switch (opobjinstr.OpCode)
                            {
                                case LADDERDEFS.TOpCode.NULL:
                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;

                                case LADDERDEFS.TOpCode.CTT:
                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;

                                case LADDERDEFS.TOpCode.IPAR:
                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;

                                case LADDERDEFS.TOpCode.PPAR:

                                    opc_ppar = (Opc_PPAR)opobjinstr;
                                    // When a PPAR comes before the span, IncrORP is called on it
                                    // with the line, and the ORC that closes the span becomes an
                                    // LDC. The new branch still gets an ORC.
                                    opc_ppar.IncrORP(linlad);
                                    opc_ctt_ppos.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;

                                case LADDERDEFS.TOpCode.FPAR:
                                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                                    break;


                                default:
                                    throw new Exception("INSTR ANTES INI??...");
                            }
                            break;

                        default:
                            throw new Exception("INSTR ANTES ANTES FIM(CTT)??...");
                    }
                    break;

                case LADDERDEFS.TOpCode.FPAR:

                    novainstr = new Opc_CTT(LADDERDEFS.TTipoCTT.ORC, (short)endr);
                    break;

                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:

                    // OUTA and JMPCALL end the call without inserting anything.
                    return;

                default:
                    throw new Exception("INSTR ANTES FIM??...");
            }

            // What stands at the start decides the insert. A NULL opens a new block of 8 slots; an
            // IPAR or PPAR adds one branch of 4 slots to an existing block.
            objinstr = (ObjInstr)linlad.GetInstr(posini);

            switch (objinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:

                    NumInstrNull = 8;

                    switch (ppbjinstr.OpCode)
                    {
                        case LADDERDEFS.TOpCode.CTT:

                            opc_ctt = (Opc_CTT)ppbjinstr;

                            switch (opc_ctt.Tipo)
                            {
                                case LADDERDEFS.TTipoCTT.ANDC:

                                    ppobjinstr = (ObjInstr)(linlad.GetInstr(ppospatual));

                                    switch (ppobjinstr.OpCode)
                                    {
                                        case LADDERDEFS.TOpCode.CTT:

                                            // An ANDC right after the start becomes an LDC when
                                            // the span ends in a contact, and grupopar counts the
                                            // change.
                                            opc_ctt.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                            grupopar = grupopar + 1;
                                            break;

                                        case LADDERDEFS.TOpCode.OUT:
                                        case LADDERDEFS.TOpCode.JMPCALL:

                                            break;

                                        default:
                                            throw new Exception("INSTR ANTES POSFIM ??...");
                                    }

                                    break;

                                case LADDERDEFS.TTipoCTT.LDC:

                                    break;

                                case LADDERDEFS.TTipoCTT.ORC:

                                    break;
                            }

                            break;

                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.IPAR:

                            break;

                        case LADDERDEFS.TOpCode.FPAR:
                        case LADDERDEFS.TOpCode.TMRCTD:
                        case LADDERDEFS.TOpCode.JMPCALL:
                            // These elements after the start end the call before anything is
                            // inserted.
                            return;

                        default:
                            throw new Exception("INSTR APOS INI??...");
                    }

                    // Example: posini 0 and posfim 4 in N C N C N O N. The IPAR goes to 1, the
                    // PPAR to 7, the new instruction X to 9 and the FPAR to 11, each followed by a
                    // NULL, giving N IPAR N C N C N PPAR N X N FPAR N O N. The 2 slots inserted at
                    // posinir push the old end to 6, which is why posfimr is posfim + 3.
                    posinir++;
                    posfimr = posfimr + 3;
                    posfiml = posfiml + 7;

                    // The slot arithmetic depends on this insertion order: each insert moves later
                    // slots, and the later targets already allow for the earlier inserts.
                    linlad.InsertInstr(new Opc_IPAR((short)posfimr, (short)posfiml, (short)NumInstrFpar), posinir);
                    linlad.InsertInstr(new Opc_NULL(), posinir + 1);

                    linlad.InsertInstr(new Opc_PPAR((short)posinir, (short)posfiml, -1, -1, 0), posfimr);
                    linlad.InsertInstr(new Opc_NULL(), posfimr + 1);

                    linlad.InsertInstr(novainstr, posfimr + 2);
                    linlad.InsertInstr(new Opc_NULL(), posfiml - 1);
                    linlad.InsertInstr(new Opc_FPAR((short)posinir, (short)posfimr, (short)grupopar, (short)NumInstrInsere), posfiml);
                    linlad.InsertInstr(new Opc_NULL(), posfiml + 1);

                    // Shifts the links inside the spanned branch, which moved by the 2 slots
                    // inserted at posinir; in the example, slots 2 to 6.
                    AcertaIndices(posinir + 1, posfiml - 4, 2);

                    // Entries from posinid on moved by all 8 slots, and the final AcertaIndices
                    // shifts their links.
                    posinid = posfiml + 1;
                    pposanterior = posfimr + 2;

                    break;

                case LADDERDEFS.TOpCode.IPAR:

                    NumInstrNull = 4;

                    opc_ipar = (Opc_IPAR)objinstr;

                    // An output branch adds NumInstrFpar to the IPAR's nPSP.
                    if (NumInstrFpar > 0) opc_ipar.nPSP = (short)(opc_ipar.nPSP + NumInstrFpar);

                    posinir = posini;
                    // The new branch goes in front of the block's first PPAR, so the IPAR's
                    // PosPPAR, left unchanged, then points to the new PPAR.
                    posfimr = opc_ipar.PosPPAR;
                    posinil = -1;
                    posfiml = opc_ipar.PosFPAR;

                    pposanterior = posfimr;

                    opc_ppar = (Opc_PPAR)(linlad.GetInstr(opc_ipar.PosPPAR));
                    // The old first PPAR gets a back link to the slot the new PPAR will occupy,
                    // and drops its IPAR link because it no longer follows the IPAR directly.
                    opc_ppar.PosPPAI = (short)posfimr;
                    opc_ppar.PosIPAR = (short)posinil;

                    opc_fpar = (Opc_FPAR)(linlad.GetInstr(opc_ipar.PosFPAR));
                    // Marked so that, when the pass below reaches a PPAR of this block, it leaves
                    // this FPAR's PosPPAR unshifted. The mark is cleared when the pass reaches the
                    // FPAR.
                    opc_fpar.fInsere = true;

                    ppar_novo.PosIPAR = (short)posinir;
                    ppar_novo.PosPPAR = (short)posfimr;
                    ppar_novo.PosPPAI = -1;
                    ppar_novo.PosFPAR = (short)posfiml;
                    ppar_novo.nPSP = 0;
                    ppar_novo.SETParalelo(50);

                    // The four inserts give NULL, new PPAR, NULL and the new instruction in front
                    // of the old NULL and PPAR, so the old first PPAR ends at posfimr + 4.
                    linlad.InsertInstr(new Opc_NULL(), pposanterior - 1);
                    linlad.InsertInstr(ppar_novo, pposanterior);
                    linlad.InsertInstr(new Opc_NULL(), pposanterior + 1);
                    linlad.InsertInstr(novainstr, pposanterior + 2);

                    pposanterior = posfimr + 2;
                    posinid = posfimr + 1;

                    break;

                case LADDERDEFS.TOpCode.PPAR:

                    NumInstrNull = 4;
                    // Checks the slot just past the span. An FPAR there moves posfim onto it, so a
                    // branch added after the block's last PPAR goes in front of that FPAR.
                    if (pposanterior < linlad.Count)
                    {
                        ObjInstr objinstra = (ObjInstr)linlad.GetInstr(pposanterior);

                        switch (objinstra.OpCode)
                        {
                            case LADDERDEFS.TOpCode.NULL:

                                opc_null = (Opc_NULL)objinstra;

                                if (opc_null.Tipo == LADDERDEFS.TTipoNUL.FIMLIN)
                                    throw new Exception("INSTR NULL APOS FIM !INILIN...");
                                break;

                            case LADDERDEFS.TOpCode.CTT:

                                break;

                            case LADDERDEFS.TOpCode.IPAR:
                            case LADDERDEFS.TOpCode.PPAR:

                                break;

                            case LADDERDEFS.TOpCode.FPAR:

                                posfim = posfim + 1;
                                break;

                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.JMPCALL:

                                break;

                            case LADDERDEFS.TOpCode.TMRCTD:

                                break;

                            default:

                                throw new Exception("INSTR APOS FIM??...");

                        }
                    }

                    opc_ppar = (Opc_PPAR)objinstr;

                    // An output branch adds NumInstrFpar to this PPAR's nPSP.
                    if (NumInstrFpar > 0) opc_ppar.nPSP = (short)(opc_ppar.nPSP + NumInstrFpar);

                    ppar_novo.PosIPAR = -1;
                    ppar_novo.PosPPAI = (short)posini;
                    ppar_novo.nPSP = 0;

                    // A PosPPAR of 0 or less means the start PPAR is the last in its block. The
                    // new PPAR then follows it at posfim and becomes the last one.
                    if (opc_ppar.PosPPAR <= 0)
                    {
                        opc_ppar.PosPPAR = (short)posfim;
                        ppar_novo.PosPPAR = -1;
                        ppar_novo.PosFPAR = opc_ppar.PosFPAR;
                        pposanterior = posfim;
                        posinid = pposanterior + 1;
                    }
                    else
                    {
                        // Otherwise the new branch goes in front of the next PPAR. The start
                        // PPAR's PosFPAR, the new PPAR's PosPPAR and the next PPAR's back link are
                        // raised by 4 here, and fInsere marks them as already moved for the FPAR
                        // pass.
                        opc_ppar.fInsere = true;
                        opc_ppar.PosFPAR = (short)(opc_ppar.PosFPAR + NumInstrNull);

                        ppar_novo.PosPPAR = (short)(opc_ppar.PosPPAR + NumInstrNull);
                        ppar_novo.PosFPAR = opc_ppar.PosFPAR;
                        ppar_novo.fInsere = true;
                        ppar_novo.SETParalelo(50);

                        pposanterior = opc_ppar.PosPPAR;
                        posinid = pposanterior + 1;

                        ObjInstr cppar = (ObjInstr)(linlad.GetInstr(opc_ppar.PosPPAR));

                        opc_ppar = (Opc_PPAR)cppar;
                        opc_ppar.PosPPAI = (short)(opc_ppar.PosPPAI + NumInstrNull);
                    }

                    // New PPAR, NULL, new instruction and NULL take four slots from pposanterior;
                    // the cursor then lands on the instruction, two slots in.
                    linlad.InsertInstr(ppar_novo, pposanterior);
                    linlad.InsertInstr(new Opc_NULL(), pposanterior + 1);
                    linlad.InsertInstr(novainstr, pposanterior + 2);
                    linlad.InsertInstr(new Opc_NULL(), pposanterior + 3);

                    pposanterior = pposanterior + 2;
                    break;

                default:
                    throw new Exception("INSTR INI PAR??...");
            }

            // Every path that reaches here set NumInstrNull to 8 or 4, so this block always runs.
            if (NumInstrNull > 0)
            {
                // Shifts all links past the inserted entries by the number of slots added.
                AcertaIndices(posinid, linlad.Count, NumInstrNull);
                crs.PosLin = pposanterior;

                if (par_anterior)
                {
                    // The cast requires a NULL in the slot before posfiml; RESParalelo clears its
                    // flag.
                    opc_null = (Opc_NULL)linlad.GetInstr(posfiml - 1);
                    opc_null.RESParalelo();
                }
                else
                {
                    if (posinir >= 0)
                    {
                        opc_null = (Opc_NULL)linlad.GetInstr(posinir - 1);
                        opc_null.RESParalelo();
                    }
                }

                // The start is no longer pending, and IniParalelo can begin another.
                fativo = false;
            }
        }

        /// <summary>
        /// Removes the element at del_pos together with the slot after it. It first unhooks any
        /// block links that point to it, then lowers the links after it by 2. A CTT, and any opcode
        /// not listed, is removed without unlinking.
        /// </summary>
        private void Del1InstrPar(int del_pos)
        {
            ObjInstr objinstr = (ObjInstr)linlad.GetInstr(del_pos);

            Opc_PPAR opc_ppar;
            Opc_PPAR cppar;
            Opc_IPAR opc_ipar;

            switch (objinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.CTT:
                    break;

                case LADDERDEFS.TOpCode.FPAR:

                    Opc_FPAR opc_fpar = (Opc_FPAR)objinstr;
                    opc_ipar = (Opc_IPAR)(linlad.GetInstr(opc_fpar.PosIPAR));
                    // Deleting an FPAR leaves its IPAR and PPAR with PosFPAR -1, meaning no end
                    // link.
                    opc_ipar.PosFPAR = -1;
                    opc_ppar = (Opc_PPAR)(linlad.GetInstr(opc_fpar.PosPPAR));
                    opc_ppar.PosFPAR = -1;
                    break;

                case LADDERDEFS.TOpCode.PPAR:

                    opc_ppar = (Opc_PPAR)objinstr;

                    int npos_ipar = opc_ppar.PosIPAR;
                    int npos_ppar;
                    int npos_ppai = opc_ppar.PosPPAI;

                    npos_ppar = opc_ppar.PosPPAR;

                    // A PPAR linked from the IPAR with no next PPAR is the block's only branch, so
                    // the IPAR loses its PPAR link.
                    if (npos_ipar > 0 && npos_ppar <= 0)
                    {
                        opc_ipar = (Opc_IPAR)(linlad.GetInstr(npos_ipar));
                        opc_ipar.PosPPAR = -1;
                    }

                    // The previous PPAR is linked straight to the next one. If there is no next
                    // one, the previous PPAR becomes the last and its flag is cleared.
                    if (npos_ppai > 0)
                    {
                        cppar = (Opc_PPAR)(linlad.GetInstr(npos_ppai));
                        cppar.PosPPAR = (short)npos_ppar;
                        if (npos_ppar <= 0)
                            cppar.RESParalelo();
                    }

                    // The next PPAR takes over this PPAR's back link and IPAR link. The IPAR's
                    // PosPPAR is raised by 2 because the pass below lowers it by 2 again when it
                    // reaches the next PPAR, as long as the IPAR is unmarked.
                    if (npos_ppar > 0)
                    {
                        opc_ppar = (Opc_PPAR)(linlad.GetInstr(npos_ppar));
                        opc_ppar.PosPPAI = (short)npos_ppai;
                        opc_ppar.PosIPAR = (short)npos_ipar;

                        if (npos_ipar > 0)
                        {
                            opc_ipar = (Opc_IPAR)(linlad.GetInstr(npos_ipar));
                            opc_ipar.PosPPAR = (short)(opc_ipar.PosPPAR + 2);
                        }
                    }

                    break;
            }

            // The higher slot goes first, so del_pos still names the element itself.
            linlad.RemoveInstr(del_pos + 1);
            linlad.RemoveInstr(del_pos);

            // Links past del_pos now point 2 slots too far, so they are lowered by 2.
            AcertaIndices(del_pos, linlad.Count, -2);
        }

        /// <summary>
        /// Deletes every second slot from del_fim down to del_ini, each with the slot after it.
        /// Going backwards keeps the positions still to be deleted in place. For example, 7 to 11
        /// removes at 11, 9 and 7: six slots.
        /// </summary>
        private void DelLinPPAR(int del_ini, int del_fim)
        {
            for (int i = del_fim; i >= del_ini; i = i - 2) Del1InstrPar(i);
        }

        /// <summary>
        /// Deletes the branch that starts at the PPAR at del_ini and returns a position. That is
        /// del_ini if a later PPAR exists, else the previous PPAR, else the slot before a removed
        /// IPAR; otherwise it is -1. A slot without a PPAR throws.
        /// </summary>
        public int Remove(int del_ini)
        {
            ObjInstr objinstr = (ObjInstr)linlad.GetInstr(del_ini);

            Opc_PPAR opc_ppar;

            int pos_fpar;
            int pos_ipar;
            int pos_ppar;
            int pos_fim;

            int n_del_ini = -1;

            switch (objinstr.OpCode)
            {
                case LADDERDEFS.TOpCode.PPAR:

                    opc_ppar = (Opc_PPAR)objinstr;

                    // A PPAR with neither neighbour is the block's only added branch, so the whole
                    // block goes: FPAR first, then the branch, then the IPAR, from high to low
                    // slots.
                    if (opc_ppar.PosPPAR < 0 && opc_ppar.PosPPAI < 0)
                    {
                        pos_fpar = opc_ppar.PosFPAR;
                        Del1InstrPar(pos_fpar);
                        // Slots before the deleted FPAR do not move, so pos_fpar - 2 is still the
                        // branch's last element.
                        pos_fim = pos_fpar - 2;
                        DelLinPPAR(del_ini, pos_fim);
                        // The removed PPAR object still holds its IPAR link after its slots are
                        // gone.
                        pos_ipar = opc_ppar.PosIPAR;
                        Del1InstrPar(pos_ipar);
                        n_del_ini = pos_ipar - 1;
                    }
                    else
                    {
                        // The back link is the return value when no later PPAR exists.
                        if (opc_ppar.PosPPAI > 0) n_del_ini = opc_ppar.PosPPAI;

                        pos_ppar = opc_ppar.PosPPAR;
                        // With a later PPAR, deletion stops at the element before that PPAR's
                        // leading NULL. Otherwise it runs up to the element before the FPAR's
                        // NULL, and the FPAR stays.
                        if (pos_ppar > 0)
                        {
                            pos_fim = pos_ppar - 2;
                            n_del_ini = del_ini;
                        }
                        else pos_fim = opc_ppar.PosFPAR - 2;

                        DelLinPPAR(del_ini, pos_fim);
                    }

                    break;

                default:
                    throw new Exception("INSTR PARALELO??...");
            }

            return n_del_ini;
        }

        /// <summary>
        /// Drops a pending start by clearing the flag on its slot: a NULL or a PPAR. A start made
        /// on an IPAR carries no flag.
        /// </summary>
        public void Cancela()
        {
            // posini is the slot IniParalelo recorded, unless a FimParalelo that returned early
            // had already swapped or stepped it.
            ObjInstr instr = (ObjInstr)linlad.GetInstr(posini);
            if (instr.OpCode == LADDERDEFS.TOpCode.NULL)
                ((Opc_NULL)instr).RESParalelo();
            else if (instr.OpCode == LADDERDEFS.TOpCode.PPAR)
                ((Opc_PPAR)instr).RESParalelo();
            fativo = false;
        }
    }

    #endregion
}
