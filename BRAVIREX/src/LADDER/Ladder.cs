/*
 * Keeps a ladder diagram as an ordered collection of LinhaLadder rows and carries out the edits on
 * it: saving and loading the rows as a tagged stream of 16-bit records, adding, deleting and
 * stepping between rows, and inserting, deleting and changing instructions inside the active row.
 * Most instruction inserts put an Opc_NULL right after the new instruction, and Del1Instr removes
 * such a pair, so positions in a row move by two and Paralelo.AcertaIndices is told to shift its
 * stored positions by +2 or -2. Contact insertion and deletion choose LDC, ANDC or ORC from the
 * neighbouring items and adjust the counters kept on IPAR, PPAR and FPAR, which VerifLinha later
 * sums to check that a row is balanced. Cursor and Paralelo are rebuilt by InitLinha whenever the
 * active row changes, and the insert and delete methods act at Cursor.PosLin, so a row has to be
 * made active first. Edits set the modified flag read through fAlterado, and SalvaPrj and a
 * successful LePrj clear it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;


namespace LADDER
{
    /// <summary>
    /// Rows sit in CollectionBase's inner list as plain objects and are cast back to LinhaLadder on
    /// every read, so anything else added through List makes GetLinhaLadder, SalvaPrj and the
    /// navigation methods throw InvalidCastException.
    /// </summary>
    public class Ladder : CollectionBase
    {
        public const int KHLIN = 46;

        /// <summary>
        /// Number written right after the NLAD tag by SalvaPrj and replaced by LePrj whenever an
        /// NLAD tag is read.
        /// </summary>
        public int nLad;
        /// <summary>
        /// Created once in the constructor; Inicializa calls its Incializa each time a new address
        /// range is stored.
        /// </summary>
        public RefCruzada RefCrz;
        /// <summary>
        /// Created once in the constructor; its PIniLinDes is handed to every new Cursor built in
        /// InitLinha.
        /// </summary>
        public LADDER.DESENHA.DesLadder Desenha;
        /// <summary>
        /// Position inside the active row. It is null until InitLinha first runs and is replaced
        /// each time the active row changes; the insert and delete methods read PosLin and Instr
        /// from it and move it after editing.
        /// </summary>
        public Cursor Cursor;
        /// <summary>
        /// Branch bookkeeping for the active row, rebuilt together with Cursor in InitLinha. Every
        /// two-item insert or delete here calls AcertaIndices on it so the positions it stores
        /// follow the items that shift.
        /// </summary>
        public Paralelo Paralelo;
        public GaltaNex.TALNELIA.ListComentCTTOUT ComentCTTOUT;
        /// <summary>
        /// Modified flag behind fAlterado. The insert, delete and Alt methods set it when they
        /// change something; SalvaPrj clears it after writing the end tag and LePrj clears it after
        /// a complete read. Limpa and VerifLinha leave it as it is.
        /// </summary>
        private bool falterado;
        /// <summary>
        /// Set to true when InsereParalelo leaves Paralelo inactive and when an ORC delete gets a
        /// position back from Paralelo.Remove; apart from the constructor, only callers through
        /// fDesFimPar set it back to false.
        /// </summary>
        private bool fdesfimpar;
        /// <summary>
        /// Static, so one RangeEndr is shared by every Ladder instance; Inicializa on any instance
        /// replaces it for all of them.
        /// </summary>
        public static LADDERDEFS.RangeEndr Range;

        /// <summary>
        /// Rows start empty and Cursor and Paralelo stay null here; InitLinha, directly or through
        /// InsereLinhaApos, DeletaLinha or the navigation methods, must run before the insert and
        /// delete methods, which read Cursor or Paralelo.
        /// </summary>
        public Ladder( int nlad )
        {
            nLad = nlad;
            RefCrz = new RefCruzada();
            Desenha = new LADDER.DESENHA.DesLadder();
            falterado = false;
            fdesfimpar = false;
        }
        
        // GUARDA REGIAO DE LIMITES DE ENDR DE PCT/AI/OC/AI
        public void Inicializa( LADDERDEFS.RangeEndr range )
        {
            Range = range;
            RefCrz.Incializa();
        }

        /// <summary>
        /// Retorna a linha do Ladder especificada.
        /// </summary>
        public LinhaLadder GetLinhaLadder( int nlin)
        {
            // The CollectionBase list indexer throws ArgumentOutOfRangeException when nlin is
            // outside 0..Count-1, and the cast throws InvalidCastException if the stored item is
            // not a LinhaLadder.
            return (LinhaLadder) this.List[ nlin ];
        }

        public bool fAlterado
        {
            get { return falterado; }
        }
        
        public int NumLinhas
        { get { return Count; } }

        public bool fDesFimPar
        {
            get { return fdesfimpar; }
            set { fdesfimpar = value; }
        }

        /// <summary>
        /// Record tags of the project stream, each written as a 16-bit value. A saved block is NLAD
        /// followed by nLad, then a LINHA tag in front of each row's own data, then ENDCMDPRJ (999)
        /// to close the block.
        /// </summary>
        public enum TCmdPrj : short {LINHA = 1, NLAD = 2 ,ENDCMDPRJ = 999 }
        
        /// <summary>
        /// Writes the block described by TCmdPrj in row order. Example with two rows: NLAD, nLad,
        /// LINHA, row 0 data, LINHA, row 1 data, ENDCMDPRJ. The row data itself comes from
        /// LinhaLadder.SalvaPrj, so the reader must use the matching LinhaLadder.LePrj.
        /// </summary>
        public void SalvaPrj(BinaryWriter wr)
        {
            wr.Write((short)TCmdPrj.NLAD);
            // The (short) cast runs in the default unchecked context, so an nLad outside
            // -32768..32767 is written wrapped and reads back as a different number.
            wr.Write((short)nLad);
            foreach (LinhaLadder linlad in this.List)
            {
                wr.Write((short)TCmdPrj.LINHA);
                // The writer is passed by ref to the row, which writes its record body right after
                // the LINHA tag written above.
                linlad.SalvaPrj(ref wr);
            }
            wr.Write((short)TCmdPrj.ENDCMDPRJ);
            // Cleared only after the end tag is written; if a write throws first, the flag stays
            // set and the project still reads as modified.
            falterado = false;
        }

        /// <summary>
        /// Carrega arquivo de projeto com listas.
        /// </summary>
        public bool LePrj(BinaryReader rd)
        {
            // Reads tags until ENDCMDPRJ, so the reader must be positioned at a block written by
            // SalvaPrj. Tags are accepted in any order and a repeated NLAD just overwrites nLad.
            // Rows are inserted at indices 0, 1, 2 in the order read, without clearing the
            // collection first. Returns false when a row fails to load or a tag is unknown, the
            // latter after showing a message; a stream ending before the end tag makes ReadInt16
            // throw EndOfStreamException.
            LinhaLadder li;
            bool fendarq = false;
            // Counts only rows that loaded successfully and is the index where the next row is
            // placed.
            int num_lin = 0;
            do
            {
                // Any 16-bit value converts to TCmdPrj without error, so a value with no named
                // member falls into the default case below.
                switch ((TCmdPrj)rd.ReadInt16())
                {
                    case TCmdPrj.NLAD:
                        nLad = rd.ReadInt16();
                        break;
                    case TCmdPrj.LINHA:
                        li = new LinhaLadder();
                        // A row that fails to load ends the whole read with false at once; rows
                        // inserted before it remain in the collection.
                        if (li.LePrj(rd))
                        {
                            // InsereLinha sets the modified flag on every row added here; the
                            // reset after the loop undoes that for a complete read.
                            InsereLinha(li, num_lin);
                            num_lin++;
                        }
                        else
                            return false;
                        break;
                    case TCmdPrj.ENDCMDPRJ:
                        fendarq = true;
                        break;
                    default:
                        GaltaNex.TALNELIA.GBL.Msg.MostraMsgOk("Comando ARQPRJ desconhecido em LADDER");
                        return false;
                }
            }
            while (fendarq == false);
            // Reached only after the end tag, so a freshly loaded model reads as unmodified; the
            // early false returns skip this line.
            falterado = false;
            return true;
        }


        /// <summary>
        /// Inserts at poslin and moves the rows from poslin onward up by one; poslin equal to Count
        /// appends, while a larger or negative value makes List.Insert throw
        /// ArgumentOutOfRangeException. Cursor and Paralelo are not touched here.
        /// </summary>
        public void InsereLinha( LinhaLadder linlad, int poslin )
        {
            List.Insert( poslin, linlad );
            falterado = true;
        }

        /// <summary>
        /// Builds a row holding only the start marker NULL(INILIN), places it after row nlin, makes
        /// it active through InitLinha and returns its index. Example with three rows: nlin 1 gives
        /// plin 2, so the new row becomes index 2 and the old row 2 moves to 3; nlin 2 gives plin
        /// 3, an append.
        /// </summary>
        public int InsereLinhaApos( int nlin )
        {
            LinhaLadder linhanova = new LinhaLadder();

            // COLOCA CONTATO COMPLEMENTAR EM QUALQUER LINHA
            linhanova.AddInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ) );
            
            // plin is adjusted below; the caller receives it as the index where the new row
            // actually went.
            int plin = nlin;

            // For nlin not below NumLinhas the row goes at nlin - 1; example with three rows and
            // nlin 3: plin is 2. The last row (nlin = NumLinhas - 1) takes the else branch and
            // yields plin = NumLinhas, which List.Insert accepts as an append.
            if ( nlin >= NumLinhas )
                    plin = nlin - 1;
            else
                    plin++;

            InsereLinha( linhanova, plin );
            // Done after the insertion, so the fresh Cursor and Paralelo are bound to the row that
            // is now in the list.
            InitLinha( linhanova );

            return plin;
        }

        /// <summary>
        /// Replaces Cursor and Paralelo with new objects bound to linlad, so the previous row's
        /// cursor position and parallel state are no longer referenced by this Ladder.
        /// InsereLinhaApos, DeletaLinha, LinhaProxima, LinhaAnterior and MoveLinha all call it
        /// after choosing the new active row.
        /// </summary>
        public void InitLinha( LinhaLadder linlad )
        {
            Cursor = new Cursor( linlad, Desenha.PIniLinDes );
            this.Paralelo = new Paralelo( linlad );
        }

        // SALVA LINHA DO LADDER PARA BACKUP
        public void BackLinha( LinhaLadder linlad, LinhaLadder linbak )
        {
            // The backup is emptied first, then filled in the same order with the result of
            // Copia() for each instruction of linlad.
            linbak.Clear();
            foreach ( ObjInstr instr in linlad )
                linbak.AddInstr( instr.Copia() );
        }

        // RESTORE LINHA SALVA
        public void RestoreLinha( LinhaLadder linlad, LinhaLadder linbak )
        {
            // linlad is emptied and refilled with the backup's instruction objects themselves, not
            // with Copia() results; linbak is not cleared, so the same backup can be restored
            // again.
            linlad.Clear();
            foreach ( ObjInstr instr in linbak )
                linlad.AddInstr( instr );
        }

        /// <summary>
        /// Checks that a row is balanced by walking it once with a counter: IPAR and PPAR add their
        /// positive nPSP, an LDC contact adds 1, SEL and INA add numPontos; FPAR subtracts its
        /// positive nANDP and nORP, OUT, MOV, MOVKW and MOVKB subtract 1 and OUTA subtracts
        /// numPontos. NULL, ANDC, ORC and TMRCTD leave it alone. Returns true only when the counter
        /// ends at zero; example: NULL, LDC, NULL, OUT, NULL runs 0, 1, 1, 0, 0 and passes. It also
        /// rewrites JMPCALL types as it goes and throws on an opcode it does not list.
        /// </summary>
        public bool VerifLinha( LinhaLadder linlad )
        {
            Opc_IPAR    ipar;
            Opc_PPAR    ppar;
            Opc_FPAR    fpar;
            Opc_NULL    instrnull;
            Opc_CTT     instrcon;
            Opc_JMPCALL     instrjmpcall;
            InstrAvancMultiplas instrmult;
            // Running balance; it may dip below zero partway through a row and is only compared
            // with zero after the last item.
            int ActualPar = 0;
            // Index of the item being examined, counting NULL slots too; it is used only in the
            // exception text of the default case.
            int im = 0;

            foreach (ObjInstr instr in linlad)
            {
                switch (instr.OpCode)
                {
                    case LADDERDEFS.TOpCode.NULL: 
                        instrnull = (Opc_NULL)instr;
                        break;

                        // VERIF SE ( SEGURAN2EM ) 
                    case LADDERDEFS.TOpCode.IPAR:
                        ipar = (Opc_IPAR)instr;
                        // Only positive counts are added, so a zero or negative nPSP leaves the
                        // balance unchanged; the same guard applies to PPAR below and to nANDP and
                        // nORP at FPAR.
                        if (ipar.nPSP > 0)
                            ActualPar += ipar.nPSP;
                        break;

                        // VERIF SE ( SEGURAN2EM ) 
                    case LADDERDEFS.TOpCode.PPAR:
                        ppar = (Opc_PPAR)instr;
                        if (ppar.nPSP > 0)
                            ActualPar += ppar.nPSP;
                        break;

                        // VERIF SE ) 
                    case LADDERDEFS.TOpCode.FPAR:
                        fpar = (Opc_FPAR)instr;
                        if (fpar.nANDP > 0)
                            ActualPar -= fpar.nANDP;
                        if (fpar.nORP > 0)
                            ActualPar -= fpar.nORP;
                        break;

                        // CONTA CONTATOS
                    case LADDERDEFS.TOpCode.CTT:
                        instrcon = (Opc_CTT)instr;
                        switch (instrcon.Tipo)
                        {
                            case LADDERDEFS.TTipoCTT.LDC:
                                ActualPar++;
                                break;
                            case LADDERDEFS.TTipoCTT.ANDC:
                                break;
                            case LADDERDEFS.TTipoCTT.ORC:
                                break;
                        }
                        break;

                    // EXTRA
                    case LADDERDEFS.TOpCode.TMRCTD:
                        break;

                    // FINAL
                    case LADDERDEFS.TOpCode.OUT:
                        // OUT takes one off the balance; OUT, MOV, MOVKW, MOVKB and a JMPCALL met
                        // while the balance is positive are the consumers that each take exactly
                        // one.
                        ActualPar--;
                        break;

                    // PARALELISMO
                    case LADDERDEFS.TOpCode.SEL:
                    case LADDERDEFS.TOpCode.INA:
                        instrmult = (InstrAvancMultiplas)instr;
                        // SEL and INA add numPontos in one step and OUTA removes numPontos, so a
                        // SEL whose numPontos is 3 needs three single consumers after it for the
                        // balance to return to zero.
                        ActualPar += instrmult.numPontos;
                        break;

                    case LADDERDEFS.TOpCode.OUTA:
                        instrmult = (InstrAvancMultiplas)instr;
                        ActualPar -= instrmult.numPontos;
                        break;

                    // CONVERTE JMPCALL->JMPCALLC  QUANDO ESTIVER EM LOGICA
                    //            JMPCALLC->JMPCALL  QUANDO NAO ESTIVER EM LOGICA
                    case LADDERDEFS.TOpCode.JMPCALL:
                        instrjmpcall = (Opc_JMPCALL)instr;
                        // The counter at this point alone decides: a positive balance from an
                        // earlier LDC, IPAR, PPAR, SEL or INA makes the jump conditional. Example:
                        // NULL, LDC, NULL, JMP, NULL reaches here with 1, so JMP becomes JMPC;
                        // types already in the right form are kept.
                        if (ActualPar > 0)
                        {
                            switch (instrjmpcall.Tipo)
                            {
                                case LADDERDEFS.TJmpCall.CALL:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.CALLC;
                                    break;
                                case LADDERDEFS.TJmpCall.JMP:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.JMPC;
                                    break;
                                case LADDERDEFS.TJmpCall.RET:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.RETC;
                                    break;
                                case LADDERDEFS.TJmpCall.JMPC:
                                case LADDERDEFS.TJmpCall.CALLC:
                                case LADDERDEFS.TJmpCall.RETC:
                                    break;
                                default:
                                    throw new Exception("TIPO INSTR JMP/CALL/RET ?...");
                            }
                            // The conditional form consumes one pending value like an OUT; without
                            // this the example above would end at 1 and the row would be reported
                            // unbalanced. The plain form in the else branch consumes nothing.
                            ActualPar--;
                        }
                        else
                        {
                            switch (instrjmpcall.Tipo)
                            {
                                case LADDERDEFS.TJmpCall.CALLC:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.CALL;
                                    break;
                                case LADDERDEFS.TJmpCall.JMPC:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.JMP;
                                    break;
                                case LADDERDEFS.TJmpCall.RETC:
                                    instrjmpcall.Tipo = LADDERDEFS.TJmpCall.RET;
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

                    // UTIL
                    case LADDERDEFS.TOpCode.MOVKW:
                    case LADDERDEFS.TOpCode.MOVKB:
                    case LADDERDEFS.TOpCode.MOV:
                        // Moves consume one pending value each, the same as an OUT.
                        ActualPar--;
                        break;

                    // ERR
                    default: throw new Exception("INSTR POS " + im + " ??...");
                }
                // Incremented for every item, NULL slots included.
                im++;
            }

            // ERRO PARENTESES NAO CASAM
            if (ActualPar != 0)
                return false;
            // Reached only with a zero balance; the JMPCALL types rewritten above stay rewritten
            // whichever way the check ends.
            return true;
        }
        // APAGA INSTRUCAO DA POSICAO ATUAL
        public int DeletaLinha( int nlindel )
        {
            // Removes row nlindel when it exists, makes the row now at the nearest valid index
            // active and returns that index. It returns -1 when the only remaining row was
            // removed, and returns nlindel untouched, with nothing changed, when the index is out
            // of range.
            int nlinrestante = nlindel;
            if ( nlindel >= 0 & nlindel < Count )
            {
                RemoveAt( nlindel );
                falterado = true;

                // Removing the last row leaves nlindel equal to the new count, so the row before
                // it becomes current; removing any other row lets the following row slide into
                // index nlindel. Example with three rows: deleting 2 returns 1, deleting 1 returns
                // 1 and that index now holds the old row 2.
                if ( nlindel >= NumLinhas )
                {
                    // With no rows left there is nothing to initialise, so InitLinha is skipped
                    // and -1 is returned; Cursor and Paralelo are not rebuilt in that case.
                    if ( nlindel == 0 )
                    {
                        nlinrestante = -1;
                        return nlinrestante;
                    }
                    nlinrestante = nlindel - 1;
                }
                else
                    nlinrestante = nlindel;

                // Runs for every deletion that leaves at least one row, so the returned index is
                // already the active row when the caller gets it.
                LinhaLadder linlad = GetLinhaLadder( nlinrestante );
                InitLinha( linlad );
            }
            return nlinrestante;
        }
        
        // PROXIMA LINHA
        public int LinhaProxima( int lin_atual )
        {
            // Steps one row down and rebuilds Cursor and Paralelo for it; on the last row it
            // returns lin_atual unchanged and leaves the current Cursor alone. Example with 4
            // rows: lin_atual 1 returns 2, lin_atual 3 returns 3.
            if ( lin_atual < NumLinhas - 1 )
            {
                lin_atual++;
                LinhaLadder linlad = GetLinhaLadder( lin_atual );
                
                InitLinha( linlad );
            }
            return lin_atual;
        }

        //LINHA ANTERIOR
        public int LinhaAnterior( int lin_atual )
        {
            // Steps one row up and rebuilds Cursor and Paralelo; at row 0 it returns 0 and changes
            // nothing.
            if ( lin_atual > 0 )
            {
                lin_atual--;
                LinhaLadder linlad = GetLinhaLadder( lin_atual );
                
                InitLinha( linlad );
            }
            return lin_atual;
        }

        // MUDA LINHA ATIVA PARA lin_mov
        public int MoveLinha( int lin_atual, int lin_mov )
        {
            // Jumps to lin_mov when it is a valid index and rebuilds Cursor and Paralelo even when
            // lin_mov equals lin_atual, which puts a fresh cursor on the same row; an invalid
            // lin_mov returns lin_atual with no other effect.
            if ( lin_mov >= 0 & lin_mov < NumLinhas )
            {
                lin_atual = lin_mov;
                LinhaLadder linlad = GetLinhaLadder( lin_atual );

                InitLinha( linlad );
            }
            return lin_atual;
        }

        // LIMPA ARQUIVO TODO
        public void Limpa()
        {
            // Removes all rows through CollectionBase.Clear; the modified flag, Cursor and
            // Paralelo are not reset here.
            Clear();
        }

        // ***********************************************************************
        // CONTATOS

        // INSERE CONTATO
        public void InsereContato( LinhaLadder linlad, LADDERDEFS.TCTTNANF tipoNANF, int endr )
        {
            // Inserts a contact with type NANF tipoNANF and address endr at the cursor and decides
            // whether it is an LDC or an ANDC from the cursor item and its neighbours two slots
            // away. On the way it may rewrite a neighbouring contact's type and adjust the
            // ANDP/ORP counters held on IPAR, PPAR and FPAR, which VerifLinha later sums.
            // Positions where a contact is not allowed return without changes, and layouts that
            // match no case throw. pos_atual ends up as the insertion index: the contact goes
            // there and its NULL at pos_atual + 1.
            int pos_atual = Cursor.PosLin;
            int pos_ant;
            ObjInstr instralvo, instr_a_ant, instrapos;
            Opc_CTT instrcon;
            Opc_NULL instrnull, instrnullapos;
            Opc_PPAR PPAR;
            Opc_IPAR ipar;
            Opc_FPAR fpar;
            // Starts at 0; a few branches below assign nothing, and the contact is then inserted
            // with that value.
            LADDERDEFS.TTipoCTT instr_tipo = 0;
            // Filled through ref by ProcAntesIPAR_PPAR and ProcAposIPAR_PPAR and read only in the
            // IPAR-after-IPAR case below.
            bool fULTMOD_INSTR_APOS_IPAR = false;

            // VERIFICA SE A INSTRUCAO ANTERIOR E' DO TIPO VALIDO P/ INSERIR
            if ( pos_atual > 0 )
            {
                // The item just left of the cursor may not be an OUT, OUTA, JMPCALL, MOV, MOVKW or
                // MOVKB; in that case the method returns without inserting anything. At pos_atual
                // 0 there is no left neighbour and this check is skipped.
                instr_a_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );

                switch ( instr_a_ant.OpCode )
                {
                    // TIPOS VALIDOS
                    case LADDERDEFS.TOpCode.NULL:
                    case LADDERDEFS.TOpCode.IPAR:
                    case LADDERDEFS.TOpCode.FPAR:
                    case LADDERDEFS.TOpCode.PPAR:
                    case LADDERDEFS.TOpCode.TMRCTD:
                    case LADDERDEFS.TOpCode.CTT:
                    case LADDERDEFS.TOpCode.SEL:
                    case LADDERDEFS.TOpCode.INA:
                        break;

                    // TIPOS INVALIDOS
                    case LADDERDEFS.TOpCode.OUT:
                    case LADDERDEFS.TOpCode.OUTA:
                    case LADDERDEFS.TOpCode.JMPCALL:
                    case LADDERDEFS.TOpCode.MOVKW:
                    case LADDERDEFS.TOpCode.MOVKB:
                    case LADDERDEFS.TOpCode.MOV:
                        return;

                    default:
                        throw new Exception( "INSTR ANTES INSERE??..." );
                }
            }

            // ORC - CASO DE ( (IPAR) X )
            instralvo = Cursor.Instr;

            // With the cursor on an ORC contact, both the target and the insertion point move one
            // slot right, so the insertion is handled as if the cursor were on the item after the
            // ORC.
            if ( instralvo.OpCode == LADDERDEFS.TOpCode.CTT )
            {
                instrcon = (Opc_CTT) instralvo;
                
                if ( instrcon.Tipo == LADDERDEFS.TTipoCTT.ORC )
                {
                    pos_atual++;
                    instralvo = (ObjInstr)linlad.GetInstr( pos_atual );
                }
            }
            
            switch ( instralvo.OpCode )
            {
                // INICIO DE LINHA
                case LADDERDEFS.TOpCode.NULL:
                    // Cursor on a NULL means inserting right after it: pos_atual + 1 is that spot,
                    // and the item currently there is pushed right by the insertion and decides
                    // the new contact's type.
                    instrnull = (Opc_NULL) instralvo;
                    
                    pos_atual += 1;

                    if ( pos_atual < linlad.Count )
                    {
                        instrapos = (ObjInstr)linlad.GetInstr( pos_atual );

                        switch ( instrapos.OpCode )
                        {
                            case LADDERDEFS.TOpCode.NULL:
                                instrnullapos = (Opc_NULL)instrapos;
                                // A NINILIN marker directly after the target NULL is rejected;
                                // otherwise an INILIN target gives LDC and any other NULL gives
                                // ANDC.
                                if ( instrnullapos.Tipo == LADDERDEFS.TTipoNull.NINILIN )
                                {
                                    throw new Exception( "INSTR NULL APOS NOT INILIN..." );
                                }
                                else
                                {
                                    if ( instrnull.Tipo == LADDERDEFS.TTipoNull.INILIN )
                                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                    else
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC; 
                                }
                                break;

                            case LADDERDEFS.TOpCode.CTT:
                                instrcon = (Opc_CTT)instrapos;

                                // The existing contact is pushed right, so the new one takes over
                                // its place: an LDC becomes ANDC and the new contact is LDC, while
                                // an ANDC stays and the new contact is ANDC. Example: NULL, LDC a,
                                // NULL with the cursor at 0 becomes NULL, LDC new, NULL, ANDC a,
                                // NULL.
                                switch ( instrcon.Tipo )
                                {
                                    case LADDERDEFS.TTipoCTT.LDC:
                                        instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                        break;

                                    case LADDERDEFS.TTipoCTT.ANDC:
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    // The pushed ORC becomes ANDC behind the new LDC, and the item
                                    // two slots before the insertion point, just before the target
                                    // NULL, is cast to Opc_PPAR and given IncrORP, so that item
                                    // has to be a PPAR.
                                    case LADDERDEFS.TTipoCTT.ORC:
                                        instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;

                                        PPAR = (Opc_PPAR) linlad.GetInstr( pos_atual - 2 );
                                        PPAR.IncrORP( linlad );
                                        break;
                                }
                                break;

                            // Before a TMRCTD or an OUTA the same INILIN rule as for a following
                            // NULL applies: LDC after an INILIN target, ANDC otherwise.
                            case LADDERDEFS.TOpCode.TMRCTD:
                            case LADDERDEFS.TOpCode.OUTA:
                                if ( instrnull.Tipo == LADDERDEFS.TTipoNull.INILIN )
                                    instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                else
                                    instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;

                            // Inserting just before a PPAR: the instruction before the target NULL
                            // decides. A NULL, an LDC/ANDC contact or an FPAR gives ANDC and an
                            // IPAR gives LDC; an ORC there is turned into LDC, the PPAR two slots
                            // before it gets IncrORP and the new contact is ANDC.
                            case LADDERDEFS.TOpCode.PPAR:
                                // CASO INSERE EM / CTT / //
                                pos_ant = pos_atual - 2;
                                instr_a_ant = (ObjInstr)linlad.GetInstr( pos_ant );

                                switch ( instr_a_ant.OpCode )
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon = (Opc_CTT) instr_a_ant;
                                        
                                        switch ( instrcon.Tipo )
                                        {
                                            case LADDERDEFS.TTipoCTT.LDC:
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                            case LADDERDEFS.TTipoCTT.ORC:
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;

                                                PPAR = (Opc_PPAR) linlad.GetInstr( pos_ant - 2 );
                                                PPAR.IncrORP( linlad );
                                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.IPAR:
                                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                        break;

                                    case LADDERDEFS.TOpCode.FPAR:
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;

                                    default:
                                        throw new Exception( "INSTR ANTES PPAR??..." );
                                }
                                break;

                            // Inserting just before an IPAR. At pos_atual 1 the new contact
                            // becomes the row's first instruction, so Verif_PSP_IPAR runs first
                            // and the search after the parenthesis decides whether an IPAR gets
                            // IncrANDP; the contact is LDC when that search yields a position
                            // above 0 and keeps its initial 0 otherwise.
                            case LADDERDEFS.TOpCode.IPAR:
                                // CASO INSERE CTT(NULL POS IPAR)...
                                if ( pos_atual == 1 )
                                {
                                    // DEFINE PSP
                                    linlad.Verif_PSP_IPAR( pos_atual, linlad );

                                    // PROCURA POS (IPAR) QUE EQUIVALE A INST. POS ATUAL 
                                    pos_ant = linlad.ProcAposIPAR_PPAR( pos_atual + 2, ref fULTMOD_INSTR_APOS_IPAR );
                                    // The search result minus 2 is the position read as an
                                    // Opc_IPAR below; a result of 0 or less skips the ANDP update.
                                    pos_ant -= 2;

                                    if ( pos_ant > 0 )
                                    {
                                        ipar = (Opc_IPAR)linlad.GetInstr( pos_ant );
                                        // ipar.PosPPAR - 2 is the instruction two slots before
                                        // that IPAR's PPAR: an FPAR or an LDC/ANDC contact there
                                        // means IncrANDP, an output-type instruction means no
                                        // change, an ORC or anything else throws.
                                        instr_a_ant = (ObjInstr)linlad.GetInstr( ipar.PosPPAR - 2 );

                                        switch ( instr_a_ant.OpCode )
                                        {
                                            case LADDERDEFS.TOpCode.FPAR:
                                                ipar.IncrANDP( linlad );
                                                break;

                                            case LADDERDEFS.TOpCode.CTT:
                                                instrcon = (Opc_CTT)instr_a_ant;

                                                switch ( instrcon.Tipo )
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        ipar.IncrANDP( linlad );
                                                        break;

                                                    default:
                                                        throw new Exception( "INSTR ANTES FPAR(ORC)??..." );
                                                }
                                                break;

                                            case LADDERDEFS.TOpCode.OUT:
                                            case LADDERDEFS.TOpCode.JMPCALL:
                                            case LADDERDEFS.TOpCode.MOVKW:
                                            case LADDERDEFS.TOpCode.MOVKB:
                                            case LADDERDEFS.TOpCode.MOV:
                                                // INSTR. INICIAL DA LINHA
                                                break;

                                            default:
                                                throw new Exception( "INSTR ANTES FPAR??..." );
                                        }
                                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                    }
                                }
                                else
                                {
                                    // Not at the row start, so the instruction before the target
                                    // NULL decides. After a NULL or a PPAR the following IPAR gets
                                    // IncrANDP and the contact is LDC; after an LDC/ANDC contact,
                                    // an FPAR, a TMRCTD, SEL or INA the contact is ANDC.
                                    instr_a_ant = (ObjInstr)linlad.GetInstr( pos_atual - 2 );
                                    switch ( instr_a_ant.OpCode )
                                    {
                                        case LADDERDEFS.TOpCode.NULL:
                                            ipar = (Opc_IPAR)instrapos;
                                            ipar.IncrANDP( linlad );
                                            instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                            break;

                                        case LADDERDEFS.TOpCode.CTT:
                                            instrcon = (Opc_CTT)instr_a_ant;
                                            switch ( instrcon.Tipo )
                                            {
                                                case LADDERDEFS.TTipoCTT.LDC:
                                                case LADDERDEFS.TTipoCTT.ANDC:
                                                    instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                    break;
                                            }
                                            break;

                                        case LADDERDEFS.TOpCode.PPAR:
                                            ipar = (Opc_IPAR)instrapos;
                                            ipar.IncrANDP( linlad );
                                            instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                            break;

                                        // IPAR before the target NULL and IPAR after it: if
                                        // ProcAntesIPAR_PPAR finds a position above 0 the contact
                                        // is ANDC; otherwise the search after the parenthesis
                                        // locates an IPAR that gets IncrANDP, and that search's
                                        // flag picks LDC (true) or ANDC (false).
                                        case LADDERDEFS.TOpCode.IPAR:
                                            // PROCURA POS DA INSTR. ANTERIOR A (IPAR) QUE EQUIVALE A INST. POS ATUAL 
                                            pos_ant = linlad.ProcAntesIPAR_PPAR( pos_atual - 2, ref fULTMOD_INSTR_APOS_IPAR );

                                            if ( pos_ant > 0 )
                                            { 
                                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC; 
                                            }
                                            else
                                            {
                                                // PROCURA POS DA INSTR. POS (IPAR) QUE EQUIVALE A INST. POS ATUAL 
                                                pos_ant = linlad.ProcAposIPAR_PPAR( pos_atual + 2, ref fULTMOD_INSTR_APOS_IPAR );
                                                pos_ant -= 2;

                                                if ( pos_ant > 0 )
                                                {
                                                    ipar = (Opc_IPAR)linlad.GetInstr( pos_ant );
                                                    ipar.IncrANDP( linlad );
                                                    instr_tipo = fULTMOD_INSTR_APOS_IPAR ? LADDERDEFS.TTipoCTT.LDC : LADDERDEFS.TTipoCTT.ANDC;
                                                }
                                            }
                                            break;

                                        case LADDERDEFS.TOpCode.FPAR:
                                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        case LADDERDEFS.TOpCode.TMRCTD:
                                        case LADDERDEFS.TOpCode.SEL:
                                        case LADDERDEFS.TOpCode.INA:
                                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        default:
                                            throw new Exception("ANTES INSTR IPAR??...");
                                    }
                                }
                                break;
                                
                            // Inserting just before an FPAR: the instruction before the target
                            // NULL must be an ANDC, an ORC or another FPAR, otherwise the method
                            // throws.
                            case LADDERDEFS.TOpCode.FPAR:
                                fpar = (Opc_FPAR)instrapos;
                                
                                // CASO INSERE EM / CTT / //
                                pos_ant = pos_atual - 2;
                                instr_a_ant = (ObjInstr)linlad.GetInstr( pos_ant );
                                switch ( instr_a_ant.OpCode )
                                {
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon = (Opc_CTT)instr_a_ant;
                                        switch ( instrcon.Tipo )
                                        {
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            // The ORC becomes LDC, the new contact is ANDC and
                                            // this FPAR's nORP grows by one; in VerifLinha the
                                            // extra LDC adds 1 and the FPAR now subtracts 1 more,
                                            // so the row's sum is unchanged.
                                            case LADDERDEFS.TTipoCTT.ORC:
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                fpar.nORP++;
                                                break;
                                            default:
                                                throw new Exception("ANTES INSTR FPAR(LDC)??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.FPAR:
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    default:
                                        throw new Exception("ANTES INSTR FPAR??...");
                                }
                                break;

                            // Inserting just before an output-type instruction. Example: NULL,
                            // OUT, NULL with the cursor at 0 gives pos_atual 1, which is not above
                            // 2, so the contact is LDC and the row becomes NULL, LDC, NULL, OUT,
                            // NULL.
                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.JMPCALL:
                            case LADDERDEFS.TOpCode.MOVKW:
                            case LADDERDEFS.TOpCode.MOVKB:
                            case LADDERDEFS.TOpCode.MOV:
                                // INICIO DA LINHA
                                if ( pos_atual > 2 )
                                {
                                    // Further right, the instruction before the target NULL
                                    // decides: after an IPAR, ProcAntesIPAR_PPAR finding a
                                    // position above 0 gives ANDC and otherwise LDC; after a NULL,
                                    // an LDC/ANDC contact, an FPAR, a PPAR, a TMRCTD, SEL or INA
                                    // it is ANDC; an ORC contact throws.
                                    int pos_ant_out = pos_atual - 2;
                                    instr_a_ant = (ObjInstr)linlad.GetInstr( pos_ant_out );

                                    switch ( instr_a_ant.OpCode )
                                    {
                                        case LADDERDEFS.TOpCode.NULL:
                                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        case LADDERDEFS.TOpCode.CTT:
                                            instrcon = (Opc_CTT)instr_a_ant;
                                            switch ( instrcon.Tipo )
                                            {
                                                case LADDERDEFS.TTipoCTT.LDC:
                                                case LADDERDEFS.TTipoCTT.ANDC:
                                                    instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                    break;
                                                default:
                                                    throw new Exception("INSTR ANTES OUT(ORC)??...");
                                            }
                                            break;

                                        case LADDERDEFS.TOpCode.IPAR:
                                            pos_ant = linlad.ProcAntesIPAR_PPAR( pos_ant_out, ref fULTMOD_INSTR_APOS_IPAR );
                                            instr_tipo = ( pos_ant > 0 ? LADDERDEFS.TTipoCTT.ANDC : LADDERDEFS.TTipoCTT.LDC );
                                            break;

                                        case LADDERDEFS.TOpCode.FPAR:
                                        case LADDERDEFS.TOpCode.PPAR:
                                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        case LADDERDEFS.TOpCode.TMRCTD:
                                        case LADDERDEFS.TOpCode.SEL:
                                        case LADDERDEFS.TOpCode.INA:
                                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                            break;

                                        default:
                                            throw new Exception( "INSTR ANTES OUT??..." );
                                    }
                                }
                                else
                                    instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                break;

                            // A contact may not be placed directly before a SEL or an INA; the
                            // method returns without changes.
                            case LADDERDEFS.TOpCode.SEL:
                            case LADDERDEFS.TOpCode.INA:
                                return;

                            default:
                                throw new Exception( "INSTR APOS ??..." );
                        }
                    }
                    else if ( pos_atual == 1 )
                    {
                        // The target NULL is the last item and pos_atual is 1, so the row holds
                        // only its start NULL and the new contact is LDC.
                        instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                    }
                    else
                    {
                        // FINAL DA LINHA
                        instr_a_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );

                        // Target NULL is the last item of a longer row: the item at pos_atual - 1
                        // decides; a NULL, an LDC/ANDC contact or an FPAR gives ANDC, an
                        // output-type instruction returns without changes.
                        switch ( instr_a_ant.OpCode )
                        {
                            case LADDERDEFS.TOpCode.NULL:
                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;
                            case LADDERDEFS.TOpCode.CTT:
                                instrcon = (Opc_CTT)instr_a_ant;
                                switch ( instrcon.Tipo )
                                {
                                    case LADDERDEFS.TTipoCTT.LDC:
                                    case LADDERDEFS.TTipoCTT.ANDC:
                                        instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                }
                                break;
                            case LADDERDEFS.TOpCode.FPAR:
                                instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                break;
                            case LADDERDEFS.TOpCode.OUT:
                            case LADDERDEFS.TOpCode.JMPCALL:
                            case LADDERDEFS.TOpCode.MOVKW:
                            case LADDERDEFS.TOpCode.MOVKB:
                            case LADDERDEFS.TOpCode.MOV:
                                return;

                            default:
                                throw new Exception("INSTR ANTES INS...");
                        }
                    }
                    break;

                // CONTATO
                case LADDERDEFS.TOpCode.CTT:
                    // Cursor on an LDC or ANDC: the new contact goes two slots right, after the
                    // contact and its NULL, as ANDC. Example: NULL, LDC a, NULL with the cursor at
                    // 1 becomes NULL, LDC a, NULL, ANDC new, NULL.
                    instrcon = (Opc_CTT)instralvo;
                    switch ( instrcon.Tipo )
                    {
                        case LADDERDEFS.TTipoCTT.LDC:
                        case LADDERDEFS.TTipoCTT.ANDC:
                            pos_atual += 2;
                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                            break;
                        default:
                            throw new Exception( "INSTR INSERE(ORC)..." );
                    }
                    break;

                // INICIO DE PARENTESE
                case LADDERDEFS.TOpCode.IPAR:
                    // Cursor on an IPAR: the contact goes in front of the instruction two slots
                    // right. If that is an LDC it becomes ANDC, the new contact is LDC and the
                    // FPAR found through PosFPAR gets one more nANDP; in front of a PPAR or an
                    // output-type instruction the contact is LDC.
                    ipar = (Opc_IPAR)instralvo;
                    fpar = (Opc_FPAR)linlad.GetInstr( ipar.PosFPAR );
                    pos_atual += 2;
                    instrapos = (ObjInstr)linlad.GetInstr( pos_atual );

                    switch ( instrapos.OpCode )
                    {
                        case LADDERDEFS.TOpCode.CTT:
                            instrcon = (Opc_CTT)instrapos;
                            switch ( instrcon.Tipo )
                            {
                                case LADDERDEFS.TTipoCTT.ANDC:
                                    instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    break;
                                case LADDERDEFS.TTipoCTT.LDC:
                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                    fpar.nANDP++;
                                    break;
                                default:
                                    throw new Exception( "INSTR ERR APOS IPAR(ORC).." );
                            }
                            break;

                        case LADDERDEFS.TOpCode.PPAR:
                            instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                            break;

                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.JMPCALL:
                        case LADDERDEFS.TOpCode.MOVKW:
                        case LADDERDEFS.TOpCode.MOVKB:
                        case LADDERDEFS.TOpCode.MOV:
                            instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                            break;

                        default:
                            throw new Exception( "INSTR ERR APOS IPAR.." );
                    }
                    break;

                // PARENTESE PARALELO
                case LADDERDEFS.TOpCode.PPAR:
                    // Cursor on a PPAR: the contact goes in front of the instruction two slots
                    // right. An LDC there becomes ANDC behind the new LDC; an ORC also becomes
                    // ANDC and the FPAR's nORP grows by one, which VerifLinha offsets against the
                    // new LDC. In front of an output-type instruction the contact is ANDC.
                    PPAR = (Opc_PPAR)instralvo;
                    fpar = (Opc_FPAR)linlad.GetInstr( PPAR.PosFPAR );
                    pos_atual += 2;
                    instrapos = (ObjInstr)linlad.GetInstr( pos_atual );

                    switch ( instrapos.OpCode )
                    {
                        case LADDERDEFS.TOpCode.CTT:
                            instrcon = (Opc_CTT)instrapos;
                            switch ( instrcon.Tipo )
                            {
                                case LADDERDEFS.TTipoCTT.LDC:
                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                    break;
                                case LADDERDEFS.TTipoCTT.ORC:
                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                    instr_tipo = LADDERDEFS.TTipoCTT.LDC;
                                    fpar.nORP++;
                                    break;
                                default:
                                    throw new Exception( "INSTR ERR APOS PPAR(ANDC)??.." );
                            }
                            break;

                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.JMPCALL:
                        case LADDERDEFS.TOpCode.MOVKW:
                        case LADDERDEFS.TOpCode.MOVKB:
                        case LADDERDEFS.TOpCode.MOV:
                            instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                            break;

                        default:
                            throw new Exception( "INSTR ERR APOS PPAR??.." );
                    }
                    break;

                // FIM DE PARENTESE
                case LADDERDEFS.TOpCode.FPAR:
                    // Cursor on an FPAR: the contact follows the closed group, two slots right, as
                    // ANDC.
                    pos_atual += 2;
                    instr_tipo = LADDERDEFS.TTipoCTT.ANDC;
                    break;

                // With the cursor on any of these items no contact is inserted.
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return;

                default:
                    throw new Exception( "INSTR CURSOR INSERE??.." );
            }

            // TIPO CTT DETERMINADO, EXECUTA COMANDOS
            linlad.InsertInstr( new Opc_CTT( instr_tipo, tipoNANF, endr ), pos_atual );
            // The NULL after the contact keeps the instruction-plus-NULL pairing that Del1Instr
            // and the two-slot steps above rely on; Paralelo then shifts its positions by 2 from
            // pos_atual and the cursor lands on the new contact.
            linlad.InsertInstr( new Opc_NULL(), pos_atual + 1 );

            // DESLOCA INSTRUCOES DE ROTINAS PARALELAS
            Paralelo.AcertaIndices( pos_atual, linlad.Count, 2 );

            // MOVE PARA INSTR INSERIDA
            Cursor.Move( pos_atual );

            // INDICA MODIFICACAO DO PROJETO P/ QUE SEJA SALVO
            falterado = true;
        }

        // ***********************************************************************
        // SAIDA
        
        // INSERE BOBINA
        public void InsereSaida( LinhaLadder linlad, LADDERDEFS.TTipoOUT tipoOUT, int endr )
        {
            // Places an output with type tipoOUT and address endr only where the rules below
            // allow: on the only NULL of an empty row, on the last NULL after a NULL, FPAR or
            // contact, on an FPAR or contact whose NULL is the row's last item, or on the NULL
            // right after a TMRCTD when another NULL follows it. Other cursor positions return
            // without changes and unexpected neighbours throw.
            int pos_atual = Cursor.PosLin;
            int pos_ant, pos_prox;
            ObjInstr instr_atual, instr_ant, instr_prox;

            // VERIFICA SE PODE SER INSERIDO NESTE LOCAL 
            instr_atual = (ObjInstr)linlad.GetInstr( pos_atual );
            switch( instr_atual.OpCode ) 
            { 
                case LADDERDEFS.TOpCode.NULL:
                    // REGRAS: FINAL DA LINHA, ANTES DA INSTRUCAO DEVE SER PERMITIDO
                    if ( pos_atual == linlad.Count - 1 )
                    {
                        // Example: a row holding only its start NULL (Count 1) gets the OUT at
                        // index 1, giving NULL, OUT, NULL.
                        if ( linlad.Count == 1 )
                            pos_ant = pos_atual + 1;
                        else
                        {
                            instr_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );
                            switch ( instr_ant.OpCode )
                            {
                                case LADDERDEFS.TOpCode.NULL:
                                case LADDERDEFS.TOpCode.FPAR:
                                case LADDERDEFS.TOpCode.CTT:
                                    pos_ant = pos_atual + 1;
                                    break;
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                case LADDERDEFS.TOpCode.MOVKW:
                                case LADDERDEFS.TOpCode.MOVKB:
                                case LADDERDEFS.TOpCode.MOV:
                                    return;
                                default:
                                    throw new Exception("INSTR ANTES INSERE OUT(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                    {   // CASO ANTES SEJA TMR, TEM Q TER NULL APOS, OU NAO PODE INSERIR
                        // A NULL that is not last is accepted only right after a TMRCTD; at index
                        // 0 it has no left neighbour and the insert is refused.
                        if ( pos_atual == 0 )
                            return;
                        instr_ant = (ObjInstr)linlad.GetInstr(pos_atual - 1);
                        switch ( instr_ant.OpCode )
                        {
                            // The OUT goes at pos_atual + 1, in front of the item found there, and
                            // only when that item is a NULL.
                            case LADDERDEFS.TOpCode.TMRCTD:
                                pos_prox = pos_atual + 1;
                                instr_prox = (ObjInstr)linlad.GetInstr(pos_prox);
                                if ( instr_prox.OpCode == LADDERDEFS.TOpCode.NULL )
                                    pos_ant = pos_prox;
                                else
                                    return;
                                break;
                            default: return;
                        }
                    }
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.CTT:
                    // Cursor on an FPAR or contact: allowed only when its NULL is the row's last
                    // item, and the OUT goes after that NULL. Example: NULL, LDC, NULL with the
                    // cursor on 1 gives 1 + 1 = Count - 1, so the OUT goes at 3: NULL, LDC, NULL,
                    // OUT, NULL.
                    if ( pos_atual + 1 == linlad.Count - 1 )
                        pos_ant = pos_atual + 2;
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.PPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    return;

                default: throw new Exception( "INSTR CURSOR INSERE OUT ??..." ); 
            }

            // ADICIONA INSTRUCOES
            linlad.InsertInstr( new Opc_OUT( tipoOUT, endr ), pos_ant );
            // As with contacts, a NULL follows the new instruction so the pair can later be
            // removed by Del1Instr.
            linlad.InsertInstr( new Opc_NULL(), pos_ant + 1 );

            // The shift is 2 because two items were inserted starting at pos_ant.
            Paralelo.AcertaIndices( pos_ant, linlad.Count, 2 );

            Cursor.Move( pos_ant );

            falterado = true;
        }

        
                
        // ***********************************************************************
        // JMPCALL
        
        // INSERE INSTRUCAO JMPCALL
        public void InsereJumpCall( LinhaLadder linlad, LADDERDEFS.TJmpCall tipoJmpCall, int endr )
        {
            // Same placement steps as InsereSaida with two differences: a NULL that is not the
            // row's last item is always refused, with no TMRCTD case, and at the row end the item
            // before the last NULL must be an FPAR or a contact, so a NULL there throws.
            int pos_atual = Cursor.PosLin;
            int pos_ant;
            ObjInstr instr_atual, instr_ant;

            // VERIFICA SE PODE SER INSERIDO NESTE LOCAL 
            instr_atual = (ObjInstr)linlad.GetInstr( pos_atual );
            switch( instr_atual.OpCode ) 
            { 
                case LADDERDEFS.TOpCode.NULL:
                    // REGRAS: FINAL DA LINHA, ANTES DA INSTRUCAO DEVE SER PERMITIDO
                    if ( pos_atual == linlad.Count - 1 )
                    {
                        if ( linlad.Count == 1 )
                            pos_ant = pos_atual + 1;
                        else
                        {
                            instr_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );
                            switch ( instr_ant.OpCode )
                            {
                                case LADDERDEFS.TOpCode.FPAR:
                                case LADDERDEFS.TOpCode.CTT:
                                    pos_ant = pos_atual + 1;
                                    break;
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                case LADDERDEFS.TOpCode.MOVKW:
                                case LADDERDEFS.TOpCode.MOVKB:
                                case LADDERDEFS.TOpCode.MOV:
                                    return;
                                default:
                                    throw new Exception("INSTR ANTES INSERE JMPCALL(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else 
                        return;
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.CTT:
                    if ( pos_atual + 1 == linlad.Count - 1 )
                        pos_ant = pos_atual + 2;
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.PPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:
                    return;

                default: throw new Exception( "INSTR CURSOR INSERE JMPCALL ??..." ); 
            }

            // ADICIONA INSTRUCOES
            linlad.InsertInstr( new Opc_JMPCALL(endr, tipoJmpCall, -1), pos_ant );
            // The JMPCALL type chosen here may later be rewritten by VerifLinha into its
            // conditional or plain form, depending on the balance in front of it.
            linlad.InsertInstr( new Opc_NULL(), pos_ant + 1 );

            Paralelo.AcertaIndices( pos_ant, linlad.Count, 2 );
            Cursor.Move( pos_ant );

            falterado = true;
        }
        
                
        // ***********************************************************************
        // UTILIDADES

        // INSERE MOVKW
        public void InsereMovKW( LinhaLadder linlad )
        {
            // Appends an Opc_MOVKW at the row end under the same rules as InsereJumpCall: at the
            // row end the item before the last NULL must be a contact or an FPAR, an OUT or
            // JMPCALL there cancels the insert, and any other item, another move included, throws.
            int pos_atual = Cursor.PosLin;
            int pos_ant;
            ObjInstr instr_atual, instr_ant;

            // VERIFICA SE PODE SER INSERIDO NESTE LOCAL 
            instr_atual = (ObjInstr)linlad.GetInstr( pos_atual );
            switch( instr_atual.OpCode ) 
            { 
                case LADDERDEFS.TOpCode.NULL:
                    // REGRAS: FINAL DA LINHA, ANTES DA INSTRUCAO DEVE SER PERMITIDO
                    if ( pos_atual == linlad.Count - 1 )
                    {
                        if ( linlad.Count == 1 )
                            pos_ant = pos_atual + 1;
                        else
                        {
                            instr_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );
                            switch ( instr_ant.OpCode )
                            {
                                case LADDERDEFS.TOpCode.CTT:
                                case LADDERDEFS.TOpCode.FPAR:
                                    pos_ant = pos_atual + 1;
                                    break;
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                    return;
                                default:
                                    throw new Exception("INSTR ANTES INSERE MOVKW(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.CTT:
                    if ( pos_atual + 1 == linlad.Count - 1 )
                        pos_ant = pos_atual + 2;
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.PPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    return;

                default: throw new Exception( "INSTR CURSOR INSERE MOVKW ??..." ); 
            }

            // ADICIONA INSTRUCOES
            linlad.InsertInstr( new Opc_MOVKW(), pos_ant );
            // Opc_MOVKW is created with its constructor defaults; the constant and the address can
            // be set through AltInstrMOVKW.
            linlad.InsertInstr( new Opc_NULL(), pos_ant + 1 );

            Paralelo.AcertaIndices( pos_ant, linlad.Count, 2 );
            Cursor.Move( pos_ant );

            falterado = true;
        }

        // INSERE MOVKB
        public void InsereMovKB( LinhaLadder linlad )
        {
            // Same rules and steps as InsereMovKW, creating an Opc_MOVKB whose constant and
            // address can be set through AltInstrMOVKB.
            int pos_atual = Cursor.PosLin;
            int pos_ant;
            ObjInstr instr_atual, instr_ant;

            // VERIFICA SE PODE SER INSERIDO NESTE LOCAL 
            instr_atual = (ObjInstr)linlad.GetInstr( pos_atual );
            switch( instr_atual.OpCode ) 
            { 
                case LADDERDEFS.TOpCode.NULL:
                    // REGRAS: FINAL DA LINHA, ANTES DA INSTRUCAO DEVE SER PERMITIDO
                    if ( pos_atual == linlad.Count - 1 )
                    {
                        if ( linlad.Count == 1 )
                            pos_ant = pos_atual + 1;
                        else
                        {
                            instr_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );
                            switch ( instr_ant.OpCode )
                            {
                                case LADDERDEFS.TOpCode.CTT:
                                case LADDERDEFS.TOpCode.FPAR:
                                    pos_ant = pos_atual + 1;
                                    break;
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                    return;
                                default:
                                    throw new Exception("INSTR ANTES INSERE MOVK(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.CTT:
                    if ( pos_atual + 1 == linlad.Count - 1 )
                        pos_ant = pos_atual + 2;
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.PPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                    return;

                default: throw new Exception( "INSTR CURSOR INSERE MOVK ??..." ); 
            }

            // ADICIONA INSTRUCOES
            linlad.InsertInstr( new Opc_MOVKB(), pos_ant );
            linlad.InsertInstr( new Opc_NULL(), pos_ant + 1 );

            Paralelo.AcertaIndices( pos_ant, linlad.Count, 2 );
            Cursor.Move( pos_ant );

            falterado = true;
        }

        // INSERE MOV
        public void InsereMov( LinhaLadder linlad )
        {
            // Same rules and steps as InsereMovKW, creating an Opc_MOV whose source and
            // destination can be set through AltInstrMOV.
            int pos_atual = Cursor.PosLin;
            int pos_ant;
            ObjInstr instr_atual, instr_ant;

            // VERIFICA SE PODE SER INSERIDO NESTE LOCAL 
            instr_atual = (ObjInstr)linlad.GetInstr( pos_atual );
            switch( instr_atual.OpCode ) 
            { 
                case LADDERDEFS.TOpCode.NULL:
                    // REGRAS: FINAL DA LINHA, ANTES DA INSTRUCAO DEVE SER PERMITIDO
                    if ( pos_atual == linlad.Count - 1 )
                    {
                        if ( linlad.Count == 1 )
                            pos_ant = pos_atual + 1;
                        else
                        {
                            instr_ant = (ObjInstr)linlad.GetInstr( pos_atual - 1 );
                            switch ( instr_ant.OpCode )
                            {
                                case LADDERDEFS.TOpCode.CTT:
                                case LADDERDEFS.TOpCode.FPAR:
                                    pos_ant = pos_atual + 1;
                                    break;
                                case LADDERDEFS.TOpCode.OUT:
                                case LADDERDEFS.TOpCode.JMPCALL:
                                    return;
                                default:
                                    throw new Exception("INSTR ANTES INSERE MOVK(FINAL DA LINHA) ??...");
                            }
                        }
                    }
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                case LADDERDEFS.TOpCode.CTT:
                    if ( pos_atual + 1 == linlad.Count - 1 )
                        pos_ant = pos_atual + 2;
                    else
                        return;
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                case LADDERDEFS.TOpCode.PPAR:
                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    return;

                default: throw new Exception( "INSTR CURSOR INSERE MOV ??..." ); 
            }

            // ADICIONA INSTRUCOES
            linlad.InsertInstr( new Opc_MOV(), pos_ant );
            linlad.InsertInstr( new Opc_NULL(), pos_ant + 1 );

            Paralelo.AcertaIndices( pos_ant, linlad.Count, 2 );
            Cursor.Move( pos_ant );

            falterado = true;
        }

        
        // ***********************************************************************
        // INSTRUCOES PARALELAS
        
        // OPERADOR PARALELO, COLOCA INICIO OU FIM
        public void InsereParalelo( int endr)
        {
            // Depending on Paralelo.fAtivo, each call either runs FimParalelo with the cursor and
            // endr, or IniParalelo with the cursor. When fAtivo is false after that call, the
            // cursor is moved to its own position again and fDesFimPar is set to true. The
            // modified flag is set in both cases.
            if ( Paralelo.fAtivo )
                Paralelo.FimParalelo( Cursor, endr);
            else
                Paralelo.IniParalelo( Cursor);

            if (!Paralelo.fAtivo)
            {
                Cursor.Move(Cursor.PosLin);
                fDesFimPar = true; 
            }
            falterado = true;
        }

        // ***********************************************************************
        // DELECAO DE INSTRUCOES

        // APAGA 2 INSTRUCOES: ATUAL E A SEGUINTE
        private void Del1Instr( LinhaLadder linlad, int del_pos )
        {
            // The NULL at del_pos + 1 is removed first: removing del_pos first would shift the
            // NULL down to del_pos and the second call would take out the item after it instead.
            // Paralelo's stored positions are then shifted by -2 from del_pos.
            linlad.RemoveInstr( del_pos + 1 );
            linlad.RemoveInstr( del_pos );
            Paralelo.AcertaIndices( del_pos, linlad.Count, -2 );
        }

        // VERIFICA INSTRUCAO ANTES DA INST. POS PPAR, COLOCA = ANDC OU ORC
        private void VerifInstrPosAntesPPAR( LinhaLadder linlad, int posPPAR )
        {
            // Called from the ORC delete to recompute the type of the contact two slots left of
            // posPPAR, and in one case the first LDC after the group's IPAR. Only a contact there
            // is worked on: an ANDC may turn that first LDC into ANDC, an LDC may itself become
            // ANDC or ORC, an ORC is left alone. An IPAR or FPAR there changes nothing and any
            // other item throws.
            Opc_PPAR  ppar = (Opc_PPAR)linlad.GetInstr( posPPAR );
            Opc_FPAR  fpar = (Opc_FPAR)linlad.GetInstr( ppar.PosFPAR );
            ObjInstr instr_atual, instr_ant, instr_antppar;
            Opc_CTT instrcon, instrcon1;
            int pos_inst_atual = 0, pos_apos = 0, pos_antipar = 0;
            // posant is the instruction slot just left of the PPAR.
            int posant = posPPAR - 2;
            instr_atual = (ObjInstr)linlad.GetInstr( posant );

            switch ( instr_atual.OpCode )
            {
                case LADDERDEFS.TOpCode.CTT:

                    instrcon = (Opc_CTT)instr_atual;
                    switch ( instrcon.Tipo )
                    {
                        case LADDERDEFS.TTipoCTT.ANDC:
                            // fpar.PosIPAR + 2 is the first instruction after the group's IPAR,
                            // and ppar.PosIPAR - 4 is two instruction slots before that IPAR.
                            pos_inst_atual = fpar.PosIPAR + 2;
                            pos_antipar = ppar.PosIPAR - 4;
                            ObjInstr instr_aposipar = (ObjInstr)linlad.GetInstr( pos_inst_atual );

                                switch ( instr_aposipar.OpCode )
                                {
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon1 = (Opc_CTT)instr_aposipar;
                                        switch ( instrcon1.Tipo )
                                        {
                                            case LADDERDEFS.TTipoCTT.LDC:
                                                // The branch's first load becomes series, unless
                                                // a PPAR sits four slots before the IPAR.
                                                if ( pos_antipar > 0 )
                                                {
                                                    ObjInstr instr_antipar = (ObjInstr)linlad.GetInstr( pos_antipar );
                                                    switch ( instr_antipar.OpCode )
                                                    {
                                                        case LADDERDEFS.TOpCode.IPAR:
                                                        case LADDERDEFS.TOpCode.FPAR:
                                                        case LADDERDEFS.TOpCode.CTT:
                                                            instrcon1.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                            break;
                                                        case LADDERDEFS.TOpCode.PPAR:
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES IPAR??...");
                                                    }
                                                }
                                                else
                                                   instrcon1.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                            default:
                                                throw new Exception( "INSTR APOS IPAR(ANDC/ORC)??..." );
                                        }
                                        break;


                                    case LADDERDEFS.TOpCode.IPAR:
                                        break;

                                    default:
                                        throw new Exception( "INSTR APOS IPAR??..." );
                                }
                            break;

                        case LADDERDEFS.TTipoCTT.ORC:
                            break;

                        case LADDERDEFS.TTipoCTT.LDC:
                            // For an LDC before the PPAR, the instruction just before the group's
                            // IPAR decides. It stays LDC after an IPAR or after a NULL that
                            // follows an FPAR or an LDC/ANDC contact; it becomes ANDC after a NULL
                            // that follows an output-type instruction, or after a contact, FPAR,
                            // TMRCTD, SEL or INA; after a PPAR it becomes ORC with DecrORP on that
                            // PPAR when a contact or FPAR precedes the PPAR, and ANDC when an
                            // output-type instruction does.
                            pos_antipar = ppar.PosIPAR - 2;

                            if ( pos_antipar > 0 )
                            {
                                instr_ant = (ObjInstr)linlad.GetInstr( pos_antipar );
                                switch ( instr_ant.OpCode )
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                        // VERIFICA A INST. ANTERIOR AO NULL
                                        pos_apos = pos_antipar - 1;
                                        // pos_antipar - 1, not -2: the NULL found here is checked
                                        // against the item directly before it.
                                        instr_ant = (ObjInstr)linlad.GetInstr(pos_apos);

                                        switch (instr_ant.OpCode)
                                        {
                                            case LADDERDEFS.TOpCode.FPAR:
                                                break;
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrcon = (Opc_CTT)instr_ant;
                                                switch (instrcon.Tipo)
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
                                            case LADDERDEFS.TOpCode.MOVKW:
                                            case LADDERDEFS.TOpCode.MOVKB:
                                            case LADDERDEFS.TOpCode.MOV:
                                                instrcon = (Opc_CTT)instr_atual;
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;
                                            default:
                                                throw new Exception("INSTR ANTES NULL??...");
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon = (Opc_CTT)instr_ant;
                                        switch ( instrcon.Tipo )
                                        {
                                            // ANTES INSTR. PODE SER: ANDC/LDC 
                                            case LADDERDEFS.TTipoCTT.LDC:
                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                instrcon = (Opc_CTT)instr_atual;
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                                break;

                                            default:
                                                throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                        }
                                        break;
                                    case LADDERDEFS.TOpCode.FPAR:
                                        instrcon = (Opc_CTT)instr_atual;
                                        instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                    case LADDERDEFS.TOpCode.SEL:
                                    case LADDERDEFS.TOpCode.INA:
                                        instrcon = (Opc_CTT)instr_atual;
                                        instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
                                        break;
                                    case LADDERDEFS.TOpCode.IPAR:
                                        break;
                                    case LADDERDEFS.TOpCode.PPAR:
                                        // VERIF O QUE EXISTE ANTES DO PPAR
                                        instr_antppar = (ObjInstr)linlad.GetInstr( pos_antipar - 2 );
                                        switch ( instr_antppar.OpCode )
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                            case LADDERDEFS.TOpCode.FPAR:
                                                instrcon = (Opc_CTT)instr_atual;
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;

                                                ppar = (Opc_PPAR)instr_ant;
                                                ppar.DecrORP( linlad );
                                                break;
                                            case LADDERDEFS.TOpCode.OUT:
                                            case LADDERDEFS.TOpCode.JMPCALL:
                                            case LADDERDEFS.TOpCode.MOVKW:
                                            case LADDERDEFS.TOpCode.MOVKB:
                                            case LADDERDEFS.TOpCode.MOV:
                                                instrcon = (Opc_CTT)instr_atual;
                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.ANDC;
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
                case LADDERDEFS.TOpCode.FPAR:
                    break;
                default:
                    throw new Exception("INSTR ANTES PPAR??...");
            }
        }

        // DELETA INSTRUCAO
        public int VerifDeletaInstrucao( LinhaLadder linlad, int lin_atual )
        {
            // Deletes the item under the cursor according to its opcode and returns the active row
            // index, which changes only when the row itself is deleted. A lone start NULL deletes
            // the row; LDC and ANDC contacts are removed with their NULL after neighbour types and
            // counters are adjusted; an ORC leads to Paralelo.Remove being called with the
            // position of the PPAR before it; output-type instructions are simply removed; a PPAR
            // whose branch is empty is unlinked. IPAR, FPAR, TMRCTD, SEL, INA, OUTA and non-empty
            // PPAR branches are left in place.
            int pos_atual = Cursor.PosLin;
            int pos_apos, pos, posi, pos_proc;
            Opc_IPAR ipar;
            Opc_PPAR ppar,ppar1,ppar2;
            Opc_FPAR fpar;
            ObjInstr instr_atual = Cursor.Instr;
            ObjInstr instr, instr_prox, instr2;
            Opc_CTT instrcon, instrcon1, instrcon2, instractlcon;
            Opc_NULL instrnull;
            // Position of the next instruction, two slots right past the cursor item's NULL; the
            // ORC path may move it two further.
            int pos_ativ_2p = pos_atual + 2;
            // Position of the previous instruction, two slots left; it is negative when the cursor
            // is at index 0 or 1, which is why several checks below test posant > 0 first.
            int posant = pos_atual - 2;

            int posini_par;
            bool fULTMOD_INSTR_APOS_IPAR = false;
            // Stays -1 unless the ORC path gets a position back from Paralelo.Remove; at the end
            // it decides whether the cursor steps left.
            int pospar = -1;
            bool fmexipar, fbefdelorc, flipar;
            int pos_antipar, pos_aposipar;

            ObjInstr instria;

            switch ( instr_atual.OpCode ) 
            {
                // NULL SO PODE DELETAR SE FOR ULTIMA INSTR. DA LINHA
                case LADDERDEFS.TOpCode.NULL:
                    // The row is deleted only when this NULL is its sole item; a NULL anywhere
                    // else is left alone. The early return skips the cursor step and the flag at
                    // the end, and DeletaLinha sets the flag itself when it removes the row.
                    if (linlad.Count == 1) 
                        lin_atual = DeletaLinha( lin_atual );
                    return lin_atual;

                // DELETA CTT
                case LADDERDEFS.TOpCode.CTT: 
                    instractlcon = (Opc_CTT)instr_atual;
                    switch ( instractlcon.Tipo )
                    {
                        case LADDERDEFS.TTipoCTT.LDC:
                            // With nothing after the contact's NULL the LDC is simply removed;
                            // otherwise the next instruction, two slots right, is checked and may
                            // have to change.
                            if ( pos_ativ_2p < linlad.Count )
                            {
                                // PEGA INSTR. POSTERIOR A DELETADA
                                instr_prox = (ObjInstr)linlad.GetInstr( pos_ativ_2p );
                                // pos_apos is four slots right of the cursor, the instruction
                                // after the next one; it is read only when a PPAR precedes the
                                // deleted LDC.
                                pos_apos = pos_ativ_2p + 2;

                                switch ( instr_prox.OpCode )
                                {
                                    // FIM DA LINHA
                                    case LADDERDEFS.TOpCode.NULL:
                                        instrnull = (Opc_NULL)instr_prox;
                                        if ( instrnull.Tipo == LADDERDEFS.TTipoNull.NINILIN )
                                            throw new Exception("INSTR NULL APOS !INILIN...");
                                        break;

                                    // VERIFICA SE APOS INSTR. DELETADA EXISTE ALGO
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon = (Opc_CTT)instr_prox;
                                        // The contact after a deleted LDC must be an ANDC, and it
                                        // takes over the LDC role below. Example: NULL, LDC a,
                                        // NULL, ANDC b, NULL, OUT, NULL with the cursor on a
                                        // (index 1) has posant -1, so b becomes LDC and the row
                                        // ends as NULL, LDC b, NULL, OUT, NULL.
                                        if ( instrcon.Tipo != LADDERDEFS.TTipoCTT.ANDC )
                                            throw new Exception("INSTR APOS DELETE(LDC/ORC)??...");

                                        // TORNA A PROXIMA INSTR. INICIAL
                                        if ( posant > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( posant );

                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.NULL:
                                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                    break;
                                                case LADDERDEFS.TOpCode.IPAR:
                                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                    break;

                                                // The deleted LDC opened a branch right after a
                                                // PPAR: when the item after the promoted contact is
                                                // an ANDC, the promoted contact becomes LDC; when it
                                                // is a PPAR or an FPAR, the promoted contact becomes
                                                // ORC instead and that PPAR or FPAR has DecrORP
                                                // called.
                                                case LADDERDEFS.TOpCode.PPAR:
                                                    instr2 = (ObjInstr)linlad.GetInstr( pos_apos );
                                                    switch ( instr2.OpCode )
                                                    {
                                                        case LADDERDEFS.TOpCode.CTT:
                                                            instrcon1 = (Opc_CTT)instr2;
                                                            if ( instrcon1.Tipo != LADDERDEFS.TTipoCTT.ANDC )
                                                                throw new Exception("INSTR APOS ANDC(LDC/ORC)??...");
                                                            instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                            break;

                                                        case LADDERDEFS.TOpCode.PPAR:
                                                            ppar = (Opc_PPAR)instr2;
                                                            // DECREMENTA NUM ORP
                                                            ppar.DecrORP( linlad );
                                                            instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                            break;

                                                        case LADDERDEFS.TOpCode.FPAR:
                                                            fpar = (Opc_FPAR)instr2;
                                                            fpar.DecrORP();
                                                            instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;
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
                                           instrcon.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                        break;
                                                
                                    case LADDERDEFS.TOpCode.IPAR:
                                        // The deleted LDC is followed by an IPAR. pos_proc is the
                                        // position ProcAposIPAR_PPAR finds after it; the loop
                                        // below turns an ANDC found at pos_proc into LDC, then
                                        // follows PosPPAR links from the IPAR through each PPAR,
                                        // lowering positive nPSP values and searching again after
                                        // each PPAR, until a link of 0 or less is reached. A
                                        // search result of 0 or less skips all of this.
                                        pos_proc = linlad.ProcAposIPAR_PPAR( pos_ativ_2p + 2, ref fULTMOD_INSTR_APOS_IPAR );

                                        if ( pos_proc > 0 )
                                        {
                                            // When the search's flag comes back true, the IPAR two
                                            // slots before the found position gets DecrANDP.
                                            if ( fULTMOD_INSTR_APOS_IPAR )
                                            {
                                                ipar = (Opc_IPAR)linlad.GetInstr( pos_proc - 2 );
                                                ipar.DecrANDP( linlad );
                                            }

                                            ipar = (Opc_IPAR)instr_prox;
                                            fmexipar = true;
                                            pos = ipar.PosPPAR;

                                            // Only a positive nPSP is decremented, so the counter
                                            // does not go below zero here; the same guard is used
                                            // for each PPAR in the loop.
                                            if ( ipar.nPSP > 0 )
                                                ipar.nPSP--;

                                            while ( fmexipar )
                                            {
                                                fmexipar = false;
                                                // Only an ANDC at the found position changes, to
                                                // LDC; LDC, ORC and output-type instructions are
                                                // left as they are and anything else throws.
                                                instr = (ObjInstr)linlad.GetInstr( pos_proc );

                                                switch ( instr.OpCode )
                                                {
                                                    case LADDERDEFS.TOpCode.CTT:
                                                        instrcon2 = (Opc_CTT)instr;
                                                        switch ( instrcon2.Tipo )
                                                        {
                                                            case LADDERDEFS.TTipoCTT.LDC:
                                                                break;
                                                            case LADDERDEFS.TTipoCTT.ANDC:
                                                                instrcon2.Tipo = LADDERDEFS.TTipoCTT.LDC;
                                                                break;
                                                            case LADDERDEFS.TTipoCTT.ORC:
                                                                break;
                                                        }
                                                        break;

                                                    case LADDERDEFS.TOpCode.OUT:
                                                    case LADDERDEFS.TOpCode.JMPCALL:
                                                    case LADDERDEFS.TOpCode.MOVKW:
                                                    case LADDERDEFS.TOpCode.MOVKB:
                                                    case LADDERDEFS.TOpCode.MOV:
                                                        break;

                                                    default:
                                                        throw new Exception("INSTR APOS IPAR/PPAR??...");
                                                }

                                                // pos is the next PPAR in the chain; after it is
                                                // read, a PosPPAR of 0 or less ends the loop.
                                                if ( pos > 0 )
                                                {
                                                    // CONTINUA OPERACOES NO PROXIMO PPAR
                                                    pos_proc = linlad.ProcAposIPAR_PPAR( pos + 2, ref fULTMOD_INSTR_APOS_IPAR );
                                                    ppar = (Opc_PPAR)linlad.GetInstr( pos );
                                                    pos = ppar.PosPPAR;
                                                    if ( ppar.nPSP > 0 )
                                                        ppar.nPSP--;
                                                    fmexipar = (pos > 0 ? true : false);
                                                }
                                            }
                                        }
                                        break;
                                            
                                    case LADDERDEFS.TOpCode.PPAR:
                                    case LADDERDEFS.TOpCode.FPAR: 
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                    case LADDERDEFS.TOpCode.OUT:
                                    case LADDERDEFS.TOpCode.JMPCALL:
                                    case LADDERDEFS.TOpCode.MOVKW:
                                    case LADDERDEFS.TOpCode.MOVKB:
                                    case LADDERDEFS.TOpCode.MOV:
                                    case LADDERDEFS.TOpCode.OUTA:
                                        break;
                                            
                                    default:
                                        throw new Exception("INSTR APOS DELETE??...");
                                }
                            }
                            // The removal comes after the neighbours were adjusted, all of which
                            // used positions read before any item moved; Del1Instr then shifts
                            // Paralelo's stored positions by -2.
                            Del1Instr( linlad, pos_atual );
                            break;

                        case LADDERDEFS.TTipoCTT.ANDC:

                            // Deleting an ANDC keeps the series' LDC in place, so following
                            // contacts and output-type instructions need no change; only a
                            // following PPAR or FPAR makes the contact before the deleted one
                            // (posant) change.
                            if ( pos_ativ_2p < linlad.Count )
                            {
                                // PEGA INSTR. POSTERIOR A DELETADA
                                instr_prox = (ObjInstr)linlad.GetInstr( pos_ativ_2p );

                                switch ( instr_prox.OpCode )
                                {
                                    // FIM DA LINHA
                                    case LADDERDEFS.TOpCode.NULL:
                                        instrnull = (Opc_NULL)instr_prox;
                                        if ( instrnull.Tipo == LADDERDEFS.TTipoNull.NINILIN )
                                            throw new Exception("INSTR NULL APOS NOT INILIN...");
                                        break;

                                    // VERIFICA SE APOS INSTR. DELETADA EXISTE ALGO
                                    case LADDERDEFS.TOpCode.CTT:
                                        instrcon = (Opc_CTT)instr_prox;
                                        switch ( instrcon.Tipo )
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
                                        // Next is a PPAR: an LDC just before the deleted contact
                                        // becomes ORC when a PPAR precedes that LDC, with DecrORP
                                        // on that PPAR; after an IPAR it stays LDC, and an ANDC or
                                        // an FPAR before the deleted contact is left alone.
                                        instr = (ObjInstr)linlad.GetInstr( posant );

                                        switch ( instr.OpCode )
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrcon = (Opc_CTT)instr;
                                                switch ( instrcon.Tipo )
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                        instr2 = (ObjInstr)linlad.GetInstr( posant - 2 );
                                                        switch ( instr2.OpCode )
                                                        {
                                                            case LADDERDEFS.TOpCode.IPAR:
                                                                break;

                                                            case LADDERDEFS.TOpCode.PPAR:
                                                                ppar = (Opc_PPAR)instr2;
                                                                ppar.DecrORP( linlad );
                                                                instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                break;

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
                                        // Next is the FPAR closing the group: an LDC before the
                                        // deleted contact becomes ORC and the FPAR gets DecrORP();
                                        // an ANDC, a PPAR or an FPAR there is left as is.
                                        fpar = (Opc_FPAR)instr_prox;
                                        instr = (ObjInstr)linlad.GetInstr( posant );

                                        switch ( instr.OpCode )
                                        {
                                            case LADDERDEFS.TOpCode.CTT:
                                                instrcon = (Opc_CTT)instr;
                                                switch ( instrcon.Tipo )
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                        fpar.DecrORP();
                                                        instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;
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
                                        break;
                                    case LADDERDEFS.TOpCode.JMPCALL:
                                        break;
                                    case LADDERDEFS.TOpCode.MOVKW:
                                        break;
                                    case LADDERDEFS.TOpCode.MOVKB:
                                        break;
                                    case LADDERDEFS.TOpCode.MOV:
                                        break;
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                        break;
                                    case LADDERDEFS.TOpCode.OUTA:
                                        break;

                                    default:
                                        throw new Exception("INSTR APOS DELETE??...");
                                }
                            }
                            Del1Instr( linlad, pos_atual );
                            break;
                        
                        case LADDERDEFS.TTipoCTT.ORC:
                            // An ORC must directly follow its PPAR; anything else throws before
                            // any change is made.
                            instr = (ObjInstr)linlad.GetInstr( posant );

                            if ( instr.OpCode != LADDERDEFS.TOpCode.PPAR )
                                throw new Exception("INSTR ANTES ORC/NORC??...");

                            ppar = (Opc_PPAR)instr;
                            // Positions two slots either side of the IPAR of this PPAR's group; a
                            // pos_antipar of 0 or less makes every check that reads it below be
                            // skipped.
                            pos_antipar = ppar.PosIPAR - 2;   // POS ANTES DO IPAR
                            pos_aposipar = ppar.PosIPAR + 2;  // POS APOS O IPAR
                                
                            if ( pos_ativ_2p < linlad.Count )
                            {
                                // PEGA INSTR. POSTERIOR A DELETADA
                                if ( pos_ativ_2p + 2 < linlad.Count )
                                    pos_ativ_2p += 2;
                                // When another item exists four slots right, that one is examined
                                // instead of the item two slots right; otherwise the item two
                                // slots right is used.
                                instr_prox = (ObjInstr)linlad.GetInstr( pos_ativ_2p );

                                switch ( instr_prox.OpCode )
                                {
                                    case LADDERDEFS.TOpCode.NULL:
                                    case LADDERDEFS.TOpCode.TMRCTD:
                                    case LADDERDEFS.TOpCode.CTT:
                                    case LADDERDEFS.TOpCode.OUTA:
                                        // fbefdelorc becomes true for a NULL, an ANDC contact, a
                                        // TMRCTD or an OUTA and false for an LDC or ORC; only when
                                        // it is true and pos_antipar is above 0 is the contact
                                        // before the PPAR rechecked through
                                        // VerifInstrPosAntesPPAR.
                                        fbefdelorc = false; 

                                        switch ( instr_prox.OpCode )
                                        {
                                            case LADDERDEFS.TOpCode.NULL:
                                                instrnull = (Opc_NULL)instr_prox;
                                                if ( instrnull.Tipo == LADDERDEFS.TTipoNull.NINILIN )
                                                    throw new Exception("INSTR NULL !INILIN...");
                                                fbefdelorc = true;
                                                break;

                                            case LADDERDEFS.TOpCode.CTT:
                                                instrcon = (Opc_CTT)instr_prox;
                                                switch ( instrcon.Tipo )
                                                {
                                                    case LADDERDEFS.TTipoCTT.LDC:
                                                    case LADDERDEFS.TTipoCTT.ORC:
                                                        fbefdelorc = false;
                                                        break;
                                                    case LADDERDEFS.TTipoCTT.ANDC:
                                                        fbefdelorc = true;
                                                        break;
                                                }
                                                break;

                                            case LADDERDEFS.TOpCode.TMRCTD:
                                            case LADDERDEFS.TOpCode.OUTA:
                                                fbefdelorc = true;
                                                break;
                                        }

                                        // The item before the IPAR decides: a NULL triggers the
                                        // recheck only when an output-type instruction stands
                                        // before it; an LDC/ANDC contact, an FPAR, a TMRCTD, SEL
                                        // or INA trigger it; an IPAR or PPAR does not; an ORC
                                        // throws.
                                        if ( fbefdelorc == true && pos_antipar > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( pos_antipar );
                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.NULL:
                                                    instr = (ObjInstr)linlad.GetInstr( pos_antipar - 1 );
                                                    
                                                    switch ( instr.OpCode )
                                                    {
                                                        case LADDERDEFS.TOpCode.FPAR:
                                                        case LADDERDEFS.TOpCode.CTT:
                                                            break;
                                                        case LADDERDEFS.TOpCode.OUT:
                                                        case LADDERDEFS.TOpCode.JMPCALL:
                                                        case LADDERDEFS.TOpCode.MOVKW:
                                                        case LADDERDEFS.TOpCode.MOVKB:
                                                        case LADDERDEFS.TOpCode.MOV:
                                                            VerifInstrPosAntesPPAR( linlad, posant );
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES NULL IPAR??...");
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instrcon = (Opc_CTT)instria;
                                                    switch ( instrcon.Tipo )
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                            VerifInstrPosAntesPPAR( linlad, posant );
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.FPAR:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                case LADDERDEFS.TOpCode.IPAR:
                                                case LADDERDEFS.TOpCode.PPAR:
                                                    break;
                                                case LADDERDEFS.TOpCode.TMRCTD:
                                                case LADDERDEFS.TOpCode.SEL:
                                                case LADDERDEFS.TOpCode.INA:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                default:
                                                    throw new Exception("INSTR ANTES IPAR??...");
                                            }
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.OUT:
                                    case LADDERDEFS.TOpCode.JMPCALL:
                                    case LADDERDEFS.TOpCode.MOVKW:
                                    case LADDERDEFS.TOpCode.MOVKB:
                                    case LADDERDEFS.TOpCode.MOV:
                                        // Next is an output-type instruction: every accepted item
                                        // before the IPAR triggers the recheck, while an ORC
                                        // contact or an unlisted item there throws.
                                        if ( pos_antipar > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( pos_antipar );
                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.NULL:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instrcon = (Opc_CTT)instria;
                                                    switch ( instrcon.Tipo )
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                            VerifInstrPosAntesPPAR( linlad, posant );
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.IPAR:
                                                case LADDERDEFS.TOpCode.FPAR:
                                                case LADDERDEFS.TOpCode.PPAR:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                case LADDERDEFS.TOpCode.TMRCTD:
                                                case LADDERDEFS.TOpCode.SEL:
                                                case LADDERDEFS.TOpCode.INA:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                default:
                                                    throw new Exception("INSTR ANTES IPAR??...");
                                            }
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.IPAR:
                                        // Next is an IPAR: the recheck runs after an LDC/ANDC
                                        // contact, an IPAR or an FPAR before this group's IPAR,
                                        // and is skipped after a NULL, a PPAR, a TMRCTD, SEL or
                                        // INA.
                                        if ( pos_antipar > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( pos_antipar );
                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.NULL:
                                                    break;
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instrcon = (Opc_CTT)instria;
                                                    switch ( instrcon.Tipo )
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                            VerifInstrPosAntesPPAR( linlad, posant );
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.IPAR:
                                                case LADDERDEFS.TOpCode.FPAR:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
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

                                    case LADDERDEFS.TOpCode.PPAR:
                                        // Next is a PPAR: the recheck runs after an LDC/ANDC
                                        // contact, an FPAR or a PPAR before the IPAR and is
                                        // skipped after an IPAR; any other item there throws.
                                        if ( pos_antipar > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( pos_antipar );
                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instrcon = (Opc_CTT)instria;
                                                    switch ( instrcon.Tipo )
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                        case LADDERDEFS.TTipoCTT.ANDC:
                                                            VerifInstrPosAntesPPAR( linlad, posant );
                                                            break;
                                                        default:
                                                            throw new Exception("INSTR ANTES IPAR(ORC)??...");
                                                    }
                                                    break;
                                                case LADDERDEFS.TOpCode.IPAR:
                                                    break;
                                                case LADDERDEFS.TOpCode.FPAR:
                                                case LADDERDEFS.TOpCode.PPAR:
                                                    VerifInstrPosAntesPPAR( linlad, posant );
                                                    break;
                                                default:
                                                    throw new Exception("INSTR ANTES IPAR??...");
                                            }
                                        }
                                        break;

                                    case LADDERDEFS.TOpCode.FPAR:
                                        // Next is an FPAR: the recheck always runs first. Then,
                                        // when the item before the IPAR is an LDC and the item
                                        // after the IPAR is a PPAR, that LDC becomes ORC and the
                                        // PPAR two slots before it gets DecrORP.
                                        VerifInstrPosAntesPPAR( linlad, posant );
                                        if ( pos_antipar > 0 )
                                        {
                                            instria = (ObjInstr)linlad.GetInstr( pos_antipar );
                                            switch ( instria.OpCode )
                                            {
                                                case LADDERDEFS.TOpCode.CTT:
                                                    instrcon = (Opc_CTT)instria;
                                                    switch ( instrcon.Tipo )
                                                    {
                                                        case LADDERDEFS.TTipoCTT.LDC:
                                                            instr2 = (ObjInstr)linlad.GetInstr( pos_aposipar );
                                                            switch ( instr2.OpCode )
                                                            {
                                                                case LADDERDEFS.TOpCode.CTT:
                                                                    break;
                                                                case LADDERDEFS.TOpCode.IPAR:
                                                                    break;
                                                                case LADDERDEFS.TOpCode.PPAR:
                                                                    instrcon.Tipo = LADDERDEFS.TTipoCTT.ORC;
                                                                    ppar = (Opc_PPAR)linlad.GetInstr( pos_antipar - 2 );
                                                                    ppar.DecrORP( linlad );
                                                                    break;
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

                            // DELETA '->' APAGANDO FPAR TB.
                            pospar = this.Paralelo.Remove( posant );
                            // Paralelo.Remove receives the position of the PPAR before the ORC; a
                            // non-negative result becomes the cursor position, sets fDesFimPar and
                            // keeps the final MoveLeft from running.
                            if ( pospar >= 0 )
                            {
                                this.Cursor.Move( pospar );
                                this.fDesFimPar = true;
                            }
                            break;
                    }
                    break;

                case LADDERDEFS.TOpCode.OUT:
                case LADDERDEFS.TOpCode.JMPCALL:
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    // Output-type instructions have no neighbour types to recompute; they are
                    // removed together with their NULL.
                    Del1Instr( linlad, pos_atual );
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                    // IPAR, FPAR and the block items TMRCTD, SEL, INA and OUTA are not deleted
                    // here; these cases return without touching the cursor or the modified flag.
                    return lin_atual;

                case LADDERDEFS.TOpCode.PPAR:
                    ppar = (Opc_PPAR)instr_atual;

                    // A PPAR can be deleted only when an FPAR or the next PPAR follows it, so the
                    // row is empty; rows that still hold a contact or an output are left alone.
                    instr_prox = (ObjInstr)linlad.GetInstr( pos_ativ_2p );
                    switch ( instr_prox.OpCode )
                    {
                        case LADDERDEFS.TOpCode.FPAR:
                        case LADDERDEFS.TOpCode.PPAR:
                            break;

                        case LADDERDEFS.TOpCode.CTT:
                            return lin_atual;

                        case LADDERDEFS.TOpCode.JMPCALL:
                        case LADDERDEFS.TOpCode.OUT:
                        case LADDERDEFS.TOpCode.MOVKW:
                        case LADDERDEFS.TOpCode.MOVKB:
                        case LADDERDEFS.TOpCode.MOV:
                            return lin_atual;

                        default:
                            throw new Exception( "INSTR APOS DELETE PPAR??..." );
                    }

                    // The PPARs of one group are linked both ways: PosPPAI points to the previous
                    // PPAR, PosPPAR to the next, and a value of 0 or less means there is none;
                    // PosIPAR points to the group's IPAR. The steps below take this PPAR out of
                    // that chain by joining its neighbours.
                    posi = ppar.PosIPAR;
                    pos = ppar.PosPPAI;
                    posini_par = ppar.PosPPAR;
                    flipar = false;
                    
                    if ( pos > 0 )
                    {
                        ppar1 = (Opc_PPAR)linlad.GetInstr( pos );
                        
                        // The previous PPAR now links to the next one; with no next, the previous
                        // becomes the last in the chain, its nPSP drops by one and RESParalelo is
                        // called on it.
                        if ( posini_par > 0 )
                            ppar1.PosPPAR = posini_par;
                        else
                        {
                            ppar1.PosPPAR = -1;
                            ppar1.nPSP--;
                            ppar1.RESParalelo();
                        }

                        flipar = true;
                    }

                    // The next PPAR links back to the previous one; when there is no previous
                    // PPAR, the next one becomes the first, taking over PosIPAR, and the IPAR's
                    // PosPPAR is pointed at it.
                    if ( posini_par > 0 )
                    {
                        ppar2 = (Opc_PPAR)linlad.GetInstr( posini_par );

                        ppar2.PosPPAI = pos;
                        if ( pos <= 0 )
                        {
                            ppar2.PosIPAR = posi;
                            ((Opc_IPAR)linlad.GetInstr( posi )).PosPPAR = posini_par;
                        }

                        flipar = true;
                    }
                    
                    // flipar stays false only when this PPAR had neither a previous nor a next
                    // PPAR; then the item after it and, further below, the IPAR at ppar.PosIPAR
                    // are deleted as well. pos_ativ_2p is removed before pos_atual so the higher
                    // position is taken out first.
                    if ( !flipar )
                        Del1Instr( linlad, pos_ativ_2p );

                    Del1Instr( linlad, pos_atual );

                    // DELETA IPAR...
                    if ( !flipar )
                        Del1Instr( linlad, ppar.PosIPAR );
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                    return lin_atual;

                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.SEL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return lin_atual;

                default:
                    throw new Exception( "INSTR DELETE??..." );
            }

            // After a deletion that reached this point the cursor steps left; when the ORC path
            // already placed it through pospar, it stays where it is.
            if ( pospar < 0 )
            this.Cursor.MoveLeft();

            // Set for every deletion that got past the switch, including the PPAR, contact and
            // output-type cases.
            falterado = true;

            return lin_atual;
        }
        
        // ****************************************************************
        // BLOCOS NOVOS
        public void InsereTimer(LinhaLadder linlad, LADDERDEFS.TTmrCtd tipoTimer, int endr, int preset, int efetivo)
        {
            // Inserts a fixed block at indices 1 to 12 after the row's start NULL, without reading
            // Cursor.PosLin: 1 LDC, 2 NULL, 3 NULL(INILIN), 4 LDC, 5 NULL, 6 TMRCTD, 7
            // NULL(INILIN), 8 OUT, 9 NULL, 10 NULL(INILIN), 11 OUT, 12 NULL. Items already after
            // index 0 end up after index 12. Contacts and outputs are created with address -1 and
            // the outputs with type INDEF; they can be changed through AltInstrCTT and
            // AltInstrOUT.
            linlad.InsertInstr( new Opc_CTT( LADDERDEFS.TTipoCTT.LDC, -1 ), 1 );    // NEXT1 - TIMER
            linlad.InsertInstr( new Opc_NULL(), 2 );    //  # - COLA SAIDA

            // REFERENCIA SAIDA - NEXT
            linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ), 3 );    // NORMAL

            // MEIO...SAIDA/!SAIDA+TIMER MUDA ESTADO
            linlad.InsertInstr( new Opc_CTT( LADDERDEFS.TTipoCTT.LDC, -1 ),    4);         // SAIDA 
            linlad.InsertInstr( new Opc_NULL(), 5 );

            // TIMER
            linlad.InsertInstr( new Opc_TMRCTD( endr, tipoTimer, preset, efetivo ), 6 );    // TIMER
            linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ), 7);

            // SAIDA INDEFINIDA
            linlad.InsertInstr( new Opc_OUT( LADDERDEFS.TTipoOUT.INDEF, -1 ), 8 );  // #
            linlad.InsertInstr( new Opc_NULL(),9 );

            // FIM SAIDA
            linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ),10 );       // FIM       
            linlad.InsertInstr( new Opc_OUT( LADDERDEFS.TTipoOUT.INDEF, -1 ),11 );   // SAIDA
            linlad.InsertInstr( new Opc_NULL(),12 );                                 // FIM SAIDA

            // The cursor ends on the TMRCTD at index 6, whose address, type, preset and effective
            // value were given by the caller.
            Cursor.Move( 6 );                                                        // TMRCTD
            falterado = true;
        }

        /// <summary>
        /// Inserts a SEL at index 1 and then, for each pole, NULL(INILIN), OUT(INDEF, -1), NULL.
        /// Example with numPolos 2: 1 SEL, 2 INILIN, 3 OUT, 4 NULL, 5 INILIN, 6 OUT, 7 NULL, so 1 +
        /// 3 × numPolos items in all; a numPolos of 0 or less inserts only the SEL. The cursor ends
        /// on the SEL.
        /// </summary>
        public void InsereSeletora(LinhaLadder linlad, int numPolos, int endr)
        {
            // MOVE PARA POLO 1 DA SELETORA
            linlad.InsertInstr( new Opc_SEL( numPolos, endr), 1);
            int n=2;  // NEXT + SEL
            for ( int i = 1; i <= numPolos; i++ )
            {
                linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ), n);
                n++;
                linlad.InsertInstr( new Opc_OUT( LADDERDEFS.TTipoOUT.INDEF, -1 ), n);
                n++;
                linlad.InsertInstr( new Opc_NULL(), n);
                n++;
            }
            // The outputs keep address -1 and type INDEF until changed through AltInstrOUT.
            Cursor.Move( 1);
            falterado = true;
        }
        
        // INSERE ENTRADA ANALOGICA
        public void InsereEntrAnalog(LinhaLadder linlad, int numEntr, int endr)
        {
            // Same layout as InsereSeletora with an Opc_INA at index 1 and one NULL(INILIN),
            // OUT(INDEF, -1), NULL triple per input; example with numEntr 1: 1 INA, 2 INILIN, 3
            // OUT, 4 NULL. The cursor ends on the INA.
            linlad.InsertInstr( new Opc_INA( numEntr, endr), 1);
            int n=2;  // NEXT + INA
            for ( int i = 1; i <= numEntr; i++ )
            {
                linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ), n);
                n++;
                linlad.InsertInstr( new Opc_OUT( LADDERDEFS.TTipoOUT.INDEF, -1 ), n);
                n++;
                linlad.InsertInstr( new Opc_NULL(), n);
                n++;
            }
            Cursor.Move( 1);
            falterado = true;
        }

        // INSERE SAIDA ANALOGICA
        public void InsereSaidaAnalog(LinhaLadder linlad, int numSaida, int endr )
        {
            // Builds numSaida LDC contacts with address -1, each followed by a NULL and separated
            // by NULL(INILIN), then the OUTA and its NULL. Example with numSaida 2: 1 LDC, 2 NULL,
            // 3 INILIN, 4 LDC, 5 NULL, 6 OUTA, 7 NULL, and the cursor ends on the OUTA at 6;
            // numSaida 1 gives LDC at 1 and OUTA at 3.
            int n=1;
            for ( int i = 1; i <= numSaida; i++ )
            {
                linlad.InsertInstr( new Opc_CTT( LADDERDEFS.TTipoCTT.LDC, -1 ), n);
                n++;
                linlad.InsertInstr( new Opc_NULL(), n);
                n++;
                // No INILIN after the last contact, so the OUTA directly follows the last
                // contact's NULL.
                if ( i < numSaida )
                {
                    linlad.InsertInstr( new Opc_NULL( LADDERDEFS.TTipoNull.INILIN ), n);
                    n++;
                }
            }
            // n is the next free index once the loop ends; with numSaida 0 or less the loop adds
            // nothing and the OUTA lands at index 1.
            linlad.InsertInstr( new Opc_OUTA( numSaida, endr), n);
            linlad.InsertInstr( new Opc_NULL(), n+1);
            Cursor.Move( n );
            falterado = true;
        }

        /// <summary>
        /// Hit test: returns the index of the first item, NULL slots included, whose CursorRect
        /// contains the point (px, py), or -1 when none does. The point becomes a 1x1 Rectangle so
        /// Rectangle.IntersectsWith applies, which holds when rect.X &lt;= px &lt; rect.Right and
        /// likewise for y; when rectangles overlap the lowest index wins, and an empty row returns
        /// -1.
        /// </summary>
        public int ProcInstrPos(LinhaLadder linlad, int px, int py)
        {
            int npos = linlad.Count - 1;

            // PARA ELIMINAR PASSAGENS DE INT para O SHORT DA FUNCAO 
            Rectangle rect = new Rectangle(px, py, 1, 1);
            Rectangle rectinstr;

            for (int i = 0; i <= npos; i++)
            {
                ObjInstr instr = (ObjInstr)linlad.GetInstr(i);
                rectinstr = instr.CursorRect;
                if (rectinstr.IntersectsWith(rect))
                    return i;
            }
            return -1;
        }

        // ALTERAR INSTR
        /// <summary>
        /// Altera a instrução de contato especificada pela variável pinstrCTT de acordo com os parâmetros.
        /// </summary>
        public void AltInstrCTT( LinhaLadder linlad, int pinstrCTT, int endr, LADDERDEFS.TCTTNANF v_NANF)
        {
            // The item at pinstrCTT must be an Opc_CTT, otherwise the cast throws
            // InvalidCastException. Each field is written and the modified flag set only when the
            // new value differs, so passing the current values leaves fAlterado as it was. The
            // contact's LDC/ANDC/ORC type is not touched here.
            Opc_CTT instrctt = (Opc_CTT)linlad.GetInstr(pinstrCTT);

            if (instrctt.Endr != endr)
            {
                instrctt.Endr = endr;
                falterado = true;
            }

            if (instrctt.NANF != v_NANF)
            {
                instrctt.NANF = v_NANF;
                falterado = true;
            }
        }

        /// <summary>
        /// Altera a instrução de contato especificada pela variável pinstrCTT de acordo com os parâmetros.
        /// </summary>
        public void AltInstrCTT( LinhaLadder linlad, int pinstrCTT, int endr)
        {
            // Address-only form of the same change: NANF and type stay as they are, and the flag
            // is set only when the address differs.
            Opc_CTT instrctt = (Opc_CTT)linlad.GetInstr( pinstrCTT );

            if (instrctt.Endr != endr)
            {
                instrctt.Endr = endr;
                falterado = true;
            }
        }
        /// <summary>
        /// Altera a instrução de saída especificada pela variável pinstrOUT de acordo com os parâmetros.
        /// </summary>
        public void AltInstrOUT( LinhaLadder linlad, int pinstrOUT, int endr, LADDERDEFS.TTipoOUT t_out)
        {
            // The item at pinstrOUT must be an Opc_OUT; address and output type are each written,
            // and the flag set, only on an actual change.
            Opc_OUT instrout = (Opc_OUT)linlad.GetInstr(pinstrOUT);
            if (instrout.Endr != endr)
            {
                instrout.Endr = endr;
                falterado = true;
            }

            if (instrout.Tipo != t_out)
            {
                instrout.Tipo = t_out;
                falterado = true;
            }
        }

        /// <summary>
        /// Address-only form for an output; the type keeps its current value, for example the INDEF
        /// given by the block inserts.
        /// </summary>
        public void AltInstrOUT( LinhaLadder linlad, int pinstrOUT, int endr)
        {
            Opc_OUT instrout = (Opc_OUT)linlad.GetInstr(pinstrOUT);
            if (instrout.Endr != endr)
            {
                instrout.Endr = endr;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrTMRCTD must be an Opc_TMRCTD; address, type, preset and effective
        /// value are compared one by one and only differing ones are written and flagged.
        /// </summary>
        public void AltInstrTMRCTD( LinhaLadder linlad, int pinstrTMRCTD, int endr, LADDERDEFS.TTmrCtd t_TMRCTD, int preset, int efetivo)
        {
            Opc_TMRCTD instrtmrctd = (Opc_TMRCTD)linlad.GetInstr(pinstrTMRCTD);
            if (instrtmrctd.Endr != endr)
            {
                instrtmrctd.Endr = endr;
                falterado = true;
            }

            if (instrtmrctd.Tipo != t_TMRCTD)
            {
                instrtmrctd.Tipo = t_TMRCTD;
                falterado = true;
            }

            if (instrtmrctd.Preset != preset)
            {
                instrtmrctd.Preset = preset;
                falterado = true;
            }

            if (instrtmrctd.Efetivo != efetivo)
            {
                instrtmrctd.Efetivo = efetivo;
                falterado = true;
            }
        }

        /// <summary>
        /// Address-only form for a timer; type, preset and effective value are left unchanged.
        /// </summary>
        public void AltInstrTMRCTD( LinhaLadder linlad, int pinstrTMRCTD, int endr)
        {
            Opc_TMRCTD instrtmrctd = (Opc_TMRCTD)linlad.GetInstr(pinstrTMRCTD);
            if (instrtmrctd.Endr != endr)
            {
                instrtmrctd.Endr = endr;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrSEL must be an Opc_SEL; address and pSel are each written, and the
        /// flag set, only when they differ.
        /// </summary>
        public void AltInstrSEL( LinhaLadder linlad, int pinstrSEL, int endr, int psel)
        {
            Opc_SEL instrsel = (Opc_SEL)linlad.GetInstr(pinstrSEL);
            if (instrsel.Endr != endr)
            {
                instrsel.Endr = endr;
                falterado = true;
            }

            if (instrsel.pSel != psel)
            {
                instrsel.pSel = psel;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrINA must be an Opc_INA; only its address can be changed here, and only
        /// a different value sets the flag.
        /// </summary>
        public void AltInstrINA( LinhaLadder linlad, int pinstrINA, int endr)
        {
            Opc_INA instrina = (Opc_INA)linlad.GetInstr(pinstrINA);
            if (instrina.Endr != endr)
            {
                instrina.Endr = endr;
                falterado = true;
            }
        }

        // ALTERA INST. DE SAIDA ANALOGICA
        public void AltInstrOUTA( LinhaLadder linlad, int pinstrOUTA, int endr)
        {
            // The item at pinstrOUTA must be an Opc_OUTA; only its address changes here, and only
            // a different value sets the flag.
            Opc_OUTA instroua = (Opc_OUTA)linlad.GetInstr(pinstrOUTA);
            if (instroua.Endr != endr)
            {
                instroua.Endr = endr;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrJMPCALL must be an Opc_JMPCALL; the label and the type are each
        /// written on change, and a type set here can still be rewritten between plain and
        /// conditional form by a later VerifLinha.
        /// </summary>
        public void AltInstrJMPCALL( LinhaLadder linlad, int pinstrJMPCALL, int nlabel, LADDERDEFS.TJmpCall t_JMPCALL)
        {
            Opc_JMPCALL instrjmpcall = (Opc_JMPCALL)linlad.GetInstr(pinstrJMPCALL);
            if (instrjmpcall.nLabel != nlabel)
            {
                instrjmpcall.nLabel = nlabel;
                falterado = true;
            }

            if (instrjmpcall.Tipo != t_JMPCALL)
            {
                instrjmpcall.Tipo = t_JMPCALL;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrMOVKW must be an Opc_MOVKW; the constant and the address are each
        /// written, and the flag set, only when they differ.
        /// </summary>
        public void AltInstrMOVKW( LinhaLadder linlad, int pinstrMOVKW, int vconst, int endr)
        {
            Opc_MOVKW instrmovkw = (Opc_MOVKW)linlad.GetInstr(pinstrMOVKW);

            if (instrmovkw.Vconst != vconst)
            {
                instrmovkw.Vconst = vconst;
                falterado = true;
            }

            if (instrmovkw.Endr != endr)
            {
                instrmovkw.Endr = endr;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrMOVKB must be an Opc_MOVKB; the constant and the address are each
        /// written, and the flag set, only when they differ.
        /// </summary>
        public void AltInstrMOVKB( LinhaLadder linlad, int pinstrMOVKB, int vconst, int endr)
        {
            Opc_MOVKB instrmovkb = (Opc_MOVKB)linlad.GetInstr(pinstrMOVKB);

            if (instrmovkb.Vconst != vconst)
            {
                instrmovkb.Vconst = vconst;
                falterado = true;
            }

            if (instrmovkb.Endr != endr)
            {
                instrmovkb.Endr = endr;
                falterado = true;
            }
        }

        /// <summary>
        /// The item at pinstrMOV must be an Opc_MOV; source and destination addresses are compared
        /// separately, so changing one leaves the other as it was.
        /// </summary>
        public void AltInstrMOV( LinhaLadder linlad, int pinstrMOV, int endr_orig, int endr_dest)
        {
            Opc_MOV instrmov = (Opc_MOV)linlad.GetInstr(pinstrMOV);

            if (instrmov.EndrOrig != endr_orig)
            {
                instrmov.EndrOrig = endr_orig;
                falterado = true;
            }
            if (instrmov.EndrDest != endr_dest)
            {
                instrmov.EndrDest = endr_dest;
                falterado = true;
            }
        }

        // ALTERA CABECALHO DA LINHA: LABEL E DESCRICAO
        public void AltLinha( LinhaLadder linlad, int nlabel, String descr)
        {
            // Changes the row's label and description; string != compares contents, so assigning
            // an equal description does not mark the project as changed.
            if (linlad.nLabel != nlabel)
            {
                linlad.nLabel = nlabel;
                falterado = true;
            }
            if (linlad.Descr != descr)
            {
                linlad.Descr = descr;
                falterado = true;
            }
        }
    }
}
