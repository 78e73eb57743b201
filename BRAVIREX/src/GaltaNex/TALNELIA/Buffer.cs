/*
 * Builds the byte image sent to or read from the PLC, in a 0x8000-byte array that starts out
 * filled with FFh. Preenche goes through every ladder line of the project and passes each
 * instruction to InsInstr, which picks an encoder. Along the way it records line starts, line
 * labels and ladder entry points, and leaves FFFF placeholders for jumps and calls. VerifJumpCall
 * then patches those placeholders with target addresses. For CPU models with an HMI, Preenche also
 * writes the screen area starting at EndrIHM - MAXBUFFER. Every write goes through InsByte, which
 * advances pos and updates numbytes and endrlast; SalvaArq saves the image to files and
 * MontaBufferArq loads one back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using GaltaNex;
using UTIL;
using LADDER;

namespace GaltaNex.TALNELIA
{
    // Buffer de Download/Upload
    public class Buffer
    {
        // Tamanho do Buffer de Download/Upload
        public const int    MAXBUFFER = 0x8000;

        // Informação de Tabela de Label
        public struct TLabel
        {
            /// <summary>
            /// The same struct serves two lists. In labels and lads, nlabel is the label or ladder
            /// number and endr is its absolute address. In jumps and calls, endr is the buffer
            /// index of the two placeholder bytes to patch.
            /// </summary>
            public int  nlabel;                 // No. da Label
            public int  endr;                   // Endereço Absoluto
        }

        // Constantes Marcadores
        public const int    KENDLADPLC  = 0xAA3F;    // Fim dos Ladders p/ PLC
        /// <summary>
        /// KINITELIHM, KENDTELIHM and KENDTELALRM are written only when the CPU model is neither
        /// CORTESOLDA nor MD30. KENDLADPLC closes ladder 0.
        /// </summary>
        public const int    KINITELIHM  = 0xAACC;    // Inicio da Tela IHM
        public const int    KENDTELIHM  = 0xAA55;    // Fim da Tela IHM
        public const int    KENDTELALRM = 0xAAAA;    // Fim da Lista de Teclas de Alarmes

        /// <summary>
        /// Indexed from 0. The program starts at EndrProg - MAXBUFFER, or EndrProg - 512 for
        /// DALROLIO, and the HMI area starts at EndrIHM - MAXBUFFER.
        /// </summary>
        public byte[]           Buff = new byte[MAXBUFFER];     // Buffer de Dados 
        /// <summary>
        /// Next index InsByte writes to. VerifJumpCall and the screen loop in Preenche move it
        /// temporarily and put it back.
        /// </summary>
        private int             pos;                            // Posicao Atual do Buffer
        /// <summary>
        /// Counts every InsByte call, including fill bytes and overwrites. It is a write count, not
        /// the span of the image.
        /// </summary>
        private int             numbytes;                       // Numero de bytes preenchidos
        /// <summary>
        /// Snapshot of numbytes taken by Preenche before jump and call patching.
        /// </summary>
        private int             numbytesprog;                   // Numero de bytes da Prog
        private int             numbytesihm;                    // Numero de bytes da IHM
        /// <summary>
        /// Highest index written so far, not the most recent one. SalvaArq saves bytes 0 to
        /// endrlast, and Preenche derives numbytesihm from it.
        /// </summary>
        private int             endrlast;                       // Endereco Calculado para esta Inst
        /// <summary>
        /// Start index of each ladder line and each ladder end marker, plus a final end-of-program
        /// entry. SalvaArq prints one DB line per consecutive pair. Limpa does not clear this list;
        /// Preenche clears it itself.
        /// </summary>
        private ArrayList       inilin = new ArrayList();       // Inicio das linhas
        /// <summary>
        /// Line labels with address pos + EndrProg, taken when the labelled line starts. Jumps are
        /// resolved against this list.
        /// </summary>
        private ArrayList       labels = new ArrayList();       // Lista de Labels
        /// <summary>
        /// Entry addresses of ladders whose nLad is not 0. Calls are resolved against this list.
        /// </summary>
        private ArrayList       lads   = new ArrayList();       // Lista de Ladders
        /// <summary>
        /// Pending JMP/JMPC references. Each one holds the label number and the index of its
        /// placeholder.
        /// </summary>
        private ArrayList       jumps  = new ArrayList();       // Lista de Jump certas
        /// <summary>
        /// Pending CALL/CALLC references. Each one holds the ladder number and the index of its
        /// placeholder.
        /// </summary>
        private ArrayList       calls  = new ArrayList();       // Lista de Calls Certas

        // Construtor
        public Buffer()
        {
            // Limpa fills the array with FFh and resets every counter and list except inilin.
            Limpa();
        }

        // Variaveis de leitura e escrita
        public int Pos
        {
            get { return pos; }
            set 
            { 
                // Values outside 0..MAXBUFFER are ignored without any error. MAXBUFFER itself is
                // accepted as an end position.
                if (value >= 0 & value <= MAXBUFFER) pos = value;
            }
        }

        public int EndrLast
        {
            get { return endrlast; }
        }

        public int NumBytes
        {
            get { return numbytes; }
        }

        public int NumBytesProg
        {
            get { return numbytesprog; }
        }

        public int NumBytesIHM
        {
            get { return numbytesihm; }
        }

        // Inserção de um Byte
        public void InsByte(byte valor)
        {
            // endrlast is raised before the write. It therefore stays at the highest index ever
            // written, even after pos has been moved back, as VerifJumpCall does for patches.
            if (endrlast < pos)
                endrlast = pos;
            // There is no bounds check here. Writing at index MAXBUFFER throws
            // IndexOutOfRangeException, and MontaBufferArq relies on that for files larger than
            // the buffer.
            Buff[pos++] = valor;
            numbytes++;
        }

        // Inserção de uma Word (Big Endian)
        public void InsWord (int valor)
        {
            // The high byte goes first, so 0xAA55 is written as AAh then 55h. Only bits 0-15 of
            // valor are kept.
            byte    hi, lo;

            hi = (byte)(valor >> 8);
            lo = (byte)(valor % 256);
            InsByte(hi);
            InsByte(lo);
        }

        // Inserção de uma Word Invertida (Little Endian)
        public void InsWordInv(int valor)
        {
            // The low byte goes first. VerifJumpCall uses this to patch targets, so 0x9012 is
            // stored as 12h 90h.
            byte hi, lo;

            hi = (byte)(valor >> 8);
            lo = (byte)(valor % 256);
            InsByte(lo);
            InsByte(hi);
        }

        // Inserção de Instrução de 4 Bytes
        private void InsInstr4Bytes (ObjInstr instr)
        {
            // Emits four bytes: the address low byte, the opcode with address bits 8-9 in its top
            // two bits, 00h, then the point count. Example: INA at Endr 0x1F0 with 4 points gives
            // F0h 71h 00h 04h, since 31h | 1<<6 = 71h.
            Opc_SEL         selinstr;
            Opc_INA         inainstr;
            Opc_OUTA        outainstr;
            byte            b1 = 0, b2 = 0;
            byte            np = 0;
            byte            nblocos = 0;
            int             endr;

            switch(instr.OpCode)
            {
                case LADDERDEFS.TOpCode.SEL :
                    selinstr = (Opc_SEL)instr;
                    // The point count is truncated to one byte.
                    np = (byte)(selinstr.numPontos);
                    b1 = 0x10;                          // Instrução 10h
                    endr = selinstr.Endr;               // Pega Endereço
                    break;

                case LADDERDEFS.TOpCode.INA :
                    inainstr = (Opc_INA)instr;
                    np = (byte)(inainstr.numPontos);
                    b1 = 0x31;                          // Instrução 31h
                    endr = inainstr.Endr;               // Pega Endereço
                    break;

                case LADDERDEFS.TOpCode.OUTA :
                    outainstr = (Opc_OUTA)instr;
                    np = (byte)(outainstr.numPontos);
                    b1 = 0x32;                          // Instrução 32h
                    endr = outainstr.Endr;              // Pega Endereço
                    break;

                default:
                    endr = 0;
                    break;
            }

            // As in InsInstr2Bytes: bits 8-9 of the address go to nblocos, and a negative address
            // is encoded as block 3 with low byte FFh.
            if (endr >= 0)
            {
                nblocos = (byte)(endr >> 8);
                b2 = (byte)(endr % 256);

            }
            else
            {
                nblocos = 0x3;
                b2 = 0xFF;
            }

            b1 |= (byte)(nblocos << 6);

            InsByte(b2);
            InsByte(b1);
            InsByte(0);
            InsByte(np);
        }

        // Insercao de uma String
        private void InsString(string astr)
        {
            // Writes one byte per character, keeping the low 8 bits of each char. Neither a length
            // nor a terminator is written.
            int     i, strsize;

            strsize = astr.Length;
            for(i=0; i<strsize; i++)
               InsByte((byte)astr[i]);
        }

        // Insere "nbytes" qtde de um certo byte
        private void InsQtdeBytes(int nbytes, byte bt)
        {
            // An nbytes of zero or less writes nothing.
            while(nbytes-- > 0)
                InsByte(bt);
        }

        // Insere no Buffer informacao ate certa posicao
        private void InsAteEndr(int endrfinal, byte bt)
        {
            // Fills up to and including endrfinal; if pos is already past it, nothing is written.
            // Example: pos 3160 with endrfinal 3167 writes 8 bytes.
            while(pos <= endrfinal)
                InsByte(bt);
        }

        // Inserção de Instrução de 2 Bytes
        private void InsInstr2Bytes (ObjInstr instr)
        {
            // Emits two bytes: the address low byte, then the opcode chosen by subtype with
            // address bits 8-9 OR-ed into its top two bits. Example: a CTT LDC NA contact at 0x105
            // gives 05h 4Ah, since 0Ah | 1<<6 = 4Ah. Unknown subtypes throw. An unmatched NANF
            // value leaves the opcode at 00h.
            Opc_CTT     cttinstr;
            Opc_OUT     outinstr;
            Opc_TMRCTD  tmrctdinstr;
            byte        b1 = 0, b2 = 0;
            int         endr = 0;

            switch(instr.OpCode)
            {
                case LADDERDEFS.TOpCode.CTT :
                    cttinstr = (Opc_CTT) instr;
                    switch(cttinstr.Tipo)
                    {
                        case LADDERDEFS.TTipoCTT.LDC :
                            switch (cttinstr.NANF)
                            {
                                case LADDERDEFS.TCTTNANF.NA : b1 = 0x0A; break;
                                case LADDERDEFS.TCTTNANF.NF : b1 = 0x0E; break;
                            }
                            break;
                        case LADDERDEFS.TTipoCTT.ANDC :
                            switch (cttinstr.NANF)
                            {
                                case LADDERDEFS.TCTTNANF.NA : b1 = 0x0B; break;
                                case LADDERDEFS.TCTTNANF.NF : b1 = 0x0C; break;
                            }
                            break;
                        case LADDERDEFS.TTipoCTT.ORC :
                            switch (cttinstr.NANF)
                            {
                                case LADDERDEFS.TCTTNANF.NA : b1 = 0x0D; break;
                                case LADDERDEFS.TCTTNANF.NF : b1 = 0x09; break;
                            }
                            break;
                        default:
                            throw new Exception("INSTR INS BUFFER CTT ??...");
                    }
                    endr = cttinstr.Endr;
                    break;

                case LADDERDEFS.TOpCode.OUT :
                    outinstr = (Opc_OUT) instr;
                    switch(outinstr.Tipo)
                    {
                        case LADDERDEFS.TTipoOUT.OUTP :
                            b1 = 0x03;
                            break;

                        case LADDERDEFS.TTipoOUT.OSET :
                            b1 = 0x0F;
                            break;

                        case LADDERDEFS.TTipoOUT.ORST :
                            b1 = 0x11;
                            break;

                        case LADDERDEFS.TTipoOUT.MONU :
                            b1 = 0x06;
                            break;

                        case LADDERDEFS.TTipoOUT.MOND :
                            b1 = 0x07;
                            break;

                        case LADDERDEFS.TTipoOUT.FLIP :
                            b1 = 0x08;
                            break;

                        default:
                            throw new Exception("INSTR INS BUFFER OUT ??...");
                    }
                    endr = outinstr.Endr;
                    break;

                case LADDERDEFS.TOpCode.TMRCTD :
                    tmrctdinstr = (Opc_TMRCTD) instr;
                    switch(tmrctdinstr.Tipo)
                    {
                        case LADDERDEFS.TTmrCtd.TMRDN10 : b1 = 0x05; break;
                        case LADDERDEFS.TTmrCtd.TMRDN100 : b1 = 0x2A; break;
                        case LADDERDEFS.TTmrCtd.TMRUP10 : b1 = 0x04; break;
                        case LADDERDEFS.TTmrCtd.TMRUP100 : b1 = 0x29; break;
                        case LADDERDEFS.TTmrCtd.CTDDN : b1 = 0x36; break;
                        case LADDERDEFS.TTmrCtd.CTDUP : b1 = 0x35; break;
                        default:
                            throw new Exception("INSTR INS BUFFER TMRCTD ??...");
                    }
                    endr = tmrctdinstr.Endr;
                    break;
            }   // End Select

            byte    nblocos;

            // A negative address becomes FFh with block 3. For example, OUTP at -1 gives FFh C3h.
            if (endr >= 0)
            {
                nblocos = (byte)(endr >> 8);
                b2 = (byte)(endr % 256);

            }
            else
            {
                nblocos = 0x3;
                b2 = 0xFF;
            }

            b1 |= (byte)(nblocos << 6);

            InsByte(b2);
            InsByte(b1);
        }

        // Inserção de Instrução de Parênteses AND
        private void InsInstrIPAR (Opc_IPAR instrip)
        {
            // An nPSP of zero emits nothing. Otherwise it writes the low byte of nPSP followed by
            // 00h.
            if(instrip.nPSP > 0)
            {
                InsByte((byte)instrip.nPSP);
                InsByte(0x00);
            }
        }

        // Inserção de Instrução de Parênteses AND
        private void InsInstrPPAR (Opc_PPAR instrpp)
        {
            // Same encoding and same zero rule as InsInstrIPAR.
            if(instrpp.nPSP > 0)
            {
                InsByte((byte)instrpp.nPSP);
                InsByte(0x00);
            }
        }

        // Inserção de Instrução de Parênteses OR
        public void InsInstrFPAR (Opc_FPAR instrfp)
        {
            int     i;

            // Closes the nORP OR groups first with 00h 01h pairs, then the nANDP AND groups with
            // 00h 02h pairs. Example: nORP 1 and nANDP 2 write 00 01 00 02 00 02.
            for(i=0; i<instrfp.nORP; i++)
            {
                InsByte(0x00);
                InsByte(0x01);
            }
            for(i=0; i<instrfp.nANDP; i++)
            {
                InsByte(0x00);
                InsByte(0x02);
            }
        }

        // Inserção de Instrução de JUMP/CALL
        public void InsInstrJumpCall(Opc_JMPCALL instr)
        {
            TLabel      label;
            byte        b1 = 0;
            bool        fFFFF = true;

            // pos + 2 is the index of the FFFF placeholder that follows the two opcode bytes.
            // Example: a JMP at index 0x100 emits 01h 3Fh FFh FFh and records 0x102 for
            // VerifJumpCall to overwrite.
            label.endr   = pos + 2;
            label.nlabel = instr.nLabel;

            // Jumps resolve against line labels and calls against ladder entries. RET and RETC are
            // recorded nowhere and emit only their two bytes.
            switch(instr.Tipo)
            {
                case LADDERDEFS.TJmpCall.JMP :
                    b1 = 0x01;
                    jumps.Add(label);
                    break;
                case LADDERDEFS.TJmpCall.JMPC :
                    b1 = 0x02;
                    jumps.Add(label);
                    break;
                case LADDERDEFS.TJmpCall.CALL :
                    b1 = 0x03;
                    calls.Add(label);
                    break;
                case LADDERDEFS.TJmpCall.CALLC :
                    b1 = 0x04;
                    calls.Add(label);
                    break;
                case LADDERDEFS.TJmpCall.RET :
                    b1 = 0x05;
                    fFFFF = false;                    
                    break;
                case LADDERDEFS.TJmpCall.RETC :
                    b1 = 0x06;
                    fFFFF = false;
                    break;

                default:
                    throw new Exception("INSTR INS BUFFER JMPCALL ??...");
            }
            InsByte(b1);
            InsByte(0x3F);

            if (fFFFF)
            {
                // Reserva o Endereco da Label
                InsByte(0xFF);
                InsByte(0xFF);
            }
        }

        // Inserção de Instrução MOVE Constante p/ Word
        public void InsInstrMovKW(Opc_MOVKW instr)
        {
            // Writes six bytes: 00h 3Eh, then the constant and the destination, both big-endian.
            // Example: Vconst 1000 with Endr 0x20 gives 00 3E 03 E8 00 20.
            InsByte(0x00);                  // Tipo = Word
            InsByte(0x3E);                  // Opcode (Mov)

            // Constante
            InsWord(instr.Vconst);

            // Endereco de Destino
            InsWord(instr.Endr);
        }

        // Inserção de Instrução MOVE Constante p/ Byte
        public void InsInstrMovKB(Opc_MOVKB instr)
        {
            // Writes five bytes, keeping only the low byte of Vconst.
            InsByte(0x01);                  // Tipo = Byte
            InsByte(0x3E);                  // Opcode (Mov)

            // Constante
            InsByte((byte)instr.Vconst);

            // Endereco de Destino
            InsWord(instr.Endr);
        }

        // Inserção de Instrução MOVE Simples
        public void InsInstrMov(Opc_MOV instr)
        {
            // Writes six bytes with type 02h: the source word, then the destination word, both
            // big-endian.
            InsByte(0x02);                  // Tipo = Byte
            InsByte(0x3E);                  // Opcode (Mov)

            // Endereco de Origem
            InsWord(instr.EndrOrig);

            // Endereco de Destino
            InsWord(instr.EndrDest);
        }

        // Grava a Instrução no buffer do objeto
        public void InsInstr(ObjInstr instr)
        {
            // An opcode outside this list throws, which aborts Preenche partway through. NULL
            // writes nothing.
            switch (instr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL :                  
                    break;

                case LADDERDEFS.TOpCode.SEL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    InsInstr4Bytes(instr);
                    break;

                case LADDERDEFS.TOpCode.TMRCTD:
                case LADDERDEFS.TOpCode.CTT:
                case LADDERDEFS.TOpCode.OUT:
                    InsInstr2Bytes(instr);
                    break;

                case LADDERDEFS.TOpCode.IPAR:
                    InsInstrIPAR((Opc_IPAR)instr);
                    break;

                case LADDERDEFS.TOpCode.PPAR:
                    InsInstrPPAR((Opc_PPAR)instr);
                    break;

                case LADDERDEFS.TOpCode.FPAR:
                    InsInstrFPAR((Opc_FPAR)instr);
                    break;

                case LADDERDEFS.TOpCode.JMPCALL:
                    InsInstrJumpCall((Opc_JMPCALL)instr);
                    break;

                case LADDERDEFS.TOpCode.MOVKW:
                    InsInstrMovKW((Opc_MOVKW)instr);
                    break;

                case LADDERDEFS.TOpCode.MOVKB:
                    InsInstrMovKB((Opc_MOVKB)instr);
                    break;

                case LADDERDEFS.TOpCode.MOV:
                    InsInstrMov((Opc_MOV)instr);
                    break;

                default :
                    throw new Exception("INSTR INS BUFFER ??...");
            }
        }

        // Pega um byte do Buffer incrementando Pos
        public byte GetByte()
        {
            // Reads at pos and advances. The caller must keep pos below MAXBUFFER.
            return Buff[pos++];
        }

        // Limpa Buffer - Num de bytes disponiveis
        public void Limpa()
        {
            int     i;

            // Any byte not written later stays FFh. That includes gaps skipped by moving pos and
            // the placeholders of unresolved references.
            for (i=0; i<MAXBUFFER; i++)
                Buff[i] = 0xFF;             // Enche Tudo com FFh (End do Prg)
            endrlast = 0;
            pos = 0;
            numbytes = numbytesprog = numbytesihm = 0;
            labels.Clear();
            lads.Clear();
            jumps.Clear();
            calls.Clear();
        }

        // Processa Label
        private TLabel ProcLabel(ArrayList lst, int nlbl)
        {
            // Linear search that returns the first entry with that number, so a repeated number
            // resolves to its first definition. When nothing matches, it returns endr -1, which
            // VerifJumpCall treats as undefined.
            TLabel      lab = new TLabel();

            foreach (TLabel tlab in lst)
            {
                if (tlab.nlabel == nlbl)
                    return tlab;
            }

            // Label nao encontrada
            lab.endr = -1;
            return lab;
        }

        // Verifica se os Jumps/Calls estao certos
        private bool VerifJumpCall()
        {
            // Saves pos, then writes each target address little-endian over its placeholder, then
            // restores pos. Every missing target is reported with its own message, and its
            // placeholder stays FFFF. The method returns false if any target is missing.
            int     pos_save = pos;
            TLabel  tlab;
            bool    fre = true;

            foreach (TLabel tjmp in jumps)
            {
                tlab = ProcLabel(labels, tjmp.nlabel);
                if(tlab.endr == -1)
                {
                    GBL.Msg.MostraMsgOk("Label " + tjmp.nlabel + " não Definido !");
                    fre = false;
                }
                else
                {
                    pos = tjmp.endr;
                    // The patch goes through InsByte, so each one adds 2 to numbytes. numbytesprog
                    // was taken earlier and does not include these bytes.
                    InsWordInv(tlab.endr);
                }
            }

            foreach (TLabel tcall in calls)
            {
                tlab = ProcLabel(lads, tcall.nlabel);
                if(tlab.endr == -1)
                {
                    GBL.Msg.MostraMsgOk("Ladder " + tcall.nlabel + " não Definido !");
                    fre = false;
                }
                else
                {
                    pos = tcall.endr;
                    InsWordInv(tlab.endr);
                }
            }
            pos = pos_save;
            return fre;
        }

        // Preenche com todas as instruções
        public bool Preenche()
        {
            // Rebuilds the whole image from GBL.Prj. It returns false only for undefined labels or
            // ladders; encoding errors surface as exceptions.
            int     i, j;
            bool    fre = true;
            ObjInstr    instr;
            bool    fCorteSolda = GBL.Prj.Cpu.CodModelo == clsModeloCPU.TCodModeloCPU.CORTESOLDA;
            bool    fMD30 = GBL.Prj.Cpu.CodModelo == clsModeloCPU.TCodModeloCPU.MD30;
            bool    fPietro = GBL.Prj.Cpu.CodModelo == clsModeloCPU.TCodModeloCPU.DALROLIO;

            // Limpa empties labels, lads, jumps and calls, so references from an earlier build
            // cannot carry over.
            Limpa();
            inilin.Clear();
            // Sets the program start index. Example: EndrProg 0x9000 gives index 0x1000 on the
            // MAXBUFFER branches.
            if (fPietro)
                pos = GBL.Prj.Cpu.Modelo.EndrProg - 512;
            else if (fMD30)
                pos = GBL.Prj.Cpu.Modelo.EndrProg - MAXBUFFER;
            else
                pos = GBL.Prj.Cpu.Modelo.EndrProg - MAXBUFFER;
            foreach (LADDER.Ladder lad in GBL.Prj.Ladders)
            {
                if (lad.nLad != 0)
                {
                    TLabel  tlad;

                    // Targets are stored as pos + EndrProg. With the example above, a ladder
                    // starting at index 0x1000 is registered as 0xA000.
                    tlad.endr = pos + GBL.Prj.Cpu.Modelo.EndrProg;
                    tlad.nlabel = lad.nLad;
                    lads.Add(tlad);
                }

                for (i = 0; i < lad.NumLinhas; i++)
                {
                    // Each line's start is recorded before its bytes are written, so SalvaArq can
                    // print one line per ladder line.
                    inilin.Add(pos);
                    LinhaLadder linha = lad.GetLinhaLadder(i);

                    // Verifica se a linha tem Label
                    if (linha.nLabel != -1)
                    {
                        TLabel  tlabel;

                        tlabel.endr = pos + GBL.Prj.Cpu.Modelo.EndrProg;
                        tlabel.nlabel = linha.nLabel;
                        labels.Add(tlabel);
                    }

                    for (j = 0; j < linha.Count; j++)
                    {
                        instr = (ObjInstr)linha.GetInstr(j);
                        InsInstr(instr);
                    }
                }

                // Prepara Fim dos Ladders
                if (lad.nLad == 0)
                {
                    // Ladder 0 ends with KENDLADPLC (AAh 3Fh). Other ladders end with 05h 3Fh, the
                    // same two bytes InsInstrJumpCall writes for RET.
                    inilin.Add(pos);
                    InsWord(KENDLADPLC);
                }
                else
                {
                    inilin.Add(pos);
                    InsByte(0x05);
                    InsByte(0x3F);
                }
            }


            inilin.Add(pos);    // Guarda Fim da Prog
            // Taken before VerifJumpCall, so it counts only the InsByte calls for the program
            // part.
            numbytesprog = numbytes;

            fre = VerifJumpCall();

            // MD28DISP CPUs and FR018 HMIs get no screen area, and numbytesihm stays 0.
            if (GBL.Prj.Cpu.CodModelo == clsModeloCPU.TCodModeloCPU.MD28DISP)
            {
                numbytesihm = 0;
                return fre;
            }
            else if (GBL.Prj.Ihm.CodModelo == clsModeloIHM.TCodModeloIHM.FR018)
            {
                numbytesihm = 0;
                return fre;
            }
            if (GBL.Prj.Cpu.Modelo.fIHM)
            {

                // The HMI area is written sequentially from here. Screens with their own Endr are
                // written elsewhere.
                pos = GBL.Prj.Cpu.Modelo.EndrIHM - MAXBUFFER;
                // CORTESOLDA and MD30 use a fixed layout without the start, end and alarm-end
                // markers.
                if (!fCorteSolda && !fMD30)
                    InsWord(KINITELIHM);

                // Insere Tela de Fundo
                Tela tfundo = GBL.Prj.Ihm.GetTela(0);
                // The text of screen 0 is written first, before the model-specific block.
                InsString(tfundo.Texto);

                if (fCorteSolda || fMD30)
                {
                    // Fixed layout: FFh through index 3167, then 00h, then the password as a word
                    // from Conv.CIntBCD, then FFh through 3327, then the preset table, then 00h
                    // through 3583. Any fill whose index has already been passed writes nothing.
                    InsAteEndr(3167, 0xFF);
                    InsByte(0x00);              // Primeira página do Administrador
                    InsWord(Conv.CIntBCD(GBL.Prj.Ihm.Senha));

                    InsAteEndr(3327, 0xFF);

                    // Insere Layout da Página de Programs
                    if (fCorteSolda)
                    {
                        // Each preset entry is truncated to one byte.
                        for (int k = 0; k < PadraoCorteSolda.PresetsPadrao.Length; k++)
                            InsByte((byte)PadraoCorteSolda.PresetsPadrao[k]);
                    }
                    else
                    {
                        for (int k = 0; k < PadraoMD30.PresetsPadrao.Length; k++)
                            InsByte((byte)PadraoMD30.PresetsPadrao[k]);
                    }

                    // Insere 00h no resto
                    InsAteEndr(3583, 0x00);
                }

                // Insere Telas
                foreach (Tela tl in GBL.Prj.Ihm)
                {
                    int posold = 0;

                    // Procura Endr da Tela
                    if(tl.Endr != 0)
                    {
                        // A screen with a nonzero Endr is written at that index, and pos is
                        // restored afterwards, so the sequential stream does not advance. An Endr
                        // of 0 means the screen is written in sequence.
                        posold = pos;
                        pos = tl.Endr;
                    }

                    // Verifica se a tela é uma Funcao
                    if (tl.TipoTela == Tela.TTipoTela.Funcao)
                    {
                        // posini lets the padding below count only the bytes written for this
                        // screen.
                        int posini = pos;

                        InsString(tl.Texto);
                        InsByte((byte)tl.CarSinc);
                        if (!fCorteSolda && !fMD30)
                        {
                            bool    fvirg = false;
                            foreach (Campo cpo in tl)
                            {
                                // Each field record is position, mode, function and function
                                // number, followed by three FFh bytes.
                                InsByte((byte)tl.PosicaoCampo(cpo));
                                InsByte((byte)cpo.Modo);
                                InsByte((byte)cpo.Funcao);
                                InsByte((byte)cpo.NFunc);

                                InsByte(0xFF);
                                InsByte(0xFF);
                                InsByte(0xFF);

                                // Insere a Virgula
                                if (fvirg)
                                    InsByte(0xFF);
                                else fvirg = true;
                            }

                            // Completa até o final do Buffer
                            for (int k = Pos - posini; k < tl.NumBytesBuff; k++)
                            {
                                // If the screen already exceeds NumBytesBuff, no padding is added.
                                InsByte(0xFF);
                            }
                        }

                    }
                    else if (tl.TipoTela == Tela.TTipoTela.Parametros)
                    {
                        // Parameter screens store only their text and sync character. Other screen
                        // types write nothing in this loop.
                        InsString(tl.Texto);
                        InsByte((byte)tl.CarSinc);
                    }

                    // Procura Endr da Tela
                    if (tl.Endr != 0)
                    {
                        pos = posold;
                    }
                }

                if (!fCorteSolda && !fMD30)
                    InsWord(KENDTELIHM);

                // Insere Lista de Teclas de Alarme
                foreach (Tela tl in GBL.Prj.Ihm)
                {
                    if (tl.TipoTela == Tela.TTipoTela.Alarmes)
                        InsString(tl.Texto.Substring(0, 20));
                }

                if (fCorteSolda || fMD30)
                {
                    // These models append four bytes (01h or 00h from HabLin[0..3]) per parameter
                    // screen instead of the KENDTELALRM marker.
                    foreach (Tela tl in GBL.Prj.Ihm)
                    {
                        if (tl.TipoTela == Tela.TTipoTela.Parametros)
                        {
                            for (i = 0; i < 4; i++)
                                InsByte((byte)(tl.HabLin[i] ? 0x01 : 0x00));
                        }
                    }
                }
                else
                    InsWord(KENDTELALRM);
                // Size from the HMI start to the highest index written. Example: EndrIHM 0x8400
                // with endrlast 0x4FF gives 0x4FF - 0x400 + 1 = 0x100.
                numbytesihm = endrlast - (GBL.Prj.Cpu.Modelo.EndrIHM - MAXBUFFER) + 1;
            }
            return fre;
        }

        // Salva em Arquivo (Debug Version)
        public void SalvaArq(string nome)
        {
            // Saves Buff[0..endrlast] raw, starting at index 0, so any FFh fill before the program
            // is included.
            int i;

            FileStream arq = new FileStream(nome + ".USU", FileMode.Create);
            BinaryWriter wr = new BinaryWriter(arq);

            for (i = 0; i <= endrlast; i++)
            {
                wr.Write(Buff[i]);
            }
            wr.Close();
            arq.Close();

            // Gera Desassemblagem
            FileStream arq2 = new FileStream(nome + ".TXT", FileMode.Create, FileAccess.Write);
            StreamWriter wr2 = new StreamWriter(arq2);

            int endrIni, endrFim;
            string end;

            // The last inilin entry is the end of the program, so the listing covers ladder bytes
            // only.
            for (int i2 = 0; i2 < inilin.Count - 1; i2++)
            {
                end = "DB   ";

                endrIni = (int)inilin[i2];
                endrFim = (int)inilin[i2 + 1];

                for (int j = endrIni; j < endrFim; j++)
                {
                    string stmp = Conv.CHex(Buff[j]);

                    // Each byte is written as 0, then the Conv.CHex text, then h, with commas
                    // between bytes.
                    end += " 0" + stmp + "h";

                    if (j < (endrFim - 1))
                        end += ",";
                }
                wr2.WriteLine(end);
            }

            wr2.Close();
            arq2.Close();
        }

        // Monta o Buffer com base no Arquivo
        public void MontaBufferArq(string nomearq)
        {
            // Loads the file from index 0 after Limpa. endrlast and numbytes then follow the file
            // length. inilin is left untouched, and numbytesprog and numbytesihm stay 0.
            Limpa();

            FileStream arq = new FileStream(nomearq, FileMode.Open);
            BinaryReader rd = new BinaryReader(arq);

            bool fre = true;

            while (fre)
            {
                try
                {
                    InsByte(rd.ReadByte());
                }
                catch (System.IO.EndOfStreamException)
                {
                    // Reaching end of file is the normal way out of the loop.
                    fre = false;
                }
                catch
                {
                    // outro erro (arquivo maior que o Buffer): fecha o arquivo e repassa o erro
                    rd.Close();
                    throw;
                }
            }

            rd.Close();
            arq.Close();
        }
    }
}
