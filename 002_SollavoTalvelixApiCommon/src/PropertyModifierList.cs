/*
 * Keeps property modifiers by name, matching names without regard to case, and exposes them to XML
 * serialization as repeated Modifier elements. The Modifiers setter rebuilds the map from the
 * array, so the list holds each name once, and two modifiers whose names differ only in case make
 * Add throw.
 */
using System.Collections.Generic;
using Sollavo.Util.Configuration;
using Sollavo.Util.Properties;
using Sollavo.Util.Serialization;
using System.Xml;
using System;
using System.Xml.Serialization;
namespace Sollavo.TalvelixApiCommon
{
  [XmlInclude(typeof(PropertyModifier))]
  public class PropertyModifierList
  {
    #region ctor

    private Dictionary<string, PropertyModifier> m_items = new Dictionary<string, PropertyModifier>(
      StringComparer.InvariantCultureIgnoreCase);

    public PropertyModifierList()
    {

    }
    #endregion

    #region public members
    public void Add(PropertyModifier modifier)
    {
      // Throws on a null name or on a name already present in any casing; an existing entry is
      // never replaced.
      m_items.Add(modifier.Name, modifier);
    }

    public PropertyModifier Find(string name)
    {
      if (m_items.ContainsKey(name))
      {
        return m_items[name];
      }

      return null;
    }

    public void Clear()
    {
      m_items.Clear();
    }

    public bool Remove(PropertyModifier modifier)
    {
      try
      {
        // Matches by name only, so a different object with the same name is removed; a null
        // modifier or null name is caught and gives false.
        return m_items.Remove(modifier.Name);
      }
      catch
      {

        return false;
      }
    }

    [XmlElement(ElementName = "Modifier")]
    public PropertyModifier[] Modifiers
    {
      get
      {
        PropertyModifier[] ret = new PropertyModifier[m_items.Count];
        int i = 0;

        foreach (PropertyModifier mod in m_items.Values)
        {
          ret[i++] = mod;
        }

        return ret;
      }
      set
      {
        m_items = new Dictionary<string, PropertyModifier>(StringComparer.InvariantCultureIgnoreCase);
        if (value != null)
        {
          for (int i = 0; i < value.Length; i++)
          {
            this.Add(value[i]);
          }
        }
      }
    }

    [XmlIgnore]
    public System.Collections.Generic.ICollection<PropertyModifier> Values
    {
      get { return m_items.Values; }
    }
    #endregion
  }
}
