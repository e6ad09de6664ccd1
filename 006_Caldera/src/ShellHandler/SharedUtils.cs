/*
 * Gathers process-wide helpers for an application started by a launcher host. It finds install and
 * user-data folders from registry settings, falling back to LocalApplicationData, and reads
 * bootstrap values that the host stored in AppDomain data slots. It picks free TCP ports per
 * application and caches them in static fields, and asks sibling processes for their ports or a
 * business-logic path over per-user named pipes. It also wraps XML and SOAP serialization, unpacks
 * gzip-compressed resource entries to disk and classifies server error text. Most path getters
 * create their folder on access, and getters such as AppKey, UserName or ServiceRoot give defaults
 * or null until the host has set the bootstrap slots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using log4net.Core;
using Microsoft.Win32;

namespace Caldera.ShellHandler
{
    /// <summary>
    /// Static holder whose only mutable state is the five cached port fields plus the AppDomain
    /// data slots; both are shared by every caller in the AppDomain and are read and written
    /// without any locking.
    /// </summary>
    public static class SharedUtils
    {
        /// <summary>
        /// Folder name that DeleteFiles skips at every depth, so a subfolder with this exact name
        /// keeps all of its contents.
        /// </summary>
        private const string configFileDir = "ConfigFiles";

        /// <summary>
        /// Request strings are sent to a named pipe as ASCII bytes; GetFrameworkPort sends this one
        /// and parses the reply as a decimal port number.
        /// </summary>
        public const string PipeQueryTcpPortCommand = "QueryTcpPort";
        /// <summary>
        /// Sent by GetBusinessLogicPath(false), whose reply is decoded as ASCII.
        /// </summary>
        public const string PipeQueryBusinessLogicPathCommand = "QueryBusinessLogicPath";
        /// <summary>
        /// Sent by GetBusinessLogicPath(true), whose reply is decoded as UTF-8; the public
        /// GetBusinessLogicPath tries this command first.
        /// </summary>
        public const string PipeQueryBusinessLogicPathCommandUtf8 = "QueryBusinessLogicPathUtf8";

        /// <summary>
        /// Port caches. Null means no port chosen yet, so the next getter call scans for one. -1
        /// means a scan ran and found nothing or threw; that value is then kept and returned
        /// without another scan. The setters store a port directly and skip the scan.
        /// </summary>
        private static int? desktopServerPort = null;
        private static int? imServerPort = null;
        private static int? testDaemonServerPort = null;
        private static int? dataServerPort = null;
        private static int? rtdServerPort = null;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kept in an AppDomain data slot rather than a field, so all code in the same AppDomain
        /// sees one value; returns null until something sets it.
        /// </summary>
        public static string ServiceRoot
        {
            get { return AppDomain.CurrentDomain.GetData("bootstrap:serviceRoot") as string; }
            set { AppDomain.CurrentDomain.SetData("bootstrap:serviceRoot", value); }
        }

        public static string LogonService
        {
            get { return string.Format("{0}/FalconServices/UserXSService.asmx", new Uri(ServiceRoot).AbsoluteUri); }
        }

        public static string LoggerService
        {
            get { return string.Format("{0}/FalconServices/LoggerService.asmx", new Uri(ServiceRoot).AbsoluteUri);}
        }

        public static string StatisticsService
        {
            get { return string.Format("{0}/FalconServices/StatisticsService.asmx", new Uri(ServiceRoot).AbsoluteUri); }
        }

        private static string CalderaAssembliesRootPath
        {
            // Recomputed on each access, so every read repeats the registry lookups and may create
            // the folder.
            get { return GetRootPath(AppKey, true); }
        }

        private static string CalderaUserDataRootPath
        {
            get { return GetRootPath(AppKey, false); }
        }

        /// <summary>
        /// Gets a root path for either application assemblies or user data (both local).
        /// </summary>
        /// <param name="app">Target application.</param>
        /// <param name="assembliesPath">
        /// True to get path for application assemblies, or false to get path for user data.
        /// </param>
        private static string GetRootPath(CalderaApplication app, bool assembliesPath)
        {
            string path = null;
            // The key embeds the enum name, e.g. app Rtd reads
            // '...\Rtd\Launcher\AdvancedSettings'.
            string key = string.Format(@"SOFTWARE\Caldera\{0}\Launcher\AdvancedSettings", app);
            // The machine hive wins: the user hive is consulted only when the machine key is
            // missing, not when it exists but lacks the wanted value.
            RegistryKey settings = Registry.LocalMachine.OpenSubKey(key);
            if (settings == null) 
            {
                settings = Registry.CurrentUser.OpenSubKey(key);
            }
            if (settings != null) 
            {
                // One settings key holds both roots and the flag picks the value name; a missing
                // or non-string value yields null and triggers the fallback below.
                path = settings.GetValue(assembliesPath ? "localDeploymentPath" : "userDataPath") as string;
            }

            // Both roots share this fallback, so with no registry settings assemblies and user
            // data live under the same folder.
            if (string.IsNullOrEmpty(path))
            {
                path = string.Format(CultureInfo.InvariantCulture, @"{0}\Caldera", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            }

            // The root is created on demand on every call; a failure to create it propagates to
            // the caller.
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists) 
            {
                di.Create();
            }
            return path;
        }

        /// <summary>
        /// Appends the enum name as a subfolder, e.g. Desktop gives '&lt;userDataRoot&gt;\Desktop';
        /// the root is created by the property, but this subfolder is not.
        /// </summary>
        public static string GetLocalUserDataPath(CalderaApplication app)
        {
            return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", CalderaUserDataRootPath, app);
        }

        /// <summary>
        /// Same shape as the user-data path but under the assemblies root; LocalDeploymentRoot and
        /// IsRtdInstalled build on it.
        /// </summary>
        private static string GetLocalAssembliesPath(CalderaApplication app)
        {
            return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", CalderaAssembliesRootPath, app);
        }

        public static string ShellHandlerLogFile
        {
            // Sits directly in the user-data root, shared across applications, rather than in a
            // per-application folder.
            get { return string.Format(@"{0}\shellhandler.log", CalderaUserDataRootPath); }
        }

        /// <summary>
        /// Returns a per-process log path under the Rtd user-data folder and, as a side effect,
        /// prunes old logs there. If creating the folder fails it shows a modal warning box and
        /// switches to a folder under the temp path, so this call can block on UI.
        /// </summary>
        public static string GetExcelPlugInLogFile(string processId)
        {
            string logFileDirectoryFormat = @"{0}\ExcelAddin3Log";
            string logFileDirectory = string.Format(logFileDirectoryFormat, GetLocalUserDataPath(CalderaApplication.Rtd));

            DirectoryInfo di = new DirectoryInfo(logFileDirectory);
            if (!di.Exists) 
            { 
                try
                {
                    di.Create();
                }
                catch (Exception ex)
                {
                    // Fallback folder under the temp path; a second Create failure below is not
                    // caught and propagates.
                    logFileDirectory = string.Format(logFileDirectoryFormat, Path.GetTempPath());
                    MessageBox.Show(
                        string.Format("Could not create log file directory {0} ({1}).\r\n\r\nThe directory {2} will be used instead.", logFileDirectory, ex.Message, logFileDirectory),
                        "Caldera ShellHandler", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    di = new DirectoryInfo(logFileDirectory);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                }
            }

            // Pruning keys on last access time, not write time. Any .txt file not accessed for
            // more than two days is deleted: one last accessed 49 hours ago (2.04 days) goes, one
            // at 47 hours stays.
            DateTime now = DateTime.Now;
            DirectoryInfo logFileDirectoryInfo = new DirectoryInfo(logFileDirectory);
            foreach (FileInfo fi in logFileDirectoryInfo.GetFiles("*.txt"))
            {
                if ((now - fi.LastAccessTime).TotalDays > 2)
                {
                    try
                    {
                        // Per-file delete failures are swallowed, so a file that cannot be removed
                        // does not stop the rest or fail the caller.
                        File.Delete(fi.FullName);
                    }
                    catch
                    {
                        // Skip this one and keep the remaining
                    }
                }
            }

            // processId is used verbatim as the file name, so the same id always maps to the same
            // log file.
            return string.Format(@"{0}\{1}.txt", logFileDirectory, processId);
        }

        public static string LocalDeploymentRoot
        {
            get 
            {
                // Per-application subfolder of the assemblies root, created on access so callers
                // always get an existing directory.
                string local = GetLocalAssembliesPath(AppKey);
                DirectoryInfo di = new DirectoryInfo(local);
                if (!di.Exists) di.Create(); 
                return local;
            }
        }

        public static string LocalApplicationIndependentUserPath
        {
            get
            {
                // Per-user folder shared by all applications; if UserName is null the format
                // yields the root plus a trailing backslash.
                string local = string.Format(@"{0}\{1}", CalderaUserDataRootPath, UserName);
                DirectoryInfo di = new DirectoryInfo(local);
                if (!di.Exists) di.Create();
                return local;
            }
        }

        public static string LocalUserPath
        {
            get
            {
                // DirectoryInfo.Create builds missing intermediate folders, so this also creates
                // the application folder that GetLocalUserDataPath leaves uncreated.
                string local = string.Format(@"{0}\{1}", GetLocalUserDataPath(AppKey), UserName);
                DirectoryInfo di = new DirectoryInfo(local);
                if (!di.Exists) di.Create();
                return local;
            }
        }

        public static string UserName
        {
            get 
            {
                // Returns null when neither this slot nor the older slot below holds a string.
                string userName = AppDomain.CurrentDomain.GetData("bootstrap:username") as string;
                if (userName == null)
                {
                    // Just-in-case (RTD 2007/1 and earlier)
                    userName = AppDomain.CurrentDomain.GetData("bootstrap:mdkUserName") as string;
                }
                return userName;
            }
        }

        public static string Password
        {
            get 
            {
                // Returns the bootstrap password slot as stored, or null when it is unset or not a
                // string.
                string userName = AppDomain.CurrentDomain.GetData("bootstrap:password") as string;
                if (userName == null)
                {
                    userName = AppDomain.CurrentDomain.GetData("bootstrap:password") as string;
                }
                return userName; 
            }
        }

        public static CalderaApplication AppKey
        {
            get
            {
                // Re-read from the bootstrap slot on every access; an unset slot maps to Desktop
                // through GetAppByString.
                return GetAppByString(AppDomain.CurrentDomain.GetData("bootstrap:application") as string);
            }
        }

        /// <summary>
        /// Case-insensitive match against a fixed set of names. Null counts as 'desktop', but any
        /// other unmatched text, including an empty string, gives Unknown; e.g. 'RTD' gives Rtd and
        /// 'excel' gives Unknown.
        /// </summary>
        public static CalderaApplication GetAppByString(string value)
        {
            CalderaApplication app = CalderaApplication.Unknown;
            if (value == null)
            {
                value = "desktop";
            }
            if (value.ToLowerInvariant() == "desktop")
            {
                app = CalderaApplication.Desktop;
            }
            else if (value.ToLowerInvariant() == "rtd")
            {
                app = CalderaApplication.Rtd;
            }
            else if (value.ToLowerInvariant() == "welmedex")
            {
                app = CalderaApplication.Welmedex;
            }
            else if (value.ToLowerInvariant() == "im")
            {
                app = CalderaApplication.IM;
            }
            else if (value.ToLowerInvariant() == "testdaemon")
            {
                app = CalderaApplication.TestDaemon;
            }
            else if (value.ToLowerInvariant() == "dataserver")
            {
                app = CalderaApplication.DataServer;
            }
            return app;
        }

        /// <summary>
        /// Gets the version of the specified gzipped assembly by
        /// extracting into a temporary file first.
        /// </summary>
        /// <param name="assembly">The gzipped bytes of the assembly.</param>
        /// <returns>The version of the specified assembly.</returns>
        public static string GetVersion(byte[] assembly)
        {
            // FileVersionInfo needs a file path, so the bytes are written unchanged to a fresh
            // temp file and read back from there.
            string tempFile = Path.GetTempFileName();
            FileStream fsTempFile = null;
            try
            {
                fsTempFile = new FileStream(tempFile, FileMode.Create);
                using (BinaryWriter writer = new BinaryWriter(fsTempFile))
                {
                    // Clearing the local hands the stream to the writer, whose disposal closes it;
                    // the finally then disposes the stream only if the writer was never created.
                    fsTempFile = null;
                    writer.Write(assembly);
                }
            }
            finally
            {
                if (fsTempFile != null)
                {
                    fsTempFile.Dispose();
                }
            }
            
            string version = string.Empty;
            // GetTempFileName has already created the file, so this branch normally runs; the file
            // is deleted after its version has been read.
            if (File.Exists(tempFile))
            {
                version = GetVersion(tempFile);
                File.Delete(tempFile);
            }
            return version;
        }

        /// <summary>
        /// Gets the version of the specified assembly.
        /// </summary>
        /// <param name="file">An assembly stored as a file.</param>
        /// <returns>The version of the specified assembly.</returns>
        public static string GetVersion(string file)
        {
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(file);
            // Only major.minor.build of the file version resource is used, e.g. 5.2.1034.7 gives
            // '5.2.1034'; a file without a version resource gives '0.0.0'.
            return string.Format("{0}.{1}.{2}", info.FileMajorPart, info.FileMinorPart, info.FileBuildPart);
        }

        public static string Serialize(object value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Built from the runtime type, so a derived instance serializes with its own members
            // and root element; output from a StringWriter declares utf-16 in its XML header.
            XmlSerializer xs = new XmlSerializer(value.GetType());
            string xml = string.Empty;
            using (StringWriter sw = new StringWriter()) 
            {
                xs.Serialize(sw, value);
                sw.Flush();
                xml = sw.ToString();
            }
            return xml;
        }

        public static object Deserialize(string xml, Type type)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }
            if (type == null) { throw new ArgumentNullException("type"); }
            // The serializer is built from the given type, and the result comes back as object for
            // the caller to cast.
            XmlSerializer xs = new XmlSerializer(type);
            XmlReaderSettings settings = new XmlReaderSettings();
            //Disable XML validation as there appears to be a bug on some environments
            //resulting in the following exception on the Deserialize call:
            //"'' is an unexpected token.  The expected token is '<Charset OPERATOR.'."
            settings.CheckCharacters = false;
            // Whitespace-only nodes between elements are skipped while reading.
            settings.IgnoreWhitespace = true;
            object o = null;
            StringReader sr = null;
            try
            {
                sr = new StringReader(xml);
                using (XmlReader xr = XmlReader.Create(sr, settings))
                {
                    // Clearing the local means the finally block disposes the StringReader only
                    // when XmlReader.Create threw before taking it.
                    sr = null;
                    o = xs.Deserialize(xr);
                }
            }
            finally
            {
                if (sr != null) 
                {
                    sr.Dispose();
                }
            }
            return o;
        }

        public static bool IsRtdInstalled
        {
            get 
            {
                // Reports installed if either hive has the product key or the Rtd assemblies
                // folder exists.
                bool found = false;
                try
                {
                    if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Caldera\Caldera RTD") != null ||
                        Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Caldera\Caldera RTD") != null)
                    {
                        found = true;
                    }
                }
                catch (Exception)
                {
                    // Ignore it
                }
                // Registry errors were swallowed above so this folder check still runs; building
                // the path creates the assemblies root as a side effect, but not the Rtd subfolder
                // being tested.
                if (!found && Directory.Exists(GetLocalAssembliesPath(CalderaApplication.Rtd)))
                {
                    found = true;
                }
                return found;
            }
        }

        /// <summary>
        /// Reads the string text resource referred to by the specified assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <param name="executingAssembly">The assembly containing the resource.</param>
        /// <returns>The resource contents as a string.</returns>
        public static string ReadStringResource(string resourceName, Assembly executingAssembly)
        {
            if (executingAssembly == null) { throw new ArgumentNullException("executingAssembly"); }

            string resource = null;
            // For an unknown resource name this stream is null, and the StreamReader constructor
            // then throws ArgumentNullException.
            Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
            using (StreamReader reader = new StreamReader(stream))
            {
                StringBuilder buffer = new StringBuilder();
                string line;
                // Lines are re-joined with AppendLine, so the text comes back with
                // Environment.NewLine endings and a trailing newline even when the resource had
                // none.
                while ((line = reader.ReadLine()) != null)
                {
                    buffer.AppendLine(line);
                }
                resource = buffer.ToString();
            }
            return resource;
        }

        public static Version HttpVersion
        {
            get
            {
                // Under a test runner the result is always HTTP/1.0; otherwise the slot is
                // consulted.
                Version version = System.Net.HttpVersion.Version10;
                // Do not read version from bootstrap when running under NUnit
                // Ideally the bootstrap logic should get the version from launching application only
                if (!IsRunUnderNUnit)
                {
                    object v = AppDomain.CurrentDomain.GetData("bootstrap:httpVersion");
                    // Only a slot holding exactly version 1.0 keeps 1.0; an unset slot or any
                    // other version gives 1.1. A slot holding a non-Version object throws
                    // InvalidCastException here.
                    if (v != null && ((Version)v).Equals(System.Net.HttpVersion.Version10))
                    {
                        version = System.Net.HttpVersion.Version10;
                    }
                    else
                    {
                        version = System.Net.HttpVersion.Version11;
                    }
                }
                return version; 
            }

            // Writes the slot the getter reads, so it affects later reads only outside test runs.
            set { AppDomain.CurrentDomain.SetData("bootstrap:httpVersion", value); }
        }

        private static bool IsPortBound(int port)
        {
            bool result = true;
            // Probes with a throwaway IPv4 socket bound on all interfaces; the using block closes
            // it right away, so a successful bind only shows the port was free at that moment.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                try
                {
                    socket.Bind(new IPEndPoint(IPAddress.Any, port));
                    result = false;
                }
                catch (System.Exception)
                {
                    //Ignore socket exceptions for ports that are already in use.  
                }
            }
            return result;
        }
        
        /// <summary>
        /// Returns a free server port for the specified application.
        /// </summary>
        /// <returns>The server port</returns>
        private static int GetServerPort(ref int? serverPort, string applicationName)
        {
            // Each caller passes its own cache field by ref, so the chosen port is stored there
            // and returned directly on later calls.
            if (!serverPort.HasValue)
            {
                // The -1 marker is set before scanning, so a scan that finds nothing or throws
                // leaves -1 cached for all later calls.
                serverPort = -1;
                try 
                {
                    List<int> ports = new List<int>();
                    // Local ports of both listeners and active connections are collected;
                    // duplicates are harmless because only a membership test follows.
                    foreach (IPEndPoint p in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                    {
                        ports.Add(p.Port);
                    }
                    foreach (TcpConnectionInformation p in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections())
                    {
                        ports.Add(p.LocalEndPoint.Port);
                    }
                    // BinarySearch needs a sorted list; a negative result means the port is
                    // absent.
                    ports.Sort();
                    // Scans 49260 through 59259 in order and takes the first port that is neither
                    // in the system tables nor fails the bind probe; e.g. if 49260 has a listener
                    // and 49261 binds, 49261 is chosen.
                    for (int p = 49260; p < 49260 + 10000; ++p)
                    {
                        if (ports.BinarySearch(p) < 0)
                        {
                            if (!IsPortBound(p))
                            {
                                serverPort = p;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    log.Error(e);
                }
                // Always true here because of the -1 marker, so the log line is written even when
                // the value is -1.
                if (serverPort.HasValue)
                {
                    log.InfoFormat("{0} server port: {1}", applicationName, serverPort);
                }
            }
            return serverPort.Value;
        }

        public static int DesktopServerPort
        {
            get
            {
                // Each application has its own cache field, so the applications can end up on
                // different ports, and a set value replaces the scan.
                return GetServerPort(ref desktopServerPort, "Desktop");
            }
            set
            {
                desktopServerPort = value;
            }
        }

        public static int IMServerPort
        {
            get
            {
                return GetServerPort(ref imServerPort, "IM");
            }
            set
            {
                imServerPort = value;
            }
        }

        public static int TestDaemonServerPort
        {
            get
            {
                return GetServerPort(ref testDaemonServerPort, "Test Daemon");
            }
            set
            {
                testDaemonServerPort = value;
            }
        }

        public static int DataServerPort
        {
            get
            {
                return GetServerPort(ref dataServerPort, "DataServer");
            }
            set
            {
                dataServerPort = value;
            }
        }

        public static int RtdServerPort
        {
            get
            {
                // First reading of the RtdServerPort
                int? boostrapRtdServerPort = AppDomain.CurrentDomain.GetData("boostrap:boostrapRtdServerPort") as int?;
                if (boostrapRtdServerPort.HasValue)
                {
                    // When the slot holds a value it overwrites the cache on every read, so a port
                    // set through this property always wins over a scanned one.
                    rtdServerPort = boostrapRtdServerPort.Value;
                }
                return GetServerPort(ref rtdServerPort, "RTD");
            }
            set
            {
                // Unlike the other port setters this writes the AppDomain slot rather than the
                // cache field, so the value reaches the cache on the next get.
                AppDomain.CurrentDomain.SetData("boostrap:boostrapRtdServerPort", value);
            }
        }

        /// <summary>
        /// Determines whether the cache should be reset during startup.
        /// </summary>
        public static bool ResetCache
        {
            get
            {          
                string resetCache = AppDomain.CurrentDomain.GetData("bootstrap:resetCache") as string;
                // Only the exact lowercase string 'true' counts.
                return (resetCache != null && resetCache == "true");
            }
            set
            {
                // Setting false is ignored, so once true the flag stays true for the lifetime of
                // the AppDomain.
                if (value) AppDomain.CurrentDomain.SetData("bootstrap:resetCache", "true");
            }
        }

        public static bool IsRunUnderNUnit
        {
            get
            {
                // A substring test on the whole lowercased command line, so any path or argument
                // containing 'nunit' also counts.
                return Environment.CommandLine.ToLowerInvariant().Contains("nunit");
            }
        }

        public static string GetUIMessage(string message)
        {
            string uiMessage = null;
            if (message != null)
            {
                // Takes the text after the first marker up to the next LF; e.g. 'x UIError: Disk
                // full\nstack' gives ' Disk full' with its leading space kept, and a CR before the
                // LF would stay in the result.
                int index = message.IndexOf("UIError:");
                if (index > -1)
                {
                    index += "UIError:".Length;
                    int end = message.IndexOf("\n", index);
                    if (end > -1)
                    {
                        // Ignore the subsequnt lines, but may be add the exception type line
                        uiMessage = message.Substring(index, end - index);
                    }
                    else
                    {
                        uiMessage = message.Substring(index);
                    }
                }
            }
            // Null input, no marker or an empty extract all fall back to the generic support text.
            if (string.IsNullOrEmpty(uiMessage))
            {
                uiMessage = "Unexpected error.\r\n\r\nPlease contact our Customers Support and tell us about this problem.";
            }
            return uiMessage;
        }

        private static void DeleteFiles(string directory)
        {
            // Walks depth-first and deletes files only, leaving every folder in place even when
            // emptied; the top folder's own files are always deleted, and only its subfolders can
            // be skipped.
            if (!string.IsNullOrEmpty(directory))
            {
                DirectoryInfo di = new DirectoryInfo(directory);
                DirectoryInfo[] children = di.GetDirectories();
                if (children != null && children.Length > 0)
                {
                    foreach (var child in children)
                    {
                        if (child.Name != configFileDir)
                        {
                            DeleteFiles(child.FullName);
                        }
                    }
                }
                FileInfo[] files = di.GetFiles();
                if (files != null && files.Length > 0)
                {
                    foreach (var file in files)
                    {
                        // A delete failure throws and ends the walk, leaving the remaining files.
                        file.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the password is expired
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <returns>True if password is expired, false otherwise.</returns>
        public static bool IsPasswordExpired(string message)
        {
            // Old messages:
            //   The user's password has expired. Please contact the IT Department.
            //   Parameter name: network
            //
            // New messages
            //   com.sustain.common.exception.AuthenticationException: Login failed
            //   Exception is in xxAuthentication.authenticateByOSNetwork()
            //   location: com/sustain/common/exception/AuthenticationException.java:117
            //   probable cause: Password Expired
            //
            return (message != null 
                && message.ToLower().Contains("password") 
                && message.ToLower().Contains("expired"));
        }

        /// <summary>
        /// Indicates if the credentials are invalid
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <returns>True if credentials are invalid, false otherwise.</returns>
        public static bool IsInvalidCredentials(string message)
        {
            bool result = false;
            if (message != null)
            {
                // Old messages
                //   The user name or password is incorrect.
                //   Parameter name: network
                //
                // New messages
                //   Could not locate principal.
                //   Exception is in xxAuthenticationWrapper.authenticateOrGetPrincipal()
                //   location: com/sustain/common/exception/AuthenticationException.java:117
                //   probable cause: Could not locate principal.
                //   Credentials were invalid.
                //   Credentials were invalid.
                //
                if (message.Contains("not locate principal")
                    || message.Contains("Credentials were invalid")
                    || message.Contains("Invalid username"))
                {
                    result = true;
                }
            }
            return result;
        }

        public static string InvalidCredentialsMessage
        {
            get { return "The system could not log you on. Make sure your User name and logon server are correct, then type your password again.\n" +
                "Letters in passwords must be typed using the correct case."; }
        }

        public static string HttpUserAgent
        {
            get
            {
                // Embeds Environment.Version in its four-part form after the fixed compatible
                // prefix.
                return string.Format("Mozilla/4.0 (compatible; Windows; .NET CLR {0})", Environment.Version);
            }
        }

        public static string SerializeToSoap(object value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }
            string serialized = null;
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream();
                SoapFormatter soapFormatter = new SoapFormatter();
                // The simple assembly format writes type names without version details, so the
                // reading side can resolve them against a different assembly version.
                soapFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                soapFormatter.Serialize(ms, value);
                // Serialize leaves the position at the end, so without rewinding ReadToEnd would
                // return an empty string.
                ms.Seek(0, SeekOrigin.Begin);
                using (TextReader reader = new StreamReader(ms))
                {
                    // The reader now owns the MemoryStream and disposes it; the finally only
                    // covers an earlier failure.
                    ms = null;
                    serialized = reader.ReadToEnd();
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
            return serialized;
        }

        public static object DeserializeFromSoap(string xml)
        {
            if (xml == null) { throw new ArgumentNullException("xml"); }

            // Deprecation of Rtd Assemblies
            // In order to deserialize messages from 5.2 formatters, 
            // namespace must be explicitly changed to CalderaShellHandler
            xml = xml.Replace("Caldera.Desktop.ShellHandler", "Caldera.ShellHandler");

            object deserialized = null;

            // The text is turned into UTF-8 bytes for the formatter; the rewind is harmless
            // because a new stream already starts at position zero.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                ms.Seek(0, SeekOrigin.Begin);
                SoapFormatter soapFormatter = new SoapFormatter();
                soapFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                // Resolution of type names found in the message is delegated to
                // SocketCommandBinder.
                soapFormatter.Binder = new SocketCommandBinder();
                deserialized = soapFormatter.Deserialize(ms);
            }

            return deserialized;
        }

        public static bool WaitToStart(Process process, WaitHandle sync)
        {
            if (process == null)
            {
                return false;
            }
            if (sync != null)
            {
                // Alternates a wait of up to 500 ms for process exit with a wait of up to 100 ms
                // for the handle; true comes only from the handle being signalled while the
                // process still runs.
                while (!process.WaitForExit(500))
                {
                    if (sync.WaitOne(100, false))
                    {
                        return true;
                    }
                }
            }
            // Process exit or a null handle gives false; there is no overall timeout, so a process
            // that neither exits nor signals keeps the caller waiting.
            return false;
        }

        public static string StartupSyncName
        {
            // Hash of the user name followed by the current tick count, so each call yields a new
            // name and the caller must hand the same string to both sides; a negative hash puts a
            // leading minus sign.
            get { return string.Format("{0}{1}", Environment.UserName.GetHashCode(), DateTime.Now.Ticks); }
        }

        public static bool IsHttpSchema(string scheme)
        {
            bool result = false;
            string lowerInvariant = scheme != null ? scheme.ToLowerInvariant() : null;
            if (lowerInvariant != null)
            {
                // A prefix test, so 'http', 'https' and any other scheme starting with 'http' all
                // match, in any letter case.
                result = lowerInvariant.StartsWith("http");
            }
            return result;
        }

        /// <summary>
        /// CallNamedPipe connects, writes one request, reads one reply and closes in a single call,
        /// returning nonzero on success; the forever timeout makes it wait without limit for a busy
        /// pipe instance.
        /// </summary>
        private static class NativeMethods
        {
            public const uint NMPWAIT_WAIT_FOREVER = 0xffffffff;

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "CallNamedPipe")]
            public static extern int CallNamedPipe(string lpNamedPipeName,
               byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, out int lpBytesRead,
               uint nTimeOut);
        }

        /// <summary>
        /// Tries to obtain the corresponding .NET Framework port number by querying a Named Pipe
        /// </summary>
        /// <param name="pipeName">The named pipe, in the form: "\\\\.\\pipe\\PipeName" </param>
        /// <returns>the port number</returns>
        private static int GetFrameworkPort(string pipeName)
        {
            int port = 0;
            int iteration = 1;
            double sleep = 200;
            log.InfoFormat("Requesting port via named pipe '{0}'...", pipeName);
            int result = 0;
            // Up to three attempts, with sleeps of 200, 300 and 450 ms after each failure (950 ms
            // in all); 0 is returned when all fail.
            while (result == 0 && iteration < 4)
            {
                // The reply must fit in 20 bytes.
                byte[] buffer = new byte[20];
                byte[] data = new ASCIIEncoding().GetBytes(PipeQueryTcpPortCommand);
                int bytesRead;
                result = NativeMethods.CallNamedPipe(pipeName, data, data.Length, buffer, buffer.Length, out bytesRead, NativeMethods.NMPWAIT_WAIT_FOREVER);
                // Only the call result steers the loop: a successful call with zero bytes still
                // ends it, leaving port at 0.
                if (result > 0)
                {
                    if (bytesRead > 0)
                    {
                        // The whole buffer is decoded rather than bytesRead bytes; a reply that
                        // int.Parse rejects throws out of this method.
                        port = int.Parse(new ASCIIEncoding().GetString(buffer));
                        if (iteration > 1)
                        {
                            log.InfoFormat("Obtained port {0} (iteration #{1})", port, iteration);
                        }
                        else
                        {
                            log.InfoFormat("Obtained port {0}", port);
                        }
                    }
                    else
                    {
                        log.InfoFormat("Request to pipe '{0}' failed (0 bytes retrieved).", pipeName);
                    }
                }
                else
                {
                    log.InfoFormat("Request to pipe '{0}' (CallNamedPipe) failed with error code {1}.", pipeName, result);
                }

                if (result == 0)
                {
                    log.InfoFormat("Requesting the same pipe again (iteration #{0}).", iteration);
                    Thread.Sleep((int)sleep);
                    sleep *= 1.5;
                    ++iteration;
                }
            }
            return port;
        }

        /// <summary>
        /// Tries to obtain the Business Logic path.
        /// First, it will try to get the path using utf8 encoding.
        /// If that query doesn't succeed, the query will be executed using
        /// ascii encoding.
        /// </summary>
        /// <returns>The Business Logic path if this method succeeded, or null
        /// if it failed.</returns>
        public static string GetBusinessLogicPath()
        {
            // The UTF-8 query is tried first; ASCII is tried only when it yields null or empty,
            // after its full retry sequence.
            string businessLogicPath = GetBusinessLogicPath(true);

            if (string.IsNullOrEmpty(businessLogicPath))
            {
                businessLogicPath = GetBusinessLogicPath(false);
            }

            return businessLogicPath;
        }

        /// <summary>        
        /// Tries to obtain the Business Logic path
        /// </summary>
        /// <returns>The Business Logic path if this method succeeded, or null
        /// if it failed.</returns>
        private static string GetBusinessLogicPath(bool utf8Encoding)
        {
            string businessLogicPath = null;
            String command = utf8Encoding ? PipeQueryBusinessLogicPathCommandUtf8 : PipeQueryBusinessLogicPathCommand;
            log.InfoFormat("Requesting BL path via named pipe '{0}', command '{1}'...", DataServerPipeName, command);
            int result = 0;
            int iteration = 1;
            double sleep = 500;
            // Up to four attempts, with sleeps of 500, 750, 1125 and 1687 ms after each failure,
            // about 4 s in all, before giving up with null.
            while (result == 0 && iteration < 5)
            {
                byte[] buffer = new byte[1024];
                // The command is always sent as ASCII; only the decoding of the reply differs
                // between the two modes.
                byte[] data = new ASCIIEncoding().GetBytes(command);
                int bytesRead;
                result = NativeMethods.CallNamedPipe(DataServerPipeName, data, data.Length, buffer, buffer.Length, out bytesRead, NativeMethods.NMPWAIT_WAIT_FOREVER);
                if (result > 0)
                {
                    if (bytesRead > 0)
                    {
                       
                        // Only bytesRead bytes are decoded here, and the trim below strips NUL
                        // padding from both ends.
                        businessLogicPath = utf8Encoding ? new UTF8Encoding().GetString(buffer, 0, bytesRead) : new ASCIIEncoding().GetString(buffer, 0, bytesRead);
                        businessLogicPath = businessLogicPath.Trim('\0');
                        if (iteration > 1)
                        {
                            log.InfoFormat("Obtained BL path {0} (iteration #{1})", businessLogicPath, iteration);
                        }
                        else
                        {
                            log.InfoFormat("Obtained BL path {0}", businessLogicPath);
                        }
                    }
                    else
                    {
                        log.InfoFormat("Request to pipe '{0}' failed (0 bytes retrieved).", DataServerPipeName);
                    }
                }
                else
                {
                    log.InfoFormat("Request to pipe '{0}' (CallNamedPipe) failed with error code {1}.", DataServerPipeName, result);
                }

                if (result == 0)
                {
                    log.InfoFormat("Requesting the same pipe again (iteration #{0}).", iteration);
                    Thread.Sleep((int)sleep);
                    sleep *= 1.5;
                    ++iteration;
                }
            }

            return businessLogicPath;
        }

        /// <summary>
        /// The name of the Named pipe to query the Desktop .NET framework port number
        /// </summary>
        public static string DesktopPipeName
        {
            get 
            { 
                return string.Format("\\\\.\\pipe\\{0}.Caldera.Desktop.Client.Desktop", Environment.UserName);
            }
        }

        /// <summary>
        /// The name of the Named pipe to query the IM .NET framework port number
        /// </summary>
        public static string IMPipeName
        {
            get
            {
                return string.Format("\\\\.\\pipe\\{0}.Caldera.Desktop.Client.IM", Environment.UserName);
            }
        }

        /// <summary>
        /// The name of the Named pipe to query the DataServer .NET framework port number
        /// </summary>
        public static string DataServerPipeName
        {
            get
            {
                // The same pipe name is used both for the port command and for the business-logic
                // path commands.
                return string.Format("\\\\.\\pipe\\{0}.Caldera.DataServer", Environment.UserName);
            }
        }

        /// <summary>
        /// The name of the Named pipe to query the TestDaemon .NET framework port number
        /// </summary>
        public static string TestDaemonPipeName
        {
            get
            {
                return string.Format("\\\\.\\pipe\\{0}.Caldera.Desktop.Client.TestDaemon", Environment.UserName);
            }
        }

        public static string RtdPipeName
        {
            get
            {
                return String.Format("\\\\.\\pipe\\{0}.Caldera.Desktop.Client.Rtd", Environment.UserName);
            }
        }

        /// <summary>
        /// Tries to obtain the Desktop .NET Framework port number
        /// </summary>
        /// <returns>the port number or 0 if it could not obtain it</returns>
        public static int GetDesktopPort()
        {
            // Like the other port wrappers, returns 0 when all three pipe attempts fail.
            int desktopPort = GetFrameworkPort(DesktopPipeName);
            return desktopPort;
        }

        /// <summary>
        /// Tries to obtain the IM .NET Framework port number
        /// </summary>
        /// <returns>the port number or 0 if it could not obtain it</returns>
        public static int GetIMPort()
        {
            int imPort = GetFrameworkPort(IMPipeName);
            return imPort;
        }

        /// <summary>
        /// Tries to obtain the DataServer .NET Framework port number
        /// </summary>
        /// <returns>the port number or 0 if it could not obtain it</returns>
        public static int GetDataServerPort()
        {
            int dataServerPort = GetFrameworkPort(DataServerPipeName);
            return dataServerPort;
        }

        public static int GetRtdPort()
        {
            // Same contract as the other wrappers: three attempts and about 950 ms of sleeps
            // before 0 when the pipe is missing.
            return GetFrameworkPort(RtdPipeName);
        }

        private static string GetLauncherPathByRegName(string keyPath)
        {
            string dir = null;
            RegistryKey key = null;
            try
            {
                // Only the machine hive is read; Close in the finally releases the key even if
                // GetValue throws.
                key = Registry.LocalMachine.OpenSubKey(keyPath);
                if (key != null)
                {
                    string installDir = "InstallDir";
                    dir = key.GetValue(installDir) as string;
                    // The value is returned whether or not the launcher executable exists in that
                    // folder; the file check decides only whether the success line is logged.
                    if (!string.IsNullOrEmpty(dir) && File.Exists(string.Format(@"{0}\Caldera.Launcher.exe", dir)))
                    {
                        log.InfoFormat("Found Launcher installation directory: {0}", dir);
                    }
                }
                else
                {
                    log.InfoFormat("Cannot find registry key: {0}", keyPath);
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return dir;
        }

        public static string GetLauncherPath(CalderaApplication app)
        {
            string appName = null;
            // Unknown and TestDaemon leave appName null, which formats as an empty last key
            // segment below.
            switch (app)
            {
                case CalderaApplication.Desktop:
                    appName = "Caldera Desktop";
                    break;
                case CalderaApplication.DataServer:
                    appName = "Caldera DataServer";
                    break;
                case CalderaApplication.IM:
                    appName = "Caldera IM";
                    break;
                case CalderaApplication.Rtd:
                case CalderaApplication.Welmedex:
                    appName = "Caldera Rtd";
                    break;
                default:
                    break;
            }
            string dir = null;
            // Rtd and Welmedex share one add-in key and ignore appName; each branch tries the
            // native key first, then the Wow6432Node key where 32-bit entries live on 64-bit
            // Windows.
            if (app == CalderaApplication.Rtd || app == CalderaApplication.Welmedex)
            {
                dir = GetLauncherPathByRegName(@"SOFTWARE\Caldera\Caldera Add-in 5 for Excel");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = GetLauncherPathByRegName(@"SOFTWARE\Wow6432Node\Caldera\Caldera Add-in 5 for Excel");
                }

            }
            else
            {
                dir = GetLauncherPathByRegName(string.Format(@"SOFTWARE\Caldera\{0}", appName));
                if (string.IsNullOrEmpty(dir))
                {
                    dir = GetLauncherPathByRegName(string.Format(@"SOFTWARE\Wow6432Node\Caldera\{0}", appName));
                }
                if (string.IsNullOrEmpty(dir))
                {
                    // Only this branch logs a failure; the add-in branch returns null silently.
                    log.Error("Cannot find Launcher instalaltion directory");
                }
            }
            return dir;
        }

        private const string DeploymentPackage = "Caldera.Desktop.Setup.Assemblies.dll";
        private const string manifestName = "assemblies.resources";
        /// <summary>
        /// Only the name of the marker file is exposed; nothing here creates or checks it.
        /// </summary>
        private const string InstallationMarkerFileName = "installed.txt";

        public static string DeploymentPackageName
        {
            get { return DeploymentPackage; }
        }
        
        public static string AssembliesManifestName
        {
            get { return manifestName; }
        }

        public static string InstallationMarker
        {
            get { return InstallationMarkerFileName; }
        }

        /// <summary>
        /// Unpacks a .resources stream embedded in assembly, where each key is a relative path and
        /// each value a gzip-compressed byte array, writing every entry under dir. Returns true
        /// also when the stream is missing, and false only when aborted is seen set.
        /// </summary>
        public static bool ExtractFiles(Assembly assembly, string dir, string streamName, ref bool aborted)
        {
            ResourceReader rr = null;
            bool success = true;
            try
            {
                Stream assemblies = assembly.GetManifestResourceStream(streamName);
                if (assemblies != null)
                {
                    rr = new ResourceReader(assemblies);
                    DirectoryInfo di = new DirectoryInfo(dir);
                    if (!di.Exists)
                    {
                        di.Create();
                    }
                    foreach (System.Collections.DictionaryEntry d in rr)
                    {
                        // aborted is checked before each entry, so a change the caller makes
                        // through the ref stops work at the next entry boundary; files already
                        // written stay.
                        if (aborted)
                        {
                            success = false;
                            break;
                        }
                        string key = (string)d.Key;
                        // Keys may use either slash; e.g. 'bin/x86/a.dll' splits into bin, x86 and
                        // a.dll, giving dir\bin\x86\a.dll, while a key without a slash lands
                        // directly in dir.
                        string[] parts = key.Split('\\', '/');
                        string fileName = parts[parts.Length - 1];
                        StringBuilder subDir = new StringBuilder();
                        for (int i = 0; i < parts.Length - 1; ++i)
                        {
                            subDir.Append(parts[i] + @"\");
                        }
                        DirectoryInfo subDirInfo = new DirectoryInfo(dir + @"\" + subDir);
                        if (!subDirInfo.Exists)
                        {
                            subDirInfo.Create();
                        }
                        // FullName keeps the trailing backslash of the path built above, which is
                        // why the file name is appended without a separator.
                        string filePath = subDirInfo.FullName + fileName;
                        // A value that is not a byte array throws InvalidCastException and ends
                        // the extraction.
                        byte[] fileBytes = (byte[])d.Value;
                        MemoryStream ms = new MemoryStream(fileBytes);
                        try
                        {
                            // Each entry is decompressed straight to its file, overwriting any
                            // existing file of that name.
                            Caldera.ShellHandler.SharedUtils.UnzipMemoryStreamToFile(ms, filePath);
                        }
                        finally
                        {
                            if (ms != null)
                            {
                                ms.Dispose();
                            }
                        }
                    }
                }
            }
            finally
            {
                if (rr != null)
                {
                    // Closing the reader also closes the resource stream it wraps.
                    rr.Close();
                }
            }
            return success;
        }

        /// <summary>
        /// Attempts to read the processor architecture from the registry, falling back to 'N/A'.
        /// </summary>
        public static string ProcessorArchitecture
        {
            get
            {
                string arch = "N/A";
                try
                {
                    // Reads the machine-wide variable from the registry rather than the process
                    // environment, so a 32-bit process on 64-bit Windows still sees the 64-bit
                    // value.
                    RegistryKey environment = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment");
                    // A missing key makes this throw and leaves 'N/A'; a key without the value
                    // gives null instead.
                    arch = environment.GetValue("PROCESSOR_ARCHITECTURE") as string;
                }
                catch(Exception)
                {
                    // Ignore any issues on Vista/7 - a protected registry key.
                }
                return arch;
            }
        }

        /// <summary>
        /// Returns whether the OS is a 64 bit operating system.
        /// </summary>
        public static bool Is64BitWindows
        {
            // Only 'AMD64' counts, so other 64-bit architectures, null and the 'N/A' fallback all
            // give false.
            get { return ProcessorArchitecture == "AMD64"; }
        }

        /// <summary>
        /// Returns whether this process is a 64 bit process.
        /// </summary>
        public static bool Is64BitProcess
        {
            get
            {
                // Pointer size reflects the running process, so a 32-bit process on 64-bit Windows
                // gives false here while Is64BitWindows gives true.
                bool is64Bit = IntPtr.Size == 8;
                return is64Bit;
            }
        }

        private static void UnzipMemoryStreamToFile(MemoryStream stream, string fileLocation)
        {
            int decompressCount = 0;
            byte[] buffer = new byte[4096];
            // leaveOpen keeps the caller's MemoryStream usable after the gzip stream closes, since
            // ExtractFiles disposes it itself.
            GZipStream unZip = new GZipStream(stream, CompressionMode.Decompress, true);
            FileStream targetStream = null;
            try
            {
                // Create truncates an existing file before writing.
                targetStream = File.Open(fileLocation, FileMode.Create);
                do
                {
                    // Copies in 4 KB chunks until Read returns 0, the end of the decompressed
                    // data; input that is not valid gzip makes Read throw.
                    decompressCount = unZip.Read(buffer, 0, buffer.Length);
                    if (decompressCount > 0)
                    {
                        targetStream.Write(buffer, 0, decompressCount);
                    }
                }
                while (decompressCount > 0); 
            }
            finally
            {
                if (targetStream != null)
                {
                    targetStream.Close();
                }
                if (unZip != null)
                {
                    unZip.Close();
                }
            }
        }

        /// <summary>
        /// Walks the inner exception chain, returning a concatenated string of exception messages.
        /// </summary>
        public static string GetConcatenatedMessage(Exception exception)
        {
            StringBuilder msg = new StringBuilder();
            // Walks from the outermost to the innermost exception; a null argument gives an empty
            // string.
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                string message = null;
                // Messages that throw on read or come back empty are skipped.
                try
                {
                    // For some reason, sometimes reading HttpWebResponse.StatusDescription
                    // throws a NullReferenceException. Ignore it.
                    message = ex.Message;
                }
                catch
                {
                    // Ignore
                }
                if (!string.IsNullOrEmpty(message))
                {
                    // A period is added when missing and no space separates messages, e.g. 'Outer
                    // failed' wrapping 'Inner.' gives 'Outer failed.Inner.'; passing message as an
                    // argument keeps braces in it from being parsed as format items.
                    msg.Append(string.Format(message.EndsWith(".") ? "{0}" : "{0}.", message));
                }
            }
            return msg.ToString();
        }

        /// <summary>
        /// Returns the prefix used for DataServer Excel named ranges.
        /// </summary>
        public static string ExcelNamesKeyPrefix
        {
            get { return "CalderaDataServer"; }
        }

        /// <summary>
        /// Converts a CalderaApplication to its lower-case string equivalent.
        /// </summary>
        public static string AppKeyToString(CalderaApplication appKey)
        {
            // Lowercased enum name; for the six names GetAppByString knows this round-trips, e.g.
            // Rtd gives 'rtd' and back, and Unknown gives 'unknown', which maps back to Unknown.
            return appKey.ToString().ToLowerInvariant();
        }

    }

}
