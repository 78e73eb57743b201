/*
 * Reads and writes the application's option files in the program folder, keeps a text log, holds
 * the options and supplies number and text conversions. At startup BraviRex reads BRAVIREX.INI
 * through ArqINI and then BRAVIREX.CFG through ArqCFG into one Opcoes object. On exit ArqCFG.Salva
 * writes the CFG file back. Both readers take key=value lines, skip lines that start with an
 * apostrophe, upper-case the key and ignore unknown keys. clsLog appends to BRAVIREX.LOG in the
 * current directory.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace UTIL {
  /// <summary>
  /// Arquivo de configuração da aplicação
  /// </summary>
  public class ArqCFG {
    /// <summary>
    /// These streams are shared by Verifica and Salva, so the catch blocks can close whatever the
    /// failing call opened.
    /// </summary>
    FileStream fs;
    StreamReader rd;
    StreamWriter wr;
    string strarqcfg;
    string msgerr;

    public ArqCFG(string nome) {
      msgerr = "";
      strarqcfg = Application.StartupPath + "\\" + nome;
    }

    public string MsgErr {
      get { return msgerr; }
    }

    /// <summary>
    /// A missing file returns true with MsgErr set, so the options keep their defaults. Any other
    /// error returns false and stops startup.
    /// </summary>
    public bool Verifica(Opcoes opc) {
      try {
        fs = new FileStream(strarqcfg, FileMode.Open);
        rd = new StreamReader(fs);
        string linha;
        while ((linha = rd.ReadLine()) != null) {
          // The key is everything before the last '=', so "A=B=C" gives key "A=B" and value "C".
          int pos = linha.LastIndexOf('=');
          // pos > 0 skips lines without '=' and lines that start with it.
          if (pos > 0 && linha[0] != '\'') {
            // The key is not trimmed, so "CommPort = 2" gives "COMMPORT " and matches no case.
            string chave = linha.Substring(0, pos).ToUpper();
            // The value is upper-cased, so a stored project path is upper-case too.
            string valor = linha.Substring(pos + 1).ToUpper().Trim();
            switch (chave) {
              case "PATHPROJETO":
                if (valor != "") {
                  // A path that does not exist leaves the previous directory in place.
                  if (Directory.Exists(valor)) opc.DiretorioProjeto = valor;
                  else MessageBox.Show("Atenção Diretório de Projetos Inexistente, assumindo diretório da Aplicação !", "BraviRex", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                break;
              case "COMMPORT":
                int porta = Util.CInt(valor);
                // Non-numeric text gives 0 from CInt, so it falls back to port 1, as does "7".
                opc.nPortComm = (porta >= 1 && porta <= 4) ? porta : 1;
                break;
              case "BAUDRATE":
                int baud = Util.CInt(valor);
                int idx = Array.IndexOf(COMMDRIVER.CommDefs.KBaudRate, (object)baud);
                // A rate not found in KBaudRate falls back to that table's entry at index 4.
                opc.nBaudRate = idx < 0 ? COMMDRIVER.CommDefs.KBaudRate[4] : baud;
                break;
              case "ENDRPLCCOMM":
                // The leading "00" lets a one-digit or empty value still give two characters, so
                // "A" becomes "0A", which is 10, and "" becomes "00", which falls back to 1.
                valor = "00" + valor;
                // Only the last two characters count, so "1FF" reads as "FF", which is 255.
                int endr = Util.CHexVal(valor.Substring(valor.Length - 2));
                opc.EndrPLCComm = (endr >= 1 && endr <= 255) ? endr : 1;
                break;
            }
          }
        }
        rd.Close();
        fs.Close();
        return true;
      }
      catch (FileNotFoundException ex) {
        msgerr = "Não encontrou arquivo " + ex.FileName + "! Utilizando padrão.";
        return true;
      }
      catch (Exception ex) {
        msgerr = "Erro ArqINI: " + ex.Message;
        if (fs != null) fs.Close();
        return false;
      }
    }

    /// <summary>
    /// FileMode.Create replaces the file. The four keys are written in the form Verifica reads
    /// back.
    /// </summary>
    public bool Salva(Opcoes opc, clsLog Log) {
      try {
        fs = new FileStream(strarqcfg, FileMode.Create);
        wr = new StreamWriter(fs);
        wr.WriteLine("PathProjeto=" + opc.DiretorioProjeto);
        wr.WriteLine("CommPort=" + opc.nPortComm);
        wr.WriteLine("BaudRate=" + opc.nBaudRate);
        // The byte cast keeps the low 8 bits, and CHex writes two digits, so 10 is saved as "0A".
        wr.WriteLine("EndrPLCComm=" + Util.CHex((byte)opc.EndrPLCComm));
        wr.Close();
        fs.Close();
        return true;
      }
      catch (Exception ex) {
        msgerr = "Erro SalvaArqCFG: " + ex.Message;
        if (fs != null) fs.Close();
        return false;
      }
    }
  }

  /// <summary>
  /// Arquivo de inicialização da aplicação
  /// </summary>
  public class ArqINI {
    string strarqini;
    string msgerr;

    public ArqINI(string nome) {
      msgerr = "";
      strarqini = Application.StartupPath + "\\" + nome;
    }

    public string MsgErr {
      get { return msgerr; }
    }

    /// <summary>
    /// Unlike ArqCFG, a missing file returns false, which stops startup.
    /// </summary>
    public bool Verifica(Opcoes opc) {
      try {
        FileStream fs = new FileStream(strarqini, FileMode.Open);
        StreamReader rd = new StreamReader(fs);
        string linha;
        while ((linha = rd.ReadLine()) != null) {
          // This reader splits at the first '=' and does not trim the value.
          int pos = linha.IndexOf('=');
          if (pos > 0 && linha[0] != '\'') {
            string chave = linha.Substring(0, pos).ToUpper();
            string valor = linha.Substring(pos + 1).ToUpper();
            switch (chave) {
              case "FHABMANUT":
                // Any value but TRUE gives false, so "TRUE " with a trailing space is false.
                opc.fHabManut = Util.CStrBoolean(valor);
                break;
            }
          }
        }
        rd.Close();
        fs.Close();
        return true;
      }
      catch (FileNotFoundException ex) {
        msgerr = "Erro: Não Achou Arquivo de Inicializacao !" + ex.FileName;
        return false;
      }
      catch (Exception ex) {
        msgerr = "Erro AbreArqINI: " + ex.Message;
        return false;
      }
    }
  }

  /// <summary>
  /// Log de avisos e mensagens do programa
  /// </summary>
  public class clsLog {
    string slog;
    string slogd;
    FileStream fs;
    StreamWriter wr;
    bool err;

    public clsLog() {
      try {
        fs = new FileStream("BRAVIREX.LOG", FileMode.Append, FileAccess.Write);
        wr = new StreamWriter(fs);
        wr.AutoFlush = true;
        err = false;
      }
      catch (Exception ex) {
        MostraErro(ex);
        err = true;
      }
    }

    public void MostraErro(Exception merr) {
      string msg = "Situação Inválida, Enviar os Arquivos PGERR.PGL \r e BraviRex.Log para suporte@fabricante.example";
      MessageBox.Show(msg, "BRAVIREX", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      Msg = "***>" + merr.ToString();
    }

    public void ShowOk(IWin32Window owner, string msg, string titulo) {
      Msg = titulo + " - " + msg;
      MessageBox.Show(owner, msg, titulo, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    public void ShowOk(string msg, string titulo) {
      Msg = titulo + " - " + msg;
      MessageBox.Show(msg, titulo, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    public void ShowOk(string msg) {
      Msg = msg;
      MessageBox.Show(msg, "BraviRex", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    public void ShowErro(string msgerr, string titulo) {
      Msg = "***>Erro: " + msgerr + " em " + titulo;
      MessageBox.Show(msgerr, titulo, MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }

    /// <summary>
    /// Runs on the finalizer thread. If the constructor failed, wr (and maybe fs) is null here.
    /// </summary>
    ~clsLog() {
      if (wr != null) wr.Close();
      if (fs != null) fs.Close();
    }

    public bool Err {
      get { return err; }
    }

    /// <summary>
    /// The setter prefixes the line with a dd/MM/yy-HH:mm:ss time stamp. Reading MsgD copies its
    /// text into Msg, which writes it again without a stamp.
    /// </summary>
    public string MsgD {
      get {
        Msg = slogd;
        return slogd;
      }
      set {
        slogd = value;
        if (wr != null) wr.WriteLine(DateTime.Now.ToString("dd/MM/yy-HH:mm:ss") + ">> " + slogd);
      }
    }

    public string Msg {
      get {
        // Reading goes through the setter, so each read writes the stored text to the log once
        // more.
        Msg = slog;
        return slog;
      }
      set {
        slog = value;
        if (wr != null) wr.WriteLine(slog);
      }
    }
  }

  /// <summary>
  /// Opções gerais da aplicação
  /// </summary>
  public class Opcoes {
    public int nPortComm;
    public bool fHabManut;
    public int nBaudRate;
    public int EndrPLCComm;
    string dirprojeto;

    public string DiretorioProjeto {
      get { return dirprojeto; }
      // An empty value means the application folder. The constructor sets the field directly and
      // skips this rule.
      set { dirprojeto = value == "" ? Application.StartupPath : value; }
    }

    public Opcoes(int endrplccomm, int nportcomm, int nbaudrate, string DirProjeto) {
      EndrPLCComm = endrplccomm;
      nPortComm = nportcomm;
      fHabManut = false;
      dirprojeto = DirProjeto;
      nBaudRate = nbaudrate;
    }
  }

  /// <summary>
  /// Palavra de 16 bits separada em Msb e Lsb
  /// </summary>
  public class Word {
    int wrd;
    short lsb;
    short msb;

    public Word(int wrd) {
      this.wrd = wrd;
      ConverteMsbLsb();
    }

    public Word() {
      wrd = 0;
      lsb = 0;
      msb = 0;
    }

    public byte Lsb {
      get { return (byte)lsb; }
      set {
        lsb = value;
        ConverteWord();
      }
    }

    public byte Msb {
      get { return (byte)msb; }
      set {
        msb = value;
        ConverteWord();
      }
    }

    public int Wrd {
      get { return wrd; }
      set {
        wrd = value;
        ConverteMsbLsb();
      }
    }

    /// <summary>
    /// The parts keep only the low 16 bits while wrd keeps the full value. Wrd = 0x12345 gives Msb
    /// 0x23 and Lsb 0x45, but Wrd stays 0x12345 until a byte is set, which turns it into 0x2345.
    /// </summary>
    void ConverteMsbLsb() {
      lsb = (byte)(wrd & 0xFF);
      msb = (byte)(wrd >> 8);
    }

    void ConverteWord() {
      // Msb 0x12 and Lsb 0x34 give 0x1234.
      wrd = (msb << 8) + lsb;
    }
  }

  /// <summary>
  /// Funções gerais de conversão
  /// </summary>
  public class Util {
    public const char vbTab = '\t';
    public const char vbCR = '\r';
    public const char vbLF = '\n';

    /// <summary>
    /// Digit table used by CAscii.
    /// </summary>
    public static char[] chex = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// CWord(0x12, 0x34) gives 0x1234.
    /// </summary>
    public static int CWord(byte msb, byte lsb) {
      return (msb << 8) + lsb;
    }

    public static byte Msb(int wrd) {
      return (byte)(wrd >> 8);
    }

    public static byte Lsb(int wrd) {
      return (byte)(wrd & 0xFF);
    }

    public static int CInt(string str) {
      // IsNumeric accepts '.', which int.Parse does not, so "1.5" gives 0.
      if (IsNumeric(str) && str.IndexOf('.') < 0) return int.Parse(str);
      return 0;
    }

    public static short CShort(string str) {
      // A leading '-' fails IsNumeric, so negatives give 0. Values above 32767 make short.Parse
      // throw OverflowException.
      if (IsNumeric(str) && str.IndexOf('.') < 0) return short.Parse(str);
      return 0;
    }

    /// <summary>
    /// Maps by character range with no check, assuming a hex digit: 'F' gives 70 - 65 + 10 = 15,
    /// and 'f' also gives 15.
    /// </summary>
    public static int CCharhexval(char ach) {
      int code = ach;
      if (code < 'A') return code - '0';
      if (code < 'a') return code - 'A' + 10;
      return code - 'a' + 10;
    }

    /// <summary>
    /// Reads from the right, multiplying the place value by 16 each step: "1A" gives 10 * 1 + 1 *
    /// 16 = 26, and "" gives 0.
    /// </summary>
    public static int CHexVal(string shex) {
      int val = 0;
      int mult = 1;
      for (int i = shex.Length - 1; i >= 0; i--) {
        val += mult * CCharhexval(shex[i]);
        mult <<= 4;
      }
      return val;
    }

    public static int CHexVal(char[] shex) {
      int val = 0;
      int mult = 1;
      for (int i = shex.Length - 1; i >= 0; i--) {
        val += mult * CCharhexval(shex[i]);
        mult <<= 4;
      }
      return val;
    }

    /// <summary>
    /// Adding 55 maps 10..15 to 'A'..'F', and adding 48 maps 0..9 to '0'..'9'. 0xAF gives "AF", and
    /// the result always has two characters.
    /// </summary>
    public static string CHex(byte bt) {
      int nlow = bt % 16;
      int nhigh = bt >> 4;
      char clow, chigh;
      if (nhigh > 9) chigh = (char)(nhigh + 55); else chigh = (char)(nhigh + 48);
      if (nlow > 9) clow = (char)(nlow + 55); else clow = (char)(nlow + 48);
      return chigh.ToString() + clow.ToString();
    }

    /// <summary>
    /// Gives four digits, high byte first: 0x1234 gives "1234".
    /// </summary>
    public static string CHex(short vl) {
      byte bhigh = (byte)(vl >> 8);
      byte blow = (byte)(vl % 256);
      return CHex(bhigh) + CHex(blow);
    }

    /// <summary>
    /// Gives eight digits, high half first.
    /// </summary>
    public static string CHex(int vl) {
      short shigh = (short)(vl >> 16);
      short slow = (short)(vl % 65536);
      return CHex(shigh) + CHex(slow);
    }

    /// <summary>
    /// The match ignores case, and any text but TRUE gives false.
    /// </summary>
    public static bool CStrBoolean(string sbool) {
      switch (sbool.ToUpper()) {
        case "TRUE":
          return true;
        case "FALSE":
          return false;
        default:
          return false;
      }
    }

    public static bool IsAscII(char ach) {
      return ach >= ' ' && ach <= '~';
    }

    public static bool IsCharHex(char ach) {
      return (ach >= '0' && ach <= '9') || (ach >= 'A' && ach <= 'F') || (ach >= 'a' && ach <= 'f');
    }

    public static bool IsCharNum(char ach) {
      return (ach >= '0' && ach <= '9') || ach == '.';
    }

    /// <summary>
    /// An empty string gives false.
    /// </summary>
    public static bool IsNumHex(string str) {
      for (int i = 0; i < str.Length; i++) if (!IsCharHex(str[i])) return false;
      return str.Length > 0;
    }

    public static bool IsNumeric(string str) {
      for (int i = 0; i < str.Length; i++) if (!IsCharNum(str[i])) return false;
      return str.Length > 0;
    }

    /// <summary>
    /// "C:\P\proj.PGL" gives "proj". A path with no backslash or no dot gives "". A dot only in a
    /// folder name, as in "C:\a.b\c", gives a negative length, and Substring throws.
    /// </summary>
    public static string SeparaNomeArq(string nomearqpath) {
      int posbarra = nomearqpath.LastIndexOf('\\');
      int posponto = nomearqpath.LastIndexOf('.');
      if (posbarra < 0 || posponto < 0) return "";
      return nomearqpath.Substring(posbarra + 1, posponto - posbarra - 1);
    }

    /// <summary>
    /// "C:\P\proj.PGL" gives "C:\P", and a path with no backslash gives "".
    /// </summary>
    public static string SeparaDirArq(string nomearqpath) {
      int posbarra = nomearqpath.LastIndexOf('\\');
      if (posbarra < 0) return "";
      return nomearqpath.Substring(0, posbarra);
    }

    /// <summary>
    /// 0x42 gives 42. Nibbles are not checked, so 0x1A gives 20.
    /// </summary>
    public static int CBcdInt(byte vlBCD) {
      int dezena = vlBCD >> 4;
      int unidade = vlBCD & 0x0F;
      return dezena * 10 + unidade;
    }

    /// <summary>
    /// Uses only the low 16 bits: 0x1234 gives 34 + 12 * 100 = 1234.
    /// </summary>
    public static int CBcdInt(int vlBCD) {
      byte bhigh = (byte)(vlBCD >> 8);
      byte blow = (byte)(vlBCD & 0xFF);
      return CBcdInt(blow) + CBcdInt(bhigh) * 100;
    }

    /// <summary>
    /// 42 gives 0x42. Values of 100 and above give a tens nibble over 9, so 123 gives 0xC3.
    /// </summary>
    public static int CIntBCD(byte vl) {
      int dezena = vl / 10;
      int unidade = vl % 10;
      return (dezena << 4) + unidade;
    }

    /// <summary>
    /// Values up to 9999 give four BCD digits: 1234 gives 0x1234.
    /// </summary>
    public static int CIntBCD(int vl) {
      int centenas = vl / 100;
      int resto = vl % 100;
      int bcdhigh = CIntBCD((byte)centenas);
      int bcdlow = CIntBCD((byte)resto);
      return (bcdhigh << 8) + bcdlow;
    }

    /// <summary>
    /// Prepends each bit so the highest bit comes first: CIntBin(5, 4) gives "0101".
    /// </summary>
    public static string CIntBin(int vl, int nbits) {
      string sbin = "";
      int mask = 1;
      for (int i = 0; i < nbits; i++) {
        sbin = ((vl & mask) != 0 ? "1" : "0") + sbin;
        mask <<= 1;
      }
      return sbin;
    }

    /// <summary>
    /// Gives the same two upper-case digits as CHex(byte), taken from the chex table: 0x3C gives
    /// "3C".
    /// </summary>
    public static string CAscii(byte bt) {
      int nlow = bt & 0x0F;
      int nhigh = bt >> 4;
      return chex[nhigh].ToString() + chex[nlow].ToString();
    }
  }
}
