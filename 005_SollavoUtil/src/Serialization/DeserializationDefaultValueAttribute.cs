/*
 * Attribute for fields that stores one value, given to its constructor, and exposes it through
 * DefaultValue. A field can carry it more than once, and it is inherited.
 */
using global::System;

namespace Sollavo.Util.Serialization
{
	[AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = true, Inherited = true)] 
	public sealed class DeserializationDefaultValueAttribute : Attribute 
		{ 
			private object defaultValue;

			public DeserializationDefaultValueAttribute(object defaultValue)
			{
				this.defaultValue = defaultValue;
			}

			public object DefaultValue
			{
				get { return defaultValue; }
			}
		} 
}
