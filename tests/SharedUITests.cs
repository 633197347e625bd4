/*
 * Exercises the shared dialogs directly: TemplateMessageBox, ProgressLogForm, TextboxInputForm and
 * DownloadProgressForm. Modal dialogs are answered by handlers set up before the blocking call;
 * the handlers read captions and texts into locals and press a named button. Tests that set the
 * static TemplateMessageBox.FireFoxMode reset it in finally so that later tests still see modal
 * boxes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.UI;
using Shared.UI.Forms;
using Xunit;

namespace Tests
{
	public class TemplateMessageBoxTests : UiTest
	{
		[Fact]
		public void ShowDialogShowsTextAndReturnsTheButtonPressed()
		{
			string shown = null;
			UiHelper.Answer<TemplateMessageBox>(box =>
			{
				shown = box.Text + "|" + UiHelper.Find<MemoEdit>(box, "_textDescription").Text;
				UiHelper.Find<SimpleButton>(box, "_btnMiddle").PerformClick();
			});
			// Pressing the middle button of a YesNo box gives Yes, so Yes sits in the middle and
			// No on the right.
			var result = TemplateMessageBox.ShowDialog(null, "Title", "Question?", null, MessageBoxButtons.YesNo);
			Assert.Equal(DialogResult.Yes, result);
			Assert.Equal("Title|Question?", shown);
		}

		[Theory]
		[InlineData(MessageBoxButtons.OK, "_btnRight", "OK||", DialogResult.OK)]
		[InlineData(MessageBoxButtons.OKCancel, "_btnRight", "Cancel|OK|", DialogResult.Cancel)]
		[InlineData(MessageBoxButtons.YesNo, "_btnRight", "No|Yes|", DialogResult.No)]
		[InlineData(MessageBoxButtons.YesNoCancel, "_btnLeft", "Cancel|No|Yes", DialogResult.Yes)]
		[InlineData(MessageBoxButtons.RetryCancel, "_btnMiddle", "Cancel|Retry|", DialogResult.Retry)]
		[InlineData(MessageBoxButtons.AbortRetryIgnore, "_btnLeft", "Ignore|Retry|Abort", DialogResult.Abort)]
		public void EachButtonSetShowsItsCaptionsAndResults(MessageBoxButtons buttons, string press, string captions, DialogResult expected)
		{
			string shown = null;
			UiHelper.Answer<TemplateMessageBox>(box =>
			{
				// Captions are read right, middle, left, with hidden buttons as empty strings. For
				// example, YesNoCancel gives "Cancel|No|Yes": buttons fill from the right and the
				// first answer of the set ends up leftmost.
				shown = string.Join("|", new[] { "_btnRight", "_btnMiddle", "_btnLeft" }.Select(n => UiHelper.Find<SimpleButton>(box, n)).Select(b => b.Visible ? b.Text : ""));
				UiHelper.Find<SimpleButton>(box, press).PerformClick();
			});
			Assert.Equal(expected, TemplateMessageBox.ShowDialog(null, "T", "D", null, buttons));
			Assert.Equal(captions, shown);
		}

		[Fact]
		public void CustomCaptionsReplaceTheDefaultsAndWidenTheButtons()
		{
			string shown = null;
			int width = 0;
			UiHelper.Answer<TemplateMessageBox>(box =>
			{
				var middle = UiHelper.Find<SimpleButton>(box, "_btnMiddle");
				shown = middle.Text + "|" + UiHelper.Find<SimpleButton>(box, "_btnRight").Text;
				width = middle.Width;
				middle.PerformClick();
			});
			// The two captions replace OK and Cancel in that order, which is why pressing the
			// middle button returns OK; the width check shows the button grew to fit the long
			// caption.
			var result = TemplateMessageBox.ShowDialog(null, "T", "D", null, MessageBoxButtons.OKCancel, null,
				new[] { "Save the whole document now", "Keep" });
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal("Save the whole document now|Keep", shown);
			Assert.True(width > 90);
		}

		[Fact]
		public void FeedbackButtonIsOfferedOnlyForAnErrorWithAnOwner()
		{
			using (var owner = new Form())
			{
				owner.Show();
				string withError = null, withoutError = null;
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					var middle = UiHelper.Find<SimpleButton>(box, "_btnMiddle");
					withError = middle.Visible + "|" + middle.Text;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				// The exception overload with an owner shows a middle "Feedback" button, while the
				// string overload with the same owner hides it.
				TemplateMessageBox.ShowDialog(owner, "Error", new InvalidOperationException("broken"));
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					withoutError = UiHelper.Find<SimpleButton>(box, "_btnMiddle").Visible.ToString();
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				TemplateMessageBox.ShowDialog(owner, "Error", "no exception", null, MessageBoxButtons.OK);
				Assert.Equal("True|Feedback", withError);
				Assert.Equal("False", withoutError);
			}
		}

		[Fact]
		public void FireFoxModeShowsAModelessBoxOnceAndReportsItsResult()
		{
			TemplateMessageBox.FireFoxMode = true;
			try
			{
				DialogResultArgs closedWith = null;
				// In FireFoxMode ShowDialog returns null instead of waiting, and the second call
				// adds no box while one is open, as Single checks. The pressed button is reported
				// through the callback given to the first call.
				Assert.Null(TemplateMessageBox.ShowDialog(null, "T", "D", null, MessageBoxButtons.YesNo, (s, a) => closedWith = a));
				Assert.Null(TemplateMessageBox.ShowDialog(null, "T", "D", null, MessageBoxButtons.YesNo));
				Application.DoEvents();
				var boxes = Application.OpenForms.OfType<TemplateMessageBox>().ToList();
				Assert.Single(boxes);
				UiHelper.Find<SimpleButton>(boxes[0], "_btnRight").PerformClick();
				// The callback can arrive after PerformClick returns, so WaitFor is used before it
				// is read.
				Assert.True(UiHelper.WaitFor(() => closedWith != null));
				Assert.Equal(DialogResult.No, closedWith.Result);
			}
			finally
			{
				TemplateMessageBox.FireFoxMode = false;
			}
		}

		[Fact]
		public void CallsFromAWorkerThreadBuildTheBoxOnTheOwnersThread()
		{
			using (var owner = new Form())
			{
				owner.Show();
				DialogResultArgs closedWith = null;
				// Custom captions are measured in the constructor, which creates the window.
				System.Threading.Tasks.Task.Run(() => TemplateMessageBox.Show(owner, "T", "Worker", null, MessageBoxButtons.OKCancel, (s, a) => closedWith = a, new[] { "Go", "Stay" }));
				Assert.True(UiHelper.WaitFor(() => Application.OpenForms.OfType<TemplateMessageBox>().Any(b => b.Visible)));
				var box = Application.OpenForms.OfType<TemplateMessageBox>().Last(b => b.Visible);
				// Show was called from a worker, yet the box needs no Invoke from the test thread,
				// so it was built on the owner's UI thread.
				Assert.False(box.InvokeRequired);
				UiHelper.Find<SimpleButton>(box, "_btnMiddle").PerformClick();
				Assert.True(UiHelper.WaitFor(() => closedWith != null));
				Assert.Equal(DialogResult.OK, closedWith.Result);

				TemplateMessageBox.FireFoxMode = true;
				try
				{
					int uiThread = System.Threading.Thread.CurrentThread.ManagedThreadId, loadedOn = 0;
					// From a worker in FireFoxMode, ShowDialog returns null at once, and the last
					// delegate argument, which is given the box, runs on the UI thread, as the
					// recorded thread id shows.
					var shown = System.Threading.Tasks.Task.Run(() => TemplateMessageBox.ShowDialog(owner, "T", "Worker in FireFoxMode", null, MessageBoxButtons.OK,
						null, null, true, b => loadedOn = System.Threading.Thread.CurrentThread.ManagedThreadId));
					Assert.True(UiHelper.WaitFor(() => shown.IsCompleted && loadedOn != 0));
					Assert.Null(shown.Result);
					Assert.Equal(uiThread, loadedOn);
					UiHelper.Find<SimpleButton>(Application.OpenForms.OfType<TemplateMessageBox>().Last(b => b.Visible), "_btnRight").PerformClick();
				}
				finally
				{
					TemplateMessageBox.FireFoxMode = false;
				}
			}
		}

		[Fact]
		public void FireFoxModeShowsTheFeedbackFormAgainAfterItWasClosed()
		{
			TemplateMessageBox.FireFoxMode = true;
			try
			{
				using (var owner = new Form())
				{
					owner.Show();
					TemplateMessageBox.ShowDialog(owner, "Error", new InvalidOperationException("broken"));
					var box = Application.OpenForms.OfType<TemplateMessageBox>().Last(b => b.Visible);
					var feedbackButton = UiHelper.Find<SimpleButton>(box, "_btnMiddle");
					// The instance taken after the first click is closed, and a second click on
					// the feedback button must make that same instance visible again; the test
					// then disposes it itself.
					feedbackButton.PerformClick();
					var feedback = Application.OpenForms.OfType<Shared.FeedbackClient.Forms.FeedbackForm>().Last();
					feedback.Close();
					feedbackButton.PerformClick();
					Assert.True(feedback.Visible);
					feedback.Dispose();
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				}
			}
			finally
			{
				TemplateMessageBox.FireFoxMode = false;
			}
		}
	}

	public class ProgressLogFormTests : UiTest
	{
		[Fact]
		public void AppendToLogKeepsTheNewestLinesUpToMaxLineCount()
		{
			using (var form = new ProgressLogForm(ProgressLogForm.EButton.Abort))
			{
				form.Show();
				form.MaxLineCount = 3;
				for (int i = 1; i <= 5; i++)
					form.AppendToLog("line " + i, bPrependTimestamp: i != 5);
				form.AppendToLog("  ");
				var memo = UiHelper.Find<MemoEdit>(form, "_memoLog");
				Assert.True(UiHelper.WaitFor(() => memo.Lines.LastOrDefault() == "line 5"));
				Assert.Equal(3, memo.Lines.Length);
				Assert.EndsWith("] line 3", memo.Lines[0]);
			}
		}

		[Fact]
		public void TheButtonAbortsThenCloses()
		{
			using (var form = new ProgressLogForm(ProgressLogForm.EButton.Abort))
			{
				ProgressLogForm.EButton? clicked = null;
				form.ButtonClicked += b => clicked = b;
				form.Show();
				var button = UiHelper.Find<SimpleButton>(form, "_btnMultipurpose");
				var progress = UiHelper.Find<MarqueeProgressBarControl>(form, "_pgProgress");
				Assert.Equal("Abort", button.Text);
				// In Abort mode the click only raises ButtonClicked and the form stays open.
				button.PerformClick();
				Assert.Equal(ProgressLogForm.EButton.Abort, clicked);
				Assert.True(form.Visible);

				// Switching to Close hides the progress bar, a click then hides the form, and a
				// value outside EButton is refused.
				form.Button = ProgressLogForm.EButton.Close;
				Assert.False(progress.Visible);
				button.PerformClick();
				Assert.False(form.Visible);
				Assert.Throws<ArgumentOutOfRangeException>(() => form.Button = (ProgressLogForm.EButton)7);
			}
		}
	}

	public class TextboxInputFormTests : UiTest
	{
		[Fact]
		public void ReturnIsRefusedOnEmptyInputAndOkReturnsTheText()
		{
			var form = new TextboxInputForm("", "Name");
			var box = UiHelper.Find<TextBox>(form, "_textBox");
			bool stillOpenAfterEmptyReturn = false;
			UiHelper.Answer<TextboxInputForm>(f =>
			{
				// OnTextBoxKeyDown is private, so Return is simulated by reflection; with empty
				// text the form must stay open.
				typeof(TextboxInputForm).GetMethod("OnTextBoxKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(f, new object[] { box, new KeyEventArgs(Keys.Return) });
				stillOpenAfterEmptyReturn = f.Visible;
				box.Text = "Alice";
				UiHelper.Find<Button>(f, "_btnOK").PerformClick();
			});
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.True(stillOpenAfterEmptyReturn);
			Assert.Equal("Alice", form.InputText);
			Assert.Equal("Name", form.Text);
		}

		[Fact]
		public void ARejectedEntryIsClearedAndTheDialogStaysOpen()
		{
			// The validator accepts only "good": the first OK with "bad" is rejected, which clears
			// the box and keeps the dialog open for the second OK.
			var form = new TextboxInputForm("bad", "Value", f => f.InputText == "good");
			var box = UiHelper.Find<TextBox>(form, "_textBox");
			string afterReject = null;
			UiHelper.Answer<TextboxInputForm>(f =>
			{
				var ok = UiHelper.Find<Button>(f, "_btnOK");
				ok.PerformClick();
				afterReject = box.Text;
				box.Text = "good";
				ok.PerformClick();
			});
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Equal("", afterReject);
		}
	}

	public class DownloadProgressFormTests : UiTest
	{
		[Fact]
		public void DownloadCopiesTheStreamAndEndsAtTheMaximum()
		{
			using (var form = new Shared.UI.Forms.DownloadProgressForm("Download", ProgressBarStyle.Marquee, true))
			{
				form.Show();
				var data = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
				var target = new MemoryStream();
				// With -1 as the length the size is unknown, so after the copy Maximum and
				// ProgressValue both equal the 10000 bytes copied.
				form.Download(new MemoryStream(data), -1, target);
				Assert.Equal(data, target.ToArray());
				Assert.Equal(10000, form.Maximum);
				Assert.Equal(10000, form.ProgressValue);
				// SetProgress clamps to 0..Maximum: 20000 gives 10000 and -5 gives 0.
				form.SetProgress(20000);
				Assert.Equal(10000, form.ProgressValue);
				form.SetProgress(-5);
				Assert.Equal(0, form.ProgressValue);
			}
		}
	}
}
