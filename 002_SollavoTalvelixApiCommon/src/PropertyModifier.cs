/*
 * Describes a named modifier with display text, a description, an optional integer range and a set
 * of allowed values, and can copy itself. The allowed values live in a dictionary keyed by the
 * value itself; the serializer ignores that dictionary and instead reads and writes it through
 * repeated AvailableValue elements.
 */
using Sollavo.Util.Properties;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Sollavo.TalvelixApiCommon
{
  public class PropertyModifier : BaseElement
  {
    private string m_name;
    private string m_displayName;
    private string m_description;
    /// <summary>
    /// -1 marks an unset bound; IsRanged treats any negative bound as unset.
    /// </summary>
    private int m_rangeMin = -1;
    private int m_rangeMax = -1;
    private Dictionary<string, string> m_availableValues = new Dictionary<string, string>();

    #region constructor
    public PropertyModifier()
    {
    }


    /// <summary>
    /// Clone this object
    /// </summary>
    public PropertyModifier Clone()
    {
      // Copies the name, text, range, version, product and parent, and fills the copy's own new
      // dictionary, so adding values to the copy leaves this one unchanged; the copy points at the
      // same parent.
      PropertyModifier pm = new PropertyModifier();
      pm.Name = this.m_name;
      pm.DisplayName = this.m_displayName;
      pm.Description = this.m_description;
      pm.RangeMax = this.m_rangeMax;
      pm.RangeMin = this.m_rangeMin;
      pm.VersionAltered = this.m_versionAltered;
      pm.VersionIntroduced = this.m_versionIntroduced;
      pm.Product = this.m_product;
      pm.Parent = this.m_parent;
      foreach (var item in this.m_availableValues)
      {
        pm.AvailableValues.Add(item.Key, item.Value);
      }
      return pm;
    }
    #endregion


    #region properties
    [XmlAttribute("Name")]
    public string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        m_name = value;
      }
    }

    public string DisplayName
    {
      get
      {
        return m_displayName;
      }
      set
      {
        m_displayName = value;
      }
    }

    public string Description
    {
      get
      {
        return m_description;
      }
      set
      {
        m_description = value;
      }
    }

    [XmlAttribute("RangeMax")]
    public int RangeMax
    {
      get
      {
        return m_rangeMax;
      }
      set
      {
        m_rangeMax = value;
      }
    }

    [XmlAttribute("RangeMin")]
    public int RangeMin
    {
      get
      {
        return m_rangeMin;
      }
      set
      {
        m_rangeMin = value;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool IsRanged
    {
      get
      {
        // True only when both bounds are set and the maximum is strictly above the minimum: 0 and
        // 5 gives true, 3 and 3 gives false, -1 and 5 gives false.
        return (m_rangeMin > -1) && (m_rangeMax > -1) && (m_rangeMax > m_rangeMin);
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<string, string> AvailableValues
    {
      get
      {
        return m_availableValues;
      }
      set
      {
        m_availableValues = value;
      }
    }

    [System.Xml.Serialization.XmlElement("AvailableValue")]
    public string[] ListAvailableValues
    {
      get
      {
        // Values come out in the dictionary's enumeration order.
        string[] ret = new string[m_availableValues.Count];

        int i = 0;
        foreach (string s in m_availableValues.Values)
        {
          ret[i] = s;
          i++;
        }
        return ret;
      }
      set
      {
        // Each string becomes both key and value, so a repeated string in the input makes Add
        // throw; null leaves the dictionary empty.
        m_availableValues = new Dictionary<string, string>();

        if (value != null)
        {
          foreach (string s in value)
          {
            m_availableValues.Add(s, s);
          }
        }
      }
    }
    #endregion
  }
}
