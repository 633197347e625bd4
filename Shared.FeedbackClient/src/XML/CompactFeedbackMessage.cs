using System.Xml.Serialization;
using Shared.Assembly;

namespace Shared.FeedbackClient.XML
{
	/// <summary>
	/// A feedback message: the product, what the user wrote, the error if any, and the system.
	/// </summary>
	[XmlRoot(Namespace = Namespace)]
	public class CompactFeedbackMessage
	{
		public const string Namespace = "http://www.renrodor.de/COMPACT_FEEDBACK_MESSAGE";

		public string Product { get; set; }
		public string Version { get; set; }
		public int Revision { get; set; }
		public bool ServerFeedback { get; set; }
		public string Email { get; set; }
		public string Message { get; set; }
		public string Exception { get; set; }
		public SystemInformation SystemInformation { get; set; }
	}
}
