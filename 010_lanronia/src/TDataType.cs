/*
 * Connects managed .NET data to a native library through a DTYPE record that holds a format, an
 * element count, a 16-char tag, a data pointer and stamps; native calls read and fill this record.
 * Static helpers map objects and types to format bytes, create default arrays for a format, pull X
 * and Y axes or channel names from compound arrays, and render data as text. Each constructor
 * decides how native code will see its object: by pinning it, converting it, serializing it to
 * bytes, or packing strings into a cached unmanaged block. GetData and PutData then move values
 * through native, and the finalizer frees the pinned handles.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace lanronia
{
    /// <summary>
    /// Each instance owns one DTYPE in tdts and keeps references to the managed buffers behind
    /// tdts.data. Those references keep the buffers alive and pinned for as long as native code may
    /// dereference the pointer. The buffer can be the caller's array, a converted copy, or a
    /// serialized byte array.
    /// </summary>
    public class TDataType
    {
        /// <summary>
        /// The descriptor passed by ref to every native call. dFormat always stores 512 plus the
        /// format byte, and GetDataFormat recovers the byte with a modulo. dTag holds up to 16
        /// chars, padded with '\0'.
        /// </summary>
        private DTYPE tdts;
        /// <summary>
        /// The object reported by GetDataObject and used by ToString and the axis accessors. For
        /// tagged structs the constructor replaces it with the struct's byte array. The DTYPE
        /// constructors store the raw pointer here, boxed.
        /// </summary>
        private Object data;
        /// <summary>
        /// The DIMAGE whose header was marshalled into tdts.data. The Image branch of GetData
        /// writes the refreshed header back into it.
        /// </summary>
        private DIMAGE image;
        /// <summary>
        /// The struct object taken from the first tagged element, set only by TDataType(Object).
        /// GetData uses its runtime type to read the native bytes back with Marshal.PtrToStructure,
        /// and returns 0 early when it is null.
        /// </summary>
        private Object structObj;
        /// <summary>
        /// The caller's original untagged struct array, or the one-element array made for a single
        /// struct. GetData writes the freshly read struct into element 0 so the caller sees the
        /// update.
        /// </summary>
        private Object structArrayObj;
        /// <summary>
        /// The TTaggedStruct[] built or received by TDataType(Object). GetData puts a new
        /// TTaggedStruct into its element 0 after a read.
        /// </summary>
        private Object taggedObj;

        /// <summary>
        /// Read only by the MDA branch of GetData, which passes it to DMDA.SetLength before
        /// unpacking the returned bytes.
        /// </summary>
        internal int lastDataSize;
        /// <summary>
        /// Set to true by the constructors that take a primitive scalar by ref.
        /// </summary>
        public bool isByRef = false;
        /// <summary>
        /// A pinned handle on the buffer that tdts.data points into. Several paths allocate it only
        /// when IsAllocated is false, so an earlier pin is kept. The finalizer frees it.
        /// </summary>
        private GCHandle gchData;
        /// <summary>
        /// The converted buffer pinned in place of the caller's array: an int[] for bool[], an
        /// sbyte[] for char[], or a tagged struct's byte array. Native writes land here, and
        /// GetIopDataObject exposes it.
        /// </summary>
        protected Object gchDataObject = null;
        /// <summary>
        /// A strong reference to the object whose contents stand behind tdts.data; it keeps that
        /// object from being collected. PutData() with no arguments sends this object again, using
        /// the current array length.
        /// </summary>
        private Object gchRef = null;
        /// <summary>
        /// When true, SetDataArrayLength ignores any value larger than the current dArrayLength, so
        /// the length can shrink but not grow.
        /// </summary>
        private bool isBounded = false;

        /// <summary>
        /// A process-wide list pairing each managed object (mmRef) with its unmanaged block
        /// (umRef). Instances share it, and all access goes through GetIntPtrFromManagedDataObject
        /// under a lock on the list itself.
        /// </summary>
        private static List<MemMgr> memLst = new List<MemMgr>();
        /// <summary>
        /// A static separator shared by every instance. It joins element strings in GetDataAsString
        /// and ToString, starts as one space, and SetDelimiter turns null back into a space.
        /// </summary>
        private static string delimiter = " ";

        /// <summary>
        /// Returns the unmanaged block for data, creating a MemMgr of dataSize bytes on the first
        /// request. String arrays, compound scalars, image headers and untagged struct arrays all
        /// get their tdts.data this way. The string-packing code in GetLanroniaDataPtr writes
        /// straight into the block, so dataSize must cover every byte written.
        /// </summary>
        public static IntPtr GetIntPtrFromManagedDataObject(Object data, int dataSize)
        {
            // The cache is matched by object reference, not by value. Asking again for the same
            // object returns the block allocated the first time, and the dataSize passed on later
            // calls is ignored. The lookup and insert run under one lock, as links of several
            // threads ask at once.
            lock (memLst)
            {
                MemMgr m = memLst.Find(delegate (MemMgr mem) { return mem.mmRef == data; });
                if (m == null)
                {
                    m = new MemMgr(data, dataSize);
                    memLst.Add(m);
                }
                return m.umRef;
            }
        }

        /// <summary>
        /// Public entry point for classifying a value. It takes the same route as the private
        /// object overload, so a struct is detected first and may be registered as a side effect.
        /// </summary>
        public static byte GetLanroniaFormat(Object data)
        {
            return GetLanroniaType(data);
        }

        /// <summary>
        /// Primitive type codes map exactly as in GetLanroniaType(Type). Signed and unsigned widths
        /// share one format: UInt16 gives Short, UInt32 gives Long and UInt64 gives LLong. PutData
        /// therefore picks the signed or unsigned native call from the runtime type, not from the
        /// format byte.
        /// </summary>
        public static byte GetLanroniaFormat(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: return Formats.UByte;
                case TypeCode.SByte: return Formats.AChar;
                case TypeCode.Char: return Formats.AChar;
                case TypeCode.Double: return Formats.Double;
                case TypeCode.Boolean: return Formats.Bool;
                // Type.GetTypeCode returns Empty for a null Type, so a null argument maps to
                // Formats.Empty and does not throw.
                case TypeCode.Empty: return Formats.Empty;
                case TypeCode.Int16: return Formats.Short;
                case TypeCode.Int32: return Formats.Long;
                case TypeCode.Int64: return Formats.LLong;
                case TypeCode.Single: return Formats.Float;
                case TypeCode.String: return Formats.TString;
                case TypeCode.UInt16: return Formats.Short;
                case TypeCode.UInt32: return Formats.Long;
                case TypeCode.UInt64: return Formats.LLong;
                default:
                    return GetLanroniaType(type);
            }
        }

        /// <summary>
        /// True only for the exact name PrpQueryStruct. CompareTo returns 0 only when the two
        /// strings compare equal.
        /// </summary>
        private static bool isSystemStruct(string cname)
        {
            if (cname.CompareTo("PrpQueryStruct") == 0) return true;
            return false;
        }

        /// <summary>
        /// Lookup a possible System Struct to take over control of the structure information.
        /// </summary>
        /// <param name="cname"></param>
        /// <returns></returns>
        private static string getSystemStructName(string cname)
        {
            if (cname.Equals("PrpQueryStruct"))
            {
                return PrpQueryStruct.getStructTag();
            }
            else if (cname.Equals("AMS"))
            {
                return AMS.getStructTag();
            }
            else if (cname.Equals("ADS"))
            {
                return ADS.getStructTag();
            }
            else if (cname.Equals("APCBLK"))
            {
                return APCBLK.getStructTag();
            }
            else if (cname.Equals("CQS"))
            {
                return CQS.getStructTag();
            }
            else if (cname.Equals("ADRB"))
            {
                return ADRB.getStructTag();
            }
            else if (native.GetStructSize(cname) > 0)
                return cname;
            return null;
        }

        ///<summary>
        /// Return, if possible, the name of the ^specific structure if it is a structure based on an array of char.
        /// This name may then be used to look up the structure class for the server specific structure.
        ///</summary>
        private static string getStructName(Object data)
        {
            string cname;
            if (data == null) return null;
            if (data is TTaggedStruct)
            {
                cname = ((TTaggedStruct)data).GetTag();
            }
            else if (data is TTaggedStruct[])
            {
                TTaggedStruct[] tsa = (TTaggedStruct[])data;
                if (tsa.Length == 0 || tsa[0] == null)
                {
                    // An empty TTaggedStruct[], or one whose first slot is null, returns its
                    // element type's name here without passing the system-name filter. Such arrays
                    // are therefore always classified as Struct.
                    return data.GetType().GetElementType().Name;
                }
                cname = ((TTaggedStruct[])data)[0].GetTag();
            }
            else if (data is Array)
            {
                Type et = data.GetType().GetElementType();
                cname = et.Name;
                // Only struct element types qualify. An int[] or an enum array skips this block
                // and ends at the final lookup with a name like "Int32", which yields null unless
                // native knows that name.
                if (et.IsValueType && !et.IsEnum && !et.IsPrimitive)
                {
                    string sysName = getSystemStructName(cname);
                    if (sysName != null) return sysName;
                    // When Formats.GetFormat answers 512 + Empty for the element name, the array
                    // is registered through TTaggedStruct.RegisterStructure. The name is then
                    // returned without asking native for a size.
                    if (Formats.GetFormat(cname) == 512 + Formats.Empty)
                    {
                        TTaggedStruct.RegisterStructure(data);
                        return cname;
                    }
                }
            }
            else
            {
                // For a single non-array value this is the runtime type's short name, so a boxed
                // int gives "Int32" before the system-name filter runs.
                cname = data.GetType().Name;
            }
            return getSystemStructName(cname);
        }

        /// <summary>
        /// Primitive type codes map through the switch. TypeCode.Object is matched by full name
        /// against the known lanronia types. DateTime, Decimal and unmatched class names all fall
        /// out as Formats.Empty.
        /// </summary>
        private static byte GetLanroniaType(Type dtype)
        {
            switch (Type.GetTypeCode(dtype))
            {
                case TypeCode.Byte: return Formats.UByte;
                case TypeCode.Char: return Formats.AChar;
                case TypeCode.SByte: return Formats.AChar;
                case TypeCode.Double: return Formats.Double;
                case TypeCode.Boolean: return Formats.Bool;
                case TypeCode.Empty: return Formats.Empty;
                case TypeCode.Int16: return Formats.Short;
                case TypeCode.Int32: return Formats.Long;
                case TypeCode.Int64: return Formats.LLong;
                case TypeCode.Single: return Formats.Float;
                case TypeCode.String: return Formats.TString;
                case TypeCode.UInt16: return Formats.Short;
                case TypeCode.UInt32: return Formats.Long;
                case TypeCode.UInt64: return Formats.LLong;
                case TypeCode.Object:
                    // FullName includes the namespace, so only types declared in lanronia match. A
                    // same-named type in another namespace is classified as Empty.
                    string s = dtype.GetTypeInfo().FullName;
                    if (s.CompareTo("lanronia.NAME8") == 0) { return Formats.Name8; };
                    if (s.CompareTo("lanronia.NAME16") == 0) { return Formats.Name16; }
                    if (s.CompareTo("lanronia.NAME32") == 0) { return Formats.Name32; }
                    if (s.CompareTo("lanronia.NAME48") == 0) { return Formats.Name48; }
                    if (s.CompareTo("lanronia.NAME64") == 0) { return Formats.Name64; }
                    if (s.CompareTo("lanronia.FLTINT") == 0) { return Formats.FltInt; }
                    if (s.CompareTo("lanronia.INTINT") == 0) { return Formats.IntInt; }
                    if (s.CompareTo("lanronia.FLTFLT") == 0) { return Formats.FltFlt; }
                    if (s.CompareTo("lanronia.DBLDBL") == 0) { return Formats.DblDbl; }
                    if (s.CompareTo("lanronia.NAME8I") == 0) { return Formats.Name8Int; }
                    if (s.CompareTo("lanronia.NAME16I") == 0) { return Formats.Name16Int; }
                    if (s.CompareTo("lanronia.NAME32I") == 0) { return Formats.Name32Int; }
                    if (s.CompareTo("lanronia.NAME48I") == 0) { return Formats.Name48Int; }
                    if (s.CompareTo("lanronia.NAME64I") == 0) { return Formats.Name64Int; }
                    if (s.CompareTo("lanronia.NAME64DBL") == 0) { return Formats.Name64Dbl; }
                    if (s.CompareTo("lanronia.NAME16FI") == 0) { return Formats.Name16FltInt; }
                    if (s.CompareTo("lanronia.NAME16II") == 0) { return Formats.Name16IntInt; }
                    if (s.CompareTo("lanronia.NAME16DBLDBL") == 0) { return Formats.Name16DblDbl; }
                    if (s.CompareTo("lanronia.NAME32DBLDBL") == 0) { return Formats.Name32DblDbl; }
                    if (s.CompareTo("lanronia.NAME64DBLDBL") == 0) { return Formats.Name64DblDbl; }
                    if (s.CompareTo("lanronia.INTFLTINT") == 0) { return Formats.IntFltInt; }
                    if (s.CompareTo("lanronia.FLTFLTINT") == 0) { return Formats.FltFltInt; }
                    if (s.CompareTo("lanronia.FLTINTINT") == 0) { return Formats.FltIntInt; }
                    if (s.CompareTo("lanronia.INTINTINT") == 0) { return Formats.IntIntInt; }
                    if (s.CompareTo("lanronia.DBLDBLDBL") == 0) { return Formats.DblDblDbl; }
                    if (s.CompareTo("lanronia.INTINTINTINT") == 0) { return Formats.IntIntIntInt; }
                    if (s.CompareTo("lanronia.INTINTFLTFLT") == 0) { return Formats.IntIntFltFlt; }
                    if (s.CompareTo("lanronia.INTFLTFLTFLT") == 0) { return Formats.IntFltFltFlt; }
                    if (s.CompareTo("lanronia.FLTINTFLTINT") == 0) { return Formats.FltIntFltInt; }
                    if (s.CompareTo("lanronia.DWINDOW") == 0) { return Formats.DWindow; }
                    if (s.CompareTo("lanronia.NAME64DBLDBLDBL") == 0) { return Formats.Name64DblDblDbl; }
                    if (s.CompareTo("lanronia.DUSTRING") == 0) { return Formats.UStringDUS; }
                    if (s.CompareTo("lanronia.DUNAME") == 0) { return Formats.Name8ExtInt; }
                    if (s.CompareTo("lanronia.DSPECTRUM") == 0) { return Formats.Spectrum; }
                    if (s.CompareTo("lanronia.DGSPECTRUM") == 0) { return Formats.GSpectrum; }
                    // TTaggedStruct maps to Struct, and both DIMAGE and TImageHeader map to Image.
                    // Image detection therefore works for either the wrapper or the bare header
                    // type.
                    if (s.CompareTo("lanronia.TTaggedStruct") == 0) { return Formats.Struct; }
                    if (s.CompareTo("lanronia.DIMAGE") == 0) { return Formats.Image; }
                    if (s.CompareTo("lanronia.TImageHeader") == 0) { return Formats.Image; }
                    if (s.CompareTo("lanronia.DMDA") == 0) { return Formats.MDA; }
                    break;
            }
            return Formats.Empty;
        }

        /// <summary>
        /// Classifies a value. Null gives Empty, and structure detection via getStructName runs
        /// before any type-code check, so a struct array becomes Struct. For other arrays the
        /// element type decides, which makes int[] and a boxed int both Long. Array rank is not
        /// considered here.
        /// </summary>
        private static byte GetLanroniaType(Object data)
        {
            if (data == null) return Formats.Empty;
            if (getStructName(data) != null) return Formats.Struct;
            Type dtype;
            if (data is Array)
            {
                dtype = (data.GetType().GetElementType());
            }
            else
            {
                dtype = (data.GetType());
            }
            return GetLanroniaType(dtype);
        }

        /// <summary>
        /// Only the number of pieces matters; the text itself is not parsed, and the returned array
        /// holds default values. The split runs on each newline character separately, so on Windows
        /// "1\r\n2" gives three pieces ("1", "", "2") and a 3-element array. A null tag is passed,
        /// so a Struct type returns null.
        /// </summary>
        public static Object MakeDataObject(Type typ, string inpt)
        {
            if (inpt == null) return null;
            String[] arr = inpt.Split(Environment.NewLine.ToCharArray());
            byte fmt = GetLanroniaType(typ);
            int siz = arr.Length;
            return MakeDataObject(fmt, siz, null);
        }

        public static Object MakeDataObject(ushort fmt, int siz)
        {
            return MakeDataObject(fmt, siz, null);
        }

        /// <summary>
        /// Most formats return a default-filled array of siz elements. Spectrum, GSpectrum and MDA
        /// return one object built with siz. Image returns a one-element DIMAGE array. Struct needs
        /// a tag known to native. A siz of zero or less, and any unlisted format, gives null. AChar
        /// and SChar both map to sbyte[], and CUShort maps to byte[].
        /// </summary>
        public static Object MakeDataObject(ushort fmt, int siz, string tag)
        {
            if (siz <= 0) return null;
            switch (fmt)
            {
                case Formats.UByte:
                    return new byte[siz];
                case Formats.Short:
                    return new short[siz];
                case Formats.Long:
                    return new int[siz];
                case Formats.LLong:
                    return new long[siz];
                case Formats.Float:
                    return new float[siz];
                case Formats.Double:
                    return new double[siz];
                case Formats.Bool:
                    return new bool[siz];
                case Formats.AChar:
                    return new sbyte[siz];
                case Formats.Name8:
                    return new NAME8[siz];
                case Formats.Name16:
                    return new NAME16[siz];
                case Formats.Name32:
                    return new NAME32[siz];
                case Formats.Name48:
                    return new NAME48[siz];
                case Formats.Name64:
                    return new NAME64[siz];
                case Formats.Name8Int:
                    return new NAME8I[siz];
                case Formats.Name16Int:
                    return new NAME16I[siz];
                case Formats.Name32Int:
                    return new NAME32I[siz];
                case Formats.Name48Int:
                    return new NAME48I[siz];
                case Formats.Name64Int:
                    return new NAME64I[siz];
                case Formats.Name64Dbl:
                    return new NAME64DBL[siz];
                case Formats.IntInt:
                    return new INTINT[siz];
                case Formats.FltInt:
                    return new FLTINT[siz];
                case Formats.FltFlt:
                    return new FLTFLT[siz];
                case Formats.DblDbl:
                    return new DBLDBL[siz];
                case Formats.Name16FltInt:
                    return new NAME16FI[siz];
                case Formats.Name16IntInt:
                    return new NAME16II[siz];
                case Formats.Name16DblDbl:
                    return new NAME16DBLDBL[siz];
                case Formats.Name32DblDbl:
                    return new NAME32DBLDBL[siz];
                case Formats.Name64DblDbl:
                    return new NAME64DBLDBL[siz];
                case Formats.DblDblDbl:
                    return new DBLDBLDBL[siz];
                case Formats.SChar:
                    return new sbyte[siz];
                case Formats.TString:
                    return new String[siz];
                case Formats.CUShort:
                    return new byte[siz];
                case Formats.UShort:
                    return new UInt16[siz];
                case Formats.ULong:
                    return new UInt32[siz];
                case Formats.Ulong:
                    return new UInt64[siz];
                case Formats.UStringDUS:
                    return new DUSTRING[siz];
                case Formats.Name8ExtInt:
                    return new DUNAME[siz];
                case Formats.FltFltInt:
                    return new FLTFLTINT[siz];
                case Formats.FltIntInt:
                    return new FLTINTINT[siz];
                case Formats.IntIntInt:
                    return new INTINTINT[siz];
                case Formats.IntFltFltFlt:
                    return new INTFLTFLTFLT[siz];
                case Formats.Spectrum:
                    return new DSPECTRUM(siz);
                case Formats.GSpectrum:
                    return new DGSPECTRUM(siz);
                case Formats.Image:
                    return new DIMAGE[] { new DIMAGE(siz) };
                case Formats.IntIntIntInt:
                    return new INTINTINTINT[siz];
                case Formats.Struct:
                    // need tag to allow allocation :-)
                    if (native.GetStructSize(tag) > 0) {
                        return new TTaggedStruct[] { new TTaggedStruct(tag, siz) };
                    }
                    break;
                case Formats.MDA:
                    return new DMDA(siz);
            }
            return null;
        }

        /// <summary>
        /// A spectrum gets a computed axis; any other non-array gives null. Arrays go to the
        /// length-taking overload with their full first-dimension length.
        /// </summary>
        public static double[] GetXAxis(Object data)
        {
            if (GetLanroniaType(data) == Formats.Spectrum) return GetXAxis((DSPECTRUM)data);
            if (!(data is Array)) return null;
            return GetXAxis(data, ((Array)data).GetLength(0));
        }

        /// <summary>
        /// The axis is linear: x[i] = start + i * incr. With start 100, incr 0.5 and length 4 the
        /// result is 100, 100.5, 101, 101.5.
        /// </summary>
        public static double[] GetXAxis(DSPECTRUM data)
        {
            double start = data.GetPrimaryFloat();
            double incr = data.GetSecondaryFloat();
            int len = data.GetLength();
            double[] xaxis = new double[len];
            for (int ix = 0; ix < len; ix++)
            {
                xaxis[ix] = start + ix * incr;
            }
            return xaxis;
        }

        /// <summary>
        /// Builds an X axis from an array. len is clamped to the first-dimension length tlen: with
        /// tlen 10, a len of 0 or 20 becomes 10 and a len of 4 stays 4. A double[] whose length
        /// equals len is returned as the same instance, so writes to the result change the source.
        /// Element types missing from the list below produce a zero-filled array of len.
        /// </summary>
        public static double[] GetXAxis(Object data, int len)
        {
            int tlen;
            if (GetLanroniaType(data) == Formats.Spectrum)
            {
                return GetXAxis((DSPECTRUM)data);
            }
            if (!(data is Array)) return null;
            // Formats that Formats.IsSimpleString accepts have no numeric axis and give null.
            if (Formats.IsSimpleString(GetLanroniaFormat(data))) return null;
            tlen = ((Array)data).GetLength(0);
            if (len < 1 || len > tlen) len = tlen;
            if (data is double[])
            {
                double[] res = (double[])data;
                if (res.Length == len) return res;
                double[] end = new double[len];
                // Only the first len values are copied when the caller asks for fewer than the
                // array holds.
                Array.Copy(res, end, len);
                return end;
            }
            else
            {
                var temp = new double[len];
                // For compound elements the X value is the second or integer member. INTINT uses
                // i2val, FLTINT ival, FLTFLT f2val and DBLDBL d2val. INTFLTINT and FLTINTINT use
                // i1val, FLTFLTINT f2val, and INTINTINT and INTINTINTINT i2val. The NAMExxI types
                // use ival, NAME16II i2val, NAME16FI ival, the DBLDBL name types d2val, and
                // DUSTRING its secondary float. Integer values widen exactly to double.
                if (data is float[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((float[])data == null) ? 0 : ((float[])data)[I];
                else if (data is short[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((short[])data)[I];
                else if (data is int[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((int[])data)[I];
                else if (data is long[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((long[])data)[I];

                else if (data is INTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINT[])data == null) ? 0 : ((INTINT[])data)[I].i2val;
                else if (data is FLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTINT[])data == null) ? 0 : ((FLTINT[])data)[I].ival;
                else if (data is FLTFLT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTFLT[])data == null) ? 0 : ((FLTFLT[])data)[I].f2val;
                else if (data is DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DBLDBL[])data == null) ? 0 : ((DBLDBL[])data)[I].d2val;

                else if (data is INTFLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTFLTINT[])data == null) ? 0 : ((INTFLTINT[])data)[I].i1val;
                else if (data is FLTFLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTFLTINT[])data == null) ? 0 : ((FLTFLTINT[])data)[I].f2val;
                else if (data is FLTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTINTINT[])data == null) ? 0 : ((FLTINTINT[])data)[I].i1val;

                else if (data is INTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINTINT[])data == null) ? 0 : ((INTINTINT[])data)[I].i2val;
                else if (data is INTINTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINTINTINT[])data == null) ? 0 : ((INTINTINTINT[])data)[I].i2val;

                else if (data is NAME8I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME8I[])data == null) ? 0 : ((NAME8I[])data)[I].ival;
                else if (data is NAME16I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16I[])data == null) ? 0 : ((NAME16I[])data)[I].ival;
                else if (data is NAME32I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32I[])data == null) ? 0 : ((NAME32I[])data)[I].ival;
                else if (data is NAME48I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME48I[])data == null) ? 0 : ((NAME48I[])data)[I].ival;
                else if (data is NAME64I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64I[])data == null) ? 0 : ((NAME64I[])data)[I].ival;
                else if (data is NAME16II[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16II[])data == null) ? 0 : ((NAME16II[])data)[I].i2val;
                else if (data is NAME16FI[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16FI[])data == null) ? 0 : ((NAME16FI[])data)[I].ival;

                else if (data is NAME16DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16DBLDBL[])data == null) ? 0 : ((NAME16DBLDBL[])data)[I].d2val;
                else if (data is NAME32DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32DBLDBL[])data == null) ? 0 : ((NAME32DBLDBL[])data)[I].d2val;
                else if (data is NAME64DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64DBLDBL[])data == null) ? 0 : ((NAME64DBLDBL[])data)[I].d2val;
                else if (data is DUSTRING[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DUSTRING[])data == null) ? 0 : ((DUSTRING[])data)[I].GetSecondaryFloat();
                // Element types with no branch, such as byte[], bool[] or DBLDBLDBL[], reach here
                // with every entry still 0.
                return temp;
            }
        }

        /// <summary>
        /// Spectrum and GSpectrum objects use their own float data. Other non-arrays give null, and
        /// arrays use their full length. The type is classified twice when the first test fails.
        /// </summary>
        public static double[] GetYAxis(Object data)
        {
            if (GetLanroniaType(data) == Formats.Spectrum)
            {
                return GetYAxis((DSPECTRUM)data);
            }

            if (GetLanroniaType(data) == Formats.GSpectrum)
            {
                return GetYAxis((DGSPECTRUM)data);
            }
            if (!(data is Array)) return null;
            return GetYAxis(data, ((Array)data).GetLength(0));
        }

        /// <summary>
        /// Widens the spectrum's floats to doubles. The loop stops at the shorter of GetLength and
        /// the float array. With a length of 5 and only 3 floats, the last two results stay 0.
        /// </summary>
        public static double[] GetYAxis(DSPECTRUM data)
        {
            double[] yaxis;
            int len = data.GetLength();
            yaxis = new double[len];
            float[] spec = data.GetSpectrum();
            for (int ix = 0; ix < len && ix < spec.Length; ix++)
            {
                yaxis[ix] = spec[ix];
            }
            return yaxis;
        }

        /// <summary>
        /// Works like the DSPECTRUM overload: GetLength sets the result size, and the spectrum
        /// floats fill as many slots as they cover.
        /// </summary>
        public static double[] GetYAxis(DGSPECTRUM data)
        {
            double[] yaxis;
            int len = data.GetLength();
            yaxis = new double[len];
            float[] spec = data.GetSpectrum();
            for (int ix = 0; ix < len && ix < spec.Length; ix++)
            {
                yaxis[ix] = spec[ix];
            }
            return yaxis;
        }

        /// <summary>
        /// Builds the Y axis, which is the counterpart of GetXAxis: it takes the first or float
        /// member where GetXAxis takes the second or integer one. For a FLTINT with fval 2.5 and
        /// ival 7, X is 7 and Y is 2.5. Spectra ignore len and return their full axis. Null data
        /// gives null, and len is clamped to the array length as in GetXAxis.
        /// </summary>
        public static double[] GetYAxis(Object data, int len)
        {
            int tlen;
            if (data == null) return null;
            if (data is DSPECTRUM || data is DGSPECTRUM) return GetYAxis(data);
            if (!(data is Array)) return null;
            if (Formats.IsSimpleString(GetLanroniaFormat(data))) return null;
            if (data is double[])
            {
                double[] res = (double[])data;
                tlen = ((Array)data).GetLength(0);
                if (len < 1 || len > tlen) len = tlen;
                // As in GetXAxis, a double[] of exactly len elements is returned without a copy.
                if (res.Length == len) return res;
                double[] end = new double[len];
                Array.Copy(res, end, len);
                return end;
            }
            else
            {
                tlen = ((Array)data).GetLength(0);
                if (len < 1 || len > tlen) len = tlen;
                double[] temp = new double[len];
                // Y members: INTINT i1val, FLTINT fval, FLTFLT f1val, DBLDBL d1val, INTFLTINT
                // fval, FLTFLTINT f1val, FLTINTINT fval, and i1val for INTINTINT and INTINTINTINT.
                // NAME16I, NAME32I and NAME64I give ival, so X equals Y for them. NAME16II gives
                // i1val, NAME16FI fval, the DBLDBL name types d1val, NAME64DBL dval, and DUSTRING
                // its primary float.
                if (data is float[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((float[])data == null) ? 0 : ((float[])data)[I];
                else if (data is short[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((short[])data)[I];
                else if (data is int[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((int[])data)[I];
                else if (data is long[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((long[])data)[I];

                else if (data is INTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINT[])data == null) ? 0 : ((INTINT[])data)[I].i1val;
                else if (data is FLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTINT[])data == null) ? (float)0 : ((FLTINT[])data)[I].fval;
                else if (data is FLTFLT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTFLT[])data == null) ? (float)0 : ((FLTFLT[])data)[I].f1val;
                else if (data is DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DBLDBL[])data == null) ? 0 : ((DBLDBL[])data)[I].d1val;

                else if (data is INTFLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTFLTINT[])data == null) ? (float)0 : ((INTFLTINT[])data)[I].fval;
                else if (data is FLTFLTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTFLTINT[])data == null) ? (float)0 : ((FLTFLTINT[])data)[I].f1val;
                else if (data is FLTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((FLTINTINT[])data == null) ? (float)0 : ((FLTINTINT[])data)[I].fval;

                else if (data is INTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINTINT[])data == null) ? 0 : ((INTINTINT[])data)[I].i1val;
                else if (data is INTINTINTINT[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((INTINTINTINT[])data == null) ? 0 : ((INTINTINTINT[])data)[I].i1val;

                else if (data is NAME16I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16I[])data == null) ? 0 : ((NAME16I[])data)[I].ival;
                else if (data is NAME16II[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16II[])data == null) ? 0 : ((NAME16II[])data)[I].i1val;
                else if (data is NAME16FI[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16FI[])data == null) ? (float)0 : ((NAME16FI[])data)[I].fval;
                else if (data is NAME16DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16DBLDBL[])data == null) ? 0 : ((NAME16DBLDBL[])data)[I].d1val;

                else if (data is NAME32I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32I[])data == null) ? 0 : ((NAME32I[])data)[I].ival;
                else if (data is NAME32DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32DBLDBL[])data == null) ? 0 : ((NAME32DBLDBL[])data)[I].d1val;
                else if (data is NAME64DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64DBLDBL[])data == null) ? 0 : ((NAME64DBLDBL[])data)[I].d1val;

                else if (data is NAME64I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64I[])data == null) ? 0 : ((NAME64I[])data)[I].ival;
                else if (data is NAME64DBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64DBL[])data == null) ? 0 : ((NAME64DBL[])data)[I].dval;

                else if (data is DUSTRING[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DUSTRING[])data == null) ? 0 : ((DUSTRING[])data)[I].GetPrimaryFloat();
                // Element types without a branch leave zeros, as in GetXAxis.
                return temp;
            }
        }

        /// <summary>
        /// A non-array returns null before the struct path runs, so a single TTaggedStruct yields
        /// no names here.
        /// </summary>
        public static string[] GetChannelNames(Object data)
        {
            if (!(data is Array)) return null;
            return GetChannelNames(data, ((Array)data).GetLength(0));
        }

        /// <summary>
        /// For structures, native renders the data as text into a buffer of size * 32 chars. The
        /// text is split on '\n' with empty lines dropped, the first and last lines are discarded,
        /// and the text before each line's first ':' becomes a field name. For lines "{", "a : 1",
        /// "b : 2", "}" the result is ["a", "b"]. A line with no ':', or with ':' first, gives "".
        /// </summary>
        public static string[] GetChannelNames(Object data, int len)
        {
            int tlen;
            if (GetLanroniaType(data) == Formats.Struct)
            {
                string name = getStructName(data);
                int size = native.GetStructSize(name);
                if (size > 0)
                {
                    char[] array = new char[size * 32];
                    String[] rsa = null;
                    int index = -1;

                    // A nonzero native result skips the struct result and continues with the
                    // plain-array checks below.
                    if (native.GetStructureAsString(name, GetLanroniaDataPtr(data), array, array.Length) == 0)
                    {

                        rsa = new String(array).Trim('\0').Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        String[] rs = new String[rsa.Length - 2];
                        for (int i = 0; i < rs.Length; i++)
                        {
                            index = rsa[i + 1].IndexOf(':');
                            if (index <= 0) rs[i] = "";
                            else rs[i] = rsa[i + 1].Substring(0, index).Trim();
                        }
                        return rsa = rs;
                    }
                }
            }
            if (!(data is Array)) return null;
            tlen = ((Array)data).GetLength(0);
            if (len < 1 || len > tlen) len = tlen;
            // A string[] is returned as-is, at full length and ignoring len, so the caller shares
            // the array.
            if (data is string[])
            {
                return (string[])data;
            }
            else
            {
                // Name-carrying element types give GetName() per element. Any other element type
                // returns null here, while the axis methods return zeros in the same situation.
                string[] temp = new string[len];
                if (data is NAME8[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME8[])data == null) ? "" : ((NAME8[])data)[I].GetName();
                else if (data is NAME16[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16[])data == null) ? "" : ((NAME16[])data)[I].GetName();
                else if (data is NAME32[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32[])data == null) ? "" : ((NAME32[])data)[I].GetName();
                else if (data is NAME48[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME48[])data == null) ? "" : ((NAME48[])data)[I].GetName();
                else if (data is NAME64[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64[])data == null) ? "" : ((NAME64[])data)[I].GetName();

                else if (data is NAME8I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME8I[])data == null) ? "" : ((NAME8I[])data)[I].GetName();
                else if (data is NAME16I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16I[])data == null) ? "" : ((NAME16I[])data)[I].GetName();
                else if (data is NAME32I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32I[])data == null) ? "" : ((NAME32I[])data)[I].GetName();
                else if (data is NAME48I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME48I[])data == null) ? "" : ((NAME48I[])data)[I].GetName();
                else if (data is NAME64I[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64I[])data == null) ? "" : ((NAME64I[])data)[I].GetName();

                else if (data is NAME16II[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16II[])data == null) ? "" : ((NAME16II[])data)[I].GetName();
                else if (data is NAME16FI[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16FI[])data == null) ? "" : ((NAME16FI[])data)[I].GetName();
                else if (data is NAME16DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME16DBLDBL[])data == null) ? "" : ((NAME16DBLDBL[])data)[I].GetName();
                else if (data is NAME32DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME32DBLDBL[])data == null) ? "" : ((NAME32DBLDBL[])data)[I].GetName();
                else if (data is NAME64DBLDBL[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((NAME64DBLDBL[])data == null) ? "" : ((NAME64DBLDBL[])data)[I].GetName();
                else if (data is DUSTRING[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DUSTRING[])data == null) ? "" : ((DUSTRING[])data)[I].GetName();
                else if (data is DUNAME[])
                    for (int I = 0; I < len; I++)
                        temp[I] = ((DUNAME[])data == null) ? "" : ((DUNAME[])data)[I].GetName();
                else return null;

                return temp;
            }
        }

        /// <summary>
        /// Public access to the native-facing address for data. No tag is passed in.
        /// </summary>
        public static IntPtr GetDataPtr(Object data)
        {
            return GetLanroniaDataPtr(data, null);
        }

        /// <summary>
        /// The tag argument only decides whether the struct-size lookup in GetLanroniaDataPtr is
        /// tried. The size itself always comes from the name resolved from data.
        /// </summary>
        public static IntPtr GetDataPtr(Object data, String tag)
        {
            return GetLanroniaDataPtr(data, tag);
        }

        private static IntPtr GetLanroniaDataPtr(Object data)
        {
            return GetLanroniaDataPtr(data, null);
        }

        /// <summary>
        /// Returns the address native code should use for data. A multi-dimensional array throws.
        /// For non-arrays GetElementType is null, so its type code is Empty. The address of a
        /// primitive array is taken inside a fixed block. GetData and PutData hold a pinned
        /// GCHandle on the array across the native calls that use this address in their LLong and
        /// default branches.
        /// </summary>
        private static IntPtr GetLanroniaDataPtr(Object data, string cname)
        {
            if (data == null) return IntPtr.Zero;
            bool isArray = data is Array;
            if (isArray && ((Array)data).Rank != 1) throw new System.Exception("object is NOT a 1 dimensional array !");
            Type etype = data.GetType().GetElementType();

            switch (Type.GetTypeCode(etype))
            {
                // For an empty primitive array, fixed yields a null pointer, so the result is
                // IntPtr.Zero. Otherwise it is the address of element 0.
                case TypeCode.Boolean: unsafe { fixed (bool* d = (bool[])data) { return new IntPtr(d); } }
                case TypeCode.Byte: unsafe { fixed (byte* d = (byte[])data) { return new IntPtr(d); } }
                case TypeCode.Char: unsafe { fixed (char* d = (char[])data) { return new IntPtr(d); } }
                case TypeCode.Double: unsafe { fixed (double* d = (double[])data) { return new IntPtr(d); } }
                // Only non-arrays arrive here. A lone TTaggedStruct continues in the Object case
                // with its tag, and every other non-array throws.
                case TypeCode.Empty: // maybe a structure that is passed directly
                    if (data is TTaggedStruct)
                    {
                        cname = ((TTaggedStruct)data).GetTag();
                        goto case TypeCode.Object;
                    }
                    else if (data != null && !isArray)
                    {
                        throw new System.Exception("data object argument is NOT an array and is not passed by reference !");
                    }
                    else return IntPtr.Zero;
                case TypeCode.Int16: unsafe { fixed (short* d = (short[])data) { return new IntPtr(d); } }
                case TypeCode.Int32: unsafe { fixed (int* d = (int[])data) { return new IntPtr(d); } }
                case TypeCode.Int64: unsafe { fixed (long* d = (long[])data) { return new IntPtr(d); } }
                case TypeCode.Single: unsafe { fixed (float* d = (float[])data) { return new IntPtr(d); } }

                // a table of string pointers followed by the packed, null-terminated strings
                case TypeCode.String:
                    {
                        String[] sa = (String[])data;
                        // The block comes from the memLst cache, so packing the same String[]
                        // again rewrites the same block. Its size comes from GetSizeOfStringData.
                        IntPtr p = GetIntPtrFromManagedDataObject(sa, GetSizeOfStringData(sa));
                        unsafe
                        {
                            void* vp = p.ToPointer();
                            byte** ptr = (byte**)vp;
                            *ptr = (byte*)((byte**)vp + sa.Length);
                            byte* cptr;

                            for (int ix = 0; ix < sa.Length; ix++)
                            {
                                // Reads the current slot, which holds where this string's text
                                // goes, and moves ptr to the next slot.
                                cptr = (byte*)(*(IntPtr*)(ptr++));
                                char[] cdata;
                                if (sa[ix] != null)
                                {
                                    // The (byte) cast keeps only the low 8 bits of each char. A
                                    // zero byte ends the string, and a second zero is added when
                                    // the char count is even. "abc" therefore takes 4 bytes ("abc"
                                    // + 0), and "ab" also takes 4 ("ab" + 0 + 0), so every string
                                    // ends on an even offset.
                                    cdata = sa[ix].ToCharArray();
                                    for (int ss = 0; ss < cdata.Length; ss++)
                                    {
                                        *cptr++ = (byte)cdata[ss];
                                    }
                                    *cptr++ = 0;
                                    if (cdata.Length % 2 == 0) *cptr++ = 0;
                                }

                                // The next slot gets the address where this string ended. A null
                                // entry writes no bytes, so its slot and the next one hold the
                                // same address. Nothing is written after the last string, which
                                // keeps the writes inside the table.
                                if (ix < sa.Length - 1) *ptr = cptr;
                            }
                        }
                        return p;
                    }
                case TypeCode.UInt16: unsafe { fixed (ushort* d = (ushort[])data) { return new IntPtr(d); } }
                case TypeCode.UInt32: unsafe { fixed (uint* d = (uint[])data) { return new IntPtr(d); } }
                case TypeCode.UInt64: unsafe { fixed (ulong* d = (ulong[])data) { return new IntPtr(d); } }

                // Each known compound element type returns the address of element 0. Indexing [0]
                // on an empty array throws IndexOutOfRangeException before any address is taken.
                case TypeCode.Object:
                    if (data is NAME8[])
                    {
                        unsafe { fixed (NAME8* d = &((NAME8[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME16[])
                    {
                        unsafe { fixed (NAME16* d = &((NAME16[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME32[])
                    {
                        unsafe { fixed (NAME32* d = &((NAME32[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME48[])
                    {
                        unsafe { fixed (NAME48* d = &((NAME48[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME64[])
                    {
                        unsafe { fixed (NAME64* d = &((NAME64[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is FLTINT[])
                    {
                        unsafe { fixed (FLTINT* d = &((FLTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTINT[])
                    {
                        unsafe { fixed (INTINT* d = &((INTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is FLTFLT[])
                    {
                        unsafe { fixed (FLTFLT* d = &((FLTFLT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is DBLDBL[])
                    {
                        unsafe { fixed (DBLDBL* d = &((DBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME8I[])
                    {
                        unsafe { fixed (NAME8I* d = &((NAME8I[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME16I[])
                    {
                        unsafe { fixed (NAME16I* d = &((NAME16I[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME32I[])
                    {
                        unsafe { fixed (NAME32I* d = &((NAME32I[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME48I[])
                    {
                        unsafe { fixed (NAME48I* d = &((NAME48I[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME64I[])
                    {
                        unsafe { fixed (NAME64I* d = &((NAME64I[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME64DBL[])
                    {
                        unsafe { fixed (NAME64DBL* d = &((NAME64DBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME16FI[])
                    {
                        unsafe { fixed (NAME16FI* d = &((NAME16FI[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME16II[])
                    {
                        unsafe { fixed (NAME16II* d = &((NAME16II[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME16DBLDBL[])
                    {
                        unsafe { fixed (NAME16DBLDBL* d = &((NAME16DBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME32DBLDBL[])
                    {
                        unsafe { fixed (NAME32DBLDBL* d = &((NAME32DBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME64DBLDBL[])
                    {
                        unsafe { fixed (NAME64DBLDBL* d = &((NAME64DBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTFLTINT[])
                    {
                        unsafe { fixed (INTFLTINT* d = &((INTFLTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is FLTFLTINT[])
                    {
                        unsafe { fixed (FLTFLTINT* d = &((FLTFLTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is FLTINTINT[])
                    {
                        unsafe { fixed (FLTINTINT* d = &((FLTINTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTINTINT[])
                    {
                        unsafe { fixed (INTINTINT* d = &((INTINTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is DBLDBLDBL[])
                    {
                        unsafe { fixed (DBLDBLDBL* d = &((DBLDBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTINTINTINT[])
                    {
                        unsafe { fixed (INTINTINTINT* d = &((INTINTINTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTFLTFLTFLT[])
                    {
                        unsafe { fixed (INTFLTFLTFLT* d = &((INTFLTFLTFLT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is INTINTFLTFLT[])
                    {
                        unsafe { fixed (INTINTFLTFLT* d = &((INTINTFLTFLT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is FLTINTFLTINT[])
                    {
                        unsafe { fixed (FLTINTFLTINT* d = &((FLTINTFLTINT[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is DWINDOW[])
                    {
                        unsafe { fixed (DWINDOW* d = &((DWINDOW[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is NAME64DBLDBLDBL[])
                    {
                        unsafe { fixed (NAME64DBLDBLDBL* d = &((NAME64DBLDBLDBL[])data)[0]) { return new IntPtr(d); } }
                    }
                    if (data is DUSTRING[])
                    {
                        unsafe { fixed (DUSTRING* d = &((DUSTRING[])data)[0]) { return new IntPtr(d); } }
                    }
                    // For tagged structs, only the first element's struct byte array is exposed. A
                    // null byte array falls through to the size lookup below.
                    if (data is TTaggedStruct[])
                    {
                        byte[] b;
                        if ((b = ((TTaggedStruct[])data)[0].GetStructByteArray()) != null)
                        {
                            unsafe { fixed (byte* ba = b) { return new IntPtr(ba); } }
                        }
                    }
                    // Entered for a lone TTaggedStruct, a caller-given tag, or any array of
                    // value-type elements. The size comes from getStructName(data), not from
                    // cname.
                    if (cname != null || etype.IsValueType)
                    {
                        int size;
                        if ((size = native.GetStructSize(getStructName(data))) > 0)
                        {
                            if (isArray)
                            {
                                // The block size is the struct size times the element count: 5
                                // elements of 24 bytes ask for 120. Because memLst matches by
                                // reference, a later call for the same array gets the first block
                                // whatever size it asks for.
                                return GetIntPtrFromManagedDataObject(data, size * ((Array)data).Length);
                            }
                            return GetIntPtrFromManagedDataObject(data, size);
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Counts every element across all dimensions: int[3,4] gives 12, a non-array gives 1 and
        /// null gives 0.
        /// </summary>
        private UInt32 GetLanroniaArrayLength(Object data)
        {
            if (data == null) return 0;
            if (data is Array)
            {
                Array ar = (Array)data;
                int rank = ar.Rank;
                int res = 1;
                while (--rank >= 0)
                {
                    res *= ar.GetLength(rank);
                }
                return (uint)res;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// After tagged-struct construction this is the byte array, not the caller's struct. After
        /// a DTYPE construction it is the boxed data pointer.
        /// </summary>
        public Object GetDataObject()
        {
            return this.data;
        }

        /// <summary>
        /// Derives the axis from this.data with the static rules, so each call builds it anew.
        /// </summary>
        public double[] GetXAxis()
        {
            return GetXAxis(this.data);
        }

        public double[] GetYAxis()
        {
            return GetYAxis(this.data);
        }

        private static char[] GetCharArray(sbyte[] data)
        {
            if (data == null) return null;
            char[] res = new char[data.Length];
            for (int ix = 0; ix < data.Length; ix++)
            {
                res[ix] = (char)data[ix];
            }
            return res;
        }

        /// <summary>
        /// Null gives "(null)" and a string is returned unchanged. Every array is formatted element
        /// by element and joined with the shared delimiter. Single values go through the format
        /// switch, where each case unboxes to the exact type it names. Formats with no case, or
        /// whose case breaks, give "(unknown)".
        /// </summary>
        public static String GetDataAsString(Object data)
        {
            if (data == null)
                return "(null)";
            if (data is String)
                return (String)data;
            else if (data is Array)
                return String.Join(delimiter, GetDataAsStringArray(data));
            int size;
            byte dtypeFmt = GetLanroniaType(data);
            switch (dtypeFmt)
            {
                case Formats.AChar:
                    if (data is char[])
                    {
                        return new String((char[])data);
                    }
                    else if (data is sbyte[])
                    {
                        return new String(GetCharArray((sbyte[])data));
                    }

                    break;

                case Formats.Bool:
                    break;
                case Formats.UByte:
                    return String.Format("{0}", ((byte)data));
                case Formats.Short:
                    return String.Format("{0}", ((short)data));
                case Formats.UShort:
                    break;
                case Formats.Long:
                    return String.Format("{0}", ((int)data));
                case Formats.ULong:
                    break;
                case Formats.LLong:
                    return String.Format("{0}", ((long)data));
                case Formats.Ulong:
                    break;
                case Formats.Float:
                    return String.Format("{0}", ((float)data));
                case Formats.Double:
                    return String.Format("{0}", ((double)data));
                case Formats.Name8:
                    return ((NAME8)data).ToString();
                case Formats.Name16:
                    return ((NAME16)data).ToString();
                case Formats.Name32:
                    return ((NAME32)data).ToString();
                case Formats.Name48:
                    return ((NAME48)data).ToString();
                case Formats.Name64:
                    return ((NAME64)data).ToString();
                case Formats.IntInt:
                    return (((INTINT)data).ToString());
                case Formats.IntIntInt:
                    return (((INTINTINT)data).ToString());
                case Formats.IntIntIntInt:
                    return (((INTINTINTINT)data).ToString());
                case Formats.FltInt:
                    return (((FLTINT)data).ToString());
                case Formats.FltFlt:
                    return (((FLTFLT)data).ToString());
                case Formats.IntFltFltFlt:
                    return (((INTFLTFLTFLT)data).ToString());
                case Formats.IntFltInt:
                    return (((INTFLTINT)data).ToString());
                case Formats.IntIntFltFlt:
                    return (((INTINTFLTFLT)data).ToString());
                case Formats.DblDbl:
                    return (((DBLDBL)data).ToString());
                case Formats.DblDblDbl:
                    return (((DBLDBLDBL)data).ToString());
                case Formats.FltFltInt:
                    return (((FLTFLTINT)data).ToString());
                case Formats.FltIntFltInt:
                    return (((FLTINTFLTINT)data).ToString());
                case Formats.FltIntInt:
                    return (((FLTINTINT)data).ToString());
                case Formats.Name8Int:
                    return (((NAME8I)data).ToString());
                case Formats.Name16Int:
                    return (((NAME16I)data).ToString());
                case Formats.Name32Int:
                    return (((NAME32I)data).ToString());
                case Formats.Name48Int:
                    return (((NAME48I)data).ToString());
                case Formats.Name64Int:
                    return (((NAME64I)data).ToString());
                case Formats.Name16FltInt:
                    return (((NAME16FI)data).ToString());
                case Formats.Name16IntInt:
                    return (((NAME16II)data).ToString());
                case Formats.Name16DblDbl:
                    return (((NAME16DBLDBL)data).ToString());
                case Formats.Name32DblDbl:
                    return (((NAME32DBLDBL)data).ToString());
                case Formats.Name64DblDbl:
                    return (((NAME64DBLDBL)data).ToString());
                case Formats.Name64DblDblDbl:
                    return (((NAME64DBLDBLDBL)data).ToString());
                case Formats.UStringDUS:
                    return (((DUSTRING)data).ToString());
                case Formats.Name8ExtInt:
                    return (((DUNAME)data).ToString());
                // Native renders the structure as text in a buffer of size * 32 chars, and
                // trailing '\0' padding is trimmed. A failed render or an unknown size leads to
                // "(unknown)".
                case Formats.Struct:

                    char[] tag;
                    String cname = getStructName(data);
                    if ((size = native.GetStructSize(cname)) > 0)
                    {
                        tag = new char[size * 32];
                        if (native.GetStructureAsString(cname, GetLanroniaDataPtr(data), tag, tag.Length) == 0)
                        {
                            return new String(tag).Trim('\0');
                        }
                    }

                    break;
                case Formats.Spectrum:
                    break;
                case Formats.SChar:
                    break;
                case Formats.Name8x3Int:
                    break;
                case Formats.Name8x4Int:
                    break;
                case Formats.Image:
                    break;
                case Formats.Empty:
                    return "(null)";
                case Formats.Undefined:
                    break;
            }
            return "(unknown)";
        }

        /// <summary>
        /// Returns the static delimiter, which is shared by all instances.
        /// </summary>
        public static string GetDelimiter()
        {
            return delimiter;
        }

        /// <summary>
        /// Null restores the single-space default. Any other value, including "", is used as given
        /// for every later join.
        /// </summary>
        public static void SetDelimiter(string value)
        {
            if (value == null) value = " ";
            delimiter = value;
        }

        public static String[] GetDataAsStringArray(Object data)
        {
            return GetDataAsStringArray(data, 0, false);
        }

        public static String[] GetDataAsStringArray(Object data, int precision)
        {
            return GetDataAsStringArray(data, precision, false);
        }

        /// <summary>
        /// Turns native struct text lines into values. The first and last lines are skipped, and
        /// each line keeps the trimmed text after its first ':'. An empty value starts a nested
        /// block: the next two lines are joined, then lines up to "}" are added with ", ". For
        /// "b:", "{", "1", "2", "}" the value becomes "{1, 2}". The result has rsa.Length - 2
        /// slots.
        /// </summary>
        private static String[] getStructAsStringArray(string[] rsa)
        {
            String[] rs = new String[rsa.Length - 2];
            for (int i = 1, j = 0; i < rsa.Length - 1; i++, j++)
            {
                rs[j] = rsa[i].Substring(rsa[i].IndexOf(':') + 1).Trim();
                if (rs[j].Length == 0)
                {
                    i++;
                    rs[j] += rsa[i++] + rsa[i++];
                    while (!rsa[i].Equals("}") && i < rsa.Length - 1)
                        rs[j] += ", " + rsa[i++];
                    rs[j] += rsa[i];
                }
            }
            return rs;
        }

        /// <summary>
        /// When the format classified from data matches tdts, this is the joined string array;
        /// otherwise data.ToString(). After SetAsNullType both sides are Empty and data is null, so
        /// the result is "(null)".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            GetDataFormat();
            if (GetLanroniaType(data) == GetDataFormat())
            {
                String[] ss = GetDataAsStringArray(data, 0, false);
                builder.Append(String.Join(delimiter, ss));
            }
            else
                builder.Append(data.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Turns data into strings, one per element. Non-arrays use GetDataAsString split into
        /// lines; for a structure the lines are reduced to field values as in
        /// getStructAsStringArray. For arrays, precision applies only to float and double.
        /// primaryValueOnly swaps a compound element's full ToString for its first member or its
        /// name. Formats outside the final list give "(format not supported)".
        /// </summary>
        public static String[] GetDataAsStringArray(Object data, int precision, bool primaryValueOnly)
        {
            if (data == null)
                return new String[] { "(null)" };

            byte dtypeFmt = GetLanroniaType(data);

            if (!(data is Array))
            {
                // single element, so for strctures we interpret within here
                String[] res1 = GetDataAsString(data).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (dtypeFmt == Formats.Struct)
                {
                    String[] rs = new String[res1.Length - 2];
                    for (int i = 1, j = 0; i < res1.Length - 1 && j < rs.Length; i++, j++)
                    {
                        rs[j] = res1[i].Substring(res1[i].IndexOf(':') + 1).Trim();
                        if (rs[j].Length == 0)
                        {
                            i++;
                            rs[j] += res1[i++] + res1[i++];
                            // This merge ends at a line ending with "}", while
                            // getStructAsStringArray stops at a line equal to "}".
                            while (!res1[i].EndsWith("}") && i < res1.Length - 1)
                                rs[j] += ", " + res1[i++];
                            rs[j] += res1[i];
                        }
                    }
                    res1 = rs;
                }
                return res1;
            }

            int tlen = ((Array)data).GetLength(0);
            String[] arr = new String[tlen];
            int size;
            // A precision of 0 selects "G6", otherwise "F" plus the precision. 3.14159 becomes
            // "3.14159" with 0 and "3.14" with 2, and 1234567.0 under G6 becomes "1.23457E+06".
            String pfx = precision == 0 ? "G6" : "F" + precision;
            switch (dtypeFmt)
            {
                case Formats.AChar:
                    char[] cdata = null;
                    if (data is char[])
                    {
                        cdata = (char[])data;
                    }
                    if (data is sbyte[])
                    {
                        cdata = GetCharArray((sbyte[])data);
                    }
                    // A char or sbyte array becomes one string, not one per element, with trailing
                    // spaces and '\0' removed.
                    return new String[] { new String(cdata).TrimEnd(' ', '\0') };

                case Formats.Bool:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((bool[])data)[ix].ToString() ?? "";
                    break;

                case Formats.UByte:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((byte[])data)[ix].ToString() ?? "";
                    break;

                case Formats.Short:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((short[])data)[ix].ToString() ?? "";
                    break;

                case Formats.Long:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((int[])data)[ix].ToString() ?? "";
                    break;

                case Formats.LLong:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((long[])data)[ix].ToString() ?? "";
                    break;

                case Formats.Float:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((float[])data)[ix].ToString(pfx);
                    break;

                case Formats.Double:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((double[])data)[ix].ToString(pfx);
                    break;

                case Formats.Name8:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((NAME8[])data)[ix].ToString();
                    break;

                case Formats.Name16:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((NAME16[])data)[ix].ToString();
                    break;

                case Formats.Name32:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((NAME32[])data)[ix].ToString();
                    break;

                case Formats.Name48:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((NAME48[])data)[ix].ToString();
                    break;

                case Formats.Name64:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((NAME64[])data)[ix].ToString();
                    break;

                case Formats.IntInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTINT[])data)[ix].i1val.ToString() : ((INTINT[])data)[ix].ToString();
                    break;

                case Formats.IntIntInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTINTINT[])data)[ix].i1val.ToString() : ((INTINTINT[])data)[ix].ToString();
                    break;

                case Formats.IntIntIntInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTINTINTINT[])data)[ix].i1val.ToString() : ((INTINTINTINT[])data)[ix].ToString();
                    break;

                case Formats.FltInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((FLTINT[])data)[ix].fval.ToString() : ((FLTINT[])data)[ix].ToString();
                    break;

                case Formats.FltFlt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((FLTFLT[])data)[ix].f1val.ToString() : ((FLTFLT[])data)[ix].ToString();
                    break;

                case Formats.IntFltFltFlt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTFLTFLTFLT[])data)[ix].i1val.ToString() : ((INTFLTFLTFLT[])data)[ix].ToString();
                    break;

                // For INTFLTINT the primary value is fval. INTFLTFLTFLT and INTINTFLTFLT use
                // i1val.
                case Formats.IntFltInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTFLTINT[])data)[ix].fval.ToString() : ((INTFLTINT[])data)[ix].ToString();
                    break;

                case Formats.IntIntFltFlt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((INTINTFLTFLT[])data)[ix].i1val.ToString() : ((INTINTFLTFLT[])data)[ix].ToString();
                    break;

                case Formats.DblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((DBLDBL[])data)[ix].d1val.ToString() : ((DBLDBL[])data)[ix].ToString();
                    break;

                case Formats.DblDblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((DBLDBLDBL[])data)[ix].d1val.ToString() : ((DBLDBLDBL[])data)[ix].ToString();
                    break;

                case Formats.FltFltInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((FLTFLTINT[])data)[ix].f1val.ToString() : ((FLTFLTINT[])data)[ix].ToString();
                    break;

                case Formats.FltIntFltInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((FLTINTFLTINT[])data)[ix].f1val.ToString() : ((FLTINTFLTINT[])data)[ix].ToString();
                    break;

                case Formats.FltIntInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((FLTINTINT[])data)[ix].fval.ToString() : ((FLTINTINT[])data)[ix].ToString();
                    break;

                case Formats.Name8Int:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME8I[])data)[ix].GetName() : ((NAME8I[])data)[ix].ToString();
                    break;

                case Formats.Name16Int:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME16I[])data)[ix].GetName() : ((NAME16I[])data)[ix].ToString();
                    break;

                case Formats.Name32Int:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME32I[])data)[ix].GetName() : ((NAME32I[])data)[ix].ToString();
                    break;

                case Formats.Name48Int:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME48I[])data)[ix].GetName() : ((NAME48I[])data)[ix].ToString();
                    break;

                case Formats.Name64Int:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME64I[])data)[ix].GetName() : ((NAME64I[])data)[ix].ToString();
                    break;

                case Formats.Name16FltInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME16FI[])data)[ix].GetName() : ((NAME16FI[])data)[ix].ToString();
                    break;

                case Formats.Name16IntInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME16II[])data)[ix].GetName() : ((NAME16II[])data)[ix].ToString();
                    break;

                case Formats.Name16DblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME16DBLDBL[])data)[ix].GetName() : ((NAME16DBLDBL[])data)[ix].ToString();
                    break;

                case Formats.Name32DblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME32DBLDBL[])data)[ix].GetName() : ((NAME32DBLDBL[])data)[ix].ToString();
                    break;

                case Formats.Name64DblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME64DBLDBL[])data)[ix].GetName() : ((NAME64DBLDBL[])data)[ix].ToString();
                    break;

                case Formats.Name64DblDblDbl:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((NAME64DBLDBLDBL[])data)[ix].GetName() : ((NAME64DBLDBLDBL[])data)[ix].ToString();
                    break;

                case Formats.UStringDUS:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((DUSTRING[])data)[ix].GetName() : ((DUSTRING[])data)[ix].ToString();
                    break;

                case Formats.Name8ExtInt:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = (primaryValueOnly) ? ((DUNAME[])data)[ix].GetName() : ((DUNAME[])data)[ix].ToString();
                    break;

                case Formats.TString:
                    for (int ix = 0; ix < tlen; ix++)
                        arr[ix] = ((String[])data)[ix];
                    break;

                // Structure arrays are rendered by native as text and split into field values, as
                // in the single-value path.
                case Formats.Struct:
                    char[] tag;
                    String cname = getStructName(data);
                    // ret keeps this initial value when the size lookup fails, and Errors.ToString
                    // turns whatever ret holds into the single returned string.
                    int ret = 181;
                    if ((size = native.GetStructSize(cname)) > 0)
                    {
                        tag = new char[size * 32];
                        if ((ret = native.GetStructureAsString(cname, GetLanroniaDataPtr(data), tag, tag.Length)) == 0)
                        {
                            String[] rsa = (new String(tag)).Trim('\0').Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            String[] rs = new String[rsa.Length - 2];
                            // fixup structures with arrays - put brackets on the struct too :-)
                            for (int i = 1, j = 0; i < rsa.Length - 1 && j < rs.Length; i++, j++)
                            {
                                rs[j] = rsa[i].Substring(rsa[i].IndexOf(':') + 1).Trim();
                                // A block is merged only when the value after ':' is empty and the
                                // next line contains "{". An empty value without a following brace
                                // stays "".
                                if (rs[j].Length == 0 && rsa[i + 1].Contains("{"))
                                {
                                    i++;
                                    rs[j] += rsa[i++] + rsa[i++];
                                    while (!rsa[i].EndsWith("}") && i < rsa.Length - 1)
                                        rs[j] += ", " + rsa[i++];
                                    rs[j] += rsa[i];
                                }
                            }
                            rsa = rs;
                            return rsa;
                        }
                    }
                    return new String[] { Errors.ToString(ret) };

                case Formats.Spectrum:
                    break;
                case Formats.SChar:
                    break;
                case Formats.Name8x3Int:
                    break;
                case Formats.Name8x4Int:
                    break;
                case Formats.Image:
                    break;
                case Formats.Empty:
                    return new String[] { "(null)" };
                case Formats.Undefined:
                    break;
                case Formats.CUShort:
                    break;
                case Formats.UShort:
                    break;
                case Formats.ULong:
                    break;
                case Formats.Ulong:
                    break;
                default:
                    return new String[] { "(format not supported)" };
            }

            // Formats that left the switch through break, such as Spectrum, Image or UShort, are
            // not in this list and get the unsupported marker. Every format listed here filled arr
            // in its case.
            if (dtypeFmt == Formats.Bool || dtypeFmt == Formats.UByte || dtypeFmt == Formats.Short ||
                dtypeFmt == Formats.Long || dtypeFmt == Formats.LLong || dtypeFmt == Formats.Float ||
                dtypeFmt == Formats.Double || dtypeFmt == Formats.Name8 || dtypeFmt == Formats.Name16 ||
                dtypeFmt == Formats.Name32 || dtypeFmt == Formats.Name48 || dtypeFmt == Formats.Name64 ||
                dtypeFmt == Formats.IntInt || dtypeFmt == Formats.IntIntInt || dtypeFmt == Formats.IntIntIntInt ||
                dtypeFmt == Formats.FltInt || dtypeFmt == Formats.FltFlt || dtypeFmt == Formats.IntFltFltFlt ||
                dtypeFmt == Formats.IntFltInt || dtypeFmt == Formats.IntIntFltFlt || dtypeFmt == Formats.DblDbl ||
                dtypeFmt == Formats.DblDblDbl || dtypeFmt == Formats.FltFltInt || dtypeFmt == Formats.FltIntFltInt ||
                dtypeFmt == Formats.FltIntInt || dtypeFmt == Formats.Name8Int || dtypeFmt == Formats.Name16Int ||
                dtypeFmt == Formats.Name32Int || dtypeFmt == Formats.Name48Int || dtypeFmt == Formats.Name64Int ||
                dtypeFmt == Formats.Name16FltInt || dtypeFmt == Formats.Name16IntInt || dtypeFmt == Formats.Name16DblDbl ||
                dtypeFmt == Formats.Name32DblDbl || dtypeFmt == Formats.Name64DblDbl || dtypeFmt == Formats.Name64DblDblDbl ||
                dtypeFmt == Formats.UStringDUS || dtypeFmt == Formats.Name8ExtInt || dtypeFmt == Formats.TString)
                return arr;

            return new String[] { "(format not supported)" }; // not a simple transfer format to string
        }

        /// <summary>
        /// Formats this.data with default precision and full compound values.
        /// </summary>
        public String[] GetDataAsStringArray()
        {
            return GetDataAsStringArray(this.data);
        }

        /// <summary>
        /// Goes through the array-only overload, so a non-array this.data gives null.
        /// </summary>
        public String[] GetChannelNames()
        {
            return GetChannelNames(this.data);
        }

        /// <summary>
        /// DTYPE is returned by value, so changes to the result do not reach tdts. The tag array
        /// reference is shared, though.
        /// </summary>
        public DTYPE GetDTYPE()
        {
            return tdts;
        }

        /// <summary>
        /// These overloads return the address of the variable passed by ref, not of a copy. The
        /// scalar constructors store that address in tdts.data.
        /// </summary>
        private IntPtr GetLanroniaDataPtr(ref double data)
        {
            unsafe { fixed (double* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref float data)
        {
            unsafe { fixed (float* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref byte data)
        {
            unsafe { fixed (byte* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref short data)
        {
            unsafe { fixed (short* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref UInt16 data)
        {
            unsafe { fixed (UInt16* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref int data)
        {
            unsafe { fixed (int* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref UInt32 data)
        {
            unsafe { fixed (UInt32* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref long data)
        {
            unsafe { fixed (long* d = &data) { return new IntPtr(d); } }
        }

        private IntPtr GetLanroniaDataPtr(ref UInt64 data)
        {

            unsafe { fixed (UInt64* d = &data) { return new IntPtr(d); } }
        }

        /// <summary>
        /// Describes one double as a single element. The format is 512 + Double, the tag is 16 '\0'
        /// chars, and tdts.data takes the address of the caller's variable. this.data keeps the
        /// value as it was at construction.
        /// </summary>
        public TDataType(ref double data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Double);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref float data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Float);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        /// <summary>
        /// UInt16 shares the Short format with short. The same pairing holds below for UInt32 with
        /// Long and UInt64 with LLong.
        /// </summary>
        public TDataType(ref UInt16 data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Short);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref short data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Short);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref UInt32 data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Long);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref int data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.Long);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref UInt64 data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.LLong);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        public TDataType(ref long data)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            this.isByRef = true;
            tdts.dFormat = (short)(512 + Formats.LLong);
            tdts.dArrayLength = 1;
            tdts.data = GetLanroniaDataPtr(ref data);
            tdts.dTag = new char[16];
        }

        /// <summary>
        /// Shared setup for the compound scalar constructors. The boxed value is pinned and the
        /// format is set to 512 + fmt with length 1. tdts.data is the cached memLst block of siz
        /// bytes, keyed by the boxed object the caller passed.
        /// </summary>
        private void AssignCompoundDataType(Object data, byte fmt, int siz)
        {
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            this.data = data;
            tdts.dFormat = (short)(512 + fmt);
            tdts.dArrayLength = 1;
            tdts.data = TDataType.GetIntPtrFromManagedDataObject(data, siz);
            tdts.dTag = new char[16];
        }

        /// <summary>
        /// Each compound constructor passes its own byte count for the cached block, for example 64
        /// for NAME64, 8 for FLTINT and 96 for DUSTRING.
        /// </summary>
        public TDataType(ref NAME64 data) { AssignCompoundDataType(data, Formats.Name64, 64); }

        public TDataType(ref NAME32 data) { AssignCompoundDataType(data, Formats.Name32, 32); }

        public TDataType(ref NAME16 data) { AssignCompoundDataType(data, Formats.Name16, 16); }

        public TDataType(ref NAME8 data) { AssignCompoundDataType(data, Formats.Name8, 8); }

        public TDataType(ref FLTINT data) { AssignCompoundDataType(data, Formats.FltInt, 8); }

        public TDataType(ref INTINT data) { AssignCompoundDataType(data, Formats.IntInt, 8); }

        public TDataType(ref FLTFLT data) { AssignCompoundDataType(data, Formats.FltFlt, 8); }

        public TDataType(ref DBLDBL data) { AssignCompoundDataType(data, Formats.DblDbl, 16); }

        public TDataType(ref NAME64I data) { AssignCompoundDataType(data, Formats.Name64Int, 68); }

        public TDataType(ref NAME64DBL data) { AssignCompoundDataType(data, Formats.Name64Dbl, 72); }

        public TDataType(ref NAME32I data) { AssignCompoundDataType(data, Formats.Name32Int, 36); }

        public TDataType(ref NAME16I data) { AssignCompoundDataType(data, Formats.Name16Int, 20); }

        public TDataType(ref NAME16FI data) { AssignCompoundDataType(data, Formats.Name16FltInt, 24); }

        public TDataType(ref NAME64DBLDBL data) { AssignCompoundDataType(data, Formats.Name64DblDbl, 80); }

        public TDataType(ref NAME32DBLDBL data) { AssignCompoundDataType(data, Formats.Name32DblDbl, 48); }

        public TDataType(ref INTFLTINT data) { AssignCompoundDataType(data, Formats.IntFltInt, 12); }

        public TDataType(ref FLTFLTINT data) { AssignCompoundDataType(data, Formats.FltFltInt, 12); }

        public TDataType(ref FLTINTINT data) { AssignCompoundDataType(data, Formats.FltIntInt, 12); }

        public TDataType(ref INTINTINTINT data) { AssignCompoundDataType(data, Formats.IntIntIntInt, 16); }

        public TDataType(ref DUSTRING data) { AssignCompoundDataType(data, Formats.UStringDUS, 96); }

        /// <summary>
        /// Wraps an image given as an array holding a single DIMAGE object.
        /// </summary>
        /// <param name="data">An array of 1 DIMAGE object</param>
        public TDataType(DIMAGE[] data)
        {
            // A null array yields the empty descriptor, with no pin and a zero pointer.
            if (data == null)
            {
                this.SetAsNullType();
                return;
            }
            if (data.Length != 1) { throw new System.Exception("type DIMAGE must be passed as an array of 1 object"); }
            // The header's marshalled size sets the size of the cached unmanaged block that stands
            // behind tdts.data.
            int size = Marshal.SizeOf(data[0].header);
            gchData = GCHandle.Alloc(data[0].header, GCHandleType.Pinned);
            this.data = data;
            image = data[0];
            tdts.data = TDataType.GetIntPtrFromManagedDataObject(data[0].header, size);
            // The header is copied into the cached block. Passing true asks the marshaller to
            // release any substructures already at the destination before writing.
            Marshal.StructureToPtr(data[0].header, tdts.data, true);
            gchRef = data[0].header;
            // The element count is the header's frameBufferSize, not 1. tdts.dTag is not set on
            // this path.
            tdts.dArrayLength = data[0].header.frameBufferSize;
            tdts.dFormat = 512 + Formats.Image;
        }

        /// <summary>
        /// Same setup as the array overload, for a single DIMAGE. this.data holds the DIMAGE
        /// itself, so GetData's Image branch stores the refreshed image through PutData.
        /// </summary>
        public TDataType(ref DIMAGE data)
        {
            int size = Marshal.SizeOf(data.header);
            gchData = GCHandle.Alloc(data.header, GCHandleType.Pinned);
            this.data = data;
            image = data;
            tdts.data = TDataType.GetIntPtrFromManagedDataObject(data.header, size);
            Marshal.StructureToPtr(data.header, tdts.data, true);
            gchRef = data.header;
            tdts.dArrayLength = data.header.frameBufferSize;
            tdts.dFormat = 512 + Formats.Image;
        }

        /// <summary>
        /// Returns the converted buffer (int[], sbyte[] or struct bytes) that native actually read
        /// or wrote, or null when no conversion was made.
        /// </summary>
        public Object GetIopDataObject() { return this.gchDataObject; }
        public Object GetReferencedDataObject() { return this.gchRef; }

        /// <summary>
        /// Empty format, zero length, a zero pointer and a blank tag; nothing is pinned.
        /// </summary>
        private void SetAsNullType()
        {
            tdts.dFormat = (short)(512 + Formats.Empty);
            tdts.dArrayLength = 0;
            tdts.data = IntPtr.Zero;
            tdts.dTag = new char[16];
        }

        /// <summary>
        /// Every caller receives the same shared instance, so changing its tag or stamps affects
        /// all holders.
        /// </summary>
        public static TDataType empty() { return dtNull; }
        private static TDataType dtNull = new TDataType((DIMAGE[])null);

        /// <summary>
        /// Marshals the image header into its cached block and points tdts at it. The handle is
        /// allocated only if none is held yet, and the length is the header's frameBufferSize.
        /// </summary>
        private void setImageType(DIMAGE img)
        {
            int size = Marshal.SizeOf(img.header);
            if (gchData == null || !gchData.IsAllocated) gchData = GCHandle.Alloc(img.header, GCHandleType.Pinned);
            image = img;
            tdts.data = TDataType.GetIntPtrFromManagedDataObject(img.header, size);
            Marshal.StructureToPtr(img.header, tdts.data, true);
            gchRef = img.header;
            tdts.dArrayLength = img.header.frameBufferSize;
            tdts.dFormat = 512 + Formats.Image;
        }

        /// <summary>
        /// Checks run in order: null, images, unclassifiable data, untagged structs (which are
        /// rewrapped), tagged structs, string arrays, bool and char arrays, spectra, MDA, then
        /// generic arrays. Each special case sets its own pointer and returns early. The element
        /// count comes from GetLanroniaArrayLength unless a branch replaces it.
        /// </summary>
        public TDataType(Object data)
        {
            if (data == null)
            {
                this.SetAsNullType();
                return;
            }

            if (data is DIMAGE[])
            {
                if (((DIMAGE[])data).Length != 1) { throw new System.Exception("type DIMAGE must be passed as an array of 1 object"); }
                setImageType(((DIMAGE[])data)[0]);
                this.data = data;
                return;
            }

            if (data is DIMAGE)
            {
                setImageType((DIMAGE)data);
                this.data = data;
                return;
            }

            byte t = GetLanroniaType(data);
            if (t == Formats.Empty)
            {
                this.SetAsNullType();
                return;
            }

            tdts.dFormat = (short)(512 + t);
            tdts.dArrayLength = GetLanroniaArrayLength(data);
            // Untagged structs are wrapped first. A single value becomes a one-element array, and
            // each element becomes a TTaggedStruct. The original array is kept so GetData can
            // write results back into it.
            if (t == Formats.Struct && !(data is TTaggedStruct[]))
            {
                if (!(data is Array))
                {
                    Array d = Array.CreateInstance(data.GetType(), 1);
                    d.SetValue(data, 0);
                    data = d;
                }
                this.structArrayObj = data;
                // The count comes from dArrayLength, computed before wrapping, so a single struct
                // gives 1 and an array gives its element count.
                TTaggedStruct[] av = new TTaggedStruct[(int)tdts.dArrayLength];
                for (int ix = 0; ix < av.Length; ix++)
                {
                    av[ix] = new TTaggedStruct(((Array)data).GetValue(ix));
                }
                data = av;
            }

            // Only element 0's struct byte array is pinned and pointed to, and the tag is cut to
            // 16 chars. Because this.data becomes that byte array, a later GetData call sees a
            // UByte target and checks tdts.dFormat for Struct first.
            if (data is TTaggedStruct[])
            {
                char[] tag = ((TTaggedStruct[])data)[0].GetTag().ToCharArray();
                byte[] sarray = ((TTaggedStruct[])data)[0].GetStructByteArray();
                if (gchData == null || !gchData.IsAllocated)
                {
                    gchData = GCHandle.Alloc(sarray, GCHandleType.Pinned);
                }
                this.taggedObj = data;
                this.structObj = ((TTaggedStruct[])data)[0].GetStructObject();
                this.data = sarray;
                this.gchRef = sarray; // this is what we should really hang on to .. eventually
                tdts.data = gchData.AddrOfPinnedObject();
                tdts.dTag = new char[16];
                Array.Copy(tag, tdts.dTag, Math.Min(tag.Length, 16));
                return;
            }

            // Strings are packed into a cached unmanaged block and no GCHandle is used. tdts.dTag
            // is left unset on this path.
            if (data is String[])
            {
                // setup our special memory management for these types of objects
                tdts.data = TDataType.GetIntPtrFromManagedDataObject(data, GetSizeOfStringData((String[])data));
                this.gchRef = data;
                this.data = data;
                return;
            }
            // Each bool becomes 1 or 0 in a new int[], so {true, false, true} becomes {1, 0, 1}.
            // Native reads and writes the int[], this.data stays the bool[], and the converted
            // values are reachable through GetIopDataObject.
            if (data is bool[])
            {
                int[] intData = new int[tdts.dArrayLength];
                for (int ix = 0; ix < tdts.dArrayLength; ix++)
                {
                    intData[ix] = ((bool[])data)[ix] ? 1 : 0;
                }
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(intData, GCHandleType.Pinned);
                gchDataObject = intData;
                tdts.data = gchData.AddrOfPinnedObject();
                gchRef = data; // this is what we should really hang on to .. eventually
                this.data = data;
                return;
            }
            // Each char is cut to a signed byte: 'A' (65) stays 65, while 233 becomes -23. As with
            // bool, native sees the copy and this.data keeps the original.
            if (data is char[])
            {
                sbyte[] data2 = new sbyte[tdts.dArrayLength];
                for (int ix = 0; ix < tdts.dArrayLength; ix++)
                {
                    data2[ix] = (sbyte)((char[])data)[ix];
                }
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(data2, GCHandleType.Pinned);
                gchDataObject = data2;
                tdts.data = gchData.AddrOfPinnedObject();
                gchRef = data; // this is what we should really hang on to .. eventually
                this.data = data;
                return;
            }
            // The spectrum is serialized with ToByteArray and the bytes are pinned. Later reads
            // unpack them through ToStruct in GetData.
            if (TDataType.GetLanroniaType(data) == Formats.Spectrum)
            {
                DSPECTRUM dspec = (DSPECTRUM)data;
                byte[] specData = dspec.ToByteArray();
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(specData, GCHandleType.Pinned);
                this.data = data;
                gchRef = specData;
                tdts.data = gchData.AddrOfPinnedObject();
                // For spectra the element count comes from the spectrum's own length, not from
                // GetLanroniaArrayLength.
                tdts.dArrayLength = (uint)dspec.GetLength();
                return;
            }
            if (TDataType.GetLanroniaType(data) == Formats.GSpectrum)
            {
                DGSPECTRUM dspec = (DGSPECTRUM)data;
                byte[] specData = dspec.ToByteArray();
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(specData, GCHandleType.Pinned);
                this.data = data;
                gchRef = specData;
                tdts.data = gchData.AddrOfPinnedObject();
                tdts.dArrayLength = (uint)dspec.GetLength();
                return;
            }
            // MDA data is serialized the same way. The tag is the name of the first entry in
            // mda.fmt, cut to 16 chars.
            if (TDataType.GetLanroniaType(data) == Formats.MDA)
            {
                DMDA mda = (DMDA)data;
                byte[] xbytes = mda.ToByteArray();
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(xbytes, GCHandleType.Pinned);
                this.data = data;
                gchRef = xbytes;
                tdts.data = gchData.AddrOfPinnedObject();
                tdts.dArrayLength = (uint)mda.GetLength();
                tdts.dTag = new char[16];
                char[] tag = Formats.ToString(mda.fmt[0]).ToCharArray();
                Array.Copy(tag, tdts.dTag, Math.Min(tag.Length, 16));
                return;
            }
            // Any remaining array is pinned in place and native works on the caller's memory
            // directly. A non-array reaching this point goes to GetLanroniaDataPtr, which throws
            // for anything other than a TTaggedStruct.
            if (data is Array)
            {
                gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
                tdts.data = gchData.AddrOfPinnedObject();
            }
            else
            {
                tdts.data = GetLanroniaDataPtr(data);
            }

            tdts.dTag = new Char[16];
            // Copies up to 16 chars of the structure name into the tag and keeps a reference to
            // the data.
            if (t == Formats.Struct)
            {
                System.Type type = data.GetType();
                String cname = getStructName(data);
                if (cname == null) return;    // unsupported structtype()
                char[] tag = cname.ToCharArray();
                for (int ix = 0; ix < tag.Length && ix < 16; ix++)
                {
                    tdts.dTag[ix] = tag[ix];
                }
                this.gchRef = data;    // we dont want this to go away
            }
            else
            {
                // Pins data only if no handle exists yet, so an array pinned above is not pinned a
                // second time.
                if (gchData == null || !gchData.IsAllocated)
                    gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            }
            this.data = data;
        }

        /// <summary>
        /// Sizes the string block: 128 bytes plus one pointer, then per string 128 bytes plus one
        /// pointer, plus the string's length when it exceeds 128. With 8-byte pointers, {"abc", a
        /// 200-char string} gives 136 + 136 + 336 = 608 bytes.
        /// </summary>
        private static int GetSizeOfStringData(String[] strArray)
        {
            int size = 128 + System.IntPtr.Size; // size of array plus first length of 128
            for (int ix = 0; strArray != null && ix < strArray.Length; ix++)
            {
                size += 128; // define NClib to 128 chars
                if (strArray[ix] != null && strArray[ix].Length > 128)
                    size += strArray[ix].Length;
                size += System.IntPtr.Size;
            }
            return size;
        }

        /// <summary>
        /// Process-wide flag so the native boolean setting is sent once. Only the constructors that
        /// call initTDataType trigger it.
        /// </summary>
        private static bool initDone = false;

        /// <summary>
        /// The check and the set are not locked. The setting is sent before that constructor's
        /// first native call.
        /// </summary>
        private static void initTDataType()
        {
            if (initDone) return; // if we initialize the class more than once, we can secure singleton on the init
            initDone = true;
            native.SetMarshallBooleanAsByte(1); // set this as default for now ..
        }

        /// <summary>
        /// Empty constructor is not for direct public use. Use only for sub-classing.
        /// </summary>
        public TDataType()
        {
            SetAsNullType();
        }

        /// <summary>
        /// Array form of the Object constructor, with some differences. bool[] is pinned as-is,
        /// with no int conversion. A struct array that is not tagged gets its pointer from
        /// GetLanroniaDataPtr, which returns a cached block sized from native. char[] is converted
        /// to sbyte[]. Other arrays are pinned directly.
        /// </summary>
        public TDataType(Array data)
        {
            initTDataType();
            if (data == null)
            {
                SetAsNullType();
                return;
            }

            int t = GetLanroniaType(data);
            if (t == Formats.Empty)
            {
                SetAsNullType();
                return;
            }

            tdts.dFormat = (short)(512 + t);
            tdts.dArrayLength = GetLanroniaArrayLength(data);
            tdts.dTag = new Char[16];
            if (t == Formats.Struct)
            {
                if (data is TTaggedStruct[])
                {
                    // A read puts a new TTaggedStruct in place, so the buffer is pinned and held here.
                    gchDataObject = ((TTaggedStruct[])data)[0].GetStructByteArray();
                    gchData = GCHandle.Alloc(gchDataObject, GCHandleType.Pinned);
                    tdts.data = gchData.AddrOfPinnedObject();
                }
                else
                    tdts.data = GetLanroniaDataPtr(data);
                System.Type type = data.GetType();
                String cname = getStructName(data);
                if (cname == null) return;  // unsupported structtype()
                char[] tag = cname.ToCharArray();
                for (int ix = 0; ix < tag.Length && ix < 16; ix++)
                {
                    tdts.dTag[ix] = tag[ix];
                }
                this.gchRef = data; // hang on to the data object. 
            }
            else if (t == Formats.TString)
            {
                // String arrays are packed into a cached block, and gchRef keeps the array alive,
                // as in TDataType(Object).
                tdts.data = GetIntPtrFromManagedDataObject(data, GetSizeOfStringData((String[])(Object)data));
                this.gchRef = data; // hang on to the data object. 
            }
            else if (data is char[])
            {
                // Chars travel as single bytes, as in TDataType(Object).
                sbyte[] data2 = Array.ConvertAll((char[])data, c => (sbyte)c);
                gchData = GCHandle.Alloc(data2, GCHandleType.Pinned);
                gchDataObject = data2;
                tdts.data = gchData.AddrOfPinnedObject();
                gchRef = data;
            }
            else
            {
                gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
                tdts.data = gchData.AddrOfPinnedObject();
            }


            this.data = data;
        }

        /// <summary>
        /// Describes a slice of a one-dimensional array. The offset must be below the length, or
        /// the constructor throws. The base pointer, offset, format, requested length and tag go to
        /// native.AssignDataToDTYPE, which fills tdts. A struct array gets a 16-char tag padded
        /// with '\0', so "ADS" is followed by 13 nulls.
        /// </summary>
        public TDataType(Array data, int offset, int length)
        {
            initTDataType();
            if (data == null)
            {
                SetAsNullType();
                return;
            }

            int t = GetLanroniaType(data);
            if (t == Formats.Empty)
            {
                SetAsNullType();
                return;
            }

            // Any rank above 1 throws, despite the wording of the message.
            if (data.Rank > 1) { throw new System.Exception("arrays with more than 2 dimensions not supported with this call!"); }

            if (offset >= data.GetLength(0)) { throw new System.Exception("offset is larger than the length !"); }

            IntPtr dPtr = IntPtr.Zero;
            if (t == Formats.TString)
            {
                // setup our special memory management for these types of objects
                dPtr = GetIntPtrFromManagedDataObject(data, GetSizeOfStringData((String[])(Object)data));
                this.gchRef = data;
            }
            else
            {
                gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
                dPtr = gchData.AddrOfPinnedObject();
            }


            int dFormat = 512 + t;

            String tag = "";
            char[] ctag = new char[16];
            if (t == Formats.Struct)
            {
                System.Type type = data.GetType();
                String cname = getStructName(data);
                if (cname == null) return;  // unsupported structtype()
                char[] tags = cname.ToCharArray();
                for (int ix = 0; ix < tags.Length && ix < 16; ix++)
                {
                    ctag[ix] = tags[ix];
                }
                this.gchRef = data; // hang on to the data object. 
                tag = new String(ctag);
            }

            native.AssignDataToDTYPE(ref tdts, dPtr, offset, dFormat, length, tag);
            this.data = data;
        }

        /// <summary>
        /// Describes part of a row of an array of rank 1 or 2. Non-primitive formats allow only row
        /// 0 and offset 0. length is capped at the row length, and the element count at the smaller
        /// of all elements and length. For int[3,5], row 1 and length 10, length becomes 5 and
        /// dArrayLength 5. tdts.data always points at the array start.
        /// </summary>
        private TDataType(Array data, int row, int offset, int length)
        {
            initTDataType();
            if (data == null)
            {
                SetAsNullType();
                return;
            }

            int t = GetLanroniaType(data);
            if (t == Formats.Empty)
            {
                SetAsNullType();
                return;
            }

            if (!Formats.IsPrimitive(t))
            {
                if (row != 0 || offset != 0)
                    throw new System.Exception("Cannot parse a non-primitive data type !");
            }

            if (data.Rank > 2) { throw new System.Exception("arrays with more than 2 dimensions not supported!"); }
            // GetLength throws when row is not below Rank.
            int rowLen = data.GetLength(row);
            if (row >= data.Rank) row = data.Rank - 1;
            if (length > rowLen) length = rowLen;
            // With length already capped, an offset equal to or past it throws.
            if (offset >= length) { throw new System.Exception("offset is larger than the row length !"); }

            tdts.dFormat = (short)(512 + t);
            tdts.dArrayLength = GetLanroniaArrayLength(data);
            if (length < tdts.dArrayLength) tdts.dArrayLength = (UInt32)length;
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            tdts.data = gchData.AddrOfPinnedObject();
            tdts.dTag = new Char[16];
            if (t == Formats.Struct)
            {
                System.Type type = data.GetType();
                String cname = getStructName(data);
                if (cname == null) return;  // unsupported structtype()
                char[] tag = cname.ToCharArray();
                for (int ix = 0; ix < tag.Length && ix < 16; ix++)
                {
                    tdts.dTag[ix] = tag[ix];
                }
                this.gchRef = data; // hang on to the data object. 
            }
            this.data = data;
        }

        /// <summary>
        /// Copies the descriptor's fields, with the tag cut to 16 chars. The data pointer is
        /// shared, not copied, and nothing is pinned. this.data holds the boxed pointer, so the
        /// static formatters see an IntPtr rather than values.
        /// </summary>
        public TDataType(DTYPE dt)
        {
            initTDataType();
            tdts.dFormat = dt.dFormat;
            tdts.dArrayLength = dt.dArrayLength;
            tdts.dStamp = dt.dStamp;
            tdts.dTimeStamp = dt.dTimeStamp;
            tdts.sysStamp = dt.sysStamp;
            tdts.dTag = new Char[16];
            if (dt.dTag != null)
            {
                int len = 16; // only 16 bytes
                if (dt.dTag.Length < len) len = dt.dTag.Length;
                Array.Copy(dt.dTag, tdts.dTag, len);
            }
            tdts.data = dt.data;
            data = dt.data;
        }


        /// <summary>
        /// Works like the single-argument form, but also keeps dobj in gchRef when the source tag
        /// is not null. PutData() can then resend that object.
        /// </summary>
        public TDataType(DTYPE dt, Object dobj)
        {
            initTDataType();
            tdts.dFormat = dt.dFormat;
            tdts.dArrayLength = dt.dArrayLength;
            tdts.dStamp = dt.dStamp;
            tdts.dTimeStamp = dt.dTimeStamp;
            tdts.sysStamp = dt.sysStamp;
            tdts.dTag = new Char[16];
            if (dt.dTag != null)
            {
                int len = 16; // only 16 bytes
                if (dt.dTag.Length < len) len = dt.dTag.Length;
                Array.Copy(dt.dTag, tdts.dTag, len);
                this.gchRef = dobj;
            }
            tdts.data = dt.data;
            data = dt.data;
        }

        /// <summary>
        /// Allocates a zeroed byte buffer of dataSize times the format's byte size; 10 elements of
        /// a 4-byte format give 40 bytes. The buffer is pinned and becomes tdts.data. The tag is
        /// cut to 16 chars.
        /// </summary>
        public TDataType(int dataSize, byte dataFmt, String dataTag)
        {
            initTDataType();
            tdts.dFormat = (short)(512 + dataFmt);
            tdts.dArrayLength = (uint)dataSize;
            tdts.dTag = new Char[16];
            if (dataTag != null)
            {
                int len = 16; // only 16 bytes
                if (dataTag.Length < len) len = dataTag.Length;
                Array.Copy(dataTag.ToCharArray(), tdts.dTag, len);
            }
            data = new byte[dataSize * Formats.GetSizeInBytes(dataFmt)];
            gchData = GCHandle.Alloc(data, GCHandleType.Pinned);
            tdts.data = GetLanroniaDataPtr(data);
        }

        /// <summary>
        /// Frees the frame or MDA handle held by an image or MDA in this.data, then this instance's
        /// own pinned handle if it is still allocated.
        /// </summary>
        ~TDataType()
        {
            GCHandle? dataHandle = null;

            if (data is DMDA) { dataHandle = ((DMDA)data).gchMDA; }
            if (data is DIMAGE) { dataHandle = ((DIMAGE)data).gchFrame; }
            if (data is DIMAGE[] && ((DIMAGE[])data).Length == 1)
            {
                dataHandle = ((DIMAGE[])data)[0].gchFrame;
            }
            if (dataHandle.HasValue) { dataHandle.Value.Free(); }

            if (this.gchData != null && gchData.IsAllocated) gchData.Free();
        }

        /// <summary>
        /// Reads one element through native into a one-slot array and returns native's status code.
        /// </summary>
        public int GetData(ref short data)
        {
            short[] d = new short[1];
            int ret = native.GetValuesAsShort(ref tdts, d, 1);
            data = d[0];
            return ret;
        }

        /// <summary>
        /// The signed short's bits are reinterpreted, so -1 arrives as 65535. The UInt32 overload
        /// below does the same with int.
        /// </summary>
        public int GetData(ref UInt16 data)
        {
            short[] d = new short[1];
            int ret = native.GetValuesAsShort(ref tdts, d, 1);
            data = (ushort)d[0];
            return ret;
        }

        public int GetData(ref int data)
        {
            int[] d = new int[1];
            int ret = native.GetValuesAsLong(ref tdts, d, 1);
            data = d[0];
            return ret;
        }

        public int GetData(ref UInt32 data)
        {
            int[] d = new int[1];
            int ret = native.GetValuesAsLong(ref tdts, d, 1);
            data = (uint)d[0];
            return ret;
        }

        public int GetData(ref float data)
        {
            float[] d = new float[1];
            int ret = native.GetValuesAsFloat(ref tdts, d, 1);
            data = d[0];
            return ret;
        }

        public int GetData(ref double data)
        {
            double[] d = new double[1];
            int ret = native.GetValuesAsDouble(ref tdts, d, 1);
            data = d[0];
            return ret;
        }

        /// <summary>
        /// Arrays are read over their full length at offset 0. A runtime type from GetType is never
        /// a by-ref type, so every non-array argument other than an Image format returns
        /// Errors.CANTREFER at this check.
        /// </summary>
        public int GetData(Object data)
        {
            if (data is Array) return GetData(data, ((Array)data).Length, 0);

            int t = GetLanroniaType(data);
            System.Type type = data.GetType();
            if (!type.IsByRef && t != Formats.Image) return Errors.CANTREFER;  // we need a reference type to avoid data duplication here :-)

            int intarg;
            switch (t)
            {
                case Formats.Struct:
                    String cname = getStructName(data);
                    if (native.GetStructSize(cname) > 0)
                    {
                        // The tag must match the resolved structure name, or the read is refused
                        // as incompatible.
                        if (new string(tdts.dTag).CompareTo(cname) != 0)
                        {
                            return Errors.NOADR; // formats not compatible
                        }
                        try
                        {
                            if (((TTaggedStruct)data).GetClassName() != null)
                            {
                                data = Marshal.PtrToStructure(tdts.data, type);
                            }
                        }
                        catch (Exception) { } // we just keep on da trail here :-)
                    }
                    intarg = 0;
                    break;

                // The image header is read back from native memory into image. Assigning to the
                // parameter does not reach the caller, so the result is stored into this.data's
                // array slot, or into this.data through PutData.
                case Formats.Image:
                    data = (TImageHeader)Marshal.PtrToStructure(tdts.data, type);
                    image.SetFrameHeader((TImageHeader)data);
                    if (this.data is Array) ((DIMAGE[])this.data)[0] = image;
                    else PutData(image);
                    intarg = 0;
                    break;

                default:
                    int len = Formats.GetSizeInBytes(t);
                    IntPtr ptr = GetLanroniaDataPtr(data);
                    intarg = native.GetValuesAsAny(ref tdts, ptr, (short)(512 + t), len, 1, 0);
                    break;
            }

            return intarg;
        }

        /// <summary>
        /// Reads up to length elements into a one-dimensional array at offset. With offset 0,
        /// native fills the caller's array directly and its status is returned. Otherwise native
        /// fills a temporary of length elements, which is copied to data[offset..]: length 3 at
        /// offset 2 into float[5] fills indices 2 to 4. offset + length must fit inside the array,
        /// or Array.Copy throws.
        /// </summary>
        public unsafe int GetData(Object data, int length, int offset)
        {
            if (length <= 0) return Errors.ILLPAR;
            if (!(data is Array)) return Errors.ILLPAR;
            if (((Array)data).Rank != 1) return Errors.ILLPAR; // does not work for N dimensioned arrays
            int ret = 2;
            int t = GetLanroniaType(data);
            switch (t)
            {
                // A byte[] target also serves the formats whose managed side was serialized to
                // bytes. A Struct descriptor is unmarshalled from tdts.data into the tagged and
                // original arrays. Spectrum, GSpectrum and MDA unpack the given bytes into
                // this.data. Each of these returns ret at its initial value of 2.
                case Formats.UByte:
                    byte[] temp;
                    Object o;
                    DSPECTRUM spec;
                    DGSPECTRUM gSpec;
                    DMDA mda;
                    if (tdts.dFormat == (short)(512 + Formats.Struct))
                    {
                        if (this.structObj == null) return 0;
                        o = Marshal.PtrToStructure(tdts.data, this.structObj.GetType());
                        if (this.taggedObj != null) data = this.taggedObj;
                        if (data is TTaggedStruct[]) ((TTaggedStruct[])data)[0] = new TTaggedStruct(o);
                        if (this.structArrayObj != null) ((Array)this.structArrayObj).SetValue(o, 0);
                        return ret;
                    }
                    if (tdts.dFormat == (short)(512 + Formats.Spectrum))
                    {
                        spec = (DSPECTRUM)this.data;
                        spec.ToStruct((byte[])data);
                        return ret;
                    }

                    if (tdts.dFormat == (short)(512 + Formats.GSpectrum))
                    {
                        gSpec = (DGSPECTRUM)this.data;
                        gSpec.ToStruct((byte[])data);
                        return ret;
                    }

                    if (tdts.dFormat == (short)(512 + Formats.MDA))
                    {
                        mda = (DMDA)this.data;
                        // The MDA length is set from lastDataSize before the bytes are unpacked.
                        mda.SetLength(this.lastDataSize);
                        mda.ToStruct((byte[])data);
                        return ret;
                    }

                    if (((Array)data).Rank != 1) return Errors.ILLPAR;
                    if (offset != 0)
                    {
                        temp = new byte[length];
                        ret = native.GetValuesAsByte(ref tdts, temp, length);
                        Array.Copy(temp, 0, (byte[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsByte(ref tdts, (byte[])data, length);
                    break;

                case Formats.AChar:
                    if (((Array)data).Rank != 1) return Errors.ILLPAR;
                    // An sbyte[] target is read as chars and cut to sbyte at data[offset + ix].
                    // The format argument is AChar when an offset is given and AChar + 512
                    // otherwise.
                    if (data is sbyte[])
                    {
                        char[] sc = new char[length];
                        if (offset != 0)
                            ret = native.GetValuesAsStringEx(ref tdts, sc, Formats.AChar, length, 0);
                        else
                            ret = native.GetValuesAsStringEx(ref tdts, sc, Formats.AChar + 512, length, 0);
                        for (int ix = 0; ix < length; ix++)
                            ((sbyte[])data)[offset + ix] = (sbyte)sc[ix];
                        break;
                    }
                    if (offset != 0)
                    {
                        char[] cd = new char[length];
                        ret = native.GetValuesAsStringEx(ref tdts, cd, Formats.AChar, length, 0);
                        Array.Copy(cd, 0, (char[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsStringEx(ref tdts, (char[])data, Formats.AChar + 512, length, 0);
                    break;

                case Formats.Short:
                    if (offset != 0)
                    {
                        short[] sd = new short[length];
                        ret = native.GetValuesAsShort(ref tdts, sd, length);
                        Array.Copy(sd, 0, (short[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsShort(ref tdts, (short[])data, length);
                    break;

                case Formats.Long:
                    if (offset != 0)
                    {
                        int[] ld = new int[length];
                        ret = native.GetValuesAsLong(ref tdts, ld, length);
                        Array.Copy(ld, 0, (int[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsLong(ref tdts, (int[])data, length);
                    break;

                // Unlike the smaller integer types, LLong passes the offset to native with an
                // element size of 8 and no temporary copy. The array stays pinned for the duration
                // of the call.
                case Formats.LLong:
                    GCHandle hLong = PinData(data);
                    try
                    {
                        IntPtr pLongData = GetLanroniaDataPtr(data);
                        // 8 bytes per element.
                        ret = native.GetValuesAsAny(ref tdts, pLongData, 512 + Formats.LLong, 8, length, offset);
                    }
                    finally
                    {
                        if (hLong.IsAllocated) hLong.Free();
                    }
                    break;

                case Formats.Float:
                    if (offset != 0)
                    {
                        float[] fd = new float[length];
                        ret = native.GetValuesAsFloat(ref tdts, fd, length);
                        Array.Copy(fd, 0, (float[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsFloat(ref tdts, (float[])data, length);
                    break;

                case Formats.Double:
                    if (offset != 0)
                    {
                        double[] dd = new double[length];
                        ret = native.GetValuesAsDouble(ref tdts, dd, length);
                        Array.Copy(dd, 0, (double[])data, offset, length);
                    }
                    else
                        return native.GetValuesAsDouble(ref tdts, (double[])data, length);
                    break;

                // Structures are read one per struct size from tdts.data, until the array ends or
                // dArrayLength elements have been read. Tagged elements go to index (ix + offset)
                // % length: with length 4 and offset 1, reads fill slots 1, 2, 3, 0. Plain structs
                // go to index ix. A tagged element without a class name stops the loop. Exceptions
                // are swallowed and 0 is returned.
                case Formats.Struct:
                    int cvalue;
                    String cname = getStructName(data);
                    if ((cvalue = native.GetStructSize(cname)) > 0)
                    {
                        if (new string(tdts.dTag).CompareTo(cname) != 0)
                        {
                            return Errors.NOADR; // format not compatible
                        }
                        int i = 0;
                        int len = ((Array)data).Length;
                        IntPtr source = tdts.data;
                        try
                        {
                            for (int ix = 0; ix < len; ix++)
                            {
                                Object obj = ((Array)data).GetValue((ix + offset) % length);
                                if (obj is TTaggedStruct)
                                {
                                    TTaggedStruct opt = ((Array)data).GetValue((ix + offset) % length) as TTaggedStruct;
                                    if (opt == null || opt.GetClassName() == null) break;
                                    obj = opt.GetStructObject();
                                    ((Array)data).SetValue(new TTaggedStruct(Marshal.PtrToStructure(source, obj.GetType())), (ix + offset) % length);
                                }
                                else
                                {
                                    ((Array)data)
                                    .SetValue(Marshal.PtrToStructure(source, obj.GetType()), ix);
                                }
                                source = (IntPtr)((long)source + cvalue);
                                if (++i >= tdts.dArrayLength) break;
                            }
                        }
                        catch (Exception) { }
                    }
                    return 0;

                // Walks the pointer table that the packing code wrote. Each entry builds a string
                // from null-terminated bytes. The walk stops at a zero pointer, at the end of the
                // array, or after dArrayLength strings.
                case Formats.TString:
                    IntPtr sPtr = tdts.data;
                    String[] stringArray = (String[])data;
                    unsafe
                    {
                        sbyte** tptr = (sbyte**)(sPtr.ToPointer());
                        sbyte* cptr;
                        int i;
                        for (i = 0; i < stringArray.Length && i < tdts.dArrayLength; i++)
                        {
                            if (*(IntPtr*)tptr == IntPtr.Zero) break;
                            cptr = (sbyte*)(*(IntPtr*)tptr++);
                            if (cptr == null) break;
                            stringArray[i] = new String(cptr);
                        }
                    }
                    return 0;
                // Other formats are read into the pinned array by element size and offset. When
                // PinData fails, the call still runs without a handle to free afterwards.
                default:
                    int size = Formats.GetSizeInBytes(t);
                    GCHandle hAny = PinData(data);
                    try
                    {
                        IntPtr ptr = GetLanroniaDataPtr(data);
                        return native.GetValuesAsAny(ref tdts, ptr, (short)(512 + t), size, length,
                            offset);
                    }
                    finally
                    {
                        if (hAny.IsAllocated) hAny.Free();
                    }
            }
            return ret;
        }
        /// <summary>
        /// Returns a default handle instead of throwing when the object cannot be pinned;
        /// GCHandle.Alloc raises ArgumentException for non-blittable contents. Callers test
        /// IsAllocated before Free.
        /// </summary>
        private static GCHandle PinData(Object data)
        {
            try { return GCHandle.Alloc(data, GCHandleType.Pinned); }
            catch (ArgumentException) { return default(GCHandle); }
        }

        /// <summary>
        /// Replaces this.data only; no native call is made, and the result is always 0.
        /// </summary>
        public int PutData(DIMAGE data)
        {
            this.data = data;
            return 0;
        }

        /// <summary>
        /// Sends gchRef again over the current dArrayLength. Returns 0 when no object is held, for
        /// example after a primitive-array or scalar construction.
        /// </summary>
        public int PutData()
        {
            if (gchRef == null) return 0;
            return PutData(gchRef, (int)tdts.dArrayLength, 0);
        }

        /// <summary>
        /// The length is the first dimension of an array, or 1 for a single value, always starting
        /// at offset 0.
        /// </summary>
        public int PutData(Object data)
        {
            int tlen = 1;
            if (data is Array) tlen = ((Array)data).GetLength(0);
            return PutData(data, tlen, 0);
        }

        /// <summary>
        /// Writes data into the native descriptor, chosen by format, through the matching native
        /// Put call. Signed and unsigned arrays of the same width go to different calls. Single
        /// float and double values must be boxed as exactly that type. A byte value that is not an
        /// array is ignored and ret stays 2. The Struct branch always sets ret to 0.
        /// </summary>
        public int PutData(Object data, int length, int offset)
        {
            int ret = 2;
            int t = GetLanroniaType(data);
            switch (t)
            {
                case Formats.UByte:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        ret = native
                            .PutValuesFromByteEx(ref tdts, (byte[])data, length, offset);
                    }
                    break;

                case Formats.AChar:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        char[] cdata = null;
                        if (data is sbyte[])
                        {
                            cdata = GetCharArray((sbyte[])data);
                        }
                        if (data is char[])
                        {
                            cdata = (char[])data;
                        }
                        // The whole char or sbyte array is sent as one string. sbyte values pass
                        // through GetCharArray and its sign extension.
                        String str = new String(cdata);
                        // Characters are sent as one string.
                        ret = native.PutValuesFromString(ref tdts, str, Formats.AChar + 512, length, offset);
                    }
                    break;

                case Formats.Short:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        if (data is short[])
                        {
                            ret = native.PutValuesFromShortEx(ref tdts, (short[])data, length,
                                    offset);
                        }
                        else if (data is UInt16[])
                        {
                            ret = native.PutValuesFromUnsignedShortEx(ref tdts, (UInt16[])data, length,
                                    offset);
                        }
                    }
                    else if (data is short)
                    {
                        short[] sdata = { (short)data };
                        ret = native.PutValuesFromShortEx(ref tdts, sdata, 1, 0);
                    }
                    else if (data is UInt16)
                    {
                        UInt16[] sdata = { (UInt16)data };
                        ret = native.PutValuesFromUnsignedShortEx(ref tdts, sdata, 1, 0);
                    }
                    break;

                case Formats.Long:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        if (data is int[])
                        {
                            ret = native.PutValuesFromLongEx(ref tdts, (int[])data, length,
                                    offset);
                        }
                        else if (data is UInt32[])
                        {
                            ret = native.PutValuesFromUnsignedLongEx(ref tdts, (UInt32[])data,
                                    length, offset);
                        }
                    }
                    else if (data is int)
                    {
                        int[] idata = { (int)data };
                        ret = native.PutValuesFromLongEx(ref tdts, idata, 1, 0);
                    }
                    else if (data is uint)
                    {
                        UInt32[] iuint = { (UInt32)data };
                        ret = native.PutValuesFromUnsignedLongEx(ref tdts, iuint, 1, 0);
                    }
                    break;

                case Formats.LLong:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        GCHandle hLong = PinData(data);
                        try
                        {
                            IntPtr pLongData = GetLanroniaDataPtr(data);
                            // 8 bytes per element.
                            ret = native.PutValuesFromAny(ref tdts, pLongData, 512 + Formats.LLong, 1, 8, length, offset);
                        }
                        finally
                        {
                            if (hLong.IsAllocated) hLong.Free();
                        }
                    }
                    break;

                case Formats.Float:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        ret = native.PutValuesFromFloatEx(ref tdts, (float[])data, length, offset);
                    }
                    else
                    {
                        float[] fd = { (float)data };
                        ret = native.PutValuesFromFloatEx(ref tdts, fd, 1, 0);
                    }
                    break;

                case Formats.Double:
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;

                        ret = native.PutValuesFromDoubleEx(ref tdts, (double[])data, length, offset);
                    }
                    else
                    {
                        double[] dd = { (double)data };
                        ret = native.PutValuesFromDoubleEx(ref tdts, dd, 1, 0);
                    }
                    break;

                case Formats.Struct:
                    System.Type type = data.GetType();
                    int csize;
                    String cname = getStructName(data);
                    if ((csize = native.GetStructSize(cname)) > 0)
                    {
                        if (new string(tdts.dTag).CompareTo(cname) != 0)
                        {
                            return Errors.NOADR; // format not compatible
                        }
                        // Structures are written one after another at struct-size steps from
                        // tdts.data, until dArrayLength is reached. A tagged element without a
                        // class name ends the loop and sets k to dArrayLength, so the length is
                        // not cut. Otherwise length drops to the count written.
                        if (type.IsArray)
                        {
                            int k = 0;
                            int len = ((Array)data).Length;
                            IntPtr dest = tdts.data;
                            for (int ix = 0; ix < len; ix++)
                            {
                                Object obj = ((Array)data).GetValue((ix + offset) % length);
                                if (obj is TTaggedStruct)
                                {
                                    TTaggedStruct opt = obj as TTaggedStruct;
                                    if (opt != null && opt.GetClassName() == null)
                                    {
                                        k = (int)tdts.dArrayLength;
                                        break;
                                    }
                                }
                                Marshal.StructureToPtr(obj, dest, true);
                                dest = (IntPtr)((long)dest + csize);
                                if (++k >= tdts.dArrayLength) break;
                            }
                            if (k < length) length = k;
                        }
                        else
                        {
                            // A single struct is written straight to tdts.data, and the old
                            // contents' substructures are released first.
                            Marshal.StructureToPtr(data, tdts.data, true);
                        }
                    }
                    ret = 0;
                    break;

                default:
                    int size = Formats.GetSizeInBytes(t);
                    if (data is Array)
                    {
                        if (((Array)data).Rank != 1) return Errors.ILLPAR;
                        GCHandle hAny = PinData(data);
                        try
                        {
                            IntPtr ptr = GetLanroniaDataPtr(data);
                            ret = native.PutValuesFromAny(ref tdts, ptr, (short)(512 + t), 1, size, length, offset);
                        }
                        finally
                        {
                            if (hAny.IsAllocated) hAny.Free();
                        }
                    }
                    else
                    {
                        IntPtr ptr = GetLanroniaDataPtr(data);
                        ret = native
                            .PutValuesFromAny(ref tdts, ptr, (short)(512 + t), 1, size, length, offset);
                    }
                    break;
            }
            // The described length can only shrink here, and isBounded is not consulted. With
            // dArrayLength 100, writing 10 elements sets it to 10, and a later 50-element write
            // leaves it at 10.
            if (length < tdts.dArrayLength) tdts.dArrayLength = (UInt32)length;
            return ret;
        }

        /// <summary>
        /// Writes the first length values of one row of a two-dimensional array. For float[2,4],
        /// row 1 and length 3, it sends data[1,0..2]. A length past the second dimension throws
        /// IndexOutOfRangeException. LLong returns BADTYPE, and unlisted formats return 2.
        /// </summary>
        public int PutData(Object data, int row, int length, int offset)
        {
            int ret = 2;

            if (!(data is Array)) return Errors.ILLPAR;
            if (((Array)data).Rank != 2) return Errors.ILLPAR;
            byte t = GetLanroniaType(data);
            switch (t)
            {
                case Formats.UByte:
                    byte[] bd = new byte[length];
                    for (int ix = 0; ix < length; ix++)
                        bd[ix] = ((byte[,])data)[row, ix];
                    ret = native.PutValuesFromByteEx(ref tdts, bd, length, offset);
                    break;

                case Formats.Short:
                    if (data is short[,])
                    {
                        short[] sd = new short[length];
                        for (int ix = 0; ix < length; ix++)
                            sd[ix] = ((short[,])data)[row, ix];
                        ret = native.PutValuesFromShortEx(ref tdts, sd, length, offset);
                    }
                    else if (data is UInt16[,])
                    {
                        UInt16[] sd = new UInt16[length];
                        for (int ix = 0; ix < length; ix++)
                            sd[ix] = ((UInt16[,])data)[row, ix];
                        ret = native.PutValuesFromUnsignedShortEx(ref tdts, sd, length, offset);
                    }
                    break;

                case Formats.Long:
                    if (data is int[,])
                    {
                        int[] id = new int[length];
                        for (int ix = 0; ix < length; ix++)
                            id[ix] = ((int[,])data)[row, ix];
                        ret = native.PutValuesFromLongEx(ref tdts, id, length, offset);
                    }
                    else if (data is UInt32[,])
                    {
                        UInt32[] uid = new UInt32[length];
                        for (int ix = 0; ix < length; ix++)
                            uid[ix] = ((UInt32[,])data)[row, ix];
                        ret = native.PutValuesFromUnsignedLongEx(ref tdts, uid, length, offset);
                    }
                    break;

                case Formats.LLong:
                    ret = Errors.BADTYPE;
                    break;

                case Formats.Float:
                    float[] fd = new float[length];
                    for (int ix = 0; ix < length; ix++)
                        fd[ix] = ((float[,])data)[row, ix];
                    ret = native.PutValuesFromFloatEx(ref tdts, fd, length, offset);
                    break;

                case Formats.Double:
                    double[] dd = new double[length];
                    for (int ix = 0; ix < length; ix++)
                        dd[ix] = ((double[,])data)[row, ix];
                    ret = native.PutValuesFromDoubleEx(ref tdts, dd, length, offset);
                    break;
            }
            if (length < tdts.dArrayLength)
                tdts.dArrayLength = (UInt32)length;
            return ret;
        }

        /// <summary>
        /// The stamp accessors read and write tdts fields directly, and no native call is made.
        /// </summary>
        public double GetDataTimeStamp() { return tdts.dTimeStamp; }

        public void SetDataTimeStamp(double timestamp) { tdts.dTimeStamp = timestamp; }

        public int GetSystemStamp() { return tdts.sysStamp; }

        public void SetSystemStamp(int sysStamp) { tdts.sysStamp = sysStamp; }

        public int GetUserStamp() { return tdts.dStamp; }

        public void SetUserStamp(int userStamp) { tdts.dStamp = userStamp; }

        public UInt32 GetDataArrayLength() { return tdts.dArrayLength; }

        /// <summary>
        /// Turns the no-growth rule of SetDataArrayLength on or off.
        /// </summary>
        public void SetBounded(bool value)
        {
            this.isBounded = value;
        }

        public bool GetBounded()
        {
            return this.isBounded;
        }

        /// <summary>
        /// While bounded, larger values are ignored. At length 10, a request for 20 is dropped and
        /// 5 is applied, after which 10 can no longer be restored.
        /// </summary>
        public void SetDataArrayLength(UInt32 len)
        {
            if (this.isBounded && len > tdts.dArrayLength) return;
            tdts.dArrayLength = len;
        }

        /// <summary>
        /// Strips the 512 added at construction: 512 + 7 = 519, and 519 % 256 = 7. This works
        /// because every format fits in a byte and 512 is a multiple of 256.
        /// </summary>
        public int GetDataFormat() { return tdts.dFormat % 256; }

        /// <summary>
        /// Returns the tag up to its first '\0', so "ADS" padded with nulls gives "ADS". A tag with
        /// no '\0' is returned in full, and a null tag gives "".
        /// </summary>
        public String GetDataTag()
        {
            if (tdts.dTag == null) return "";
            int len = 0;
            foreach (char c in tdts.dTag)
            {
                if (c == '\0') break;
                len++;
            }
            return new string(tdts.dTag, 0, len);
        }

        /// <summary>
        /// Clears all 16 chars, then copies at most 16 chars of the new tag. A null tag leaves it
        /// blank, and a 20-char tag keeps its first 16.
        /// </summary>
        public void SetDataTag(String tag)
        {
            if (tdts.dTag == null) tdts.dTag = new char[16];
            for (int i = 0; i < 16; i++)
            {
                tdts.dTag[i] = '\0';
            }
            if (tag == null) return;
            char[] dtag = tag.ToCharArray();
            for (int i = 0; i < 16 && i < dtag.Length; i++)
            {
                tdts.dTag[i] = dtag[i];
            }
        }

        /// <summary>
        /// A static list shared by all instances, and not locked. The list named RegisterStructure
        /// used in getStructName is a separate one in TTaggedStruct.
        /// </summary>
        private static List<TTaggedStruct> structLst = new List<TTaggedStruct>();

        /// <summary>
        /// Wraps the object and appends it on every call, so registering the same object twice adds
        /// two entries. The result is always 0.
        /// </summary>
        public static int RegisterStructure(System.Object tstruct)
        {
            structLst.Add(new TTaggedStruct(tstruct));
            return 0;
        }

    }
}
