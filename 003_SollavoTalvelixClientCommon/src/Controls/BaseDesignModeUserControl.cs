/*
 * Base control that checks once per process whether the process name contains "devenv" and exposes
 * that cached result to subclasses.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Sollavo.TalvelixClientCommon.Controls
{
    public class BaseDesignModeUserControl : UserControl
    {
        private static readonly bool isDesignMode = Process.GetCurrentProcess().ProcessName.IndexOf("devenv") != -1;

        protected bool IsDesignMode { [DebuggerStepThrough]get { return isDesignMode; } }
    }
}
