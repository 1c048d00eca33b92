/*
 * Defines the fixed-layout element structs that Formats.ElementType returns for the compound
 * format codes: a byte name buffer of 8 to 80 bytes, numbers, or both, in declared field order.
 * Formats.GetSizeInBytes measures them with Marshal.SizeOf, so the field order, types and buffer
 * lengths here fix each code's element size, and their type names double as GetFormat names. Names
 * pass through StrUtils with the buffer pointer and its length. ToString joins fields with single
 * spaces, numbers formatted with the invariant culture.
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace lanronia
{
    // The name/number element structs of the compound formats: a fixed ASCII name of N bytes
    // (NUL-padded) followed by the numbers, laid out as the native side packs them.

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME8
    {
        /// <summary>
        /// An inline 8-byte buffer, not a reference to an array, so NAME8 values lie back to back
        /// as 8-byte elements, the size GetSizeInBytes reports for Name8.
        /// </summary>
        public fixed byte name[8];
        /// <summary>
        /// : this() zeroes the whole struct first, so all fields are assigned before this.name is
        /// used and name bytes left unwritten start at 0. The fixed statement gives the buffer's
        /// address for StrUtils.ToBytes, with length 8 as the buffer's bound.
        /// </summary>
        public NAME8(string name) : this() { fixed (byte* p = this.name) StrUtils.ToBytes(p, 8, name); }
        /// <summary>
        /// Uses the same length 8 as the constructor, so reading and writing share one bound.
        /// </summary>
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 8); }
        /// <summary>
        /// Prints the name alone, so ToString and GetName agree for the five plain name structs.
        /// </summary>
        public override string ToString() { return GetName(); }
    }

    /// <summary>
    /// NAME16, NAME32, NAME48 and NAME64 repeat NAME8 with buffers of 16, 32, 48 and 64 bytes,
    /// which are also their element sizes; each passes its own buffer length to StrUtils in both
    /// directions.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME16
    {
        public fixed byte name[16];
        public NAME16(string name) : this() { fixed (byte* p = this.name) StrUtils.ToBytes(p, 16, name); }
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 16); }
        public override string ToString() { return GetName(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME32
    {
        public fixed byte name[32];
        public NAME32(string name) : this() { fixed (byte* p = this.name) StrUtils.ToBytes(p, 32, name); }
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 32); }
        public override string ToString() { return GetName(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME48
    {
        public fixed byte name[48];
        public NAME48(string name) : this() { fixed (byte* p = this.name) StrUtils.ToBytes(p, 48, name); }
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 48); }
        public override string ToString() { return GetName(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME64
    {
        public fixed byte name[64];
        public NAME64(string name) : this() { fixed (byte* p = this.name) StrUtils.ToBytes(p, 64, name); }
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 64); }
        public override string ToString() { return GetName(); }
    }

    /// <summary>
    /// NAME8I puts an int at offset 8 after the name, 12 bytes per element. It has no string
    /// constructor, only GetName, so its name comes from the bytes that fill it. NAME16I to NAME64I
    /// follow with the int at 16, 32, 48 and 64 and sizes 20, 36, 52 and 68.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME8I
    {
        public fixed byte name[8];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 8); }
        /// <summary>
        /// Example: name "gain" with ival 42 prints "gain 42"; the name comes first, one space,
        /// then the number.
        /// </summary>
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME16I
    {
        public fixed byte name[16];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 16); }
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME32I
    {
        public fixed byte name[32];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 32); }
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME48I
    {
        public fixed byte name[48];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 48); }
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME64I
    {
        public fixed byte name[64];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 64); }
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// The double sits at offset 64, already a multiple of 8, so Pack = 4 leaves the layout as it
    /// would be anyway: 72 bytes per element.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME64DBL
    {
        public fixed byte name[64];
        public double dval;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 64); }
        /// <summary>
        /// The invariant culture keeps "." as decimal mark whatever the machine locale: name
        /// "offset" with 0.25 prints "offset 0.25", never "offset 0,25".
        /// </summary>
        public override string ToString() { return GetName() + " " + dval.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Float at offset 16 and int at 20, 24 bytes. Example: "gain", 1.5 and 3 print "gain 1.5 3".
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME16FI
    {
        public fixed byte name[16];
        public float fval;
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 16); }
        public override string ToString() { return GetName() + " " + fval.ToString(CultureInfo.InvariantCulture) + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME16II
    {
        public fixed byte name[16];
        public int i1val;
        public int i2val;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 16); }
        public override string ToString() { return GetName() + " " + i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Two doubles after the name: 32 bytes here, 48 for NAME32DBLDBL and 80 for NAME64DBLDBL;
    /// NAME64DBLDBLDBL adds a third double for 88.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME16DBLDBL
    {
        public fixed byte name[16];
        public double d1val;
        public double d2val;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 16); }
        public override string ToString() { return GetName() + " " + d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME32DBLDBL
    {
        public fixed byte name[32];
        public double d1val;
        public double d2val;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 32); }
        public override string ToString() { return GetName() + " " + d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME64DBLDBL
    {
        public fixed byte name[64];
        public double d1val;
        public double d2val;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 64); }
        public override string ToString() { return GetName() + " " + d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct NAME64DBLDBLDBL
    {
        public fixed byte name[64];
        public double d1val;
        public double d2val;
        public double d3val;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 64); }
        public override string ToString() { return GetName() + " " + d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture) + " " + d3val.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// The number-only structs have no name buffer; fields follow the order spelled by the type
    /// name, so FLTINT is float then int. Each int or float takes 4 bytes and each double 8:
    /// INTINT, FLTINT and FLTFLT are 8 bytes, DBLDBL 16, the three-field ones 12, the four-field
    /// ones 16 and DBLDBLDBL 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTINT
    {
        public int i1val;
        public int i2val;
        /// <summary>
        /// Example: i1val 3 and i2val -7 print "3 -7".
        /// </summary>
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct FLTINT
    {
        public float fval;
        public int ival;
        public override string ToString() { return fval.ToString(CultureInfo.InvariantCulture) + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct FLTFLT
    {
        public float f1val;
        public float f2val;
        public override string ToString() { return f1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct DBLDBL
    {
        public double d1val;
        public double d2val;
        public override string ToString() { return d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTFLTINT
    {
        public int i1val;
        public float fval;
        public int i2val;
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + fval.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct FLTFLTINT
    {
        public float f1val;
        public float f2val;
        public int ival;
        public override string ToString() { return f1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture) + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct FLTINTINT
    {
        public float fval;
        public int i1val;
        public int i2val;
        public override string ToString() { return fval.ToString(CultureInfo.InvariantCulture) + " " + i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTINTINT
    {
        public int i1val;
        public int i2val;
        public int i3val;
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture) + " " + i3val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTINTINTINT
    {
        public int i1val;
        public int i2val;
        public int i3val;
        public int i4val;
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture) + " " + i3val.ToString(CultureInfo.InvariantCulture) + " " + i4val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct DBLDBLDBL
    {
        public double d1val;
        public double d2val;
        public double d3val;
        public override string ToString() { return d1val.ToString(CultureInfo.InvariantCulture) + " " + d2val.ToString(CultureInfo.InvariantCulture) + " " + d3val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTFLTFLTFLT
    {
        public int i1val;
        public float f1val;
        public float f2val;
        public float f3val;
        /// <summary>
        /// Example: 2, 0.5, 1 and 1.5 print "2 0.5 1 1.5", one space between fields.
        /// </summary>
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + f1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture) + " " + f3val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct INTINTFLTFLT
    {
        public int i1val;
        public int i2val;
        public float f1val;
        public float f2val;
        public override string ToString() { return i1val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture) + " " + f1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct FLTINTFLTINT
    {
        public float f1val;
        public int i1val;
        public float f2val;
        public int i2val;
        public override string ToString() { return f1val.ToString(CultureInfo.InvariantCulture) + " " + i1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture) + " " + i2val.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>A data window: start and width of the x range, start and width of the y range.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct DWINDOW
    {
        /// <summary>
        /// Four floats, 16 bytes, the size GetSizeInBytes gives for DWindow. There is no ToString
        /// override, so printing one gives the default struct text, not the values.
        /// </summary>
        public float x, width, y, height;
    }

    /// <summary>A number pair with a time and an 80-byte text (96 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct DUSTRING
    {
        /// <summary>
        /// Unlike the NAME structs the numbers come first: ival, f1val, f2val and tm fill offsets 0
        /// to 15 and the 80-byte text starts at offset 16.
        /// </summary>
        public int ival;
        public float f1val;
        public float f2val;
        public int tm;
        public fixed byte name[80];
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 80); }
        /// <summary>
        /// The same accessor pair DSPECTRUM offers, here returning f1val and f2val rather than an
        /// axis start and increment.
        /// </summary>
        public float GetPrimaryFloat() { return f1val; }
        public float GetSecondaryFloat() { return f2val; }
        /// <summary>
        /// The text goes last, after the four numbers: ival 1, f1val 0.5, f2val 2, tm 10 and text
        /// "run" print "1 0.5 2 10 run".
        /// </summary>
        public override string ToString() { return ival.ToString(CultureInfo.InvariantCulture) + " " + f1val.ToString(CultureInfo.InvariantCulture) + " " + f2val.ToString(CultureInfo.InvariantCulture) + " " + tm.ToString(CultureInfo.InvariantCulture) + " " + GetName(); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public unsafe struct DUNAME
    {
        /// <summary>
        /// DUNAME has the same layout as NAME8I, 8 name bytes then an int, 12 bytes. It is the
        /// element struct of Name8ExtInt, so GetFormat maps "DUNAME" to 512 + 38, while "NAME8I"
        /// maps to 512 + 24.
        /// </summary>
        public fixed byte name[8];
        public int ival;
        public string GetName() { fixed (byte* p = name) return StrUtils.FromBytes(p, 8); }
        public override string ToString() { return GetName() + " " + ival.ToString(CultureInfo.InvariantCulture); }
    }

}
