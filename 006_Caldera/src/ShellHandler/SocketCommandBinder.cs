using System;
using System.Runtime.Serialization;
using Caldera.Desktop.Client.ShellHandler;

namespace Caldera.ShellHandler
{
    /// <summary>
    /// Lets the SOAP formatter build only the shell commands, SocketCommandBase and the classes of
    /// this assembly derived from it: a message that names any other type is refused before that
    /// type is built.
    /// </summary>
    internal class SocketCommandBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = typeof(SocketCommandBase).Assembly.GetType(typeName);
            if (type == null || !typeof(SocketCommandBase).IsAssignableFrom(type))
            {
                throw new SerializationException(String.Format("The type '{0}' is not a shell command.", typeName));
            }
            return type;
        }
    }
}
