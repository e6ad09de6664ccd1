using System;
using System.Collections.Specialized;
using System.Xml;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// The compression module's settings read from its web.config section:
	/// &lt;httpCompress preferredAlgorithm="gzip" compressionLevel="high"&gt;
	///   &lt;excludedMimeTypes&gt;&lt;add type="image/png"/&gt;&lt;/excludedMimeTypes&gt;
	///   &lt;excludedPaths&gt;&lt;add path="NoCompress.aspx"/&gt;&lt;/excludedPaths&gt;
	/// &lt;/httpCompress&gt;
	/// Missing or unknown values leave Deflate and Normal.
	/// </summary>
	public class HttpCompressionModuleSettings
	{
		CompressionTypes _preferredAlgorithm = CompressionTypes.Deflate;
		CompressionLevels _compressionLevel = CompressionLevels.Normal;
		StringCollection _excludedMimeTypes = new StringCollection();
		StringCollection _excludedPaths = new StringCollection();

		public HttpCompressionModuleSettings(XmlNode configSection)
		{
			if (configSection == null || configSection.Attributes == null)
				return;

			XmlAttribute algorithm = configSection.Attributes["preferredAlgorithm"];
			if (algorithm != null && Enum.IsDefined(typeof(CompressionTypes), toEnumName(typeof(CompressionTypes), algorithm.Value)))
				_preferredAlgorithm = (CompressionTypes)Enum.Parse(typeof(CompressionTypes), algorithm.Value, true);

			XmlAttribute level = configSection.Attributes["compressionLevel"];
			if (level != null && Enum.IsDefined(typeof(CompressionLevels), toEnumName(typeof(CompressionLevels), level.Value)))
				_compressionLevel = (CompressionLevels)Enum.Parse(typeof(CompressionLevels), level.Value, true);

			readList(configSection.SelectSingleNode("excludedMimeTypes"), "type", _excludedMimeTypes);
			readList(configSection.SelectSingleNode("excludedPaths"), "path", _excludedPaths);
		}

		public CompressionTypes PreferredAlgorithm
		{
			get { return _preferredAlgorithm; }
		}

		public CompressionLevels CompressionLevel
		{
			get { return _compressionLevel; }
		}

		public bool IsExcludedMimeType(string mimeType)
		{
			return mimeType != null && _excludedMimeTypes.Contains(mimeType.ToLowerInvariant());
		}

		public bool IsExcludedPath(string relativePath)
		{
			return relativePath != null && _excludedPaths.Contains(relativePath.ToLowerInvariant());
		}

		static string toEnumName(Type enumType, string value)
		{
			foreach (string name in Enum.GetNames(enumType))
				if (string.Equals(name, value, StringComparison.OrdinalIgnoreCase))
					return name;
			return value;
		}

		static void readList(XmlNode listNode, string attributeName, StringCollection list)
		{
			if (listNode == null)
				return;
			foreach (XmlNode node in listNode.ChildNodes)
			{
				XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[attributeName];
				if (attribute == null)
					continue;
				if (node.Name == "add")
					list.Add(attribute.Value.ToLowerInvariant());
				else if (node.Name == "remove")
					list.Remove(attribute.Value.ToLowerInvariant());
			}
		}
	}
}
