/*
 * Adapts transport links from FensavanTransport for display code by wrapping each
 * FensavanControl.FensavanLink in a Link. A static map remembers the first wrapper built for each
 * transport link, so GetLink hands back the same object on later calls. The constructor reads the
 * link's first display-settings entry once, and the axis, unit and description getters use it.
 * GetTransportLinkTable turns a control's whole link table into wrappers and caches the result per
 * control in a second static map. The table data methods then read one value from each wrapper.
 * Both static maps are only added to or overwritten, never emptied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FensavanTransport;

namespace Fensavan
{
    /// <summary>
    /// Wraps one FensavanControl.FensavanLink for display code. Every pass-through returns a fixed fallback
    /// (null, 0, -1 or a message) when no link is attached, so callers need no null checks.
    /// </summary>
    public class Link
    {
        /// <summary>
        /// Keyed by transport link, this holds the first wrapper constructed for it, which GetLink
        /// returns from then on.
        /// </summary>
        static Dictionary<FensavanControl.FensavanLink, Link> links = new Dictionary<FensavanControl.FensavanLink, Link>();
        /// <summary>
        /// Per-control cache of wrapper tables built by GetTransportLinkTable, shared by all Link
        /// instances; an entry is replaced whenever any instance rebuilds the table for that
        /// control.
        /// </summary>
        static Dictionary<System.ComponentModel.Component, Link[]> tbl = new Dictionary<System.ComponentModel.Component, Link[]>();
        internal FensavanControl.FensavanLink parent;
        /// <summary>
        /// First display-settings entry found at construction, or null when none exist; it is never
        /// re-read, so display getters reflect the settings as they were then.
        /// </summary>
        DisplaySettings dsp;

        /// <summary>
        /// Returns null for a null link, otherwise the registered wrapper or a new one that its
        /// constructor registers, so repeated calls with the same link yield the same object.
        /// </summary>
        public static Link GetLink(FensavanControl.FensavanLink lnk)
        {
            if (lnk == null)
                return null;
            lnk.GetFensavanControl();
            Link link;
            if (links.TryGetValue(lnk, out link))
                return link;
            return new Link(lnk);
        }
        /// <summary>
        /// The transport table array this instance last converted; GetTransportLinkTable compares
        /// against it by reference to decide whether its cached wrappers are still current.
        /// </summary>
        FensavanControl.FensavanLink[] lnkTbl;

        /// <summary>
        /// A null link leaves parent and dsp null, so every getter returns its fallback.
        /// Registration is skipped when a wrapper already exists, so constructing a second wrapper
        /// for the same link produces one that GetLink never returns.
        /// </summary>
        public Link(FensavanControl.FensavanLink lnk)
        {
            if (lnk == null)
                return;
            parent = lnk;
            if (!links.ContainsKey(lnk))
                links.Add(lnk, this);
            DisplaySettings[] dsp = FensavanControl.FensavanLink.GetDisplaySettings(lnk.GetProtocol(), lnk.GetAddress(), lnk.GetProperty());
            if (dsp != null && dsp.Length > 0)
                this.dsp = dsp[0];
        }


        public int GetHistoryPoints(double[][] data, ref int Length, double StartTime, double StopTime, int timeout)
        {
            if (parent == null)
                return -1;
            // The extra 0 is passed through unchanged, and Length goes by reference so the
            // transport's value of it reaches the caller.
            return parent.GetHistoryPoints(data, ref Length, StartTime, StopTime, 0, timeout);
        }

        public int GetOutputCompletionLength()
        {
            if (parent == null)
                return 0;
            return parent.GetOutputCompletionLength();
        }

        public double GetTimeStamp()
        {
            if (parent == null)
                return 0.0;
            return parent.GetTimeStamp();
        }

        public int GetDataTag()
        {
            if (parent == null)
                return 0;
            return parent.GetDataTag();
        }

        public double[] GetOutputXAxis()
        {
            if (parent == null)
                return null;
            return parent.GetOutputXAxis();
        }

        public double[] GetOutputYAxis()
        {
            if (parent == null)
                return null;
            return parent.GetOutputYAxis();
        }

        public string[] GetOutputDataAsStringArray()
        {
            if (parent == null)
                return null;
            return parent.GetOutputDataAsString();
        }

        public string GetOutputDataAsString()
        {
            return GetOutputDataAsString(null);
        }

        /// <summary>
        /// Only the first string the transport returns is used; a null array gives null.
        /// </summary>
        public string GetOutputDataAsString(string delimiter)
        {
            if (parent == null)
                return null;
            string[] s = parent.GetOutputDataAsString(delimiter);
            if (s != null)
                return s[0];
            return null;
        }

        public double[] GetOutputDataAsNumberArray()
        {
            if (parent == null)
                return null;
            return parent.GetOutputDataAsDouble();
        }

        /// <summary>
        /// Returns the first value, or 0.0 when there is no link or no data, so a missing value
        /// reads the same as a real zero.
        /// </summary>
        public double GetOutputDataAsNumber()
        {
            if (parent == null)
                return 0.0;
            double[] x = parent.GetOutputDataAsDouble();
            if (x != null)
                return x[0];
            return 0.0;
        }

        public int[] GetOutputDataAsIntegerArray()
        {
            if (parent == null)
                return null;
            return parent.GetOutputDataAsInteger();
        }

        /// <summary>
        /// Same first-element rule as GetOutputDataAsNumber, with 0 as the fallback.
        /// </summary>
        public int GetOutputDataAsInteger()
        {
            if (parent == null)
                return 0;
            int[] x = parent.GetOutputDataAsInteger();
            if (x != null)
                return x[0];
            return 0;
        }

        public object GetOutputDataObject()
        {
            if (parent == null)
                return null;
            return parent.GetOutputDataObject();
        }

        public object GetInputDataObject()
        {
            if (parent == null)
                return null;
            return parent.GetInputDataObject();
        }

        public string[] GetOutputChannelNames()
        {
            if (parent == null)
                return null;
            return parent.GetOutputChannelNames();
        }

        public int GetLinkFlags()
        {
            if (parent == null)
                return 0;
            return parent.GetLinkFlags();
        }

        public int GetStatus()
        {
            if (parent == null)
                return -1;
            return parent.GetStatus();
        }

        public string GetStatusString()
        {
            if (parent == null)
                return "no link exists for this fensavan transport";
            return parent.GetStatusString();
        }

        public object GetCallbackReference()
        {
            if (parent == null)
                return null;
            return parent.GetCallbackReference();
        }

        public Link[] GetTransportLinkTable()
        {
            return GetTransportLinkTable(false);
        }

        /// <summary>
        /// Example: the first call for a control builds wrappers and stores them in tbl and lnkTbl.
        /// A later call that gets the same array instance back returns the stored wrappers, while a
        /// new array, even with equal contents, causes a full rebuild. ignoreCache is handed to the
        /// transport, which decides whether a new array comes back.
        /// </summary>
        public Link[] GetTransportLinkTable(bool ignoreCache)
        {
            Component x = parent.GetFensavanControl();
            FensavanControl.FensavanLink[] lnks
                = FensavanControl.FensavanLink.GetFensavanLinkTable(x, ignoreCache);
            Link[] Lks = null;
            if (lnks != null && Object.ReferenceEquals(lnks,lnkTbl)
                && tbl.TryGetValue(x, out Lks))
            {
                return Lks;
            }
            // A null or empty table returns null before any cache update, leaving tbl and lnkTbl
            // as they were.
            if (lnks == null || lnks.Length == 0)
                return null;
            Lks = new Link[lnks.Length];
            for (int i = 0; i < lnks.Length; i++)
                Lks[i] = new Link(lnks[i]);
            if (tbl.ContainsKey(x))
                tbl[x] = Lks;
            else
                tbl.Add(x, Lks);
            lnkTbl = lnks;
            return Lks;
        }

        /// <summary>
        /// Yields one integer per table entry via GetOutputDataAsInteger, so entries without data
        /// become 0; the result is null when the table is null or empty.
        /// </summary>
        public int[] GetTransportLinkTableDataAsIntegerArray()
        {
            Link[] lnks = GetTransportLinkTable();
            if (lnks == null)
                return null;
            int[] Is = new int[lnks.Length];
            for (int i = 0; i < lnks.Length; i++)
                Is[i] = lnks[i].GetOutputDataAsInteger();
            return Is;
        }

        /// <summary>
        /// Same shape as the integer version, with 0.0 for entries without data.
        /// </summary>
        public double[] GetTransportLinkTableDataAsNumberArray()
        {
            Link[] lnks = GetTransportLinkTable();
            if (lnks == null)
                return null;
            double[] Ds = new double[lnks.Length];
            for (int i = 0; i < lnks.Length; i++)
                Ds[i] = lnks[i].GetOutputDataAsNumber();
            return Ds;
        }

        /// <summary>
        /// Same shape again, with null for entries whose transport returns no strings.
        /// </summary>
        public string[] GetTransportLinkTableDataAsStringArray()
        {
            Link[] lnks = GetTransportLinkTable();
            if (lnks == null)
                return null;
            string[] Ss = new string[lnks.Length];
            for (int i = 0; i < lnks.Length; i++)
                Ss[i] = lnks[i].GetOutputDataAsString();
            return Ss;
        }

        public int GetDisplayId()
        {
            if (parent == null)
                return -1;
            return parent.GetDisplayId();
        }

        /// <summary>
        /// Resets the transport's display id to -1, the same value GetDisplayId reports when there
        /// is no link.
        /// </summary>
        internal void ClearDisplayId()
        {
            if (parent != null)
                parent.SetDisplayId(-1);
        }

        public int GetLinkId()
        {
            if (parent == null)
                return -1;
            return parent.GetLinkId();
        }


        /// <summary>
        /// Display getters fall back to 0.0 or an empty string when no display settings were found,
        /// whether or not a link exists.
        /// </summary>
        public double GetDisplayYMax()
        {
            if (dsp == null)
                return 0.0;
            return dsp.GetYMaximum();
        }

        public double GetDisplayYMin()
        {
            if (dsp == null)
                return 0.0;
            return dsp.GetYMinimum();
        }

        public string GetDisplayYUnits()
        {
            if (dsp == null)
                return "";
            return dsp.GetYUnits();
        }

        public double GetDisplayXMax()
        {
            if (dsp == null)
                return 0.0;
            return dsp.GetXMaximum();
        }

        public double GetDisplayXMin()
        {
            if (dsp == null)
                return 0.0;
            return dsp.GetXMinimum();
        }

        public string GetDisplayXUnits()
        {
            if (dsp == null)
                return "";
            return dsp.GetXUnits();
        }

        public string GetDisplayDescription()
        {
            if (dsp == null)
                return "";
            return dsp.GetDescription();
        }

        public string GetAddress()
        {
            if (parent == null)
                return null;
            return parent.GetAddress();
        }

        public string GetProperty()
        {
            if (parent == null)
                return null;
            return parent.GetProperty();
        }

        public string GetProtocol()
        {
            if (parent == null)
                return null;
            return parent.GetProtocol();
        }

    }
}
