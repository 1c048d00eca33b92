using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

using lanronia;

namespace FensavanTransport
{
    /// <summary>
    /// The LANRONIA plug-in: one connection (address /context/server/device and a property) over
    /// the lanronia binding. Execute is a synchronous TLink call, Attach a TLink that calls back at
    /// the interval. Flags carry the TLink access in their low and the mode in their high 16 bits
    /// (lanroniaFlags). Browsing asks the name server and the servers through TQuery.
    /// </summary>
    public class LanroniaPlugin : FensavanPlugin
    {
        const int historyDepth = 10000;

        FensavanLink fensavanLink = null;
        string addr, prop;
        object dout, din;
        int offset, length, flags;
        TLink lnk = null;                      // the link of the last call, attached or not
        TLink attached = null;                 // the attached link, which later calls do not replace
        int lastStatus = -1;                   // status at the last HasLinkStatusChanged
        List<double[]> history = new List<double[]>();   // time and first value of each update

        public void SetConnectionParameters(String Address, String Property, Object DataOut, int offset, int length, Object DataIn, int Flags, Object fensavan)
        {
            addr = Address;
            prop = Property;
            dout = DataOut;
            din = DataIn;
            this.offset = offset;
            this.length = length;
            flags = Flags;
        }

        public void SetFensavanLink(FensavanLink fensavanLink) { this.fensavanLink = fensavanLink; }
        public int GetFlags() { return flags; }
        public String GetConnectionProtocol() { return "LANRONIA"; }
        public String GetConnectionAddress() { return addr; }
        public String GetConnectionProperty() { return prop; }

        public String GetConnectionAddress(string Context, string Subsystem, string Server, string Device)
        {
            return "/" + Context + "/" + Server + "/" + Device;
        }

        /// <summary>
        /// The server part of the address with its operating system; null when the server does not answer.
        /// </summary>
        public String GetConnectionHostAddress(String Address, String Property)
        {
            string[] a = Split(Address);
            string os = StrUtils.Trim(TQuery.GetServerOS(a[0], a[1]));
            return os.Length == 0 ? null : "/" + a[0] + "/" + a[1] + " (" + os + ")";
        }

        /// <summary>
        /// "/context/server/device" into its three parts; missing parts are empty.
        /// </summary>
        static string[] Split(string address)
        {
            string[] p = (address ?? "").TrimStart('/').Split(new[] { '/' }, 3);
            Array.Resize(ref p, 3);
            return p.Select(s => s ?? "").ToArray();
        }

        static TDataType Wrap(object o, int offset, int length)
        {
            if (o == null) return null;
            if (o is TDataType) return (TDataType)o;
            if ((o is Array) && (length > 0) && !(o is DIMAGE[])) return new TDataType((Array)o, offset, length);
            return new TDataType(o);
        }

        static ushort Decode(int Flags, out ushort mode)
        {
            ushort access = TLink.GetAccessFromEncodedFlag((uint)Flags);
            mode = TLink.GetModeFromEncodedFlag((uint)Flags);
            if ((access & (lanronia.Access.READ | lanronia.Access.WRITE)) == 0) access |= lanronia.Access.READ;
            return access;
        }

        /*
         * calls
         */
        public int Execute(int Flags, int timeout)
        {
            ushort mode;
            ushort access = Decode(Flags, out mode);
            lnk = new TLink(addr, prop, Wrap(dout, offset, length), Wrap(din, 0, 0), access);
            int cc = lnk.Execute(mode, (uint)timeout);
            if (cc == 0) Record();
            return cc;
        }

        /// <summary>
        /// A mode of 0 polls at the interval (TIMER). Each update is recorded for
        /// GetHistoryPoints and handed to the callback with the transport link.
        /// </summary>
        public int Attach(int Flags, int interval, Object reference, FensavanLinkCallback cb)
        {
            Detach();
            ushort mode;
            ushort access = Decode(Flags, out mode);
            lnk = new TLink(addr, prop, Wrap(dout, offset, length), Wrap(din, 0, 0), access);
            int id = lnk.Attach(mode == 0 ? 3u : mode, l =>
            {
                if (l.GetStatus() == 0) Record();
                FensavanControl.FensavanLink c = fensavanLink == null ? null : fensavanLink.GetFensavanControlLink();
                if (c != null) c.setCallbackPending(true);
                if (cb != null) cb.callback(fensavanLink);
            }, interval);
            attached = id >= 0 ? lnk : null;
            return id;
        }

        /// <summary>
        /// Closes the attached link, not the link of a later Execute or image read; with none there
        /// is nothing to close.
        /// </summary>
        public int Detach()
        {
            if (attached == null) return 0;
            lnk = attached;
            attached = null;
            return lnk.Close();
        }

        /// <summary>
        /// Monitors the connection as a trace: on data change when triggered, else at the interval.
        /// </summary>
        public int MonitorTrace(bool scheduled, int interval, FensavanLinkCallback cb)
        {
            return Attach((int)(scheduled ? lanroniaFlags.DATACHANGE_UPDATE : lanroniaFlags.TIMER_UPDATE), interval, null, cb);
        }

        public void StopMonitorTrace() { Detach(); }

        void Record()
        {
            double[] y = GetDataAsNumber();
            if ((y == null) || (y.Length == 0)) return;
            lock (history)
            {
                history.Add(new double[] { GetLinkTimestamp(), y[0] });
                if (history.Count > historyDepth) history.RemoveAt(0);
            }
        }

        /// <summary>
        /// The values (data[0]) and times (data[1]) of the updates this connection received between
        /// start and stop, at most length of them, the latest kept; length gets their number.
        /// </summary>
        public int GetHistoryPoints(double[][] data, ref int length, double StartTime, double StopTime, int Flags, int timeout)
        {
            double[][] pts;
            lock (history) pts = history.Where(p => p[0] >= StartTime && p[0] <= StopTime).ToArray();
            int n = Math.Min(Math.Min(length, pts.Length), Math.Min(data[0].Length, data[1].Length));
            for (int i = 0; i < n; i++)
            {
                data[0][i] = pts[pts.Length - n + i][1];
                data[1][i] = pts[pts.Length - n + i][0];
            }
            length = n;
            return n > 0 ? 0 : Errors.NO_DATA;
        }

        /// <summary>
        /// Reads the connection's image property; the bitmap shows its 8-bit frame as grey levels.
        /// </summary>
        public int GetImage(ref Bitmap bt, ref string header)
        {
            PrpQueryStruct p;
            if (!Info(addr, prop, out p)) return Errors.UNKNOWN_PROPERTY;
            DIMAGE[] img = new DIMAGE[] { new DIMAGE(p.prpSize) };
            TDataType dt = new TDataType(img);
            lnk = new TLink(addr, prop, dt, null, lanronia.Access.READ);
            int cc = lnk.Execute(1000u);
            if (cc != 0) return cc;
            TImageHeader h = (TImageHeader)Marshal.PtrToStructure(dt.GetDTYPE().data, typeof(TImageHeader));
            if (h.bytesPerPixel != 1) return Errors.BADTYPE;
            Bitmap b = new Bitmap(h.width, h.height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < h.height; y++)
                for (int x = 0; x < h.width; x++)
                {
                    int v = img[0].frameBuffer[y * h.width + x];
                    b.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            bt = b;
            header = "frame " + h.frameNumber + ": " + h.width + " x " + h.height + ", " + h.bytesPerPixel + " byte/pixel";
            return 0;
        }

        /// <summary>
        /// The connection's last data as a trace over the X range of its display settings.
        /// </summary>
        public int GetTraceData(ref FensavanControl.FensavanTrace tdata)
        {
            double[] y = GetDataAsNumber();
            if (y == null) return Errors.NO_DATA;
            DisplaySettings ds = GetDisplaySettings(addr, prop);
            if (tdata == null) tdata = new FensavanControl.FensavanTrace();
            int n = y.Length;
            double x0 = ds == null ? 0 : ds.GetXMinimum(), dx = ds == null || n < 2 ? 1 : (ds.GetXMaximum() - x0) / (n - 1);
            tdata.Size = n;
            tdata.Trace = y.Select(v => (float)v).ToArray();
            tdata.XAxis = Enumerable.Range(0, n).Select(i => (float)(x0 + i * dx)).ToArray();
            tdata.TraceSequence = new float[0][];
            if (ds != null)
            {
                tdata.PlotMinY = ds.GetYMinimum();
                tdata.PlotMaxY = ds.GetYMaximum();
                tdata.UnitsX = ds.GetXUnits();
                tdata.Description = ds.GetDescription();
            }
            return 0;
        }

        /*
         * link state and results
         */
        public int GetLinkStatus() { return lnk == null ? -1 : lnk.GetStatus(); }

        public String GetLinkStatusString()
        {
            if (lnk == null) return "no call made yet";
            return Errors.ToString(lnk.GetStatus());
        }

        public bool HasLinkStatusChanged()
        {
            int s = GetLinkStatus();
            bool changed = s != lastStatus;
            lastStatus = s;
            return changed;
        }

        public double GetLinkTimestamp() { return lnk == null ? 0 : lnk.GetCompletionDataTimeStamp(); }
        public int GetLinkCompletionSize() { return lnk == null ? 0 : lnk.GetCompletionDataSize(); }
        public int GetLinkTag() { return lnk == null ? 0 : (int)lnk.GetCompletionSystemStamp(); }

        /// <summary>
        /// Exclusive write access: a call with the exclusive write access bit and no input.
        /// </summary>
        public int LockAccess(String Address)
        {
            return new TLink(Address, prop, null, null, (ushort)lanroniaFlags.WRITE_EXCLUSIVE).Execute(1000u);
        }

        public int UnlockAccess(String Address)
        {
            return new TLink(Address, prop, null, null, lanronia.Access.READ).Execute(1000u);
        }

        int Len() { int n = GetLinkCompletionSize(); return n > 0 ? n : 0; }
        /// <summary>
        /// A plain number array has no x values of its own: its x axis is the sample index, in the
        /// X range 0 to the size of GetDisplaySettings.
        /// </summary>
        public double[] GetXAxis()
        {
            if (!(dout is Array) || !Formats.IsPrimitive(TDataType.GetLanroniaFormat(dout))) return dout == null ? null : TDataType.GetXAxis(dout, Len());
            int n = Len() < 1 || Len() > ((Array)dout).Length ? ((Array)dout).Length : Len();
            return Enumerable.Range(0, n).Select(i => (double)i).ToArray();
        }
        public double[] GetYAxis() { return dout == null ? null : TDataType.GetYAxis(dout, Len()); }
        public double[] GetDataAsNumber() { return GetYAxis(); }
        public int[] GetDataAsInteger() { double[] y = GetYAxis(); return y == null ? null : y.Select(v => (int)v).ToArray(); }
        public String[] GetChannelNames() { return dout == null ? null : TDataType.GetChannelNames(dout, Len()); }

        public String[] GetDataAsString()
        {
            if (dout == null) return null;
            string[] s = TDataType.GetDataAsStringArray(dout);
            int n = Len();
            return (dout is Array) && (n > 0) && (n < s.Length) && (((Array)dout).Length == s.Length) ? s.Take(n).ToArray() : s;
        }

        /*
         * data objects and display settings
         */
        static bool Info(string address, string property, out PrpQueryStruct info)
        {
            string[] a = Split(address);
            PrpQueryStruct[] p = TQuery.GetDeviceProperties(a[0], a[1], a[2]);
            info = default(PrpQueryStruct);
            if (p == null) return false;
            foreach (PrpQueryStruct q in p) if (q.GetName() == property) { info = q; return true; }
            return false;
        }

        public Object GetOutputDataObject(String Address, String Property) { return GetOutputDataObject(Address, Property, null, 0); }

        /// <summary>
        /// An output object of the property's format and size (or Capacity, when positive); an
        /// array Reference gives the element type instead, a struct the struct type of its tag.
        /// </summary>
        public Object GetOutputDataObject(String Address, String Property, Object Reference, int Capacity)
        {
            PrpQueryStruct p;
            if (!Info(Address, Property, out p)) return null;
            int size = Capacity > 0 ? Capacity : p.prpSize;
            if (Reference is Array) return Array.CreateInstance(Reference.GetType().GetElementType(), size);
            Type st = p.prpFormat == Formats.Struct ? StructType(p.GetTag()) : null;
            if (st != null) return Array.CreateInstance(st, size);
            return TDataType.MakeDataObject((ushort)p.prpFormat, size, p.GetTag());
        }

        /// <summary>
        /// The struct type (a value type in a loaded assembly) named as the tag and as large as the
        /// struct that the client library knows under it; null when there is none.
        /// </summary>
        static Type StructType(string tag)
        {
            int size = native.GetStructSize(tag);
            if (size <= 0) return null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if (t.IsValueType && !t.IsEnum && t.Name == tag && !t.ContainsGenericParameters && Marshal.SizeOf(t) == size) return t;
            }
            return null;
        }

        /// <summary>
        /// X from 0 to the size, Y from 0 (or its negative, for negative values) to the power of ten
        /// above the largest value the property holds now, so that an input control's range leaves
        /// room above it; its description, size and format; null for an unknown property. The
        /// settings are fresh, unless a number could not be read for its Y range: those stay stale,
        /// so the caller asks again.
        /// </summary>
        public DisplaySettings GetDisplaySettings(String Address, String Property)
        {
            PrpQueryStruct p;
            if (!Info(Address, Property, out p)) return null;
            double ymin = 0, ymax = 0;
            object o = TDataType.MakeDataObject((ushort)p.prpFormat, p.prpSize, p.GetTag());
            DisplaySettings.DataType type = DisplaySettings.DataType.COMPOUND;
            if (p.prpFormat == Formats.Image) type = DisplaySettings.DataType.IMAGE;
            else if (p.prpFormat == Formats.Struct) type = DisplaySettings.DataType.STRUCTURE;
            else if (Formats.IsSimpleString((byte)p.prpFormat)) type = DisplaySettings.DataType.STRING;
            else if (Formats.IsPrimitive(p.prpFormat)) type = DisplaySettings.DataType.NUMBER;
            bool fresh = type != DisplaySettings.DataType.NUMBER;
            if ((type == DisplaySettings.DataType.NUMBER) && (new TLink(Address, Property, new TDataType(o), null, lanronia.Access.READ).Execute(1000u) == 0))
            {
                double[] y = TDataType.GetYAxis(o);
                double m = y.Max(v => Math.Abs(v));
                ymax = m > 0 ? Math.Pow(10, Math.Floor(Math.Log10(m)) + 1) : 1;
                ymin = y.Min() < 0 ? -ymax : 0;
                fresh = true;
            }
            DisplaySettings ds = new DisplaySettings(ymin, ymax, 0, p.prpSize, "", "", p.prpFormat, p.GetDescription());
            ds.SetCapacity(p.prpSize);
            ds.SetDataType(type);
            ds.SettingsStale(!fresh);
            return ds;
        }

        /// <summary>
        /// One element of type for each value in data, split at white space, ',' and ';'; the
        /// whole text is one element of a string type.
        /// </summary>
        public Object GetDataObjectFromString(Type type, String data)
        {
            if (type == typeof(string) || type == typeof(char)) return GetDataObjectFromStringArray(type, new string[] { data });
            return GetDataObjectFromStringArray(type, data.Split(new[] { ' ', '\t', '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// One element of type for each value; a struct type (ValueType for any) takes the values
        /// of its fields in turn and then its tag, and gives one struct of the tag's type.
        /// </summary>
        public Object GetDataObjectFromStringArray(Type type, String[] data)
        {
            if (type == typeof(char)) return string.Join("\n", data).ToCharArray();
            if ((type == typeof(ValueType) || (type.IsValueType && !type.IsPrimitive && !type.IsEnum)) && data.Length > 0)
            {
                Type st = StructType(data[data.Length - 1]);
                if (st != null)
                {
                    Array s = Array.CreateInstance(st, 1);
                    s.SetValue(Struct(st, data), 0);
                    return s;
                }
            }
            Array a = Array.CreateInstance(type, data.Length);
            for (int i = 0; i < data.Length; i++) a.SetValue(Parse(type, data[i]), i);
            return a;
        }

        /// <summary>
        /// A struct of type t with its fields in turn from values (the last, the tag, aside); a
        /// fixed byte buffer takes the text, a blank value leaves its field 0.
        /// </summary>
        static object Struct(Type t, string[] values)
        {
            object o = Activator.CreateInstance(t);
            System.Reflection.FieldInfo[] f = t.GetFields();
            int n = Math.Min(f.Length, values.Length - 1);
            for (int i = 0; i < n; i++)
                if (!f[i].IsDefined(typeof(FixedBufferAttribute), false) && values[i].Trim().Length > 0) f[i].SetValue(o, Parse(f[i].FieldType, values[i]));
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(t));
            try
            {
                Marshal.StructureToPtr(o, p, false);
                for (int i = 0; i < n; i++)
                {
                    var fb = (FixedBufferAttribute)Attribute.GetCustomAttribute(f[i], typeof(FixedBufferAttribute));
                    if (fb == null) continue;
                    byte[] b = new byte[fb.Length * Marshal.SizeOf(fb.ElementType)];
                    Encoding.ASCII.GetBytes(values[i], 0, Math.Min(values[i].Length, b.Length - 1), b, 0);
                    Marshal.Copy(b, 0, p + Marshal.OffsetOf(t, f[i].Name).ToInt32(), b.Length);
                }
                return Marshal.PtrToStructure(p, t);
            }
            finally { Marshal.FreeHGlobal(p); }
        }

        /// <summary>
        /// Fills src's elements in turn from the values in data.
        /// </summary>
        public void FillDataObjectFromString(Object src, string data)
        {
            Array a = src as Array;
            if (a == null) return;
            Array v = (Array)GetDataObjectFromString(a.GetType().GetElementType(), data);
            Array.Copy(v, a, Math.Min(v.Length, a.Length));
        }

        /// <summary>
        /// A number, a string, or a name struct built from its string constructor.
        /// </summary>
        static object Parse(Type type, string s)
        {
            if (type == typeof(string)) return s;
            if (type == typeof(bool)) return s.Trim() == "1" || s.Trim().Equals("true", StringComparison.InvariantCultureIgnoreCase);
            if (type.IsPrimitive) return Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            return Activator.CreateInstance(type, s);
        }

        /*
         * browsing
         */
        public String[] GetContextList() { return TQuery.GetContexts(); }
        public String[] GetSubSystemList(String context) { return TQuery.GetSubsystems(context); }
        public String[] GetServerList(String context, String subsystem) { return TQuery.GetDeviceServers(context, subsystem); }

        /// <summary>
        /// The server's devices; with a property, those that have it.
        /// </summary>
        public String[] GetDeviceList(String context, String subsystem, String server, String property)
        {
            string[] devices = TQuery.GetSystemDevices(context, server);
            if (string.IsNullOrEmpty(property) || devices == null) return devices;
            return devices.Where(d => Properties(context, server, d).Contains(property)).ToArray();
        }

        /// <summary>
        /// The device's properties; the subsystem STOCK lists the properties every server answers,
        /// META the meta properties of the device's properties.
        /// </summary>
        public String[] GetPropertyList(String context, String subsystem, String server, String device)
        {
            if (subsystem == "STOCK") return TQuery.GetStockProperties(context, server);
            if (subsystem == "META") return TQuery.GetMetaProperties(context, server, device);
            return Properties(context, server, device);
        }

        static string[] Properties(string context, string server, string device)
        {
            PrpQueryStruct[] p = TQuery.GetDeviceProperties(context, server, device);
            return p == null ? new string[0] : p.Select(q => q.GetName()).ToArray();
        }

        /// <summary>
        /// Properties can be chosen before the device when every device of the server has the same.
        /// </summary>
        public bool HasPropertyQueryPrecedence(String context, String subsystem, String server)
        {
            string[] devices = TQuery.GetSystemDevices(context, server);
            if (devices == null || devices.Length == 0) return false;
            string[] first = Properties(context, server, devices[0]);
            return devices.All(d => Properties(context, server, d).SequenceEqual(first));
        }

        public bool HasDeviceQueryPrecedence(String context, String subsystem, String server) { return !HasPropertyQueryPrecedence(context, subsystem, server); }

        static string First(string[] list) { return list == null || list.Length == 0 ? "<unavailable>" : list[0]; }
        public string GetDefaultContext() { return First(GetContextList()); }
        public string GetDefaultServer() { return First(GetServerList(GetDefaultContext(), null)); }
        public string GetDefaultDevice() { return First(TQuery.GetSystemDevices(GetDefaultContext(), GetDefaultServer())); }
        public string GetDefaultProperty() { return First(Properties(GetDefaultContext(), GetDefaultServer(), GetDefaultDevice())); }

        public IDictionary<string, int> GetFlagsList()
        {
            return Enum.GetNames(typeof(lanroniaFlags)).ToDictionary(n => n, n => (int)Enum.Parse(typeof(lanroniaFlags), n));
        }

        /*
         * transport information
         */
        public String[] GetConnectionList(bool activeOnly)
        {
            if (addr == null || (activeOnly && attached == null)) return new string[0];
            return new string[] { addr + "[" + prop + "]" };
        }

        public String[] GetTransportMessages() { return new string[] { GetLinkStatusString() }; }
        public int GetTransportStatus() { return GetLinkStatus(); }
        public void StartDebuggingSession() { }
    }
}
