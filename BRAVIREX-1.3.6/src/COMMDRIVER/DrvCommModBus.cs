using System;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using COMMDRIVER;

using UTIL;
using PROJETO;

namespace COMMDRIVER
{
    /// <summary>
    /// Classe que implementa driver para Comunicação Modbus-RTU
    /// </summary>
    public class DrvCommModBus : CommBase
    {
        private const int KTIMEOUT = 1000;  // timeout de comunicação
        private const int KNUMBYTES = 16;   // Número de bytes que dispara evento de progresso
        public enum TFunction               // Definição de Function Code
        {
            ERROR_ANSWER = 0,                 // Slave não consegue Entender Mensagem        
            READ_MULTIPLE_REGISTERS = 0x03,   // Leitura de vários Registros
            WRITE_SINGLE_REGISTER = 0x06,     // Gravação de um Único Registro
            WRITE_MULTIPLE_REGISTERS = 0x10,  // Gravação de vários Registros
        }
        public enum TException              // Definição de Exceção
        {
            ILLEGAL_FUNCTION = 1,       // Função Ilegal
            ILLEGAL_DATA_ADDRESS = 2,   // Endereço de Dado ilegal
            ILLEGAL_DATA_VALUE = 3,     // Valor do Dado ilegal
            SLAVE_DEVICE_FAILURE = 4,   // Falha do Slave
            ACKNOWLEDGE = 5,            // OK
            SLAVE_DEVICE_BUSY = 6,      // Slave Ocupado
            MEMORY_PARITY_ERROR = 8,    // Erro de Paridade (Memória do Slave)
            GATEWAY_PATH_UNAVAILABLE = 0x0A,            // Caminho de Gateway Indisponível
            GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND = 0x0B, // Alvo de Gateway não Responde
        }
        public delegate void MudouStatusEnviaProgHandler(string MsgEnviaProg, int NumBytesEnviado);
        public event MudouStatusEnviaProgHandler MudouStatusEnviaProg;
        public delegate void FinalCommHandler();
        public event FinalCommHandler FinalComm;
        //-------------------------------------------------------------------------------
        public ADU ADU_Tx;               // Buffer de Transmissão de Dados
        public ADU ADU_Rx;               // Buffer de Recepção de Dados
        private string msgenviaprog;
        private int numbytesenviado;
        //-------------------------------------------------------------------------------
        private int slaveaddr;           // endereço do Slave
        private bool fbroadcast;         // comunicação broadcast
        private System.Timers.Timer   tmrCommTimeout;  // timer para timeout de comm
        private string nomedrv;
        private bool fcancelcomm;
        private int qtderegs;
        private bool fcommok;
        private bool fcommon;
        private bool fcommerr;
        private bool frunning;

        public int SlaveAddr
        {
            set {
                // Address 0, the broadcast address, is rejected here, but the constructor assigns
                // its argument without this check.
                if ((value >= 1) && (value <= 255))
                    slaveaddr = value;
                else
                    throw new Exception("Endereço Slave fora da faixa de 01h a ffh.");
            }
        }
        private string msgerr;
        public string MsgErr
        {
            get { return msgerr; }
        }
        private bool fwaitresp;
        private int ntimeout;
        public int nTimeout
        {
            set { ntimeout = value; }
        }
        public bool fCancelComm
        {
            get { return fcancelcomm; }
            set { fcancelcomm = value; }
        }
        public bool fCommOn
        {
            get { return fcommon; }
        }
        public bool fCommOk
        {
            get { return fcommok ; }
        }
        public bool fCommErr
        {
            get { return fcommerr; }
        }
        public string NomeDrv
        {
            get { return nomedrv; }
        }
        //
        private CommBase.CommBaseSettings commset;
        private byte[] bufrx = new byte[256];  // buffer de recepção
        private byte btrx;              // byte lido
        private int nbtrx;              // número de bytes lidos
        private byte btl;               // byte low do word lido
        private byte bth;               // byte high do word lido
        private int cregread;           // cont de reg lidos no Read Reg
        private bool fbtl;              // sinaliza bth habilitado
        //-----------------------------------------------------------------
        // Trata Resposta de transmissão multipla de registros
        private void RxWriteMultipleRegisters()
        {
            // The reply to function 0x10 is always 8 bytes: address, function, register address,
            // register count and CRC. Any byte past the 8th falls into default and marks an error.
            switch (nbtrx)
            {
                case 3: bth = btrx;
                        break;
                case 4: btl = btrx;
                        ADU_Rx.Reg_Addr = (bth<<8) + btl;
                        // verifica se Reg_Addr é igual ao que foi transmitido
                        if (ADU_Rx.Reg_Addr != ADU_Tx.Reg_Addr)
                        {
                            msgerr = "Erro Slave não Respondeu Reg_Addr!";
                            fcommerr = true;
                        }
                        break;
                case 5: bth = btrx;
                        break;
                case 6: btl = btrx;
                        ADU_Rx.nRegs = (bth << 8) + btl;
                        // verifica se QtdeReg é igual ao que foi transmitido
                        if (ADU_Rx.nRegs != ADU_Tx.nRegs)
                        {
                            msgerr = "Erro Slave não Respondeu nRegs!";
                            fcommerr = true;
                        }
                        break;
                // The CRC travels low byte first, so here btl is read before bth, the opposite of
                // the data fields.
                case 7: btl = btrx;
                        break;
                case 8: bth = btrx;
                        ADU_Rx.CRC = (bth<<8)+btl;
                        ADU_Rx.nBytesBuff = 8;    // fixo pq é resposta a transm Multiplos Registros
                        if (!ADU_Rx.CRCOk)
                        {
                            msgerr = "Erro CRC!";
                            fcommerr = true;
                        }
                        OnFinalComm();  // chama function handler
                        break;
                default:
                        msgerr = "Erro Compr. Resposta...";
                        fcommerr = true;
                        break;
            }
        }
        //--------------------------------------------------
        // Trata Resposta de Transmissão de um único registro
        private void RxWriteSingleRegister()
        {
            // The reply to function 0x06 echoes the request: address, function, register address,
            // value and CRC, 8 bytes in all.
            switch (nbtrx)
            {
                case 3: bth = btrx;
                        break;
                case 4: btl = btrx;
                        ADU_Rx.Reg_Addr = (bth << 8) + btl;
                        // verifica se Reg_Addr é igual ao que foi transmitido
                        if (ADU_Rx.Reg_Addr != ADU_Tx.Reg_Addr)
                        {
                            msgerr = "Erro Slave não Respondeu Reg_Addr!";
                            fcommerr = true;
                        }
                        break;
                case 5: bth = btrx;
                        break;
                case 6: btl = btrx;
                        ADU_Rx.Val_Regs[0] = (bth << 8) + btl;
                        // verifica se ValReg és igual ao que foi transmitido
                        if (ADU_Rx.Val_Regs[0] != ADU_Tx.Val_Regs[0])
                        {
                            msgerr = "Erro Slave não Respondeu ValReg0!";
                            fcommerr = true;
                        }
                        break;
                case 7: btl = btrx;
                        break;
                case 8: bth = btrx;
                        ADU_Rx.CRC = (bth << 8) + btl;
                        ADU_Rx.nBytesBuff = 8;    // fixo pq é resposta a transm Único Registro
                        if (!ADU_Rx.CRCOk)
                        {
                            msgerr = "Erro CRC Slave!";
                            fcommerr = true;
                        }
                        OnFinalComm();  // chama function handler
                        break;
                // Unlike the multiple-write decoder, this branch sets msgerr without setting
                // fcommerr, so an over-long reply does not trigger a retry.
                default:
                        msgerr = "Erro Compr. Resposta...";
                        break;
            }
        }
        //---------------------------------------------------------
        // Trata Resposta de Leitura multipla de registros
        private void RxReadMultipleRegisters()
        {
            switch (nbtrx)
            {
                // Byte 3 of a read reply is the byte count. Halving it gives the register count,
                // so a count of 10 means 5 registers. An odd count rounds down and then fails the
                // comparison with nRegs.
                case 3: ADU_Rx.nRegs = btrx/2;
                        // verifica se nRegs é igual ao que foi transmitido
                        if (ADU_Rx.nRegs != ADU_Tx.nRegs)
                        {
                            msgerr = "Erro Slave não Respondeu nRegs!";
                            fcommerr = true;
                        }
                        else
                        {
                            // cregread and fbtl are reset only when the byte count matches. After
                            // a mismatch, the later bytes are decoded with stale counters while
                            // the loop in TransmiteADU is already leaving on fcommerr.
                            cregread = 0;
                            fbtl = false;
                        }
                        break;
                default:
                        // Register data is big-endian and the CRC is little-endian. So the same
                        // fbtl toggle pairs bytes in opposite roles: the first byte of a register
                        // is stored in bth, and the first byte of the CRC in btl.
                        if (cregread < ADU_Rx.nRegs)
                        {
                            if (fbtl)   // tem bth
                            {
                                btl = btrx;
                                ADU_Rx.Val_Regs[cregread++] = (bth << 8) + btl;
                                fbtl = false;
                            }
                            else
                            {
                                bth = btrx;
                                fbtl = true;
                            }
                        }
                        // se já leu todos os registros comparecidos
                        else
                        {
                            if (fbtl)  // tem btl
                            {
                                bth = btrx;
                                ADU_Rx.CRC = (bth << 8) + btl;
                                // Here nbtrx is the full frame length, 3 + 2*nRegs + 2. For 5
                                // registers that is 15. CRCOk presumably relies on nBytesBuff
                                // matching the received length.
                                ADU_Rx.nBytesBuff = nbtrx;
                                if (!ADU_Rx.CRCOk)
                                {
                                    msgerr = "Erro CRC Slave!";
                                    fcommerr = true;
                                }
                                OnFinalComm();  // chama function handler
                            }
                            else
                            {
                                btl = btrx;
                                fbtl = true;
                            }
                        }
                        break;
            }
        }
        //--------------------------------------------------
        private void OnMudouStatusEnviaProg()
        {
            if (MudouStatusEnviaProg != null)
                MudouStatusEnviaProg(msgenviaprog, numbytesenviado);
        }

        /// <summary>
        /// This stops the timeout and clears fcommon, which ends the wait loop in TransmiteADU. It
        /// can run on the serial receive thread, the timer thread or the UI thread, so FinalComm
        /// handlers must not assume the UI thread.
        /// </summary>
        private void OnFinalComm()
        {
            // Desativa Comm Timeout
            tmrCommTimeout.Enabled = false;
            fcommon = false;
            if (FinalComm != null)
                FinalComm();
        }
        //-------------------------------------------------------------
        // evento de recepção de byte
        protected override void OnRxChar(byte BtRx)
        {
            btrx = BtRx;
            // insere byte em buférmodbus
            //----------------------------
            ADU_Rx.Buff[nbtrx++] = btrx;
            // Response frames are decoded byte by byte as they arrive: byte 1 is the slave
            // address, byte 2 the function code, and every later byte goes to the decoder for the
            // function code stored at byte 2. Because nbtrx was already incremented when the byte
            // went into Buff, case 1 means the first byte.
            switch (nbtrx)
            {
                // verifica se Address é o mesmo que foi transmitido
                case 1: ADU_Rx.Address = btrx;
                        if (ADU_Rx.Address != ADU_Tx.Address)
                        {
                            msgerr = "Erro Resposta de CPU diferente:["+ADU_Rx.Address+"] !";
                            fcommerr = true;
                        }
                        break;
                // verifica se Function Code é o mesmo que foi transmitido
                case 2: ADU_Rx.FunctionCode = (TFunction)btrx;
                        if (ADU_Rx.FunctionCode != ADU_Tx.FunctionCode)
                        {
                            msgerr = "Erro Slave não respondeu FunctionCode !";
                            fcommerr = true;
                        }                          
                        break;
                default:
                        // The function code received at byte 2 selects the decoder even when it
                        // differs from the one sent. A reply with any other code matches no case,
                        // so its bytes are ignored until the timeout fires.
                        switch (ADU_Rx.FunctionCode)
                        {
                            // Resposta de Erro de Slave
                            case TFunction.ERROR_ANSWER:
                                // ERROR_ANSWER is matched only when byte 2 is zero, and the frame
                                // is closed at byte 6. A reply with byte 2 set to any other value
                                // never reaches this branch.
                                if (nbtrx == 6)
                                {
                                    msgerr = "Erro Slave não Entendeu a Mensagem !";
                                    fcommerr = true;
                                    OnFinalComm();  // chama function handler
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
                        }
                        break;
            }
        }
        //-----------------------------------------------------
        protected override CommBaseSettings CommSettings()
        {
            return commset;
        }
        /// <summary>
        /// Construtor que inicializa parâmetros do driver
        /// </summary>
        public DrvCommModBus(int SlaveAddr)
        {
            nomedrv = "ModBus";
            ADU_Tx = new ADU();
            ADU_Rx = new ADU();
            tmrCommTimeout = new System.Timers.Timer();
            // AutoReset stays true, and every handler path disables the timer explicitly instead.
            tmrCommTimeout.AutoReset = true;
            tmrCommTimeout.Enabled = false;
            ntimeout = KTIMEOUT;
            tmrCommTimeout.Interval = (double)ntimeout;
            tmrCommTimeout.Elapsed += new System.Timers.ElapsedEventHandler(CommTimeout);
            fcommerr = false;
            slaveaddr = SlaveAddr;
            fbroadcast = false;
            fcommok = false;
            fcommon = false;
            msgerr = "";
            commset = new CommBase.CommBaseSettings();
        }

		#region ROTINAS PUBLICAS COMANDO
		  // Abre Port de Comunicação
          //--------------------------
          public bool AbrePortComm(int nPort, int nBaudRate)
          {
              numbytesenviado = 0;
              // The port name is built as "COM" followed by the number. base.Open reads it through
              // CommSettings, so commset must be filled in before Open is called.
              commset.port = "COM" + nPort.ToString();
              commset.baudRate = nBaudRate;
              try
              {
                  fcommok = base.Open();
                  if (fcommok)
                  {
                      fcancelcomm = false;
                      frunning = false;
                  }
              }
              catch (COMMDRIVER.CommPortException e)
              {
                  msgerr = "Erro Abre Porta de Comunicação COMM" + nPort.ToString();
                  if (e.InnerException!= null)
                      msgerr += ": " + e.InnerException.Message;
                  msgerr += "!";
                  return false;
              }
              return true;
         }
		 public void FechaPortComm()
		 {
			 base.Close();
		     fcommok = false;
         }

         // Monta mensagem de Leitura de Registros (Function Code 0x03)
         //------------------------------------------------------------
         public bool ReadMultipleRegisters(int reg_address, int qtde_regs, bool fWaitResp)
         {
            fwaitresp = fWaitResp;
            qtderegs = qtde_regs;
            if ((reg_address < 0) || (reg_address > 65535))
                return false;
            // 125 registers is the Modbus limit for function 0x03. The reply of 5 + 2*125 = 255
            // bytes fits in a 256-byte frame.
            if ((qtderegs < 1) || (qtderegs > 125))
                return false;
            // Encapsula ADU de Transmissão
            //-----------------------------
            ADU_Tx.Address = slaveaddr;
            ADU_Tx.FunctionCode = TFunction.READ_MULTIPLE_REGISTERS;
            ADU_Tx.Reg_Addr = reg_address;
            ADU_Tx.nRegs = qtderegs;
            ADU_Tx.Buff[0] = (byte)slaveaddr;                   // Slave Address
            ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;         // Function Code
            ADU_Tx.Buff[2] = Util.Msb(reg_address);             // Reg_Address
            ADU_Tx.Buff[3] = Util.Lsb(reg_address);
            ADU_Tx.Buff[4] = Util.Msb(qtderegs);                // qtde registros
            ADU_Tx.Buff[5] = Util.Lsb(qtderegs);
            // The frame is 6 header bytes plus 2 CRC bytes. nBytesBuff is set before CalcCRC,
            // presumably so that it covers only the bytes before the CRC.
            ADU_Tx.nBytesBuff = 8;
            ADU_Tx.CRC = ADU_Tx.CalcCRC();                      // Calcula CRC
            // Modbus-RTU sends the CRC low byte first, unlike the data fields.
            ADU_Tx.Buff[6] = Util.Lsb(ADU_Tx.CRC);                // LSB primeiro
            ADU_Tx.Buff[7] = Util.Msb(ADU_Tx.CRC);                // MSB depois
            return TransmiteADU();
         }
         public bool WriteMultipleRegisters(int reg_address, int[] regs_value, bool fWaitResp)
         {
            fwaitresp = fWaitResp;
            // Each array element is written to Buff as one register of two bytes, high byte first,
            // with a byte count of 2*qtderegs. The frame length is 2*qtderegs + 9, so 16 elements
            // give 41 bytes.
            qtderegs = regs_value.Length;
            if ((reg_address < 0) || (reg_address > 65535))
                return false;
            // The upper limit of 120 keeps 2*qtderegs + 9 within a 256-byte buffer.
            if ((qtderegs < 1) || (qtderegs > 120))
                return false;
            // Encapsula ADU de Transmissão
            //-----------------------------
            ADU_Tx.Address = slaveaddr;
            ADU_Tx.FunctionCode = TFunction.WRITE_MULTIPLE_REGISTERS;
            ADU_Tx.Reg_Addr = reg_address;
            ADU_Tx.nRegs = qtderegs;
            ADU_Tx.Buff[0] = (byte)slaveaddr;                   // Slave Address
            ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;         // Function Code
            ADU_Tx.Buff[2] = Util.Msb(reg_address);             // Reg_Address
            ADU_Tx.Buff[3] = Util.Lsb(reg_address);
            ADU_Tx.Buff[4] = Util.Msb(qtderegs);                // qtde registros
            ADU_Tx.Buff[5] = Util.Lsb(qtderegs);
            ADU_Tx.Buff[6] = (byte)(2*qtderegs);                // byte count
            for (int i = 0; i < qtderegs; i++)                  // valor dos registros
            {
                ADU_Tx.Buff[2*i + 7] = Util.Msb(regs_value[i]);
                ADU_Tx.Buff[2*i + 8] = Util.Lsb(regs_value[i]);
            }
            ADU_Tx.nBytesBuff = 2*qtderegs + 9;
            ADU_Tx.CRC = ADU_Tx.CalcCRC();                      // Calcula CRC
            ADU_Tx.Buff[7 + 2*qtderegs] = Util.Lsb(ADU_Tx.CRC);   // LSB primeiro
            ADU_Tx.Buff[8 + 2*qtderegs] = Util.Msb(ADU_Tx.CRC);   // MSB depois
            return TransmiteADU();
         }
         public bool WriteSingleRegister(int reg_address, int reg_value, bool fWaitResp)
         {
            fwaitresp = fWaitResp;
            qtderegs = 1;
            if ((reg_address < 0) || (reg_address > 65535))
                return false;
            if ((reg_value < 0) || (reg_value > 65535))
                return false;
            // Encapsula ADU de Transmissão
            //-----------------------------
            ADU_Tx.Address = slaveaddr;
            ADU_Tx.FunctionCode = TFunction.WRITE_SINGLE_REGISTER;
            ADU_Tx.Reg_Addr = reg_address;
            ADU_Tx.Val_Regs[0] = reg_value;
            ADU_Tx.Buff[0] = (byte)slaveaddr;                   // Slave Address
            ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;         // Function Code
            ADU_Tx.Buff[2] = Util.Msb(reg_address);             // Reg_Address
            ADU_Tx.Buff[3] = Util.Lsb(reg_address);
            ADU_Tx.Buff[4] = Util.Msb(reg_value);               // Valor do registro
            ADU_Tx.Buff[5] = Util.Lsb(reg_value);
            ADU_Tx.nBytesBuff = 8;
            ADU_Tx.CRC = ADU_Tx.CalcCRC();                      // Calcula CRC
            ADU_Tx.Buff[6] = Util.Lsb(ADU_Tx.CRC);              // LSB primeiro
            ADU_Tx.Buff[7] = Util.Msb(ADU_Tx.CRC);              // MSB depois
            return TransmiteADU();
         }
   		#endregion

        // Realiza Transmissão de ADU
        //---------------------------
        private bool TransmiteADU()
        {
            // Up to 3 transmissions are made. A retry happens only when a response is awaited,
            // nothing was cancelled and the attempt ended with fcommerr, which is set either by
            // the decoder or by the timeout.
            int ntentativa=0;
            nbtrx = 0;

            //  inicia variáveis
            msgerr = "";       
            // verifica se endereço do slave foi inicializado
            if (slaveaddr < 0)
            {
                msgerr = "Endereço Slave não Inicializado!";
                fcommerr = true;
                OnFinalComm();  // chama function handler
                return false;
            }
            if (!fcommok)
            {
                msgerr = "Porta de Comunicação não Inicializada!";
                fcommerr = true;
                OnFinalComm();  // chama function handler
                return false;
            }
            try
            {
                do
                {
                    // fbroadcast is derived from address 0, but SlaveAddr only accepts 1 to 255
                    // and nothing in this class reads the flag.
                    fbroadcast = (ADU_Tx.Address == 0);
                    nbtrx = 0;      // a resposta de cada tentativa começa no primeiro byte
                    fcommon = true;
                    fcommerr = false;
                    // The interval is refreshed on every attempt so that a change to nTimeout is
                    // used on the next send. The timer is started before Send, so the time to
                    // transmit counts toward the timeout.
                    tmrCommTimeout.Interval = (double)ntimeout;
                    tmrCommTimeout.Enabled = true;
                    // Only nBytesBuff bytes are sent, because Buff is a fixed buffer that can hold
                    // bytes left over from a longer earlier frame.
                    byte[] buftx = new byte[ADU_Tx.nBytesBuff];
                    Array.Copy(ADU_Tx.Buff, buftx, ADU_Tx.nBytesBuff);
                    Send(buftx);
                    // This busy-waits on the UI thread. DoEvents keeps the form responsive and
                    // lets the cancel flag change, while the serial and timer callbacks clear
                    // fcommon or set fcommerr on their own threads. Callers must therefore be on
                    // the UI thread, and reentrant calls from event handlers start a new transfer
                    // within this one.
                    while ((fwaitresp) && (fcommon) && (!fcancelcomm) && (!fcommerr))
                    {
                        Application.DoEvents();
                    }
                    ntentativa++;
                    // caso não tenha recebido resposta repete transmissão (Max=3)
                    // ou termina de transmitir
                } while ((fwaitresp) && (!fcancelcomm) && (fcommerr) && (ntentativa < 3));

             
                // verifica se houve cancelamento ou erro de comm
                if (fwaitresp)
                {
                    if (fcancelcomm)
                    {
                        msgerr = "Comunicação Cancelada !";
                        OnFinalComm();  // chama function handler
                        return false;
                    }
                    else if (fcommerr)
                    {
                        OnFinalComm();  // chama function handler
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                fcommon = false;
                msgerr = "Erro Transmite ADU: " + e.Message;
                return false;
            }
        }
        //-------------------------------------------------
        // Começa a transferência do programa para o CPU
        public bool EnviaProgPLC(Projeto Prj)
        {
            int[] buffermodbus = new int[0];
            bool ret;
            
            int ender = Prj.Cpu.Modelo.EndrProg;
            int ipos=0;
            int nbytesEnviar;
            msgenviaprog = "Enviando Programa Ladder...";
            do
            {
                if (buffermodbus != null)
                    buffermodbus = null;
                // Calcula o num de núm de bytes
                nbytesEnviar = Prj.Buffer.NumBytesProg - ipos - KNUMBYTES;
                if (nbytesEnviar < 0)
                    nbytesEnviar = nbytesEnviar + KNUMBYTES;   // num de bytes a transmitir
                else
                    nbytesEnviar = KNUMBYTES;

                buffermodbus = new int[nbytesEnviar];

                Array.Copy(Prj.Buffer.Buff, ipos, buffermodbus, 0, nbytesEnviar);
                // The loop stops at the first failed chunk, but ipos and the progress counter are
                // still advanced for that chunk before the loop exits.
                ret = WriteMultipleRegisters(ender, buffermodbus, true);
                ipos = ipos + nbytesEnviar;
                ender = ender + nbytesEnviar;
                // numbytesenviado is cleared only in AbrePortComm, so the progress count
                // accumulates across the program upload and the IHM upload.
                numbytesenviado += nbytesEnviar;
                OnMudouStatusEnviaProg();
                Application.DoEvents();
            } while ((ipos < Prj.Buffer.NumBytesProg) && (ret));
            return ret;
        }
        // Envia Programa de IHM, tem q ser depois do Envia Prog
        //------------------------------------------------------
        public bool EnviaIHMPLC(Projeto Prj)
        {
            int[] buffermodbus = new int[0];
            bool ret = false;
            
            msgenviaprog = "Enviando Telas IHM...";
            // The IHM data follows the program data in the same Buff. The upload starts at offset
            // NumBytesProg and ends at NumBytesProg + NumBytesIHM, which is why it depends on the
            // program buffer layout.
            int numbytes = Prj.Buffer.NumBytesProg + Prj.Buffer.NumBytesIHM;
            int ender = Prj.Cpu.Modelo.EndrIHM;
            int ipos = Prj.Buffer.NumBytesProg;
            int nbytesEnviar;
            do
            {
                if (buffermodbus != null)
                    buffermodbus = null;
                // Calcula o num de núm de bytes
                nbytesEnviar = numbytes - ipos - KNUMBYTES;
                // This is the same chunking as EnviaProgPLC with the test inverted. When exactly
                // KNUMBYTES bytes remain, the value is 0, which falls into the else branch and
                // still yields 16.
                if (nbytesEnviar > 0)
                    nbytesEnviar = KNUMBYTES;   // num de bytes a transmitir
                else
                    nbytesEnviar = nbytesEnviar + KNUMBYTES;
                buffermodbus = new int[nbytesEnviar];
                Array.Copy(Prj.Buffer.Buff, ipos, buffermodbus, 0, nbytesEnviar);
                ret = WriteMultipleRegisters(ender, buffermodbus, true);
                ipos = ipos + nbytesEnviar;
                ender = ender + nbytesEnviar;
                numbytesenviado += nbytesEnviar;
                OnMudouStatusEnviaProg();
                Application.DoEvents();
            } while ((ipos < numbytes) && (ret));
            return ret;
        }
        // Habilita envio de Programa para o CPU
        //--------------------------------------
        public bool HabEnviaProg()
        {
            // This writes 85 to register 32748 to enable programming mode before the upload.
            return WriteSingleRegister(32748, 85, true);  // $7fec em Decimal
        }
        //--------------------------------
        // Grava dados na memória EEPROM
        //--------------------------------
        public bool GravaEEPROM()
        {
            // This writes 85 to register 32767 to make the CPU save its data to EEPROM.
            return WriteSingleRegister(32767, 85, true);  // $7fff em Decimal
        }

        // Comm Timeout
        //-------------
        private void CommTimeout(object source, System.Timers.ElapsedEventArgs e)
        {
            // This runs on a thread-pool thread. AutoReset is true, so the timer is disabled first
            // to keep it from firing again. When a caller is waiting, the loop in TransmiteADU
            // sees fcommerr and decides whether to retry, so FinalComm is raised here only for
            // sends that do not wait.
            tmrCommTimeout.Enabled = false;
            fcommerr = true;
            // frunning is only ever set to false in this class, so the "lost communication" text
            // appears only if something else sets it.
            if (frunning)
                msgerr = "Perda de Comunicação com o PLC";
            else
                msgerr = "Não há Resposta do PLC";
            msgerr += "(Timeout) !";
            if (!fwaitresp)
                OnFinalComm();  // chama evento FinalComm
        }

    }   // Fim da Classe DrvCommModBus
}
