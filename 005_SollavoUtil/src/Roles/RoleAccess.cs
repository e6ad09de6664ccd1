/*
 * Root of the role tree. It holds the top-level containers from XML and finds an item by qualified
 * name, trying each container in array order and returning the first match. A null or empty name
 * returns null without searching.
 */
using global::System;
using System.Xml.Serialization;

namespace Sollavo.Util.Roles
{
	[Serializable]
	public class RoleAccess
	{
		/// <summary>
		/// RoleAccessCache uses this separator to join a page name and a control name into one
		/// qualified name.
		/// </summary>
		public const char QUALIFIER = '/';

		private ContainerItem[] m_containerItems;

		[XmlElement("ContainerItem")]
		public ContainerItem[] ContainerItems
		{
			get { return m_containerItems; }

			set { m_containerItems = value; }
		}

		public BaseRoleItem Find(string qualifiedName)
		{
			BaseRoleItem item = null;
			if( ! String.IsNullOrEmpty(qualifiedName) ) {
				foreach (ContainerItem containerItem in m_containerItems)
				{
					item = containerItem.Find(qualifiedName);
					if( item != null ) {
						break;
					}
				}
			}
			return item;
		}

	}
}
