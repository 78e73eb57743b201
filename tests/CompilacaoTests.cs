using System.Linq;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// PLC > Compilar: as linhas verificadas e a imagem montada pelo Buffer
public class CompilacaoTests
{
	// bytes do Buffer a partir do início do programa (índice EndrProg - MAXBUFFER no Genérico)
	private static byte[] Imagem(int n)
	{
		return GBL.Prj.Buffer.Buff.Take(n).ToArray();
	}

	[Fact]
	public void Contato_e_bobina_compilam_no_inicio_do_programa()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmp1");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		lad.InsereContato(lin, TCTTNANF.NA, 1);
		lad.InsereSaida(lin, TTipoOUT.OUTP, 0x182);

		Assert.True(frm.Compila());
		// LDC 001, OUTP 182 (bloco 1 nos bits altos do opcode), fim do ladder AA3Fh
		Assert.Equal(new byte[] { 0x01, 0x0A, 0x82, 0x43, 0xAA, 0x3F }, Imagem(6));
		Assert.Equal(6, GBL.Prj.Buffer.NumBytesProg);
	}

	[Fact]
	public void Jump_recebe_o_endereco_da_linha_da_label()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmp2");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		lad.InsereContato(lin, TCTTNANF.NA, 1);
		lad.InsereJumpCall(lin, TJmpCall.JMP, 7);
		LinhaLadder lin1 = lad.GetLinhaLadder(lad.InsereLinhaApos(0));
		lin1.nLabel = 7;
		lad.InsereContato(lin1, TCTTNANF.NA, 2);
		lad.InsereSaida(lin1, TTipoOUT.OUTP, 0x83);

		Assert.True(frm.Compila());
		// JMP em lógica vira JMPC (02 3Fh); o alvo, a linha 1 no índice 6, vai invertido: 8006h
		Assert.Equal(new byte[] { 0x01, 0x0A, 0x02, 0x3F, 0x06, 0x80, 0x02, 0x0A, 0x83, 0x03, 0xAA, 0x3F }, Imagem(12));
	}

	[Fact]
	public void Saida_analogica_acima_de_FFh_leva_o_bloco_no_opcode()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmp4");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		lad.InsereSaidaAnalog(lin, 1, 0x1A5);
		((Opc_CTT)lin.GetInstr(1)).Endr = 1;

		Assert.True(frm.Compila());
		// LDC 001; OUTA 1A5h: A5h, 32h com o bloco 1 nos bits altos (72h), 00h e 1 ponto
		Assert.Equal(new byte[] { 0x01, 0x0A, 0xA5, 0x72, 0x00, 0x01, 0xAA, 0x3F }, Imagem(8));
	}

	[Fact]
	public void Linha_aberta_bobina_indefinida_e_label_inexistente_sao_recusadas_com_mensagem()
	{
		frmPrincipal frm = Ambiente.NovoPrj("cmp3");
		Ladder lad = GBL.Prj.Ladder;
		LinhaLadder lin = lad.GetLinhaLadder(0);
		lad.InsereContato(lin, TCTTNANF.NA, 1);
		LinhaLadder lin1 = lad.GetLinhaLadder(lad.InsereLinhaApos(0));
		lad.InsereContato(lin1, TCTTNANF.NA, 2);
		lad.InsereSaida(lin1, TTipoOUT.OUTP, 0x83);
		bool fok = true;

		// a linha 0 não fecha: avisada, e o cursor vai para ela
		var msgs = Ambiente.Responde(() => fok = frm.Compila());
		Assert.False(fok);
		Assert.Equal("Ladder 0 Linha 0: os ramos da linha não fecham !", Assert.Single(msgs));
		Assert.Same(lin.GetInstr(0), lad.Cursor.Instr);

		// seletora com as bobinas ainda INDEF
		lad.Cursor.Move(1);
		lad.InsereSaida(lin, TTipoOUT.OUTP, 0x82);
		LinhaLadder lin2 = lad.GetLinhaLadder(lad.InsereLinhaApos(1));
		lad.InsereSeletora(lin2, 2, 0);
		msgs = Ambiente.Responde(() => fok = frm.Compila());
		Assert.False(fok);
		Assert.Equal("Erro ao compilar: INSTR INS BUFFER OUT ??...", Assert.Single(msgs));

		// jump para uma label que nenhuma linha tem
		lad.DeletaLinha(2);
		LinhaLadder lin3 = lad.GetLinhaLadder(lad.InsereLinhaApos(1));
		lad.InsereContato(lin3, TCTTNANF.NA, 3);
		lad.InsereJumpCall(lin3, TJmpCall.JMP, 9);
		msgs = Ambiente.Responde(() => fok = frm.Compila());
		Assert.False(fok);
		Assert.Equal("Label 9 não Definido !", Assert.Single(msgs));
	}
}
