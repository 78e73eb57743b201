/*
 * Searches a Ladder program, a list of lines that each hold instructions, for instructions by
 * numeric address. VerifInstrEndr_CTTOUT returns the first CTT or OUT instruction using an
 * address. ProcPosEndrLinha collects every such match within one line. VerifInstrEndr_TMRCTD finds
 * a TMRCTD instruction by address and can skip one line. ProcProxEndr_TMRCTD picks the lowest
 * timer address from 0 to 98 that no timer uses. The searches read only the Ladder passed in and
 * keep no state between calls. Incializa only empties the inherited collection.
 */
namespace LADDER
{
    public class RefCruzada : System.Collections.CollectionBase
    {
        public RefCruzada()
        {
            
        }
        public void Incializa() { this.Clear(); }
        public ObjInstr VerifInstrEndr_CTTOUT(Ladder ladder,int endr, out int nlinha, out int poslinha)
        {
            int k;
            Opc_CTT octt;
            Opc_OUT out1;
            for (k = 0; k < ladder.Count; k++)
            {
                LinhaLadder lin = ladder.GetLinhaLadder(k);
                for (int j = 0; j < lin.Count; j++)
                {
                    ObjInstr instr = lin.GetInstr(j);
                    switch (instr.OpCode)
                    {
                        case LADDERDEFS.TOpCode.CTT:
                            octt = (Opc_CTT)instr;
                            if (octt.Endr == endr)
                            {
                                nlinha = k; poslinha = j; return instr;
                            }
                            break;
                        case LADDERDEFS.TOpCode.OUT:
                            out1 = (Opc_OUT)instr;
                            if (out1.Endr == endr)
                            {
                                nlinha = k; poslinha = j; return instr;
                            }
                            break;
                        default :
                            break;
                    }
                }
            }
            nlinha =0; poslinha =0;
            return null;
        }

        /// <summary>
        /// Same search as the overload above, for callers that need only the line index.
        /// </summary>
        public ObjInstr VerifInstrEndr_CTTOUT(Ladder ladder, int endr, out int nlinha)
        {
            int poslinha;
            return VerifInstrEndr_CTTOUT(ladder, endr, out nlinha, out poslinha);
        }
        /// <summary>
        /// Fills fixed 20-slot arrays and returns how many slots hold matches. Slots from the
        /// returned count onward stay 0 or null. For example, a CTT with address 5 at position 1
        /// and an OUT with address 5 at position 4 give Pos = {1, 4} and a return value of 2.
        /// </summary>
        public int ProcPosEndrLinha(Ladder ladder,int nLinha,int Endr, out int[]Pos,out ObjInstr[]Instr)
        {
            Pos = new int[20];
            Instr = new ObjInstr[20];
            int k = 0;
            Opc_CTT octt;
            Opc_OUT out1;
            LinhaLadder lin = ladder.GetLinhaLadder(nLinha);
            for (int j = 0; j < lin.Count; j++)
            {
                ObjInstr instr = (ObjInstr)lin.GetInstr(j);
                switch (instr.OpCode)
                {
                    case LADDERDEFS.TOpCode.CTT:
                        octt = (Opc_CTT)instr;
                        if (octt.Endr == Endr)
                        {
                            Pos[k] = j; 
                            Instr[k++] = instr;
                        }
                        break;
                    case LADDERDEFS.TOpCode.OUT:
                        out1 = (Opc_OUT)instr;
                        if (out1.Endr == Endr)
                        {
                            Pos[k] = j;
                            Instr[k++] = instr;
                        }
                        break;
                }
                // Stops once 20 matches are stored, so the next match can never write past the end
                // of the arrays.
                if (k >= 20) return k;
            }

            return k;
        }


        /// <summary>
        /// A negative nlinat searches every line, while any other value skips that line index. Any
        /// TMRCTD instruction matches, whatever its Tipo. Outputs are 0 and null when nothing is
        /// found.
        /// </summary>
        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr, int nlinat,out int nlinha, out int poslinha)
        {
            int k;
            Opc_TMRCTD tmrctd;
            for (k = 0; k < ladder.Count; k++)
            {
                if(nlinat<0 || k!=nlinat)
                { 
                    LinhaLadder lin = ladder.GetLinhaLadder(k);
                    for (int j = 0; j < lin.Count; j++)
                    {
                        ObjInstr instr = lin.GetInstr(j);
                        switch (instr.OpCode)
                        {
                            case LADDERDEFS.TOpCode.TMRCTD:
                                tmrctd = (Opc_TMRCTD)instr;
                                if (tmrctd.Endr == endr)
                                {
                                    nlinha = k; poslinha = j; return instr;
                                }
                                break;
                        }
                    }
                }
            }
            nlinha =0; poslinha =0;
            return null;
        }

        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr, int nlinat, out int nlinha)
        {
            int poslinha;
            return VerifInstrEndr_TMRCTD(ladder, endr, nlinat,out nlinha, out poslinha);
        }
        /// <summary>
        /// Passing -1 means no line is excluded from the search.
        /// </summary>
        public ObjInstr VerifInstrEndr_TMRCTD(Ladder ladder, int endr)
        {
            int poslinha,nlinha;
            return VerifInstrEndr_TMRCTD(ladder, endr, - 1 ,out nlinha, out poslinha);
        }
        /// <summary>
        /// Tries addresses 0 through 98 in turn and rescans the whole ladder for each one. An
        /// address counts as used only if a TMRCTD with that Endr has one of the four timer Tipo
        /// values, so other TMRCTD types do not block it. For example, timers at 0 and 1 and a
        /// different type at 2 give a result of 2. Returns -1 when all 99 addresses are taken.
        /// </summary>
        public int ProcProxEndr_TMRCTD(Ladder ladder)
        {
            int k;
            Opc_TMRCTD tmrctd;
            for (int i = 0; i < 99;i++)
            {
                bool achou=false;
                // achou ends both inner loops as soon as a timer with address i is found.
                for(k = 0; k < ladder.Count && !achou; k++)
                {
                    LinhaLadder lin = ladder.GetLinhaLadder(k);
                    for (int j = 0; j < lin.Count && !achou; j++)
                    {
                        ObjInstr instr = lin.GetInstr(j);
                        switch (instr.OpCode)
                        {
                            case LADDERDEFS.TOpCode.TMRCTD:
                                tmrctd = (Opc_TMRCTD)instr;
                                if (tmrctd.Endr == i)
                                {
                                    switch (tmrctd.Tipo)
                                    {
                                        case LADDERDEFS.TTmrCtd.TMRUP10:
                                        case LADDERDEFS.TTmrCtd.TMRDN10:
                                        case LADDERDEFS.TTmrCtd.TMRUP100:
                                        case LADDERDEFS.TTmrCtd.TMRDN100:
                                            achou = true;
                                            break;
                                        default :
                                            break;
                                    }               
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                if (!achou)
                    return i;
            }
            return -1;
        }
    }
}
