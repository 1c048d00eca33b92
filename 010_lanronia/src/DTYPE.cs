using System;
using System.Runtime.InteropServices;

namespace lanronia
{
    /// <summary>
    /// The native data descriptor: format (512 + code), element count, data pointer, struct tag
    /// and the three stamps of the data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DTYPE
    {
        public uint dArrayLength;
        public short dFormat;
        public int dStamp;
        public int sysStamp;
        public double dTimeStamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] dTag;
        public IntPtr data;
    }
}
