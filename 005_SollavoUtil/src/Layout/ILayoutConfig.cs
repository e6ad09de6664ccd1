using System;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// The saved form of a layout.
	/// </summary>
	public interface ILayoutConfig
	{
		string toXml();

		void initialiseFromXml(string xml);

		void copyFrom(ILayoutConfig otherConfig);

		ILayout Layout { get; }
	}
}
