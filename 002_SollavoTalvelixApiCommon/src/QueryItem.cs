/*
 * Describes one item in a query by a list of type/value identifiers and the fields requested for
 * it, along with the separator characters used to build keys. getIdentifierKey flattens the
 * identifiers into an upper-cased key, and getFields joins the field names. Clear empties the
 * fields, with their dates, and the identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sollavo.TalvelixApiCommon
{
    public class QueryItem : QueryObject
    {
        #region constants
        public const char TYPE_VALUE_SEPARATOR = ':';
        public const char IDENTIFIER_SEPARATOR = '|';
        public const char FIELD_SEPARATOR = ',';
        public const char TYPE_VALUE_LIST_BEGIN_ELEMENT = '{';
        public const char TYPE_VALUE_LIST_END_ELEMENT = '}';

        #endregion

        #region members
        List<ItemIdentifier> m_identifiers = new List<ItemIdentifier>();
        List<QueryField> m_fields = new List<QueryField>();
        #endregion        

        #region constructor

        public QueryItem()
        {
        }

        #endregion

        #region properties

        public List<ItemIdentifier> Identifiers
        {
            get { return m_identifiers; }
            set { m_identifiers = value; }
        }

        public List<QueryField> Fields
        {
            get { return m_fields; }
            set { m_fields = value; }
        }

        #endregion

        #region methods
        public string getIdentifierKey() { return getIdentifierKey(null); }
        /// <summary>
        /// Types are matched against typesToIgnore without regard to case, and the null passed by
        /// the no-argument overload skips nothing. Identifiers id:x1 and Code:y2 give
        /// "ID:X1|CODE:Y2", or "ID:X1" when "CODE" is ignored; an empty list gives an empty string.
        /// </summary>
        public string getIdentifierKey(params string[] typesToIgnore)
        {
            StringBuilder identifier = new StringBuilder();
            bool firstId = true;
            foreach (ItemIdentifier id in Identifiers)
            {
                if (typesToIgnore == null || !typesToIgnore.Contains(id.Type, StringComparer.OrdinalIgnoreCase))
                {
                    // firstId flips only once an identifier is appended, so skipping the first
                    // identifier leaves no leading separator.
                    if (!firstId)
                    {
                        identifier.Append(IDENTIFIER_SEPARATOR);
                    }
                    identifier.Append(id.Type.ToUpper());
                    identifier.Append(TYPE_VALUE_SEPARATOR);
                    identifier.Append(id.Value.ToUpper());
                    firstId = false;
                }
            }

            return identifier.ToString();
        }

        /// <summary>
        /// Field names are joined with '|', so fields A and B give "A|B"; modifiers and filters are
        /// left out.
        /// </summary>
        public string getFields()
        {
            StringBuilder identifier = new StringBuilder();
            bool firstField = true;
            foreach (QueryField field in Fields)
            {
                if (!firstField)
                {
                    identifier.Append(IDENTIFIER_SEPARATOR);
                }
                identifier.Append(field.Name);
                firstField = false;
            }

            return identifier.ToString();
        }

        public void Clear()
        {
            // clear the fields/dates first
            foreach (QueryField field in m_fields)
            {
                field.Clear();
            }
            m_fields.Clear();
            m_identifiers.Clear();
        }

        #endregion
    }
}
