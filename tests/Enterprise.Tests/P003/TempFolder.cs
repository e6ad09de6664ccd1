using System;
using System.IO;

namespace Enterprise.Tests.P003
{
	/// <summary>
	/// A fresh folder under the temp path, deleted on Dispose.
	/// </summary>
	internal sealed class TempFolder : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p003_" + Guid.NewGuid().ToString("N"));

		public TempFolder()
		{
			Directory.CreateDirectory(Path);
		}

		public void Dispose()
		{
			try { Directory.Delete(Path, true); } catch { }
		}
	}
}
