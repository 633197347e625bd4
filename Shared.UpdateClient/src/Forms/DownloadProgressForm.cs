/*
 * Asks the user where to save the file at a URL, downloads it there, shows progress as text on a
 * marquee bar, and closes with OK on success or Cancel otherwise. When the form is shown, a
 * WebClient is set up with the proxy settings of a ProxySettings request and starts an
 * asynchronous download. If that download reports an error, a background thread repeats it with an
 * HttpWebRequest. Each callback, from either path, is posted to the UI thread before it touches
 * the form. Filename is set only after the save dialog is confirmed, and the fallback thread
 * writes to that same path.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using Shared.ProxyClient.XML;
using Shared.UI.Forms;
using Shared.UpdateClient.Properties;

namespace Shared.UpdateClient.Forms
{
	public class DownloadProgressForm : TemplateDialogForm
	{
		readonly string _strUrl;
		/// <summary>
		/// Stays null when the save dialog is cancelled. Both download paths write to this path.
		/// </summary>
		public string Filename { get; private set; }

		WebClient _client;
		/// <summary>
		/// Holds the fallback thread only while it runs.
		/// </summary>
		Thread _threadDownload;

		public DownloadProgressForm(string strUrl)
		{
			InitializeComponent();
			_strUrl = strUrl;
		}

		/// <summary>
		/// Runs only after the WebClient path has failed. It reports back only through the float
		/// and Exception overloads of the two handlers.
		/// </summary>
		private void DownloadingThreadProcedure()
		{
			try
			{
				// Any exception here, including one thrown by GetResponse itself, reaches the
				// catch below and is passed on as the download error.
				HttpWebResponse response = (HttpWebResponse)ProxySettings.GetInstance().GetWebRequest(_strUrl).GetResponse();
				if (response.StatusCode == HttpStatusCode.OK)
				{
					long total = response.ContentLength;
					// A response without a Content-Length reports -1, not 0. Only an explicit zero
					// length is rejected here.
					if (total == 0)
						throw new Exception("Failed to determine download size!");
					
					// FileMode.Create truncates whatever the failed WebClient attempt left in the
					// file.
					using (var fileStream = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						Byte[] buffer = new Byte[4096];
						long totalDownloaded = 0;
						Stream stream = response.GetResponseStream();
						int iRead;
						do
						{
							// The loop stops once totalDownloaded reaches the reported length, or,
							// without one (-1), at the end of the stream. Progress is shown in MB:
							// 5242880 bytes displays as "5 MB".
							iRead = stream.Read(buffer, 0, buffer.Length);
							fileStream.Write(buffer, 0, iRead);
							totalDownloaded += iRead;
								
							// in MB
							float fProgress = totalDownloaded / 1048576f;

							OnDownloadProgressChanged(fProgress);
						} while (iRead > 0 && (total < 0 || totalDownloaded < total));
						// The connection closed before the reported length arrived.
						if (totalDownloaded < total)
							throw new Exception("Download failed!");
					}
					// A null exception signals success, and the handler then sets DialogResult to
					// OK.
					OnDownloadFileCompleted(null);
				}
				else
					throw new Exception("Download failed!");
			}
			catch(Exception ex)
			{
				OnDownloadFileCompleted(ex);
			}
			finally
			{
				// The field is cleared when the thread ends, whatever the outcome.
				_threadDownload = null;
			}
		}

		private void OnFormShown( object sender, EventArgs e )
		{
			try
			{
				// The handlers are attached before DownloadFileAsync starts, so no progress or
				// completion event is missed.
				_client = new WebClient();
				_client.DownloadProgressChanged += OnDownloadProgressChanged;
				_client.DownloadFileCompleted += OnDownloadFileCompleted;
				WebRequest reqOriginal = ProxySettings.GetInstance().GetWebRequest(_strUrl);
				// The WebClient borrows the proxy and credentials from a request built by
				// ProxySettings, so both download paths go through the same proxy.
				_client.Proxy = reqOriginal.Proxy;
				_client.Credentials = reqOriginal.Credentials;
				_client.UseDefaultCredentials = reqOriginal.UseDefaultCredentials;

				SaveFileDialog saveFile = new SaveFileDialog();
				saveFile.FileName = Path.GetFileName(_strUrl);
				// On cancel the dialog closes with Cancel and nothing is downloaded.
				if (saveFile.ShowDialog(this) == DialogResult.OK)
				{
					Filename = saveFile.FileName;
					// An existing file is deleted first, so the download starts from an empty
					// file.
					if (File.Exists(saveFile.FileName))
						File.Delete(saveFile.FileName);
					// Completion and failure arrive through the handlers registered above.
					_client.DownloadFileAsync(new Uri(_strUrl), saveFile.FileName);
				}
				else
					DialogResult = DialogResult.Cancel;
			}
			catch (Exception ex)
			{
				// Setup errors, such as an invalid URI, show a message, but DialogResult stays
				// unset, so the dialog remains open.
				TemplateMessageBox.ShowDialog( this, Resources.strError, ex, true );
			}
		}

		private void OnFormLoad( object sender, EventArgs e )
		{
			
		}
		
		#region OnDownloadProgressChanged
		
		/// <summary>
		/// Called from the download thread. The call is posted to the UI thread before the label is
		/// touched.
		/// </summary>
		void OnDownloadProgressChanged(float fSize)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(delegate { OnDownloadProgressChanged(fSize); }));
			}
			else
			{
				// The "#.##" format drops trailing zeros: 1.5 shows as "1.5 MB" and 12.0 as "12
				// MB".
				_pbDownload.Text = fSize.ToString("#.##", CultureInfo.InvariantCulture) + @" MB";
			}
		}

		void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(
					new MethodInvoker(delegate { OnDownloadProgressChanged(sender, e); }));
			}
			else
			{
				// The label is left unchanged while the percentage is zero, which also covers
				// unknown total sizes.
				if (e.ProgressPercentage > 0)
					_pbDownload.Text = e.ProgressPercentage + @" %";
			}
		}
		
		#endregion
		
		#region OnDownloadFileCompleted

		/// <summary>
		/// Completion path of the manual download thread. A non-null exception shows its message
		/// together with the download-from-web hint.
		/// </summary>
		void OnDownloadFileCompleted(Exception ex)
		{
			if (InvokeRequired)
			{
				BeginInvoke(
					new MethodInvoker(delegate { OnDownloadFileCompleted(ex); }));
			}
			else
			{
				if (ex != null)
				{
					TemplateMessageBox.ShowDialog(
						this,
						Resources.strError,
						ex.Message + Environment.NewLine + Environment.NewLine + Resources.strDownloadFromWeb,
						null,
						MessageBoxButtons.OK,
						null,
						null,
						true,
						null);
					DialogResult = DialogResult.Cancel;
					return;
				}
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Completion path of the WebClient download. Only an error starts the fallback thread, and
		/// any other outcome closes the dialog with OK.
		/// </summary>
		void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(
					new MethodInvoker(delegate { OnDownloadFileCompleted(sender, e); }));
			}
			else
			{
				if(e.Error != null)
				{
					// If the WebClient download fails, it is retried once on a background thread
					// using a manual HttpWebRequest. Errors from that thread end the dialog with
					// Cancel and a message.
					_threadDownload = new Thread(DownloadingThreadProcedure)
					{
						IsBackground = true
					};
					// The dialog stays open while the thread runs, because DialogResult is not set
					// here.
					_threadDownload.Start();
					return;
				}

				DialogResult = DialogResult.OK;
			}
		}
		
		#endregion
		
		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadProgressForm));
			_pbDownload = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(_pbDownload.Properties)).BeginInit();
			SuspendLayout();
			// 
			// _lblDescription
			// 
			resources.ApplyResources(_lblDescription, "_lblDescription");
			_lblDescription.Appearance.DisabledImage = ((System.Drawing.Image)(resources.GetObject("_lblDescription.Appearance.DisabledImage")));
			_lblDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblDescription.Appearance.Font")));
			_lblDescription.Appearance.FontSizeDelta = ((int)(resources.GetObject("_lblDescription.Appearance.FontSizeDelta")));
			_lblDescription.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_lblDescription.Appearance.FontStyleDelta")));
			_lblDescription.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_lblDescription.Appearance.GradientMode")));
			_lblDescription.Appearance.HoverImage = ((System.Drawing.Image)(resources.GetObject("_lblDescription.Appearance.HoverImage")));
			_lblDescription.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("_lblDescription.Appearance.Image")));
			_lblDescription.Appearance.PressedImage = ((System.Drawing.Image)(resources.GetObject("_lblDescription.Appearance.PressedImage")));
			_hlpProvider.SetHelpKeyword(_lblDescription, resources.GetString("_lblDescription.HelpKeyword"));
			_hlpProvider.SetHelpNavigator(_lblDescription, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblDescription.HelpNavigator"))));
			_hlpProvider.SetHelpString(_lblDescription, resources.GetString("_lblDescription.HelpString"));
			_hlpProvider.SetShowHelp(_lblDescription, ((bool)(resources.GetObject("_lblDescription.ShowHelp"))));
			// 
			// _lblTitle
			// 
			resources.ApplyResources(_lblTitle, "_lblTitle");
			_lblTitle.Appearance.DisabledImage = ((System.Drawing.Image)(resources.GetObject("_lblTitle.Appearance.DisabledImage")));
			_lblTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblTitle.Appearance.Font")));
			_lblTitle.Appearance.FontSizeDelta = ((int)(resources.GetObject("_lblTitle.Appearance.FontSizeDelta")));
			_lblTitle.Appearance.FontStyleDelta = ((System.Drawing.FontStyle)(resources.GetObject("_lblTitle.Appearance.FontStyleDelta")));
			_lblTitle.Appearance.GradientMode = ((System.Drawing.Drawing2D.LinearGradientMode)(resources.GetObject("_lblTitle.Appearance.GradientMode")));
			_lblTitle.Appearance.HoverImage = ((System.Drawing.Image)(resources.GetObject("_lblTitle.Appearance.HoverImage")));
			_lblTitle.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("_lblTitle.Appearance.Image")));
			_lblTitle.Appearance.PressedImage = ((System.Drawing.Image)(resources.GetObject("_lblTitle.Appearance.PressedImage")));
			_hlpProvider.SetHelpKeyword(_lblTitle, resources.GetString("_lblTitle.HelpKeyword"));
			_hlpProvider.SetHelpNavigator(_lblTitle, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblTitle.HelpNavigator"))));
			_hlpProvider.SetHelpString(_lblTitle, resources.GetString("_lblTitle.HelpString"));
			_hlpProvider.SetShowHelp(_lblTitle, ((bool)(resources.GetObject("_lblTitle.ShowHelp"))));
			// 
			// _hlpProvider
			// 
			resources.ApplyResources(_hlpProvider, "_hlpProvider");
			// 
			// _pbDownload
			// 
			resources.ApplyResources(_pbDownload, "_pbDownload");
			_hlpProvider.SetHelpKeyword(_pbDownload, resources.GetString("_pbDownload.HelpKeyword"));
			_hlpProvider.SetHelpNavigator(_pbDownload, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_pbDownload.HelpNavigator"))));
			_hlpProvider.SetHelpString(_pbDownload, resources.GetString("_pbDownload.HelpString"));
			_pbDownload.Name = "_pbDownload";
			_pbDownload.Properties.AccessibleDescription = resources.GetString("_pbDownload.Properties.AccessibleDescription");
			_pbDownload.Properties.AccessibleName = resources.GetString("_pbDownload.Properties.AccessibleName");
			_pbDownload.Properties.AutoHeight = ((bool)(resources.GetObject("_pbDownload.Properties.AutoHeight")));
			_pbDownload.Properties.LookAndFeel.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.False;
			_pbDownload.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			_pbDownload.Properties.ShowTitle = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			ControlBox = false;
			Controls.Add(_pbDownload);
			_hlpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			_hlpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			_hlpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			Name = "DownloadProgressForm";
			_hlpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			Load += OnFormLoad;
			Shown += OnFormShown;
			Controls.SetChildIndex(_pbDownload, 0);
			((System.ComponentModel.ISupportInitialize)(_pbDownload.Properties)).EndInit();
			ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Its Text carries the progress readout, and ShowTitle in InitializeComponent makes that
		/// text visible.
		/// </summary>
		private DevExpress.XtraEditors.MarqueeProgressBarControl _pbDownload;
		#endregion
	}
}
