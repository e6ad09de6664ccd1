/*
 * Attribute for fields that stores one name string, given to its constructor, and exposes it
 * through OldName. A field can carry it more than once, and it is inherited.
 */
using global::System;

namespace Sollavo.Util.Serialization
{
	[AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = true, Inherited = true)] 
	public sealed class DeserializationOldNameAttribute : Attribute 
		{ 
			private string oldName;

			public DeserializationOldNameAttribute(string oldName)
			{
				this.oldName = oldName;
			}

			public string OldName
			{
				get { return oldName; }
			}
		} 
}
