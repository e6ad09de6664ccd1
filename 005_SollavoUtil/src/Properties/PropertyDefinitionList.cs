using System;
using System.Collections.Generic;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// The site-level property definitions; serialises as a plain list of its items.
    /// </summary>
    [Serializable()]
    public class PropertyDefinitionList<T> : List<T> where T : PropertyDefinition
    {
        public PropertyDefinitionList()
        {
        }

        /// <summary>
        /// Returns the definition with the given name (case-insensitive), or null when there is none.
        /// </summary>
        public T Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (T definition in this)
            {
                if (definition != null && string.Equals(definition.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return definition;
                }
            }
            return null;
        }

        public IEnumerable<T> Definitions
        {
            get { return this; }
        }
    }
}
