using System.Xml.Serialization;

namespace Shared.UpdateClient.XML.CompactUpdateReques
{
	/// <summary>
	/// The update request: which product, version and build asks, and the installation's id.
	/// </summary>
	[XmlRoot(Namespace = CompactUpdateRequest.Namespace)]
	public class CompactUpdateRequest
	{
		public const string Namespace = "http://www.renrodor.de/COMPACT_UPDATE_REQUEST";

		public string ProductId { get; set; }
		public string ProductVersion { get; set; }
		public short ProductBuild { get; set; }
		public string UUID { get; set; }
	}
}

namespace Shared.UpdateClient.XML.CompactUpdateRespons
{
	/// <summary>
	/// The answer to an update request: the new version and where to get it.
	/// </summary>
	[XmlRoot(Namespace = CompactUpdateResponse.Namespace)]
	public class CompactUpdateResponse
	{
		public const string Namespace = "http://www.renrodor.de/COMPACT_UPDATE_RESPONSE";

		public string ProductVersion { get; set; }
		public short ProductBuild { get; set; }
		public string DownloadUrl { get; set; }
		public string WebsiteUrl { get; set; }
	}
}

namespace Shared.UpdateClient.XML
{
	using Shared.UpdateClient.XML.CompactUpdateReques;
	using Shared.UpdateClient.XML.CompactUpdateRespons;

	public class CompactUpdateRequestSerializer : XmlSerializer
	{
		public CompactUpdateRequestSerializer() : base(typeof(CompactUpdateRequest))
		{
		}
	}

	public class CompactUpdateResponseSerializer : XmlSerializer
	{
		public CompactUpdateResponseSerializer() : base(typeof(CompactUpdateResponse))
		{
		}
	}
}
