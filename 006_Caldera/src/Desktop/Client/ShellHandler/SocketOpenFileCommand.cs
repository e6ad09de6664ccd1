/*
 * Serializable socket command that carries a single file name, set through the constructor or the
 * FileName property.
 */
using System;

namespace Caldera.Desktop.Client.ShellHandler
{
	[Serializable]
	public class SocketOpenFileCommand : SocketCommandBase
	{
		string fileName;

		public SocketOpenFileCommand()
		{
		}

		public SocketOpenFileCommand(string fileName)
		{
			this.fileName = fileName;
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

	}
}
