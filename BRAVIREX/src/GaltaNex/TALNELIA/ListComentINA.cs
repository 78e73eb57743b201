namespace GaltaNex.TALNELIA
{
	//*** seleciona instr. encadeadas p/ comparação
	public class ListComentINA:ListComentarios {}
}
