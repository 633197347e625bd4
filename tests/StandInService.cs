using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs the stand-in update and feedback service on this machine, at the address that the
	/// tests' config names. It offers version 1.0.0 build 1 with a download, and keeps feedback in
	/// a folder of its own.
	/// </summary>
	public class StandInService : IDisposable
	{
		public const int Port = 18731;
		public static readonly string Bin = Path.GetDirectoryName(typeof(StandInService).Assembly.Location);
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
		public string DownloadFile { get { return Path.Combine(Folder, "setup.bin"); } }
		public string FeedbackFolder { get { return Path.Combine(Folder, "feedback"); } }
		private Process _process;

		public StandInService()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllBytes(DownloadFile, new byte[100000]);
			Start();
		}

		public void Start()
		{
			_process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --version 1.0.0 --build 1 --download \"{2}\" --feedback \"{3}\"",
				Path.Combine(Bin, "ServiceStandIn.exe"), Port, DownloadFile, FeedbackFolder)) { UseShellExecute = false, RedirectStandardOutput = true });
			_process.OutputDataReceived += (s, e) => { };
			_process.BeginOutputReadLine();
			Assert.True(UiHelper.WaitFor(() =>
			{
				try { using (new TcpClient("localhost", Port)) return true; }
				catch (SocketException) { return false; }
			}));
		}

		public void Stop()
		{
			_process.Kill();
			_process.WaitForExit();
		}

		public void Dispose()
		{
			Stop();
		}
	}

	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<StandInService>
	{
	}
}
