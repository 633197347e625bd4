using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.UI.Forms;
using Shared.UpdateClient;
using Shared.UpdateClient.Forms;
using Shared.UpdateClient.XML.CompactUpdateRespons;
using Xunit;
using UpdateClient = Shared.UpdateClient.Client.UpdateClient;

namespace Tests
{
	/// <summary>
	/// The collection fixture gives every class in the collection one shared StandInService and
	/// runs those classes one after another, so a test that stops the service must start it again
	/// before the others run.
	/// </summary>
	[Collection("service")]
	public class UpdateClientTests : UiTest
	{
		private readonly StandInService _service;

		public UpdateClientTests(StandInService service)
		{
			_service = service;
		}

		/// <summary>
		/// Either callback sets Called, so a test waits on it and then reads Response or Error.
		/// </summary>
		private class Listener : IUpdateListener
		{
			public readonly ManualResetEventSlim Called = new ManualResetEventSlim();
			public CompactUpdateResponse Response;
			public Exception Error;
			public void OnUpdateRequestFailed(Exception e) { Error = e; Called.Set(); }
			public void OnUpdateRequestSucceeded(CompactUpdateResponse response) { Response = response; Called.Set(); }
		}

		/// <summary>
		/// Deleting the stored file means the next Initialize for this product starts without
		/// anything an earlier run saved.
		/// </summary>
		private static void ForgetSettings(string product)
		{
			File.Delete(UpdateSettings.GetInstance(product).Filename);
		}

		[Fact]
		public void CheckUpdatesSyncFindsANewerBuildOnly()
		{
			// The third argument is the build: at build 0 the service's build 1 counts as newer,
			// so a response arrives with its download address.
			UpdateClient.Initialize("UpdateTest", "1.0.0", 0, null, true, false);
			var response = UpdateClient.CheckUpdatesSync();
			Assert.Equal("1.0.0", response.ProductVersion);
			Assert.Equal(1, response.ProductBuild);
			Assert.EndsWith("/download/setup.bin", response.DownloadUrl);

			// At build 1 nothing is newer and the sync check returns null; a build of 40000 is
			// refused at Initialize with OverflowException.
			UpdateClient.Initialize("UpdateTest", "1.0.0", 1, null, true, false);
			Assert.Null(UpdateClient.CheckUpdatesSync());
			Assert.Throws<OverflowException>(() => UpdateClient.Initialize("UpdateTest", "1.0.0", 40000, null, true, false));
		}

		[Fact]
		public void InitializeChecksAtStartOnlyWhenTheIntervalHasPassed()
		{
			ForgetSettings("StartTest");
			var listener = new Listener();
			// With no stored settings the check at start runs and reports through the listener,
			// since 0.9 is older than the offered 1.0.0.
			UpdateClient.Initialize("StartTest", "0.9", 0, null, false, false, listener: listener);
			Assert.True(listener.Called.Wait(10000));
			Assert.Equal("1.0.0", listener.Response.ProductVersion);
			// WaitFor polls the stored last update time for up to ten seconds until it lies within
			// the last minute.
			Assert.True(UiHelper.WaitFor(() => DateTime.Now - UpdateSettings.GetInstance("StartTest").LastUpdate < TimeSpan.FromMinutes(1)));

			var second = new Listener();
			// Right after a check the interval has not passed, so no check runs and the listener
			// stays unset for the 500 ms waited.
			UpdateClient.Initialize("StartTest", "0.9", 0, null, false, false, listener: second);
			Assert.False(second.Called.Wait(500));
		}

		[Fact]
		public void AnUnreachableServiceIsReportedAsNoResponse()
		{
			// The finally block restarts the service so the other tests of the collection still
			// find it listening.
			_service.Stop();
			try
			{
				UpdateClient.Initialize("UpdateTest", "0.1", 0, null, true, false);
				var listener = new Listener();
				// Called must be set within ten seconds, yet Response stays null, and the sync
				// check also returns null instead of throwing.
				UpdateClient.CheckUpdates(true, listener);
				Assert.True(listener.Called.Wait(10000));
				Assert.Null(listener.Response);
				Assert.Null(UpdateClient.CheckUpdatesSync());
			}
			finally
			{
				_service.Start();
			}
		}

		[Fact]
		public void SettingsAreKeptAcrossRunsAndRegeneratedWhenTheMacAddressesAreGone()
		{
			UpdateClient.Initialize("KeepTest", "1.0.0", 1, null, true, false, false);
			UpdateClient.Settings.Uuid = "stored";
			UpdateClient.SaveSettings();
			// With true as the last argument the stored settings are read back: the saved Uuid and
			// an AutomaticUpdate of false.
			UpdateClient.Initialize("KeepTest", "1.0.0", 1, null, true, false, true);
			Assert.Equal("stored", UpdateClient.Settings.Uuid);
			Assert.False(UpdateClient.Settings.AutomaticUpdate);

			// A stored MAC list that matches no adapter here makes the next Initialize regenerate
			// the settings, with a new Uuid and AutomaticUpdate back to true.
			UpdateClient.Settings.MacAddresses = new System.Collections.Generic.List<string> { "GONE" };
			UpdateClient.Settings.Save();
			UpdateClient.Initialize("KeepTest", "1.0.0", 1, null, true, false, true);
			Assert.NotEqual("stored", UpdateClient.Settings.Uuid);
			Assert.True(UpdateClient.Settings.AutomaticUpdate);
		}

		[Fact]
		public void TheUpdateDialogOpensAtStartAndDownloadsTheSetup()
		{
			ForgetSettings("DialogTest");
			string target = Path.Combine(_service.Folder, "downloaded.bin");
			string title = null, exitText = null;
			using (var parent = new Form())
			{
				parent.Show();
				// The UpdateForm answer registers the save-dialog and message-box answers before
				// it clicks Download, so both are waiting when those windows appear.
				UiHelper.Answer<UpdateForm>(form =>
				{
					title = UiHelper.Find<LabelControl>(form, "_lblTitle").Text;
					UiHelper.AnswerSaveDialog("setup.bin", target);
					UiHelper.Answer<TemplateMessageBox>(box =>
					{
						exitText = box.Text;
						UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
					}, filter: box => box.Owner == form);
					UiHelper.Find<SimpleButton>(form, "_btnDownload").PerformClick();
				});
				// Version 0.9 with no stored settings makes Initialize check at start and open the
				// UpdateForm over parent.
				UpdateClient.Initialize("DialogTest", "0.9", 0, parent, false, false);
				Assert.True(UiHelper.WaitFor(() => exitText != null, 20000));
			}
			Assert.Equal("An update is available", title);
			Assert.Equal("Need to restart", exitText);
			Assert.Equal(100000, new FileInfo(target).Length);
		}

		[Fact]
		public void TheUpdateDialogReportsNoNewVersion()
		{
			UpdateClient.Initialize("CheckTest", "1.0.0", 1, null, true, false);
			string message = null;
			UiHelper.Answer<UpdateForm>(form =>
			{
				var label = UiHelper.Find<LabelControl>(form, "_lblMessage");
				// The label is empty until the check ends, so the answer waits for text before
				// reading it.
				if (!UiHelper.WaitFor(() => label.Text != "")) return;
				message = label.Text + "|" + UiHelper.Find<LabelControl>(form, "_lblLastCheck").Text;
				form.Close();
			});
			// ShowDialog returns once the answer closes the form.
			new UpdateForm(false, "CheckTest", false, false, false).ShowDialog();
			Assert.StartsWith("No new version available.", message);
			Assert.DoesNotContain("Never", message);
		}

		[Fact]
		public void TheFallbackDownloadReadsToTheEndOfTheAnswerAndRefusesAShortOne()
		{
			var server = new System.Net.HttpListener();
			server.Prefixes.Add("http://localhost:18732/");
			server.Start();
			var serving = System.Threading.Tasks.Task.Run(() =>
			{
				// Each first answer fails the WebClient. The fallback's first answer has no length,
				// its second ends 10000 bytes short of the length it reports.
				for (int i = 0; i < 4; i++)
				{
					var context = server.GetContext();
					// Even requests get status 500; the odd ones each send 10 parts of 1000 bytes,
					// 10000 bytes: i=1 chunked with no length, i=3 claiming 20000.
					if (i % 2 == 0)
						context.Response.StatusCode = 500;
					else
					{
						if (i == 1)
							context.Response.SendChunked = true;
						else
							context.Response.ContentLength64 = 20000;
						for (int part = 0; part < 10; part++)
							context.Response.OutputStream.Write(new byte[1000], 0, 1000);
						if (i == 3)
						{
							context.Response.OutputStream.Flush();
							Thread.Sleep(300);
							// Abort resets the connection rather than closing it, so the client
							// sees the body end 10000 bytes early; continue skips the Close below.
							context.Response.Abort();
							continue;
						}
					}
					context.Response.Close();
				}
			});
			string error = null;
			// The first pass expects OK and a 10000-byte file; the second expects Cancel after the
			// short answer.
			foreach (var expected in new[] { DialogResult.OK, DialogResult.Cancel })
			{
				string target = Path.Combine(_service.Folder, "fallback-" + expected + ".bin");
				UiHelper.AnswerSaveDialog("setup.bin", target);
				// error is shared by both passes: null after the first, the failure text after the
				// second.
				UiHelper.Answer<TemplateMessageBox>(box =>
				{
					error = UiHelper.Find<MemoEdit>(box, "_textDescription").Text;
					UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
				});
				// Ends a download that never finishes.
				UiHelper.Answer<Shared.UpdateClient.Forms.DownloadProgressForm>(form => form.Close(), 15000);
				using (var form = new Shared.UpdateClient.Forms.DownloadProgressForm("http://localhost:18732/download/setup.bin"))
					Assert.Equal(expected, form.ShowDialog());
				if (expected == DialogResult.OK)
				{
					Assert.Null(error);
					Assert.Equal(10000, new FileInfo(target).Length);
				}
			}
			Assert.StartsWith("Download failed!", error);
			// Both passes together must have used all four answers within five seconds.
			Assert.True(serving.Wait(5000));
			server.Stop();
		}
	}
}
