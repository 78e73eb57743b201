/*
 * Drives the IHM screen editor from the main window and checks what it leaves in the project, the
 * saved .PGL file and the buffer image. NaIhm opens Projeto > IHM, runs a test's action on the
 * visible frmIhm through a timer tick, then closes it with cmdFechar. Some tests build screens
 * directly with Tela, Campo and AddTela; others use the dialog through NovaTela and NovoCampo.
 * Most then save, reopen from Ambiente.Dir and compare names, fields, text and the modified flag.
 * The last test fills the Buffer and reads the IHM area's bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using Xunit;

// As telas da IHM: o menu Projeto > IHM, a janela de telas e campos, o arquivo de projeto e a imagem
public class IhmTests
{
	[Fact]
	public void Tela_de_funcao_com_dois_campos_feita_na_janela_sobrevive_salvar_e_abrir()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ihmcampos");
		NaIhm(frm, dlg =>
		{
			NovaTela(dlg, Tela.TTipoTela.Funcao, "Tempos", "cmdAdicionaTela");
			Ctl<TextBox>(dlg, "txtLin1").Text = "TEMPO 1:";
			Ctl<TextBox>(dlg, "txtLin2").Text = "TOTAL:";
			// digitado e deixado com Tab
			dlg.ActiveControl = Ctl<NumericUpDown>(dlg, "nudCarSinc");
			dlg.ActiveControl.Text = "7";
			// Moving focus away is what makes the NumericUpDown take the typed "7" as its value;
			// the reopened screen must show CarSinc 7.
			dlg.ActiveControl = Ctl<TextBox>(dlg, "txtLin1");
			NovoCampo(dlg, FuncaoCampo.TCodFuncCampo.TEMPOS, Campo.TModo.WRITE, 1, 0, 9);
			NovoCampo(dlg, FuncaoCampo.TCodFuncCampo.CONTAD, Campo.TModo.READ, 2, 1, 9);
			Clica(dlg, "cmdMostraCampos");
		});
		// alterado, pede para salvar
		Assert.Single(Ambiente.Responde(() => Projeto.VerifAlterado(), "cmdNao"));

		Ambiente.Responde(frm.SalvaPrj);
		// Right after saving, VerifAlterado opens no message and returns false.
		Assert.Empty(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado())));
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "ihmcampos.PGL")));

		// Index 0 is the project's default screen ("Apresentação"), so the one made in the dialog
		// is index 1.
		Assert.Equal(2, GBL.Prj.Ihm.NumTelas);
		Tela tl = GBL.Prj.Ihm.GetTela(1);
		Assert.Equal(new object[] { "Tempos", Tela.TTipoTela.Funcao, 7 }, new object[] { tl.Nome, tl.TipoTela, tl.CarSinc });
		Assert.Equal("TEMPO 1: ##.##".PadRight(20) + "TOTAL:   ######".PadRight(60), tl.Texto);
		Assert.Equal(new[] { "TEMPOS WRITE 1 0 9", "CONTAD READ 2 1 9" }, Campos(tl));
	}

	[Fact]
	public void Telas_inseridas_e_excluidas_e_campo_excluido_ficam_assim_no_projeto_aberto()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ihmexclui");
		clsIhm ihm = GBL.Prj.Ihm;
		Tela tl = new Tela(ihm.Modelo, Tela.TTipoTela.Funcao, "A");
		tl.AddCampo(new Campo(FuncaoCampo.TCodFuncCampo.TEMPOS, Campo.TModo.READ, 1, 0, 0));
		tl.AddCampo(new Campo(FuncaoCampo.TCodFuncCampo.CURSOS, Campo.TModo.READ, 2, 1, 0));
		ihm.AddTela(tl);
		ihm.AddTela(new Tela(ihm.Modelo, Tela.TTipoTela.Alarmes, "B"));
		ihm.AddTela(new Tela(ihm.Modelo, Tela.TTipoTela.Parametros, "C"));
		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "ihmexclui.PGL")));

		NaIhm(frm, dlg =>
		{
			ListBox telas = Ctl<ListBox>(dlg, "lstTelas");
			// The list starts as Apresentação, A, B, C. Deleting index 2 removes B; index 1 is
			// then A, whose second field (CURSOS) is removed.
			telas.SelectedIndex = 2;
			Clica(dlg, "cmdDeletaTela");
			telas.SelectedIndex = 1;
			Ctl<ListBox>(dlg, "lstCampos").SelectedIndex = 1;
			Clica(dlg, "cmdDelCampo");
			// inserida antes da escolhida
			NovaTela(dlg, Tela.TTipoTela.Alarmes, "N", "cmdInsereTela");
		});
		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "ihmexclui.PGL")));

		Assert.Equal(new[] { "Apresentação", "N", "A", "C" }, Enumerable.Range(0, GBL.Prj.Ihm.NumTelas).Select(i => GBL.Prj.Ihm.GetTela(i).Nome));
		Assert.Equal(new[] { "TEMPOS READ 1 0 0" }, Campos(GBL.Prj.Ihm.GetTela(2)));
	}

	[Fact]
	public void Sincronismo_habilitacao_de_linha_e_mostrar_campos_pedem_para_salvar()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ihmaltera");
		clsIhm ihm = GBL.Prj.Ihm;
		Tela par = new Tela(ihm.Modelo, Tela.TTipoTela.Parametros, "P");
		Tela func = new Tela(ihm.Modelo, Tela.TTipoTela.Funcao, "F");
		func.AddCampo(new Campo(FuncaoCampo.TCodFuncCampo.TEMPOS, Campo.TModo.READ, 1, 0, 0));
		ihm.AddTela(par);
		ihm.AddTela(func);
		// tela da lista e o que muda nela
		Tuple<int, Action<Form>>[] alteracoes = {
			Tuple.Create<int, Action<Form>>(1, dlg => Ctl<NumericUpDown>(dlg, "nudCarSinc").Value = 3),
			Tuple.Create<int, Action<Form>>(1, dlg => Ctl<CheckBox>(dlg, "chkHabLin2").Checked = false),
			Tuple.Create<int, Action<Form>>(2, dlg => Clica(dlg, "cmdMostraCampos")) };
		// Each change is made right after a save, so the single unsaved-changes message (answered
		// Não) can only come from that change.
		foreach (var alteracao in alteracoes)
		{
			Ambiente.Responde(frm.SalvaPrj);
			NaIhm(frm, dlg =>
			{
				Ctl<ListBox>(dlg, "lstTelas").SelectedIndex = alteracao.Item1;
				alteracao.Item2(dlg);
			});
			Assert.Single(Ambiente.Responde(() => Projeto.VerifAlterado(), "cmdNao"));
		}
		Assert.Equal(new object[] { 3, false, "##.##" }, new object[] { par.CarSinc, par.HabLin[1], func.Texto.Substring(0, 5) });
	}

	[Fact]
	public void Texto_tem_as_linhas_e_colunas_do_modelo_da_IHM()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ihmfr014");
		GBL.Prj.Ihm.CodModelo = clsModeloIHM.TCodModeloIHM.FR014;        // 2 linhas de 20
		bool[] visiveis = null;
		NaIhm(frm, dlg =>
		{
			NovaTela(dlg, Tela.TTipoTela.Parametros, "P", "cmdAdicionaTela");
			visiveis = new[] { "txtLin1", "txtLin2", "txtLin3", "txtLin4" }.Select(n => Ctl<TextBox>(dlg, n).Visible).ToArray();
			Ctl<TextBox>(dlg, "txtLin2").Text = "SEGUNDA";
		});
		Assert.Equal(new[] { true, true, false, false }, visiveis);
		Assert.Equal(new string(' ', 20) + "SEGUNDA" + new string(' ', 13), GBL.Prj.Ihm.GetTela(1).Texto);
	}

	[Fact]
	public void Menu_IHM_so_habilitado_com_CPU_que_tem_IHM()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ihmcpu");
		MenuItem ihm = MenuIhm(frm);
		Assert.True(ihm.Enabled);
		GBL.Prj.Cpu.CodModelo = clsModeloCPU.TCodModeloCPU.MD28DISP;
		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "ihmcpu.PGL")));
		// The item looked up before reopening is checked again, so the test expects reopening to
		// change that same item's Enabled.
		Assert.False(ihm.Enabled);
	}

	[Fact]
	public void Preenche_poe_texto_e_campos_da_tela_de_funcao_e_a_tela_de_alarme_na_area_da_IHM()
	{
		Ambiente.NovoPrj("ihmbuffer");
		clsIhm ihm = GBL.Prj.Ihm;
		string texto = "TEMPO ##.##".PadRight(80, '.');
		Tela tl = new Tela(ihm.Modelo, Tela.TTipoTela.Funcao, texto, "F");
		tl.CarSinc = 5;
		tl.AddCampo(new Campo(FuncaoCampo.TCodFuncCampo.TEMPOS, Campo.TModo.WRITE, 3, 0, 6));
		tl.AddCampo(new Campo(FuncaoCampo.TCodFuncCampo.CONTAD, Campo.TModo.READ, 4, 2, 1));
		ihm.AddTela(tl);
		ihm.AddTela(new Tela(ihm.Modelo, Tela.TTipoTela.Alarmes, "ALARME 1".PadRight(80, '*'), "A"));
		bool fok = false;
		GaltaNex.TALNELIA.Buffer buf = GBL.Prj.Buffer;
		Ambiente.Responde(() => fok = buf.Preenche());
		Assert.True(fok);

		int ini = GBL.Prj.Cpu.Modelo.EndrIHM - GaltaNex.TALNELIA.Buffer.MAXBUFFER;
		int func = ini + 2 + 80;                                          // depois do início e da tela de fundo
		// The IHM area opens with the marker bytes AA CC.
		Assert.Equal(new byte[] { 0xAA, 0xCC }, Bytes(buf, ini, 2));
		Assert.Equal(texto, System.Text.Encoding.ASCII.GetString(Bytes(buf, func, 80)));
		Assert.Equal(new byte[] {
			5,
			6, 1, (byte)FuncaoCampo.TCodFuncCampo.TEMPOS, 3, 0xFF, 0xFF, 0xFF,
			41, 0, (byte)FuncaoCampo.TCodFuncCampo.CONTAD, 4, 0xFF, 0xFF, 0xFF, 0xFF },
			Bytes(buf, func + 80, 16));
		// NumBytesBuff is 80 + 1 + 2 × 7 + 1 = 96 here. Its last byte is the closing FF, and the
		// next screen starts with AA 55.
		int fim = func + tl.NumBytesBuff;
		Assert.Equal(new byte[] { 0xFF, 0xAA, 0x55 }, Bytes(buf, fim - 1, 3));
		// Only the alarm screen's first 20 characters go into the buffer, and AA AA follows them.
		Assert.Equal("ALARME 1".PadRight(20, '*'), System.Text.Encoding.ASCII.GetString(Bytes(buf, fim + 2, 20)));
		Assert.Equal(new byte[] { 0xAA, 0xAA }, Bytes(buf, fim + 22, 2));
	}

	// abre Projeto > IHM na janela principal, faz acao na janela de telas e a fecha
	private static void NaIhm(frmPrincipal frm, Action<Form> acao)
	{
		Exception erro = null;
		// PerformClick shows the dialog modally and does not return until it closes, so the
		// timer's tick, run by the dialog's message loop, is what acts on it.
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is frmIhm && f.Visible);
			if (dlg == null) return;
			// Stopped first so the action runs only once. An exception is kept and rethrown after
			// the click returns, so the dialog is still closed.
			tmr.Stop();
			try { acao(dlg); }
			catch (Exception e) { erro = e; }
			Clica(dlg, "cmdFechar");
		};
		tmr.Start();
		MenuIhm(frm).PerformClick();
		tmr.Dispose();
		if (erro != null) throw erro;
	}

	private static MenuItem MenuIhm(frmPrincipal frm)
	{
		MenuItem prj = frm.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Projeto");
		return prj.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&IHM...");
	}

	private static T Ctl<T>(Form dlg, string nome) where T : Control
	{
		// Unlike a top-level-only search, this looks inside nested containers too.
		return (T)dlg.Controls.Find(nome, true)[0];
	}

	private static void Clica(Form dlg, string nome)
	{
		Ctl<Button>(dlg, nome).PerformClick();
	}

	private static void NovaTela(Form dlg, Tela.TTipoTela tipo, string nome, string botao)
	{
		// The combo's index is the enum value minus one.
		Ctl<ComboBox>(dlg, "cboTipoNova").SelectedIndex = (int)tipo - 1;
		Ctl<TextBox>(dlg, "txtNomeNova").Text = nome;
		Clica(dlg, botao);
	}

	private static void NovoCampo(Form dlg, FuncaoCampo.TCodFuncCampo func, Campo.TModo modo, int nfunc, int lin, int col)
	{
		Ctl<ListFuncoesCampo>(dlg, "lstFuncao").CodSel = func;
		Ctl<ComboBox>(dlg, "cboModo").SelectedIndex = (int)modo;
		Ctl<NumericUpDown>(dlg, "nudNFunc").Value = nfunc;
		Ctl<NumericUpDown>(dlg, "nudLinha").Value = lin;
		Ctl<NumericUpDown>(dlg, "nudColuna").Value = col;
		Clica(dlg, "cmdAddCampo");
	}

	private static string[] Campos(Tela tl)
	{
		return Enumerable.Range(0, tl.NumCampos).Select(i => tl.GetCampo(i))
			.Select(c => c.Funcao + " " + c.Modo + " " + c.NFunc + " " + c.Linha + " " + c.Coluna).ToArray();
	}

	private static byte[] Bytes(GaltaNex.TALNELIA.Buffer buf, int ini, int n)
	{
		byte[] b = new byte[n];
		Array.Copy(buf.Buff, ini, b, 0, n);
		return b;
	}
}
