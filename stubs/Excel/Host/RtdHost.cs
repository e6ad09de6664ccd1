// Excel stand-in: Excel's side of RTD. =RTD(progId, server, topics...) creates the server by its [ProgId]
// from the loaded assemblies, calls ServerStart with an IRTDUpdateEvent, ConnectData once per distinct topic,
// RefreshData on the UI thread after UpdateNotify (then recalculates the cells of the updated topics),
// DisconnectData when no formula uses a topic any more and ServerTerminate when a server has no topics left or on exit.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal partial class RtdHost
    {
        private readonly ApplicationClass m_application;
        private readonly Dictionary<string, RtdServerConnection> m_servers = new Dictionary<string, RtdServerConnection>(StringComparer.OrdinalIgnoreCase);
        private int m_lastTopicId;

        internal RtdHost(ApplicationClass application)
        {
            m_application = application;
        }

        /// <summary>The current value of the topic (connected on first use); the topic is linked to the cell.</summary>
        internal object Rtd(object progId, object[] topics, Cell cell)
        {
            // The formula's server argument is dropped in FormulaFunctions, so the server always
            // runs in this process; Excel uses the named machine when one is given.
            RtdServerConnection connection = getServer(FormulaEvaluator.ToText(progId));
            if (connection == null)
            {
                // This is the text "#N/A", not the #N/A error value Excel shows for a server it
                // cannot start; a failed ConnectData below gets the same text.
                return "#N/A";
            }
            string[] strings = new string[topics.Length];
            for (int i = 0; i < topics.Length; i++)
            {
                strings[i] = topics[i] == null ? string.Empty : FormulaEvaluator.ToText(topics[i]);
            }

            RtdTopic topic = connection.Find(strings);
            if (topic == null)
            {
                topic = new RtdTopic(connection, ++m_lastTopicId, strings);
                connection.Add(topic);
                Array values = (object[])strings.Clone();
                bool getNewValues = true;
                try
                {
                    topic.Value = connection.Server.ConnectData(topic.Id, ref values, ref getNewValues);
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine("Excel stand-in: ConnectData failed: " + exception);
                    topic.Value = "#N/A";
                }
            }
            if (cell != null && !cell.Topics.Contains(topic))
            {
                cell.Topics.Add(topic);
                if (!topic.Cells.Contains(cell))
                {
                    topic.Cells.Add(cell);
                }
            }
            return topic.Value;
        }

        internal List<RtdTopic> BeginCell(Cell cell)
        {
            List<RtdTopic> previous = cell.Topics;
            cell.Topics = new List<RtdTopic>();
            return previous;
        }

        /// <summary>Topics the cell used before and no longer uses lose the cell; a topic no cell uses is disconnected.</summary>
        internal void EndCell(Cell cell, List<RtdTopic> previousTopics)
        {
            foreach (RtdTopic topic in previousTopics)
            {
                if (!cell.Topics.Contains(topic))
                {
                    topic.Cells.Remove(cell);
                    if (topic.Cells.Count == 0)
                    {
                        disconnect(topic);
                    }
                }
            }
        }

        internal void ReleaseCell(Cell cell)
        {
            EndCell(cell, BeginCell(cell));
        }

        /// <summary>Calls ServerTerminate on every running server (Excel's exit).</summary>
        internal void TerminateAll()
        {
            foreach (RtdServerConnection connection in new List<RtdServerConnection>(m_servers.Values))
            {
                terminate(connection);
            }
        }

        /// <summary>RefreshData, then the new values go into the topics and the sheets of their cells recalculate.</summary>
        internal void Refresh(RtdServerConnection connection)
        {
            connection.RefreshPending = false;
            if (!m_servers.ContainsValue(connection))
            {
                return;
            }
            int topicCount = 0;
            // Excel waits out its RTD throttle interval before calling RefreshData; here it runs
            // as soon as the UI thread takes the posted call.
            Array data = connection.Server.RefreshData(ref topicCount);
            if (data == null)
            {
                return;
            }
            List<WorksheetClass> sheets = new List<WorksheetClass>();
            int first = data.GetLowerBound(1);
            for (int i = first; i < first + topicCount; i++)
            {
                RtdTopic topic = connection.Find(Convert.ToInt32(data.GetValue(data.GetLowerBound(0), i)));
                if (topic == null)
                {
                    continue;
                }
                topic.Value = data.GetValue(data.GetLowerBound(0) + 1, i);
                foreach (Cell cell in topic.Cells)
                {
                    if (!sheets.Contains(cell.Sheet))
                    {
                        sheets.Add(cell.Sheet);
                    }
                }
            }
            foreach (WorksheetClass sheet in sheets)
            {
                sheet.Calculate();
            }
        }

        internal void Terminate(RtdServerConnection connection)
        {
            if (m_servers.ContainsValue(connection))
            {
                terminate(connection);
            }
        }

        private void disconnect(RtdTopic topic)
        {
            RtdServerConnection connection = topic.Connection;
            connection.Remove(topic);
            try
            {
                connection.Server.DisconnectData(topic.Id);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Excel stand-in: DisconnectData failed: " + exception);
            }
            if (connection.TopicCount == 0)
            {
                terminate(connection);
            }
        }

        private void terminate(RtdServerConnection connection)
        {
            m_servers.Remove(connection.ProgId);
            try
            {
                connection.Server.ServerTerminate();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Excel stand-in: ServerTerminate failed: " + exception);
            }
        }

        /// <summary>The running server of this ProgId, or a new one created and started; null when none can be.</summary>
        private RtdServerConnection getServer(string progId)
        {
            RtdServerConnection connection;
            if (m_servers.TryGetValue(progId, out connection))
            {
                return connection;
            }
            Type type = FindProgId(progId);
            if (type == null)
            {
                Console.Error.WriteLine("Excel stand-in: no RTD server with ProgId " + progId + " in the loaded assemblies");
                return null;
            }
            IRtdServer server = (IRtdServer)Activator.CreateInstance(type);
            connection = new RtdServerConnection(this, progId, server);
            m_servers.Add(progId, connection);
            int started;
            try
            {
                started = server.ServerStart(connection.UpdateEvent);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Excel stand-in: ServerStart failed: " + exception);
                started = 0;
            }
            if (started <= 0)
            {
                m_servers.Remove(progId);
                return null;
            }
            return connection;
        }

        /// <summary>The class with this [ProgId] that implements IRtdServer, in the assemblies loaded into this process.</summary>
        internal static Type FindProgId(string progId)
        {
            // The class is looked up by its [ProgId] attribute among the loaded assemblies, not in
            // the COM registry as in Excel; a class without the attribute, which COM registration
            // would list under its full type name, is never found.
            string excelAssembly = typeof(IRtdServer).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                bool usesExcel = assembly == typeof(IRtdServer).Assembly;
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    usesExcel |= reference.Name == excelAssembly;
                }
                if (!usesExcel)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exception)
                {
                    types = exception.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !typeof(IRtdServer).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    if (attribute != null && string.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase))
                    {
                        return type;
                    }
                }
            }
            return null;
        }
    }
}
