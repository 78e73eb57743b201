namespace GaltaNex.TALNELIA
{
	// presets padrao da pagina de programas da CPU CORTESOLDA (tabela vazia: Buffer preenche a area com 00h)
	public class PadraoCorteSolda
	{
		public static readonly int[] PresetsPadrao = new int[0];
	}
}
