/*
 * Adapts a WinForms ProgressBar to IProgress and mirrors its minimum, maximum, style and value in
 * fields, so the getters never touch the control. Every change is marshalled to the owning
 * control's UI thread: ChangeProgressbar waits for the UI thread, while SetProgress only queues
 * its update. Until a queued update runs, ProgressValue still returns the previous value.
 */
using System;
using System.Windows.Forms;
using Shared.Core;

namespace Shared.UI.Forms
{
	public class IProgressImpl : IProgress
	{
		private readonly Control _ctrl;
		private readonly ProgressBar _progressBar;
		private ProgressBarStyle _progressBarStyle;

		private int _progressBarValue;
		private int _progressBarMinimum;
		private int _progressBarMaximum;

		public IProgressImpl(Control ctrl, ProgressBar progressBar)
		{
			_ctrl = ctrl;
			_progressBar = progressBar;

			_progressBarMinimum = progressBar.Minimum;
			_progressBarMaximum = progressBar.Maximum;
			_progressBarStyle = progressBar.Style;
			_progressBarValue = progressBar.Value;
		}

		public int Minimum { get { return _progressBarMinimum; } }
		public int Maximum { get { return _progressBarMaximum; } }
		public int ProgressValue
		{
			get { return _progressBarValue; }
			set { SetProgress(value); }
		}

		public ProgressBarStyle Style
		{
			get { return _progressBarStyle; }
			set
			{
				// A style change keeps the current cached range.
				if(value != _progressBarStyle) ChangeProgressbar(value, Minimum, Maximum);
			}
		}		
		
		public virtual void ChangeProgressbar(ProgressBarStyle style, int iMinimum,
			int iMaximum)
		{
			if(_ctrl.InvokeRequired)
			{
				_ctrl.Invoke(new MethodInvoker(() =>
				{
					ChangeProgressbar(style, iMinimum, iMaximum);
				}));

				return;
			}

			_progressBarStyle = style;
			_progressBar.Style = style;
			_progressBar.Minimum = iMinimum;
			_progressBar.Maximum = iMaximum;
			_progressBar.MarqueeAnimationSpeed = 10;

			_progressBarMinimum = iMinimum;
			_progressBarMaximum = iMaximum;
		}

		public void SetProgress(int value)
		{
			if(_ctrl.InvokeRequired)
			{
				_ctrl.BeginInvoke(new MethodInvoker(() => SetProgress(value)));
				return;
			}

			// The value is clamped into the bar's range. When it reaches the maximum, the bar is
			// forced to Continuous. For example, with a range of 0 to 100, SetProgress(150) stores
			// 100, and a marquee bar turns continuous.
			if(value < _progressBar.Minimum) value = _progressBar.Minimum;
			if(value > _progressBar.Maximum) value = _progressBar.Maximum;

			_progressBar.Value = value;
			_progressBarValue = value;

			if(_progressBar.Value >= _progressBar.Maximum)
				_progressBar.Style = _progressBarStyle = ProgressBarStyle.Continuous;
		}
	}
}
