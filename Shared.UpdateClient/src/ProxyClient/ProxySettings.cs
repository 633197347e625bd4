using System.Net;

namespace Shared.ProxyClient.XML
{
	/// <summary>
	/// Builds web requests that go through the system's proxy with the user's credentials.
	/// </summary>
	public class ProxySettings
	{
		private static readonly ProxySettings Instance = new ProxySettings();

		public static ProxySettings GetInstance()
		{
			return Instance;
		}

		public WebRequest GetWebRequest(string strUrl)
		{
			WebRequest request = WebRequest.Create(strUrl);
			request.Proxy = WebRequest.DefaultWebProxy;
			request.UseDefaultCredentials = true;
			return request;
		}
	}
}
