using System;
using COMMDRIVER;
using System.Runtime.CompilerServices;
using System.Windows.Forms;



namespace MODEM
{
	public class Modem
	{
		public delegate void MsgHandler(string msg);
		/// <summary>
		/// Adding and removing handlers is serialized on this instance.
		/// </summary>
		[method:MethodImpl(MethodImplOptions.Synchronized)]
		public event MsgHandler Msg;

		private const string KCMD_ATIVO		= "ATV1Q0";
		private const string KCMD_DISCAR	= "ATM2DTW";

		private DrvComm		drvcomm;		// Driver de comunicação serial
		private System.Timers.Timer tmrDelay;	// Temporizador de delay

		private bool		fconectando;	// Flag de discagem em curso
		private bool		fcancel;		// Flag de cancelar (telefone ou pc)
		private bool		fconectado;		// Flag de conectado por telefone

		public bool fConectando
		{	get { return fconectando; }
		}
		
		public bool fCancel
		{	get { return fcancel; }
			// The setter lets the UI stop Discar or Aguardar, since their loops call DoEvents and
			// see the flag on the next pass.
			set { fcancel = value; }
		}

		private void OnMsg(string msg)
		{
			if ( Msg != null )
				Msg(msg);
		}

		// Construtor da Classe Modem
		//-------------------------------------
		public Modem () 
		{
			// Criando Temporizador de Delay
			tmrDelay			= new System.Timers.Timer();
			tmrDelay.Enabled	= false;
			tmrDelay.Elapsed	+= new System.Timers.ElapsedEventHandler(tmrDelay_Elapsed);
			// Criando Driver Serial
			drvcomm				= new DrvComm();
			// Criando Flags
			fconectando			= false;
			fcancel				= false;
		}

		// Função de Inicialização da Porta Serial
		//-----------------------------------------
		private bool InicializaComm(int nPort)
		{	
			try 
			{
				// Always opens at 9600 baud. Any exception from the driver counts as a failed
				// open.
				return drvcomm.AbrePortComm(nPort, 9600);
			}
			catch 
			{
				return false;
			}
		}

		// Função de Auto Deteção do Telefone
		//-----------------------------------
		public int AutoDetecta()
		{
			// Tries ports 1 to 4 in order and returns the first that answers OK. Returns -1 if
			// none does.
			for (int nport = 1; nport < 5; nport++)
			{
				OnMsg("Inicializando Porta Comm" + nport);
				if ( InicializaComm(nport) ) 
				{
					// Envia 'ATV1Q0' e espera 500ms
					// Se receber 'OK' retorna porta
					drvcomm.Tx(KCMD_ATIVO + (char)13);
					Delay(500);
					string rt = drvcomm.Rx;
					if ( rt.IndexOf("OK") > 0 ) 
					{
						drvcomm.FechaPortComm();
						return nport;
					}
				}
				// The port is closed even when opening failed or no OK came back, before the next
				// port is tried.
				drvcomm.FechaPortComm();
			}

			return -1;
		}

		// Função para discar
		//----------------------
		public bool Discar(int nport, string numtel)
		{
			// Inicializa Porta
			bool fdrv = InicializaComm(nport);
			string rx = "";

			// Inicializa flag de conexão em curso
			fconectando = true;
			// Cleared at the start so a cancel or connection left over from an earlier call does
			// not end this one.
			fcancel		= false;
			fconectado	= false;

			if ( fdrv ) 
			{
				// Envia Comando de Discar para o Telefone
				string cmd = KCMD_DISCAR + numtel + (char)13;
				drvcomm.Tx( cmd );
				OnMsg("Discando "+numtel);
				// Loops until the modem echoes the exact dial command back. A cancel from the UI,
				// set during DoEvents, also ends the wait.
				do 
				{
					// Processa eventos do Windows e aguarda comando do telefone
					Application.DoEvents();
					rx = drvcomm.Rx;
				}
				while ( rx != cmd && !fcancel );
				
				// Verifica se foi cancelada a discagem
				if (fcancel)
				{
					OnMsg("Chamada Cancelada!");
					fconectando = false;
					drvcomm.FechaPortComm();
					return false;
				}
				
				// Processa eventos do telefone
				OnMsg("Chamando "+numtel);
				// Drops the command echo and anything received before it, so only modem replies
				// are parsed.
				drvcomm.ClearRx(); 
				int iRING = 0;
				do 
				{
					rx = drvcomm.Rx;
					if (rx != "")
					{
						if (rx.IndexOf("OK") > 0)
						{
							OnMsg("Resposta OK");
						}
						else if (rx.IndexOf("RING") > 0)
						{
							iRING++;
							OnMsg("Chamando Destino["+iRING+"]");
						}
						else if (rx.IndexOf("NO DIALTONE") > 0)
						{
							OnMsg("Sem Sinal de Linha");
						}
						else if (rx.IndexOf("CONNECT") > 0)
						{
							OnMsg("Conexão Efetuada !!!");
							fconectado = true;
						}
						else 
						{
							OnMsg("Resposta: "+rx);
							// Any reply that is not OK, RING, NO DIALTONE or CONNECT ends the call
							// loop through the cancel flag, so the method returns false.
							fcancel = true; 
						}

						drvcomm.ClearRx();
					}

					// Processa eventos do Windows
					Application.DoEvents();
				}
				while ( !fcancel && !fconectado );
				
				// Verifica se foi cancelada a conexão
				if (fcancel)
				{
					OnMsg("Comunicação Cancelada!");
					fconectando = false;
					drvcomm.FechaPortComm();
					return false;
				}

				
				OnMsg("Aguardando sinal do PLC...");
			}
			
			// Finaliza flag de conexão em curso
			fconectando = false;
			drvcomm.FechaPortComm();

			// Returns false only when the port could not be opened. Otherwise the dial sequence
			// has finished without a cancel.
			return fdrv;
		}

		// Função para aguardar
		//----------------------
		public bool Aguardar(int nport)
		{
			// Inicializa Porta
			bool fdrv = InicializaComm(nport);
			string rx = "";

			// Inicializa flag de conexão em curso
			fconectando = true;
			// Cleared at the start so a cancel or connection left over from an earlier call does
			// not end this one.
			fcancel		= false;
			fconectado	= false;

			if ( fdrv ) 
			{
				OnMsg("Aguardando... ");
				drvcomm.ClearRx(); 
				int iRING = 0;
				do 
				{
					rx = drvcomm.Rx;
					if (rx != "")
					{
						if (rx.IndexOf("OK") > 0)
						{
							OnMsg("Resposta OK");
						}
						else if (rx.IndexOf("RING") > 0)
						{
							iRING++;
							OnMsg("Recebendo Chamada["+iRING+"]");
							// Each RING is answered by sending ATH1, which takes the line off
							// hook.
							drvcomm.Tx( "ATH1" + (char)13 );
						}
						else if (rx.IndexOf("NO DIALTONE") > 0)
						{
							OnMsg("Sem Sinal de Linha");
						}
						else if (rx.IndexOf("CONNECT") > 0)
						{
							OnMsg("Conexão Efetuada !!!");
							fconectado = true;
						}
						else 
						{
							OnMsg("Resposta: "+rx);
							// Any reply that is not OK, RING, NO DIALTONE or CONNECT ends the wait
							// through the cancel flag, so the method returns false.
							fcancel = true; 
						}

						drvcomm.ClearRx();
					}

					// Processa eventos do Windows
					Application.DoEvents();
				}
				while ( !fcancel && !fconectado );
				
				// Verifica se foi cancelada a conexão
				if (fcancel)
				{
					OnMsg("Comunicação Cancelada!");
					fconectando = false;
					drvcomm.FechaPortComm();
					return false;
				}
			}
			
			// Finaliza flag de conexão em curso
			fconectando = false;
			drvcomm.FechaPortComm();

			return fdrv;
		}


		// Função para delay simples
		//---------------------------
		private void Delay(int tmr)
		{	tmrDelay.Interval = tmr; tmrDelay.Enabled = true;
			while ( tmrDelay.Enabled ) Application.DoEvents();
		}
		private void	tmrDelay_Elapsed(object obj, System.Timers.ElapsedEventArgs e)
		{	tmrDelay.Enabled = false;
		}
	}
}
