/*
 * Serializable holder pairing a cached object with its expiry time.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace Sollavo.Util.Web
{
    [Serializable]
    class CacheItem
    {
        public DateTime Expires;
        public object Item;
    }
}
