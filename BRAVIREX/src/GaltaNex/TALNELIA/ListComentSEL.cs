namespace GaltaNex.TALNELIA
{
	//*** lista de comentários do SELECIONADOR
	public class ListComentSEL:ListComentarios {}
}
