/*
 * Builds filters from single conditions with double and string comparators and combines them with
 * And, Or and Not.
 */
using System;
using Sollavo.Util.Filter;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class FilterTests
	{
		[Fact]
		public void CombinedFiltersSelectValues()
		{
			// band keeps 10 < v <= 50, with "50" given as text and compared as a number. The Or
			// adds anything failing v >= 0. So −1, 10.5 and 50 pass, while 0, 10 and 50.1 fail.
			IFilter band = new FilterAnd(new FilterCondition(10, DoubleComparator.DoubleGreaterThan), new FilterCondition("50", DoubleComparator.DoubleLessThanOrEquals));
			IFilter filter = new FilterOr(band, new FilterNot(new FilterCondition(0, new DoubleComparator(Comparison.GreaterThanOrEquals))));
			Assert.Equal(new[] { -1.0, 10.5, 50.0 }, Array.FindAll(new[] { -1.0, 0, 10, 10.5, 50, 50.1 }, v => filter.contains(v)));

			// Like finds "WIND" inside "Northwind" only when case is ignored. A null value equals
			// "". With LessThan, "a" is below "b".
			Assert.True(new FilterCondition("WIND", StringComparator.CaseInsensitiveLike).contains("Northwind"));
			Assert.False(new FilterCondition("WIND", StringComparator.CaseSensitiveLike).contains("Northwind"));
			Assert.True(new FilterCondition("abc", StringComparator.CaseInsensitiveEquals).contains("ABC"));
			Assert.True(new FilterCondition("b", new StringComparator(Comparison.LessThan, false)).contains("a"));
			Assert.True(new FilterCondition("", StringComparator.CaseSensitiveEquals).contains(null));
			Assert.False(new FilterCondition(1, DoubleComparator.DoubleEquals).contains(1.5));
		}
	}
}
