/*
 * Turns instruction data into display text: address strings with a letter prefix, mnemonics, and
 * the letter and digit counts each opcode uses. Contact and output addresses get their letter from
 * whichever configured Ladder.Range holds them, and the other address kinds get a fixed prefix. In
 * each case UTIL.Util.CHex supplies the hex text and leading characters are cut off. Negative
 * addresses print as question marks, and unknown opcodes or types print as bracketed or
 * question-mark placeholders. All members are static and keep no state.
 */
using System;

namespace LADDER
{
//---------------------------------------------------------------
public class InstrGeral
{
private const string KLETRA_SEL = "KS";
private const string KLETRA_EA = "EA";
private const string KLETRA_SA = "SA";

///___________________________________________________________

public static string StrEndrCTTOUT(int endr_cttout)
{
string str;

    // A negative address prints as four question marks.
    if (endr_cttout < 0)
        return "????";
    
    // Ranges are tried in order E, S, I, B, L and the first match wins; a range whose start equals
    // its end is skipped, even for that exact address. E.g. with ED 0..15 and SD 16..31, address
    // 20 gets S.
    if (endr_cttout >= Ladder.Range.ED_Ini &&
		endr_cttout <= Ladder.Range.ED_Fim &&
		Ladder.Range.ED_Ini != Ladder.Range.ED_Fim)

		str = "E";
    else
        if (endr_cttout >= Ladder.Range.SD_Ini &&
			endr_cttout <= Ladder.Range.SD_Fim &&
			Ladder.Range.SD_Ini != Ladder.Range.SD_Fim) 
			str = "S";
    else
        if (endr_cttout >= Ladder.Range.INTERNO_Ini &&
			endr_cttout <= Ladder.Range.INTERNO_Fim &&
			Ladder.Range.INTERNO_Ini != Ladder.Range.INTERNO_Fim)
			str = "I";
    else
        if (endr_cttout >= Ladder.Range.BT_Ini &&
			endr_cttout <= Ladder.Range.BT_Fim &&
			Ladder.Range.BT_Ini != Ladder.Range.BT_Fim)
        	str = "B";
    else              
        if (endr_cttout >= Ladder.Range.LED_Ini &&
			endr_cttout <= Ladder.Range.LED_Fim &&
			Ladder.Range.LED_Ini != Ladder.Range.LED_Fim)
		    str = "L";
    else
        str = "?";

	// The range letter is prefixed to the CHex text minus its first character.
	return str + UTIL.Util.CHex((short)endr_cttout).Substring(1);
}

//___________________________________________________________

public static string StrEndr(int endr)
{
    // Same cut as StrEndrCTTOUT, but with no letter and no check for negative addresses.
    return UTIL.Util.CHex((short)endr).Substring(1);
}

//___________________________________________________________

public static string StrLetraEndr(int endr, LADDERDEFS.TOpCode OpCode)
{
    // Picks the formatter by opcode; TMRCTD always uses the T prefix of StrEndrTMP, and any other
    // opcode, JMPCALL included, gives ??.
    switch (OpCode)
    {
    case LADDERDEFS.TOpCode.CTT:
    case LADDERDEFS.TOpCode.OUT:
        return StrEndrCTTOUT(endr);
    case LADDERDEFS.TOpCode.SEL:
        return StrEndrSEL(endr);
    case LADDERDEFS.TOpCode.INA:
        return StrEndrEA(endr);
    case LADDERDEFS.TOpCode.OUTA:
        return StrEndrSA(endr);
    case LADDERDEFS.TOpCode.TMRCTD:
        return StrEndrTMP(endr);
    };
    return "??";
}

//___________________________________________________________

public static int VerifNumCEndr(LADDERDEFS.TOpCode OpCode)
{
    // Address digit count per opcode; 0 for opcodes without an address, such as NULL and the
    // parallel markers.
    switch (OpCode)
    {
    case LADDERDEFS.TOpCode.CTT:
    case LADDERDEFS.TOpCode.OUT:
        return 3;
    case LADDERDEFS.TOpCode.SEL:
    case LADDERDEFS.TOpCode.INA:
    case LADDERDEFS.TOpCode.OUTA:
        return 2;
    case LADDERDEFS.TOpCode.JMPCALL:
        return 3;
    case LADDERDEFS.TOpCode.TMRCTD:
        return 2;
    };
    return 0;
}

//___________________________________________________________

public static int VerifNumLetra(LADDERDEFS.TOpCode OpCode)
{
	// Prefix letter count per opcode, matching the formatters: one letter for the CTT/OUT range
	// letters and for T, two for KS, EA and SA; JMPCALL gets 0 even though its address takes 3
	// digits.
	switch (OpCode)
    {
    case LADDERDEFS.TOpCode.CTT:
    case LADDERDEFS.TOpCode.OUT:
        return 1;
    case LADDERDEFS.TOpCode.SEL:
    case LADDERDEFS.TOpCode.INA:
    case LADDERDEFS.TOpCode.OUTA:
        return 2;
    case LADDERDEFS.TOpCode.TMRCTD:
        return 1;
    };
    return 0;
}

//___________________________________________________________

public static string NomeInstr(ObjInstr instr)
{
string s;

    switch (instr.OpCode)
    {
    case LADDERDEFS.TOpCode.NULL:
        s = "NULL";
        break;
    case LADDERDEFS.TOpCode.CTT:
        Opc_CTT ctt = (Opc_CTT)instr;
        // A normally closed contact gets an N in front of its type, e.g. NF with ANDC gives NANDC
        // and NA with LDC gives LDC; an unknown NANF value prefixes (NANF?).
        switch (ctt.NANF)
        {
        case LADDERDEFS.TCTTNANF.NA:
            s = "";
            break;
        case LADDERDEFS.TCTTNANF.NF:
            s = "N";
            break;
        default:
            s = "(NANF?)";
            break;
        }
        switch (ctt.Tipo)
        {
        case LADDERDEFS.TTipoCTT.LDC:
            s += "LDC";
            break;
        case LADDERDEFS.TTipoCTT.ANDC:
            s += "ANDC";
            break;
        case LADDERDEFS.TTipoCTT.ORC:
            s += "ORC";
            break;
        default:
            s += "(CTT?)";
            break;
        }
        break;
    case LADDERDEFS.TOpCode.OUT:
        Opc_OUT opc_out = (Opc_OUT)instr;
        switch (opc_out.Tipo)
        {
        case LADDERDEFS.TTipoOUT.FLIP:
            s = "FLIP";
            break;
        case LADDERDEFS.TTipoOUT.MOND:
            s = "MOND";
            break;
        case LADDERDEFS.TTipoOUT.MONU:
            s = "MONU";
            break;
        case LADDERDEFS.TTipoOUT.ORST:
            s = "ORST";
            break;
        case LADDERDEFS.TTipoOUT.OSET:
            s = "OSET";
            break;
        case LADDERDEFS.TTipoOUT.OUTP:
            s = "OUTP";
            break;
        default:
            s = "(OUT??)";
            break;
        }
        break;
    case LADDERDEFS.TOpCode.TMRCTD:
        Opc_TMRCTD tmrctd = (Opc_TMRCTD)instr;
        switch (tmrctd.Tipo)
        {
        case LADDERDEFS.TTmrCtd.CTDDN:
            s = "CTDDN";
            break;
        case LADDERDEFS.TTmrCtd.CTDUP:
            s = "CTDUP";
            break;
        case LADDERDEFS.TTmrCtd.TMRDN10:
            s = "TMRDN10";
            break;
        case LADDERDEFS.TTmrCtd.TMRDN100:
            s = "TMRDN100";
            break;
        case LADDERDEFS.TTmrCtd.TMRUP10:
            s = "TMRUP10";
            break;
        case LADDERDEFS.TTmrCtd.TMRUP100:
            s = "TMRUP100";
            break;
        default:
            s = "(TMRCTD??)";
            break;
        }
        break;
    case LADDERDEFS.TOpCode.IPAR:
        s = "IPAR";
        break;
    case LADDERDEFS.TOpCode.PPAR:
        s = "PPAR";
        break;
    case LADDERDEFS.TOpCode.FPAR:
        s = "FPAR";
        break;
    case LADDERDEFS.TOpCode.SEL:
        s = "SEL";
        break;
    case LADDERDEFS.TOpCode.INA:
        s = "INA";
        break;
    case LADDERDEFS.TOpCode.OUTA:
        s = "OUTA";
        break;
    case LADDERDEFS.TOpCode.JMPCALL:
        Opc_JMPCALL jmpcall = (Opc_JMPCALL)instr;
        switch (jmpcall.Tipo)
        {
        case LADDERDEFS.TJmpCall.JMP:
            s = "JMP";
            break;
        case LADDERDEFS.TJmpCall.JMPC:
            s = "JMPC";
            break;
        case LADDERDEFS.TJmpCall.CALL:
            s = "CALL";
            break;
        case LADDERDEFS.TJmpCall.CALLC:
            s = "CALLC";
            break;
        case LADDERDEFS.TJmpCall.RET:
            s = "RET";
            break;
        case LADDERDEFS.TJmpCall.RETC:
            s = "RETC";
            break;
        default:
            s = "(JMPCALL??)";
            break;
        }
        break;
    default:
        // Unknown opcodes give (INSTR??) instead of throwing.
        s = "(INSTR??)";
        break;
    }

    return s;
}
//___________________________________________________________

public static string StrEndrSEL(int endr)
{
    // Two characters are cut from the CHex text here, one more than for contact addresses, and the
    // two-letter prefix goes in front.
    if(endr >= 0 )
		return KLETRA_SEL + UTIL.Util.CHex((short)endr).Substring(2);
	else
		return "????";
}

//___________________________________________________________

public static string StrEndrEA(int endr)
{
    if (endr >= 0)
		return KLETRA_EA + UTIL.Util.CHex((short)endr).Substring(2);
	else
		return "????";
}

//___________________________________________________________

public static string StrEndrSA(int endr)
{
    if (endr >= 0)
		return KLETRA_SA + UTIL.Util.CHex((short)endr).Substring(2);
	else
		return "????";
}

//___________________________________________________________

public static string StrEndrTMP(int endr)
{
    // Timer and counter addresses print three question marks when negative, not four.
    if( endr >= 0 )
		return "T" + UTIL.Util.CHex((short)endr).Substring(2);
	else
		return "???";
}

//___________________________________________________________

public static string StrEndrCTD(int endr)
{
    if (endr >= 0)
		return "C" + UTIL.Util.CHex((short)endr).Substring(2);
	else
		return "???";
}

//___________________________________________________________

public static string StrEndrTMPCTD(int endr, LADDERDEFS.TTmrCtd t_tmrctd)
{
    // No negative check here: the type alone picks T or C, and an unknown type gives an empty
    // string.
    switch (t_tmrctd)
    {
    case LADDERDEFS.TTmrCtd.TMRUP10:
    case LADDERDEFS.TTmrCtd.TMRDN10:
    case LADDERDEFS.TTmrCtd.TMRUP100:
    case LADDERDEFS.TTmrCtd.TMRDN100:
        return "T" + UTIL.Util.CHex((short)endr).Substring(2);
    case LADDERDEFS.TTmrCtd.CTDUP:
    case LADDERDEFS.TTmrCtd.CTDDN:
        return "C" + UTIL.Util.CHex((short)endr).Substring(2);
    default:
        return "";
    };
}

//___________________________________________________________

public static string StrEndrJMPCALL(int nlabel, LADDERDEFS.TJmpCall t_jmpcall)
{
    // CALL variants show the target as LAD n and jump variants as LBL n, e.g. JMPC with 5 gives
    // LBL 5; RET and RETC give an empty string.
    switch (t_jmpcall)
    {
    case LADDERDEFS.TJmpCall.CALL:
    case LADDERDEFS.TJmpCall.CALLC:
        return "LAD " + nlabel;
    case LADDERDEFS.TJmpCall.JMP:
    case LADDERDEFS.TJmpCall.JMPC:
        return "LBL " + nlabel;
    default:
        return "";
    }
}


//-------------------------------
} //class

//-------------------------------
} //namespace
