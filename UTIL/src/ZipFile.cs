/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace UTIL
{
	public class ZipFile
	{
		public ZipFile()
		{
		}
	}
}
