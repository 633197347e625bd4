/*
 * A fixed-size dialog that reports a single update check. Built without a response, it starts the
 * check itself when first shown and passes itself in as the listener. Built with a response, it
 * shows that response at once. The listener callbacks hand their work to the UI thread with
 * BeginInvoke before they touch any label. A null response means there is no newer version; any
 * other response makes the download button visible. A click on that button either opens the
 * website or runs a downloaded setup, and then ends the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared.Core;
using Shared.UI.Forms;
using Shared.UpdateClient.Properties;
using Shared.UpdateClient.XML.CompactUpdateRespons;

namespace Shared.UpdateClient.Forms
{
	/// <summary>
	/// Shows the outcome of an update check: no new version, a new version to download, or a
	/// failed request. Without a response it checks first.
	/// </summary>
	public class UpdateForm : TemplateDialogForm, IUpdateListener
	{
		private readonly bool _bSilent;
		private readonly string _strProductId;
		private readonly bool _bManualSetupRequired;
		private readonly bool _bCheck;
		private readonly LabelControl _lblMessage;
		private readonly LabelControl _lblLastCheck;
		private readonly SimpleButton _btnDownload;
		private CompactUpdateResponse _response;

		/// <summary>
		/// Checks for updates when shown. With bSilent the form closes at once when no new version
		/// is found.
		/// </summary>
		public UpdateForm(bool bSilent, string strProductId, bool bWebViewerMode, bool bMultiArchitectureMode, bool bManualSetupRequired)
			: this(bSilent, null, strProductId, bWebViewerMode, bMultiArchitectureMode, bManualSetupRequired)
		{
			// _bCheck is assigned only after the chained constructor has run, so OnShown sees true
			// only for forms built through this overload.
			_bCheck = true;
		}

		/// <summary>
		/// Given a response, which may be null to mean no newer version, OnShown shows it directly
		/// instead of checking.
		/// </summary>
		public UpdateForm(bool bSilent, CompactUpdateResponse response, string strProductId, bool bWebViewerMode, bool bMultiArchitectureMode, bool bManualSetupRequired)
		{
			_bSilent = bSilent;
			_response = response;
			_strProductId = strProductId;
			_bManualSetupRequired = bManualSetupRequired;

			Text = strProductId;
			InitFixedDialog(new Size(420, 170));

			_lblMessage = new LabelControl { Name = "_lblMessage", AutoSize = false, Bounds = new Rectangle(12, 64, 396, 48) };
			_lblLastCheck = new LabelControl { Name = "_lblLastCheck", AutoSize = true, Location = new Point(12, 140) };
			_btnDownload = new SimpleButton { Name = "_btnDownload", Text = Resources.strManualUpdate, Visible = false, Bounds = new Rectangle(220, 132, 110, 26) };
			_btnDownload.Click += OnDownloadBtnClick;
			// The OK button carries DialogResult.Cancel, so closing with it stays distinct from
			// the OK result that is set after a setup has been started.
			var btnClose = new SimpleButton { Name = "_btnClose", Text = "OK", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(336, 132, 72, 26) };
			Controls.Add(_lblMessage);
			Controls.Add(_lblLastCheck);
			Controls.Add(_btnDownload);
			Controls.Add(btnClose);
			CancelButton = btnClose;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (_bCheck)
			{
				_lblTitle.Text = Resources.strSearchingUpdate;
				// The result comes back through OnUpdateRequestFailed or OnUpdateRequestSucceeded
				// on this form.
				Client.UpdateClient.CheckUpdates(true, this);
			}
			else ShowResponse(_response);
		}

		public void OnUpdateRequestFailed(Exception e)
		{
			// Safely logs any exception thrown by BeginInvoke itself, for instance when the form
			// no longer has a window handle.
			this.Safely(() => BeginInvoke(new MethodInvoker(() =>
			{
				_lblTitle.Text = Resources.strRequestFailed;
				_lblMessage.Text = Resources.strErrorCheckConnectivity;
				ShowLastCheck();
			})), null, ErrorHandling.Log);
		}

		public void OnUpdateRequestSucceeded(CompactUpdateResponse response)
		{
			this.Safely(() => BeginInvoke(new MethodInvoker(() => ShowResponse(response))), null, ErrorHandling.Log);
		}

		private void ShowResponse(CompactUpdateResponse response)
		{
			_response = response;
			// Null means there is no newer version; in silent mode the dialog closes without
			// showing anything.
			if (response == null)
			{
				if (_bSilent)
				{
					Close();
					return;
				}
				_lblTitle.Text = Resources.strInformation;
				_lblMessage.Text = Resources.strLatestVersion;
			}
			else
			{
				_lblTitle.Text = Resources.strNewUpdate;
				// For product "X", version "1.1.0" and build 3, the message reads "X 1.1.0 (3)".
				_lblMessage.Text = _strProductId + " " + response.ProductVersion + " (" + response.ProductBuild + ")";
				_btnDownload.Visible = true;
			}
			ShowLastCheck();
		}

		private void ShowLastCheck()
		{
			UpdateSettings settings = Client.UpdateClient.Settings;
			// No settings object and a LastUpdate left at DateTime.MinValue, its default, both
			// show the "never" text.
			_lblLastCheck.Text = settings == null || settings.LastUpdate == DateTime.MinValue
				? Resources.strNever : settings.LastUpdate.ToString();
		}

		/// <summary>
		/// A manual setup opens the website; otherwise the setup is downloaded and started, and the
		/// user is told to exit.
		/// </summary>
		private void OnDownloadBtnClick(object sender, EventArgs e)
		{
			if (_bManualSetupRequired)
			{
				// _response is not null here, because the button becomes visible only in the
				// non-null branch of ShowResponse.
				this.Safely(() => System.Diagnostics.Process.Start(_response.WebsiteUrl), null, ErrorHandling.Log);
				TemplateMessageBox.ShowDialog(this, Resources.strInformation,
					Resources.strManualUpdateRequired + Environment.NewLine + _response.WebsiteUrl);
				return;
			}

			// If the download dialog ends with anything other than OK, nothing is started and this
			// form stays open.
			using (var download = new DownloadProgressForm(_response.DownloadUrl))
			{
				if (download.ShowDialog(this) != DialogResult.OK)
					return;
				this.Safely(() => System.Diagnostics.Process.Start(download.Filename), null, ErrorHandling.Log);
			}
			TemplateMessageBox.ShowDialog(this, Resources.strNeedToExitTitle, Resources.strNeedToExit);
			// Setting DialogResult closes a modally shown form with OK, which a caller can tell
			// apart from the Cancel that the OK button gives.
			DialogResult = DialogResult.OK;
		}
	}
}
