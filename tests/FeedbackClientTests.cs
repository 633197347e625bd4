/*
 * Drives the feedback form and the last-chance error handling through real windows, with the
 * "service" collection's fixture whose FeedbackFolder receives sent messages. ShowDialog and
 * button clicks that open a modal box block until that window closes, so each test sets up its
 * UiHelper.Answer handlers before the call that shows the window, nesting them in the order the
 * windows appear. Handlers copy what each window showed into locals, which are asserted only after
 * the blocking call returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.Core.Exceptions;
using Shared.FeedbackClient;
using Shared.FeedbackClient.Forms;
using Shared.UI.Forms;
using Xunit;

namespace Tests
{
	[Collection("service")]
	public class FeedbackClientTests : UiTest
	{
		private readonly StandInService _service;

		public FeedbackClientTests(StandInService service)
		{
			_service = service;
		}

		[Fact]
		public void FeedbackIsSentAndKeptByTheService()
		{
			// Snapshots the folder so that Except and Single below pick out the one file this send
			// writes; a folder that does not exist yet counts as empty.
			string[] before = Directory.Exists(_service.FeedbackFolder) ? Directory.GetFiles(_service.FeedbackFolder) : new string[0];
			string refused = null, confirmed = null;
			var form = new FeedbackForm("Product", "1.2.3", 4, false, null);
			// The first send, with email and message still empty, is expected to be refused with a
			// box titled "Error". Only after that box is dismissed are the fields filled and a
			// handler set up for the "Information" box that the second send must bring.
			UiHelper.Answer<FeedbackForm>(f =>
			{
				var send = UiHelper.Find<SimpleButton>(f, "_btnSend");
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					refused = box.Text;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
					UiHelper.Find<TextEdit>(f, "_textEmail").Text = "user@example.org";
					UiHelper.Find<MemoEdit>(f, "_memoMessage").Text = "It works nicely";
					UiHelper.Answer<TemplateMessageBox>(done =>
					{
						confirmed = done.Text;
						UiHelper.Find<SimpleButton>(done, "_btnRight").PerformClick();
					});
					send.PerformClick();
				});
				send.PerformClick();
			});
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Equal("Error", refused);
			Assert.Equal("Information", confirmed);
			// Single fails if the accepted send wrote no file or more than one.
			string kept = File.ReadAllText(Directory.GetFiles(_service.FeedbackFolder).Except(before).Single());
			Assert.Contains("<Message>It works nicely</Message>", kept);
			Assert.Contains("<Email>user@example.org</Email>", kept);
			Assert.Contains("<Version>1.2.3</Version>", kept);
		}

		[Fact]
		public void TheErrorBoxOpensTheFeedbackFormWithTheError()
		{
			using (var owner = new Form())
			{
				owner.Show();
				string error = null;
				// The middle button of the error box opens the feedback form, whose error memo
				// must hold the exception text. That form is closed before the right button closes
				// the box, so HandleException can return.
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					UiHelper.Answer<FeedbackForm>(f =>
					{
						error = UiHelper.Find<MemoEdit>(f, "_memoError").Text;
						f.Close();
						UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
					});
					UiHelper.Find<SimpleButton>(box, "_btnMiddle").PerformClick();
				});
				TemplateMessageBox.HandleException(owner, new InvalidOperationException("disk full"));
				Assert.Contains("disk full", error);
			}
		}

		[Fact]
		public void ProcessExceptionShowsTheErrorOrTheDialogTextOrExitsQuietly()
		{
			using (var owner = new Form())
			{
				owner.Show();
				LastChanceExceptionHandler.UpdateProductInfo(owner, typeof(FeedbackClientTests).Assembly, 1);
				string shown = null;
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					shown = box.Text + "|" + UiHelper.Find<MemoEdit>(box, "_textDescription").Text + "|" + UiHelper.Find<SimpleButton>(box, "_btnMiddle").Visible;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				LastChanceExceptionHandler.ProcessException(new InvalidOperationException("lost"));
				Assert.Equal("Error|lost|True", shown);

				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					shown = box.Text + "|" + UiHelper.Find<MemoEdit>(box, "_textDescription").Text + "|" + UiHelper.Find<SimpleButton>(box, "_btnMiddle").Visible;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				// A ShowErrorInDialogException shows its message with an empty title and no middle
				// button, as the expected "|Please retry|False" records.
				LastChanceExceptionHandler.ProcessException(new ShowErrorInDialogException("Please retry"));
				Assert.Equal("|Please retry|False", shown);

				// An ExitSilentlyException shows no box and hides the owner; DoEvents runs any
				// queued window messages before both are checked.
				LastChanceExceptionHandler.ProcessException(new ExitSilentlyException());
				Application.DoEvents();
				Assert.Empty(Application.OpenForms.OfType<TemplateMessageBox>());
				Assert.False(owner.Visible);
			}
		}

		[Fact]
		public void AnErrorInTheMessageLoopReachesTheLastChanceHandler()
		{
			LastChanceExceptionHandler.Initialize();
			using (var owner = new Form())
			{
				owner.Show();
				LastChanceExceptionHandler.UpdateProductInfo(owner, typeof(FeedbackClientTests).Assembly, 1);
				string shown = null;
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					shown = UiHelper.Find<MemoEdit>(box, "_textDescription").Text + "|" + UiHelper.Find<SimpleButton>(box, "_btnMiddle").Text;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				bool thrown = false;
				// The flag makes only the first paint throw, so later repaints cannot raise the
				// error again and open further boxes.
				owner.Paint += (s, e) =>
				{
					if (thrown) return;
					thrown = true;
					throw new InvalidOperationException("from the loop");
				};
				// Invalidate only queues a paint; WaitFor keeps the test waiting until the
				// exception has travelled through the message loop to the handler set up by
				// Initialize.
				owner.Invalidate();
				Assert.True(UiHelper.WaitFor(() => shown != null));
				Assert.Equal("from the loop|Feedback", shown);
			}
		}
	}
}
