/*
 * Queries and monitors alarms through TLink calls, each addressed as "/context/server/device" plus
 * a property name. A live alarm list comes from either the "CAS" server (SYSALARMS/NUMALARMS
 * properties) or a single server (ALARMS/NALARMS). GetAlarms first reads a count, then sizes an
 * AMS array for the list. When the start time is more than three hours old, it appends archived
 * alarms read file by file through the CAS.ARCHIVE device. Archive reads run under a session id
 * held in static fields shared by every caller. Static dictionaries hold per-context server lists
 * and per-server info, and an instance tracks one monitoring link and a flag raised by its
 * callback.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace lanronia
{
    /// <summary>
    /// Static members serve one-shot queries. An instance holds the state of a single attached
    /// alarm-count monitor.
    /// </summary>
    public class TAlarms
    {
        /// <summary>
        /// Keeps the low 27 bits and clears the top five. For example, 0x48000041 &amp; 0x07ffffff
        /// = 0x41. A negative input loses its sign bit, so the result is never negative.
        /// </summary>
        public static int getBaseCode(int code)
        {
            return code & 0x07ffffff ;
        }

        /// <summary>
        /// Delegate that was passed to Attach, held in a field alongside the link it was attached
        /// to.
        /// </summary>
        private TLink.TLinkCallback nalmsCb;
        /// <summary>
        /// Link currently attached by MonitorAlarms, or null before the first call and after
        /// StopMonitoring.
        /// </summary>
        private TLink nalmsLnk;
        /// <summary>
        /// Highest alarm timestamp the callback has seen. It starts at 0, so the first non-zero
        /// count with a positive timestamp raises the flag.
        /// </summary>
        private double lastTimestamp ;
        /// <summary>
        /// Set to true by the callback. Only SetUacquiredAlarms clears it; reading it through
        /// HasUnacquiredAlarms does not.
        /// </summary>
        private bool unacquiredAlarms ;

        /// <summary>
        /// Identity of one alarm occurrence: origin, code and start time down to microseconds.
        /// Server "S1", device "D", code 65, starttime 1000 and usec 5 give "S1/D:65:1000:5".
        /// Records that differ only in other fields share a key.
        /// </summary>
        public static string GetAlarmKey(AMS ams)
        {
            return ams.GetServer() + "/" + ams.GetDevice() + ":" +
                ams.alarmCode.ToString() + ":" +
                ams.starttime.ToString() + ":" +
                ams.starttimeUSec.ToString();
        }

        /// <summary>
        /// Duplicates are dropped by key, and the first record in GetAlarms' order wins. A null
        /// from GetAlarms passes through as null, not as an empty array.
        /// </summary>
        public static AMS[] GetCollapsedAlarms(string address, double start, double stop, int  severity)
        {
            AMS[] ams = GetAlarms(address, start, stop, severity);
            if (ams == null)
                return null;

            Dictionary<string, AMS> distList = new Dictionary<string, AMS>();
            string key; 

            foreach (AMS a in ams)
            {
                key = GetAlarmKey(a);
                if (!distList.ContainsKey(key))
                    distList.Add(key, a);
            }

            return distList.Values.ToArray();
        }

        /// <summary>
        /// Runs on each delivery of the monitored count link and ignores any delivery whose status
        /// is not Ok.
        /// </summary>
        void callback(TLink lnk)
        {
            int status ;
            if ((status = lnk.GetStatus()) != TStatus.Ok )
                return;

            int[] data = (int[])lnk.GetOutputDataType().GetDataObject();
            // Element 0 is the alarm count, so a delivery reporting zero alarms never raises the
            // flag.
            if (data[0] == 0)
                return;

            double ts ;
            // A two-element reply (the CAS form built in getNumAlarmsLink) carries no timestamp,
            // so the link's completion time is used. Longer replies, such as the five-element
            // non-CAS form, carry it in element 1.
            if (data.Length == 2)
                ts  = lnk.GetCompletionDataTimeStamp();
            else
                ts = data[1];

            // The comparison is strict, so repeated deliveries with the same timestamp do not
            // raise the flag again after the caller has cleared it.
            if (ts > lastTimestamp)
            {
                lastTimestamp = ts;
                unacquiredAlarms = true;
            }
        }

        public bool HasUnacquiredAlarms() 
        {
            return unacquiredAlarms;            
        }

        public void SetUacquiredAlarms(bool value) 
        {
            unacquiredAlarms = value ;
        }            
        /// <summary>
        /// Builds a count link covering start -2*3600 = -7200 to stop -1 and including terminated
        /// and all alarms. If the attached link already has the same key, its id is returned and
        /// the new link is discarded without being attached. Otherwise the old link is closed
        /// before the new one is attached, so at most one link is attached per instance.
        /// </summary>
        public int MonitorAlarms(string context, string server, string alarmDevice, int severity)
        {
            TLink lnk  = getNumAlarmsLink(context, server, alarmDevice, -2*3600, -1, severity, true, true); 
            if (nalmsLnk != null)
            {
                if (nalmsLnk.GetKey().Equals(lnk.GetKey()))
                    return nalmsLnk.GetLinkId() ;

                nalmsLnk.Close();
            }

            nalmsCb = new TLink.TLinkCallback(callback) ;
            nalmsLnk = lnk;
    
            // The return value of Attach is passed straight to the caller.
            return nalmsLnk.Attach(3, nalmsCb, 1000) ;
        }

        /// <summary>
        /// An empty or null address returns -1. Because empty segments are removed, "ctxA//dev"
        /// splits to ["ctxA","dev"], which makes "dev" the server. "ctxA/srv1" gives server "srv1"
        /// and device "*"; "ctxA" alone gives server "CAS".
        /// </summary>
        public int MonitorAlarms(string address, int severity)
        {
            if (address == null || address.Length == 0)
                return -1;

            string[] arr = address.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            string context = arr[0];
            string server  = (arr.Length > 1? arr[1] : "CAS");
            string alarmDevice = (arr.Length > 2 ? arr[2] : "*");
       
            return MonitorAlarms(context, server, alarmDevice, severity);
        }

        /// <summary>
        /// Closes and forgets the link, so the next MonitorAlarms attaches a fresh one. Flag and
        /// timestamp are left as they are.
        /// </summary>
        public void StopMonitoring()
        {
            nalmsLnk.Close();
            nalmsLnk = null;
        }

        /// <summary>
        /// Returns null when context is null. The third TLink argument receives the reply, which
        /// callers read back through GetOutputDataType. The fourth carries the request. So here
        /// "inDataType" is the reply buffer and "outDataType" the request.
        /// </summary>
        private static TLink getNumAlarmsLink(string context, string server, string alarmDevice, double start, double stop, int severity,
            bool includeTerminated, bool acquireAll)
        {
            if (context == null)
                return null ;

            int[] outArr = new int[3];
            // Start and stop are truncated to int before sending.
            outArr[0] = (int)start;
            outArr[1] = (int)stop;
            outArr[2] = severity;

            TDataType outDataType, inDataType;
            int[] nalmsRequest ;
            string serverName = (server == null ? "CAS" : server);
            string rDevice = "/" + context + "/" + serverName ;
            string nalmsProp ;

            // For CAS, includeTerminated adds ".RAW" and acquireAll adds ".ALL": both true give
            // "NUMALARMS.RAW.ALL". The device "Server:srv1" becomes "/ctx/CAS/srv1", and any other
            // device is appended unchanged. A null device leaves the address at "/ctx/CAS".
            if (serverName.Equals("CAS", StringComparison.CurrentCultureIgnoreCase))
            {
                outDataType = new TDataType(outArr);
                nalmsRequest = new int[2];

                nalmsProp = (includeTerminated? "NUMALARMS.RAW" : "NUMALARMS") ;
                if (acquireAll)
                    nalmsProp += ".ALL";

                if (alarmDevice != null)
                    rDevice += (alarmDevice.StartsWith("Server:")? "/" + alarmDevice.Substring(7) : "/" + alarmDevice);
            }
            else
            {
                // Other servers get no request parameters, a five-int reply and the device "*".
                // Severity, window and alarmDevice are ignored in this branch.
                outDataType = new TDataType();
                nalmsRequest = new int[5];

                nalmsProp  = "NALARMS";
                rDevice += "/*";
            }

            inDataType = new TDataType(nalmsRequest);

            return new TLink(rDevice, nalmsProp, inDataType, outDataType, 129);
        }

        /// <summary>
        /// Synchronous read with a 500 timeout. Returns -1 on any non-Ok status, otherwise reply
        /// element 0.
        /// </summary>
        public static int GetNumberOfAlarms(string context, string server, string alarmDevice, 
            double start, double stop,  int severity,
            bool includeTerminated, bool acquireAll)
        {
            TLink nalmsLnk = getNumAlarmsLink(context, server, alarmDevice, start, stop, severity, includeTerminated, acquireAll);
            if (nalmsLnk.Execute(500) != TStatus.Ok)
                return -1;

            int[] nalms = (int[])nalmsLnk.GetOutputDataType().GetDataObject();
            return nalms[0];
        }

        /// <summary>
        /// Per context, the server names reported by CAS SERVERS. An entry is stored even when the
        /// read fails or returns none, so that context is not queried again while the process runs.
        /// </summary>
        private static Dictionary<string, List<string>> casSrvLst = new Dictionary<string, List<string>>();
        /// <summary>
        /// Archive session state shared by all callers. GetSessionId compares against it and
        /// updates sessionId.
        /// </summary>
        private static int sessionId = -1;
        private static string sessionEvent = null;
        private static string sessionGroup = null;

        /// <summary>
        /// Answers from the cache when the context is present. Otherwise it reads up to 256 names
        /// and caches them. Contains on the list is case-sensitive.
        /// </summary>
        private static bool isMonitoredByCAS(string context, string server)
        {
            List<string> casSrvs = null;
            if (casSrvLst.ContainsKey(context) && casSrvLst.TryGetValue(context, out casSrvs))
                return casSrvs.Contains(server);

            casSrvs = new List<string>();
            NAME32[] arr = new NAME32[256];
            TDataType srvDataType = new TDataType(arr);

            TLink srvLnk = new TLink("/" + context + "/CAS", "SERVERS", srvDataType, null, 16513);
            if (srvLnk.Execute(500) == 0)
            {
                for (int i = 0; i < srvDataType.GetDataArrayLength(); i++)
                    casSrvs.Add(arr[i].ToString());
            }

            casSrvLst.Add(context, casSrvs);

            return casSrvs.Contains(server);
        }

        /// <summary>
        /// Routes an address to the right source. "ctxA" queries CAS for device "*". For
        /// "ctxA/srv1/dev" with srv1 in the CAS list, CAS is asked for "Server:srv1", dropping
        /// "dev". Otherwise srv1 is queried directly with acquireAll false. The CAS check here is
        /// case-sensitive, so "cas" goes through the server-list lookup.
        /// </summary>
        public static AMS[] GetAlarms(string address, double start, double stop, int severity)
        {
            if (address == null || address.Length == 0)
                return null;

            string[] arr = address.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            string context = arr[0];
            string server = (arr.Length > 1 ? arr[1] : "CAS");
            string alarmDevice = (arr.Length > 2 ? arr[2] : "*");

            if (server.Equals("CAS"))
                return GetAlarms(context, server, alarmDevice, start, stop, severity, true, true);

            if (isMonitoredByCAS(context, server))
                return GetAlarms(context, "CAS", "Server:" + server, start, stop, severity, true, true);

            return GetAlarms(context, server, alarmDevice, start, stop, severity, true, false);
        }

        public static AMS[] GetAlarms(string context, string server, string alarmDevice, 
            double start, double stop,  int severity,
            bool includeTerminated, bool acquireAll)
        {
            double now = TKernel.GetUtcNow(); 
            // Archive merging applies when start is over 10800 before now. With now = 100000 and
            // start = 80000, 80000 < 89200, so the archive is merged.
            bool mergeRDA = start < (now - (double)(3 * 3600));
 
            if (context == null)
                return null;

            string serverName = (server == null? "CAS": server) ;
            string rDevice = "/" + context + "/" + serverName ;

            string alarmsProp;
            // CAS device mapping: "Server:srv1" becomes "/ctx/CAS/srv1", "SYS:grp" stays
            // "/ctx/CAS/SYS:grp", and "grp" becomes "/ctx/CAS/SYS:grp". The default "*" becomes
            // "/ctx/CAS/SYS:*", and null or "ALL" becomes "/ctx/CAS/ALL".
            if (serverName.Equals("CAS", StringComparison.CurrentCultureIgnoreCase))
            {
                alarmsProp = (includeTerminated ? "SYSALARMS.RAW" : "SYSALARMS");
                if (acquireAll)
                    alarmsProp += ".ALL";

                if (alarmDevice != null && !alarmDevice.Equals("ALL", StringComparison.CurrentCultureIgnoreCase))
                {
                    rDevice += (alarmDevice.StartsWith("Server:") ? "/" + alarmDevice.Substring(7) 
                        : alarmDevice.StartsWith("SYS:") ? "/" + alarmDevice
                        : "/SYS:" + alarmDevice) ;
                }
                else 
                    rDevice += "/ALL" ;
            }
            else
            {
                // A direct server query never merges the archive.
                alarmsProp = "ALARMS";
                mergeRDA = false ;

               rDevice += "/" + alarmDevice ;
            }

            // The count is taken with the unmapped alarmDevice, and getNumAlarmsLink does its own
            // device mapping. A count of -1 (failure) or 0 skips the live read and leaves alarms
            // null.
            int num_alarms = GetNumberOfAlarms(context, server, alarmDevice, 
                start,  stop,  severity, includeTerminated, acquireAll) ;
            AMS[] alarms = null;

            if (num_alarms > 0)
            {
                alarms = new AMS[num_alarms];
                TDataType ams_array_type = new TDataType(alarms);

                TDataType amsRequestType = new TDataType(new int[3] { (int)start, (int)stop , severity});

                TLink alarmsLnk = new TLink(rDevice, alarmsProp, ams_array_type, amsRequestType, 16513);
                // A failed live read returns null at once, so no archive data is merged either.
                if (alarmsLnk.Execute(500) != TStatus.Ok)
                    return null;

                int nAlarmsRead = (int)ams_array_type.GetDataArrayLength();
                // The server may return fewer records than counted, so unused trailing slots are
                // cut off before sorting.
                if (nAlarmsRead < num_alarms)
                    Array.Resize<AMS>(ref alarms, nAlarmsRead);

                // Live alarms are ordered newest first by timestamp.
                Array.Sort<AMS>(alarms, (AMS x, AMS y) => { return y.timestamp.CompareTo(x.timestamp); });
            }

            if (mergeRDA)
            {
                try
                {
                    // alarmDevice is passed as the alarm system, e.g. "*" or "Server:srv1".
                    // Archived records are appended after the live ones, so the combined array is
                    // not sorted as a whole.
                    AMS[] caliasAms = GetArchivedAlarms(context, alarmDevice, start, stop, severity, false);
                    if (caliasAms != null)
                    {
                        if (alarms == null)
                            alarms = caliasAms;
                        else
                        {
                            int n = alarms.Length;
                            Array.Resize<AMS>(ref alarms, n + caliasAms.Length);
                            Array.Copy(caliasAms, 0, alarms, n, caliasAms.Length);
                        }
                    }
                }
                catch (Exception x)
                {
                }
            }
            if (alarms == null)
                alarms = new AMS[0];

            // Alarms whose descriptor AlarmDescriptors reports as disabled are removed. An empty
            // array, never null, is returned from here.
            return alarms
                .Where(x => !AlarmDescriptors.IsDisabled(x.descriptor))
                .ToArray();
        }
 
        /// <summary>
        /// Reads one server's archive in three steps. It looks up the archive extension, counts
        /// files in the window, then lists the file names. It returns null for a null server, an
        /// empty extension, a failed step, zero files or any exception.
        /// </summary>
        private static List<AMS> GetArchivedAlarmsList(string context, string alarmSystem, string server, double start, double stop, int severity, bool acquireAll)
        {
            int num_files = 0;
            if (server == null)
                return null ;

            try
            {
                CQS srvInfo = GetAlarmServerServerInfo(context, server);
                if (srvInfo.GetArchiveExtension().Length == 0)
                    return null;

                string extension = srvInfo.GetArchiveExtension();
                string arDevice = "/" + context + "/CAS.ARCHIVE/" + extension ;

                int[] numFiles_ar;
                TDataType outDataType, inDataType;

                outDataType = new TDataType((numFiles_ar = new int[1]));
                inDataType = new TDataType(new int[2] { (int)start, (int)stop });

                TLink numFilesLnk = new TLink(arDevice, "QUERY.NFILES", outDataType, inDataType, 129);

                if (numFilesLnk.Execute(500) != TStatus.Ok)
                    return null;

                num_files = numFiles_ar[0];
                if (num_files <= 0)
                    return null;

                NAME8[] arr;
                outDataType = new TDataType((arr = new NAME8[num_files]));

                TLink queryFileLnk = new TLink(arDevice, "QUERY.FILES", outDataType, inDataType, Access.READ);

                // Listings of more than 5000 files get a 3000 timeout instead of 1000.
                uint timeout = (num_files > 5000 ? 3000u : 1000u);
                if (queryFileLnk.Execute(timeout) != TStatus.Ok)
                    return null;

                // Zero means no filter. A name with no entry in the map, such as "Server:srv1",
                // yields 0 and accepts every alarm system.
                int alarmSystemNumber = GetAlarmSystemNumber(context, alarmSystem);

                AMS[] ams;
                List<AMS> allAlarms = new List<AMS>();

                int srv_alarmSystem = 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    // Each file name is passed as the event of an archive read on device "#0". The
                    // name must parse as hexadecimal there; otherwise the exception ends the whole
                    // list with null.
                    ams = GetArchivedAlarmsFromCAS(context, extension, arr[i].GetName(), "#0", acquireAll);
                    if (ams != null)
                    {
                        Array.Sort<AMS>(ams, (AMS x, AMS y) => { return y.timestamp.CompareTo(x.timestamp); });
                        // num_files is reused here as the index into the current file's alarms.
                        // Suppressed records and those below the severity threshold are skipped.
                        for (num_files = 0; num_files < ams.Length; num_files++)
                        {
                            if (ams[num_files].IsSuppressed())
                                continue;

                            if (ams[num_files].severity < severity)
                                continue;

                            srv_alarmSystem = ams[num_files].alarmSystem;
                            if (alarmSystemNumber == 0 || srv_alarmSystem == alarmSystemNumber)
                                allAlarms.Add(ams[num_files]);
                        }
                    }
                }
                return allAlarms;
            }
            catch (Exception )
            {
            }

            return null;
        }

        /// <summary>
        /// With a named system the device is "/ctx/CAS/SYS:name", and the property is
        /// Server4AlmSystem unless the name is "ALL". With null, the device is "/ctx/CAS/#0" and
        /// the property is SERVERS. Up to 256 names are read; null is returned on failure or an
        /// empty list.
        /// </summary>
        public static String[] GetAlarmServerServers(string context, string alarmSystem)
        {
            if (context == null)
                return null;

            NAME32[] servers = new NAME32[256];

            TDataType server = new TDataType(servers);

            string device = "/" + context + "/CAS/" + (alarmSystem != null ? "SYS:" + alarmSystem : "#0");
            string property = (alarmSystem != null && !alarmSystem.Equals("ALL")) ? "Server4AlmSystem" : "SERVERS";

            TLink serversLnk = new TLink(device, property, server, null,
                16513);
            if (serversLnk.Execute(500) == TStatus.Ok)
            {
                int ns = (int)server.GetDataArrayLength();
                if (ns > 0)
                {
                    string[] srvList = new string[ns];
                    for (int i = 0; i < ns; i++)
                        srvList[i] = servers[i].GetName();

                     return srvList;
                }
            }
            return null;
        }

        /// <summary>
        /// "Server:srv1" restricts the read to srv1. "SYS:grp" has its prefix stripped and expands
        /// to grp's servers. It throws when no server is found. Results from all servers are
        /// concatenated and sorted newest first, and an empty array is returned when none match.
        /// </summary>
        public static AMS[] GetArchivedAlarms(string context, string alarmSystem, double start, double stop, int severity, bool acquireAll)
        {
            if (alarmSystem == null)
                throw new Exception("invalid alarm system");

            string[] servers = null;
            if (alarmSystem != null && alarmSystem.StartsWith("Server:"))
                servers = new string[] { alarmSystem.Substring(7) };
            else
            {
                if (alarmSystem.StartsWith("SYS:"))
                    alarmSystem = alarmSystem.Substring(4); 

                servers = GetAlarmServerServers(context, alarmSystem);
            }

            if (servers == null || servers.Length == 0)
                throw new Exception("No servers in alarm system " + alarmSystem + " found!" );

            List<AMS> allAlarms = new List<AMS>();
            for (int i = 0; i < servers.Length; i++)
            {
                List<AMS> amsList = GetArchivedAlarmsList(context, alarmSystem, servers[i], start, stop, severity, acquireAll);
                if (amsList != null)
                    allAlarms.AddRange(amsList);
            }

            if (allAlarms.Count == 0)
                return new AMS[0];

            AMS[] ams = allAlarms.ToArray();
            Array.Sort<AMS>(ams, (AMS x, AMS y) => { return y.timestamp.CompareTo(x.timestamp); });

            return ams;
        }

        /// <summary>
        /// GetAlarmSystemsMap looks entries up here with the key context, or context + ".ALL" when
        /// acquireAll is set.
        /// </summary>
        private static Dictionary<string, NAME16II[]> ctxInfoTbl = new Dictionary<string, NAME16II[]>();
        /// <summary>
        /// Keyed "/context/server". GetAlarmServerServerInfo adds an entry only after a successful
        /// SERVERINFO read.
        /// </summary>
        private static Dictionary<string, CQS> srvInfoTbl = new Dictionary<string, CQS>();

        public static ADS[] GetAlarmDefinitions(string context, string server)
        {
            return GetAlarmDefinitions(context, server, 0);
        }

        /// <summary>
        /// Returns null for a null context or server. Link-error codes are replaced by 65, and
        /// codes above 0x07ffffff are reduced to their base code before the request. A non-zero
        /// code is sent as a filter; zero asks for all definitions, up to 512.
        /// </summary>
        public static ADS[] GetAlarmDefinitions(string context, string server, uint alarmCode)
        {
            if (context == null || server == null)
                return null;

            if (alarmCode > 0 && AlarmCodeFlags.IsLinkErrorAlarm(alarmCode))
                alarmCode = 65;

            if (alarmCode > 0x07ffffff)
                alarmCode = AlarmCodeFlags.GetBaseCode(alarmCode);

            string device =  "/" + context + "/CAS/" + server ;
            string property = "SYSALMDEFS";
            int num_alarms = 512;
            ADS[] arr = new ADS[num_alarms];
            TDataType outputDataType = new TDataType(arr);

            TDataType inputDataType;
            if (alarmCode > 0) 
            {
                inputDataType = new TDataType(new uint[1] { AlarmCodeFlags.GetBaseCode(alarmCode) });
            }
            else 
            {
                inputDataType = new TDataType();
            }

            int s = 0;
            TLink srvAlarmDefDef = new TLink(device, property, outputDataType, inputDataType, 16513);
            s = srvAlarmDefDef.Execute(500);
            num_alarms = (int)outputDataType.GetDataArrayLength();

            ADS[] ads = null;
            if (s == 35)
            {
                property = "ALMDEFS";
                device = "/" + context + "/" + server + "/*";

                try
                {
                    TLink srvAlarmDescriptor = new TLink(device, property, outputDataType, null,   16513);
                    s = srvAlarmDescriptor.Execute(500);
                    // Status 12 from the fallback counts as success with no definitions.
                    if (s == 12)
                    {
                        s = 0;
                        num_alarms = 0;
                    }
                    else
                    {
                        num_alarms = (int) outputDataType.GetDataArrayLength();
                    }

                    // Without a server-side filter, the requested code is found by scanning base
                    // codes. The first match is copied into slot 0 and the count set to 1; no
                    // match returns null.
                    if (s == 0 && alarmCode > 0 && num_alarms > 0)
                    {
                        bool ok = false;
                        uint aCode = 0;

                        for (int i = 0; i < num_alarms; i++)
                        {
                            aCode = arr[i].alarmCode; 

                            if (aCode > 0x07ffffff)
                                aCode = AlarmCodeFlags.GetBaseCode(aCode);

                            if (alarmCode == aCode)
                            {
                                arr[0] = arr[i];
                                num_alarms = 1;
                                ok = true;
                                break;
                            }
                        }

                        if (!ok)
                            return null;

                    }
                }
                catch (Exception x)
                {
                    return null;
                }
            }

            // Any other non-zero final status returns null.
            if (s != 0)
                return null;

            if (num_alarms == 0 && alarmCode > 0)
            {
                if (AlarmCodeFlags.IsLinkErrorAlarm(alarmCode))
                   alarmCode = 65;

                if (AlarmCodeFlags.IsDiskSpaceAlarm(alarmCode))
                    alarmCode = alarmCode & 0xff ;
            }

            if (num_alarms == 0)
                return null;

            // Copies only the filled entries, so the result length equals the number of
            // definitions returned.
            ads = new ADS[num_alarms];
            for (int i = 0; i < num_alarms; i++)
                ads[i] = arr[i];

            return ads;
        }

        /// <summary>
        /// Returns -1 for a null extension or event. A new session is opened when none exists or
        /// when the stored event or group differs from the request. Before opening, a positive
        /// existing id is closed with CLOSE. On success the id returned by OPEN is stored in the
        /// static sessionId.
        /// </summary>
        private static int GetSessionId(string context, string extension, string evnt)
        {

            if (extension == null || evnt == null)
                return -1;

            string extName = extension;
            string archDevice = "/" + context + "/CAS.ARCHIVE/" + extName;

            bool openSession = false;

            if (sessionId < 0)
                openSession = true;
            else if (sessionEvent == null || !sessionEvent.Equals(evnt))
                openSession = true;
            else if (sessionGroup == null || !sessionGroup.Equals(extension))
                openSession = true;

            if (openSession)
            {
                // The same one-element array sends the old id to CLOSE and later receives the new
                // id from OPEN.
                short[] sid = new short[1];
                sid[0] = (short)sessionId;
                TDataType sessionDataType = new TDataType(sid);

                if (sessionId > 0)
                {
                    TLink closeSessionLnk = new TLink(archDevice, "CLOSE", null, sessionDataType, 129);
                    if (closeSessionLnk.Execute(500) != TStatus.Ok)
                        return -1;
                }

                NAME8[] srv_events = new NAME8[] { new NAME8(evnt) };

                TDataType srvEventDT = new TDataType(srv_events);
                sessionDataType = new TDataType(sid);

                TLink openSessionLnk = new TLink(archDevice, "OPEN", sessionDataType, srvEventDT, 129);
                if (openSessionLnk.Execute(500) != TStatus.Ok)
                    return -1;

                sessionId = sid[0];
            }

            return sessionId;
        }

        /// <summary>
        /// Reads one archive file in two READDATA calls: first the NUMALARMS count, then that many
        /// SYSALARMS records. The event name is parsed as hexadecimal for the code, so "1A" gives
        /// 26. The session id is passed even when GetSessionId returned -1. Either failed call
        /// returns null.
        /// </summary>
        private static AMS[] GetArchivedAlarmsFromCAS(string context, string extension, string evnt, string device, bool acquireAll)
        {
            int sessId = GetSessionId(context, extension, evnt);

            int num_alarms = -1, code;
            num_alarms = code = Convert.ToInt32(evnt, 16);

            APCBLK[] apc_in = new APCBLK[1];
            string amsProp = "NUMALARMS";
            apc_in[0] = new APCBLK(sessId, code, context, "CAS", device, amsProp, 1, 1, "");

            TDataType inDataType = new TDataType(apc_in);

            int[] nNumAlarms;
            TDataType outDataType = new TDataType(nNumAlarms = new int[1]);
            string arDevice = "/" + context + "/CAS.ARCHIVE/" + device;
 
            TLink numAlarmsLnk = new TLink(arDevice, "READDATA", outDataType, inDataType, 129);
            if (numAlarmsLnk.Execute(500) != TStatus.Ok)
                return null;

            num_alarms = nNumAlarms[0];

            // Counts above 5000 get a 3000 timeout instead of 1000 for the record read.
            uint timeout = (num_alarms > 5000 ? 3000u : 1000u);

            amsProp = "SYSALARMS";
            apc_in[0] = new APCBLK(sessId, code, context, "CAS", device, amsProp, num_alarms, 7, "AMSr4");

            // The request block is rewritten in place with the record count and the SYSALARMS
            // property.
            inDataType.PutData(apc_in);
            AMS[] alarms = new AMS[num_alarms];

            outDataType = new TDataType(alarms);
            TLink archAmsLNK = new TLink(arDevice, "READDATA", outDataType, inDataType, 16513);

            if (archAmsLNK.Execute(timeout) != TStatus.Ok)
                return null;

            return alarms;
        }

        /// <summary>
        /// Returns a cached map for the key when present. Otherwise it reads up to 256 entries and
        /// trims the array to the returned length. It returns null for a null context or a failed
        /// read.
        /// </summary>
        public static NAME16II[] GetAlarmSystemsMap(string context, bool acquireAll)
        {
            if (context == null)
                return null;

            NAME16II[] map ;
            string key = (acquireAll ? context + ".ALL" : context);
            if (ctxInfoTbl.TryGetValue(key, out map))
                return map;

            map = new NAME16II[256];
            TDataType inOutDataType = new TDataType(map);

            string device =  "/" + context + "/CAS";
            string property = (acquireAll ? "ALARMSYSTEMS.ALL" : "ALARMSYSTEMS");

            TLink almSysList = new TLink(device, property, inOutDataType, null, 16513);
            if (almSysList.Execute(500) == TStatus.Ok)
            {
                int nAlmSys = (int)inOutDataType.GetDataArrayLength();
                if (nAlmSys < 256)
                    Array.Resize<NAME16II>(ref map, nAlmSys);
                 
                return map;
            }

            return null;
        }

        /// <summary>
        /// Name matching is case-insensitive and uses the acquireAll map. 0 is returned when the
        /// map is unavailable, the name is null or nothing matches, and callers treat 0 as "no
        /// filter".
        /// </summary>
        public static int GetAlarmSystemNumber(string context, string alarmSystem)
        {
            NAME16II[] arr = GetAlarmSystemsMap(context, true);

            if (arr != null && alarmSystem != null)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].GetName().Equals(alarmSystem, StringComparison.CurrentCultureIgnoreCase))
                        return arr[i].i1val ;
                }
            }

            return 0;
        }


        /// <summary>
        /// Throws for a null context or server. A cache hit is returned directly. Otherwise
        /// SERVERINFO is read into a fresh CQS(true), which is returned even when the read fails
        /// but is cached only on success, so a later call retries.
        /// </summary>
        public static CQS GetAlarmServerServerInfo(string context, string server)
        {
            if (context == null || server == null)
                throw new Exception("invalid context or server supplied");

            string key = "/" + context + "/" + server ;

            CQS[] srvrInfo = new CQS[1] ;
            if (srvInfoTbl.TryGetValue(key, out srvrInfo[0]))
                return srvrInfo[0];

            srvrInfo = new CQS[1] { new CQS(true) };
            TDataType serverInfoDataType = new TDataType(srvrInfo);

            string device = "/" + context + "/CAS/" + server;
            TLink srvInfoLnk = new TLink(device, "SERVERINFO", serverInfoDataType, null, 129);
            if (srvInfoLnk.Execute(500) == TStatus.Ok)
                srvInfoTbl.Add(key, srvrInfo[0]);

            return srvrInfo[0];
        }
    }
}
