/*
 * Tests how the program reads and writes its configuration file, saves and opens projects, and
 * reports failures through message boxes. Each test first sets up shared global state with
 * Ambiente.Inicia or Ambiente.NovoPrj. The rest of the test reads that state through GBL.Cfg and
 * GBL.Prj. Ambiente.Responde runs an action, answers each message box with the given button, and
 * returns the texts shown, so the tests can check both results and messages.
 */
using System.IO;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// O início do programa, o arquivo de projeto e a janela de mensagens
public class ProgramaTests
{
	[Fact]
	public void Inicio_le_o_Cfg_e_Salva_escreve_os_mesmos_valores()
	{
		// GBL.Cfg.PathTalneLia is read only after Ambiente.Inicia has prepared the environment.
		Ambiente.Inicia();
		string arq = GBL.Cfg.PathTalneLia + "BRAVIREX.Cfg";
		string[] linhas = {
			"PathProjeto=" + Ambiente.Dir, "CommPort=3", "BaudRate=19200", "EndrPLCComm=C8",
			"fHabManut=FALSE", "Timeout=500", "TempoLinhaMuda=100", "NumBytesTx=32" };
		File.WriteAllLines(arq, linhas);
		Assert.True(ArqCFG.Verifica());
		Opcoes opc = GBL.Prj.Opcoes;
		// Both sides are object arrays, so each value must also have the boxed type of its
		// expected literal: int for the numbers and string for the directory.
		Assert.Equal(new object[] { Ambiente.Dir, 3, 19200, 200, 500, 32 },
			new object[] { opc.DiretorioProjeto, opc.nPortComm, opc.nBaudRate, opc.EndrPLCComm, opc.nTimeout, opc.nBytesTx });
		File.Delete(arq);
		Assert.True(ArqCFG.Salva());
		Assert.Equal(linhas, File.ReadAllLines(arq));
	}

	[Fact]
	public void Cfg_com_EndrPLCComm_vazio_le_endereco_1_e_as_linhas_seguintes()
	{
		Ambiente.Inicia();
		File.WriteAllLines(GBL.Cfg.PathTalneLia + "BRAVIREX.Cfg", new[] { "EndrPLCComm=", "Timeout=700" });
		bool fok = false;
		// An empty list shows that reading the empty address raised no message box.
		Assert.Empty(Ambiente.Responde(() => fok = ArqCFG.Verifica()));
		Assert.True(fok);
		Assert.Equal(new[] { 1, 700 }, new[] { GBL.Prj.Opcoes.EndrPLCComm, GBL.Prj.Opcoes.nTimeout });
	}

	[Fact]
	public void Projeto_novo_com_contato_e_bobina_salvo_e_aberto_tem_a_mesma_linha()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjnovo");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		lad.InsereContato(lin, TCTTNANF.NF, 5);
		lad.InsereSaida(lin, TTipoOUT.OUTP, 130);
		string antes = Descreve(lin);

		// Exactly one message appears, the save confirmation.
		Assert.Equal(new[] { "Projeto Salvo !" }, Ambiente.Responde(frm.SalvaPrj).ToArray());
		// salvo, o projeto não pede para ser salvo de novo
		Assert.Empty(Ambiente.Responde(() => Assert.False(Projeto.VerifAlterado())));

		// The file sits in Ambiente.Dir under the project name with the .PGL extension.
		Assert.True(frm.AbrePrj(Path.Combine(Ambiente.Dir, "prjnovo.PGL")));
		Assert.NotSame(lad, GBL.Prj.Ladder);
		Assert.Equal(1, GBL.Prj.Ladder.NumLinhas);
		Assert.Equal(antes, Descreve(GBL.Prj.Ladder.GetLinhaLadder(0)));
		// This proves the snapshot is not empty, because the NF contact appears as NLDC.
		Assert.Contains("NLDC", antes);
	}

	[Fact]
	public void Salvar_numa_pasta_que_sumiu_avisa_o_erro_sem_dizer_salvo()
	{
		frmPrincipal frm = Ambiente.NovoPrj("prjsumiu");
		string dir = Path.Combine(Ambiente.Dir, "sumiu");
		Directory.CreateDirectory(dir);
		// The project is moved into the new folder so that deleting the folder makes the save
		// fail.
		frm.NovoPrj(dir, "prjsumiu");
		Directory.Delete(dir);
		var msgs = Ambiente.Responde(frm.SalvaPrj);
		// só o erro: nada de "Projeto Salvo !"
		Assert.StartsWith("***Erro Salva PGL", Assert.Single(msgs));
	}

	[Fact]
	public void Abrir_um_arquivo_que_nao_e_projeto_avisa_sem_abrir()
	{
		frmPrincipal frm = Ambiente.NovoPrj("valido");
		string arq = Path.Combine(Ambiente.Dir, "lixo.PGL");
		File.WriteAllText(arq, "lixo");
		bool fok = true;
		var msgs = Ambiente.Responde(() => fok = frm.AbrePrj(arq));
		Assert.False(fok);
		Assert.False(GBL.Prj.fOK);
		Assert.StartsWith("Este não é um Arquivo PGL válido", Assert.Single(msgs));
	}

	[Fact]
	public void Abrir_um_projeto_com_parte_que_falha_na_leitura_nao_o_abre()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cpuruim");
		Ambiente.Responde(frm.SalvaPrj);
		string arq = Path.Combine(Ambiente.Dir, "cpuruim.PGL");
		byte[] b = File.ReadAllBytes(arq);
		// o fim da CPU (999) vira 998, que a CPU não conhece; depois dele vem o fim do projeto
		b[b.Length - 4] = 0xE6;
		File.WriteAllBytes(arq, b);
		bool fok = true;
		var msgs = Ambiente.Responde(() => fok = frm.AbrePrj(arq));
		Assert.False(fok);
		Assert.False(GBL.Prj.fOK);
		Assert.Equal("Comando PRJ Desconhecido em CPU", Assert.Single(msgs));
	}

	[Fact]
	public void Mensagem_Sim_Nao_Cancela_e_fechar_conta_como_cancela()
	{
		Ambiente.Inicia();
		// OK is not among the expected answers, so each check proves the call set resp.
		Mensagem.TMsgResp resp = Mensagem.TMsgResp.OK;
		// A null button closes the window without a click, and that case is expected to give
		// CANCEL.
		string[] botoes = { "cmdSim", "cmdNao", "cmdCancel", null };
		Mensagem.TMsgResp[] esperadas = { Mensagem.TMsgResp.SIM, Mensagem.TMsgResp.NAO, Mensagem.TMsgResp.CANCEL, Mensagem.TMsgResp.CANCEL };
		for (int i = 0; i < botoes.Length; i++)
		{
			var msgs = Ambiente.Responde(() => resp = GBL.Msg.MostraMsgSimNaoCancel("Salva?"), botoes[i]);
			Assert.Equal("Salva?", Assert.Single(msgs));
			Assert.Equal(esperadas[i], resp);
		}
		bool fok = false;
		// MostraMsgOkCancel returns a bool: true for cmdOk and false for cmdCancel.
		Ambiente.Responde(() => fok = GBL.Msg.MostraMsgOkCancel("Continua?"), "cmdOk");
		Assert.True(fok);
		Ambiente.Responde(() => fok = GBL.Msg.MostraMsgOkCancel("Continua?"), "cmdCancel");
		Assert.False(fok);
	}

	// texto da linha: nome, endereço e tipo de cada instrução
	private static string Descreve(LinhaLadder lin)
	{
		// Each instruction adds its name, then ":" and its decimal address if it is a contact or
		// an output, then a space. For example, the NF contact at 5 adds "NLDC:5 ".
		string s = "";
		foreach (ObjInstr instr in lin)
		{
			s += InstrGeral.NomeInstr(instr);
			if (instr is Opc_CTT) s += ":" + ((Opc_CTT)instr).Endr;
			if (instr is Opc_OUT) s += ":" + ((Opc_OUT)instr).Endr;
			s += " ";
		}
		return s;
	}
}
