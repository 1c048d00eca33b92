/*
 * Wraps one device-property link for the native layer, run once through the Execute overloads or
 * attached for repeated delivery through Attach. After a synchronous run the completion size and
 * stamps are cached in fields. Once attached (lnkId of zero or more), they are queried from native
 * code by link id instead. Native completions arrive through lclCb, or through a TLinkGroup
 * handler when the link joined a group, and memupd then copies the new output into whatever object
 * the output TDataType references. Close undoes Attach and also runs from the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace lanronia
{
    public class TLink
    {
        /// <summary>
        /// Reused output buffer for GetStatusString, read up to the first zero byte or all 192
        /// entries.
        /// </summary>
        private sbyte[] lnkStatusString = new sbyte[192];
        // link definition
        private string lnkDevName;
        private string lnkPrpName;
        internal TDataType lnkDout;
        private TDataType lnkDin;
        private ushort lnkAccess;
        private int lnkStatus;
        /// <summary>
        /// Rate and mode keep these defaults until Attach stores the values it was given.
        /// </summary>
        private int lnkAccessRate = 1000;
        private uint lnkAccessMode = 0;
        /// <summary>
        /// Starts as this object's hash code; the full Attach overload and each native callback
        /// overwrite it with the id they receive.
        /// </summary>
        private uint cbId;
        private IntPtr cbRef = IntPtr.Zero;
        /// <summary>
        /// Negative means not attached: the completion getters then read cached synchronous values,
        /// and Close and SetQueueDepth do nothing.
        /// </summary>
        private int lnkId = -1;
        private TLinkGroup grp;
        /// <summary>
        /// Tolerance settings are stored so a request made before Attach can be sent once a link id
        /// exists; needsTolerance marks such a pending request.
        /// </summary>
        private float toleranceAbsolute;
        private float tolerancePercent;
        private int toleranceOffset;
        private int toleranceLength;
        private uint toleranceFlags;
        private bool toleranceApplied;
        private bool needsTolerance;

        public delegate void TLinkCallback(TLink lnk);

        /// <summary>
        /// Completion values captured by the last synchronous execute, returned by the completion
        /// getters while the link is not attached.
        /// </summary>
        private uint lastSyncCompletionSize;
        private double lastSyncCompletionTimestamp;
        private double lastSyncSystemStamp;
        private double lastSyncUserStamp;
        private TLinkCallback lcb; // called immediately
        private native.TLinkCallback lnkCb; //stub callback

        /// <summary>
        /// Packs access into the low 16 bits and mode into the high 16 bits; access 0x0003 with
        /// mode 0x1000 gives 0x10000003, which the two getters below split back apart.
        /// </summary>
        public static uint EncodeLinkFlagsForFensavan(ushort access, ushort mode)
        {
            return access | ((uint)mode << 16);
        }

        public static ushort GetAccessFromEncodedFlag(uint flag)
        {
            return (ushort)(flag & 0xFFFF);
        }

        public static ushort GetModeFromEncodedFlag(uint flag)
        {
            return (ushort)((flag >> 16) & 0xFFFF);
        }



        public TLink()
        {
            // The hash code serves as the callback id until the full Attach overload or a callback
            // supplies one.
            cbId = (uint)GetHashCode();
        }

        public TLink(string devName, string devProperty, TDataType dout, TDataType din, ushort access)
        {
            lnkDevName = devName;
            lnkPrpName = devProperty;
            lnkDout = dout;
            lnkDin = din;
            lnkAccess = access;
            cbId = (uint)GetHashCode();
        }

        ~TLink()
        {
            // Releases a link that is still attached; Close returns at once when lnkId is
            // negative.
            Close();
        }

        public bool IsGrouped()
        {
            if (grp != null)
                return true;

            return false;
        }

        public bool Equals(TLink lnk)
        {
            // Identity comparison only; this overload does not override object.Equals and ignores
            // device and property names.
            return (object)lnk == (object)this;
        }

        public string GetDeviceName()
        {
            return lnkDevName;
        }

        public string GetProperty()
        {
            return lnkPrpName;
        }

        public string GetKey()
        {
            // Either name null gives "[empty]"; otherwise device "D" and property "P" give "D[P]".
            if (lnkDevName == null || lnkPrpName == null)
                return "[empty]";
            else
                return lnkDevName + "[" + lnkPrpName + "]";
        }

        public TDataType GetOutputDataType()
        {
            return lnkDout;
        }

        public TDataType GetInputDataType()
        {
            return lnkDin;
        }

        public ushort GetAccess()
        {
            return lnkAccess;
        }

        public int GetStatus()
        {
            return lnkStatus;
        }

        public void SetStatus(int status)
        {
            lnkStatus = status;
        }

        public int GetAccessRate()
        {
            return lnkAccessRate;
        }

        public uint GetAccessMode()
        {
            return lnkAccessMode;
        }

        public int GetCallbackId()
        {
            return (int)cbId;
        }

        public IntPtr GetCallbackReference()
        {
            return cbRef;
        }

        public TLinkGroup GetGroup()
        {
            return grp;
        }

        public void DetachFromGroup()
        {
            // The group drops this link from its members before the reference is cleared, so the
            // group handler stops updating it.
            if (grp != null)
                grp.RemoveMember(this);
            grp = null;
        }

        public int GetLinkId()
        {
            return lnkId;
        }

        /// <summary>
        /// Shared by every Execute overload: runs the link once through native ExecLink and records
        /// status and completion data on this object.
        /// </summary>
        private int _execute(string devName, string devProperty, TDataType dout, TDataType din, short access, uint timeout)
        {
            lastSyncCompletionSize = 0;

            // A null output becomes an empty TDataType so the size and stamps below can still be
            // read.
            if (dout == null)
                dout = new TDataType();

            // Kept so the length can be restored when the caller did not ask for a mutable result.
            uint originalOutDataSize = dout.GetDataArrayLength();

            // MUTABLE is always added for the native call so it may resize the output; the
            // caller's own access decides afterwards whether the new length is kept. The timeout
            // reaches native code as a ushort, so only its low 16 bits count.
            int cc = native.ExecLink(devName, devProperty, dout, din, (short)(access | Access.MUTABLE), (ushort)timeout);

            lastSyncCompletionSize = dout.GetDataArrayLength();
            lastSyncCompletionTimestamp = dout.GetDataTimeStamp();
            lastSyncSystemStamp = dout.GetSystemStamp();
            lastSyncUserStamp = dout.GetUserStamp();

            // If the output held 10 elements and the call returned 4, a non-mutable access sets
            // the length back to 10 while lastSyncCompletionSize still reports 4.
            if (Access.IsMutable((ushort)access) == false)
                dout.SetDataArrayLength(originalOutDataSize);

            // When the completion code reports data, lastDataSize takes the returned size and the
            // data is copied into the referenced object, if there is one.
            if (Errors.HasData(cc) && dout != null)
            {
                dout.lastDataSize = (int)lastSyncCompletionSize;
                object referenceObject = dout.GetReferencedDataObject();
                if (referenceObject != null)
                    dout.GetData(referenceObject);
            }

            lnkStatus = cc;
            return cc;
        }

        public int Execute(string devName, string devProperty, TDataType dout, TDataType din, short access, uint timeout)
        {
            return _execute(devName, devProperty, dout, din, access, (ushort)timeout);
        }

        public int Execute()
        {
            // Uses the stored link definition with a fixed 1000 timeout.
            return _execute(lnkDevName, lnkPrpName, lnkDout, lnkDin, (short)lnkAccess, 1000u);
        }

        public int Execute(uint timeout)
        {
            return _execute(lnkDevName, lnkPrpName, lnkDout, lnkDin, (short)lnkAccess, (ushort)timeout);
        }

        /// <summary>
        /// Only mode 128 (adding 2048) and mode 8192 (adding 8192) change the access; any other
        /// mode runs with the access unchanged.
        /// </summary>
        public int Execute(ushort mode, uint timeout)
        {
            ushort fensavanFlags = 0;

            switch (mode)
            {
                case 128:
                    fensavanFlags = 2048;
                    break;
                case 8192:
                    fensavanFlags = 8192;
                    break;
                default:
                    break;
            }

            // The bits are OR-ed into lnkAccess itself, so they stay set for every later Execute
            // and Attach on this link.
            if (fensavanFlags != 0)
                lnkAccess |= fensavanFlags;

            return _execute(lnkDevName, lnkPrpName, lnkDout, lnkDin, (short)lnkAccess, (ushort)timeout);
        }

        /// <summary>
        /// This getter and the three below return cached synchronous values while unattached and
        /// ask native code by link id once attached.
        /// </summary>
        public int GetCompletionDataSize()
        {
            if (lnkId < 0)
                return (int)lastSyncCompletionSize;

            return native.GetCompletionDataSize(lnkId);
        }

        public double GetCompletionDataTimeStamp()
        {
            if (lnkId < 0)
                return lastSyncCompletionTimestamp;

            return native.GetCurrentDataTimeStamp(lnkId);
        }

        public double GetCompletionDataStamp()
        {
            if (lnkId < 0)
                return lastSyncUserStamp;

            return native.GetDataStamp(lnkId);
        }

        public double GetCompletionSystemStamp()
        {
            if (lnkId < 0)
                return lastSyncSystemStamp;

            return native.GetSystemDataStamp(lnkId);
        }

        /// <summary>
        /// Copies the latest output into the object referenced by lnkDout, choosing the method by
        /// the reference's type and the data format; a null reference, or one that is neither a
        /// TImageHeader nor an array, is left untouched. lnkDout must be set before this runs.
        /// </summary>
        public void memupd()
        {
            object referenceObject = lnkDout.GetReferencedDataObject();

            if (referenceObject == null)
                return;

            if (referenceObject is TImageHeader)
            {
                lnkDout.GetData((TImageHeader)referenceObject);
                return;
            }

            if (!referenceObject.GetType().IsArray)
                return;

            int df = lnkDout.GetDataFormat();

            // For format 4, a char array is filled from sbyte IOP data, one char per byte up to
            // the shorter length; otherwise this case goes on to the checks below, none of which
            // match format 4.
            if (df == 4 && referenceObject is char[])
            {
                char[] chars = (char[])referenceObject;
                object iopData = lnkDout.GetIopDataObject();

                if (iopData != null && iopData is sbyte[])
                {
                    sbyte[] bytes = (sbyte[])iopData;
                    for (int i = 0; i < chars.Length && i < bytes.Length; i++)
                        chars[i] = (char)bytes[i];
                    return;
                }
            }

            // Formats 57 and 55 copy only into arrays of the matching element type and otherwise
            // leave the reference alone.
            if (df == 57)
            {
                if (referenceObject is string[])
                    lnkDout.GetData(referenceObject);
                return;
            }

            if (df == 55)
            {
                if (referenceObject is DIMAGE[])
                    lnkDout.GetData(referenceObject);
                return;
            }

            bool refIsCorrect = false;
            switch (df)
            {
                case 28:
                case 67:
                case 63:
                    refIsCorrect = true;
                    break;
            }

            // For formats 28, 67 and 63, lastDataSize is refreshed from the completion size before
            // copying, so GetData sees the current returned length.
            if (refIsCorrect)
            {
                lnkDout.lastDataSize = GetCompletionDataSize();
                lnkDout.GetData(referenceObject);
                return;
            }

            // fallthrough for struct data arrays
            if (df != 7)
                return;

            // Format 7 with a byte array is left unchanged.
            if (referenceObject is byte[])
                return;

            // Element i is read from native memory at i times the struct size, so with a size of
            // 12, element 3 comes from ptr plus 36. The element type comes from element 0, so the
            // array needs at least one element, and the loop runs to the output's length, which
            // must not exceed the target array's length.
            IntPtr ptr = lnkDout.GetDTYPE().data;
            Array arrObj = (Array)referenceObject;
            Type elemType = arrObj.GetValue(0).GetType();
            int structSize = native.GetStructSize(lnkDout.GetDataTag());
            for (int i = 0; i < lnkDout.GetDataArrayLength(); i++)
            {
                IntPtr elemPtr = new IntPtr(ptr.ToInt64() + (long)i * structSize);
                object elemObj = Marshal.PtrToStructure(elemPtr, elemType);
                arrObj.SetValue(elemObj, i);
            }
        }

        /// <summary>
        /// Per-link native completion handler: records status, callback id and reference, and
        /// copies the completion stamps into lnkDout, narrowing system and user stamps to int. It
        /// refreshes the referenced object only when the code reports data, then calls the user
        /// callback.
        /// </summary>
        public void lclCb(int id, int cc, IntPtr cbRef)
        {
            lnkStatus = cc;
            cbId = (uint)id;
            this.cbRef = cbRef;

            if (lnkDout != null)
            {
                lnkDout.SetSystemStamp((int)GetCompletionSystemStamp());
                lnkDout.SetUserStamp((int)GetCompletionDataStamp());
                lnkDout.SetDataTimeStamp(GetCompletionDataTimeStamp());
                if (Errors.HasData(cc))
                    memupd();
            }
            if (lcb != null)
                lcb(this);
        }

        /// <summary>
        /// Stores the full link definition and callback id and reference, then attaches with the
        /// given mode and rate.
        /// </summary>
        public int Attach(string devName, string devProperty, TDataType dout, TDataType din, ushort access, int accessRate, TLinkCallback cb, uint mode, uint cbId, IntPtr cbRef)
        {
            lnkDevName = devName;
            lnkPrpName = devProperty;
            lnkDout = dout;
            lnkDin = din;
            lnkAccess = access;
            this.cbId = cbId;
            this.cbRef = cbRef;
            return Attach(mode, cb, accessRate);
        }

        public int Attach(TLinkCallback cb)
        {
            // Default mode 3 and access rate 1000.
            return Attach(3u, cb, 1000);
        }

        public int Attach(uint mode, TLinkCallback cb)
        {
            return Attach(mode, cb, 1000);
        }

        /// <summary>
        /// Central attach: a by-reference output is rejected before any state changes.
        /// </summary>
        public int Attach(uint mode, TLinkCallback cb, int accessRate)
        {
            if (lnkDout != null && lnkDout.isByRef)
                throw new Exception("invalid output data reference: asynconchronous link on non-array type not allowed");

            lcb = cb;
            // Keeping the handler in a field holds a reference to it for as long as this object
            // lives.
            lnkCb = lclCb;

            // Paired with unfixLink in Close.
            native.fixLink(this);

            // Mode bit 4096 puts the link in the group for cb, and the group's handler replaces
            // lclCb so one native callback serves all members. If no group is returned, the bit is
            // cleared before the mode is stored and sent.
            if ((mode & 4096u) == 4096u)
            {
                TLinkGroup newgrp = TLinkGroup.GetGroup(cb);
                if (newgrp != null)
                {
                    newgrp.AddMember(this);
                    grp = newgrp;
                    lnkCb = newgrp.lcbdg;
                } else
                {
                    // cannot create a new group
                    // remove the flag
                    const uint flag = 4096u;
                    mode &= ~flag;
                }
            }

            lnkAccessMode = mode;
            lnkAccessRate = accessRate;

            // A non-negative id marks the link as attached; a negative one leaves the getters on
            // their cached synchronous values.
            lnkId = native.AttachLink(lnkDevName, lnkPrpName, lnkDout, lnkDin, (short)lnkAccess, accessRate, lnkCb, (int)mode, cbId, cbRef);

            // A tolerance set before attaching is sent now; the pending flag is cleared even if
            // the native call fails, and only a zero result marks it applied.
            if (needsTolerance)
            {
                needsTolerance = false;
                if (native.SetNotificationToleranceEx(lnkId, toleranceAbsolute, tolerancePercent, toleranceOffset, toleranceLength, (int)toleranceFlags) == 0)
                    toleranceApplied = true;
            }

            return lnkId;
        }

        /// <summary>
        /// Flags outside 1 to 2 become 1, so 0 and 5 both turn into 1. Values are stored in every
        /// case and wait as a pending request before Attach or are sent at once after it. The
        /// result is 0 whether or not native code accepted them.
        /// </summary>
        public int SetNotificationTolerance(float toleranceAbsolute, float tolerancePercent, int offset, int length, int flags)
        {
            if (flags < 1 || flags > 2)
                flags = 1;

            this.toleranceAbsolute = toleranceAbsolute;
            this.tolerancePercent = tolerancePercent;
            toleranceOffset = offset;
            toleranceLength = length;
            toleranceFlags = (uint)flags;

            if (lnkId < 0)
            {
                needsTolerance = true;
                toleranceApplied = false;
            } else if (native.SetNotificationToleranceEx(lnkId, toleranceAbsolute, tolerancePercent, offset, length, flags) == 0)
            {
                toleranceApplied = true;
                needsTolerance = false;
            }

            return 0;
        }

        public int SetNotificationTolerance(float toleranceAbsolute, float tolerancePercent, int flags)
        {
            // Offset and length of 0 go with the given flags; the overload below also fixes the
            // flags at 1.
            return SetNotificationTolerance(toleranceAbsolute, tolerancePercent, 0, 0, flags);
        }

        public int SetNotificationTolerance(float toleranceAbsolute, float tolerancePercent)
        {
            return SetNotificationTolerance(toleranceAbsolute, tolerancePercent, 0, 0, 1);
        }

        /// <summary>
        /// Returns -1 when not attached; otherwise leaves any group, closes the native link, calls
        /// unfixLink and resets lnkId, so a second Close returns -1.
        /// </summary>
        public int Close()
        {
            if (lnkId < 0)
                return -1;

            if (grp != null)
                DetachFromGroup();

            native.CloseLink(lnkId);
            native.unfixLink(this);

            lnkId = -1;
            return 0;
        }

        public void SetQueueDepth(int queueLength)
        {
            // Ignored until the link is attached.
            if (lnkId < 0)
                return;
            native.SetLinkQueueDepth(lnkId, queueLength);
        }

        public static void SetCommonQueueDepth(int queueLength)
        {
            native.SetClnRecvQueueDepth(queueLength);
        }

        public static void FlushFecAddrCache()
        {
            native.FlushFecAddrCache();
        }

        public string GetStatusString()
        {
            // Native code fills the reused buffer; characters are copied up to the first zero
            // byte, so a buffer with no zero yields a 192-character string.
            native.FillCompletionStatusString(lnkId, lnkStatusString);
            char[] cs = new char[192];
            int i = 0;
            for (; i < 192 && lnkStatusString[i] != 0; i++)
                cs[i] = (char)lnkStatusString[i];
            return new string(cs, 0, i);
        }

    };
}
