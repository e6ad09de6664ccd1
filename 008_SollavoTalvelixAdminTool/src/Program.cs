using System;
using System.Windows.Forms;

namespace Sollavo.TalvelixAdminTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the admin tool.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
