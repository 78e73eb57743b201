/*
 * Drives a serial port through CommBase. AbrePortComm opens COM port n at a given baud rate, Tx
 * sends bytes one at a time, and OnRxChar appends incoming bytes to a 256-byte buffer that Rx and
 * nBytesRx expose. Failures are reported through MsgErr and the fCommOk, fCommErr and fCommOn
 * flags instead of exceptions. Tx only sends after a successful AbrePortComm.
 */
using System;

namespace COMMDRIVER	
{
	/// <summary>
	/// Summary description for DrvComm.
	/// </summary>
	public class DrvComm : CommBase
	{
		private byte[] bufrx=new byte[256];
		private bool fcommok;
		private string msgerr;
		private bool fcommerr;
		private bool fcommon;
		private byte btrx;
		private int nbtrx;
		public bool fCommOk{get{return fcommok;}}
		public string MsgErr{get{return msgerr;}}
		public bool fCommOn{get{return fcommon;}}
		public bool fCommErr{get{return fcommerr;}}

		public string Rx
		{
			get
			{
				// Each byte maps to the char with the same code, so 0x41 reads as 'A'; no text
				// encoding is applied.
				string srx="";
				for(int i=0;i<nbtrx;i++)
					srx=srx+(char)bufrx[i];
				return srx;
			}
		}
		public int nBytesRx
		{
			get{return nbtrx;}
		}
		protected override void OnRxChar(byte BtRx)
		{
			btrx=BtRx;
			// Bytes past the 256th are dropped until ClearRx resets the count.
			if(nbtrx<bufrx.Length)
				bufrx[nbtrx++]=btrx;
		}

		protected override COMMDRIVER.CommBase.CommBaseSettings CommSettings()
		{
			//Get the current settings
			return commset;
		}
		CommBaseSettings commset;
		public DrvComm()
		{
			msgerr="";
			commset=new CommBaseSettings();
			fcommok=false;
			fcommerr=false;
			fcommon=false;
		}
		public bool AbrePortComm(int nPort,int nBaudRate)
		{
			// Settings are stored for CommSettings to return; port 3 gives the name "COM3".
			commset.port="COM"+nPort.ToString();
			commset.baudRate=nBaudRate;
			try
			{
				fcommok=Open();
				if(!fcommok)msgerr="Erro Abre Porta de Comunicação COMM"+nPort.ToString()+"!";
			}
			catch(CommPortException e)
			{
				msgerr="Erro Abre Porta de Comunicação COMM"+nPort.ToString();
				if(e.InnerException!=null)msgerr=msgerr+": "+e.InnerException.Message;
				msgerr=msgerr+"!";
				// Open threw before fcommok was assigned, so fcommok keeps its earlier value.
				return false;
			}
			return fcommok;
		}
		public void FechaPortComm()
		{
			Close();
			fcommok=false;
		}
		public bool Tx(byte bt)
		{
			msgerr="";
			if(!fcommok)
			{
				msgerr="Porta de Comunicação não Inicializada!";
				fcommerr=true;
				return false;
			}
			try
			{
				fcommon=true;
				fcommerr=false;
				byte[] txbuff={bt};
				Send(txbuff);
				fcommon=false;
				return true;
			}
			catch(Exception e)
			{
				fcommon=false;
				fcommerr=true;
				msgerr="Erro Transmite Byte: "+e.Message;
				return false;
			}
		}
		public bool Tx(string st)
		{
			// Clearing first leaves Rx holding only bytes received after this send.
			ClearRx();
			bool f=true;
			// Sending stops at the first failed byte, and later characters are not sent. Each char
			// is cast to byte, keeping only its low 8 bits.
			for(int i=0;i<st.Length&&f!=false;i++)
				f=Tx((byte)st[i]);
			return f;
		}
		public void ClearRx()
		{
			// 256 must match the bufrx size.
			for(int i=0;i<256;i++)bufrx[i]=0;
			nbtrx=0;
		}
	}
}
