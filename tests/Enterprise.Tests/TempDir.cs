/*
 * Creates a uniquely named folder under the system temp path, writes named text files into it, and
 * deletes the folder with its contents on Dispose.
 */
using System;
using System.IO;

namespace Enterprise.Tests
{
	/// <summary>A temporary folder removed on Dispose.</summary>
	sealed class TempDir : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tests_" + Guid.NewGuid().ToString("N"));

		public TempDir() { Directory.CreateDirectory(Path); }

		public string Write(string name, string text)
		{
			string file = System.IO.Path.Combine(Path, name);
			File.WriteAllText(file, text);
			return file;
		}

		public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
	}
}
