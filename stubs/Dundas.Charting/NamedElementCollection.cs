// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Collections;
using System.Collections.Generic;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Ordered chart elements, reachable by position or by name (null when no element has the name).
    /// </summary>
    public class NamedElementCollection<T> : IEnumerable<T> where T : ChartNamedElement, new()
    {
        private readonly List<T> m_items = new List<T>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public T this[int index]
        {
            get { return m_items[index]; }
        }

        public T this[string name]
        {
            get { return m_items.Find(delegate(T item) { return item.Name == name; }); }
        }

        public T Add(string name)
        {
            T item = new T();
            item.Name = name;
            m_items.Add(item);
            return item;
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }
}
