namespace GaltaNex.TALNELIA
{
	// seleciona registradores MOVKW, MOVKB, MOV
	public class ListComentREG: ListComentarios {}
}
