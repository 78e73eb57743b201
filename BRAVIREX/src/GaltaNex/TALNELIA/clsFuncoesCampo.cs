/*
 * Builds the fixed table of field functions on construction and looks up a name or format by code.
 * Both lookups scan the list in insertion order and return the first match. When no entry has the
 * code, they return the string "??".
 */
using System.Collections;

namespace GaltaNex.TALNELIA
{
	public class clsFuncoesCampo : System.Collections.CollectionBase
	{
		/// <summary>
		/// Appends without clearing the list, so a second call duplicates every entry; lookups
		/// still return the first copy, so their results do not change.
		/// </summary>
		public void InitCodFunc()
		{
			// There are nineteen entries for a twenty-member enum: TOTAL_CICLOS has none, so
			// GetNome and GetFormato return "??" for it.
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.TEMPOS,"Tempos","##.##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.SELETORAS,"Seletoras","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.ARQUIVA_PROGRAMA,"Arquiva Programa","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.RECUPERA_PROGRAMA,"Recupera Programa","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.VELOCIDADES,"Velocidades","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.TEMPERATURA,"Temperaturas","###"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.CURSOS,"Cursos","####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.PRESSOES,"Pressões","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.POSIC_EIXO_1,"Posição do Eixo 1","#####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.CONTAD,"Contador","######"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.MOTOR_PASSO,"Motor de Passo","######"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.ESCADA_EIXO_1,"Escada Eixo 1","#####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.VELOC_POSICAO,"Veloc. Posição","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.POSIC_EIXO_2,"Posição do Eixo 2","#####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.ESCADA_EIXO_2,"Escada Eixo 2","#####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.CAMES,"Cames","####"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.PWM_POTENCIA,"PWM Potência","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.VELOCIDADE_1,"Velocidade 1","##"));
			List.Add( new FuncaoCampo ( FuncaoCampo.TCodFuncCampo.VELOCIDADE_2,"Velocidade 2","##"));
		}

		public clsFuncoesCampo()
		{
			InitCodFunc();
		}
		// Propriedades
		public string GetNome(FuncaoCampo.TCodFuncCampo codfunc)
		{
			// This is a linear search: for example, GetNome(CAMES) checks 16 entries before
			// returning "Cames", and a miss walks the whole list.
			foreach (FuncaoCampo funccampo in List)
				if (funccampo.Codigo == codfunc) return funccampo.Nome;

			return "??";
		}

		public string GetFormato(FuncaoCampo.TCodFuncCampo codfunc)
		{
			foreach (FuncaoCampo funccampo in List)
				if (funccampo.Codigo == codfunc) return funccampo.Formato;

			return "??";
		}

	}
}
