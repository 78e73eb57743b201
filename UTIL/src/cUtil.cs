using System;
using System.Timers;

namespace UTIL {
    public class cUtil {
        /******************************************
        *	codigo: UTIL.cUtil
        *	Versao: 01.00.00
        *	Data de Criacao: 11/06/2003
        *	Descrição: esta classe overloaded contém uma vasta quantidade
        *      de métodos que podem ser usados pelo programador, tecnicos
        *      a funções mais especificas de uma aplicação.
        *******************************************/

        public const string KFORMTEL = "  -    -    ";
        public const string KFORMCEP = "     -   ";
        public const string KFORMDATA = "  /  /  ";
        public const string KFORMHORA = "  :  ";
        public const string KFORMCNPJ = "  .   .   /    -  ";
        public const string KFORMIE = "   .   .   .   ";
        public const string KFORMCPF = "   .   .   -  ";
        public const string KFORMRG = "   .   .   ";
        public const string KFORMDIN = "   ,  ";
        public const char vbTab = '\t';
        public const int KNUMDIASLOG = 30;

        /// <summary>
        /// Blocks the calling thread by spinning until the timer's Elapsed handler turns the timer
        /// off. Each call has its own timer, so overlapping calls do not touch each other's.
        /// </summary>
        public static void Delay(int tp_miliseg) {
            System.Timers.Timer tmrDelay = new System.Timers.Timer();
            tmrDelay.Elapsed += new ElapsedEventHandler(tmrDelay_Elapsed);
            tmrDelay.Interval = tp_miliseg;
            tmrDelay.Enabled = true;
            do { } while (tmrDelay.Enabled);
            tmrDelay.Close();
        }
        private static void tmrDelay_Elapsed(object obj, ElapsedEventArgs e) {
            ((System.Timers.Timer)obj).Enabled = false;
        }

        /*
        *	$Procedure: cUtil.CWord #1
        *	Função: retorna word dado MSB/LSB
        */
        public static int CWord(byte msb, byte lsb) {
            // msb 0x12 and lsb 0x34 give 0x1234. Any bits of wrd above 16 are dropped by Msb and
            // Lsb.
            return (msb << 8) + lsb;
        }

        /*
        *	$Procedure cUtil.Msb #2
        *	Função: retorna byte mais significativo de word
        */
        public static byte Msb(int wrd) {
            return (byte)(wrd >> 8);
        }

        /*
        *	$Procedure: cUtil.Lsb #3
        *	Função: retorna byte menos significativo de word
        */
        public static byte Lsb(int wrd) {
            return (byte)(wrd & 255);
        }

        /*
        *	$Procedure: cUtil.IsNumeric #4
        *	Função: verifica se é uma string numerica que pode ser
        *     convertida por float...double, ou int.....etc...
        *	Comments: -78.00 ok 
        */
        //############# verificado ok -99.999,00
        public static bool IsNumeric(string str) {
            int strlen = str.Length;
            bool deci = false;
            bool sg = false;
            bool dig = false;
            for (int p = 0; p < strlen; p++) {
                char ch = str[p];
                if (ch == ',') {
                    if (deci) return false;
                    deci = true;
                    continue;
                }
                if (ch == '-') {
                    if (sg) return false;
                    if (p == 0) {
                        sg = true;
                        continue;
                    }
                    else return false;
                }
                if (Char.IsDigit(ch)) dig = true;
                else if (ch != '.') return false;
            }
            return dig;
        }


        /*
        *	$Procedure: cUtil.IsInteger #5
        *	Função: verifica se o valor é um integer inteiro positivo
        *	Comments: apenas para digitos
        */
        public static bool IsInteger(string str) {
            char ch;
            int strlen = str.Length;
            int p = 0;
            while (p < strlen) {
                ch = str[p++];
                if (ch < '0' || ch > '9') return false;
            }
            // Returns true only for ASCII digits 0 to 9. A sign, an empty string or Unicode digits
            // give false.
            return (strlen > 0);
        }

        /*
        *	$Procedure: cUtil.VerifDecimal #5.1
        *	Função: verifica se este é um valor decimal valido
        */
        public static bool VerifDecimal(string strvalor) {
            // Once a ',' is seen, no later '.', '-' or second ',' is allowed. An empty string
            // returns true.
            bool deci = false;
            for (int p = 0; p < strvalor.Length; p++) {
                char ch = strvalor[p];
                switch (ch) {
                    case ',':
                        if (deci) return false;
                        deci = true;
                        break;
                    case '.':
                        if (deci) return false;
                        break;
                    case '-':
                        if (deci) return false;
                        break;
                    default:
                        if (!char.IsDigit(ch)) return false;
                        break;
                }
            }
            return true;
        }

        /*
        *	$Procedure: cUtil.ValorDesconto #6
        *	Função: retorna valor de desconto dado um vl e um desconto
        */
        public static decimal ValorDesconto(decimal valor, float desc) {
            // Applies desc as a percentage. A value of 100 with desc 10 gives 90.
            return (valor * (1 - (decimal)(desc / 100)));
        }

        /*
        *	$Procedure: cUtil.CalcDesconto #7
        *	Função: retorna desconto dado vl_desc e vl
        */
        public static float CalcDesconto(decimal vl_desc, decimal vl) {
            // Gives the percentage discount of vl_desc against vl. Paying 90 on 100 gives 10. A
            // zero base returns 0 instead of dividing by zero, and a negative result is clamped to
            // 0.
            if (vl == 0) return 0;
            float f = (100 - ((float)(vl_desc / vl) * 100));
            return f<0?0:f;
        }

        public static int DifDias(DateTime d_f, DateTime d_i) {
            // Returns d_i minus d_f in whole days, rounded toward zero. The parameter order is
            // reversed from its use here.
            TimeSpan TS = d_i.Subtract(d_f);
            return TS.Days;
        }

        public static DateTime AddDias(DateTime dt_atual, int num_dias) {
            return dt_atual.AddDays(num_dias);
        }
        public static DateTime UltDataMes(int mes, int ano) {
            string strdt = "/" + mes.ToString().Trim() + "/" + ano.ToString().Trim();
            // Builds the text "day/month/year" for the last day of the month and reads it day
            // first in any culture. Month 2 of 2024 gives "29/2/2024".
            return DateTime.ParseExact(DateTime.DaysInMonth(ano, mes).ToString().Trim() + strdt, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        /*
        *	$Procedure: cUtil.IsAscII #8
        *	Função: retorna true se é um caracter ascII entre 32 e 126
        */
        public static bool IsAscII(char ach) {
            if (ach >= ' ' & ach <= '~')
                return true;
            else
                return false;
        }

        /*
        *	$Procedure: cUtil.IsCharHex #9
        *	Função: retorna true se é um caracter Hex valido
        */
        public static bool IsCharHex(char ach) {
            if ((ach >= '0' & ach <= '9') || (ach >= 'A' & ach <= 'F') ||
                                             (ach >= 'a' & ach <= 'f'))
                return true;
            else
                return false;
        }
        /*
        *	$Procedure: cUtil.IsCharNum #9.1
        *	Função: retorna true se é um char de 0,1,2,3,4,5,6,7,8,9 ou ponto
        */
        public static bool IsCharNum(char ach) {
            if ((ach >= '0' & ach <= '9') || (ach == '.'))
                return true;
            else
                return false;
        }
        /*
        *	$Procedure: cUtil.IsNumHex #10
        *	Função: retorna true se é um numero Hex valido
        */
        public static bool IsNumHex(string str) {
            for (int p = 0; p < str.Length; p++) {
                if (!IsCharHex(str[p])) return false;
            }
            return (str.Length > 0);

        }


        /*
        *	$Procedure: cUtil.SeparaNomeArq #11
        *	Função: separa nome de arquivo dado um path com extensão
        */
        public static string SeparaNomeArq(string nomearqpath) {
            int sep1;
            int sep2;

            sep1 = nomearqpath.LastIndexOf('\\');
            sep2 = nomearqpath.LastIndexOf('.');
            // Both a '\' and a '.' must be present. A dot that appears before the last '\' gives a
            // negative length, and Substring then throws.
            if (sep1 < 0 | sep2 < 0) return "";
            return nomearqpath.Substring(sep1 + 1, sep2 - sep1 - 1);
        }
        /*
        *	$Procedure: cUtil.SeparaDirArq #12
        *	Função: separa nome do diretorio dada uma path
        */
        public static string SeparaDirArq(string nomearqpath) {
            int sep1;
            sep1 = nomearqpath.LastIndexOf('\\');
            if (sep1 < 0)
                return "";
            else
                return nomearqpath.Substring(0, sep1);
        }
        /*
        *	$Procedure: cUtil.NomeMes #13
        *	Função: retorna nome do mês por extenso dado um mês
        *	Variavel: ==> mes: inteiro de 1 a 12
        *	Syntax: cUtil.NomeMes(datetime.now.month)
        */
        public static string NomeMes(int mes) {
            switch (mes) {
                case 1:
                    return "Janeiro";
                case 2:
                    return "Fevereiro";
                case 3:
                    return "Março";
                case 4:
                    return "Abril";
                case 5:
                    return "Maio";
                case 6:
                    return "Junho";
                case 7:
                    return "Julho";
                case 8:
                    return "Agosto";
                case 9:
                    return "Setembro";
                case 10:
                    return "Outubro";
                case 11:
                    return "Novembro";
                case 12:
                    return "Dezembro";
            }
            return "<desconhecido>";
        }


        /*
        *	$Procedure: cUtil.VerifAcentuacao #14
        *	Função: retira os acentos de letras existentes na string
        */
        public static string VerifAcentuacao(string str) {
            // Each Replace returns a new string, so the result must be assigned back each time.
            // Only the listed accented letters are covered, and º and ª become '.'.
            str = str.Replace('á', 'a');
            str = str.Replace('à', 'a');
            str = str.Replace('ã', 'a');
            str = str.Replace('â', 'a');

            str = str.Replace('é', 'e');
            str = str.Replace('ê', 'e');

            str = str.Replace('í', 'i');

            str = str.Replace('ó', 'o');
            str = str.Replace('ò', 'o');
            str = str.Replace('õ', 'o');
            str = str.Replace('ô', 'o');

            str = str.Replace('ú', 'u');
            str = str.Replace('ç', 'c');

            str = str.Replace('Á', 'A');
            str = str.Replace('À', 'A');
            str = str.Replace('Ã', 'A');
            str = str.Replace('Â', 'A');

            str = str.Replace('É', 'E');
            str = str.Replace('Ê', 'E');

            str = str.Replace('Í', 'I');

            str = str.Replace('Ó', 'O');
            str = str.Replace('Ò', 'O');
            str = str.Replace('Õ', 'O');
            str = str.Replace('Ô', 'O');

            str = str.Replace('Ú', 'U');
            str = str.Replace('Ç', 'C');

            str = str.Replace('º', '.');
            str = str.Replace('ª', '.');

            return str;
        }

        /*
        *	$Procedure: cUtil.SeparaString #15
        *	Função: retorna o trecho da string a partir de posini com no maximo
        *     num_max_carac_ret caracteres, cortado num sinal de pontuação ou espaço
        */
        public static string SeparaString(string strorigem, int num_max_carac_ret, int posini, out int pos_prox) {
            // Cuts the text at the last ' ', '-', '.', ',', ':', ';', '!' or ')' within the
            // window, and the cut excludes that character. pos_prox points at the character after
            // it, or is -1 when the rest of the text fits. For example, "abc def" with a maximum
            // of 5 from position 0 returns "abc" and pos_prox 4.
            int posfim;
            posfim = posini + num_max_carac_ret - 1;
            if (posfim < strorigem.Length - 1) {
                char cchar;
                bool achou = false;

                do {
                    /* verifica se pode fazer o corte em sinais de pontuação */
                    cchar = strorigem[posfim];
                    switch (cchar) {
                        case (' '):
                        case ('-'):
                        case ('.'):
                        case (','):
                        case (':'):
                        case (';'):
                        case ('!'):
                        case (')'):
                            achou = true;
                            break;
                        default:
                            posfim--;
                            break;
                    }
                } while (!achou && posfim > posini);
                pos_prox = posfim + 1;
            }
            else {
                posfim = strorigem.Length;
                pos_prox = -1;
            }
            // Throws when no break character is found within the window after posini.
            if ((posfim == posini) && (strorigem.Length > 0)) throw new Exception("Não foi possivel separar string: palavra muito longa...");
            return strorigem.Substring(posini, posfim - posini);
        }
    }
}
