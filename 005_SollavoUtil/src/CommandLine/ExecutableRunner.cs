using System;

using NSpring.Logging;
using System.Diagnostics;
using System.Management;
using System.ComponentModel;

namespace Sollavo.Util.CommandLine
{
    /// <summary>
    /// Runs an executable either locally, capturing its output, or on a remote host through WMI
    /// Win32_Process.Create.
    /// </summary>
    public class ExecutableRunner
    {
        #region Member Variables

        private const string WMI_CREATE = "Create";
        private const string WMI_PROPERTIES_COMMANDLINE = "CommandLine";
        private const string WMI_PROPERTIES_RETURNVALUE = "ReturnValue";
        private const string WMI_PATH = "Win32_Process";
        private const string WMI_CIMV2 = @"\root\cimv2";

        private string m_commandFile = string.Empty;
        private Logger m_errorLogger = null;

        private Process p;
        private object m_processLock = new object();
        private object m_runLock = new object();
        #endregion

        #region  Public Properties

        public string CommandDirectory { get; set; }

        public string CommandFileName { get; set; }

        public Logger Logger { get; set; }

        public string Arguments { get; set; }

        public string Error { get; set; }

        public int ExitCode { get; set; }

        public bool RunRemotely { get; set; }

        #endregion

        #region  Constructor

        public ExecutableRunner(string commandDirectory, string commandFileName, Logger logger, NSpring.Logging.Logger errorLogger = null, string args = "", bool runRemotely = false)
        {
            this.CommandDirectory = commandDirectory;
            this.CommandFileName = commandFileName;
            this.Arguments = args;
            this.RunRemotely = runRemotely;

            // GetFullPath throws if CommandDirectory is null or invalid, so the constructor needs
            // a valid directory.
            m_commandFile = System.IO.Path.Combine(System.IO.Path.GetFullPath(this.CommandDirectory), this.CommandFileName);

            this.Logger = logger;

            if (errorLogger != null)
            {
                m_errorLogger = errorLogger;
            }

        }

        #endregion

        #region Private Methods

        private bool runRemoteExecutable()
        {
            // Expects a UNC directory of the form \\server\share. The host name is taken from
            // between the leading "\\" and the next "\". A path without that backslash makes
            // Substring throw.
            string server = this.CommandDirectory.Substring(2, this.CommandDirectory.Substring(2).IndexOf(@"\"));
            string fullCommand = string.Format(@"{0} {1}", System.IO.Path.Combine(this.CommandDirectory, this.CommandFileName), this.Arguments);

            //Setup connection to remote host
            ConnectionOptions options = new ConnectionOptions();
            options.Impersonation = ImpersonationLevel.Impersonate;
            options.EnablePrivileges = true;

            //Setup remote execution scope 
            ManagementScope scope = new ManagementScope(@"\\" + server + WMI_CIMV2, options);

            //Get reference to WMI Create method of Win32_Process Class
            ManagementClass managementClass = new ManagementClass
                (scope,
                new ManagementPath(WMI_PATH),
                new ObjectGetOptions());

            //Initialise parameters required to execute method on remote server
            ManagementBaseObject remoteParams = managementClass.GetMethodParameters(WMI_CREATE);
            // The command line is formed as "path args" with no quoting, so a path containing
            // spaces is split by the remote side.
            remoteParams[WMI_PROPERTIES_COMMANDLINE] = fullCommand; //Full command line passed as parameter

            //Execute command and get result, asynchronous call to executable will be successful
            ManagementBaseObject returnValue = managementClass.InvokeMethod(WMI_CREATE, remoteParams, null);

            // Create returns as soon as the process starts. True only means a zero launch code,
            // not that the program finished or succeeded.
            return ((uint)returnValue[WMI_PROPERTIES_RETURNVALUE] == 0);
        }

        private bool runLocalExecutable()
        {
            bool result = true;

            this.Error = string.Empty;
            ProcessStartInfo p_info = new ProcessStartInfo(this.m_commandFile, this.Arguments);
            p_info.WorkingDirectory = this.CommandDirectory;
            p_info.RedirectStandardOutput = true;
            p_info.RedirectStandardError = true;
            p_info.UseShellExecute = false;
            p_info.WindowStyle = ProcessWindowStyle.Minimized;

            if (Logger != null && !Logger.IsOpen)
            {
                Logger.Open();
            }

            lock (m_runLock)
            {
                lock (m_processLock)
                {
                    p = Process.Start(p_info);
                }

                // Stderr is read on a separate thread while stdout is drained, so a full
                // buffer on either pipe cannot block the child.
                System.IO.StreamReader stdErr = p.StandardError;
                string sError = null;
                System.Threading.Thread errorReader = new System.Threading.Thread(() => sError = stdErr.ReadToEnd());
                errorReader.Start();

                // Will read the output until it is exhausted
                string sOutputLine = string.Empty;
                while ((sOutputLine = p.StandardOutput.ReadLine()) != null)
                {
                    if (Logger != null)
                    {
                        Logger.Log(Level.Info, sOutputLine);
                    }
                }

                // Will block until all error output (if any) has been read
                errorReader.Join();

                p.WaitForExit();

                if (p.HasExited)
                {
                    this.ExitCode = p.ExitCode;
                }

                // Any stderr text counts as failure even if the exit code is 0. Error is cleared
                // at the start, so it only reflects this run.
                if (sError != null && sError.Length > 0)
                {
                    result = false;
                    this.Error = sError;

                    if (m_errorLogger != null)
                    {
                        if (!m_errorLogger.IsOpen)
                            m_errorLogger.Open();

                        m_errorLogger.Log(this.Error);
                    }
                }
            }

            return result;
        }


        #endregion

        #region Public Methods

        //Runs command line given in constructor
        public bool runExecutable()
        {
            if (this.RunRemotely)
                return runRemoteExecutable();
            else
                return runLocalExecutable();
        }

        public bool killExecutable()
        {
            bool result = true;

            if (this.RunRemotely == false)
            {
                lock (m_processLock)
                {
                    // Shares a lock with runLocalExecutable, which holds it only while starting
                    // the process, so a kill from another thread can stop a running process.
                    if (p != null && p.HasExited == false)
                    {
                        try
                        {
                            p.Kill();
                        }
                        catch (Win32Exception wx)
                        {
                            //The associated process could not be terminated.
                            //-or- The process is terminating.
                            //-or- The associated process is a Win16 executable.
                            string strWin32 = "Unable to Kill() the process as it is terminating or inaccessible. " + wx.ToString();
                            // Logger is used without a null check here, unlike in
                            // runLocalExecutable.
                            this.Logger.Log(Level.Exception, wx);
                            result = false;
                        }
                        catch (InvalidOperationException ioX)
                        {
                            //The process has already exited.
                            //-or- There is no process associated with this Process object.
                            string strWin16 = "Process has already exited or cannot be found. " + ioX.ToString();
                            this.Logger.Log(Level.Exception, strWin16);
                            result = false;
                        }
                        catch (NotSupportedException naX)
                        {
                            //You are attempting to call
                            //Kill for a process that is running on a remote computer.
                            //The method is available only for processes running on the local computer.
                            string strProcess = "Kill() is not supported because the process is running on a remote machine. " + naX.ToString();
                            this.Logger.Log(Level.Exception, strProcess);
                            result = false;
                        }
                    }
                }
            }
            else
            {
                this.Logger.Log(Level.Exception, "Kill() is not supported because the process is running on a remote machine.");
                result = false;
            }
            return result;
        }
        #endregion
    }

}
