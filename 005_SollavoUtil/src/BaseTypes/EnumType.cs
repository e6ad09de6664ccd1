using System;
using System.Collections;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Represents an emumeration as a general purpose type, rather than embedding
    /// enumeration type details into other types.
    /// </summary>
    [Serializable]
    public class EnumType
    {
        /// <summary>
        /// Cache of distinct value lists, searched with the value-based == operator. getType
        /// returns the first cached instance whose values are equal in the same order.
        /// </summary>
        private static ArrayList s_enumTypes = new ArrayList();

        private ArrayList m_enumValues = new ArrayList();

        #region Constructors

        private EnumType(object[] enumValues)
        {
            if (enumValues == null || enumValues.Length == 0)
                throw new ArgumentException("Invalid argument", "enumValues");

            // Every value must be a string. Any other type makes the foreach cast throw
            // InvalidCastException.
            foreach (string s in enumValues)
                m_enumValues.Add(s);
        }
        #endregion Constructors

        #region Public methods

        /// <summary>
        /// The set of valid values for the enumeration
        /// </summary>
        public object[] Values
        {
            get
            {
                return m_enumValues.ToArray();
            }
        }

        /// <summary>
        /// number of possible values in the enumeration 
        /// </summary>
        public int Count
        {
            get
            {
                return m_enumValues.Count;
            }
        }

        /// <summary>
        /// convert a value to its index (thus ordinal)
        /// </summary>
        /// <param name="enumValue">Enum String Value (must be in this Enum)</param>
        /// <returns> The index of the value in this enum (if present)</returns>
        public int ToIndex(object enumValue)
        {
            // Values are matched by ToString, so an enum member and its name map to the same
            // index. Null throws NullReferenceException here, before the range check.
            int idx = m_enumValues.IndexOf(enumValue.ToString());
            if (idx < 0)
                throw new ArgumentOutOfRangeException(enumValue.ToString(), "Value not in this enum type");
            return idx;
        }

        /// <summary>
        /// Get the string value from the specified index
        /// </summary>
        public object FromIndex(int index)
        {
            // Valid indexes run from 0 to Count-1. Anything outside that throws
            // IndexOutOfRangeException, not ArgumentOutOfRangeException.
            if (index < 0 || index > m_enumValues.Count - 1)
                throw new IndexOutOfRangeException("Index " + index + " is out of range");
            return m_enumValues[index];
        }


        /// <summary/>
        public bool IsValidValue(object value)
        {
            return (m_enumValues.IndexOf(value.ToString()) >= 0);
        }

        ///<summary/>
        public bool IsValidValue(object[] values)
        {
            foreach (object obj in values)
            {
                if (!IsValidValue(obj))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tests an object for equality with this instance
        /// </summary>
        /// <param name="other">the object to test</param>
        /// <returns>true if the specified object is an EnumType with the same values as this</returns>
        public override bool Equals(object other)
        {
            // Equality compares the value lists in order. The hash below, however, is the list
            // reference's identity hash, so equal instances that are not the same object usually
            // hash differently.
            return other != null && other.GetType() == GetType() && this == (EnumType)other;
        }

        /// <summary/>
        public override int GetHashCode()
        {
            return m_enumValues.GetHashCode();
        }
        #endregion Public methods

        #region Static methods

        /// <summary/>
        public static EnumType getType(object[] enumValues)
        {
            // A candidate is built first so it can be looked up by value. Equal lists therefore
            // share one instance, and EnumValue's reference comparison of types usually succeeds.
            EnumType newObj = new EnumType(enumValues);
            int idx = s_enumTypes.IndexOf(newObj);
            if (idx >= 0)
                newObj = (EnumType)s_enumTypes[idx];
            else
                s_enumTypes.Add(newObj);
            return newObj;
        }



        /// <summary>
        /// Static equality test.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>true if all the values in both enum types are equal</returns>
        public static bool operator ==(EnumType lhs, EnumType rhs)
        {
            // Two nulls are equal, and null against a value is not. The casts to object avoid
            // calling this operator recursively.
            if ((object)lhs == null || (object)rhs == null)
                return (object)lhs == null && (object)rhs == null;

            if (lhs.m_enumValues.Count != rhs.m_enumValues.Count)
                return false;

            for (int i = 0; i < lhs.m_enumValues.Count; i++)
            {
                // The comparison is ordinal and depends on order. The same values in a different
                // order make a different type, and they index differently too.
                if (((string)lhs.m_enumValues[i]) != ((string)rhs.m_enumValues[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Static inequality test.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>false if all the values in both enum types are equal</returns>
        public static bool operator !=(EnumType lhs, EnumType rhs)
        {
            return !(lhs == rhs);
        }
        #endregion Static methods
    }
}
