// Stand-in for the native LANRONIA client library that the binding calls through the class
// `native` (part 1 of 3 with Convert.cs and Servers.cs). The real library and the servers it
// reaches are not to be had here; this managed class does the library's work in process:
// synchronous calls and attached links (callbacks on a timer at the poll rate until CloseLink)
// go to the table of servers in Servers.cs, and the GetValuesAs*/PutValuesFrom* calls convert
// between data formats for real (Convert.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace lanronia
{
    public static class native
    {
        public delegate void TLinkCallback(int id, int cc, IntPtr cbRef);

        /// <summary>An attached link.</summary>
        private class Link
        {
            public int id, pollRate, mode, status, size, sysStamp, userStamp, queueDepth;
            public double time;
            public string dev, prop, statusText = "";
            public TDataType dout, din;
            public short access;
            public TLinkCallback cb;
            public uint cbId;
            public IntPtr cbRef;
            public Poller poller;
            public bool closed, notified;
            public double[] last;
            public float tolAbs, tolPct;
            public int tolOff, tolLen, tolFlags;
        }

        private static readonly Dictionary<int, Link> links = new Dictionary<int, Link>();
        private static readonly HashSet<TLink> fixedLinks = new HashSet<TLink>();
        private static int nextLinkId = 1;
        private static int commonQueueDepth = 1;
        [ThreadStatic] private static string syncStatus;

        private static Link Get(int id)
        {
            lock (links) { Link l; return links.TryGetValue(id, out l) ? l : null; }
        }

        /// <summary>
        /// One call to a server: reads (or writes and reads back) dev[prop] and delivers the reply
        /// into dout, converted to dout's format, with its length and stamps.
        /// </summary>
        private static int Call(string dev, string prop, TDataType dout, TDataType din, short access, out int size, out string text)
        {
            size = 0;
            DTYPE o = dout == null ? default(DTYPE) : dout.GetDTYPE();
            DTYPE? i = din == null || din.GetDataFormat() == Formats.Empty ? (DTYPE?)null : din.GetDTYPE();
            Servers.Reply rep;
            int cc = Servers.Call(dev, prop, i, (ushort)access, o, out rep);
            if (cc == Errors.OK && rep != null && dout != null && Conv.Fmt(o) != Formats.Empty && o.data != IntPtr.Zero)
            {
                using (var p = new Conv.Pinned(rep.data, rep.fmt, rep.tag))
                    cc = Conv.Copy(p.d, 0, o, 0, rep.data.Length, out size);
                if ((access & Access.MUTABLE) != 0 && cc == Errors.OK) dout.SetDataArrayLength((uint)size);
                dout.SetDataTimeStamp(rep.time);
                dout.SetSystemStamp(rep.sysStamp);
                dout.SetUserStamp(rep.userStamp);
            }
            text = dev + "[" + prop + "]: " + Errors.ToString(cc);
            return cc;
        }

        public static int ExecLink(string dev, string prop, TDataType dout, TDataType din, short access, ushort timeoutMs)
        {
            int size;
            int cc = Call(dev, prop, dout, din, access, out size, out syncStatus);
            return cc;
        }

        /// <summary>A timer and the links it polls: one link, or every grouped link (mode bit
        /// 4096) with the same callback, which then gets one call for the whole group.</summary>
        private class Poller
        {
            public Timer timer;
            public List<Link> members = new List<Link>();
            public bool grouped;
            public int pending;
        }

        private static readonly Dictionary<TLinkCallback, Poller> groups = new Dictionary<TLinkCallback, Poller>();
        private static readonly object delivery = new object();

        public static int AttachLink(string dev, string prop, TDataType dout, TDataType din, short access, int pollRateMs, TLinkCallback cb, int mode, uint cbId, IntPtr cbRef)
        {
            int cc = Servers.Resolve(dev);
            if (cc != Errors.OK) return -cc;
            var l = new Link
            {
                dev = dev, prop = prop, dout = dout, din = din, access = access, cb = cb, mode = mode,
                cbId = cbId, cbRef = cbRef, pollRate = Math.Max(pollRateMs, 10), queueDepth = commonQueueDepth
            };
            bool grouped = (mode & 4096) != 0 && cb != null;
            lock (links)
            {
                l.id = nextLinkId++;
                links[l.id] = l;
            }
            lock (groups)
            {
                Poller p;
                if (grouped && groups.TryGetValue(cb, out p))
                    lock (p)
                        if (p.members.Count > 0)
                        {
                            p.members.Add(l);
                            l.poller = p;
                        }
                if (l.poller == null)
                {
                    p = new Poller { grouped = grouped };
                    p.members.Add(l);
                    l.poller = p;
                    if (grouped) groups[cb] = p;
                    p.timer = new Timer(Tick, p, 0, l.pollRate);
                }
            }
            return l.id;
        }

        /// <summary>
        /// One poll. Mode 1 calls back once, mode 2 (and the event modes) only when the data
        /// changed beyond the tolerance, mode 3 on every poll. Polls that come while queueDepth
        /// callbacks still wait are dropped. Polls and callbacks of all links run one at a time, as
        /// on a client library's single delivery thread; the poller's own lock is held only to read
        /// its members and their closed marks, so CloseLink never waits for a callback in progress
        /// (the application may close links while its callback waits for it), and a link closed
        /// before its callback gets none.
        /// </summary>
        private static void Tick(object state)
        {
            var p = (Poller)state;
            int depth;
            lock (p)
            {
                if (p.members.Count == 0) return;
                depth = p.members[0].queueDepth;
            }
            if (Interlocked.Increment(ref p.pending) > depth + 1)
            {
                Interlocked.Decrement(ref p.pending);
                return;
            }
            try
            {
                lock (delivery)
                {
                    Link first = null;
                    Link[] members;
                    lock (p) members = p.members.ToArray();
                    foreach (Link l in members)
                    {
                        if (Closed(p, l)) continue;
                        int size;
                        string text;
                        int cc = Call(l.dev, l.prop, l.dout, l.din, l.access, out size, out text);
                        bool changed = Changed(l, cc);
                        l.status = cc;
                        l.size = size;
                        l.statusText = text;
                        if (l.dout != null)
                        {
                            l.time = l.dout.GetDataTimeStamp();
                            l.sysStamp = l.dout.GetSystemStamp();
                            l.userStamp = l.dout.GetUserStamp();
                        }
                        int kind = l.mode & 0xff;
                        if (kind == 1 && l.notified) continue;
                        if (kind != 3 && kind != 1 && !changed) continue;
                        l.notified = true;
                        if (!p.grouped) { if (!Closed(p, l)) l.cb?.Invoke((int)l.cbId, cc, l.cbRef); }
                        else if (first == null) first = l;
                    }
                    if (first != null && !Closed(p, first)) first.cb((int)first.cbId, first.status, first.cbRef);
                }
            }
            finally { Interlocked.Decrement(ref p.pending); }
        }

        private static bool Closed(Poller p, Link l)
        {
            lock (p) return l.closed;
        }

        /// <summary>
        /// Whether the status or the data changed since the last notification; with a tolerance
        /// (flags 1 absolute, 2 percent) only changes beyond it count.
        /// </summary>
        private static bool Changed(Link l, int cc)
        {
            if (cc != l.status || !l.notified) { l.last = Numbers(l); return true; }
            double[] now = Numbers(l);
            if (now == null || l.last == null) return false;
            int from = Math.Min(l.tolOff, now.Length), to = l.tolLen > 0 ? Math.Min(from + l.tolLen, now.Length) : now.Length;
            bool changed = now.Length != l.last.Length;
            for (int i = from; i < to && !changed; i++)
            {
                double d = Math.Abs(now[i] - l.last[i]);
                double tol = l.tolFlags == 2 ? Math.Abs(l.last[i]) * l.tolPct / 100 : l.tolAbs;
                changed = l.tolFlags == 0 ? d != 0 : d > tol;
            }
            if (changed) l.last = now;
            return changed;
        }

        private static double[] Numbers(Link l)
        {
            if (l.dout == null) return null;
            DTYPE d = l.dout.GetDTYPE();
            if (Conv.Fmt(d) == Formats.Empty || d.data == IntPtr.Zero) return null;
            int fmt = Conv.Fmt(d);
            if (fmt == Formats.Struct || fmt == Formats.Image || fmt == Formats.Spectrum || fmt == Formats.GSpectrum || fmt == Formats.MDA)
            {
                int n = fmt == Formats.Struct ? (int)d.dArrayLength * GetStructSize(Conv.Tag(d)) : (int)d.dArrayLength;
                if (fmt == Formats.Image) n = Marshal.SizeOf(typeof(TImageHeader));
                byte[] b = new byte[Math.Max(n, 0)];
                Marshal.Copy(d.data, b, 0, b.Length);
                return b.Select(x => (double)x).ToArray();
            }
            var r = new double[d.dArrayLength];
            return Conv.ToArray(d, r, Formats.Double, r.Length, 0) == Errors.OK ? r : null;
        }

        public static int CloseLink(int linkId)
        {
            Link l;
            lock (links)
            {
                if (!links.TryGetValue(linkId, out l)) return Errors.NOT_ATTACHED;
                links.Remove(linkId);
            }
            Poller p = l.poller;
            bool empty;
            lock (p)
            {
                l.closed = true;
                p.members.Remove(l);
                empty = p.members.Count == 0;
                if (empty) p.timer.Dispose();
            }
            if (empty && p.grouped)
                lock (groups)
                {
                    Poller q;
                    if (groups.TryGetValue(l.cb, out q) && q == p) groups.Remove(l.cb);
                }
            return Errors.OK;
        }

        public static void fixLink(TLink lnk) { lock (fixedLinks) fixedLinks.Add(lnk); }

        public static void unfixLink(TLink lnk) { lock (fixedLinks) fixedLinks.Remove(lnk); }

        public static int GetCompletionDataSize(int linkId) { var l = Get(linkId); return l == null ? 0 : l.size; }

        public static double GetCurrentDataTimeStamp(int linkId) { var l = Get(linkId); return l == null ? 0 : l.time; }

        public static int GetDataStamp(int linkId) { var l = Get(linkId); return l == null ? 0 : l.userStamp; }

        public static int GetSystemDataStamp(int linkId) { var l = Get(linkId); return l == null ? 0 : l.sysStamp; }

        public static int GetCurrentLinkStatus(int linkId) { var l = Get(linkId); return l == null ? Errors.NOT_ATTACHED : l.status; }

        public static int SetNotificationToleranceEx(int linkId, float absolute, float percent, int offset, int length, int flags)
        {
            var l = Get(linkId);
            if (l == null) return Errors.NOT_ATTACHED;
            if (flags < 1 || flags > 2 || offset < 0 || length < 0) return Errors.ILLPAR;
            lock (l)
            {
                l.tolAbs = absolute;
                l.tolPct = percent;
                l.tolOff = offset;
                l.tolLen = length;
                l.tolFlags = flags;
            }
            return Errors.OK;
        }

        /// <summary>How many polls may wait while a callback still runs; more are dropped.</summary>
        public static int SetLinkQueueDepth(int linkId, int depth)
        {
            var l = Get(linkId);
            if (l == null) return Errors.NOT_ATTACHED;
            l.queueDepth = Math.Max(depth, 0);
            return Errors.OK;
        }

        public static int SetClnRecvQueueDepth(int depth)
        {
            commonQueueDepth = Math.Max(depth, 0);
            return Errors.OK;
        }

        public static int FlushFecAddrCache()
        {
            Servers.FlushAddressCache();
            return Errors.OK;
        }

        /// <summary>The status text of a link, or for -1 that of the thread's last synchronous
        /// call, as NUL-terminated bytes.</summary>
        public static int FillCompletionStatusString(int linkId, sbyte[] buffer)
        {
            var l = linkId < 0 ? null : Get(linkId);
            string s = l != null ? l.statusText : linkId < 0 ? syncStatus ?? "" : Errors.ToString(Errors.NOT_ATTACHED);
            int n = Math.Min(s.Length, buffer.Length - 1);
            for (int i = 0; i < n; i++) buffer[i] = (sbyte)s[i];
            if (n >= 0) buffer[n] = 0;
            return Errors.OK;
        }

        /// <summary>Size in bytes of the struct registered under tag; 0 when none is.</summary>
        public static int GetStructSize(string tag)
        {
            Type t = Servers.StructType(tag) ?? TTaggedStruct.Lookup(tag);
            return t == null ? 0 : Marshal.SizeOf(t);
        }

        /// <summary>
        /// The text form of a struct: a header line, one "name: value" line per field (arrays as
        /// the lines "{", the values, "}") and a closing line.
        /// </summary>
        public static unsafe int GetStructureAsString(string tag, IntPtr data, char[] buffer, int bufferLength)
        {
            Type t = Servers.StructType(tag) ?? TTaggedStruct.Lookup(tag);
            if (t == null || data == IntPtr.Zero) return Errors.NOADR;
            var sb = new System.Text.StringBuilder(tag + " {\n");
            byte* p = (byte*)data;
            foreach (var f in Conv.Layout(t))
            {
                if (f.kind == 's') sb.Append(f.name + ": " + StrUtils.FromBytes(p + f.off, f.len) + "\n");
                else if (f.kind == 'A')
                {
                    sb.Append(f.name + ":\n{\n");
                    for (int j = 0; j < f.len; j++)
                        sb.Append(Conv.Text(Conv.ReadNum(p + f.off + j * Conv.SizeOfKind(f.elemKind), f.elemKind)) + "\n");
                    sb.Append("}\n");
                }
                else sb.Append(f.name + ": " + Conv.Text(Conv.ReadNum(p + f.off, f.kind)) + "\n");
            }
            sb.Append("}\n");
            int len = Math.Min(bufferLength, buffer.Length);
            if (sb.Length >= len) return Errors.OUT_OF_RANGE;
            sb.CopyTo(0, buffer, 0, sb.Length);
            buffer[sb.Length] = '\0';
            return Errors.OK;
        }

        public static int SetMarshallBooleanAsByte(int value)
        {
            Conv.boolAsByte = value != 0;
            return Errors.OK;
        }

        /// <summary>Points d at element offset of the block at basePtr.</summary>
        public static int AssignDataToDTYPE(ref DTYPE d, IntPtr basePtr, int offset, int dFormat, int length, string tag)
        {
            tag = StrUtils.Trim(tag);
            int size = dFormat % 256 == Formats.TString ? IntPtr.Size : Conv.ElemSize(dFormat % 256, tag);
            d.dFormat = (short)dFormat;
            d.dArrayLength = (uint)Math.Max(length, 0);
            d.data = basePtr + offset * size;
            d.dTag = new char[16];
            Array.Copy(tag.ToCharArray(), d.dTag, Math.Min(tag.Length, 16));
            return Errors.OK;
        }

        public static int GetValuesAsByte(ref DTYPE d, byte[] dst, int count) { return Conv.ToArray(d, dst, Formats.UByte, count, 0); }

        public static int GetValuesAsShort(ref DTYPE d, short[] dst, int count) { return Conv.ToArray(d, dst, Formats.Short, count, 0); }

        public static int GetValuesAsLong(ref DTYPE d, int[] dst, int count) { return Conv.ToArray(d, dst, Formats.Long, count, 0); }

        public static int GetValuesAsFloat(ref DTYPE d, float[] dst, int count) { return Conv.ToArray(d, dst, Formats.Float, count, 0); }

        public static int GetValuesAsDouble(ref DTYPE d, double[] dst, int count) { return Conv.ToArray(d, dst, Formats.Double, count, 0); }

        /// <summary>The values as text, one char a byte, from dst[offset]; NUL after the text
        /// when there is room.</summary>
        public static int GetValuesAsStringEx(ref DTYPE d, char[] dst, int format, int count, int offset)
        {
            byte[] b = new byte[Math.Max(Math.Min(count, dst.Length - offset), 0)];
            int w;
            int cc;
            using (var p = new Conv.Pinned(b, Formats.AChar, null))
                cc = Conv.Copy(d, 0, p.d, 0, (int)d.dArrayLength, out w);
            for (int i = 0; i < b.Length; i++) dst[offset + i] = (char)b[i];
            return cc;
        }

        public static unsafe int GetValuesAsAny(ref DTYPE d, IntPtr dst, short format, int elemSize, int count, int offset)
        {
            DTYPE t = new DTYPE { dFormat = format, dArrayLength = (uint)(count + offset), data = dst, dTag = d.dTag };
            int w;
            return Conv.Copy(d, 0, t, offset, Math.Min(count, (int)d.dArrayLength), out w);
        }

        public static int PutValuesFromByteEx(ref DTYPE d, byte[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.UByte, count, offset); }

        public static int PutValuesFromShortEx(ref DTYPE d, short[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.Short, count, offset); }

        public static int PutValuesFromUnsignedShortEx(ref DTYPE d, ushort[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.UShort, count, offset); }

        public static int PutValuesFromLongEx(ref DTYPE d, int[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.Long, count, offset); }

        public static int PutValuesFromUnsignedLongEx(ref DTYPE d, uint[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.ULong, count, offset); }

        public static int PutValuesFromFloatEx(ref DTYPE d, float[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.Float, count, offset); }

        public static int PutValuesFromDoubleEx(ref DTYPE d, double[] src, int count, int offset) { return Conv.FromArray(d, src, Formats.Double, count, offset); }

        public static int PutValuesFromString(ref DTYPE d, string src, int format, int count, int offset)
        {
            byte[] b = System.Text.Encoding.ASCII.GetBytes(src ?? "");
            if (offset > b.Length) return Errors.ILLPAR;
            return Conv.FromArray(d, b, format % 256, Math.Min(count, b.Length - offset), offset);
        }

        public static int PutValuesFromAny(ref DTYPE d, IntPtr src, short format, int n, int elemSize, int count, int offset)
        {
            DTYPE s = new DTYPE { dFormat = format, dArrayLength = (uint)(count + offset), data = src, dTag = d.dTag };
            int w;
            return Conv.Copy(s, offset, d, 0, Math.Min(count, (int)d.dArrayLength), out w);
        }
    }
}
