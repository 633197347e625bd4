using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.Core;
using Shared.UI.Properties;

namespace Shared.UI.Forms
{
	/// <summary>
	/// A dialog with a progress bar, driven through IProgressImpl, and an optional close button.
	/// </summary>
	public class ProgressForm : TemplateDialogForm, IProgress
	{
		private readonly IProgressImpl _progress;

		public ProgressForm(string strTitle, ProgressBarStyle style, bool bCloseButton)
			: this(strTitle, style, 0, 100, bCloseButton)
		{
		}

		public ProgressForm(string strTitle, ProgressBarStyle style, int iMinimum, int iMaximum, bool bCloseButton)
		{
			Text = strTitle;
			_lblTitle.Text = strTitle;
			InitFixedDialog(new Size(400, 140));

			var progressBar = new ProgressBar { Name = "_pgProgress", Style = style, Minimum = iMinimum, Maximum = iMaximum, Bounds = new Rectangle(12, 68, 376, 23) };
			Controls.Add(progressBar);
			if (bCloseButton)
			{
				var btnClose = new SimpleButton { Name = "_btnClose", Text = Resources.strClose, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(313, 103, 75, 26) };
				Controls.Add(btnClose);
				CancelButton = btnClose;
			}
			_progress = new IProgressImpl(this, progressBar);
		}

		public int Minimum { get { return _progress.Minimum; } }
		public int Maximum { get { return _progress.Maximum; } }
		public int ProgressValue { get { return _progress.ProgressValue; } set { _progress.ProgressValue = value; } }

		public void ChangeProgressbar(ProgressBarStyle style, int iMinimum, int iMaximum)
		{
			_progress.ChangeProgressbar(style, iMinimum, iMaximum);
		}

		public void SetProgress(int value)
		{
			_progress.SetProgress(value);
		}

		/// <summary>
		/// The work is done: the bar goes to its maximum.
		/// </summary>
		public void Stop()
		{
			_progress.SetProgress(_progress.Maximum);
		}
	}
}
