/*
 * Sends serialized commands over TCP on the loopback address to local applications, starting the
 * target first when needed. Desktop commands deploy the desktop application and then use its port.
 * IM commands start the IM executable only when no port is known and send nothing if none appears.
 * Each message is a length prefix followed by the UTF-8 SOAP text.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Caldera.ShellHandler
{
	public static class ServerUtils
	{
		public static void ExecuteDesktopCommand(Caldera.Desktop.Client.ShellHandler.SocketCommandBase command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			try
			{
				// ensure the desktop app is up and running
				DeploymentForm.DeployApplication(CalderaApplication.Desktop, IntPtr.Zero, false);

				SendCommand(command, SharedUtils.GetDesktopPort());
			}
			catch (ApplicationException e)
			{
				MessageBox.Show(e.Message, "Caldera ShellHandler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		public static void ExecuteIMCommand(Caldera.Desktop.Client.ShellHandler.SocketCommandBase command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			int port = SharedUtils.GetIMPort();
			// Port 0 triggers one start attempt; a port still not above 0 afterwards sends
			// nothing.
			if (port == 0)
			{
				StartIM();
				// let it try again
				port = SharedUtils.GetIMPort();
			}

			if (port > 0)
			{
				SendCommand(command, port);
			}
		}

		private static void SendCommand(Caldera.Desktop.Client.ShellHandler.SocketCommandBase command, int port)
		{
			// The connection is made outside the try, so a refused connection throws to the
			// caller; only write failures are swallowed.
			using (TcpClient client = new TcpClient("127.0.0.1", port))
			{
				try
				{
					NetworkStream stream = client.GetStream();
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						byte[] b = new UTF8Encoding().GetBytes(SharedUtils.SerializeToSoap(command));

						// BinaryWriter writes the length as a 4-byte little-endian int, e.g. a
						// 300-byte SOAP text goes out as 304 bytes.
						writer.Write(b.Length);
						writer.Write(b);
						writer.Flush();
					}
				}
				catch (Exception)
				{
				}
			}
		}

		public static void StartIM()
		{
			StartApplicationFromTheSameDeployment(CalderaApplication.IM, "Caldera.IM.exe");
		}

		/// <summary>
		/// Starts the executable from this process's base directory with the launcher arguments
		/// plus the sync root name and app, then waits on the named manual-reset event through
		/// SharedUtils.WaitToStart.
		/// </summary>
		private static void StartApplicationFromTheSameDeployment(CalderaApplication app, string executable)
		{
			string startupSyncName = SharedUtils.StartupSyncName;
			using (EventWaitHandle startupSyncRoot = new EventWaitHandle(false, EventResetMode.ManualReset, startupSyncName))
			{
				string[] parameters = AppDomain.CurrentDomain.GetData("launcher:arguments") as string[];
				if (parameters == null)
				{
					// With no stored launcher arguments, the new process gets only the two added
					// ones.
					parameters = new string[0];
				}

				Arguments newParameters = new Arguments(parameters);
				newParameters[Arguments.SyncRootName] = startupSyncName;
				newParameters[Arguments.App] = app.ToString();

				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
				startInfo.FileName = string.Format(@"{0}\{1}", AppDomain.CurrentDomain.BaseDirectory, executable);
				startInfo.Arguments = newParameters.ToCommandLine();
				startInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;

				System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo);

				SharedUtils.WaitToStart(process, startupSyncRoot);
			}
		}
	}
}
