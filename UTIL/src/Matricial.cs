namespace UTIL
{
	/// <summary>
	/// Linhas de separacao para impressora matricial.
	/// </summary>
	public class Matricial
	{
		public static string MontaLinhaSimples(int ncols)
		{
			return new string('-', ncols);
		}
		public static string MontaLinhaDupla(int ncols)
		{
			return new string('=', ncols);
		}
	}
}
