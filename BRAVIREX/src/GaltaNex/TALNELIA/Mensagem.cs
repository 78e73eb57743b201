/*
 * Shows the application's modal message dialogs through frmMensagem and turns their result into a
 * bool or a TMsgResp; each call first records the text through GBL.Log.Msg.
 */
using System;
using System.Windows.Forms;

namespace GaltaNex.TALNELIA
{
	public class Mensagem
	{
        /// <summary>
        /// Respostas de possíveis de MessageBox. 
        /// Ok, Cancel, Não, Sim.
        /// </summary>
        public enum TMsgResp
		{
            OK, CANCEL, NAO, SIM
        }

        public const string KMSGERRO= "***Erro ";
		private clsLog log;

		public Mensagem (clsLog Log){log = Log;}

		public void MostraMsgOk (string msgm)
		{
			frmMensagem frmMsg = new frmMensagem(log);
			GBL.Log.Msg= msgm;
			frmMsg.Mostra(msgm, true);
            Application.DoEvents();
		}
		public bool MostraMsgOkCancel (string msgm)
		{
			frmMensagem frmMsg = new frmMensagem(log);
			GBL.Log.Msg = msgm;
			return frmMsg.Mostra(msgm, true, true);
		}
		public void MostraErro (string nome_rot, Exception mErr)
		{
			// The exception's ToString, including its stack trace, follows the routine name after
			// the KMSGERRO prefix.
			MostraMsgOk(KMSGERRO+ nome_rot+": "+mErr.ToString());
		}
		public TMsgResp MostraMsgSimNaoCancel(string msgm)
		{
			frmMensagem frmMsg = new frmMensagem(log);
			GBL.Log.Msg = msgm;
			frmMsg.MostraSimNao(msgm);
            // Flags are checked in the order Sim, Não, Cancel; if none is set, the answer is
            // CANCEL.
            if (frmMsg.fSim)
                return TMsgResp.SIM;
			else if (frmMsg.fNao) 
                return TMsgResp.NAO;
			else if (frmMsg.fCancel)
				return TMsgResp.CANCEL;
            else
                return TMsgResp.CANCEL;
		}
	}
}
