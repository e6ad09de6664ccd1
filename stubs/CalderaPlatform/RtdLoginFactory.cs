// Stand-in for the Caldera platform's sign-in (RtdLoginFactory of the Caldera libraries, not in this
// repository). There is no login dialog and no platform service here: the user is signed in when the file
// %LOCALAPPDATA%\Caldera\logindetails.xml (Mono: $XDG_DATA_HOME or ~/.local/share, then Caldera/logindetails.xml)
// holds LoginDetails as written by SharedUtils.Serialize; without that file the login is refused (null).
// The details last returned are kept for the whole process (every factory in it shares them).
using System;
using System.Collections.Generic;
using System.IO;

namespace Caldera.ShellHandler
{
	public class RtdLoginFactory : IDisposable
	{
		private static readonly object s_lock = new object();
		private static readonly List<RtdLoginFactory> s_factories = new List<RtdLoginFactory>();
		private static LoginDetails s_lastKnownLoginDetails;
		private static string s_lastKnownXml;

		/// <summary>
		/// Raised on every factory of the process when the signed-in details change; null after a logout.
		/// </summary>
		public event EventHandler<ChangedEventArgs> Changed;

		public RtdLoginFactory()
		{
			lock (s_lock)
			{
				s_factories.Add(this);
			}
		}

		private static string LoginDetailsFile
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Caldera", "logindetails.xml"); }
		}

		public ILoginDetails LastKnownLoginDetails
		{
			get
			{
				lock (s_lock)
				{
					return s_lastKnownLoginDetails;
				}
			}
		}

		/// <summary>
		/// Reads the signed-in user's details from LoginDetailsFile; null (refused) when there is none.
		/// No login window is shown, so hWnd (its owner) and interactive change nothing here.
		/// </summary>
		public ILoginDetails Login(CalderaApplication app, IntPtr hWnd, bool interactive = false)
		{
			string xml = null;
			LoginDetails loginDetails = null;
			if (File.Exists(LoginDetailsFile))
			{
				xml = File.ReadAllText(LoginDetailsFile);
				loginDetails = (LoginDetails)SharedUtils.Deserialize(xml, typeof(LoginDetails));
			}
			SetLoginState(loginDetails, xml);
			return LastKnownLoginDetails;
		}

		/// <summary>
		/// Forgets the kept details (the file stays: the next Login signs in again).
		/// </summary>
		public void ResetLoginState()
		{
			SetLoginState(null, null);
		}

		public void Dispose()
		{
			lock (s_lock)
			{
				s_factories.Remove(this);
			}
		}

		private static void SetLoginState(LoginDetails loginDetails, string xml)
		{
			RtdLoginFactory[] factories;
			lock (s_lock)
			{
				if (xml == s_lastKnownXml)
				{
					return;
				}
				s_lastKnownLoginDetails = loginDetails;
				s_lastKnownXml = xml;
				factories = s_factories.ToArray();
			}

			ChangedEventArgs e = new ChangedEventArgs(loginDetails);
			foreach (RtdLoginFactory f in factories)
			{
				EventHandler<ChangedEventArgs> handler = f.Changed;
				if (handler != null)
				{
					handler(f, e);
				}
			}
		}
	}
}
