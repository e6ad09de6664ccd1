/*
 * Reads the process command line and, for each argument keyed "/u=", starts the system msiexec.exe
 * to uninstall the product code given after the equals sign.
 */
namespace Sollavo.TalvelixUninstaller
{
    using System;
    using System.Diagnostics;

    public class Uninstall
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Unlike args, this array also includes the executable path as its first element.
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            foreach (string str in commandLineArgs)
            {
                if (str.Split(new char[] { '=' })[0].ToLower() == "/u")
                {
                    string productCode = str.Split(new char[] { '=' })[1];
                    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                    string fileName = folderPath + @"\msiexec.exe";
                    ProcessStartInfo info = new ProcessStartInfo(fileName);
                    // Quotes are stripped so the code stays one quoted argument: "/U={X}" becomes
                    // /uninstall "{X}".
                    info.Arguments = "/uninstall \"" + productCode.Replace("\"", string.Empty) + "\"";
                    info.UseShellExecute = false;
                    Process.Start(info);
                }
            }
        }
    }
}
