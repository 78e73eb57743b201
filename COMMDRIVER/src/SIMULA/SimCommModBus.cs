/*
 * Plays the part of a Modbus RTU slave, or of a dial-up modem when the settings ask for modem
 * init, for a master that writes bytes through Send and receives replies through the OnRxChar
 * hook. In Modbus mode each byte passes through DecodModBus, which counts it with nbtrx and hands
 * the frame body to one of the Rx parsers; a parser that reaches a good CRC sets fhabresp. Every
 * byte restarts a 100 ms silence timer. When that timer fires, the frame state is reset and, if
 * fhabresp is set, ExecutaResposta updates the SimCPUPLC memory and builds the reply that
 * TransmiteADU emits byte by byte. Open must run before Send, because Send reads the settings
 * object that Open creates.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using COMMDRIVER;

namespace COMMDRIVER.SIMULA
{
  public class SimCommModBus
  {
    /// <summary>
    /// Named control character codes; the Xon and Xoff defaults in CommBaseSettings take their
    /// values from it.
    /// </summary>
    public enum ASCII : byte
    {
      NULL = 0x00,
      SOH = 0x01,
      STX = 0x02,
      ETX = 0x03,
      EOT = 0x04,
      ENQ = 0x05,
      ACK = 0x06,
      BELL = 0x07,
      BS = 0x08,
      HT = 0x09,
      LF = 0x0A,
      VT = 0x0B,
      FF = 0x0C,
      CR = 0x0D,
      SO = 0x0E,
      SI = 0x0F,
      DC1 = 0x11,
      DC2 = 0x12,
      DC3 = 0x13,
      DC4 = 0x14,
      NAK = 0x15,
      SYN = 0x16,
      ETB = 0x17,
      CAN = 0x18,
      EM = 0x19,
      SUB = 0x1A,
      ESC = 0x1B,
      FS = 0x1C,
      GS = 0x1D,
      RS = 0x1E,
      US = 0x1F,
      SP = 0x20,
      DEL = 0x7F
    };
    /// <summary>
    /// Starting interval of tmrCommResp; InitTmrTx replaces it for each modem reply.
    /// </summary>
    private const int KTIMEOUT = 3000; // Timeout em ms da resposta
    private ADU ADU_Tx;
    private ADU ADU_Rx;
    /// <summary>
    /// Set by Open and written into byte 0 of every reply; incoming frames are matched against
    /// ADU_Tx.Address, which Open sets to the same value.
    /// </summary>
    private int slaveaddr;
    private System.Timers.Timer tmrCommResp;
    /// <summary>
    /// Inter-byte silence timer: DecodModBus stops and restarts it on each byte, so it elapses only
    /// after 100 ms with no byte, which marks the end of a frame.
    /// </summary>
    private System.Timers.Timer tmrTimeoutCommOn;

    private bool fcommon;   // Comunicacao ocorrendo
    private bool fcommerr;  // Erro de comunicaco
    private bool fhabresp;  // Habilita a transmissao de resposta
    private int ntimeresp;
    private string rxmodem;
    private string txmodem;
    private CommBaseSettings cs;
    private byte btrx;
    /// <summary>
    /// Bytes counted in the current frame; after the increment in DecodModBus it equals the 1-based
    /// position of the byte in btrx, which is what the Rx parser cases switch on.
    /// </summary>
    private int nbtrx;
    /// <summary>
    /// btl and bth hold the halves of the 16-bit field being assembled; the parsers reuse them for
    /// address, count, data and CRC.
    /// </summary>
    private byte btl;
    private byte bth;
    /// <summary>
    /// Register values stored so far in a multi-register write; fbtl tells whether the next data
    /// byte is the low half.
    /// </summary>
    private int cregread;
    private bool fbtl;
    private int stateDTR = 0;
    private SimCPUPLC simdev = new SimCPUPLC();
    private byte[] bufrx = new byte[256];


    private enum TFunction
    {
      ERROR_ANSWER = 0x00,
      READ_MULTIPLE_REGISTERS = 0x03,
      WRITE_SINGLE_REGISTER = 0x06,
      WRITE_MULTIPLE_REGISTERS = 0x10
    }

    private enum TException
    {
      ILLEGAL_FUNCTION = 0x01,
      ILLEGAL_DATA_ADDRESS = 0x02,
      ILLEGAL_DATA_VALUE = 0x03,
      SLAVE_DEVICE_FAILURE = 0x04,
      ACKNOWLEDGE = 0x05,
      SLAVE_DEVICE_BUSY = 0x06,
      MEMORY_PARITY_ERROR = 0x08,
      GATEWAY_PATH_UNAVAILABLE = 0x0A,
      GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND = 0x0B
    }


    /// <summary>
    /// Created by CommSettings in Open; of its fields only fInitModem is read here, and it picks
    /// modem handling over Modbus in Send and CommResp.
    /// </summary>
    public class CommBaseSettings
    {
      public string port = "COM1:";		// port descriptor (1-256)
      public int baudRate = 9600;
      public int dataBits = 8;

      public bool txFlowCTS = false;		// must CTS be high to transmit
      public bool txFlowDSR = false;		// must DSR be high to transmit
      public bool txFlowX = false;		// send Xon/Xoff on high/low water mark controls transmit
      public bool txWhenRxXoff = true;	// transmits chars when Rs-232 indicates he sent Xoff

      public bool rxGateDSR = false;	// should incoming character collection be gated by DSR?
      public bool rxFlowX = false;	// should Xon/Xoff be sent as chars dictate (high/low water)

      public ASCII XonChar = ASCII.DC1;		// Xon character code
      public ASCII XoffChar = ASCII.DC3;		// Xoff character code

      public int rxHighWater = (0);	// Low space in rx queue before Xoff or RTS off
      public int rxLowWater = (0);	// enough rx queue space to signal Xon or RTS on

      public uint sendTimeoutMultiplier = (0);	// WinComm TX timeout computation inputs
      public uint sendTimeoutConstant = (0);

      public int rxQueue = (0);
      public int txQueue = (0);

      public bool autoReopen = false;	// reopen the channel if problems occur
      public bool checkAllSends = true;	// send and receive buffers are flushed after every send

      public bool fInitModem = false;  //indica se a comunicação se aplica a Init Modem ou não.
    }

    public enum PortStatus
    {
      unavailable = 0,
      available = 1,
      absent = -1
    }

    /// <summary>
    /// Maps stateDTR 1 to true and any other value to false; setting it stores 1 or 0.
    /// </summary>
    protected bool DTR
    {
        get
        {
            if (stateDTR == 1)
            {
                return true;
            }

            return false;
        }

        set
        {
            if (value)
            {
                stateDTR = 1;
            }
            else
            {
                stateDTR = 0;
            }
        }
    }


    /// <summary>
    /// Both timers start disabled: the first received byte enables the silence timer, and InitTmrTx
    /// enables the reply timer.
    /// </summary>
    public SimCommModBus()
    {
      ADU_Tx = new ADU();
      ADU_Rx = new ADU();
      tmrCommResp = new System.Timers.Timer();
      tmrCommResp.AutoReset = true;
      tmrCommResp.Enabled = false;
      ntimeresp = KTIMEOUT;
      tmrCommResp.Interval = ntimeresp;

      tmrCommResp.Elapsed += new ElapsedEventHandler(CommResp);

      tmrTimeoutCommOn = new System.Timers.Timer();
      tmrTimeoutCommOn.Elapsed += new ElapsedEventHandler(tmrTimeoutCommOn_Elapsed);
      tmrTimeoutCommOn.Enabled = false;
      tmrTimeoutCommOn.Interval = 2;
      fcommerr = false;
      fcommon = false;
      fhabresp = false;
      rxmodem = "";
    }

    private void OnFinalComm()
    {
      tmrCommResp.Enabled = false;
      fcommon = false;
    }

    /// <summary>
    /// Every reply byte leaves the simulator through this hook; the base does nothing, so replies
    /// go nowhere unless a subclass overrides it.
    /// </summary>
    protected virtual void OnRxChar(byte ch)
    {
    }


    private byte Msb(int wrd)
    {
      return (byte)(wrd >> 8);
    }


    private byte Lsb(int wrd)
    {
      return (byte)(wrd & 0xFF);
    }


    /// <summary>
    /// Reply layout: address, function, byte count, two bytes per register as simdev.ReadMem gives
    /// them (high first), then CRC low and high. For nRegs = 2 the data fill Buff[3..6], the CRC
    /// Buff[7..8], and nBytesBuff is 9.
    /// </summary>
    private bool TxReadMultipleRegisters()
    {
      int[] reg;
      simdev.ReadMem(ADU_Rx.Reg_Addr, ADU_Rx.nRegs, out reg);
      ADU_Tx.Address = slaveaddr;
      ADU_Tx.FunctionCode = ADU_Rx.FunctionCode;
      ADU_Tx.Reg_Addr = ADU_Rx.Reg_Addr;
      ADU_Tx.nRegs = ADU_Rx.nRegs;
      ADU_Tx.Buff[0] = (byte)slaveaddr;
      ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;
      // The count is cast to a byte, so it only fits up to 127 registers.
      ADU_Tx.Buff[2] = (byte)(ADU_Rx.nRegs * 2);
      // Copia os registradores lidos para a area de transmissao
      int i = 0;
      int j = ADU_Rx.nRegs * 2;
      for (; i < j; i++)
        ADU_Tx.Buff[i + 3] = (byte)reg[i];

      // nBytesBuff includes the two CRC bytes and is set before CalcCRC runs.
      ADU_Tx.nBytesBuff = j + 3 + 2;   // 2 bytes do crc
      ADU_Tx.CRC = ADU_Tx.CalcCRC();
      // The CRC goes out low byte first, as in Modbus RTU.
      ADU_Tx.Buff[3 + j] = Lsb(ADU_Tx.CRC);
      ADU_Tx.Buff[4 + j] = Msb(ADU_Tx.CRC);
      return TransmiteADU();
    }


    /// <summary>
    /// Echoes the start address and register count of the request, without the data, in an 8-byte
    /// frame.
    /// </summary>
    private bool TxWriteMultipleRegisters()
    {
      ADU_Tx.Address = slaveaddr;
      ADU_Tx.FunctionCode = ADU_Rx.FunctionCode;
      ADU_Tx.Reg_Addr = ADU_Rx.Reg_Addr;
      ADU_Tx.nRegs = ADU_Rx.nRegs;
      ADU_Tx.Buff[0] = (byte)slaveaddr;
      ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;
      ADU_Tx.Buff[2] = Msb(ADU_Tx.Reg_Addr);
      ADU_Tx.Buff[3] = Lsb(ADU_Tx.Reg_Addr);
      ADU_Tx.Buff[4] = Msb(ADU_Rx.nRegs);
      ADU_Tx.Buff[5] = Lsb(ADU_Rx.nRegs);
      ADU_Tx.nBytesBuff = 6 + 2;   // 2 bytes do crc
      ADU_Tx.CRC = ADU_Tx.CalcCRC();
      ADU_Tx.Buff[6] = Lsb(ADU_Tx.CRC);
      ADU_Tx.Buff[7] = Msb(ADU_Tx.CRC);
      return TransmiteADU();
    }


    /// <summary>
    /// Echoes the request: address, function, register address and the written value, then the CRC.
    /// </summary>
    private bool TxWriteSingleRegister()
    {
      ADU_Tx.Address = slaveaddr;
      ADU_Tx.FunctionCode = ADU_Rx.FunctionCode;
      ADU_Tx.Reg_Addr = ADU_Rx.Reg_Addr;
      ADU_Tx.nRegs = ADU_Rx.nRegs;
      ADU_Tx.Buff[0] = (byte)slaveaddr;
      ADU_Tx.Buff[1] = (byte)ADU_Tx.FunctionCode;
      ADU_Tx.Buff[2] = Msb(ADU_Tx.Reg_Addr);
      ADU_Tx.Buff[3] = Lsb(ADU_Tx.Reg_Addr);
      ADU_Tx.Buff[4] = Msb(ADU_Rx.Val_Regs[0]);
      ADU_Tx.Buff[5] = Lsb(ADU_Rx.Val_Regs[0]);
      ADU_Tx.nBytesBuff = 6 + 2;   // 2 bytes do crc
      ADU_Tx.CRC = ADU_Tx.CalcCRC();
      ADU_Tx.Buff[6] = Lsb(ADU_Tx.CRC);
      ADU_Tx.Buff[7] = Msb(ADU_Tx.CRC);
      return TransmiteADU();
    }


    /// <summary>
    /// rxmodem is cleared first so the next command starts empty; a CR follows the text as line
    /// end.
    /// </summary>
    private bool TxModem()
    {
      ClearRxModem();
      Tx(txmodem);
      OnRxChar(0x0d);
      return true;
    }


    private void ClearRxModem()
    {
      rxmodem = "";
    }


    private void Tx(byte[] bttx)
    {
      for(int i = 0;i < bttx.Length;i++)
        OnRxChar(bttx[i]);
    }


    /// <summary>
    /// Sends each character as its low byte; the one caller passes txmodem.
    /// </summary>
    private void Tx(string strtx)
    {
      for(int i=0;i<strtx.Length;i++)
        OnRxChar((byte)txmodem[i]);
    }


    /// <summary>
    /// Arms tmrCommResp for one reply after ntmr ms. With faguarda true it pumps the Windows
    /// message loop until CommResp disables the timer, so the caller is held until the reply has
    /// gone out.
    /// </summary>
    private void InitTmrTx(int ntmr, bool faguarda)
    {
      ntimeresp = ntmr;
      tmrCommResp.Interval = ntimeresp;
      tmrCommResp.Enabled = true;
      while(faguarda && tmrCommResp.Enabled)
        System.Windows.Forms.Application.DoEvents();
    }


    /// <summary>
    /// Bytes collect in rxmodem until CR. A dial command (ATD, or Modem.KCMD_DISCAR as frmModem
    /// sends it, then the number) and "ATV1Q0" are accepted. rxmodem is only cleared when TxModem
    /// runs.
    /// </summary>
    private void DecodModem(byte BtRx)
    {
      if(BtRx == 0x0d)
      {
        switch(rxmodem.StartsWith("ATD") || rxmodem.StartsWith(Modem.KCMD_DISCAR) ? "ATD" : rxmodem)
        {
          case "ATD":
            // The dial line is echoed first; the blocking wait makes that send happen before
            // txmodem is replaced by the connect text.
            txmodem = rxmodem;  
            InitTmrTx(500, true);
            txmodem = " CONNECT 2400";
            // Not blocking, so DecodModem returns and CONNECT follows 2 s later.
            InitTmrTx(2000, false);
            break;
          // Modem.InitModem reads the reply 500 ms after sending and wants OK past the first char.
          case "ATV1Q0":
            txmodem = " OK";
            InitTmrTx(100, false);
            break;
          // Any other line, an empty one included, gets ERROR after 500 ms.
          default:
            txmodem = "ERROR";
            InitTmrTx(500, false);
            break;
        }
      }
      else
      {
        // Non-CR bytes are appended as chars; nothing limits the length until TxModem clears it.
        rxmodem = rxmodem + (char)BtRx;
      }
    }


    private void DecodModBus(byte BtRx)
    {
      /* Rotina de decodificação de mensagens recebidas */

      tmrTimeoutCommOn.Enabled = false;
      btrx = BtRx;

      // Every byte is stored at the current index, including bytes of frames meant for other
      // slaves.
      ADU_Rx.Buff[nbtrx] = btrx;

      switch (nbtrx)
      {
        // Byte 0 is the address. On a mismatch nbtrx stays 0, so each following byte is tested as
        // an address again until one matches or the silence timer runs out.
        case 0:
          ADU_Rx.Address = btrx;
          if (ADU_Rx.Address == ADU_Tx.Address)
          {
            fcommon = true;
          }
          else
          {
            fcommon = false;
          }
          break;
        case 1:
          ADU_Rx.FunctionCode = (DrvCommModBus.TFunction)btrx;
          break;
      }

      // nbtrx advances only while fcommon holds; a parser that ends the frame through OnFinalComm
      // clears fcommon, so later bytes are stored but not counted.
      if (fcommon)
      {
        nbtrx++;
        if (nbtrx > 2)
        {
          switch (ADU_Rx.FunctionCode)
          {
            // An exception reply ends the frame as an error once 6 bytes have been counted.
            case DrvCommModBus.TFunction.ERROR_ANSWER:
              if (nbtrx == 6)
              {
                fcommerr = true;
                OnFinalComm();
              }
              break;
            case DrvCommModBus.TFunction.WRITE_MULTIPLE_REGISTERS:
              RxWriteMultipleRegisters();
              break;
            case DrvCommModBus.TFunction.WRITE_SINGLE_REGISTER:
              RxWriteSingleRegister();
              break;
            case DrvCommModBus.TFunction.READ_MULTIPLE_REGISTERS:
              RxReadMultipleRegisters();
              break;
          }
        }
      }
      tmrTimeoutCommOn.Interval = 100;
      tmrTimeoutCommOn.Enabled = true;
    }


    /// <summary>
    /// Writes go into simdev before the echo is built, so a later read returns the new values.
    /// </summary>
    private void ExecutaResposta()
    {
      switch (ADU_Rx.FunctionCode)
      {
        case DrvCommModBus.TFunction.READ_MULTIPLE_REGISTERS:
          TxReadMultipleRegisters();
          break;
        case DrvCommModBus.TFunction.WRITE_MULTIPLE_REGISTERS:
          simdev.WriteMem(ADU_Rx.Reg_Addr, ADU_Rx.nRegs, ADU_Rx.Val_Regs);
          TxWriteMultipleRegisters();
          break;
        case DrvCommModBus.TFunction.WRITE_SINGLE_REGISTER:
          simdev.WriteMem(ADU_Rx.Reg_Addr, 1, ADU_Rx.Val_Regs);
          TxWriteSingleRegister();
          break;
        default:
          break;
      }
    }


    private void RespondeErro()
    {
    }


    /// <summary>
    /// Resets the parser so the next byte is taken as an address, then answers if a frame passed
    /// its CRC.
    /// </summary>
    private void tmrTimeoutCommOn_Elapsed(Object obj, ElapsedEventArgs e)
    {
      fcommon = false;
      nbtrx = 0;
      tmrTimeoutCommOn.Enabled = false;
      if (fhabresp)
      {
        ExecutaResposta();
        fhabresp = false;
      }
      if (fcommerr)
      {
        RespondeErro();
        fcommerr = false;
      }
    }


    public bool Close()
    {
      return true;
    }


    /// <summary>
    /// Fetches settings through the overridable CommSettings, so a subclass chooses the mode here.
    /// </summary>
    public bool Open(int SlaveAddr)
    {
      slaveaddr = SlaveAddr;
      ADU_Tx.Address = slaveaddr;
      cs = CommSettings();
      return true;
    }


    public bool Open()
    {
      return Open(1);
    }


    /// <summary>
    /// Each byte is decoded on its own, so a frame may arrive over several calls as long as the
    /// gaps stay under 100 ms.
    /// </summary>
    protected void Send(byte[] tosend)
    {
      for (int i = 0; i < tosend.Length; i++)
      {
        byte bt = tosend[i];
        if(cs.fInitModem)
          DecodModem(bt);
        else
          DecodModBus(bt);
      }
    }


    /// <summary>
    /// Layout after address and function: start address high/low (counts 3-4), register count
    /// high/low (5-6), CRC low then high (7-8).
    /// </summary>
    private void RxReadMultipleRegisters()
    {
      switch (nbtrx)
      {
        case 3:
          bth = btrx;
          break;
        case 4:
          btl = btrx;
          ADU_Rx.Reg_Addr = (bth << 8) + btl;
          break;
        case 5:
          bth = btrx;
          break;
        case 6:
          btl = btrx;
          ADU_Rx.nRegs = (bth << 8) + btl;
          break;
        case 7:
          btl = btrx;
          break;
        case 8:
          bth = btrx;
          // monta crc da resposta enviada...
          ADU_Rx.CRC = (bth << 8) + btl;
          ADU_Rx.nBytesBuff = 8;
          if (ADU_Rx.CRCOk)
          {
            fhabresp = true;
            fcommerr = false;
          }
          else
            fcommerr = true;
          OnFinalComm();
          break;
        default:
          fcommerr = true;
          OnFinalComm();
          break;
      }
    }


    /// <summary>
    /// Layout: start address (3-4), register count (5-6), byte count (7), data, then CRC low and
    /// high.
    /// </summary>
    private void RxWriteMultipleRegisters()
    {
      switch (nbtrx)
      {
        case 3:
          bth = btrx;
          break;
        case 4:
          btl = btrx;
          ADU_Rx.Reg_Addr = (bth << 8) + btl;
          break;
        case 5:
          bth = btrx;
          break;
        case 6:
          btl = btrx;
          ADU_Rx.nRegs = (bth << 8) + btl;
          break;
        case 7:
          // The byte-count field overrides the register count parsed at byte 6. Each register then
          // comes as two data bytes, high byte first.
          ADU_Rx.nRegs = btrx / 2;
          cregread = 0;
          fbtl = false;
          break;
      }
      // Example with byte count 4: nRegs becomes 2, counts 8 to 11 give two values, 12 is the CRC
      // low byte and 13 the high one, and nBytesBuff ends at 13. An odd byte count is rounded
      // down, so its last data byte is read as the CRC low byte.
      if (nbtrx > 7)
      {
        if (cregread < ADU_Rx.nRegs)
        {
          if (fbtl) ADU_Rx.Val_Regs[cregread++] = (bth << 8) + btrx;
          else bth = btrx;
          fbtl = !fbtl;
        }
        else
          if (fbtl)
          {
            bth = btrx;
            // monta crc da resposta enviada...
            ADU_Rx.CRC = (bth << 8) + btl;
            ADU_Rx.nBytesBuff = nbtrx;
            if (ADU_Rx.CRCOk)
            {
              fhabresp = true;
              fcommerr = false;
            }
            else
              fcommerr = true;
            OnFinalComm();
          }
          else
          {
            // After an even number of data bytes fbtl is false again, so the first byte past the
            // data is taken as the CRC low byte.
            btl = btrx;
            fbtl = true;
          }
      }
    }


    /// <summary>
    /// Layout: register address (3-4), value (5-6), CRC low and high (7-8); the value goes to
    /// Val_Regs[0] for ExecutaResposta.
    /// </summary>
    private void RxWriteSingleRegister()
    {
      switch (nbtrx)
      {
        case 3:
          bth = btrx;
          break;
        case 4:
          btl = btrx;
          ADU_Rx.Reg_Addr = (bth << 8) + btl;
          break;
        case 5:
          bth = btrx;
          break;
        case 6:
          btl = btrx;
          ADU_Rx.Val_Regs[0] = (bth << 8) + btl;
          break;
        case 7:
          btl = btrx;
          break;
        case 8:
          bth = btrx;
          // monta crc da resposta enviada...
          ADU_Rx.CRC = (bth << 8) + btl;
          ADU_Rx.nBytesBuff = 8;
          if (ADU_Rx.CRCOk)
          {
            fhabresp = true;
            fcommerr = false;
          }
          else
            fcommerr = true;
          OnFinalComm();
          break;
        default:
          fcommerr = true;
          OnFinalComm();
          break;
      }
    }


    /// <summary>
    /// Copies exactly nBytesBuff bytes from the shared transmit buffer and sends them one by one.
    /// </summary>
    private bool TransmiteADU()
    {
      byte[] bttx = new byte[ADU_Tx.nBytesBuff];
      Array.Copy(ADU_Tx.Buff, bttx, ADU_Tx.nBytesBuff);
      Tx(bttx);
      return true;
    }


    /// <summary>
    /// One-shot in practice: the handler disables its own timer once the send is done, so each
    /// InitTmrTx gives exactly one send and a blocking InitTmrTx returns only after it.
    /// </summary>
    private void CommResp(Object source, ElapsedEventArgs e)
    {
      if (cs.fInitModem)
        TxModem();
      else
        TransmiteADU();
      tmrCommResp.Enabled = false;
    }


    /// <summary>
    /// A subclass that returns fInitModem = true switches Send and CommResp to modem mode.
    /// </summary>
    protected virtual CommBaseSettings CommSettings()
    {
      return new CommBaseSettings();
    }


    /// <summary>
    /// Strips a trailing colon and adds the \\.\ prefix unless the name already starts with a
    /// backslash; for example, COM1: becomes \\.\COM1.
    /// </summary>
    private string AltName(string s)
    {
      string os = s.Trim();
      // remove the trailing ':' if any
      if(s.EndsWith(":"))
      {
        s = s.Substring(0, s.Length-1);
      }
      // Use an alternate name for win NT compatibility
      if(s.StartsWith("\\"))
      {
        return (s);
      }
      
      return( "\\\\.\\" + s );
    }
  }
}
