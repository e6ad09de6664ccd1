// Excel stand-in: one running RTD server, its topics and the IRTDUpdateEvent Excel gave it.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal class RtdServerConnection
    {
        private readonly RtdHost m_host;
        private readonly Dictionary<string, RtdTopic> m_topicsByStrings = new Dictionary<string, RtdTopic>();
        private readonly Dictionary<int, RtdTopic> m_topicsById = new Dictionary<int, RtdTopic>();
        private readonly SynchronizationContext m_uiContext;

        internal RtdServerConnection(RtdHost host, string progId, IRtdServer server)
        {
            m_host = host;
            ProgId = progId;
            Server = server;
            // Excel calls the server on its own (UI) thread; the stand-in posts there too
            m_uiContext = SynchronizationContext.Current;
            UpdateEvent = new RtdUpdateEvent(this);
        }

        internal string ProgId { get; private set; }
        internal IRtdServer Server { get; private set; }
        internal RtdUpdateEvent UpdateEvent { get; private set; }
        internal bool RefreshPending { get; set; }

        internal int TopicCount
        {
            get { return m_topicsById.Count; }
        }

        internal RtdTopic Find(string[] strings)
        {
            RtdTopic topic;
            m_topicsByStrings.TryGetValue(string.Join("\u0001", strings), out topic);
            return topic;
        }

        internal RtdTopic Find(int id)
        {
            RtdTopic topic;
            m_topicsById.TryGetValue(id, out topic);
            return topic;
        }

        internal void Add(RtdTopic topic)
        {
            m_topicsByStrings[string.Join("\u0001", topic.Strings)] = topic;
            m_topicsById[topic.Id] = topic;
        }

        internal void Remove(RtdTopic topic)
        {
            m_topicsByStrings.Remove(string.Join("\u0001", topic.Strings));
            m_topicsById.Remove(topic.Id);
        }

        /// <summary>From the server's thread: one RefreshData is queued on the UI thread until it has run.</summary>
        internal void OnUpdateNotify()
        {
            lock (this)
            {
                if (RefreshPending)
                {
                    return;
                }
                RefreshPending = true;
            }
            post(delegate { m_host.Refresh(this); });
        }

        /// <summary>The server asks to be let go: Excel calls ServerTerminate.</summary>
        internal void OnDisconnect()
        {
            post(delegate { m_host.Terminate(this); });
        }

        private void post(Action action)
        {
            SendOrPostCallback callback = delegate
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine("Excel stand-in: RTD call failed: " + exception);
                }
            };
            if (m_uiContext != null)
            {
                m_uiContext.Post(callback, null);
            }
            else
            {
                // Without a context captured at creation, Refresh and Terminate run on a pool
                // thread, while Excel always calls the server on its own thread.
                ThreadPool.QueueUserWorkItem(state => callback(state));
            }
        }
    }
}
