using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Wraps a window handle so that dialogs and message boxes can be owned by a window that is
    /// not a WinForms form, such as the main window of the host process.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        private IntPtr m_handle;

        public WindowWrapper(IntPtr handle)
        {
            m_handle = handle;
        }

        public IntPtr Handle
        {
            get { return m_handle; }
        }

        /// <summary>
        /// The main window of the current process (for the add-in and the RTD server, Excel's).
        /// The handle is zero when the process has no main window; the dialog is then unowned.
        /// </summary>
        public static WindowWrapper FromCurrentProcess
        {
            // null (unowned) when there is no main window: a zero-handle owner makes Mono's MessageBox throw
            get { IntPtr handle = Process.GetCurrentProcess().MainWindowHandle; return handle == IntPtr.Zero ? null : new WindowWrapper(handle); }
        }
    }
}
