using System.Collections.Generic;

namespace FensavanTransport
{
    /// <summary>
    /// The factory table: each transport link that holds a connection is registered under its
    /// connection key until it is detached.
    /// </summary>
    public static class FensavanLinkFactory
    {
        static Dictionary<string, FensavanLink> tbl = new Dictionary<string, FensavanLink>();

        internal static void Register(string key, FensavanLink lnk)
        {
            if (key == null) return;
            lock (tbl) tbl[key] = lnk;
        }

        internal static void Remove(string key, FensavanLink lnk)
        {
            if (key == null) return;
            lock (tbl) if (tbl.TryGetValue(key, out FensavanLink l) && l == lnk) tbl.Remove(key);
        }

        /// <summary>
        /// Returns null when nothing is registered for the key.
        /// </summary>
        public static FensavanLink GetFensavanLink(string key)
        {
            if (key == null) return null;
            lock (tbl) return tbl.TryGetValue(key, out FensavanLink l) ? l : null;
        }
    }
}
