/*
 * Holds fixed values shared by the driver: a baud-rate enumeration with a matching table of
 * integer rates, and hex integer constants.
 */
namespace COMMDRIVER {
	/// <summary>
	/// Descrição resumida de CommDef
	/// </summary>
	public class CommDefs {
		public CommDefs() {
		}

		public enum TBaudRate {K600,K1200,K2400,K4800,K9600,K19200,K38400,K57600};
		public const int KENDRIHM        = 0xfe90; //=  65168
		public const int KENDRPRESET_TMR = 0x0400; //=  1024
		public const int KENDRPRESET_CTD = 0x0640; //=  1600
		public const int KENDRPRESET_SEL = 0x0480; //=  1152
		public const int KENDREFETIVO_TMR= 0x3D20; //= 15648
		public const int KENDREFETIVO_CTD= 0x0630; //=  1584
		public const int KENDRCLPCOMM    = 0x05FB; //=  1531
		public const int KVALCMD         = 0x55;   //=  85
		/// <summary>
		/// Lists the rates in the same order as TBaudRate, so indexing with (int)TBaudRate.K9600,
		/// which is 4, yields 9600; both hold eight entries.
		/// </summary>
		public static readonly int[] KBaudRate = {600,1200,2400,4800,9600,19200,38400,57600};
		public const int KENDR_PROD_MD30 = 0x7E40; //= 32320
		public const int KENDR_BT_MD30   = 0x7E00; //= 32256
	}
}
