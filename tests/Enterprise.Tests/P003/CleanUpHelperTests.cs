using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.TalvelixClientCommon;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class CleanUpHelperTests
	{
		[Fact]
		public void DeletesUserFoldersAndReportsEachStep()
		{
			using (new UserFolders())
			{
				Directory.CreateDirectory(Path.Combine(UserFolders.Toolkit, "sub"));
				File.WriteAllText(Path.Combine(UserFolders.Toolkit, "Preferences.xml"), "<Preferences />");
				Directory.CreateDirectory(UserFolders.AddinExpress);
				File.WriteAllText(Path.Combine(UserFolders.AddinExpress, "adxloader.log"), "log");

				List<string> messages = new List<string>();
				EventHandler<CleanUpHelperEventArgs> handler = (sender, e) => messages.Add(e.Message);
				CleanUpHelper.CleanUpHelperEvent += handler;
				try
				{
					CleanUpHelper.deleteMyDocumentsAddinExpressFolder(false);
					CleanUpHelper.deleteMyDocumentsToolkitFolder(false, true);
					// gone already: reported, nothing thrown
					CleanUpHelper.deleteMyDocumentsToolkitFolder(false, true);
				}
				finally
				{
					CleanUpHelper.CleanUpHelperEvent -= handler;
				}

				Assert.False(Directory.Exists(UserFolders.AddinExpress));
				Assert.False(Directory.Exists(UserFolders.Toolkit));
				Assert.Contains(messages, m => m.StartsWith("Removed folder") && m.Contains("Add-in Express"));
				Assert.Contains(messages, m => m.StartsWith("Removed folder") && m.Contains("Caldera Toolkit"));
				Assert.Contains(messages, m => m.StartsWith("Folder not found") && m.Contains("Caldera Toolkit"));
			}
		}
	}
}
