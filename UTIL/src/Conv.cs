/*
 * Provides static conversions between numbers, strings, dates, hex text, BCD values and raw bytes.
 * The string-to-number parsers first check their input with cUtil and return 0 when that check
 * fails. Hex and BCD conversions are layered: wider overloads split their value into halves and
 * call narrower overloads to do the per-digit work. The public chex table is the only shared
 * state.
 */
using System;

namespace UTIL
{
	//*************************************************************
	//								Conv							
	//*************************************************************

	public class Conv
	{
		/// <summary>
		/// Pads with twelve zeros and keeps the last d characters, so StrF(42,5) gives "00042".
		/// </summary>
		public static string StrF(int v,int d) 
		{
			string tmp = "000000000000" + v.ToString().Trim();
			return tmp.Substring(tmp.Length-d);
		}
		/// <summary>
		/// The decimal separator counts toward d, so StrF(3.5,5) gives "003.5" with a '.' culture.
		/// </summary>
		public static string StrF(double v,int d) 
		{
			string tmp = "000000000000" + v.ToString().Trim();
			return tmp.Substring(tmp.Length-d);
		}
		/// <summary>
		/// Only this parser also catches conversion exceptions, so text that passes IsNumeric but
		/// does not fit a decimal still yields 0.
		/// </summary>
		public static decimal CStrDin(string st)
		{
			try{
				if(cUtil.IsNumeric(st))
					return Convert.ToDecimal(st);
			}catch(System.Exception)
			{
			}
			return 0;
		}
		public static string CDinStr(decimal ar)
		{
			// The trailing 0 placeholder forces two decimals, so 1234.5 gives "1,234.50" with ','
			// and '.' separators.
			return ar.ToString("##,##0.#0");
		}
		public static float CStrDec(string st)
		{
			if(cUtil.IsNumeric(st))
				return (float)Convert.ToDouble(st);
			return 0;
		}
		public static string CDecStr(float ar)
		{
			return ar.ToString("##,##0.#0");
		}
		public static string CDecStr5C(float ar)
		{
			// Always shows five decimals, so 1.5 gives "1.50000".
			return ar.ToString("##,##0.####0");
		}
		public static double CStrDouble(string st)
		{
			if(cUtil.IsNumeric(st))
				return Convert.ToDouble(st);
			return 0;
		}
		public static string CDoubleStr(double ar)
		{
			return ar.ToString("##,##0.#0");
		}
		public static string CDoubleStr5C(double ar)
		{
			return ar.ToString("##,##0.####0");
		}
		public static float CMmTwips(float vl_mm)
		{
			// Uses 56.7 twips per millimetre, which is about 1440 per inch divided by 25.4, so 10
			// mm gives 567.
			return (float)((56.7) * vl_mm);
		}
		public static string FHora(DateTime h) 
		{
			return h.ToString("HH:mm");
		}
		public static string FData(DateTime d) 
		{
			return d.ToString("dd/MM/yy");
		}
		public static string FDataHora(DateTime d) 
		{
			return d.ToString("dd/MM/yy HH:mm");
		}
		public static int CInt(string str)
		{
			// The length cap of 8 characters keeps every accepted digit string below the Int32
			// limit; longer text returns 0.
			if(cUtil.IsInteger(str) && str.Length<=8
			)
				return Convert.ToInt32(str);
			return 0;
		}
		public static char[] chex = {'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
        //**************************************************************
		//							CCharhexval							
		//**************************************************************
        //
		//algoritmo que retorna o valor de um caracter hexa ASCII
		//**************************************************************
		public static int CCharhexval(char ach) 
		{
			// Maps by character code: digits use 48, uppercase letters use 55 and lowercase
			// letters use 87, so both 'A' and 'a' give 10.
			int v = ach;
			if(v < 65) return v-48;	//0 .. 9
			else if(v < 97) return v-55;	//A .. F
			else return v-87;	//a .. f
		}
        
        //**************************************************************
		//								cHexVal							
		//**************************************************************
        //
		//algoritmo que retorna o valor de um numero hexa ASCII
		//**************************************************************
		public static int CHexVal(string shex) 
		{
			int valor = 0;
			int multiplicador = 1;
			int digit;
			// Walks from the last character, and the multiplier shifts left by 4 after each digit,
			// so "1F" gives 15 + 1*16 = 31 and an empty string gives 0.
			for(int x = shex.Length-1; x>=0; valor += multiplicador * digit, multiplicador <<= 4) 
			{
				digit = CCharhexval(shex[x--]);
			}
			return valor;
		}
		public static int CHexVal(char[] shex) 
		{
			int valor = 0;
			int multiplicador = 1;
			int digit;
			for(int x = shex.Length-1; x>=0; valor += multiplicador * digit, multiplicador <<= 4) 
			{
				digit = CCharhexval(shex[x--]);
			}
			return valor;
		}

        //**************************************************************
		//									CHex							
		//**************************************************************
        //
		//algoritmo que converte um inteiro para string hexa ASCII
		//**************************************************************
		public static string CHex(byte bt) 
		{
			// Splits the byte into nibbles and maps each to '0'-'9' or 'A'-'F', so 171 gives "AB".
			int lo = bt % 16;
			int hi = bt / 16;
			char hic,loc;
			if(hi > 9) hic = (char)(hi+55);
			else hic = (char)(hi+48);
			if(lo > 9) loc = (char)(lo+55);
			else loc = (char)(lo+48);
			return String.Concat(hic.ToString(),loc.ToString());
		}
		public static string CHex(short vl) 
		{
			// Writes the high byte first, so 0x1234 gives "1234".
			byte hi = (byte)(vl >> 8);
			byte lo = (byte)(vl % 256);
			return CHex(hi)+CHex(lo);
		}
		public static string CHex(int vl) 
		{
			short hi = (short)(vl >> 16);
			short lo = (short)(vl % 65536);
			return CHex(hi)+CHex(lo);
		}
		public static int CBcdInt(byte vlBCD) 
		{
			// Each nibble holds one decimal digit, so 0x45 gives 4*10 + 5 = 45.
			int dezenas = vlBCD >> 4;
			int unidades = vlBCD & 0x0F;
			return dezenas * 10 + unidades;
		}
		public static int CBcdInt(int vlBCD) 
		{
			byte hi = (byte)(vlBCD >> 8);
			byte lo = (byte)(vlBCD & 0x0FF);
			// Reads two BCD bytes as four digits, so 0x1234 gives 34 + 12*100 = 1234.
			return CBcdInt(lo) + CBcdInt(hi) *100;
		}
		//**************************************************************
		//									CBinStr							
		//**************************************************************
		//converte um array de bytes em uma string (cada byte em um char)
		//**************************************************************
		public static string CBinStr(byte[] pData) 
		{
			char [] str = new char [pData.Length];
            
			// Each byte becomes the char with the same code, with no text encoding applied;
			// CStrBin does the reverse.
			for(int i = 0; i < str.Length; ++ i) str[i] = (char)(pData[i]&0xFF);
            
			return new string(str);
		}
		//**************************************************************
		//									CStrBin							
		//**************************************************************
		//converte uma string para array de bytes (cada char em um byte)
		//**************************************************************
		public static byte[] CStrBin(string sData) 
		{
			byte [] data = new byte [sData.Length];
            
			// The cast keeps only the low 8 bits of each char.
			for(int i = 0; i < sData.Length; ++ i) data[i] = (byte)sData[i];
            
			return data;
		}
		public static int CIntBCD(byte vl) 
		{
			int hi = vl / 10;
			int lo = vl % 10;
			// Packs the tens into the high nibble, so 45 gives 0x45.
			return (hi << 4) + lo;
		}
		public static int CIntBCD(int vl) 
		{
			// Encodes hundreds and remainder as separate BCD bytes, so 1234 gives 0x1234, which
			// CBcdInt(int) turns back into 1234.
			int hi = vl / 100;
			int lo = vl % 100;
			int vlBHi = CIntBCD((byte)hi);
			int vlBLo = CIntBCD((byte)lo);
			return (vlBHi << 8) + vlBLo;
		}
		public static string CIntBin(int vl, int nbits) 
		{
			string sbin = "";
			int bit = 1;
			for(int i = 0; i < nbits; i++) 
			{
				// Prepends each bit tested from the lowest, so CIntBin(5,4) gives "0101".
				sbin = ((vl & bit) !=0 ?"1":"0") + sbin;
				bit <<= 1;
			}
			return sbin;
		}
		public static string CAscii(byte bt) 
		{
			int lo = bt & 0x0F;
			int hi = bt >> 4;
			return string.Concat(chex[hi].ToString(),chex[lo].ToString());
		}
		public static bool CStrBoolean(string sbool)
		{
			// The match ignores case, and any other text gives false.
			switch(sbool.ToUpper())
			{
				case "TRUE": return true;
				case "FALSE": return false;
			}
			return false;
		}
	}
}
