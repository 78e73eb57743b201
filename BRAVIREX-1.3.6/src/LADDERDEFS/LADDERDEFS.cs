/*
 * Declares the instruction kinds used by the ladder editor and the byte opcodes and sub-type codes
 * that go with them, plus a record of address ranges. In TOpcodePLC several names share one value,
 * such as PSP and the first entries of other groups, and ORP and JMP both equal 1.
 */
namespace LADDERDEFS
{
  public enum TOpCode : short
  { 
     NULL = 1, IPAR = 2, FPAR = 3, PPAR = 4, ORP = 10, ANDP = 11, PSP = 12, 
     TMRCTD = 20, CTT = 21, OUT = 22, SEL = 100, 
     INA = 101, OUTA = 102, JMPCALL = 200
  };

  public enum TOpcodePLC : byte {
    /// <summary>
    /// Members without a value take the previous value plus one, so NANDC is 0x0C, ORC 0x0D, NLDC
    /// 0x0E, OUTA 0x32, MOND 7, FLIP 8, TMRDN10 5 and TMRDN100 0x2A.
    /// </summary>
    PSP = 0x0, ORP = 0x1, ANDP = 0x2, OUTP = 0x3, NORC = 9, LDC = 10, ANDC = 0x0B, NANDC, ORC, NLDC, SEL = 0x10, INA = 0x31, OUTA, MONU = 0x6, MOND, FLIP, OSET = 0x0F, ORST = 0x11, 
    TMRUP10 = 4, TMRDN10, TMRUP100 = 0x29, TMRDN100, CTDUP = 0x35, CTDDN, JMPCALRET = 0x3F, JMP = 0x1, JMPC, CALL, CALLC, RET, RETC, NULL = 0xFF
  }

  public enum TTipoNull : short { NINILIN = 0x0, INILIN = 0x1 }
  /// <summary>
  /// FLIP, OSET and ORST follow MOND, so they are 9, 0x0A and 0x0B.
  /// </summary>
  public enum TTipoOUT : short  { OUTP = 0x6, MONU = 0x7, MOND = 0x8, FLIP, OSET, ORST }
  public enum TTipoCTT : short  { LDC = 0x01, ANDC = 0x02, ORC = 0x03 }
  public enum TCTTNANF : short  { NA = 0x1, NF = 0x2 }
  public enum TJmpCall : short  { JMP = 0x1, JMPC, CALL, CALLC, RET, RETC }
  public enum TTmrCtd  : short  { TMRUP10 = 1, TMRDN10, TMRUP100, TMRDN100, CTDUP, CTDDN }

  /// <summary>
  /// Holds the first and last address of each I/O and internal area.
  /// </summary>
  public struct RangeEndr
	{
		public short ED_Ini, ED_Fim;
		public short SD_Ini, SD_Fim;
		public short BT_Ini, BT_Fim;
		public short LED_Ini, LED_Fim;
		public short INTERNO_Ini, INTERNO_Fim;
		public int EndrModCPU;
		public int EndrEEPROM;
		public int EndrBaudRate;
		public int EndrHabProg;
	}
}
