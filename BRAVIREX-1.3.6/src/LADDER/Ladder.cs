/*
 * Keeps a ladder program as an ordered list of LinhaLadder rungs and edits one current rung at a
 * time. linlad holds that rung and lin_atual its index, and InitLinha builds the Cursor and
 * Paralelo that the editing methods use. Contacts, outputs and jumps go in with a NULL after them,
 * so inserts and deletes work on pairs of slots and tell Paralelo of a shift of 2. The insert and
 * delete methods also retype neighbouring LDC, ANDC and ORC contacts and adjust counters on IPAR,
 * PPAR and FPAR, so that VerifLinha's running count can still balance. falterado marks unsaved
 * edits until SalvaPGL or LePGL clears it.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace LADDER
{
    /// <summary>
    /// Derives from CollectionBase, so the rungs live in its inner List. Count, Clear, RemoveAt and
    /// the List indexer used below come from that base, and it throws ArgumentOutOfRangeException
    /// for indices outside the list.
    /// </summary>
    public class Ladder : CollectionBase
    {
        /// <summary>
        /// Written after the NLAD tag by SalvaPGL and replaced by LePGL when that tag is read;
        /// nothing else in this class reads it.
        /// </summary>
        public int nLad; // no. do Client (=1)
        /// <summary>
        /// Created in the constructor and reset through its Incializa call from Inicializa.
        /// </summary>
        public RefCruzada RefCrz;
        /// <summary>
        /// Its PIniLinDes is handed to every Cursor that InitLinha builds.
        /// </summary>
        public LADDER.DESENHA.DesLadder Desenha;
        /// <summary>
        /// Null until InitLinha first runs. The insert and delete methods read PosLin and Instr
        /// from it, then move it to the new or surviving instruction.
        /// </summary>
        public Cursor Cursor;
        /// <summary>
        /// Rebuilt over linlad by InitLinha. The insert methods and Del1Instr call AcertaIndices on
        /// it after every two-slot change, and InsereParalelo and the ORC delete path call into it
        /// directly.
        /// </summary>
        public Paralelo Paralelo;

        /// <summary>
        /// The current rung, taken from the list by GetLinhaLadder or created by InsereLinhaApos;
        /// every insert, delete and AltInstr method works on this object.
        /// </summary>
        public LinhaLadder linlad;
        public COMENT.ListComentCTTOUT ComentCTTOUT;
        /// <summary>
        /// Set by the insert, delete and AltInstr methods and by InsereLinha and DeletaLinha;
        /// cleared only by SalvaPGL and by a LePGL that reaches its end tag.
        /// </summary>
        bool falterado; // se houve alteracao

        /// <summary>
        /// Index of linlad in the list. It is 0 after construction, since ints default to zero, and
        /// -1 once DeletaLinha removes the only rung.
        /// </summary>
        int lin_atual; // no. da linha atual
        /// <summary>
        /// Raised by InsereParalelo when Paralelo is inactive afterwards and by the ORC delete path
        /// when Paralelo.Remove returns a position. Apart from the constructor, only the fDesFimPar
        /// setter clears it.
        /// </summary>
        bool fdesfimpar;

        /// <summary>
        /// Static, so one value is shared by every Ladder instance, and each Inicializa call
        /// replaces it for all of them.
        /// </summary>
        public static LADDERDEFS.RangeEndr Range;

        /// <summary>
        /// linlad, Cursor and Paralelo stay null here. A rung must be made current through
        /// InsereLinhaApos, MoveLinha, LinhaProxima, LinhaAnterior or DeletaLinha before any insert
        /// or delete method runs.
        /// </summary>
        public Ladder(int nlad)
        {
            nLad = nlad;
            RefCrz = new RefCruzada();
            Desenha = new LADDER.DESENHA.DesLadder();
            falterado = false;
            fdesfimpar = false;
        }
        /// <summary>
        /// Read-only view of falterado: true from the first recorded change until the next save or
        /// complete load.
        /// </summary>
        public bool fAlterado
        {
            get { return (falterado); }
        }
        /// <summary>
        /// Same value as Count; the navigation methods use it as their upper bound.
        /// </summary>
        public int NumLinhas
        {
            get { return (this.Count); }
        }
        /// <summary>
        /// Read and written from outside. Inside this class it is only raised, so it goes back to
        /// false only through this setter.
        /// </summary>
        public bool fDesFimPar
        {
            get { return (fdesfimpar); }
            set { fdesfimpar = value; }
        }
        /// <summary>
        /// Index of the current rung, or -1 after the last rung was deleted. VerifDeletaInstrucao
        /// passes it to DeletaLinha to remove an empty rung.
        /// </summary>
        public int nLinhaAtual
        {
            get { return (this.lin_atual); }
        }
        /// <summary>
        /// Sets the shared static Range and resets the cross references through RefCrz. The rung
        /// list, linlad and lin_atual are left as they are.
        /// </summary>
        public void Inicializa(LADDERDEFS.RangeEndr range)
        {
            Range = range;
            RefCrz.Incializa();
        }
        /// <summary>
        /// Casts the stored element to LinhaLadder. An index outside 0 to Count-1 throws from the
        /// CollectionBase list instead of returning null.
        /// </summary>
        public LinhaLadder GetLinhaLadder(int nlin)
        {
            return (((LinhaLadder)List[nlin]));
        }
        /// <summary>
        /// poslin may equal Count to append. lin_atual and linlad are not touched, so a caller that
        /// inserts at or before the current index has to set them again, as InsereLinhaApos does.
        /// LePGL uses this method to rebuild the list in stream order.
        /// </summary>
        public void InsereLinha(LinhaLadder linlad,int poslin)
        {
            this.List.Insert(poslin,linlad);
            falterado = true;
        }

        /// <summary>
        /// Adds an empty rung made only of its INILIN marker and makes it current. For example,
        /// with 5 rungs and nlin = 2 it goes to index 3. With 5 rungs and nlin = 5 it goes to index
        /// 5, after the last rung, and with no rungs to index 0.
        /// </summary>
        public void InsereLinhaApos(int nlin)
        {
            this.linlad = new LinhaLadder();
            linlad.AddInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN));
            // Any nlin at or beyond NumLinhas appends; a negative nlin such as -1 gives -1 + 1 =
            // 0, so the rung goes first.
            this.lin_atual = (nlin >= this.NumLinhas) ? this.NumLinhas : (nlin + 1);
            this.InsereLinha(linlad, this.lin_atual);
            // Must come after the insert, so that the new Cursor and Paralelo are built over the
            // rung just added rather than the previous one.
            InitLinha();
        }

        /// <summary>
        /// Drops the previous Cursor and Paralelo and builds new ones over linlad, giving the
        /// Cursor Desenha.PIniLinDes. linlad must therefore be set before this is called.
        /// </summary>
        public void InitLinha()
        {
            this.Cursor = new Cursor(this.linlad, this.Desenha.PIniLinDes);
            this.Paralelo = new LADDER.Paralelo(linlad);
        }
        /// <summary>
        /// Replaces linbak's contents with copies of the current rung's instructions, so later
        /// edits of the rung do not reach the backup. RestoreLinha does the reverse.
        /// </summary>
        public void BackLinha(LinhaLadder linbak)
        {
            // Clears first, so the backup holds only this rung and nothing left from an earlier
            // backup.
            linbak.Clear();
            foreach (ObjInstr instr in linlad)
                linbak.AddInstr(instr.Copia());
        }
        /// <summary>
        /// Refills the current rung object from the backup without calling Copia, unlike BackLinha.
        /// Cursor and Paralelo are not rebuilt here.
        /// </summary>
        public void RestoreLinha(LinhaLadder linbak)
        {
            linlad.Clear();
            foreach (ObjInstr instr in linbak)
                linlad.AddInstr(instr);
        }
        /// <summary>
        /// Walks the current rung with a running count in pilha. LDC contacts, positive IPAR and
        /// PPAR nPSP, and SEL and INA numPontos add to it. OUT, OUTA numPontos, positive FPAR nANDP
        /// and nORP, and conditional jumps take from it. The rung passes only when the count ends
        /// at exactly zero. For example, INILIN, LDC, NULL, OUT, NULL counts 0, 1, 1, 0, 0 and
        /// returns true; without the OUT it ends at 1 and returns false.
        /// </summary>
        public bool VerifLinha()
        {
            ObjInstr instr;
            LADDER.Opc_CTT optctt;
            LADDER.Opc_PPAR optppar;
            LADDER.Opc_IPAR optipar;
            LADDER.Opc_FPAR optfpar;
            LADDER.Opc_NULL optnull;
            LADDER.Opc_JMPCALL optjmpcall;
            LADDER.InstrAvancMultiplas instrava;

            int pilha = 0;
            // Counts the instructions seen so far and is only used in the exception text for an
            // unknown opcode.
            int interinstr=0;


            foreach (ObjInstr oinstr in linlad)
            {
                instr = oinstr;
                switch (instr.OpCode)
                {
                    // NULL separators and markers leave the count alone; the cast only confirms
                    // the object's type.
                    case LADDERDEFS.TOpCode.NULL:
                        optnull = (LADDER.Opc_NULL)instr;
                        break;

                    case LADDERDEFS.TOpCode.CTT:
                        optctt = (LADDER.Opc_CTT)instr;
                        // Only LDC adds to the count; ANDC and ORC leave it unchanged, so a series
                        // of one LDC and any number of ANDC contacts counts as one.
                        switch (optctt.Tipo)
                        {
                            case LADDERDEFS.TTipoCTT.LDC:
                                pilha++;
                                break;

                            case LADDERDEFS.TTipoCTT.ANDC:
                                break;

                            case LADDERDEFS.TTipoCTT.ORC:
                                break;
                        }
                        break;

                    case LADDERDEFS.TOpCode.IPAR:
                        optipar = (LADDER.Opc_IPAR)instr;
                        // nPSP is added only when positive; zero or a negative value leaves pilha
                        // unchanged. The same holds for PPAR below.
                        if (optipar.nPSP > 0)
                            pilha = pilha + optipar.nPSP;
                        break;

                    case LADDERDEFS.TOpCode.PPAR:
                        optppar = (LADDER.Opc_PPAR)instr;

                        if (optppar.nPSP > 0)
                            pilha = pilha + optppar.nPSP;

                        break;

                    case LADDERDEFS.TOpCode.FPAR:
                        optfpar = (LADDER.Opc_FPAR)instr;

                        // nANDP and nORP are each subtracted only when positive. For example, an
                        // IPAR with nPSP 1 and an FPAR with nANDP 1 and nORP 0 together net to
                        // zero.
                        if (optfpar.nANDP > 0)
                            pilha = pilha - optfpar.nANDP;
                        
                        if (optfpar.nORP > 0)
                            pilha = pilha - optfpar.nORP;

                        break;

                    // Each OUT takes exactly one from the count, whatever its output type.
                    case LADDERDEFS.TOpCode.OUT:
                        pilha--;
                        break;

                    // TMRCTD itself is neutral. In the layout InsereTimer writes, the two LDC
                    // contacts add 2 and the two OUTs take 2, so that rung balances.
                    case LADDERDEFS.TOpCode.TMRCTD:
                        break;

                    // SEL adds numPontos. In the rungs InsereSeletora builds, each OUT that
                    // follows in the groups then takes one.
                    case LADDERDEFS.TOpCode.SEL:
                        instrava = (LADDER.InstrAvancMultiplas)instr;
                        pilha = pilha + instrava.numPontos;
                        break;

                    case LADDERDEFS.TOpCode.INA:
                        instrava = (LADDER.InstrAvancMultiplas)instr;
                        pilha = pilha + instrava.numPontos;
                        break;

                    // OUTA takes numPontos at once. InsereSaidaAnalog places one LDC per output
                    // before it, and each of those adds one.
                    case LADDERDEFS.TOpCode.OUTA:
                        instrava = (LADDER.InstrAvancMultiplas)instr;
                        pilha = pilha - instrava.numPontos;
                        break;

                    // Besides counting, this case rewrites the jump type. With a positive count,
                    // JMP, CALL or RET becomes its C variant and consumes one. At zero or below, a
                    // C variant turns back into the plain one and the count is left alone.
                    // VerifLinha therefore changes the rung even when it returns false, and it
                    // does not set falterado.
                    case LADDERDEFS.TOpCode.JMPCALL:
                        optjmpcall = (LADDER.Opc_JMPCALL)instr;
                        if (pilha > 0)
                        {
                            switch (optjmpcall.Tipo)
                            {
                                case LADDERDEFS.TJmpCall.CALL:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.CALLC;
                                    break;

                                case LADDERDEFS.TJmpCall.JMP:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.JMPC;
                                    break;

                                case LADDERDEFS.TJmpCall.RET:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.RETC;
                                    break;

                                case LADDERDEFS.TJmpCall.JMPC:
                                case LADDERDEFS.TJmpCall.CALLC:
                                case LADDERDEFS.TJmpCall.RETC:
                                    break;

                                default:
                                    // Any other jump type throws rather than producing a false
                                    // result; the same applies in the else branch.
                                    throw new Exception("TIPO INSTR JMP/CALL/RET ?...");
                            }
                            pilha--;
                        }
                        else
                        {
                            switch (optjmpcall.Tipo)
                            {
                                case LADDERDEFS.TJmpCall.CALLC:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.CALL;
                                    break;

                                case LADDERDEFS.TJmpCall.JMPC:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.JMP;
                                    break;

                                case LADDERDEFS.TJmpCall.RETC:
                                    optjmpcall.Tipo = LADDERDEFS.TJmpCall.RET;
                                    break;

                                case LADDERDEFS.TJmpCall.JMP:
                                case LADDERDEFS.TJmpCall.CALL:
                                case LADDERDEFS.TJmpCall.RET:
                                    break;

                                default:
                                    throw new Exception("TIPO INSTR JMPC/CALLC/RETC ?...");
                            }
                        }

                        break;


                    // An opcode with no case here throws, and the message carries the
                    // instruction's position counted from 0.
                    default:
                        throw new Exception("INSTR POS " + interinstr.ToString() + " ??...");
                }
                interinstr++;
            }

            // Zero is the only passing value; a positive or a negative remainder both fail.
            if (pilha != 0)
                return (false);
            else
                return (true);
        }

        /// <summary>
        /// Removes rung nlindel and makes a neighbour current: the rung that slid into the same
        /// index, or the new last rung when the removed one was last. For example, with 3 rungs,
        /// deleting 1 keeps index 1 current, and deleting 2 makes index 1 current. An index out of
        /// range does nothing, not even set falterado.
        /// </summary>
        public void DeletaLinha(int nlindel)
        {
            if (nlindel >= 0 && nlindel < this.Count)
            {
                this.RemoveAt(nlindel);
                falterado = true;
                if (nlindel >= NumLinhas)
                {
                    // Reached only when the list is now empty. lin_atual becomes -1, while linlad,
                    // Cursor and Paralelo are left unchanged.
                    if (nlindel == 0)
                    {
                        this.lin_atual = -1;
                        return;
                    }
                    this.lin_atual = nlindel - 1;
                }
                else
                    this.lin_atual = nlindel;

                // Cursor and Paralelo are rebuilt because the current rung object has changed.
                this.linlad = GetLinhaLadder(this.lin_atual);
                InitLinha();
            }
        }

        /// <summary>
        /// Steps to the next rung and rebuilds Cursor and Paralelo. On the last rung it returns
        /// false and changes nothing. With lin_atual at -1 and no rungs, -1 &lt; -1 fails, so it
        /// returns false there too.
        /// </summary>
        public bool LinhaProxima()
        {
            if (this.lin_atual < NumLinhas - 1)
            {
                this.lin_atual++;
                this.linlad = null;
                this.linlad = GetLinhaLadder(this.lin_atual);
                this.InitLinha();
                return (true);
            }
            else
                return (false);
        }
        /// <summary>
        /// Mirrors LinhaProxima: it moves back only while lin_atual is above 0, so at index 0 or -1
        /// it returns false.
        /// </summary>
        public bool LinhaAnterior()
        {
            if (this.lin_atual > 0)
            {
                this.lin_atual--;
                this.linlad = null;
                this.linlad = GetLinhaLadder(this.lin_atual);
                this.InitLinha();
                return (true);
            }
            else
                return (false);
        }
        /// <summary>
        /// Makes any existing rung current by index. An index out of range returns false and keeps
        /// the current rung. The list itself is not changed.
        /// </summary>
        public bool MoveLinha(int numlinha)
        {
            if (numlinha >= 0 && numlinha < this.NumLinhas)
            {
                this.lin_atual = numlinha;
                this.linlad = GetLinhaLadder(this.lin_atual);
                this.InitLinha();
                return (true);
            }
            else
                return (false);
        }


        /// <summary>
        /// Empties the rung list through CollectionBase.Clear. lin_atual, linlad, Cursor, Paralelo
        /// and falterado keep their values.
        /// </summary>
        public void Limpa()
        {
            this.Clear();
        }

        /// <summary>
        /// Adds a contact of the given NANF and address at the cursor and picks LDC or ANDC for it
        /// from the instructions around the insertion point. A neighbouring LDC or ORC may be
        /// retyped, and an IPAR, PPAR or FPAR counter raised to match. Nothing is inserted when the
        /// slot before the cursor is OUT, OUTA or JMPCALL, when the cursor is on TMRCTD, OUT,
        /// JMPCALL, INA or OUTA, or when a SEL or INA follows. Shapes the code does not expect
        /// throw an exception.
        /// </summary>
        public void InsereContato(LADDERDEFS.TCTTNANF tipoNANF, int endr)
        {
            int poscurs, posnpar, posif;
            ObjInstr instr, instri, instrn, instra;
            LADDER.Opc_CTT optctt, instrctt;
            LADDER.Opc_PPAR instrppar;
            LADDER.Opc_IPAR instripar;
            LADDER.Opc_FPAR optfpar;
            LADDER.Opc_NULL rnull, optn;
            int posinstrn;
            bool achou;

            // Starts as the enum value 0 and keeps it when no branch below assigns a type, as when
            // ProcAposIPAR_PPAR gives no position past 0.
            LADDERDEFS.TTipoCTT tipo = 0;

            poscurs = this.Cursor.PosLin; // posicao da instr antes de inserir o contato

            // Guard on the instruction just left of the cursor. Nothing goes after an OUT, OUTA or
            // JMPCALL, and the method returns without touching the rung. A cursor at 0 skips this
            // check.
            if (poscurs > 0)
            {
                instri = (ObjInstr)linlad.GetInstr(poscurs - 1);

                switch (instri.OpCode)
                {
                    case LADDERDEFS.TOpCode.NULL:
                    case LADDERDEFS.TOpCode.IPAR:
                    case LADDERDEFS.TOpCode.FPAR:
                    case LADDERDEFS.TOpCode.PPAR:
                    case LADDERDEFS.TOpCode.TMRCTD:
                    case LADDERDEFS.TOpCode.CTT:
                    case LADDERDEFS.TOpCode.SEL: 
                    case LADDERDEFS.TOpCode.INA: 

                        break;
                    // nao passam
                    case LADDERDEFS.TOpCode.OUT:
                    case LADDERDEFS.TOpCode.OUTA:
                    case LADDERDEFS.TOpCode.JMPCALL:

                        return; // passou!!!

                    default:
                        throw new Exception("INSTR ANTES INSERE??...");
                }
            }

            achou = false;
            instr = this.Cursor.Instr;
            // A cursor on an ORC is handled as if it were on the following slot: poscurs steps by
            // one, and the instruction there picks the case below.
            if (instr.OpCode == LADDERDEFS.TOpCode.CTT) // CTT-ORC?...
            {
                optctt = (LADDER.Opc_CTT)instr;

                if (optctt.Tipo == LADDERDEFS.TTipoCTT.ORC) // é CTT-ORC?
                {
                    poscurs++;
                    instr = (ObjInstr)linlad.GetInstr(poscurs);
                }
            }

            switch (instr.OpCode)
            {
                // Cursor on a NULL: the contact goes just after it, at poscurs + 1, and the
                // instruction now at that slot decides the type. For example, with INILIN at 0 and
                // LDC at 1, poscurs becomes 1, the old LDC is demoted to ANDC and the new contact
                // is LDC.
                case LADDERDEFS.TOpCode.NULL:
                    rnull = (LADDER.Opc_NULL)instr;
                    poscurs++; // DOWN CURSOR
                    if (poscurs < linlad.Count)
                    {
                        instri = (ObjInstr)linlad.GetInstr(poscurs); // guarda instrucao
                        switch (instri.OpCode)
                        {
                            // Two NULLs in a row: a NOTINILIN at the second throws. Otherwise the
                            // NULL under the cursor alone decides, giving LDC after INILIN and
                            // ANDC after any other NULL.
                            case LADDERDEFS.TOpCode.NULL: // inicio paralelo?...
                                optn = (LADDER.Opc_NULL)instri;
                                if (optn.Tipo == LADDERDEFS.TTipoNull.NOTINILIN)
                                    throw new Exception("INSTR NULL APOS NOT INILIN...");

                                if (rnull.Tipo == LADDERDEFS.TTipoNull.INILIN)
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                else
                                    tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;
                            case LADDERDEFS.TOpCode.CTT:
                                instrctt = (LADDER.Opc_CTT)instri;
                                switch (instrctt.Tipo)
                                {
                                    // The old LDC becomes ANDC and the new contact takes LDC, so
                                    // the series still starts with exactly one LDC.
                                    case LADDERDEFS.TTipoCTT.LDC:
                                        instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        tipo = LADDERDEFS.TTipoCTT.LDC;
                                        break;

                                    case LADDERDEFS.TTipoCTT.ANDC:
                                        tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    // Same swap for an ORC, and the PPAR two slots before the
                                    // insertion point gets IncrORP.
                                    case LADDERDEFS.TTipoCTT.ORC:
                                        instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        tipo = LADDERDEFS.TTipoCTT.LDC;
                                        instrppar = (Opc_PPAR)linlad.GetInstr(poscurs - 2);
                                        instrppar.IncrORP(linlad);
                                        break;

                                }
                                break;
                            // Before a TMRCTD or OUTA the rule matches the two-NULL case: LDC
                            // after INILIN, ANDC otherwise.
                            case LADDERDEFS.TOpCode.TMRCTD:
                            case LADDERDEFS.TOpCode.OUTA:
                                if (rnull.Tipo == LADDERDEFS.TTipoNull.INILIN)
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                else
                                    tipo = LADDERDEFS.TTipoCTT.ANDC;

                                break;
                            // Before a PPAR, the instruction two slots back (posnpar = poscurs -
                            // 2) decides. A NULL, an LDC or ANDC contact, or an FPAR gives ANDC,
                            // and an IPAR gives LDC.
                            case LADDERDEFS.TOpCode.PPAR:
                                posnpar = poscurs - 2;
                                instr = (ObjInstr)linlad.GetInstr(posnpar);
                                switch (instr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                        tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrctt = (LADDER.Opc_CTT)instr;
                                        switch (instrctt.Tipo)
                                        {
                                            case LADDERDEFS.TTipoCTT.LDC:
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                            // An ORC two back is turned into LDC, the PPAR two
                                            // slots before it (posnpar - 2) gets IncrORP, and the
                                            // new contact is ANDC.
                                            case LADDERDEFS.TTipoCTT.ORC:
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                instrppar = (Opc_PPAR)linlad.GetInstr(posnpar-2);
                                                instrppar.IncrORP(linlad);
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.IPAR:
                                        tipo = LADDERDEFS.TTipoCTT.LDC;
                                        break;
                                    case LADDERDEFS.TOpCode.FPAR:
                                        tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    default:
                                        throw new Exception("INSTR ANTES PPAR??...");
                                }
                                break;
                            // Before an IPAR with poscurs at 1, Verif_PSP_IPAR is called on it and
                            // ProcAposIPAR_PPAR is searched from poscurs + 2. When that result
                            // minus 2 is above 0, the IPAR there gets IncrANDP, unless the
                            // instruction two before its PPAR is OUT or JMPCALL; the new contact
                            // is then LDC. An ORC before that PPAR throws.
                            case LADDERDEFS.TOpCode.IPAR:
                                if (poscurs == 1)
                                {
                                    linlad.Verif_PSP_IPAR(poscurs, this.linlad);
                                    posif = linlad.ProcAposIPAR_PPAR(poscurs + 2, ref achou);
                                    posif = posif - 2;
                                    if (posif > 0)
                                    {
                                        instripar = (Opc_IPAR)linlad.GetInstr(posif);
                                        instra = (ObjInstr)linlad.GetInstr(instripar.PosPPAR - 2);
                                        switch (instra.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrctt = (Opc_CTT)instra;
                                                switch (instrctt.Tipo)
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        instripar.IncrANDP(linlad);
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES FPAR(ORC)??...");
                                                }
                                                break;
                                            case LADDERDEFS.TOpCode.FPAR:
                                                instripar.IncrANDP(linlad);
                                                break;
                                            case LADDERDEFS.TOpCode.OUT:
                                            case LADDERDEFS.TOpCode.JMPCALL:
                                                break;
                                            default:
                                                throw new Exception("INSTR ANTES FPAR??...");
                                        }
                                        tipo = LADDERDEFS.TTipoCTT.LDC;
                                    }
                                }
                                else
                                {
                                    // Otherwise the instruction two left of the IPAR decides.
                                    // After a NULL or a PPAR, the IPAR gets IncrANDP and the
                                    // contact is LDC. After an LDC or ANDC contact, an FPAR,
                                    // TMRCTD, SEL or INA, the contact is ANDC.
                                    instrn = (ObjInstr)linlad.GetInstr(poscurs - 2);
                                    switch (instrn.OpCode)
                                    {
                                        case LADDERDEFS.TOpCode.NULL:
                                            instripar = (LADDER.Opc_IPAR)instri;
                                            instripar.IncrANDP(linlad);
                                            tipo = LADDERDEFS.TTipoCTT.LDC;
                                            break;
                                        case LADDERDEFS.TOpCode.CTT:
                                            instrctt = (LADDER.Opc_CTT)instrn;
                                            switch (instrctt.Tipo)
                                            {
                                                case LADDERDEFS.TTipoCTT.LDC:
                                                case LADDERDEFS.TTipoCTT.ANDC:
                                                    tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                    break;
                                            }
                                            break;
                                        case LADDERDEFS.TOpCode.PPAR:
                                            instripar = (LADDER.Opc_IPAR)instri;
                                            instripar.IncrANDP(linlad);
                                            tipo = LADDERDEFS.TTipoCTT.LDC;
                                            break;
                                        // After another IPAR, ProcAntesIPAR_PPAR is called from
                                        // poscurs - 2, and a positive result gives ANDC. Otherwise
                                        // ProcAposIPAR_PPAR is called from poscurs + 2, the IPAR
                                        // two before its result gets IncrANDP, and achou picks LDC
                                        // when true and ANDC when false.
                                        case LADDERDEFS.TOpCode.IPAR:
                                            posif = linlad.ProcAntesIPAR_PPAR(poscurs - 2, ref achou);
                                            if (posif > 0)
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            else
                                            {
                                                posif = linlad.ProcAposIPAR_PPAR(poscurs + 2, ref achou);
                                                posif = posif - 2;
                                                if (posif > 0)
                                                {
                                                    instripar = (Opc_IPAR)linlad.GetInstr(posif);
                                                    instripar.IncrANDP(linlad);
                                                    tipo = achou ? LADDERDEFS.TTipoCTT.LDC : LADDERDEFS.TTipoCTT.ANDC;
                                                }
                                            }
                                            break;

                                        case LADDERDEFS.TOpCode.FPAR:
                                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;
                                        case LADDERDEFS.TOpCode.TMRCTD:
                                        case LADDERDEFS.TOpCode.SEL:
                                        case LADDERDEFS.TOpCode.INA:
                                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        default:
                                            throw new Exception("ANTES INSTR IPAR??...");
                                    }
                                }
                                break;
                            // Before an FPAR, the instruction two back decides. An ANDC contact or
                            // another FPAR gives ANDC. An ORC is turned into LDC, the FPAR's nORP
                            // is raised by 1 directly, and the new contact is ANDC. An LDC there
                            // throws.
                            case LADDERDEFS.TOpCode.FPAR:
                                optfpar = (LADDER.Opc_FPAR)instri; // FPAR
                                posnpar = poscurs - 2; // PSP instrant.
                                instrn = (ObjInstr)linlad.GetInstr(posnpar);
                                switch (instrn.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrctt = (LADDER.Opc_CTT)instrn;
                                        switch (instrctt.Tipo)
                                        {
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            case LADDERDEFS.TTipoCTT.ORC:
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                optfpar.nORP = optfpar.nORP + 1;
                                                break;
                                            default:
                                                throw new Exception("ANTES INSTR FPAR(LDC)??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.FPAR:
                                        tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    default:
                                        throw new Exception("ANTES INSTR FPAR??...");
                                }
                                break;
                            // Before an OUT or JMPCALL with poscurs 1 or 2, the contact is LDC.
                            // Further right, the instruction two back decides. After an IPAR,
                            // ProcAntesIPAR_PPAR gives ANDC for a positive result and LDC
                            // otherwise; the other listed kinds give ANDC.
                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.JMPCALL:
                                if (poscurs > 2)
                                {
                                    posnpar = poscurs - 2; // PSP instrant.
                                    instrn = (ObjInstr)linlad.GetInstr(posnpar);
                                    switch (instrn.OpCode)
                                    {
                                        case LADDERDEFS.TOpCode.NULL:
                                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        case LADDERDEFS.TOpCode.CTT:
                                            instrctt = (LADDER.Opc_CTT)instrn;
                                            switch (instrctt.Tipo)
                                            {
                                                case LADDERDEFS.TTipoCTT.LDC:
                                                case LADDERDEFS.TTipoCTT.ANDC:
                                                    tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                    break;

                                                default:
                                                    throw new Exception("INSTR ANTES OUT(ORC)??...");
                                            }
                                            break;
                                        case LADDERDEFS.TOpCode.IPAR:
                                            posif = linlad.ProcAntesIPAR_PPAR(posnpar, ref achou);
                                            tipo = posif > 0 ? LADDERDEFS.TTipoCTT.ANDC : LADDERDEFS.TTipoCTT.LDC;
                                            break;

                                        case LADDERDEFS.TOpCode.FPAR:
                                        case LADDERDEFS.TOpCode.PPAR:
                                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;
                                        case LADDERDEFS.TOpCode.TMRCTD:
                                        case LADDERDEFS.TOpCode.SEL:
                                        case LADDERDEFS.TOpCode.INA:
                                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        default:
                                            throw new Exception("INSTR ANTES OUT??...");
                                    }
                                }
                                else
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                break;
                            // A SEL or INA at the insertion point refuses the insert, and the
                            // method returns with the rung unchanged.
                            case LADDERDEFS.TOpCode.SEL:
                                return; // NAO MEXE...
                            case LADDERDEFS.TOpCode.INA:
                                return; // NAO MEXE...
                            default:
                                throw new Exception("INSTR APOS ??...");
                        }
                    }
                    else if (poscurs == 1)
                        tipo = LADDERDEFS.TTipoCTT.LDC;
                    else
                    {
                        instrn = (ObjInstr)linlad.GetInstr(poscurs - 1);
                        switch (instrn.OpCode)
                        {
                            case LADDERDEFS.TOpCode.NULL:
                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;
                            case LADDERDEFS.TOpCode.CTT:
                                instrctt = (LADDER.Opc_CTT)instrn;
                                switch (instrctt.Tipo)
                                {
                                    case LADDERDEFS.TTipoCTT.LDC:
                                    case LADDERDEFS.TTipoCTT.ANDC:
                                        tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                }
                                break;
                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.JMPCALL:
                                return;
                            case LADDERDEFS.TOpCode.FPAR:
                                tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;
                            default:
                                throw new Exception("INSTR ANTES INS...");
                        }
                    }
                    break;

                // Cursor on an LDC or ANDC: the new contact goes two slots right, after that
                // contact's NULL, as ANDC. For example, a cursor on an LDC at 1 puts the ANDC at 3
                // and its NULL at 4.
                case LADDERDEFS.TOpCode.CTT: 
                    optctt = (LADDER.Opc_CTT)instr;
                    switch (optctt.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.LDC:
                        case LADDERDEFS.TTipoCTT.ANDC:
                            poscurs = poscurs + 2; // UP CURSOR
                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                            break;
                        default:
                            throw new Exception("INSTR INSERE(ORC)...");
                    }
                    break;

                // Cursor on an IPAR: the contact goes two slots right. A following ANDC makes it
                // ANDC. A following LDC is demoted to ANDC, the new contact is LDC, and the FPAR
                // found through PosFPAR gets nANDP + 1. Before a PPAR, OUT or JMPCALL the contact
                // is LDC.
                case LADDERDEFS.TOpCode.IPAR:
                    instripar = (Opc_IPAR)instr;
                    posinstrn = instripar.PosFPAR;
                    optfpar = (LADDER.Opc_FPAR)linlad.GetInstr(posinstrn);
                    poscurs = poscurs + 2; // DOWN CURS
                    instr = (ObjInstr)linlad.GetInstr(poscurs); // guarda instrucao
                    switch (instr.OpCode)
                    {
                        case LADDERDEFS.TOpCode.CTT:
                            optctt = (LADDER.Opc_CTT)instr;
                            switch (optctt.Tipo)
                            {
                                case LADDERDEFS.TTipoCTT.ANDC:
                                    tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    break;
                                    
                                case LADDERDEFS.TTipoCTT.LDC:
                                    optctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                    optfpar.nANDP = optfpar.nANDP + 1;
                                    break;
                                default:
                                    throw new Exception("INSTR ERR APOS IPAR(ORC)..");
                            }
                            break;
                        case LADDERDEFS.TOpCode.PPAR:
                            tipo = LADDERDEFS.TTipoCTT.LDC;
                            break;
                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.JMPCALL:
                            tipo = LADDERDEFS.TTipoCTT.LDC;
                            break;
                        default:
                            throw new Exception("INSTR ERR APOS IPAR..");
                    }
                    break;

                // Cursor on a PPAR: same placement. A following LDC or ORC becomes ANDC and the
                // new contact is LDC; for an ORC the FPAR's nORP also rises by 1. Before an OUT or
                // JMPCALL the contact is ANDC, and a following ANDC throws.
                case LADDERDEFS.TOpCode.PPAR:
                    instrppar = (LADDER.Opc_PPAR)instr;
                    posinstrn = instrppar.PosFPAR;
                    optfpar = (LADDER.Opc_FPAR)linlad.GetInstr(posinstrn);
                    poscurs = poscurs + 2; // DOWN CURS
                    instr = (ObjInstr)linlad.GetInstr(poscurs); // guarda instrucao
                    switch (instr.OpCode)
                    {
                        case LADDERDEFS.TOpCode.CTT:
                            instrctt = (LADDER.Opc_CTT)instr;
                            switch (instrctt.Tipo)
                            {
                                case LADDERDEFS.TTipoCTT.LDC:
                                    instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                    break;

                                case LADDERDEFS.TTipoCTT.ORC:
                                    instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    tipo = LADDERDEFS.TTipoCTT.LDC;
                                    optfpar.nORP = optfpar.nORP + 1;
                                    break;

                                case LADDERDEFS.TTipoCTT.ANDC:
                                default:
                                    throw new Exception("INSTR ERR APOS PPAR(ANDC)??..");
                            }
                            break;
                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.JMPCALL:
                            tipo = LADDERDEFS.TTipoCTT.ANDC;
                            break;
                        default:
                            throw new Exception("INSTR ERR APOS PPAR??..");
                    }
                    break;

                // Cursor on an FPAR: the contact goes two slots right, after the FPAR's NULL, as
                // ANDC.
                case LADDERDEFS.TOpCode.FPAR:
                    poscurs = poscurs + 2;
                    tipo = LADDERDEFS.TTipoCTT.ANDC;
                    break;

                // nao passam
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return; // passou!!!

                default:
                    throw new Exception("INSTR CURSOR INSERE??..");
            }

            // The contact and its NULL go in as a pair at poscurs. AcertaIndices is then told that
            // the rung grew by 2 from poscurs, and the cursor lands on the new contact.
            linlad.InsertInstr(new LADDER.Opc_CTT(tipo,tipoNANF, endr), poscurs);
            linlad.InsertInstr(new LADDER.Opc_NULL(), poscurs+1);
            this.Paralelo.AcertaIndices(poscurs, linlad.Count, 2);
            this.Cursor.Move(poscurs);
            this.falterado = true;
        }

        /// <summary>
        /// Appends an OUT and its NULL, but only at the rung's end. The cursor must be on the last
        /// NULL, or on a contact or FPAR whose NULL is last; any other position returns without
        /// change. For example, in INILIN, LDC, NULL with the cursor on the LDC at 1, 1 + 1 equals
        /// Count - 1 = 2, so the OUT goes to 3 and its NULL to 4.
        /// </summary>
        public void InsereSaida(LADDERDEFS.TTipoOUT tipoOUT, int endr)
        {
            int poscurs,posini=0;
            int posnull;
            ObjInstr instr;

            poscurs = this.Cursor.PosLin;
            instr = (ObjInstr)linlad.GetInstr(poscurs);

            switch (instr.OpCode)
            {
                // On the final NULL, a rung holding only INILIN gets the OUT at 1. Otherwise the
                // slot before that NULL (posnull) must be a contact or FPAR for the OUT to go at
                // Count; after an OUT or JMPCALL nothing is added.
                case LADDERDEFS.TOpCode.NULL: // no paralelo esta previsto
                    posnull = (poscurs-1);
                    if (poscurs == linlad.Count - 1)
                    {   if (linlad.Count == 1) 
                            posini = 1;                 
                        else
                        {
                            instr = (ObjInstr)linlad.GetInstr(posnull);
                            switch (instr.OpCode) // VER SE É CONTATO OU ...?
                            {
                                case LADDERDEFS.TOpCode.CTT: // NULL ... FINAL DA LINHA
                                    posini = poscurs + 1;
                                    break;
                                case LADDERDEFS.TOpCode.FPAR: // NULL ... FINAL DA LINHA
                                    posini = poscurs + 1;
                                    break;
                                // passaram?...
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                    return;

                                default:
                                    throw new Exception("INSTR ANTES INSERE OUT(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                        return; // passou!!!
                    break;

                case LADDERDEFS.TOpCode.CTT:
                    // A contact whose NULL is the last slot gets the OUT right after that NULL; a
                    // contact further left refuses the insert.
                    if (poscurs + 1 == linlad.Count - 1)
                        posini = poscurs + 2;
                    else
                        return; // passou!!!
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                // A cursor on any of these, or on a PPAR below, refuses the insert and leaves
                // falterado unchanged.
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return; // passou!!!
                // Same end-of-rung test as for a contact, applied to an FPAR.
                case LADDERDEFS.TOpCode.FPAR:
                    if (poscurs + 1 == linlad.Count - 1)
                        posini = poscurs + 2;
                    else
                        return;
                    break;
                case LADDERDEFS.TOpCode.PPAR:
                    return;
                default:
                    throw new Exception("INSTR CURSOR INSERE OUT ??...");
            }

            // The pair goes in at posini, AcertaIndices is told of the growth by 2, and the cursor
            // moves to the new OUT.
            linlad.InsertInstr(new LADDER.Opc_OUT(tipoOUT, endr), posini);
            linlad.InsertInstr(new LADDER.Opc_NULL(), posini+1);
            this.Paralelo.AcertaIndices(posini, linlad.Count, 2);
            this.Cursor.Move(posini);
            this.falterado = true;
        }

        /// <summary>
        /// Follows the same end-of-rung placement rules as InsereSaida, case by case, but inserts
        /// an Opc_JMPCALL built from endr and tipoJmpCall with -1 as its third argument. VerifLinha
        /// later switches its type between the plain and C variants according to the count in front
        /// of it.
        /// </summary>
        public void InsereJumpCall(LADDERDEFS.TJmpCall tipoJmpCall, int endr)
        {
            int poscurs, posini = 0;
            int posnull;
            ObjInstr instr;

            poscurs = this.Cursor.PosLin;
            instr = (ObjInstr)linlad.GetInstr(poscurs);

            switch (instr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL: // no paralelo esta previsto
                    posnull = (poscurs - 1);
                    if (poscurs == linlad.Count - 1)
                    {
                        if (linlad.Count == 1) 
                            posini = 1;                 
                        else
                        {
                            instr = (ObjInstr)linlad.GetInstr(posnull);
                            switch (instr.OpCode) // VER SE É CONTATO OU ...?
                            {
                                case LADDERDEFS.TOpCode.CTT: // NULL ... FINAL DA LINHA
                                    posini = poscurs + 1;
                                    break;
                                case LADDERDEFS.TOpCode.FPAR: // NULL ... FINAL DA LINHA
                                    posini = poscurs + 1;
                                    break;
                                // passaram?...
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                    return;

                                default:
                                    throw new Exception("INSTR ANTES INSERE JMPCALL(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                        return; // passou!!!
                    break;

                case LADDERDEFS.TOpCode.CTT:
                    if (poscurs + 1 == linlad.Count - 1)
                        posini = poscurs + 2;
                    else
                        return; // passou!!!
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return; // passou!!!
                case LADDERDEFS.TOpCode.FPAR:
                    if (poscurs + 1 == linlad.Count - 1)
                        posini = poscurs + 2;
                    else
                        return;
                    break;
                case LADDERDEFS.TOpCode.PPAR:
                    return;
                default:
                    throw new Exception("INSTR CURSOR INSERE JMPCALL ??...");
            }

            linlad.InsertInstr(new LADDER.Opc_JMPCALL(endr,tipoJmpCall,-1), posini);
            linlad.InsertInstr(new LADDER.Opc_NULL(), posini + 1);
            this.Paralelo.AcertaIndices(posini, linlad.Count, 2);
            this.Cursor.Move(posini);
            this.falterado = true;
        }


        /// <summary>
        /// Calls FimParalelo with endr when Paralelo is active, and IniParalelo otherwise, both at
        /// the cursor. Whenever Paralelo is inactive afterwards, the cursor is moved to its own
        /// PosLin and fdesfimpar is raised. falterado is set after either call.
        /// </summary>
        public void InsereParalelo(int endr)
        {
            if (this.Paralelo.fAtivo)
            {
                this.Paralelo.FimParalelo(this.Cursor, endr);
            }
            else
            {
                this.Paralelo.IniParalelo(this.Cursor);
                
            }
            if (!this.Paralelo.fAtivo)
            {
                // The cursor is given its current PosLin, so its position does not change.
                this.Cursor.Move(this.Cursor.PosLin);
                fdesfimpar = true;
            }

            this.falterado = true;
        }
        
        /// <summary>
        /// Removes the instruction at del_pos and the NULL after it. The higher slot goes first, so
        /// del_pos still names the instruction when it is removed. AcertaIndices is then told that
        /// the rung shrank by 2. For example, deleting at 3 in a rung of 5 slots removes slots 4
        /// and 3 and leaves 3 slots.
        /// </summary>
        void Del1Instr(int del_pos)
        {
            linlad.RemoveInstr(del_pos + 1);
            linlad.RemoveInstr(del_pos);

            this.Paralelo.AcertaIndices(del_pos, linlad.Count, -2);
        }

        /// <summary>
        /// Called by the ORC delete path with the position of the PPAR in front of the deleted
        /// contact. It retypes contacts around the block according to the instruction at v, two
        /// slots left of that PPAR. An ANDC there leads to the slot two past the IPAR named by the
        /// FPAR, an LDC leads to the slot just before the PPAR's IPAR, and an ORC, IPAR or FPAR
        /// changes nothing.
        /// </summary>
        void VerifInstrPosAntesPPAR(int posPPAR)
        {
            ObjInstr instrctt1,instrctt0,instr0,instr1;
            LADDER.Opc_CTT instrc4,instrctt,instrinc;
            LADDER.Opc_PPAR instrppar,instrppari;
            LADDER.Opc_FPAR instrfpar;
            int j,t=0;
            int u=0,v;

            instrppar = (LADDER.Opc_PPAR)linlad.GetInstr(posPPAR);
            instrfpar = (Opc_FPAR)linlad.GetInstr(instrppar.PosFPAR);
            v = posPPAR - 2;
            instrctt0 = (ObjInstr)linlad.GetInstr(v);
            switch (instrctt0.OpCode)
            {
                case LADDERDEFS.TOpCode.CTT:
                    instrc4 = (LADDER.Opc_CTT)instrctt0;
                    switch (instrc4.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.ANDC:
                            // u is two past the IPAR named by the FPAR, and t is four before the
                            // IPAR named by the PPAR. For example, with that IPAR at 5, t is 1, so
                            // the instruction at 1 is examined.
                            u = instrfpar.PosIPAR+2;
                            t = instrppar.PosIPAR - 4;
                            instrctt1 = (ObjInstr)linlad.GetInstr(u);

                            // The slot at u holds the first instruction after the IPAR. An LDC
                            // there is handled as described below, a nested IPAR is left alone,
                            // and anything else throws.
                            switch (instrctt1.OpCode)
                            {
                                case LADDERDEFS.TOpCode.CTT:
                                    instrctt = (LADDER.Opc_CTT)instrctt1;
                                    switch (instrctt.Tipo)
                                    {
                                        case LADDERDEFS.TTipoCTT.LDC:
                                            // t > 0 means there is something before the IPAR
                                            // besides INILIN. That earlier instruction is retyped
                                            // instead of the branch's first contact, if it is a
                                            // contact; a marker has no contact type to retype.
                                            if (t > 0)
                                            {
                                                instr0 = (ObjInstr)linlad.GetInstr(t);
                                                switch (instr0.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrinc = (LADDER.Opc_CTT)instr0;
                                                        instrinc.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            else
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;
                                        default:
                                            throw new Exception("INSTR APOS IPAR(ANDC/ORC)??...");
                                    }
                                    break;
                                case LADDERDEFS.TOpCode.IPAR:
                                    break;
                                default:
                                    throw new Exception("INSTR APOS IPAR??...");
                            }
                            break;
                        case LADDERDEFS.TTipoCTT.ORC:
                            break;
                        case LADDERDEFS.TTipoCTT.LDC:
                            // With an LDC two left of the PPAR, t is two slots before the PPAR's
                            // IPAR; t at 0 or below skips all retyping.
                            t = instrppar.PosIPAR - 2;
                            if (t > 0)
                            {
                                instr0 = (ObjInstr)linlad.GetInstr(t);
                                switch (instr0.OpCode)
                                {
                                    // A NULL at t sends the check one slot further back. After an
                                    // OUT or JMPCALL, the LDC at v becomes ANDC. After an LDC or
                                    // ANDC contact or an FPAR, it is kept.
                                    case LADDERDEFS.TOpCode.NULL:
                                        j = t - 1;
                                        instr1 = (ObjInstr)linlad.GetInstr(j);
                                        switch (instr1.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrctt = (LADDER.Opc_CTT)instr1;
                                                switch (instrctt.Tipo)
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES NULL(ORC)??...");
                                                }
                                                break;
                                            case LADDERDEFS.TOpCode.OUT:
                                            case LADDERDEFS.TOpCode.JMPCALL:
                                                instrctt = (LADDER.Opc_CTT)instrctt0;
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            case LADDERDEFS.TOpCode.FPAR:
                                                break;
                                            default:
                                                throw new Exception("INSTR ANTES NULL??...");
                                        }
                                        break;

                                    // Right behind an LDC or ANDC contact, an FPAR, a TMRCTD, a
                                    // SEL or an INA, the LDC at v becomes ANDC; an ORC contact
                                    // there throws.
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrctt = (LADDER.Opc_CTT)instr0;
                                        switch (instrctt.Tipo)
                                        {
                                            case LADDERDEFS.TTipoCTT.LDC:
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                instrc4 = (LADDER.Opc_CTT)instrctt0;
                                                instrc4.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            default:
                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.FPAR:
                                        instrc4 = (LADDER.Opc_CTT)instrctt0;
                                        instrc4.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    case LADDERDEFS.TOpCode.TMRCTD:
                                    case LADDERDEFS.TOpCode.SEL:
                                    case LADDERDEFS.TOpCode.INA:
                                        instrc4 = (LADDER.Opc_CTT)instrctt0;
                                        instrc4.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    case LADDERDEFS.TOpCode.IPAR:
                                        break;

                                    // A PPAR at t is checked two slots further back. After a
                                    // contact or an FPAR, the LDC at v becomes ORC and the PPAR at
                                    // t gets DecrORP. After an OUT or JMPCALL, the LDC becomes
                                    // ANDC.
                                    case LADDERDEFS.TOpCode.PPAR:
                                        instr1 = (ObjInstr)linlad.GetInstr(t - 2);
                                        switch (instr1.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrctt = (LADDER.Opc_CTT)instrctt0;
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                instrppari = (LADDER.Opc_PPAR)instr0;
                                                instrppari.DecrORP(linlad);
                                                break;
                                            case LADDERDEFS.TOpCode.FPAR:
                                                instrctt = (LADDER.Opc_CTT)instrctt0;
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                instrppari = (LADDER.Opc_PPAR)instr0;
                                                instrppari.DecrORP(linlad);
                                                break;
                                            case LADDERDEFS.TOpCode.OUT:
                                            case LADDERDEFS.TOpCode.JMPCALL:
                                                instrctt = (LADDER.Opc_CTT)instrctt0;
                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            default:
                                                throw new Exception("INSTR ANTES FPAR??...");
                                        }
                                        break;

                                    default:
                                        throw new Exception("INSTR ANTES IPAR??...");
                                }
                            }
                            break;
                    }
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                    break;

                default:
                    throw new Exception("INSTR ANTES PPAR??...");

            }
        
        }

        /// <summary>
        /// Deletes the instruction under the cursor and repairs the rung according to its type.
        /// Contacts promote or demote a neighbour and lower an IPAR, PPAR or FPAR counter. An ORC
        /// right after a PPAR is passed, with that PPAR's position, to Paralelo.Remove. A PPAR
        /// followed by its FPAR is unlinked from its chain. A cursor on IPAR, FPAR, TMRCTD, SEL,
        /// INA or OUTA, and a PPAR followed by a contact, OUT or JMPCALL, leave the rung untouched.
        /// </summary>
        public void VerifDeletaInstrucao()
        {
            int poscurs;
            int posprox2, posO, posseg;
            int posprox;
            int posppar, posppai, posipar;
            int posantipar, posaposipar;
            int posnova = -1;
            ObjInstr instratual, instr, instrp, instrp0, instrh, instrh0, instrant, instrant2, instrv, instrR;
            Opc_CTT instr0, instri2, instrctt, instrc4;
            Opc_IPAR instripari;
            Opc_PPAR instrppar, instrppari;
            Opc_FPAR optfpar;
            Opc_NULL rnull;
            bool achou = false;
            bool fcont;
            bool fserie;

            // posprox2 is the slot two right of the cursor and posO the slot two left. posnova
            // stays -1 unless Paralelo.Remove supplies a new cursor position.
            poscurs = this.Cursor.PosLin;
            posprox2 = poscurs + 2;
            posO = poscurs - 2;
            instratual = this.Cursor.Instr;
            
            switch (instratual.OpCode)
            {
                // On a NULL, only a rung holding nothing but its marker is removed, through
                // DeletaLinha, which sets falterado itself. The method returns before the cursor
                // move at the end.
                case LADDERDEFS.TOpCode.NULL:
                    if (linlad.Count == 1)
                        DeletaLinha(this.nLinhaAtual);
                    return; // ok sai daqui

                case LADDERDEFS.TOpCode.CTT:
                    instr0 = (LADDER.Opc_CTT)instratual;
                    switch (instr0.Tipo)
                    {
                        // Deleting an LDC: the instruction two slots right may have to take its
                        // place. An ANDC there becomes LDC when posO is 0 or less, or holds a NULL
                        // or an IPAR. When posO holds a PPAR, the slot after that ANDC (posseg)
                        // decides. An ANDC there keeps the promotion to LDC, while a PPAR or an
                        // FPAR gets DecrORP and the contact becomes ORC instead.
                        case LADDERDEFS.TTipoCTT.LDC:
                            if (posprox2 < linlad.Count)
                            {
                                instr = (ObjInstr)linlad.GetInstr(posprox2);
                                posseg = posprox2 + 2;
                                switch (instr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                        rnull = (LADDER.Opc_NULL)instr;
                                        if (rnull.Tipo == LADDERDEFS.TTipoNull.NOTINILIN)
                                            throw new Exception("INSTR NULL APOS !INILIN...");
                                        break;

                                    case LADDERDEFS.TOpCode.CTT:
                                        instri2 = (LADDER.Opc_CTT)instr;
                                        switch (instri2.Tipo)
                                        {
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                if (posO > 0)
                                                {
                                                    instrp = (ObjInstr)linlad.GetInstr(posO);
                                                    switch (instrp.OpCode)
                                                    {
                                                        case LADDERDEFS.TOpCode.NULL:
                                                            instri2.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                            break;
                                                        case LADDERDEFS.TOpCode.IPAR:
                                                            instri2.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                            break;
                                                        case LADDERDEFS.TOpCode.PPAR:
                                                            instrp0 = (ObjInstr)linlad.GetInstr(posseg);
                                                            switch (instrp0.OpCode)
                                                            {
                                                                case LADDERDEFS.TOpCode.CTT:
                                                                    instrc4 = (LADDER.Opc_CTT)instrp0;
                                                                    switch (instrc4.Tipo)
                                                                    {
                                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                                            instri2.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                                            break;
                                                                        default:
                                                                            throw new Exception("INSTR APOS ANDC(LDC/ORC)??...");
                                                                    }
                                                                    break;
                                                                case LADDERDEFS.TOpCode.PPAR:
                                                                    instrppar = (Opc_PPAR)instrp0;
                                                                    instrppar.DecrORP(linlad);
                                                                    instri2.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                    break;
                                                                case LADDERDEFS.TOpCode.FPAR:
                                                                    optfpar = (Opc_FPAR)instrp0;
                                                                    optfpar.DecrORP();
                                                                    instri2.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                    break;
                                                                default:
                                                                    throw new Exception("INSTR APOS ANDC??...");
                                                            }

                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES LDC??...");
                                                    }
                                                }
                                                else
                                                    instri2.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                break;
                                            default:
                                                throw new Exception("INSTR APOS DELETE(LDC/ORC)??...");
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.IPAR:
                                        // An IPAR after the LDC: ProcAposIPAR_PPAR is searched
                                        // from two past it. When the result is positive and achou
                                        // is true, the IPAR two before that result gets DecrANDP.
                                        // The IPAR's own nPSP then drops by one if positive, and
                                        // the loop walks the PosPPAR chain. At each found position
                                        // an ANDC becomes LDC, then the next PPAR's nPSP drops by
                                        // one, until a PosPPAR of 0 or less ends the loop.
                                        posprox = linlad.ProcAposIPAR_PPAR(posprox2 + 2, ref achou);
                                        if (posprox > 0)
                                        {
                                            if (achou)
                                            {
                                                instripari = (Opc_IPAR)linlad.GetInstr(posprox - 2);
                                                instripari.DecrANDP(linlad);
                                            }
                                            instripari = (Opc_IPAR)instr;
                                            fcont = true;
                                            posppar = instripari.PosPPAR;
                                            if (instripari.nPSP > 0)
                                                instripari.nPSP--;
                                            while (fcont)
                                            {
                                                fcont = false;
                                                instrR = (ObjInstr)linlad.GetInstr(posprox);
                                                switch (instrR.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrctt = (Opc_CTT)instrR;
                                                        switch (instrctt.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                                break;
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                                break;
                                                            case LADDERDEFS.TTipoCTT.ORC:
                                                                break;
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.OUT:
                                                    case LADDERDEFS.TOpCode.JMPCALL:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR APOS IPAR/PPAR??...");
                                                }
                                                if (posppar > 0)
                                                {
                                                    posprox = linlad.ProcAposIPAR_PPAR(posppar + 2, ref achou);
                                                    instrppar = (Opc_PPAR)linlad.GetInstr(posppar);
                                                    posppar = instrppar.PosPPAR;
                                                    if (instrppar.nPSP > 0)
                                                        instrppar.nPSP--;
                                                    fcont = posppar > 0;
                                                }
                                            }
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.PPAR:
                                        break;

                                    case LADDERDEFS.TOpCode.FPAR:
                                        break;

                                    case LADDERDEFS.TOpCode.OUT:
                                    case LADDERDEFS.TOpCode.JMPCALL:
                                        break;
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                        break;
                                    case LADDERDEFS.TOpCode.OUTA:
                                        break;

                                    default:
                                        throw new Exception("INSTR APOS DELETE??...");
                                }
                            }
                            // The LDC and its NULL are removed only after the neighbours are
                            // retyped, because the positions used above are read before the
                            // two-slot shift.
                            Del1Instr(poscurs);
                            break;

                        // Deleting an ANDC leaves a following contact or IPAR as it is. Before a
                        // PPAR, an LDC at posO whose own left neighbour is a PPAR becomes ORC,
                        // with DecrORP on that PPAR. Before an FPAR, an LDC at posO becomes ORC,
                        // with DecrORP on the FPAR.
                        case LADDERDEFS.TTipoCTT.ANDC:

                            if (posprox2 < linlad.Count)
                            {
                                instr = (ObjInstr)linlad.GetInstr(posprox2);
                                switch (instr.OpCode)
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                        rnull = (LADDER.Opc_NULL)instr;
                                        if (rnull.Tipo == LADDERDEFS.TTipoNull.NOTINILIN)
                                            throw new Exception("INSTR NULL APOS NOT INILIN...");
                                        break;
                                    case LADDERDEFS.TOpCode.CTT:
                                        instri2 = (LADDER.Opc_CTT)instr; // ok passou
                                        switch (instri2.Tipo)
                                        {
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                break;
                                            default:
                                                throw new Exception("INSTR APOS DELETE(LDC/ANDC)??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.IPAR:
                                        break;
                                    case LADDERDEFS.TOpCode.PPAR:
                                        instrh = (ObjInstr)linlad.GetInstr(posO);
                                        switch (instrh.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrctt = (LADDER.Opc_CTT)instrh;
                                                switch (instrctt.Tipo)
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                        instrh0 = (ObjInstr)linlad.GetInstr(posO - 2);
                                                        switch (instrh0.OpCode)
                                                        {
                                                            case LADDERDEFS.TOpCode.IPAR:
                                                                break;
                                                            case LADDERDEFS.TOpCode.PPAR:
                                                                instrppari = (Opc_PPAR)instrh0;
                                                                instrppari.DecrORP(linlad);
                                                                instrctt.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                break;
                                                            case LADDERDEFS.TOpCode.FPAR:
                                                            default:
                                                                throw new Exception("INSTR ANTES XLDC??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES XANDC(ORC)??...");
                                                }
                                                break;

                                            case LADDERDEFS.TOpCode.FPAR:
                                                break;

                                            default:
                                                throw new Exception("INSTR ANTES XANDC??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.FPAR:
                                        optfpar = (Opc_FPAR)instr;
                                        instrh = (ObjInstr)linlad.GetInstr(posO);
                                        switch (instrh.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrctt = (LADDER.Opc_CTT)instrh;
                                                switch (instrctt.Tipo)
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                        optfpar.DecrORP();
                                                        instrctt.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                        break;
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES DELETE(ORC)??...");
                                                }
                                                break;

                                            case LADDERDEFS.TOpCode.PPAR:
                                                break;

                                            case LADDERDEFS.TOpCode.FPAR:
                                                break;

                                            default:
                                                throw new Exception("INSTR ANTES DELETE??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.OUT:
                                    case LADDERDEFS.TOpCode.JMPCALL:
                                        break;
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                        break;
                                    case LADDERDEFS.TOpCode.OUTA:
                                        break;

                                    default:
                                        throw new Exception("INSTR APOS DELETE??...");
                                }
                            }
                            Del1Instr(poscurs);
                            break;
                        // An ORC must sit right after a PPAR, or an exception is thrown.
                        // posantipar and posaposipar are the slots two before and two after that
                        // PPAR's IPAR.
                        case LADDERDEFS.TTipoCTT.ORC:
                            instrh = (ObjInstr)linlad.GetInstr(posO);
                            if (instrh.OpCode == LADDERDEFS.TOpCode.PPAR)
                            {
                                // deletando 1st no paralelo
                                instrppar = (LADDER.Opc_PPAR)instrh;
                                posantipar = instrppar.PosIPAR - 2;
                                posaposipar = instrppar.PosIPAR + 2;

                                // The instruction examined is the one two past the next, when it
                                // exists; otherwise it is the next one. For example, with the ORC
                                // at 7 in a rung of 14 slots, posprox2 is 9 and becomes 11.
                                if (posprox2 < linlad.Count)
                                {
                                    if (posprox2 + 2 < linlad.Count)
                                        posprox2 = posprox2 + 2;

                                    instr = (ObjInstr)linlad.GetInstr(posprox2);
                                    switch (instr.OpCode)
                                    {
                                        case LADDERDEFS.TOpCode.NULL:
                                        case LADDERDEFS.TOpCode.TMRCTD:
                                        case LADDERDEFS.TOpCode.CTT:
                                        case LADDERDEFS.TOpCode.OUTA:
                                            // fserie is true for a NULL, an ANDC contact, a TMRCTD
                                            // or an OUTA. With fserie and a slot before the IPAR,
                                            // VerifInstrPosAntesPPAR runs, unless that slot is an
                                            // IPAR, a PPAR, or a NULL that follows a contact or
                                            // FPAR.
                                            fserie = false;
                                            switch (instr.OpCode)
                                            {
                                                case LADDERDEFS.TOpCode.NULL:
                                                    rnull = (LADDER.Opc_NULL)instr;
                                                    if (rnull.Tipo == LADDERDEFS.TTipoNull.NOTINILIN)
                                                        throw new Exception("INSTR NULL !INILIN...");
                                                    fserie = true;
                                                    break;
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instri2 = (LADDER.Opc_CTT)instr;
                                                    switch (instri2.Tipo)
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                            fserie = false;
                                                            break;
                                                        case LADDERDEFS.TTipoCTT.ORC:
                                                            fserie = false;
                                                            break;
                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                            fserie = true;
                                                            break;
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.TMRCTD:
                                                case LADDERDEFS.TOpCode.OUTA:
                                                    fserie = true;
                                                    break;
                                            }
                                            if (fserie && posantipar > 0)
                                            {
                                                instrant = (ObjInstr)linlad.GetInstr(posantipar);
                                                switch (instrant.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.NULL:
                                                        instrant2 = (ObjInstr)linlad.GetInstr(posantipar - 1);
                                                        switch (instrant2.OpCode)
                                                        {
                                                            case LADDERDEFS.TOpCode.CTT:
                                                                break;
                                                            case LADDERDEFS.TOpCode.OUT:
                                                            case LADDERDEFS.TOpCode.JMPCALL:
                                                                VerifInstrPosAntesPPAR(posO);
                                                                break;
                                                            case LADDERDEFS.TOpCode.FPAR:
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES NULL IPAR??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrc4 = (LADDER.Opc_CTT)instrant;
                                                        switch (instrc4.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                VerifInstrPosAntesPPAR(posO);
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                        break;
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        break;
                                                    case LADDERDEFS.TOpCode.TMRCTD:
                                                    case LADDERDEFS.TOpCode.SEL:
                                                    case LADDERDEFS.TOpCode.INA:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            break;

                                        // Before an OUT or JMPCALL, any listed kind of instruction
                                        // before the IPAR triggers VerifInstrPosAntesPPAR, and an
                                        // ORC there throws.
                                        case LADDERDEFS.TOpCode.OUT:
                                        case LADDERDEFS.TOpCode.JMPCALL:
                                            if (posantipar > 0)
                                            {
                                                instrant = (ObjInstr)linlad.GetInstr(posantipar);
                                                switch (instrant.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.NULL:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrc4 = (LADDER.Opc_CTT)instrant;
                                                        switch (instrc4.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                VerifInstrPosAntesPPAR(posO);
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    case LADDERDEFS.TOpCode.TMRCTD:
                                                    case LADDERDEFS.TOpCode.SEL:
                                                    case LADDERDEFS.TOpCode.INA:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            break;

                                        // Before an IPAR, only an LDC or ANDC contact, an IPAR or
                                        // an FPAR in front of the block triggers
                                        // VerifInstrPosAntesPPAR.
                                        case LADDERDEFS.TOpCode.IPAR:
                                            if (posantipar > 0)
                                            {
                                                instrant = (ObjInstr)linlad.GetInstr(posantipar);
                                                switch (instrant.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.NULL:
                                                        break;
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrc4 = (LADDER.Opc_CTT)instrant;
                                                        switch (instrc4.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                VerifInstrPosAntesPPAR(posO);
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        break;
                                                    case LADDERDEFS.TOpCode.TMRCTD:
                                                    case LADDERDEFS.TOpCode.SEL:
                                                    case LADDERDEFS.TOpCode.INA:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            break;

                                        // Before a PPAR, an LDC or ANDC contact, an FPAR or a PPAR
                                        // in front of the block triggers it; an IPAR does not.
                                        case LADDERDEFS.TOpCode.PPAR:
                                            if (posantipar > 0)
                                            {
                                                instrant = (ObjInstr)linlad.GetInstr(posantipar);
                                                switch (instrant.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrc4 = (LADDER.Opc_CTT)instrant;
                                                        switch (instrc4.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                VerifInstrPosAntesPPAR(posO);
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                        break;
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        VerifInstrPosAntesPPAR(posO);
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            break;

                                        case LADDERDEFS.TOpCode.FPAR:
                                            // Before an FPAR, VerifInstrPosAntesPPAR runs first in
                                            // every case. Then an LDC in front of the block
                                            // becomes ORC, with DecrORP on the PPAR two before it,
                                            // but only when the slot after the IPAR holds a PPAR.
                                            VerifInstrPosAntesPPAR(posO);
                                            if (posantipar > 0)
                                            {
                                                instrant = (ObjInstr)linlad.GetInstr(posantipar);
                                                switch (instrant.OpCode)
                                                {
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrc4 = (LADDER.Opc_CTT)instrant;
                                                        switch (instrc4.Tipo)
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                                instrv = (ObjInstr)linlad.GetInstr(posaposipar);
                                                                switch (instrv.OpCode)
                                                                {
                                                                    case LADDERDEFS.TOpCode.CTT:
                                                                        break;
                                                                    case LADDERDEFS.TOpCode.IPAR:
                                                                        break;
                                                                    case LADDERDEFS.TOpCode.PPAR:
                                                                        instrc4.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                        instrppari = (Opc_PPAR)linlad.GetInstr(posantipar - 2);
                                                                        instrppari.DecrORP(linlad);
                                                                        break;
                                                                    case LADDERDEFS.TOpCode.FPAR:
                                                                    default:
                                                                        throw new Exception("INSTR APOS IPAR??...");
                                                                }
                                                                break;
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                break;
                                                            default:
                                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                        }
                                                        break;
                                                    case LADDERDEFS.TOpCode.IPAR:
                                                    case LADDERDEFS.TOpCode.FPAR:
                                                    case LADDERDEFS.TOpCode.PPAR:
                                                        break;
                                                    default:
                                                        throw new Exception("INSTR ANTES IPAR??...");
                                                }
                                            }
                                            break;

                                        default:
                                            throw new Exception("INSTR APOS??...");
                                    }
                                }

                                // The ORC is not passed to Del1Instr here; posO goes to
                                // Paralelo.Remove instead. A non-negative result becomes the
                                // cursor position, raises fDesFimPar and skips the MoveLeft at the
                                // end.
                                posnova = this.Paralelo.Remove(posO);
                                if (posnova >= 0)
                                {
                                    this.Cursor.Move(posnova);
                                    fDesFimPar = true;
                                }
                            }
                            else
                                throw new Exception("INSTR ANTES ORC/NORC??...");

                            break; // ORC ok - sai daqui        
                    }
                    break;

                // An OUT or JMPCALL is removed together with its NULL, and no other instruction
                // changes.
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                    Del1Instr(poscurs);
                    break;

                // Deleting a PPAR is refused when a contact, OUT or JMPCALL follows it. Only a
                // following FPAR lets the delete proceed, by unlinking the PPAR from its PosPPAI
                // and PosPPAR neighbours.
                case LADDERDEFS.TOpCode.PPAR:
                    instrppar = (LADDER.Opc_PPAR)instratual;
                    instr = (ObjInstr)linlad.GetInstr(posprox2);
                    switch (instr.OpCode)
                    {                     
                        // nao interfere no PPAR
                        case LADDERDEFS.TOpCode.CTT:
                            return;
                        case LADDERDEFS.TOpCode.FPAR:
                            achou = false;
                            posipar = instrppar.PosIPAR;
                            posppai = instrppar.PosPPAI;
                            posppar = instrppar.PosPPAR;
                            // With a PosPPAI above 0, that PPAR's PosPPAR skips to the next PPAR.
                            // When there is no next one, it becomes -1, its nPSP drops by one and
                            // RESParalelo is called on it.
                            if (posppai > 0)
                            {
                                instrppari = (Opc_PPAR)linlad.GetInstr(posppai);
                                if (posppar > 0)
                                    instrppari.PosPPAR = posppar;
                                else
                                {
                                    instrppari.PosPPAR = -1;
                                    instrppari.nPSP--;
                                    instrppari.RESParalelo();
                                }
                                achou = true;
                            }
                            // The next PPAR, if any, is pointed past the removed one: to the
                            // PosPPAI when there is one, otherwise to the IPAR.
                            if (posppar > 0)
                            {
                                instrppari = (Opc_PPAR)linlad.GetInstr(posppar);
                                if (posppai > 0)
                                    instrppari.PosPPAR = posppai;
                                else
                                    instrppari.PosPPAR = posipar;
                                achou = true;
                            }
                            // With no neighbour on either side, the whole block goes: FPAR, then
                            // PPAR, then IPAR, highest slot first, since removing higher slots
                            // does not shift the lower ones. Otherwise only the PPAR pair is
                            // removed.
                            if (!achou)
                                Del1Instr(posprox2);

                            Del1Instr(poscurs);
                            if (!achou)
                                Del1Instr(instrppar.PosIPAR);

                            break;

                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.JMPCALL:
                            return;

                        default:
                            throw new Exception("INSTR APOS DELETE PPAR??...");
                    }
                    break;

                // These instructions are not deleted here, and the method returns without change
                // or cursor move.
                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.SEL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return;

                default:
                    throw new Exception("INSTR DELETE??...");
            }

            // After a delete that did not go through Paralelo.Remove with a result, the cursor
            // moves left.
            if (posnova < 0)
                this.Cursor.MoveLeft();

            falterado = true;
        }


        /// <summary>
        /// Writes a fixed block right after the rung's first slot, whatever the cursor position:
        /// LDC and NULL at 1 and 2; INILIN, LDC and NULL at 3 to 5; the TMRCTD at 6; then two
        /// groups of INILIN, OUT and NULL at 7 to 9 and 10 to 12. The contacts and OUTs are built
        /// with -1, the cursor lands on the timer at 6, and Paralelo is not told of the new slots.
        /// </summary>
        public void InsereTimer(LADDERDEFS.TTmrCtd tipoTimer,int endr , int preset , int efetivo)
        {
            // Each insert shifts the later slots, so the fixed positions come out as listed only
            // because they are written in increasing order.
            linlad.InsertInstr(new LADDER.Opc_CTT(LADDERDEFS.TTipoCTT.LDC, -1), 1);
            linlad.InsertInstr(new LADDER.Opc_NULL(), 2);

            linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), 3);
            linlad.InsertInstr(new LADDER.Opc_CTT(LADDERDEFS.TTipoCTT.LDC, -1), 4);
            linlad.InsertInstr(new LADDER.Opc_NULL(), 5);
            linlad.InsertInstr(new LADDER.Opc_TMRCTD(endr,tipoTimer,preset,efetivo), 6);
            linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), 7);
            linlad.InsertInstr(new LADDER.Opc_OUT(LADDERDEFS.TTipoOUT.OUTEXET, -1), 8);
            linlad.InsertInstr(new LADDER.Opc_NULL(), 9);

            linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), 10);
            linlad.InsertInstr(new LADDER.Opc_OUT(LADDERDEFS.TTipoOUT.OUTEXET, -1), 11);
            linlad.InsertInstr(new LADDER.Opc_NULL(), 12);

            this.Cursor.Move(6);
            this.falterado = true;
        }


        /// <summary>
        /// Writes an Opc_SEL at slot 1, followed by numPolos groups of INILIN, OUT and NULL, with
        /// no NULL directly after the SEL. For numPolos 2, the rung gains the SEL at 1 and groups
        /// at 2 to 4 and 5 to 7. numPolos 0 adds the SEL alone. The cursor goes to the SEL.
        /// </summary>
        public void InsereSeletora(int numPolos,int endr)
        {
            linlad.InsertInstr(new LADDER.Opc_SEL(numPolos,endr), 1);

            int i, posatual=2;

            // posatual advances one slot per insert, so each group lands right after the previous
            // one.
            for (i = 1;i <= numPolos;i++)
            {
                  linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), posatual);
                  posatual++;
                
                  linlad.InsertInstr(new LADDER.Opc_OUT(LADDERDEFS.TTipoOUT.OUTEXET,-1), posatual);
                  posatual++;
                
                  linlad.InsertInstr(new LADDER.Opc_NULL(), posatual);
                  posatual++;
            }            
            this.Cursor.Move(1);
            this.falterado = true;
        }

        /// <summary>
        /// Same layout as InsereSeletora, with an Opc_INA at slot 1 and numEntr groups; for numEntr
        /// 3 the groups fill slots 2 to 10.
        /// </summary>
        public void InsereEntrAnalog(int numEntr, int endr)
        {
            linlad.InsertInstr(new LADDER.Opc_INA(numEntr,endr), 1);

            int i, posatual = 2;

            for (i = 1; i <= numEntr; i++)
            {
                linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), posatual);
                posatual++;

                linlad.InsertInstr(new LADDER.Opc_OUT(LADDERDEFS.TTipoOUT.OUTEXET,-1), posatual);
                posatual++;

                linlad.InsertInstr(new LADDER.Opc_NULL(), posatual);
                posatual++;
            }
            this.Cursor.Move(1);
            this.falterado = true;
        }
        /// <summary>
        /// Builds numSaida LDC contacts, each with its NULL and separated by INILIN markers, then
        /// the OUTA and its NULL. For numSaida 2: LDC at 1, NULL at 2, INILIN at 3, LDC at 4, NULL
        /// at 5, OUTA at 6, NULL at 7, with the cursor on 6. With numSaida 0 the OUTA goes straight
        /// to slot 1.
        /// </summary>
        public void InsereSaidaAnalog(int numSaida, int endr)
        {
            int posatual = 1;
            int i;

            for (i = 1; i <= numSaida; i++)
            {
                linlad.InsertInstr(new LADDER.Opc_CTT(LADDERDEFS.TTipoCTT.LDC,-1), posatual);
                posatual++;

                linlad.InsertInstr(new LADDER.Opc_NULL(), posatual);
                posatual++;
                
                // No marker follows the last contact, so the OUTA comes directly after that
                // contact's NULL.
                if (i < numSaida)
                {
                    linlad.InsertInstr(new LADDER.Opc_NULL(LADDERDEFS.TTipoNull.INILIN), posatual);
                    posatual++;
                }
            }
            linlad.InsertInstr(new LADDER.Opc_OUTA(numSaida,endr), posatual);
            linlad.InsertInstr(new LADDER.Opc_NULL(), posatual+1);

            this.Cursor.Move(posatual);
            this.falterado = true;
        }
        
        /// <summary>
        /// Hit test for a point: builds a 1 by 1 rectangle at (px, py) and returns the first index,
        /// in rung order, whose CursorRect intersects it, or -1 when none does. Where rectangles
        /// overlap, the lowest index wins.
        /// </summary>
        public int ProcInstrPos(int px, int py)
        {
            int i;
            int poslinha = -1;
            int instrmax = (this.linlad.Count - 1);
            Rectangle recinstr;
            Rectangle recok = new Rectangle(px, py, 1, 1);

            LADDER.ObjInstr instr;

            for (i = 0; i <= instrmax; i++)
            {
                instr = (LADDER.ObjInstr) linlad.GetInstr(i);
                recinstr = instr.CursorRect;
                if (recinstr.IntersectsWith(recok))
                {
                    poslinha = i;
                    break;
                }
            }

            return (poslinha);
        }

        /// <summary>
        /// Changes the address and NANF of the contact at pinstrCTT. falterado rises only for a
        /// value that actually differs, so re-applying the same values leaves it as it was. A slot
        /// holding another instruction type makes the cast throw InvalidCastException.
        /// </summary>
        public void AltInstrCTT(int pinstrCTT,int endr, LADDERDEFS.TCTTNANF v_NANF)
        {
            Opc_CTT instr = (Opc_CTT)linlad.GetInstr(pinstrCTT);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
            if (instr.NANF != v_NANF)
            {
                instr.NANF = v_NANF;
                this.falterado = true;
            }
        }
        /// <summary>
        /// Address-only overload; the contact's NANF is kept.
        /// </summary>
        public void AltInstrCTT(int pinstrCTT, int endr)
        {
            Opc_CTT instr = (Opc_CTT)linlad.GetInstr(pinstrCTT);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
        }
        /// <summary>
        /// Same pattern for an OUT: the address and the output type each raise falterado only when
        /// they change.
        /// </summary>
        public void AltInstrOUT(int pinstrOUT, int endr, LADDERDEFS.TTipoOUT t_out)
        {
            Opc_OUT instr = (Opc_OUT)linlad.GetInstr(pinstrOUT);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
            if (instr.Tipo != t_out)
            {
                instr.Tipo = t_out;
                this.falterado = true;
            }
        }
        /// <summary>
        /// Address-only overload for an OUT; its output type is kept.
        /// </summary>
        public void AltInstrOUT(int pinstrOUT, int endr)
        {
            Opc_OUT instr = (Opc_OUT)linlad.GetInstr(pinstrOUT);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
        }

        /// <summary>
        /// Each of the four timer fields is compared and written separately, so falterado rises if
        /// any one of them differs.
        /// </summary>
        public void AltInstrTMRCTD(int pinstrTMRCTD, int endr, LADDERDEFS.TTmrCtd t_TMRCTD,int preset,int efetivo)
        {
            Opc_TMRCTD instr = (Opc_TMRCTD)linlad.GetInstr(pinstrTMRCTD);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
            if (instr.Tipo != t_TMRCTD)
            {
                instr.Tipo = t_TMRCTD;
                this.falterado = true;
            }
            if (instr.Preset != preset)
            {
                instr.Preset = preset;
                this.falterado = true;
            }
            if (instr.Efetivo != efetivo)
            {
                instr.Efetivo = efetivo;
                this.falterado = true;
            }


        }
        /// <summary>
        /// Address-only overload; type, preset and efetivo stay as they are.
        /// </summary>
        public void AltInstrTMRCTD(int pinstrTMRCTD, int endr)
        {
            Opc_TMRCTD instr = (Opc_TMRCTD)linlad.GetInstr(pinstrTMRCTD);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
            
        }

        /// <summary>
        /// Updates the address and pSel of a SEL. The groups written after it by InsereSeletora are
        /// not touched.
        /// </summary>
        public void AltInstrSEL(int pinstrSEL, int endr, int psel)
          {
            Opc_SEL instr = (Opc_SEL)linlad.GetInstr(pinstrSEL);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
            if (instr.pSel != psel)
            {
                instr.pSel = psel;
                this.falterado = true;
            }


        }

        /// <summary>
        /// Address-only change for an INA; the groups after it keep their layout.
        /// </summary>
        public void AltInstrINA(int pinstrINA, int endr)
        {
            Opc_INA instr = (Opc_INA)linlad.GetInstr(pinstrINA);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }
        }
        /// <summary>
        /// Address-only change for an OUTA; the contacts before it are not touched.
        /// </summary>
        public void AltInstrOUTA(int pinstrOUTA, int endr)
        {
            Opc_OUTA instr = (Opc_OUTA)linlad.GetInstr(pinstrOUTA);
            if (instr.Endr != endr)
            {
                instr.Endr = endr;
                this.falterado = true;
            }

        }

        /// <summary>
        /// Sets the label and jump type of a JMPCALL. A later VerifLinha may switch the type set
        /// here to its plain or C variant according to the count in front of it.
        /// </summary>
        public void AltInstrJMPCALL(int pinstrJMPCALL, int nlabel, LADDERDEFS.TJmpCall t_JMPCALL)
        {
            Opc_JMPCALL instr = (Opc_JMPCALL)linlad.GetInstr(pinstrJMPCALL);
            if (instr.nLabel != nlabel)
            {
                instr.nLabel = nlabel;
                this.falterado = true;
            }
            if (instr.Tipo != t_JMPCALL)
            {
                instr.Tipo = t_JMPCALL;
                this.falterado = true;
            }
        }



        /// <summary>
        /// Tags written as Int16 before each part of the PGL stream; LePGL dispatches on them and
        /// stops at ENDCMDPGL.
        /// </summary>
        public enum TCmdPGL : short
        {
            NLAD  = 2,
            LINHA = 1,
            ENDCMDPGL = 999
        }

        /// <summary>
        /// Writes the NLAD tag and nLad, then, for each rung in list order, a LINHA tag followed by
        /// that rung's own data, and closes with ENDCMDPGL. For two rungs the tags run NLAD, LINHA,
        /// LINHA, ENDCMDPGL, with nLad and the rung data between them. falterado is cleared only
        /// after the last write, so an exception from the writer leaves it set.
        /// </summary>
        public void SalvaPGL(BinaryWriter wr)
        {
            
            wr.Write((Int16)TCmdPGL.NLAD);// no. do Client (=1)
            // nLad goes out as 16 bits, matching the ReadInt16 in LePGL.
            wr.Write((Int16)nLad);
            
            // Iterating List in order keeps the rung order that LePGL's rising insert index
            // restores.
            foreach (LinhaLadder linha in this.List)
            {
                wr.Write((Int16)TCmdPGL.LINHA);
                linha.SalvaPGL(ref wr);
            }
           
            wr.Write((Int16)TCmdPGL.ENDCMDPGL);


            this.falterado = false;
        }

        /// <summary>
        /// Reads tags until ENDCMDPGL and inserts each rung at the next index starting from 0.
        /// Rungs come back in written order, ahead of any rungs already in the list. A rung that
        /// fails to load stops reading with false and keeps the rungs read so far. An unknown tag
        /// shows an error box and returns false. A stream that ends before ENDCMDPGL makes
        /// ReadInt16 throw.
        /// </summary>
        public bool LePGL(BinaryReader rd)
        {
            TCmdPGL cmd;
            LinhaLadder linha;
            bool fend = false;
            int npos = 0;
            do
            {
                // The Int16 is cast to TCmdPGL without a range check; any value not among the
                // three tags falls to the default case.
                cmd = (TCmdPGL)rd.ReadInt16();
                switch (cmd)
                {
                    case TCmdPGL.NLAD:// no. do Client (=1)
                        // nLad is replaced by the value read; a later NLAD tag in the same stream
                        // would overwrite it again.
                        nLad = rd.ReadInt16();
                        break;
                    case TCmdPGL.LINHA:
                        linha = new LinhaLadder();
                        if (linha.LePGL(rd))
                        {
                            // InsereLinha raises falterado for every rung read; the flag is
                            // cleared only after ENDCMDPGL ends the loop.
                            InsereLinha(linha,npos);
                            npos++;
                        }
                        else
                            return (false);

                        break;
                    case TCmdPGL.ENDCMDPGL:
                        fend = true;
                        break;

                    default:
                        MessageBox.Show("Comando PGL Ladder desconhecido. ", "LADDER",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return (false);
                }
            } while (!fend);

            this.falterado = false;

            return (true);
        }
    }
}
