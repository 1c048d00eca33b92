using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace lanronia
{
    /// <summary>
    /// The header of an image: geometry, frame number and time, and where its frame buffer is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TImageHeader
    {
        public int width;
        public int height;
        public int bytesPerPixel;
        public int frameNumber;
        public double timestamp;
        public uint frameBufferSize;
        public uint imageSize;
        public IntPtr frame;
    }

    /// <summary>
    /// An image: its header and a pinned frame buffer of frameBufferSize bytes.
    /// </summary>
    public class DIMAGE
    {
        public TImageHeader header;
        public GCHandle gchFrame;
        public byte[] frameBuffer;

        public DIMAGE(int frameBufferSize)
        {
            frameBuffer = new byte[Math.Max(frameBufferSize, 0)];
            gchFrame = GCHandle.Alloc(frameBuffer, GCHandleType.Pinned);
            header.frameBufferSize = (uint)frameBuffer.Length;
            header.frame = gchFrame.AddrOfPinnedObject();
        }

        public void SetFrameHeader(TImageHeader hdr) { header = hdr; }
    }

    /// <summary>
    /// A spectrum: start and increment of the x axis and the y values. Its byte image is start,
    /// increment, length and the values.
    /// </summary>
    public class DSPECTRUM
    {
        private float start, increment;
        private float[] spectrum;

        public DSPECTRUM(int length) { spectrum = new float[Math.Max(length, 0)]; }

        public float GetPrimaryFloat() { return start; }
        public float GetSecondaryFloat() { return increment; }
        public int GetLength() { return spectrum.Length; }
        public float[] GetSpectrum() { return spectrum; }

        public byte[] ToByteArray()
        {
            byte[] b = new byte[12 + 4 * spectrum.Length];
            BitConverter.GetBytes(start).CopyTo(b, 0);
            BitConverter.GetBytes(increment).CopyTo(b, 4);
            BitConverter.GetBytes(spectrum.Length).CopyTo(b, 8);
            Buffer.BlockCopy(spectrum, 0, b, 12, 4 * spectrum.Length);
            return b;
        }

        public void ToStruct(byte[] b)
        {
            start = BitConverter.ToSingle(b, 0);
            increment = BitConverter.ToSingle(b, 4);
            int n = Math.Min(Math.Max(BitConverter.ToInt32(b, 8), 0), (b.Length - 12) / 4);
            spectrum = new float[n];
            Buffer.BlockCopy(b, 12, spectrum, 0, 4 * n);
        }
    }

    /// <summary>
    /// A spectrum without an x axis: its byte image is the length and the values.
    /// </summary>
    public class DGSPECTRUM
    {
        private float[] spectrum;

        public DGSPECTRUM(int length) { spectrum = new float[Math.Max(length, 0)]; }

        public int GetLength() { return spectrum.Length; }
        public float[] GetSpectrum() { return spectrum; }

        public byte[] ToByteArray()
        {
            byte[] b = new byte[4 + 4 * spectrum.Length];
            BitConverter.GetBytes(spectrum.Length).CopyTo(b, 0);
            Buffer.BlockCopy(spectrum, 0, b, 4, 4 * spectrum.Length);
            return b;
        }

        public void ToStruct(byte[] b)
        {
            int n = Math.Min(Math.Max(BitConverter.ToInt32(b, 0), 0), (b.Length - 4) / 4);
            spectrum = new float[n];
            Buffer.BlockCopy(b, 4, spectrum, 0, 4 * n);
        }
    }

    /// <summary>
    /// A multi-dimensional array of floats kept flat; fmt holds the element format. Its byte
    /// image is the length and the values.
    /// </summary>
    public class DMDA
    {
        public byte[] fmt = { Formats.Float };
        public GCHandle gchMDA;
        private float[] values;

        public DMDA(int length)
        {
            values = new float[Math.Max(length, 0)];
            gchMDA = GCHandle.Alloc(values);
        }

        public int GetLength() { return values.Length; }

        public void SetLength(int length)
        {
            if (length >= 0) Array.Resize(ref values, length);
        }

        public byte[] ToByteArray()
        {
            byte[] b = new byte[4 + 4 * values.Length];
            BitConverter.GetBytes(values.Length).CopyTo(b, 0);
            Buffer.BlockCopy(values, 0, b, 4, 4 * values.Length);
            return b;
        }

        public void ToStruct(byte[] b)
        {
            Buffer.BlockCopy(b, 4, values, 0, Math.Min(4 * values.Length, b.Length - 4));
        }
    }

    /// <summary>
    /// A struct with its tag and its byte image. Built from an instance, or from a tag alone
    /// (then it holds only bytes and has no class name).
    /// </summary>
    public class TTaggedStruct
    {
        private static Dictionary<string, Type> registry = new Dictionary<string, Type>();
        private string tag;
        private object obj;
        private byte[] bytes;

        public TTaggedStruct(object o)
        {
            obj = o;
            tag = TagOf(o.GetType());
            bytes = new byte[Marshal.SizeOf(o)];
            GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try { Marshal.StructureToPtr(o, h.AddrOfPinnedObject(), false); }
            finally { h.Free(); }
        }

        public TTaggedStruct(string tag, int count)
        {
            this.tag = tag;
            bytes = new byte[Math.Max(count, 1) * Math.Max(native.GetStructSize(tag), 0)];
        }

        public string GetTag() { return tag; }
        public byte[] GetStructByteArray() { return bytes; }
        public object GetStructObject() { return obj; }
        public string GetClassName() { return obj == null ? null : obj.GetType().Name; }

        /// <summary>
        /// Makes a struct type (given by an instance or an array of them) known under its tag.
        /// </summary>
        public static int RegisterStructure(object o)
        {
            Type t = o is Array ? o.GetType().GetElementType() : o.GetType();
            lock (registry) registry[TagOf(t)] = t;
            return 0;
        }

        internal static Type Lookup(string tag)
        {
            Type t;
            lock (registry) return tag != null && registry.TryGetValue(tag, out t) ? t : null;
        }

        /// <summary>
        /// The tag of a struct type: what its static getStructTag returns, else its name.
        /// </summary>
        internal static string TagOf(Type t)
        {
            var m = t.GetMethod("getStructTag", Type.EmptyTypes);
            return m != null && m.IsStatic ? (string)m.Invoke(null, null) : t.Name;
        }
    }

    /// <summary>
    /// A native block tied to a managed object, filled from it when made: a struct, an array of
    /// structs (size split evenly), a tagged struct's bytes, or a string table.
    /// </summary>
    public class MemMgr
    {
        public object mmRef;
        public IntPtr umRef;

        public MemMgr(object managed, int size)
        {
            mmRef = managed;
            size = Math.Max(size, 1);
            umRef = Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++) Marshal.WriteByte(umRef, i, 0);
            if (managed is string[])
                PackStrings(umRef, (string[])managed, size);
            else if (managed is TTaggedStruct)
            {
                byte[] b = ((TTaggedStruct)managed).GetStructByteArray();
                Marshal.Copy(b, 0, umRef, Math.Min(b.Length, size));
            }
            else if (managed is Array && ((Array)managed).Length > 0)
            {
                Array a = (Array)managed;
                int es = size / a.Length;
                for (int i = 0; i < a.Length && es >= Marshal.SizeOf(a.GetType().GetElementType()); i++)
                    Marshal.StructureToPtr(a.GetValue(i), umRef + i * es, false);
            }
            else if (managed is ValueType && Marshal.SizeOf(managed) <= size)
                Marshal.StructureToPtr(managed, umRef, false);
        }

        /// <summary>
        /// Writes a string table: one pointer per string, then the NUL-terminated strings (bytes),
        /// each cut to what is left of size.
        /// </summary>
        internal static unsafe void PackStrings(IntPtr block, string[] sa, int size)
        {
            byte** tbl = (byte**)block;
            byte* p = (byte*)(tbl + sa.Length);
            byte* end = (byte*)block + size;
            for (int i = 0; i < sa.Length; i++)
            {
                tbl[i] = p < end ? p : null;
                string s = sa[i] ?? "";
                for (int k = 0; k < s.Length && p < end - 1; k++) *p++ = (byte)s[k];
                if (p < end) *p++ = 0;
            }
        }
    }
}
