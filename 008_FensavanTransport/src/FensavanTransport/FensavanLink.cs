using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace FensavanTransport
{
    /// <summary>
    /// The transport link behind one FensavanControl.FensavanLink. It reads FensavanTransport.ini
    /// beside this assembly (the default protocol and interval, one section per protocol naming its
    /// plug-in type), creates the plug-in of each protocol it is asked about, hands the plug-in of
    /// its own protocol the connection and forwards each call to it.
    /// </summary>
    public class FensavanLink : FensavanConnection
    {
        static IniReader ini = null;
        static readonly object iniLock = new object();

        string protocol;                                   // the link's protocol
        Dictionary<string, FensavanPlugin> plugins = new Dictionary<string, FensavanPlugin>(StringComparer.InvariantCultureIgnoreCase);
        bool initialized = false;                          // a connection has been handed to the plug-in
        bool detached = true;                              // no attached link or trace monitor
        string key = null;                                 // factory key of the connection
        FensavanControl.FensavanLink controlLink = null;   // the control link that uses this transport

        /// <summary>
        /// Throws when FensavanTransport.ini cannot be read.
        /// </summary>
        public FensavanLink()
        {
            protocol = GetConnectionProtocol();
        }

        static IniReader Ini
        {
            get
            {
                lock (iniLock)
                {
                    if (ini == null)
                        ini = new IniReader(Path.Combine(Path.GetDirectoryName(typeof(FensavanLink).Assembly.Location), "FensavanTransport.ini"));
                    return ini;
                }
            }
        }

        /// <summary>
        /// The plug-in of a protocol, created on first use from the type its ini section names. A
        /// null, empty or $DEFAULT protocol means the link's own.
        /// </summary>
        FensavanPlugin Plugin(string p)
        {
            if (string.IsNullOrEmpty(p) || p == "$DEFAULT") p = protocol;
            lock (plugins)
            {
                FensavanPlugin plugin;
                if (plugins.TryGetValue(p, out plugin)) return plugin;
                string typeName = Ini.GetValue("Plugin", p, null);
                if (typeName == null) throw new Exception($"protocol {p} has no plug-in");
                plugin = (FensavanPlugin)Activator.CreateInstance(Type.GetType(typeName, true));
                plugin.SetFensavanLink(this);
                plugins.Add(p, plugin);
                return plugin;
            }
        }

        /// <summary>
        /// The key of a connection: the control's hash, then //protocol/address[property]. Of the data
        /// objects only a write (input data without an output object) counts: it gets a key of its
        /// own, so it does not take over the attached link of its address and property and drop
        /// that link's output object. The flags do not take part. A null address gives no key.
        /// </summary>
        public static string MakeConnectionKey(string protocol, string address, string property, object dataOut, object dataIn, int flags, object fensavan)
        {
            if (address == null) return null;
            return (fensavan == null ? "" : fensavan.GetHashCode().ToString()) + "//" + protocol + address + "[" + property + "]" + (dataOut == null && dataIn != null ? "<-" : "");
        }

        public static DateTime ConvertFromUnixTimestamp(double unixTime)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
        }

        /*
         * configuration and defaults
         */
        public string GetConnectionProtocol() { return Ini.GetValue("Protocol"); }
        public int GetConnectionInterval() { return int.Parse(Ini.GetValue("Interval", "", "1000")); }
        public string[] GetProtocolList() { return Ini.GetSections(); }
        public string GetProtocol() { return protocol; }
        public void SetProtocol(string protocol) { if (!string.IsNullOrEmpty(protocol) && protocol != "$DEFAULT") this.protocol = protocol; }

        /// <summary>
        /// The labels of the protocol's browsing levels from its Hierarchy key; null without one.
        /// </summary>
        public string[] GetBrowsingHierarchy(string p)
        {
            if (string.IsNullOrEmpty(p) || p == "$DEFAULT") p = protocol;
            string h = Ini.GetValue("Hierarchy", p, null);
            return h == null ? null : h.Split(',');
        }

        public bool GetAddrBrowsing() { return !Ini.GetValue("AddrBrowsing").Equals("false", StringComparison.InvariantCultureIgnoreCase); }

        public string GetDefaultContext(string p) { return Plugin(p).GetDefaultContext(); }
        public string GetDefaultServer(string p) { return Plugin(p).GetDefaultServer(); }
        public string GetDefaultDevice(string p) { return Plugin(p).GetDefaultDevice(); }
        public string GetDefaultProperty(string p) { return Plugin(p).GetDefaultProperty(); }
        public string GetConnectionAddress(string p, string context, string subsystem, string server, string device) { return Plugin(p).GetConnectionAddress(context, subsystem, server, device); }
        public string GetConnectionHostAddress(string p, string address, string property) { return Plugin(p).GetConnectionHostAddress(address, property); }

        /*
         * browsing
         */
        public string[] GetContextList(string p) { return Plugin(p).GetContextList(); }
        public string[] GetSubSystemList(string p, string context) { return Plugin(p).GetSubSystemList(context); }
        public string[] GetServerList(string p, string context, string subsystem) { return Plugin(p).GetServerList(context, subsystem); }
        public string[] GetDeviceList(string p, string context, string subsystem, string server, string property) { return Plugin(p).GetDeviceList(context, subsystem, server, property); }
        public string[] GetPropertyList(string p, string context, string subsystem, string server, string device) { return Plugin(p).GetPropertyList(context, subsystem, server, device); }
        public IDictionary<string, int> GetFlagsList(string p) { return Plugin(p).GetFlagsList(); }
        public bool HasPropertyQueryPrecedence(string p, string context, string subsystem, string server) { return Plugin(p).HasPropertyQueryPrecedence(context, subsystem, server); }
        public bool HasDeviceQueryPrecedence(string p, string context, string subsystem, string server) { return Plugin(p).HasDeviceQueryPrecedence(context, subsystem, server); }

        /*
         * data objects and display settings
         */
        public object GetOutputDataObject(string address, string property, object reference, int capacity) { return Plugin(protocol).GetOutputDataObject(address, property, reference, capacity); }
        public object GetOutputDataObject(string address, string property) { return Plugin(protocol).GetOutputDataObject(address, property); }
        public object GetDataObjectFromString(string p, Type type, string data) { return Plugin(p).GetDataObjectFromString(type, data); }
        public object GetDataObjectFromStringArray(string p, Type type, string[] data) { return Plugin(p).GetDataObjectFromStringArray(type, data); }
        public void FillDataObjectFromString(string p, object dataObject, string data) { Plugin(p).FillDataObjectFromString(dataObject, data); }
        public DisplaySettings GetDisplaySettings(string p, string address, string property) { return Plugin(p).GetDisplaySettings(address, property); }

        /*
         * the connection
         */
        public void GetConnection(string p, string address, string property, object dataOut, object dataIn, int flags, Component fensavan)
        {
            GetConnection(p, address, property, dataOut, 0, 0, dataIn, flags, fensavan);
        }

        /// <summary>
        /// Hands the connection to the plug-in of the protocol and registers this link in the
        /// factory table under the connection's key. A length of 0 means the whole data object.
        /// </summary>
        public void GetConnection(string p, string address, string property, object dataOut, int offset, int length, object dataIn, int flags, Component fensavan)
        {
            SetProtocol(p);
            Plugin(protocol).SetConnectionParameters(address, property, dataOut, offset, length, dataIn, flags, fensavan);
            FensavanLinkFactory.Remove(key, this);
            key = MakeConnectionKey(protocol, address, property, null, null, 0, fensavan);
            FensavanLinkFactory.Register(key, this);
            initialized = true;
        }

        public void SetFensavanControlLink(FensavanControl.FensavanLink link) { controlLink = link; }
        internal FensavanControl.FensavanLink GetFensavanControlLink() { return controlLink; }
        public bool IsInitialized() { return initialized; }
        public bool IsDetached() { return detached; }

        public int Execute(int flags, int timeout) { return Plugin(protocol).Execute(flags, timeout); }

        public int Attach(int flags, int interval, object reference, FensavanLinkCallback cb)
        {
            int id = Plugin(protocol).Attach(flags, interval, reference, cb);
            if (id >= 0) detached = false;
            return id;
        }

        public int MonitorTrace(bool triggeredUpdates, int interval, FensavanLinkCallback cb)
        {
            int id = Plugin(protocol).MonitorTrace(triggeredUpdates, interval, cb);
            if (id >= 0) detached = false;
            return id;
        }

        public void StopMonitorTrace() { Plugin(protocol).StopMonitorTrace(); }

        public int Detach()
        {
            detached = true;
            FensavanLinkFactory.Remove(key, this);
            return Plugin(protocol).Detach();
        }

        public int GetHistoryPoints(double[][] data, ref int length, double start, double stop, int flags, int timeout) { return Plugin(protocol).GetHistoryPoints(data, ref length, start, stop, flags, timeout); }
        public int GetImage(ref Bitmap bt, ref string header) { return Plugin(protocol).GetImage(ref bt, ref header); }
        public int GetTraceData(ref FensavanControl.FensavanTrace tData) { return Plugin(protocol).GetTraceData(ref tData); }
        public int LockAccess(string address) { return Plugin(protocol).LockAccess(address); }
        public int UnlockAccess(string address) { return Plugin(protocol).UnlockAccess(address); }

        /*
         * link state and results
         */
        public int GetLinkStatus() { return Plugin(protocol).GetLinkStatus(); }
        public string GetLinkStatusString() { return Plugin(protocol).GetLinkStatusString(); }
        public bool HasLinkStatusChanged() { return Plugin(protocol).HasLinkStatusChanged(); }
        public int GetLinkCompletionSize() { return Plugin(protocol).GetLinkCompletionSize(); }
        public double GetLinkTimestamp() { return Plugin(protocol).GetLinkTimestamp(); }
        public int GetLinkTag() { return Plugin(protocol).GetLinkTag(); }
        public int GetFlags() { return Plugin(protocol).GetFlags(); }
        public double[] GetXAxis() { return Plugin(protocol).GetXAxis(); }
        public double[] GetYAxis() { return Plugin(protocol).GetYAxis(); }
        public string[] GetDataAsString() { return Plugin(protocol).GetDataAsString(); }
        public double[] GetDataAsNumber() { return Plugin(protocol).GetDataAsNumber(); }
        public int[] GetDataAsInteger() { return Plugin(protocol).GetDataAsInteger(); }
        public string[] GetChannelNames() { return Plugin(protocol).GetChannelNames(); }

        /// <summary>
        /// "unitialized" for a link that holds no connection, else //protocol/address[property].
        /// </summary>
        public override string ToString()
        {
            if (!initialized) return "unitialized link (" + protocol + ")";
            FensavanPlugin plugin = Plugin(protocol);
            return "//" + protocol + plugin.GetConnectionAddress() + "[" + plugin.GetConnectionProperty() + "]";
        }
    }
}
