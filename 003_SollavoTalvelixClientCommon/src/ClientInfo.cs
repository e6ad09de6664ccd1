/*
 * Exposes the version of the assembly containing this class and the fixed file name of its
 * configuration file.
 */
using System;
using System.Reflection;

namespace Sollavo.TalvelixClientCommon
{
    public static class ClientInfo
    {
        public static Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }
        public static string ConfigName
        {
            get { return "TalvelixClientCommon.dll.config"; }
        }
    }
}
