/*
 * Dialog with a read-only log, a progress bar and one multipurpose button. The Button property
 * picks the button's role and layout. Abort keeps the bar visible and raises ButtonClicked when
 * pressed. Close hides the bar and closes the form when pressed. None hides the button.
 * AppendToLog can be called from any thread, because it queues the change onto the form's thread,
 * and the log keeps at most MaxLineCount lines.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using Shared.Core;
using Shared.UI.Properties;

namespace Shared.UI.Forms
{
	public partial class ProgressLogForm : TemplateDialogForm
	{
		public enum EButton
		{
			None,
			Abort,
			Close
		}

		private EButton _button;

		public event Action<EButton> ButtonClicked;

		public EButton Button
		{
			get { return _button; }
			set
			{
				// Any value outside the three members throws before _button is changed, so the
				// layout and the stored value stay consistent.
				switch(value)
				{
					case EButton.None:
						_layBtnMultipurpose.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
						_layPgProgress.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
						break;

					case EButton.Abort:
						_btnMultipurpose.Text = Resources.strAbort;
						_layBtnMultipurpose.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
						_layPgProgress.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
						break;

					case EButton.Close:
						_btnMultipurpose.Text = Resources.strClose;
						_layBtnMultipurpose.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
						_layPgProgress.Visibility =
							DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
						break;

					default:
						throw new ArgumentOutOfRangeException("value", value, null);
				}

				_button = value;
			}
		}

		public long MaxLineCount { get; set; }

		public ProgressLogForm(EButton button = EButton.None)
		{
			InitializeComponent();

			MaxLineCount = 200;

			Button = button;
		}
		
		/// <summary>
		/// Any exception raised while handling the click, including one from a ButtonClicked
		/// subscriber, is logged and shown rather than propagated.
		/// </summary>
		private void OnMultipurposeBtnClicked(object sender, EventArgs e)
		{
			try
			{
				switch(_button)
				{
					case EButton.Abort:
						CoreTools.Fire(ButtonClicked, _button);
						break;

					case EButton.Close:
						Close();
						break;

					default:
						throw new ArgumentOutOfRangeException();

					case EButton.None:
						break;
				}
			}
			catch(Exception ex) { CoreTools.Handle(ex, this, ErrorHandling.LogAndShow); }
		}

		public void AppendToLog(string strLine, bool bPrependTimestamp = true)
		{
			// Null, empty or whitespace-only lines are dropped silently. The timestamp uses
			// DateTime's default string form for the current culture.
			if(string.IsNullOrWhiteSpace(strLine)) return;

			if(bPrependTimestamp)
				strLine = "[" + DateTime.Now + "] " + strLine;

			this.BeginInvoke(() =>
			{
				// Old lines are trimmed so the new line brings the total to exactly MaxLineCount.
				// For example, with MaxLineCount 200 and 200 existing lines, one line is skipped,
				// leaving 199 plus the new line. The caret then moves to the end so the newest
				// line scrolls into view.
				var lines = _memoLog.Lines.Length < MaxLineCount
					? _memoLog.Lines : _memoLog.Lines.Skip(
					(int)(_memoLog.Lines.Length - MaxLineCount) + 1);
				_memoLog.Lines = lines.Concat(new[] { strLine }).ToArray();
				_memoLog.SelectionStart = _memoLog.Text.Length;
				_memoLog.ScrollToCaret();
			});
		}
	}
}
