/*
 * Holds one suppressed message as an integer ID and a stored dialog result. Both are written as
 * XML attributes, so a list of them can be saved inside Preferences.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.TalvelixClientCommon.DataModel
{
	[Serializable()]
	public class Message
	{
		public Message()
		{
		}

		public Message(Int32 id, Int32 dialogResult)
		{
			this.m_id = id;
			this.m_dialogResult = dialogResult;
		}
		
		private int m_id = 0;
		[XmlAttribute("id")]
		public int ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		private int m_dialogResult = 0;
		[XmlAttribute("dialogResult")]
		public int DialogResult
		{
			get { return m_dialogResult; }
			set { m_dialogResult = value; }
		}
	}
}
