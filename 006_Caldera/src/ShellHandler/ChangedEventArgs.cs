/*
 * Serializable event arguments that hand one set of login details to handlers.
 */
using System;

namespace Caldera.ShellHandler
{
	[Serializable]
	public class ChangedEventArgs : EventArgs
	{
		public ChangedEventArgs(ILoginDetails loginDetails)
		{
			this.LoginDetails = loginDetails;
		}

		/// <summary>
		/// The setter is private, so the details are fixed once the arguments are built.
		/// </summary>
		public ILoginDetails LoginDetails { get; private set; }
	}
}
