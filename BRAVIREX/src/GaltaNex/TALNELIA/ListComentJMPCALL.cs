namespace GaltaNex.TALNELIA
{
	// seleciona instruções JMP e CALL
	public class ListComentJMPCALL : ListComentarios  {}
}
