using System;
using System.Windows.Forms;

namespace Shared.UI
{
	/// <summary>
	/// The result a dialog closed with.
	/// </summary>
	public class DialogResultArgs : EventArgs
	{
		public DialogResultArgs(DialogResult result)
		{
			Result = result;
		}

		public DialogResult Result { get; private set; }
	}
}
