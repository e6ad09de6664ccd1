// Excel stand-in: the host program. Usage:
//   mono Excel.exe [assembly.dll ...] [A1=<value or =formula> ...]
// Loads the given assemblies (RTD servers are found there by [ProgId]), opens a workbook, enters the given
// cells and shows the window. Closing the window quits: the RTD servers get ServerTerminate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            List<string> cellInputs = new List<string>();
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                int row, column;
                if (equals > 0 && CellReference.TryParse(arg.Substring(0, equals), out row, out column))
                {
                    cellInputs.Add(arg);
                }
                else
                {
                    Assembly.LoadFrom(Path.GetFullPath(arg));
                }
            }

            System.Windows.Forms.Application.EnableVisualStyles();
            // Excel's UI thread is the only one with a message loop: a dialog that an add-in shows from a
            // pool thread must not leave a WinForms context there, where Mono's web requests would post to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            WindowsFormsSynchronizationContext.AutoInstall = false;
            ApplicationClass application = new ApplicationClass();
            application.Workbooks.Add(Type.Missing);
            ExcelWindow window = new ExcelWindow(application);
            AddinWindowHooks.Attach(application, window);
            window.Shown += delegate
            {
                Worksheet sheet = (Worksheet)application.ActiveSheet;
                foreach (string input in cellInputs)
                {
                    int equals = input.IndexOf('=');
                    sheet.get_Range(input.Substring(0, equals), Type.Missing).Formula = input.Substring(equals + 1);
                }
            };
            System.Windows.Forms.Application.Run(window);
            return 0;
        }
    }
}
