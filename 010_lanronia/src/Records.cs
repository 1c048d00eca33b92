/*
 * Fixed-layout structs carry alarm, archive, store and property-query records as raw bytes.
 * Sequential layout with Pack = 4 keeps the fields in declared order with at most 4-byte
 * alignment, and each fixed byte array is a NUL-padded text field of set width. Constructors write
 * text through StrUtils.ToBytes, and the Get methods read it back through StrUtils.FromBytes; the
 * width passed to each call matches the array's size. The constructors that take a bool ignore it
 * and leave every field zero.
 */
using System.Runtime.InteropServices;

namespace lanronia
{
    // The record structs that the alarm, event-archive and query servers exchange. Each travels
    // as a tagged struct; the tag is what getStructTag returns, or the type name.

    /// <summary>An alarm message.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct AMS
    {
        /// <summary>
        /// The two 32-byte names sit at offsets 0 to 63, the six ints at 64 to 87 and descriptor at
        /// 88, and Pack = 4 pads the struct to 92 bytes.
        /// </summary>
        public fixed byte server[32];
        public fixed byte device[32];
        public int alarmCode;
        public int alarmSystem;
        public int severity;
        public int starttime;
        public int starttimeUSec;
        public int timestamp;
        public byte descriptor;

        public static string getStructTag() { return "AMSr4"; }
        /// <summary>
        /// Reads at most 32 bytes and stops at the first zero, so a name that fills all 32 bytes
        /// still comes back whole without a terminator.
        /// </summary>
        public string GetServer() { fixed (byte* p = server) return StrUtils.FromBytes(p, 32); }
        public string GetDevice() { fixed (byte* p = device) return StrUtils.FromBytes(p, 32); }
        /// <summary>
        /// Tests only bit 0x02, so a descriptor of 0x03 counts as suppressed and 0x01 alone does
        /// not.
        /// </summary>
        public bool IsSuppressed() { return (descriptor & AlarmDescriptors.SUPPRESSED) != 0; }
    }

    /// <summary>An alarm definition.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct ADS
    {
        public uint alarmCode;
        public int severity;
        public fixed byte text[64];

        public static string getStructTag() { return "ADS"; }
    }

    /// <summary>What the alarm server knows of one server it watches.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct CQS
    {
        public fixed byte server[32];
        public fixed byte archiveExtension[16];
        public int alarmSystem;

        public CQS(bool clear) : this() { }
        public static string getStructTag() { return "CQS"; }
        public string GetArchiveExtension() { fixed (byte* p = archiveExtension) return StrUtils.FromBytes(p, 16); }
    }

    /// <summary>An alarm archive request: session, code (the archive file), address and format.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct APCBLK
    {
        public int sessionId;
        public int code;
        public fixed byte context[32];
        public fixed byte server[32];
        public fixed byte device[64];
        public fixed byte property[64];
        public int count;
        public int format;
        public fixed byte tag[16];

        /// <summary>
        /// A string longer than its field is cut at the width, so a 20-character tag keeps its
        /// first 16 characters, and a null string leaves its field all zero.
        /// </summary>
        public APCBLK(int sessionId, int code, string context, string server, string device, string property, int count, int format, string tag) : this()
        {
            this.sessionId = sessionId;
            this.code = code;
            this.count = count;
            this.format = format;
            fixed (byte* p = this.context) StrUtils.ToBytes(p, 32, context);
            fixed (byte* p = this.server) StrUtils.ToBytes(p, 32, server);
            fixed (byte* p = this.device) StrUtils.ToBytes(p, 64, device);
            fixed (byte* p = this.property) StrUtils.ToBytes(p, 64, property);
            fixed (byte* p = this.tag) StrUtils.ToBytes(p, 16, tag);
        }

        public static string getStructTag() { return "APCBLK"; }
    }

    /// <summary>An event-archive data request: the stored address, the wanted format and the time range.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct ADRB
    {
        public fixed byte context[32];
        public fixed byte server[32];
        public fixed byte device[64];
        public fixed byte property[64];
        public int format;
        public int length;
        public int dataIndex;
        public uint eventTime;
        /// <summary>
        /// After 192 bytes of names and four 4-byte fields, Pack = 4 puts start at offset 208 and
        /// stop at 216, which makes the struct 224 bytes.
        /// </summary>
        public double start;
        public double stop;

        public ADRB(string ctx, string srv, string dev, string prop, TDataType data, int dataIndex, uint eventTime, double start, double stop) : this()
        {
            fixed (byte* p = context) StrUtils.ToBytes(p, 32, ctx);
            fixed (byte* p = server) StrUtils.ToBytes(p, 32, srv);
            fixed (byte* p = device) StrUtils.ToBytes(p, 64, dev);
            fixed (byte* p = property) StrUtils.ToBytes(p, 64, prop);
            // A null data object gives Formats.Empty and length 0; otherwise both values are read
            // from the data object.
            format = data == null ? Formats.Empty : data.GetDataFormat();
            length = data == null ? 0 : (int)data.GetDataArrayLength();
            this.dataIndex = dataIndex;
            this.eventTime = eventTime;
            this.start = start;
            this.stop = stop;
        }

        public static string getStructTag() { return "ADRB"; }
    }

    /// <summary>The header of stored event data.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct DHS
    {
        public int format;
        public int length;
        public uint eventTime;
        /// <summary>
        /// With Pack = 4 the double sits at offset 12, right after the three 4-byte fields, instead
        /// of at 16, so the header is 20 bytes.
        /// </summary>
        public double timestamp;

        public DHS(bool clear) : this() { }
    }

    /// <summary>Information on a stored property.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct PIB
    {
        public int format;
        public int length;
        public fixed byte description[64];

        public PIB(bool clear) : this() { }
    }

    /// <summary>An event-store request naming a server and an event time.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct AESCON
    {
        public fixed byte server[32];
        public uint eventTime;

        public AESCON(string server, uint eventTime) : this()
        {
            fixed (byte* p = this.server) StrUtils.ToBytes(p, 32, server);
            this.eventTime = eventTime;
        }
    }

    /// <summary>The answer of a property query: name, size, format, access and description.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct PrpQueryStruct
    {
        /// <summary>
        /// The name takes offsets 0 to 63, size, format and access take 64, 68 and 72, the tag 76
        /// to 91 and the description 92 to 155, which gives 156 bytes.
        /// </summary>
        public fixed byte prpName[64];
        public int prpSize;
        public int prpFormat;
        public int prpAccess;
        public fixed byte prpTag[16];
        public fixed byte prpDescription[64];

        /// <summary>
        /// The tag is "PQS", not the type name.
        /// </summary>
        public static string getStructTag() { return "PQS"; }
        public string GetName() { fixed (byte* p = prpName) return StrUtils.FromBytes(p, 64); }
        public string GetTag() { fixed (byte* p = prpTag) return StrUtils.FromBytes(p, 16); }
        public string GetDescription() { fixed (byte* p = prpDescription) return StrUtils.FromBytes(p, 64); }
    }
}
