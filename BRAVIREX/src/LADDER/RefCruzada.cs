/*
 * Runs cross-reference lookups and edits over a ladder program, walking each line and each
 * instruction in it by index and casting by OpCode. In these searches, contacts (CTT) and outputs
 * (OUT) are looked up together by address, while timers and counters (TMRCTD) are searched on
 * their own. The finders return the first match in line-then-position order along with its
 * coordinates. The Troca methods rewrite matches within one line through Ladder's AltInstr calls
 * and return how many they changed, and ProcProxEndr_TMRCTD picks the lowest timer address that is
 * still free.
 */
using LADDER;

namespace LADDER
{
    public class RefCruzada : System.Collections.CollectionBase
    {
        public RefCruzada()
        {
        }

        public void Incializa()
        {
            base.Clear();
        }

        //----------------------------------------------------------------------
        // retorna o objinstr (no objeto) na forma InstrSub presente em uma linha, com este Endr
        public ObjInstr VerifInstrEndr_CTTOUT(Ladder ladder, int endr, out int nlinha, out int poslinha)
        {
            // The outputs default to 0, which is also a valid line and position, so callers must
            // test the returned object for null rather than the coordinates.
            nlinha = 0; poslinha = 0;
            ObjInstr objinstr;
            int i;
            for (i = 0; i < ladder.Count; i++)
            {
                LinhaLadder linha1 = ladder.GetLinhaLadder(i);
                for (int k = 0; k < linha1.Count; k++)
                {
                    objinstr = (ObjInstr)linha1.GetInstr(k);
                    // OpCode decides the cast, so an instruction whose OpCode is CTT or OUT must
                    // really be an Opc_CTT or Opc_OUT; every other opcode is passed over.
                    switch (objinstr.OpCode)
                    {
                        case LADDERDEFS.TOpCode.CTT: // veja CTT
                            Opc_CTT ctt = (Opc_CTT) objinstr;
                            if (ctt.Endr == endr)
                            {
                                nlinha = i; poslinha = k;
                                return objinstr;
                            }
                            break;

                        case LADDERDEFS.TOpCode.OUT: // veja OUT
                            Opc_OUT outt = (Opc_OUT)objinstr;
                            if (outt.Endr == endr)
                            {
                                nlinha = i; poslinha = k;
                                return objinstr;
                            }
                            break;
                    }
                }
            }
            return null;
        }

        //----------------------------------------------------------------------
        // retorna o objinstr em uma linha, com este Endr
        public ObjInstr VerifInstrEndr_CTTOUT(Ladder ladder, int endr, out int nlinha)
        {
            // The position is discarded, and only the line number reaches the caller.
            int lixo;
            return VerifInstrEndr_CTTOUT(ladder, endr, out nlinha, out lixo);
        }
        
        //----------------------------------------------------------------------
        // Fornece o vetor de posições na linha para um endr que tenha CTT
        public int ProcPosEndrLinha(LADDERDEFS.TOpCode topc, Ladder ladder, int nlinha, int endr_pesq, out System.Collections.ArrayList arl_pos, out System.Collections.ArrayList arl_objinstr)
        {
            
            // Both lists are created fresh on every call, so the out parameters are never null,
            // even when the line has no match and the result is 0.
            arl_pos = new System.Collections.ArrayList();
            arl_objinstr = new System.Collections.ArrayList();

            LinhaLadder linha1 = ladder.GetLinhaLadder(nlinha);
            for (int i = 0; i < linha1.Count; i++)
            {
                ObjInstr objinstr1 = (ObjInstr)linha1.GetInstr(i);
                switch (objinstr1.OpCode)
                {
                    case LADDERDEFS.TOpCode.CTT: // veja CTT
                        if (topc == LADDERDEFS.TOpCode.CTT)
                        {
                            Opc_CTT ctt = (Opc_CTT)objinstr1;
                            if (ctt.Endr == endr_pesq)
                            {
                                // arl_pos and arl_objinstr grow together, so index n in one
                                // matches index n in the other; matches at positions 1 and 4 give
                                // arl_pos {1, 4} and a return value of 2.
                                arl_pos.Add(i);
                                arl_objinstr.Add(objinstr1);
                            }
                        }
                        break;

                    case LADDERDEFS.TOpCode.OUT: // veja OUT
                        // A CTT search also collects OUT instructions on that address; a topc
                        // other than CTT or TMRCTD leaves both lists empty.
                        if (topc == LADDERDEFS.TOpCode.CTT)
                        {
                            Opc_OUT outt = (Opc_OUT)objinstr1;
                            if (outt.Endr == endr_pesq)
                            {
                                arl_pos.Add(i);
                                arl_objinstr.Add(objinstr1);
                            }
                        }
                        break;

                    case LADDERDEFS.TOpCode.TMRCTD: // veja TMRCTD
                        if (topc == LADDERDEFS.TOpCode.TMRCTD)
                        {
                            Opc_TMRCTD tmrctd = (Opc_TMRCTD)objinstr1;
                            if (tmrctd.Endr == endr_pesq)
                            {
                                arl_pos.Add(i);
                                arl_objinstr.Add(objinstr1);
                            }
                        }
                        break;
                }
            }

            return arl_pos.Count;
        }

        //----------------------------------------------------------------------
        // Troca todos os endereços na linha
        public int TrocaEndrLinhaTempCont(bool ftimer, Ladder ladder, int nlinha, int endr_old, int endr_novo)
        {
            int cont = 0;
            LinhaLadder linha1 = ladder.GetLinhaLadder(nlinha);
            for (int i = 0; i < linha1.Count; i++)
            {
                ObjInstr objinstr1 = (ObjInstr)linha1.GetInstr(i);
                switch (objinstr1.OpCode)
                {
                    case LADDERDEFS.TOpCode.TMRCTD: // veja TMRCTD
                        Opc_TMRCTD tmrctd = (Opc_TMRCTD)objinstr1;
                        // ftimer picks the family: true renames only the four timer kinds and
                        // false only the two counter kinds, so a timer and a counter that share
                        // endr_old are kept apart; any other Tipo leaves ft_c false and is
                        // skipped.
                        bool ft_c = false;
                        switch (tmrctd.Tipo)
                        {
                            case LADDERDEFS.TTmrCtd.TMRUP10:
                            case LADDERDEFS.TTmrCtd.TMRDN10:
                            case LADDERDEFS.TTmrCtd.TMRUP100:
                            case LADDERDEFS.TTmrCtd.TMRDN100:
                                ft_c = ftimer;
                                break;
                            case LADDERDEFS.TTmrCtd.CTDUP:
                            case LADDERDEFS.TTmrCtd.CTDDN:
                                ft_c = !ftimer;
                                break;
                        }
                        if (ft_c && tmrctd.Endr == endr_old)
                        {
                            // The change goes through Ladder.AltInstrTMRCTD with the line and
                            // position, and cont counts each instruction renamed.
                            ladder.AltInstrTMRCTD(linha1, i, endr_novo); 
                            cont++;
                        }
                        break;
                }
            }
            return cont;
        }

        //----------------------------------------------------------------------
        // Troca todos os endereços na linha
        public int TrocaEndrLinhaContato(Ladder ladder, int nlinha, int endr_old, int endr_novo)
        {
            int cont = 0;
            LinhaLadder linha1 = ladder.GetLinhaLadder(nlinha);
            for (int i = 0; i < linha1.Count; i++)
            {
                ObjInstr objinstr1 = (ObjInstr)linha1.GetInstr(i);
                switch(objinstr1.OpCode)
                {
                    
                    case LADDERDEFS.TOpCode.CTT:
                        Opc_CTT ctt = (Opc_CTT)objinstr1;
                        // Contacts and outputs on endr_old are both moved to endr_novo, and the
                        // returned count includes both; one contact plus one output gives 2.
                        if (ctt.Endr == endr_old) { ladder.AltInstrCTT(linha1, i, endr_novo); cont++; }
                        break;

                    case LADDERDEFS.TOpCode.OUT:
                        Opc_OUT outt = (Opc_OUT)objinstr1;
                        if (outt.Endr == endr_old) { ladder.AltInstrOUT(linha1, i, endr_novo); cont++; }
                        break;
                }
            }
            return cont;
        }

        //----------------------------------------------------------------------
        // Troca todos os endereços na linha para NANF
        public int TrocaNANFLinha(Ladder ladder, int nlinha, int endr_pesq)
        {
            int cont = 0;
            LinhaLadder linha1 = ladder.GetLinhaLadder(nlinha);
            for (int i = 0; i < linha1.Count; i++)
            {
                ObjInstr objinstr1 = (ObjInstr)linha1.GetInstr(i);
                switch (objinstr1.OpCode)
                {
                    // Only contacts are flipped; OUT instructions on the same address are left
                    // alone.
                    case LADDERDEFS.TOpCode.CTT:
                        Opc_CTT ctt = (Opc_CTT)objinstr1;
                        if (ctt.Endr == endr_pesq)
                        {
                            LADDERDEFS.TCTTNANF NANF;
                            // Each matching contact keeps its address and has its NANF flipped: NA
                            // becomes NF, and any other value becomes NA.
                            NANF = (ctt.NANF == LADDERDEFS.TCTTNANF.NA) ? LADDERDEFS.TCTTNANF.NF : LADDERDEFS.TCTTNANF.NA;
                            ladder.AltInstrCTT(linha1, i, endr_pesq, NANF);
                            cont++;
                        }
                        break;
                }
            }
            return cont;
        }

       
        //----------------------------------------------------------------------
        // retorna o objinstr em qualquer linha exceto a nlinat, com este Endr
        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr, int nlinat, out int nlinha, out int poslinha)
        {
            nlinha = 0; poslinha = 0;
            ObjInstr objinstr;
            for (int i = 0; i < ladder.Count; i++)
            {
                // A negative nlinat excludes no line, and the two-argument overload passes -1 to
                // search every line; a non-negative value lets a caller see whether the address is
                // used on some other line.
                if (nlinat >= 0 && i == nlinat) continue;
                LinhaLadder linha1 = ladder.GetLinhaLadder(i);
                for (int k = 0; k < linha1.Count; k++)
                {
                    objinstr = (ObjInstr)linha1.GetInstr(k);
                    switch (objinstr.OpCode)
                    {
                        // Any TMRCTD matches whatever its Tipo, so a timer and a counter with the
                        // same address both count as a hit here.
                        case LADDERDEFS.TOpCode.TMRCTD: // veja TMRCTD
                            Opc_TMRCTD tmrctd = (Opc_TMRCTD)objinstr;
                            if (tmrctd.Endr == endr)
                            {
                                nlinha = i; poslinha = k;
                                return objinstr;
                            }
                            break;
                    }
                }
            }
            return null;
        }
        //----------------------------------------------------------------------
        // retorna o objinstr em qualquer linha exceto a nlinat, com este Endr
        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr, int nlinat, out int nlinha)
        {
            // Same search with the position dropped.
            int t;
            return VerifInstrEndr_TMRCTD(ladder, endr, nlinat, out nlinha, out t);
        }

        //----------------------------------------------------------------------
        // retorna o objinstr em qualquer linha, com este Endr
        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr)
        {
            int poslinha, nlinha ;
            return VerifInstrEndr_TMRCTD(ladder, endr, -1, out nlinha, out poslinha);
        }


        //----------------------------------------------------------------------
        // retorna o primeiro endr livre para TMRCTD
        public int ProcProxEndr_TMRCTD(Ladder ladder)
        {
            // Tries addresses 0 through 98 in ascending order, rescanning the whole ladder for
            // each one, and returns the first address no timer uses, or -1 when all 99 are taken;
            // timers on 0 and 1 plus a counter on 2 give 2.
            for (int endr_test = 0; endr_test < 99; endr_test++)
            {
                bool ft_ocupado = false;
                // The !ft_ocupado conditions end both loops as soon as a timer is found on
                // endr_test.
                for (int i = 0; i < ladder.Count && !ft_ocupado; i++)
                {
                    LinhaLadder linha1 = ladder.GetLinhaLadder(i);
                    for (int k = 0; k < linha1.Count && !ft_ocupado; k++)
                    {
                        ObjInstr objinstr = (ObjInstr)linha1.GetInstr(k);
                        switch (objinstr.OpCode)
                        {
                            case LADDERDEFS.TOpCode.TMRCTD: // veja TMRCTD
                                Opc_TMRCTD tmrctd = (Opc_TMRCTD)objinstr;
                                if (tmrctd.Endr == endr_test)
                                {
                                    // Counters (CTDUP, CTDDN) do not make an address busy, so the
                                    // returned address may equal a counter's.
                                    switch (tmrctd.Tipo)
                                    {
                                        case LADDERDEFS.TTmrCtd.TMRUP10:
                                        case LADDERDEFS.TTmrCtd.TMRDN10:
                                        case LADDERDEFS.TTmrCtd.TMRUP100:
                                        case LADDERDEFS.TTmrCtd.TMRDN100:
                                            ft_ocupado = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
                if (ft_ocupado == false) return endr_test;
            }
            return -1;
        }
    }
}
