/*
 * Serves XML documents that are fetched from per-source URLs and kept in one bounded LRU cache per
 * source, keyed by the fully substituted URL. load looks each key up in its source's cache and
 * sends all misses to URLLoader.Load as a single parallel batch. It blocks until every request has
 * called XMLRequestItem.OnComplete, which parses the response through loadXMLData and stores the
 * result back in the cache. A timer started by the constructor calls clear on a fixed period,
 * which either reloads expired entries or drops them, depending on each source's AutoRefreshCache
 * setting. Locks are taken on m_cacheMap and then on each Cache; the network fetch always runs
 * with neither lock held.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Threading;
using System.Collections.Generic;

using Sollavo.Util.BaseTypes;
using Sollavo.Util.Locking;
using Sollavo.Util.Logging;
using Sollavo.Util.Web;

namespace Sollavo.Util.Cache.XML
{
    /// <summary>
    /// Used as a process-wide singleton through getInstance. XMLRequestItem.OnComplete writes into
    /// that instance, not into whichever object started the load.
    /// </summary>
    public class XMLDataCache
    {
        /// <summary>
        /// Created lazily by getInstance; building it starts the refresh timer.
        /// </summary>
        private static XMLDataCache s_instance = null;

        /// <summary>
        /// Fires onCheckForChanges. Each callback stops it and then re-arms it, so two refresh
        /// passes never overlap.
        /// </summary>
        [NonSerialized]
        private Timer m_refreshTimer;

        /// <summary>
        /// Maps a source config Name to its cache. The dictionary itself is guarded by
        /// lock(m_cacheMap); each Cache value is guarded by lock(cache).
        /// </summary>
        private Dictionary<string, Cache> m_cacheMap = new Dictionary<string, Cache>();

        /// <summary>
        /// Used when CacheRefreshTimerPeriod is zero or negative.
        /// </summary>
        private static readonly TimeSpan DEFAULT_CACHE_CHECK_PERIOD = new TimeSpan(0, 30, 0);

        /// <summary>
        /// Supplies the request Ids that link the URLLoader log lines for one fetch.
        /// </summary>
        private static int s_uniqueId = 0;


        /// <summary>
        /// Equality and hashing use only Key, the source key, so two XMLDataKey objects that
        /// resolve to the same URL share one cache entry. DataKey is carried along so that clear
        /// can reload the entry later.
        /// </summary>
        private class CacheKey
        {
            public XMLDataKey DataKey { get; set; }
            public string Key { get; set; }

            public override bool Equals(object obj)
            {
                CacheKey key = obj as CacheKey;

                return key != null && this.Key.Equals(key.Key);
            }

            public override int GetHashCode()
            {
                return this.Key.GetHashCode();
            }
        }

        /// <summary>
        /// LastRefreshTime is the UTC time of the fetch, and clear compares it against the source's
        /// DataFrequency.
        /// </summary>
        private class CacheItem
        {
            public XMLData Data { get; set; }
            public DateTime LastRefreshTime { get; set; }
        }

        /// <summary>
        /// Capacity comes from getCache as Math.Max(1, MaxCacheSize), so a new cache always holds
        /// at least one entry.
        /// </summary>
        private class Cache : LRUCache<CacheKey, CacheItem>
        {
            public Cache(int capacity)
                : base(capacity)
            {
                LastRefreshTime = DateTime.UtcNow;
            }

            public DateTime LastRefreshTime { get; set; }
        }

        /// <summary>
        /// One pending fetch. URLLoader calls OnCreate to build the request and later calls
        /// OnComplete on a thread-pool thread, which either fills Data or adds an error to
        /// Key.Errors.
        /// </summary>
        private class XMLRequestItem : URLLoader.IWebRequestItem
        {
            public int Id { get; set; }
            public string Url { get; set; }
            public XMLDataKey Key { get; set; }
            public XMLDataSourceConfig Config { get; set; }
            public XMLData Data { get; set; }

            /// <summary>
            /// Builds the request from Url, using the settings from the XMLDataConfig singleton.
            /// </summary>
            public System.Net.WebRequest OnCreate(URLLoader.IWebRequestItem requestItem)
            {
                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(Url);

                if (webRequest is System.Net.HttpWebRequest)
                {
                    System.Net.HttpWebRequest httpWebRequest = webRequest as System.Net.HttpWebRequest;

                    httpWebRequest.ContentType = "application/xml";
                    httpWebRequest.Method = "GET";

                    // A configured user agent is appended to any value the request already has, or
                    // used alone if it has none.
                    if (!string.IsNullOrEmpty(XMLDataConfig.getInstance().UserAgent))
                    {
                        if (!string.IsNullOrEmpty(httpWebRequest.UserAgent))
                        {
                            httpWebRequest.UserAgent += XMLDataConfig.getInstance().UserAgent;
                        }
                        else
                        {
                            httpWebRequest.UserAgent = XMLDataConfig.getInstance().UserAgent;
                        }
                    }
                }
                else if (webRequest is System.Net.FileWebRequest)
                {
                    // A file URL is read with the same content type and method, so both the http
                    // and file schemes reach loadXMLData in the same way.
                    System.Net.FileWebRequest fileWebRequest = webRequest as System.Net.FileWebRequest;

                    fileWebRequest.ContentType = "application/xml";
                    fileWebRequest.Method = "GET";
                }

                string proxy = XMLDataConfig.getInstance().ProxyAddress;

                if (!string.IsNullOrEmpty(proxy))
                {
                    // The true argument makes the proxy bypass local addresses.
                    System.Net.WebProxy webProxy = new System.Net.WebProxy(proxy, true);

                    webRequest.Proxy = webProxy;
                }

                // This timeout is what URLLoader.LoadAsync uses to abort a request that never
                // completes.
                webRequest.Timeout = XMLDataConfig.getInstance().RequestTimeout;

                return webRequest;
            }

            /// <summary>
            /// Maps a failed request to one XMLDataKey error and logs it. A successful response is
            /// parsed into Data.
            /// </summary>
            public void OnComplete(URLLoader.WebRequestCallbackState callbackState)
            {
                System.Net.WebResponse webResponse = callbackState.WebResponse;
                System.Net.WebExceptionStatus status = System.Net.WebExceptionStatus.Success;

                // On a WebException the HTTP response, if any, lives on the exception rather than
                // on callbackState. It is needed there to read the status code.
                if (callbackState.Exception != null)
                {
                    System.Net.WebException webException = callbackState.Exception as System.Net.WebException;

                    if (webException != null)
                    {
                        webResponse = webException.Response;
                        status = webException.Status;
                    }
                }

                if (status != System.Net.WebExceptionStatus.Success)
                {
                    System.Net.HttpStatusCode httpStatusCode = System.Net.HttpStatusCode.OK;

                    // Only an HTTP protocol error carries a status code. For example, 404 gives
                    // NOT_FOUND, 401 or 403 gives NO_PERMISSION, and 500 gives SERVER_ERROR.
                    if (status == System.Net.WebExceptionStatus.ProtocolError && webResponse is System.Net.HttpWebResponse)
                    {
                        httpStatusCode = ((System.Net.HttpWebResponse)webResponse).StatusCode;

                        switch (httpStatusCode)
                        {
                            case System.Net.HttpStatusCode.NotFound:
                                Key.Errors.Add(XMLDataKey.Error.NOT_FOUND);
                                break;
                            case System.Net.HttpStatusCode.Unauthorized:
                            case System.Net.HttpStatusCode.Forbidden:
                                Key.Errors.Add(XMLDataKey.Error.NO_PERMISSION);
                                break;
                            default:
                                Key.Errors.Add(XMLDataKey.Error.SERVER_ERROR);
                                break;
                        }
                    }
                    else
                    {
                        // Failures that have no HTTP status, such as a timeout abort or a
                        // connection failure, all become SERVER_ERROR.
                        Key.Errors.Add(XMLDataKey.Error.SERVER_ERROR);
                    }

                    // httpStatusCode stays OK in this message when the failure had no HTTP status.
                    if (webResponse != null)
                    {
                        LogHelper.log(string.Format("Error loading URL: Id {0}, Status {1}, StatusCode {2}, Type {3}, Length {4}, Duration {5}",
                                                    Id, status, httpStatusCode, webResponse.ContentType, webResponse.ContentLength, callbackState.RequestTimeSpan.TotalMilliseconds),
                                      LogLevel.WARNING);
                    }
                }
                else
                {
                    // The stream is read before this method returns, because URLLoader closes the
                    // response as soon as OnComplete returns.
                    System.IO.Stream responseStream = callbackState.ResponseStream;

                    try
                    {
                        // Goes through the singleton, so the parsed data lands in the shared
                        // cache.
                        Data = XMLDataCache.getInstance().loadXMLData(Key, Config, responseStream);
                    }
                    finally
                    {
                        if (responseStream != null)
                            responseStream.Dispose();
                    }
                }
            }
        }

        public XMLDataCache()
        {
            // Created with both due time and period disabled, so the callback cannot run before
            // m_refreshTimer has been assigned.
            m_refreshTimer = new Timer(this.onCheckForChanges, null, Timeout.Infinite, Timeout.Infinite);

            // A zero delay makes the first check run at once on a pool thread.
            startTimer(TimeSpan.Zero);
        }

        /// <summary>
        /// Double-checked creation: the second null test inside the lock stops two threads that
        /// both saw null from building two instances.
        /// </summary>
        public static XMLDataCache getInstance()
        {
            if (s_instance == null)
            {
                lock (typeof(XMLDataCache))
                {
                    if (s_instance == null)
                    {
                        s_instance = new XMLDataCache();
                    }
                }
            }
            return s_instance;
        }

        /// <summary>
        /// Returns data only for keys that resolved. Keys with a missing config, a failed fetch or
        /// a parse error are left out of the map and carry the reason in their Errors list. Passing
        /// the same key object twice makes Dictionary.Add throw.
        /// </summary>
        public IDictionary<XMLDataKey, XMLData> load(IEnumerable<XMLDataKey> keys, bool useCache = true)
        {
            Dictionary<XMLDataKey, XMLData> xmlDataMap = new Dictionary<XMLDataKey, XMLData>();
            List<XMLRequestItem> dataKeysToRequest = new List<XMLRequestItem>();

            foreach (XMLDataKey key in keys)
            {
                // The key's Namespace selects its source config by name.
                XMLDataSourceConfig config = XMLDataConfig.getInstance().getXMLConfig(key.Namespace);

                if (config == null)
                {
                    LogHelper.log(string.Format("XML Source {0} not found.", key.Namespace), LogLevel.WARNING);
                    key.Errors.Add(XMLDataKey.Error.MISSING_SOURCE_CONFIG_ERROR);
                    continue;
                }

                // The source key is the substituted URL, unless a subclass overrides getSourceKey.
                string sourceKey = getSourceKey(config, key);
                XMLData data = null;

                if (useCache)
                {
                    CacheKey dataKey = new CacheKey { Key = sourceKey, DataKey = key };
                    // Passing true empties an existing cache whose MaxCacheSize is zero or
                    // negative, so a disabled source always misses here and is fetched again.
                    Cache cache = getCache(config, true);

                    if (cache != null)
                    {
                        lock (cache)
                        {
                            CacheItem cacheItem = null;
                            bool found = cache.TryGetValue(dataKey, out cacheItem);

                            if (found)
                            {
                                data = cacheItem.Data;
                            }
                        }
                    }
                }

                // A cache miss and useCache == false both lead to a fetch. With useCache == false,
                // clear can reload entries while loadXMLData still overwrites them.
                if (data == null)
                {
                    string fullDataUrl = getDataUrl(config, key);

                    // Each item gets a distinct Id for logging. Items also carry the key and
                    // config that OnComplete will need.
                    dataKeysToRequest.Add(new XMLRequestItem { Id = GetUniqueId(), Url = fullDataUrl, Key = key, Config = config });
                }
                else
                {
                    xmlDataMap.Add(key, data);
                }
            }

            if (dataKeysToRequest.Count > 0)
            {
                // Blocks until every item's OnComplete has run, so Data is final when the loop
                // below reads it.
                URLLoader.Load(dataKeysToRequest);

                foreach (XMLRequestItem item in dataKeysToRequest)
                {
                    if (item.Data != null)
                    {
                        xmlDataMap.Add(item.Key, item.Data);
                    }
                }
            }

            return xmlDataMap;
        }

        /// <summary>
        /// Cache-only lookup that never fetches. Unlike load, it does not take the cache lock, and
        /// it returns null for a missing source config.
        /// </summary>
        public XMLData getCachedData(XMLDataKey dataKey)
        {
            XMLData xmlData = null;
            XMLDataSourceConfig config = XMLDataConfig.getInstance().getXMLConfig(dataKey.Namespace);

            if (config == null)
            {
                return null;
            }

            string sourceKey = getSourceKey(config, dataKey);
            // Passing false means a disabled cache is not emptied. A source that has no cache yet
            // gets an empty one created here.
            Cache cache = getCache(config, false);

            if (cache != null)
            {
                CacheItem cacheItem = null;
                CacheKey key = new CacheKey { Key = sourceKey, DataKey = dataKey };

                if (cache.TryGetValue(key, out cacheItem))
                {
                    xmlData = cacheItem.Data;
                }
            }
            return xmlData;
        }

        /// <summary>
        /// Substitutes each non-null dictionary value for its {name} placeholder in the source URL,
        /// with names compared by OrdinalIgnoreCase. For example, "items/{Id}.xml" with Id = 42
        /// becomes "items/42.xml". Placeholders whose value is null, or that have no dictionary
        /// entry, stay in the URL as written.
        /// </summary>
        public virtual string getDataUrl(XMLDataSourceConfig config, XMLDataKey dataKey)
        {
            string fullDataUrl = config.Url;

            foreach (string key in dataKey.Dictionary.Keys)
            {
                object value = dataKey.Dictionary[key];

                if (value != null)
                {
                    fullDataUrl = StringUtils.replace(fullDataUrl, "{" + key + "}", value.ToString(), StringComparison.OrdinalIgnoreCase);
                }
            }

            return fullDataUrl;
        }

        /// <summary>
        /// Sweeps the caches of all sources, or of the one source named by sourceName (matched
        /// case-insensitively). It finds entries whose age has reached DataFrequency seconds, or
        /// every entry when forceClear is set. Auto-refresh sources reload those entries, and other
        /// sources drop them.
        /// </summary>
        public void clear(string sourceName = null, bool forceClear = false)
        {
            List<XMLDataKey> dataKeysToRefresh = new List<XMLDataKey>();

            // Holding m_cacheMap keeps getCache from adding a source while its Keys are
            // enumerated.
            lock (m_cacheMap)
            {
                foreach (string sourceConfigName in m_cacheMap.Keys)
                {
                    if (string.IsNullOrEmpty(sourceName) || sourceName.Equals(sourceConfigName, StringComparison.OrdinalIgnoreCase))
                    {
                        XMLDataSourceConfig sourceConfig = XMLDataConfig.getInstance().getXMLConfig(sourceConfigName);

                        // Sources that no longer have a config are skipped, so their cache stays
                        // as it is.
                        if (sourceConfig == null)
                        {
                            continue;
                        }

                        Cache cache = m_cacheMap[sourceConfigName];
                        DateTime now = DateTime.UtcNow;
                        List<CacheKey> uncachedKeys = new List<CacheKey>();

                        lock (cache)
                        {
                            foreach (CacheKey key in cache.Keys)
                            {
                                CacheItem cacheItem = cache[key];

                                // For example, with DataFrequency 300, an entry fetched at time t
                                // is due once now ≥ t + 300 s. Entries are only collected here,
                                // because changing the cache while enumerating its Keys would
                                // throw.
                                if (forceClear || (cacheItem != null && cacheItem.LastRefreshTime + TimeSpan.FromSeconds(sourceConfig.DataFrequency) <= now))
                                {
                                    // Refreshed entries stay in the cache until the new fetch
                                    // overwrites them, so readers keep getting the old data in the
                                    // meantime.
                                    if (sourceConfig.AutoRefreshCache)
                                    {
                                        dataKeysToRefresh.Add(key.DataKey);
                                    }
                                    else
                                    {
                                        uncachedKeys.Add(key);
                                    }
                                }
                            }

                            if (uncachedKeys.Count > 0)
                            {
                                LogHelper.log(string.Format("Removing {0} {1} items from cache", uncachedKeys.Count, sourceConfigName), LogLevel.INFO);

                                cache.Clear();
                            }

                            foreach (CacheKey key in uncachedKeys)
                            {
                                cache.Remove(key);
                            }
                        }
                    }
                }
            }

            // The reload runs after both locks are released. The fetch completes on pool threads
            // that call getCache and lock each cache, and they would block if this thread still
            // held those locks while waiting for them.
            if (dataKeysToRefresh.Count > 0)
            {
                LogHelper.log(string.Format("Refreshing {0} items in cache", dataKeysToRefresh.Count), LogLevel.INFO);

                // useCache false forces a fetch even for entries that are still cached.
                this.load(dataKeysToRefresh, false);
            }
        }

        /// <summary>
        /// Defaults to the substituted URL, so one fetched document is cached once per distinct
        /// URL.
        /// </summary>
        protected virtual string getSourceKey(XMLDataSourceConfig config, XMLDataKey dataKey)
        {
            return getDataUrl(config, dataKey);
        }

        /// <summary>
        /// Parses the stream, builds XMLData with a namespace context taken from the root element,
        /// and stores the result in the source's cache. Any failure is logged, adds DATA_ERROR to
        /// the key, and returns null.
        /// </summary>
        private XMLData loadXMLData(XMLDataKey dataKey, XMLDataSourceConfig config, Stream xmlStream)
        {
            XMLData xmlData = null;

            try
            {
                XPathDocument xPathDoc = new XPathDocument(xmlStream);
                XPathNavigator xpathNav = xPathDoc.CreateNavigator();

                // Namespaces are read from the first element, because the document root node has
                // no declarations in scope.
                xpathNav.MoveToFollowing(XPathNodeType.Element);

                IDictionary<string, string> nameSpaces = xpathNav.GetNamespacesInScope(XmlNamespaceScope.All);
                XmlNamespaceManager nsManager = new XmlNamespaceManager(xpathNav.NameTable);

                foreach (string nsPrefix in nameSpaces.Keys)
                {
                    // XPath cannot select a default-namespace element without a prefix, so the
                    // empty prefix is registered under config.DefaultNamespace.
                    string actualPrefix = string.IsNullOrEmpty(nsPrefix) ? config.DefaultNamespace : nsPrefix;

                    nsManager.AddNamespace(actualPrefix, nameSpaces[nsPrefix]);
                }

                XSLDynamicContext context = new XSLDynamicContext(nsManager);

                // XMLData is built from the document root, not from the element used above to read
                // the namespaces.
                xpathNav.MoveToRoot();

                if (xpathNav != null)
                {
                    try
                    {
                        xmlData = new XMLData(xpathNav, config, context);

                        Cache cache = getCache(config);

                        if (cache != null)
                        {
                            // The timestamp is set to the moment of parsing, which is what clear's
                            // expiry check measures from.
                            CacheItem cacheItem = new CacheItem { Data = xmlData, LastRefreshTime = DateTime.UtcNow };

                            lock (cache)
                            {
                                string key = getSourceKey(config, dataKey);
                                CacheKey cacheKey = new CacheKey { Key = key, DataKey = dataKey };

                                // An existing entry is overwritten, so a forced reload replaces
                                // the stale data in place.
                                if (cache.ContainsKey(cacheKey))
                                {
                                    cache[cacheKey] = cacheItem;
                                }
                                else
                                {
                                    cache.Add(cacheKey, cacheItem);
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // An error while building XMLData or caching it is logged with the source
                        // name.
                        LogHelper.log(ex);
                        LogHelper.log(string.Format("Failed to get initialise XML Data from xml {0}", config.Name), LogLevel.WARNING);

                        dataKey.Errors.Add(XMLDataKey.Error.DATA_ERROR);
                    }
                }
            }
            catch (Exception ex)
            {
                // A stream that is not well-formed XML fails in XPathDocument and ends up here.
                LogHelper.log(ex);

                dataKey.Errors.Add(XMLDataKey.Error.DATA_ERROR);
            }
            return xmlData;
        }

        /// <summary>
        /// Returns the cache for the source's Name, creating it on first use. When clearIfDisabled
        /// is set and MaxCacheSize is zero or negative, an existing cache is emptied.
        /// </summary>
        private Cache getCache(XMLDataSourceConfig sourceConfig, bool clearIfDisabled = false)
        {
            Cache cache = null;
            bool foundCache;

            lock (m_cacheMap)
            {
                foundCache = m_cacheMap.TryGetValue(sourceConfig.Name, out cache);

                if (foundCache)
                {
                    if (clearIfDisabled && sourceConfig.MaxCacheSize <= 0)
                    {
                        cache.Clear();
                    }
                }

                if (!foundCache)
                {
                    // For example, MaxCacheSize 0 gives capacity 1, so a disabled source still
                    // keeps its latest entry until load's lookup clears it.
                    int intialCapacity = Math.Max(1, sourceConfig.MaxCacheSize);

                    if (intialCapacity > 0)
                    {
                        cache = new Cache(intialCapacity);
                        m_cacheMap.Add(sourceConfig.Name, cache);
                    }
                }
            }
            return cache;
        }

        /// <summary>
        /// Returns the counter value from before the increment, so the first Id is 0.
        /// </summary>
        private static int GetUniqueId()
        {
            int id = s_uniqueId;

            Interlocked.Increment(ref s_uniqueId);

            return id;
        }

        /// <summary>
        /// Timer callback that runs one refresh pass and then re-arms the timer.
        /// </summary>
        private void onCheckForChanges(object state)
        {
            Lock.getLock(this);

            try
            {
                // The timer is stopped for the whole pass, so a slow refresh cannot overlap the
                // next tick.
                stopTimer();

                // With a timer period of zero or below, no sweep runs, but the timer is still
                // re-armed below with the 30-minute default.
                if (IsEnabled)
                {
                    clear();
                }
            }
            catch (Exception e)
            {
                LogHelper.log(e);
            }
            finally
            {
                // Re-arming in finally schedules the next pass one full period after this one
                // ends, even when clear threw.
                startTimer(TimerPeriod);

                Lock.releaseLock(this);
            }
        }

        /// <summary>
        /// CacheRefreshTimerPeriod in seconds; for example, 120 gives two minutes.
        /// </summary>
        private TimeSpan TimerPeriod
        {
            get
            {
                int seconds = XMLDataConfig.getInstance().CacheRefreshTimerPeriod;

                if (seconds <= 0)
                {
                    return DEFAULT_CACHE_CHECK_PERIOD;
                }

                return new TimeSpan(0, 0, seconds);
            }
        }

        private void startTimer(TimeSpan delayPeriod)
        {
            if (m_refreshTimer != null)
            {
                // Sets both the first delay and the repeat period. onCheckForChanges stops the
                // timer on each tick anyway.
                m_refreshTimer.Change(delayPeriod, TimerPeriod);
            }
        }

        private void stopTimer()
        {
            if (m_refreshTimer != null)
            {
                m_refreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private bool IsEnabled
        {
            get
            {
                int seconds = XMLDataConfig.getInstance().CacheRefreshTimerPeriod;

                return seconds > 0;
            }
        }
    }
}
