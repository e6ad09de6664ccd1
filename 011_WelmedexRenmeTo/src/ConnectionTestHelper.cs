/*
 * Runs a connection check against the Caldera Toolkit and reports it through three events: start,
 * failure and end. RunTest drives a real-time-data COM server by reflection. It subscribes five
 * topics, polls them five times and then unsubscribes, logging every call into one shared
 * StringBuilder. RunSimpleTest instead has ProxyHelper open a connection to the configured API
 * URL, handing it getApiVersion as a callback that reports the server's API version. In both paths
 * the end event carries the accumulated log, and testRTD also appends lines from the newest
 * application log file written since the run began.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixClientCommon;
using NSpring.Logging;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace Welmedex.RenmeTo
{
    public delegate void ConnectionTestStartEventHandler(object sender, ConnectionTestStartEventArgs e);
    public delegate void ConnectionTestEndEventHandler(object sender, ConnectionTestEndEventArgs e);
    public delegate void ConnectionTestFailEventHandler(object sender, ConnectionTestFailEventArgs e);

    public class ConnectionTestHelper
    {
        public event ConnectionTestStartEventHandler ConnectionTestStart;
        public event ConnectionTestEndEventHandler ConnectionTestEnd;
        public event ConnectionTestFailEventHandler ConnectionTestFail;

        /// <summary>
        /// ProgID that testRTD passes to CreateObject to obtain the RTD server.
        /// </summary>
        private const string RTDProgID = @"CalderaRtdServer";

        /// <summary>
        /// Shared log buffer written by Log and copied into every end message; only RunSimpleTest
        /// clears it.
        /// </summary>
        private StringBuilder m_logBuilder = new StringBuilder();
        /// <summary>
        /// Assigned in RunSimpleTest before InitialiseConnection, because getApiVersion reads its
        /// Proxy when LAN override is enabled.
        /// </summary>
        private ProxyHelper m_proxyHelper;

        #region Constructors
        public ConnectionTestHelper()
        {
        }
        #endregion Constructors

        #region Methods

        #region Public
        #region RunTest
        /// <summary>
        /// The update-event ProgID matches the one registered on TestUpdateEvent, so the RTD server
        /// receives that COM-visible object as its callback.
        /// </summary>
        public void RunTest(bool integrated = false)
        {
            testRTD(RTDProgID, @"MSFRTD.UpdateEvent");
        }
        #endregion RunTest

        #region RunSimpleTest
        public void RunSimpleTest()
        {
            logStartMessage();
            try
            {
                // The clear runs after the start event, so only messages from this run reach the
                // end message.
                m_logBuilder.Clear();

                // getApiVersion is only handed over as a callback, so on success the end event
                // comes from that callback rather than from this method.
                m_proxyHelper = new ProxyHelper(getApiVersion, RtdLocalConfig.Instance);
                // Handlers are attached before InitialiseConnection so that messages raised during
                // it are captured.
                m_proxyHelper.LogError += proxyHelper_LogError;
                m_proxyHelper.LogMessage += proxyHelper_LogMessage;
                m_proxyHelper.InitialiseConnection(RtdLocalConfig.Instance.ApiUrl);
            }
            catch (Exception ex)
            {
                OnConnectionTestFail(string.Format("{0}{1}{2}{3}{4}"
                                                   , ex.Message
                                                   , Environment.NewLine
                                                   , ex.StackTrace
                                                   , Environment.NewLine
                                                   , Environment.NewLine));

                // On failure the end event is also raised, so listeners see completion either way,
                // with the log gathered so far.
                OnConnectionTestEnd(string.Format("{0}{1}{2}{3}"
                                                  , m_logBuilder.ToString()
                                                  , Environment.NewLine
                                                  , Environment.NewLine
                                                  , string.Format("---{0} completed---"
                                                                  , @"Caldera Toolkit connection test")));
            }
        }
        #endregion RunSimpleTest
        #endregion Public

        #region Private
        private void logStartMessage()
        {
            string bit = @"32";
            // IntPtr.Size is 8 in a 64-bit process, which gives "----Starting 64 bit Caldera
            // Toolkit connection test---".
            if (IntPtr.Size == 8)
                bit = @"64";
            OnConnectionTestStart(string.Format("----Starting {0} bit {1}"
                , bit
                , @"Caldera Toolkit connection test---", Environment.NewLine));
        }
        private void getApiVersion(object data)
        {
            var apiUrl = data as string;
            ApiVersion apiVersion = null;

            // Null, empty or non-string data raises no event at all.
            if (!string.IsNullOrEmpty(apiUrl))
            {
                // A configured timeout of 0 or less falls back to 30, while a value such as 45 is
                // used as is.
                int timeOut = RtdLocalConfig.Instance.QueryTimeout > 0 ? RtdLocalConfig.Instance.QueryTimeout : 30;
                ApiClient api = new ApiClient(apiUrl, timeOut);

                if (RtdLocalConfig.Instance.EnableLanOverride)
                {
                    // Without LAN override, ApiClient keeps its own default proxy settings.
                    api.Proxy = m_proxyHelper.Proxy;
                }

                apiVersion = api.getApiVersion();
                // For a major version of 2 and a minor version of 1, the message contains "API
                // Version 2.1" between the log and the completion line.
                OnConnectionTestEnd(string.Format("{0}{1}{2}{3}{4}{5}"
                    , m_logBuilder.ToString()
                    , Environment.NewLine
                    , string.Format("API Version {0}.{1}", apiVersion.MajorVersion, apiVersion.MinorVersion)
                    , Environment.NewLine
                    , Environment.NewLine
                    , string.Format("---{0} completed---"
                        , @"Caldera Toolkit connection test")));
            }
        }
        /// <summary>
        /// Reads the whole file and keeps only lines whose first 23 characters parse as a date and
        /// time at or after runStartTime. Shorter or unparsable lines are dropped, even when they
        /// follow a kept line.
        /// </summary>
        private string getLogMessagesFromLogFile(FileInfo logFile, DateTime runStartTime)
        {
            StringBuilder stringBuilder = new StringBuilder();

            string line;
            using (StreamReader streamReader = new StreamReader(logFile.FullName))
            {
                while ((line = streamReader.ReadLine()) != null)
                {
                    DateTime dateTimeValue;
                    if (line.Length >= 23 && DateTime.TryParse(line.Substring(0, 23), out dateTimeValue) && dateTimeValue >= runStartTime)
                    {
                        stringBuilder.AppendLine(line);
                    }
                }
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Creates the RTD server and update event by ProgID, then calls ServerStart, ConnectData,
        /// Heartbeat with RefreshData, DisconnectData and ServerTerminate in that order. The end
        /// event is raised in finally, so it follows a fail event whenever an exception occurs.
        /// </summary>
        private void testRTD(string rtdProgID, string rtdUpdateEventProgID)
        {
            logStartMessage();

            // Captured before any COM call, so that log-file lines written during the run pass the
            // filter in getLogMessagesFromLogFile.
            DateTime runStartTime = DateTime.Now;

            try
            {
                // The objects are late bound, so every later call goes through InvokeMethod by
                // name.
                var rtdServer = Microsoft.VisualBasic.Interaction.CreateObject(rtdProgID);
                Log(Level.Debug, "RTD", "rtdServer = {0}", rtdServer.ToString());
  
                var rtdUpdateEvent = Microsoft.VisualBasic.Interaction.CreateObject(rtdUpdateEventProgID);
                Log(Level.Debug, "RTD", "updateEvent = {0}", rtdUpdateEvent.ToString());

                object[] serverStartArgs = new object[] { rtdUpdateEvent };
                InvokeMethod("ServerStart", rtdServer, serverStartArgs);

                bool blankStrings = true;

                // Topics get ids 1 to 5 in insertion order, and RefreshData results are mapped
                // back to their labels through these keys.
                int topicId = 1;
                var topics = new Dictionary<int, Tuple<string, object[]>>();
                topics.Add(topicId++, Tuple.Create<string, object[]>("Server Url", new object[] { "SysInfo", "", "serverUrl" }));
                topics.Add(topicId++, Tuple.Create<string, object[]>("Server Version", new object[] { "SysInfo", "", "serverVersion" }));
                topics.Add(topicId++, Tuple.Create<string, object[]>("Client Version", new object[] { "SysInfo", "", "clientVersion" }));
                topics.Add(topicId++, Tuple.Create<string, object[]>("Instrument Name", new object[] { "GroupData", "", "InstrumentName", "", "", "ANY", "MSFT", "DATATYPE", "INSTRUMENT" }));
                topics.Add(topicId++, Tuple.Create<string, object[]>("Exchange Rate", new object[] { "Rates", "", "ExchangeRate", "", "", "CURRENCYISO", "GBP", "DATATYPE", "CURRENCY" }));

                foreach (var key in topics.Keys)
                {
                    var topic = topics[key];
                    object[] connectDataArgs = new object[] { key, topic.Item2, blankStrings };
                    // The topic label is used as valueName, so ConnectData's returned initial
                    // value is logged under that label.
                    InvokeMethod("ConnectData", rtdServer, connectDataArgs, valueName: topic.Item1);
                }

                int count = 0;

                // Five passes two seconds apart, about ten seconds of polling plus call time.
                do
                {
                    System.Threading.Thread.Sleep(2000);
                    count++;

                    InvokeMethod("Heartbeat", rtdServer);

                    int topicCount = 0;
                    object[] refreshDataArgs = new object[] { topicCount };
                    // valueName is null, so the whole array is not logged here; each value is
                    // logged per topic below.
                    object[,] data = InvokeMethod("RefreshData", rtdServer, refreshDataArgs, valueName: null) as object[,];
                    if (data != null && data.Length > 0)
                    {
                        // Row 0 holds topic ids and row 1 their values, so an upper bound of 2
                        // means three columns, each one updated topic.
                        var range = data.GetUpperBound(1);
                        for (int index = 0; index <= range; index++)
                        {
                            // Ids that are not in the dictionary are skipped rather than logged.
                            var topicKey = (int)data.GetValue(0, index);
                            if (topics.ContainsKey(topicKey))
                            {
                                Log(Level.Debug, "RTD", "{0} = {1}", topics[topicKey].Item1, data.GetValue(1, index));
                            }
                        }
                    }
                } while (count < 5);

                foreach (var key in topics.Keys)
                {
                    object[] disconnectDataArgs = new object[] { key };
                    InvokeMethod("DisconnectData", rtdServer, disconnectDataArgs);
                }
                InvokeMethod("ServerTerminate", rtdServer);
                
            }
            catch (Exception ex)
            {
                OnConnectionTestFail(string.Format("{0}{1}{2}{3}{4}"
                                                   , ex.ToString()
                                                   , Environment.NewLine
                                                   , ex.StackTrace
                                                   , Environment.NewLine
                                                   , Environment.NewLine));
            }
            finally
            {
                //
                // read rtd logging and processing logging from logs between start and end datetime
                //
                FileInfo logFile = SharedHelper.GetMostRecentLogFile(LogDirectoryPath);
                string relevantLog = string.Empty;
                if (logFile != null)
                {
                    // relevantLog stays empty when the directory has no ApplicationLog_*.txt file.
                    relevantLog = getLogMessagesFromLogFile(logFile, runStartTime);
                }

                string notificationMessage = string.Format("{0}{1}{2}{3}{4}"
                                                           , m_logBuilder.ToString()
                                                           , Environment.NewLine
                                                           , relevantLog
                                                           , Environment.NewLine
                                                           , string.Format("---{0} completed---", @"Caldera Toolkit connection test"));

                OnConnectionTestEnd(notificationMessage);
            }
        }
        /// <summary>
        /// Logs the call as "method(args)", invokes a public instance method by reflection, and
        /// logs the result under valueName unless valueName is null. Callers pass either null or a
        /// non-empty parameter array.
        /// </summary>
        private object InvokeMethod(string method, object server, object[] parameters = null, string valueName = "Result")
        {
            
            string paramStr = string.Empty;
            if (parameters != null)
            {
                StringBuilder sb = new StringBuilder();

                foreach (var p in parameters)
                {
                    if (p is object[])
                    {
                        // Array arguments are joined with "|", so {"SysInfo","","serverUrl"} logs
                        // as "SysInfo||serverUrl".
                        sb.AppendFormat(",{0}", string.Join("|", p as object[]));
                    }
                    else
                    {
                        sb.AppendFormat(",{0}", p.ToString());
                    }
                }

                // Drops the leading comma, so arguments 1, the SysInfo array and true give
                // "1,SysInfo||serverUrl,True".
                paramStr = sb.ToString(1, sb.Length - 1);
            }
            Log(Level.Debug, "RTD", "{0}({1})", method, paramStr);

            object result = server.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, server, parameters);

            if (valueName != null)
            {
                // A null result, such as from a void method, is logged as "void".
                string resultStr = @"void";
                if (result != null)
                {
                    if (result is object[,])
                    {
                        // A 2-D result is flattened in row-major order into one comma-separated
                        // string.
                        resultStr = string.Join(@",", (result as object[,]).Cast<object>().ToArray());
                    }
                    else
                    {
                        resultStr = result.ToString();
                    }
                }
                Log(Level.Debug, "RTD", "{0} = {1}", valueName, resultStr);
            }

            return result;
        }

        #endregion Private

        #region Logging
        private string LogDirectoryPath
        {
            // The folder "Caldera Toolkit" under the user's Personal (Documents) folder, where
            // testRTD looks for the newest application log.
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit"); }
        }

        private void Log(Level logLevel, string category, string format, params object[] args)
        {
            // Each entry reads, for example, "[Debug] RTD ServerStart(...)"; format and args go
            // through string.Format.
            m_logBuilder.AppendLine(string.Format("[{0}] {1} {2}", logLevel, category, string.Format(format, args)));
        }

        private void proxyHelper_LogMessage(Level logLevel, string message)
        {
            Log(logLevel, "Proxy", message);
        }
        /// <summary>
        /// Proxy errors raise only the fail event; no end event follows from here.
        /// </summary>
        private void proxyHelper_LogError(Exception ex)
        {
            OnConnectionTestFail(string.Format("{0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));

        }
        #endregion Logging

        #region Event Helpers
        /// <summary>
        /// Raised synchronously on the calling thread; with no subscribers it does nothing.
        /// </summary>
        protected virtual void OnConnectionTestStart(string message)
        {
            if (ConnectionTestStart != null)
            {
                ConnectionTestStart(this, new ConnectionTestStartEventArgs(message));
            }
        }
        protected virtual void OnConnectionTestEnd(string message)
        {
            if (ConnectionTestEnd != null)
            {
                ConnectionTestEnd(this, new ConnectionTestEndEventArgs(message));
            }
        }
        protected virtual void OnConnectionTestFail(string message)
        {
            if (ConnectionTestFail != null)
            {
                ConnectionTestFail(this, new ConnectionTestFailEventArgs(message));
            }
        }
        #endregion Event Helpers

        #endregion Methods
    }
}
