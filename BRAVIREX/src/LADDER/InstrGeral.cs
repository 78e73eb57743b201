/*
 * Turns instruction data into the short texts that the ladder drawing shows: an address label for
 * each opcode, the instruction's name, and, per opcode, the number of address and type characters.
 * StrLetraEndr picks one of the StrEndr helpers by opcode. Each helper prints a negative address
 * as question marks and otherwise puts a letter in front of text from Conv.CHex; the contact/coil
 * form drops the first character of that text, the SEL, EA, SA, T and C forms drop the first two,
 * and the register form keeps it whole. All members are static and keep no state.
 */
using System;
using static GaltaNex.TALNELIA.GBL;
using UTIL;

namespace LADDER
{
    public class InstrGeral
    {
        /// <summary>
        /// Two-letter prefixes that StrEndrSEL, StrEndrEA and StrEndrSA put in front of the address
        /// digits.
        /// </summary>
        private const String KLETRA_SEL = "KS";
        private const String KLETRA_EA = "EA";
        private const String KLETRA_SA = "SA";

        /// <summary>
        /// Labels a contact or coil address with the letter of the first Ladder.Range it falls in,
        /// tried in the order E, S, I, B, L, so when ranges overlap the earlier one wins; an
        /// address in none of them gets '?', and a negative one, such as the -1 of a contact or
        /// coil built without an address, gets '????' with no digits.
        /// </summary>
        public static String StrEndrCTTOUT( int endr_cttout)
        {
            String s;

            if( endr_cttout >= 0)
            {
                // A range whose start equals its end is skipped, so it labels nothing, not even
                // the one address it names.
                if( endr_cttout >= Ladder.Range.ED_Ini && endr_cttout <= Ladder.Range.ED_Fim && Ladder.Range.ED_Ini != Ladder.Range.ED_Fim)
                {
                    // endr do ED ...
                    s = "E";
                }
                else if( endr_cttout >= Ladder.Range.SD_Ini && endr_cttout <= Ladder.Range.SD_Fim && Ladder.Range.SD_Ini != Ladder.Range.SD_Fim)
                {
                    // endr da SD ...
                    s = "S";
                }
                else if( endr_cttout >= Ladder.Range.INTERNO_Ini && endr_cttout <= Ladder.Range.INTERNO_Fim && Ladder.Range.INTERNO_Ini != Ladder.Range.INTERNO_Fim)
                {
                    // endr da MEM INTERNA ...
                    s = "I";
                }
                else if( endr_cttout >= Ladder.Range.BT_Ini && endr_cttout <= Ladder.Range.BT_Fim  && Ladder.Range.BT_Ini != Ladder.Range.BT_Fim)
                {
                    // endr da BT ...
                    s = "B";
                }
                else if( endr_cttout >= Ladder.Range.LED_Ini && endr_cttout <= Ladder.Range.LED_Fim  && Ladder.Range.LED_Ini != Ladder.Range.LED_Fim)
                {
                    // endr da LED ...
                    s = "L";
                }
                else
                {
                    s = "?";
                }
               // The cast to short passes only the low 16 bits to Conv.CHex; the first character
               // of the hex text is dropped and the range letter is put in front.
               return s + Conv.CHex( (short) endr_cttout).Substring( 1);
            }
            else
                return "????";
        }

        /// <summary>
        /// Hex text of the whole address, with no letter and no check for a negative value.
        /// </summary>
        public static String StrEndr( int endr)
        {
            return Conv.CHex( (short) endr);
        }

        /// <summary>
        /// Gives the label that the contact, coil, SEL, INA and OUTA drawers put over or in their
        /// cells. Opcodes with no case here, such as NULL, the parallel markers and JMPCALL, get
        /// '??'. TMRCTD gets a T label here even for a counter, because only StrEndrTMPCTD looks at
        /// the timer/counter type.
        /// </summary>
        public static String StrLetraEndr( int endr, LADDERDEFS.TOpCode OpCode)
        {
            switch( OpCode)
            {
                case LADDERDEFS.TOpCode.CTT:
                case LADDERDEFS.TOpCode.OUT:
                    return InstrGeral.StrEndrCTTOUT( endr);
                case LADDERDEFS.TOpCode.SEL:
                    return InstrGeral.StrEndrSEL( endr);
                case LADDERDEFS.TOpCode.INA:
                    return InstrGeral.StrEndrEA( endr);
                case LADDERDEFS.TOpCode.OUTA:
                    return InstrGeral.StrEndrSA( endr);
                case LADDERDEFS.TOpCode.TMRCTD:
                    return InstrGeral.StrEndrTMP( endr);
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    return InstrGeral.StrEndrREG( endr);
                default:
                    return "??";
            }
        }
        
        // qnts carac de exibicao do endr: //
        //  1 = letra s com 2 carac       //
        //  2 = sel, ea e sa              //
        //  3 = cttout                    //
        //  4 = move                      //
        public static int VerifNumCEndr( LADDERDEFS.TOpCode OpCode)
        {
            // Display width of the address in characters; an opcode with no case, such as NULL or
            // the parallel markers, falls out of the switch and reaches the throw below, as there
            // is no default.
            switch( OpCode)
            {
                case LADDERDEFS.TOpCode.CTT:
                case LADDERDEFS.TOpCode.OUT:
                    return 3;
                case LADDERDEFS.TOpCode.SEL:
                case LADDERDEFS.TOpCode.INA:
                case LADDERDEFS.TOpCode.OUTA:
                    return 2;
                case LADDERDEFS.TOpCode.TMRCTD:
                    return 2;
                case LADDERDEFS.TOpCode.JMPCALL:
                    return 3;
                case LADDERDEFS.TOpCode.MOVKW:
                case LADDERDEFS.TOpCode.MOVKB:
                case LADDERDEFS.TOpCode.MOV:
                    return 4;
            }
            // Callers must pass only the listed opcodes or be ready to catch this exception.
            throw new Exception( "TOpCode: " + OpCode + " desconhecido em VerifNumCEndr !");
        }

        // retorna qnts carac de tipo existem em Opc    //
        public static int VerifNumLetra( LADDERDEFS.TOpCode OpCode)
        {
            // Number of type characters per opcode; every unlisted opcode, JMPCALL among them,
            // gets 0 instead of an exception.
            switch( OpCode)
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
                case LADDERDEFS.TOpCode.MOVKW:
                    return 1;
                case LADDERDEFS.TOpCode.MOVKB:
                    return 1;
                case LADDERDEFS.TOpCode.MOV:
                    return 1;
                default:
                    return 0;
            }
        }

        // retorna o nome da Instr ...
        public static String NomeInstr( ObjInstr instr)
        {
            String s;

            // Each case that reads a subtype casts instr to its concrete class, so OpCode must
            // match the object's real type or the cast throws InvalidCastException; an unknown
            // subtype gives a bracketed marker instead of failing.
            switch( instr.OpCode)
            {
                case LADDERDEFS.TOpCode.NULL:
                    s = "NULL";
                    break;

                case LADDERDEFS.TOpCode.CTT:
                    Opc_CTT ctt = (Opc_CTT) instr;

                    // The NF prefix 'N' comes first and the contact type is appended to it: NF
                    // with ANDC gives 'NANDC', NA with LDC gives plain 'LDC', and an unknown NANF
                    // with LDC gives '(NANF?)LDC'.
                    switch( ctt.NANF)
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

                    switch( ctt.Tipo)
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
                    Opc_OUT outpt = (Opc_OUT) instr;

                    switch( outpt.Tipo)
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
                    Opc_TMRCTD tmrctd = (Opc_TMRCTD) instr;

                    switch( tmrctd.Tipo)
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
                    Opc_JMPCALL jmpcall = (Opc_JMPCALL) instr;

                    switch( jmpcall.Tipo)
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

                case LADDERDEFS.TOpCode.MOVKW:
                    s = "MOVKW";
                    break;

                case LADDERDEFS.TOpCode.MOVKB:
                    s = "MOVKB";
                    break;

                case LADDERDEFS.TOpCode.MOV:
                    s = "MOV";
                    break;

                // Unlisted opcodes get '(INSTR??)' here, while VerifNumCEndr throws for them.
                default:
                    s = "(INSTR??)";
                    break;
            }
            return s;
        }

        public static String StrEndrSEL( int endr)
        {
            // A negative value means no address; otherwise the first two characters of the hex
            // text are dropped and KS is put in front. EA, SA, T and C below work the same way.
            if( endr >= 0)
                return KLETRA_SEL + Conv.CHex( (short) endr).Substring( 2);
            else
                return "????";
        }

        public static String StrEndrEA( int endr)
        {
            if( endr >= 0)
                return KLETRA_EA + Conv.CHex( (short) endr).Substring( 2);
            else
                return "????";
        }

        public static String StrEndrSA( int endr)
        {
            if( endr >= 0)
                return KLETRA_SA + Conv.CHex( (short) endr).Substring( 2);
            else
                return "????";
        }

        public static String StrEndrTMP( int endr)
        {
            // Unlike the other helpers, a missing timer address shows three question marks, not
            // four; StrEndrCTD does the same.
            if( endr >= 0)
                return "T" + Conv.CHex( (short) endr).Substring( 2);
            else
                return "???";
        }

        public static String StrEndrCTD( int endr)
        {
            if( endr >= 0)
                return "C" + Conv.CHex( (short) endr).Substring( 2);
            else
                return "???";
        }

        public static String StrEndrTMPCTD( int endr, LADDERDEFS.TTmrCtd t_tmrctd)
        {
            // T for the four timer types and C for the two counter types; any other type gives an
            // empty label, and this helper has no check for a negative address.
            switch( t_tmrctd)
            {
                case LADDERDEFS.TTmrCtd.TMRUP10:
                case LADDERDEFS.TTmrCtd.TMRDN10:
                case LADDERDEFS.TTmrCtd.TMRUP100:
                case LADDERDEFS.TTmrCtd.TMRDN100:
                    return ("T" + UTIL.Conv.CHex( (short)endr).Substring( 2));
                case LADDERDEFS.TTmrCtd.CTDUP:
                case LADDERDEFS.TTmrCtd.CTDDN:
                    return ("C" + UTIL.Conv.CHex( (short) endr).Substring( 2));
                default:
                    return ("");
            }
        }

        public static String StrEndrJMPCALL( int nlabel, LADDERDEFS.TJmpCall t_jmpcall)
        {
            // CALL and CALLC name a ladder number and JMP and JMPC a label: CALL with nlabel 5
            // gives 'LAD 5', JMPC with 5 gives 'LBL 5'; RET, RETC and any other type give an empty
            // target.
            switch( t_jmpcall)
            {
                case LADDERDEFS.TJmpCall.CALL:
                case LADDERDEFS.TJmpCall.CALLC:
                    return ("LAD " + nlabel);
                case LADDERDEFS.TJmpCall.JMP:
                case LADDERDEFS.TJmpCall.JMPC:
                    return ("LBL " + nlabel);
                default:
                    return ("");
            }

        }

        public static String StrEndrREG( int endr)
        {
            // Register labels keep the whole hex text after R, with no characters dropped as in
            // the other helpers; a negative address gives 'R????'.
            if( endr >= 0)
                return "R" + Conv.CHex( (short) endr);
            else
                return "R????";
        }

    }
}
