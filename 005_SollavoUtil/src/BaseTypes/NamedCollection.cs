using System;
using System.Collections.Generic;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// List of named items with a look-up by name; serialises as a plain list.
    /// </summary>
    public class NamedCollection<T> : List<T> where T : INamed
    {
        /// <summary>
        /// Returns the first item with the given name (case-insensitive), or null when there is none.
        /// </summary>
        public T Find(string name)
        {
            foreach (T item in this)
            {
                if (item != null && string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return default(T);
        }
    }
}
