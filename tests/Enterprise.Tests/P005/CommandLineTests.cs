/*
 * Tests the command-line helpers. One test checks argument parsing and wildcard matching. The
 * other launches a child shell through ExecutableRunner and receives its standard output and error
 * line by line in ListLogger instances.
 */
using System;
using System.Collections.Generic;
using NSpring.Logging;
using Sollavo.Util.CommandLine;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class CommandLineTests
	{
		/// <summary>
		/// Logger subclass that keeps each written event's message in Lines, with buffering turned
		/// off in the constructor, so the assertions after runExecutable can read the list
		/// directly.
		/// </summary>
		class ListLogger : Logger
		{
			public readonly List<string> Lines = new List<string>();
			public ListLogger() { IsBufferingEnabled = false; }
			protected override void Write(Event _event) { Lines.Add(_event.Message); }
		}

		[Fact]
		public void ArgumentsAndWildcards()
		{
			// The first "-a" wins ("1", not "2"), and a bare switch reads as "true". Quotes around
			// a value are dropped. Only the first '=' splits key from value, so "-x=y=z" gives
			// "y=z". A word with no switch prefix ("stray") is not stored as a key.
			Arguments args = new Arguments(new[] { "-a", "1", "--flag", "/name:\"Quoted Value\"", "-x=y=z", "stray", "-a", "2", "/last" });
			Assert.Equal("1", args["a"]);
			Assert.Equal("true", args["flag"]);
			Assert.Equal("Quoted Value", args["name"]);
			Assert.Equal("y=z", args["x"]);
			Assert.Equal("true", args["last"]);
			Assert.Null(args["stray"]);

			// '*' spans any run of characters and '?' exactly one. "abc.txt.bak" fails because the
			// match must reach the end of the name. "a+b.tt" fails because ".t?t" needs three
			// characters after the dot, and "tt" has two.
			Wildcard wildcard = new Wildcard("a*.t?t");
			Assert.Matches(wildcard, "abc.txt");
			Assert.DoesNotMatch(wildcard, "abc.txt.bak");
			Assert.DoesNotMatch(wildcard, "a+b.tt");
		}

		[Fact]
		public void RunsLocalProgramAndCollectsOutput()
		{
			ListLogger output = new ListLogger(), errors = new ListLogger();
			// The shell prints two lines to output and one to error, then exits with 3.
			// runExecutable returns false for the non-zero code, and the error text is both kept
			// in Error and passed to the errors logger.
			ExecutableRunner runner = new ExecutableRunner("/bin", "sh", output, errors, "-c \"echo out1; echo out2; echo bad >&2; exit 3\"");
			Assert.False(runner.runExecutable());
			Assert.Equal(3, runner.ExitCode);
			Assert.Equal("bad", runner.Error.Trim());
			Assert.Equal(new[] { "out1", "out2" }, output.Lines);
			Assert.Equal("bad", Assert.Single(errors.Lines).Trim());

			// a child that fills the error pipe before it ends its output still finishes
			ExecutableRunner noisy = new ExecutableRunner("/bin", "sh", null, null, "-c \"head -c 100000 /dev/zero >&2; echo done\"");
			// Wait returns false if the run takes longer than 20000 ms, so a hang becomes an
			// assertion failure; all 100000 error bytes must be captured in Error.
			Assert.True(System.Threading.Tasks.Task.Run(() => noisy.runExecutable()).Wait(20000));
			Assert.Equal(100000, noisy.Error.Length);

			// Exit code 0 makes runExecutable return true; null loggers are accepted here, as in
			// the noisy case.
			ExecutableRunner ok = new ExecutableRunner("/bin", "sh", null, null, "-c \"exit 0\"");
			Assert.True(ok.runExecutable());
			Assert.Equal(0, ok.ExitCode);
		}
	}
}
