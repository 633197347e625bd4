/*
 * Shows a download in a progress dialog by copying a source stream into a destination stream in
 * 4096-byte chunks. After each chunk it reports the destination's position as the progress value.
 * When the total length is known, it first switches the bar to a continuous range of 0 to that
 * length.
 */
using System.Windows.Forms;
using Shared.Core;

namespace Shared.UI.Forms
{
	public class DownloadProgressForm : ProgressForm
	{
		public DownloadProgressForm(string strTitle, ProgressBarStyle style,
		                            bool bCloseButton)
			: base(strTitle, style, bCloseButton)
		{
			
		}

		public DownloadProgressForm(string strTitle, ProgressBarStyle style,
		                            int iMinimum, int iMaximum,
		                            bool bCloseButton)
			: base(strTitle, style, iMinimum, iMaximum, bCloseButton)
		{
			
		}

		public void Download(System.IO.Stream streamDL, int iResponseContentLength,
			System.IO.Stream save)
		{
			CopyStream(streamDL, iResponseContentLength, save);
		}

		protected void CopyStream(System.IO.Stream src, int iResponseContentLength,
			System.IO.Stream dest)
		{
			byte[] buf = new byte[4096];

			// A negative length means the length is unknown. A seekable source can supply it
			// instead. A length that is still not positive leaves the bar's style and range as
			// they were.
			if(iResponseContentLength < 0 && src.CanSeek)
				iResponseContentLength = (int)src.Length;

			if(iResponseContentLength > 0)
				ChangeProgressbar(ProgressBarStyle.Continuous, 0,
					iResponseContentLength);

			while(true)
			{
				int r = src.Read(buf, 0, buf.Length);
				// A read returning zero marks the end of the source. Stop is only called when a
				// determinate range was set above.
				if(r <= 0)
				{
					if(iResponseContentLength > 0) Stop();
					break;
				}

				dest.Write(buf, 0, r);
				
				SetProgress((int)dest.Position);
			}
		}
	}
}
