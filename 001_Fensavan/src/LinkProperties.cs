/*
 * Edits the link address and monitoring settings of a Fensavan user component in a fixed-size
 * dialog. The constructor decides from the component's exact type which options apply, then builds
 * the controls. SetControl must be called next: it copies the component's link fields into working
 * fields and fills each level's combo from FensavanLink browse lists. After SetControl sets
 * hasInitialized, each combo's change handler refreshes the levels below it (protocol, context,
 * subsystem, server, device, property). OK writes the working values back to the component and
 * applies chart- or table-specific settings, Cancel does not, and both tell the editor set by
 * SetEditor whether values are stale before disposing the form.
 */
namespace Fensavan
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Data;
    using System.Drawing.Design;
	using FensavanTransport;
	using FensavanLink = FensavanControl.FensavanLink;

	public class LinkProperties : System.Windows.Forms.Form
	{
        /// <summary>
        /// Both flags start true, and the constructor clears them for component types that lack
        /// link grouping or an error value. InitializePropertyPage reads them to enable or disable
        /// the matching controls, and SetControl and OKClicked read and write ErrorValue only when
        /// hasErrorValue is set.
        /// </summary>
        bool hasGroup = true, hasErrorValue = true;
        /// <summary>
        /// For charts, bindRight and plotColor run parallel to AddressList: entry i holds the
        /// Y-axis side and pen color of address i. SetControl fills both, and the add, click and
        /// delete handlers keep them aligned by index. A mismatch would attach an axis or color to
        /// the wrong plotted address.
        /// </summary>
        List<bool> bindRight = new List<bool>();
        List<Color> plotColor = new List<Color>();
        private System.Windows.Forms.ComboBox ContextCombo;
		private System.Windows.Forms.Label ContextLabel;
		private System.Windows.Forms.ComboBox ServerCombo;
		private System.Windows.Forms.ComboBox DeviceCombo;
		private System.Windows.Forms.ComboBox PropertyCombo;
		private System.Windows.Forms.ComboBox SubsystemCombo;
		private System.Windows.Forms.Label SubsystemLabel;
		private System.Windows.Forms.Label ServerLabel;
		private System.Windows.Forms.Label DeviceLabel;
		private System.Windows.Forms.Label PropertyLabel;
		private System.Windows.Forms.ListBox AddressList;
		private System.Windows.Forms.CheckBox GroupLinksCheckBox;
		private System.Windows.Forms.ComboBox FlagsCombo;
		private System.Windows.Forms.Label FlagsLabel;
		private System.Windows.Forms.TextBox InputTextBox;
		private System.Windows.Forms.Label InputLabel;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.ComboBox ProtocolCombo;
		private System.Windows.Forms.Label ProtocolLabel;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.TextBox ErrorValueBox;
		private System.Windows.Forms.Label ErrorValueLabel;
		private System.Windows.Forms.TextBox LinkCapacityBox;
		private System.Windows.Forms.Label LinkCapacityLabel;
		private System.Windows.Forms.TextBox IntervalBox;
		private System.Windows.Forms.Label IntervalLabel;
		private System.Windows.Forms.CheckBox AutoAttachCheck;
		private System.Windows.Forms.CheckBox AutoUpdateCheck;
        private System.Windows.Forms.CheckBox AutoTrendCheck;
		private System.Windows.Forms.ComboBox AutoScaleCombo;
		private System.Windows.Forms.Label AutoScaleLabel;
		private System.Windows.Forms.TextBox TrendDepthTextBox;
		private System.Windows.Forms.Label TrendDepthLabel;
		private System.Windows.Forms.Label MCALabel;
		private System.Windows.Forms.Label MCACaption;
		private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.TextBox NoBrowsAddr;
        private System.Windows.Forms.CheckBox bindRightCheckBox;
        /// <summary>
        /// OKClicked and CancelClicked both call this editor, so SetEditor must be called before
        /// the user can close the dialog.
        /// </summary>
        LinkAddressEditor editor;
        private System.Windows.Forms.ComboBox colorPaletteCombo;
        System.ComponentModel.IContainer components;

        public void SetEditor(LinkAddressEditor editor)
        {
            this.editor = editor;
        }
        /// <summary>
        /// The component being edited. SetControl assigns it, and the change handlers only use it
        /// once hasInitialized is true. OKClicked uses it without that guard, so SetControl must
        /// run before the dialog is shown.
        /// </summary>
        public FensavanUserComponent control;
        /// <summary>
        /// Working copy of the link address parts. The combo handlers update these fields as the
        /// user browses, and only OKClicked writes them back to the component.
        /// </summary>
        private string protocol, context, server, device, property, subsystem, linklist;
        /// <summary>
        /// Filter direction for browsing. When hasDeviceQueryPrecedence is set, the property list
        /// is fetched for the chosen device. When hasPropertyQueryPrecedence is set, the device
        /// list is fetched for the chosen property instead. Both values come from FensavanLink
        /// queries for the current address.
        /// </summary>
        private bool hasPropertyQueryPrecedence, hasDeviceQueryPrecedence;
		/// <summary>
		/// hasInitialized stays false while SetControl fills the combos, so the TextChanged events
		/// raised during filling do not start a cascade of browse queries. hasTrendInfo,
		/// hasAutoScale and isChart are set only for FensavanChart.
		/// </summary>
		private bool hasInitialized, hasTrendInfo, hasAutoScale, isChart;
		/// <summary>
		/// The device text just before the device list is rebuilt. It is restored after the rebuild
		/// when the new list still contains it.
		/// </summary>
		private string lastDeviceText;
        /// <summary>
        /// The first DisplaySettings returned for the current address. A lookup that returns
        /// nothing keeps the previous value. isMca, isStruct, the info tooltip and the table row
        /// count in OKClicked all read it.
        /// </summary>
        private DisplaySettings dspSettings;
        private int lastSelectedAddressListIndex = -1;

        /// <summary>
        /// Compares exact runtime types with GetType(), so a subclass of one of these types matches
        /// no branch and keeps the defaults: grouping and error value enabled, chart options off.
        /// For example, FensavanButton loses both grouping and error value, while FensavanChart
        /// keeps grouping and gains trend, auto-scale and the chart-only axis and color controls.
        /// </summary>
        public LinkProperties(object comp)
        {
            if (comp.GetType() == typeof(FensavanWheelSwitch))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanBitRegister))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanSlider))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanGauge))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanButton))
            {
                hasGroup = false;
                hasErrorValue = false;
            }
            else if (comp.GetType() == typeof(FensavanInputBox))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanCheckBox))
            {
                hasGroup = false;
                hasErrorValue = false;
            }
            else if (comp.GetType() == typeof(FensavanComboBox))
            {
                hasGroup = false;
                hasErrorValue = false;
            }
            else if (comp.GetType() == typeof(FensavanChart))
            {
                hasTrendInfo = true;
                hasAutoScale = true;
                isChart = true;
            }
            else if (comp.GetType() == typeof(FensavanRectangle))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanOval))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanTriangle))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanValve))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanMagnet))
            {
                hasGroup = false;
            }
            else if (comp.GetType() == typeof(FensavanVideo))
            {
                hasGroup = false;
                hasErrorValue = false;
            }
            else if (comp.GetType() == typeof(FensavanRadioButton))
            {
                hasGroup = false;
                hasErrorValue = false;
            }
            else if (comp.GetType() == typeof(FensavanTable))
            {
                // The protocol field is still null during construction, so the table's
                // LinkProtocol is taken here. That lets SetHierarchyNames, called from
                // InitializePropertyPage, label the levels for the table's protocol.
                FensavanTable a = (FensavanTable)comp;
                if (protocol == null) protocol = a.LinkProtocol;
            }
            // Must follow the type checks, because InitializePropertyPage reads hasGroup,
            // hasErrorValue, hasTrendInfo, hasAutoScale and isChart to enable or show controls.
            InitializePropertyPage();
		}

        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip created in InitializePropertyPage, so disposing it
            // releases the tooltip along with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set properties control to ensure the proper filtering of browsing options.
        /// </summary>
        /// <param name="control">FensavanUserControl object.</param>
        public void SetControl(FensavanUserComponent control)
        {
            this.control = control;
            // The working fields start from the component's current address, and each combo below
            // shows the matching field as its text after its list is filled.
            protocol = control.LinkProtocol;
            context = control.LinkContext;
            subsystem = control.LinkSubSystem;
            server = control.LinkServer;
            device = control.LinkDevice;
            property = control.LinkProperty;

            // Every registered protocol is offered, plus "$DEFAULT".
            string[] names = new List<string>(FensavanLink.GetProtocolList()) { "$DEFAULT" }.ToArray();
            if (names != null)
            {
                foreach (string ls in names) ProtocolCombo.Items.Add(ls);
            }
            ProtocolCombo.Text = protocol;

            // Each browse level follows the same pattern: query the service when browsing is
            // available, otherwise offer the pair "<unavailable>", "$FIRST".
            if (control.BrowsingServiceAvailable)
            {
                // Context Combo
                names = FensavanLink.GetContextList(protocol);
            }
            else
            {
                names = new string[] { "<unavailable>", "$FIRST" };
            }
            if (names != null)
            {
                foreach (string ls in names) ContextCombo.Items.Add(ls);
            }
            // An empty context list, or one whose first entry the component reports as
            // unavailable, switches browsing off. Every later level in this method then gets the
            // placeholder pair instead of a service query.
            if (names == null || names.Length == 0 || FensavanUserComponent.isUNAVAILABLE(names[0]))
                control.BrowsingServiceAvailable = false;
            ContextCombo.Text = context;

            if (control.BrowsingServiceAvailable)
            {
                //ServerCombo
                names = FensavanLink.GetServerList(protocol, context, subsystem);
            }
            else
            {
                names = new string[] { "<unavailable>", "$FIRST" };
            }
            if (names != null)
            {
                foreach (string ls in names) ServerCombo.Items.Add(ls);
                if (control.BrowsingServiceAvailable)
                {
                    // The precedence flags are computed only when browsing is available. Otherwise
                    // they keep their previous values, which are false on a fresh form.
                    hasDeviceQueryPrecedence = FensavanLink.HasDeviceQueryPrecedence(protocol, context, subsystem, server);
                    hasPropertyQueryPrecedence = FensavanLink.HasPropertyQueryPrecedence(protocol, context, subsystem, server, property);
                }
            }
            ServerCombo.Text = server;

            if (control.BrowsingServiceAvailable)
            {
                // Device Combo
                var propertyPrecedence = hasPropertyQueryPrecedence ? property : null;
                names = new List<string>(FensavanLink.GetDeviceList(protocol, context, subsystem, server, propertyPrecedence)) { "$FIRST" }.ToArray();
            }
            else
            {
                names = new string[] { "<unavailable>", "$FIRST" };
            }
            if (names != null)
            {
                foreach (string ls in names) DeviceCombo.Items.Add(ls);
            }
            DeviceCombo.Text = device;

            if (control.BrowsingServiceAvailable)
            {
                // Property Combo
                var devicePrecedence = hasDeviceQueryPrecedence ? device : null;
                names = new List<string>(FensavanLink.GetPropertyList(protocol, context, subsystem, server, devicePrecedence)) { "$FIRST" }.ToArray();
            }
            else
            {
                names = new string[] { "<unavailable>", "$FIRST" };
            }
            if (names != null)
            {
                foreach (string ls in names) PropertyCombo.Items.Add(ls);

                // Format info & mca label
                string addrStr = "/" + context + "/" + server + "/" + device;
                if (control.BrowsingServiceAvailable)
                {
                    DisplaySettings[] ds = FensavanLink.GetDisplaySettings(protocol, addrStr, property);
                    if (ds != null && ds.Length != 0) dspSettings = ds[0];
                    SetInfoLabelTT(dspSettings);
                    // Lime marks a multi-channel array. Otherwise the indicator gets an empty
                    // Color value.
                    MCALabel.BackColor = isMca() ? Color.Lime : new Color();
                }
            }
            PropertyCombo.Text = property;

            if (control.BrowsingServiceAvailable)
            {
                // Subsystem Combo
                names = FensavanLink.GetSubSystemList(protocol, context);
            }
            else
            {
                names = new string[] { "<unavailable>", "$FIRST" };
            }
            if (names != null)
            {
                // Empty subsystem names are skipped so the list holds no blank entries.
                foreach (string ls in names) if (ls.Length > 0) SubsystemCombo.Items.Add(ls);
            }
            SubsystemCombo.Text = subsystem;

            InputTextBox.Text = control.LinkInputValue;

            // Flags Combo
            IDictionary<string, int> flags = FensavanLink.GetFlagsList(protocol);
            // The flag names are the dictionary keys. With no dictionary, "NONE" is the only
            // choice.
            names = (flags != null) ? flags.Keys.ToArray() : new string[] { "NONE" };
            if (names != null)
                foreach (string ls in names) FlagsCombo.Items.Add(ls);
            FlagsCombo.Text = control.LinkFlags;

            // Set only after the browse combos are filled and their texts assigned. From here on,
            // combo text changes run the cascading handlers.
            hasInitialized = true;

            int listItemCount = 0;
            linklist = control.LinkList;
            if (linklist != null && linklist.Length > 0)
            {
                // The stored link list is semicolon-separated and empty entries are dropped. For
                // example "/C/S/D/P1;/C/S/D/P2;" gives two list items and listItemCount 2.
                string[] members = control.LinkList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string member in members) AddressList.Items.Add(member);
                listItemCount = members.Length;
            }
            GroupLinksCheckBox.Checked = control.LinkGrouped;

            AutoUpdateCheck.Checked = control.AutoLinkUpdate;
            AutoAttachCheck.Checked = control.AutoLinkAttach;

            IntervalBox.Text = control.DefaultMonitorInterval.ToString();

            // isBufSizeProvided decides whether the capacity box shows AutoLinkCapacity. Chart
            // auto-trend mode puts the trend depth in that box instead. isTrend controls whether
            // the trend-hours box is shown.
            bool isBufSizeProvided = true, isTrend = false;
            if (control is FensavanChart)
            {
                FensavanChart c = (FensavanChart)control;
                FensavanChart.AutoScaleMode ascale = c.AutoScaleUpdate;
                // The index cast assumes the items added in InitializePropertyPage ("off", "once",
                // "always") are in the same order as FensavanChart.AutoScaleMode. OK casts back the
                // same way.
                AutoScaleCombo.SelectedIndex = (int)ascale;
                AutoTrendCheck.Checked = c.AutoTrendUpdate;
                if (c.AutoTrendUpdate)
                {
                    // In auto-trend mode the capacity box holds the chart's trend depth, and
                    // OKClicked writes it back to LinkTrendDepth rather than to AutoLinkCapacity.
                    LinkCapacityBox.Text = c.LinkTrendDepth.ToString();
                    isBufSizeProvided = false;
                    isTrend = true;
                    TrendDepthTextBox.Text = c.LinkTrendHours.ToString();
                }

                var axisList = c.YAxisList;
                // With no stored axis list, a single "left" entry is assumed before padding.
                if (axisList == null) axisList = "left;";
                var ya = axisList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                // The axis list is padded to the number of address entries with "left". For
                // example, "right;" with 3 entries gives right, left, left. Longer lists are kept,
                // and with no entries the list is left empty.
                if (ya.Length < listItemCount || listItemCount == 0)
                    Array.Resize(ref ya, listItemCount);
                for (int i = 0; i < ya.Length; i++)
                    if (ya[i] == null) ya[i] = "left";

                foreach (var i in ya)
                    bindRight.Add(i.Equals("right", StringComparison.CurrentCultureIgnoreCase));

                var colorList = c.GetParseableColorList();
                // Colors are padded the same way as axes, using "Black". For example "Red;" with 2
                // addresses gives Red, Black.
                if (colorList == null || colorList.Length == 0) colorList = "Black;";
                var clist = colorList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                if (clist.Length < listItemCount || listItemCount == 0) Array.Resize(ref clist, listItemCount);
                for (int i = 0; i < clist.Length; i++)
                    if (clist[i] == null) clist[i] = "Black";
                foreach (var k in clist) plotColor.Add(Color.FromName(k));
                // The palette offers every KnownColor name, so any stored color that is a known
                // name can be selected and drawn.
                foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
                    colorPaletteCombo.Items.Add(k.ToString());
                // The palette shows the first address's color, or "Black" when there are no
                // entries.
                colorPaletteCombo.Text = clist.Length > 0 ? clist[0] : "Black";
            }
            TrendDepthTextBox.Visible = isTrend;
            TrendDepthLabel.Visible = isTrend;

            if (isBufSizeProvided)
            {
                int size = control.AutoLinkCapacity;
                // Shapes show a zero capacity as 1. The component's value is unchanged until OK
                // writes the box back.
                if ((control is FensavanShape) && (size == 0)) size = 1;
                LinkCapacityBox.Text = size.ToString();
            }

            // The error value is shown only for component types that support it, and OKClicked
            // writes it back under the same condition.
            if (hasErrorValue)
                ErrorValueBox.Text = control.ErrorValue;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializePropertyPage()
        {
            // The container owns the ToolTip below, so Dispose releases the tooltip.
            this.components = new System.ComponentModel.Container();
            this.ContextCombo = new System.Windows.Forms.ComboBox();
            this.ContextLabel = new System.Windows.Forms.Label();
            this.ServerCombo = new System.Windows.Forms.ComboBox();
            this.DeviceCombo = new System.Windows.Forms.ComboBox();
            this.PropertyCombo = new System.Windows.Forms.ComboBox();
            this.SubsystemCombo = new System.Windows.Forms.ComboBox();
            this.SubsystemLabel = new System.Windows.Forms.Label();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.DeviceLabel = new System.Windows.Forms.Label();
            this.PropertyLabel = new System.Windows.Forms.Label();
            this.AddressList = new System.Windows.Forms.ListBox();
            this.GroupLinksCheckBox = new System.Windows.Forms.CheckBox();
            this.FlagsCombo = new System.Windows.Forms.ComboBox();
            this.FlagsLabel = new System.Windows.Forms.Label();
            this.InputTextBox = new System.Windows.Forms.TextBox();
            this.InputLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.ProtocolCombo = new System.Windows.Forms.ComboBox();
            this.ProtocolLabel = new System.Windows.Forms.Label();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ErrorValueBox = new System.Windows.Forms.TextBox();
            this.ErrorValueLabel = new System.Windows.Forms.Label();
            this.LinkCapacityBox = new System.Windows.Forms.TextBox();
            this.LinkCapacityLabel = new System.Windows.Forms.Label();
            this.IntervalBox = new System.Windows.Forms.TextBox();
            this.IntervalLabel = new System.Windows.Forms.Label();
            this.AutoAttachCheck = new System.Windows.Forms.CheckBox();
            this.AutoUpdateCheck = new System.Windows.Forms.CheckBox();
            this.AutoTrendCheck = new System.Windows.Forms.CheckBox();
            this.AutoScaleCombo = new System.Windows.Forms.ComboBox();
            this.AutoScaleLabel = new System.Windows.Forms.Label();
            this.TrendDepthTextBox = new System.Windows.Forms.TextBox();
            this.TrendDepthLabel = new System.Windows.Forms.Label();
            this.MCALabel = new System.Windows.Forms.Label();
            this.MCACaption = new System.Windows.Forms.Label();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.NoBrowsAddr = new System.Windows.Forms.TextBox();
            this.bindRightCheckBox = new System.Windows.Forms.CheckBox();
            this.colorPaletteCombo = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // ContextCombo
            // 
            this.ContextCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ContextCombo.FormattingEnabled = true;
            this.ContextCombo.Location = new System.Drawing.Point(111, 26);
            this.ContextCombo.Name = "ContextCombo";
            this.ContextCombo.Size = new System.Drawing.Size(92, 21);
            // Sorted combos show items in sorted order, not the order added. So the SelectedIndex
            // choices in the handlers pick by sorted position. DeviceCombo is not sorted, so its
            // appended "$FIRST" stays last.
            this.ContextCombo.Sorted = true;
            this.ContextCombo.TabIndex = 0;
            // Owner drawing sends every item through ComboDrawItem, which draws the text and shows
            // a tooltip for the highlighted entry. DropDownClosed hides that tooltip again.
            this.ContextCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ContextCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.ContextCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.ContextCombo.TextChanged += new System.EventHandler(this.ContextChanged);
            // 
            // ContextLabel
            // 
            this.ContextLabel.AutoSize = true;
            this.ContextLabel.Location = new System.Drawing.Point(113, 11);
            this.ContextLabel.Name = "ContextLabel";
            this.ContextLabel.Size = new System.Drawing.Size(43, 13);
            this.ContextLabel.TabIndex = 1;
            this.ContextLabel.Text = "Context";
            // 
            // ServerCombo
            // 
            this.ServerCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ServerCombo.FormattingEnabled = true;
            this.ServerCombo.Location = new System.Drawing.Point(9, 70);
            this.ServerCombo.Name = "ServerCombo";
            this.ServerCombo.Size = new System.Drawing.Size(96, 21);
            this.ServerCombo.Sorted = true;
            this.ServerCombo.TabIndex = 2;
            this.ServerCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ServerCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.ServerCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.ServerCombo.TextChanged += new System.EventHandler(this.ServerChanged);
            // 
            // DeviceCombo
            // 
            this.DeviceCombo.FormattingEnabled = true;
            this.DeviceCombo.Location = new System.Drawing.Point(111, 70);
            this.DeviceCombo.Name = "DeviceCombo";
            this.DeviceCombo.Size = new System.Drawing.Size(92, 21);
            this.DeviceCombo.TabIndex = 3;
            this.DeviceCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DeviceCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.DeviceCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.DeviceCombo.TextChanged += new System.EventHandler(this.DeviceChanged);
            // 
            // PropertyCombo
            // 
            this.PropertyCombo.FormattingEnabled = true;
            this.PropertyCombo.Location = new System.Drawing.Point(209, 70);
            this.PropertyCombo.Name = "PropertyCombo";
            this.PropertyCombo.Size = new System.Drawing.Size(92, 21);
            this.PropertyCombo.Sorted = true;
            this.PropertyCombo.TabIndex = 4;
            this.PropertyCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.PropertyCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.PropertyCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.PropertyCombo.TextChanged += new System.EventHandler(this.PropertyChanged);
            // 
            // SubsystemCombo
            // 
            this.SubsystemCombo.FormattingEnabled = true;
            this.SubsystemCombo.Location = new System.Drawing.Point(209, 27);
            this.SubsystemCombo.Name = "SubsystemCombo";
            this.SubsystemCombo.Size = new System.Drawing.Size(86, 21);
            this.SubsystemCombo.Sorted = true;
            this.SubsystemCombo.TabIndex = 5;
            this.SubsystemCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.SubsystemCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.SubsystemCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.SubsystemCombo.TextChanged += new System.EventHandler(this.SubsystemChanged);
            // 
            // SubsystemLabel
            // 
            this.SubsystemLabel.AutoSize = true;
            this.SubsystemLabel.Location = new System.Drawing.Point(212, 11);
            this.SubsystemLabel.Name = "SubsystemLabel";
            this.SubsystemLabel.Size = new System.Drawing.Size(58, 13);
            this.SubsystemLabel.TabIndex = 6;
            this.SubsystemLabel.Text = "Subsystem";
            // 
            // ServerLabel
            // 
            this.ServerLabel.AutoSize = true;
            this.ServerLabel.Location = new System.Drawing.Point(11, 54);
            this.ServerLabel.Name = "ServerLabel";
            this.ServerLabel.Size = new System.Drawing.Size(38, 13);
            this.ServerLabel.TabIndex = 7;
            this.ServerLabel.Text = "Server";
            // 
            // DeviceLabel
            // 
            this.DeviceLabel.AutoSize = true;
            this.DeviceLabel.Location = new System.Drawing.Point(115, 54);
            this.DeviceLabel.Name = "DeviceLabel";
            this.DeviceLabel.Size = new System.Drawing.Size(41, 13);
            this.DeviceLabel.TabIndex = 8;
            this.DeviceLabel.Text = "Device";
            // 
            // PropertyLabel
            // 
            this.PropertyLabel.AutoSize = true;
            this.PropertyLabel.Location = new System.Drawing.Point(212, 54);
            this.PropertyLabel.Name = "PropertyLabel";
            this.PropertyLabel.Size = new System.Drawing.Size(46, 13);
            this.PropertyLabel.TabIndex = 9;
            this.PropertyLabel.Text = "Property";
            // 
            // AddressList
            // 
            this.AddressList.FormattingEnabled = true;
            this.AddressList.Location = new System.Drawing.Point(9, 238);
            this.AddressList.Name = "AddressList";
            this.AddressList.Size = new System.Drawing.Size(349, 69);
            this.AddressList.TabIndex = 10;
            // Delete removes entries, and a click loads the entry back into the browse combos.
            this.AddressList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddressListKeyPressed);
            this.AddressList.Click += new System.EventHandler(this.AddressListClicked);
            // 
            // GroupLinksCheckBox
            // 
            this.GroupLinksCheckBox.AutoSize = true;
            this.GroupLinksCheckBox.Location = new System.Drawing.Point(272, 215);
            this.GroupLinksCheckBox.Name = "GroupLinksCheckBox";
            this.GroupLinksCheckBox.Size = new System.Drawing.Size(95, 17);
            this.GroupLinksCheckBox.TabIndex = 11;
            this.GroupLinksCheckBox.Text = "Grouped Links";
            this.GroupLinksCheckBox.UseVisualStyleBackColor = true;
            // 
            // FlagsCombo
            // 
            this.FlagsCombo.FormattingEnabled = true;
            this.FlagsCombo.Location = new System.Drawing.Point(10, 116);
            this.FlagsCombo.Name = "FlagsCombo";
            this.FlagsCombo.Size = new System.Drawing.Size(177, 21);
            this.FlagsCombo.TabIndex = 14;
            // 
            // FlagsLabel
            // 
            this.FlagsLabel.AutoSize = true;
            this.FlagsLabel.Location = new System.Drawing.Point(7, 100);
            this.FlagsLabel.Name = "FlagsLabel";
            this.FlagsLabel.Size = new System.Drawing.Size(81, 13);
            this.FlagsLabel.TabIndex = 15;
            this.FlagsLabel.Text = "Additional Flags";
            // 
            // InputTextBox
            // 
            this.InputTextBox.Location = new System.Drawing.Point(193, 116);
            this.InputTextBox.Name = "InputTextBox";
            this.InputTextBox.Size = new System.Drawing.Size(82, 20);
            this.InputTextBox.TabIndex = 16;
            // 
            // InputLabel
            // 
            this.InputLabel.AutoSize = true;
            this.InputLabel.Location = new System.Drawing.Point(190, 100);
            this.InputLabel.Name = "InputLabel";
            this.InputLabel.Size = new System.Drawing.Size(61, 13);
            this.InputLabel.TabIndex = 17;
            this.InputLabel.Text = "Input Value";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(301, 11);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(57, 21);
            this.OKButton.TabIndex = 18;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKClicked);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(301, 35);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(57, 21);
            this.CancelButton.TabIndex = 19;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelClicked);
            // 
            // AddButton
            // 
            this.AddButton.Location = new System.Drawing.Point(9, 211);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(57, 21);
            this.AddButton.TabIndex = 20;
            this.AddButton.Text = "Add";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddClicked);
            // 
            // ProtocolCombo
            // 
            this.ProtocolCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProtocolCombo.FormattingEnabled = true;
            this.ProtocolCombo.Location = new System.Drawing.Point(9, 26);
            this.ProtocolCombo.Name = "ProtocolCombo";
            this.ProtocolCombo.Size = new System.Drawing.Size(96, 21);
            this.ProtocolCombo.TabIndex = 21;
            this.ProtocolCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ProtocolCombo.DrawItem += new DrawItemEventHandler(ComboDrawItem);
            this.ProtocolCombo.DropDownClosed += new EventHandler(ComboDropDownClosed);
            this.ProtocolCombo.TextChanged += new System.EventHandler(this.ProtocolChanged);
            // 
            // ProtocolLabel
            // 
            this.ProtocolLabel.AutoSize = true;
            this.ProtocolLabel.Location = new System.Drawing.Point(11, 11);
            this.ProtocolLabel.Name = "ProtocolLabel";
            this.ProtocolLabel.Size = new System.Drawing.Size(46, 13);
            this.ProtocolLabel.TabIndex = 22;
            this.ProtocolLabel.Text = "Protocol";
            // 
            // ErrorValueBox
            // 
            this.ErrorValueBox.Location = new System.Drawing.Point(281, 116);
            this.ErrorValueBox.Name = "ErrorValueBox";
            this.ErrorValueBox.Size = new System.Drawing.Size(77, 20);
            this.ErrorValueBox.TabIndex = 23;
            // 
            // ErrorValueLabel
            // 
            this.ErrorValueLabel.AutoSize = true;
            this.ErrorValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ErrorValueLabel.Location = new System.Drawing.Point(278, 100);
            this.ErrorValueLabel.Name = "ErrorValueLabel";
            this.ErrorValueLabel.Size = new System.Drawing.Size(59, 13);
            this.ErrorValueLabel.TabIndex = 24;
            this.ErrorValueLabel.Text = "Error Value";
            // 
            // LinkCapacityBox
            // 
            this.LinkCapacityBox.Location = new System.Drawing.Point(9, 160);
            this.LinkCapacityBox.Name = "LinkCapacityBox";
            this.LinkCapacityBox.Size = new System.Drawing.Size(46, 20);
            this.LinkCapacityBox.TabIndex = 25;
            // 
            // LinkCapacityLabel
            // 
            this.LinkCapacityLabel.AutoSize = true;
            this.LinkCapacityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.LinkCapacityLabel.Location = new System.Drawing.Point(7, 144);
            this.LinkCapacityLabel.Name = "LinkCapacityLabel";
            this.LinkCapacityLabel.Size = new System.Drawing.Size(48, 13);
            this.LinkCapacityLabel.TabIndex = 26;
            this.LinkCapacityLabel.Text = "Capacity";
            // 
            // IntervalBox
            // 
            this.IntervalBox.Location = new System.Drawing.Point(75, 160);
            this.IntervalBox.Name = "IntervalBox";
            this.IntervalBox.Size = new System.Drawing.Size(57, 20);
            this.IntervalBox.TabIndex = 27;
            // Default poll interval in milliseconds, per the interval tooltip. SetControl
            // overwrites it with the component's value.
            this.IntervalBox.Text = "1000";
            // 
            // IntervalLabel
            // 
            this.IntervalLabel.AutoSize = true;
            this.IntervalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.IntervalLabel.Location = new System.Drawing.Point(75, 145);
            this.IntervalLabel.Name = "IntervalLabel";
            this.IntervalLabel.Size = new System.Drawing.Size(42, 13);
            this.IntervalLabel.TabIndex = 28;
            this.IntervalLabel.Text = "Interval";
            // 
            // AutoAttachCheck
            // 
            this.AutoAttachCheck.AutoSize = true;
            this.AutoAttachCheck.Location = new System.Drawing.Point(272, 144);
            this.AutoAttachCheck.Name = "AutoAttachCheck";
            this.AutoAttachCheck.Size = new System.Drawing.Size(82, 17);
            this.AutoAttachCheck.TabIndex = 29;
            this.AutoAttachCheck.Text = "Auto-Attach";
            this.AutoAttachCheck.UseVisualStyleBackColor = true;
            // 
            // AutoUpdateCheck
            // 
            this.AutoUpdateCheck.AutoSize = true;
            this.AutoUpdateCheck.Location = new System.Drawing.Point(272, 167);
            this.AutoUpdateCheck.Name = "AutoUpdateCheck";
            this.AutoUpdateCheck.Size = new System.Drawing.Size(86, 17);
            this.AutoUpdateCheck.TabIndex = 30;
            this.AutoUpdateCheck.Text = "Auto-Update";
            this.AutoUpdateCheck.UseVisualStyleBackColor = true;
            // 
            // AutoTrendCheck
            // 
            this.AutoTrendCheck.AutoSize = true;
            this.AutoTrendCheck.Location = new System.Drawing.Point(272, 190);
            this.AutoTrendCheck.Name = "AutoTrendCheck";
            this.AutoTrendCheck.Size = new System.Drawing.Size(79, 17);
            this.AutoTrendCheck.TabIndex = 31;
            this.AutoTrendCheck.Text = "Auto-Trend";
            this.AutoTrendCheck.UseVisualStyleBackColor = true;
            // Click, not CheckedChanged, so setting Checked from code in SetControl does not run
            // AutoTrendClicked.
            this.AutoTrendCheck.Click += new System.EventHandler(this.AutoTrendClicked);
            // 
            // AutoScaleCombo
            // 
            this.AutoScaleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AutoScaleCombo.FormattingEnabled = true;
            this.AutoScaleCombo.Location = new System.Drawing.Point(147, 160);
            this.AutoScaleCombo.Name = "AutoScaleCombo";
            this.AutoScaleCombo.Size = new System.Drawing.Size(68, 21);
            this.AutoScaleCombo.TabIndex = 34;
            // 
            // AutoScaleLabel
            // 
            this.AutoScaleLabel.AutoSize = true;
            this.AutoScaleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.AutoScaleLabel.Location = new System.Drawing.Point(144, 144);
            this.AutoScaleLabel.Name = "AutoScaleLabel";
            this.AutoScaleLabel.Size = new System.Drawing.Size(59, 13);
            this.AutoScaleLabel.TabIndex = 35;
            this.AutoScaleLabel.Text = "Auto-Scale";
            // 
            // TrendDepthTextBox
            // 
            this.TrendDepthTextBox.Location = new System.Drawing.Point(215, 187);
            this.TrendDepthTextBox.Name = "TrendDepthTextBox";
            this.TrendDepthTextBox.Size = new System.Drawing.Size(28, 20);
            this.TrendDepthTextBox.TabIndex = 36;
            // Default trend depth of 24 hours, shown only in auto-trend mode.
            this.TrendDepthTextBox.Text = "24";
            // 
            // TrendDepthLabel
            // 
            this.TrendDepthLabel.AutoSize = true;
            this.TrendDepthLabel.Location = new System.Drawing.Point(246, 190);
            this.TrendDepthLabel.Name = "TrendDepthLabel";
            this.TrendDepthLabel.Size = new System.Drawing.Size(16, 13);
            this.TrendDepthLabel.TabIndex = 37;
            this.TrendDepthLabel.Text = "hr";
            // 
            // MCALabel
            // 
            this.MCALabel.AutoSize = true;
            // Starts lime, and SetControl and PropertyChanged recolor it from the display settings
            // when browsing is available.
            this.MCALabel.BackColor = System.Drawing.Color.Lime;
            this.MCALabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MCALabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.MCALabel.Location = new System.Drawing.Point(351, 76);
            this.MCALabel.Name = "MCALabel";
            this.MCALabel.Size = new System.Drawing.Size(11, 11);
            this.MCALabel.TabIndex = 38;
            this.MCALabel.Text = "  ";
            // 
            // MCACaption
            // 
            this.MCACaption.AutoSize = true;
            this.MCACaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.MCACaption.Location = new System.Drawing.Point(327, 77);
            this.MCACaption.Name = "MCACaption";
            this.MCACaption.Size = new System.Drawing.Size(23, 9);
            this.MCACaption.TabIndex = 39;
            this.MCACaption.Text = "MCA";
            // 
            // InfoLabel
            // 
            this.InfoLabel.AutoSize = true;
            this.InfoLabel.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.InfoLabel.Location = new System.Drawing.Point(305, 72);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(20, 20);
            this.InfoLabel.TabIndex = 40;
            this.InfoLabel.Text = "i";
            this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // NoBrowsAddr
            // 
            this.NoBrowsAddr.Location = new System.Drawing.Point(9, 71);
            this.NoBrowsAddr.Name = "NoBrowsAddr";
            this.NoBrowsAddr.Size = new System.Drawing.Size(353, 20);
            this.NoBrowsAddr.TabIndex = 41;
            this.NoBrowsAddr.Visible = false;
            this.NoBrowsAddr.TextChanged += new System.EventHandler(this.AddressBoxChanged);
            // 
            // bindRightCheckBox
            // 
            this.bindRightCheckBox.AutoSize = true;
            this.bindRightCheckBox.Location = new System.Drawing.Point(72, 214);
            this.bindRightCheckBox.Name = "bindRightCheckBox";
            this.bindRightCheckBox.Size = new System.Drawing.Size(73, 17);
            this.bindRightCheckBox.TabIndex = 40;
            this.bindRightCheckBox.Text = "Right Axis";
            this.bindRightCheckBox.UseVisualStyleBackColor = true;
            // Click and the palette's SelectedValueChanged store the axis and color for the
            // selected list entry.
            this.bindRightCheckBox.Click += new EventHandler(this.bindRightCheckBox_Click);
            // 
            // colorPaletteCombo
            // 
            this.colorPaletteCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.colorPaletteCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorPaletteCombo.FormattingEnabled = true;
            this.colorPaletteCombo.Location = new System.Drawing.Point(148, 211);
            this.colorPaletteCombo.Name = "colorPaletteCombo";
            this.colorPaletteCombo.Size = new System.Drawing.Size(67, 21);
            this.colorPaletteCombo.TabIndex = 41;
            this.colorPaletteCombo.DrawItem += new DrawItemEventHandler(ColorPaletteCombo_DrawItem);
            this.colorPaletteCombo.SelectedValueChanged += new EventHandler(colorPaletteCombo_SelectedValueChanged);
            // 
            // LinkProperties
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 314);
            this.Controls.Add(this.colorPaletteCombo);
            this.Controls.Add(this.bindRightCheckBox);
            this.Controls.Add(this.NoBrowsAddr);
            this.Controls.Add(this.MCACaption);
            this.Controls.Add(this.MCALabel);
            this.Controls.Add(this.TrendDepthLabel);
            this.Controls.Add(this.TrendDepthTextBox);
            this.Controls.Add(this.AutoScaleLabel);
            this.Controls.Add(this.AutoScaleCombo);
            this.Controls.Add(this.AutoTrendCheck);
            this.Controls.Add(this.AutoUpdateCheck);
            this.Controls.Add(this.AutoAttachCheck);
            this.Controls.Add(this.IntervalLabel);
            this.Controls.Add(this.IntervalBox);
            this.Controls.Add(this.LinkCapacityLabel);
            this.Controls.Add(this.LinkCapacityBox);
            this.Controls.Add(this.ErrorValueLabel);
            this.Controls.Add(this.ErrorValueBox);
            this.Controls.Add(this.ProtocolLabel);
            this.Controls.Add(this.ProtocolLabel);
            this.Controls.Add(this.ProtocolCombo);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.InputLabel);
            this.Controls.Add(this.InputTextBox);
            this.Controls.Add(this.FlagsLabel);
            this.Controls.Add(this.FlagsCombo);
            this.Controls.Add(this.GroupLinksCheckBox);
            this.Controls.Add(this.AddressList);
            this.Controls.Add(this.PropertyLabel);
            this.Controls.Add(this.DeviceLabel);
            this.Controls.Add(this.ServerLabel);
            this.Controls.Add(this.SubsystemLabel);
            this.Controls.Add(this.SubsystemCombo);
            this.Controls.Add(this.PropertyCombo);
            this.Controls.Add(this.DeviceCombo);
            this.Controls.Add(this.ServerCombo);
            this.Controls.Add(this.ContextLabel);
            this.Controls.Add(this.ContextCombo);
            this.Controls.Add(this.InfoLabel);
            this.MaximizeBox = false;
            // Equal minimum and maximum sizes fix the window size.
            this.MaximumSize = new System.Drawing.Size(386, 352);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(386, 352);
            // With no control box, the dialog can be closed only through OK or Cancel, so the
            // editor is always told the outcome.
            this.ControlBox = false;
            this.Name = "LinkProperties";
            this.Text = "Link Properties ...";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.AddrDropped);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.AddrDragEnter);
            this.ResumeLayout(false);
            this.PerformLayout();

            // This order must match FensavanChart.AutoScaleMode, because SelectedIndex is cast to and
            // from that enum.
            string[] options = { "off", "once", "always" };
            foreach (string s in options) AutoScaleCombo.Items.Add(s);

            // Controls that do not apply to this component type are disabled, and the chart-only
            // axis and color controls are hidden.
            GroupLinksCheckBox.Enabled = hasGroup;
            AddButton.Enabled = hasGroup;
            AddressList.Enabled = hasGroup;
            ErrorValueBox.Enabled = hasErrorValue;
            AutoTrendCheck.Enabled = hasTrendInfo;
            AutoScaleCombo.Enabled = hasAutoScale;
            AutoScaleLabel.Enabled = hasAutoScale;
            bindRightCheckBox.Visible = isChart;
            colorPaletteCombo.Visible = isChart;

            // ToolTips
            string txt = "optional value to use a input for automatic links";
            ToolTip.SetToolTip(InputTextBox, txt);
            ToolTip.SetToolTip(InputLabel, txt);
            txt = "an optional design-time browseable flags set which can be applied to underlying links";
            ToolTip.SetToolTip(FlagsLabel, txt);
            ToolTip.SetToolTip(FlagsCombo, txt);
            txt = "add the currently selected link address to an address list for grouped links";
            ToolTip.SetToolTip(AddButton, txt);
            txt = "to remove an item: select it and press the Delete key";
            ToolTip.SetToolTip(AddressList, txt);
            txt = "if checked: all links in the address list will fire a single update event";
            ToolTip.SetToolTip(GroupLinksCheckBox, txt);
            txt = "if checked: all links will automatically begin monitoring at program start time";
            ToolTip.SetToolTip(AutoAttachCheck, txt);
            txt = "if checked: the internal fensavan update delegate will display all monitored following an update event";
            ToolTip.SetToolTip(AutoUpdateCheck, txt);
            txt = "if checked: the internal fensavan update delegate will display incoming data to a trend chart display following an update event";
            ToolTip.SetToolTip(AutoTrendCheck, txt);
            txt = "if not empty, then the contents of the error value will be assigned to the monitored data in the event of any link error";
            ToolTip.SetToolTip(ErrorValueBox, txt);
            ToolTip.SetToolTip(ErrorValueLabel, txt);
            txt = "if non-zero the value indicates the prefered monitored data array size";
            // For charts, the capacity tooltip also explains that in auto-trend mode the box holds
            // the trend depth.
            if (hasTrendInfo) txt += " OR the trend chart depth if Auto-Trend is selected";
            ToolTip.SetToolTip(LinkCapacityBox, txt);
            ToolTip.SetToolTip(LinkCapacityLabel, txt);
            txt = "if non-zero the value gives the monitor polling interval in milliseconds";
            ToolTip.SetToolTip(IntervalBox, txt);
            ToolTip.SetToolTip(IntervalLabel, txt);
            txt = "gives the auto-scale charateristics of the chart display when Auto-Update is true";
            ToolTip.SetToolTip(AutoScaleCombo, txt);
            ToolTip.SetToolTip(AutoScaleLabel, txt);
            txt = "gives the trend chart depth in hours when Auto-Trend is true";
            ToolTip.SetToolTip(TrendDepthTextBox, txt);
            ToolTip.SetToolTip(TrendDepthLabel, txt);
            txt = "indicates whether or not the selected property is a multi-channel array";
            ToolTip.SetToolTip(MCACaption, txt);
            ToolTip.SetToolTip(MCALabel, txt);
            txt = "if checked, the plotted data for this list item will be bound to the right-hand-side (secondary) Y axis";
            ToolTip.SetToolTip(bindRightCheckBox, txt);
            txt = "the pen color of the plotted data for this list item";
            ToolTip.SetToolTip(colorPaletteCombo, txt);
            // Link up hierarchy labels
            SetHierarchyNames(protocol);
            SetAddrVisibility();
        }

        /// <summary>
        /// Sets the hierarchy labels and combo box visibility for the specified protocol
        /// </summary>
        /// <param name="protocol">Specified protocol</param>
        private void SetHierarchyNames(string protocol)
        {
            // The hierarchy must give six names, in order: context, subsystem, server, device,
            // property and flags. A missing or shorter result restores the default labels. An
            // empty name hides that level. For example
            // {"Context","","Server","Device","Property",""} hides the subsystem and flags
            // controls.
            string[] hierarchy = FensavanLink.GetBrowsingHierarchy(protocol);
            if (hierarchy == null) { ResetLabelState(); return; }
            if (hierarchy.Length < 6) { ResetLabelState(); return; }
            SetLabelAndCombo(hierarchy[0], ContextLabel, ContextCombo);
            SetLabelAndCombo(hierarchy[1], SubsystemLabel, SubsystemCombo);
            SetLabelAndCombo(hierarchy[2], ServerLabel, ServerCombo);
            SetLabelAndCombo(hierarchy[3], DeviceLabel, DeviceCombo);
            SetLabelAndCombo(hierarchy[4], PropertyLabel, PropertyCombo);
            SetLabelAndCombo(hierarchy[5], FlagsLabel, FlagsCombo);
        }

        /// <summary>
        /// Sets combo box if text is present, else hides it and it's corresponding label
        /// </summary>
        /// <param name="text">Text to show label and combo text</param>
        /// <param name="lb">Label to change</param>
        /// <param name="cb">Combobox to change</param>
        private void SetLabelAndCombo(string text, Label lb, ComboBox cb)
        {
            // An empty or null name hides both the label and its combo, and leaves the label's old
            // text in place.
            if ((text == null) || (text.Length <= 0))
            {
                lb.Visible = false;
                cb.Visible = false;
                return;
            }
            lb.Text = text;
            lb.Visible = true;
            cb.Visible = true;
        }

        /// <summary>
        /// Sets labels and combo boxes visible for default hierarchy
        /// </summary>
        private void ResetLabelState()
        {
            // Also makes every level visible again after an earlier protocol's hierarchy hid some
            // of them.
            SetLabelAndCombo("Context", ContextLabel, ContextCombo);
            SetLabelAndCombo("Subsystem", SubsystemLabel, SubsystemCombo);
            SetLabelAndCombo("Server", ServerLabel, ServerCombo);
            SetLabelAndCombo("Device", DeviceLabel, DeviceCombo);
            SetLabelAndCombo("Property", PropertyLabel, PropertyCombo);
            SetLabelAndCombo("Additional Flags", FlagsLabel, FlagsCombo);
        }
        
        /// <summary>
        /// Sets the visibility of the address text box. If visible, then address browsing is disabled.
        /// </summary>
        private void SetAddrVisibility()
        {
            // When address browsing is off, the browse combos, their labels and the info and MCA
            // indicators are hidden. The free-text box takes their place, and ServerLabel is
            // relabeled "Address" to caption it. Protocol, flags and the other settings stay
            // usable.
            if (!FensavanLink.GetAddrBrowsing())
            {
                NoBrowsAddr.Visible = true;
                ContextCombo.Visible = false;
                ServerCombo.Visible = false;
                ContextLabel.Visible = false;
                DeviceCombo.Visible = false;
                PropertyCombo.Visible = false;
                SubsystemCombo.Visible = false;
                ContextLabel.Visible = false;
                SubsystemLabel.Visible = false;
                DeviceLabel.Visible = false;
                PropertyLabel.Visible = false;
                InfoLabel.Visible = false;
                MCALabel.Visible = false;
                MCACaption.Visible = false;
                ServerLabel.Text = "Address";
            }
        }

        public void AddrDropped(object sender, DragEventArgs e)
        {
            // The dropped text is split on '/' with empty parts removed. The parts fill protocol,
            // context, server, device and property in that order. For example "/P/C/S/D/X" fills
            // all five, and "/P/C" fills only protocol and context. Each text assignment raises
            // that combo's change handler and its refresh cascade.
            string[] s = ((string)e.Data.GetData(DataFormats.StringFormat)).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int x = s.Length;
            if (x > 0) ProtocolCombo.Text = s[0];
            if (x > 1) ContextCombo.Text = s[1];
            if (x > 2) ServerCombo.Text = s[2];
            if (x > 3) DeviceCombo.Text = s[3];
            if (x > 4) PropertyCombo.Text = s[4];
        }

        public void AddrDragEnter(object sender, DragEventArgs e)
        {
            // Accepts every drag as a copy. The data format is checked only on drop.
            e.Effect = DragDropEffects.Copy;
        }

        private void ContextChanged(object sender, System.EventArgs e)
		{
			if (!hasInitialized) return;
            // The field is updated even when browsing is off, so OK still writes the chosen text.
            context = ContextCombo.Text;
            if (!control.BrowsingServiceAvailable) return;
            if (context.Length == 0) return;

			// Rebuilds the subsystem list for the new context and keeps the previous subsystem if
			// it is still offered, else selects the first entry. Changing SubsystemCombo's text
			// raises SubsystemChanged, which updates the subsystem field before the server list
			// below is fetched.
			string org = this.SubsystemCombo.Text;
			this.SubsystemCombo.Items.Clear();
            foreach (string ls in FensavanLink.GetSubSystemList(protocol, context))
                if(ls.Length != 0) this.SubsystemCombo.Items.Add(ls);

			if(org != null && org.Length > 0 && this.SubsystemCombo.Items.Contains(org))
				this.SubsystemCombo.Text = org;
			else if (this.SubsystemCombo.Items.Count > 0)
				this.SubsystemCombo.SelectedIndex = 0;

			org = this.ServerCombo.Text;
			this.ServerCombo.Items.Clear();
			// The server list gets "$FIRST" appended. If the first item is reported as
			// unavailable, browsing is switched off for the later handlers.
			string[] s = new List<string>(FensavanLink.GetServerList(protocol, context, subsystem)){ "$FIRST" }.ToArray();
			if(s == null) s = new string[] {"<unavailable>"};
			foreach(string ls in s) this.ServerCombo.Items.Add(ls);
            
            if(FensavanUserComponent.isUNAVAILABLE(s[0]))
                control.BrowsingServiceAvailable = false;
            
			// Keeps the previous server if still listed, otherwise selects sorted position 1,
			// which raises ServerChanged and refreshes the devices.
			if(org != null && org.Length > 0 && this.ServerCombo.Items.Contains(org))
				this.ServerCombo.Text = org;
			else if(this.ServerCombo.Items.Count > 1)
				this.ServerCombo.SelectedIndex = 1;

            // The tooltip shows the full context name, which may be cut off in the narrow combo.
            ToolTip.SetToolTip(this.ContextCombo, context);
        }

		private void SubsystemChanged(object sender, System.EventArgs e)
		{
			if (!hasInitialized) return;
			subsystem = this.SubsystemCombo.Text;
			// As in the context refresh, this server list has a "$FIRST" entry appended.
			if (!control.BrowsingServiceAvailable) return;
			// Rebuilds the server list for the new subsystem and keeps the previous server when
			// possible, else sorted position 1.
			string org = this.ServerCombo.Text;
			this.ServerCombo.Items.Clear();
			List<string> serverList = new List<string>(FensavanLink.GetServerList(protocol, context, subsystem)) { "$FIRST" };
			string[] s = serverList.ToArray();
			if(s != null) foreach(string ls in s) ServerCombo.Items.Add(ls);
			if(org != null && org.Length > 0 && ServerCombo.Items.Contains(org))
				ServerCombo.Text = org;
			else if(ServerCombo.Items.Count > 1)
				ServerCombo.SelectedIndex = 1;
		}

        private void ServerChanged(object sender, System.EventArgs e)
		{
			if (!hasInitialized) return;
			// The field is kept even when browsing is off or the text is empty, so OK writes what
			// the user chose.
			server = ServerCombo.Text;
            if (!control.BrowsingServiceAvailable) return;
            if (server.Length == 0) return;
			// A new server resets the filter direction: device precedence is queried again, and
			// property precedence is cleared so the device list below is fetched unfiltered, with
			// null passed as the property.
			hasDeviceQueryPrecedence = FensavanLink.HasDeviceQueryPrecedence(protocol, context, subsystem, server);
			hasPropertyQueryPrecedence = false;
			lastDeviceText = DeviceCombo.Text;
			DeviceCombo.Items.Clear();
			string[] s = new List<string>(FensavanLink.GetDeviceList(protocol, context, subsystem, server, null)) { "$FIRST" }.ToArray();
			if(s != null) foreach(string ls in s) DeviceCombo.Items.Add(ls);
			// DeviceCombo is unsorted, so index 0 is the first device the service returned, and
			// "$FIRST" stays last.
			if(lastDeviceText != null && lastDeviceText.Length > 0 && DeviceCombo.Items.Contains(lastDeviceText))
				DeviceCombo.Text = lastDeviceText;
			else if(DeviceCombo.Items.Count > 0)
				DeviceCombo.SelectedIndex = 0;
			
            ToolTip.SetToolTip(this.ServerCombo, server);
		}

		private void DeviceChanged(object sender, System.EventArgs e)
		{
			if (!hasInitialized) return;
			device = DeviceCombo.Text;
			// A device text containing '*' is kept as typed but does not trigger a property
			// refresh.
			if (device.Contains('*')) return;
			// When devices are filtered by property, the property list must not be rebuilt from
			// the device. The text is only remembered so PropertyChanged can restore it after
			// refetching devices.
			if(hasPropertyQueryPrecedence)
			{
				lastDeviceText = DeviceCombo.Text;
				return;
			}
			if (!control.BrowsingServiceAvailable) return;
			this.ToolTip.SetToolTip(this.DeviceCombo, device);
			// A typed device that is not in the list is stored but not queried. The tooltip still
			// shows it.
			if(!DeviceCombo.Items.Contains(device)) return;
			string org = PropertyCombo.Text;
            PropertyCombo.Items.Clear();
            string[] s = FensavanLink.GetPropertyList(protocol, context, subsystem, server, device);
			List<String> propertyList = new List<string>(s);
			propertyList.Add("$FIRST");
			// A previous "$FIRST" choice is replaced by the first real property when the service
			// returned at least one. Count > 1 means s has an entry besides the appended "$FIRST".
			if(FensavanUserComponent.isFIRST(org) && propertyList.Count > 1)
				org = s[0];
			s = propertyList.ToArray();
			if(s != null) foreach(string ls in s) PropertyCombo.Items.Add(ls);
			// A previous property still offered is restored, and precedence is computed for that
			// property before returning.
			if(!FensavanUserComponent.isFIRST(org) && org.Length > 0 && PropertyCombo.Items.Contains(org))
			{
				hasPropertyQueryPrecedence = FensavanLink.HasPropertyQueryPrecedence(protocol, context, subsystem, server, org);
				PropertyCombo.Text = org;
				return;
			}
			else if(PropertyCombo.Items.Count > 1)
			{
				// Selecting sorted position 1 changes the combo text, which raises PropertyChanged
				// and updates the property field before the precedence query below.
				PropertyCombo.SelectedIndex = 1;
			}
			hasPropertyQueryPrecedence = FensavanLink.HasPropertyQueryPrecedence(protocol, context, subsystem, server, property);
		}

        /// <summary>
        /// Test for multi-channel array type => MCA display option
        /// </summary>
        /// <returns>True if multi-channel display candidate</returns>
		private bool isMca()
		{
			// True only when display settings are known and their array type counts as a channel
			// array. OKClicked uses this to choose the table's multi-channel layout.
			if ((dspSettings != null)
              && FensavanUserComponent.isChannelArray(dspSettings.GetArrayType()))
                return true;
			return false;
		}

        /// <summary>
        /// Tests for structure type => MST display option
        /// </summary>
        /// <returns>True for a multi-channel structure</returns>
		private bool isStruct()
		{
			// Same test as isMca, but for a structure array type. OKClicked uses it for grouped
			// table entries that share one property.
			if ((dspSettings != null) 
              && FensavanUserComponent.isStructure(dspSettings.GetArrayType()))
                return true;
			return false;
		}

        private void AddressBoxChanged(object sender, System.EventArgs e)
        {
            // With browsing off, the whole free-text address is kept in the property field, and
            // the other address parts keep their earlier values. This handler has no
            // hasInitialized guard.
            property = NoBrowsAddr.Text;
        }

        private void PropertyChanged(object sender, System.EventArgs e)
		{
			if (!hasInitialized) return;
			property = PropertyCombo.Text;
            if (!control.BrowsingServiceAvailable) return;
            // A typed property that is not in the list is stored but not looked up.
            if (!PropertyCombo.Items.Contains(property)) return;
            string addrStr = "/" + context + "/" + server + "/" + device;
            DisplaySettings[] ds = FensavanLink.GetDisplaySettings(protocol, addrStr, property);
			if (ds != null && ds.Length != 0) dspSettings = ds[0];
            // A failed lookup keeps the earlier dspSettings, so the tooltip and MCA indicator can
            // describe the previous property.
            SetInfoLabelTT(dspSettings);
            
            // The device list is refetched for the property only when property precedence holds
            // and device precedence does not. Otherwise only the MCA indicator is refreshed.
            if (hasDeviceQueryPrecedence || !hasPropertyQueryPrecedence)
            {
                MCALabel.BackColor = isMca() ? Color.Lime : new Color();
				return;
			}
			DeviceCombo.Items.Clear();
			// hasPropertyQueryPrecedence is true on this path, so the property is always passed as
			// the device filter here.
			string propertyPrecedence = hasPropertyQueryPrecedence ? property : null;
            string[] s = new List<string>(FensavanLink.GetDeviceList(protocol, context, subsystem, server, propertyPrecedence)) { "$FIRST" }.ToArray();
			if(s != null) foreach(string ls in s) DeviceCombo.Items.Add(ls);
			// Restores the remembered device if the filtered list still has it, otherwise selects
			// the first device returned.
			if (lastDeviceText != null && lastDeviceText.Length > 0 && DeviceCombo.Items.Contains(lastDeviceText))
				DeviceCombo.Text = lastDeviceText;
			else DeviceCombo.SelectedIndex = 0;
            ToolTip.SetToolTip(this.PropertyCombo, property);
            MCALabel.BackColor = isMca() ? Color.Lime : new Color();
        }

        /// <summary>
        /// Concatenates key phrases extracted from Fensavan DisplaySettings object to Hierarchy labels
        /// </summary>
        /// <param name="dsp">The DisplaySettings object</param>
        private void SetInfoLabelTT(DisplaySettings dsp)
        {
            // With no settings the tooltip keeps its previous text. Otherwise it lists the
            // property, description, data type and maximum capacity, one per line.
            if (dsp == null) return;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Property: " + property);
            sb.AppendLine("Description: " + dsp.GetDescription());
            sb.AppendLine("DataType: " + dsp.GetDataType().ToString());
            sb.AppendLine("Max Capacity: " + dsp.GetCapacity().ToString());
            this.ToolTip.SetToolTip(this.InfoLabel, sb.ToString());
        }

        /// <summary>
        /// Programs soft link properties to recieve changed attributes, and closes edit window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OKClicked(object sender, System.EventArgs e)
		{
			control.LinkProtocol = protocol;
			control.LinkContext = context;
			control.LinkServer = server;
			// The two branches differ only in order: with property precedence the property is
			// assigned before the device, otherwise the device comes first.
			if(hasPropertyQueryPrecedence)
			{
				control.LinkProperty = property;
				control.LinkDevice = device;
			}
			else
			{
				control.LinkDevice = device;
				control.LinkProperty = property;
			}
            control.LinkInputValue = InputTextBox.Text;
            control.LinkFlags = FlagsCombo.Text;
            int temp;
            // List entries are joined with a trailing ';', for example "/C/S/D/P1;/C/S/D/P2;". A
            // non-empty list forces grouping on, and an empty list clears the stored list.
            if (AddressList.Items.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (object o in AddressList.Items) sb.Append(o.ToString() + ";");
                control.LinkList = sb.ToString();
                GroupLinksCheckBox.Checked = true;
            }
            else
            {
                control.LinkList = "";
            }
            control.LinkGrouped = GroupLinksCheckBox.Checked;
            control.AutoLinkUpdate = AutoUpdateCheck.Checked;
            control.AutoLinkAttach = AutoAttachCheck.Checked;
            temp = 0;
            // An interval that fails to parse leaves the component's current interval unchanged.
            if (Int32.TryParse(IntervalBox.Text, out temp)) control.DefaultMonitorInterval = temp;
            // The service-reported capacity, or 0 without display settings. The table logic below
            // uses it when the capacity box is 0.
            int fensavanBufferSize = (dspSettings != null) ? dspSettings.GetCapacity() : 0;
            bool setBufferSize = true;
            temp = 0;
            if (control is FensavanChart)
            {
                FensavanChart c = (FensavanChart)control;
                // The combo index maps straight onto the enum, relying on the item order set in
                // InitializePropertyPage.
                c.AutoScaleUpdate = (FensavanChart.AutoScaleMode)AutoScaleCombo.SelectedIndex;
                c.AutoTrendUpdate = AutoTrendCheck.Checked;
                // In auto-trend mode the capacity box is the trend depth, so AutoLinkCapacity is
                // not written, and temp stays 0 for the table logic.
                if (c.AutoTrendUpdate)
                {
                    if (Int32.TryParse(LinkCapacityBox.Text, out temp)) c.LinkTrendDepth = temp;
                    setBufferSize = false;
                    double trendhours;
                    if (Double.TryParse(TrendDepthTextBox.Text, out trendhours)) c.LinkTrendHours = trendhours;
                }

                if (bindRight.Count > 0)
                {
                    bool[] bindr = bindRight.ToArray();
                    string axis = "";
                    // Builds one axis token per list entry. For example [true, false] gives
                    // "right;left;".
                    foreach (bool b in bindr) axis += (b == true) ? "right;" : "left;";
                    c.YAxisList = axis;
                }
                if(plotColor.Count > 0)
                {
                    Color[] colors = plotColor.ToArray();
                    string cstr = "";
                    // Color names are joined the same way, for example "Red;Black;", and passed to
                    // the chart as its primary color list.
                    foreach (Color k in colors) cstr += (k.Name + ";");
                    c.ForegroundColorList = new ListItemEditorValue(cstr, "Primary", c);

                }
            }
            temp = 0;
            // TryParse leaves temp at 0 on failure, and the && skips parsing in auto-trend mode.
            // So the table code below reads temp as 0 in both cases.
            if (setBufferSize && Int32.TryParse(LinkCapacityBox.Text, out temp)) control.AutoLinkCapacity = temp;

			if (control is FensavanTable)
			{
                FensavanTable t = (FensavanTable)control;
                // Single address: capacity 0 with a service capacity above 1 sizes the rows from
                // the service, for example 0 and 64 gives 64 rows. Capacity 1 forces
                // single-channel display. Any other value turns multi-channel on only for a
                // channel array.
                if (AddressList.Items.Count == 0)
                {
                    if (temp == 0 && fensavanBufferSize > 1) t.NumberRows = fensavanBufferSize;
                    if (temp == 1) t.DisplayAsMultiChannel = false;
                    else if (isMca()) t.DisplayAsMultiChannel = true;
                }
                else
                {
                    if (isMca())
                    {
                        // A grouped multi-channel table needs every entry under the current
                        // "/context/server/device" and a capacity other than 1. Rows then come
                        // from the service capacity when the box is 0, or from the box. Columns
                        // are only grown to the entry count, for example 2 columns and 3 entries
                        // gives 3.
                        bool check = true;
                        string addrSearch = "/" + context + "/" + server + "/" + device;
                        foreach (string s in AddressList.Items)
                            if (!s.StartsWith(addrSearch)) { check = false; break; }
                        if (temp == 1) check = false;
                        if (check)
                        {
                            if (temp == 0 && fensavanBufferSize > 1) t.NumberRows = fensavanBufferSize;
                            else t.NumberRows = temp;
                            t.DisplayAsMultiChannel = true;
                            if (t.NumberColumns < AddressList.Items.Count) t.NumberColumns = AddressList.Items.Count;
                        }
                    }
                    if (isStruct())
                    {
                        // A structure table needs every entry under "/context/server" and ending
                        // with the current property. Rows follow the service capacity only when
                        // the box is 0. Columns are grown to the entry count.
                        bool check = true;
                        string addrSearch = "/" + context + "/" + server;
                        foreach (string s in AddressList.Items)
                            if (!s.StartsWith(addrSearch) || !s.EndsWith(property)) { check = false; break; }
                        if (check)
                        {
                            if (temp == 0 && fensavanBufferSize > 1) t.NumberRows = fensavanBufferSize;
                            t.DisplayAsMultiChannel = true;
                            if (t.NumberColumns < AddressList.Items.Count) t.NumberColumns = AddressList.Items.Count;
                        }
                    }
                }
			}
            if (hasErrorValue)
                control.ErrorValue = ErrorValueBox.Text;
            // Tells the editor the component changed before the form is disposed.
            editor.SetValuesStale(true);
            this.Dispose();
        }

		private void CancelClicked(object sender, System.EventArgs e)
		{
            // Tells the editor nothing changed, so the component's values are not treated as
            // stale.
            editor.SetValuesStale(false);
			Dispose();
		}

        /// <summary>
        /// Adds current link address to list box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void AddClicked(object sender, System.EventArgs e)
        {
			// List entries hold context, server, device and property but no protocol or subsystem,
			// for example "/C/S/D/P". AddressListClicked parses this same four-part form.
			string addStr = "/" + ContextCombo.Text + "/" + ServerCombo.Text + "/" + DeviceCombo.Text + "/" + PropertyCombo.Text;
            // Duplicate addresses are ignored, and for charts no axis or color entry is added,
            // which keeps the parallel lists aligned.
            if(!AddressList.Items.Contains(addStr))
            {
                AddressList.Items.Add(addStr);
                if (isChart)
                {
                    bindRight.Add(bindRightCheckBox.Checked);
                    // The new entry takes the palette's current color and the axis checkbox state.
                    plotColor.Add(Color.FromName(colorPaletteCombo.SelectedItem.ToString()));
                }
            }
        }

        private void ProtocolChanged(object sender, System.EventArgs e)
        {
            if (!hasInitialized) return;
            // A new protocol relabels the levels and assumes browsing works again until the
            // context list shows otherwise.
            protocol = ProtocolCombo.Text;
            SetHierarchyNames(protocol);
            control.BrowsingServiceAvailable = true;
            ContextCombo.Items.Clear();
            // ContextCombo is sorted, so "$FIRST" lands at its sorted position. Selecting index 0
            // raises ContextChanged and refreshes every level below.
            string[] s = new List<string>(FensavanLink.GetContextList(protocol)) { "$FIRST" }.ToArray();
            if(s != null) foreach(string ls in s) ContextCombo.Items.Add(ls);
            if (s == null || s.Length == 0 || FensavanUserComponent.isUNAVAILABLE(s[0]))
                control.BrowsingServiceAvailable = false;
            ContextCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills combo boxes with address from output list
        /// </summary>
        private void AddressListClicked(object sender, System.EventArgs e)
        {
            if (AddressList.SelectedItems.Count == 0) return;
            int index = AddressList.SelectedIndex;
            // Splits a "/C/S/D/P" entry into context, server, device and property. Each text
            // assignment runs that level's change handler.
            string[] parse = AddressList.Items[index].ToString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parse.Length > 0) ContextCombo.Text = parse[0];
            if (parse.Length > 1) ServerCombo.Text = parse[1];
            if (parse.Length > 2) DeviceCombo.Text = parse[2];
            if (parse.Length > 3) PropertyCombo.Text = parse[3];
            // Loads the entry's axis and color into the chart controls. Setting the palette
            // selection raises its change handler, which writes the same color back for this
            // index.
            if (bindRight.Count > index) bindRightCheckBox.Checked = bindRight[index];
            if (plotColor.Count > index) colorPaletteCombo.SelectedItem = plotColor[index].Name;
            lastSelectedAddressListIndex = index;
        }

        /// <summary>
        /// Removes list item when pressing delete, and repopulates combos with
        /// the last item, sacrificing intermediate selection for quick deletion
        /// </summary>
        private void AddressListKeyPressed(object sender, KeyEventArgs e)
        {
            if (this.AddressList.SelectedItems.Count == 0) return;
            if (e.KeyCode == Keys.Delete)
            {
                // Walks the selection backward and finds each item's position before removing it.
                // The parallel axis and color entries at that position are then dropped so the
                // lists stay aligned.
                for (int i = AddressList.SelectedItems.Count - 1; i >= 0; i--)
                {
                    object item = AddressList.SelectedItems[i];
                    int index = AddressList.Items.IndexOf(item);
                    AddressList.Items.Remove(item);
                    if (isChart)
                    {
                        if (index >= 0 && index < bindRight.Count) bindRight.RemoveAt(index);
                        if (index >= 0 && index < plotColor.Count) plotColor.RemoveAt(index);
                    }
                }
                // After deletion the combos show the last remaining entry, not a neighbor of the
                // removed one.
                if (AddressList.Items.Count > 0)
                {
                    string[] parse = AddressList.Items[AddressList.Items.Count - 1].ToString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parse.Length > 0) ContextCombo.Text = parse[0];
                    if (parse.Length > 1) ServerCombo.Text = parse[1];
                    if (parse.Length > 2) DeviceCombo.Text = parse[2];
                    if (parse.Length > 3) PropertyCombo.Text = parse[3];
                }
            }
        }

        /// <summary>
        /// Shows or hides trend depth GUI elements, and sets a reasonable initial value based on type
        /// </summary>
        private void AutoTrendClicked(object sender, EventArgs e)
        {
            TrendDepthTextBox.Visible = AutoTrendCheck.Checked;
            TrendDepthLabel.Visible = AutoTrendCheck.Checked;
            if (AutoTrendCheck.Checked)
            {
                // A capacity of "0" becomes 1200 as a starting trend depth. Otherwise the chart's
                // stored trend depth replaces the box. For example unchecked "0" then checked
                // gives "1200".
                if (LinkCapacityBox.Text.Equals("0")) LinkCapacityBox.Text = "1200";
                else
                {
                    // The trend check is enabled only for charts, so the control is an FensavanChart
                    // here.
                    FensavanChart c = (FensavanChart)control;
                    LinkCapacityBox.Text = c.LinkTrendDepth.ToString();
                }
            }
            else
            {
                // Unchecking restores the component's stored capacity and discards any trend depth
                // typed in the box.
                LinkCapacityBox.Text = control.AutoLinkCapacity.ToString();
            }
        }
        #endregion
        #region Comobo Tooltips

        /// <summary>
        /// Called if any draw item is selected or highlighted (test).
        /// Sets tooltip if dropped down, and focussed on a list item
        /// </summary>
        /// <param name="cb">Combo box object</param>
        /// <param name="e">Draw Item event arguments</param>
        private void showComboToolTip(ComboBox cb, DrawItemEventArgs e)
        {
            // An index of -1 comes with an empty or unselected combo, and there is nothing to
            // draw.
            if (e.Index < 0) return;
            string comboText = cb.GetItemText(cb.Items[e.Index]);
            // Owner drawing means the item text must be painted here, or the list shows blank
            // entries.
            e.DrawBackground();

            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(comboText, e.Font, brush, e.Bounds);
            }
            // The tooltip is shown only while the list is open and only for the highlighted item,
            // placed at the item's lower right inside the combo.
            if (!cb.DroppedDown) return;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                int topPos = e.Bounds.Bottom;
                ToolTip.Show(comboText, cb, e.Bounds.Right, topPos);
                e.DrawFocusRectangle();
            }
        }

        private void ComboDrawItem(object sender, DrawItemEventArgs e)
        {
            // Shared by every owner-drawn browse combo. The sender says which combo to draw.
            if (sender is ComboBox)
            {
                ComboBox cb = (ComboBox)sender;
                showComboToolTip(cb, e);
            }
        }

        private void ComboDropDownClosed(object sender, EventArgs e)
        {
            if (sender is ComboBox)
            {
                ComboBox cb = (ComboBox)sender;
                // Hides the item tooltip that showComboToolTip left showing when the list closed.
                ToolTip.Hide(cb);
            }
        }

        #endregion

        private void colorPaletteCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            // With no list entry selected, a palette change only sets the color used by the next
            // Add.
            if (this.AddressList.SelectedItems.Count == 0) return;
            int index = AddressList.SelectedIndex;
            // Replaces the selected entry's color in the parallel list, and OKClicked writes the
            // list to the chart.
            plotColor[index] = Color.FromName(colorPaletteCombo.SelectedItem.ToString());
        }

        private void ColorPaletteCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rectangle = e.Bounds;
            // Each palette item is drawn as a swatch inset 5 pixels on every side, with no text.
            // For example a 60×15 item gives a 50×5 swatch at (5, 5).
            if (e.Index >= 0)
            {
                string c = ((ComboBox)sender).Items[e.Index].ToString();
                Brush brush = new SolidBrush(Color.FromName(c));
                g.FillRectangle(brush, rectangle.X + 5, rectangle.Y + 5, rectangle.Width - 10, rectangle.Height - 10);
            }
        }

        private void bindRightCheckBox_Click(object sender, EventArgs e)
        {
            // With no list entry selected, the checkbox only sets the axis used by the next Add.
            if (this.AddressList.SelectedItems.Count == 0) return;
            int index = AddressList.SelectedIndex;
            // Replaces the selected entry's axis side, and OKClicked writes all sides to the
            // chart's Y-axis list.
            bindRight[index] = bindRightCheckBox.Checked;
        }
    }
}
