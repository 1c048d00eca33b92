/*
 * Lets several attached links share one native completion handler and one user callback. A static
 * table keeps one group per user callback, and TLink.Attach adds a link and installs the group's
 * lcbdg handler. That handler refreshes every member before calling the user callback once.
 */
using System;
using System.Collections.Generic;

namespace lanronia
{
    public class TLinkGroup
    {
        private TLink.TLinkCallback lcb;
        private int lnkStatus;
        private int cbId;
        private IntPtr cbRef = IntPtr.Zero;
        private int lnkId = -1;
        private LinkedList<TLink> members = new LinkedList<TLink>();
        /// <summary>
        /// Handler that TLink.Attach passes to native code in place of a link's own lclCb; set in
        /// the constructor.
        /// </summary>
        public native.TLinkCallback lcbdg;

        /// <summary>
        /// Returns the existing group whose callback equals lcb, otherwise creates and registers a
        /// new one; the lookup and insert run under one lock on the group table, so concurrent
        /// calls share a single group.
        /// </summary>
        public static TLinkGroup GetGroup(TLink.TLinkCallback lcb)
        {
            lock (grpTbl)
            {
                // Delegate equality holds for the same method on the same target, so links passing
                // such callbacks share a group.
                foreach (TLinkGroup g in grpTbl)
                    if (g.lcb == lcb)
                        return g;

                TLinkGroup grp = new TLinkGroup(lcb);
                grpTbl.AddLast(grp);
                return grp;
            }
        }

        public TLinkGroup(TLink.TLinkCallback lcb)
        {
            this.lcb = lcb;
            this.lcbdg = lclCb;
        }

        public void AddMember(TLink lnk)
        {
            lock (members)
            {
                // Duplicates are ignored, so a link appears at most once.
                if (members.Contains(lnk))
                    return;

                members.AddLast(lnk);
            }
        }

        public void RemoveMember(TLink lnk)
        {
            lock (members)
            {
                if (!members.Contains(lnk))
                    return;

                members.Remove(lnk);
            }
        }

        public bool HasGroupCallback(TLink.TLinkCallback gcb)
        {
            if (lcb == null)
                return false;

            return gcb == lcb;
        }

        public TLink[] GetMembers()
        {
            lock (members)
            {
                // Returns null rather than an empty array; otherwise a copy taken under the lock.
                if (members.Count == 0)
                    return null;

                TLink[] arr = new TLink[members.Count];
                members.CopyTo(arr, 0);
                return arr;
            }
        }

        public int GetStatus()
        {
            return lnkStatus;
        }

        public int GetCallbackId()
        {
            return cbId;
        }

        public IntPtr GetCallbackReference()
        {
            return cbRef;
        }

        public int GetLinkId()
        {
            return lnkId;
        }

        /// <summary>
        /// Unlike TLink.lclCb, each member's status is read from native code by its own link id,
        /// and memupd runs for every member with output whatever its completion code. The user
        /// callback gets only the first member, and only when there is one.
        /// </summary>
        public void lclCb(int id, int cc, IntPtr cbRef)
        {
            lnkStatus = cc;
            cbId = id;
            this.cbRef = cbRef;

            lock (members)
            {
                foreach (TLink lnk in members)
                {
                    lnk.SetStatus(native.GetCurrentLinkStatus(lnk.GetLinkId()));
                    if (lnk.lnkDout != null)
                    {
                        lnk.lnkDout.SetSystemStamp((int)lnk.GetCompletionSystemStamp());
                        lnk.lnkDout.SetUserStamp((int)lnk.GetCompletionDataStamp());
                        lnk.lnkDout.SetDataTimeStamp(lnk.GetCompletionDataTimeStamp());
                        lnk.memupd();
                    }
                }
                if (lcb != null && members.Count > 0)
                    lcb(members.First.Value);
            }
        }

        /// <summary>
        /// Groups are only added here, never removed, so a group stays reusable for its callback
        /// after its members leave.
        /// </summary>
        private static LinkedList<TLinkGroup> grpTbl = new LinkedList<TLinkGroup>();
    }
}
