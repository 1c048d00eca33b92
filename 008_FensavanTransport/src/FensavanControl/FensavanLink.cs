/*
 * Wraps a FensavanTransport.FensavanLink so that Windows Forms controls can use it, and keeps
 * static registries of these wrappers. A wrapper is set up with a protocol, an address and a
 * property. Attach or Execute then opens the transport connection. Updates from an attached link
 * return through the nested callback class, which moves onto the owning UserControl's UI thread
 * and raises fensavanUpdated. Links are registered in lnkTbl under connection keys. Per-control
 * arrays in lstTbl are cached and rebuilt once markAsStale flags that control, and these tables
 * are read and changed under the lnkTbl lock. Static browsing and default queries go through a
 * shared anchor instance, created on first use, so callers need no link of their own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;

using FensavanTransport;

namespace FensavanControl
{
    public class FensavanLink
    {
        /// <summary>
        /// Handler signature for fensavanUpdated; the callback passes the same FensavanLink as both
        /// sender and lnk.
        /// </summary>
        public delegate void fensavanTransportUpdate(object sender, FensavanLink lnk);

        /// <summary>
        /// Raised by the nested callback after each transport update, either on the owning
        /// UserControl's UI thread or directly on the calling thread when there is no UserControl.
        /// </summary>
        public event fensavanTransportUpdate fensavanUpdated;

        public const int LINK_OK = 0;             // link status of a link whose last call succeeded
        /// <summary>
        /// Adapter handed to the transport as the update callback; it holds the owning wrapper and
        /// the control captured when it was built.
        /// </summary>
        private class fensavanCallback : FensavanTransport.FensavanLinkCallback
        {
            private FensavanLink thisFensavanLink = null;
            /// <summary>
            /// Captured once in the constructor, so a control set later with SetFensavanControl is
            /// not seen here. The constructor always runs before the owner's control can be set, so
            /// this is always null for links made by the public constructors.
            /// </summary>
            private Component thisFensavanControl = null;

            private delegate void callbackDelegate(FensavanTransport.FensavanConnection lnk);
            /// <summary>
            /// Non-null while a marshalled call is outstanding; it doubles as the busy flag that
            /// the spin loop waits on.
            /// </summary>
            private callbackDelegate cbInvokedDelegate = null;

            public fensavanCallback(FensavanLink alink)
                : base()
            {
                thisFensavanLink = alink;
                // A null link leaves the control null, and callbacks then take the direct path.
                if (alink != null) thisFensavanControl = alink.GetFensavanControl();
            }

            /// <summary>
            /// When called off the UI thread, this spins until no marshalled call is outstanding,
            /// then re-enters itself through Invoke. The flag is cleared once the marshalled call
            /// has run or failed.
            /// </summary>
            public void callback(FensavanTransport.FensavanConnection lnk)
            {
                // Only a UserControl is marshalled; any other Component, or no control, runs the
                // handler on the transport's calling thread.
                if ((thisFensavanControl != null) && (thisFensavanControl is UserControl))
                {
                    UserControl uc = (UserControl)thisFensavanControl;
                    if (uc.InvokeRequired)
                    {
                        // Busy-waits in 1 ms steps, so at most one marshalled update from any
                        // transport thread is in flight at a time.
                        while (cbInvokedDelegate != null)
                        {
                            System.Threading.Thread.Sleep(1);
                        }
                        // The flag is set before Invoke; the re-entered call on the UI thread sees
                        // InvokeRequired false, raises the event and clears the flag at the end of
                        // the direct path.
                        cbInvokedDelegate = new callbackDelegate(callback);
                        // Invoke is synchronous, so the transport thread blocks here until the UI
                        // thread has run the handler. When a subscriber throws, or the control is
                        // gone, the flag is cleared here.
                        try
                        {
                            uc.Invoke(cbInvokedDelegate, new object[] { lnk });
                        }
                        catch
                        {
                            cbInvokedDelegate = null;
                            // Rethrowing passes the subscriber's exception back to the transport
                            // thread that called back.
                            throw;
                        }
                        return;
                    }
                }
                // Locking on the adapter serializes handlers when several threads call back
                // without marshalling.
                lock (this)
                {
                    // Pending is cleared before subscribers run, so a handler that checks
                    // isCallbackPending sees false.
                    thisFensavanLink.setCallbackPending(false);
                    if (thisFensavanLink.fensavanUpdated != null) thisFensavanLink.fensavanUpdated(thisFensavanLink, thisFensavanLink);
                }
                cbInvokedDelegate = null;
                return;
            }
        }

        /// <summary>
        /// Null when construction failed; most instance methods then return a neutral value or
        /// throw.
        /// </summary>
        FensavanTransport.FensavanLink alnk = null;       // reference to the fensavan transport link
        Component thisFensavan = null;                // this fensavan
        string prot = null;                       // transport protocol
        int did = -1;                             // display link ID
        /// <summary>
        /// -1 means not attached; IsAttached and the per-control table rebuild both test lid &gt;=
        /// 0.
        /// </summary>
        int lid = -1;                             // fensavan link ID
        bool callbackPending = false;             // indicates that a callback is in progress
        /// <summary>
        /// Starts at -1; GetStatus refreshes it from the transport, and the four-argument Execute
        /// stores its result here.
        /// </summary>
        int sts = -1;                             // link status
        /// <summary>
        /// Filled by the first non-null result from GetOutputChannelNames and kept afterwards.
        /// </summary>
        string[] channelNames = null;             // cached channel names
        fensavanCallback thisCallback = null;         // my callback function
        /// <summary>
        /// Table key under which this link is registered; ClearFensavanLinkTable(target) and Detach
        /// use it to find the entry.
        /// </summary>
        string linkKey = null;                    // my key
        uint orderedId = 0;                       // my unique id to impose natural order insertion
        string addr;                              // connection address
        string prop;                              // connection property
        object cbref;                             // callback reference
        /// <summary>
        /// Replaced by Attach only for a positive interval; Execute overwrites it with its timeout.
        /// </summary>
        int intvl;                                // link interval
        /// <summary>
        /// Flags are OR-ed in by every Attach and Execute and never cleared here, so 0x2 followed
        /// by 0x4 leaves 0x6.
        /// </summary>
        int flgs;                                 // link flags
        object dout;                              // output data object
        object din;                               // input data object
        
        /// <summary>
        /// When protocol is null the transport's connection protocol is used. Any exception is
        /// logged and swallowed, so the object may exist with a null transport; TransportAvailable
        /// then reports false and Attach throws.
        /// </summary>
        public FensavanLink(string protocol)
        {
            try
            {
                if (alnk == null) alnk = new FensavanTransport.FensavanLink();
                SetProtocol(protocol == null ? alnk.GetConnectionProtocol() : protocol);
                intvl = alnk.GetConnectionInterval();
                thisCallback = new fensavanCallback(this);
                // The first wrapper ever built becomes the anchor that all static queries use,
                // whether it was made by a static call or by a caller.
                if (anchor == null) anchor = this;
                // Each instance gets a strictly increasing id. GetFensavanLinkTable sorts per-control
                // lists by this id to keep creation order.
                orderedId = ++orderedRefCounter;
            }
            catch (Exception e)
            {
                Debug.WriteLine("cannot create Fensavan Link" + e.Message);
            }
        }

        public FensavanLink()
            : this(null)
        {
        }

        /// <summary>
        /// Finalizer: detaches a still-attached transport. Links held in lnkTbl stay reachable, so
        /// they are not finalized while registered.
        /// </summary>
        ~FensavanLink()
        {
            if ((alnk != null) && !alnk.IsDetached())
                Detach();
        }
        
        public Component GetFensavanControl()
        {
            return thisFensavan;
        }

        /// <summary>
        /// Set this before MakeConnectionKey or ClearFensavanLinkTable(target) is used; the key
        /// prefix and the per-control table are both derived from it.
        /// </summary>
        public void SetFensavanControl(Component fensavan)
        {
            thisFensavan = fensavan;
        }

        /// <summary>
        /// Shared instance whose transport serves the static default, browsing and conversion
        /// calls.
        /// </summary>
        static FensavanLink anchor = null;
        /*
         * Tables of FensavanLink objects
         */

        static private OrderedDictionary olnkTbl = new OrderedDictionary();                             // key: connection key; data: FensavanLink reference
        /// <summary>
        /// Besides holding the registry, this dictionary is the lock object for lnkTbl, lstTbl and
        /// both stale flags.
        /// </summary>
        static private Dictionary<string, FensavanLink> lnkTbl = new Dictionary<string, FensavanLink>();      // key: connection key; data: FensavanLink reference
        /// <summary>
        /// Cached result of GetFensavanLinkTable(target), sorted by creation order and reused until
        /// the control is marked stale.
        /// </summary>
        static private Dictionary<Component, FensavanLink[]> lstTbl = new Dictionary<Component, FensavanLink[]>();// key: fensavan object; data: array of AcoLink references
        /// <summary>
        /// Fast-path flag: true while at least one control in lstStale may hold an out-of-date
        /// list.
        /// </summary>
        static private bool lnkTblStale = false;
        static private Dictionary<Component, bool> lstStale = new Dictionary<Component, bool>();     // key: fensavan object; data: stale flag: the LinkList[fensavan] needs update!

        /// <summary>
        /// Only incremented; each constructor takes the next value.
        /// </summary>
        static private uint orderedRefCounter = 0;                                                     // counter used to impose the natural insertion order of links

        /*
         * retrieve the FensavanTransport defaults, these may be available even before an FensavanTransport.FensavanLink object has been allocated. 
         * otherwise the API is using the defaults by themselves, so there is no need to allocate a transport model (thus a server connection) 
         * for retrieving defaults.
         * We're making it static such that it is independent from FensavanLink objects
         */
        static private int defaultInterval = 1000; // in msec
        /// <summary>
        /// Used as the interval by the Attach overloads without one, and as the timeout by the
        /// short Execute overloads.
        /// </summary>
        public static int GetDefaultInterval()
        {
            return defaultInterval;
        }

        static private string defaultProtocol = null;
        /// <summary>
        /// The first non-null protocol reported by the anchor's transport is cached, and later
        /// changes to it are not picked up.
        /// </summary>
        public static string GetDefaultProtocol()
        {
            if (anchor == null) anchor = new FensavanLink();
            if ((defaultProtocol == null) && (anchor.alnk != null)) defaultProtocol = anchor.alnk.GetProtocol();
            return defaultProtocol;
        }

        /// <summary>
        /// Returns "&lt;unavailable&gt;" when the anchor has no transport; a null protocol falls
        /// back to the cached default.
        /// </summary>
        public static string GetDefaultContext(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return "<unavailable>";
            if (defaultProtocol == null) defaultProtocol = anchor.alnk.GetProtocol();
            if (protocol == null) protocol = defaultProtocol;
            return anchor.alnk.GetDefaultContext(protocol);
        }

        /// <summary>
        /// Same fallback rules as GetDefaultContext, asking the transport for the default server.
        /// </summary>
        public static string GetDefaultServer(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return "<unavailable>";
            if (defaultProtocol == null) defaultProtocol = anchor.alnk.GetProtocol();
            if (protocol == null) protocol = defaultProtocol;
            return anchor.alnk.GetDefaultServer(protocol);
        }

        /// <summary>
        /// Same fallback rules as GetDefaultContext, asking the transport for the default device.
        /// </summary>
        public static string GetDefaultDevice(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return "<unavailable>";
            if (defaultProtocol == null) defaultProtocol = anchor.alnk.GetProtocol();
            if (protocol == null) protocol = defaultProtocol;
            return anchor.alnk.GetDefaultDevice(protocol);
        }

        /// <summary>
        /// Same fallback rules as GetDefaultContext, asking the transport for the default property.
        /// </summary>
        public static string GetDefaultProperty(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return "<unavailable>";
            if (defaultProtocol == null) defaultProtocol = anchor.alnk.GetProtocol();
            if (protocol == null) protocol = defaultProtocol;
            return anchor.alnk.GetDefaultProperty(protocol);
        }
        

        public string GetAddress()
        {
            return addr;
        }

        public string GetProperty()
        { 
            return prop; 
        }

        public string GetProtocol()
        {
            return prot;
        }

        /// <summary>
        /// Forwards to the transport only when one exists; the field is set either way.
        /// </summary>
        public void SetProtocol(string protocol)
        {
            prot = protocol;
            if (alnk != null) alnk.SetProtocol(prot);
        }

        public int GetDisplayId()
        {
            return did;
        }

        public void SetDisplayId(int id)
        {
            did = id;
        }

        /// <summary>
        /// Marks the link detached without touching the transport.
        /// </summary>
        public void SetIdle()
        {
            lid = -1;
        }

        public int GetLinkId()
        {
            return lid;
        }

        public void SetLinkId(int value)
        {
            lid = value;
        }

        public bool IsAttached()
        {
            return lid >= 0 ? true : false;
        }

        public bool isCallbackPending()
        { 
            return callbackPending; 
        }

        public void setCallbackPending(bool value)
        { 
            callbackPending = value; 
        }

        public bool TransportAvailable()
        {
            return (alnk != null);
        }

        /// <summary>
        /// Without a transport this returns the last stored value, -1 if nothing ran.
        /// </summary>
        public int GetStatus()
        {
            if (alnk != null) sts = alnk.GetLinkStatus();
            return sts;
        }

        /// <summary>
        /// Read from the transport each time; it is not cached in this class.
        /// </summary>
        public string GetStatusString()
        {
            if (alnk != null) return alnk.GetLinkStatusString();
            return "no link exists for this fensavan";
        }

        public bool HasLinkStatusChanged()
        {
            if (alnk != null) return alnk.HasLinkStatusChanged();
            return false;
        }

        public void SetOutputDataObject(object value)
        {
            dout = value;
        }

        public object GetOutputDataObject()
        {
            return dout;
        }

        public object GetInputDataObject()
        {
            return din;
        }

        public object GetCallbackReference()
        {
            return cbref;
        }


        public static string GetConnectionAddress(string protocol, string context, string subsystem, string server, string device)
        {
            // A missing anchor is created with the caller's protocol, so that protocol also
            // becomes the anchor's.
            if (anchor == null) anchor = new FensavanLink(protocol);
            return anchor.alnk.GetConnectionAddress(protocol, context, subsystem, server, device);
        }

        public static string GetConnectionHostAddress(string protocol, string address, string property)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            return anchor.alnk.GetConnectionHostAddress(protocol, address, property);
        }

        /// <summary>
        /// Not wrapped in try/catch, unlike the list queries below, so transport errors reach the
        /// caller.
        /// </summary>
        public static string[] GetProtocolList()
        {
            if (anchor == null) anchor = new FensavanLink();
            return anchor.alnk.GetProtocolList();
        }

        /// <summary>
        /// Results are sorted in place. A null list makes Array.Sort throw ArgumentNullException,
        /// so both a failed query and a null list yield the single entry "&lt;unavailable&gt;".
        /// </summary>
        public static string[] GetContextList(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            string[] ctxts = null;
            try
            {
                ctxts = anchor.alnk.GetContextList(protocol);
                Array.Sort(ctxts);

            }
            catch (Exception e)
            {
                ctxts = new string[] { "<unavailable>" };
            }
            return ctxts;
        }

        /// <summary>
        /// Same error handling as GetContextList: sorted, or "&lt;unavailable&gt;" on failure or a
        /// null list.
        /// </summary>
        public static string[] GetSubSystemList(string protocol, string context)
        {

            if (anchor == null) anchor = new FensavanLink(protocol);
            string[] subsys = null;
            try
            {
                subsys = anchor.alnk.GetSubSystemList(protocol, context);
                Array.Sort(subsys);
            }
            catch (Exception e)
            {
                subsys = new string[] { "<unavailable>" };
            }
            return subsys;
        }

        /// <summary>
        /// Same error handling as GetContextList, for the server names below a subsystem.
        /// </summary>
        public static string[] GetServerList(string protocol, string context, string subsystem)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            string[] servers = null;
            try
            {
                servers = anchor.alnk.GetServerList(protocol, context, subsystem);
                Array.Sort(servers);
            }
            catch (Exception e)
            {
                servers = new string[] { "<unavailable>" };
            }
            return servers;
        }

        /// <summary>
        /// Same error handling as GetContextList, for the property names.
        /// </summary>
        public static string[] GetPropertyList(string protocol, string context, string subsystem, string server, string device)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            string[] properties = null;
            try
            {
                properties = anchor.alnk.GetPropertyList(protocol, context, subsystem, server, device);
                Array.Sort(properties);
            }
            catch (Exception e)
            {
                properties = new string[] { "<unavailable>" };
            }
            return properties;
        }

        /// <summary>
        /// Unlike the other lists, device names keep the transport's order, and a null result is
        /// returned as is.
        /// </summary>
        public static string[] GetDeviceList(string protocol, string context, string subsystem, string server, string property)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            string[] devices = null;

            try
            {
                devices = anchor.alnk.GetDeviceList(protocol, context, subsystem, server, property);
            }
            catch (Exception e)
            {
                devices = new string[] { "<unavailable>" };
            }
            return devices;
        }

        /// <summary>
        /// Returns null on failure, so callers must allow for a null dictionary.
        /// </summary>
        public static IDictionary<string, int> GetFlagsList(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            IDictionary<string, int> flagList = null;
            try
            {
                flagList = anchor.alnk.GetFlagsList(protocol);
            }
            catch (Exception e)
            {                
                flagList = null;
            }
            return flagList;
        }

        /// <summary>
        /// Any transport error is reported as false.
        /// </summary>
        public static bool HasPropertyQueryPrecedence(string protocol, string context, string subsystem, string server, string property)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            try
            {
                return anchor.alnk.HasPropertyQueryPrecedence(protocol, context, subsystem, server);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public static bool HasPropertyQueryPrecedence(string protocol, string context, string subsystem, string server)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            try
            {
                return anchor.alnk.HasPropertyQueryPrecedence(protocol, context, subsystem, server);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Any transport error is reported as false.
        /// </summary>
        public static bool HasDeviceQueryPrecedence(string protocol, string context, string subsystem, string server)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            try
            {
                return anchor.alnk.HasDeviceQueryPrecedence(protocol, context, subsystem, server);
            }
            catch (Exception e)
            {
                return false;
            }
        }




        /// <summary>
        /// Takes effect only when nothing is subscribed yet; otherwise the given handler is
        /// ignored, and += is needed to add more handlers.
        /// </summary>
        public void SetTransportUpdatedEvent(fensavanTransportUpdate evn)
        {
            if (fensavanUpdated == null) fensavanUpdated = evn;
        }

        /// <summary>
        /// When the anchor already exists, the protocol field of a given link is copied into
        /// anchor.prot directly, without forwarding it to the anchor's transport. A cached dout on
        /// the link is returned without asking the transport.
        /// </summary>
        public static object GetOutputDataObject(FensavanLink link, string address, string property, object Reference, int Capacity)
        {
            if (anchor == null) anchor = new FensavanLink(); else if (link != null) anchor.prot = link.prot;
            bool haveLink = (link != null) && (link.alnk != null);
            // A link without a transport borrows the anchor's; in that case the result is not
            // cached on the link.
            FensavanTransport.FensavanLink alnk = haveLink ? link.alnk : anchor.alnk;
            if (haveLink && (link.dout != null)) return link.dout;

            object obj = alnk.GetOutputDataObject(address, property, Reference, Capacity);
            if (haveLink) link.dout = obj;
            return obj;
        }



        public static object GetOutputDataObject(string address, string property, object Reference, int Capacity)
        {
            return GetOutputDataObject(null, address, property, Reference, Capacity);
        }

        /// <summary>
        /// Same caching rule as the five-argument form, letting the transport choose the capacity.
        /// </summary>
        public static object GetOutputDataObject(FensavanLink link, string address, string property)
        {
            if (anchor == null) anchor = new FensavanLink();
            else if (link != null) anchor.prot = link.prot;
            bool haveLink = (link != null) && (link.alnk != null);
            FensavanTransport.FensavanLink alnk = haveLink ? link.alnk : anchor.alnk;
            if (haveLink && (link.dout != null)) return link.dout;
            object obj = alnk.GetOutputDataObject(address, property);
            if (haveLink) link.dout = obj;
            return obj;
        }

        public static object GetOutputDataObject(string address, string property)
        {
            return GetOutputDataObject(null, address, property);
        }

        /// <summary>
        /// For arrays the element type is used, so a double[] reference converts with
        /// typeof(double); a null reference yields null.
        /// </summary>
        public static object GetDataObjectFromString(object reference, string data)
        {
            if (reference == null) return null;
            Type type = reference is Array ? reference.GetType().GetElementType() : reference.GetType();
            return GetDataObjectFromString(type, data);
        }

        public static object GetDataObjectFromString(Type type, string data)
        {
            return GetDataObjectFromString(null, type, data);
        }
        /// <summary>
        /// A null link uses the anchor's protocol field; a link without a transport still supplies
        /// its own protocol but uses the anchor's transport.
        /// </summary>
        public static object GetDataObjectFromString(FensavanLink link, Type type, string data)
        {
            if (anchor == null) anchor = new FensavanLink();
            FensavanTransport.FensavanLink alnk = ((link != null) && (link.alnk != null)) ? link.alnk : anchor.alnk;
            string prot = link == null ? anchor.prot : link.prot;

            return alnk.GetDataObjectFromString(prot, type, data);
        }
        public static object GetDataObjectFromStringArray(Type type, string[] data)
        {
            return GetDataObjectFromStringArray(null, type, data);
        }

        /// <summary>
        /// Same transport and protocol selection as GetDataObjectFromString, for an array of
        /// strings.
        /// </summary>
        public static object GetDataObjectFromStringArray(FensavanLink link, Type type, string[] data)
        {
            if (anchor == null) anchor = new FensavanLink();
            FensavanTransport.FensavanLink alnk = ((link != null) && (link.alnk != null)) ? link.alnk : anchor.alnk;
            string prot = link == null ? anchor.prot : link.prot;
            return alnk.GetDataObjectFromStringArray(prot, type, data);
        }

        /// <summary>
        /// Always uses the anchor's transport, whichever link the data object belongs to.
        /// </summary>
        public static void FillDataObjectFromString(string protocol, object dataObject, string dataString)
        {
            if (anchor == null) anchor = new FensavanLink();
            anchor.alnk.FillDataObjectFromString(protocol, dataObject, dataString);
        }

        /// <summary>
        /// Fills this link's current output object, so call it after dout has been set by Attach,
        /// Execute or SetOutputDataObject.
        /// </summary>
        public void FillDataObjectFromString(string protocol, string dataString)
        {
            FillDataObjectFromString(protocol, dout, dataString);
        }

        /// <summary>
        /// Zero without a transport; otherwise the transport's completion size for the last call.
        /// </summary>
        public int GetOutputCompletionLength()
        {
            if (alnk == null) return 0;
            return alnk.GetLinkCompletionSize();
        }

        public double GetTimeStamp()
        {
            if (alnk == null) return 0.0;
            return alnk.GetLinkTimestamp();
        }

        public int GetDataTag()
        {
            if (alnk == null) return 0;
            return alnk.GetLinkTag();
        }

        /// <summary>
        /// The single settings object is wrapped in a one-element array; null when there is no
        /// transport or no settings.
        /// </summary>
        public static FensavanTransport.DisplaySettings[] GetDisplaySettings(string protocol, string address, string property)
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return null;
            FensavanTransport.DisplaySettings ds = anchor.alnk.GetDisplaySettings(protocol, address, property);
            return ds == null ? null : new FensavanTransport.DisplaySettings[] { ds };
        }

        /// <summary>
        /// The labels of the protocol's browsing levels (context, subsystem, server, device,
        /// property, flags); null when the transport names none.
        /// </summary>
        public static string[] GetBrowsingHierarchy(string protocol)
        {
            if (anchor == null) anchor = new FensavanLink(protocol);
            if (anchor.alnk == null) return null;
            return anchor.alnk.GetBrowsingHierarchy(protocol);
        }

        public static bool GetAddrBrowsing()
        {
            if (anchor == null) anchor = new FensavanLink();
            if (anchor.alnk == null) return false;
            return anchor.alnk.GetAddrBrowsing();
        }

        public double[] GetOutputXAxis()
        {
            if (alnk == null) return null;
            return alnk.GetXAxis();
        }

        public double[] GetOutputYAxis()
        {
            if (alnk == null) return null;
            return alnk.GetYAxis();
        }

        public string[] GetOutputDataAsString()
        {
            if (alnk == null) return null;
            return alnk.GetDataAsString();
        }

        /// <summary>
        /// With a delimiter, the values come joined by it as one element.
        /// </summary>
        public string[] GetOutputDataAsString(string delimiter)
        {
            string[] data = GetOutputDataAsString();
            if ((data == null) || (delimiter == null)) return data;
            // For example, {"1","2"} with ", " becomes {"1, 2"}; an empty array becomes one empty
            // string.
            return new string[] { string.Join(delimiter, data) };
        }

        public double[] GetOutputDataAsDouble()
        {
            if (alnk == null) return null;
            return alnk.GetDataAsNumber();
        }

        public int[] GetOutputDataAsInteger()
        {
            if (alnk == null) return null;
            return alnk.GetDataAsInteger();
        }

        /// <summary>
        /// For a transport that is not yet initialized, the factory is asked by linkKey. If that
        /// fails, the first initialized link of the same control answers instead.
        /// </summary>
        public string[] GetOutputChannelNames()
        {
            if (alnk == null) return null;
            FensavanTransport.FensavanLink flnk = alnk;
            if (!alnk.IsInitialized())
            {
                /* 
                 * We may have allocated a pseudo FensavanTransport (returned by GetDefaultXXX() methods). 
                 * First try to get a connection from a factory ...
                 * That may fail if no suitable registry entries are found in the factory table, because of an incomplete constructor (dout or din are null) 
                 * Solution: look up the Fensavan Link from the Hash Table ...
                 */
                flnk = FensavanLinkFactory.GetFensavanLink(linkKey);
                if (flnk == null)
                {
                    FensavanLink lnk = GetFensavanLink(GetFensavanControl());
                    if (lnk != null) return lnk.GetOutputChannelNames();
                }
            }
            // Once cached, names are returned without asking the transport again.
            if (channelNames != null) return channelNames;
            if (flnk == null) return null;
            string[] chNames = flnk.GetChannelNames();
            // A null answer is not cached, so the next call asks again.
            if (chNames != null) channelNames = chNames;
            return chNames;
        }

        /// <summary>
        /// Attaches with no data objects, no extra flags, the default interval and no reference.
        /// </summary>
        public int Attach()
        {
            return Attach(null, null, 0, defaultInterval, null);
        }


        public int Attach(object DataOut)
        {
            return Attach(DataOut, null, 0, defaultInterval, null);
        }

        public int Attach(object DataOut, int Flags)
        {
            return Attach(DataOut, null, Flags, defaultInterval, null);
        }

        /// <summary>
        /// The order matters here. The id is cleared and the table entry removed before the owning
        /// control is marked stale, so the next GetFensavanLinkTable rebuild leaves this link out.
        /// </summary>
        public int Detach()
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");

            lid = -1;// invalidate anyway
            // The removal happens under the lnkTbl lock, as in AddFensavanLink and RmvFensavanLink.
            string key = GetConnectionKey();
            // The stale mark comes after the removal, in the same lock, so the rebuild below
            // cannot see the old entry.
            lock (lnkTbl)
            {
                if (key != null)
                    lnkTbl.Remove(key);

                markAsStale(this);
            }

            // Rebuilding right away refreshes this control's cached list; the check only logs and
            // does not stop the detach.
            FensavanLink[] links = GetFensavanLinkTable(GetFensavanControl());
            if (links.Contains(this))
            {
                Debug.WriteLine(GetConnectionKey() + " not removed from fensavan link table!");
            }


            // The transport detach comes last, after the wrapper state has been cleared.
            return alnk.Detach();
        }
        public int Detach(FensavanTraceParameters param)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");
            if (param != null)
            {
                // Trace monitoring is stopped before the normal detach when trace parameters are
                // passed.
                alnk.StopMonitorTrace();
            }
            return Detach();
        }

        public int Execute()
        {
            return Execute(null, null, 0, defaultInterval);
        }

        public int Execute(object DataOut)
        {
            return Execute(DataOut, null, 0, defaultInterval);
        }

        public int Execute(object DataOut, int Flags)
        {
            return Execute(DataOut, null, Flags, defaultInterval);
        }

        public int Execute(object DataOut, object DataIn, int Flags)
        {
            return Execute(DataOut, DataIn, Flags, defaultInterval);
        }

        /// <summary>
        /// The connection is built with the accumulated flgs, but the transport's Execute receives
        /// only this call's Flags, and timeout replaces the stored interval.
        /// </summary>
        public int Execute(object DataOut, object DataIn, int Flags, int timeout)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");

            dout = DataOut;
            din = DataIn;
            flgs |= Flags;
            intvl = timeout;

            // A synchronous call has no callback reference, so any earlier one is dropped.
            cbref = null;

            // The connection is re-established from the stored protocol, address and property,
            // which must be set by SetConnectionAddress first.
            alnk.GetConnection(prot, addr, prop, dout, din, flgs, thisFensavan);

            alnk.SetFensavanControlLink(this);

            return sts = alnk.Execute(Flags, timeout);
        }

        /// <summary>
        /// Sub-range variant: Offset and Length go to the connection. Its returned status is not
        /// stored in sts, but GetStatus reads the status from the transport in any case.
        /// </summary>
        public int Execute(object DataOut, int Offset, int Length, object DataIn, int Flags, int timeout)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");

            dout = DataOut;
            din = DataIn;
            flgs |= Flags;
            intvl = timeout;
            cbref = null;
            alnk.GetConnection(prot, addr, prop, dout, Offset, Length, din, flgs, thisFensavan);
            alnk.SetFensavanControlLink(this);

            return alnk.Execute(Flags, timeout);
        }

        /// <summary>
        /// Returns the new link id; a negative value leaves IsAttached false. Non-positive
        /// intervals keep the previous interval.
        /// </summary>
        public int Attach(object DataOut, object DataIn, int Flags, int interval, object reference)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");

            dout = DataOut;
            din = DataIn;
            flgs |= Flags;
            if (interval > 0) intvl = interval;
      
            alnk.GetConnection(prot, addr, prop, dout, din, flgs, thisFensavan);

            alnk.SetFensavanControlLink(this);

            // Trace parameters switch to trace monitoring: the triggered setting and interval go
            // to MonitorTrace, and no callback reference is kept.
            if (reference is FensavanTraceParameters)
            {
                FensavanTraceParameters TraceParams = (FensavanTraceParameters)reference;
                /* reset any avaialble FensavanLinkCallback references ... makes no sense to define and registered.... */

                lid = alnk.MonitorTrace(TraceParams.IsTriggeredUpdates, intvl, thisCallback);
                cbref = null;
            }
            else
            {
                cbref = reference;
                // The transport link itself is passed as the callback context, and thisCallback
                // raises fensavanUpdated.
                lid = alnk.Attach(flgs, intvl, alnk, thisCallback);
            }

            return lid;
        }


        /*
         *  Attach to a structure element
         *  TeDspJob
         *  OUT: {Instruction: cmd1}  
         *  in cmd1 = {Value: 2}
         */

        public int Attach(object DataOut, int Offset, int Length, object DataIn, int Flags, int interval, object reference)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");

            dout = DataOut;
            din = DataIn;
            flgs |= Flags;
            if (interval > 0) intvl = interval;
            cbref = reference;

            alnk.GetConnection(prot, addr, prop, dout, Offset, Length, din, flgs, thisFensavan);

            alnk.SetFensavanControlLink(this);

            lid = alnk.Attach(flgs, intvl, alnk, thisCallback);

            return lid;
        }
        

        /// <summary>
        /// Re-establishes the connection from the stored fields before asking for history between
        /// StartTime and StopTime; Length is passed by reference to the transport.
        /// </summary>
        public int GetHistoryPoints(double [][] data, ref int Length, double StartTime, double StopTime, int Flags, int timeout)
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");
            alnk.GetConnection(prot, addr, prop, dout, din, flgs, thisFensavan);
            return alnk.GetHistoryPoints(data, ref Length, StartTime, StopTime, Flags, timeout);
        }

        public int GetImage(ref Bitmap bt, ref string header)
        {
            if (alnk == null) throw new System.Exception("link target does nor exist or is not yet initialized");
            return alnk.GetImage(ref bt, ref header);
        }

        public int GetTraceData(ref FensavanTrace tData)
        {
            if (alnk == null) throw new System.Exception("link target does nor exist or is not yet initialized");
            return alnk.GetTraceData(ref tData);
        }


        /// <summary>
        /// Throws when there is no transport; otherwise it returns the transport's flags, not the
        /// local flgs.
        /// </summary>
        public int GetLinkFlags()
        {
            if (alnk == null) throw new System.Exception("link target does not exist or is not yet initialized");
         
            return alnk.GetFlags();
        }

        /// <summary>
        /// Keeps the current protocol and property.
        /// </summary>
        public void SetConnectionAddress(string address)
        {
            SetConnectionAddress(null, address, null);
        }

        public void SetConnectionAddress(string address, string property)
        {
            SetConnectionAddress(null, address, property);
        }

        /// <summary>
        /// An address of the form //prot/rest splits the embedded protocol off. The embedded
        /// protocol is used only when none is passed in. For example, "//LANRONIA/ctx/srv" gives the
        /// protocol "LANRONIA" and the address "/ctx/srv", with the leading slash kept. A null property
        /// keeps the previous one.
        /// </summary>
        public void SetConnectionAddress(string protocol, string address, string property)
        {
            if (address == null)
                throw new System.Exception("the 'address' parameter cannot be empty!");

            if (address.StartsWith("//"))
            {
                string protocol2;
                string tmpStr = address.Substring(2);
                int protDelim;
                // An address such as "//abc" with no later slash has no address part and throws.
                if ((protDelim = tmpStr.IndexOf('/')) < 0)
                    throw new System.Exception("the 'address' parameter specifies a protocol but no address!");
                protocol2 = tmpStr.Substring(0, protDelim);
                // An empty protocol segment, as in "///x", leaves the passed protocol untouched.
                if ((protocol2.Length > 0) && (protocol == null || protocol.Length == 0)) protocol = protocol2;
                address = tmpStr.Substring(protDelim);
                if (address.Length == 0)
                    throw new System.Exception("the 'address' parameter specifies a protocol but no address!");
            }


            // A null protocol keeps the current one, both here and in the transport.
            if (protocol != null) SetProtocol(protocol);
            addr = address;
            if (property != null) prop = property;
        }

        /// <summary>
        /// Returns -1 when there is no transport, otherwise the transport's result.
        /// </summary>
        public int LockAccess(string address)
        {
            if (alnk != null)
            {
                return alnk.LockAccess(address); 
            }

            return -1;
        }

        public int UnlockAccess(string address)
        {
            if (alnk != null)
            {
                return alnk.UnlockAccess(address);
            }

           return -1;
        }

        /// <summary>
        /// Returns a snapshot copied under the lock, so callers can iterate while links are added
        /// or removed.
        /// </summary>
        public static FensavanLink[] GetFensavanLinkTable()
        {
            FensavanLink[] res;
            lock (lnkTbl) { res = lnkTbl.Values.ToArray(); }
            return res;
        }

        /// <summary>
        /// With ignoreCache the control's cached list is rebuilt from the table.
        /// </summary>
        public static FensavanLink[] GetFensavanLinkTable(Component target, bool ignoreCache)
        {
            if (ignoreCache && (target != null))
            {
                lock (lnkTbl)
                {
                    // The global flag must be set too, because isLinkTableStale checks it before
                    // the per-control flag.
                    lnkTblStale = true;
                    lstStale[target] = true;
                }
            }
            return GetFensavanLinkTable(target);
        }

        /*
         * provide the list of Fensavan Links that are associated with the specified control
         * all table entries are returned if control ref is null!
         */

        public static FensavanLink[] GetFensavanLinkTable(Component target)
        {
            // A null target returns every registered link, attached or not, without touching the
            // cache.
            lock (lnkTbl)
            {
                if (target == null)
                {
                    if (lnkTbl == null) return null;
                    return lnkTbl.Values.ToArray();
                }

                FensavanLink[] links = null;
                // A cached list is reused only when the control is not stale and the list is
                // non-empty, so an empty list is always rebuilt.
                if (!isLinkTableStale(target))
                {
                    if (lstTbl.TryGetValue(target, out links))
                    {
                        if (links.Length > 0)
                        {
                            return links;
                        }
                    }
                }
                /* 
                 * links may exist, but are recorded for another control, or ...
                 * links exist, but have ben deleted or removed from server dir(not in use),
                 * e.g. causes return of null from the factory call 
                 */
                FensavanLink[] lnks = lnkTbl.Values.ToArray();
                if (lnks == null)
                {
                    links = new FensavanLink[1];
                }
                else
                {
                    links = new FensavanLink[lnks.GetLength(0)];
                    int n = 0;
                    // Keeps only the links of this control that are attached (lid >= 0).
                    foreach (FensavanLink l in lnks)
                    {
                        if (l.thisFensavan != target) continue;                        
                        if (l.lid < 0) continue;
                        links[n++] = l;
                    }
                    Array.Resize(ref links, n);                    
                }
                // ordering of link table will be enforced..
                Array.Sort(links, (a1, a2) => a1.orderedId.CompareTo(a2.orderedId));
                FensavanLink [] oldLinks = null;
                if(lstTbl.TryGetValue(target, out oldLinks))
                {
                    // When the new list holds the same links as the cached array, the cached array
                    // is kept, so callers holding it keep the same reference.
                    bool isSame = links.Count() == oldLinks.Count();
                    if (isSame)
                    {
                        foreach (FensavanLink l in oldLinks)
                        {
                            if(!links.Contains(l))
                            {
                                isSame = false;
                                break;
                            }
                        }
                    }
                    if (isSame)
                    {
                        return oldLinks;
                    }
                }
                if (lstTbl.ContainsKey(target)) lstTbl.Remove(target);
                lstTbl.Add(target, links);
                // Only this control's flag is cleared; the global flag is then recomputed as the
                // OR of all per-control flags.
                if (lstStale.ContainsKey(target)) lstStale[target] = false;
                bool isStale = false;
                foreach(bool l in lstStale.Values)
                {
                    if (l) { isStale = true; break; }
                }
                lnkTblStale = isStale;
                return links;               
            }
            
        }



        
        // GetFensavanLink(key) is declared public only for plugin internal purpose!
        public static FensavanLink GetFensavanLink(string key)
        {
            lock (lnkTbl)
            {
                if (key == null) return null;
                if (lnkTbl.ContainsKey(key)) return lnkTbl[key];
       
            }
            return null;
        }


        /*
         * return the first matching Fensavan Link object, referenced by control pointer
         */
        public static FensavanLink GetFensavanLink(object fensavan)
        {
            if (fensavan == null) return null;
            string key = fensavan.GetHashCode().ToString();
            lock (lnkTbl)
            {
                string[] keys = lnkTbl.Keys.ToArray();
                foreach (string s in keys)
                {
                    if (s.StartsWith(key))
                        if (lnkTbl[s].alnk != null)
                        {
                            if (!lnkTbl[s].alnk.ToString().StartsWith("unitialized"))
                            {
                                return lnkTbl[s];
                            }
                        }
                }
            }      
            return null;
        }



        /// <summary>
        /// True only when the global flag is set and this control has an entry that is true; a
        /// control never marked is never stale.
        /// </summary>
        static private bool isLinkTableStale(Component fensavan)
        {
            if (!lnkTblStale)
                return false;
            if (fensavan == null)
                return false;
            if (lstStale.ContainsKey(fensavan) == false)
                return false;
            return (lstStale[fensavan]);
        }



        /// <summary>
        /// Callers hold the lnkTbl lock. A link without a control only sets the global flag.
        /// </summary>
        static private void markAsStale(FensavanLink lnk)
        {
            lnkTblStale = true;
            Component fensavan = lnk.GetFensavanControl();
            if (fensavan == null) return;
            if (!lstStale.ContainsKey(fensavan))
            {
                lstStale.Add(fensavan, true);
            }
            else
            {
                lstStale[fensavan] = true;
            }
        }


        /*
         * add with checking and marking table as stale or outdated!
         */

        public static void AddFensavanLink(string key, FensavanLink lnk)
        {
            lock (lnkTbl)
            {

                if (lnkTbl.ContainsKey(key)) return;
                lnkTbl.Add(key, lnk);
                markAsStale(lnk);
            }

        }

        /// <summary>
        /// Marks the control stale before removing, while the entry is still readable; a missing
        /// key does nothing.
        /// </summary>
        public static void RmvFensavanLink(string key)
        {
            if (key == null) return;
            lock (lnkTbl)
            {
                if (lnkTbl.ContainsKey(key))
                {
                    FensavanLink lnk = lnkTbl[key];
                    markAsStale(lnk);
                    lnkTbl.Remove(key);
                }
            }
        }

        /// <summary>
        /// Detach takes the lnkTbl lock again, which works because the monitor is reentrant on the
        /// same thread. A link without a transport makes Detach throw, which ends the loop before
        /// Clear.
        /// </summary>
        public static void ClearFensavanLinkTable()
        {
            lock (lnkTbl)
            {
                foreach (FensavanLink l in lnkTbl.Values.ToArray())
                {
                    l.Detach();
                }
                lnkTbl.Clear();
            }
        }

        /// <summary>
        /// The matches are collected first, because Detach removes entries from lnkTbl. Enumerating
        /// it directly while detaching would throw. This requires thisFensavan to be set.
        /// </summary>
        public static void ClearFensavanLinkTable(Component target)
        {
            lock (lnkTbl)
            {
                var tmpList = new Dictionary<string, FensavanLink>();
                foreach (FensavanLink l in lnkTbl.Values)
                {
                    if (l.GetFensavanControl() == target)
                    {
                        tmpList.Add(l.GetConnectionKey(), l);
                    }
                }
                foreach (FensavanLink l in tmpList.Values)
                {
                    l.Detach();
                }
            }
        }


        /// <summary>
        /// Null until SetConnectionKey or MakeConnectionKey has run.
        /// </summary>
        public string GetConnectionKey()
        {
            return linkKey;
        }

        public void SetConnectionKey(string key)
        {
            linkKey = key;
        }

        /*
         * make key for this working instance AND store it ....
         */
        public string MakeConnectionKey(string Protocol, string Address, string Property, object DataOut, object DataIn, int Flags)
        {
            /*
             * FensavanTransport.FensavanLink.MakeConnectionKey() requires that some (invisible) properties have been set before.
             * it relies on the correctly determined protocol ...
             */

            // generate attachment key
            string tmpKey = FensavanTransport.FensavanLink.MakeConnectionKey(Protocol, Address, Property, DataOut, DataIn, Flags, thisFensavan);
            // The hash-code prefix lets GetFensavanLink(object) find a control's links by key
            // prefix. The key is stored on the link but not registered in lnkTbl.
            linkKey = thisFensavan.GetHashCode().ToString() + tmpKey;
            return linkKey;
        }

        /// <summary>
        /// Builds the key with null data objects and zero flags, so it equals only keys built the
        /// same way, such as those made by the four- and five-argument GetFensavanLink.
        /// </summary>
        public static void RmvFensavanLink(string protocol, string address, string property, object fensavan)
        {
            string key = FensavanTransport.FensavanLink.MakeConnectionKey(protocol, address, property, null, null, 0, fensavan);
            RmvFensavanLink(key);
        }


        public static FensavanLink GetFensavanLink(string protocol, string address, string property, object fensavan)
        {
            return GetFensavanLink(protocol, address, property, fensavan, true);
        }

        /// <summary>
        /// Looks up or creates the link for this control and connection; with isTableEntry false a
        /// new link is returned without being registered.
        /// </summary>
        public static FensavanLink GetFensavanLink(string protocol, string address, string property, object fensavan, bool isTableEntry)
        {
            string linkKey = FensavanTransport.FensavanLink.MakeConnectionKey(protocol, address, property, null, null, 0, fensavan);
            FensavanLink lnk = GetFensavanLink(linkKey);



            /*
             * may happen that fensavan links of plotter (with no Klistener) are registered with a pseudo link key!
             */
            if ((lnk != null) && (lnk.alnk != null) && lnk.alnk.ToString().StartsWith("unitialized"))
            {
                FensavanLink lnk2 = GetFensavanLink(fensavan);
                if (lnk2 != null)
                {
                    if ((lnk2.addr.Equals(address, StringComparison.CurrentCultureIgnoreCase) &&
                        lnk2.prop.Equals(property, StringComparison.CurrentCultureIgnoreCase)) ||
                        lnk2.lid < 0)
                    {
                        lnk = lnk2;
                    }
                }

            }


            if (lnk == null)
            {
                // A null key from the transport means no link can be made, so null is returned.
                if (linkKey == null) return null;
                lnk = new FensavanLink(protocol);
                lnk.SetConnectionAddress(protocol, address, property);
                lnk.SetConnectionKey(linkKey);
                lnk.SetFensavanControl((Component)fensavan);

                if(isTableEntry) AddFensavanLink(linkKey, lnk);
            }
            return lnk;
        }

        /// <summary>
        /// Data objects and flags are part of this key, and a newly created link is always
        /// registered.
        /// </summary>
        public static FensavanLink GetFensavanLink(string protocol, string address, string property, object dataOut, object dataIn, int flags, object fensavan)
        {


            string linkKey = FensavanTransport.FensavanLink.MakeConnectionKey(protocol, address, property, dataOut, dataIn, flags, fensavan);
            FensavanLink lnk = GetFensavanLink(linkKey);
            if (lnk == null)
            {
                if (linkKey == null) return null;
                lnk = new FensavanLink(protocol);
                lnk.SetConnectionAddress(protocol, address, property);
                lnk.SetConnectionKey(linkKey);
                lnk.SetFensavanControl((Component)fensavan);
                AddFensavanLink(linkKey, lnk);
            }

            return lnk;
        }
    }

    /// <summary>
    /// Passed as the reference argument of Attach to select trace monitoring; IsTriggeredUpdates
    /// goes to MonitorTrace as its first argument.
    /// </summary>
    public class FensavanTraceParameters
    {
       bool triggered = false;

       public bool IsTriggeredUpdates
       {
           get { return triggered; }
           set { triggered = value; }
       }
    }
}
