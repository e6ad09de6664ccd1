/*
 * Covers two families of enum helpers. The first is Description attributes, read and reversed by
 * EnumUtil, along with name parsing by EnumParser. The second is EnumType and EnumValue, which
 * model a list of allowed values and subsets of it with superset, subset and equality checks,
 * including a type with 70 values.
 */
using System;
using System.Collections.Generic;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Enums;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class EnumTests
	{
		public enum Colour
		{
			/// <summary>
			/// Red carries descriptions at indexes 0 and 1 plus one with no index, which
			/// GetEnumDesc returns when no index is given. Green has none, so its name is returned.
			/// </summary>
			[Description("Bright red", 0)] [Description("Rouge", 1)] [Description("Red")] Red,
			[Description("Deep blue")] Blue,
			Green
		}

		[Fact]
		public void DescriptionsAndParsing()
		{
			Assert.Equal("Red", EnumUtil.GetEnumDesc(Colour.Red));
			Assert.Equal("Rouge", EnumUtil.GetEnumDesc(Colour.Red, 1));
			Assert.Equal("Deep blue", EnumUtil.GetEnumDesc(Colour.Blue));
			Assert.Equal("Green", EnumUtil.GetEnumDesc(Colour.Green));
			// GetEnumValue reverses the lookup, with the index choosing which description to
			// match. DateTime is not an enum and gets ArgumentException.
			Assert.Equal(Colour.Blue, EnumUtil.GetEnumValue<Colour>("Deep blue"));
			Assert.Equal(Colour.Red, EnumUtil.GetEnumValue<Colour>("Bright red", 0));
			Assert.Throws<ArgumentException>(() => EnumUtil.GetEnumValue<DateTime>("x"));

			// "BLUE" matches Blue regardless of case. "1" is Blue's underlying value but is not
			// accepted. An unknown name throws KeyNotFoundException.
			Assert.Equal(Colour.Blue, EnumParser<Colour>.Parse("BLUE"));
			Colour parsed;
			Assert.False(EnumParser<Colour>.TryParse("1", out parsed));
			Assert.Throws<KeyNotFoundException>(() => EnumParser<Colour>.Parse("Purple"));
		}

		[Fact]
		public void EnumValueSets()
		{
			EnumType days = EnumType.getType(new object[] { "Mon", "Tue", "Wed" });
			// An equal list of values returns the same EnumType instance.
			Assert.Same(days, EnumType.getType(new object[] { "Mon", "Tue", "Wed" }));
			EnumValue weekStart = new EnumValue(new object[] { "Mon", "Tue" }, days);
			Assert.True(weekStart.IsSuperSetOf(new EnumValue("Tue", days)));
			Assert.False(weekStart.IsSubSetOf(new EnumValue("Tue", days)));
			Assert.Equal("Mon,Tue", weekStart.ToString());
			// == ignores the order the values were given in: Tue,Mon equals Mon,Tue.
			Assert.True(weekStart == new EnumValue(new object[] { "Tue", "Mon" }, days));
			// A value outside the type's list throws ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => new EnumValue("Sun", days));
			// "Mon" from a one-value type is not a subset of weekStart although the text matches,
			// since the types differ.
			Assert.False(new EnumValue("Mon", EnumType.getType(new object[] { "Mon" })).IsSubSetOf(weekStart));

			// more values than fit a 64-bit mask
			object[] many = new object[70];
			// Seventy values, v0 to v69. v69 lies past position 63, so these checks pass only if
			// set operations reach beyond the first 64 values.
			for (int i = 0; i < many.Length; i++) many[i] = "v" + i;
			EnumType wide = EnumType.getType(many);
			EnumValue high = new EnumValue(new object[] { "v1", "v69" }, wide);
			Assert.True(high.IsSuperSetOf(new EnumValue("v69", wide)));
			Assert.False(new EnumValue("v69", wide).IsSuperSetOf(high));
			Assert.Equal(new object[] { "v1", "v69" }, high.Values);
			Assert.False(high == new EnumValue("v1", wide));
		}
	}
}
