using Xunit;

namespace Enterprise.Tests.P012
{
	public class QueueTests
	{
		[Fact]
		public void Placeholder() { Assert.NotNull(typeof(NSpring.Collections.Queue)); }
	}
}
