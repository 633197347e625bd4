using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.UI.Forms;
using Xunit;

namespace Tests
{
	public class TemplateMessageBoxTests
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
			var result = TemplateMessageBox.ShowDialog(null, "Title", "Question?", null, MessageBoxButtons.YesNo);
			Assert.Equal(DialogResult.Yes, result);
			Assert.Equal("Title|Question?", shown);
		}
	}
}
