/*
 * Appends application messages to BRAVIREX.Log in the current working directory: MsgD adds a
 * timestamp, Msg writes the text as given, and setting fHab to false stops all writing.
 */
using System;
using System.IO;

namespace GaltaNex.TALNELIA
{
    public class clsLog
    {
        private string slog, slogd;
        private FileStream fsLog;
		private StreamWriter swLog;
		private bool fhab;

        public clsLog ()
		{
			try 
			{
				fsLog = new FileStream("BRAVIREX.Log", FileMode.Append);
				swLog = new StreamWriter(fsLog);
				fhab = true;
			}
			catch	(Exception e)
			{
				throw new Exception("GBL.Log Initialize",e);
			}
		}
        public void Finaliza ()
		{
			swLog.Close();
			fsLog.Close();
		}
        public string MsgD
        {
			set
			{
				slogd= value;
				if (fhab)
                    swLog.WriteLine("<<" + DateTime.Now.ToString() + ">> " + slogd);
			}
			// Reading either property calls the Msg setter, so it writes that text to the log
			// again while writing is on.
			get{Msg= slogd; return slogd;}
		}		
		// entrada de mensagem no Log e saida no console ou na tela
		public string Msg
		{
			set
			{
				slog= value;
				if ( fhab)
                    swLog.WriteLine(slog);
			}
			get{Msg= slog; return slog;}
		}
		public bool fHab
		{
			set{ fhab = value;}
		}
    }
}
