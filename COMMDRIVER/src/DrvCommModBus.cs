using System;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using GaltaNex.TALNELIA;

namespace COMMDRIVER {
	/// <summary>
	/// Summary description for DrvCommModBus.
	/// </summary>
	public class DrvCommModBus : CommBase {
		private const int KTIMEOUT=3000; //ms
		private byte[] bufrx=new byte[256];
		private int slaveaddr;
		private bool fbroadcast;
		private System.Timers.Timer tmrCommTimeout;
		private string nomedrv;
		private bool fcancelcomm;
		private int qtderegs;
		private System.Timers.Timer tmrDelay;
		private int nportcomm;
		private int nbaudrate;
		private bool fcommok;
		private bool fcommon;
		private bool fcommerr;
		private bool frunning;
		private string msgerr;
		private int ntimeout;
		private Modem modem;
		private bool fmodem;
		private string rxmodem;
		private bool finitmodem;
		private CommBaseSettings commset;
		private byte btrx;
		private int nbtrx;
		private byte btl;
		private byte bth;
		private int cregread;
		private bool fbtl;
		private string msgenviaprog;
		private int numbytesenviado;
		// Tipos de Exceção . . . . 
		public enum TException{
			ILLEGAL_FUNCTION=1, 
			ILLEGAL_DATA_ADDRESS=2, 
			ILLEGAL_DATA_VALUE=3, 
			SLAVE_DEVICE_FAILURE=4, 
			ACKNOWLEDGE=5, 
			SLAVE_DEVICE_BUSY=6,
			MEMORY_PARITY_ERROR=8,
			GATEWAY_PATH_UNAVAILABLE=10, 
			GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND=11
		} ; 
		//Tipo Function
		public enum TFunction{
			ERROR_ANSWER=0,       // Erro Na Resposta    . . . . 
			READ_MULTIPLE_REGISTERS=3,
			WRITE_SINGLE_REGISTER=6,
			WRITE_MULTIPLE_REGISTERS=16
		};

		public ADU ADU_Tx; //Transmite
		public ADU ADU_Rx; //Recebe

		// Progresso do envio: mensagem da etapa e total de bytes enviados desde AbrePortComm
		public delegate void MudouStatusEnviaProgHandler(string MsgEnviaProg,int NumBytesEnviado);
		public event MudouStatusEnviaProgHandler MudouStatusEnviaProg;

		public delegate void FinalCommHandler();
		private FinalCommHandler finalcomm; // Campo Privado global p/ chamadores de evento

		// Property to manage event
		public event FinalCommHandler FinalComm {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
			add { finalcomm += value; }
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
			remove { finalcomm -= value;}
		}

		// Origina Evento FinalComm
		private void OnFinalComm() {
			// The timer is stopped before fcommon is cleared. Clearing fcommon is what releases
			// the wait loop in TransmiteADU.
			tmrCommTimeout.Enabled=false;
			fcommon=false;
			if(finalcomm != null) finalcomm();
		}
		private void OnMudouStatusEnviaProg() {
			if(MudouStatusEnviaProg != null) MudouStatusEnviaProg(msgenviaprog,numbytesenviado);
		}
		// Trata o SlaveAddr
		public int SlaveAddr {
			set {
				// Accepts 1 to 255, so broadcast address 0 can come only from the constructor. A
				// changed address waits 10 ms before returning.
				if((value >= 1)&&(value <= 255)) { // Troca somente se For diferente
					if(value != slaveaddr) {
						slaveaddr=value;
						Delay(10);
					}
				}
				else throw (new Exception("Endereço Slave fora da faixa de 01h a ffh."));
			}
		}
		// PROPERTIES . . . . 
		public int nTimeout { // Número de Timeouts a tentar
			set { ntimeout=value; }
		}
		public bool fCancelComm {
			get { return fcancelcomm; }
			set { fcancelcomm=value; }
		}
		public bool fCommOn {
			get { return fcommon; }
		}
		public bool fCommOk {
			get { return fcommok; }
		}
		public bool fCommErr {
			get { return fcommerr; }
		}
		public string NomeDrv {
			get { return nomedrv;} 
		}
		// Mensagem de Erro
		public string MsgErr {
			get { return msgerr; } 
		}
		public string RxModem {
			get {return rxmodem;}
		}
		/// <summary>
		/// Splits a 16-bit value, e.g. 0x1234 gives Msb 0x12 and Lsb 0x34. Bits above 16 are
		/// dropped.
		/// </summary>
		private byte Msb(int wrd) { return (byte)((wrd & 0xff00) >> 8); }
		private byte Lsb(int wrd) { return (byte)((wrd & 0xff));  }
		//
		// Monta Mensagem de Resposta para ModBus Write Multiple Registers . . . 
		//
		private void RxWriteMultipleRegisters(){
			// nbtrx is the 1-based position of btrx in the reply. The echo is 8 bytes: address,
			// function, start address hi/lo, register count hi/lo, CRC lo/hi.
			switch(nbtrx){
			case 3: // bth
				bth=btrx;
				break;
			case 4: // btl
				btl=btrx;
				ADU_Rx.Reg_Addr=(bth << 8) +btl;
				if(ADU_Rx.Reg_Addr != ADU_Tx.Reg_Addr) { // Erro na Transmissão
					msgerr="Erro Slave não Respondeu Reg_Addr!";
					fcommerr=true;
				}
				break;
			case 5: // bth
				bth=btrx;
				break;
			case 6: // btl
				btl=btrx;
				ADU_Rx.nRegs=(bth << 8) +btl;
				if(ADU_Rx.nRegs != ADU_Tx.nRegs) { // Erro na Transmissão
					msgerr="Erro Slave não Respondeu nRegs!";
					fcommerr=true;
				}
				break;
			// The CRC arrives low byte first, the same order used for Buff[6] and Buff[7] on
			// transmit.
			case 7:
				btl=btrx;
				break;
			case 8:
				bth=btrx;
				ADU_Rx.CRC=(bth << 8)+btl;
				ADU_Rx.nBytesBuff=8;
				if(!ADU_Rx.CRCOk) {
					msgerr="Erro CRC!";
					fcommerr=true;
				}
				// This is called even after a CRC error so the wait ends. fcommerr then makes
				// TransmiteADU retry.
				OnFinalComm(); // Comunicação Terminada . . . 
				break;
			// Reached only past the 8th byte, so the reply is longer than the echo.
			default:
				msgerr="Erro Compr. Resposta...";
				fcommerr=true;
				break;
			}
		}
		//
		// Monta Mensagem de Resposta para ModBus Write SingleWRegister . . . 
		//
		private	void RxWriteSingleRegister(){
			// The reply echoes the request: address hi/lo and the written value hi/lo, then CRC
			// lo/hi.
			switch(nbtrx){
			case 3: // bth
				bth=btrx;
				break;
			case 4: // btl
				btl=btrx;
				ADU_Rx.Reg_Addr=(bth << 8) +btl;
				if(ADU_Rx.Reg_Addr != ADU_Tx.Reg_Addr) { // Erro na Transmissão
					msgerr="Erro Slave não Respondeu Reg_Addr!";
					fcommerr=true;
				}
				break;
			case 5: // bth
				bth=btrx;
				break;
			case 6: // btl
				btl=btrx;
				ADU_Rx.Val_Regs[0]=(bth << 8) +btl;
				if(ADU_Rx.Val_Regs[0] != ADU_Tx.Val_Regs[0]) { // Erro na Transmissão
					msgerr="Erro Slave não Respondeu ValReg0!";
					fcommerr=true;
				}
				break;
			case 7:
				btl=btrx;
				break;
			case 8:
				bth=btrx;
				ADU_Rx.CRC=(bth << 8)+btl;
				ADU_Rx.nBytesBuff=8;
				if(!ADU_Rx.CRCOk) {
					msgerr="Erro CRC Slave!";
					fcommerr=true;
				}
				OnFinalComm(); // Comunicação Terminada . . . 
				break;
			default:
				msgerr="Erro Compr. Resposta...";
				break;
			}
		}
		//
		// Monta Mensagem de Resposta para ModBus Read Multiple Registers . . . 
		//
		private void RxReadMultipleRegisters(){
			// Reply layout: address, function, byte count, 2 bytes per register, then CRC. For 2
			// registers the byte count is 4 and the frame is 3+4+2=9 bytes.
			switch(nbtrx){
			case 3: // Qtde de Bytes Lidos . . . 
				// Integer division truncates an odd count, e.g. 5 gives 2.
				ADU_Rx.nRegs=btrx/2; // qtde bytes/2 = qtde regs
				if(ADU_Rx.nRegs != ADU_Tx.nRegs) { // Erro na Transmissão
					msgerr="Erro Slave não Respondeu nRegs!";
					fcommerr=true;
				}
				else {
					cregread=0;
					fbtl=false;
				}
				break;
			default:
				if(cregread < ADU_Rx.nRegs) { // Se for vlr Registrador . . . 
					if(fbtl) { // Byte Low
						btl=btrx;
						ADU_Rx.Val_Regs[cregread++]=(bth << 8)+btl;
						fbtl=false;
					}
					else { // Byte Hi, que vem primeiro
						bth=btrx;
						fbtl=true;						
					}
				}
				else { // CRC ?
					if(fbtl) { // Byte hi
						bth=btrx;
						ADU_Rx.CRC=(bth << 8)+btl;
						// This records the received frame length, e.g. 9 for two registers, before
						// CRCOk is read.
						ADU_Rx.nBytesBuff=nbtrx;
						if(!ADU_Rx.CRCOk) {
							msgerr="Erro CRC Slave!";
							fcommerr=true;
						}
						OnFinalComm(); // Comunicação Terminada . . . 
					}
					else {
						btl=btrx;
						fbtl=true;
					}
				}
				break;
			}
		}
		protected override void OnRxChar(byte BtRx){
			// While the modem dialog is open, received bytes go to the modem text buffer and not
			// to the Modbus decoder.
			if(finitmodem) DecodModem(BtRx);
			else DecodModBus(BtRx);
		}
		protected override CommBaseSettings CommSettings(){
			return commset;
		}
		//
		public DrvCommModBus(int SlaveAddr){
			nomedrv="ModBus";
			ADU_Tx=new ADU();
			ADU_Rx=new ADU();
			tmrCommTimeout=new System.Timers.Timer();
			tmrCommTimeout.AutoReset=true;
			tmrCommTimeout.Enabled=false;
			ntimeout=KTIMEOUT;
			tmrCommTimeout.Interval=ntimeout;
			tmrCommTimeout.Elapsed+=new System.Timers.ElapsedEventHandler(CommTimeout);
			tmrDelay=new System.Timers.Timer();
			tmrDelay.Elapsed+=new System.Timers.ElapsedEventHandler(tmrDelay_Elapsed);
			tmrDelay.Enabled=false;
			tmrDelay.Interval=2;
			fcommerr=false;
			slaveaddr=SlaveAddr;
			fbroadcast=false;
			fcommok=false;
			fcommon=false;
			modem=new Modem(this);
			fmodem=false;
			finitmodem=false;
			rxmodem="";
			msgerr="";
			commset=new CommBaseSettings(); // Valores Default p/ uso de Comunicações
		}
		private bool ConectaModem(){
			// finitmodem, and the fInitModem of the settings the port reads, are raised only while
			// the modal dialog is open, so dial-up traffic is never decoded as Modbus.
			finitmodem=commset.fInitModem=true;
			frmModem frm=new frmModem(modem,nportcomm,true);
			frm.ShowDialog();
			finitmodem=commset.fInitModem=false;
			frm.Dispose();
			return frm.fModemOk;
		}
		//
		// Abre Porta de Comunicação e Verifica Modem se Houver
		//
		public bool AbrePortComm(int nPort,int nBaudRate,bool fModem){
			nportcomm=nPort;
			nbaudrate=nBaudRate;
			commset.port="COM"+nportcomm;
			commset.baudRate=nBaudRate;
			fmodem=fModem;
			numbytesenviado=0;
			try {
				fcommok=Open(); 
				if(fcommok) {
					fcancelcomm=false;
					frunning=false;
					if(fmodem) {
						// When a modem is used, the port stays open only if the dialog reports a
						// connection.
						fcommok=ConectaModem();
						if(!fcommok) {
							msgerr="Conexão com Modem não Concluída...";
							FechaPortComm();
							return false;
						}
					}
				}
				else msgerr="Erro Abre Porta de Comunicação COMM"+nPort+"!";
			}
			catch(CommPortException e){
				msgerr="Erro Abre Porta de Comunicação COMM"+nPort; 
				if(e.InnerException != null) msgerr+=": "+e.InnerException.Message;
				msgerr+="!";
				return false;
			}
			return fcommok;
		}
		//
		// Fecha Porta de Comunicação
		//
		public void FechaPortComm(){
			Close();
			fcommok=false;
		}
		
		public bool ReadMultipleRegisters(int reg_address,int qtde_regs){
			qtderegs=qtde_regs;
			// Limits are 1 to 125 registers and addresses 0 to 0xffff. The request is always 8
			// bytes, e.g. slave 1 reading 10 registers from 0x0100 sends 01 03 01 00 00 0A and
			// then CRC lo, hi.
			if((reg_address < 0)||(reg_address > 0xffff)) return false;
			else if((qtderegs < 1)||(qtderegs > 125)) return false;
			else {
				ADU_Tx.Address=slaveaddr;                      // Endereço do Slave
				ADU_Tx.FunctionCode=TFunction.READ_MULTIPLE_REGISTERS;  // Função do ModBus
				ADU_Tx.Reg_Addr=reg_address;                   // Primeiro Endereço de Registrador
				ADU_Tx.nRegs=qtderegs;                         // Número de Registradores
				ADU_Tx.Buff[0]=(byte)slaveaddr;                // byte 0 - Slave Addr
				ADU_Tx.Buff[1]=(byte)ADU_Tx.FunctionCode;      // byte 1 - Function
				ADU_Tx.Buff[2]=Msb(reg_address);               // byte 2 - Endereco Hi
				ADU_Tx.Buff[3]=Lsb(reg_address);               // byte 3 - Endereco Lo
				ADU_Tx.Buff[4]=Msb(qtderegs);                  // byte 4 - Qtde Regs Hi onde 1 Reg=2 Bytes
				ADU_Tx.Buff[5]=Lsb(qtderegs);                  // byte 5 - Qtde Regs Lo
				// The length already counts the two CRC bytes when CalcCRC is called.
				ADU_Tx.nBytesBuff=8;
				ADU_Tx.CRC=ADU_Tx.CalcCRC(); // Calcula CRC
				ADU_Tx.Buff[6]=Lsb(ADU_Tx.CRC);
				ADU_Tx.Buff[7]=Msb(ADU_Tx.CRC);
				return TransmiteADU(); // Informações Completa para Transmitir PDU: Slave Addr, CRC, ...
			}
		}
		//
		public bool WriteMultipleRegisters(int reg_address,int[] regs_value){
			// A null array throws here, before the range checks. The limit is 120 registers, and
			// values are not range-checked; Msb/Lsb keep only their low 16 bits.
			qtderegs=regs_value.Length;
			if((reg_address < 0)||(reg_address > 0xffff)) return false;
			else if((qtderegs < 1)||(qtderegs > 120)) return false;
			else {
				ADU_Tx.Address=slaveaddr;                      // Endereço do Slave
				ADU_Tx.FunctionCode=TFunction.WRITE_MULTIPLE_REGISTERS;  // Função do ModBus
				ADU_Tx.Reg_Addr=reg_address;                   // Primeiro Endereço de Registrador
				ADU_Tx.nRegs=qtderegs;                         // Número de Registradores
				ADU_Tx.Buff[0]=(byte)slaveaddr;                // byte 0
				ADU_Tx.Buff[1]=(byte)ADU_Tx.FunctionCode;      // byte 1 - Function
				ADU_Tx.Buff[2]=Msb(reg_address);               // byte 2
				ADU_Tx.Buff[3]=Lsb(reg_address);               // byte 3
				ADU_Tx.Buff[4]=Msb(qtderegs);                  // byte 4
				ADU_Tx.Buff[5]=Lsb(qtderegs);                  // byte 5
				ADU_Tx.Buff[6]=(byte)(2*qtderegs);             // byte 6 - Número Total de Bytes dos Registors/Values
				int c=0;
				for(c=0;c<qtderegs;c++) { // Values
					ADU_Tx.Buff[7+2*c]=Msb(regs_value[c]);
					ADU_Tx.Buff[8+2*c]=Lsb(regs_value[c]);
				}
				// The frame is 7 header bytes, 2 per register and 2 CRC bytes, e.g. 3 registers
				// give byte count 6 and 15 bytes.
				ADU_Tx.nBytesBuff=2*qtderegs+9;
				ADU_Tx.CRC=ADU_Tx.CalcCRC(); // Calcula CRC
				ADU_Tx.Buff[7+2*qtderegs]=Lsb(ADU_Tx.CRC);
				ADU_Tx.Buff[8+2*qtderegs]=Msb(ADU_Tx.CRC);
				return TransmiteADU();                        // Informações Completa para Transmitir PDU: Slave Addr, CRC, ...
			}
		}
		//
		public bool WriteSingleRegister(int reg_address,int reg_value){
			qtderegs=1;
			if((reg_address < 0)||(reg_address > 0xffff)) return false;
			else if((reg_value < 0)||(reg_value > 0xffff)) return false;
			else {
				ADU_Tx.Address=slaveaddr;                      // Endereço do Slave
				ADU_Tx.FunctionCode=TFunction.WRITE_SINGLE_REGISTER;  // Função do ModBus
				ADU_Tx.Reg_Addr=reg_address;                   // Primeiro Endereço de Registrador
				ADU_Tx.Val_Regs[0]=reg_value;                  // Unico Registrador
				ADU_Tx.Buff[0]=(byte)slaveaddr;                // byte 0
				ADU_Tx.Buff[1]=(byte)ADU_Tx.FunctionCode;      // byte 1 - Function
				ADU_Tx.Buff[2]=Msb(reg_address);               // byte 2
				ADU_Tx.Buff[3]=Lsb(reg_address);               // byte 3
				ADU_Tx.Buff[4]=Msb(reg_value);                 // byte 4
				ADU_Tx.Buff[5]=Lsb(reg_value);                 // byte 5
				ADU_Tx.nBytesBuff=8;
				ADU_Tx.CRC=ADU_Tx.CalcCRC(); // Calcula CRC
				ADU_Tx.Buff[6]=Lsb(ADU_Tx.CRC);
				ADU_Tx.Buff[7]=Msb(ADU_Tx.CRC);
				return TransmiteADU();                        // Informações Completa para Transmitir PDU: Slave Addr, CRC, ...
			}
		}
		//
		// Envia ADU Pela Porta de Comunicação . . . 
		//
		private bool TransmiteADU(){
			int ntry=0;
			nbtrx=0;
			msgerr="";
			if(slaveaddr < 0) {
				msgerr="Endereço Slave não Inicializado!";
				fcommerr=true; // Finaliza anormalmente
				OnFinalComm();
				return false;
			}
			if(!fcommok) { // Se porta não aberta . . . 
				msgerr="Porta de Comunicação não Inicializada!";
				fcommerr=true; // Finaliza anormalmente
				OnFinalComm();
				return false;
			}
			try {
				do {
					// Decoding restarts at the first reply byte on every try, so bytes from a
					// failed try are not counted in the next one.
					nbtrx=0;
					fbroadcast=(ADU_Tx.Address==0);  // Verifica se BroadCast
					fcommon=true;           // Comunicação On
					fcommerr=false;        // Inicialmente uma bandeira em False
					// The timeout is read again on every try, so a changed nTimeout applies to the
					// next try. The timer auto-resets, but CommTimeout stops it on its first tick.
					tmrCommTimeout.Interval=ntimeout;
					tmrCommTimeout.Enabled=true;         // Liga o Timeout p/ Checar Link
					byte[] txbuff=new byte[ADU_Tx.nBytesBuff];
					Array.Copy(ADU_Tx.Buff,txbuff,ADU_Tx.nBytesBuff);
					// The loop below keeps pumping window messages until the exchange ends:
					// OnFinalComm clears fcommon, a decode check or CommTimeout sets fcommerr, or
					// the caller sets fCancelComm. The call blocks but the UI stays responsive.
					Send(txbuff); // Transmite os Bytes da Mensagem . . . 
					if(fbroadcast&&(ADU_Tx.FunctionCode!=TFunction.READ_MULTIPLE_REGISTERS)) OnFinalComm(); // BroadCast: escrita sem resposta
					while(fcommon&&(!fcancelcomm)&&(!fcommerr)) Application.DoEvents();
					// A frame is sent at most three times. It is repeated only when the try ended
					// in error and was not cancelled, so a good reply on any try ends the loop.
					ntry++; // Retentativa de Envio de Preferência
				} while(!fcancelcomm&&fcommerr&&(ntry<3)); // Termina Comunicação por Tx, Timeout ou Cancel . . .
				// Cancel is checked before error. fcancelcomm stays set until AbrePortComm or the
				// caller clears it, so until then every later transmit returns false right after
				// sending.
				if(fcancelcomm) { // Verifica se cancelado . . . 
					msgerr="Comunicação Cancelada !";
					OnFinalComm();
					return false;
				}
				if(fcommerr) { // Verifica Erro de Comunicação pelo CRC e outros Erros . . . 
					// Verifica Erro . . . se houve Timeout retorna bandeira abaixo . . . 
					OnFinalComm();
					return false;
				}
			}
			catch(Exception e){
				fcommon=false;
				msgerr="Erro Transmite ADU: "+e.Message;
				return false;
			}
			return true;
		}
		//
		// Habilita envio de Programa para o CPU
		//
		public bool HabEnviaProg(){
			return WriteSingleRegister(GBL.Prj.Cpu.Modelo.Rng.EndrHabProg,CommDefs.KVALCMD);
		}
		//
		// Envia o Programa Ladder, do Buffer montado pelo Preenche
		//
		public bool EnviaProgPLC(Projeto Prj){
			// O Preenche põe o programa no índice EndrProg menos a base: 512 no DALROLIO, MAXBUFFER
			// nos demais.
			int ibase=(Prj.Cpu.CodModelo==clsModeloCPU.TCodModeloCPU.DALROLIO) ? 512 : GaltaNex.TALNELIA.Buffer.MAXBUFFER;
			msgenviaprog="Enviando Programa Ladder...";
			return EnviaBuffer(Prj,Prj.Cpu.Modelo.EndrProg-ibase,Prj.Buffer.NumBytesProg,Prj.Cpu.Modelo.EndrProg);
		}
		//
		// Envia Telas da IHM, depois do EnviaProgPLC
		//
		public bool EnviaIHMPLC(Projeto Prj){
			msgenviaprog="Enviando Telas IHM...";
			return EnviaBuffer(Prj,Prj.Cpu.Modelo.EndrIHM-GaltaNex.TALNELIA.Buffer.MAXBUFFER,Prj.Buffer.NumBytesIHM,Prj.Cpu.Modelo.EndrIHM);
		}
		//
		// Grava dados na memória EEPROM
		//
		public bool GravaEEPROM(){
			return WriteSingleRegister(GBL.Prj.Cpu.Modelo.Rng.EndrEEPROM,CommDefs.KVALCMD);
		}
		//
		// Envia numbytes do Buffer a partir de ipos, um registrador por byte e nBytesTx bytes por
		// mensagem. Pára no primeiro erro; o progresso é avisado a cada mensagem.
		//
		private bool EnviaBuffer(Projeto Prj,int ipos,int numbytes,int ender){
			bool ret=true;
			int ifim=ipos+numbytes;
			while(ret&&(ipos < ifim)) {
				int nbytesenviar=Math.Min(Prj.Opcoes.nBytesTx,ifim-ipos);
				int[] buffermodbus=new int[nbytesenviar];
				Array.Copy(Prj.Buffer.Buff,ipos,buffermodbus,0,nbytesenviar);
				ret=WriteMultipleRegisters(ender,buffermodbus);
				ipos+=nbytesenviar;
				ender+=nbytesenviar;
				numbytesenviado+=nbytesenviar;
				OnMudouStatusEnviaProg();
				Application.DoEvents();
			}
			return ret;
		}
		//
		// Terminou o Timeout sem Resposta do CPU=??
		//
		private void CommTimeout(Object source,ElapsedEventArgs e){
			// This only flags the error. It runs on a timer thread, and the wait loop in
			// TransmiteADU sees fcommerr and decides whether to retry.
			tmrCommTimeout.Enabled=false;
			if(!fcommon) return; // Tick atrasado de troca já terminada por OnFinalComm
			fcommerr=true;
			if(frunning) msgerr="Perda de Comunicação com o PLC"; 
			else msgerr="Não há Resposta do PLC";
			msgerr+="(Timeout) !";
		}
		//
		// Transmite via Modem
		//
		public bool TxModem(string txmodem){
			try {
				ClearRxModem();
				// Each char is narrowed to its low 8 bits.
				byte[] buff=new byte[txmodem.Length];
				int c=0;
				for(c=0;c<txmodem.Length;c++)
					buff[c]=(byte) txmodem[c];
				Send(buff);
				return true;
			}
			catch(Exception e){
				fcommon=false;
				msgerr="Erro Transmite Modem: "+e.Message;
				return false;		
			}
		}
		// Limpa o conteúdo do buffer recepção do Modem
		public void ClearRxModem() {rxmodem="";}
		//
		// Decodifica Caracter Recebido na Porta Serial Apenas se Modem . . . 
		//
		private void DecodModem(byte BtRx){
			rxmodem+=(char)BtRx;
		}
		//
		// Decodifica Caracter Recebido na Porta Serial ModBus . . . 
		//
		private void DecodModBus(byte BtRx){
			btrx=BtRx;
			if(nbtrx>=ADU_Rx.Buff.Length) return; // Ruído além do buffer: descartado até o próximo TransmiteADU
			ADU_Rx.Buff[nbtrx++]=btrx;
			switch(nbtrx) {
			case 1: // Endereço do Slave
				ADU_Rx.Address=btrx;
				// A mismatch only flags the error. Decoding goes on, but the wait loop exits on
				// fcommerr.
				if(ADU_Rx.Address != ADU_Tx.Address) { // Erro na Transmissão
					msgerr="Erro Resposta de CPU diferente:["+ADU_Rx.Address+"] !";
					fcommerr=true;
				}
				break;
			case 2: // Função 
				ADU_Rx.FunctionCode=(TFunction)btrx;
				if(ADU_Rx.FunctionCode != ADU_Tx.FunctionCode) { // Erro na Transmissão
					msgerr="Erro Slave não respondeu FunctionCode !";
					fcommerr=true;
				}
				break;
			default: 
				switch(ADU_Rx.FunctionCode) {
				// Reached only when the function byte is 0, which has already flagged a mismatch.
				// The exchange ends at the 6th byte.
				case TFunction.ERROR_ANSWER: // Erro de Resposta do Slave . . . 
					if(nbtrx==6) {
						msgerr="Erro Slave não Entendeu a Mensagem !";
						fcommerr=true;
						OnFinalComm();
					}
					break;
				case TFunction.WRITE_MULTIPLE_REGISTERS:
					RxWriteMultipleRegisters();
					break;
				case TFunction.WRITE_SINGLE_REGISTER:
					RxWriteSingleRegister();
					break;
				case TFunction.READ_MULTIPLE_REGISTERS:
					RxReadMultipleRegisters();
					break;
				default:
					break;
				}
				break;
			}
		}

		//
		private void tmrDelay_Elapsed(object obj,ElapsedEventArgs e) {tmrDelay.Enabled=false;}
		/// <summary>
		/// Pumps messages until tmrDelay's Elapsed handler disables the timer. That handler runs on
		/// a timer thread.
		/// </summary>
		private  void Delay(int tmrdelay){
			tmrDelay.Interval=tmrdelay; // Delay Transmissão ou Recepção. . . 
			tmrDelay.Enabled=true;
			while(tmrDelay.Enabled) Application.DoEvents(); // Delay Miliseconds . . .
		}
	}

}
