// Stand-in for the native LANRONIA client library (part 3 of 3 with native.cs and Servers.cs):
// the format conversions that the library does between data descriptors (DTYPE). Every copy
// between two descriptors, and between a descriptor and a managed array, goes through Copy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace lanronia
{
    internal static class Conv
    {
        /// <summary>One element seen as its text part (a name or a string) and its numbers.</summary>
        internal struct Elem
        {
            public string text;
            public double[] nums;
        }

        /// <summary>One field of a struct: byte offset, kind ('s' text, 'A' other array, or the
        /// numeric kind b/h/H/i/u/l/f/d) and, for arrays, the element count.</summary>
        internal struct Field
        {
            public string name;
            public int off, len;
            public char kind;
            public char elemKind;
        }

        internal static bool boolAsByte;
        private static readonly Dictionary<Type, Field[]> layouts = new Dictionary<Type, Field[]>();

        internal static int Fmt(DTYPE d) { return d.dFormat % 256; }

        internal static string Tag(DTYPE d) { return d.dTag == null ? "" : StrUtils.Trim(new string(d.dTag)); }

        internal static char KindOf(Type t)
        {
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Boolean: return 'b';
                case TypeCode.Int16: return 'h';
                case TypeCode.UInt16: case TypeCode.Char: return 'H';
                case TypeCode.Int32: return 'i';
                case TypeCode.UInt32: return 'u';
                case TypeCode.Int64: case TypeCode.UInt64: return 'l';
                case TypeCode.Single: return 'f';
                case TypeCode.Double: return 'd';
            }
            return '?';
        }

        internal static int SizeOfKind(char k)
        {
            switch (k) { case 'b': return 1; case 'h': case 'H': return 2; case 'l': case 'd': return 8; }
            return 4;
        }

        /// <summary>The fields of a struct in memory order; a fixed byte buffer is a text field.</summary>
        internal static Field[] Layout(Type t)
        {
            lock (layouts)
            {
                Field[] r;
                if (layouts.TryGetValue(t, out r)) return r;
                var list = new List<Field>();
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    var fb = (FixedBufferAttribute)Attribute.GetCustomAttribute(f, typeof(FixedBufferAttribute));
                    var fd = new Field { name = f.Name, off = (int)Marshal.OffsetOf(t, f.Name) };
                    if (fb != null)
                    {
                        fd.len = fb.Length;
                        fd.elemKind = KindOf(fb.ElementType);
                        fd.kind = fd.elemKind == 'b' ? 's' : 'A';
                    }
                    else fd.kind = KindOf(f.FieldType);
                    if (fd.kind != '?') list.Add(fd);
                }
                r = list.OrderBy(x => x.off).ToArray();
                layouts[t] = r;
                return r;
            }
        }

        internal static unsafe double ReadNum(byte* p, char k)
        {
            switch (k)
            {
                case 'b': return *p;
                case 'h': return *(short*)p;
                case 'H': return *(ushort*)p;
                case 'i': return *(int*)p;
                case 'u': return *(uint*)p;
                case 'l': return *(long*)p;
                case 'f': return *(float*)p;
                case 'd': return *(double*)p;
            }
            return 0;
        }

        internal static unsafe void WriteNum(byte* p, char k, double v)
        {
            switch (k)
            {
                case 'b': *p = (byte)(int)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'h': *(short*)p = (short)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'H': *(ushort*)p = (ushort)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'i': *(int*)p = (int)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'u': *(uint*)p = (uint)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'l': *(long*)p = (long)Math.Round(v, MidpointRounding.AwayFromZero); break;
                case 'f': *(float*)p = (float)v; break;
                case 'd': *(double*)p = v; break;
            }
        }

        /// <summary>The numeric kind of a simple format, '?' for the others.</summary>
        internal static char SimpleKind(int fmt)
        {
            switch (fmt)
            {
                case Formats.UByte: case Formats.CUShort: return 'b';
                case Formats.Short: return 'h';
                case Formats.UShort: return 'H';
                case Formats.Long: return 'i';
                case Formats.ULong: return 'u';
                case Formats.LLong: case Formats.Ulong: return 'l';
                case Formats.Float: return 'f';
                case Formats.Double: return 'd';
                case Formats.Bool: return boolAsByte ? 'b' : 'i';
            }
            return '?';
        }

        internal static bool IsText(int fmt) { return fmt == Formats.AChar || fmt == Formats.SChar; }

        /// <summary>Bytes of one element of the descriptor's format (struct size for structs).</summary>
        internal static int ElemSize(int fmt, string tag)
        {
            if (fmt == Formats.Struct) return native.GetStructSize(tag);
            char k = SimpleKind(fmt);
            if (k != '?') return SizeOfKind(k);
            return Formats.GetSizeInBytes(fmt);
        }

        internal static double Parse(string s)
        {
            double v;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        internal static string Text(double v) { return v.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>Reads element i of a descriptor of a simple, compound or string format.</summary>
        internal static unsafe Elem Read(DTYPE d, int i)
        {
            int fmt = Fmt(d);
            byte* b = (byte*)d.data;
            if (fmt == Formats.TString)
            {
                byte* s = ((byte**)b)[i];
                string t = s == null ? "" : StrUtils.FromBytes(s, int.MaxValue);
                double v;
                return new Elem { text = t, nums = double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? new[] { v } : new double[0] };
            }
            char k = SimpleKind(fmt);
            if (k != '?') return new Elem { nums = new[] { ReadNum(b + i * SizeOfKind(k), k) } };
            Type t2 = Formats.ElementType(fmt);
            var e = new Elem();
            var nums = new List<double>();
            byte* p = b + i * Marshal.SizeOf(t2);
            foreach (var f in Layout(t2))
            {
                if (f.kind == 's') { if (e.text == null) e.text = StrUtils.FromBytes(p + f.off, f.len); }
                else if (f.kind == 'A') for (int j = 0; j < f.len; j++) nums.Add(ReadNum(p + f.off + j * SizeOfKind(f.elemKind), f.elemKind));
                else nums.Add(ReadNum(p + f.off, f.kind));
            }
            e.nums = nums.ToArray();
            return e;
        }

        /// <summary>Writes element i of a descriptor of a simple or compound format. A name takes
        /// the text; numbers go in order into the numeric fields.</summary>
        internal static unsafe void Write(DTYPE d, int i, Elem e)
        {
            int fmt = Fmt(d);
            byte* b = (byte*)d.data;
            char k = SimpleKind(fmt);
            double first = e.nums != null && e.nums.Length > 0 ? e.nums[0] : Parse(e.text);
            if (k != '?') { WriteNum(b + i * SizeOfKind(k), k, first); return; }
            Type t = Formats.ElementType(fmt);
            byte* p = b + i * Marshal.SizeOf(t);
            int n = 0;
            bool named = false;
            foreach (var f in Layout(t))
            {
                if (f.kind == 's')
                {
                    StrUtils.ToBytes(p + f.off, f.len, named ? "" : (e.text ?? Text(first)));
                    named = true;
                }
                else if (f.kind == 'A')
                    for (int j = 0; j < f.len; j++) WriteNum(p + f.off + j * SizeOfKind(f.elemKind), f.elemKind, Num(e, n++));
                else WriteNum(p + f.off, f.kind, Num(e, n++));
            }
        }

        private static double Num(Elem e, int n)
        {
            if (e.nums != null && n < e.nums.Length) return e.nums[n];
            return n == 0 && e.nums.Length == 0 ? Parse(e.text) : 0;
        }

        private static string ElemText(Elem e)
        {
            var parts = new List<string>();
            if (e.text != null) parts.Add(e.text);
            foreach (double v in e.nums) parts.Add(Text(v));
            return string.Join(" ", parts);
        }

        /// <summary>Text of a char descriptor: its bytes up to the length or the first NUL.</summary>
        internal static unsafe string ReadText(DTYPE d)
        {
            return StrUtils.FromBytes((byte*)d.data, (int)d.dArrayLength);
        }

        /// <summary>
        /// Copies n elements of src, from element srcOff, into dst from element dstOff, converting
        /// between the formats; written is the number of dst elements (bytes for text and images).
        /// </summary>
        internal static unsafe int Copy(DTYPE src, int srcOff, DTYPE dst, int dstOff, int n, out int written)
        {
            written = 0;
            int sf = Fmt(src), df = Fmt(dst);
            if (sf == Formats.Empty || src.data == IntPtr.Zero || n <= 0) return Errors.OK;
            if (df == Formats.Empty || dst.data == IntPtr.Zero) return Errors.ILLPAR;
            if (!IsText(sf) && sf != Formats.Image) n = Math.Min(n, (int)dst.dArrayLength - dstOff);
            if (n <= 0) return Errors.OK;
            if (sf == Formats.Image || df == Formats.Image)
                return sf == df ? CopyImage(src, dst, out written) : Errors.BADTYPE;
            if (sf == Formats.Struct || df == Formats.Struct)
            {
                if (sf != df) return Errors.BADTYPE;
                if (Tag(src) != Tag(dst)) return Errors.NOADR;
                int size = native.GetStructSize(Tag(src));
                if (size <= 0) return Errors.NOADR;
                Buffer.MemoryCopy((byte*)src.data + srcOff * size, (byte*)dst.data + dstOff * size, (long)n * size, (long)n * size);
                written = n;
                return Errors.OK;
            }
            if (sf == Formats.Spectrum || sf == Formats.GSpectrum || sf == Formats.MDA || df == Formats.Spectrum || df == Formats.GSpectrum || df == Formats.MDA)
            {
                if (sf != df) return Errors.BADTYPE;
                int head = sf == Formats.Spectrum ? 12 : 4;
                Buffer.MemoryCopy((byte*)src.data, (byte*)dst.data, head + 4L * n, head + 4L * n);
                written = n;
                return Errors.OK;
            }
            if (sf == df && sf != Formats.TString && ElemSize(sf, null) > 0 && !IsText(sf))
            {
                int size = ElemSize(sf, null);
                Buffer.MemoryCopy((byte*)src.data + (long)srcOff * size, (byte*)dst.data + (long)dstOff * size, (long)n * size, (long)n * size);
                written = n;
                return Errors.OK;
            }
            if (SimpleKind(sf) == '?' && Formats.ElementType(sf) == null && sf != Formats.TString && !IsText(sf)) return Errors.BADTYPE;
            if (SimpleKind(df) == '?' && Formats.ElementType(df) == null && df != Formats.TString && !IsText(df)) return Errors.BADTYPE;

            // the source as elements: text is split into numbers for a numeric target
            var elems = new List<Elem>();
            if (IsText(sf))
            {
                string s = StrUtils.FromBytes((byte*)src.data + srcOff, n);
                if (IsText(df) || df == Formats.TString || Formats.ElementType(df) != null)
                    elems.Add(new Elem { text = s, nums = new double[0] });
                else
                    foreach (string tok in s.Split(new[] { ' ', ',', ';', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                        elems.Add(new Elem { nums = new[] { Parse(tok) } });
            }
            else
                for (int i = 0; i < n; i++) elems.Add(Read(src, srcOff + i));

            if (IsText(df))
            {
                byte[] t = Encoding.ASCII.GetBytes(string.Join(" ", elems.Select(ElemText)));
                int cap = (int)dst.dArrayLength - dstOff;
                int m = Math.Min(t.Length, cap);
                Marshal.Copy(t, 0, dst.data + dstOff, Math.Max(m, 0));
                if (m >= 0 && m < cap) *((byte*)dst.data + dstOff + m) = 0;
                written = Math.Max(m, 0);
                return Errors.OK;
            }
            if (df == Formats.TString)
            {
                // a string table as the library lays it out; the caller's block holds 128 bytes
                // a string
                int m = Math.Min(elems.Count, (int)dst.dArrayLength);
                MemMgr.PackStrings(dst.data, elems.Take(m).Select(e => e.text ?? ElemText(e)).ToArray(), (m + 1) * (128 + IntPtr.Size));
                written = m;
                return Errors.OK;
            }
            int cnt = Math.Min(elems.Count, (int)dst.dArrayLength - dstOff);
            for (int i = 0; i < cnt; i++) Write(dst, dstOff + i, elems[i]);
            written = Math.Max(cnt, 0);
            return Errors.OK;
        }

        /// <summary>Copies an image: the header fields and as much of the frame as the target's
        /// frame buffer holds.</summary>
        private static unsafe int CopyImage(DTYPE src, DTYPE dst, out int written)
        {
            var sh = (TImageHeader)Marshal.PtrToStructure(src.data, typeof(TImageHeader));
            var dh = (TImageHeader)Marshal.PtrToStructure(dst.data, typeof(TImageHeader));
            uint m = Math.Min(sh.imageSize, dh.frameBufferSize);
            if (m > 0 && dh.frame != IntPtr.Zero && sh.frame != IntPtr.Zero)
                Buffer.MemoryCopy((void*)sh.frame, (void*)dh.frame, m, m);
            dh.width = sh.width;
            dh.height = sh.height;
            dh.bytesPerPixel = sh.bytesPerPixel;
            dh.frameNumber = sh.frameNumber;
            dh.timestamp = sh.timestamp;
            dh.imageSize = m;
            Marshal.StructureToPtr(dh, dst.data, false);
            written = (int)m;
            return m < sh.imageSize ? Errors.OUT_OF_RANGE : Errors.OK;
        }

        /// <summary>A descriptor over a managed array, pinned until Dispose; string arrays are
        /// laid out as a string table.</summary>
        internal sealed class Pinned : IDisposable
        {
            public DTYPE d;
            private GCHandle h;
            private IntPtr block;

            public Pinned(Array a, int fmt, string tag)
            {
                d.dFormat = (short)(512 + fmt);
                d.dArrayLength = (uint)a.Length;
                d.dTag = new char[16];
                if (tag != null) Array.Copy(tag.ToCharArray(), d.dTag, Math.Min(tag.Length, 16));
                if (a is string[])
                {
                    var sa = (string[])a;
                    int size = IntPtr.Size * (sa.Length + 1) + sa.Sum(s => (s ?? "").Length + 1);
                    block = Marshal.AllocHGlobal(size);
                    MemMgr.PackStrings(block, sa, size);
                    d.data = block;
                }
                else
                {
                    h = GCHandle.Alloc(a, GCHandleType.Pinned);
                    d.data = h.AddrOfPinnedObject();
                }
            }

            public void Dispose()
            {
                if (h.IsAllocated) h.Free();
                if (block != IntPtr.Zero) Marshal.FreeHGlobal(block);
            }
        }

        /// <summary>The format of a managed element type, and for structs their tag.</summary>
        internal static int FormatOf(Type t, out string tag)
        {
            tag = null;
            if (t == typeof(string)) return Formats.TString;
            if (t == typeof(char) || t == typeof(sbyte)) return Formats.AChar;
            if (t == typeof(ushort)) return Formats.UShort;
            if (t == typeof(uint)) return Formats.ULong;
            if (t == typeof(ulong)) return Formats.Ulong;
            int f = TDataType.GetLanroniaFormat(t);
            if (f != Formats.Empty) return f;
            tag = TTaggedStruct.TagOf(t);
            return Formats.Struct;
        }

        /// <summary>Copies between a descriptor and a managed array of simple values.</summary>
        internal static int ToArray(DTYPE d, Array dst, int fmt, int count, int offset)
        {
            int w;
            using (var p = new Pinned(dst, fmt, Tag(d)))
                return Copy(d, 0, p.d, offset, Math.Min(count, (int)d.dArrayLength), out w);
        }

        internal static int FromArray(DTYPE d, Array src, int fmt, int count, int offset)
        {
            int w;
            using (var p = new Pinned(src, fmt, Tag(d)))
                return Copy(p.d, offset, d, 0, Math.Min(Math.Min(count, src.Length - offset), (int)d.dArrayLength), out w);
        }
    }
}
