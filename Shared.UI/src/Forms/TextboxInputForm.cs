/*
 * Small modal dialog asking for one line of text, with an optional validator and an optional
 * anchor control. When an anchor is given, OnShown moves the form so its text box sits exactly
 * over the anchor's top-left corner. Enter behaves like the OK button, subject to AllowEmptyInput.
 * Escape cancels. OK closes the dialog with DialogResult.OK only if there is no validator or the
 * validator returns true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.Core;

namespace Shared.UI.Forms
{
	public partial class TextboxInputForm : XtraForm
	{
		public delegate bool ValidateInput(TextboxInputForm form);

		public string InputText { get { return _textBox.Text; } }

		public bool AllowEmptyInput;

		protected readonly ValidateInput _delCheckInput;
		protected readonly Control _sender;

		public TextboxInputForm(string strText, string strCaption)
			: this(strText, strCaption, null, null)
		{
		}
		
		public TextboxInputForm(string strText, Control sender)
			: this(strText, sender, null)
		{
		}
		
		public TextboxInputForm(string strText, Control sender, ValidateInput delCheckInput)
		{
			_sender = sender;
			_delCheckInput = delCheckInput;

			InitializeComponent();

			// Without an explicit caption, the anchor's own text becomes the window title.
			if(sender != null) this.Text = sender.Text;
			else this.Text = "";
			
			_textBox.Text = strText;
		}


		public TextboxInputForm(string strText, string strCaption, Control sender)
			: this(strText, strCaption, sender, null)
		{
		}

		public TextboxInputForm(string strText, string strCaption, Control sender, ValidateInput delCheckInput)
		{
			_sender = sender;
			_delCheckInput = delCheckInput;

			InitializeComponent();

			this.Text = strCaption;
			_textBox.Text = strText;
		}

		/// <summary>
		/// This overload leaves _sender null, so the dialog is not repositioned when shown.
		/// </summary>
		public TextboxInputForm(string strText, string strCaption, ValidateInput delCheckInput)
		{
			_delCheckInput = delCheckInput;

			InitializeComponent();

			this.Text = strCaption;
			_textBox.Text = strText;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if(_sender != null)
			{
				// The text box's offset inside the form is subtracted from the anchor's screen
				// point. For example, with the anchor at (300,200), the text box at (110,140) and
				// the form at (100,100), the offset is (10,40), so the form moves to (290,160).
				Point pt = _sender.PointToScreen(Point.Empty);
				Point ptTb = _textBox.PointToScreen(Point.Empty);
				Point ptForm = this.Location;
				this.Left = pt.X - (ptTb.X - ptForm.X);
				this.Top = pt.Y - (ptTb.Y - ptForm.Y);
			}
		}

		private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Return:
					// An empty input is ignored on Enter unless AllowEmptyInput is set, and the
					// dialog stays open.
					if(!AllowEmptyInput && string.IsNullOrEmpty(InputText)) break;
					OnOKBtnClick(this, EventArgs.Empty);
					break;

				case Keys.Escape:
					DialogResult = DialogResult.Cancel;
					Close();
					break;
			}
		}

		private void OnOKBtnClick(object sender, EventArgs e)
		{
			// A rejected input clears the text box and leaves the dialog open for another try.
			if(_delCheckInput == null || _delCheckInput(this))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
			else _textBox.Text = "";
		}
	}
}
