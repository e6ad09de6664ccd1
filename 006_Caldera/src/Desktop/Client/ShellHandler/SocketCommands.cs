/*
 * Defines two serializable command payloads that derive from SocketCommandBase: one carries a
 * byte-array tape with a call delay in milliseconds, a parallel request count, a repeat count and
 * a repeat timeout in minutes, and the other carries an instrument name. Each class has a
 * parameterless constructor and one that fills every field, and each field is exposed through a
 * plain get/set property with no checks on its value.
 */
using System;
using System.Windows.Forms;

namespace Caldera.Desktop.Client.ShellHandler
{
	/// <summary>
	/// With [Serializable], the private fields rather than the properties are what binary
	/// serialization writes and reads back.
	/// </summary>
	[Serializable]
	public class SocketPlayTapeCommand : SocketCommandBase
	{
		/// <summary>
		/// Both the constructor and the setter store the array reference as given, so later changes
		/// the caller makes to that array are seen through Tape.
		/// </summary>
		private byte[] tape;
		private long callDelayMS;
		private Int32 parallelRequests;
		private Int32 repeatCount;
		private Int32 repeatTimeoutMinutes;

		public SocketPlayTapeCommand()
		{
		}

		public SocketPlayTapeCommand(byte[] tape, long callDelayMS, Int32 parallelRequests, Int32 repeatCount, Int32 repeatTimeoutMinutes) : this()
		{
			this.tape = tape;
			this.callDelayMS = callDelayMS;
			this.parallelRequests = parallelRequests;
			this.repeatCount = repeatCount;
			this.repeatTimeoutMinutes = repeatTimeoutMinutes;
		}

		public byte[] Tape
		{
			get { return tape; }
			set { tape = value; }
		}

		public long CallDelayMS
		{
			get { return callDelayMS; }
			set { callDelayMS = value; }
		}

		public int ParallelRequests
		{
			get { return parallelRequests; }
			set { parallelRequests = value; }
		}

		public int RepeatCount
		{
			get { return repeatCount; }
			set { repeatCount = value; }
		}

		public int RepeatTimeoutMinutes
		{
			get { return repeatTimeoutMinutes; }
			set { repeatTimeoutMinutes = value; }
		}
	}

	[Serializable]
	public class SocketRequestForQuoteCommand : SocketCommandBase
	{

		private string instrumentName;

		public SocketRequestForQuoteCommand()
		{
		}

		public SocketRequestForQuoteCommand(string instrumentName)
			: this()
		{
			this.instrumentName = instrumentName;
		}

		public string InstrumentName
		{
			get { return this.instrumentName; }
			set { this.instrumentName = value; }
		}

	}
}
