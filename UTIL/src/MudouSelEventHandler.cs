/*
 * Declares a void delegate type with no parameters, for event handlers.
 */
using System.Windows.Forms;

namespace UTIL
{
	public delegate void MudouSelEventHandler();

}
