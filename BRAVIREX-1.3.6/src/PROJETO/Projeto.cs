/*
 * Holds every part of one open project: buffer, CPU, HMI, PLC setup, ladders and the six comment
 * lists. It also tracks whether a project is open (fOK) and whether it changed. The constructor
 * only builds empty parts. Inicializa resets them and marks the project open and unchanged.
 * VerifAlterado collects the change flags of all parts and, if any is set, asks whether to save
 * before the caller goes on.
 */
using System.Collections;
using System.Windows.Forms;

namespace PROJETO {
  /// <summary>
  /// Objeto geral de controle do Projeto
  /// </summary>
  public class Projeto {
    public Buffer Buffer;
    public CPU.Cpu Cpu;
    public IHM.Ihm Ihm;
    public ConfigPLC CfgPLC;
    public LADDER.Ladder Ladder;
    public ArrayList Ladders;
    public COMENT.ListComentCTTOUT ListComentCTTOUT;
    public COMENT.ListComentTMRCTD ListComentTMRCTD;
    public COMENT.ListComentSEL ListComentSEL;
    public COMENT.ListComentINA ListComentINA;
    public COMENT.ListComentOUTA ListComentOUTA;
    public COMENT.ListComentJMPCALL ListComentJMPCALL;
    public Header HdrPGL;
    public UTIL.Opcoes Opcoes;
    /// <summary>
    /// These static catalogs are built again by every Projeto constructor, so all instances share
    /// the one built last.
    /// </summary>
    public static IHM.FuncoesCampo FuncoesCampos;
    public static CPU.Modelos ModelosCPU;
    public static IHM.Modelos ModelosIHM;
    string nome;
    bool falterado;
    bool fok;

    public Projeto() {
      this.Buffer = new Buffer();
      HdrPGL = new Header();
      CfgPLC = new ConfigPLC();
      Ladders = new ArrayList();
      Ihm = new IHM.Ihm();
      Cpu = new CPU.Cpu();
      ListComentCTTOUT = new COMENT.ListComentCTTOUT();
      ListComentTMRCTD = new COMENT.ListComentTMRCTD();
      ListComentSEL = new COMENT.ListComentSEL();
      ListComentINA = new COMENT.ListComentINA();
      ListComentOUTA = new COMENT.ListComentOUTA();
      ListComentJMPCALL = new COMENT.ListComentJMPCALL();
      // These are the defaults: PLC address 1, port 1, 9600 baud and the application folder.
      // BraviRex startup then overwrites them from the INI and CFG files.
      Opcoes = new UTIL.Opcoes(1, 1, 9600, Application.StartupPath);
      ModelosCPU = new CPU.Modelos();
      ModelosIHM = new IHM.Modelos();
      FuncoesCampos = new IHM.FuncoesCampo();
      fok = false;
    }

    public bool fAlterado {
      get { return falterado; }
      set { falterado = value; }
    }

    public string Nome {
      get { return nome; }
      // Only a different name marks the project changed; assigning the same name leaves the flag
      // as it was.
      set {
        if (value != nome) {
          nome = value;
          falterado = true;
        }
      }
    }

    public bool fOK {
      get { return fok; }
      set { fok = value; }
    }

    /// <summary>
    /// Inicializa o projeto com o nome informado
    /// </summary>
    public void Inicializa(string nomeproj) {
      Ladders.Clear();
      ListComentCTTOUT.Inicializa();
      ListComentINA.Inicializa();
      ListComentOUTA.Inicializa();
      ListComentSEL.Inicializa();
      ListComentTMRCTD.Inicializa();
      ListComentJMPCALL.Inicializa();
      Cpu.Inicializa();
      // Called on the type, not on CfgPLC, with the range of the CPU's current model.
      ConfigPLC.Inicializa(Cpu.Modelo.Rng);
      Ihm.Inicializa();
      // Sets the field directly so that opening a project under a name does not mark it changed.
      nome = nomeproj;
      falterado = false;
      fok = true;
    }

    /// <summary>
    /// The ArrayList indexer throws ArgumentOutOfRangeException for an index outside the list.
    /// </summary>
    public LADDER.Ladder GetLadder(int nlad) {
      return (LADDER.Ladder)Ladders[nlad];
    }

    /// <summary>
    /// Verifica se o projeto foi alterado e pergunta se deve salvá-lo
    /// </summary>
    /// <returns>true se o usuário cancelou</returns>
    public static bool VerifAlterado(BRAVIREX.BraviRex pgl) {
      // With no project open there is nothing to save, so the user is not asked.
      if (!pgl.Prj.fOK) return false;
      // ORs in the flags of the parts without clearing them, so the project flag stays set until
      // the Yes branch clears it. Only the Ladder field is checked, not the entries of Ladders.
      pgl.Prj.fAlterado |= pgl.Prj.CfgPLC.fAlterado | pgl.Prj.Ladder.fAlterado | pgl.Prj.ListComentCTTOUT.fAlterado |
                          pgl.Prj.ListComentSEL.fAlterado | pgl.Prj.ListComentTMRCTD.fAlterado | pgl.Prj.ListComentINA.fAlterado |
                          pgl.Prj.ListComentOUTA.fAlterado | pgl.Prj.ListComentJMPCALL.fAlterado | pgl.Prj.Ihm.fAlterado |
                          pgl.Prj.Cpu.fAlterado;
      if (pgl.Prj.falterado) {
        switch (MessageBox.Show("O Projeto " + pgl.Prj.Nome + " foi alterado. Deseja Salvá-lo ? ", "Projeto",
                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) {
          // Saves, clears the flag and returns false so the caller goes on, as Finaliza does when
          // it then writes the CFG file.
          case DialogResult.Yes:
            ArqPGL.Salva(pgl, false, false);
            pgl.Prj.fAlterado = false;
            return false;
          case DialogResult.No:
            return false;
          // Returning true makes Finaliza stop and report that the application must not close.
          case DialogResult.Cancel:
            return true;
          default:
            return false;
        }
      }
      return false;
    }
  }
}
