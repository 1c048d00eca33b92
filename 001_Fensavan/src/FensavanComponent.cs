/*
 * Binds a chain of link address parts (protocol, context, subsystem, server, device, property,
 * flags) to a transport link from FensavanLink and passes that link's updates to handlers. In the
 * designer, setters cascade: a new protocol re-picks the context, a new context the server, a new
 * server the device and property. Each level takes the transport's first choice when given the
 * "$FIRST" marker and rebuilds the address through FensavanUtils.GetConnectionAddress. Nested
 * converters fill drop-downs from the static instance last touched by an accessor. Attach and
 * Execute find the link, record its data and hook notifyLinkUpdate, which serialises, groups and
 * forwards updates.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using FensavanTransport;
using FensavanControl;
using FensavanLink = FensavanControl.FensavanLink;
using System.Collections.Generic;
using System.Linq;

namespace Fensavan
{

    /// <summary>
    /// ToolboxItem(false) keeps the class off the designer toolbox. Each instance tracks one link
    /// endpoint in its own fields, while a few static fields are shared by every instance.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanComponent : Component, INotifyPropertyChanged
    {
        public delegate void fensavanApplySetting(object sender, System.EventArgs e);
        /// <summary>
        /// Signature of the public fensavanLinkUpdate event and of the handler marshalled by
        /// LinkUpdateInvoker; the link arrives wrapped by Link.GetLink.
        /// </summary>
        public delegate void fensavanUpdate(object sender, Link lnk);
        /// <summary>
        /// Fallback callback type; notifyLinkUpdate calls the updater field of this type only when
        /// nobody has subscribed to fensavanLinkUpdate.
        /// </summary>
        public delegate void defaultUpdaterType(FensavanLink lnk);
        private delegate void notifyLinkUpdateDelegate(object sender, FensavanLink lnk);

        /// <summary>
        /// Static and shared by all instances. loadTransport and almost every accessor overwrite it
        /// with the current object, so the type converters, which have no other route to a
        /// component, read whichever instance last ran an accessor.
        /// </summary>
        private static FensavanComponent instance = null;

        /// <summary>
        /// Owner value passed to every FensavanLink lookup and to the link-table calls; the
        /// constructor sets it to this object, and Detach() clears the table entries for it.
        /// </summary>
        private Component component;
        /// <summary>
        /// Map from flag name to flag bits, filled lazily from FensavanLink.GetFlagsList for the
        /// protocol current at the time of filling; LinkFlagsConverter refreshes it whenever its
        /// drop-down opens.
        /// </summary>
        private IDictionary<string, int> flagsDict;
        /// <summary>
        /// Last DisplaySettings obtained; acquireAndApplyDisplaySettings returns it directly while
        /// displaySettingsAcquired is true and the component is not grouped.
        /// </summary>
        private DisplaySettings linkDspSettings;
        private Type valueType;
        /// <summary>
        /// These three record the data objects and flags of the most recent Attach or Execute, so
        /// Detach(protocol, address, property) and the status getters can pass the same values to
        /// GetFensavanLink.
        /// </summary>
        private Object linkDataOut;
        private Object linkDataIn;
        private int linkFlags;
        /// <summary>
        /// Slash-separated address. For example, "/CTX/SRV/DEV1" splits into context CTX, server
        /// SRV and device DEV1 in validateLinkAddr and assignAddressParts.
        /// </summary>
        private string linkAddr;
        private bool isDesignMode;
        /// <summary>
        /// False until setLinkServer finishes once; IsSuspended returns its negation, and the
        /// context, device and property setters skip their cascading resets while it is false, so
        /// values assigned during initialisation are not replaced.
        /// </summary>
        private bool initialPassDone;
        /// <summary>
        /// Cleared by setLinkAddr and setLinkProp when the address or property really changes
        /// (ignoring case), and set only when fresh settings are received.
        /// </summary>
        private bool displaySettingsAcquired;
        /// <summary>
        /// Stale flags: true means the level must be requeried from the transport instead of
        /// returning the cached current value.
        /// </summary>
        private bool prpStale;
        /// <summary>
        /// True when the transport's device list depends on the chosen property, so the property is
        /// resolved before the device; hasDeviceQueryPrecedence below is the reverse relation.
        /// </summary>
        private bool hasPropertyQueryPrecedence;
        private bool hasDeviceQueryPrecedence;
        /// <summary>
        /// Set once checkAutoAttach has attached; Reset clears it so the following check attaches
        /// again.
        /// </summary>
        private bool hasAutoAttached;
        /// <summary>
        /// When true, AreNotificationsPending holds back update notifications until each link in
        /// this component's table has reported.
        /// </summary>
        private bool isGrouped;
        private bool autoUpdate;
        private bool autoAttach;
        /// <summary>
        /// Set by getValueAsDouble from the runtime type of the last output: valueIsInteger when an
        /// Int16, Int32 or Int64 value was read, valueIsNumber from ValueIsNumber.
        /// </summary>
        private bool valueIsInteger;
        private bool valueIsNumber;
        /// <summary>
        /// Re-entrancy guard for notifyLinkUpdate; a notification arriving on the same thread while
        /// a handler is still running is dropped, not queued.
        /// </summary>
        private bool insideNotify;
        /// <summary>
        /// For each level the current value is paired with a last-resolved value; the getFirstX
        /// methods return the last-resolved value before asking the transport again.
        /// </summary>
        private string linkCtx;
        private string lastLinkCtx;
        private string linkSubsystem;
        private string linkSrv;
        private string lastLinkSrv;
        private string linkDev;
        private string lastLinkDev;
        private string linkProp;
        private string lastLinkPrp;
        private string units;
        /// <summary>
        /// Passed by reference to acquireAndApplyDisplaySettings from checkAutoAttach.
        /// </summary>
        private string[] descriptionLabels;
        private string description;
        /// <summary>
        /// Milliseconds the calling thread sleeps after a new link is attached through the
        /// five-argument Attach overload.
        /// </summary>
        private int postLinkDelay;
        /// <summary>
        /// Requested data size handed to FensavanLink.GetOutputDataObject when the output object is
        /// created.
        /// </summary>
        private int autoLinkCapacity;
        /// <summary>
        /// Decimal places for labels; zero selects general format with the requested width in
        /// getLabelFormat.
        /// </summary>
        private int precision;
        /// <summary>
        /// Countdown and group size used by AreNotificationsPending to decide when a grouped cycle
        /// is complete.
        /// </summary>
        protected int numFensavanLinksPending;
        protected int numFensavanLinksInGroup;
        private double resetValue;
        private double readbackValue;
        /// <summary>
        /// Sentinel returned by getLinkDevice and getLinkProp when nothing can be resolved;
        /// getFirstDevice and getFirstProperty treat a stored sentinel as empty and clear it.
        /// </summary>
        private const string UNAVAILABLE = "<unavailable>";
        private System.Windows.Forms.ContainerControl _containerControl;
        /// <summary>
        /// Field initialisers run before the constructor body, so the design-time defaults in the
        /// constructor already see a protocol.
        /// </summary>
        private string linkProt = FensavanLink.GetDefaultProtocol();
        /// <summary>
        /// Flag name looked up by GetFlags at attach time; a name absent from the transport's table
        /// yields 0.
        /// </summary>
        private string linkFlagsString = "NONE";
        /// <summary>
        /// The stale flags start true so the first lookup at every level goes to the transport.
        /// </summary>
        private bool ctxStale = true;
        private bool srvStale = true;
        private bool devStale = true;
        private bool subStale = true;
        /// <summary>
        /// Empty string disables applyErrorValue; setErrorValue turns null into empty.
        /// </summary>
        private string errorValue = "";

        /// <summary>
        /// Raised by notifyLinkUpdate; when it has a subscriber, the updater field is not called.
        /// </summary>
        [Category("Fensavan.Transport")]
        [global::System.ComponentModel.Description("Occurs when the underlying monitored link has updated its data")]
        public event fensavanUpdate fensavanLinkUpdate;

        /// <summary>
        /// Callback handed to each link in Attach; the constructor assigns notifyLinkUpdate to it
        /// through setNotifier.
        /// </summary>
        public event FensavanLink.fensavanTransportUpdate update;

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Lock shared by notifyLinkUpdate, Reset and Reassign, so relinking cannot interleave with
        /// a notification that is being delivered.
        /// </summary>
        internal Object notifyMutex = new Object();
        /// <summary>
        /// Runs the updater synchronously on the thread that owns the control through
        /// Control.Invoke. Any exception, from the handler or from Invoke itself, is logged with
        /// FensavanUtils.AddExceptionToList instead of propagating. The delegate sits in a field
        /// for the duration of the call and is cleared afterwards.
        /// </summary>
        public void LinkUpdateInvoker(Control control, fensavanUpdate updater, object sender, Link lnk)
        {
            try
            {
                lnkUpdInvkrDelegate = new fensavanUpdate(updater);
                control.Invoke(lnkUpdInvkrDelegate, new object[] { sender, lnk });
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
            }
            lnkUpdInvkrDelegate = null;
        }

        /// <summary>
        /// Returns the shared static instance; it stays null until the first component is
        /// constructed.
        /// </summary>
        protected static FensavanComponent GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Reference point of 1970-01-01; getUtcNow returns seconds elapsed since it.
        /// </summary>
        private static readonly DateTime utcThen = new DateTime(1970, 1, 1);
        /// <summary>
        /// Static, so shared across all components. Design-time setters store the last chosen value
        /// of each level here, and the constructor in design mode starts a new component from these
        /// values, so each new component begins at the previously chosen address.
        /// </summary>
        private static string lastLinkSub = null;
        private static string lastContextSetting = null;
        private static string lastServerSetting = null;
        private static string lastSubsystemSetting = null;
        private static string lastDeviceSetting = null;
        private static string lastPropertySetting = null;
        /// <summary>
        /// Monitoring interval in milliseconds that the parameterless Attach overloads pass to the
        /// link; setDefaultInterval replaces 0 or less with the transport default.
        /// </summary>
        private int defaultInterval = 1000;
        private string linkInputValue = "";

        /// <summary>
        /// Non-exclusive, so a typed protocol name is also accepted. The extra "$DEFAULT" entry is
        /// turned into the real default protocol at run time, while in the designer choosing it
        /// resets every lower level to "$FIRST".
        /// </summary>
        public class LinkProtocolConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Protocol list from the transport with "$DEFAULT" appended as the last choice.
                return new StandardValuesCollection(new List<string>(FensavanLink.GetProtocolList()) { "$DEFAULT" }.ToArray());
            }
        }

        /// <summary>
        /// Exclusive list: only transport contexts or the "$FIRST" marker can be chosen.
        /// </summary>
        public class LinkContextConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Reads the static instance, so the list follows the protocol of the component
                // that last ran an accessor.
                myFensavan = GetInstance();

                return new StandardValuesCollection(new List<string>(FensavanLink.GetContextList(myFensavan.linkProt)) { "$FIRST" }.ToArray());
            }
        }

        /// <summary>
        /// Unlike the context and server lists, no "$FIRST" entry is added here; the list depends
        /// on the resolved context.
        /// </summary>
        public class LinkSubSystemConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                myFensavan = GetInstance();

                // getLinkContext resolves an unset context to the first one before the query.
                return new StandardValuesCollection(FensavanLink.GetSubSystemList(myFensavan.linkProt, myFensavan.getLinkContext()));
            }
        }

        public class LinkServerConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                myFensavan = GetInstance();

                // The server list is filtered by protocol, resolved context and resolved
                // subsystem, with "$FIRST" appended.
                return new StandardValuesCollection(new List<string>(FensavanLink.GetServerList(myFensavan.linkProt, myFensavan.getLinkContext(), myFensavan.getLinkSubSystem())) { "$FIRST" }.ToArray());
            }
        }

        /// <summary>
        /// Non-exclusive, so a device name not in the list, including one with '*', can be typed
        /// in.
        /// </summary>
        public class LinkDeviceConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                myFensavan = GetInstance();
                // Side effect: records whether the property must come first. If so, the current
                // property filters the device list; otherwise null is passed and no property
                // filter applies.
                myFensavan.hasPropertyQueryPrecedence = FensavanLink.HasPropertyQueryPrecedence(myFensavan.linkProt, myFensavan.getLinkContext(), myFensavan.getLinkSubSystem(), myFensavan.getLinkServer());
                string q = myFensavan.hasPropertyQueryPrecedence ? myFensavan.linkProp : null;
                return new StandardValuesCollection(new List<string>(FensavanLink.GetDeviceList(myFensavan.linkProt, myFensavan.getLinkContext(), myFensavan.getLinkSubSystem(), myFensavan.getLinkServer(), q)) { "$FIRST" }.ToArray());
            }
        }

        public class LinkPropertyConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                myFensavan = GetInstance();
                // Records whether the device must come first before listing properties for the
                // current device; setLinkDevice and getFirstProperty consult this flag.
                myFensavan.hasDeviceQueryPrecedence = FensavanLink.HasDeviceQueryPrecedence(myFensavan.linkProt, myFensavan.getLinkContext(), myFensavan.getLinkSubSystem(), myFensavan.getLinkServer());

                return new StandardValuesCollection(new List<string>(FensavanLink.GetPropertyList(myFensavan.linkProt, myFensavan.getLinkContext(), myFensavan.getLinkSubSystem(), myFensavan.getLinkServer(), myFensavan.linkDev)) { "$FIRST" }.ToArray());
            }
        }

        public class LinkFlagsConverter : StringConverter
        {
            private FensavanComponent myFensavan;

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                myFensavan = GetInstance();
                // Refreshes flagsDict for the current protocol on every drop-down, so GetFlags
                // afterwards uses the same table the user picked from.
                myFensavan.flagsDict = FensavanLink.GetFlagsList(myFensavan.linkProt);

                return new StandardValuesCollection(myFensavan.flagsDict.Keys.ToArray());
            }
        }

        public FensavanComponent()
        {
            // LicenseManager.UsageMode reports Designtime while the designer creates the object;
            // the result is fixed for the object's lifetime.
            this.isDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);

            // Makes this object both the link owner and the static instance.
            loadTransport(this);
            // Routes every transport update of links attached later into notifyLinkUpdate.
            setNotifier(notifyLinkUpdate);

            // In the designer, each level starts at the protocol default and is then overridden by
            // the value last chosen on any component, when one exists.
            if (this.IsDesignMode())
            {
                linkCtx = FensavanLink.GetDefaultContext(LinkProtocol);
                linkSrv = FensavanLink.GetDefaultServer(LinkProtocol);
                linkDev = FensavanLink.GetDefaultDevice(LinkProtocol);
                linkProp = FensavanLink.GetDefaultProperty(LinkProtocol);

                if (lastContextSetting != null)
                    linkCtx = lastContextSetting;
                if (lastServerSetting != null)
                    linkSrv = lastServerSetting;
                if (lastDeviceSetting != null)
                    linkDev = lastDeviceSetting;
                if (lastPropertySetting != null)
                    linkProp = lastPropertySetting;
            }

            // Leaves the component suspended until setLinkServer runs for the first time.
            initialPassDone = false;
        }

        public FensavanComponent(ContainerControl parentControl)
            : this()
        {
            // The parent control becomes the ContainerControl property without going through the
            // Site setter.
            _containerControl = parentControl;
        }

        /// <summary>
        /// The designer's form of construction: the component joins the form's container and is
        /// disposed with it.
        /// </summary>
        public FensavanComponent(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal detaches here; Detach() clears every link table entry owned
            // by this component before the base class disposes.
            if (disposing)
            {
                this.Detach();
                
            }
            base.Dispose(disposing);
        }
        ~FensavanComponent()
        {
            // The finalizer performs the same table clearing for components that were never
            // disposed.
            this.Detach();
        }

        protected internal bool IsDesignMode()
        {
            return this.isDesignMode;
        }
        protected void setNotifier(FensavanLink.fensavanTransportUpdate notifier)
        {
            update = notifier;
        }

        protected internal Component GetComponentInstance()
        {
            return this.component;
        }

        /// <summary>
        /// Every link lookup below passes this value as owner, so it has to match the value used
        /// when the links were attached.
        /// </summary>
        protected internal void SetComponentInstance(Component control)
        {
            this.component = control;
        }

        /// <summary>
        /// Besides storing the owner, makes this object the static instance read by the converters.
        /// </summary>
        protected void loadTransport(Component fensavanControl)
        {
            component = fensavanControl;
            instance = this;
        }

        /// <summary>
        /// Clears the last-resolved caches, including the static subsystem value shared by all
        /// components, so the next getFirstX call asks the transport again.
        /// </summary>
        private void initTransport()
        {
            lastLinkSrv = null;
            lastLinkCtx = null;
            lastLinkDev = null;
            lastLinkPrp = null;
            lastLinkSub = null;
        }

        #region properties

        /// <summary>
        /// Setting this only stores the flag. Attachment happens in checkAutoAttach, which
        /// setLinkAddr, setLinkProp, setLinkServer and Reset call, so the flag must be true before
        /// the address and property are assigned for those assignments to attach.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if set to true, instructs FENSAVAN to automatically monitor the data provided by LinkAddress and LinkProperty")]
        public bool AutoLinkAttach
        {
            get { return getAutoAttach(); }
            set { setAutoAttach(value); }
        }

        /// <summary>
        /// Affects notifyLinkUpdate through AreNotificationsPending and applyErrorValue, which then
        /// fills every failing link of this component.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("if set to true, then multiple assigned links will fire a single receive event when all links have completed their update cycle")]
        public bool LinkGrouped
        {
            get { return getLinkGrouped(); }
            set { setLinkGrouped(value); }
        }

        [Category("Fensavan.Transport")]
        [Description("if non-zero, provides the requested data size to use when AutoLinkUpdate is set to true")]
        public int AutoLinkCapacity
        {
            get { return this.autoLinkCapacity; }
            set { setAutoLinkCapacity(value); }
        }

        /// <summary>
        /// Only the five-argument Attach sleeps, which includes the parameterless and
        /// single-argument overloads that forward to it; the Offset/Length overload does not.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("gives a delay time in milliseconds to suspend the current thread following an auto attach")]
        public int LinkDelay
        {
            get { return this.postLinkDelay; }
            set { setLinkDelay(value); }
        }

        /// <summary>
        /// Reading this may resolve and store the first property, so the getter can change
        /// component state.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("the design-time browseable/editable link property (suppliments the link address)")]
        [Browsable(true)]
        [DefaultValue("NSERVERS")]
        [TypeConverter(typeof(LinkPropertyConverter))]
        public string LinkProperty
        {
            get { return getLinkProp(); }
            set { setLinkProp(value); }
        }

        /// <summary>
        /// Reading this may resolve the first device and rebuild LinkAddress when no device is set
        /// yet.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("the design-time browseable/editable link device (part of the link address)")]
        [Browsable(true)]
        [DefaultValue("DEFAULT")]
        [TypeConverter(typeof(LinkDeviceConverter))]
        public string LinkDevice
        {
            get { return getLinkDevice(); }
            set { setLinkDevice(value); }
        }

        /// <summary>
        /// Setting this splits the address into context, server and device when it has at least
        /// three parts, and may trigger auto-attach.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("Identifies the transport link target. The target end point is given by the LinkAddress and the LinkProperty.")]
        public string LinkAddress
        {
            get { return getLinkAddr(); }
            set { setLinkAddr(value); }
        }

        [Category("Fensavan.Transport")]
        [Description("the design-time browseable link server (part of the link address)")]
        [Browsable(true)]
        [DefaultValue("ENS")]
        [TypeConverter(typeof(LinkServerConverter))]
        public string LinkServer
        {
            get { return getLinkServer(); }
            set { setLinkServer(value); }
        }

        /// <summary>
        /// Changing the subsystem marks the server stale but does not pick a new server by itself.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("the design-time browseable link subsystem")]
        [Browsable(true)]
        [DefaultValue("ALL")]
        [TypeConverter(typeof(LinkSubSystemConverter))]
        public string LinkSubSystem
        {
            get { return getLinkSubSystem(); }
            set { setLinkSubSystem(value); }
        }

        [Category("Fensavan.Transport")]
        [Description("the design-time browseable link context (part of the link address)")]
        [Browsable(true)]
        [DefaultValue("SITE")]
        [TypeConverter(typeof(LinkContextConverter))]
        public string LinkContext
        {
            get { return getLinkContext(); }
            set { setLinkContext(value); }
        }

        /// <summary>
        /// In the designer a change re-picks the context and, through it, the lower levels; setting
        /// the same protocol (ignoring case) does nothing.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("the link control system protocol")]
        [Browsable(true)]
        [DefaultValue("SIMULATE")]
        [TypeConverter(typeof(LinkProtocolConverter))]
        public string LinkProtocol
        {
            get { return getLinkProt(); }
            set { setLinkProt(value); }
        }

        /// <summary>
        /// Free text is allowed; GetFlags turns an unknown name into 0 at attach time.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("an optional design-time browseable flags set which can be applied to the underlying link")]
        [Browsable(true)]
        [DefaultValue("NONE")]
        [TypeConverter(typeof(LinkFlagsConverter))]
        public string LinkFlags
        {
            get { return getEnumLinkFlags(); }
            set { setEnumLinkFlags(value); }
        }

        [Category("Fensavan.Transport")]
        [DefaultValue(1000)]
        [Description("the default monitoring interval in msec")]
        public int DefaultMonitorInterval
        {
            get { return getDefaultInterval(); }
            set { setDefaultInterval(value); }
        }

        /// <summary>
        /// Attach parses this as an integer first, then as a float, otherwise passes the raw
        /// string.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Description("optional value to use as input for automatic links")]
        public string LinkInputValue
        {
            get { return getLinkInputValue(); }
            set { setLinkInputValue(value); }
        }

        #endregion

        #region link accessors

        /**********************************************************************
        private string linkInputValue
            -   this is a user controllable/accessible UI property which, if
                not empty, will be passed by value as a 'ValueIn' for supported
                protocols.  if it is an array (denoted by commas), then it will
                passed as an array of valueType.  Otherwise, it will be passed 
                as a scalar value. C# will convert to 'strong type'.
        ***********************************************************************/

        private string getLinkInputValue()
        {
            return linkInputValue;
        }

        private void setLinkInputValue(string value)
        {
            // Null is stored as empty so the length test in Attach never meets null.
            if (value == null)
                value = "";

            linkInputValue = value;
        }

        // default monitoring interval in milliseconds
        private int getDefaultInterval()
        {
            return defaultInterval;
        }

        private void setDefaultInterval(int value)
        {
            // Example: -5 becomes 0, and 0 becomes FensavanLink.GetDefaultInterval(); 250 is kept
            // as it is.
            if (value < 0)
                value = 0;

            if (value == 0)
                value = FensavanLink.GetDefaultInterval();

            defaultInterval = value;

        }

        /**********************************************************************
        private string linkDataOut
            -   this member simply shadows the link dataOut object so that 
                it can be made available to a callback.
        ***********************************************************************/

        private Object GetLinkDataOut()
        {
            return this.linkDataOut;
        }

        /**********************************************************************
        private string linkDataIn
            -   this member simply shadows the link dataIn object so that 
                it can be made available to a callback.
        ***********************************************************************/

        private Object GetLinkDataIn()
        {
            return this.linkDataIn;
        }

        /**********************************************************************
        private string linkFlags
            -   this member simply shadows the link flags object so that 
                it can be made available to a callback.
        ***********************************************************************/

        private int GetLinkFlags()
        {
            return this.linkFlags;
        }

        /**********************************************************************
        private string linkAddr
            -   this is a user controllable/accessible UI property which holds
                the target address of the fensavan link
        ***********************************************************************/
        private string getLinkAddr()
        {
            // Refreshes the static instance; a null address reads as an empty string.
            instance = this;
            if (linkAddr != null)
                return linkAddr;

            return "";
        }

        private void setLinkAddr(string adr)
        {
            instance = this;

            // adr has to be non-null because Equals is called on it; only a change other than
            // letter case invalidates the cached display settings.
            if (!adr.Equals(this.linkAddr, StringComparison.OrdinalIgnoreCase))
                displaySettingsAcquired = false;

            this.linkAddr = adr;
            // Parsing comes first so checkAutoAttach sees up-to-date context, server and device
            // fields.
            this.validateLinkAddr();
            this.checkAutoAttach();
        }

        /// <summary>
        /// Copies src into tgt when tgt is empty or src differs. Example: tgt "SRV1" with src
        /// "srv1" stays "SRV1" because case is ignored; an empty src never overwrites a set tgt.
        /// </summary>
        private void assignLinkStr(ref string tgt, string src)
        {
            if (tgt == null || tgt.Length == 0)
            {
                tgt = src;
                return;
            }

            if (src.Length > 0 && !string.Equals(src, tgt, StringComparison.OrdinalIgnoreCase))
            {
                tgt = src;
                return;
            }
        }

        private void validateLinkAddr()
        {
            if (this.linkAddr == null)
                return;

            // Empty entries are dropped, so leading, trailing and doubled slashes do not shift the
            // parts.
            string[] addrStrings = linkAddr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // At least three parts are needed: "/CTX/SRV" changes nothing, and in "/CTX/SRV/DEV/X"
            // the fourth part is ignored.
            if (addrStrings.Length > 2)
            {
                assignLinkStr(ref linkCtx, addrStrings[0]);
                assignLinkStr(ref linkSrv, addrStrings[1]);
                assignLinkStr(ref linkDev, addrStrings[2]);
            }
        }

        /// <summary>
        /// Falls back to the two names READ and WRITE when the transport supplies no flag table.
        /// </summary>
        public string[] GetFlagsList()
        {
            if (this.flagsDict == null)
                this.flagsDict = FensavanLink.GetFlagsList(linkProt);

            if (this.flagsDict == null)
                return new string[] { "READ", "WRITE" };

            return flagsDict.Keys.ToArray();
        }

        /// <summary>
        /// Returns the bits for a flag name; a null name, a missing table or an unknown name all
        /// yield 0.
        /// </summary>
        public int GetFlags(string flags)
        {
            if (this.flagsDict == null)
                this.flagsDict = FensavanLink.GetFlagsList(linkProt);

            if (this.flagsDict == null || flags == null)
                return 0;

            if (!flagsDict.ContainsKey(flags))
                return 0;

            int flg = 0;

            this.flagsDict.TryGetValue(flags, out flg);

            return flg;
        }

        private string GetLinkFlagsString()
        {
            return linkFlagsString;
        }

        private void SetLinkFlagsString(string value)
        {
            this.linkFlagsString = value;
        }

        /**********************************************************************
        private string linkFlagsEnum
            -   this is a user controllable/accessible UI property which defines
                a standard set of flags for transport and data objects defined
                by the current transport. These options are enumerated by the
                runtime link object given by the link object reported by the 
                current transport's "class factory", for which this is an
                instance.
        ***********************************************************************/
        protected string getEnumLinkFlags()
        {
            // Refreshes the static instance before returning the stored flag name.
            instance = this;
            return GetLinkFlagsString();
        }

        protected void setEnumLinkFlags(string flags)
        {
            instance = this;
            SetLinkFlagsString(flags);
        }

        /**********************************************************************
        private string linkProt
            -   this is a user controllable/accessible UI property which 
                represents the target control system protocol on which the 
                current transport runs (e.g. ENV is based on EPICS CA)
        ***********************************************************************/
        private string getLinkProt()
        {
            // A null protocol reads as the transport default without storing it.
            instance = this;
            if (linkProt != null)
                return linkProt;

            return FensavanLink.GetDefaultProtocol();
        }
        /// <summary>
        /// The designer keeps "$DEFAULT" literally so the grid can show it; at run time an empty
        /// string or "$DEFAULT" (ignoring case) becomes the real default protocol. The string must
        /// be non-null.
        /// </summary>
        private void validateLinkProtocol(ref string protocol)
        {
            if (this.IsDesignMode())
                return;

            if (protocol.Length == 0 || string.Equals(protocol, "$DEFAULT", StringComparison.CurrentCultureIgnoreCase))
                protocol = FensavanLink.GetDefaultProtocol();
        }

        private void validateLinkProtocol()
        {
            // Normalises the field in place; the context, server, device and property setters run
            // this first.
            this.validateLinkProtocol(ref this.linkProt);
        }

        private void setLinkProt(string protocol)
        {
            instance = this;
            if (protocol == null)
                protocol = "";

            // Choosing "$DEFAULT" in the designer sets every lower level to the "$FIRST" marker
            // before the protocol itself is compared.
            if (this.IsDesignMode()
                && String.Equals(protocol, "$DEFAULT", StringComparison.CurrentCultureIgnoreCase))
            {
                setLinkContext("$FIRST");
                setLinkServer("$FIRST");
                setLinkDevice("$FIRST");
                setLinkProp("$FIRST");
            }

            validateLinkProtocol(ref protocol);

            // An unchanged protocol (ignoring case) returns here, so the lower levels keep their
            // values.
            if (string.Equals(linkProt, protocol, StringComparison.CurrentCultureIgnoreCase))
                return;

            this.linkProt = protocol;
            // If a link already exists for the current address and property, it is switched to the
            // new protocol.
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);
            if (lnk != null)
                lnk.SetProtocol(linkProt);

            // After the initial pass, a new protocol clears the cached context and picks the first
            // one, which cascades down through the server, device and property.
            if (this.IsDesignMode() && !IsSuspended())
            {
                lastLinkCtx = null;
                setLinkContext(getFirstContext());
            }
        }

        private bool isFIRST(string value)
        {
            // Null counts as "$FIRST", so an unset level is resolved the same way as the marker.
            if (value == null)
                return true;

            return value.Equals("$FIRST", StringComparison.CurrentCultureIgnoreCase);
        }

        private string getLinkCtxSetting() { instance = this; return linkCtx;}

        private string getFirstContext()
        {
            return getFirstContext(true);
        }

        /// <summary>
        /// At run time with chkDesignMode true this returns null. Otherwise it returns the cached
        /// last context, then the first transport context, then an empty string when the list is
        /// null.
        /// </summary>
        private string getFirstContext(bool chkDesignMode)
        {
            if (chkDesignMode && !IsDesignMode())
                return null;

            // A "$FIRST" context clears the cache and the field so the list is queried again.
            if (isFIRST(this.linkCtx))
                lastLinkCtx = linkCtx = null;

            if (lastLinkCtx != null)
                return lastLinkCtx;

            string[] ctxStrings = FensavanLink.GetContextList(linkProt);

            if (ctxStrings != null && ctxStrings[0] != null)
                return ctxStrings[0];

            return "";
        }

        private string getLinkContext()
        {
            instance = this;
            if (linkCtx != null)
                return linkCtx;
            return this.getFirstContext();
        }

        /// <summary>
        /// In the designer "$FIRST" is stored literally and passed down to the server without any
        /// query; at run time it is resolved to a real context at once.
        /// </summary>
        private void setLinkContext(string context)
        {
            instance = this;
            this.validateLinkProtocol();

            if (isFIRST(context))
            {
                if (this.IsDesignMode())
                {
                    this.linkCtx = context;
                    setLinkServer("$FIRST");
                    return;
                }
                context = getFirstContext(false);
            }
            // A new context invalidates the server: the field is nulled and marked stale so
            // getFirstServer queries again.
            lastLinkCtx = this.linkCtx = context;
            this.linkSrv = null;

            this.srvStale = true;
            this.ctxStale = false;
            // The designer records the choice for later components and, after the initial pass,
            // picks the first server for the new context.
            if (this.IsDesignMode())
            {
                lastContextSetting = context;
                if (!IsSuspended())
                {
                    this.lastLinkSrv = null;

                    if (this.IsDesignMode())
                        setLinkServer(getFirstServer());

                    // The device and property are cleared after the server is chosen;
                    // getLinkDevice and getLinkProp resolve them again on their next read.
                    this.lastLinkDev = this.linkDev = null;
                    this.lastLinkPrp = linkProp = null;
                }
            }
        }

        /// <summary>
        /// Returns null at run time. When the context is not stale it returns the current subsystem
        /// even if that is null; otherwise it uses the shared static cache, then the first
        /// transport entry, then "ALL".
        /// </summary>
        private string getFirstSubsystem()
        {
            if (!IsDesignMode())
                return null;

            if (!this.ctxStale)
                return linkSubsystem;

            if (linkCtx == null)
                linkCtx = getFirstContext();

            if (lastLinkSub != null)
                return lastLinkSub;

            string[] subStrings = FensavanLink.GetSubSystemList(linkProt, linkCtx);

            if (subStrings != null && subStrings[0] != null)
                return subStrings[0];

            return "ALL";
        }

        private string getLinkSubSystem()
        {
            instance = this;

            // FensavanUserComponent.isUNAVAILABLE decides whether the stored value counts; if not,
            // the first subsystem is resolved.
            if (!FensavanUserComponent.isUNAVAILABLE(linkSubsystem))
                return linkSubsystem;

            return getFirstSubsystem();
        }

        private void setLinkSubSystem(string subsystem)
        {
            instance = this;

            // Values rejected by FensavanUserComponent.isUNAVAILABLE are stored as "ALL", and the
            // value is also written to the static cache shared by all components.
            if (FensavanUserComponent.isUNAVAILABLE(subsystem))
                subsystem = "ALL";

            linkSubsystem = lastLinkSub = subsystem;

            this.srvStale = true;
            this.subStale = false;
        }

        /**********************************************************************
        private string linkSrv
            -   this is a user controllable/accessible UI property which 
                represents the target control system server (for example,
                the server of the linkSrc (e.g. ENS, EPICS PV))
        ***********************************************************************/
        private string getLinkSrvSetting()
        {
            instance = this;
            return linkSrv;
        }

        private string getFirstServer()
        {
            return getFirstServer(true);
        }

        /// <summary>
        /// Order of answers: the current server when neither context nor server is stale, then the
        /// cached last server, then the first entry of the transport list for the current
        /// subsystem, then an empty string. After setLinkContext, srvStale is true and the cache is
        /// null, so the list is queried.
        /// </summary>
        private string getFirstServer(bool chkDesignMode)
        {
            if (chkDesignMode && !this.IsDesignMode())
                return null;

            // "$FIRST" clears both field and cache so the query is not short-circuited.
            if (isFIRST(linkSrv))
                lastLinkSrv = linkSrv = null;

            if (!this.ctxStale && !this.srvStale && linkSrv != null)
                return linkSrv;

            if (linkCtx == null)
                linkCtx = this.getFirstContext();

            if (lastLinkSrv != null)
                return lastLinkSrv;

            string[] srvStrings = FensavanLink.GetServerList(linkProt, linkCtx, linkSubsystem);

            if (srvStrings != null && srvStrings.Length > 0 && srvStrings[0] != null)
                return srvStrings[0];

            return "";
        }

        private string getLinkServer()
        {
            instance = this;
            if (linkSrv != null)
                return linkSrv;

            return getFirstServer();
        }

        /// <summary>
        /// True in the designer when device or property holds the unavailable sentinel;
        /// setLinkServer then resets the lower levels even during the initial pass.
        /// </summary>
        private bool isDesignTimeSetServer()
        {
            if (this.IsDesignMode())
                if (linkDev.CompareTo(UNAVAILABLE) == 0 || linkProp.CompareTo(UNAVAILABLE) == 0)
                    return true;
            
            return false;
        }

        /**********************************************************************
        public ContainerControl ContainerControl
            -   this is the parent ContainerControl which contains all 
                components. it is needed internally by the 'early' SetText
                when using DataBinding.
        ***********************************************************************/

        public System.Windows.Forms.ContainerControl ContainerControl
        {
            get
            {
                return this._containerControl;
            }
            set
            {
                this._containerControl = value;
            }
        }

        public override System.ComponentModel.ISite Site
        {
            get
            {
                return base.Site;
            }

            // When the designer sites the component, the root component of the design surface
            // becomes the ContainerControl if it is one.
            set
            {
                base.Site = value;
                if (value == null)
                    return;
                IDesignerHost host = value.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as IDesignerHost;

                if (host != null)
                {
                    IComponent componentHost = host.RootComponent;

                    if (componentHost is ContainerControl)
                        this.ContainerControl = componentHost as ContainerControl;
                }
            }
        }

        protected internal bool IsSuspended()
        {
            return !this.initialPassDone;
        }

        /// <summary>
        /// Server setter and end of the initial pass; the context setter and the protocol cascade
        /// call it.
        /// </summary>
        private void setLinkServer(string server)
        {
            instance = this;
            validateLinkProtocol();

            // "$FIRST" resolves at once at run time. In the designer the marker is stored, passed
            // down to device and property, and ends the initial pass without building an address.
            if (isFIRST(server))
            {
                if (!IsDesignMode())
                    server = getFirstServer(false);
                else
                {
                    linkSrv = server;
                    this.setLinkDevice("$FIRST");
                    this.setLinkProp("$FIRST");
                    initialPassDone = true;
                    return;
                }
            }

            linkSrv = lastLinkSrv = server;
            this.srvStale = false;

            // Only a non-empty design-time choice is remembered for later components.
            if (this.IsDesignMode() && server != null && server.Length > 0)
                lastServerSetting = server;


            // After the initial pass, or when a lower level holds the unavailable sentinel, a new
            // server discards device and property; in the designer the first device is chosen
            // again.
            if (!this.IsSuspended() || this.isDesignTimeSetServer())
            {
                this.lastLinkDev = this.linkDev = null;
                this.lastLinkPrp = linkProp = null;
                this.devStale = true;

                if (this.IsDesignMode())
                {
                    this.hasPropertyQueryPrecedence = false;
                    this.hasDeviceQueryPrecedence = false;

                    this.setLinkDevice(getFirstDevice());

                    // When the transport lists devices by property, the device and address just
                    // chosen are discarded and the property is picked first; setLinkProp then
                    // picks the device for it.
                    if (this.hasPropertyQueryPrecedence)
                    {
                        lastLinkDev = linkDev = null;
                        this.linkAddr = null;
                        this.setLinkProp(this.getFirstProperty());
                    }
                }
            }

            // The address is rebuilt only when context and device are known. At run time a
            // "$FIRST" device is resolved for the address only, and the linkDev field keeps the
            // marker.
            if (this.linkCtx != null && this.linkDev != null)
            {
                string devString = this.linkDev;

                if (isFIRST(this.linkDev) && !IsDesignMode())
                    devString = this.getFirstDevice(false);

                this.linkAddr = FensavanUtils.GetConnectionAddress(linkProt, linkCtx, linkSubsystem, linkSrv, devString);
                // setLinkAddr re-parses the new address and may auto-attach.
                this.setLinkAddr(linkAddr);
            }

            this.checkAutoAttach();

            // The first completed call ends suspension, so later setters cascade fully.
            initialPassDone = true;

            return;
        }

        private string getFirstDevice() { return getFirstDevice(true);}

        /// <summary>
        /// Device counterpart of getFirstProperty: returns null at run time when chkDesignTime is
        /// true, otherwise checks caches before querying the transport.
        /// </summary>
        private string getFirstDevice(bool chkDesignTime)
        {
            if (chkDesignTime && !IsDesignMode())
                return null;

            if (isFIRST(this.linkDev))
            {
                // A "$FIRST" device is first looked up in a cache keyed by protocol, context,
                // server and property; only on a miss is the marker cleared.
                string devString = FensavanUserComponent.getFirstDeviceFromHash(linkProt, linkCtx, linkSrv, linkProp);
                if (devString != null)
                    return devString;

                this.lastLinkDev = this.linkDev = null;
            }

            if (linkDev != null && linkDev.CompareTo(UNAVAILABLE) == 0)
            {
                this.lastLinkDev = this.linkDev = null;
            }

            if (linkProp != null && linkProp.CompareTo(UNAVAILABLE) == 0)
            {
                this.lastLinkPrp = this.linkProp = null;
            }

            // A device that is not stale, or a cached last device, is returned without a query.
            if (!this.devStale && linkDev != null)
                return linkDev;

            if (lastLinkDev != null)
                return lastLinkDev;

            // getFirstDevice and getFirstProperty call each other, so a static flag shared by all
            // components stops the nested call and returns the current device.
            if (FensavanUserComponent.gettingFirstDevice)
                return linkDev;

            FensavanUserComponent.gettingFirstDevice = true;

            if (linkCtx != null && linkSrv != null)
            {
                // If no property is chosen yet and precedence is not yet known, the transport is
                // asked and a property is resolved before listing devices.
                if (isFIRST(lastLinkPrp) && !this.hasPropertyQueryPrecedence)
                {
                    this.hasPropertyQueryPrecedence =
                        FensavanLink.HasPropertyQueryPrecedence(linkProt, linkCtx, linkSubsystem, linkSrv);

                    this.linkProp = this.getFirstProperty(chkDesignTime);
                }

                // With property precedence and no property, the sentinel is returned; the guard
                // flag is cleared on every exit path.
                if (this.hasPropertyQueryPrecedence)
                {
                    this.prpStale = true;
                    if (linkProp == null)
                    {
                        FensavanUserComponent.gettingFirstDevice = false;
                        return UNAVAILABLE;
                    }
                }

                string[] devStrings = FensavanLink.GetDeviceList(linkProt, linkCtx, linkSubsystem, linkSrv, linkProp);

                if (devStrings != null && devStrings.Length > 0 && devStrings[0] != null)
                {
                    // The cache entry is keyed by the property only when the transport lists
                    // devices by property; otherwise by "$ANY".
                    string otherSelector = FensavanLink.HasPropertyQueryPrecedence(linkProt, linkCtx, this.LinkSubSystem, linkSrv) ? linkProp : "$ANY";

                    FensavanUserComponent.addFirstDeviceToHash(linkProt, linkCtx, linkSrv, otherSelector, devStrings[0]);

                    FensavanUserComponent.gettingFirstDevice = false;

                    return devStrings[0];
                }
            }

            FensavanUserComponent.gettingFirstDevice = false;

            return "";
        }

        /**********************************************************************
        private string linkDev
            -   this is a user controllable/accessible UI property which 
                represents the target control system device in (for example,
                a beam position monitor index of a transverse feedback system)
                
                in EPICS speak, this is the device part of the PV name which
                corresponds to the PV 'device.property'

                in TANGO speak, this is the DEVICE_URL.

                for more info, see the specs for each transport.
        ***********************************************************************/
        private string getLinkDevice()
        {
            instance = this;
            string devString = this.linkDev;

            // A missing device is resolved on read and, when context and server are known, the
            // address is rebuilt from it.
            if (devString == null)
            {
                this.linkCtx = this.getLinkCtxSetting();
                this.linkSrv = this.getLinkSrvSetting();
                this.linkDev = devString = this.getFirstDevice();
                if (linkCtx != null && linkSrv != null)
                {
                    linkAddr = FensavanUtils.GetConnectionAddress(linkProt, linkCtx, linkSubsystem, linkSrv, devString);
                    this.setLinkAddr(linkAddr);
                }
            }

            if (devString != null)
                return devString;

            // At run time getFirstDevice() returns null, so an unset device reads as the sentinel.
            return FensavanComponent.UNAVAILABLE;
        }

        private void setLinkDevice(string device)
        {
            instance = this;
            // Null is ignored and leaves every field unchanged.
            if (device == null)
                return;

            this.validateLinkProtocol();

            // At run time "$FIRST" becomes a real device when context and server are known;
            // otherwise the marker is stored.
            if (!IsDesignMode() && isFIRST(device))
            {
                if (this.linkCtx != null && this.linkSrv != null)
                    device = this.getFirstDevice(false);
            }

            this.linkDev = lastLinkDev = device;
            this.linkCtx = this.getLinkCtxSetting();
            this.linkSrv = this.getLinkSrvSetting();

            // While context or server is still a marker, the address cannot be built, so the
            // remaining steps wait.
            if (isFIRST(this.linkCtx) || isFIRST(this.linkSrv))
                return;

            if (this.linkCtx != null && this.linkSrv != null)
            {
                this.linkAddr = FensavanUtils.GetConnectionAddress(linkProt, linkCtx, linkSubsystem, linkSrv, this.linkDev);
                this.setLinkAddr(linkAddr);
                // The device is recorded for later components only after the initial pass in the
                // designer.
                if (IsDesignMode() && !IsSuspended())
                    lastDeviceSetting = device;
            }

            this.devStale = false;

            // When properties depend on the device and the name holds no '*', the property becomes
            // stale; in the designer after the initial pass the first property is picked again.
            if (hasDeviceQueryPrecedence && !device.Contains('*'))
            {
                this.prpStale = true;
                if (IsDesignMode() && !IsSuspended())
                {
                    lastLinkPrp = linkProp = null;
                    setLinkProp(getFirstProperty());
                }
            }
        }

        private string getLinkProp()
        {
            instance = this;
            string propString = this.linkProp;
            // A resolved property is stored back into the field, so reading the property changes
            // state.
            if (propString == null)
                linkProp = propString = getFirstProperty();
            if (propString != null)
                return propString;

            // At run time getFirstProperty() returns null, so an unset property reads as the
            // sentinel.
            return FensavanComponent.UNAVAILABLE;
        }

        private void setLinkProp(string prp)
        {
            instance = this;
            this.validateLinkProtocol();

            // At run time "$FIRST" becomes a real property when context and server are known;
            // after that prp must be non-null for the comparison below.
            if (!IsDesignMode() && isFIRST(prp))
            {
                if (this.linkCtx != null && this.linkSrv != null)
                    prp = this.getFirstProperty(false);
            }

            // A real change of property invalidates the cached display settings so auto-attach
            // fetches new ones.
            if (!prp.Equals(this.linkProp, StringComparison.OrdinalIgnoreCase))
                this.displaySettingsAcquired = false;

            linkProp = lastLinkPrp = prp;

            // While context or server is a marker, the remaining steps are skipped.
            if (isFIRST(this.linkCtx) || isFIRST(this.linkSrv))
                return;

            if (this.IsDesignMode() && !IsSuspended())
                lastPropertySetting = prp;

            // Auto-attach runs while prpStale still holds its old value, before the device cascade
            // below.
            this.checkAutoAttach();

            this.prpStale = false;
            // When devices are listed by property, the device becomes stale; in the designer after
            // the initial pass the first device for the new property is chosen.
            if (this.hasPropertyQueryPrecedence)
            {
                this.devStale = true;
                if (this.IsDesignMode() && !IsSuspended())
                {
                    this.lastLinkDev = this.linkDev = null;
                    setLinkDevice(getFirstDevice());
                }
            }
        }

        private string getFirstProperty() { return getFirstProperty(true); }

        /// <summary>
        /// Mirrors getFirstDevice with the roles of device and property swapped. Missing context,
        /// server and device are filled through the design-mode versions of their getters, which
        /// return null at run time.
        /// </summary>
        private string getFirstProperty(bool chkDesignMode)
        {
            if (chkDesignMode && !IsDesignMode())
                return null;

            // A "$FIRST" property is first looked up in a cache keyed by protocol, context, server
            // and device.
            if (isFIRST(this.linkProp))
            {
                string prpString = FensavanUserComponent.getFirstPropertyFromHash(linkProt, linkCtx, linkSrv, linkDev);
                if (prpString != null)
                    return prpString;

                this.lastLinkPrp = this.linkProp = null;
            }

            if (linkProp != null && linkProp.CompareTo(UNAVAILABLE) == 0)
                this.lastLinkPrp = this.linkProp = null;

            if (linkDev != null && linkDev.CompareTo(UNAVAILABLE) == 0)
                this.lastLinkDev = this.linkDev = null;

            if (!this.prpStale && linkProp != null)
                return linkProp;

            if (linkCtx == null)
                linkCtx = this.getFirstContext();
            if (linkSrv == null)
                linkSrv = this.getFirstServer();
            if (linkDev == null)
                linkDev = this.getFirstDevice();

            if (lastLinkPrp != null)
                return lastLinkPrp;

            // Static guard against the mutual recursion with getFirstDevice; a nested call returns
            // the current property.
            if (FensavanUserComponent.gettingFirstProperty)
                return linkProp;

            FensavanUserComponent.gettingFirstProperty = true;

            // Device precedence is queried only while the flag is still false; once true it stays
            // set.
            if (!this.hasDeviceQueryPrecedence)
                this.hasDeviceQueryPrecedence =
                    FensavanLink.HasDeviceQueryPrecedence(linkProt, linkCtx, linkSubsystem, linkSrv);

            string[] prpStrings = FensavanLink.GetPropertyList(linkProt, linkCtx, linkSubsystem, linkSrv, linkDev);

            if (prpStrings != null && prpStrings.Length > 0 && prpStrings[0] != null)
            {
                // The cache entry is keyed by the device only when the transport lists properties
                // by device, otherwise by "$ANY".
                string otherSelector = FensavanLink.HasDeviceQueryPrecedence(linkProt, linkCtx, this.LinkSubSystem, linkSrv) ? linkDev : "$ANY";

                FensavanUserComponent.addFirstPropertyToHash(linkProt, linkCtx, linkSrv, prpStrings[0], otherSelector);

                FensavanUserComponent.gettingFirstProperty = false;

                return prpStrings[0];
            }

            FensavanUserComponent.gettingFirstProperty = false;

            return "";
        }

        /**********************************************************************
        private string linkOut
            -   this returns the value (with correct type) of the current link
                complying with FensavanLink.GetFensavanLink(...) requirements.
        ***********************************************************************/

        public string GetOutputDataAsString()
        {
            // Each getter below looks up the link by protocol, address and property and returns
            // null or 0 when none exists.
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            // Only the first element is returned; GetOutputDataAsStringArray gives them all.
            string[] val = lnk.GetOutputDataAsString((string)null);
            if (val != null)
                return val[0];
            return null;
        }

        public string[] GetOutputDataAsStringArray()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            return lnk.GetOutputDataAsString((string)null);
        }

        public double GetOutputDataAsNumber()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            // Returns 0 both when no link exists and when the link has no data.
            if (lnk == null)
                return 0;

            double[] val = lnk.GetOutputDataAsDouble();
            if (val != null)
                return val[0];
            return 0;
        }


        public int GetOutputDataAsInteger()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return 0;

            int[] val = lnk.GetOutputDataAsInteger();
            if (val != null)
                return val[0];
            return 0;

        }

        public Object GetLinkOutput()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            return lnk.GetOutputDataObject();
        }

        /// <summary>
        /// Asks FensavanLink for an output object of the requested capacity for the current address
        /// and property, without attaching.
        /// </summary>
        public Object GetOutputDataObject()
        {
            return FensavanLink.GetOutputDataObject(linkAddr, linkProp, null, this.autoLinkCapacity);
        }

        /// <summary>
        /// The parameter hides the static instance field here. A value above 0 is wrapped in a
        /// PropertyOverload; 0 or less behaves like the parameterless overload.
        /// </summary>
        public Object GetOutputDataObject(int instance)
        {
            Object propertyArg = null;

            if (instance > 0)
                propertyArg = new FensavanTransport.PropertyOverload(instance);

            return FensavanLink.GetOutputDataObject(this.linkAddr, this.linkProp, propertyArg, this.autoLinkCapacity);
        }

        public double[] GetLinkOutputXAxis()
        {
            // Stores the protocol through getLinkProt, so a null protocol becomes the default
            // before the lookup.
            linkProt = getLinkProt().ToString();

            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            return lnk.GetOutputXAxis();
        }

        public double[] GetLinkOutputYAxis()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            return lnk.GetOutputYAxis();
        }

        public string[] GetLinkOutputChannelNames()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, component);

            if (lnk == null)
                return null;

            return lnk.GetOutputChannelNames();
        }

        #endregion

        #region transport methods

        // this method is only for after instance is constructed.  not for
        // end-run setting of properties.
        private void resolveFirstDevice()
        {
            if (isFIRST(this.linkAddr))
            {
                this.linkDev = this.getFirstDevice(false);
                this.linkAddr =
                    FensavanUtils.GetConnectionAddress(linkProt, linkCtx, linkSubsystem, linkSrv, linkDev);
            }
        }

        /// <summary>
        /// Attaches with the component's own settings: flag bits from LinkFlags, input parsed from
        /// LinkInputValue, a fresh output object and DefaultMonitorInterval.
        /// </summary>
        public int Attach()
        {
            this.resolveFirstDevice();

            int flags = GetFlags(linkFlagsString);
            Object DataIn = null;

            if (linkInputValue != null && linkInputValue.Length > 0)
            {
                int i = 0;

                // Example: "5" becomes int[] {5}, "2.5" becomes float[] {2.5f} under the current
                // culture, and text that parses as neither is passed as the string itself.
                if (int.TryParse(linkInputValue, out i))
                    DataIn = new int[] { i };
                else
                {
                    float f = 0.0f;

                    if (float.TryParse(linkInputValue, out f))
                        DataIn = new float[] { f };
                    else
                        DataIn = linkInputValue;
                }
            }
            return Attach(FensavanLink.GetOutputDataObject(linkAddr, linkProp, null, this.autoLinkCapacity), DataIn, flags, this.defaultInterval, null);
        }

        /// <summary>
        /// Same as the parameterless overload, but the caller's reference object is passed through
        /// to the link.
        /// </summary>
        public int Attach(Object reference)
        {
            this.resolveFirstDevice();

            int flags = GetFlags(linkFlagsString);
            Object DataIn = null;

            if (linkInputValue != null && linkInputValue.Length > 0)
            {
                int i = 0;

                if (int.TryParse(linkInputValue, out i))
                    DataIn = new int[] { i };
                else
                {
                    float f = 0.0f;

                    if (float.TryParse(linkInputValue, out f))
                        DataIn = new float[] { f };
                    else
                        DataIn = linkInputValue;
                }
            }

            return Attach(FensavanLink.GetOutputDataObject(linkAddr, linkProp, null, this.autoLinkCapacity), DataIn, flags, this.defaultInterval, reference);
        }

        /// <summary>
        /// All attach paths end here or in the Offset/Length overload.
        /// </summary>
        public int Attach(Object DataOut, Object DataIn, int Flags, int interval, Object reference)

            {
            this.resolveFirstDevice();

            // Looks up or creates the link; the result is used without a null check.
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, DataOut, DataIn, Flags, component);

            
            // An already attached link returns its id at once, without recording data or sleeping,
            // so repeated calls do not attach twice.
            if (lnk.IsAttached())
                return lnk.GetLinkId();            

            // Hooks the component's notifier before attaching so the first update is delivered.
            lnk.SetTransportUpdatedEvent(update);
            lnk.SetFensavanControl(component);

            //	record link settings for GetLinkOutput() event op
            this.linkDataOut = DataOut;
            this.linkDataIn = DataIn;
            this.linkFlags = Flags;

            int lid =  lnk.Attach(DataOut, DataIn, Flags, interval, reference);

            // Blocks the calling thread, which is the UI thread when called from a form.
            if (this.postLinkDelay > 0)
            {
                System.Threading.Thread.Sleep(postLinkDelay);
            }

            return lid;
        }

        /// <summary>
        /// A flag name unknown to the transport becomes 0 bits.
        /// </summary>
        public int Attach(Object DataOut, Object DataIn, string Flags, int interval, Object reference)
        {
            int flags = this.GetFlags(Flags);
            return this.Attach(DataOut, DataIn, flags, interval, reference);
        }

        /// <summary>
        /// Same as the five-argument overload with a range of the output object, but without the
        /// post-link delay.
        /// </summary>
        public int Attach(Object DataOut, int Offset, int Length, Object DataIn, int Flags, int interval, Object reference)
        {
            this.resolveFirstDevice();

            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, DataOut, DataIn, Flags, component);

            if (lnk.IsAttached())
                return lnk.GetLinkId();

            lnk.SetTransportUpdatedEvent(update);
            lnk.SetFensavanControl(component);

            //	record link settings for GetLinkOutput() event op
            this.linkDataOut = DataOut;
            this.linkDataIn = DataIn;
            this.linkFlags = Flags;

            return lnk.Attach(DataOut, Offset, Length, DataIn, Flags, interval, reference);
        }

        public int Attach(Object DataOut, int Offset, int Length, Object DataIn, string Flags, int interval, Object reference)
        {
            int flags = this.GetFlags(Flags);
            return this.Attach(DataOut, Offset, Length, DataIn, flags, interval, reference);
        }

        public int Detach(string Protocol, string Address, string Property, Object DataOut, Object DataIn)
        {
            // The current linkFlags are part of the lookup, so the flags must match those used at
            // attach time.
            FensavanLink lnk = FensavanLink.GetFensavanLink(Protocol, Address, Property, DataOut, DataIn, linkFlags, component);

            if (lnk != null)
            {
                int X_rtn = lnk.Detach();
                // The link is also removed from the link table under its connection key.
                FensavanLink.RmvFensavanLink(lnk.GetConnectionKey());

                // A grouped cycle must not wait for a link that no longer exists, so the countdown
                // drops by one.
                if (this.isGrouped && this.numFensavanLinksPending > 0)
                    this.numFensavanLinksPending--;

                return X_rtn;
            }
            return -1;
        }

        public int Detach(string Address, string Property, Object DataOut, Object DataIn)
        {
            return this.Detach(linkProt, Address, Property, DataOut, DataIn);
        }

        /// <summary>
        /// Uses the data objects recorded by the last Attach or Execute.
        /// </summary>
        public int Detach(string Protocol, string Address, string Property)
        {
            return this.Detach(Protocol, Address, Property, linkDataOut, linkDataIn);
        }

        public int Detach(string Address, string Property)
        {
            return this.Detach(linkProt.ToString(), Address, Property);
        }

        /// <summary>
        /// Clears every link owned by this component and returns 0 in every case.
        /// </summary>
        public int Detach()
        {
            FensavanLink.ClearFensavanLinkTable(this.component);
            return 0;
        }

        public int Execute()
        {
            this.resolveFirstDevice();

            int flags = GetFlags(linkFlagsString);

            // One-shot call with the transport default interval as timeout; no input value is
            // passed here.
            return Execute(FensavanLink.GetOutputDataObject(linkAddr, linkProp), null, flags, FensavanLink.GetDefaultInterval());
        }

        public int Execute(Object DataOut, Object DataIn, int Flags, int timeout)
        {
            this.resolveFirstDevice();

            // Looks up or creates the link, records the data objects and flags for the getters,
            // then runs once with the given timeout.
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, DataOut, DataIn, Flags, component);

            //	record link settings for GetLinkOutput() event op

            this.linkDataOut = DataOut;
            this.linkDataIn = DataIn;
            this.linkFlags = Flags;

            return lnk.Execute(DataOut, DataIn, Flags, timeout);
        }

        public int Execute(Object DataOut, Object DataIn, string Flags, int timeout)
        {
            int flags = this.GetFlags(Flags);
            return this.Execute(DataOut, DataIn, flags, timeout);
        }

        public int Execute(Object DataOut, int Offset, int Length, Object DataIn, int Flags, int timeout)
        {
            this.resolveFirstDevice();

            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, linkAddr, linkProp, DataOut, DataIn, Flags, component);

            //	record link settings for GetLinkOutput() event op

            this.linkDataOut = DataOut;
            this.linkDataIn = DataIn;
            this.linkFlags = Flags;

            return lnk.Execute(DataOut, Offset, Length, DataIn, Flags, timeout);
        }

        public int Execute(Object DataOut, int Offset, int Length, Object DataIn, string Flags, int timeout)
        {
            int flags = this.GetFlags(Flags);
            return this.Execute(DataOut, Offset, Length, DataIn, flags, timeout);
        }

        /// <summary>
        /// True while auto-attach is enabled but has not happened yet.
        /// </summary>
        protected internal bool needsAutoAttach()
        {
            return this.autoAttach && !this.hasAutoAttached;
        }

        /// <summary>
        /// Runs only at run time, with auto-attach on and not yet done, and needs both address and
        /// property.
        /// </summary>
        private void checkAutoAttach()
        {
            if (!IsDesignMode() && autoAttach && !this.hasAutoAttached)
            {
                FensavanUtils.AddToManifest(this, "check auto link attach");

                if (this.linkAddr != null && this.linkProp != null)
                {
                    DisplaySettings ds = acquireAndApplyDisplaySettings(linkAddr, linkProp, ref descriptionLabels, true);
                    // Without fresh display settings nothing is attached and hasAutoAttached stays
                    // false, so the next setter call retries.
                    if (ds == null || ds.SettingsStale())
                    {
                        string msg = "failed to get display settings";
                        FensavanUtils.AddToManifest(this, msg);
                        FensavanUtils.AddExceptionToList(new Exception(LinkAddress + ": " + msg));

                        return;
                    }
                    this.Attach();
                    this.hasAutoAttached = true;
                    FensavanUtils.AddToManifest(this, "has attached!");
                }
            }
        }

        /// <summary>
        /// Cached settings are reused only when not grouped. Units and description are taken from
        /// the first entry only when still empty, so values set beforehand win.
        /// </summary>
        protected internal DisplaySettings acquireAndApplyDisplaySettings(string address, string property, ref string[] labels, bool acquireLabels)
        {
            if (!this.isGrouped && displaySettingsAcquired && linkDspSettings != null)
                return this.linkDspSettings;

            DisplaySettings[] dsplySettings =
                        FensavanLink.GetDisplaySettings(LinkProtocol, address, property);

            DisplaySettings dsply = null;

            if (dsplySettings != null && dsplySettings.Length > 0)
            {
                dsply = dsplySettings[0];
                if (this.units == null || units.Length == 0)
                    this.units = dsply.GetYUnits();
                if (this.description == null || description.Length == 0)
                    this.description = dsply.GetDescription();
            }
            else
            {
                return null;
            }

            // Example: units "mm" yields " (mm) ", which is appended to the description once; the
            // Contains check stops repeats on later calls.
            string unitString = units == null || units.Length == 0 ? "" : " (" + units + ") ";
            if (unitString.Length > 0 && !description.Contains(unitString))
                this.description += unitString;

            // Stale settings are still stored and returned, but the flag stays false so the next
            // call asks the transport again.
            if (!dsply.SettingsStale())
                this.displaySettingsAcquired = true;

            this.linkDspSettings = dsply;

            return dsply;

        }

        /**********************************************************************
        public string GetStatusString()
            -   this is a user controllable/accessible UI property which returns
                a human readable string description for the current transport
                error status.
        ***********************************************************************/

        public string GetStatusString()
        {
            // Each getter below rebuilds the link key from the data and flags recorded by the last
            // Attach or Execute.
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, this.linkAddr, this.linkProp, this.linkDataOut, this.linkDataIn, linkFlags, this.component);
            if (lnk != null)
                return lnk.GetStatusString();

            return "no link exists for this fensavan";
        }


        /**********************************************************************
        private string linkLength
            -   this is a user controllable/accessible UI property which returns 
                the length of linkOut data after completion of a transport read 
                operation.
        ***********************************************************************/

        public int GetOutputCompletionLength()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, this.linkAddr, this.linkProp, this.linkDataOut, this.linkDataIn, linkFlags, this.component);
            if (lnk != null)
                return lnk.GetOutputCompletionLength();

            return 0;
        }

        /**********************************************************************
        private string linkTimeStamp
            -   this is a user controllable/accessible UI property which returns 
                the relative UTC time of linkInput data at the last transport 
                read operation.
        ***********************************************************************/
        public double GetTimeStamp()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, this.linkAddr, this.linkProp, this.linkDataOut, this.linkDataIn, linkFlags, this.component);
            if (lnk != null)
                return lnk.GetTimeStamp();

            return 0;
        }

        /**********************************************************************
        private string linkTag
            -   this is a user controllable/accessible UI property which returns 
                the transport-provided data tag on which MCA/MD algorithms can 
                be performed (this is an unsigned 32-bit int, implemented as 
                32-bit signed until CLI supports unsigned ints by default)
        ***********************************************************************/
        public int GetDataTag()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, this.linkAddr, this.linkProp, this.linkDataOut, this.linkDataIn, linkFlags, this.component);
            if (lnk != null)
                return lnk.GetDataTag();

            return 0;
        }

        /**********************************************************************
        private string linkStatus
            -   this is a user controllable/accessible UI property which returns 
                the current transport status as an unsigned 32-bit int 
                implemented as a 32-bit signed int until CLI supports unsigned
                ints by default)
        ***********************************************************************/
        public int GetStatus()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(linkProt, this.linkAddr, this.linkProp, this.linkDataOut, this.linkDataIn, linkFlags, this.component);
            if (lnk != null)
                return lnk.GetStatus();

            // With no link, -1 is returned here, while the other getters return 0.
            return -1;
        }

        #endregion

        #region general methods

        /// <summary>
        /// Under the notify lock, detaches every link of this component while leaving them in the
        /// table, then allows auto-attach to run again. With no links it returns before clearing
        /// hasAutoAttached.
        /// </summary>
        public void Reset()
        {
            lock (notifyMutex)
            {
                FensavanLink[] links = FensavanLink.GetFensavanLinkTable(this);
                if (links == null || links.Length == 0)
                    return;

                foreach (FensavanLink lnk in links)
                {
                    lnk.Detach();
                }

                this.hasAutoAttached = false;
                this.checkAutoAttach();
            }
        }

        /// <summary>
        /// Under the notify lock, detaches every existing link, stores the new address and
        /// property, and attaches again. Example: Reassign("/C/S/D", "P").
        /// </summary>
        public int Reassign(string Address, string Property)
        {
            // causes component to recompute underlying links which might
            // result from change in dev, dev or prp (e.g. software range,
            // or PV context reduction

            lock (notifyMutex)
            {
                FensavanLink[] links = FensavanLink.GetFensavanLinkTable(this);
                if (links == null || links.Length == 0)
                {
                    this.assignAddressParts(Address, Property);
                    return this.Attach();
                }

                foreach (FensavanLink lnk in links)
                {
                    lnk.Detach();
                }
                this.assignAddressParts(Address, Property);

                return this.Attach();
            }
        }

        /// <summary>
        /// Null parts take the current values. Example: ("C", null, "D", "P") with server S builds
        /// "/C/S/D". Any part still null throws.
        /// </summary>
        public int Reassign(string Context, string Server, string Device, string Property)
        {
            // causes component to recompute underlying links which might
            // result from change in dev, dev or prp (e.g. software range,
            // or PV context reduction
            if (Context == null)
                Context = linkCtx;
            if (Server == null)
                Server = linkSrv;
            if (Device == null)
                Device = linkDev;
            if (Context == null || Server == null || Device == null)
                throw new Exception("Invalid (null) argument passed!");


            string addr = "/" + Context + "/" + Server + "/" + Device;

            return Reassign(addr, Property);
        }

        /// <summary>
        /// Writes the fields directly, skipping the setters, so no cascade, display-settings reset
        /// or auto-attach happens; Address must be non-null.
        /// </summary>
        private void assignAddressParts(string Address, string Property)
        {
            linkAddr = Address;
            linkProp = Property;

            string[] addrParts = Address.Split(
                new char[] { '/' },
                StringSplitOptions.RemoveEmptyEntries);

            // Example: "/C/S" sets only context and server, and the device keeps its old value.
            if (addrParts != null && addrParts.Length > 0)
            {
                linkCtx = addrParts[0];
                if (addrParts.Length > 1)
                    linkSrv = addrParts[1];
                if (addrParts.Length > 2)
                    linkDev = addrParts[2];
            }
        }

        #endregion

        #region misc accessor/utility methods
        protected void setLinkDelay(int value)
        {
            this.postLinkDelay = value;
        }

        protected void setAutoLinkCapacity(int value)
        {
            this.autoLinkCapacity = value;
        }

        protected int getAutoLinkCapacity()
        {
            return this.autoLinkCapacity;
        }

        protected void setLinkGrouped(bool value)
        {
            this.isGrouped = value;
        }

        protected bool getLinkGrouped()
        {
            return this.isGrouped;
        }

        protected void setAutoUpdate(bool value)
        {
            this.autoUpdate = value;
        }

        protected bool getAutoUpdate()
        {
            return this.autoUpdate;
        }

        protected void setAutoAttach(bool value)
        {
            this.autoAttach = value;
        }
        protected bool getAutoAttach()
        {
            return this.autoAttach;
        }

        protected string getUnits()
        {
            return this.units;
        }

        protected internal void setUnits(string value)
        {
            // Null is ignored, so units can be set but not cleared through this method.
            if (value != null)
                this.units = value;
        }

        protected internal int getPrecision()
        {
            return this.precision;
        }

        protected internal void setPrecision(int value)
        {
            // Negative values are ignored and the old precision stays.
            if (value >= 0)
                this.precision = value;
        }

        private double GetReadbackValue()
        {
            return this.readbackValue;
        }
        internal void SetReadbackValue(double value)
        {
            this.readbackValue = value;
        }

        protected internal double GetResetValue()
        {
            return this.resetValue;
        }

        protected internal bool getValueIsInteger()
        {
            return this.valueIsInteger;
        }

        protected internal bool getValueIsNumber()
        {
            return this.valueIsNumber;
        }

        protected internal void SetResetValue(double value)
        {
            this.resetValue = value;
        }

        // defines a string which represents the intended data object and 
        // ErrorString, if the link update message carries an error condition.
        internal string getErrorValue()
        {
            return errorValue;
        }

        internal void setErrorValue(string value)
        {
            if (value == null)
                value = "";

            this.errorValue = value;
        }

        /// <summary>
        /// Fills the output data of failing links with the error string; it does nothing while
        /// errorValue is empty.
        /// </summary>
        protected void applyErrorValue(FensavanLink lnk)
        {
            if (this.errorValue.Length == 0)
                return;

            // Grouped: every link of this component with non-zero status is filled, whichever link
            // reported.
            if (this.isGrouped)
            {
                FensavanLink[] lnks = FensavanLink.GetFensavanLinkTable(component);
                int lnkCnt = lnks.GetLength(0);

                foreach (FensavanLink lnkItem in lnks)
                {
                    if (lnkItem.GetStatus() != 0)
                    {
                        lnkItem.FillDataObjectFromString(lnkItem.GetProtocol(), this.errorValue);
                    }
                }
                return;
            }


            // Ungrouped: only the reporting link is filled, and only when its status is non-zero.
            if (lnk.GetStatus() == 0)
                return;

            lnk.FillDataObjectFromString(lnk.GetProtocol(), this.errorValue);
        }

        protected internal Type getValueType()
        {
            return this.valueType;
        }
        /// <summary>
        /// Integer data is cast, which truncates: 2.9 prints as "2".
        /// </summary>
        protected internal string getLabelString(double v, int width)
        {

            if (this.valueIsInteger)
                return ((int)v).ToString("D");

            return v.ToString(getLabelFormat(v, width));
        }
        /// <summary>
        /// Example: precision 3 gives "F3", so 1.23456 prints as "1.235"; precision 0 with width 6
        /// gives "G6".
        /// </summary>
        private string getLabelFormat(double v, int width)
        {
            if (this.valueIsInteger)
                return "D";

            if (this.precision == 0)
                return 'G' + width.ToString();

            return 'F' + this.precision.ToString();
        }

        protected internal bool ValueIsNumber()
        {
            // True only for the eight listed numeric type codes; Boolean, Byte and Decimal return
            // false.
            switch (Type.GetTypeCode(valueType))
            {
                case TypeCode.Double:
                    return true;
                case TypeCode.Int16:
                    return true;
                case TypeCode.Int32:
                    return true;
                case TypeCode.Int64:
                    return true;
                case TypeCode.Single:
                    return true;
                case TypeCode.UInt16:
                    return true;
                case TypeCode.UInt32:
                    return true;
                case TypeCode.UInt64:
                    return true;
                default:
                    return false;

            }
        }

        /// <summary>
        /// Reads the first element of array data, or the value itself, as a double and records its
        /// element type.
        /// </summary>
        protected internal double getValueAsDouble(FensavanLink lnk)
        {
            double val = 0;
            try
            {
                Object valObj = lnk.GetOutputDataObject();

                this.valueType = valObj is Array ? ((Array)valObj).GetType().GetElementType() : valObj.GetType();

                // bool arrays return 1.0 or 0.0 at once, skipping the valueIsNumber update at the
                // end.
                if (valObj is bool[])
                    return ((bool[])valObj)[0] ? 1.0 : 0.0;

                if (valObj is Double[])
                    val = ((Double[])valObj)[0];
                else if (valObj is Single[])
                    val = ((Single[])valObj)[0];
                else if (valObj is Int16[])
                {
                    val = ((Int16[])valObj)[0];
                    this.valueIsInteger = true;
                }
                else if (valObj is Int32[])
                {
                    val = ((Int32[])valObj)[0];
                    this.valueIsInteger = true;
                }
                else if (valObj is Int64[])
                {
                    val = ((Int64[])valObj)[0];
                    this.valueIsInteger = true;
                }
                else if (valObj is double)
                    val = (double)valObj;
                else if (valObj is float)
                    val = (float)valObj;
                else if (valObj is Int16)
                {
                    val = (Int16)valObj;
                    this.valueIsInteger = true;
                }
                else if (valObj is Int32)
                {
                    val = (Int32)valObj;
                    this.valueIsInteger = true;
                }
                else if (valObj is Int64)
                {
                    val = (Int64)valObj;
                    this.valueIsInteger = true;
                }

                // Types not matched above leave val at 0.
                this.valueIsNumber = ValueIsNumber();
            }
            catch (Exception)
            {
                // A null output object or an empty array throws into this handler: valueIsNumber
                // becomes false and 0 is returned.
                this.valueIsNumber = false;
            }
            return val;
        }

        internal string getDescription()
        {
            if (this.description != null)
                return this.description;
            return "";
        }

        internal void setDescription(string description)
        {
            this.description = description;
        }

        #endregion

        #region support methods

        /// <summary>
        /// Seconds elapsed since the 1970 reference, measured from DateTime.Now.
        /// </summary>
        private static double getUtcNow()
        {
            TimeSpan span = DateTime.Now - utcThen;
            return span.TotalSeconds;
        }

        /// <summary>
        /// Counts notifications in a grouped cycle. With three links: the first call sets pending
        /// and group to 3 and counts down to 2 (held), the second to 1 (held), the third to 0
        /// (delivered). If a link disappears mid-cycle (count 2, group 3, pending 2), pending drops
        /// to 1 and then to 0, so delivery happens. A link that reports twice counts twice.
        /// Ungrouped components return false.
        /// </summary>
        private bool AreNotificationsPending()
        {
            if (isGrouped)
            {
                int cnt = FensavanLink.GetFensavanLinkTable(this.component).GetLength(0);
                if (this.numFensavanLinksPending == 0)
                {
                    numFensavanLinksInGroup = this.numFensavanLinksPending = cnt;
                }

                if (cnt != numFensavanLinksInGroup)
                {
                    this.numFensavanLinksPending -= this.numFensavanLinksInGroup - cnt;
                    numFensavanLinksInGroup = cnt;
                }

                if (--this.numFensavanLinksPending > 0)
                    return true;
                else
                    this.numFensavanLinksPending = 0;
            }
            return false;
        }

        protected void SetDefaultUpdater(defaultUpdaterType updater)
        {
            // Sets the fallback callback used when the public event has no subscribers.
            this.updater = updater;
        }

        public defaultUpdaterType updater;

        private fensavanUpdate lnkUpdInvkrDelegate;
        /// <summary>
        /// Skips all work while FensavanUtils reports callbacks suspended, and takes the notify
        /// lock.
        /// </summary>
        protected internal void notifyLinkUpdate(Object sender, FensavanLink lnk)
        {
            if (FensavanUtils.CallbacksSuspended())
                return;

            lock (notifyMutex)
            {
                // A nested call on the same thread, raised from inside a handler, returns here.
                if (this.insideNotify)
                    return;

                this.insideNotify = true;

                // Error fill runs before the group check, so held-back links already carry the
                // error string when the group is delivered.
                this.applyErrorValue(lnk);

                // A grouped cycle that is still incomplete returns without notifying.
                if (AreNotificationsPending())
                {
                    this.insideNotify = false;
                    return;
                }

                try
                {
                    // Only one receiver runs: the event when subscribed, else the updater field.
                    // The handler runs on the transport's calling thread; LinkUpdateInvoker
                    // marshals it to a control.
                    if (fensavanLinkUpdate != null)
                    {
                        fensavanLinkUpdate(this, Link.GetLink(lnk));
                    }

                    else if (updater != null)
                        updater(lnk);
                }
                finally
                {
                    // Reset even if a handler throws, so later notifications are not blocked; the
                    // exception still reaches the caller.
                    this.insideNotify = false;
                }
            }
        }

        #endregion
    }
}
