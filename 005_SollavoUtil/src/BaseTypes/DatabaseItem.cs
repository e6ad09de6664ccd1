/*
 * Base record type holding an integer Id, written to XML as the attribute "ID", and two flags,
 * IsModified and IsNew, that nothing here sets or reads.
 */
using System.Xml.Serialization;

namespace Sollavo.Util.BaseTypes
{
	public class DatabaseItem
	{
		public const int ID_NOT_SET = 0;

		public DatabaseItem()
		{
		}

		[XmlAttribute("ID")]
		public int Id
		{
			get
			{
				return( m_id );
			}
			set
			{
				m_id = value;
			}
		}

		/// <summary>
		/// Both flags are excluded from XML, so a deserialized item starts with them false.
		/// </summary>
		[XmlIgnore]
		public bool IsModified
		{
			get {
				return m_isModified;
			}
			set {
				m_isModified = value;
			}
		}

		[XmlIgnore]
		public bool IsNew
		{
			get {
				return m_isNew;
			}
			set {
				m_isNew = value;
			}
		}

		protected int m_id;
		private bool m_isModified;
		private bool m_isNew;
	}
}
