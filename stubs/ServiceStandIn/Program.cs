// STAND-IN for the vendor's update and feedback services, which cannot be reached from here.
// A small HttpListener program on this machine:
//   POST /Services/UpdateService.ashx    answers a CompactUpdateRequest: 200 with a
//                                        CompactUpdateResponse when the offered version is newer,
//                                        else 204 without a body
//   GET  /download/<file name>           serves the offered download
//   POST /Services/FeedbackService.ashx  keeps a CompactFeedbackMessage as a file; 400 without a
//                                        message
// Start: mono ServiceStandIn.exe --port 8731 [--version 1.1.0 --build 3 --download FILE]
//        [--feedback DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Shared.FeedbackClient.XML;
using Shared.UpdateClient.XML;
using Shared.UpdateClient.XML.CompactUpdateReques;
using Shared.UpdateClient.XML.CompactUpdateRespons;

namespace ServiceStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var options = new Dictionary<string, string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
				options[args[i].TrimStart('-')] = args[i + 1];
			string port;
			if (!options.TryGetValue("port", out port))
			{
				Console.Error.WriteLine("usage: ServiceStandIn --port N [--version V --build B --download FILE] [--feedback DIR]");
				return 2;
			}

			var listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/");
			listener.Start();
			Console.WriteLine("listening on http://localhost:" + port + "/");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context, options);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		private static void Answer(HttpListenerContext context, Dictionary<string, string> options)
		{
			string path = context.Request.Url.AbsolutePath;
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url);
			if (path.EndsWith("/UpdateService.ashx", StringComparison.OrdinalIgnoreCase))
				AnswerUpdate(context, options);
			else if (path.EndsWith("/FeedbackService.ashx", StringComparison.OrdinalIgnoreCase))
				KeepFeedback(context, options);
			else if (path.StartsWith("/download/") && options.ContainsKey("download")
			         && Path.GetFileName(options["download"]) == Uri.UnescapeDataString(path.Substring("/download/".Length)))
			{
				byte[] data = File.ReadAllBytes(options["download"]);
				context.Response.ContentLength64 = data.Length;
				context.Response.OutputStream.Write(data, 0, data.Length);
			}
			else
				context.Response.StatusCode = 404;
		}

		private static void AnswerUpdate(HttpListenerContext context, Dictionary<string, string> options)
		{
			var request = (CompactUpdateRequest)new CompactUpdateRequestSerializer().Deserialize(context.Request.InputStream);
			string version;
			if (!options.TryGetValue("version", out version) || !IsNewer(version, Build(options), request))
			{
				context.Response.StatusCode = 204;
				return;
			}
			string baseUrl = "http://localhost:" + context.Request.Url.Port + "/";
			var response = new CompactUpdateResponse
			{
				ProductVersion = version,
				ProductBuild = Build(options),
				DownloadUrl = options.ContainsKey("download") ? baseUrl + "download/" + Uri.EscapeDataString(Path.GetFileName(options["download"])) : null,
				WebsiteUrl = baseUrl
			};
			context.Response.ContentType = "text/xml";
			new CompactUpdateResponseSerializer().Serialize(context.Response.OutputStream, response);
		}

		private static short Build(Dictionary<string, string> options)
		{
			string build;
			return options.TryGetValue("build", out build) ? short.Parse(build) : (short)0;
		}

		private static bool IsNewer(string version, short build, CompactUpdateRequest request)
		{
			int cmp = new Version(version).CompareTo(new Version(request.ProductVersion));
			return cmp > 0 || (cmp == 0 && build > request.ProductBuild);
		}

		private static void KeepFeedback(HttpListenerContext context, Dictionary<string, string> options)
		{
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var message = (CompactFeedbackMessage)new XmlSerializer(typeof(CompactFeedbackMessage)).Deserialize(new StringReader(body));
			string dir;
			if (string.IsNullOrWhiteSpace(message.Message) || !options.TryGetValue("feedback", out dir))
			{
				context.Response.StatusCode = 400;
				return;
			}
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "feedback-" + DateTime.Now.Ticks + ".xml"), body);
		}
	}
}
