/*
 * Base class that ties a visual control to the transport through a FensavanComponent it creates in
 * its constructor and whose updater it points at onLinkUpdate. Each link update follows one of two
 * paths: with a non-GUI updater set, it is queued on one static queue shared by all controls,
 * whose consumer (UpdaterThreadRun) runs that updater and then posts runAttachedUpdaters to the
 * control's UI thread; otherwise it goes straight to runAttachedUpdaters on the UI thread.
 * Subclasses register their updater, applier, read-only and prolog delegates and then call
 * StartLateInitialization, which attaches the link once the window exists; only after that do
 * address, device, property or protocol changes re-attach through relink. Settings leave through
 * applySetting, either to another control's property or as a write on the link, and static caches
 * of first devices and properties are shared by every control in the process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FensavanTransport;

namespace Fensavan
{
    /// <summary>
    /// Base class of the visual Fensavan controls. The link work (address parts, Attach, Detach,
    /// Execute, display settings, value helpers) is done by a FensavanComponent the control owns,
    /// registered with this control as the owner of its transport links, so the updates are
    /// delivered on this control's UI thread.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanUserComponent : UserControl
    {
        /// <summary>
        /// Callbacks a subclass registers through the Set... methods below; each gets the updated
        /// link, and the applier's return value becomes the status that applySetting returns.
        /// </summary>
        public delegate void defaultUpdaterType(FensavanControl.FensavanLink lnk);
        public delegate int defaultApplierType(FensavanControl.FensavanLink lnk);
        public delegate void ReadOnlyDelegate(bool value);
        public delegate void lateInitializerPrologDelegate();
        /// <summary>
        /// Signature of the fensavanApply event, which applySetting raises before or after the
        /// write, as ApplyEventOrder selects.
        /// </summary>
        public delegate void fensavanApplySetting(object sender, EventArgs e);

        /// <summary>Whether the fensavanApply event is raised before or after a setting is sent.</summary>
        public enum ApplyEventSettingType { BeforeApply, AfterApply }
        /// <summary>Blinking of a shape outside its warning thresholds; off is the same as None.</summary>
        public enum BlinkMode { None, off = None, Blink }
        public enum UnitsLocation { Right, Bottom }

        /// <summary>
        /// Nested subclasses of the component's converters; the TypeConverter attributes of
        /// LinkServer, LinkDevice and LinkProperty below name these types.
        /// </summary>
        public class LinkServerConverter : FensavanComponent.LinkServerConverter { }
        public class LinkDeviceConverter : FensavanComponent.LinkDeviceConverter { }
        public class LinkPropertyConverter : FensavanComponent.LinkPropertyConverter { }

        /// <summary>One entry of LinkList: an address and a property linked in the group.</summary>
        public class LinkGroupListItem
        {
            /// <summary>
            /// Only the owner, address and property are kept, so IsAttached looks up the owner's
            /// current link table at each call instead of holding a link that may have been
            /// replaced.
            /// </summary>
            private readonly FensavanUserComponent owner;
            private readonly string address;
            private readonly string property;

            public LinkGroupListItem(FensavanUserComponent owner, string address, string property)
            {
                this.owner = owner;
                this.address = address;
                this.property = property;
            }
            public string GetAddress() { return address; }
            public string GetProperty() { return property; }
            /// <summary>
            /// False when no link in the owner's table matches the address and property (compared
            /// case-insensitively); attachLinkList relies on this to skip entries already attached,
            /// so calling Attach again does not add a second link for the same entry.
            /// </summary>
            public bool IsAttached()
            {
                FensavanControl.FensavanLink lnk = owner.findLink(address, property);
                return lnk != null && lnk.IsAttached();
            }
        }

        /// <summary>Unset value of the thresholds and limits.</summary>
        public const double MAX_THRESHOLD = 1e+100;
        /// <summary>
        /// Compared case-insensitively by isUNAVAILABLE; relink attaches nothing while LinkProperty
        /// equals it.
        /// </summary>
        private const string UNAVAILABLE = "<unavailable>";
        /// <summary>
        /// The Unix epoch in UTC; getUtcNow returns the seconds elapsed since it as a double.
        /// </summary>
        private static readonly DateTime utcThen = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static bool gettingFirstDevice;
        internal static bool gettingFirstProperty;
        /// <summary>
        /// Caches shared by every control in the process, keyed by hashKey's upper-cased path so
        /// that lookups ignore case; each dictionary is locked on itself for every read and write.
        /// </summary>
        private static readonly Dictionary<string, string> firstDevices = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> firstProperties = new Dictionary<string, string>();

        /// <summary>One thread runs the non-GUI updaters of all controls that set one.</summary>
        protected static Thread updaterThead;
        /// <summary>
        /// Unbounded queue shared by all controls: onLinkUpdate adds to it from whatever thread
        /// delivers the update, and UpdaterThreadRun removes items in arrival order, whichever
        /// control they belong to.
        /// </summary>
        private static readonly BlockingCollection<KeyValuePair<FensavanUserComponent, FensavanControl.FensavanLink>> nonGuiQueue =
            new BlockingCollection<KeyValuePair<FensavanUserComponent, FensavanControl.FensavanLink>>();

        /// <summary>
        /// Created in the constructor and never replaced; the link properties below read and write
        /// its state rather than keeping copies, except Description and Units.
        /// </summary>
        internal readonly FensavanComponent lnkComp;
        /// <summary>
        /// The same object the component exposes, so Reset and relink, which lock it here, share
        /// one monitor with whatever code in the component locks it.
        /// </summary>
        internal Object notifyMutex;
        /// <summary>
        /// Cleared whenever the address, device or property changes and by Reset; subclasses read
        /// it to know that display settings must be fetched again.
        /// </summary>
        protected bool displaySettingsAcquired;
        /// <summary>
        /// Set once by lateInitialize; until then relink does nothing and IsSuspended can report
        /// true.
        /// </summary>
        protected bool lateInitializationDone;
        protected Label defaultDescriptionLabel;
        protected Label defaultUnitsLabel;
        protected ToolTip thisTT = new ToolTip();
        protected FensavanControl.FensavanLink earlyRespondingLink;
        /// <summary>
        /// True only while AutoLinkCapacity has been set to a positive value.
        /// </summary>
        protected bool applyAutoLinkCapacity;

        private defaultUpdaterType defaultUpdater;
        private defaultUpdaterType nonGuiUpdater;
        private defaultApplierType defaultApplier;
        private ReadOnlyDelegate readOnlyDelegate;
        private lateInitializerPrologDelegate lateInitializerProlog;
        /// <summary>
        /// Child controls that share the control's tooltip and, if asked, forward mouse presses;
        /// empty until setControlsList is called.
        /// </summary>
        private Control[] controlsList = new Control[0];
        private string toolTipText = "";
        private string targetComponent = "";
        private string linkList = "";
        private string description = "";
        private string units = "";
        private bool readOnly;
        private bool autoUpdate = true;
        /// <summary>
        /// Captured while the instance is being constructed; IsDesignMode ORs it with DesignMode,
        /// which is only true once the control has been sited by a designer.
        /// </summary>
        private bool isDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);

        [Category("Fensavan.Transport")]
        [Description("Occurs when the underlying monitored link has updated its data")]
        public event FensavanComponent.fensavanUpdate fensavanLinkUpdate;

        [Category("Fensavan.Transport")]
        [Description("Occurs when the control applies a setting")]
        public event fensavanApplySetting fensavanApply;

        /// <summary>
        /// The component must exist, know this control as its owner and have its updater set before
        /// any attach can happen, and notifyMutex is copied only after the component has created
        /// it.
        /// </summary>
        public FensavanUserComponent() : base()
        {
            lnkComp = new FensavanComponent();
            lnkComp.SetComponentInstance(this);
            lnkComp.updater = onLinkUpdate;
            notifyMutex = lnkComp.notifyMutex;
            // Matches the DefaultValue(true) attribute of the property, so the designer treats the
            // constructed state as the default.
            ApplyFensavanLinkUpdateAfterAutoUpdate = true;
            ApplyLocation = UnitsLocation.Right;
        }

        /// <summary>
        /// Detaching on dispose stops further updates for this control; onLinkUpdate also drops any
        /// that still arrive once IsDisposed is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lnkComp.Detach();
                thisTT.Dispose();
            }
            base.Dispose(disposing);
        }

        #region static helpers

        /// <summary>
        /// For example, 1970-01-01 00:01:00 UTC gives 60.0; the trend form uses this clock to set
        /// the end of its window.
        /// </summary>
        public static double getUtcNow()
        {
            return (DateTime.UtcNow - utcThen).TotalSeconds;
        }

        public static bool IsRunningOnMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }

        /// <summary>
        /// Null gives false, as does any text other than the marker; the comparison ignores case.
        /// </summary>
        public static bool isUNAVAILABLE(string value)
        {
            return value != null && value.Equals(UNAVAILABLE, StringComparison.OrdinalIgnoreCase);
        }

        public static bool isFIRST(string value)
        {
            return value != null && value.Equals("$FIRST", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The array type a transport reports in DisplaySettings.GetArrayType() is the data format
        /// of the property (as the LANRONIA plug-in reports it): 7 is a structure, and the formats
        /// that pair a channel name with its numbers are multi-channel arrays.
        /// </summary>
        private const int FORMAT_STRUCT = 7;
        /// <summary>
        /// Checked by a linear search in isChannelArray; any array type not in this table counts as
        /// a single channel.
        /// </summary>
        private static readonly int[] channelFormats = { 24, 25, 26, 27, 29, 30, 31, 32, 33, 34, 35, 38, 48, 49 };

        public static bool isChannelArray(int arrayType)
        {
            return Array.IndexOf(channelFormats, arrayType) >= 0;
        }

        public static bool isStructure(int arrayType)
        {
            return arrayType == FORMAT_STRUCT;
        }

        /// <summary>
        /// Upper-cases the joined path so that lookups ignore case; for example ("p", "c", "s",
        /// "Temp") becomes "P/C/S/TEMP".
        /// </summary>
        private static string hashKey(string a, string b, string c, string d)
        {
            return (a + "/" + b + "/" + c + "/" + d).ToUpperInvariant();
        }

        /// <summary>The first device cached for the property, or for any property ("$ANY").</summary>
        public static string getFirstDeviceFromHash(string prot, string ctx, string srv, string prop)
        {
            // The exact property is tried first and the "$ANY" entry only as a fallback; with
            // neither cached, null is returned.
            string dev;
            lock (firstDevices)
            {
                if (firstDevices.TryGetValue(hashKey(prot, ctx, srv, prop), out dev)) return dev;
                if (firstDevices.TryGetValue(hashKey(prot, ctx, srv, "$ANY"), out dev)) return dev;
            }
            return null;
        }

        public static void addFirstDeviceToHash(string prot, string ctx, string srv, string prop, string dev)
        {
            // An existing entry for the same key is overwritten, so the latest device stored wins.
            lock (firstDevices) firstDevices[hashKey(prot, ctx, srv, prop)] = dev;
        }

        /// <summary>The first property cached for the device, or for any device ("$ANY").</summary>
        public static string getFirstPropertyFromHash(string prot, string ctx, string srv, string dev)
        {
            string prp;
            lock (firstProperties)
            {
                if (firstProperties.TryGetValue(hashKey(prot, ctx, srv, dev), out prp)) return prp;
                if (firstProperties.TryGetValue(hashKey(prot, ctx, srv, "$ANY"), out prp)) return prp;
            }
            return null;
        }

        /// <summary>
        /// The property comes before the device in the parameters, but the key is built from the
        /// device, mirroring getFirstPropertyFromHash.
        /// </summary>
        public static void addFirstPropertyToHash(string prot, string ctx, string srv, string prp, string dev)
        {
            lock (firstProperties) firstProperties[hashKey(prot, ctx, srv, dev)] = prp;
        }

        /// <summary>
        /// Runs the non-GUI updaters off the UI thread, then hands the link to the control's
        /// default updater on its UI thread.
        /// </summary>
        protected static void UpdaterThreadRun()
        {
            // A background thread does not keep the process alive after the last foreground thread
            // ends.
            Thread.CurrentThread.IsBackground = true;
            // Blocks while the queue is empty and takes the items one at a time in the order
            // onLinkUpdate added them.
            foreach (var item in nonGuiQueue.GetConsumingEnumerable())
            {
                FensavanUserComponent c = item.Key;
                try
                {
                    // The non-GUI part runs on this thread; the UI part is posted only while the
                    // control still has a live window, and runAttachedUpdaters then drops it if
                    // the link was detached meanwhile. An exception from one control is logged and
                    // the loop goes on with the next item.
                    c.nonGuiUpdater(item.Value);
                    if (c.IsHandleCreated && !c.IsDisposed)
                        c.BeginInvoke(new Action<FensavanControl.FensavanLink>(c.runAttachedUpdaters), item.Value);
                }
                catch (Exception ex)
                {
                    FensavanUtils.AddExceptionToList(ex);
                }
            }
        }

        #endregion

        #region link properties

        /// <summary>
        /// Read by relink, lateInitialize and AttachAllLinks to decide whether the control attaches
        /// its own link.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if set to true, instructs FENSAVAN to automatically monitor the data provided by LinkAddress and LinkProperty")]
        public bool AutoLinkAttach
        {
            get { return lnkComp.AutoLinkAttach; }
            set { lnkComp.AutoLinkAttach = value; }
        }

        /// <summary>
        /// Kept here and read by subclasses through getAutoUpdate; onLinkUpdate dispatches updates
        /// without consulting it.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if set to true, the control shows each update of its link")]
        [DefaultValue(true)]
        public bool AutoLinkUpdate
        {
            get { return autoUpdate; }
            set { autoUpdate = value; }
        }

        /// <summary>
        /// The capacity is also used for the output objects of the LinkList links in
        /// attachLinkList.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if non-zero, provides the requested data size to use when AutoLinkUpdate is set to true")]
        public int AutoLinkCapacity
        {
            get { return lnkComp.AutoLinkCapacity; }
            set
            {
                lnkComp.AutoLinkCapacity = value;
                applyAutoLinkCapacity = value > 0;
            }
        }

        /// <summary>
        /// getLinkGrouped combines this with IgnoreLinkGrouped, so IgnoreLinkGrouped set makes it
        /// false regardless of this value.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if set to true, then multiple assigned links will fire a single receive event when all links have completed their update cycle")]
        public bool LinkGrouped
        {
            get { return lnkComp.LinkGrouped; }
            set { lnkComp.LinkGrouped = value; }
        }

        [Category("Fensavan.Transport")]
        [Description("if set to true, the links of LinkList are not grouped")]
        public bool IgnoreLinkGrouped
        {
            get;
            set;
        }

        /// <summary>
        /// The component is given the new value before relink runs, because relink reads
        /// LinkAddress back from it to find and attach the link.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("Identifies the transport link target. The target end point is given by the LinkAddress and the LinkProperty.")]
        public string LinkAddress
        {
            get { return lnkComp.LinkAddress; }
            set
            {
                displaySettingsAcquired = false;
                lnkComp.LinkAddress = value;
                relink();
            }
        }

        /// <summary>
        /// Unlike address, device and property, a new protocol does not clear
        /// displaySettingsAcquired.
        /// </summary>
        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(FensavanComponent.LinkProtocolConverter))]
        public string LinkProtocol
        {
            get { return lnkComp.LinkProtocol; }
            set
            {
                lnkComp.LinkProtocol = value;
                relink();
            }
        }

        /// <summary>
        /// Context, subsystem, server, flags and input value only pass to the component; changing
        /// them does not re-attach a running link.
        /// </summary>
        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(FensavanComponent.LinkContextConverter))]
        public string LinkContext
        {
            get { return lnkComp.LinkContext; }
            set { lnkComp.LinkContext = value; }
        }

        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(FensavanComponent.LinkSubSystemConverter))]
        public string LinkSubSystem
        {
            get { return lnkComp.LinkSubSystem; }
            set { lnkComp.LinkSubSystem = value; }
        }

        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(LinkServerConverter))]
        public string LinkServer
        {
            get { return lnkComp.LinkServer; }
            set { lnkComp.LinkServer = value; }
        }

        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(LinkDeviceConverter))]
        public string LinkDevice
        {
            get { return lnkComp.LinkDevice; }
            set
            {
                displaySettingsAcquired = false;
                lnkComp.LinkDevice = value;
                relink();
            }
        }

        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(LinkPropertyConverter))]
        public string LinkProperty
        {
            get { return lnkComp.LinkProperty; }
            set
            {
                displaySettingsAcquired = false;
                lnkComp.LinkProperty = value;
                relink();
            }
        }

        [Category("Fensavan.Transport")]
        [TypeConverter(typeof(FensavanComponent.LinkFlagsConverter))]
        public string LinkFlags
        {
            get { return lnkComp.LinkFlags; }
            set { lnkComp.LinkFlags = value; }
        }

        [Category("Fensavan.Transport")]
        [Description("optional value to use as input for automatic links")]
        public string LinkInputValue
        {
            get { return lnkComp.LinkInputValue; }
            set { lnkComp.LinkInputValue = value; }
        }

        /// <summary>
        /// Null is stored as an empty string, so linkList.Length and Split in the link methods can
        /// be used without a null check.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("further links of the control, one ADDRESS[PROPERTY] per entry, separated by ';' or line breaks")]
        public string LinkList
        {
            get { return linkList; }
            set { linkList = value ?? ""; }
        }

        [Category("Fensavan.Transport")]
        [DefaultValue(1000)]
        [Description("the default monitoring interval in msec")]
        public int DefaultMonitorInterval
        {
            get { return lnkComp.DefaultMonitorInterval; }
            set { lnkComp.DefaultMonitorInterval = value; }
        }

        [Category("Fensavan.Transport")]
        [Description("text shown in place of the value while the link reports an error")]
        public string ErrorValue
        {
            get { return lnkComp.getErrorValue(); }
            set { lnkComp.setErrorValue(value); }
        }

        /// <summary>
        /// A local copy is kept alongside the component's, and getDescription prefers it; the
        /// default label, if any, is updated at once.
        /// </summary>
        [Category("Fensavan.Display")]
        public string Description
        {
            get { return description; }
            set
            {
                description = value ?? "";
                lnkComp.setDescription(description);
                if (defaultDescriptionLabel != null) defaultDescriptionLabel.Text = description;
            }
        }

        /// <summary>
        /// The local copy also stops acquireAndApplyDisplaySettings from replacing a unit the user
        /// set.
        /// </summary>
        [Category("Fensavan.Display")]
        public string Units
        {
            get { return units; }
            set
            {
                units = value ?? "";
                lnkComp.setUnits(units);
                if (defaultUnitsLabel != null) defaultUnitsLabel.Text = units;
            }
        }

        [Category("Fensavan.Display")]
        [Description("number of decimals shown (0: as many significant digits as fit)")]
        public int Precision
        {
            get { return lnkComp.getPrecision(); }
            set { lnkComp.setPrecision(value); }
        }

        [Category("Fensavan.Display")]
        public bool DisplayAsMultiChannel
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public UnitsLocation ApplyLocation
        {
            get;
            set;
        }

        [Category("Fensavan.Transport")]
        [Description("if set, the link update event is raised after the control has shown the update")]
        [DefaultValue(true)]
        public bool ApplyFensavanLinkUpdateAfterAutoUpdate
        {
            get;
            set;
        }

        [Category("Fensavan.Transport")]
        public ApplyEventSettingType ApplyEventOrder
        {
            get;
            set;
        }

        [Category("Fensavan.Transport")]
        [Description("if set, the links are detached while the form is minimized")]
        public bool CloseLinkOnMinimized
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as true for every new control.
        /// </summary>
        [Category("Fensavan.Transport")]
        public bool BrowsingServiceAvailable
        {
            get;
            set;
        } = true;

        [Category("Fensavan.Transport")]
        [Description("opens the link dialog")]
        [Editor("Fensavan.LinkAddressEditor, Fensavan", typeof(System.Drawing.Design.UITypeEditor))]
        public AddressEditor AddressEditor
        {
            get;
            set;
        }

        /// <summary>
        /// Hidden from the property grid and not serialized; when non-null it is passed to each
        /// attach call of the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object FensavanReferenceObject
        {
            get;
            set;
        }

        /// <summary>
        /// While true, applySetting returns -1 without sending anything; the registered delegate
        /// lets the subclass update its own input controls.
        /// </summary>
        [Category("Fensavan.Behavior")]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (readOnlyDelegate != null)
                    readOnlyDelegate(value);
            }
        }

        /// <summary>
        /// Passing null to applyToolTipText makes it take the stored text, so the new tooltip
        /// appears at once on the control and its listed controls.
        /// </summary>
        [Category("Fensavan.Display")]
        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value ?? "";
                applyToolTipText((string)null);
            }
        }

        #endregion

        #region link methods

        /// <summary>
        /// Returns the component's result for the main link only; the LinkList links are attached
        /// afterwards and their results are not reported.
        /// </summary>
        public int Attach()
        {
            int id = FensavanReferenceObject == null ? lnkComp.Attach() : lnkComp.Attach(FensavanReferenceObject);
            attachLinkList();
            return id;
        }

        /// <summary>
        /// Attaches only the main link with the given objects; LinkList entries are not attached by
        /// this overload.
        /// </summary>
        public int Attach(object DataOut, object DataIn, string Flags, int interval)
        {
            return lnkComp.Attach(DataOut, DataIn, Flags, interval, FensavanReferenceObject);
        }

        public int Detach()
        {
            return lnkComp.Detach();
        }

        /// <summary>
        /// Nothing is attached in design mode; otherwise Attach runs when the control attaches by
        /// itself or has further links listed.
        /// </summary>
        public void AttachAllLinks()
        {
            if (!IsDesignMode() && (AutoLinkAttach || linkList.Length > 0)) Attach();
        }

        public void DetachAllLinks()
        {
            lnkComp.Detach();
        }

        /// <summary>Detaches every link of the control and, when reattach is set, attaches again what was attached.</summary>
        public void Reset(bool reattach)
        {
            // Whether a link was attached is read before detaching, so that with reattach set only
            // a previously attached control attaches again; the lock keeps the detach and attach
            // together.
            lock (notifyMutex)
            {
                bool attached = GetAttachedLink() != null && GetAttachedLink().IsAttached();
                lnkComp.Detach();
                displaySettingsAcquired = false;
                if (reattach && attached) Attach();
            }
        }

        /// <summary>
        /// A running control that attaches its link by itself follows a new address, property or
        /// protocol: its links are detached (the component's own auto attach may already have
        /// added the new one beside the old), a chart's traces cleared, and the new one attached.
        /// Nothing is attached while the property is unavailable (the link dialog clears it with
        /// the server).
        /// </summary>
        private void relink()
        {
            // Before late initialization, without auto attach, or while the property is the
            // unavailable marker, a property change only stores the value.
            if (!lateInitializationDone || !AutoLinkAttach || isUNAVAILABLE(LinkProperty)) return;
            FensavanControl.FensavanLink[] tbl = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
            // Setting a value that leaves the single link matching address, property and protocol
            // returns here, so the link is not dropped and a chart's traces are not cleared.
            if (tbl.Length == 1 && tbl[0] == findLink(LinkAddress, LinkProperty) && string.Equals(tbl[0].GetProtocol(), LinkProtocol, StringComparison.OrdinalIgnoreCase)) return;
            lock (notifyMutex)
            {
                lnkComp.Detach();
                // The chart is cleared between detach and attach so traces of the old address do
                // not mix with the new one.
                if (this is FensavanChart) ((FensavanChart)this).ClearScreen();
                Attach();
            }
        }

        /// <summary>Reads the link once and shows the result as an update: the non-GUI updater (a
        /// video's frame) first, as for an attached link's updates, then the updaters.</summary>
        public void SingleUpdate()
        {
            // Reuses an attached link when one matches, else obtains one; the read runs on the
            // caller's thread and, unlike queued updates, is shown even when the link is not
            // attached.
            FensavanControl.FensavanLink lnk = findLink(LinkAddress, LinkProperty) ?? FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, this);
            if (lnk == null) return;
            object dout = lnk.GetOutputDataObject() ?? FensavanControl.FensavanLink.GetOutputDataObject(LinkAddress, LinkProperty);
            lnk.Execute(dout, null, 0, DefaultMonitorInterval);
            if (nonGuiUpdater != null) nonGuiUpdater(lnk);
            runUpdaters(lnk);
        }

        public object GetLinkOutput()
        {
            return lnkComp.GetLinkOutput();
        }

        public double[] GetLinkOutputXAxis() { return lnkComp.GetLinkOutputXAxis(); }
        public double[] GetLinkOutputYAxis() { return lnkComp.GetLinkOutputYAxis(); }
        public string[] GetLinkOutputChannelNames() { return lnkComp.GetLinkOutputChannelNames(); }

        public Link GetLink()
        {
            return Link.GetLink(GetAttachedLink());
        }

        /// <summary>The link of LinkAddress/LinkProperty, else the first link the control holds.</summary>
        public FensavanControl.FensavanLink GetAttachedLink()
        {
            // The link matching LinkAddress and LinkProperty is preferred; otherwise the first in
            // the control's table, and null when the table is empty or missing.
            FensavanControl.FensavanLink lnk = findLink(LinkAddress, LinkProperty);
            if (lnk != null) return lnk;
            FensavanControl.FensavanLink[] tbl = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
            return tbl != null && tbl.Length > 0 ? tbl[0] : null;
        }

        /// <summary>
        /// Address and property are compared ignoring case and the first match in table order is
        /// returned; a null table gives null.
        /// </summary>
        internal FensavanControl.FensavanLink findLink(string address, string property)
        {
            FensavanControl.FensavanLink[] tbl = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
            if (tbl == null) return null;
            foreach (FensavanControl.FensavanLink l in tbl)
                if (string.Equals(l.GetAddress(), address, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(l.GetProperty(), property, StringComparison.OrdinalIgnoreCase))
                    return l;
            return null;
        }

        /// <summary>
        /// Each entry is ADDRESS[PROPERTY] or a bare address that takes LinkProperty; for example
        /// "Dev1[Temp]; Dev2" with LinkProperty "Pressure" gives (Dev1, Temp) and (Dev2, Pressure).
        /// An entry starting with '[' has b == 0 and is kept whole as an address.
        /// </summary>
        public LinkGroupListItem[] GetAutoGroupLinks()
        {
            List<LinkGroupListItem> items = new List<LinkGroupListItem>();
            foreach (string entry in linkList.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string e = entry.Trim();
                int b = e.IndexOf('[');
                if (b > 0 && e.EndsWith("]"))
                    items.Add(new LinkGroupListItem(this, e.Substring(0, b).Trim(), e.Substring(b + 1, e.Length - b - 2).Trim()));
                else if (e.Length > 0)
                    items.Add(new LinkGroupListItem(this, e, LinkProperty));
            }
            return items.ToArray();
        }

        /// <summary>
        /// Parses LinkList again at every call.
        /// </summary>
        protected int getLinkGroupListSize()
        {
            return GetAutoGroupLinks().Length;
        }

        /// <summary>
        /// Each entry not yet attached gets its own link and output object sized by
        /// AutoLinkCapacity, with the flags of LinkFlags and the main protocol, monitored at
        /// DefaultMonitorInterval.
        /// </summary>
        private void attachLinkList()
        {
            if (IsDesignMode()) return;
            foreach (LinkGroupListItem item in GetAutoGroupLinks())
            {
                if (item.IsAttached()) continue;
                object dout = FensavanControl.FensavanLink.GetOutputDataObject(item.GetAddress(), item.GetProperty(), null, AutoLinkCapacity);
                int flags = lnkComp.GetFlags(LinkFlags);
                FensavanControl.FensavanLink lnk = FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, item.GetAddress(), item.GetProperty(), dout, null, flags, this);
                // The component's notification handler is set before Attach, so the list links'
                // updates reach onLinkUpdate through the same path as the main link's.
                lnk.SetTransportUpdatedEvent(lnkComp.notifyLinkUpdate);
                lnk.Attach(dout, null, flags, DefaultMonitorInterval, FensavanReferenceObject);
            }
        }

        protected bool getLinkGrouped()
        {
            return LinkGrouped && !IgnoreLinkGrouped;
        }

        protected int getAutoLinkCapacity()
        {
            return AutoLinkCapacity;
        }

        protected bool hasActiveLink()
        {
            FensavanControl.FensavanLink lnk = GetAttachedLink();
            return lnk != null && lnk.IsAttached();
        }

        protected bool hasApplyDelegate()
        {
            return defaultApplier != null;
        }

        #endregion

        #region updater set-up and dispatch

        /// <summary>
        /// Runs on the UI thread for each update still attached, between the two possible raisings
        /// of fensavanLinkUpdate.
        /// </summary>
        protected void SetDefaultUpdater(defaultUpdaterType updater)
        {
            defaultUpdater = updater;
        }

        /// <summary>
        /// Once set, onLinkUpdate sends every update through the shared queue, and the UI updater
        /// runs only after UpdaterThreadRun has called this one.
        /// </summary>
        protected void SetNonGuiUpdater(defaultUpdaterType updater)
        {
            nonGuiUpdater = updater;
        }

        protected void SetDefaultApplier(defaultApplierType applier)
        {
            defaultApplier = applier;
        }

        protected void SetReadOnlyDelegate(ReadOnlyDelegate d)
        {
            readOnlyDelegate = d;
        }

        protected void SetLateInitializerProlog(lateInitializerPrologDelegate prolog)
        {
            lateInitializerProlog = prolog;
        }

        /// <summary>
        /// Once the control has its window, the prolog runs on the UI thread, the control starts
        /// taking updates, and an auto-attached link not yet attached is attached.
        /// </summary>
        protected void StartLateInitialization()
        {
            // Never runs in design mode; with the window already created the work is posted at
            // once, otherwise it waits for HandleCreated, and removing the handler before adding
            // it leaves one subscription however often this is called.
            if (IsDesignMode()) return;
            if (IsHandleCreated) { BeginInvoke(new MethodInvoker(lateInitialize)); return; }
            HandleCreated -= lateInitializeOnHandle;
            HandleCreated += lateInitializeOnHandle;
        }

        private void lateInitializeOnHandle(object sender, EventArgs e)
        {
            // Unsubscribing keeps a recreated window from posting the work again; lateInitialize's
            // flag check guards the same case.
            HandleCreated -= lateInitializeOnHandle;
            BeginInvoke(new MethodInvoker(lateInitialize));
        }

        private void lateInitialize()
        {
            // Runs once: a second post, or one arriving after dispose, returns here.
            if (lateInitializationDone || IsDisposed) return;
            try
            {
                // A failing prolog is logged and does not stop initialization.
                if (lateInitializerProlog != null) lateInitializerProlog();
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
            }
            // Set even when the prolog failed, so that from now on relink follows changes of
            // address, device, property and protocol.
            lateInitializationDone = true;
            try
            {
                // Attaches only a control that attaches by itself, has an address and holds no
                // attached link yet; a failure is logged rather than thrown into the message loop.
                if (AutoLinkAttach && LinkAddress.Length > 0 && !hasActiveLink()) Attach();
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
            }
        }

        /// <summary>Receives every update of the control's links from the owned component.</summary>
        private void onLinkUpdate(FensavanControl.FensavanLink lnk)
        {
            // Updates arriving before the window exists or after dispose are dropped, since
            // BeginInvoke needs a live window.
            if (IsDisposed || !IsHandleCreated) return;
            if (nonGuiUpdater != null)
            {
                // The UI updaters for this update run later, posted by UpdaterThreadRun after the
                // non-GUI updater.
                nonGuiQueue.Add(new KeyValuePair<FensavanUserComponent, FensavanControl.FensavanLink>(this, lnk));
                return;
            }
            // Updates from transport threads are posted to the UI thread; an update already on it
            // runs directly.
            if (InvokeRequired) { BeginInvoke(new Action<FensavanControl.FensavanLink>(runAttachedUpdaters), lnk); return; }
            runAttachedUpdaters(lnk);
        }

        /// <summary>An update still on its way when its link was detached (a new address) is
        /// dropped.</summary>
        private void runAttachedUpdaters(FensavanControl.FensavanLink lnk)
        {
            // Detaching between delivery and this call makes the update disappear, so a relinked
            // control never shows values of its old address.
            if (lnk.IsAttached()) runUpdaters(lnk);
        }

        private void runUpdaters(FensavanControl.FensavanLink lnk)
        {
            try
            {
                // With ApplyFensavanLinkUpdateAfterAutoUpdate false the event comes before the
                // control shows the value, with true after it; either way it is raised at most
                // once per update.
                if (!ApplyFensavanLinkUpdateAfterAutoUpdate && fensavanLinkUpdate != null) fensavanLinkUpdate(this, Link.GetLink(lnk));
                if (defaultUpdater != null) defaultUpdater(lnk);
                if (ApplyFensavanLinkUpdateAfterAutoUpdate && fensavanLinkUpdate != null) fensavanLinkUpdate(this, Link.GetLink(lnk));
            }
            catch (Exception ex)
            {
                // Exceptions from the updater or event handlers are logged so one bad update does
                // not break the UI thread or the queue thread.
                FensavanUtils.AddExceptionToList(ex);
            }
        }

        /// <summary>
        /// Sends obj to the target control's property, or writes it to the link and lets the
        /// default applier show the result. Returns 0 on success.
        /// </summary>
        protected int applySetting(object sender, object obj, FensavanControl.FensavanLink lnk)
        {
            // A read-only control returns -1 before raising fensavanApply, so no handler sees the
            // attempt.
            if (readOnly) return -1;
            if (ApplyEventOrder == ApplyEventSettingType.BeforeApply && fensavanApply != null) fensavanApply(sender, EventArgs.Empty);
            int sts;
            // A target component takes precedence over the link: with one set, nothing is written
            // to the transport.
            if (hasTargetComponent())
            {
                sts = setSettingToControlProperty(targetComponent, obj) ? 0 : -1;
            }
            else if (lnk == null)
            {
                sts = -1;
            }
            else
            {
                try
                {
                    // When an applier is registered its return value replaces the write's status;
                    // an exception from either gives -1 after logging.
                    sts = lnk.Execute(null, obj, lnkComp.GetFlags("WRITE"), DefaultMonitorInterval);
                    if (defaultApplier != null) sts = defaultApplier(lnk);
                }
                catch (Exception ex)
                {
                    FensavanUtils.AddExceptionToList(ex);
                    sts = -1;
                }
            }
            // Raised with AfterApply even when the setting failed, so handlers must check the
            // state themselves.
            if (ApplyEventOrder == ApplyEventSettingType.AfterApply && fensavanApply != null) fensavanApply(sender, EventArgs.Empty);
            return sts;
        }

        /// <summary>A checked lock box asks the server for exclusive write access to the address.</summary>
        protected void applyLock(CheckBox lockCheck)
        {
            // The lock box is left unchecked when no link can be obtained.
            FensavanControl.FensavanLink lnk = FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, this);
            if (lnk == null) { lockCheck.Checked = false; return; }
            int sts;
            try
            {
                sts = lockCheck.Checked ? lnk.LockAccess(LinkAddress) : lnk.UnlockAccess(LinkAddress);
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
                sts = -1;
            }
            // A failed lock request unchecks the box; a failed unlock leaves it unchecked as the
            // user set it.
            if (sts != 0 && lockCheck.Checked) lockCheck.Checked = false;
        }

        #endregion

        #region value and display helpers

        protected internal bool IsDesignMode()
        {
            // Either the value captured during construction or the designer's DesignMode counts.
            return isDesignMode || DesignMode;
        }

        /// <summary>Suspended while the control is set up: until its server is assigned or its late initialization has run.</summary>
        protected bool IsSuspended()
        {
            // True only while the component reports suspended and late initialization has not yet
            // run.
            return lnkComp.IsSuspended() && !lateInitializationDone;
        }

        protected bool getAutoUpdate()
        {
            return autoUpdate;
        }

        protected double getValueAsDouble(FensavanControl.FensavanLink lnk)
        {
            return lnkComp.getValueAsDouble(lnk);
        }

        protected Type getValueType()
        {
            return lnkComp.getValueType();
        }

        /// <summary>The type a typed text stands for: int, double, else string.</summary>
        protected Type getValueType(string text)
        {
            // int comes first and uses the current culture, double the invariant one; for example
            // "12" gives int, "1.5e3" gives double, "3000000000" overflows int and gives double,
            // and "abc" gives string.
            if (text == null) return null;
            int i;
            double d;
            if (int.TryParse(text, out i)) return typeof(int);
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return typeof(double);
            return typeof(string);
        }

        protected bool getValueIsNumber() { return lnkComp.getValueIsNumber(); }
        protected bool getValueIsInteger() { return lnkComp.getValueIsInteger(); }
        protected bool ValueIsNumber() { return lnkComp.ValueIsNumber(); }
        protected bool getValueAvailableAsNumber() { return lnkComp.getValueIsNumber(); }

        protected string getLabelString(double v, int width)
        {
            return lnkComp.getLabelString(v, width);
        }

        /// <summary>With ignorePrecision the value is shown with width significant digits (scale labels).</summary>
        protected string getLabelString(double v, int width, bool ignorePrecision)
        {
            // For example, 3.14159 with width 3 gives "3.14", whatever Precision is set.
            if (!ignorePrecision) return getLabelString(v, width);
            return v.ToString("G" + width.ToString());
        }

        protected DisplaySettings acquireAndApplyDisplaySettings(string address, string property, ref string[] labels, bool acquireLabels)
        {
            // Units and description are filled from the link only when the user left them empty;
            // the labels and the component are not updated here.
            DisplaySettings ds = lnkComp.acquireAndApplyDisplaySettings(address, property, ref labels, acquireLabels);
            if (ds != null)
            {
                if (units.Length == 0) units = ds.GetYUnits() ?? "";
                if (description.Length == 0) description = lnkComp.getDescription();
            }
            return ds;
        }

        protected string getDescription()
        {
            return description.Length > 0 ? description : lnkComp.getDescription();
        }

        /// <summary>True when the linked property is a multi-channel array.</summary>
        protected bool getIsMCA()
        {
            string[] labels = null;
            // No address means no settings and so false; labels are not acquired for this check.
            DisplaySettings ds = LinkAddress.Length == 0 ? null : lnkComp.acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref labels, false);
            return ds != null && isChannelArray(ds.GetArrayType());
        }

        protected bool getDisplayAsMCA()
        {
            return DisplayAsMultiChannel;
        }

        /// <summary>
        /// For example, description "Temp" and property "Ch" give "Temp [Ch]".
        /// </summary>
        protected string getMCADescription()
        {
            return getDescription() + " [" + LinkProperty + "]";
        }

        protected void SetResetValue(double value) { lnkComp.SetResetValue(value); }
        protected double GetResetValue() { return lnkComp.GetResetValue(); }
        protected void SetReadbackValue(double value) { lnkComp.SetReadbackValue(value); }

        /// <summary>The image a link delivers; valType gets the name of the data's type.</summary>
        protected System.Drawing.Bitmap getDataAsImage(FensavanControl.FensavanLink lnk, ref string valType)
        {
            // A Bitmap output object is used directly; otherwise the link's image is fetched, and
            // a nonzero status returns null. valType then names the data's type, or the fetched
            // header when there is no output object.
            System.Drawing.Bitmap bmp = null;
            string header = null;
            object data = lnk.GetOutputDataObject();
            if (data is System.Drawing.Bitmap)
                bmp = (System.Drawing.Bitmap)data;
            else if (lnk.GetImage(ref bmp, ref header) != 0)
                return null;
            valType = data == null ? header : data.GetType().Name;
            return bmp;
        }

        #endregion

        #region tooltips, controls list, drag and drop

        /// <summary>
        /// Mouse presses on the listed child controls reach the control itself (its context menu
        /// and mouse handlers) when forwardMouse is set.
        /// </summary>
        protected void setControlsList(Control[] controls, bool forwardMouse)
        {
            // Null becomes an empty list, and the control itself and null entries are skipped.
            controlsList = controls ?? new Control[0];
            foreach (Control c in controlsList)
            {
                if (c == this || c == null) continue;
                // A child with its own context menu keeps it; the others take the control's.
                if (ContextMenu != null && c.ContextMenu == null) c.ContextMenu = ContextMenu;
                if (forwardMouse) c.MouseDown += forwardMouseDown;
            }
        }

        private void forwardMouseDown(object sender, MouseEventArgs e)
        {
            // The point is moved from the child's coordinates to the control's; a press at (5,5)
            // in a child placed at (10,20) becomes (15,25).
            Point p = PointToClient(((Control)sender).PointToScreen(e.Location));
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
        }

        /// <summary>With the Ctrl key held, dragging one of the controls copies the link's address.</summary>
        protected void allowDragAndDrop(Control[] controls)
        {
            foreach (Control c in controls)
            {
                c.AllowDrop = true;
                c.MouseDown += dragMouseDown;
            }
        }

        private void dragMouseDown(object sender, MouseEventArgs e)
        {
            // The dragged text has the form used by LinkList entries, ADDRESS[PROPERTY]; nothing
            // starts without Ctrl, the left button and an address.
            if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Control) != 0 && LinkAddress.Length > 0)
                ((Control)sender).DoDragDrop(LinkAddress + "[" + LinkProperty + "]", DragDropEffects.Copy);
        }

        /// <summary>Sets the tooltip of the control and its listed controls; null restores ToolTipText.</summary>
        protected void applyToolTipText(string text)
        {
            // Null restores ToolTipText; other text shows only until ToolTipText is set again.
            if (text == null) text = toolTipText;
            thisTT.SetToolTip(this, text);
            foreach (Control c in controlsList)
                if (c != null && c != this) thisTT.SetToolTip(c, text);
        }

        protected void applyToolTipText(Control c, string text)
        {
            thisTT.SetToolTip(c, text ?? toolTipText);
        }

        protected string getLinkAddressToolTip(string text)
        {
            // For example, address "a/b" with property "P" and text "Hi" gives "Hi", a line break,
            // then "a/b [P]".
            string addr = LinkAddress + (LinkProperty != null && LinkProperty.Length > 0 ? " [" + LinkProperty + "]" : "");
            return text == null || text.Length == 0 ? addr : text + Environment.NewLine + addr;
        }

        #endregion

        #region thresholds, trip log and blinking

        /// <summary>
        /// Set through setNeedsTripLog by subclasses.
        /// </summary>
        protected internal bool needsTripLogSetting;

        protected void setNeedsTripLog(bool value)
        {
            needsTripLogSetting = value;
        }

        /// <summary>
        /// The thresholds start at plus and minus MAX_THRESHOLD, so no value crosses them until
        /// they are set.
        /// </summary>
        [Category("Fensavan.Display"),
            Description("a value above this shows the high warning colours")]
        public double ThresholdHighWarn
        {
            get;
            set;
        } = MAX_THRESHOLD;

        [Category("Fensavan.Display"),
            Description("a value below this shows the low warning colours")]
        public double ThresholdLowWarn
        {
            get;
            set;
        } = -MAX_THRESHOLD;

        [Category("Fensavan.Display"),
            Description("a text value equal to this shows the high warning colours")]
        public string ThresholdMatch
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display")]
        public BlinkMode Blink
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public int BlinkIntensity
        {
            get;
            set;
        } = 50;

        [Category("Fensavan.Display"),
            Description("blink period in msec")]
        public int BlinkInterval
        {
            get;
            set;
        } = 500;

        [Category("Fensavan.Display")]
        public int BlinkSlot
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public int NumberBlinkSlots
        {
            get;
            set;
        } = 2;

        #endregion

        #region colour lists

        /// <summary>
        /// Per-control colour lists by key; a null key in the methods below stands for the current
        /// key, and a missing key reads as an empty string.
        /// </summary>
        private readonly Dictionary<string, string> colorLists = new Dictionary<string, string>();
        private string currentColorListKey = "Primary";

        /// <summary>The key of the colour list the control uses now ("Primary" unless set).</summary>
        public string GetCurrentColorListKey()
        {
            return currentColorListKey;
        }

        /// <summary>A colour list as colour names separated by ';'.</summary>
        public string GetParseableColorList(string key)
        {
            string list;
            return colorLists.TryGetValue(key ?? currentColorListKey, out list) ? list : "";
        }

        public string GetParseableColorList()
        {
            return GetParseableColorList(currentColorListKey);
        }

        public void SetParseableColorList(string key, string value)
        {
            colorLists[key ?? currentColorListKey] = value ?? "";
            // Invalidating with children repaints the control and every child in the new colours.
            Invalidate(true);
        }

        #endregion

        #region target control

        protected bool hasTargetComponent()
        {
            // True for any non-empty target, whether or not it can be resolved.
            return targetComponent.Length > 0;
        }

        /// <summary>The target as "ControlName.PropertyName" on the same form.</summary>
        public string getTargetComponent()
        {
            return targetComponent;
        }

        public void setTargetComponent(string value)
        {
            targetComponent = value ?? "";
        }

        protected TargetControlEditorValue getTargetControlEditorValue()
        {
            return new TargetControlEditorValue(targetComponent, this);
        }

        protected void setTargetControlEditorValue(TargetControlEditorValue value)
        {
            setTargetComponent(value == null ? "" : value.Component);
        }

        /// <summary>
        /// The target is split at its last dot, so "panel1.numericUpDown1.Value" looks for the
        /// control "panel1.numericUpDown1"; no dot, or one at the start, fails. The search runs
        /// down from the form, else the top-level control, else the parent, takes the first control
        /// of that name and the public property of its runtime type.
        /// </summary>
        private bool resolveTarget(string target, out object control, out PropertyInfo property)
        {
            control = null;
            property = null;
            if (target == null) return false;
            int dot = target.LastIndexOf('.');
            if (dot <= 0) return false;
            Control root = (Control)FindForm() ?? TopLevelControl ?? Parent;
            if (root == null) return false;
            Control[] found = root.Controls.Find(target.Substring(0, dot), true);
            if (found.Length == 0) return false;
            control = found[0];
            property = control.GetType().GetProperty(target.Substring(dot + 1));
            return property != null;
        }

        protected object getSettingFromControlProperty(string target)
        {
            object control;
            PropertyInfo property;
            if (!resolveTarget(target, out control, out property))
                throw new ArgumentException("no target control property " + target);
            // The value is converted to double, so a non-numeric property throws here as an
            // unresolved target does.
            return Convert.ToDouble(property.GetValue(control, null));
        }

        private bool setSettingToControlProperty(string target, object value)
        {
            object control;
            PropertyInfo property;
            if (!resolveTarget(target, out control, out property) || !property.CanWrite) return false;
            try
            {
                // An array sends its first element; an empty array is passed on as it is.
                if (value is Array && ((Array)value).Length > 0) value = ((Array)value).GetValue(0);
                // The value is converted to the property's type; a conversion or setter failure is
                // logged and reported as false.
                property.SetValue(control, Convert.ChangeType(value, property.PropertyType), null);
                return true;
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
                return false;
            }
        }

        #endregion
    }
}
