/*
 * Draws single instructions, whole ladders and the cursor into bitmaps, then checks the painted
 * pixels and the rectangles the drawing code computes. NovoLadder replaces GBL.Prj with one ladder
 * wired the way the program wires it, because the drawing classes read the global project and its
 * comment list. Mudados counts pixels that differ from Navy, which the tests treat as background.
 * Vermelho looks for the red of the cursor. DesenhaLadder fills in CursorRect, PosDes and
 * PosBaixoY, so the layout checks come after a draw call.
 */
using System;
using System.Drawing;
using Xunit;
using GaltaNex.TALNELIA;
using LADDER;
using LADDER.DESENHA;
using LADDERDEFS;

public class DesenhoTests
{
	/// <summary>
	/// Height in pixels of one text row. Address and tag take two rows above a cell, so a cell at Y
	/// 100 may paint from Y 100 - 26 - 2 = 72.
	/// </summary>
	const int KTEXTO = 13;		// linha de texto acima da célula
	static readonly Color Fundo = Color.FromArgb(Color.Navy.ToArgb());

	// projeto vazio com um ladder preparado como o programa faz
	static Ladder NovoLadder()
	{
		// Log and Msg may already exist from other tests and are kept; the project is always
		// replaced.
		if (GBL.Log == null) GBL.Log = new clsLog();
		if (GBL.Msg == null) GBL.Msg = new Mensagem(GBL.Log);
		GBL.Prj = new Projeto();
		GBL.Prj.Inicializa("t");
		var lad = new Ladder(0);
		GBL.Prj.Ladders.Add(lad);
		GBL.Prj.Ladder = lad;
		// The ladder's ComentCTTOUT is the project's own list, so tags added through
		// GBL.Prj.ListComentCTTOUT are seen by the ladder.
		lad.ComentCTTOUT = GBL.Prj.ListComentCTTOUT;
		lad.Inicializa(GBL.Prj.CfgPLC.Range);
		return lad;
	}

	static LinhaLadder NovaLinha(Ladder lad)
	{
		var lin = new LinhaLadder();
		// Each new line starts with an INILIN null instruction. InsereLinha at NumLinhas appends
		// it, and InitLinha runs only after it is in the ladder.
		lin.AddInstr(new Opc_NULL(TTipoNull.INILIN));
		lad.InsereLinha(lin, lad.NumLinhas);
		lad.InitLinha(lin);
		return lin;
	}

	static int Mudados(Bitmap bmp, Rectangle r, bool dentro)
	{
		int n = 0;
		for (int x = 0; x < bmp.Width; x++)
			for (int y = 0; y < bmp.Height; y++)
				if (r.Contains(x, y) == dentro && bmp.GetPixel(x, y).ToArgb() != Fundo.ToArgb()) n++;
		return n;
	}

	static bool Vermelho(Bitmap bmp, int x, int y)
	{
		// Also accepts red one pixel above or below, so y must be at least 1 away from the
		// bitmap's top and bottom edges.
		for (int d = -1; d <= 1; d++)
			if (bmp.GetPixel(x, y + d).ToArgb() == Color.Red.ToArgb()) return true;
		return false;
	}

	static ObjInstr Instr(LinhaLadder lin, int pos) { return (ObjInstr)lin.GetInstr(pos); }

	[Fact]
	public void DesInstrDesenhaCadaInstrucaoNaSuaPosicao()
	{
		NovoLadder();
		var ctt = new Opc_CTT(TTipoCTT.LDC, TCTTNANF.NA, 1);
		var nf = new Opc_CTT(TTipoCTT.LDC, TCTTNANF.NF, 1);
		var sel = new Opc_SEL(2, 0);
		var ina = new Opc_INA(2, 0);
		var outa = new Opc_OUTA(2, 0);
		sel.posYPontos[0] = ina.posYPontos[0] = outa.posYPontos[0] = 100;
		sel.posYPontos[1] = ina.posYPontos[1] = outa.posYPontos[1] = 146;
		var coil = new Opc_OUT(TTipoOUT.OSET, 2);
		var tmr = new Opc_TMRCTD(0, TTmrCtd.CTDUP, 10, 3);
		var jmp = new Opc_JMPCALL(3, TJmpCall.CALL, -1);
		var movkw = new Opc_MOVKW();
		var movkb = new Opc_MOVKB();
		var mov = new Opc_MOV();
		var nul = new Opc_NULL();
		var ipar = new Opc_IPAR();
		var ppar = new Opc_PPAR();
		var casos = new Tuple<ObjInstr, Action>[] {
			Tuple.Create((ObjInstr)ctt, (Action)(() => DesOpcCTT.DesInstr(ctt, GBL.Prj.ListComentCTTOUT))),
			Tuple.Create((ObjInstr)nf, (Action)(() => DesOpcCTT.DesInstr(nf, null))),
			Tuple.Create((ObjInstr)coil, (Action)(() => DesOpcOUT.DesInstr(coil, GBL.Prj.ListComentCTTOUT))),
			Tuple.Create((ObjInstr)tmr, (Action)(() => DesOpcTMRCTD.DesInstr(tmr))),
			Tuple.Create((ObjInstr)sel, (Action)(() => DesOpcSEL.DesInstr(sel))),
			Tuple.Create((ObjInstr)ina, (Action)(() => DesOpcINA.DesInstr(ina))),
			Tuple.Create((ObjInstr)outa, (Action)(() => DesOpcOUTA.DesInstr(outa))),
			Tuple.Create((ObjInstr)jmp, (Action)(() => DesOpcJMPCALL.DesInstr(jmp))),
			Tuple.Create((ObjInstr)movkw, (Action)(() => DesOpcMOVKW.DesInstr(movkw))),
			Tuple.Create((ObjInstr)movkb, (Action)(() => DesOpcMOVKB.DesInstr(movkb))),
			Tuple.Create((ObjInstr)mov, (Action)(() => DesOpcMOV.DesInstr(mov))),
			Tuple.Create((ObjInstr)nul, (Action)(() => DesOpcNULL.DesInstr(nul))),
			Tuple.Create((ObjInstr)ipar, (Action)(() => DesOpcPar.DesInstr(ipar, false))),
			Tuple.Create((ObjInstr)ppar, (Action)(() => DesOpcPar.DesInstr(ppar, true))),
		};
		GBL.Prj.ListComentCTTOUT.AddComent(new Coment(1, "LIGA"));
		int dentroNA = -1;

		foreach (var caso in casos)
		{
			ObjInstr instr = caso.Item1;
			instr.PosDes = new Point(100, 100);
			// Instructions that set no height get 66, so the cell rectangle is not empty.
			if (instr.Height == 0) instr.Height = 66;
			using (var bmp = new Bitmap(300, 240))
			using (var g = Graphics.FromImage(bmp))
			{
				// Each case paints on a fresh bitmap through a DesLadder initialised on its
				// Graphics before the static DesInstr call.
				new DesLadder().Inicializa(g, Defs.TDvcDes.VIDEO, new Point(20, 60), new Point(300, 240));
				caso.Item2();

				// desenha na célula e, acima dela, só o texto de endereço e tag; nada mais longe
				var celula = new Rectangle(instr.PosDes, new Size(instr.Width, instr.Height));
				var area = Rectangle.FromLTRB(celula.Left - 2, celula.Top - 2 * KTEXTO - 2,
					celula.Right + 2, celula.Bottom + 2);
				// Inflated by one pixel so that border lines drawn on the cell edge count as
				// inside.
				Assert.True(Mudados(bmp, Rectangle.Inflate(celula, 1, 1), true) > 0, InstrGeral.NomeInstr(instr));
				int fora = Mudados(bmp, area, false);
				Assert.True(fora == 0, InstrGeral.NomeInstr(instr) + " fora: " + fora);

				if (instr == ctt)
				{
					// LIGA was added for address 1 before the loop, so the two text rows above the
					// NA contact hold its address and tag.
					Assert.NotEqual(Fundo.ToArgb(), bmp.GetPixel(102, 110).ToArgb());		// fio
					Assert.True(Mudados(bmp, new Rectangle(100, 100 - 2 * KTEXTO, 40, 2 * KTEXTO), true) > 0);	// endereço e tag
					dentroNA = Mudados(bmp, celula, true);
				}
				if (instr == nf)
					Assert.NotEqual(dentroNA, Mudados(bmp, celula, true));		// NF tem o traço
			}
		}
	}

	[Fact]
	public void DesenhaLadderPoeAsLinhasUmaAbaixoDaOutra()
	{
		var lad = NovoLadder();
		var l0 = NovaLinha(lad);
		lad.InsereContato(l0, TCTTNANF.NA, 1);
		lad.InsereSaida(l0, TTipoOUT.OUTP, 0x100);			// NULL LDC NULL OUT NULL
		var l1 = NovaLinha(lad);
		lad.InsereTimer(l1, TTmrCtd.TMRUP100, 0, 50, 0);	// TMRCTD na posição 6
		lad.MoveLinha(1, 0);

		using (var bmp = new Bitmap(800, 500))
		using (var g = Graphics.FromImage(bmp))
		{
			lad.Desenha.Inicializa(g, Defs.TDvcDes.VIDEO, new Point(20, 60), new Point(790, 500));
			// Returns the height used, which is checked below as the sum of both lines'
			// AlturaLinha.
			int altura = lad.Desenha.DesenhaLadder(lad, 0);

			int fundo0 = 0;
			foreach (LinhaLadder lin in new[] { l0, l1 })
			{
				int topo = int.MaxValue, fundo = 0;
				for (int i = 0; i < lin.Count; i++)
				{
					Rectangle r = Instr(lin, i).CursorRect;
					Assert.True(r.Width > 0 && r.Height > 0);
					for (int j = i + 1; j < lin.Count; j++)
						Assert.False(r.IntersectsWith(Instr(lin, j).CursorRect), i + " x " + j);
					topo = Math.Min(topo, r.Top);
					fundo = Math.Max(fundo, r.Bottom);
				}
				// fundo0 starts at 0, so in practice only the second line's top is compared.
				Assert.True(topo > fundo0);				// a segunda linha fica abaixo da primeira
				fundo0 = fundo;
			}

			// da esquerda para a direita na primeira fileira; bobina achada pelo centro
			Assert.True(Instr(l0, 1).CursorRect.Right <= Instr(l0, 3).CursorRect.Left);
			Assert.Equal(Instr(l0, 1).CursorRect.Y, Instr(l0, 3).CursorRect.Y);
			Rectangle rb = Instr(l0, 3).CursorRect;
			// ProcInstrPos maps a point back to an instruction index; the coil's centre must give
			// 3.
			Assert.Equal(3, lad.ProcInstrPos(l0, rb.X + rb.Width / 2, rb.Y + rb.Height / 2));

			// o bloco vai da primeira fileira de entrada até a última de saída
			var tmr = (Opc_TMRCTD)Instr(l1, 6);
			Assert.Equal(Instr(l1, 0).CursorRect.Y, tmr.PosDes.Y);
			Assert.Equal(Instr(l1, 11).CursorRect.Y, tmr.PosBaixoY);
			// The block's height spans its first and last rows plus 20 pixels.
			Assert.Equal(tmr.PosBaixoY - tmr.PosDes.Y + 20, tmr.Height);
			Assert.Equal(Instr(l1, 3).CursorRect.Y + Ladder.KHLIN, Instr(l1, 7).CursorRect.Y);
			Assert.Equal(tmr.PosDes.X + tmr.Width, Instr(l1, 8).CursorRect.X - Instr(l1, 7).Width);

			// desenhou: barra esquerda, bobina e o fio da bobina até a barra direita
			Assert.NotEqual(Fundo.ToArgb(), bmp.GetPixel(20, rb.Y + 10).ToArgb());
			Assert.NotEqual(Fundo.ToArgb(), bmp.GetPixel(20 + GBL.KLADDERWIDTH, rb.Y + 10).ToArgb());
			Assert.NotEqual(Fundo.ToArgb(), bmp.GetPixel(20 + GBL.KLADDERWIDTH - 5, rb.Y + 10).ToArgb());
			Assert.Equal(lad.Desenha.AlturaLinha(l0) + lad.Desenha.AlturaLinha(l1), altura);
			// Drawing starts at Y 60, so the returned height must exceed the last line's bottom
			// minus that origin.
			Assert.True(altura > fundo0 - 60);
		}
	}

	[Fact]
	public void CursorDesenhadoOndeOsMovimentosOLevam()
	{
		var lad = NovoLadder();
		NovaLinha(lad);
		var lin = NovaLinha(lad);
		lad.InsereContato(lin, TCTTNANF.NA, 1);
		lad.InsereSaida(lin, TTipoOUT.OUTP, 0x100);
		lad.Cursor.Move(1);
		lad.InsereParalelo(-1);		// NULL IPAR NULL LDC NULL PPAR NULL LDC NULL FPAR NULL OUT NULL

		Func<Bitmap> desenha = () => {
			var bmp = new Bitmap(800, 400);
			using (var g = Graphics.FromImage(bmp))
			{
				lad.Desenha.Inicializa(g, Defs.TDvcDes.VIDEO, new Point(20, 60), new Point(790, 400));
				lad.Desenha.DesenhaLadder(lad, 1);
			}
			return bmp;
		};
		Func<Bitmap, bool> noCursor = (bmp) => {
			Rectangle r = lad.Cursor.Instr.CursorRect;
			// The cursor counts as drawn when red is found at the middle of both the top edge and
			// the bottom edge of the current instruction's CursorRect.
			return Vermelho(bmp, r.X + r.Width / 2, r.Top) && Vermelho(bmp, r.X + r.Width / 2, r.Bottom);
		};

		lad.Cursor.Move(3);
		lad.Cursor.MoveDown();					// desce para o contato da via de baixo
		Assert.Equal(7, lad.Cursor.PosLin);
		Assert.Equal(Instr(lin, 3).CursorRect.X, Instr(lin, 7).CursorRect.X);
		using (var bmp = desenha())
		{
			Assert.Equal(Instr(lin, 3).CursorRect.Y + Ladder.KHLIN, Instr(lin, 7).CursorRect.Y);
			Assert.True(noCursor(bmp));
			Rectangle r3 = Instr(lin, 3).CursorRect;
			// The contact the cursor left is no longer outlined.
			Assert.False(Vermelho(bmp, r3.X + r3.Width / 2, r3.Top));
		}

		lad.Cursor.MoveRight();
		Assert.Equal(8, lad.Cursor.PosLin);
		using (var bmp = desenha()) Assert.True(noCursor(bmp));
		lad.Cursor.MoveLeft();
		lad.Cursor.MoveLeft();
		Assert.Equal(6, lad.Cursor.PosLin);
		using (var bmp = desenha()) Assert.True(noCursor(bmp));

		// da posição 0 para a esquerda: cabeçalho da linha, de altura fixa
		lad.Cursor.Move(0);
		lad.Cursor.MoveLeft();
		Assert.Equal(-1, lad.Cursor.PosLin);
		using (var bmp = desenha())
		{
			Point org = lad.Desenha.PIniLinDes;
			Assert.Equal(Instr(lin, 0).CursorRect.Y, org.Y);
			Assert.True(Vermelho(bmp, org.X + 100, org.Y - 49));
			Assert.True(Vermelho(bmp, org.X + 100, org.Y - 35));
			Assert.False(Vermelho(bmp, org.X - 18, org.Y - 20));
		}
	}
}
