using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using LADDER;
using LADDER.DESENHA;
using LADDERDEFS;
using Xunit;

// Arquivo > Imprimir: as páginas do documento de impressão, desenhadas num Bitmap
public class ImpressaoTests
{
	// página carta em centésimos de polegada, margens de 1 polegada
	static readonly Rectangle Pagina = new Rectangle(0, 0, 850, 1100);
	static readonly Rectangle Margens = new Rectangle(100, 100, 650, 900);

	// projeto novo com n linhas de contato e bobina; a cada três, o contato tem um paralelo
	// (linha mais alta)
	static frmPrincipal NovoPrj(int n)
	{
		frmPrincipal frm = Ambiente.NovoPrj("impr");
		Ladder lad = GBL.Prj.Ladder;
		for (int i = 0; i < n; i++)
		{
			int nlin = (i == 0) ? 0 : lad.InsereLinhaApos(i - 1);
			LinhaLadder lin = lad.GetLinhaLadder(nlin);
			lad.InsereContato(lin, TCTTNANF.NA, 1 + i);
			lad.InsereSaida(lin, TTipoOUT.OUTP, 130 + i);
			if (i % 3 == 0)
			{
				lad.Cursor.Move(1);
				lad.InsereParalelo(-1);
			}
		}
		return frm;
	}

	// dispara um evento do documento como a impressão faz
	static void Dispara(PrintDocument doc, string evento, EventArgs e)
	{
		typeof(PrintDocument).GetMethod("On" + evento, BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(doc, new object[] { e });
	}

	// imprime o documento em páginas de margens m; para cada página, o comprimento de cada
	// trecho da barra esquerda (um por linha do ladder), de cima para baixo
	static List<List<int>> Imprime(PrintDocument doc, Rectangle m, bool cabe = true)
	{
		var paginas = new List<List<int>>();
		Dispara(doc, "BeginPrint", new PrintEventArgs());
		bool mais = true;
		while (mais && paginas.Count < 50)
		{
			int[] px = new int[Pagina.Width * Pagina.Height];
			using (var bmp = new Bitmap(Pagina.Width, Pagina.Height, PixelFormat.Format32bppArgb))
			{
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);			// o papel
					var e = new PrintPageEventArgs(g, m, Pagina, null);
					Dispara(doc, "PrintPage", e);
					mais = e.HasMorePages;
				}
				BitmapData bd = bmp.LockBits(Pagina, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				Marshal.Copy(bd.Scan0, px, 0, px.Length);
				bmp.UnlockBits(bd);
			}
			Func<int, int, bool> tinta = (x, y) => px[y * Pagina.Width + x] != Color.White.ToArgb();

			// preto no branco; com a linha cabendo na página, nada fora das margens
			int tintas = 0;
			for (int x = 0; x < Pagina.Width; x++)
				for (int y = 0; y < Pagina.Height; y++)
					if (tinta(x, y))
					{
						Color c = Color.FromArgb(px[y * Pagina.Width + x]);
						Assert.True(c.R == c.G && c.G == c.B, "cor " + c);
						Assert.True(!cabe || m.Contains(x, y), "fora das margens: " + x + "," + y);
						tintas++;
					}
			Assert.True(tintas > 0);

			// as barras: a primeira e a última coluna com um traço vertical comprido; a direita
			// também está na página, o ladder cabe nela inteiro
			Func<int, bool> traco = (x) => {
				for (int y = 0, n = 0; y < Pagina.Height; y++)
					if ((n = tinta(x, y) ? n + 1 : 0) >= 15) return true;
				return false;
			};
			int xbarra = 0, xdir = Pagina.Width - 1;
			while (xbarra < xdir && !traco(xbarra)) xbarra++;
			while (xdir > xbarra && !traco(xdir)) xdir--;
			Assert.True(xdir - xbarra > m.Width * 3 / 4, "barra direita em " + xdir);

			var trechos = new List<int>();
			for (int y = 0, ini = -1; y <= Pagina.Height; y++)
			{
				bool t = y < Pagina.Height && tinta(xbarra, y);
				if (t && ini < 0) ini = y;
				if (!t && ini >= 0)
				{
					trechos.Add(y - ini);
					ini = -1;
				}
			}
			paginas.Add(trechos);
		}
		Dispara(doc, "EndPrint", new PrintEventArgs());
		Assert.False(mais, "páginas sem fim");
		return paginas;
	}

	[Fact]
	public void Ladder_mais_alto_que_a_pagina_sai_em_varias_paginas_cada_linha_numa_so()
	{
		frmPrincipal frm = NovoPrj(40);
		PrintDocument doc = frm.DocImpressao();
		var paginas = Imprime(doc, Margens);

		Assert.True(paginas.Count > 1);
		// as linhas, na ordem, cada uma inteira numa página só: as com paralelo (0, 3, 6...)
		// têm a barra mais comprida
		var trechos = new List<int>();
		foreach (var p in paginas)
		{
			Assert.NotEmpty(p);
			trechos.AddRange(p);
		}
		Assert.Equal(40, trechos.Count);
		for (int i = 0; i < trechos.Count; i++)
			Assert.True((i % 3 == 0) == (trechos[i] > trechos[1] + 10), "linha " + i + ": " + string.Join(",", trechos));
		// visualizar e depois imprimir dá as mesmas páginas
		Assert.Equal(paginas, Imprime(doc, Margens));
	}

	[Fact]
	public void Linha_mais_alta_que_a_pagina_sai_sozinha_numa_pagina()
	{
		frmPrincipal frm = NovoPrj(3);
		var m = new Rectangle(100, 100, 650, 60);
		var paginas = Imprime(frm.DocImpressao(), m, false);
		Assert.Equal(3, paginas.Count);
	}

	[Fact]
	public void Depois_da_impressao_a_tela_volta_a_desenhar_em_VIDEO()
	{
		frmPrincipal frm = NovoPrj(3);
		frm.Show();
		try
		{
			Application.DoEvents();
			LinhaLadder lin = GBL.Prj.Ladder.GetLinhaLadder(2);
			Rectangle antes = ((ObjInstr)lin.GetInstr(1)).CursorRect;

			Imprime(frm.DocImpressao(), Margens);

			// o clique na tela acha a instrução onde ela está desenhada
			Assert.Equal(antes, ((ObjInstr)lin.GetInstr(1)).CursorRect);
			Assert.Equal(Color.Navy.ToArgb(), Defs.BackCor.ToArgb());
		}
		finally
		{
			frm.Dispose();
		}
	}
}
