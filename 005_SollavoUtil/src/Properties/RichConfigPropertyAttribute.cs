using System;

namespace Sollavo.Util.Properties
{
	/// <summary>
	/// Marks a property that a configuration editor shows, with the text it shows for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RichConfigPropertyAttribute : Attribute
	{
		private string m_displayName;

		public RichConfigPropertyAttribute(string displayName)
		{
			m_displayName = displayName;
		}

		public string DisplayName
		{
			get { return m_displayName; }
		}
	}
}
