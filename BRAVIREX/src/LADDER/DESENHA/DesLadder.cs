using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LADDER.DESENHA
{
	public class DesLadder
	{
		// Origem de uma linha (PIniLinDes): x da barra esquerda e topo da célula da sua primeira
		// fileira. O cabeçalho fica KTOPOCAB acima dela, com KALTCAB de altura (como DesCursor o
		// enquadra); entre ele e a origem vão as duas linhas de texto da primeira fileira.
		private const int KTOPOCAB = 49;
		private const int KALTCAB = 14;
		private const int KHCEL = 20;		// altura da célula de uma fileira; o fio passa no meio
		private const int KFOLGA = 10;		// do fundo de uma linha ao cabeçalho da seguinte

		// fileira de topo de uma linha (aberta por um INILIN) durante o cálculo das posições
		private class Fileira
		{
			public int Y;			// topo da célula
			public int XFim;		// x depois da última instrução
			public int PosUlt = -1;	// posição da última instrução
		}

		private Point pinilindes;
		private Point pmax;
		private Pen cursor_pen;

		public DesLadder()
		{
			cursor_pen = new Pen(Color.Red, 2);
		}

		public Color BackCor
		{
			get {return Defs.BackCor;}
			set {Defs.BackCor = value; }
		}

		public Point PMax
		{
			get {return pmax;}
			set {pmax = value;}
		}
		
		public Point PIniLinDes
		{
			get {return pinilindes;}
			set {pinilindes = value;}
		}

		
		/// <summary>
		/// Must be called before any drawing: it binds the Graphics object, loads the device's
		/// parameters and clears the surface with that device's background.
		/// </summary>
		public void Inicializa(Graphics grpDes, Defs.TDvcDes dvcDes, Point p_inilin, Point Pmax)
		{ 
			Defs.grpLadder = grpDes;
			pmax = Pmax; 
			pinilindes = p_inilin;
			switch (dvcDes)
			{
				case Defs.TDvcDes.VIDEO:
					Defs.InitParamDesVideo();
					break;
				case Defs.TDvcDes.PRT:
					Defs.InitParamDesPRT();
					break;
			}
			Defs.grpLadder.Clear(Defs.BackCor); 
		}

		
		/// <summary>
		/// Draws every rung of ladder one below the other, the first with its origin at the one
		/// given to Inicializa (its header 49 above), then the cursor on rung nlinatual (-1: none),
		/// leaving PIniLinDes at that rung's origin. Returns the height drawn, from the first
		/// header's top to the end of the last rung.
		/// </summary>
		public int DesenhaLadder(Ladder ladder, int nlinatual)
		{
			int ytopo = pinilindes.Y - KTOPOCAB;
			int y = ytopo, yatual = ytopo;

			for (int nlin = 0; nlin < ladder.NumLinhas; nlin++)
			{
				if (nlin == nlinatual) yatual = y;
				y = DesenhaLinha(ladder, nlin, y);
			}

			if (nlinatual >= 0 && nlinatual < ladder.NumLinhas && ladder.Cursor != null)
			{
				pinilindes = new Point(pinilindes.X, yatual + KTOPOCAB);
				DesCursor(ladder);
			}
			return y - ytopo;
		}

		/// <summary>
		/// Height that DesenhaLinha takes for this rung, header included. It lays the rung out as
		/// DesenhaLinha does (positions included), without drawing.
		/// </summary>
		public int AlturaLinha(LinhaLadder linlad)
		{
			return CalculaLinha(linlad, new Point(pinilindes.X, KTOPOCAB)) + KFOLGA;
		}

		/// <summary>
		/// Lays out and draws rung nlin with the top of its header at y, the rails beside it, and
		/// returns the y where the next rung's header goes.
		/// </summary>
		public int DesenhaLinha(Ladder ladder, int nlin, int y)
		{
			LinhaLadder linlad = ladder.GetLinhaLadder(nlin);
			Point porg = new Point(pinilindes.X, y + KTOPOCAB);
			int yfim = CalculaLinha(linlad, porg) + KFOLGA;
			int xdir = porg.X + GaltaNex.TALNELIA.GBL.KLADDERWIDTH;

			// cabeçalho: número da linha, label e descrição
			Defs.grpLadder.DrawString(nlin.ToString(), Defs.mFont_Des, Defs.mBrush_Des, porg.X - 16, y);
			if (linlad.nLabel >= 0)
				Defs.grpLadder.DrawString("LBL " + linlad.nLabel, Defs.mFont_Des, Defs.mBrush_Des, porg.X + 24, y);
			if (!string.IsNullOrEmpty(linlad.Descr))
				Defs.grpLadder.DrawString(linlad.Descr, Defs.mFont_Tag, Defs.mBrush_Tag, porg.X + 84, y);

			// barras esquerda e direita, do cabeçalho ao fim da linha
			Defs.grpLadder.DrawLine(Defs.mPen_Des, porg.X, y + KALTCAB, porg.X, yfim);
			Defs.grpLadder.DrawLine(Defs.mPen_Des, xdir, y + KALTCAB, xdir, yfim);

			foreach (ObjInstr instr in linlad)
				DesenhaInstr(instr, instr.PosDes, ladder.ComentCTTOUT);

			return yfim;
		}

		// ****************************************************************
		// POSICOES

		// Calcula PosDes, Width, Height e CursorRect de cada instrução da linha com origem porg
		// (e as ligações dos paralelos e os pontos dos blocos); retorna o y do fundo do desenho.
		// Cada INILIN abre uma fileira abaixo de tudo o que já foi posto; as fileiras de saída de
		// um bloco (SEL, INA, TMRCTD) começam na borda direita dele.
		private int CalculaLinha(LinhaLadder linlad, Point porg)
		{
			List<Fileira> fileiras = new List<Fileira>();
			ObjInstr bloco = null;
			int i = 0, y = porg.Y, ylivre = porg.Y + Ladder.KHLIN;
			int nsaidas = 0, nponto = 0;

			while (i < linlad.Count)
			{
				if (i > 0) y = ylivre;
				int x = porg.X;
				if (nsaidas > 0)
				{
					x = bloco.PosDes.X + bloco.Width;
					if (bloco is InstrAvancMultiplas && nponto < ((InstrAvancMultiplas)bloco).posYPontos.Length)
						((InstrAvancMultiplas)bloco).posYPontos[nponto] = y;
					PoeBaixo(bloco, y);
					nponto++;
					nsaidas--;
				}

				Fileira fil = new Fileira();
				fil.Y = y;
				fileiras.Add(fil);
				int iini = i;
				while (true)
				{
					int ult = CalculaSerie(linlad, ref i, iini, ref x, y, ref ylivre);
					if (ult >= 0) fil.PosUlt = ult;
					fil.XFim = x;
					if (i >= linlad.Count) break;

					ObjInstr instr = (ObjInstr)linlad.GetInstr(i);
					switch (instr.OpCode)
					{
						case LADDERDEFS.TOpCode.NULL:			// INILIN: próxima fileira
							break;

						case LADDERDEFS.TOpCode.SEL:			// entrada na fileira; uma fileira de saída por ponto
						case LADDERDEFS.TOpCode.INA:
							PoeInstr(instr, x, y, 70, KHCEL);
							PoeBaixo(instr, y);
							bloco = instr;
							nsaidas = ((InstrAvancMultiplas)instr).numPontos;
							nponto = 0;
							break;

						case LADDERDEFS.TOpCode.TMRCTD:			// duas fileiras de entrada, duas de saída
							PoeEntradas(linlad, instr, fileiras, 2, y);
							bloco = instr;
							nsaidas = 2;
							nponto = 0;
							break;

						case LADDERDEFS.TOpCode.OUTA:			// uma fileira de entrada por ponto
							PoeEntradas(linlad, instr, fileiras, ((InstrAvancMultiplas)instr).numPontos, y);
							break;

						default:								// PPAR/FPAR fora de um paralelo
							PoeInstr(instr, x, y, instr.Width, KHCEL);
							break;
					}
					if (instr.OpCode == LADDERDEFS.TOpCode.NULL) break;

					x = instr.PosDes.X + instr.Width;
					ylivre = System.Math.Max(ylivre, instr.CursorRect.Y + instr.Height - KHCEL + Ladder.KHLIN);
					fil.PosUlt = i;
					fil.XFim = x;
					i++;
				}

				// fileira que termina numa saída: o fio vai até a barra direita
				if (fil.PosUlt > 0 && ((ObjInstr)linlad.GetInstr(fil.PosUlt)).OpCode == LADDERDEFS.TOpCode.NULL
					&& TerminaSaida(linlad, fil.PosUlt - 1))
					Estica((ObjInstr)linlad.GetInstr(fil.PosUlt), porg.X + GaltaNex.TALNELIA.GBL.KLADDERWIDTH);
			}
			return ylivre - (Ladder.KHLIN - KHCEL);
		}

		// Põe as instruções a partir de i, da esquerda para a direita na fileira y, até um
		// INILIN (que não o de iini), um PPAR/FPAR (fim da via), um bloco ou o fim da linha.
		// Retorna a posição da última instrução posta (-1: nenhuma).
		private int CalculaSerie(LinhaLadder linlad, ref int i, int iini, ref int x, int y, ref int ylivre)
		{
			int ult = -1;

			while (i < linlad.Count)
			{
				ObjInstr instr = (ObjInstr)linlad.GetInstr(i);
				switch (instr.OpCode)
				{
					case LADDERDEFS.TOpCode.NULL:
						Opc_NULL opcnull = (Opc_NULL)instr;
						if (opcnull.Tipo == LADDERDEFS.TTipoNull.INILIN && i != iini)
							return ult;
						PoeInstr(instr, x, y, LADDERDEFS.CONST.KINSTRNULL_WIDTH, KHCEL);
						// início de paralelo marcado: a ligação desce até a fileira de baixo
						if (opcnull.fDesPar) opcnull.ParHeight = Ladder.KHLIN;
						break;

					case LADDERDEFS.TOpCode.IPAR:
						CalculaParalelo(linlad, ref i, ref x, y, ref ylivre);
						ult = i - 1;
						continue;

					case LADDERDEFS.TOpCode.CTT:
					case LADDERDEFS.TOpCode.OUT:
						PoeInstr(instr, x, y, 40, KHCEL);
						break;

					case LADDERDEFS.TOpCode.JMPCALL:
						PoeInstr(instr, x, y, 70, 40);
						break;

					case LADDERDEFS.TOpCode.MOVKW:
					case LADDERDEFS.TOpCode.MOVKB:
					case LADDERDEFS.TOpCode.MOV:
						PoeInstr(instr, x, y, 100, 60);
						break;

					default:			// PPAR, FPAR e blocos ficam para quem chamou
						return ult;
				}
				x += instr.Width;
				ylivre = System.Math.Max(ylivre, y + instr.Height - KHCEL + Ladder.KHLIN);
				ult = i;
				i++;
			}
			return ult;
		}

		// Paralelo a partir do IPAR em i: a primeira via segue na fileira y; cada PPAR abre a sua
		// via abaixo de tudo o que as anteriores ocuparam, com o PPAR sob o IPAR; o FPAR fica na
		// fileira y, depois da via mais comprida, e o último NULL de cada via é esticado até ele.
		// IPAR e FPAR descem até a última via; cada PPAR até a via seguinte (ou uma fileira).
		private void CalculaParalelo(LinhaLadder linlad, ref int i, ref int x, int y, ref int ylivre)
		{
			Opc_IPAR ipar = (Opc_IPAR)linlad.GetInstr(i);
			List<Opc_PPAR> ppars = new List<Opc_PPAR>();
			List<int> ultvias = new List<int>();
			List<int> yvias = new List<int>();
			int xipar = x, xf = x, yvia = y, ylivrepar = y + Ladder.KHLIN;

			PoeInstr(ipar, x, y, LADDERDEFS.CONST.KINSTRPAR_WIDTH, KHCEL);
			int xvia = x + ipar.Width;
			i++;
			while (true)
			{
				ultvias.Add(CalculaSerie(linlad, ref i, -1, ref xvia, yvia, ref ylivrepar));
				yvias.Add(yvia);
				xf = System.Math.Max(xf, xvia);
				if (i >= linlad.Count || ((ObjInstr)linlad.GetInstr(i)).OpCode != LADDERDEFS.TOpCode.PPAR)
					break;

				Opc_PPAR ppar = (Opc_PPAR)linlad.GetInstr(i);
				yvia = ylivrepar;
				ylivrepar = yvia + Ladder.KHLIN;
				PoeInstr(ppar, xipar, yvia, LADDERDEFS.CONST.KINSTRPAR_WIDTH, KHCEL);
				ppars.Add(ppar);
				xvia = xipar + ppar.Width;
				i++;
			}

			ipar.ParHeight = yvia - y;
			for (int k = 0; k < ppars.Count; k++)
				ppars[k].ParHeight = (k + 1 < ppars.Count) ? yvias[k + 2] - yvias[k + 1] : Ladder.KHLIN;

			x = xf;
			if (i < linlad.Count && ((ObjInstr)linlad.GetInstr(i)).OpCode == LADDERDEFS.TOpCode.FPAR)
			{
				Opc_FPAR fpar = (Opc_FPAR)linlad.GetInstr(i);
				PoeInstr(fpar, xf, y, LADDERDEFS.CONST.KINSTRPAR_WIDTH, KHCEL);
				fpar.ParHeight = yvia - y;
				// a via de cima chega na borda do FPAR, as de baixo no meio, onde desce a ligação
				for (int k = 0; k < ultvias.Count; k++)
				{
					int pos = ultvias[k];
					if (pos >= 0 && ((ObjInstr)linlad.GetInstr(pos)).OpCode == LADDERDEFS.TOpCode.NULL)
						Estica((ObjInstr)linlad.GetInstr(pos), (k == 0) ? xf : xf + fpar.Width / 2);
				}
				x = xf + fpar.Width;
				i++;
			}
			ylivre = System.Math.Max(ylivre, ylivrepar);
		}

		// Bloco alimentado pelas últimas n fileiras de topo (a atual, y, inclusive): fica depois da
		// que termina mais à direita, do topo da primeira até a atual; o último NULL de cada uma é
		// esticado até ele. Para OUTA os pontos são essas fileiras.
		private void PoeEntradas(LinhaLadder linlad, ObjInstr bloco, List<Fileira> fileiras, int n, int y)
		{
			int k0 = System.Math.Max(0, fileiras.Count - n);
			int xb = 0;

			for (int k = k0; k < fileiras.Count; k++)
				xb = System.Math.Max(xb, fileiras[k].XFim);
			PoeInstr(bloco, xb, fileiras[k0].Y, 70, KHCEL);
			for (int k = k0; k < fileiras.Count; k++)
			{
				int pos = fileiras[k].PosUlt;
				if (pos >= 0 && ((ObjInstr)linlad.GetInstr(pos)).OpCode == LADDERDEFS.TOpCode.NULL)
					Estica((ObjInstr)linlad.GetInstr(pos), xb);
				if (bloco is InstrAvancMultiplas && k - k0 < ((InstrAvancMultiplas)bloco).posYPontos.Length)
					((InstrAvancMultiplas)bloco).posYPontos[k - k0] = fileiras[k].Y;
			}
			PoeBaixo(bloco, y);
		}

		// Põe a instrução na fileira yfil; NULL e paralelos têm PosDes.Y no fio, meio da célula
		private static void PoeInstr(ObjInstr instr, int x, int yfil, int larg, int alt)
		{
			instr.Width = larg;
			instr.Height = alt;
			instr.PosDes = new Point(x, yfil);
			switch (instr.OpCode)
			{
				case LADDERDEFS.TOpCode.NULL:
				case LADDERDEFS.TOpCode.IPAR:
				case LADDERDEFS.TOpCode.PPAR:
				case LADDERDEFS.TOpCode.FPAR:
					instr.PosDes.Y += KHCEL / 2;
					break;
			}
			instr.CursorRect = new Rectangle(x, yfil, larg, alt);
		}

		// Alarga a instrução (um NULL) até xfim
		private static void Estica(ObjInstr instr, int xfim)
		{
			if (xfim > instr.PosDes.X + instr.Width)
			{
				instr.Width = xfim - instr.PosDes.X;
				instr.CursorRect.Width = instr.Width;
			}
		}

		// Fundo do bloco na fileira ybaixo. PosBaixoY só refaz Height quando muda, e o topo pode
		// ter mudado sem ela, por isso Height é refeita aqui também.
		private static void PoeBaixo(ObjInstr bloco, int ybaixo)
		{
			switch (bloco.OpCode)
			{
				case LADDERDEFS.TOpCode.SEL:	((Opc_SEL)bloco).PosBaixoY = ybaixo; break;
				case LADDERDEFS.TOpCode.INA:	((Opc_INA)bloco).PosBaixoY = ybaixo; break;
				case LADDERDEFS.TOpCode.OUTA:	((Opc_OUTA)bloco).PosBaixoY = ybaixo; break;
				case LADDERDEFS.TOpCode.TMRCTD:	((Opc_TMRCTD)bloco).PosBaixoY = ybaixo; break;
			}
			bloco.Height = ybaixo - bloco.PosDes.Y + KHCEL;
			bloco.CursorRect.Height = bloco.Height;
		}

		// A instrução em pos fecha a lógica (saída, salto, move), ou é um FPAR cuja última via
		// termina numa delas
		private static bool TerminaSaida(LinhaLadder linlad, int pos)
		{
			switch (((ObjInstr)linlad.GetInstr(pos)).OpCode)
			{
				case LADDERDEFS.TOpCode.OUT:
				case LADDERDEFS.TOpCode.OUTA:
				case LADDERDEFS.TOpCode.JMPCALL:
				case LADDERDEFS.TOpCode.MOVKW:
				case LADDERDEFS.TOpCode.MOVKB:
				case LADDERDEFS.TOpCode.MOV:
					return true;
				case LADDERDEFS.TOpCode.FPAR:
					return pos >= 2 && TerminaSaida(linlad, pos - 2);
				default:
					return false;
			}
		}

		// rotina que desenha um instrução
		private void DesenhaInstr(ObjInstr instr, Point pdes, GaltaNex.TALNELIA.ListComentarios lstCmt) 
		{
			// The drawing position is stored on the instruction so that later cursor drawing can
			// use its CursorRect.
			instr.PosDes = pdes;

			switch (instr.OpCode) 
			{
				case LADDERDEFS.TOpCode.NULL:
					Opc_NULL opcnull = (Opc_NULL)instr;
					
					// desenha instr.
					DesOpcNULL.DesInstr(opcnull);

					// desenha encadeadamento para baixo
					if (opcnull.fDesPar) DesOpcNULL.DesParalelo(opcnull);
					break;

				case LADDERDEFS.TOpCode.CTT:				// CONTATOS 
					Opc_CTT opcctt = (Opc_CTT)instr;
					DesOpcCTT.DesInstr(opcctt, lstCmt);
					break;

				case LADDERDEFS.TOpCode.OUT:				// OUT
					Opc_OUT opcout = (Opc_OUT)instr;
					DesOpcOUT.DesInstr(opcout, lstCmt);
					break;
				
				case LADDERDEFS.TOpCode.TMRCTD:			// TMRCTD
					Opc_TMRCTD opctmrctd = (Opc_TMRCTD)instr;
					DesOpcTMRCTD.DesInstr(opctmrctd);
					break;

				case LADDERDEFS.TOpCode.IPAR:				// PARALELO
					Opc_IPAR opcipar = (Opc_IPAR)instr;
					DesOpcPar.DesInstr(opcipar, false);
					DesOpcPar.DesParalelo(opcipar); 
					break;

				case LADDERDEFS.TOpCode.PPAR:		// PARALELO
					Opc_PPAR opcppar = (Opc_PPAR)instr;
					// For PPAR, the vertical link is drawn before the symbol so that the symbol is
					// painted over the link.
					if (opcppar.fDesPar) DesOpcPar.DesParalelo(opcppar);
					DesOpcPar.DesInstr(opcppar, true); 
					break;
				
				case LADDERDEFS.TOpCode.FPAR:					// PARALELO
					Opc_FPAR opcfpar = (Opc_FPAR)instr;
					DesOpcPar.DesInstr(opcfpar, false);
					DesOpcPar.DesParalelo(opcfpar);
					break;
				
				case LADDERDEFS.TOpCode.SEL:			// SELECIONADOR
					Opc_SEL opcsel = (Opc_SEL)instr;
					DesOpcSEL.DesInstr(opcsel);
					break;
				
				case LADDERDEFS.TOpCode.INA:	// INSTRUÇÕES ENCADEADAS

					Opc_INA opcina = (Opc_INA)instr;
					DesOpcINA.DesInstr(opcina);
					break;
				
				case LADDERDEFS.TOpCode.OUTA:	// INSTRUÇÕES ENCADEADAS
					Opc_OUTA opcouta = (Opc_OUTA)instr;
					DesOpcOUTA.DesInstr(opcouta);
					break;

				case LADDERDEFS.TOpCode.JMPCALL:	// INSTRUÇÕES JMP e CALL
					Opc_JMPCALL opcjmpcall = (Opc_JMPCALL)instr;
					DesOpcJMPCALL.DesInstr(opcjmpcall);
					break;
				
				case LADDERDEFS.TOpCode.MOVKW:			// INSTRUÇÃO MOVKW
					Opc_MOVKW opcmovkw = (Opc_MOVKW)instr;
					DesOpcMOVKW.DesInstr(opcmovkw);
					break;
				
				
				case LADDERDEFS.TOpCode.MOVKB:			// INSTRUÇÕES MOVKB
					Opc_MOVKB opcmovkb = (Opc_MOVKB)instr;
					DesOpcMOVKB.DesInstr(opcmovkb);
					break;
				
				case LADDERDEFS.TOpCode.MOV:			// INSTRUÇÕES MOV 
					Opc_MOV opcmov = (Opc_MOV)instr;
					DesOpcMOV.DesInstr(opcmov);
					break;
			}
		}

		
		/// <summary>
		/// At PosLin -1 the rectangle frames the rung header, placed relative to the rung's drawing
		/// origin and sized from pmax instead of any instruction.
		/// </summary>
		public void DesCursor(Ladder ladder) 
		{
			if (ladder.Cursor.PosLin != -1)
				Defs.grpLadder.DrawRectangle(cursor_pen, ladder.Cursor.Instr.CursorRect);
			else
				Defs.grpLadder.DrawRectangle(cursor_pen, pinilindes.X - 18, pinilindes.Y - KTOPOCAB,
					pmax.X - 2, KALTCAB);
		}
	}
}
