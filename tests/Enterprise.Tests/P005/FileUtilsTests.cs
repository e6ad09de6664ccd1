/*
 * Checks FileUtils in four areas. It detects locks while an exclusive handle is open, and checks
 * deletion with and without clearing the read-only flag. It retries through a predicate on the
 * exception and attempt number, and looks up encodings by name or code page.
 */
using System;
using System.IO;
using System.Text;
using Sollavo.Util.FileSystem;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class FileUtilsTests
	{
		[Fact]
		public void LocksRetriesAndEncodings()
		{
			using (TempDir dir = new TempDir())
			{
				string file = dir.Write("data.txt", "x");
				Assert.False(FileUtils.IsFileLocked(file));
				Assert.True(FileUtils.CanDeleteFile(file));
				// FileShare.None makes other opens fail while this handle lives, which
				// IsFileLocked reports and CanDeleteFile respects.
				using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					Assert.True(FileUtils.IsFileLocked(file));
					Assert.False(FileUtils.CanDeleteFile(file));
				}
				Assert.Throws<FileNotFoundException>(() => FileUtils.IsFileLocked(Path.Combine(dir.Path, "none.txt")));

				// A read-only file counts as not deletable unless the second argument is true,
				// which also clears the flag.
				new FileInfo(file).IsReadOnly = true;
				Assert.False(FileUtils.CanDeleteFile(file));
				Assert.True(FileUtils.CanDeleteFile(file, true));
				Assert.False(new FileInfo(file).IsReadOnly);
			}

			int calls = 0;
			// The action fails twice and then succeeds, and the predicate allows attempts below 5,
			// so it ends after 3 calls. In the next case the predicate stops at attempt 2 and the
			// IOException reaches the caller.
			FileUtils.Retry(() => { if (++calls < 3) throw new IOException("busy"); }, (e, attempt) => attempt < 5);
			Assert.Equal(3, calls);
			Assert.Throws<IOException>(() => FileUtils.Retry(() => { throw new IOException("always"); }, (e, attempt) => attempt < 2));

			// A web name, the numeric code page "1252" and "Default" all resolve. "Default"
			// returns the Encoding.Default instance itself, and empty text returns null.
			Assert.Equal(Encoding.UTF8.WebName, FileUtils.getEncoding("utf-8").WebName);
			Assert.Equal(1252, FileUtils.getEncoding("1252").CodePage);
			Assert.Same(Encoding.Default, FileUtils.getEncoding("Default"));
			Assert.Null(FileUtils.getEncoding(""));
		}
	}
}
