/*
 * Defines completion codes with their texts, access bits, alarm-code and descriptor bit masks,
 * helpers that move text between strings and fixed byte fields, and a UTC clock in seconds. The
 * byte helpers work in pairs: ToBytes fills a field of set width, and FromBytes reads it back up
 * to the first zero.
 */
using System;

namespace lanronia
{
    /// <summary>
    /// LANRONIA completion codes and their texts.
    /// </summary>
    public static class Errors
    {
        public const int OK = 0;
        public const int ILLPAR = 2;
        public const int NOADR = 3;
        public const int CANTREFER = 4;
        public const int BADTYPE = 5;
        public const int UNKNOWN_CONTEXT = 6;
        public const int UNKNOWN_SERVER = 7;
        public const int UNKNOWN_DEVICE = 8;
        public const int UNKNOWN_PROPERTY = 9;
        public const int ACCESS_DENIED = 10;
        public const int OUT_OF_RANGE = 11;
        public const int NO_DATA = 12;
        public const int NOT_ATTACHED = 14;
        public const int NOT_DEFINED = 35;

        public static bool HasData(int cc)
        {
            // Only OK counts as having data; every other code gives false, including a code that
            // has no constant here.
            return cc == OK;
        }

        public static string ToString(int cc)
        {
            switch (cc)
            {
                case OK: return "success";
                case ILLPAR: return "illegal parameter";
                case NOADR: return "data format or tag does not match";
                case CANTREFER: return "cannot refer to the data object";
                case BADTYPE: return "data type not supported";
                case UNKNOWN_CONTEXT: return "unknown context";
                case UNKNOWN_SERVER: return "unknown server";
                case UNKNOWN_DEVICE: return "unknown device";
                case UNKNOWN_PROPERTY: return "unknown property";
                case ACCESS_DENIED: return "access denied";
                case OUT_OF_RANGE: return "value out of range";
                case NO_DATA: return "no data";
                case NOT_ATTACHED: return "link not attached";
                case NOT_DEFINED: return "not defined on this server";
            }
            // A code without a case gets a generic text, so 13 gives "error 13".
            return "error " + cc;
        }
    }

    public static class TStatus
    {
        public const int Ok = Errors.OK;
    }

    /// <summary>
    /// Access bits of a link: 1 read, 2 write, 16384 the output length may change.
    /// </summary>
    public static class Access
    {
        public const ushort READ = 1;
        public const ushort WRITE = 2;
        public const ushort MUTABLE = 16384;

        public static bool IsMutable(ushort access)
        {
            // 16385 (read plus mutable) gives true, and 3 (read plus write) gives false.
            return (access & MUTABLE) != 0;
        }
    }

    public static class StrUtils
    {
        /// <summary>
        /// Cuts at the first NUL and drops the white space around the text; null gives "".
        /// </summary>
        public static string Trim(string s)
        {
            if (s == null) return "";
            int i = s.IndexOf('\0');
            // "ab\0cd" gives "ab", because the text is cut before the white space is trimmed, and
            // " x \0" gives "x".
            return (i < 0 ? s : s.Substring(0, i)).Trim();
        }

        internal static unsafe string FromBytes(byte* p, int n)
        {
            char[] c = new char[n];
            int i = 0;
            // Each byte becomes the char with the same code, and reading stops at the first zero
            // or after n bytes, so a first byte of zero gives "".
            for (; i < n && p[i] != 0; i++) c[i] = (char)p[i];
            return new string(c, 0, i);
        }

        internal static unsafe void ToBytes(byte* p, int n, string s)
        {
            // Always writes exactly n bytes, padding with zeros. Each char keeps only its low 8
            // bits. A string of length n or more leaves no terminating zero, which FromBytes
            // handles through its n limit.
            for (int i = 0; i < n; i++) p[i] = (byte)(s != null && i < s.Length ? s[i] : 0);
        }
    }

    public static class TKernel
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static double GetUtcNow()
        {
            // TotalSeconds keeps the fraction, so the value carries sub-second precision.
            return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }

    /// <summary>
    /// An alarm code keeps its base code in the low 27 bits and flags above them.
    /// </summary>
    public static class AlarmCodeFlags
    {
        public const uint LINK_ERROR = 0x08000000;
        public const uint DISK_SPACE = 0x10000000;

        /// <summary>
        /// The mask keeps the low 27 bits, so 0x08000005 gives base code 5 and is also a link-error
        /// alarm; bits above 0x10000000 are dropped here and tested by neither flag method.
        /// </summary>
        public static uint GetBaseCode(uint code) { return code & 0x07ffffff; }

        public static bool IsLinkErrorAlarm(uint code) { return (code & LINK_ERROR) != 0; }

        public static bool IsDiskSpaceAlarm(uint code) { return (code & DISK_SPACE) != 0; }
    }

    /// <summary>
    /// Bits of an alarm's descriptor.
    /// </summary>
    public static class AlarmDescriptors
    {
        public const byte DISABLED = 0x01;
        public const byte SUPPRESSED = 0x02;
        public const byte TERMINATED = 0x04;

        /// <summary>
        /// Only bit 0x01 is tested, and TERMINATED has no test method here.
        /// </summary>
        public static bool IsDisabled(byte descriptor) { return (descriptor & DISABLED) != 0; }
    }
}
