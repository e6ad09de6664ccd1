/*
 * Holds a type and value pair that XML serialization reads and writes as the Type and Value
 * attributes of one element; both are plain strings with no checks, null until set.
 */
using System.Xml.Serialization;
namespace Sollavo.TalvelixApiCommon {
  public class ItemIdentifier {
    
    #region memebers

    private string m_type;
    private string m_value;

    #endregion
    #region constructor
    
    public ItemIdentifier() {
    }
    
    #endregion
    #region properties
    [XmlAttribute("Type")]
    public string Type {
      get {
        return m_type;
      }
      set {
        m_type = value;
      }
    }

    [XmlAttribute("Value")]
    public string Value {
      get {
        return m_value;
      }
      set {
        m_value = value;
      }
    }
    #endregion
  }
}
