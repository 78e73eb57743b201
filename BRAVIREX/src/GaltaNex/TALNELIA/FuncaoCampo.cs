/*
 * Holds one field function as an unchangeable record: the constructor sets its code, display name
 * and format string, and read-only properties expose them.
 */
namespace GaltaNex.TALNELIA
{
	public class FuncaoCampo
	{
		/// <summary>
		/// The values are implicit shorts from TEMPOS = 0 to VELOCIDADE_2 = 19, so inserting a
		/// member renumbers every later one.
		/// </summary>
		public enum TCodFuncCampo: short { TEMPOS, SELETORAS, TOTAL_CICLOS, ARQUIVA_PROGRAMA, RECUPERA_PROGRAMA, VELOCIDADES,
												TEMPERATURA, CURSOS, PRESSOES, POSIC_EIXO_1, CONTAD, MOTOR_PASSO, 
												ESCADA_EIXO_1, VELOC_POSICAO, POSIC_EIXO_2, ESCADA_EIXO_2, CAMES,
												PWM_POTENCIA, VELOCIDADE_1, VELOCIDADE_2};

		// Variáveis
		private TCodFuncCampo _codigo;
		private string _formato;
		private string _nome;

		// Construtor
		public FuncaoCampo(TCodFuncCampo codfc, string nome, string formato)
		{
			_codigo  = codfc;
			_nome    = nome;
			_formato = formato;
		}
		public TCodFuncCampo Codigo { get {return _codigo;} }
		public string Formato {get {return _formato;}}
		public string Nome {get {return _nome;}}
	}
}
