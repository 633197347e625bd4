/*
 * Runs the built XmlValidator program in-process and checks what its windows show. RunProgram's
 * timer ticks while the program's Main holds the thread, appends message box and changelog texts
 * to one string, and closes windows so that Main and ExecuteAssembly return.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MELLAZO.XmlValidator;
using Shared.UI.Forms;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs XmlValidator.exe through its Main, which makes it the entry assembly of the tests'
	/// application domain, and answers its windows from a timer.
	/// </summary>
	public static class ProgramRunner
	{
		public static string RunProgram(string[] args, bool openChangelog)
		{
			string result = "";
			bool clicked = false;
			var timer = new Timer { Interval = 200 };
			// Each tick handles at most one window, in priority order: message box, then
			// changelog, then main window. The clicked flag makes the changelog menu item fire
			// once and closes the main window only after that, so without openChangelog the timer
			// never closes the main window.
			timer.Tick += (s, e) =>
			{
				var box = Application.OpenForms.OfType<TemplateMessageBox>().FirstOrDefault(f => f.Visible);
				var changelog = Application.OpenForms.OfType<ChangelogForm>().FirstOrDefault(f => f.Visible);
				var main = Application.OpenForms.OfType<ValidatorForm>().FirstOrDefault(f => f.Visible);
				if (box != null)
				{
					result += box.Text + "|" + UiHelper.Find<MemoEdit>(box, "_textDescription").Text + ";";
					// BeginInvoke lets this tick handler return before the click runs, so a window
					// that the click closes or opens is not handled inside the handler.
					box.BeginInvoke(new MethodInvoker(() => UiHelper.Find<SimpleButton>(box, "_btnRight").PerformClick()));
				}
				else if (changelog != null)
				{
					result += UiHelper.Find<MemoEdit>(changelog, "_memoLog").Text;
					changelog.Close();
				}
				else if (main != null && openChangelog && !clicked)
				{
					clicked = true;
					var item = (ToolStripMenuItem)typeof(ValidatorForm).GetField("_itemChangelog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
					main.BeginInvoke(new MethodInvoker(item.PerformClick));
				}
				else if (main != null && clicked)
					main.Close();
			};
			timer.Start();
			AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(StandInService.Bin, "XmlValidator.exe"), args);
			timer.Dispose();
			return result;
		}
	}

	[Collection("service")]
	public class ProgramTests : UiTest
	{
		[Fact]
		public void TheProgramValidatesAFileGivenAtStartAndEnds()
		{
			string input = ValidatorTests.WriteFile("city.gml", ValidatorTests.Invalid1);
			string result = ProgramRunner.RunProgram(new[] { input }, false);
			Assert.StartsWith("Operation completed|", result);
			// Each box adds "title|text;", so here the completion message must be the only box,
			// ending with the error count.
			Assert.EndsWith("1 error(s) were found;", result);
			Assert.True(File.Exists(Path.ChangeExtension(input, ".log")));
		}

		[Fact]
		public void HelpChangelogShowsTheEmbeddedChangelog()
		{
			string result = ProgramRunner.RunProgram(new string[0], true);
			Assert.StartsWith("XmlValidator changelog", result);
		}
	}
}
