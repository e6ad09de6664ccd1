// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System;
    using System.ComponentModel;
    using Extensibility;
    using Microsoft.Win32;

    /// <summary>
    /// Base of an XLL module: its worksheet functions are the public static methods of its nested class
    /// XLLContainer. The host connects it when RegisterXLL loads it and hands it the application.
    /// </summary>
    public class ADXXLLModule : Component, IDTExtensibility2
    {
        private const string XLL_KEY = @"Software\Microsoft\Office\Excel\Options";

        private static ADXXLLModule s_currentInstance;

        private object m_hostApplication;

        /// <summary>Raised before the host shows an alert; the host stand-in never shows one.</summary>
        public event ADXBeforeDisplayAlerts_EventHandler OnBeforeDisplayAlerts;

        public ADXXLLModule()
        {
            s_currentInstance = this;
        }

        public static ADXXLLModule CurrentInstance
        {
            get { return s_currentInstance; }
        }

        public string AddinName { get; set; }

        public bool LoadAtStartup { get; set; }

        public object HostApplication
        {
            get { return m_hostApplication; }
        }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>Records the XLL module of the assembly for the host (the OPEN value of the Excel options).</summary>
        public static void RegisterXLLInternal(Type t)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(XLL_KEY))
            {
                key.SetValue("OPEN_" + t.FullName, t.Assembly.Location);
            }
        }

        public static void UnregisterXLLInternal(Type t)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(XLL_KEY))
            {
                key.DeleteValue("OPEN_" + t.FullName, false);
            }
        }

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            m_hostApplication = application;
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
        {
            m_hostApplication = null;
        }
    }
}
