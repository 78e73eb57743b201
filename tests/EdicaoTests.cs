using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// Edição do ladder pela janela principal: menu Editar, teclas, diálogo de operandos, verificação
// das linhas (VerifLinha) e o código que o Buffer gera delas
public class EdicaoTests
{
	[Fact]
	public void Contatos_e_bobina_pelas_teclas_formam_linha_que_compila()
	{
		frmPrincipal frm = Ambiente.NovoPrj("ctt");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x005)));
		Responde(() => Menu(frm, "Contato NF"), Ops(f => Endr(f, 0x006)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => { Tipo(f, TTipoOUT.OSET); Endr(f, 0x100); }));
		Assert.True(lad.VerifLinha(lin));
		Assert.Equal("05 0A 06 0C 00 4F AA 3F", Compila());

		// depois da bobina não cabe contato: a linha fica como está e o status avisa
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x007)));
		Assert.Equal(7, lin.Count);
		Assert.Contains("não cabe", Status(frm));
		// Cancela no diálogo não insere
		lad.Cursor.Move(3);
		Responde(() => Menu(frm, "Contato NA"), "cmdCancel");
		Assert.Equal(7, lin.Count);
		// nem bobina no início da linha
		lad.Cursor.Move(0);
		Assert.Empty(Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x101))));
		Assert.Contains("não cabe", Status(frm));
	}

	[Fact]
	public void Enter_altera_a_instrucao_do_cursor_e_o_cabecalho_da_linha()
	{
		frmPrincipal frm = Ambiente.NovoPrj("altera");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x005)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		Ambiente.Responde(frm.SalvaPrj);

		lad.Cursor.Move(1);
		int endrvisto = -1;
		Responde(() => Tecla(frm, Keys.Enter), Ops(f =>
		{
			endrvisto = Endr(f);
			Tipo(f, TCTTNANF.NF);
			Endr(f, 0x007);
		}));
		Assert.Equal(5, endrvisto);
		lad.Cursor.Move(3);
		Responde(() => Menu(frm, "Alterar"), Ops(f => Tipo(f, TTipoOUT.FLIP)));
		Assert.Equal("07 0E 00 48 AA 3F", Compila());

		// cabeçalho: label e descrição; o projeto passa a pedir para ser salvo
		Ambiente.Responde(frm.SalvaPrj);
		lad.Cursor.Move(0);
		Tecla(frm, Keys.Left);
		Responde(() => Tecla(frm, Keys.Enter), Ops(f =>
		{
			Valor(f, "nudLabel", 4);
			Campo<TextBox>(f, "txtDescr").Text = "Liga motor";
		}));
		Assert.Equal(new object[] { 4, "Liga motor" }, new object[] { lin.nLabel, lin.Descr });
		Assert.Single(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado()), "cmdNao"));
	}

	[Fact]
	public void Temporizador_casa_e_compila_quando_suas_bobinas_e_contatos_sao_definidos()
	{
		frmPrincipal frm = Ambiente.NovoPrj("tmr");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		int endrvisto = -1;
		Responde(() => Menu(frm, "Temporizador"), Ops(f =>
		{
			endrvisto = Endr(f);
			Tipo(f, TTmrCtd.TMRDN100);
			Valor(f, "nudPreset", 50);
		}));
		Assert.Equal(0, endrvisto);
		Assert.Equal(50, ((Opc_TMRCTD)lin.GetInstr(6)).Preset);
		// contatos em 1 e 4, bobinas INDEF em 8 e 11
		int[] pos = { 1, 4, 8, 11 };
		int[] endr = { 0x010, 0x011, 0x100, 0x101 };
		for (int i = 0; i < pos.Length; i++)
		{
			lad.Cursor.Move(pos[i]);
			Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, endr[i])));
		}
		Assert.True(lad.VerifLinha(lin));
		Assert.Equal("10 0A 11 0A 00 2A 00 43 01 43 AA 3F", Compila());

		// o seguinte começa no próximo temporizador livre
		Menu(frm, "Inserir linha");
		Responde(() => Menu(frm, "Temporizador"), Ops(f => endrvisto = Endr(f)));
		Assert.Equal(1, endrvisto);
	}

	[Fact]
	public void Seletora_entrada_e_saida_analogica_vao_em_linha_vazia_e_compilam()
	{
		frmPrincipal frm = Ambiente.NovoPrj("analog");
		Ladder lad = GBL.Prj.Ladder;
		Responde(() => Menu(frm, "Seletora"), Ops(f => { Endr(f, 0x02); Valor(f, "nudPontos", 3); }));
		DefineBobinas(frm, 3, 6, 9);
		Menu(frm, "Inserir linha");
		Responde(() => Menu(frm, "Seletora"), Ops(f => { Campo<ComboBox>(f, "cboInstr").SelectedIndex = 1; Endr(f, 0x01); }));
		DefineBobinas(frm, 3, 6);
		Menu(frm, "Inserir linha");
		Responde(() => Menu(frm, "Seletora"), Ops(f => { Campo<ComboBox>(f, "cboInstr").SelectedIndex = 2; Endr(f, 0x03); }));
		lad.Cursor.Move(1);
		Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, 0x005)));
		lad.Cursor.Move(4);
		Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, 0x006)));
		for (int i = 0; i < lad.NumLinhas; i++)
			Assert.True(lad.VerifLinha(lad.GetLinhaLadder(i)), "linha " + i);
		Assert.Equal("02 10 00 03 00 43 01 43 02 43 01 31 00 02 00 43 01 43 05 0A 06 0A 03 32 00 02 AA 3F", Compila());

		// numa linha que já tem instruções o bloco é recusado, sem abrir o diálogo
		var msgs = Responde(() => Menu(frm, "Seletora"));
		Assert.Contains("linha vazia", Assert.Single(msgs));
		Assert.Equal(8, lad.GetLinhaLadder(2).Count);
	}

	[Fact]
	public void Movs_levam_constante_e_enderecos_do_dialogo()
	{
		frmPrincipal frm = Ambiente.NovoPrj("mov");
		Ladder lad = GBL.Prj.Ladder;
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "MOVKW"), Ops(f => { Valor(f, "nudConst", 1234); Endr(f, 0x0010); }));
		Menu(frm, "Inserir linha");
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "MOVKW"), Ops(f => { Campo<ComboBox>(f, "cboInstr").SelectedIndex = 1; Valor(f, "nudConst", 200); Endr(f, 0x0011); }));
		Menu(frm, "Inserir linha");
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "MOVKW"), Ops(f =>
		{
			Campo<ComboBox>(f, "cboInstr").SelectedIndex = 2;
			Endr(f, 0x0010);
			Campo<TextEndrHexa>(f, "txtEndrDest").ValHex = 0x0012;
		}));
		for (int i = 0; i < lad.NumLinhas; i++)
			Assert.True(lad.VerifLinha(lad.GetLinhaLadder(i)), "linha " + i);
		Assert.Equal("01 0A 00 3E 04 D2 00 10 01 0A 01 3E C8 00 11 01 0A 02 3E 00 10 00 12 AA 3F", Compila());
	}

	[Fact]
	public void Jump_vai_para_a_label_posta_no_cabecalho_de_outra_linha()
	{
		frmPrincipal frm = Ambiente.NovoPrj("jmp");
		Ladder lad = GBL.Prj.Ladder;
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Jump"), Ops(f => Valor(f, "nudLabel", 5)));
		Menu(frm, "Inserir linha");
		Tecla(frm, Keys.Left);
		Responde(() => Tecla(frm, Keys.Enter), Ops(f => Valor(f, "nudLabel", 5)));
		lad.Cursor.Move(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x002)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		// deixar a linha 0 faz o jump dela condicional
		Tecla(frm, Keys.PageUp);
		Tecla(frm, Keys.PageDown);
		Assert.Equal(TJmpCall.JMPC, ((Opc_JMPCALL)lad.GetLinhaLadder(0).GetInstr(3)).Tipo);
		string cod = Compila();
		Assert.NotNull(cod);
		Assert.StartsWith("01 0A 02 3F", cod);
	}

	[Fact]
	public void Paralelo_em_volta_de_um_contato_casa_e_fecha_o_OR()
	{
		frmPrincipal frm = Ambiente.NovoPrj("par");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		// F6 no início da linha abre o paralelo; F6 depois do contato o fecha
		lad.Cursor.Move(0);
		Menu(frm, "Paralelo");
		Assert.Contains("Paralelo aberto", Status(frm));
		lad.Cursor.Move(2);
		Menu(frm, "Paralelo");
		Assert.DoesNotContain("Paralelo aberto", Status(frm));
		// o contato novo (endereço -1) é definido pelo Enter
		Assert.Equal(7, lad.Cursor.PosLin);
		Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, 0x002)));
		Opc_FPAR fpar = (Opc_FPAR)lin.GetInstr(9);
		Assert.Equal(new[] { 0, 1 }, new[] { fpar.nANDP, fpar.nORP });
		Assert.True(lad.VerifLinha(lin));
		Assert.Equal("01 0A 02 0A 00 01 00 43 AA 3F", Compila());

		// terceira linha do paralelo, começada no IPAR: mais um OR
		lad.Cursor.Move(1);
		Menu(frm, "Paralelo");
		lad.Cursor.Move(4);
		Menu(frm, "Paralelo");
		Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, 0x003)));
		Assert.Equal(2, ((Opc_FPAR)lin.GetInstr(13)).nORP);
		Assert.True(lad.VerifLinha(lin));
		Assert.Equal("01 0A 03 0A 02 0A 00 01 00 01 00 43 AA 3F", Compila());

		// quarta, começada num PPAR
		lad.Cursor.Move(9);
		Menu(frm, "Paralelo");
		lad.Cursor.Move(12);
		Menu(frm, "Paralelo");
		Assert.Equal(3, ((Opc_FPAR)lin.GetInstr(17)).nORP);
		Assert.True(lad.VerifLinha(lin));
	}

	[Fact]
	public void Esc_desiste_do_paralelo_comecado_numa_linha_do_paralelo()
	{
		frmPrincipal frm = Ambiente.NovoPrj("esc");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		lad.Cursor.Move(1);
		Menu(frm, "Paralelo");
		Opc_PPAR ppar = (Opc_PPAR)lin.GetInstr(5);
		lad.Cursor.Move(5);
		Menu(frm, "Paralelo");
		Assert.True(ppar.IsParalelo);
		Tecla(frm, Keys.Escape);
		Assert.False(lad.Paralelo.fAtivo);
		Assert.False(ppar.IsParalelo);
		Assert.DoesNotContain("Paralelo aberto", Status(frm));
	}

	[Fact]
	public void F6_no_contato_de_uma_linha_do_meio_e_fim_recusado_antes_do_inicio()
	{
		frmPrincipal frm = Ambiente.NovoPrj("parmeio");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		Action<int> f6 = pos =>
		{
			lad.Cursor.Move(pos);
			Assert.Empty(Responde(() => Menu(frm, "Paralelo")));
		};
		f6(1);
		f6(1);
		f6(4);
		// o cursor no contato da linha nova, entre dois PPAR: F6 põe mais uma linha no paralelo
		f6(7);
		Assert.Equal(3, ((Opc_FPAR)lin.GetInstr(17)).nORP);
		Assert.True(lad.VerifLinha(lin));

		// início depois do contato 1, fim antes do IPAR: recusado; Esc tira a marca do início
		f6(4);
		f6(0);
		Tecla(frm, Keys.Escape);
		Assert.False(((Opc_NULL)lin.GetInstr(4)).IsParalelo);
	}

	[Fact]
	public void Delete_tira_a_linha_vazia_do_meio_e_a_linha_OR_de_um_paralelo()
	{
		frmPrincipal frm = Ambiente.NovoPrj("apagapar");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		Action<int, string, int> ed = (pos, menu, endr) =>
		{
			lad.Cursor.Move(pos);
			Assert.Empty(endr < 0 ? Responde(() => Menu(frm, menu)) : Responde(() => Menu(frm, menu), Ops(f => Endr(f, endr))));
		};
		ed(0, "Contato NA", 0x001);
		ed(1, "Bobina", 0x100);
		// F6 na bobina da última linha põe outra abaixo dela
		ed(3, "Paralelo", -1);
		ed(9, "Alterar", 0x101);
		ed(9, "Paralelo", -1);
		ed(13, "Alterar", 0x102);
		string antes = Descreve(lin) + Compila();
		Assert.EndsWith("AA 3F", antes);
		// quarta linha igual à terceira; a terceira apagada: sua bobina, depois seu PPAR
		ed(13, "Paralelo", -1);
		ed(17, "Alterar", 0x102);
		ed(13, "Apagar instrução", -1);
		ed(11, "Apagar instrução", -1);
		Assert.Equal(antes, Descreve(lin) + Compila());

		// linha OR de um só contato num paralelo que segue outro: o paralelo se desfaz
		Menu(frm, "Inserir linha");
		lin = lad.GetLinhaLadder(1);
		ed(0, "Contato NA", 0x001);
		ed(1, "Contato NA", 0x005);
		ed(3, "Contato NA", 0x00A);
		ed(5, "Contato NA", 0x00B);
		ed(7, "Bobina", 0x103);
		ed(1, "Paralelo", -1);
		ed(7, "Alterar", 0x002);
		antes = Descreve(lin) + Compila();
		Assert.EndsWith("AA 3F", antes);
		ed(12, "Paralelo", -1);
		ed(16, "Paralelo", -1);
		ed(21, "Contato NA", 0x00C);
		ed(23, "Apagar instrução", -1);
		ed(21, "Apagar instrução", -1);
		Assert.Equal(antes, Descreve(lin) + Compila());
	}

	[Fact]
	public void Delete_apaga_instrucao_ou_linha_vazia_Insert_e_Ctrl_Delete_poem_e_tiram_linhas()
	{
		frmPrincipal frm = Ambiente.NovoPrj("apaga");
		Ladder lad = GBL.Prj.Ladder;
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		Menu(frm, "Apagar instrução");
		Assert.Equal(3, lad.GetLinhaLadder(0).Count);
		Assert.Equal(2, lad.Cursor.PosLin);

		// a linha sem bobina não casa: Não a deixa como está
		Assert.Single(Responde(() => Menu(frm, "Inserir linha"), "cmdNao"));
		Assert.Equal(2, lad.NumLinhas);
		Assert.Contains("Linha 1", Status(frm));
		// a linha vazia sai inteira e a ativa passa a ser a 0
		Menu(frm, "Apagar instrução");
		Assert.Equal(1, lad.NumLinhas);
		Assert.Contains("Linha 0", Status(frm));

		// apagada a única linha, o ladder volta a ter sua linha vazia, pronta para editar
		Menu(frm, "Apagar linha");
		Assert.Equal(1, lad.NumLinhas);
		Assert.Single(lad.GetLinhaLadder(0));
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x002)));
		Assert.Equal(3, lad.GetLinhaLadder(0).Count);
	}

	[Fact]
	public void Linha_que_nao_casa_ao_sair_pode_voltar_como_estava()
	{
		frmPrincipal frm = Ambiente.NovoPrj("volta");
		Ladder lad = GBL.Prj.Ladder;
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x100)));
		Menu(frm, "Inserir linha");
		Tecla(frm, Keys.PageUp);
		LinhaLadder lin = lad.GetLinhaLadder(0);
		string antes = Descreve(lin);

		// contato na frente (o LDC antigo vira ANDC) e sem a bobina: a linha não casa
		lad.Cursor.Move(0);
		Responde(() => Menu(frm, "Contato NF"), Ops(f => Endr(f, 0x002)));
		lad.Cursor.Move(5);
		Menu(frm, "Apagar instrução");
		var msgs = Ambiente.Responde(() => Tecla(frm, Keys.PageDown), "cmdCancel");
		Assert.Contains("não casam", Assert.Single(msgs));
		Assert.Contains("Linha 0", Status(frm));

		Ambiente.Responde(() => Tecla(frm, Keys.PageDown), "cmdSim");
		Assert.Contains("Linha 1", Status(frm));
		Assert.Equal(antes, Descreve(lin));
		Assert.True(lad.VerifLinha(lin));
	}

	[Fact]
	public void Ladder_novo_e_o_destino_do_CALL_e_se_edita_como_o_ladder_0()
	{
		frmPrincipal frm = Ambiente.NovoPrj("sub");
		Menu(frm, "Novo ladder");
		Ladder sub = GBL.Prj.Ladder;
		Assert.Equal(new object[] { 2, 1, 1 }, new object[] { GBL.Prj.Ladders.Count, sub.nLad, sub.NumLinhas });
		Assert.Same(GBL.Prj.ListComentCTTOUT, sub.ComentCTTOUT);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x003)));
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x101)));

		Menu(frm, "Ladder 0");
		Ladder lad = GBL.Prj.Ladder;
		Assert.Equal(0, lad.nLad);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x001)));
		// o número do ladder digitado na caixa, como o usuário o escreve
		Responde(() => Menu(frm, "Jump"), Ops(f => { Tipo(f, TJmpCall.CALL); Campo<NumericUpDown>(f, "nudLabel").Text = "1"; }));
		Assert.True(lad.VerifLinha(lad.GetLinhaLadder(0)));
		// CALLC com o endereço do ladder 1, que vem depois do fim do ladder 0 e acaba em RET
		string cod = Compila();
		Assert.NotNull(cod);
		Assert.StartsWith("01 0A 04 3F", cod);
		Assert.EndsWith("AA 3F 03 0A 01 43 05 3F", cod);
	}

	[Fact]
	public void Alteracao_so_na_sub_rotina_pede_para_salvar_e_ela_volta_editavel_ao_abrir()
	{
		frmPrincipal frm = Ambiente.NovoPrj("subsalva");
		Menu(frm, "Novo ladder");
		Ambiente.Responde(frm.SalvaPrj);
		Responde(() => Menu(frm, "Contato NA"), Ops(f => Endr(f, 0x003)));
		Responde(() => Menu(frm, "Ladder 0"), "cmdNao");
		Assert.False(GBL.Prj.Ladder.fAlterado);
		Assert.Single(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado()), "cmdSim"));

		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "subsalva.PGL")));
		Menu(frm, "Ladder 1");
		Ladder sub = GBL.Prj.Ladder;
		Assert.Equal(1, sub.nLad);
		Assert.Same(GBL.Prj.ListComentCTTOUT, sub.ComentCTTOUT);
		sub.Cursor.Move(1);
		Responde(() => Menu(frm, "Bobina"), Ops(f => Endr(f, 0x101)));
		Assert.Equal("LDC:3 OUTP:257", Descreve(sub.GetLinhaLadder(0)));
		Assert.True(sub.VerifLinha(sub.GetLinhaLadder(0)));
	}

	// ############################################################ ajudantes

	// texto da linha: nome e endereço de cada instrução que não é NULL
	static string Descreve(LinhaLadder lin)
	{
		List<string> s = new List<string>();
		foreach (ObjInstr instr in lin)
		{
			if (instr is Opc_NULL) continue;
			string t = InstrGeral.NomeInstr(instr);
			if (instr is Opc_CTT) t += ":" + ((Opc_CTT)instr).Endr;
			if (instr is Opc_OUT) t += ":" + ((Opc_OUT)instr).Endr;
			s.Add(t);
		}
		return string.Join(" ", s);
	}

	// define as bobinas INDEF das posições dadas da linha ativa (Enter), endereços 100h, 101h...
	static void DefineBobinas(frmPrincipal frm, params int[] pos)
	{
		for (int i = 0; i < pos.Length; i++)
		{
			GBL.Prj.Ladder.Cursor.Move(pos[i]);
			Responde(() => Menu(frm, "Alterar"), Ops(f => Endr(f, 0x100 + i)));
		}
	}

	// clica o item do menu (ou submenu) cujo texto, sem o &, começa com texto
	static void Menu(frmPrincipal frm, string texto)
	{
		MenuItem mnu = ProcMenu(frm.Menu.MenuItems, texto);
		Assert.NotNull(mnu);
		mnu.PerformClick();
	}

	static MenuItem ProcMenu(Menu.MenuItemCollection itens, string texto)
	{
		foreach (MenuItem mnu in itens)
		{
			if (mnu.Text.Replace("&", "").StartsWith(texto)) return mnu;
			MenuItem sub = ProcMenu(mnu.MenuItems, texto);
			if (sub != null) return sub;
		}
		return null;
	}

	// tecla na janela principal, como o teclado a entrega (frmPrincipal_KeyDown)
	static void Tecla(frmPrincipal frm, Keys tecla)
	{
		typeof(frmPrincipal).GetMethod("frmPrincipal_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(frm, new object[] { frm, new KeyEventArgs(tecla) });
	}

	static string Status(frmPrincipal frm)
	{
		return Campo<StatusBar>(frm, "stbStatus").Text;
	}

	static T Campo<T>(Form frm, string nome) where T : Control
	{
		return (T)frm.Controls.Find(nome, false)[0];
	}

	// resposta a um frmOperando: o que fazer nos seus campos antes do OK
	static Action<frmOperando> Ops(Action<frmOperando> campos)
	{
		return campos;
	}

	static int Endr(frmOperando f)
	{
		return Campo<TextEndrHexa>(f, "txtEndr").ValHex;
	}

	static void Endr(frmOperando f, int endr)
	{
		Campo<TextEndrHexa>(f, "txtEndr").ValHex = endr;
	}

	static void Tipo(frmOperando f, object tipo)
	{
		ComboBox cbo = Campo<ComboBox>(f, "cboTipo");
		cbo.SelectedItem = tipo;
		Assert.Equal(tipo, cbo.SelectedItem);
	}

	static void Valor(frmOperando f, string nome, int valor)
	{
		Campo<NumericUpDown>(f, nome).Value = valor;
	}

	// executa acao respondendo pela ordem cada janela que ela abrir: um frmOperando com a Action
	// seguinte (campos, depois OK) ou com o nome de um botão; uma frmMensagem com o botão seguinte;
	// outras (MessageBox) são fechadas. Sem resposta: Cancela o frmOperando, OK a mensagem.
	// Retorna os textos das mensagens ("MessageBox" pelas outras janelas)
	static List<string> Responde(Action acao, params object[] respostas)
	{
		List<string> textos = new List<string>();
		int i = 0;
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form frm in Application.OpenForms)
			{
				if (!frm.Visible || frm is frmPrincipal) continue;
				object resp = (i < respostas.Length) ? respostas[i++] : null;
				if (frm is frmOperando)
				{
					Action<frmOperando> campos = resp as Action<frmOperando>;
					if (campos != null)
						campos((frmOperando)frm);
					Campo<Button>(frm, campos != null ? "cmdOk" : (resp as string) ?? "cmdCancel").PerformClick();
				}
				else if (frm is frmMensagem)
				{
					textos.Add(Campo<TextBox>(frm, "txtMsg").Text);
					Button cmd = Campo<Button>(frm, (resp as string) ?? "cmdOk");
					if (cmd.Visible) cmd.PerformClick();
					else frm.Close();
				}
				else
				{
					textos.Add("MessageBox");
					frm.Close();
				}
				return;
			}
		};
		tmr.Start();
		try { acao(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		Assert.True(i >= respostas.Length, "janelas esperadas não abriram");
		return textos;
	}

	// compila o projeto (Buffer.Preenche) respondendo suas mensagens; o código do programa em hexa,
	// ou null se foi recusado
	static string Compila()
	{
		bool fok = false;
		Responde(() => fok = GBL.Prj.Buffer.Preenche());
		if (!fok) return null;
		int ini = GBL.Prj.Cpu.Modelo.EndrProg - GaltaNex.TALNELIA.Buffer.MAXBUFFER;
		List<string> s = new List<string>();
		for (int i = ini; i < ini + GBL.Prj.Buffer.NumBytesProg; i++)
			s.Add(GBL.Prj.Buffer.Buff[i].ToString("X2"));
		return string.Join(" ", s);
	}
}
