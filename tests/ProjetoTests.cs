/*
 * Tests the Projeto menu's dialogs for project properties and PLC configuration by driving them as
 * a user would. Dialogo clicks a menu item and fills the modal dialog it opens, using a timer,
 * then clicks OK. Each test then checks the global project GBL.Prj, the address lettering from
 * InstrGeral.StrLetraEndr, and whether Projeto.VerifAlterado sees a change. Several tests save,
 * reopen the .PGL file, and compare the values read back, so they cover both the dialog and the
 * file format.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// O menu Projeto: propriedades do projeto e configuração do PLC
public class ProjetoTests
{
	[Fact]
	public void Propriedades_pelo_menu_sao_salvas_e_lidas_com_o_projeto()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjprop");
		Ambiente.Responde(frm.SalvaPrj);
		// Dialogo returns only after the modal dialog is closed by its OK button, so the following
		// lines see the applied values.
		Dialogo<frmPropriedades>(frm, "&Propriedades...", dlg =>
		{
			Controle<TextBox>(dlg, "txtDescr").Text = "Prensa 2";
			Controle<ListModelosCPU>(dlg, "lstModeloCPU").CodSel = clsModeloCPU.TCodModeloCPU.MD30;
			// 57600 não cabe num short: a volta pelo arquivo pega o baud rate gravado com sinal
			Controle<ComboBox>(dlg, "cboBaudRate").SelectedItem = "57600";
			Controle<ListModelosIHM>(dlg, "lstModeloIHM").CodSel = clsModeloIHM.TCodModeloIHM.FR014;
			Controle<NumericUpDown>(dlg, "nudSenha").Value = 1234;
		});
		// The changes mark the project as altered, so exactly one prompt appears. Cancelling it
		// leaves the project unsaved and makes VerifAlterado return true.
		Assert.Single(Ambiente.Responde(() => Assert.True(Projeto.VerifAlterado()), "cmdCancel"));

		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "prjprop.PGL")));
		// The comparison uses objects, so BaudRate must come back as int 57600, a value above the
		// short range.
		Assert.Equal(new object[] { "Prensa 2", clsModeloCPU.TCodModeloCPU.MD30, 57600, clsModeloIHM.TCodModeloIHM.FR014, 1234 },
			new object[] { GBL.Prj.Descr, GBL.Prj.Cpu.CodModelo, GBL.Prj.Cpu.BaudRate, GBL.Prj.Ihm.CodModelo, GBL.Prj.Ihm.Senha });
		// a descrição lida do arquivo não conta como alteração
		Assert.Empty(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado())));
	}

	[Fact]
	public void So_a_descricao_mudada_pede_para_salvar()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjdescr");
		Ambiente.Responde(frm.SalvaPrj);
		// Only the description changes here; CPU, IHM and password keep their defaults.
		Dialogo<frmPropriedades>(frm, "&Propriedades...", dlg => Controle<TextBox>(dlg, "txtDescr").Text = "Linha de envase");
		var msgs = Ambiente.Responde(() => Assert.True(Projeto.VerifAlterado()), "cmdCancel");
		// The prompt begins with the project name given to NovoPrj.
		Assert.StartsWith("O Projeto prjdescr foi alterado", Assert.Single(msgs));
	}

	[Fact]
	public void Novo_modelo_de_CPU_traz_suas_faixas_e_reletra_os_enderecos()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjcpu");
		Ladder lad = GBL.Prj.Ladder;
		lad.InsereContato(lad.GetLinhaLadder(0), TCTTNANF.NA, 0x100);
		lad.Cursor.Move(1);
		GBL.Prj.CfgPLC.SlaveAddr = 7;

		// o mesmo modelo mantém a configuração do PLC
		Dialogo<frmPropriedades>(frm, "&Propriedades...", dlg => Controle<TextBox>(dlg, "txtDescr").Text = "mesmo modelo");
		// Keeping the same model keeps CfgPLC, and 0x100 is still lettered B.
		Assert.Equal(7, GBL.Prj.CfgPLC.SlaveAddr);
		Assert.Equal("B100", InstrGeral.StrLetraEndr(0x100, TOpCode.CTT));

		// no DALROLIO as entradas começam em 100h
		Dialogo<frmPropriedades>(frm, "&Propriedades...", dlg =>
			Controle<ListModelosCPU>(dlg, "lstModeloCPU").CodSel = clsModeloCPU.TCodModeloCPU.DALROLIO);
		// The new model brings its own ranges: inputs now start at 0x100, so the same address is
		// lettered E.
		Assert.Equal(0x100, GBL.Prj.CfgPLC.ED_Ini);
		Assert.Equal("E100", InstrGeral.StrLetraEndr(0x100, TOpCode.CTT));
		// The status bar is redrawn with the new lettering for the contact under the cursor.
		Assert.Contains("LDC  E100", frm.Controls.Find("stbStatus", true)[0].Text);
	}

	[Fact]
	public void Configuracao_do_PLC_pelo_menu_reletra_e_e_salva_e_lida_com_o_projeto()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjcfg");
		Ladder lad = GBL.Prj.Ladder;
		lad.InsereContato(lad.GetLinhaLadder(0), TCTTNANF.NA, 0x100);
		Ambiente.Responde(frm.SalvaPrj);
		// Values pair with nomes by index. For example, nudSDIni = 0x100 puts 0x100 inside the
		// output range, so 0x100 becomes S100.
		short[] vals = { 0x10, 0x5F, 0x100, 0x17F, 0x180, 0x3FF, 20, 12, 8, 4, 7 };
		string[] nomes = { "nudEDIni", "nudEDFim", "nudSDIni", "nudSDFim", "nudITIni", "nudITFim",
			"nudTMRCTD", "nudSEL", "nudEA", "nudSA", "nudSlaveAddr" };
		Dialogo<frmConfigPLC>(frm, "Con&figuração do PLC...", dlg =>
		{
			for (int i = 0; i < nomes.Length; i++)
				Controle<NumericUpDown>(dlg, nomes[i]).Value = vals[i];
		});
		// Relettering takes effect as soon as OK is clicked, before any save.
		Assert.Equal("S100", InstrGeral.StrLetraEndr(0x100, TOpCode.CTT));
		Assert.Single(Ambiente.Responde(() => Assert.True(Projeto.VerifAlterado()), "cmdCancel"));

		Ambiente.Responde(frm.SalvaPrj);
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "prjcfg.PGL")));
		ConfigPLC cfg = GBL.Prj.CfgPLC;
		// SlaveAddr is cast to short so that both arrays hold shorts.
		Assert.Equal(vals, new short[] { cfg.ED_Ini, cfg.ED_Fim, cfg.SD_Ini, cfg.SD_Fim, cfg.INTERNO_Ini, cfg.INTERNO_Fim,
			cfg.TMRCTD, cfg.SEL, cfg.EA, cfg.SA, (short)cfg.SlaveAddr });
		// Reopening restores the saved ranges, so the lettering is the same as before saving.
		Assert.Equal("S100", InstrGeral.StrLetraEndr(0x100, TOpCode.CTT));
	}

	// clica o item do menu Projeto; quando o diálogo T abre, preenche-o e clica OK
	private static void Dialogo<T>(frmPrincipal frm, string item, Action<T> preenche) where T : Form
	{
		// The item text must match exactly, including the & that marks the access key.
		MenuItem mnu = null;
		foreach (MenuItem m in frm.Menu.MenuItems)
			if (m.Text == "&Projeto")
				foreach (MenuItem sub in m.MenuItems)
					if (sub.Text == item) mnu = sub;
		bool faberto = false;
		// A Windows Forms Timer ticks on the UI thread's message loop, which keeps running while
		// the modal dialog is shown inside PerformClick.
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				// This skips other open forms and the dialog before it becomes visible.
				if (!(f is T) || !f.Visible) continue;
				// Stopping first keeps a later tick from filling the dialog a second time.
				tmr.Stop();
				faberto = true;
				preenche((T)f);
				Controle<Button>(f, "cmdOk").PerformClick();
				return;
			}
		};
		tmr.Start();
		// The finally block stops and disposes the timer even if the click throws.
		try { mnu.PerformClick(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		// faberto proves the dialog appeared and preenche ran.
		Assert.True(faberto);
	}

	private static C Controle<C>(Form frm, string nome) where C : Control
	{
		// Controls.Find searches child controls recursively and returns the first match by name;
		// the cast requires that control to be of type C.
		return (C)frm.Controls.Find(nome, true)[0];
	}
}
