using System;
using System.Collections.Generic;
using System.IO;

namespace Enterprise.Tests.P003
{
	/// <summary>
	/// Moves the user's "Caldera Toolkit" and "Add-in Express" folders (My Documents = $HOME under Mono)
	/// aside for a test that creates and deletes them, and puts them back on Dispose.
	/// </summary>
	internal sealed class UserFolders : IDisposable
	{
		public static readonly string Toolkit = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit");
		public static readonly string AddinExpress = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Add-in Express");

		private readonly Dictionary<string, string> m_moved = new Dictionary<string, string>();

		public UserFolders()
		{
			foreach (string folder in new[] { Toolkit, AddinExpress })
			{
				if (Directory.Exists(folder))
				{
					string aside = folder + ".p003-" + Guid.NewGuid().ToString("N");
					Directory.Move(folder, aside);
					m_moved[folder] = aside;
				}
			}
		}

		public void Dispose()
		{
			foreach (string folder in new[] { Toolkit, AddinExpress })
			{
				if (Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
				string aside;
				if (m_moved.TryGetValue(folder, out aside))
				{
					Directory.Move(aside, folder);
				}
			}
		}
	}
}
