namespace COMMDRIVER
{
	/// <summary>
	/// Quadro ModBus RTU (ADU): endereco do slave, funcao, registradores e CRC.
	/// </summary>
	public class ADU
	{
		public int Address;                         // Endereco do Slave
		public DrvCommModBus.TFunction FunctionCode;
		public int Reg_Addr;                        // Primeiro registrador
		public int nRegs;                           // Numero de registradores
		public int[] Val_Regs = new int[128];       // Valores dos registradores
		public byte[] Buff = new byte[256];         // Bytes do quadro
		public int nBytesBuff;                      // Bytes do quadro, contando os 2 do CRC
		public int CRC;

		// CRC-16 ModBus do quadro, sem os 2 bytes do CRC
		public int CalcCRC()
		{
			int crc = 0xFFFF;
			for (int i = 0; i < nBytesBuff - 2; i++)
			{
				crc ^= Buff[i];
				for (int b = 0; b < 8; b++)
					crc = ((crc & 1) != 0) ? ((crc >> 1) ^ 0xA001) : (crc >> 1);
			}
			return crc;
		}

		public bool CRCOk
		{
			get { return CRC == CalcCRC(); }
		}
	}
}
