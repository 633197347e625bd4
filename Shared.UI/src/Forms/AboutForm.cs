using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.UI.Properties;

namespace Shared.UI.Forms
{
	/// <summary>
	/// Shows the product data it is given.
	/// </summary>
	public class AboutForm : TemplateDialogForm
	{
		public AboutForm(string strProduct, string strVersion, string strCopyright, string strCompany, string strDescription, int iRevision)
		{
			Text = strProduct;
			_lblTitle.Text = strProduct;
			_lblDescription.Text = strDescription;
			InitFixedDialog(new Size(400, 170));

			var lblInfo = new LabelControl
			{
				Name = "_lblInfo",
				AutoSize = true,
				Location = new Point(12, 68),
				Text = strProduct + " " + strVersion + " (" + iRevision + ")\n" + strCopyright + "\n" + strCompany
			};
			var btnOk = new SimpleButton { Name = "_btnOk", Text = Resources.strOk, DialogResult = DialogResult.OK, Bounds = new Rectangle(313, 133, 75, 26) };
			Controls.Add(lblInfo);
			Controls.Add(btnOk);
			AcceptButton = btnOk;
			CancelButton = btnOk;
		}
	}
}
