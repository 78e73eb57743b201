using System;
using System.Windows.Forms;
using LADDER; 
using PROJETO;
using UTIL;
using BRAVIREX;

/// <summary>
/// MAIN Objeto da aplicacao BraviRex
/// </summary>
namespace BRAVIREX {
	/// <summary>
	///  Entrada Main do Programa 
	/// </summary>
	public class BraviRexEntry {
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread for its dialogs and
		/// controls.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			// With no argument the project name stays empty, so nothing is named for loading at
			// startup.
			string aprj = "";
			if(args.Length > 0) aprj = args[0];	
			BraviRex  Prog = new BraviRex();
			Prog.Executa(aprj);
		}
	}

  /// <summary>
  /// Objeto Dispara Aplicacao
  /// </summary>
  public class BraviRex {
    public const string KVERSAOAPP = "1.3.6";     
    public const short KC256 = 256;
    public const int KLADDERWIDTH = 750; 
    public const short KCZERO = 0; 
    public const byte KBZERO = 0; 
    public const byte KBLIVRE = 0xFF; 
    //STRING 
    public const string KEXTARQPGL = ".PGL"; 
    public const string KNOMEARQINI = "BRAVIREX.INI"; 
    public const string KNOMEARQCFG = "BRAVIREX.CFG"; 
    public const int KMAXPONTOS = 16; //Maximo num de Pontos
    //ENDEREÇOS 
    public const int KENDLADPLC = 0xAA3F;  //dummy 43583
    public const int KINITELIHM = 0xAACC;  //dummy 43724
    public const int KENDTELIHM = 0xAA55;  //dummy 43605
    public const int KENDTELALRM = 0xAAAA; //dummy 43690

    /// <summary>
    /// Objeto geral do projeto atual
    /// </summary>
    public Projeto Prj;
    /// <summary>
    /// Versao Atual da aplicação
    /// </summary>
    public string Versao;
    /// <summary>
    /// Log para teste do programa
    /// </summary>
    public clsLog Log;
    public string ArqProjIni;

    /// <summary>
    /// Funcao Principal que executa a aplicação
    /// </summary>
    /// <param name="aprj">nome do arquivo projeto a ser carregado</param>
    public void Executa(string aprj) {
      ArqProjIni = aprj;   //associa nome do arquivo projeto a ser carregado no inicio
      if (Inicializa()) { //realiza inicializacoes basicas
        frmPrincipal form = new frmPrincipal(this);
        form.ShowDialog(); //dispara programa principal e aguarda escolha do projeto
     }       
      if (Log!=null) Log.MsgD = "***Saiu do BRAVIREX***";
    }
    
    /// <summary>
    /// Returns false when the program must not start: another copy is running, or an option file
    /// failed.
    /// </summary>
    bool Inicializa() {
      //Verifica se já está executando
      string curprocessname = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
      // The count includes this process, so more than one entry means another copy with the same
      // process name is already running.
      System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(curprocessname);
      if (procs.Length > 1) {
        MessageBox.Show("O Programa já está Rodando...", "BRAVIREX", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }     
      //usa classe de versao da biblioteca do Forms para achar a versão atual
      Versao = Application.ProductVersion; 
      //Inicializa log de avisos e mensagens na pasta de execução BRAVIREX.LOG
      Log = new clsLog();   
      Log.MsgD = "***Entrou em BRAVIREX***";  
      Prj = new Projeto(); //cria objeto de controle do Projeto  
      // The INI file is read before the CFG file, so the CFG values are applied last.
      ArqINI ini = new ArqINI(KNOMEARQINI);
      if (!ini.Verifica(Prj.Opcoes)) {
        MessageBox.Show(ini.MsgErr, "BRAVIREX");      
        // Sai sem Finaliza, que gravaria as opções padrão sobre o arquivo CFG ainda não lido.
        return false;
      }
      ini = null;
       ArqCFG cfg = new ArqCFG(KNOMEARQCFG);
      if (!cfg.Verifica(Prj.Opcoes)) {
        MessageBox.Show(cfg.MsgErr);      
        return false;
      }
      cfg = null;        
 
      return true;
    } 

    /// <summary>
    /// Libera todos os recursos alocados e sai da aplicação
    /// </summary>
    public bool Finaliza() {
      //verifica se precisa salvar mudanças no Arquivo Projeto
      if (Prj.fOK && Projeto.VerifAlterado(this) ) return false;  

      // The options in memory are written back on every exit, so values rejected at load are saved
      // in their corrected form.
      ArqCFG cfg = new ArqCFG(KNOMEARQCFG);   
      cfg.Salva(Prj.Opcoes, Log);
      return true;    
    }
  } //fim BraviRex

  /// <summary>
  /// Text box for an address of numcendr hex digits, which can be preceded by numletra fixed
  /// letters that the caret may not enter.
  /// </summary>
  public class TextEndrHexa : TextBox
	{
		int valhex;
		LADDERDEFS.TOpCode opcode;
		int numcendr;
		int numletra;
		bool fmostraletra;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the shown text one character per position. Edits change it in place, and ValHex
		/// rebuilds it from the value.
		/// </summary>
		char[] sendr = new char[6];
	    
		public TextEndrHexa(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			Init();
		}
		public TextEndrHexa()
		{
			InitializeComponent();
			Init();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		private void Init()
		{
			this.KeyDown  += new KeyEventHandler(this.TextEndrHexa_KeyDown);
			this.KeyPress += new KeyPressEventHandler(this.TextEndrHexa_KeyPress);
			this.Enter += new EventHandler(this.TextEndrHexa_Enter);
		}
		
		public bool fMostraLetra
		{
			get{return fmostraletra;}
			set{fmostraletra = value;}
		}
	
		public int ValHex
		{
			get{ return valhex; }
			set{ valhex = value;
				if(fmostraletra) Text = InstrGeral.StrLetraEndr(valhex, opcode);
				else	{
					string strendr = InstrGeral.StrEndr(valhex);
					// This assumes StrEndr returns at least 3 characters; with numcendr 2 the text
					// keeps the last 2 characters.
					Text = strendr.Substring(3-numcendr);
					// In plain hex mode there is no letter prefix, so digits begin at position 0.
					numletra = 0;
				}
				 sendr = Text.ToCharArray();
			}
		}
		public LADDERDEFS.TOpCode Opcode
		{
			get{ return opcode; }
			set{ 
				opcode = value;
				// Set Opcode before ValHex, because the digit and letter counts it sets decide the
				// text layout and the parse.
				numcendr = InstrGeral.VerifNumCEndr(opcode);
				numletra = InstrGeral.VerifNumLetra(opcode);
			}
		}

		private int ConvertSendrVal()	{
			char[] ahex = new char[numcendr];
			// Skips the letter prefix. With numletra 1, numcendr 3 and text "X1A2" this parses
			// "1A2" to 418.
			Array.Copy(sendr, numletra, ahex, 0, numcendr);
			return Util.CHexVal(ahex);
		}

		private void TextEndrHexa_KeyDown(object sender, KeyEventArgs e)	{
			int selindex = SelectionStart;
			bool modif = false;
			Keys key = e.KeyCode;
			// Backspace clears the digit to the left of the caret and never reaches the letter
			// prefix.
			if(key == Keys.Back) {
				if(selindex > numletra)	{
					selindex--;
					sendr[selindex] = '0';
					modif = true;
				}
			}
			else if(key == Keys.Delete || key == Keys.Space) {
				// Delete and Space zero the digit under the caret and move right, but a letter
				// position is skipped without changing it.
				if(selindex < sendr.Length) {
					if(selindex >= numletra) sendr[selindex] = '0';
					selindex++;
					modif = true;
				}
			}
			else if(key == Keys.Left ) {
				if(selindex > numletra) {
					selindex--;
					modif = true;
				}
			}
			else if(key == Keys.Right ) {
				if(selindex < sendr.Length)
					selindex++;
			}
			if(modif) {
				ValHex = ConvertSendrVal();
			}
			SelectionStart = selindex;
			// Every key is marked handled so the base TextBox never edits the text itself.
			e.Handled = true;
		}

		private void TextEndrHexa_KeyPress(object sender, KeyPressEventArgs e) 		{
			char key = e.KeyChar;
			int selindex = SelectionStart; 

			// A non-hex character still causes the value to be rebuilt below, but nothing is
			// stored for it.
			if( Util.IsCharHex(key) && selindex < sendr.Length ) {
				if(fmostraletra) {
					if(selindex >= numletra) sendr[selindex] = key;
				}
				else sendr[selindex] = key;
				selindex++;
			}
			ValHex = ConvertSendrVal();
			SelectionStart = selindex;
			e.Handled = true;
		}
		private void TextEndrHexa_Enter(object sender, EventArgs e)
		{
			// On focus the caret is placed on the first digit, after any letter prefix.
			SelectionStart = numletra;
			SelectionLength = 0;
		}
	}
}
