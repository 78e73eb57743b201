/*
 * Holds the communication and project-folder options that ArqCFG loads and saves.
 */
namespace GaltaNex.TALNELIA
{
    public class Opcoes
    {
        public int nPortComm;
        public bool fHabManut;
        public int nBaudRate;
        public int EndrPLCComm;
        public int nTimeout;
        public int nTempoLinhaMuda;
		private string dirprojeto;
        public string DiretorioProjeto
        {
            get { return dirprojeto; }
            // An empty string becomes the startup folder; the constructor writes the field
            // directly, so this substitution applies only to later assignments.
            set { dirprojeto = (value == "") ? System.Windows.Forms.Application.StartupPath : value; }
        }
        /// <summary>
        /// Default byte count, which the constructor does not set.
        /// </summary>
        public int nBytesTx = 16;
        public Opcoes(int endrplccomm, int nportcomm, int nbaudrate, int ntimeout, int ntempolinhamuda, string DirProjeto)
        {
            EndrPLCComm = endrplccomm;
            nPortComm = nportcomm;
            fHabManut = false;
            dirprojeto = DirProjeto;
            nBaudRate = nbaudrate;
            nTimeout = ntimeout;
            nTempoLinhaMuda = ntempolinhamuda;
        }
    }
}
