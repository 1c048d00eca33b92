/*
 * Translates LANRONIA format codes to and from names, element byte sizes and element struct types.
 * Names() builds a name table once, from the constant fields below and the type names ElementType
 * returns, and GetFormat reads it to turn a name into the stored code; ToString walks the constant
 * fields the other way. GetSizeInBytes, IsPrimitive and ElementType reduce their argument by %
 * 256, so a bare code and 512 + code give the same answer, while IsSimpleString compares the bare
 * byte. Compound codes get their size from the marshalled ElementType struct.
 */
using System;
using System.Collections.Generic;

namespace lanronia
{
    /// <summary>
    /// The LANRONIA data format codes. Descriptors store 512 + code; every code is below 256.
    /// </summary>
    public static class Formats
    {
        /// <summary>
        /// Names and ToString find these constants by reflection, so a new one becomes a GetFormat
        /// name at once, but its size and struct still need cases in GetSizeInBytes and
        /// ElementType. The values are distinct, so ToString finds exactly one name per code.
        /// </summary>
        public const byte Empty = 0;
        public const byte UByte = 1;
        public const byte Short = 2;
        public const byte Long = 3;
        public const byte AChar = 4;
        public const byte Float = 5;
        public const byte LLong = 6;
        public const byte Struct = 7;
        public const byte Double = 8;
        public const byte Bool = 9;
        public const byte SChar = 10;
        public const byte CUShort = 11;
        public const byte UShort = 12;
        /// <summary>
        /// ULong and Ulong differ only in case; the ordinal name table keeps them apart, and
        /// GetSizeInBytes gives ULong 4 bytes and Ulong 8.
        /// </summary>
        public const byte ULong = 13;
        public const byte Ulong = 14;
        public const byte IntInt = 15;
        public const byte FltInt = 16;
        public const byte FltFlt = 17;
        public const byte DblDbl = 18;
        public const byte Name8 = 19;
        public const byte Name16 = 20;
        public const byte Name32 = 21;
        public const byte Name48 = 22;
        public const byte Name64 = 23;
        public const byte Name8Int = 24;
        public const byte Name16Int = 25;
        public const byte Name32Int = 26;
        public const byte Name48Int = 27;
        public const byte Spectrum = 28;
        public const byte Name64Int = 29;
        public const byte Name64Dbl = 30;
        public const byte Name16FltInt = 31;
        public const byte Name16IntInt = 32;
        public const byte Name16DblDbl = 33;
        public const byte Name32DblDbl = 34;
        public const byte Name64DblDbl = 35;
        public const byte DblDblDbl = 36;
        public const byte UStringDUS = 37;
        public const byte Name8ExtInt = 38;
        public const byte FltFltInt = 39;
        public const byte FltIntInt = 40;
        public const byte IntIntInt = 41;
        public const byte IntFltFltFlt = 42;
        public const byte IntFltInt = 43;
        public const byte IntIntFltFlt = 44;
        public const byte FltIntFltInt = 45;
        public const byte IntIntIntInt = 46;
        public const byte DWindow = 47;
        public const byte Name64DblDblDbl = 48;
        public const byte Name8x3Int = 49;
        public const byte Name8x4Int = 50;
        public const byte Image = 55;
        public const byte TString = 57;
        public const byte GSpectrum = 63;
        public const byte MDA = 67;
        /// <summary>
        /// ToString gives "Undefined" both for this code and for any code without a constant, such
        /// as 51 to 54 or 56.
        /// </summary>
        public const byte Undefined = 255;

        /// <summary>
        /// Cached name-to-code table, built on the first GetFormat call and reused after.
        /// </summary>
        private static Dictionary<string, byte> byName;

        private static Dictionary<string, byte> Names()
        {
            if (byName == null)
            {
                var d = new Dictionary<string, byte>(StringComparer.Ordinal);
                // IsLiteral keeps only the constants, not byName. The unboxing cast needs every
                // constant to be typed byte; a constant of another type would throw here.
                foreach (var f in typeof(Formats).GetFields())
                    if (f.IsLiteral && !d.ContainsKey(f.Name)) d.Add(f.Name, (byte)f.GetValue(null));
                // the element struct of a compound format names it too, e.g. NAME32
                for (int i = 0; i < 256; i++)
                    if (ElementType(i) != null) d[ElementType(i).Name] = (byte)i;
                byName = d;
            }
            return byName;
        }

        /// <summary>
        /// 512 + the code of the named format; 512 + Empty for a name that is no format.
        /// </summary>
        public static int GetFormat(string name)
        {
            byte f;
            // Example: "Float" gives 512 + 5 = 517 and "NAME16I" gives 512 + 25 = 537. The
            // comparison is ordinal, so "float" is unknown; null and unknown names give 512, the
            // same as "Empty".
            if (name != null && Names().TryGetValue(name, out f)) return 512 + f;
            return 512 + Empty;
        }

        public static string ToString(byte fmt)
        {
            foreach (var f in typeof(Formats).GetFields())
                if (f.IsLiteral && (byte)f.GetValue(null) == fmt % 256) return f.Name;
            return "Undefined";
        }

        /// <summary>
        /// Bytes of one element; Image counts bytes and TString one pointer.
        /// </summary>
        public static int GetSizeInBytes(int fmt)
        {
            // Example: the stored 517 reduces to 5, Float, 4 bytes. A negative argument leaves a
            // negative remainder, matches no case, finds no struct below and yields 0.
            switch (fmt % 256)
            {
                case UByte: case AChar: case SChar: case CUShort: case Image: return 1;
                case Short: case UShort: return 2;
                case Long: case ULong: case Float: case Bool: case Spectrum: case GSpectrum: case MDA: return 4;
                case LLong: case Ulong: case Double: return 8;
                case TString: return IntPtr.Size;
            }
            // Example: Name16Int is NAME16I, 16 name bytes plus an int, 20 bytes. Empty, Struct,
            // Name8x3Int and Name8x4Int have no struct and give 0.
            Type t = ElementType(fmt);
            return t == null ? 0 : System.Runtime.InteropServices.Marshal.SizeOf(t);
        }

        public static bool IsSimpleString(byte fmt)
        {
            // No % 256 here: the caller passes the bare code, not the stored 512 + code.
            return fmt == AChar || fmt == SChar || fmt == TString;
        }

        public static bool IsPrimitive(int fmt)
        {
            // True only for the thirteen codes listed; Empty, Struct, the compounds, Image,
            // TString, the spectrum codes and MDA give false.
            switch (fmt % 256)
            {
                case UByte: case Short: case Long: case LLong: case Float: case Double: case Bool:
                case AChar: case SChar: case CUShort: case UShort: case ULong: case Ulong:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The struct that holds one element of a compound format, null for the others.
        /// </summary>
        internal static Type ElementType(int fmt)
        {
            switch (fmt % 256)
            {
                case Name8: return typeof(NAME8);
                case Name16: return typeof(NAME16);
                case Name32: return typeof(NAME32);
                case Name48: return typeof(NAME48);
                case Name64: return typeof(NAME64);
                case Name8Int: return typeof(NAME8I);
                case Name16Int: return typeof(NAME16I);
                case Name32Int: return typeof(NAME32I);
                case Name48Int: return typeof(NAME48I);
                case Name64Int: return typeof(NAME64I);
                case Name64Dbl: return typeof(NAME64DBL);
                case IntInt: return typeof(INTINT);
                case FltInt: return typeof(FLTINT);
                case FltFlt: return typeof(FLTFLT);
                case DblDbl: return typeof(DBLDBL);
                case Name16FltInt: return typeof(NAME16FI);
                case Name16IntInt: return typeof(NAME16II);
                case Name16DblDbl: return typeof(NAME16DBLDBL);
                case Name32DblDbl: return typeof(NAME32DBLDBL);
                case Name64DblDbl: return typeof(NAME64DBLDBL);
                case Name64DblDblDbl: return typeof(NAME64DBLDBLDBL);
                case DblDblDbl: return typeof(DBLDBLDBL);
                case UStringDUS: return typeof(DUSTRING);
                case Name8ExtInt: return typeof(DUNAME);
                case FltFltInt: return typeof(FLTFLTINT);
                case FltIntInt: return typeof(FLTINTINT);
                case IntIntInt: return typeof(INTINTINT);
                case IntFltInt: return typeof(INTFLTINT);
                case IntFltFltFlt: return typeof(INTFLTFLTFLT);
                case IntIntFltFlt: return typeof(INTINTFLTFLT);
                case FltIntFltInt: return typeof(FLTINTFLTINT);
                case IntIntIntInt: return typeof(INTINTINTINT);
                case DWindow: return typeof(DWINDOW);
            }
            return null;
        }
    }
}
