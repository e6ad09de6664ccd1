using System;
using Sollavo.TalvelixClientCommon.DataModel;

namespace Enterprise.Tests.P003
{
	/// <summary>
	/// Points Preferences (Preferences.xml) at a temp folder instead of the user's documents folder,
	/// and back to the default on Dispose.
	/// </summary>
	internal sealed class PreferencesScope : IDisposable
	{
		private readonly TempDir m_folder = new TempDir();

		public PreferencesScope()
		{
			new Preferences().ApplicationDir = m_folder.Path;
		}

		public string Directory
		{
			get { return m_folder.Path; }
		}

		public void Dispose()
		{
			new Preferences().ApplicationDir = null;
			m_folder.Dispose();
		}
	}
}
