using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using COMMDRIVER;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// PLC > Enviar programa e Enviar via modem, para o PLC simulado (SIMULA.SimCommModBus por trás do CommBase).
public class DrvCommTests
{
    // Projeto Genérico (com IHM) com uma linha "contato NA 1 -> saída 130"; o simulador é o PLC 1.
    private static frmPrincipal NovoPrj(string nome)
    {
        frmPrincipal frm = Ambiente.NovoPrj(nome);
        Ladder lad = GBL.Prj.Ladder;
        LinhaLadder lin = lad.GetLinhaLadder(0);
        lad.InsereContato(lin, TCTTNANF.NA, 1);
        lad.InsereSaida(lin, TTipoOUT.OUTP, 130);
        GBL.Prj.Opcoes.EndrPLCComm = 1;
        GBL.Prj.Opcoes.nTimeout = GBL.KTIMEOUT;
        return frm;
    }

    [Fact]
    public void Enviar_programa_escreve_um_quadro_por_nBytesTx_bytes_do_programa_e_da_IHM()
    {
        frmPrincipal frm = NovoPrj("env1");
        GBL.Prj.Opcoes.nBytesTx = 4;
        Dictionary<string, int> nmsgs = new Dictionary<string, int>();
        int nbytes = 0;
        DrvCommModBus.MudouStatusEnviaProgHandler conta = (msg, nbt) =>
        {
            nmsgs[msg] = (nmsgs.ContainsKey(msg) ? nmsgs[msg] : 0) + 1;
            nbytes = nbt;
        };
        GBL.DrvComm.MudouStatusEnviaProg += conta;
        bool fok = false;
        var msgs = Ambiente.Responde(() => fok = frm.EnviaPrj(false));
        GBL.DrvComm.MudouStatusEnviaProg -= conta;

        Assert.True(fok);
        Assert.Equal("Programa enviado ao PLC !", Assert.Single(msgs));
        Buffer buf = GBL.Prj.Buffer;
        Assert.True(buf.NumBytesIHM > 0);
        Assert.Equal((buf.NumBytesProg + 3) / 4, nmsgs["Enviando Programa Ladder..."]);
        Assert.Equal((buf.NumBytesIHM + 3) / 4, nmsgs["Enviando Telas IHM..."]);
        Assert.Equal(buf.NumBytesProg + buf.NumBytesIHM, nbytes);
    }

    [Fact]
    public void Endereco_de_PLC_errado_termina_no_timeout_do_driver()
    {
        frmPrincipal frm = NovoPrj("env2");
        GBL.Prj.Opcoes.EndrPLCComm = 2;
        GBL.Prj.Opcoes.nTimeout = 100;
        bool fok = true;
        var msgs = Ambiente.Responde(() => fok = frm.EnviaPrj(false));
        GBL.Prj.Opcoes.EndrPLCComm = 1;

        Assert.False(fok);
        Assert.Equal("Não há Resposta do PLC(Timeout) !", Assert.Single(msgs));
    }

    [Fact]
    public void Enviar_via_modem_disca_ate_o_CONNECT_e_envia()
    {
        frmPrincipal frm = NovoPrj("env3");
        GBL.Prj.Opcoes.nBytesTx = 16;
        // Clica "Discar e Conectar PLC" no frmModem que o envio abre; se não conectar em 60 s,
        // cancela e fecha, para o teste não ficar preso.
        Timer tmrDisca = new Timer { Interval = 100 };
        tmrDisca.Tick += (s, e) =>
        {
            frmModem frmm = Application.OpenForms.OfType<frmModem>().FirstOrDefault();
            if (frmm == null || !frmm.Visible) return;
            tmrDisca.Stop();
            ((Button)frmm.Controls["cmdConectar"]).PerformClick();
        };
        Timer tmrLimite = new Timer { Interval = 60000 };
        tmrLimite.Tick += (s, e) =>
        {
            tmrLimite.Stop();
            frmModem frmm = Application.OpenForms.OfType<frmModem>().First();
            ((Button)frmm.Controls["cmdCancel"]).PerformClick();
            frmm.Close();
        };
        tmrDisca.Start();
        tmrLimite.Start();
        bool fok = false;
        var msgs = Ambiente.Responde(() => fok = frm.EnviaPrj(true));
        tmrLimite.Stop();

        Assert.True(fok);
        Assert.Equal("Programa enviado ao PLC !", Assert.Single(msgs));
    }

    // O PLC simulado guarda o que recebe, e a leitura devolve cada registrador com o byte alto
    // primeiro, como o driver o escreveu.
    [Fact]
    public void Registradores_escritos_no_PLC_sao_lidos_de_volta()
    {
        Ambiente.Inicia();
        DrvCommModBus drv = GBL.DrvComm;
        Assert.True(drv.AbrePortComm(GBL.Prj.Opcoes.nPortComm, GBL.Prj.Opcoes.nBaudRate, false));
        drv.SlaveAddr = 1;
        drv.nTimeout = GBL.KTIMEOUT;
        bool fescr = drv.WriteMultipleRegisters(0x0100, new int[] { 0x1234, 0x5678 });
        bool fleu = drv.ReadMultipleRegisters(0x0100, 2);
        drv.FechaPortComm();

        Assert.True(fescr && fleu, drv.MsgErr);
        Assert.Equal(new[] { 0x1234, 0x5678 }, drv.ADU_Rx.Val_Regs.Take(2));
    }

    // Endereço 0 é broadcast: nenhum escravo responde, e a escrita termina sem esperar resposta.
    [Fact]
    public void Escrita_em_broadcast_nao_espera_resposta()
    {
        DrvCommModBus drv = new DrvCommModBus(0);
        drv.nTimeout = 100;
        Assert.True(drv.AbrePortComm(1, 9600, false));
        Assert.True(drv.WriteSingleRegister(0x0100, 5), drv.MsgErr);
        drv.FechaPortComm();
    }
}
