/*
 * Exception with only a message; FTPClient throws it when a response wait times out.
 */
using System;

namespace Sollavo.Util.FTP
{
	public class FTPException : Exception
	{
		public FTPException(string message) : base(message) {}
	}
}
