/*
 * A Windows Forms client window that browses a layered address (protocol, context, subsystem,
 * server, device, property) through the Fensavan layer. It shows the chosen property's data as a
 * chart, a text box, a video pane or a structure table. Startup state comes from command-line
 * arguments rebuilt into JSON, then from a defaults file and a user settings file next to the
 * executable, and from the first entry of each Fensavan list only if neither file is applied.
 * Dropdown events copy the address into shared fields and call Cb_Reload with the level that
 * changed, which repopulates every dropdown below it, refreshes the overload's type, size and
 * description, and points the linked rectangle at the new address. Load then picks the display
 * panel from the data type and draw mode and applies the stored colour theme.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fensavan;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Fensavan.FensavanUtils;
using static Fensavan.FensavanComponent;
using static Fensavan.FensavanRectangle;
using FensavanTransport;
using System.Windows;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {

        /// <summary>
        /// Variables that store data read from the InstantClient.json or default file
        /// </summary>
        private string default_protocol = "";
        private string default_context = "";
        private string default_subsystem = "";
        private string default_server = "";
        private string default_device = "";
        private string default_property = "";
        private string default_datatype = "";
        private string default_description = "";
        /// <summary>
        /// The address currently being browsed, kept apart from the default_ values;
        /// setGlobalAddressParams and the selection handlers update it, and Cb_Reload queries the
        /// Fensavan layer with these fields.
        /// </summary>
        string protocol = "";
        string context = "";
        string subsystem = "";
        string server = "";
        string device = "";
        private string property = "";
        string datatype = "";
        string datatype_input = "";
        private string json1;
        private dynamic drawmode;
        private string description = "";
        private string postfix = "";
        private double datasize;
        /// <summary>
        /// Both settings files are looked for in the folder of the running assembly; default_load
        /// reads defaultproperty_path first and usersettng_load reads property_path after it.
        /// </summary>
        private string property_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/instantclient.json";
        private string defaultproperty_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/defaultinstantclient.json";
        private int propNumOverloads;
        string timeout = "";
        string flags = "";
        private int prop_num;
        private int default_datasize;
        private DataTypeName[] datatype_list;
        private PropertyInformation[] prop_info;
        private string[] drawmode_list;
        private string[] protocol_list;
        private string[] context_list;
        private string[] subsystem_list;
        private string[] server_list;
        private string[] device_list;
        private string[] property_list;
        private ComboBox[] Comboboxarray;
        /// <summary>
        /// After a file has been read, these flags decide whether its content is applied; an
        /// applied file sets load, which keeps Load from falling back to normal_load.
        /// </summary>
        private bool skip_defaultload = false;
        private bool skip_settingload = false;
        private bool load = false;
        private bool polling = false;
        string[] primitiveTypes = { "INT16", "INT32", "INT64", "UINT16", "UINT32", "SINGLE", "FLOAT", "DOUBLE", "SHORT", "INTEGER", "LONG" };
        /// <summary>
        /// Load matches this against Dark, White, User1 and User2; any other value leaves the theme
        /// menu and colours untouched.
        /// </summary>
        string colormode = "User1";
        private Stopwatch sw = new Stopwatch();
        /// <summary>
        /// When set, Load skips every file read and rebuilds the dropdowns from the fields already
        /// held; Load clears it at the end, so it lasts for one load only.
        /// </summary>
        private bool clone = false;
        private bool serverisdown = false;
        private object structObj;
        private object structOutData;
        private object linkOutData;
        private object tempdata;
        private Type structType;
        private double temptimestamp;
        private MethodInfo methodInfo;
        private string lastDataTypeProtocol = "";
        private bool needChartDisplayProperties = true;
        private bool drawModeComboDone = false;
        private string[] dataTypes;
        private string last_addr;
        private FensavanChart.FensavanPlotMode plotMode;
        /// <summary>
        /// The six address dropdowns in hierarchy order, from protocol down to property.
        /// </summary>
        private ComboBox[] browseables;

        /// <summary>
        /// Arguments are folded back into one JSON text for json_read. Any exception while doing so
        /// is swallowed, so a malformed command line does not stop the form from being built, and
        /// Load still runs its file loaders.
        /// </summary>
        public Form_InstantClient(string[] args)
        {
            InitializeComponent();
            browseables = new ComboBox[] { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property };
            try
            {
                if (args != null && args.Length > 0)
                {
                    // The pieces are joined with no separator, so the command line must already
                    // carry the braces and commas, e.g. {protocol:LANRONIA, context:X} arrives as
                    // several arguments that rebuild one JSON object.
                    string cmd_line = "\r\n";
                    int args_int;
                    foreach (string arg in args)
                    {
                        string arg_wo_comma = arg.Replace(",", "");
                        // Booleans and numbers are copied bare, because JSON takes them unquoted;
                        // the comma is stripped only for the number test, so an argument such as
                        // 5, still counts as a number and keeps its comma.
                        if (arg.Contains("true") || arg.Contains("false") || int.TryParse(arg_wo_comma, out args_int))
                        {
                            cmd_line = cmd_line + arg;
                        }
                        else if (arg.Contains("{") || arg.Contains("}"))
                        {
                            // Brace tokens carry the object boundaries and pass through untouched.
                            cmd_line = cmd_line + arg;
                        }
                        else
                        {
                            // A bare token such as key:value,key2:value becomes
                            // "key":value","key2":value"; the quote before the key is added below,
                            // and the quote after each value comes from the comma that follows it,
                            // or is added here for a last value that has none.
                            string argument = arg.Replace(":", "\":").Replace(",", "\",");
                            cmd_line = cmd_line + "\"" + argument;
                            // With key and value as separate arguments, protocol: gives
                            // "protocol": with no closing quote, because it ends in a colon. The
                            // next argument, LANRONIA, (with its trailing comma), then gives
                            // "LANRONIA", which together read "protocol":"LANRONIA",.
                            if (!arg.EndsWith(":") && !arg.EndsWith(","))
                                cmd_line = cmd_line + "\"";
                        }
                    }
                    // Unlike default_load and usersettng_load, which pass true with a file path,
                    // this call hands over the rebuilt text with false and no path.
                    json_read(false, null, cmd_line);
                }
            }
            catch (Exception x)
            {
                // do nothing
            }
        }

        /// <summary>
        /// On a first load the defaults file is read before the user settings file, so when both
        /// are applied the user settings reload last and win. normal_load runs only when neither
        /// file set load.
        /// </summary>
        private void Form_InstantClient_Load(object sender, EventArgs e)
        {
            if (!clone)
            {
                default_load();
                usersettng_load();
                if (!load)
                {
                    normal_load();
                }
            }
            else
            {
                // A clone already carries its address and overload index in fields, so only the
                // dropdowns, the stock/meta checkboxes and the chart options are rebuilt from
                // them.
                Cb_Reload(AddrHierarchy.all, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
            }
            // A structure type shows the structure table, its info table and the read button in
            // place of the free input box and text panel.
            if (datatype == "STRUCT")
            {
                Tb_Inputdata.Visible = false;
                Lbl_InputTag.Visible = true;
                TbL_info.Visible = true;
                TbL_struct.Visible = true;
                Bt_ReadStrCon.Visible = true;
                Pn_textbox.Visible = false;

            }
            else
            {
                // Video is detected from the draw mode combo's selected item and textbox from the
                // drawmode field; every other mode shows the chart. SelectedItem must be set by
                // now, or ToString throws.
                if (Cb_Drawmode.SelectedItem.ToString() == "video")
                {
                    Pn_video.Visible = true;
                    Pn_textbox.Visible = false;
                    Chart.Visible = false;
                }
                else
                {
                    if (drawmode == FensavanChart.FensavanPlotMode.textbox)
                    {
                        Pn_textbox.Visible = true;
                        Chart.Visible = false;
                        Pn_video.Visible = false;
                    }
                    else
                    {
                        Chart.Visible = true;
                        Pn_textbox.Visible = false;
                        Pn_video.Visible = false;
                    }
                }
                Tb_Inputdata.Visible = true;
                Lbl_InputTag.Visible = false;
                TbL_info.Visible = false;
                TbL_struct.Visible = false;
                Bt_ReadStrCon.Visible = false;

            }
            // The transfer menu is rebuilt for the protocol left after all loading paths have run.
            SetTransferMenu(protocol);

            if (colormode == "Dark")
            {
                darkToolStripMenuItem.Checked = true;
                DarkDisplay();
            }
            else if (colormode == "White")
            {
                whiteToolStripMenuItem.Checked = true;
                WhiteDisplay();
            }
            else if (colormode == "User1")
            {
                userToolStripMenuItem.Checked = true;
                User1Display();
            }
            else if (colormode == "User2")
            {
                user2ToolStripMenuItem.Checked = true;
                User2Display();
            }
            // Cleared so that any later Load goes through the file loaders again.
            clone = false;
        }

        /// <summary>
        /// Load the default file
        /// </summary>
        private void default_load()
        {
            // The read always runs. Only when it is applied is every dropdown rebuilt from the
            // protocol level with overload prop_num. ChB_check then sets the chart options, after
            // which the input panel is forced closed whatever its checkbox had said.
            json_read(true, defaultproperty_path, null);
            if (skip_defaultload == false)
            {
                Cb_Reload(AddrHierarchy.all, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
                ChB_inputpanel.Checked = false;
                Pn_input.Visible = false;
                load = true;
            }
        }

        /// <summary>
        /// Load InstantClient.json
        /// </summary>
        private void usersettng_load()
        {
            // Same steps as default_load against the user's file; running second, its reload
            // replaces whatever the defaults produced.
            json_read(true, property_path, null);
            if (skip_settingload == false)
            {
                Cb_Reload(AddrHierarchy.all, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
                ChB_inputpanel.Checked = false;
                Pn_input.Visible = false;
                load = true;
            }
        }
        /// <summary>
        /// Pushes the three checkbox states onto the view: autoscale on or off, LIN_LOG or LIN_LIN
        /// graph style, and the input panel shown or hidden.
        /// </summary>
        private void ChB_check()
        {
            if (ChB_autoscale.Checked)
            {
                Chart.AutoScale(true);
            }
            else
            {
                Chart.AutoScale(false);
            }
            if (ChB_logscale.Checked)
            {
                Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LOG;
            }
            else
            {
                Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LIN;
            }
            if (ChB_inputpanel.Checked)
            {
                Pn_input.Visible = true;
            }
            else
            {
                Pn_input.Visible = false;
            }
        }
        /// <summary>
        /// Loads the address lists and their first entries as defaults.
        /// </summary>

        private void normal_load()
        {
            protocol_list = GetProtocolList();

            default_protocol = GetDefaultProtocol();

            protocol = default_protocol;

            // Each level is queried with the defaults already chosen above it, so the order is
            // fixed: protocol, context, subsystem, server, device, property, then the property
            // information.
            context_list = GetContextList(default_protocol);

            // Every list lookup takes element 0, so an empty list from the Fensavan layer throws an
            // IndexOutOfRangeException here.
            default_context = context_list[0];

            context = context_list[0];

            subsystem_list = GetSubSystemList(default_protocol, default_context);

            default_subsystem = subsystem_list[0];

            subsystem = subsystem_list[0];

            server_list = GetServerList(default_protocol, default_context, default_subsystem);

            default_server = server_list[0];

            server = server_list[0];

            device_list = GetDeviceList(default_protocol, default_context, default_subsystem, default_server, null);

            default_device = device_list[0];

            device = device_list[0];

            property_list = GetPropertyList(default_protocol, default_context, default_subsystem, default_server, default_device);

            default_property = property_list[0];

            property = property_list[0];

            // default_datatype first takes the protocol's first type name, but it is overwritten
            // two steps later by the property's own type name.
            datatype_list = GetDataTypeList(default_protocol);

            default_datatype = datatype_list[0].ToString();

            prop_info = GetPropertyInformation(default_protocol, default_context, default_subsystem, default_server, default_device, default_property);

            // Size, type and description all come from overload 0 of the default property.
            default_datasize = prop_info[0].GetCapacity();

            default_datatype = prop_info[0].GetDataTypeName();

            default_description = prop_info[0].GetDescription();

            // The dropdowns are filled only after every lookup has succeeded, so a lookup that
            // throws leaves them empty.
            foreach (string protocol in protocol_list)
            {
                Cb_Protocol.Items.Add(protocol);

            }
            Cb_Context.Items.Add("Empty");
            Cb_Context.Items.RemoveAt(0);
            Cb_Context.Items.AddRange(context_list);
            Cb_Subsystem.Items.AddRange(subsystem_list);
            Cb_Server.Items.AddRange(server_list);
            Cb_Device.Items.AddRange(device_list);
            Cb_Property.Items.AddRange(property_list);
            // Both data type dropdowns get the same canonical names, one for output and one for
            // input.
            foreach (DataTypeName datatype in datatype_list)
            {
                Cb_Datatype.Items.Add(datatype.GetCanonicalName());
            }
            foreach (DataTypeName datatype in datatype_list)
            {
                Cb_InputDatatype.Items.Add(datatype.GetCanonicalName());
            }

            // Text is set rather than SelectedItem, so the defaults show even though no item is
            // formally selected.
            Cb_Protocol.Text = default_protocol;

            Cb_Context.Text = default_context;

            Cb_Subsystem.Text = default_subsystem;

            Cb_Server.Text = default_server;

            Cb_Device.Text = default_device;

            Cb_Property.Text = default_property;

            Cb_Datatype.Text = default_datatype;

            Tb_Datasize.Text = "" + default_datasize;

            Cb_InputDatatype.Text = default_datatype;

            // The type as Init_CB_Datatype gives it (datatype, a struct as plain STRUCT), which
            // Load, Read and the display choice go by.
            Init_CB_Datatype(0, 0);

            Tb_Description.Text = default_description;

            // Gets the number of overloads of the current property
            propNumOverloads = prop_info.Length;

            // Toggles the state of the button if there are multiple overloads of a property
            if (propNumOverloads == 1)
                Bt_ChangeProp.Enabled = false;
            else
                Bt_ChangeProp.Enabled = true;

            // prop_num picks the overload whose draw modes are offered; it is 0 unless something
            // has set it.
            Init_Drawmode(prop_num);

            Pn_input.Visible = false;

        }

        /// <summary>
        /// A null or empty label means the protocol has no such level, so both the label and its
        /// dropdown are hidden; otherwise the label takes the text and both are shown.
        /// </summary>
        private void SetLabelAndCombo(string text, Label lb, ComboBox cb)
        {
            if (text != null && text.Length > 0)
            {
                lb.Text = text;
                lb.Visible = true;
                cb.Visible = true;
            }
            else
            {
                lb.Visible = false;
                cb.Visible = false;
            }
        }

        /// <summary>
        /// Fallback for a protocol without a usable six-entry hierarchy: generic names for every
        /// level, the chart display properties marked as needed again, then a reload from the
        /// protocol level down.
        /// </summary>
        private void ResetLabelState()
        {
            needChartDisplayProperties = true;

            SetLabelAndCombo("Context", Lb_Context, Cb_Context);
            SetLabelAndCombo("Subsystem", Lb_Subsystem, Cb_Subsystem);
            SetLabelAndCombo("Server", Lb_Server, Cb_Server);
            SetLabelAndCombo("Device", Lb_Device, Cb_Device);
            SetLabelAndCombo("Property", Lb_Property, Cb_Property);
            SetLabelAndCombo("Data Type", Lb_Datatype, Cb_Datatype);
            Tb_Datasize.Text = "Datasize";

            Cb_Reload(AddrHierarchy.protocol, 0, 0);
        }

        /// <summary>
        /// The menu is rebuilt from scratch on each call. One flag or none leaves it empty and
        /// disabled. With two or more flags, each becomes an item wired to dataTransferClickt, and
        /// the first is checked; three flags, for example, give three items with the first ticked.
        /// </summary>
        private void SetTransferMenu(string prot)
        {
            string[] conns = GetConnectionFlags(prot);
            dataTransferToolStripMenuItem.DropDownItems.Clear();
            if (conns.Length <= 1)
            {
                dataTransferToolStripMenuItem.Enabled = false;
                return;
            }
            dataTransferToolStripMenuItem.Enabled = true;
            for (int i = 0; i < conns.Length; ++i)
            {
                dataTransferToolStripMenuItem.DropDownItems.Add(conns[i]);
                ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Click += new EventHandler(dataTransferClickt);
            }
            ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[0]).Checked = true;
        }

        /// <summary>
        /// The protocol needs at least six hierarchy labels: the first five name the address levels
        /// and the sixth titles the data size. With fewer, the generic labels are used and the
        /// method returns early, so the LANRONIA-only checkboxes keep their previous visibility.
        /// </summary>
        private void Cb_Protocol_SelectionChangeCommitted(object sender, EventArgs e)
        {
            protocol = Cb_Protocol.SelectedItem.ToString();
            SetTransferMenu(protocol);

            string[] browsingHierarchyLabels = GetBrowsingHierarchy(protocol);
            if (browsingHierarchyLabels == null || browsingHierarchyLabels.Length < 6)
            {
                ResetLabelState();
                return;
            }

            SetLabelAndCombo(browsingHierarchyLabels[0], Lb_Context, Cb_Context);
            SetLabelAndCombo(browsingHierarchyLabels[1], Lb_Subsystem, Cb_Subsystem);
            SetLabelAndCombo(browsingHierarchyLabels[2], Lb_Server, Cb_Server);
            SetLabelAndCombo(browsingHierarchyLabels[3], Lb_Device, Cb_Device);
            SetLabelAndCombo(browsingHierarchyLabels[4], Lb_Property, Cb_Property);
            LB_Datasize.Text = browsingHierarchyLabels[5];
            addressChanged();

            // Stock and meta property options apply to LANRONIA only.
            if (protocol == "LANRONIA")
            {
                ChB_MetaPro.Visible = true;
                ChB_StockPro.Visible = true;
                Lb_MetaPro.Visible = true;
                Lb_StockPro.Visible = true;
            }
            else
            {
                ChB_MetaPro.Visible = false;
                ChB_StockPro.Visible = false;
                Lb_MetaPro.Visible = false;
                Lb_StockPro.Visible = false;
            }
            // Rebuilds everything under the new protocol, including both data type lists.
            Cb_Reload(AddrHierarchy.protocol, 0, 0);
            FocusOut(protocol, protocol_list);
        }

        private void Cb_Context_SelectionChangeCommitted(object sender, EventArgs e)
        {
            contextSelected();
        }

        private void Cb_Subsystem_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The whole address is read back from the dropdowns first, since Cb_Reload queries
            // with the fields; servers, devices and properties are then refreshed.
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.subsystem, 0, 0);
        }

        private void Cb_Server_SelectionChangeCommitted(object sender, EventArgs e)
        {
            serverSelected();
        }

        private void Cb_Device_SelectionChangeCommitted(object sender, EventArgs e)
        {
            deviceSelected();
        }

        /// <summary>
        /// Blanks the shown text of each combo; their item lists are left in place.
        /// </summary>
        private void Cb_Reset(ComboBox[] Comboboxarray)
        {
            foreach (ComboBox tempCB in Comboboxarray)
            {
                tempCB.Text = "";
            }
        }

        /// <summary>
        /// Uses Text, so a value typed into the combo counts as much as one picked from the list.
        /// </summary>
        private string getComboSelectedItem(ComboBox cbx)
        {
            return cbx.Text;
        }

        /// <summary>
        /// Takes the current address from the dropdowns.
        /// </summary>

        private void setGlobalAddressParams()
        {
            // property is not among the fields set here; it keeps whatever value it already had.
            protocol = getComboSelectedItem(Cb_Protocol);
            context = getComboSelectedItem(Cb_Context);
            subsystem = getComboSelectedItem(Cb_Subsystem);
            server = getComboSelectedItem(Cb_Server);
            device = getComboSelectedItem(Cb_Device);
            addressChanged();
        }

        /// <summary>
        ///  This function is the main logic for propagating changes from the dropdowns to the rest.
        /// </summary>
        /// <param name="param">
        ///  The highest level of the address hierarchy at which a new selection has been made.
        /// </param>
        /// <param name="p">
        ///  Passed on to the initialization of the dropdowns.
        /// </param>
        /// <param name="k">
        ///  Index of the property overload to display.
        /// </param>

        private void Cb_Reload(AddrHierarchy param, int p, int k)
        {
            // Figures are cleared before anything else, so even a call that returns early leaves
            // the chart, text box and video blank.
            FigClear();
            // Cases do not fall through. Instead each level calls the initialisers of its own
            // lower levels: context, for example, runs subsystem, server and device/property,
            // while protocol also adds the context list and the data type lists.
            switch (param)
            {
                case AddrHierarchy.property:
                    prop_info = GetPropertyInformation(protocol, context, subsystem, server, device, property);
                    // An unknown property returns here, before the overload-dependent refresh
                    // below.
                    if (prop_info == null || prop_info.Length == 0)
                        return;
                    if (propertyQueryPrecedenceToolStripMenuItem.Checked)
                        if (FensavanUtils.HasPropertyQueryPrecedence(protocol, context, subsystem, server))
                            Init_CB_Device(property, 0);
                    // For structure-typed overloads the type name is reduced: null becomes TEXT,
                    // and a STRUCT.-prefixed name becomes plain STRUCT with the table built from
                    // its channel names, so Load's STRUCT test matches. Other structure names are
                    // kept whole.
                    if (FensavanUserComponent.isStructure(prop_info[k].GetArrayType()))
                    {
                        datatype = prop_info[k].GetDataTypeName();
                        if (datatype == null)
                            datatype = "TEXT";
                        if (datatype.StartsWith("STRUCT."))
                        {
                            datatype = "STRUCT";
                            Init_StructTbL(TbL_struct, prop_info[k].GetChannelNames());
                        }
                    }
                    break;

                case AddrHierarchy.device:
                    // Properties are reloaded for the device only when device query precedence is
                    // both ticked in the menu and reported by the server; otherwise the method
                    // returns and nothing after the switch runs.
                    if (deviceQueryPrecedenceToolStripMenuItem.Checked && FensavanUtils.HasDeviceQueryPrecedence(protocol, context, subsystem, server))
                        Init_CB_Property(device, 0);
                    else
                        return;


                    break;

                case AddrHierarchy.server:
                    // A new server only needs the device and property levels refreshed.
                    Init_CB_Device_Property(p);
                    break;

                case AddrHierarchy.subsystem:
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);
                    break;

                case AddrHierarchy.context:
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);
                    break;

                case AddrHierarchy.protocol:
                    Init_CB_Context(p);
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);

                    datatype_list = GetDataTypeList(protocol);
                    Cb_Datatype.Items.Clear();
                    Cb_InputDatatype.Items.Clear();
                    foreach (DataTypeName datatype in datatype_list)
                    {
                        Cb_Datatype.Items.Add(datatype.GetCanonicalName());
                    }
                    foreach (DataTypeName datatype in datatype_list)
                    {
                        Cb_InputDatatype.Items.Add(datatype.GetCanonicalName());
                    }
                    break;

                case AddrHierarchy.all:

                    // This case also rebuilds the protocol list and the level labels. Without a
                    // six-entry hierarchy the generic names are used; otherwise entries 0 to 5
                    // name context through data type.
                    Init_CB_Protocol(p);
                    string[] bhl = GetBrowsingHierarchy(protocol);
                    if (bhl == null)
                    {
                        SetLabelAndCombo("Context", Lb_Context, Cb_Context);
                        SetLabelAndCombo("Subsystem", Lb_Subsystem, Cb_Subsystem);
                        SetLabelAndCombo("Server", Lb_Server, Cb_Server);
                        SetLabelAndCombo("Device", Lb_Device, Cb_Device);
                        SetLabelAndCombo("Property", Lb_Property, Cb_Property);
                        SetLabelAndCombo("Data Type", Lb_Datatype, Cb_Datatype);
                    }
                    else if (bhl.Length < 6)
                    {
                        SetLabelAndCombo("Context", Lb_Context, Cb_Context);
                        SetLabelAndCombo("Subsystem", Lb_Subsystem, Cb_Subsystem);
                        SetLabelAndCombo("Server", Lb_Server, Cb_Server);
                        SetLabelAndCombo("Device", Lb_Device, Cb_Device);
                        SetLabelAndCombo("Property", Lb_Property, Cb_Property);
                        SetLabelAndCombo("Data Type", Lb_Datatype, Cb_Datatype);
                    }
                    else
                    {
                        SetLabelAndCombo(bhl[0], Lb_Context, Cb_Context);
                        SetLabelAndCombo(bhl[1], Lb_Subsystem, Cb_Subsystem);
                        SetLabelAndCombo(bhl[2], Lb_Server, Cb_Server);
                        SetLabelAndCombo(bhl[3], Lb_Device, Cb_Device);
                        SetLabelAndCombo(bhl[4], Lb_Property, Cb_Property);
                        SetLabelAndCombo(bhl[5], Lb_Datatype, Cb_Datatype);
                    }

                    Init_CB_Context(p);
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);

                    Init_CB_Device_Property(p);
                    // Both type lists are emptied before refilling, so repeated reloads do not
                    // stack duplicate entries.
                    Cb_Datatype.Items.Clear();
                    Cb_InputDatatype.Items.Clear();

                    datatype_list = GetDataTypeList(protocol);
                    foreach (DataTypeName datatype in datatype_list)
                    {
                        Cb_Datatype.Items.Add(datatype.GetCanonicalName());
                    }

                    foreach (DataTypeName datatype in datatype_list)
                    {
                        Cb_InputDatatype.Items.Add(datatype.GetCanonicalName());
                    }
                    break;
            }

            // As for a property, an address with no property information (a server whose devices
            // have no properties) stops here instead of indexing past the end.
            if (prop_info == null || prop_info.Length == 0)
                return;
            // k selects the overload and must be below prop_info.Length, or the indexing here
            // throws; Load passes prop_num and the dropdown handlers pass 0.
            Init_TB_Datasize(k, 0);
            Init_TB_Description(k);
            Init_CB_Datatype(k, p);
            string inputTypeName = prop_info[k].GetInputTypeName();
            // Only a STRUCT-prefixed input type is stored as plain STRUCT and reinitialises the
            // input type dropdown; any other input type leaves both as they were.
            if (inputTypeName != null && inputTypeName.StartsWith("STRUCT"))
            {
                datatype_input = "STRUCT";
                Init_CB_InputDatatype(k);
            }

            Init_Drawmode(k);
            propNumOverloads = prop_info.Length;

            // Toggles the state of the button if there are multiple overloads of a property
            if (propNumOverloads == 1)
                Bt_ChangeProp.Enabled = false;
            else
                Bt_ChangeProp.Enabled = true;

            Tb_textbox.Text = "";
            // The linked rectangle follows the same six address parts as the dropdowns.
            Rect_A.LinkProtocol = protocol;
            Rect_A.LinkContext = context;
            Rect_A.LinkSubSystem = subsystem;
            Rect_A.LinkServer = server;
            Rect_A.LinkDevice = device;
            Rect_A.LinkProperty = property;
            // The two menu checks are kept exclusive. When the server reports both precedences,
            // the property one is applied last and wins; with neither, the menu keeps its earlier
            // state.
            if (HasDeviceQueryPrecedence(protocol, context, subsystem, server))
            {
                deviceQueryPrecedenceToolStripMenuItem.Checked = true;
                propertyQueryPrecedenceToolStripMenuItem.Checked = false;
            }
            if (HasPropertyQueryPrecedence(protocol, context, subsystem, server))
            {
                propertyQueryPrecedenceToolStripMenuItem.Checked = true;
                deviceQueryPrecedenceToolStripMenuItem.Checked = false;
            }
            Tb_Datasize.Text = "" + prop_info[0].GetCapacity();
            addressChanged();
        }

        void FocusOut(string param, string[] list)
        {
            foreach (string s in list)
            {
                if (param == s)
                {
                }
            }
        }

        private void dataTransferClickt(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Clears the screen and data for figures.
        /// </summary>
        void FigClear()
        {
            // Blanks every display surface: chart data and screen, the text output and the video
            // pane.
            Chart.Reset(true);
            Tb_textbox.ResetText();
            Chart.ClearScreen();
            Video.ClearScreen();
        }

    }
}
