using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using COMMDRIVER;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Process-wide state: the open project, log, messages and comms driver all live here as
	/// statics.
	/// </summary>
	public class GBL
	{		
		public const string NomApp="BRAVIREX";
		public const string KVERSAO = "1.5.4.000";
		public const string KVERSAOBETA = "";
        public const int KTIMEOUT= 300;
        public const int KTEMPOLINHAMUDA = 100;
        public const short KC256= 256;
		public const int KLADDERWIDTH= 750;                         // Largura do Ladder
		public const short KCZERO = 0;                              // Constante 0
        public const byte KBZERO = 0;                               // Constante 00h
        public const byte KBLIVRE = 0xFF;                           // Constante FFh	
        
        public const string KEXTARQPRJ = "PGL";                     // Extensão do Arq de Projeto
        /// <summary>
        /// Neither name is used elsewhere; ArqCFG builds its own path string rather than using
        /// these constants.
        /// </summary>
        public const string KNOMEARQINI = "BRAVIREX.INI";           // Nome do Arq de inicializacao do sistema.
        public const string KNOMEARQCFG = "BRAVIREX.CFG";           // Nome do arquivo de configuração do aplicativo.

        public const int KMAXPONTOS = 16;							// Max pontos por rede no ladder
        /// <summary>
        /// Fixed addresses used in the PLC and HMI memory maps.
        /// </summary>
        public const int KENDLADPLC= 0xAA3F;						// endereço de inicio dos ladders na plc
        public const int KINITELIHM= 0xAACC;						// endereço de inicio de telas na IHM
        public const int KENDTELIHM= 0xAA55;						// endereço de inicio de telas na IHM
        public const int KENDTELALRM= 0xAAAA;						// endereço de inicio de telas de alarmas na IHM

		public static clsLog Log;								// log file class
		public static Mensagem Msg;								// message class
		public static Projeto Prj;                              // variavel de Projeto aberto
        public static DrvCommModBus DrvComm; 					// driver de comunicacao no protocolo MODBUS
		public static string ArqProjIni;
		public static Form frmOrig;

		public static void Inicializa(string arqprojini)
		{
			// The log is created first because Mensagem and every later step write to it.
			Log = new clsLog();
			Msg= new Mensagem(Log);
			Cfg.Inicializa();
            // Projeto's constructor reads Application.StartupPath and GBL timeouts, so it must
            // follow Cfg.Inicializa only by this ordering.
            Prj= new Projeto();
            DrvComm= new DrvCommModBus(1);
			ArqProjIni = arqprojini;
		}
		// retorna FALSE se CANCELOU saida de projeto.
		public static bool Finaliza()
		{ 
			// An uninitialised project never prompts; otherwise a Cancel answer aborts the exit.
			if (Prj.fOK)
				if (Projeto.VerifAlterado()) return false;
            ArqCFG.Salva();
			return true;
		}

		// valor que a caixa mostra, entre Minimum e Maximum: no Mono o Value nem sempre segue o que
		// foi digitado (a primeira tecla não conta como edição, e o Tab nem sempre a confirma)
		public static int ValorNud(NumericUpDown nud)
		{
			int v;
			if (!int.TryParse(nud.Text, nud.Hexadecimal ? NumberStyles.HexNumber : NumberStyles.Integer, null, out v))
				v = (int)nud.Value;
			return (int)Math.Min(Math.Max(v, nud.Minimum), nud.Maximum);
		}

		// **************************************************** cCfg
		public class Cfg
		{
			public static string PathTalneLia;
			public static FileVersionInfo vrsTalneLia;
			public static string VersaoRev;
			public static string VersaoApp;
			public static string DiretorioProjeto;
		
			public static void Inicializa()
			{
				// Uses the current directory at start, so launching from another folder moves both
				// the .Cfg file and version lookup base.
				PathTalneLia= Directory.GetCurrentDirectory()+'\\';
				VersaoApp = "";
				vrsTalneLia = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
				// Version shown as major.minor with the build number kept separately, e.g. 1.5 and
				// 4.
				VersaoApp= vrsTalneLia.FileMajorPart +"."+ vrsTalneLia.FileMinorPart;
				VersaoRev= vrsTalneLia.FileBuildPart.ToString();		
			}
		}
	}
}
