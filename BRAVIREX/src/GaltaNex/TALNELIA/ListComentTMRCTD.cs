namespace GaltaNex.TALNELIA
{
	// classe para lista de comentários TIMER e CONTADOR
	public class ListComentTMRCTD : ListComentarios
	{
		public LADDERDEFS.TTmrCtd Tipo;

		public ListComentTMRCTD()
		{
			// New timer/counter lists start as TMRUP100 until the caller sets another type.
			Tipo = LADDERDEFS.TTmrCtd.TMRUP100;
		}
	}
}
