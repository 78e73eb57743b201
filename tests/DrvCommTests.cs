using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using COMMDRIVER;
using GaltaNex.TALNELIA;
using LADDER;
using LADDERDEFS;
using Xunit;

// Envio do programa ao PLC simulado (SIMULA.SimCommModBus por trás do CommBase).
public class DrvCommTests
{
    // Projeto Genérico (com IHM) com uma linha "contato NA 1 -> saída 130", compilado.
    private static void NovoProjetoCompilado()
    {
        if (GBL.Log == null) GBL.Log = new clsLog();
        GBL.Msg = new Mensagem(GBL.Log);
        GBL.Prj = new Projeto();
        GBL.Prj.Inicializa("teste");
        Ladder lad = new Ladder(0);
        GBL.Prj.Ladders.Add(lad);
        GBL.Prj.Ladder = lad;
        lad.ComentCTTOUT = GBL.Prj.ListComentCTTOUT;
        lad.Inicializa(GBL.Prj.CfgPLC.Range);
        LinhaLadder lin = new LinhaLadder();
        lin.AddInstr(new Opc_NULL(TTipoNull.INILIN));
        lad.InsereLinha(lin, 0);
        lad.InitLinha(lin);
        lad.InsereContato(lin, TCTTNANF.NA, 1);
        lad.InsereSaida(lin, TTipoOUT.OUTP, 130);
        Assert.True(GBL.Prj.Buffer.Preenche());
    }

    // Abre a porta como o menu Enviar programa: Opcoes.nPortComm, nBaudRate, EndrPLCComm, nTimeout.
    private static DrvCommModBus AbreDrv(bool fModem)
    {
        DrvCommModBus drv = new DrvCommModBus(1);
        Opcoes op = GBL.Prj.Opcoes;
        Assert.True(drv.AbrePortComm(op.nPortComm, op.nBaudRate, fModem), drv.MsgErr);
        drv.SlaveAddr = op.EndrPLCComm;
        drv.nTimeout = op.nTimeout;
        return drv;
    }

    [Fact]
    public void EnviaProjetoCompiladoAoSimulador()
    {
        NovoProjetoCompilado();
        GBL.Prj.Opcoes.nBytesTx = 4;
        Buffer buf = GBL.Prj.Buffer;
        Assert.True(buf.NumBytesIHM > 0);
        DrvCommModBus drv = AbreDrv(false);
        Dictionary<string, int> nmsgs = new Dictionary<string, int>();
        int nbytes = 0;
        drv.MudouStatusEnviaProg += (msg, nbt) =>
        {
            nmsgs[msg] = (nmsgs.ContainsKey(msg) ? nmsgs[msg] : 0) + 1;
            nbytes = nbt;
        };

        Assert.True(drv.HabEnviaProg(), drv.MsgErr);
        Assert.True(drv.EnviaProgPLC(GBL.Prj), drv.MsgErr);
        Assert.True(drv.EnviaIHMPLC(GBL.Prj), drv.MsgErr);
        Assert.True(drv.GravaEEPROM(), drv.MsgErr);
        drv.FechaPortComm();

        Assert.Equal((buf.NumBytesProg + 3) / 4, nmsgs["Enviando Programa Ladder..."]);
        Assert.Equal((buf.NumBytesIHM + 3) / 4, nmsgs["Enviando Telas IHM..."]);
        Assert.Equal(buf.NumBytesProg + buf.NumBytesIHM, nbytes);
    }

    [Fact]
    public void EndrPLCErradoTerminaEmTimeout()
    {
        NovoProjetoCompilado();
        GBL.Prj.Opcoes.EndrPLCComm = 2;     // o simulador é o PLC 1
        GBL.Prj.Opcoes.nTimeout = 100;
        DrvCommModBus drv = AbreDrv(false);

        Assert.False(drv.HabEnviaProg());
        Assert.Equal("Não há Resposta do PLC(Timeout) !", drv.MsgErr);
        drv.FechaPortComm();
    }

    [Fact]
    public void DiscagemPeloModemChegaAoCONNECT()
    {
        NovoProjetoCompilado();
        // Clica "Discar e Conectar PLC" no frmModem que o AbrePortComm abre; se não conectar em
        // 60 s, cancela e fecha, para o teste não ficar preso.
        Timer tmrDisca = new Timer { Interval = 100 };
        tmrDisca.Tick += (s, e) =>
        {
            frmModem frm = Application.OpenForms.OfType<frmModem>().FirstOrDefault();
            if (frm == null || !frm.Visible) return;
            tmrDisca.Stop();
            ((Button)frm.Controls["cmdConectar"]).PerformClick();
        };
        Timer tmrLimite = new Timer { Interval = 60000 };
        tmrLimite.Tick += (s, e) =>
        {
            tmrLimite.Stop();
            frmModem frm = Application.OpenForms.OfType<frmModem>().First();
            ((Button)frm.Controls["cmdCancel"]).PerformClick();
            frm.Close();
        };
        tmrDisca.Start();
        tmrLimite.Start();
        DrvCommModBus drv = AbreDrv(true);
        tmrLimite.Stop();

        Assert.True(drv.fCommOk);
        Assert.True(drv.HabEnviaProg(), drv.MsgErr);    // conectado, volta a falar ModBus
        drv.FechaPortComm();
    }
}
