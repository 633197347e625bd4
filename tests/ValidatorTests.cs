/*
 * Drives the validator window end to end: it sets the form's non-public fields through reflection,
 * clicks its buttons and answers each message box with UiHelper timers, then checks the result
 * texts, the log files and which windows stay open. Input files go to fresh temporary folders, so
 * no two writes share a folder. The constructor stores the last update time as now, so windows
 * opened here start no update check of their own. Answers are registered before the click or Show
 * that raises a box.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MELLAZO.XmlValidator;
using Shared.FeedbackClient.Forms;
using Shared.UI.Forms;
using Shared.UpdateClient.Forms;
using Xunit;
using UpdateClient = Shared.UpdateClient.Client.UpdateClient;

namespace Tests
{
	[Collection("service")]
	public class ValidatorTests : UiTest
	{
		public ValidatorTests()
		{
			// The program's check at start has just run, so the windows of these tests check no more.
			UpdateClient.Initialize("CityGML XmlValidator", "1.0.0", 1, null, true, false);
			UpdateClient.Settings.LastUpdate = DateTime.Now;
			UpdateClient.SaveSettings();
		}

		public const string Valid1 = "<?xml version=\"1.0\"?>\n<CityModel xmlns=\"http://www.opengis.net/citygml/1.0\" xmlns:bldg=\"http://www.opengis.net/citygml/building/1.0\">\n  <cityObjectMember><bldg:Building/></cityObjectMember>\n</CityModel>\n";
		public const string Valid2 = "<?xml version=\"1.0\"?>\n<CityModel xmlns=\"http://www.opengis.net/citygml/2.0\">\n  <cityObjectMember><x:Road xmlns:x=\"urn:x\"/></cityObjectMember>\n</CityModel>\n";
		public const string Invalid1 = "<?xml version=\"1.0\"?>\n<CityModel xmlns=\"http://www.opengis.net/citygml/1.0\">\n  <Tree/>\n</CityModel>\n";

		/// <summary>
		/// Each call makes its own folder, so the same name, such as city.gml, can be written twice
		/// without clashing.
		/// </summary>
		public static string WriteFile(string name, string content)
		{
			string dir = Path.Combine(Path.GetTempPath(), "validator-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, content);
			return path;
		}

		/// <summary>
		/// GetField returns null for a wrong name, so a misspelt field fails here with
		/// NullReferenceException.
		/// </summary>
		private static T Field<T>(object form, string name)
		{
			return (T)typeof(ValidatorForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private static void Call(object form, string name, params object[] args)
		{
			// A DragEventArgs argument is matched as DragEventArgs and every other one as object,
			// which finds handlers shaped like (object, DragEventArgs).
			typeof(ValidatorForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a is DragEventArgs ? typeof(DragEventArgs) : typeof(object)).ToArray(), null).Invoke(form, args);
		}

		/// <summary>
		/// Answers the next message boxes, one button each, and lists their titles and texts.
		/// </summary>
		private static System.Collections.Generic.List<string> AnswerBoxes(params string[] buttons)
		{
			var shown = new System.Collections.Generic.List<string>();
			Action<int> next = null;
			// Each answer registers the next before clicking, so the timer for box i+1 already
			// runs when the click raises that box; shown fills in the order the boxes appear, one
			// entry per button.
			next = i => UiHelper.Answer<TemplateMessageBox>(box =>
			{
				shown.Add(box.Text + "|" + UiHelper.Find<MemoEdit>(box, "_textDescription").Text);
				if (i + 1 < buttons.Length) next(i + 1);
				UiHelper.Find<SimpleButton>(box, buttons[i]).PerformClick();
			});
			next(0);
			return shown;
		}

		/// <summary>
		/// Returns the one result box as title|text, waiting up to 20 seconds for it.
		/// </summary>
		private static string Validate(ValidatorForm form, string input, string log, int version)
		{
			Field<TextEdit>(form, "_textInput").Text = input;
			Field<TextEdit>(form, "_textLogFile").Text = log;
			Field<ComboBoxEdit>(form, "_comboVersion").SelectedIndex = version;
			var answers = AnswerBoxes("_btnRight");
			Field<SimpleButton>(form, "_btnValidate").PerformClick();
			Assert.True(UiHelper.WaitFor(() => answers.Count == 1, 20000));
			return answers[0];
		}

		[Fact]
		public void AValidFileHasNoErrorsAndItsEmptyLogIsDeleted()
		{
			using (var form = new ValidatorForm(null))
			{
				form.Show();
				string input = WriteFile("city.gml", Valid1), log = Path.ChangeExtension(input, ".log");
				// Newlines are normalised so the expected text holds whatever Environment.NewLine
				// is.
				Assert.Equal("Operation completed|The validation is completed.\r\n\r\n0 error(s) were found", Validate(form, input, log, 0).Replace(Environment.NewLine, "\r\n"));
				// A log with no findings is deleted after the run.
				Assert.False(File.Exists(log));
			}
		}

		[Fact]
		public void EachFindingIsCountedAndLogged()
		{
			using (var form = new ValidatorForm(null))
			{
				form.Show();
				string input = WriteFile("city.gml", Invalid1), log = input + ".log";
				Assert.EndsWith("1 error(s) were found", Validate(form, input, log, 0));
				Assert.StartsWith("[city.gml, line 3, Error]", File.ReadAllText(log));
				// The count label shows 1 for the one finding in Invalid1.
				Assert.Equal("1", Field<LabelControl>(form, "_lblWarningCount").Text);

				// Valid1 checked against version index 1 yields at least one error, and the log
				// names the 1.0 CityModel element.
				Assert.Matches(@"\b[1-9]\d* error\(s\) were found$", Validate(form, WriteFile("city.gml", Valid1), log, 1));
				Assert.Contains("http://www.opengis.net/citygml/1.0:CityModel", File.ReadAllText(log));
			}
		}

		[Fact]
		public void EmptyFieldsAreRefused()
		{
			using (var form = new ValidatorForm(null))
			{
				form.Show();
				var answers = AnswerBoxes("_btnRight");
				Field<SimpleButton>(form, "_btnValidate").PerformClick();
				// The box is raised within the click and answered there, so the answer has run by
				// the time PerformClick returns and no wait is needed.
				Assert.Equal(new[] { "Error|Please choose the input file." }, answers);
				Field<TextEdit>(form, "_textInput").Text = "a.gml";
				answers = AnswerBoxes("_btnRight");
				Field<SimpleButton>(form, "_btnValidate").PerformClick();
				Assert.Equal(new[] { "Error|Please choose the log file." }, answers);
			}
		}

		[Fact]
		public void AStartWithAFileReadsItsVersionValidatesAndCloses()
		{
			string input = WriteFile("city.xml", Valid2);
			int version = -1;
			// A form started with a file validates on Show, reports in a box and hides itself; the
			// answer reads the version combo while that box is open.
			var form = new ValidatorForm(new[] { input });
			UiHelper.Answer<TemplateMessageBox>(box =>
			{
				version = Field<ComboBoxEdit>(form, "_comboVersion").SelectedIndex;
				UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick();
			});
			form.Show();
			Assert.True(UiHelper.WaitFor(() => !form.Visible, 20000));
			Assert.Equal(1, version);
		}

		[Fact]
		public void AnExistingLogIsOverwrittenOnlyAfterYes()
		{
			// ChangeExtension puts the log at city.log beside the input, where a file already
			// exists.
			string input = WriteFile("city.cgml", Invalid1), log = Path.ChangeExtension(input, ".log");
			File.WriteAllText(log, "old");
			// _btnRight on the overwrite question leaves the file as it was.
			var answers = AnswerBoxes("_btnRight");
			using (var form = new ValidatorForm(new[] { input }))
			{
				form.Show();
				Assert.True(UiHelper.WaitFor(() => answers.Count == 1));
				Assert.Equal("File exists|Override logfile: " + log, answers[0]);
				Assert.Equal("old", File.ReadAllText(log));
			}
			// _btnMiddle accepts the overwrite, then _btnRight closes the result box, which is the
			// second entry.
			answers = AnswerBoxes("_btnMiddle", "_btnRight");
			var second = new ValidatorForm(new[] { input });
			second.Show();
			Assert.True(UiHelper.WaitFor(() => !second.Visible, 20000));
			Assert.EndsWith("1 error(s) were found", answers[1]);
			Assert.StartsWith("[city.cgml, line 3, Error]", File.ReadAllText(log));
		}

		[Fact]
		public void AnotherExtensionIsRefusedAndTheWindowCloses()
		{
			var answers = AnswerBoxes("_btnRight");
			// The path is never created; the refusal depends on the extension.
			var form = new ValidatorForm(new[] { "/tmp/city.txt" });
			form.Show();
			Assert.True(UiHelper.WaitFor(() => !form.Visible));
			Assert.Equal(new[] { "Unsupported format|/tmp/city.txt" }, answers);
		}

		[Fact]
		public void ADroppedFileFillsInputAndLog()
		{
			using (var form = new ValidatorForm(null))
			{
				form.Show();
				foreach (var file in new[] { "/tmp/a.txt", "/tmp/b.GML" })
				{
					var data = new DataObject(DataFormats.FileDrop, new[] { file });
					var enter = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
					Call(form, "OnDragEnter", form, enter);
					Call(form, "OnDragDrop", form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
					// The .txt drop gets effect None and the upper-case .GML drop Link; the fields
					// end with the last drop, its log path being the input with a .log extension.
					Assert.Equal(file.EndsWith(".txt") ? DragDropEffects.None : DragDropEffects.Link, enter.Effect);
				}
				Assert.Equal("/tmp/b.GML", Field<TextEdit>(form, "_textInput").Text);
				Assert.Equal("/tmp/b.log", Field<TextEdit>(form, "_textLogFile").Text);
			}
		}

		[Fact]
		public void ARunningValidationRefusesToCloseAndIsCancelledWithYes()
		{
			var sb = new StringBuilder("<CityModel xmlns=\"http://www.opengis.net/citygml/1.0\">\n");
			// 200000 members make validation still be running when Close is called right after the
			// click.
			for (int i = 0; i < 200000; i++)
				sb.Append("<cityObjectMember><x:B xmlns:x=\"urn:x\" id=\"b").Append(i).Append("\"/></cityObjectMember>\n");
			sb.Append("</CityModel>\n");
			string input = WriteFile("big.gml", sb.ToString());
			var form = new ValidatorForm(null);
			form.Show();
			Field<TextEdit>(form, "_textInput").Text = input;
			Field<TextEdit>(form, "_textLogFile").Text = input + ".log";
			Field<SimpleButton>(form, "_btnValidate").PerformClick();
			form.Close();
			// Close during a validation is refused, so the form stays visible.
			Assert.True(form.Visible);

			// A second Validate click during the run asks to cancel; _btnMiddle confirms it and
			// _btnRight closes the box that follows.
			var answers = AnswerBoxes("_btnMiddle", "_btnRight");
			Field<SimpleButton>(form, "_btnValidate").PerformClick();
			Assert.Equal("Question|A validation is running. Do you want to cancel it?", answers[0]);
			Assert.True(UiHelper.WaitFor(() => answers.Count == 2, 20000));
			// The cancelled run still leaves a log with at least one [Error] entry.
			Assert.Contains("[Error]", File.ReadAllText(input + ".log"));
			form.Close();
			// With no validation running, Close now hides the form.
			Assert.False(form.Visible);
		}

		[Fact]
		public void HelpMenuShowsInfoUpdatesFeedbackAndManual()
		{
			using (var form = new ValidatorForm(null))
			{
				form.Show();
				string about = null;
				UiHelper.Answer<AboutForm>(f => { about = UiHelper.Find<LabelControl>(f, "_lblInfo").Text; f.Close(); });
				Field<ToolStripMenuItem>(form, "_itemInfo").PerformClick();
				// The about text starts with the product, version and build given to Initialize in
				// the constructor.
				Assert.StartsWith("CityGML XmlValidator 1.0.0 (1)\nCopyright © MELLAZO\nMELLAZO", about);

				string update = null;
				UiHelper.Answer<UpdateForm>(f =>
				{
					var label = UiHelper.Find<LabelControl>(f, "_lblMessage");
					UiHelper.WaitFor(() => label.Text != "");
					update = label.Text;
					f.Close();
				});
				Field<ToolStripMenuItem>(form, "_itemUpdates").PerformClick();
				Assert.StartsWith("No new version available.", update);

				string feedback = null;
				UiHelper.Answer<FeedbackForm>(f => { feedback = f.Text; f.Close(); });
				Field<ToolStripMenuItem>(form, "_itemFeedback").PerformClick();
				Assert.Equal("Send feedback", feedback);

				// The path that Help > Manual opens; this Mono cannot open a document with Process.Start.
				Assert.True(File.Exists(Path.GetDirectoryName(typeof(ValidatorForm).Assembly.Location) + @"\XmlValidator.pdf"));

				// Exit closes the window, which WaitFor observes as the form no longer visible.
				Field<ToolStripMenuItem>(form, "_itemExit").PerformClick();
				Assert.True(UiHelper.WaitFor(() => !form.Visible));
			}
		}
	}
}
