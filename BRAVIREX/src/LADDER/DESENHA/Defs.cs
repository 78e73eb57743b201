using System.Drawing;
using System.Drawing.Printing;

namespace LADDER.DESENHA
{
	// classe que define ambiente para efetuar desenhos
	public class Defs
	{
		/// <summary>
		/// Chooses which set of pens, fonts and brushes Inicializa loads.
		/// </summary>
		public enum TDvcDes: short 
		{
			VIDEO 	= 0,	
			PRT		= 1
		}

		/// <summary>
		/// These are shared statics: every drawing call uses whichever device was initialized last,
		/// so screen and printer drawing must not be interleaved.
		/// </summary>
		public static Pen mPen_Des;
		public static Font mFont_Des;
		public static Brush mBrush_Des;
		public static Pen mPen_Endr;
		public static Font mFont_Endr;
		public static Brush mBrush_Endr;
		public static Pen mPen_Tag;
		public static Font mFont_Tag;
		public static Brush mBrush_Tag;
		
		public static Pen mPen_M;
		public static Font mFont_M;
		public static Brush mBrush_M;
		public static Color BackCor;
		public static Graphics grpLadder;
		public static bool fMonit;

		// altura de uma linha de texto (endereço, tag) acima das células: duas cabem no espaço
		// entre fileiras (Ladder.KHLIN menos os 20 da célula)
		internal const int KALTTEXTO = 13;

		// escreve s numa linha só, centrado no retângulo; o fim que não couber na largura é cortado
		internal static void Texto(string s, Font fonte, Brush pincel, int x, int y, int larg, int alt)
		{
			if (string.IsNullOrEmpty(s)) return;
			while (s.Length > 1 && grpLadder.MeasureString(s, fonte).Width > larg)
				s = s.Substring(0, s.Length - 1);
			using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
			{
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				grpLadder.DrawString(s, fonte, pincel, new RectangleF(x, y, larg, alt), sf);
			}
		}

		// inicializa parâmetros de desenho em vídeo
		public static void InitParamDesVideo()
		{
			mFont_Endr = new Font("Verdana", 8, FontStyle.Regular);
			mFont_Des = new Font("Arial", 8, FontStyle.Bold);
			mFont_Tag = new Font("Verdana", 8, FontStyle.Regular);

			// This value is replaced a few lines below by White, so on screen address text is
			// drawn in white.
			mBrush_Endr = new SolidBrush(Color.Blue);
			mPen_M = new Pen(Color.Lime, 8);
			mFont_M = new Font("Arial", 8, FontStyle.Bold);

			mBrush_Endr = new SolidBrush(Color.White);
			mBrush_Des = new SolidBrush(Color.Yellow);
			mPen_Des = new Pen(Color.Yellow, 2);
			mBrush_Tag = new SolidBrush(Color.Yellow);
			mBrush_M= new SolidBrush(Color.Lime);
			BackCor = Color.Navy;
		}
		
		
		// inicializa parâmetros de desenho em impressora
		public static void InitParamDesPRT()
		{
			mFont_Endr = new Font("Courier new", 6, FontStyle.Bold);
			mBrush_Endr = new SolidBrush(Color.Black);

			mFont_Des = new Font("Arial", 6, FontStyle.Bold);
			mBrush_Des = new SolidBrush(Color.Black);
			mPen_Des = new Pen(Color.Black, 1);

			mFont_Tag = new Font("Courier new", 6, FontStyle.Bold);
			mBrush_Tag = new SolidBrush(Color.Black);

			mPen_M = new Pen(Color.Black, 6);
			mFont_M = new Font("Arial", 6, FontStyle.Bold);
			mBrush_M= new SolidBrush(Color.Black);
			// The background is white so the page has no fill on paper; Inicializa clears the
			// surface with this color.
			BackCor = Color.White;

		}
	}
}
