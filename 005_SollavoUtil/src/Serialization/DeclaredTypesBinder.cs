using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Sollavo.Util.Serialization
{
    /// <summary>
    /// Lets the binary formatter build only the root type and the types that its serialized fields
    /// declare, recursively, which are the types a file saved from the root type holds. A file that
    /// names any other type is refused before that type is built.
    /// </summary>
    internal class DeclaredTypesBinder : SerializationBinder
    {
        private HashSet<Type> m_allowedTypes = new HashSet<Type>();

        public DeclaredTypesBinder(Type rootType)
        {
            addType(rootType);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            string assemblySimpleName = new AssemblyName(assemblyName).Name;
            foreach (Type type in m_allowedTypes)
            {
                if (type.FullName == typeName && type.Assembly.GetName().Name == assemblySimpleName)
                {
                    return type;
                }
            }
            throw new SerializationException(String.Format("The type '{0}' is not part of the stored object.", typeName));
        }

        private void addType(Type type)
        {
            if (type == null || type.IsPrimitive || type == typeof(string) || !m_allowedTypes.Add(type))
            {
                return;
            }
            addType(type.GetElementType());
            foreach (Type argument in type.GetGenericArguments())
            {
                addType(argument);
            }
            for (Type level = type; level != null; level = level.BaseType)
            {
                foreach (FieldInfo field in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized)
                    {
                        addType(field.FieldType);
                    }
                }
            }
        }
    }
}
