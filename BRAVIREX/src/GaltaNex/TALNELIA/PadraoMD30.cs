namespace GaltaNex.TALNELIA
{
	// presets padrao da pagina de programas da CPU MD30 (tabela vazia: Buffer preenche a area com 00h)
	public class PadraoMD30
	{
		public static readonly int[] PresetsPadrao = new int[0];
	}
}
