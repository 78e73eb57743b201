using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GaltaNex.TALNELIA;

// Ambiente comum dos testes: o programa inicializado uma vez numa pasta temporária, e as
// janelas de mensagem respondidas pelo teste.
static class Ambiente
{
	public static string Dir;

	public static void Inicia()
	{
		if (Dir != null) return;
		Dir = Path.Combine(Path.GetTempPath(), "bravirex-testes-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Dir);
		Directory.SetCurrentDirectory(Dir);
		// o que GBL.Inicializa faz; Cfg.Inicializa lê a versão do assembly de entrada, que o
		// executor de testes não tem
		GBL.Log = new clsLog();
		GBL.Msg = new Mensagem(GBL.Log);
		GBL.Cfg.PathTalneLia = Dir + Path.DirectorySeparatorChar;
		GBL.Cfg.VersaoApp = "1.5";
		GBL.Cfg.VersaoRev = "4";
		GBL.Prj = new Projeto();
		GBL.DrvComm = new COMMDRIVER.DrvCommModBus(1);
		GBL.ArqProjIni = "";
	}

	// janela principal com um projeto novo: ladder 0 com uma linha vazia ativa
	public static frmPrincipal NovoPrj(string nome)
	{
		Inicia();
		frmPrincipal frm = new frmPrincipal();
		frm.NovoPrj(Dir, nome);
		return frm;
	}

	// executa acao respondendo cada frmMensagem que ela abrir com o botão seguinte de botoes
	// (cmdOk, cmdCancel, cmdSim, cmdNao; null fecha a janela; depois dos dados, cmdOk ou fecha);
	// retorna os textos das mensagens
	public static List<string> Responde(Action acao, params string[] botoes)
	{
		List<string> textos = new List<string>();
		int i = 0;
		Timer tmr = new Timer();
		tmr.Interval = 50;
		tmr.Tick += delegate
		{
			foreach (Form frm in Application.OpenForms)
			{
				if (!(frm is frmMensagem) || !frm.Visible) continue;
				textos.Add(frm.Controls.Find("txtMsg", false)[0].Text);
				string nome = (i < botoes.Length) ? botoes[i++] : "cmdOk";
				Button cmd = (nome == null) ? null : (Button)frm.Controls.Find(nome, false)[0];
				if (cmd != null && cmd.Visible) cmd.PerformClick();
				else frm.Close();
				return;
			}
		};
		tmr.Start();
		try { acao(); }
		finally { tmr.Stop(); tmr.Dispose(); }
		return textos;
	}
}
