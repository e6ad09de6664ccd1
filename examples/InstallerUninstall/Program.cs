// Example host for one step: Mono's installutil /u does not reach the Uninstall override of
// Sollavo.TalvelixAddin.Installer, so this program does what an installer host does for that step
// and no more: it creates the installer, gives it its Context with "assemblypath" (the installed
// assembly, whose folder is cleaned of *.TMP files) and calls Uninstall.
//
//   mono InstallerUninstall.exe [path of the installed Sollavo.TalvelixAddin.dll]
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;

namespace InstallerUninstall
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string assemblyPath = (args.Length > 0) ? Path.GetFullPath(args[0]) : typeof(Sollavo.TalvelixAddin.Installer).Assembly.Location;

            Sollavo.TalvelixAddin.Installer installer = new Sollavo.TalvelixAddin.Installer();
            installer.Context = new InstallContext(null, new string[0]);
            installer.Context.Parameters["assemblypath"] = assemblyPath;
            installer.Uninstall(new Hashtable());

            Console.WriteLine("Uninstall done for '{0}'; log: {1}", assemblyPath, Path.Combine(Path.GetTempPath(), "TalvelixInstall.log"));
            return 0;
        }
    }
}
