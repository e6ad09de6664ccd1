/*
 * Starts a pyftpdlib server on a free loopback port over a temporary folder, then checks FTPClient
 * against it. StartServer must finish before any client is built, because the port it picks goes
 * into every client address. Each test kills the server in a finally block, so it is stopped even
 * when an assertion fails. The first test covers login, listing, download and upload; the second
 * moves a 4 MB file while another client reconnects on a separate task.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Util.FTP;
using Xunit;

namespace Enterprise.Tests.P005
{
	/// <summary>
	/// FTPClient against an FTP server on loopback: Debian's python3-pyftpdlib (apt-get install
	/// python3-pyftpdlib), started here on a free port over a temporary folder.
	/// </summary>
	public class FtpTests
	{
		/// <summary>
		/// The same path appears in the error message, so a missing interpreter or module is
		/// reported by name.
		/// </summary>
		const string Python = "/usr/bin/python3";

		static Process StartServer(string root, out int port)
		{
			// Binding to port 0 lets the OS choose a free port; the listener is stopped at once so
			// pyftpdlib can bind that port itself.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo start = new ProcessStartInfo(Python,
				"-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + root + "\" -w -u feed -P secret");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			Process server = Process.Start(start);
			// Redirected output is read into empty handlers so the server's pipes never fill up
			// and stall it.
			server.OutputDataReceived += delegate { };
			server.ErrorDataReceived += delegate { };
			server.BeginOutputReadLine();
			server.BeginErrorReadLine();
			// Polls for up to 200 × 50 ms, about 10 seconds, and gives up early if the server
			// process has exited.
			for (int i = 0; i < 200 && !server.HasExited; i++)
			{
				try
				{
					// A connect that succeeds means the server is listening; the probe connection
					// is closed immediately.
					using (new TcpClient("127.0.0.1", port)) { }
					return server;
				}
				catch (SocketException)
				{
					Thread.Sleep(50);
				}
			}
			server.Dispose();
			throw new InvalidOperationException("No FTP server: install python3-pyftpdlib (Debian) so that " + Python + " -m pyftpdlib runs");
		}

		[Fact]
		public void FtpClient_LogsIn_Lists_Downloads_AndUploads()
		{
			using (TempDir remote = new TempDir())
			using (TempDir local = new TempDir())
			{
				// Two lines of 8 bytes each, so the file is 16 bytes; both getFileSize and
				// BytesTransferred are checked against that.
				remote.Write("prices.csv", "MSFT,27\nIBM,120\n");
				Directory.CreateDirectory(Path.Combine(remote.Path, "incoming"));
				int port;
				Process server = StartServer(remote.Path, out port);
				try
				{
					FTPClient refused = new FTPClient("127.0.0.1:" + port, "feed", "wrong");
					Assert.False(refused.connect());
					Assert.True(refused.InError);
					// 530 is the FTP reply for a failed login.
					Assert.Contains("530", refused.ErrorMessage);
					// an upload the library refuses to start fails at once
					Assert.False(refused.uploadFile("order.txt", 12));

					FTPClient ftp = new FTPClient("127.0.0.1:" + port, "feed", "secret");
					ftp.LocalFolder = local.Path;
					Assert.True(ftp.connect());
					// The comparison depends on order, so the listing must come back as incoming
					// and then prices.csv.
					Assert.Equal(new[] { "incoming", "prices.csv" }, ((string[])ftp.getFileNames().ToArray(typeof(string))));
					// Upper case still finds the file, so this name match ignores case.
					Assert.True(ftp.fileExists("PRICES.CSV"));
					Assert.Equal(16, ftp.getFileSize("prices.csv"));

					Assert.True(ftp.downloadFile("prices.csv", "copy.csv"));
					Assert.Equal("MSFT,27\nIBM,120\n", File.ReadAllText(Path.Combine(local.Path, "copy.csv")));
					Assert.Equal(16, ftp.BytesTransferred);

					Assert.False(ftp.changeDirectory("missing"));
					Assert.True(ftp.changeDirectory("incoming"));
					local.Write("order.txt", "BUY 100 MSFT");
					// 12 is the length of "BUY 100 MSFT".
					Assert.True(ftp.uploadFile("order.txt", 12));
					Assert.Equal("BUY 100 MSFT", File.ReadAllText(Path.Combine(remote.Path, "incoming", "order.txt")));
					Assert.Contains("order.txt", ftp.getFileNames().ToArray());
					Assert.False(ftp.downloadFile("absent.txt"));
					Assert.True(ftp.InError);
					// the error of the failed download does not fail the next login
					Assert.True(ftp.login());
					Assert.True(ftp.disconnect());
				}
				finally
				{
					// The wait is capped at 5 seconds so a server that will not die cannot hang
					// the test.
					server.Kill();
					server.WaitForExit(5000);
					server.Dispose();
				}
			}
		}

		[Fact]
		public void FtpClient_WaitsForItsOwnEvents_WhileAnotherClientWorks()
		{
			using (TempDir remote = new TempDir())
			using (TempDir local = new TempDir())
			{
				// 4,000,000 zero bytes, large enough that the transfers overlap many of the other
				// client's connects.
				File.WriteAllBytes(Path.Combine(local.Path, "big.bin"), new byte[4000000]);
				int port;
				Process server = StartServer(remote.Path, out port);
				FTPClient other = new FTPClient("127.0.0.1:" + port, "feed", "secret");
				FTPClient ftp = new FTPClient("127.0.0.1:" + port, "feed", "secret");
				ftp.LocalFolder = local.Path;
				ManualResetEventSlim running = new ManualResetEventSlim(), done = new ManualResetEventSlim();
				Task busy = null;
				try
				{
					Assert.True(ftp.connect());
					// the other client's Connected events come every few milliseconds during the transfers
					busy = Task.Run(delegate { while (!done.IsSet) { other.connect(false); running.Set(); } });
					// Waits until the other client has made at least one connect attempt, or 10
					// seconds pass.
					running.Wait(10000);
					Assert.True(ftp.uploadFile("big.bin", 4000000));
					Assert.Equal(4000000, ftp.BytesTransferred);
					Assert.Equal(4000000, new FileInfo(Path.Combine(remote.Path, "big.bin")).Length);
					Assert.True(ftp.downloadFile("big.bin", "copy.bin"));
					Assert.Equal(4000000, new FileInfo(Path.Combine(local.Path, "copy.bin")).Length);
				}
				finally
				{
					// done is set before the wait so the loop ends; busy stays null if the first
					// connect assertion failed before the task started.
					done.Set();
					busy?.Wait();
					server.Kill();
					server.WaitForExit(5000);
					server.Dispose();
				}
			}
		}
	}
}
