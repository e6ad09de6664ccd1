/*
 * Serializable socket command that carries a single red string, set through the constructor or the
 * Red property.
 */
using System;

namespace Caldera.Desktop.Client.ShellHandler
{
	[Serializable]
	public class SocketOpenRedCommand : SocketCommandBase
	{
		string red;

		public SocketOpenRedCommand()
		{
		}

		public SocketOpenRedCommand(string red)
		{
			this.red = red;
		}

		public string Red
		{
			get { return red; }
			set { red = value; }
		}

	}
}
