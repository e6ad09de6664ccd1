/*
 * Serializable socket command that carries one XML string, set through the constructor or the Xml
 * property.
 */
using System;

namespace Caldera.Desktop.Client.ShellHandler
{
	[Serializable]
	public class SocketOpenViewCommand : SocketCommandBase
	{
		string xml;

		public SocketOpenViewCommand()
		{
		}

		public SocketOpenViewCommand(string xml)
		{
			this.xml = xml;
		}

		public string Xml
		{
			get { return xml; }
			set { xml = value; }
		}

	}
}
