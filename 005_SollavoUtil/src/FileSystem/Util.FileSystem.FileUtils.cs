using System;
using System.Runtime.InteropServices;

namespace Sollavo.Util.FileSystem {
	public class FileUtils {
		private static readonly string DEFAULT_ENCODING = "Default";
		public FileUtils() {
		}
		private const long ERROR_SHARING_VIOLATION = 0x20;
		private const long ERROR_LOCK_VIOLATION = 0x21;
		private const long ERROR_HANDLE_DISK_FULL = 0x27;
		private const long ERROR_DISK_FULL = 0x70;


		/// <param name="exceptionRetryFunc">arg0 is exception and arg1 is the number of attempts in addition to the first attempt</param>
		public static void Retry(System.Action expression, System.Func<Exception, int, bool> exceptionRetryFunc) {
			var attemptCount = 0;
			while (true) {
				try {
					expression();
				} catch (Exception ex) {
					attemptCount++;
					var retry = exceptionRetryFunc(ex, attemptCount);
					if (!retry) {
						// Rethrows the original exception with its stack trace intact.
						throw;
					}
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Check whether file can be deleted
		/// </summary>
		/// <param name="filePath">Full path to the file</param>
		/// <param name="removeReadOnlyAttribute">Set it to true to remove read-only attribute</param>
		/// <returns>True if we can delete file</returns>
		public static bool CanDeleteFile(string filePath, bool removeReadOnlyAttribute = false) {
			return CanDeleteFile(new System.IO.FileInfo(filePath), removeReadOnlyAttribute);
		}

		/// <summary>
		/// Check whether file can be deleted
		/// </summary>
		/// <param name="fileInfo">File info object for the file you want to test deletion</param>
		/// <param name="removeReadOnlyAttribute">Set it to true to remove read-only attribute</param>
		/// <returns>True if we can delete file</returns>
		public static bool CanDeleteFile(System.IO.FileInfo fileInfo, bool removeReadOnlyAttribute = false) {
			// The read-only attribute is cleared before the open is tried, so it stays cleared
			// even when the method then returns false.
			var canDelete = true;

			System.IO.FileStream stream = null;
			try {
				if (fileInfo.IsReadOnly) {
					if (removeReadOnlyAttribute) {
						fileInfo.IsReadOnly = false;
					} else {
						canDelete = false;
					}
				}

				if (canDelete) {
					// An exclusive read/write open stands in for deletability. Any exception,
					// including a missing file or denied access, yields false.
					stream = System.IO.File.Open(fileInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
				}
			} catch (Exception) {
				canDelete = false;
			} finally {
				if (stream != null) {
					stream.Close();
				}
			}
			return canDelete;
		}

		public static bool IsFileLocked(string filePath) {
			var isLocked = false;

			System.IO.FileStream stream = null;
			try {
				stream = System.IO.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
			} catch (System.IO.IOException ex) {
				// Only sharing and lock violations count as locked. Other IO errors, such as a
				// missing file, are rethrown.
				isLocked = IsFileLockedException(ex);
				if (!isLocked) {
					throw;
				}
			} finally {
				if (stream != null) {
					stream.Close();
				}
			}

			return isLocked;
		}

		public static bool IsFileLockedException(Exception exception) {
			// Keeps the low 16 bits of the HRESULT, which hold the Win32 code, e.g. 0x80070020
			// gives 0x20.
			var errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
			return errorCode == ERROR_SHARING_VIOLATION || errorCode == ERROR_LOCK_VIOLATION;
		}

		public static bool isOutOfDiskSpaceException(Exception exception) {
			var errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
			return errorCode == ERROR_HANDLE_DISK_FULL || errorCode == ERROR_DISK_FULL;
		}

		/// <summary>
		/// Null or empty input returns null. "Default" gives Encoding.Default, a numeric string is
		/// a code page such as "65001", and anything else is an encoding name. Unknown values
		/// throw.
		/// </summary>
		public static System.Text.Encoding getEncoding(string inputEncodingString) {
			System.Text.Encoding encoding = null;
			if (!string.IsNullOrEmpty(inputEncodingString)) {
				if (inputEncodingString.Equals(DEFAULT_ENCODING)) {
					encoding = System.Text.Encoding.Default;
				} else {
					int iInputEncodingValue;
					bool numeric = int.TryParse(inputEncodingString, out iInputEncodingValue);
					if (numeric) {
						encoding = System.Text.Encoding.GetEncoding(iInputEncodingValue);
					} else {
						encoding = System.Text.Encoding.GetEncoding(inputEncodingString);
					}

				}
			}
			return encoding;
		}
	}
}
