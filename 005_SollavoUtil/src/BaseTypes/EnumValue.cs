using System;
using System.Text;
using System.Collections;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Represents the state of an enum which can take multiple state at once.
    /// Even if the EnumType originates from an enum a string representation is used.
    /// They can be combined AND optionally convert themselves into a list of values.
    /// The long form enum value concept is used.
    /// 
    /// Will support an arbitrary number of possible states.
    /// </summary>
    [Serializable]
    public class EnumValue
    {
        private EnumType m_enumType;

        /// <summary>
        /// A type with 64 or fewer values stores its set as bits in this ulong, with bit i standing
        /// for the value at index i. Larger types use the BitArray instead.
        /// </summary>
        private ulong m_internalValue = 0;

        private BitArray m_internalValueArray = null;

        #region Constructors

        ///<summary/>
        public EnumValue(object enumValue, EnumType enumType)
            : this(new object[] { enumValue }, enumType)
        {
        }
        ///<summary/>
        public EnumValue(object[] enumValues, EnumType enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");
            if (enumValues == null)
                throw new ArgumentNullException("enumValues");
            // A ulong holds 64 bits. For example, a type with 70 values gets a 70-bit BitArray,
            // and m_internalValue then stays 0.
            if (enumType.Count > sizeof(ulong) * 8)
            {
                m_internalValueArray = new BitArray(enumType.Count);
            }

            m_enumType = enumType;

            if (enumValues != null)
            {
                UInt64 one = 1;
                foreach (object o in enumValues)
                {
                    // Throws if the value is not in the type. Duplicates are harmless because they
                    // set the same bit again. An empty array gives the empty set.
                    int idx = m_enumType.ToIndex(o);
                    if (m_internalValueArray != null)
                        m_internalValueArray.Set(idx, true);
                    else
                        m_internalValue = (one << idx) | m_internalValue;
                }
            }
        }
        #endregion Constructors

        /// <summary>
        /// Test if the values in this object include all those in the specified object - 
        /// and possibly more.
        /// </summary>
        public bool IsSuperSetOf(EnumValue other)
        {
            // Values of different types are never supersets of each other. This uses EnumType's
            // value-based !=, so equal but separate type instances are still allowed through.
            if (m_enumType != other.m_enumType)
                return false;

            if (m_internalValueArray != null)
            {
                // Clones are taken because And and Not change the BitArray in place. Without them
                // the operands' own state would be corrupted. The result shows which bits are in
                // other but not in this.
                BitArray ba_other = (BitArray)(other.m_internalValueArray.Clone());
                BitArray ba_this = (BitArray)(m_internalValueArray.Clone());
                BitArray answer = ba_other.And(ba_this.Not());
                for (int i = 0; i < answer.Length; i++)
                    if (answer.Get(i))
                        return false;
                return true;
            }
            // Bits set in other but clear here mean other is not a subset. For example, this=0b011
            // and other=0b010 give 0b010 & ~0b011 = 0, so the test is true.
            return ((other.m_internalValue & ~m_internalValue) == 0);
        }

        /// <summary>
        /// Test if the values in the specified object include all those in this object - 
        /// and possibly more.
        /// </summary>
        public bool IsSubSetOf(EnumValue other)
        {
            return other.IsSuperSetOf(this);
        }

        /// <summary>
        /// Tests an object for equality with this instance
        /// </summary>
        /// <param name="other">the object to test</param>
        /// <returns>true if the specified object is an EnumValue representing the same state as this</returns>
        public override bool Equals(object other)
        {
            return other != null && other.GetType() == GetType() && this == (EnumValue)other;
        }

        /// <summary>
        /// Generate a hashcode based on the internal implementation
        /// </summary>
        /// <returns>the hashcode</returns>
        public override int GetHashCode()
        {
            // For types with more than 64 values m_internalValue is always 0, so every value of
            // such a type has the same hash. Equality is still correct.
            return m_internalValue.GetHashCode();
        }

        /// <summary>
        /// Static equality test.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>true if the two objects represent the same stat</returns>
        public static bool operator ==(EnumValue lhs, EnumValue rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
                return true;
            if ((object)lhs == null || (object)rhs == null)
                return (object)lhs == null && (object)rhs == null;
            bool sameEnumType = false;
            // Checking reference equality first avoids comparing the value lists element by
            // element when both sides share the cached type instance.
            if (object.ReferenceEquals(lhs.m_enumType, rhs.m_enumType))
                sameEnumType = true;
            else
                sameEnumType = lhs.m_enumType == rhs.m_enumType;
            if (!sameEnumType)
                return false;

            if (lhs.m_internalValueArray != null)
            {
                // A clone is taken because Xor changes its receiver in place. Any bit left set
                // means the two states differ.
                BitArray ba = (lhs.m_internalValueArray.Clone()) as BitArray;
                BitArray result = ba.Xor(rhs.m_internalValueArray);
                for (int i = 0; i < result.Length; i++)
                    if (result.Get(i))
                        return false;
                return true;
            }
            return (lhs.m_internalValue ^ rhs.m_internalValue) == 0;
        }


        /// <summary>
        /// Static inequality test.
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns>true if object have different state</returns>
        public static bool operator !=(EnumValue lhs, EnumValue rhs)
        {
            return !(lhs == rhs);
        }

        #region Public Properties

        /// <summary>
        /// Gets the associated enum type
        /// </summary>
        public EnumType Type
        {
            get
            {
                return m_enumType;
            }
        }

        /// <summary>
        /// Retrieve value for the internal state as a list (usually just a single value)
        /// </summary>
        public object[] Values
        {
            get
            {
                ArrayList elements = new ArrayList();

                if (m_internalValueArray != null)
                {
                    for (int i = 0; i < m_internalValueArray.Length; ++i)
                    {
                        if(m_internalValueArray.Get(i))
                            elements.Add(m_enumType.FromIndex(i));                            
                    }
                }
                else
                {
                    UInt64 one = 1;
                    // All 64 bit positions are checked. Only bits below the type's Count can be
                    // set, because the constructor sets them from valid indexes.
                    for (int i = 0; i < sizeof(ulong) * 8; i++)
                    {
                        if (((one << i) & m_internalValue) != 0)
                            elements.Add(m_enumType.FromIndex(i));
                    }
                }
                return elements.ToArray();
            }
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent String representation.
        /// </summary>
        /// <returns>A comma separated string of the values of this instance.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            object[] values = Values;
            for (int i = 0; i < values.Length; i++)
            {
                sb.Append(values[i].ToString());
                if (i < values.Length - 1)
                    sb.Append(",");
            }
            return sb.ToString();
        }
        #endregion
    }
}
