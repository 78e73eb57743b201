namespace LADDERDEFS
{
    // tipos de elementos
    public enum TOpCode: short
    {
        NULL = 1, IPAR = 2, FPAR = 3, PPAR = 4, ORP = 10, ANDP = 11, PSP = 12,
        TMRCTD = 20, CTT = 21, OUT = 22, SEL = 100, INA = 101, OUTA = 102,
        JMPCALL = 200, MOVKW = 1000, MOVKB = 1001, MOV = 1002
    }

    // codigos de maquina do PLC
    public enum TOpcodePLC: byte
    {
        // operacoes com parenteses
        PSP=0, ORP=1, ANDP=2, OUTP=3,

        //operacoes de contatos
        NORC=9, LDC=0xa, ANDC=0xb, NANDC=0xc, ORC=0xd, NLDC=0xe,
        SEL=0x10, INA=0x31, OUTA=0x32,

        // operacoes de bobinas
        MONU=6, MOND=7, FLIP=8, OSET=0x0f, ORST=0x11,

        // operacoes de temporizadores e contadores
        TMRUP10=4, TMRDN10=5, TMRUP100=0x29, TMRDN100=0x2a, CTDUP=0x35, CTDDN=0x36,

        // operacoes de Jumps/Calls/Returns
        JMPCALRET=0x3f, JMP=1, JMPC=2, CALL=3,  CALLC=4, RET=5, RETC=6,
        INSTRREG=0x3e,

        // instrucoes de MOVE
        MOVKW = 0, MOVKB =1, MOV=2,

        // ultima instrucao, que faz do ciclo de scan: final de programa PDO
        NULL=255
    }

    // tipos dos contatos CTT
    public enum TTipoCTT: short
    {
        /// <summary>
        /// Implicit numbering gives LDC=1, ANDC=2, ORC=3; these do not equal the PLC codes 0xa,
        /// 0xb, 0xd.
        /// </summary>
        LDC=1, ANDC, ORC
    }

    // tipos dos contatos da instrucao Control
    public enum TTmrCtd: short
    {
        TMRUP10=1, TMRDN10, TMRUP100, TMRDN100, CTDUP, CTDDN
    }

    // tipos de bobinas
    public enum TTipoOUT: short 
    {
        /// <summary>
        /// Numbering gives MONU=7 up to ORST=11, which differs from the PLC's MONU=6 and ORST=0x11,
        /// so a mapping is needed.
        /// </summary>
        OUTP=6, MONU, MOND, FLIP, OSET, ORST,
        INDEF       // bobina de bloco cujo tipo o usuario ainda nao escolheu
    }


    // TOc, TIc: tipos de jumps, calls e returns
    public enum TJmpCall: short
    {
        /// <summary>
        /// JMP=1 up to RETC=6 match the PLC's JMP..RETC values one to one.
        /// </summary>
        JMP=1, JMPC, CALL, CALLC, RET, RETC
    }

    // tipos de contatos das notas: normalmente abertos e normalmente fechados
    public enum TCTTNANF: short
    {NA=1, NF}

    // tipo da nota de linha em branco
    public enum TTipoNull: short
    {NINILIN=0, INILIN}

    // estrutura para passar a faixa de enderecos na tela de Endereco User
    public struct RangeEndr
    {
        /// <summary>
        /// Each field pair holds the first and last address of one area.
        /// </summary>
        public short ED_Ini, ED_Fim, SD_Ini, SD_Fim, BT_Ini, BT_Fim, LED_Ini, LED_Fim, INTERNO_Ini, INTERNO_Fim;
        public int EndrModCPU, EndrEEPROM, EndrBaudRate, EndrHabProg;
    }
}
