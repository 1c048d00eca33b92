// Stand-in for the LANRONIA servers that the native client library reaches (part 2 of 3 with
// native.cs and Convert.cs): an in-process table, context TEST, with
//   SineServer   devices SINEDEV_0..3: a sine curve and value computed from the stored amplitude
//                and frequency and the time, read/write scalar, array, text, string, name/number,
//                struct (SineInfo) and image properties; an amplitude above 10 raises an alarm
//   CAS          the alarm server watching SineServer (alarm system SINE), CAS.ARCHIVE its archive
//   EVENTSTORE   trigger device SINE_EVENTS: triggers store the SineServer values, with comments
//   EVENTS       the event archive reader over what EVENTSTORE stored
//   CYCLER, ZyklusGeneratorVxwMl, Bunche_L2 ... SpilSignals (subsystem BEAM): the cycle number,
//                the cycle count and the particle counts that the D2 current display reads, also
//                under the contexts its addresses name (LINAC2, TELRATEC2, PETRA)
// and the name server /ENS (contexts, subsystems, servers). Every server answers the stock
// properties DEVICES, PROPERTIES(.STOCK, .META), SERVEROS, ALARMS, NALARMS and ALMDEFS, and the
// meta properties P.DESC, P.FORMAT, P.SIZE and P.ACCESS of each of its properties P. Every reply
// is computed from this table and the caller's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace lanronia
{
    /// <summary>The struct of SineServer's Info property.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct SineInfo
    {
        public fixed byte device[16];
        public float amplitude;
        public float frequency;
        public int points;

        /// <summary>The struct's text form, as the client library gives it (GetStructureAsString).</summary>
        public override string ToString()
        {
            char[] text = new char[Marshal.SizeOf(this) * 32];
            fixed (SineInfo* p = &this)
                native.GetStructureAsString("SineInfo", (IntPtr)p, text, text.Length);
            return new string(text).TrimEnd('\0');
        }
    }

    internal static class Servers
    {
        internal class Reply
        {
            public Array data;
            public int fmt;
            public string tag;
            public double time = TKernel.GetUtcNow();
            public int sysStamp = System.Threading.Interlocked.Increment(ref cycle);
            public int userStamp;
        }

        /// <summary>One call: the address, the access, the input and the caller's output.</summary>
        internal class Req
        {
            public string ctx, server, device, property;
            public ushort access;
            public DTYPE? din;
            public DTYPE dout;
            public bool Write { get { return (access & Access.WRITE) != 0 && din.HasValue; } }

            /// <summary>The input as an array of T, converted from the caller's format.</summary>
            public T[] In<T>()
            {
                if (!din.HasValue) return new T[0];
                DTYPE d = din.Value;
                if (typeof(T) == typeof(string))
                {
                    if (Conv.IsText(Conv.Fmt(d))) return (T[])(object)new[] { Conv.ReadText(d) };
                    return (T[])(object)Enumerable.Range(0, (int)d.dArrayLength).Select(i => Text(Conv.Read(d, i))).ToArray();
                }
                var a = new T[d.dArrayLength];
                string tag;
                int fmt = Conv.FormatOf(typeof(T), out tag);
                int w;
                using (var p = new Conv.Pinned(a, fmt, tag))
                    return Conv.Copy(d, 0, p.d, 0, a.Length, out w) == Errors.OK ? a.Take(w).ToArray() : new T[0];
            }

            /// <summary>Writes the input into the stored array from element 0.</summary>
            public int Store(Array target, int fmt, string tag = null)
            {
                int w;
                using (var p = new Conv.Pinned(target, fmt, tag))
                    return Conv.Copy(din.Value, 0, p.d, 0, (int)din.Value.dArrayLength, out w);
            }
        }

        private static string Text(Conv.Elem e) { return e.text ?? string.Join(" ", e.nums.Select(Conv.Text)); }

        private static int cycle;
        internal static double Now { get { return TKernel.GetUtcNow(); } }

        internal static Reply R(Array a)
        {
            string tag;
            int fmt = Conv.FormatOf(a.GetType().GetElementType(), out tag);
            return new Reply { data = a, fmt = fmt, tag = tag };
        }

        internal static Reply R(string s)
        {
            return new Reply { data = System.Text.Encoding.ASCII.GetBytes(s + "\0"), fmt = Formats.AChar };
        }

        internal static Reply Names32(IEnumerable<string> n) { return R(n.Select(x => new NAME32(x)).ToArray()); }

        internal static Reply Names64(IEnumerable<string> n) { return R(n.Select(x => new NAME64(x)).ToArray()); }

        /// <summary>A server of the table.</summary>
        internal abstract class Server
        {
            public string name, subsystem;
            public virtual string[] Devices() { return new[] { "#0" }; }
            public virtual PrpQueryStruct[] Properties(string device) { return new PrpQueryStruct[0]; }
            public virtual List<AMS> Alarms() { return new List<AMS>(); }
            public virtual ADS[] AlarmDefinitions() { return null; }
            public abstract int Call(Req r, out Reply rep);
        }

        internal static unsafe PrpQueryStruct Prop(string name, int fmt, int size, int access, string desc, string tag = "")
        {
            var p = new PrpQueryStruct { prpSize = size, prpFormat = fmt, prpAccess = access };
            StrUtils.ToBytes(p.prpName, 64, name);
            StrUtils.ToBytes(p.prpTag, 16, tag);
            StrUtils.ToBytes(p.prpDescription, 64, desc);
            return p;
        }

        internal static unsafe AMS Alarm(string server, string device, int code, int severity, double start, double stamp, byte descriptor)
        {
            var a = new AMS { alarmCode = code, alarmSystem = 1, severity = severity, starttime = (int)start, starttimeUSec = (int)((start % 1) * 1e6), timestamp = (int)stamp, descriptor = descriptor };
            StrUtils.ToBytes(a.server, 32, server);
            StrUtils.ToBytes(a.device, 32, device);
            return a;
        }

        // ---------------------------------------------------------------- SineServer

        internal class SineDevice
        {
            public string name;
            public float[] amplitude = { 1 }, frequency = { 1 };
            public int[] numbers = new int[16];
            public byte[] description = new byte[64];
            public string[] labels = { "", "", "", "" };
            public NAME16FI[] channels = new NAME16FI[4];
            public double alarmStart;
            public byte[] frame = new byte[64 * 48];
            public GCHandle frameHandle;
            public int frameNumber;
        }

        internal class SineServer : Server
        {
            public const float AmplitudeLimit = 10;
            public readonly SineDevice[] devices;
            public readonly List<AMS> archive = new List<AMS>();

            public SineServer()
            {
                name = "SineServer";
                subsystem = "TST";
                devices = Enumerable.Range(0, 4).Select(i => new SineDevice { name = "SINEDEV_" + i, frequency = new float[] { 1 + i } }).ToArray();
                foreach (var d in devices) d.frameHandle = GCHandle.Alloc(d.frame, GCHandleType.Pinned);
            }

            public override string[] Devices() { return devices.Select(d => d.name).ToArray(); }

            public override PrpQueryStruct[] Properties(string device)
            {
                return new[]
                {
                    Prop("Sine", Formats.Float, 256, 1, "sine curve: Amplitude * sin(2 pi (Frequency x / 256 + t / 10))"),
                    Prop("Value", Formats.Float, 1, 1, "sine value now: Amplitude * sin(2 pi Frequency t)"),
                    Prop("Amplitude", Formats.Float, 1, 3, "amplitude of the sine; above 10 raises an alarm"),
                    Prop("Frequency", Formats.Float, 1, 3, "frequency of the sine"),
                    Prop("Numbers", Formats.Long, 16, 3, "stored numbers"),
                    Prop("Description", Formats.AChar, 64, 3, "stored text"),
                    Prop("Labels", Formats.TString, 4, 3, "stored strings"),
                    Prop("Channels", Formats.Name16FltInt, 4, 3, "stored channel names with a number and a count"),
                    Prop("Info", Formats.Struct, 1, 3, "device, amplitude, frequency and points", "SineInfo"),
                    Prop("Image", Formats.Image, 64 * 48, 1, "64 x 48 8-bit image of the sine"),
                };
            }

            public override List<AMS> Alarms()
            {
                return devices.Where(d => d.alarmStart != 0).Select(d => Alarm(name, d.name, 1, 3, d.alarmStart, d.alarmStart, 0)).ToList();
            }

            public override unsafe ADS[] AlarmDefinitions()
            {
                var a = new ADS[2];
                a[0].alarmCode = 1; a[0].severity = 3;
                a[1].alarmCode = 65; a[1].severity = 4;
                fixed (ADS* p = a)
                {
                    StrUtils.ToBytes(p[0].text, 64, "amplitude above limit");
                    StrUtils.ToBytes(p[1].text, 64, "link error");
                }
                return a;
            }

            /// <summary>Raises the alarm of an amplitude above the limit and, when it falls back,
            /// moves the alarm to the archive as terminated.</summary>
            private void CheckAlarm(SineDevice d)
            {
                double now = Now;
                if (Math.Abs(d.amplitude[0]) > AmplitudeLimit && d.alarmStart == 0) d.alarmStart = now;
                else if (Math.Abs(d.amplitude[0]) <= AmplitudeLimit && d.alarmStart != 0)
                {
                    lock (archive) archive.Add(Alarm(name, d.name, 1, 3, d.alarmStart, now, AlarmDescriptors.TERMINATED));
                    d.alarmStart = 0;
                }
            }

            public override unsafe int Call(Req r, out Reply rep)
            {
                rep = null;
                SineDevice d = r.device == "#0" || r.device == "" ? devices[0] : devices.FirstOrDefault(x => x.name == r.device);
                if (d == null) return Errors.UNKNOWN_DEVICE;
                var info = Properties(d.name).Where(p => p.GetName() == r.property).ToArray();
                if (info.Length == 0) return Errors.UNKNOWN_PROPERTY;
                if (r.Write && (info[0].prpAccess & Access.WRITE) == 0) return Errors.ACCESS_DENIED;
                double t = Now;
                int cc = Errors.OK;
                lock (d)
                {
                    switch (r.property)
                    {
                        case "Sine":
                            rep = R(Enumerable.Range(0, 256).Select(x => (float)(d.amplitude[0] * Math.Sin(2 * Math.PI * (d.frequency[0] * x / 256.0 + t / 10)))).ToArray());
                            break;
                        case "Value":
                            rep = R(new[] { (float)(d.amplitude[0] * Math.Sin(2 * Math.PI * d.frequency[0] * t)) });
                            break;
                        case "Amplitude":
                            if (r.Write) { cc = r.Store(d.amplitude, Formats.Float); CheckAlarm(d); }
                            rep = R((float[])d.amplitude.Clone());
                            break;
                        case "Frequency":
                            if (r.Write) cc = r.Store(d.frequency, Formats.Float);
                            rep = R((float[])d.frequency.Clone());
                            break;
                        case "Numbers":
                            if (r.Write) cc = r.Store(d.numbers, Formats.Long);
                            rep = R((int[])d.numbers.Clone());
                            break;
                        case "Description":
                            if (r.Write) { Array.Clear(d.description, 0, 64); cc = r.Store(d.description, Formats.AChar); }
                            rep = new Reply { data = (byte[])d.description.Clone(), fmt = Formats.AChar };
                            break;
                        case "Labels":
                            if (r.Write) { var s = r.In<string>(); Array.Copy(s, d.labels, Math.Min(s.Length, 4)); }
                            rep = R((string[])d.labels.Clone());
                            break;
                        case "Channels":
                            if (r.Write) cc = r.Store(d.channels, Formats.Name16FltInt);
                            rep = R((NAME16FI[])d.channels.Clone());
                            break;
                        case "Info":
                            if (r.Write)
                            {
                                var s = r.In<SineInfo>();
                                if (s.Length == 0) return Errors.NOADR;
                                d.amplitude[0] = s[0].amplitude;
                                d.frequency[0] = s[0].frequency;
                                CheckAlarm(d);
                            }
                            var si = new SineInfo { amplitude = d.amplitude[0], frequency = d.frequency[0], points = 256 };
                            StrUtils.ToBytes(si.device, 16, d.name);
                            rep = R(new[] { si });
                            break;
                        case "Image":
                            for (int y = 0; y < 48; y++)
                                for (int x = 0; x < 64; x++)
                                    d.frame[y * 64 + x] = (byte)(127.5 + 127.5 * Math.Sin(2 * Math.PI * (d.frequency[0] * x / 64.0 + t / 10)) * Math.Cos(Math.PI * y / 48.0));
                            var h = new TImageHeader
                            {
                                width = 64, height = 48, bytesPerPixel = 1, frameNumber = ++d.frameNumber, timestamp = t,
                                frameBufferSize = (uint)d.frame.Length, imageSize = (uint)d.frame.Length, frame = d.frameHandle.AddrOfPinnedObject()
                            };
                            rep = new Reply { data = new[] { h }, fmt = Formats.Image, time = t };
                            break;
                    }
                }
                return cc;
            }
        }

        // ---------------------------------------------------------------- CAS and its archive

        /// <summary>Window bounds: a start below 0 counts back from now, a stop of 0 or less is now.</summary>
        private static void Window(int[] req, out double start, out double stop, out int severity)
        {
            double now = Now;
            start = req.Length > 0 ? (req[0] < 0 ? now + req[0] : req[0]) : 0;
            stop = req.Length > 1 && req[1] > 0 ? req[1] : now;
            severity = req.Length > 2 ? req[2] : 0;
        }

        internal class AlarmServer : Server
        {
            public AlarmServer() { name = "CAS"; subsystem = "ALM"; }

            public override string[] Devices() { return new[] { "ALL", "SYS:SINE" }.Concat(Watched("ALL").Select(s => s.name)).ToArray(); }

            public override PrpQueryStruct[] Properties(string device)
            {
                return new[]
                {
                    Prop("NUMALARMS", Formats.Long, 2, 1, "number and highest severity of the alarms; .RAW with terminated ones"),
                    Prop("SYSALARMS", Formats.Struct, 256, 1, "alarms of the device's servers; .RAW with terminated ones", AMS.getStructTag()),
                    Prop("SERVERS", Formats.Name32, 256, 1, "watched servers"),
                    Prop("Server4AlmSystem", Formats.Name32, 256, 1, "servers of the alarm system"),
                    Prop("ALARMSYSTEMS", Formats.Name16IntInt, 256, 1, "alarm systems: name, number, servers"),
                    Prop("SERVERINFO", Formats.Struct, 1, 1, "server information", CQS.getStructTag()),
                    Prop("SYSALMDEFS", Formats.Struct, 512, 1, "alarm definitions of the server", ADS.getStructTag()),
                };
            }

            /// <summary>The watched servers that the device selects: all, a system, or one.</summary>
            public static List<SineServer> Watched(string device)
            {
                var all = new List<SineServer> { sine };
                if (device == null || device == "" || device == "*" || device == "#0" || device == "ALL" || device == "SYS:ALL" || device == "SYS:*" || device == "SYS:SINE")
                    return all;
                return all.Where(s => s.name == device).ToList();
            }

            public override int Call(Req r, out Reply rep)
            {
                rep = null;
                string[] p = r.property.Split('.');
                bool raw = p.Contains("RAW");
                var servers = Watched(r.device);
                switch (p[0])
                {
                    case "NUMALARMS":
                    case "SYSALARMS":
                        if (servers.Count == 0) return Errors.UNKNOWN_DEVICE;
                        double start, stop;
                        int sev;
                        Window(r.In<int>(), out start, out stop, out sev);
                        var ams = new List<AMS>();
                        foreach (var s in servers)
                        {
                            ams.AddRange(s.Alarms());
                            if (raw) lock (s.archive) ams.AddRange(s.archive.Where(a => a.timestamp >= (int)start && a.timestamp <= stop));
                        }
                        ams = ams.Where(a => a.severity >= sev).ToList();
                        rep = p[0] == "SYSALARMS" ? R(ams.ToArray()) : R(new[] { ams.Count, ams.Count == 0 ? 0 : ams.Max(a => a.severity) });
                        return Errors.OK;
                    case "SERVERS":
                    case "Server4AlmSystem":
                        if (servers.Count == 0) return Errors.UNKNOWN_DEVICE;
                        rep = Names32(servers.Select(s => s.name));
                        return Errors.OK;
                    case "ALARMSYSTEMS":
                        var sys = new NAME16II[1];
                        unsafe { fixed (NAME16II* q = sys) StrUtils.ToBytes(q->name, 16, "SINE"); }
                        sys[0].i1val = 1;
                        sys[0].i2val = Watched("ALL").Count;
                        rep = R(sys);
                        return Errors.OK;
                    case "SERVERINFO":
                    case "SYSALMDEFS":
                        if (servers.Count != 1) return Errors.NOT_DEFINED;
                        if (p[0] == "SYSALMDEFS")
                        {
                            uint[] code = r.In<uint>();
                            var defs = servers[0].AlarmDefinitions().Where(a => code.Length == 0 || a.alarmCode == code[0]).ToArray();
                            rep = R(defs);
                            return Errors.OK;
                        }
                        var cqs = new CQS(true) { alarmSystem = 1 };
                        unsafe
                        {
                            StrUtils.ToBytes(cqs.server, 32, servers[0].name);
                            StrUtils.ToBytes(cqs.archiveExtension, 16, "SINE");
                        }
                        rep = R(new[] { cqs });
                        return Errors.OK;
                }
                return Errors.UNKNOWN_PROPERTY;
            }
        }

        /// <summary>
        /// The alarm archive: one file a day (named by the day number in hex) of the terminated
        /// alarms, read in sessions: OPEN a file, READDATA its count or its alarms, CLOSE.
        /// </summary>
        internal class AlarmArchive : Server
        {
            private readonly Dictionary<int, int> sessions = new Dictionary<int, int>();
            private int nextSession = 1;

            public AlarmArchive() { name = "CAS.ARCHIVE"; subsystem = "ALM"; }

            public override string[] Devices() { return new[] { "SINE", "#0" }; }

            private static List<AMS> Archived()
            {
                lock (sine.archive) return sine.archive.ToList();
            }

            private static int Day(AMS a) { return a.timestamp / 86400; }

            public override int Call(Req r, out Reply rep)
            {
                rep = null;
                switch (r.property)
                {
                    case "QUERY.NFILES":
                    case "QUERY.FILES":
                        if (r.device != "SINE") return Errors.UNKNOWN_DEVICE;
                        double start, stop;
                        int sev;
                        Window(r.In<int>(), out start, out stop, out sev);
                        var days = Archived().Select(Day).Distinct().Where(d => d * 86400.0 <= stop && (d + 1) * 86400.0 > start).OrderBy(d => d).ToArray();
                        rep = r.property == "QUERY.FILES" ? R(days.Select(d => new NAME8(d.ToString("X"))).ToArray()) : R(new[] { days.Length });
                        return Errors.OK;
                    case "OPEN":
                        if (r.device != "SINE") return Errors.UNKNOWN_DEVICE;
                        string[] file = r.In<string>();
                        int day;
                        if (file.Length == 0 || !int.TryParse(file[0], System.Globalization.NumberStyles.HexNumber, null, out day)) return Errors.ILLPAR;
                        lock (sessions)
                        {
                            sessions[nextSession] = day;
                            rep = R(new[] { (short)nextSession++ });
                        }
                        return Errors.OK;
                    case "CLOSE":
                        short[] sid = r.In<short>();
                        lock (sessions) return sid.Length > 0 && sessions.Remove(sid[0]) ? Errors.OK : Errors.NOT_ATTACHED;
                    case "READDATA":
                        APCBLK[] blk = r.In<APCBLK>();
                        if (blk.Length == 0) return Errors.ILLPAR;
                        int open;
                        lock (sessions)
                            if (!sessions.TryGetValue(blk[0].sessionId, out open) || open != blk[0].code) return Errors.NOT_ATTACHED;
                        var ams = Archived().Where(a => Day(a) == open).ToArray();
                        APCBLK b0 = blk[0];
                        string prop;
                        unsafe { prop = StrUtils.FromBytes(b0.property, 64); }
                        if (prop == "NUMALARMS") rep = R(new[] { ams.Length });
                        else if (prop == "SYSALARMS") rep = R(ams.Take(Math.Max(blk[0].count, 0)).ToArray());
                        else return Errors.UNKNOWN_PROPERTY;
                        return Errors.OK;
                }
                return Errors.UNKNOWN_PROPERTY;
            }
        }

        // ---------------------------------------------------------------- event store and archive

        internal class StoredEvent
        {
            public uint time;
            public string comment = "";
            public bool open;
            public Dictionary<string, Reply> data = new Dictionary<string, Reply>();
        }

        private static readonly string[] storedProperties = { "Sine", "Value", "Amplitude", "Frequency" };
        private static readonly List<StoredEvent> events = new List<StoredEvent>();
        private const string Trigger = "SINE_EVENTS";

        private static string Key(string srv, string dev, string prop) { return srv + "/" + dev + "/" + prop; }

        private static StoredEvent FindEvent(uint time)
        {
            lock (events) return time == 0 ? events.LastOrDefault() : events.FirstOrDefault(e => e.time == time);
        }

        /// <summary>
        /// The event store: TRIGGER stores the SineServer values as an event (kept open while a
        /// range after the trigger is asked for, until STOP), ANNOTATE and COMMENT write and read
        /// its comment, REMOVE deletes it.
        /// </summary>
        internal class EventStore : Server
        {
            public EventStore() { name = "EVENTSTORE"; subsystem = "EVT"; }

            public override string[] Devices() { return new[] { Trigger }; }

            public override PrpQueryStruct[] Properties(string device)
            {
                return new[]
                {
                    Prop("TRIGGER", Formats.Long, 1, 3, "store an event: level, delay ms / 1000, range after, before, over; replies its time"),
                    Prop("STOP", Formats.Long, 1, 3, "close the open events"),
                    Prop("ANNOTATE", Formats.AChar, 256, 3, "comment of an event: \"text @time\""),
                    Prop("COMMENT", Formats.AChar, 1024, 1, "comment of the event at the time given"),
                    Prop("REMOVE", Formats.Long, 1, 3, "delete the event at the time given"),
                };
            }

            public override int Call(Req r, out Reply rep)
            {
                rep = null;
                if (r.device != Trigger) return Errors.UNKNOWN_DEVICE;
                switch (r.property)
                {
                    case "TRIGGER":
                        int[] v = r.In<int>();
                        if (v.Length == 0) return Errors.ILLPAR;
                        var e = new StoredEvent { open = v.Length > 2 && v[2] > 0 };
                        lock (events)
                        {
                            e.time = (uint)(Now + (v.Length > 1 ? v[1] : 0));
                            if (events.Count > 0 && e.time <= events.Last().time) e.time = events.Last().time + 1;
                            foreach (var d in sine.devices)
                                foreach (string p in storedProperties)
                                {
                                    Reply x;
                                    sine.Call(new Req { device = d.name, property = p }, out x);
                                    e.data[Key(sine.name, d.name, p)] = x;
                                }
                            events.Add(e);
                        }
                        rep = R(new[] { (int)e.time });
                        return Errors.OK;
                    case "STOP":
                        lock (events)
                        {
                            var open = events.Where(x => x.open).ToList();
                            open.ForEach(x => x.open = false);
                            rep = R(new[] { open.Count });
                            return open.Count > 0 ? Errors.OK : Errors.NO_DATA;
                        }
                    case "ANNOTATE":
                        string[] s = r.In<string>();
                        int at = s.Length == 0 ? -1 : s[0].LastIndexOf(" @");
                        uint time;
                        if (at < 0 || !uint.TryParse(s[0].Substring(at + 2), out time)) return Errors.ILLPAR;
                        var ev = FindEvent(time);
                        if (ev == null || time == 0) return Errors.NO_DATA;
                        ev.comment = s[0].Substring(0, at);
                        return Errors.OK;
                    case "COMMENT":
                    case "REMOVE":
                        uint[] t = r.In<uint>();
                        var ce = t.Length == 0 || t[0] == 0 ? null : FindEvent(t[0]);
                        if (ce == null) return Errors.NO_DATA;
                        if (r.property == "COMMENT") rep = R(ce.comment);
                        else lock (events) events.Remove(ce);
                        return Errors.OK;
                }
                return Errors.UNKNOWN_PROPERTY;
            }
        }

        /// <summary>
        /// The event archive: the events of a trigger in a time range, and per event the stored
        /// servers, devices, properties, their information, data and data headers.
        /// </summary>
        internal class EventArchive : Server
        {
            public EventArchive() { name = "EVENTS"; subsystem = "EVT"; }

            public override string[] Devices() { return new[] { Trigger, sine.name }; }

            public override PrpQueryStruct[] Properties(string device)
            {
                return new[] { "NumDeviceEvents", "DeviceEvents", "StoredServers", "NumStoredDevices", "StoredDevices", "StoredProperties", "StoredContexts", "StoredData", "DataHeader" }
                    .Select(n => Prop(n, Formats.Empty, 0, 1, "event archive query")).ToArray();
            }

            private static IEnumerable<string> Part(StoredEvent e, int i)
            {
                return e == null ? new string[0] : e.data.Keys.Select(k => k.Split('/')[i]).Distinct();
            }

            public override unsafe int Call(Req r, out Reply rep)
            {
                rep = null;
                int[] range;
                uint[] time;
                StoredEvent[] inRange;
                switch (r.property)
                {
                    case "NumDeviceEvents":
                    case "DeviceEvents":
                        if (r.device != Trigger) return Errors.UNKNOWN_DEVICE;
                        range = r.In<int>();
                        if (range.Length < 2) return Errors.ILLPAR;
                        lock (events) inRange = events.Where(e => e.time >= range[0] && e.time <= range[1]).ToArray();
                        rep = r.property == "DeviceEvents" ? R(inRange.Select(e => e.time).ToArray()) : R(new[] { inRange.Length });
                        return Errors.OK;
                    case "StoredServers":
                        if (r.device != Trigger && r.device != "ALL") return Errors.UNKNOWN_DEVICE;
                        time = r.In<uint>();
                        rep = Names32(Part(FindEvent(time.Length > 0 ? time[0] : 0), 0));
                        return Errors.OK;
                    case "NumStoredDevices":
                    case "StoredDevices":
                        time = r.In<uint>();
                        var devs = Part(FindEvent(time.Length > 0 ? time[0] : 0), 1).Where(x => r.device == sine.name).ToArray();
                        if (devs.Length == 0) return Errors.NO_DATA;
                        rep = r.property == "StoredDevices" ? Names64(devs) : R(new[] { devs.Length });
                        return Errors.OK;
                    case "StoredProperties":
                        // "Trigger:Server[/Device]" with an event time, else the server with the
                        // trigger as input
                        string[] a = r.device.Split(':', '/');
                        time = a.Length > 1 ? r.In<uint>() : new uint[0];
                        if (a.Length > 1 && (a[0] != Trigger || time.Length == 0)) return Errors.UNKNOWN_DEVICE;
                        if (a.Length == 1 && r.In<string>().FirstOrDefault() is string tr && tr != Trigger) return Errors.UNKNOWN_DEVICE;
                        var ev = FindEvent(time.Length > 0 ? time[0] : 0);
                        string srv = a.Length > 1 ? a[1] : a[0];
                        if (ev == null) return Errors.NO_DATA;
                        rep = Names64(ev.data.Keys.Where(k => k.StartsWith(srv + "/") && (a.Length < 3 || k.Split('/')[1] == a[2])).Select(k => k.Split('/')[2]).Distinct());
                        return Errors.OK;
                    case "StoredContexts":
                        if (r.device != sine.name) return Errors.UNKNOWN_DEVICE;
                        rep = Names64(table.Where(c => c.Value.Values.Contains(sine)).Select(c => c.Key));
                        return Errors.OK;
                    case "StoredData":
                    case "DataHeader":
                        ADRB[] q = r.In<ADRB>();
                        if (q.Length == 0) return Errors.ILLPAR;
                        ADRB q0 = q[0];
                        var e2 = FindEvent(q0.eventTime);
                        if (e2 == null) return Errors.NO_DATA;
                        string dev = StrUtils.FromBytes(q0.device, 64);
                        Reply x;
                        if (!e2.data.TryGetValue(Key(StrUtils.FromBytes(q0.server, 32), dev == "" ? sine.devices[0].name : dev, StrUtils.FromBytes(q0.property, 64)), out x))
                            return Errors.NO_DATA;
                        if (r.property == "DataHeader")
                        {
                            rep = R(new[] { new DHS { format = x.fmt, length = x.data.Length, eventTime = e2.time, timestamp = x.time } });
                            return Errors.OK;
                        }
                        int from = Math.Max(q0.dataIndex, 0);
                        if (from >= x.data.Length) return Errors.OUT_OF_RANGE;
                        Array part = Array.CreateInstance(x.data.GetType().GetElementType(), x.data.Length - from);
                        Array.Copy(x.data, from, part, 0, part.Length);
                        rep = new Reply { data = part, fmt = x.fmt, tag = x.tag, time = x.time, sysStamp = x.sysStamp, userStamp = (int)e2.time };
                        return Errors.OK;
                }
                if (r.property.StartsWith("PROPINFO.") && r.device == "")
                {
                    AESCON[] c = r.In<AESCON>();
                    if (c.Length == 0) return Errors.ILLPAR;
                    AESCON c0 = c[0];
                    var e3 = FindEvent(c0.eventTime);
                    string p = r.property.Substring(9), srv = StrUtils.FromBytes(c0.server, 32);
                    var k = e3 == null ? null : e3.data.Keys.FirstOrDefault(y => y.StartsWith(srv + "/") && y.EndsWith("/" + p));
                    if (k == null) return Errors.NO_DATA;
                    var pib = new PIB(true) { format = e3.data[k].fmt, length = e3.data[k].data.Length };
                    StrUtils.ToBytes(pib.description, 64, sine.Properties("").First(y => y.GetName() == p).GetDescription());
                    rep = R(new[] { pib });
                    return Errors.OK;
                }
                return Errors.UNKNOWN_PROPERTY;
            }
        }

        // ---------------------------------------------------------------- beam servers

        /// <summary>
        /// The accelerator servers that the D2 current display reads (subsystem BEAM): CYCLER's
        /// CycleNumber counts cycles of CycleSeconds, so it changes once a cycle; the generator's
        /// ZYKLENANZAHL is a stored cycle count; every other property is a particle count that
        /// swings from cycle to cycle about a level set by its place among the beam properties.
        /// </summary>
        internal class BeamServer : Server
        {
            public const double CycleSeconds = 1;
            private static int places;
            private readonly string[] devices, properties;
            private readonly int first;
            private readonly int[] cycles = { 1 };

            public BeamServer(string name, string[] devices, params string[] properties)
            {
                this.name = name;
                subsystem = "BEAM";
                this.devices = devices;
                this.properties = properties;
                first = places;
                places += devices.Length * properties.Length;
            }

            public override string[] Devices() { return devices; }

            public override PrpQueryStruct[] Properties(string device)
            {
                return properties.Select(p => p == "CycleNumber" ? Prop(p, Formats.Long, 1, 1, "number of the cycle")
                    : p == "ZYKLENANZAHL" ? Prop(p, Formats.Long, 1, 3, "number of cycles")
                    : Prop(p, Formats.Float, 1, 1, "particles (E9) in this cycle")).ToArray();
            }

            public override int Call(Req r, out Reply rep)
            {
                rep = null;
                int d = r.device == "#0" || r.device == "" ? 0 : Array.IndexOf(devices, r.device), q = Array.IndexOf(properties, r.property);
                if (d < 0) return Errors.UNKNOWN_DEVICE;
                if (q < 0) return Errors.UNKNOWN_PROPERTY;
                if (r.Write && r.property != "ZYKLENANZAHL") return Errors.ACCESS_DENIED;
                int n = (int)(Now / CycleSeconds), place = first + d * properties.Length + q, cc = Errors.OK;
                if (r.property == "CycleNumber") rep = R(new[] { n });
                else if (r.property == "ZYKLENANZAHL")
                    lock (cycles)
                    {
                        if (r.Write) cc = r.Store(cycles, Formats.Long);
                        rep = R((int[])cycles.Clone());
                    }
                else rep = R(new[] { (float)((4 + place * 7 % 16) * (1 + 0.2 * Math.Sin(2 * Math.PI * (n / 30.0 + place / 8.0)))) });
                return cc;
            }
        }

        // ---------------------------------------------------------------- name server and table

        /// <summary>The name server /ENS: CONTEXTS; SUBSYSTEMS of a context; SERVERS of a
        /// context and, if given, a subsystem.</summary>
        internal class NameServer : Server
        {
            public NameServer() { name = "ENS"; subsystem = ""; }

            public override int Call(Req r, out Reply rep)
            {
                rep = null;
                string[] a = r.In<string>().Select(StrUtils.Trim).ToArray();
                Dictionary<string, Server> ctx = null;
                if (r.property != "CONTEXTS" && (a.Length == 0 || !table.TryGetValue(a[0], out ctx))) return Errors.UNKNOWN_CONTEXT;
                switch (r.property)
                {
                    case "CONTEXTS": rep = Names32(table.Keys); return Errors.OK;
                    case "SUBSYSTEMS": rep = Names32(ctx.Values.Select(s => s.subsystem).Distinct()); return Errors.OK;
                    case "SERVERS":
                        rep = Names32(ctx.Values.Where(s => a.Length < 2 || a[1] == "" || s.subsystem == a[1]).Select(s => s.name));
                        return Errors.OK;
                }
                return Errors.UNKNOWN_PROPERTY;
            }
        }

        internal static readonly SineServer sine = new SineServer();
        private static readonly NameServer ens = new NameServer();
        private static readonly Dictionary<string, Dictionary<string, Server>> table = new Dictionary<string, Dictionary<string, Server>>
        {
            {
                "TEST", new Server[]
                {
                    sine, new AlarmServer(), new AlarmArchive(), new EventStore(), new EventArchive(),
                    new BeamServer("CYCLER", new[] { "ZYK" }, "CycleNumber"),
                    new BeamServer("ZyklusGeneratorVxwMl", new[] { "GeneratorVxw" }, "ZYKLENANZAHL"),
                    new BeamServer("Bunche_L2", new[] { "IMA-A05", "IMA-A07", "IMA-L01", "IMA-L23", "IMA-L119", "IMA-DE01" }, "BunchParticlesE9.SCH"),
                    new BeamServer("PiaIdc", new[] { "IMD-PIA20" }, "TeilchenEj.SCH"),
                    new BeamServer("Bunche.DE05", new[] { "IMA-DE05" }, "BunchParticlesE9.SCH"),
                    new BeamServer("Bunche.DE17", new[] { "IMA-DE05" }, "BunchParticlesE9.SCH"),
                    new BeamServer("Bunche.RWeg", new[] { "IMA-R-11", "IMA-R-06" }, "BunchParticlesE9.SCH"),
                    new BeamServer("Bunche_EWeg", new[] { "IMA-E03", "IMA-E182" }, "BunchParticlesE9.SCH"),
                    new BeamServer("Bunche_PETRA", new[] { "IMA" }, "Diff_1stTurn", "BuCurrentsDiff"),
                    new BeamServer("P960_TFB", new[] { "ver" }, "SweepFreq_low"),
                    new BeamServer("BeamRates.TB21", new[] { "TB21" }, "ParticleRate"),
                    new BeamServer("BeamRates.TB22", new[] { "TB22" }, "ParticleRate"),
                    new BeamServer("BeamRates.TB24", new[] { "TB24" }, "ParticleRate"),
                    new BeamServer("SpilSignals", new[] { "Spil21", "Spil22", "Spil24" }, "SpillIntegral"),
                }.ToDictionary(s => s.name)
            },
        };
        /// <summary>The contexts that the D2 current display's addresses name: TEST's servers
        /// answer under them.</summary>
        private static readonly string[] beamContexts = { "LINAC2", "TELRATEC2", "PETRA" };
        private static readonly string[] stock = { "DEVICES", "PROPERTIES", "PROPERTIES.STOCK", "PROPERTIES.META", "SERVEROS", "ALARMS", "NALARMS", "ALMDEFS" };
        private static readonly string[] meta = { "DESC", "FORMAT", "SIZE", "ACCESS" };
        private static readonly Dictionary<string, Server> addressCache = new Dictionary<string, Server>();

        private static readonly Dictionary<string, Type> structs = new[]
        {
            typeof(AMS), typeof(ADS), typeof(CQS), typeof(APCBLK), typeof(ADRB), typeof(DHS), typeof(PIB), typeof(AESCON), typeof(PrpQueryStruct), typeof(SineInfo)
        }.ToDictionary(TTaggedStruct.TagOf);

        /// <summary>The struct type the servers know under tag, or null.</summary>
        internal static Type StructType(string tag)
        {
            Type t;
            return tag != null && structs.TryGetValue(StrUtils.Trim(tag), out t) ? t : null;
        }

        internal static void FlushAddressCache() { lock (addressCache) addressCache.Clear(); }

        /// <summary>Splits "/context/server/device" (the device may hold further '/').</summary>
        private static int Find(string dev, out Server srv, out string[] parts)
        {
            srv = null;
            parts = (dev ?? "").TrimStart('/').Split(new[] { '/' }, 3);
            if (parts[0] == "ENS") { srv = ens; return Errors.OK; }
            if (parts.Length < 2) return Errors.UNKNOWN_SERVER;
            string key = parts[0] + "/" + parts[1];
            lock (addressCache)
                if (addressCache.TryGetValue(key, out srv)) return Errors.OK;
            Dictionary<string, Server> ctx;
            if (!table.TryGetValue(beamContexts.Contains(parts[0]) ? "TEST" : parts[0], out ctx)) return Errors.UNKNOWN_CONTEXT;
            if (!ctx.TryGetValue(parts[1], out srv)) return Errors.UNKNOWN_SERVER;
            lock (addressCache) addressCache[key] = srv;
            return Errors.OK;
        }

        internal static int Resolve(string dev)
        {
            Server s;
            string[] p;
            return Find(dev, out s, out p);
        }

        /// <summary>One call to the table: the stock properties every server answers, else the
        /// server's own ones.</summary>
        internal static unsafe int Call(string dev, string prop, DTYPE? din, ushort access, DTYPE dout, out Reply rep)
        {
            rep = null;
            Server s;
            string[] parts;
            int cc = Find(dev, out s, out parts);
            if (cc != Errors.OK) return cc;
            var r = new Req { ctx = parts[0], server = s.name, device = parts.Length > 2 ? parts[2] : "", property = prop ?? "", access = access, din = din, dout = dout };
            if (s == ens) return s.Call(r, out rep);
            var prp = s.Properties(r.device);
            string[] pm = r.property.Split('.');
            if (pm.Length == 2 && meta.Contains(pm[1]) && prp.Any(x => x.GetName() == pm[0]))
            {
                var q = prp.First(x => x.GetName() == pm[0]);
                rep = pm[1] == "DESC" ? R(q.GetDescription()) : pm[1] == "FORMAT" ? R(Formats.ToString((byte)q.prpFormat))
                    : R(new[] { pm[1] == "SIZE" ? q.prpSize : q.prpAccess });
                return Errors.OK;
            }
            switch (r.property)
            {
                case "DEVICES": rep = Names64(s.Devices()); return Errors.OK;
                case "PROPERTIES":
                    rep = R(prp);
                    return Errors.OK;
                case "PROPERTIES.STOCK": rep = Names64(stock); return Errors.OK;
                case "PROPERTIES.META": rep = Names64(prp.SelectMany(x => meta.Select(m => x.GetName() + "." + m))); return Errors.OK;
                case "SERVEROS": rep = R(Environment.OSVersion.Platform == PlatformID.Unix ? "Linux" : "Windows"); return Errors.OK; // the servers run on this machine
                case "ALARMS":
                case "NALARMS":
                    var ams = s.Alarms().Where(a => r.device == "" || r.device == "*" || a.GetDevice() == r.device).ToArray();
                    rep = prop == "ALARMS" ? R(ams) : R(new[] { ams.Length, ams.Length == 0 ? 0 : ams.Max(a => a.timestamp), ams.Length == 0 ? 0 : ams.Max(a => a.severity), 0, 0 });
                    return Errors.OK;
                case "ALMDEFS":
                    var defs = s.AlarmDefinitions();
                    if (defs == null) return Errors.NO_DATA;
                    rep = R(defs);
                    return Errors.OK;
            }
            return s.Call(r, out rep);
        }
    }
}
