/*
 * Models a tree of role items, where containers hold control items and nested containers. The
 * array setters link each child to its Parent. QualifiedName joins ancestor names with '/'.
 * Permissions uses the nearest item, this one first, that has a non-empty comma-separated list,
 * and removes duplicate entries. Both values are cached on first read and never reset, so the tree
 * must be fully built before either is read. Find searches depth-first and ignores case.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Roles
{
    public abstract class BaseRoleItem
    {
        #region user defined properties

        protected string m_name;
        protected string m_permissions;
        #endregion

        #region non-xml serialised variables

        /// <summary>
        /// Parent is not serialized. The parent container's array setters fill it in.
        /// </summary>
        protected ContainerItem m_parent;
        protected List<string> m_permissionValues;
        protected string m_qualifiedName;

        #endregion

        protected BaseRoleItem()
        {
        }

        #region non-xml serialised properties

        [XmlIgnore]
        public ContainerItem Parent
        {
            get { return m_parent; }

            set { m_parent = value; }
        }

        #endregion

        #region xml serialised properties

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("Permissions")]
        public string PermissionsForXml
        {
            get { return m_permissions; }

            set { m_permissions = value; }
        }

        #endregion

        [XmlIgnore]
        public string QualifiedName
        {
            get
            {
                // The value is computed once and cached, so renaming or moving an item afterwards
                // leaves the old name.
                if (m_qualifiedName == null)
                {
                    m_qualifiedName = Name;
                    BaseRoleItem parent = Parent;
                    // The walk stops at the first ancestor with an empty name, so that ancestor
                    // and any above it are not included in the path.
                    while (parent != null && !string.IsNullOrEmpty(parent.Name))
                    {
                        // For example, control "Export" in container "Sales" in container
                        // "Reports" gives "Reports/Sales/Export".
                        m_qualifiedName = parent.Name + '/' + m_qualifiedName;
                        parent = parent.Parent;
                    }
                }
                return m_qualifiedName;
            }
        }

        [XmlIgnore]
        public List<string> Permissions
        {
            get
            {
                if (m_permissionValues == null)
                {
                    m_permissionValues = new List<string>();
                    // find the permissions for the closest ancestor

                    string permissions = m_permissions;
                    ContainerItem parent = m_parent;
                    // An item's own non-empty list replaces its ancestors' lists entirely. For
                    // example, a control with no permissions under a container with "A,B" gets A
                    // and B.
                    while (string.IsNullOrEmpty(permissions) && parent != null)
                    {
                        permissions = parent.PermissionsForXml;
                        parent = parent.Parent;
                    }
                    if (!string.IsNullOrEmpty(permissions))
                    {
                        // Split keeps spaces and empty entries, so "A, B" gives "A" and " B".
                        // Duplicates are removed by exact match only.
                        string[] arrayPermissions = permissions.Split(',');
                        foreach (string permission in arrayPermissions)
                        {
                            if (!m_permissionValues.Contains(permission))
                            {
                                m_permissionValues.Add(permission);
                            }
                        }
                    }
                }
                return m_permissionValues;
            }
        }
    }

    /// <summary>
    /// Container consists of one or more objects which can be a control or a container
    /// </summary>
    [global::System.Serializable]
    public class ContainerItem : BaseRoleItem
    {
        private ControlItem[] m_controlItems;
        private ContainerItem[] m_containerItems;

        [XmlElement("ControlItem")]
        public ControlItem[] ControlItems
        {
            get { return m_controlItems; }

            set
            {
                m_controlItems = value;
                if (m_controlItems != null)
                {
                    foreach (ControlItem item in m_controlItems)
                    {
                        // Linking happens only when the whole array is assigned. Replacing one
                        // element inside the array later does not set that element's Parent.
                        item.Parent = this;
                    }
                }
            }
        }

        [XmlElement("ContainerItem")]
        public ContainerItem[] ContainerItems
        {
            get { return m_containerItems; }

            set
            {
                m_containerItems = value;
                if (m_containerItems != null)
                {
                    foreach (ContainerItem item in m_containerItems)
                    {
                        item.Parent = this;
                    }
                }
            }
        }

        public BaseRoleItem Find(string qualifiedName)
        {
            // Uses an invariant, case-insensitive match, so "reports/sales" matches
            // "Reports/Sales".
            if (QualifiedName.Equals(qualifiedName, global::System.StringComparison.InvariantCultureIgnoreCase))
            {
                return this;
            }
            // The search checks this item first, then each nested container depth-first, then this
            // container's own controls. The first match wins.
            if (ContainerItems != null)
            {
                foreach (ContainerItem containerItem in ContainerItems)
                {
                    BaseRoleItem item = containerItem.Find(qualifiedName);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            if (ControlItems != null)
            {
                foreach (ControlItem controlItem in ControlItems)
                {
                    if (controlItem.QualifiedName.Equals(qualifiedName, global::System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return controlItem;
                    }
                }
            }
            // Returns null when nothing in this subtree matches.
            return null;
        }
    }

    /// <summary>
    /// Control item is a single object which is the lowest item in the tree
    /// </summary>
    [global::System.Serializable]
    public class ControlItem : BaseRoleItem
    {
    }
}
