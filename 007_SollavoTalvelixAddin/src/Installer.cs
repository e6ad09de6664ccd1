/*
 * Implements the setup-time custom actions for the add-in, all of which report progress by
 * appending timestamped lines to a log file in the user's temp folder through logMessage.
 * Uninstall first routes CleanUpHelper's event messages into that log, runs the base uninstall,
 * then removes the user's Documents folders and any *.TMP files left beside the installed
 * assembly. Commit runs the base commit, logs the client version and ensures a personal folder
 * named after PRODUCT_NAME exists under Documents.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.InteropServices;

namespace Sollavo.TalvelixAddin
{
    /// <summary>
    /// RunInstaller(true) lets installer tools such as InstallUtil find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Used as the folder name created under Documents in Commit.
        /// </summary>
        private const string PRODUCT_NAME = "Caldera Toolkit";

        private System.ComponentModel.IContainer components;

        public Installer()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        [DllImport("user32", EntryPoint = "EndTask")]
        private static extern int EndTask(
          IntPtr hWnd,  // handle to task to be terminated
          bool fShutDown,     // task-closing option
          bool fForce      // flag to force closure
        );

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // Subscribing before the cleanup calls means messages raised by CleanUpHelper during
            // deletion reach the install log via CleanUpHelper_CleanUpHelperEvent.
            Sollavo.TalvelixClientCommon.CleanUpHelper.CleanUpHelperEvent += new EventHandler<Sollavo.TalvelixClientCommon.CleanUpHelperEventArgs>(CleanUpHelper_CleanUpHelperEvent);

            logMessage("Uninstallation started");

            // bit of time to allow files to be released
            System.Threading.Thread.Sleep(100);

            base.Uninstall(savedState);

            string addinPath = string.Empty;
            string installPath = string.Empty;

            // Any exception from here on is swallowed, so a failed deletion ends cleanup early but
            // uninstall still logs completion and returns normally.
            try
            {
                // clean up user folders
                Sollavo.TalvelixClientCommon.CleanUpHelper.deleteMyDocumentsAddinExpressFolder(false);
                Sollavo.TalvelixClientCommon.CleanUpHelper.deleteMyDocumentsToolkitFolder(false, true);

                // remove leftover temporary files from the installation folder
                addinPath = (string)this.Context.Parameters["assemblypath"];
                logMessage(string.Format("Toolkit assembly path: '{0}'", addinPath));

                installPath = Path.GetDirectoryName(addinPath);
                logMessage(string.Format("Installation folder path: '{0}'", installPath));

                if (!string.IsNullOrEmpty(addinPath) && Directory.Exists(installPath))
                {
                    // Only the top level of the install folder is searched.
                    var files = Directory.GetFiles(installPath, "*.TMP");
                    foreach (var file in files)
                    {
                        File.Delete(file);
                        logMessage(string.Format("Removed file: '{0}'", file));
                    }
                }
            }
            catch { }

            logMessage("Uninstallation completed");
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            logMessage("Installation started");
            logMessage(string.Format("Installing client version: {0}", ClientVersion()));

            // bit of time to allow processes to die
            System.Threading.Thread.Sleep(100);

            base.Commit(savedState);

            string userFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                PRODUCT_NAME);

            logMessage(string.Format("Personal Toolkit folder: '{0}'", userFolder));

            // The existence check only decides whether the "not found" and "created" lines are
            // logged.
            if (!Directory.Exists(userFolder))
            {
                logMessage("Personal Toolkit folder not found");
                Directory.CreateDirectory(userFolder);
                logMessage("Personal Toolkit folder created");
            }

            logMessage("Installation completed");
        }

        /// <summary>
        /// Extracts TALVELIX Client version
        /// </summary>
        /// <returns></returns>
        private string ClientVersion()
        {
            System.Version clientVersion;
            string message;
            string description;

            try
            {
                clientVersion = Sollavo.TalvelixClientCommon.ClientInfo.Version;
                message = string.Format("{0},{1},{2}",
                    clientVersion.Major, clientVersion.Minor,
                    clientVersion.Build);
                return message;
            }
            catch (Exception ex)
            {
                description = string.Format(
                    "Unable to determine client version: {0}", ex.Message);

                logMessage(description);

                // A fixed text is returned instead of throwing, so Commit still continues; the
                // exception detail goes to the log.
                return "Unable to determine client version";
            }
        }

        private void logMessage(string message)
        {
            // Every failure, including a missing temp folder or a locked log file, is ignored, so
            // logging never interrupts an install or uninstall.
            try
            {
                string path = Path.GetTempPath();
                if (Directory.Exists(path))
                {
                    using (StreamWriter sw = File.AppendText(Path.Combine(path, "TalvelixInstall.log")))
                    {
                        // Each entry is one line such as "2024-01-31 14:05:09 : Installation
                        // started", using a 24-hour local time.
                        sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " : " + message);
                        sw.Close();
                    }
                }
            }
            catch { }
        }

        private void CleanUpHelper_CleanUpHelperEvent(object sender, Sollavo.TalvelixClientCommon.CleanUpHelperEventArgs e)
        {
            logMessage(e.Message);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
