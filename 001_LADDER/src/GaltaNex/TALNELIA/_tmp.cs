namespace GaltaNex.TALNELIA {
public class frmApresentacao : System.Windows.Forms.Form { public frmApresentacao(bool f){} public string Msg; }
public class frmPrincipal : System.Windows.Forms.Form { }
public class frmMensagem : System.Windows.Forms.Form { public frmMensagem(clsLog l){} public void Mostra(string m,bool f){} public bool Mostra(string m,bool a,bool b){return true;} public void MostraSimNao(string m){} public bool fSim,fNao,fCancel; }
}
