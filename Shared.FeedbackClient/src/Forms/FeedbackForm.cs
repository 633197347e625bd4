using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using Shared.Core;
using Shared.FeedbackClient.Properties;
using Shared.FeedbackClient.XML;
using Shared.UI.Forms;

namespace Shared.FeedbackClient.Forms
{
	/// <summary>
	/// Takes an e-mail address and a message, adds the error when one is given, and sends them to
	/// the feedback service.
	/// </summary>
	public class FeedbackForm : TemplateDialogForm
	{
		public const string FeedbackBaseUrl = @"https://www.updates.example/Services/FeedbackService.ashx?action=feedback";

		/// <summary>
		/// The address from the program's config (appSettings key FeedbackServiceUrl), else FeedbackBaseUrl.
		/// </summary>
		public static string FeedbackUrl
		{
			get { return ConfigurationManager.AppSettings["FeedbackServiceUrl"] ?? FeedbackBaseUrl; }
		}

		private readonly string _strProduct;
		private readonly string _strVersion;
		private readonly int _iRevision;
		private readonly bool _bServerFeedback;
		private readonly Exception _exception;
		private readonly TextEdit _textEmail;
		private readonly MemoEdit _memoMessage;

		public FeedbackForm(string strProduct, string strVersion, int iRevision, bool bServerFeedback, Exception exception, IWin32Window owner = null)
		{
			_strProduct = strProduct;
			_strVersion = strVersion;
			_iRevision = iRevision;
			_bServerFeedback = bServerFeedback;
			_exception = exception;

			Text = Resources.strTitle;
			_lblTitle.Text = Resources.strTitle;
			_lblDescription.Text = Resources.strDescription;
			InitFixedDialog(new Size(460, exception == null ? 330 : 420));

			Controls.Add(new LabelControl { Name = "_lblEmail", AutoSize = true, Location = new Point(12, 66), Text = Resources.strEmail });
			_textEmail = new TextEdit { Name = "_textEmail", Bounds = new Rectangle(12, 84, 436, 20) };
			Controls.Add(_textEmail);
			Controls.Add(new LabelControl { Name = "_lblMessage", AutoSize = true, Location = new Point(12, 112), Text = Resources.strMessage });
			_memoMessage = new MemoEdit { Name = "_memoMessage", Bounds = new Rectangle(12, 130, 436, 150) };
			Controls.Add(_memoMessage);
			if (exception != null)
			{
				Controls.Add(new LabelControl { Name = "_lblError", AutoSize = true, Location = new Point(12, 288), Text = Resources.strErrorAttached });
				var memoError = new MemoEdit { Name = "_memoError", Bounds = new Rectangle(12, 306, 436, 70), Text = exception.ToString() };
				memoError.Properties.ReadOnly = true;
				Controls.Add(memoError);
			}
			var btnSend = new SimpleButton { Name = "_btnSend", Text = Resources.strSend, Bounds = new Rectangle(292, ClientSize.Height - 38, 75, 26) };
			btnSend.Click += OnSendBtnClick;
			var btnCancel = new SimpleButton { Name = "_btnCancel", Text = Resources.strCancel, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(373, ClientSize.Height - 38, 75, 26) };
			Controls.Add(btnSend);
			Controls.Add(btnCancel);
			CancelButton = btnCancel;
		}

		private void OnSendBtnClick(object sender, EventArgs e)
		{
			if (string.IsNullOrWhiteSpace(_memoMessage.Text))
			{
				TemplateMessageBox.ShowDialog(this, Resources.strError, Resources.strMessageMissing, SystemIcons.Error);
				return;
			}
			try
			{
				Send(BuildMessage());
			}
			catch (Exception ex)
			{
				ex.Handle(this, ErrorHandling.Log);
				TemplateMessageBox.ShowDialog(this, Resources.strError, Resources.strSendFailed + Environment.NewLine + ex.Message, SystemIcons.Error);
				return;
			}
			TemplateMessageBox.ShowDialog(this, Resources.strInformation, Resources.strSent);
			DialogResult = DialogResult.OK;
		}

		private CompactFeedbackMessage BuildMessage()
		{
			return new CompactFeedbackMessage
			{
				Product = _strProduct,
				Version = _strVersion,
				Revision = _iRevision,
				ServerFeedback = _bServerFeedback,
				Email = _textEmail.Text,
				Message = _memoMessage.Text,
				Exception = _exception?.ToString(),
				SystemInformation = this.Safely(() => Shared.Assembly.SystemInformation.Query(), null, ErrorHandling.Log)
			};
		}

		/// <summary>
		/// Posts the message as XML; an answer other than 200 throws.
		/// </summary>
		private static void Send(CompactFeedbackMessage message)
		{
			var request = (HttpWebRequest)WebRequest.Create(FeedbackUrl);
			request.Method = "POST";
			request.ContentType = "text/xml";
			request.Timeout = 10000;
			using (Stream stream = request.GetRequestStream())
				new XmlSerializer(typeof(CompactFeedbackMessage)).Serialize(stream, message);
			using (var response = (HttpWebResponse)request.GetResponse())
				if (response.StatusCode != HttpStatusCode.OK)
					throw new WebException("HttpStatusCode = " + response.StatusCode);
		}
	}
}
