/*
 * Keeps identifiers in a dictionary keyed by Name with case-sensitive matching, and exposes them
 * to XML as an array of Identifier elements. Assigning that array discards the current contents
 * and rebuilds the dictionary through Add.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon.DataModel
{
	[XmlInclude(typeof(ApiIdentifier))]	
	public class ApiIdentifierList
	{
		private Dictionary<string, ApiIdentifier> m_items = new Dictionary<string, ApiIdentifier>();

		public ApiIdentifierList()
		{
		}

		public void Add( ApiIdentifier identifier )
		{
			// A second identifier with the same Name, or one with a null Name, throws from
			// Dictionary.Add; the Identifiers setter passes that on.
			m_items.Add( identifier.Name, identifier );
		}

		public ApiIdentifier Find(string name)
		{
			if( m_items.ContainsKey( name ) )
			{
				return m_items[name];
			}
			return null;
		}

		public void Clear()
		{
			m_items.Clear();
		}

		public bool Remove( ApiIdentifier identifier )
		{
			try
			{
				// Removal is by Name; a null identifier or null Name throws here and is turned
				// into false.
				return m_items.Remove( identifier.Name );
			}
			catch
			{
				return false;
			}
		}

		[XmlElement(ElementName = "Identifier")]
		public ApiIdentifier[] Identifiers
		{
			get
			{
				ApiIdentifier[] r = new ApiIdentifier[ m_items.Count ];

				int cnt = 0;
				foreach( ApiIdentifier s in m_items.Values )
				{
					r[ cnt++ ] = s;
				}

				return r;
			}
			set
			{
				m_items = new Dictionary<string, ApiIdentifier>();
				if( value != null )
				{
					for( int i = 0; i < value.Length; i++ )
					{
						Add( value[ i ] );
					}
				}
			}
		}
		[XmlIgnore()]
		public System.Collections.Generic.ICollection<ApiIdentifier> Values
		{
			get
			{
				return m_items.Values;
			}
		}
	}
}
