using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// Projeto > Referência cruzada: usos de um endereço em todos os ladders, troca e inversão NA/NF
public class RefCruzadaTests
{
	private frmPrincipal frm;
	private Ladder lad0, lad1;

	// ladder 0: linha 0 LDC 5, NANDC 5, ANDC 6, OUTP 5; linha 1 temporizador 5; linha 2 LDC 7, OUTP 5
	// ladder 1: linha 0 contador 5; linha 1 NLDC 5, OUTP 6
	private void MontaProjeto()
	{
		frm = Ambiente.NovoPrj("refcrz");
		lad0 = GBL.Prj.Ladder;
		LinhaLadder lin = lad0.GetLinhaLadder(0);
		lad0.InsereContato(lin, TCTTNANF.NA, 5);
		lad0.InsereContato(lin, TCTTNANF.NF, 5);
		lad0.InsereContato(lin, TCTTNANF.NA, 6);
		lad0.InsereSaida(lin, TTipoOUT.OUTP, 5);
		lad0.InsereTimer(lad0.GetLinhaLadder(lad0.InsereLinhaApos(0)), TTmrCtd.TMRUP10, 5, 10, 0);
		lin = lad0.GetLinhaLadder(lad0.InsereLinhaApos(1));
		lad0.InsereContato(lin, TCTTNANF.NA, 7);
		lad0.InsereSaida(lin, TTipoOUT.OUTP, 5);

		lad1 = new Ladder(1);
		lad1.ComentCTTOUT = GBL.Prj.ListComentCTTOUT;
		lad1.Inicializa(GBL.Prj.CfgPLC.Range);
		lin = new LinhaLadder();
		lin.AddInstr(new Opc_NULL(TTipoNull.INILIN));
		lad1.InsereLinha(lin, 0);
		lad1.InitLinha(lin);
		GBL.Prj.Ladders.Add(lad1);
		lad1.InsereTimer(lin, TTmrCtd.CTDUP, 5, 3, 0);
		lin = lad1.GetLinhaLadder(lad1.InsereLinhaApos(0));
		lad1.InsereContato(lin, TCTTNANF.NF, 5);
		lad1.InsereSaida(lin, TTipoOUT.OUTP, 6);
	}

	[Fact]
	public void Procurar_lista_os_usos_do_endereco_nas_linhas_dos_dois_ladders()
	{
		MontaProjeto();
		NoDialogo(dlg =>
		{
			Procura(dlg, 5);
			Assert.Equal(new[] { "0 0 1 LDC", "0 0 3 NANDC", "0 0 7 OUTP", "0 2 3 OUTP", "1 1 1 NLDC" }, Usos(dlg));
			// temporizador e contador com o mesmo número, nenhum contato
			Ctl<RadioButton>(dlg, "optTMRCTD").Checked = true;
			Procura(dlg, 5);
			Assert.Equal(new[] { "0 1 6 TMRUP10", "1 0 6 CTDUP" }, Usos(dlg));
		});
	}

	[Fact]
	public void Escolher_um_uso_mostra_seu_ladder_com_o_cursor_nele()
	{
		// o projeto lido do arquivo: só o ladder 0 vem preparado para ser mostrado
		MontaProjeto();
		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(System.IO.Path.Combine(Ambiente.Dir, "refcrz.PGL")));
		lad0 = GBL.Prj.GetLadder(0);
		lad1 = GBL.Prj.GetLadder(1);
		NoDialogo(dlg =>
		{
			Procura(dlg, 5);
			Escolhe(dlg, 4);
			Assert.Same(lad1, GBL.Prj.Ladder);
			Assert.Same(lad1.GetLinhaLadder(1).GetInstr(1), lad1.Cursor.Instr);
			Escolhe(dlg, 3);
			Assert.Same(lad0, GBL.Prj.Ladder);
			Assert.Same(lad0.GetLinhaLadder(2).GetInstr(3), lad0.Cursor.Instr);
		});
	}

	[Fact]
	public void Trocar_muda_todos_os_usos_e_nada_mais_e_pede_para_salvar()
	{
		MontaProjeto();
		string[] antes = Descreve();
		NoDialogo(dlg =>
		{
			Procura(dlg, 5);
			Troca(dlg, 9);
			Assert.Equal(new[] { "0 0 1 LDC", "0 0 3 NANDC", "0 0 7 OUTP", "0 2 3 OUTP", "1 1 1 NLDC" }, Usos(dlg));
			Assert.Equal(new[] {
				"NULL LDC:9 NULL NANDC:9 NULL ANDC:6 NULL OUTP:9 NULL",
				antes[1],
				"NULL LDC:7 NULL OUTP:9 NULL",
				antes[3],
				"NULL NLDC:9 NULL OUTP:6 NULL" }, Descreve());
			// temporizador e contador trocam juntos; os contatos 5 (agora nenhum) e 9 ficam
			Ctl<RadioButton>(dlg, "optTMRCTD").Checked = true;
			Procura(dlg, 5);
			Troca(dlg, 0x12);
			Assert.Equal(new[] { "0 1 6 TMRUP10", "1 0 6 CTDUP" }, Usos(dlg));
			Assert.Equal(antes[1].Replace("TMRUP10:5", "TMRUP10:18"), Descreve()[1]);
			Assert.Equal(antes[3].Replace("CTDUP:5", "CTDUP:18"), Descreve()[3]);
		});

		// salvo, uma troca só no ladder 0 conta mesmo com o ladder 1 mostrado
		Ambiente.Responde(frm.SalvaPrj);
		NoDialogo(dlg =>
		{
			Procura(dlg, 7);
			Troca(dlg, 8);
			Procura(dlg, 9);
			Escolhe(dlg, 4);
		});
		Assert.Same(lad1, GBL.Prj.Ladder);
		Assert.False(lad1.fAlterado);
		bool fcancelou = false;
		var msgs = Ambiente.Responde(() => fcancelou = Projeto.VerifAlterado(), "cmdCancel");
		Assert.True(fcancelou);
		Assert.Contains("foi alterado", Assert.Single(msgs));
	}

	[Fact]
	public void Inverter_troca_NA_NF_so_dos_contatos_do_endereco()
	{
		MontaProjeto();
		string[] antes = Descreve();
		NoDialogo(dlg =>
		{
			Procura(dlg, 5);
			Ctl<Button>(dlg, "cmdInverter").PerformClick();
			Assert.Equal(new[] { "0 0 1 NLDC", "0 0 3 ANDC", "0 0 7 OUTP", "0 2 3 OUTP", "1 1 1 LDC" }, Usos(dlg));
			Assert.Equal(new[] {
				"NULL NLDC:5 NULL ANDC:5 NULL ANDC:6 NULL OUTP:5 NULL",
				antes[1], antes[2], antes[3],
				"NULL LDC:5 NULL OUTP:6 NULL" }, Descreve());
			// só contatos se invertem: com temporizador/contador o botão fica desabilitado
			Ctl<RadioButton>(dlg, "optTMRCTD").Checked = true;
			Assert.False(Ctl<Button>(dlg, "cmdInverter").Enabled);
		});
	}

	[Fact]
	public void Endereco_sem_uso_nao_lista_nada()
	{
		MontaProjeto();
		NoDialogo(dlg =>
		{
			Procura(dlg, 8);
			Assert.Empty(Usos(dlg));
			// 6 só é contato e bobina; 7 não é temporizador nem contador
			Ctl<RadioButton>(dlg, "optTMRCTD").Checked = true;
			Procura(dlg, 6);
			Assert.Empty(Usos(dlg));
			Procura(dlg, 7);
			Assert.Empty(Usos(dlg));
		});
	}

	// abre Projeto > Referência cruzada na janela principal, executa passos no diálogo e o fecha;
	// uma falha nos passos volta ao teste
	private void NoDialogo(Action<Form> passos)
	{
		MenuItem mnuProjeto = frm.Menu.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Projeto");
		MenuItem mnuRefCruzada = mnuProjeto.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Referência cruzada...");
		Exception erro = null;
		bool faberto = false;
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form dlg in Application.OpenForms)
			{
				if (!(dlg is frmRefCruzada) || !dlg.Visible) continue;
				tmr.Stop();
				faberto = true;
				try { passos(dlg); }
				catch (Exception e) { erro = e; }
				dlg.Close();
				return;
			}
		};
		tmr.Start();
		try { mnuRefCruzada.PerformClick(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		Assert.True(faberto);
		if (erro != null) ExceptionDispatchInfo.Capture(erro).Throw();
	}

	private static T Ctl<T>(Form dlg, string nome) where T : Control
	{
		return (T)dlg.Controls.Find(nome, true)[0];
	}

	private static void Procura(Form dlg, int endr)
	{
		Ctl<TextEndrHexa>(dlg, "txtEndr").ValHex = endr;
		Ctl<Button>(dlg, "cmdProcurar").PerformClick();
	}

	private static void Troca(Form dlg, int endr_novo)
	{
		Ctl<TextEndrHexa>(dlg, "txtEndrNovo").ValHex = endr_novo;
		Ctl<Button>(dlg, "cmdTrocar").PerformClick();
	}

	private static void Escolhe(Form dlg, int n)
	{
		Ctl<ListView>(dlg, "lstUsos").Items[n].Selected = true;
	}

	// cada uso listado: ladder, linha, posição e instrução
	private static string[] Usos(Form dlg)
	{
		return Ctl<ListView>(dlg, "lstUsos").Items.Cast<ListViewItem>()
			.Select(it => string.Join(" ", it.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
	}

	// texto de cada linha dos dois ladders: nome e endereço de cada instrução
	private string[] Descreve()
	{
		List<string> linhas = new List<string>();
		foreach (Ladder lad in new[] { lad0, lad1 })
		{
			for (int nlin = 0; nlin < lad.NumLinhas; nlin++)
			{
				List<string> s = new List<string>();
				foreach (ObjInstr instr in lad.GetLinhaLadder(nlin))
				{
					string endr = (instr is Opc_CTT) ? ":" + ((Opc_CTT)instr).Endr :
						(instr is Opc_OUT) ? ":" + ((Opc_OUT)instr).Endr :
						(instr is Opc_TMRCTD) ? ":" + ((Opc_TMRCTD)instr).Endr : "";
					s.Add(InstrGeral.NomeInstr(instr) + endr);
				}
				linhas.Add(string.Join(" ", s));
			}
		}
		return linhas.ToArray();
	}
}
