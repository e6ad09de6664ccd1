using System;
using Sollavo.Util.Locking;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Sollavo.Util.Enums
{
    /// <summary>
    /// Case-insensitive lookup from member name to value, built once for each enum type.
    /// </summary>
    public class EnumParser<T>
        where T : struct
    {
        /// <summary>
        /// A static field in a generic class is separate for each T, so every enum gets its own
        /// map.
        /// </summary>
        private static Dictionary<string, T> s_mapping;

        /// <summary>
        /// The map is built under a lock on the enum Type. The second null check stops a thread
        /// that waited on the lock from building it again.
        /// </summary>
        private static void checkMapping()
        {
            if (s_mapping == null)
            {
                Type enumType = typeof(T);
                Lock.getLock(enumType);
                try
                {
                    if (s_mapping == null)
                    {
                        // Case is ignored, so "red" and "Red" both resolve. An enum with names
                        // that differ only by case makes Add throw.
                        Dictionary<string, T> mapping = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
                        foreach (object enumValue in Enum.GetValues(enumType))
                        {
                            mapping.Add(enumValue.ToString(), (T)enumValue);
                        }
                        System.Threading.Volatile.Write(ref s_mapping, mapping);
                    }
                }
                finally
                {
                    Lock.releaseLock(enumType);
                }
            }
        }

        /// <summary>
        /// Convert from specified string to a Enum value.
        /// </summary>
        /// <param name="value">String that represents an enum value.</param>
        /// <returns>Enum value.</returns>
        public static T Parse(string value)
        {
            checkMapping();
            // Accepts only member names, not numbers. An unknown name throws KeyNotFoundException.
            return s_mapping[value];
        }

        /// <summary>
        /// Convert from specified string to a Enum value.
        /// </summary>
        /// <param name="value">String that represents an enum value.</param>
        /// <param name="enumValue">Enum type.</param>
        /// <returns>True if the value was parsed successfully.</returns>
        public static bool TryParse(string value, out T enumValue)
        {
            checkMapping();
            // Returns false and default(T) for an unknown name.
            return s_mapping.TryGetValue(value, out enumValue);
        }
    }


    /// <summary>
    /// Provides some useful extensions to the Enum class family.
    /// </summary>
    [Serializable()]
    public static class EnumUtil
    {    
        #region Enum type to description
        /// <summary>
        /// Get the description of an enumerated type.
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        public static string GetEnumDesc(Enum enumValue)
        {
            Type type = enumValue.GetType();
            FieldInfo fi = type.GetField(enumValue.ToString());
            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            try
            {
                if (attributes.Length > 0)
                {
                    if (attributes.Length == 1)
                    {
                        return attributes[0].Description;
                    }

                    // navigate through all attributes and return the default description
                    else
                    {
                        // Picks the attribute with the lowest ordinal at or below -1. Example:
                        // ordinals -1 and 2 pick -1; ordinals 1 and 2 pick none, and the name is
                        // returned.
                        int ordinal = -1;           // we allow -1 to only have one instance - this way if someone calls 
                                                    // GetEnumDesc() when they should have supplied an ordinal (and only have one description),
                                                    // it will still return the correct description.
                        DescriptionAttribute defaultAttrib = null;
                        foreach (System.ComponentModel.DescriptionAttribute attrib in attributes)
                        {
                            DescriptionAttribute myattrib = (DescriptionAttribute)attrib;
                            if (myattrib.Ordinal <= ordinal)
                            {
                                defaultAttrib = myattrib;
                                ordinal = myattrib.Ordinal;
                            }
                        }
                        if (defaultAttrib != null)
                        {
                            return defaultAttrib.Description;
                        }
                    }
                }
            }
            catch
            {
            }
            // The member name is the fallback when no description applies.
            return enumValue.ToString();
        }

        /// <summary>
        /// A single description is returned whatever its ordinal. With several, only an exact
        /// ordinal match counts.
        /// </summary>
        public static string GetEnumDesc(Enum enumValue, int ordinal)
        {
            Type type = enumValue.GetType();
            FieldInfo fi = type.GetField(enumValue.ToString());
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            try
            {
                if (attributes.Length > 0)
                {
                    if (attributes.Length == 1)
                    {
                        return attributes[0].Description;
                    }

                    // navigate through all attributes and return the default description
                    else
                    {
                        foreach (DescriptionAttribute attrib in attributes)
                        {
                            if (attrib.Ordinal == ordinal)
                            {
                                return attrib.Description;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return enumValue.ToString();
        }
        #endregion

        /// <summary>
        /// Get the corresponding enumerated type for a description.
        /// </summary>
        /// <typeparam name="T">The target enum type.</typeparam>
        /// <param name="description">The description of the enumerated type.</param>
        /// <returns></returns>
        public static T GetEnumValue<T>(string description)
            where T : struct
        {
            Type type = typeof(T);
            // The struct constraint allows non-enum structs, so this rejects them at run time.
            if (type.BaseType != typeof(System.Enum))
            {
                throw new ArgumentException("T must be of type System.Enum");
            }

            // Linear scan with a case-sensitive match. Values are visited in ascending order, and
            // the first match wins.
            foreach (object r in Enum.GetValues(type))
            {
                if (GetEnumDesc((Enum)r).Equals(description))
                {
                    return (T)r;
                }
            }

            // No match returns the zero value, which cannot be told apart from a real match on
            // zero.
            return default(T); 
        }

        /// <summary>
        /// Get the corresponding enumerated type for a description.
        /// </summary>
        /// <typeparam name="T">The target enum type.</typeparam>
        /// <param name="description">The description of the enumerated type.</param>
        /// <param name="ordinal">The ordinal of the description - used to return different 
        /// descriptions for the same enumerated type for different applications.
        /// This also means that an enumerated type can actually have multiple descriptions</param>
        /// <returns></returns>
        public static T GetEnumValue<T>(string description, int ordinal)
            where T : struct
        {
            Type type = typeof(T);
            if (type.BaseType != typeof(System.Enum))
            {
                throw new ArgumentException("T must be of type System.Enum");
            }

            foreach (object r in Enum.GetValues(type))
            {
                if (GetEnumDesc((Enum)r, ordinal).Equals(description))
                {
                    return (T)r;
                }
            }

            return default(T); 
        }
    }

    /// <summary>
    /// Specify a description (when used for a enum will override obscurred values, and an ordinal,
    /// which allows for multiple calls. Usually the ordinal refers to the SourceApplication.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private int m_ordinal;

        public override string Description
        {
            get 
            {
                return base.Description;
            }
        }

        /// <summary>
        /// Without an ordinal the description gets -1, the default that GetEnumDesc(Enum) picks.
        /// </summary>
        public DescriptionAttribute(string description) : this(description, -1) {}

        public DescriptionAttribute(string description, int ordinal) : base(description)
        {
            m_ordinal = ordinal;
        }

        public int Ordinal
        {
            get
            {
                return m_ordinal;
            }
        }
    }
}
