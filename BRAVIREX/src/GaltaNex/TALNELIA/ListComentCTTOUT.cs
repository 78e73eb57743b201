namespace GaltaNex.TALNELIA
{
	// classe para lista de comentários CONTATOS e BOBINAS
	public class ListComentCTTOUT : ListComentarios 	{}
}
