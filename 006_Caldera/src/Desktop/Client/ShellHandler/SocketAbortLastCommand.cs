/*
 * Serializable command types exchanged over a local socket; the base class rebuilds a command from
 * the bytes a sender wrote.
 */
using System;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Soap;
using System.Net.Sockets;
using System.Text;

namespace Caldera.Desktop.Client.ShellHandler
{
	[Serializable]
	public abstract class SocketCommandBase
	{
		public static SocketCommandBase GetCommand(byte[] buffer)
		{
			// The as cast returns null when the SOAP payload decodes to some other type.
			SocketCommandBase c = Caldera.ShellHandler.SharedUtils.DeserializeFromSoap(new UTF8Encoding().GetString(buffer)) as SocketCommandBase;
			return c;
		}
	}

	[Serializable]
	public class SocketAbortLastCommand : SocketCommandBase
	{
		public SocketAbortLastCommand()
		{
		}
	}
}
