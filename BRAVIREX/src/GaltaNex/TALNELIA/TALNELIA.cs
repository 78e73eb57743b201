/*
 * Starts the application: it shows the splash form, sets up the globals and loads the option file,
 * then runs the main form as a modal dialog, and afterwards saves the options and closes the log.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
    public class TalneLia
    {	
        public static frmApresentacao frmapr;
        #region Inicializacao
	    // retorna false se aborta a inicializacao
        public static bool Inicializacao(string arqprj)
        {
            frmapr = new frmApresentacao(false);
            frmapr.Show();
            GBL.Inicializa(arqprj);
            Application.DoEvents();
            Cursor.Current= Cursors.WaitCursor;
            frmapr.Msg= "Verificando Processos...";
            Application.DoEvents();
		    //Get current Process name. If it is > 1 there's another copy already running.
            String currentProcessName = Process.GetCurrentProcess().ProcessName;
            Process[] currentProcessArray = Process.GetProcessesByName(currentProcessName);

            // GetProcessesByName includes this process, so more than one entry means another copy
            // is running; logging is then turned off for this instance, which also drops the entry
            // line below.
            if (currentProcessArray.Length > 1)
            {
				string appRunning = currentProcessArray[1].MainWindowTitle;
				GBL.Log.fHab = false;
			}
		
			GBL.Log.MsgD = "Entrou no BRAVIREX Versão: "+ GBL.Cfg.VersaoApp +"."+GBL.Cfg.VersaoRev;                
            frmapr.Msg= "Verificando ArqCFG...";
            Application.DoEvents();
            // Its result is ignored, so startup always continues.
            ArqCFG.Verifica();
            return true;
        }
		private static void Finalizacao ()
		{
			GBL.DrvComm= null;
			ArqCFG.Salva();
			GBL.Log.MsgD = "Saiu do BRAVIREX";
			GBL.Log.Finaliza();
        }
        #endregion
        /// <summary>
        /// Windows Forms needs the single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
		// a string pode ser vazio ou o nome do projeto
		public static void Main(string [] args)
        {
            try
            {
				string pathargs="";
				if(args.Length>0)
					pathargs = args[0];

                if(Inicializacao(pathargs))
                {
					frmPrincipal frmPrinc= new frmPrincipal();
                    frmapr.Close();
                    frmapr= null;
					frmPrinc.ShowDialog();
				}
				// Runs after the main form closes, saving the option file and closing the log.
				Finalizacao();
            }
            catch (Exception e) {GBL.Msg.MostraErro("Main",e);}
        }
    }
}
