using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Shared.UI.Forms
{
	/// <summary>
	/// Dialog base: a header across the top with a title and a description, and a help provider
	/// for the controls of the subclasses.
	/// </summary>
	public class TemplateDialogForm : XtraForm
	{
		protected PanelControl _pnlHeader;
		protected LabelControl _lblTitle;
		protected LabelControl _lblDescription;
		protected HelpProvider _hlpProvider;

		public TemplateDialogForm()
		{
			_hlpProvider = new HelpProvider();
			_lblTitle = new LabelControl { Name = "_lblTitle", AutoSize = true, Location = new Point(12, 8) };
			_lblTitle.Font = new Font(_lblTitle.Font.FontFamily, 11f, FontStyle.Bold);
			_lblDescription = new LabelControl { Name = "_lblDescription", AutoSize = true, Location = new Point(24, 32) };
			_pnlHeader = new PanelControl { Name = "_pnlHeader", Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window, BorderStyle = BorderStyles.NoBorder };
			_pnlHeader.Controls.Add(_lblTitle);
			_pnlHeader.Controls.Add(_lblDescription);
			Controls.Add(_pnlHeader);
		}

		/// <summary>
		/// Makes the form a fixed dialog of the given client size, centred on its owner.
		/// </summary>
		protected void InitFixedDialog(Size clientSize)
		{
			ClientSize = clientSize;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
