using System;
using System.Collections;

namespace GaltaNex.TALNELIA
{
	/// <summary>
	/// Holds the open project: ladders, the seven comment lists, CPU, HMI and hardware
	/// configuration. fOK stays false until Inicializa runs.
	/// </summary>
	public class Projeto
    {
		public Buffer Buffer;                                   // Buffer de ligação do Editor
        public Cpu Cpu = null;                                  // Instância da CPU.
        public clsIhm Ihm = null;                          		// Instância da IHM.
        public ConfigPLC CfgPLC = null;                     	// Configuração do Hardware
        public LADDER.Ladder Ladder = null;                     // Diagrama Ladder top
        public ArrayList Ladders;                               // Vetor de Diagramas Ladders
        public ListComentCTTOUT ListComentCTTOUT;               // Comentários de CTT ou saídas do ladder
        public ListComentTMRCTD ListComentTMRCTD;               // Comentários de TMR ou CNT
        public ListComentSEL ListComentSEL;                     // Comentários de SEL
        public ListComentINA ListComentINA;                     // Comentários de entradas extendidas
        public ListComentOUTA ListComentOUTA;                   // Comentários de saídas extendidas
        public ListComentJMPCALL ListComentJMPCALL;             // Comentários de subrotinas e Jumps
        public ListComentREG ListComentREG;                     // Comentários de registradores
        public Header HdrPrj;                                   // Header do Projeto
        public Opcoes Opcoes;                                   // Opcoes de Projeto

        private string nome;                                    // Nome do Projeto
        private string descr;                                   // Descrição do Projeto.
        private bool falterado;                                 // Flag de Projeto alterado.
        private bool fok;                                       // Flag de Projeto Inicializado.

        public static clsFuncoesCampo FuncoesCampos;            // Tabela de funcoes de campo
        public static clsModelosCPU ModelosCPU;                 // Tabela com os modelos de cpus de projeto
        public static clsModelosIHM ModelosIHM;                 // Tabela de Modelos de IHM de Projeto

        /// <summary>
        /// The model and field-function tables are static, so each new Projeto replaces the tables
        /// shared by every instance.
        /// </summary>
        public Projeto ()
		{
			Buffer = new Buffer();
			HdrPrj = new Header();
			CfgPLC = new ConfigPLC();
			Ladders = new ArrayList();
            Ihm= new clsIhm();
            Cpu= new Cpu();
            ListComentCTTOUT= new ListComentCTTOUT();
            ListComentTMRCTD= new ListComentTMRCTD();
            ListComentSEL= new ListComentSEL();
            ListComentINA= new ListComentINA();
            ListComentOUTA= new ListComentOUTA();
            ListComentJMPCALL= new ListComentJMPCALL();
            ListComentREG= new ListComentREG();
            // Defaults before the settings file is read: PLC address 1, port 1, 9600 baud, GBL
            // timeouts, and the application folder as project folder.
            Opcoes = new Opcoes(1,1,9600,GBL.KTIMEOUT,GBL.KTEMPOLINHAMUDA,System.Windows.Forms.Application.StartupPath);
            ModelosCPU = new clsModelosCPU();
            ModelosIHM = new clsModelosIHM();
            FuncoesCampos = new clsFuncoesCampo();
			// Built but not ready; VerifAlterado does nothing until Inicializa sets this.
			fok = false;
		}
		// indica se o projeto está alterado
		public bool fAlterado
		{
			get{ return falterado; }
			// Plain set with no cascade; VerifAlterado ORs every part into this, so a false
			// written here can be overwritten.
			set{ falterado = value; }
		}
		// Nome do Projeto
		public string Nome
		{
			get{ return nome; }
			// Assigning the same name leaves the altered flag untouched.
			set{ if (value != nome) {nome = value; falterado = true;} }
		}
		// Descrição do Projeto
		public string Descr
		{
			get{ return descr; }
			set{ if (value != descr) {descr = value; falterado = true;} }
		}
		// Informa se o Projeto está OK
		public bool fOK
		{
			get{ return fok; }
			set{ fok = value; }
		}
		// Inicializa o Projeto para Editor.
		public void Inicializa (string nomeproj)
		{
			// devemos deletar antes os ladders por causa dos comentários de cada ladder
			Ladders.Clear();
            // Every comment list is cleared so no comment from the previous project survives.
            ListComentCTTOUT.Inicializa();
            ListComentINA.Inicializa();
            ListComentOUTA.Inicializa();
            ListComentSEL.Inicializa();
            ListComentTMRCTD.Inicializa();
            ListComentJMPCALL.Inicializa();
            ListComentREG.Inicializa();
            Cpu.Inicializa();
            // Runs after Cpu.Inicializa because it reads the range of the CPU model that call
            // leaves in place.
            ConfigPLC.Inicializa(Cpu.Modelo.Rng);
            Ihm.Inicializa();
            nome = nomeproj;
			descr = "";
			// Loading through the field avoids the Nome setter, so a freshly initialised project
			// is not marked altered.
			falterado = false;
			fok = true;
		}
		// retorna o ladder de um Ladder.Ladders. do projeto.
		public LADDER.Ladder GetLadder (int nlad)
		{
            // Indexes the list directly; nlad must be from 0 to Ladders.Count - 1 or the ArrayList
            // throws.
            return (LADDER.Ladder)Ladders[nlad];
		}

		// verifica se o projeto está alterado e se deve ser salvo antes de fechar
		// ou abrir outro projeto.
		// Retorna TRUE se CANCELOU. FALSE se nao.
		public static bool VerifAlterado()
		{
            // Returns "not cancelled", so callers proceed to close or open without asking.
            if (!GBL.Prj.fOK) return false;       // projeto não está inicializado.

            // Non-short-circuit OR of every part's flag; this reads Ladder.fAlterado, so Ladder
            // must be set whenever fOK is true.
            GBL.Prj.fAlterado |= GBL.Prj.CfgPLC.fAlterado | GBL.Prj.Ladder.fAlterado | GBL.Prj.ListComentCTTOUT.fAlterado | GBL.Prj.ListComentSEL.fAlterado |
                GBL.Prj.ListComentTMRCTD.fAlterado | GBL.Prj.ListComentINA.fAlterado | GBL.Prj.ListComentOUTA.fAlterado |
                GBL.Prj.ListComentJMPCALL.fAlterado | GBL.Prj.ListComentREG.fAlterado | GBL.Prj.Ihm.fAlterado | GBL.Prj.Cpu.fAlterado;
            // os outros ladders também contam, não só o mostrado
            foreach (LADDER.Ladder lad in GBL.Prj.Ladders)
                GBL.Prj.fAlterado |= lad.fAlterado;
			if(GBL.Prj.falterado)
			{
				switch (GBL.Msg.MostraMsgSimNaoCancel("O Projeto "+GBL.Prj.Nome+" foi alterado. Deseja Salvá-lo ? "))
				{
					case Mensagem.TMsgResp.SIM:
                        // The flag is cleared after saving whatever Salva returns, so a failed
                        // save is not asked about again.
                        ArqPrj.Salva(false, false);
                        GBL.Prj.fAlterado = false;
						return false;
					case Mensagem.TMsgResp.NAO:
						return false;
					// Only this answer blocks the caller; any other reply lets it continue.
					case Mensagem.TMsgResp.CANCEL:
						return true;
					default: break;
				}
			}
			return false;
		}
	}
}
