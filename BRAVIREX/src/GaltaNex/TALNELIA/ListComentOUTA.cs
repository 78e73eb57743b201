namespace GaltaNex.TALNELIA
{
	//*** seleciona instrução encadeada OUTA
	public class ListComentOUTA:ListComentarios{}
}
