// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Extensibility;
    using Microsoft.Win32;
    using AddinExpress.XL;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Base of a COM add-in. The host connects it through IDTExtensibility2 as Office does:
    /// OnConnection raises AddinInitialize, OnStartupComplete shows the command bars, ribbon tabs
    /// and task panes of the module and raises AddinStartupComplete, OnDisconnection raises AddinFinalize.
    /// </summary>
    public class ADXAddinModule : Component, IDTExtensibility2
    {
        private const string ADDINS_KEY = @"Software\Microsoft\Office\Excel\Addins\";

        private static ADXAddinModule s_currentInstance;

        private object m_hostApplication;
        private Excel.AppEvents_Event m_connectedEvents;

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXEvents_EventHandler AddinFinalize;

        public ADXAddinModule()
        {
            s_currentInstance = this;
        }

        public static ADXAddinModule CurrentInstance
        {
            get { return s_currentInstance; }
        }

        public string AddinName { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public object HostApplication
        {
            get { return m_hostApplication; }
        }

        public ADXHostBitness HostBitness
        {
            get { return IntPtr.Size == 8 ? ADXHostBitness.Bit64 : ADXHostBitness.Bit32; }
        }

        /// <summary>The major number of the host version ("16.0" gives 16).</summary>
        public int HostMajorVersion
        {
            get { return ParseMajorVersion(m_hostApplication); }
        }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        /// <summary>Removes the command bar controls the module created in the host.</summary>
        public virtual void UninstallControls()
        {
            foreach (object component in Components)
            {
                HostStrip strip = component as HostStrip;
                if (strip != null)
                {
                    strip.Uninstall();
                }
            }
        }

        /// <summary>Registers the add-in for Excel: the Addins key of its ProgId with LoadBehavior 3.</summary>
        public static void ADXRegister(Type t)
        {
            // Only the Excel Addins key is written in this stub; Office loads a COM add-in by its
            // ProgId, which also needs the COM class registered, and this stub registers none.
            string progId = GetProgId(t);
            ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t);
            RegistryKey root = module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
            using (RegistryKey key = root.CreateSubKey(ADDINS_KEY + progId))
            {
                key.SetValue("FriendlyName", module.AddinName ?? progId);
                key.SetValue("LoadBehavior", 3);
                key.SetValue("Manifest", t.Assembly.Location);
            }
        }

        public static void ADXUnregister(Type t)
        {
            string progId = GetProgId(t);
            try { Registry.LocalMachine.DeleteSubKeyTree(ADDINS_KEY + progId); } catch (ArgumentException) { }
            try { Registry.CurrentUser.DeleteSubKeyTree(ADDINS_KEY + progId); } catch (ArgumentException) { }
        }

        #region IDTExtensibility2

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            m_hostApplication = application;
            m_connectedEvents = application as Excel.AppEvents_Event;
            foreach (object component in Components)
            {
                ADXExcelAppEvents appEvents = component as ADXExcelAppEvents;
                if (appEvents != null)
                {
                    appEvents.Connect(m_connectedEvents);
                }
            }
            Raise(AddinInitialize);
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
            // Command bars and ribbon tabs are shown here as WinForms tool strips on the host
            // form, whereas in Office, command bars and ribbon tabs are built by Office itself,
            // not drawn by the add-in as WinForms controls.
            Form host = GetHostWindow(m_hostApplication);
            foreach (object component in Components)
            {
                if (component is HostStrip)
                {
                    ((HostStrip)component).Install(host);
                }
            }
            Raise(AddinStartupComplete);
            foreach (object component in Components)
            {
                if (component is ADXExcelTaskPanesManager)
                {
                    ((ADXExcelTaskPanesManager)component).CreatePanes(this, host);
                }
            }
        }

        public void OnBeginShutdown(ref Array custom)
        {
            Raise(AddinBeginShutdown);
        }

        public void OnDisconnection(ext_DisconnectMode removeMode, ref Array custom)
        {
            Raise(AddinFinalize);
            foreach (object component in Components)
            {
                if (component is ADXExcelAppEvents)
                {
                    ((ADXExcelAppEvents)component).Disconnect();
                }
                else if (component is ADXExcelTaskPanesManager)
                {
                    ((ADXExcelTaskPanesManager)component).ClosePanes();
                }
            }
            UninstallControls();
            m_hostApplication = null;
        }

        #endregion

        /// <summary>The components the module created in its container.</summary>
        internal List<object> Components
        {
            get
            {
                List<object> list = new List<object>();
                IContainer container = GetContainer();
                if (container != null)
                {
                    foreach (IComponent component in container.Components)
                    {
                        list.Add(component);
                    }
                }
                return list;
            }
        }

        /// <summary>The host window (a WinForms form in the Excel stand-in) found by the application Hwnd.</summary>
        internal static Form GetHostWindow(object application)
        {
            Excel._Application app = application as Excel._Application;
            if (app == null)
            {
                return null;
            }
            Control control = Control.FromHandle(new IntPtr(app.Hwnd));
            return control == null ? null : control.FindForm();
        }

        internal static int ParseMajorVersion(object application)
        {
            try
            {
                PropertyInfo property = application == null ? null : application.GetType().GetProperty("Version");
                string version = property == null ? null : property.GetValue(application, null) as string;
                int major;
                if (version != null && int.TryParse(version.Split(new char[] { '.' })[0], out major))
                {
                    return major;
                }
            }
            catch (TargetInvocationException)
            {
            }
            return 16;
        }

        private static string GetProgId(Type t)
        {
            object[] attributes = t.GetCustomAttributes(typeof(ProgIdAttribute), false);
            return attributes.Length > 0 ? ((ProgIdAttribute)attributes[0]).Value : t.FullName;
        }

        private void Raise(ADXEvents_EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
