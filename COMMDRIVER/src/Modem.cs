/*
 * Drives a dial-up modem through a DrvCommModBus instance: commands go out with TxModem, replies
 * are read from RxModem and cleared with ClearRxModem. Conectar dials out and Aguardar answers
 * incoming calls. Both poll the received text in loops that pump the Windows message queue, so the
 * UI stays live and can set fCancel to stop them. Progress text is reported only through the Msg
 * event. The fconectado and fcancel flags are reset at the start of each call and shared by both
 * loops.
 */
using System;
using System.Timers;
using System.Windows.Forms;

namespace COMMDRIVER
{
	public class Modem
	{

		#region VARS

		public event MsgHandler Msg;
		public const char vbCR = (char)13;
		public const char vbLF = (char)10;

		#endregion
		#region PRIVADO
		const string KCMD_ATIVO = "ATV1Q0";
		public const string KCMD_DISCAR = "ATS7=100S11=150DTW";
		public const string KCMD_INITMODEM = "AT E1 S7=100 S11=100 V1 X1 Q0 S0=0";


		DrvCommModBus drvmodbus;
		/// <summary>
		/// Used only by Delay as a one-shot wait; its Elapsed handler clears Enabled to end the
		/// wait.
		/// </summary>
		System.Timers.Timer tmrDelay;

		private bool fconectado;
		private bool fcancel;

		#endregion
		#region PUBLICO

		public bool fConectando { get { return fconectado; } }
		public bool fCancel { get { return fcancel; } set { fcancel = value; } }


		#endregion 

		public Modem(DrvCommModBus drvCommModBus)
		{
			tmrDelay = new System.Timers.Timer();
			tmrDelay.Enabled = false;
			tmrDelay.Elapsed += new ElapsedEventHandler(tmrDelay_Elapsed);

			drvmodbus = drvCommModBus;
			fconectado = false;
			fcancel = false;
		}

		private bool InitModem()
		{
			String strrx = "";
			String tx = KCMD_ATIVO + vbCR;

			drvmodbus.TxModem(tx);

			OnMsg("Inicializando Modem...");
			// The fixed 500 ms wait gives the modem time to reply before RxModem is read once; no
			// retry follows.
			Delay(500);
			
			strrx = drvmodbus.RxModem;
			
			if (strrx.IndexOf("OK") > 0)
			{
				OnMsg("Modem Inicializado !");
				return true;
            }
			else
            {
				OnMsg("Modem Não Inicializou...");
				return false;
			}
        }

		public void Envia(String strtx)
        {
			drvmodbus.TxModem(strtx);
			OnMsg("Enviando teste..."); 
		}

		public bool Conectar(string cmddiscar, string numtel)
		{
			int tentativas = 0;
			fconectado = false;
			fcancel = false;

			if (!InitModem()) return false;
			Delay(200);

			//monta comando discar 
			String tx = cmddiscar + numtel + vbCR;
			
			//envia comando
			drvmodbus.TxModem(tx);
			OnMsg(@"Discando Tel.: " + numtel);

			//aguarda eco
			do
			{
				// Spins until the received text equals the sent command exactly, which is the
				// modem's echo. Pumping messages lets a cancel from the UI break the spin.
				Application.DoEvents();
			} while (drvmodbus.RxModem != tx && !fcancel);
			
			//limpa buffer
			drvmodbus.ClearRxModem();

			//Verifica Cancelamento
			if (fcancel)
			{
				OnMsg("Chamada Cancelada!");
				fconectado = false;
				drvmodbus.FechaPortComm();
				return false;
            }

			OnMsg("Chamando Tel.: " + numtel); 

			//aguarda resultado
			do
			{
				Delay(200);
				String msg = drvmodbus.RxModem;
				
				if (msg != "")
				{

					// BUSY, NO DIALTONE, NO CARRIER e NO ANSWER são finais: a chamada acabou sem conectar
					if (msg.IndexOf("BUSY") > 0) { OnMsg("Linha Ocupada !!!"); break; }
					else if (msg.IndexOf("RING") > 0) 
					{ 
						tentativas++; 
						OnMsg("Chamando Destino["+tentativas+"]");
					}
					else if (msg.IndexOf("NO DIALTONE") > 0) { OnMsg("Sem Sinal de Linha"); break; }
					else if (msg.IndexOf("NO CARRIER") > 0) { OnMsg("Sem Portadora"); break; }
					else if (msg.IndexOf("NO ANSWER") > 0) { OnMsg("Sem Resposta !!"); break; }
					else if (msg.IndexOf("CONNECT") > 0) 
					{
						OnMsg("Confirmando Conexão...");
						// Holds for 12 seconds in total (6000 + 3000 + 3000 ms) before the
						// connection is flagged, which also ends the loop.
						Delay(6000);
						OnMsg("Conexão Efetuada !!!");
						Delay(3000);
						Delay(3000);
						fconectado = true;
					}
					else OnMsg("Resposta: "+msg);
					
					// Clearing after each handled reply keeps the same RING from being counted
					// again on the next poll.
					drvmodbus.ClearRxModem();
				}
			} while (!fcancel && !fconectado); // Fica preso até conectar, cancelar ou resultado final
			
			if (fcancel)
            {
				OnMsg("Conexão Cancelada!");
				fconectado = false;
			}

			return fconectado;
		}

		public bool Aguardar(int nport)
		{
			string msg = "";

			fconectado = false;
			fcancel = false;
			OnMsg("Aguardando... ");
			drvmodbus.ClearRxModem();

			int tentativas = 0;

			//aguarda resultado
			do
			{
				Delay(500);
				msg = drvmodbus.RxModem;

				if (msg != "")
				{

					if (msg.IndexOf("RING") > 0) 
					{ 
						tentativas++; 
						OnMsg("Recebendo Chamada["+tentativas+"]");
						// Each RING seen on a poll sends ATA, which tells the modem to answer the
						// call.
						string tx = "ATA" + vbCR;  //Auto Atende
						drvmodbus.TxModem(tx);
					}
					else if (msg.IndexOf("CONNECT") > 0) 
					{
						OnMsg(msg);
						fconectado = true;
					}
					else OnMsg("Resposta: "+msg);
					
					drvmodbus.ClearRxModem();
				}
			} while (!fcancel && !fconectado); // Fica preso até conectar OU cancelar

			if (fcancel)
			{
				OnMsg("Conexão Cancelada!");
				fconectado = false;
			}

			return fconectado;
		}

		private void OnMsg(string msg)
		{
			if (Msg != null) Msg(msg);
		}

		private void Delay(int tmr)
		{
			// Blocks the caller for about tmr milliseconds while still processing window messages.
			// The System.Timers Elapsed event fires on another thread and sets Enabled back to
			// false.
			tmrDelay.Interval = tmr;
			tmrDelay.Enabled = true;
			while (tmrDelay.Enabled) Application.DoEvents();
			tmrDelay.Enabled = false;
		}
		
		private void tmrDelay_Elapsed(object obj, ElapsedEventArgs e)
		{
			tmrDelay.Enabled = false;
		}

		public delegate void MsgHandler(string msg);

	}

}
