/*
 * Drives the Projeto > Comentários dialog through its own controls, then checks the project's
 * comment lists, the file written and reopened, and the main window's status bar. The menu click
 * returns only after the dialog closes, so NoDialogo starts a 50 ms WinForms timer first. On each
 * Tick it looks for the visible dialog, runs the test's steps there and closes it with cmdFecha.
 * Saving, reopening and the unsaved-changes prompt go through Ambiente.Responde, which answers
 * frmMensagem windows the same way. All tests share GBL.Prj, so each one starts a new project with
 * its own file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// Projeto > Comentários: as listas de comentários editadas pela janela, salvas e lidas com o projeto
public class ComentariosTests
{
	// a lista de cada posição de cboLista
	static ListComentarios[] Listas()
	{
		// The order must match the items of cboLista, because the tests pass the same index to
		// Adiciona and to this array when they check the reopened project.
		Projeto p = GBL.Prj;
		return new ListComentarios[] { p.ListComentCTTOUT, p.ListComentTMRCTD, p.ListComentSEL, p.ListComentINA,
			p.ListComentOUTA, p.ListComentJMPCALL, p.ListComentREG };
	}

	/// <summary>
	/// Matches the menu texts including the ampersand; if either text changes it returns null and
	/// NoDialogo throws on the click.
	/// </summary>
	static MenuItem MenuComentarios(frmPrincipal frm)
	{
		foreach (MenuItem mnu in frm.Menu.MenuItems)
			if (mnu.Text == "&Projeto")
				foreach (MenuItem item in mnu.MenuItems)
					if (item.Text == "&Comentários...") return item;
		return null;
	}

	// abre Projeto > Comentários e, com a janela na tela, executa acao e fecha a janela
	static void NoDialogo(frmPrincipal frm, Action<Form> acao)
	{
		// A failure inside acao is kept here and rethrown after the click returns, so the dialog
		// is still closed by cmdFecha and the error comes out of NoDialogo.
		Exception erro = null;
		bool faberta = false;
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form dlg in Application.OpenForms)
			{
				if (!(dlg is frmComentarios) || !dlg.Visible) continue;
				// Stopped before acting so the handler runs only once, even while acao pumps
				// messages in nested waits such as FechaMessageBox.
				tmr.Stop();
				faberta = true;
				try { acao(dlg); }
				catch (Exception e) { erro = e; }
				Ctl<Button>(dlg, "cmdFecha").PerformClick();
				return;
			}
		};
		tmr.Start();
		try { MenuComentarios(frm).PerformClick(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		Assert.True(faberta);
		if (erro != null) throw erro;
	}

	static T Ctl<T>(Form dlg, string nome) where T : Control
	{
		return (T)dlg.Controls.Find(nome, false)[0];
	}

	static void Adiciona(Form dlg, int nlista, int endr, string tag)
	{
		Ctl<ComboBox>(dlg, "cboLista").SelectedIndex = nlista;
		// The list shows this value with the prefix and width of the chosen list; for example,
		// 0x21 in list 1 shows as T21, as the tests expect.
		Ctl<TextEndrHexa>(dlg, "txtEndr").ValHex = endr;
		Ctl<TextBox>(dlg, "txtTag").Text = tag;
		Ctl<Button>(dlg, "cmdAdiciona").PerformClick();
	}

	static void Seleciona(Form dlg, int nlinha)
	{
		Ctl<ListView>(dlg, "lvwComent").Items[nlinha].Selected = true;
	}

	// linhas da lista mostrada: "endereço tag"
	static string[] Linhas(Form dlg)
	{
		List<string> linhas = new List<string>();
		foreach (ListViewItem item in Ctl<ListView>(dlg, "lvwComent").Items)
			linhas.Add(item.Text + " " + item.SubItems[1].Text);
		return linhas.ToArray();
	}

	// executa acao fechando cada caixa de mensagem "Comentários" que ela abrir; retorna quantas
	static int FechaMessageBox(Action acao)
	{
		int n = 0;
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form frm in Application.OpenForms)
			{
				// A message box is recognised by its caption, and the dialog itself is skipped;
				// one window is closed per tick, so each one is counted once.
				if (frm is frmComentarios || frm.Text != "Comentários" || !frm.Visible) continue;
				n++;
				frm.Close();
				return;
			}
		};
		tmr.Start();
		try { acao(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		return n;
	}

	// salva pelo programa, confere que não pede para salvar de novo e reabre
	static void SalvaEReabre(frmPrincipal frm, string nome)
	{
		// Saving must show exactly one message. VerifAlterado then showing nothing proves the save
		// cleared the changed flag, and the reopen reads the lists back from the .PGL file.
		Assert.Equal(new[] { "Projeto Salvo !" }, Ambiente.Responde(frm.SalvaPrj).ToArray());
		Assert.Empty(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado())));
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, nome + ".PGL")));
	}

	// o projeto alterado pede para ser salvo (respondido Não)
	static void PedeParaSalvar()
	{
		// Exactly one prompt is expected, because the dialog's edits marked the project changed;
		// answering cmdNao leaves it unsaved and VerifAlterado returns false.
		Assert.Single(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado()), "cmdNao"));
	}

	[Fact]
	public void Um_comentario_em_cada_lista_e_mostrado_com_a_letra_e_lido_de_volta_do_arquivo()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmtlistas");
		int[] endrs = { 0x005, 0x21, 0x32, 0x43, 0x54, 0x065, 0x0176 };
		// The expected display for list i. Each check sees a single line, because cboLista
		// switches the view to a list that holds only that entry.
		string[] linhas = { "E005 TAG0", "T21 TAG1", "KS32 TAG2", "EA43 TAG3", "SA54 TAG4", "065 TAG5", "R0176 TAG6" };
		NoDialogo(frm, dlg =>
		{
			for (int i = 0; i < endrs.Length; i++)
			{
				Adiciona(dlg, i, endrs[i], "TAG" + i);
				Assert.Equal(new[] { linhas[i] }, Linhas(dlg));
			}
		});
		PedeParaSalvar();

		SalvaEReabre(frm, "cmtlistas");
		ListComentarios[] listas = Listas();
		for (int i = 0; i < endrs.Length; i++)
		{
			Assert.Equal(1, listas[i].NumComents);
			Assert.Equal(endrs[i], listas[i].Item(0).Endr);
			Assert.Equal("TAG" + i, listas[i].Item(0).Tag);
		}
	}

	[Fact]
	public void Endereco_repetido_na_mesma_lista_e_recusado_e_o_tag_antigo_fica()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmtrepete");
		NoDialogo(frm, dlg =>
		{
			Adiciona(dlg, 1, 0x07, "TEMPO");
			// The repeated address opens one message box, and the list keeps the first tag.
			Assert.Equal(1, FechaMessageBox(() => Adiciona(dlg, 1, 0x07, "OUTRO")));
			Assert.Equal(new[] { "T07 TEMPO" }, Linhas(dlg));
		});
		Assert.Equal(1, GBL.Prj.ListComentTMRCTD.NumComents);
	}

	[Fact]
	public void Lista_em_ordem_de_endereco_apagado_some_e_tag_alterado_fica_depois_de_reabrir()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmtapaga");
		NoDialogo(frm, dlg =>
		{
			Adiciona(dlg, 6, 0x30, "C");
			Adiciona(dlg, 6, 0x05, "A");
			Adiciona(dlg, 6, 0x12, "B");
			// Added as 30h, 05h, 12h but listed by ascending address.
			Assert.Equal(new[] { "R0005 A", "R0012 B", "R0030 C" }, Linhas(dlg));
			// a linha escolhida é a que é apagada
			Seleciona(dlg, 1);
			Ctl<Button>(dlg, "cmdApaga").PerformClick();
			Assert.Equal(new[] { "R0005 A", "R0030 C" }, Linhas(dlg));
		});
		SalvaEReabre(frm, "cmtapaga");
		Assert.Null(GBL.Prj.ListComentREG.GetComent(0x12));
		Assert.Equal(2, GBL.Prj.ListComentREG.NumComents);

		NoDialogo(frm, dlg =>
		{
			// Selecting row 1 fills txtEndr from that entry; cmdAltera then replaces the tag of
			// that address in place.
			Ctl<ComboBox>(dlg, "cboLista").SelectedIndex = 6;
			Seleciona(dlg, 1);
			Assert.Equal(0x30, Ctl<TextEndrHexa>(dlg, "txtEndr").ValHex);
			Ctl<TextBox>(dlg, "txtTag").Text = "C2";
			Ctl<Button>(dlg, "cmdAltera").PerformClick();
			Assert.Equal(new[] { "R0005 A", "R0030 C2" }, Linhas(dlg));
		});
		PedeParaSalvar();
		SalvaEReabre(frm, "cmtapaga");
		Assert.Equal("C2", GBL.Prj.ListComentREG.GetTag(0x30));
		Assert.Equal("A", GBL.Prj.ListComentREG.GetTag(0x05));
	}

	[Fact]
	public void GetTag_do_ladder_da_o_tag_do_contato_e_da_bobina_e_o_status_mostra_o_do_cursor()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmtladder");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		// Contact 5 and coil 130 both go into list 0; the status text below shows coil 130 (0x82)
		// as S082 with its tag.
		lad.InsereContato(lin, TCTTNANF.NA, 5);
		lad.InsereSaida(lin, TTipoOUT.OUTP, 130);
		NoDialogo(frm, dlg =>
		{
			Adiciona(dlg, 0, 5, "BOTAO");
			Adiciona(dlg, 0, 130, "MOTOR");
		});
		// o cursor ficou na bobina inserida; fechada a janela, o status mostra o seu tag
		Assert.Equal("Ladder 0  Linha 0  OUTP  S082  MOTOR", Ctl<StatusBar>(frm, "stbStatus").Text);

		SalvaEReabre(frm, "cmtladder");
		lad = GBL.Prj.Ladder;
		string tags = "";
		foreach (ObjInstr instr in lad.GetLinhaLadder(0))
		{
			// Contacts and coils both read their tags from the ladder's ComentCTTOUT, which after
			// reopening must hold the entries added to list 0.
			if (instr is Opc_CTT) tags += lad.ComentCTTOUT.GetTag(((Opc_CTT)instr).Endr) + " ";
			if (instr is Opc_OUT) tags += lad.ComentCTTOUT.GetTag(((Opc_OUT)instr).Endr) + " ";
		}
		Assert.Equal("BOTAO MOTOR ", tags);
	}

	[Fact]
	public void O_status_mostra_o_tag_do_timer_do_cursor_da_lista_de_timers()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmttimer");
		Ladder lad = GBL.Prj.Ladder;
		lad.InsereTimer(lad.GetLinhaLadder(0), TTmrCtd.TMRUP100, 1, 5, 0);
		NoDialogo(frm, dlg =>
		{
			Adiciona(dlg, 0, 1, "Botao liga");
			// Input 1 and timer 1 get different tags; the status showing Tempo 1 proves the
			// timer's tag comes from list 1 and not from list 0.
			Adiciona(dlg, 1, 1, "Tempo 1");
		});
		Assert.Equal("Ladder 0  Linha 0  TMRUP100  T01  Tempo 1", Ctl<StatusBar>(frm, "stbStatus").Text);
	}
}
