using System;
using System.Xml.Serialization;

using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon {
  /// <summary>
  /// The Base class for a Query Object
  /// </summary>
  public abstract class QueryObject {

    #region members

    /// <summary>
    /// Created lazily by Errors so HasErrors and ErrorCodes can tell "never touched" from "empty".
    /// </summary>
    private ApiErrorList m_errors;

    #endregion
    #region constructor

    public QueryObject() {
    }

    #endregion
    #region properties

    /// <summary>
    /// The list of API errors. If empty, then no errors are present.
    /// </summary>
    [XmlIgnore]
    public ApiErrorList Errors {
      get {
        if (m_errors == null) {
          m_errors = new ApiErrorList();
        }

        return m_errors;
      }
      set {
        m_errors = value;
      }
    }

    /// <summary>
    /// Gets if a particular object has any API Errors
    /// </summary>
    [XmlIgnore]
    public bool HasErrors {
      get {
        // Reads the field directly so the check does not create an empty list.
        return m_errors != null && m_errors.Count > 0;
      }
    }


    /// <summary>
    /// Gets the error codes as a comma seperated string
    /// </summary>
    [XmlAttribute("ErrorCodes")]
    public string ErrorCodes {
      get {
        // Null when there are no errors, so the ErrorCodes attribute is omitted on serialisation.
        string errors = null;
        if (m_errors != null && m_errors.Count > 0) {
          errors = m_errors.ToString();
        }

        return errors;
      }
      set {
        // A null value clears the list; any other text is parsed by ApiErrorList.FromString.
        if (value == null) {
          m_errors = null;
        } else {
          m_errors = ApiErrorList.FromString(value);
        }
      }
    }

    #endregion

  }
}
