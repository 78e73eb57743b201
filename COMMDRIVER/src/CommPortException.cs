using System;
using System.Windows.Forms;
namespace COMMDRIVER
{
	/// <summary>
	/// Descrição resumida de CommPortException.
	/// </summary>
	public class CommPortException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <code>COMMDRIVER.CommPortException</code> class.
		/// </summary>
		/// <param name="desc">Textual description of the exception</param>
		public CommPortException(string desc) : base(desc)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <code>COMMDRIVER.CommPortException</code> class.
		/// </summary>
		/// <param name="e"><code>Exception</code> object that caused this exception</param>
		public CommPortException(Exception e) : base("Receive Thread Exception", e)
		{
		}
		}
	}
