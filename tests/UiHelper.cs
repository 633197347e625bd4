using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// Closes modal dialogs from a WinForms timer: each time a form of type T is open, the action
	/// reads and answers it.
	/// </summary>
	public static class UiHelper
	{
		private static readonly System.Collections.Generic.List<Timer> Timers = new System.Collections.Generic.List<Timer>();

		/// <summary>
		/// Stops the answers that an earlier test left waiting and closes the dialogs it left open.
		/// </summary>
		public static void Reset()
		{
			foreach (var timer in Timers) timer.Dispose();
			Timers.Clear();
			foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) form.Close();
			Application.DoEvents();
			// Fonts that earlier tests left to the finalizer are deleted now, while no window draws.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public static Timer Answer<T>(Action<T> answer, int interval = 200, Func<T, bool> filter = null) where T : Form
		{
			var timer = new Timer { Interval = interval };
			Timers.Add(timer);
			timer.Tick += (s, e) =>
			{
				var form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && (filter == null || filter(f)));
				if (form == null) return;
				timer.Stop();
				answer(form);
			};
			timer.Start();
			return timer;
		}

		/// <summary>
		/// Answers the next save dialog, which proposes the file name given, with the path given.
		/// </summary>
		public static Timer AnswerSaveDialog(string proposed, string path)
		{
			return Answer<Form>(dialog =>
			{
				dialog.Controls.OfType<ComboBox>().First(c => c.Text == proposed).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
			}, filter: f => f.Text == "Save As");
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).First();
		}

		/// <summary>
		/// Pumps messages until the condition holds or the time is up.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
		{
			var end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				if (DateTime.Now > end) return false;
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return true;
		}
	}

	/// <summary>
	/// A test with windows: each starts without the answers and dialogs of the one before.
	/// </summary>
	public abstract class UiTest
	{
		protected UiTest()
		{
			UiHelper.Reset();
		}
	}
}
