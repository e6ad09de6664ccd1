/*
 * Caches objects per logical call. Entries are keyed by the current RemoteContextData's
 * CallContextKey, or "" without one, paired with a caller key, and each entry records when it was
 * last touched. RemoteContextData lives in the logical CallContext, and every cache operation
 * reads it to choose both the key and the timestamp. There is one static cache instance per
 * TKey/TData pair, and Initialise clears it and sets its switches. AddOrUpdate and Add insert or
 * refresh entries, while Get blocks until a matching entry exists. Only Add pulses waiting Get
 * calls, and a lock on the dictionary guards every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using NSpring.Logging;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters.Binary;

namespace Sollavo.Util.Serialization
{
    //cache for serialized objects: Cached entities are stored with the request call context in mind.
    //Cached entities will not be used beyond their original context, but will be put back in the cache
    //  within an existing call context.
    [Serializable]
    public class RemoteContextData : ILogicalThreadAffinative
    {
        /// <summary>
        /// Slot name under which SetContext stores and GetContext reads the instance.
        /// </summary>
        public const string CONTEXT_DATA_NAME = "RemotingContextData";
        public string CallContextKey { get; set; }
        public DateTime ClientCallStartTime { get; set; }
        public TimeSpan ClientCallExecutionTime { get; set; }
        public TimeSpan ServerCallExecutionTime { get; set; }
        public long ServerRecordsSearched { get; set; }
        //added newly to trace Wi request by requestId
        public int RequestId { get; set; }

        /// <summary>
        /// The empty key matches the key the cache uses when no context exists. RequestId stays 0
        /// and ClientCallStartTime stays DateTime.MinValue until set.
        /// </summary>
        public RemoteContextData()
        {
            CallContextKey = String.Empty;
            ServerCallExecutionTime = TimeSpan.Zero;
            ServerRecordsSearched = 0;
            ClientCallExecutionTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Execution times are truncated to whole milliseconds. The start time uses 12-hour "hh"
        /// with no AM/PM marker.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                "Key={0}, RequestId={1}, StartTime={2}, ClientCallExecutionTime={3}, ServerCallExecutionTime={4}, ServerRecordsSearched={5}",
                CallContextKey, RequestId, ClientCallStartTime.ToString("hh:mm:ss.fff"), (long)ClientCallExecutionTime.TotalMilliseconds,
                (long)ServerCallExecutionTime.TotalMilliseconds, ServerRecordsSearched );
        }

        public static void SetContext(RemoteContextData data)
        {
            CallContext.LogicalSetData(CONTEXT_DATA_NAME, data);
        }

        public static RemoteContextData GetContext()
        {
            // Gives null when nothing is stored or the stored object is not a RemoteContextData.
            return CallContext.LogicalGetData(CONTEXT_DATA_NAME) as RemoteContextData;
        }
    }

    public class RemoteSerializationCache<TKey, TData>
    {
        /// <summary>
        /// SerializationInfo entry name written by AddOrUpdate and matched case-insensitively by
        /// Add and Get.
        /// </summary>
        private const String INFO_UPDATE_TIME = "contextUpdateTime";
        bool m_enabled;
        /// <summary>
        /// A static field in a generic class gives a separate instance per type pair, so
        /// &lt;int,string&gt; and &lt;int,object&gt; never share entries.
        /// </summary>
        static RemoteSerializationCache<TKey, TData> s_instance = new RemoteSerializationCache<TKey, TData>();
        /// <summary>
        /// Key is (context key or "", caller key); value is (data, last update time).
        /// </summary>
        Dictionary<Tuple<String, TKey>, Tuple<TData, DateTime>> m_cache = new Dictionary<Tuple<String, TKey>, Tuple<TData, DateTime>>();

        RemoteSerializationCache()
        {
        }

        public static RemoteSerializationCache<TKey, TData> GetInstance()
        {
            return s_instance;
        }

        /// <summary>
        /// Defaults turn caching on and require a context; a null logger turns logging off.
        /// </summary>
        public void Initialise(bool enabled = true, bool mustUseContext = true, Logger logger = null)
        {
            m_cache.Clear();
            m_enabled = enabled;
            MustUseContext = mustUseContext;
            Logger = logger;
        }

        public bool Enabled
        {
            get
            {
                // For example, with m_enabled true, MustUseContext true and no context set, this
                // is false, so AddOrUpdate, Add and Get return early without touching the cache.
                return m_enabled && (!MustUseContext || RemoteContextData.GetContext() != null);
            }
        }

        public bool MustUseContext { get; set; }

        /// <summary>
        /// Unlike the other lookups, this ignores Enabled, and without a context it checks the ""
        /// key.
        /// </summary>
        public bool Contains(TKey dataKey)
        {
            bool dataExists = false;

            var context = RemoteContextData.GetContext();
            String key = "";
            if (context != null)
            {
                key = context.CallContextKey;
            }

            Tuple<String, TKey> objectKey = Tuple.Create(key, dataKey);
            lock (m_cache)
            {
                dataExists = m_cache.ContainsKey(objectKey);
            }

            return dataExists;
        }

        /// <summary>
        /// Returns true only when the key was new, so the caller knows the full data must be
        /// serialized. For an existing key the stored data is kept, only the timestamp changes, and
        /// the passed data is not stored.
        /// </summary>
        public bool AddOrUpdate(TKey dataKey, TData data, SerializationInfo info = null)
        {
            bool serialize = false;
            if (!Enabled)
            {
                return false;
            }

            RemoteContextData context = RemoteContextData.GetContext();
            DateTime updateTime = DateTime.UtcNow;
            String key = "";
            if (context != null)
            {
                // The timestamp is the client call start time rather than the current time; only
                // without a context is UtcNow used.
                updateTime = context.ClientCallStartTime;
                key = context.CallContextKey;
            }

            Tuple<String, TKey> objectKey = Tuple.Create(key, dataKey);

            Tuple<TData, DateTime> cachedData = null;
            lock (m_cache)
            {
                if (!m_cache.TryGetValue(objectKey, out cachedData))
                {
                    cachedData = Tuple.Create(data, updateTime);
                    serialize = true;
                }
                else
                {
                    cachedData = Tuple.Create(cachedData.Item1, updateTime);
                    // Tuples are immutable, so the timestamp is replaced by removing and re-adding
                    // the entry.
                    m_cache.Remove(objectKey);
                }

                m_cache.Add(objectKey, cachedData);
                // The update time is written whether or not the key was new, so every
                // SerializationInfo carries a timestamp.
                if (info != null)
                {
                    info.AddValue(INFO_UPDATE_TIME, updateTime);
                }

                if (serialize)
                {
                    Log(NSpring.Logging.Level.Debug, "RemoteSerializationCache", "Add to Cache - Key = {0}, Time = {1}", objectKey.ToString(), updateTime.ToString("hh:mm:ss.fff"));
                }
            }
            
            return serialize;
        }

        /// <summary>
        /// Unlike AddOrUpdate, this takes the update time from the info's contextUpdateTime entry
        /// when no context is present, and it pulses waiting Get calls when it inserts.
        /// </summary>
        public void Add(TKey dataKey, TData data, SerializationInfo info = null)
        {
            if( !Enabled )
            {
                return;
            }

            RemoteContextData context = RemoteContextData.GetContext();
            DateTime updateTime = DateTime.UtcNow;
            String key = "";
            if (context != null)
            {
                updateTime = context.ClientCallStartTime;
                key = context.CallContextKey;
            }
            else if (info != null)
            {
                // Scanning the entries avoids the exception SerializationInfo.GetValue throws when
                // the name is absent.
                SerializationInfoEnumerator enumerator = info.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    SerializationEntry entry = enumerator.Current;
                    if (entry.Name.Equals(INFO_UPDATE_TIME, StringComparison.OrdinalIgnoreCase))
                    {
                        updateTime = (DateTime)entry.Value;
                        break;
                    }
                }
            }

            Tuple<String, TKey> objectKey = Tuple.Create(key, dataKey);

            Tuple<TData, DateTime> cachedData = null;
            lock (m_cache)
            {
                if (m_cache.TryGetValue(objectKey, out cachedData))
                {
                    // Here the timestamp is overwritten unconditionally, even if it moves
                    // backward, unlike in Get.
                    cachedData = Tuple.Create(cachedData.Item1, updateTime);
                    m_cache.Remove(objectKey);
                    m_cache.Add(objectKey, cachedData);
                }
                else
                {
                    cachedData = Tuple.Create(data, updateTime);
                    m_cache.Add(objectKey, cachedData);
                    // Wakes every Get blocked on m_cache. Each one rechecks for its own key and
                    // waits again if that key is still absent.
                    Monitor.PulseAll(m_cache);

                    Log(NSpring.Logging.Level.Debug, "RemoteSerializationCache", "Add to Cache - Key = {0}, Cache Item = {1}, Time = {2}",
                        objectKey.ToString(), cachedData.Item1.ToString(), updateTime.ToString("hh:mm:ss.fff"));
                }
            }
        }

        /// <summary>
        /// When Enabled and the key is absent, this blocks until an Add stores the same (context
        /// key, caller key) pair. When disabled, it returns default(TData) at once.
        /// </summary>
        public TData Get(TKey dataKey, SerializationInfo info = null)
        {
            TData returnValue = default(TData);

            if (!Enabled)
            {
                return returnValue;
            }

            RemoteContextData context = RemoteContextData.GetContext();
            DateTime updateTime = DateTime.UtcNow;
            String key = "";
            if (context != null)
            {
                updateTime = context.ClientCallStartTime;
                key = context.CallContextKey;   
            }
            else if (info != null)
            {
                SerializationInfoEnumerator enumerator = info.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    SerializationEntry entry = enumerator.Current;
                    if (entry.Name.Equals(INFO_UPDATE_TIME, StringComparison.OrdinalIgnoreCase))
                    {
                        updateTime = (DateTime)entry.Value;
                        break;
                    }
                }
            }

            Tuple<String, TKey> objectKey = Tuple.Create(key, dataKey);

            Tuple<TData, DateTime> cachedData = null;
            lock (m_cache)
            {
                while (!m_cache.TryGetValue(objectKey, out cachedData))
                {
                    // Monitor.Wait releases the lock while waiting and reacquires it before the
                    // loop rechecks the key, which lets Add take the lock and insert.
                    Monitor.Wait(m_cache);
                }

                //If the update time is moving forward, update the context in the cache to reflect the most recent context retrieval
                if (updateTime > cachedData.Item2)
                {
                    // For example, an entry stamped 10:00:00.000 read with update time
                    // 10:00:05.000 is restamped, while an earlier update time leaves it unchanged.
                    cachedData = Tuple.Create(cachedData.Item1, updateTime);
                    m_cache.Remove(objectKey);
                    m_cache.Add(objectKey, cachedData);
                }

                Log(NSpring.Logging.Level.Debug, "RemoteSerializationCache", "Retrieved from Cache - Key = {0}, Cache Item = {1}, Update Time = {2}",
                    objectKey.ToString(), cachedData.Item1.ToString(), updateTime.ToString("hh:mm:ss.fff"));
            }

            if( cachedData != null )
            {
                returnValue = cachedData.Item1;
            }

            return returnValue;
        }

        /// <summary>
        /// Writes the entry count, the Enabled state and every entry at Debug level, holding the
        /// lock so the listing is consistent.
        /// </summary>
        public void Dump()
        {
            lock (m_cache)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<Tuple<String, TKey>, Tuple<TData, DateTime>> cacheItem in m_cache)
                {
                    sb.AppendFormat("Cache Entry: Key {0}, Value {1}\n", cacheItem.Key.ToString(), cacheItem.Value.ToString());
                }

                Log(NSpring.Logging.Level.Debug, "RemoteSerializationCache", "Count {0} Enabled {1} State {2}", m_cache.Count, Enabled, sb.ToString());
            }
        }
        protected Logger Logger { get; set; }

        /// <summary>
        /// Logs only when the logger's level priority is at or below the message's. Formatting or
        /// logging exceptions are swallowed so that a logging failure never breaks a cache
        /// operation.
        /// </summary>
        private void Log(NSpring.Logging.Level logLevel, String category, String format, params Object[] args)
        {
            if (Logger != null && Logger.Level.Priority <= logLevel.Priority)
            {
                try
                {
                    String message = String.Format(format, args);
                    Logger.Log(logLevel, message, category);
                }
                catch 
                {
                }
            }
        }
    }
}
