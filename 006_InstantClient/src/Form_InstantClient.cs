/*
 * Runs the main window of a client where the user picks a protocol, context, subsystem, server,
 * device and property from cascading combo boxes filled through FensavanUtils, then views the
 * property's data in a chart, text box, video panel or struct tables. The constructor stitches the
 * command-line arguments into JSON text for json_read. On Load the form applies a default settings
 * file, then a user settings file, and falls back to FensavanUtils defaults when neither one set
 * the load flag. The selection handlers write the chosen level into the address fields and then
 * call Cb_Reload with a level number. Cb_Reload clears the displays, rebuilds the combos below
 * that level, refreshes datatype, datasize and description, and pushes the address to the linked
 * rectangle. The address fields are shared state read by every reload, so they must be updated
 * before Cb_Reload runs.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Newtonsoft.Json;
using Fensavan;
using File = System.IO.File;
using Stream = System.IO.Stream;
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using StreamReader = System.IO.StreamReader;
using System.Reflection;
using System.Diagnostics;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        #region fields and props
        /// <summary>
        /// Filled by normal_load from the default protocol and the first entry of each
        /// FensavanUtils list; they seed the combo texts when neither settings file was applied.
        /// </summary>
        private string default_protocol = "";
        private string default_context = "";
        private string default_subsystem = "";
        private string default_server = "";
        private string default_device = "";
        private string default_property = "";
        private string default_datatype = "";
        private string default_description = "";
        private string json1;
        /// <summary>
        /// Compared through dynamic against FensavanChart plot modes in Load, where the text view
        /// mode shows the text panel instead of the chart.
        /// </summary>
        private object drawmode;
        private double datasize;
        private int propNumOverloads;
        /// <summary>
        /// Passed as k to Cb_Reload and Init_Drawmode while loading; it starts at 0.
        /// </summary>
        private int prop_num;
        private int default_datasize;

        /// <summary>
        /// Current address. The handlers and Cb_Update write these from the combos, and Cb_Reload
        /// reads them for every FensavanUtils query and copies them into Rect_A's link properties.
        /// </summary>
        private string protocol = "";
        private string context = "";
        private string subsystem = "";
        private string server = "";
        private string device = "";
        private string property = "";
        private string datatype = "";
        private string datatype_input = "";
        private string description = "";
        private string postfix = "";

        /// <summary>
        /// Both settings files sit beside the executing assembly. default_load reads
        /// defaultproperty_path first and usersettng_load reads property_path second, so the user
        /// file is applied after the default one.
        /// </summary>
        private string property_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/instantclient.json";
        private string defaultproperty_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/defaultinstantclient.json";

        private string timeout = "";
        private string flags = "";

        /// <summary>
        /// Chooses the display routine at the end of Load. Only Dark, White, User1 and User2 are
        /// recognised; any other value calls none of them.
        /// </summary>
        private string colormode = "User1";

        private DataTypeName[] datatype_list;
        private PropertyInformation[] prop_info;
        private Stopwatch sw = new Stopwatch();
        private string[] drawmode_list;
        private string[] protocol_list;
        private string[] context_list;
        private string[] subsystem_list;
        private string[] server_list;
        private string[] device_list;
        private string[] property_list;
        /// <summary>
        /// Reassigned in Cb_Context_KeyDown with the four combos below context, then handed to
        /// Cb_Reset.
        /// </summary>
        private ComboBox[] Comboboxarray;
        private string lastDataTypeProtocol = "";
        /// <summary>
        /// Set back to true by ResetLabelState whenever a protocol falls back to the generic
        /// labels.
        /// </summary>
        private bool needChartDisplayProperties = true;

        /// <summary>
        /// Checked right after json_read for the matching file. When a flag is true, the reload and
        /// panel setup for that file are skipped and load is left unchanged.
        /// </summary>
        private bool skip_defaultload = false;
        private bool skip_settingload = false;
        /// <summary>
        /// Guards a one-time reduction of the form width by the input panel width, a step shared by
        /// default_load, usersettng_load and ChB_check.
        /// </summary>
        private bool inputPanelWidthRemoved = false;
        /// <summary>
        /// Set when either settings load completes its setup. If it is still false after both
        /// loads, Load falls back to normal_load.
        /// </summary>
        private bool load = false;
        private bool polling = false;
        /// <summary>
        /// When true, Load skips both settings files and normal_load and rebuilds the combos
        /// straight from the current fields. Load resets it to false at its end.
        /// </summary>
        private bool clone = false;
        private bool serverisdown = false;

        private object structObj;
        private object structOutData;
        private object linkOutData;
        private object tempdata;
        private Type structType;

        private double temptimestamp;
        private System.Reflection.MethodInfo methodInfo;
        private bool drawModeComboDone = false;

        //String Datatypes
        private string[] dataTypes =
        {
            "FLOAT", "DOUBLE", "USHORT", "SHORT", "ULONG", "LONG", "UCHAR", "CHAR", "STRING"
        };
        #endregion

        #region controls
        private System.ComponentModel.IContainer components;
        private Fensavan.FensavanStatusBar fensavanStatusBar1;
        private System.Windows.Forms.Label Lb_Context;
        private System.Windows.Forms.Label Lb_Subsystem;
        private System.Windows.Forms.Label Lb_Protocol;
        private System.Windows.Forms.Label Lb_Server;
        private System.Windows.Forms.ComboBox Cb_Subsystem;
        private System.Windows.Forms.ComboBox Cb_Context;
        private System.Windows.Forms.ComboBox Cb_Protocol;
        private System.Windows.Forms.Label Lb_Property;
        private System.Windows.Forms.Label Lb_Device;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.Button Bt_Reload2;
        private System.Windows.Forms.Button Bt_Reload1;
        private System.Windows.Forms.ComboBox Cb_Datatype;
        private System.Windows.Forms.Label Lb_Datatype;
        private System.Windows.Forms.Label LB_Datasize;
        private System.Windows.Forms.Button Bt_ChangeProp;
        private System.Windows.Forms.TextBox Tb_Datasize;
        private System.Windows.Forms.Label Lb_Description;
        private Fensavan.FensavanGroupBox Gb_mode;
        private System.Windows.Forms.Panel Pn_input;
        private System.Windows.Forms.Button Bt_Read;
        private System.Windows.Forms.Button Bt_Poll;
        private System.Windows.Forms.Label Lb_Drawmode;
        private System.Windows.Forms.ComboBox Cb_Drawmode;
        private Fensavan.FensavanChart Chart;
        private System.Windows.Forms.Label Lb_Inputdatatype;
        private System.Windows.Forms.GroupBox GB_postfix;
        private System.Windows.Forms.RadioButton Rb_LfCr;
        private System.Windows.Forms.RadioButton Rb_Cr;
        private System.Windows.Forms.RadioButton Rb_Lf;
        private System.Windows.Forms.RadioButton Rb_None;
        private System.Windows.Forms.TextBox Tb_Inputdata;
        private System.Windows.Forms.ComboBox Cb_InputDatatype;
        private System.Windows.Forms.CheckBox ChB_WriteAccess;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem promptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataTransferToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.TableLayoutPanel Tp_Linktable1;
        private System.Windows.Forms.TableLayoutPanel Tp_Linktable2;
        private System.Windows.Forms.RichTextBox Tb_Description;
        private Fensavan.FensavanGroupBox Gb_LinkProperties;
        private System.Windows.Forms.Panel Pn_viewer;
        private System.Windows.Forms.Panel Pn_chart;
        private System.Windows.Forms.ToolStripMenuItem alwaysOnTopToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem reloadNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem pinInputPanelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem keepInputSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem showSystemToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem showLinesNumbersInTextModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem applicationScaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private Fensavan.FensavanLine fensavanLine1;
        private System.Windows.Forms.CheckBox ChB_SDM;
        private System.Windows.Forms.CheckBox ChB_inputpanel;
        private System.Windows.Forms.CheckBox ChB_logscale;
        private System.Windows.Forms.CheckBox ChB_autoscale;
        private Fensavan.FensavanLink fensavanLink1;
        private System.Windows.Forms.Label Lb_Timeout;
        private System.Windows.Forms.TextBox Tb_Timeout;
        private System.Windows.Forms.ComboBox Cb_singlecharttype;
        private System.Windows.Forms.Label Lb_StockPro;
        private System.Windows.Forms.CheckBox ChB_StockPro;
        /// <summary>
        /// Linked rectangle whose Link address properties are updated at the end of every
        /// Cb_Reload.
        /// </summary>
        private Fensavan.FensavanRectangle Rect_A;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem darkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem whiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userToolStripMenuItem;
        private System.Windows.Forms.Button Bt_Reload5;
        private System.Windows.Forms.ComboBox Cb_Property;
        private System.Windows.Forms.Button Bt_Reload4;
        private System.Windows.Forms.ComboBox Cb_Device;
        private System.Windows.Forms.ComboBox Cb_Server;
        private System.Windows.Forms.Button Bt_Reload3;
        private System.Windows.Forms.CheckBox ChB_MetaPro;
        private System.Windows.Forms.Label Lb_MetaPro;
        private System.Windows.Forms.ToolStripMenuItem user2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel SL_timer;
        private System.Windows.Forms.ComboBox Cb_InfoTable;
        private Fensavan.FensavanTable TbL_info;
        private System.Windows.Forms.Button Bt_ReadStrCon;
        private Fensavan.FensavanTable TbL_struct;
        private System.Windows.Forms.Panel Pn_textbox;
        private System.Windows.Forms.Label Lb_Des;
        private System.Windows.Forms.TextBox Tb_textbox;
        private System.Windows.Forms.ToolStripMenuItem propertyQueryPrecedenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceQueryPrecedenceToolStripMenuItem;
        private System.Windows.Forms.Panel Pn_video;
        private System.Windows.Forms.Label Lb_videotext;
        private Fensavan.FensavanVideo Video;
        private System.Windows.Forms.Label Lb_tv;
        private System.Windows.Forms.Label Lb_tt;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.CheckBox ChB_TTT;
        #endregion

        #region constructor
        /// <summary>
        /// Turns the command-line arguments into JSON text for json_read. The arguments are
        /// concatenated with no separator after a leading CRLF. Each argument is either copied
        /// verbatim or wrapped in quotes, depending on its content. Any exception from parsing or
        /// from json_read is swallowed, so a bad argument list does not stop the form from being
        /// created.
        /// </summary>
        public Form_InstantClient(string[] args)
        {
            // Runs first so the designer controls exist before any argument is processed.
            InitializeComponent();
            try
            {
                // With no arguments json_read is not called from here, and Load relies on the
                // settings files alone.
                if (args != null && args.Length != 0)
                {
                    string read = "\r\n";
                    foreach (string str_arg in args)
                    {
                        string temparg;
                        temparg = str_arg.Replace(",", "");
                        int i2;
                        // Commas are stripped only for the integer test, so an argument like 100,
                        // counts as a number and is copied with its comma. An argument containing
                        // the text true or false is also copied verbatim.
                        if (str_arg.Contains("true") || str_arg.Contains("false") || int.TryParse(temparg, out i2))
                        {
                            read += str_arg;
                        }
                        else if (str_arg.Contains("{") || str_arg.Contains("}"))
                        {
                            read += str_arg;
                        }
                        else
                        {
                            string temparg1;
                            // Wraps a bare token in quotes: one quote goes in front, and another
                            // goes before each ':' and ','. Example: the arguments { protocol:
                            // LANRONIA, timeout: 100 } become {"protocol":"LANRONIA","timeout":100}. The
                            // braces and 100 pass through unchanged, while "protocol:" becomes
                            // "protocol": and "LANRONIA," becomes "LANRONIA",.
                            temparg1 = str_arg.Replace(":", "\":").Replace(",", "\",");
                            read = read + "\"" + temparg1;
                            // A token ending in ':' or ',' already got its closing quote from the
                            // Replace calls. A bare token, such as a last value just before the
                            // closing brace, gets its closing quote here.
                            if (!str_arg.EndsWith(":") && !str_arg.EndsWith(","))
                            {
                                read += "\"";
                            }
                        }
                    }
                    // Called with false and no path, unlike default_load and usersettng_load,
                    // which pass true and a file path; the assembled text goes in as the third
                    // argument.
                    json_read(false, null, read);
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region form
        /// <summary>
        /// Picks the initialisation path, then the data view, the transfer menu and the colour
        /// scheme. Order matters: default settings first, user settings second, and FensavanUtils
        /// defaults only if neither set load.
        /// </summary>
        private void Form_InstantClient_Load(object sender, EventArgs e)
        {
            if (!clone)
            {
                default_load(); //load to the default setting
                usersettng_load(); //load to user setting (can be changed by user)
                // load is still false here only when neither settings file got past its skip flag.
                if (!load)
                {
                    normal_load(); //normal load (like the old one)
                }
            }
            else
            { //if clone, load to the new one 
                // A clone keeps the fields it was given, so the combos are rebuilt directly from
                // them at level 6 with p = 1 and k = prop_num.
                Cb_Reload(6, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
            }
            // A STRUCT property over LANRONIA swaps the text input for the struct tables and the
            // read-structure button.
            if (datatype == "STRUCT" && protocol == "LANRONIA")
            {
                Tb_Inputdata.Visible = false;
                Cb_InfoTable.Visible = true;
                TbL_info.Visible = true;
                TbL_struct.Visible = true;
                Bt_ReadStrCon.Visible = true;
                Pn_textbox.Visible = false;
                Init_TbL(null);
            }
            else
            {
                // The video mode is recognised by the selected item's text before the drawmode
                // field is consulted, so SelectedItem must already be set.
                if (Cb_Drawmode.SelectedItem.ToString() == "video")
                {
                    Pn_video.Visible = true;
                    Pn_textbox.Visible = false;
                    Chart.Visible = false;
                }
                else
                {
                    // drawmode is typed object, so the dynamic cast makes the comparison with the
                    // enum value resolve at run time.
                    if ((dynamic)drawmode == FensavanChart.FensavanPlotMode.PlotModeTextView)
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
                // Every non-struct view restores the text input and hides all struct widgets.
                Tb_Inputdata.Visible = true;
                Cb_InfoTable.Visible = false;
                TbL_info.Visible = false;
                TbL_struct.Visible = false;
                Bt_ReadStrCon.Visible = false;
            }
            // Built for whichever protocol the chosen load path settled on.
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
            // Cleared so that a later Load on this instance takes the normal path.
            clone = false;
        }
        /// <summary>
        /// Reads the default file, then, unless skip_defaultload is set, rebuilds every combo at
        /// level 6. It also applies the stock and meta checkbox state and the chart options, hides
        /// the input panel and marks the form as loaded.
        /// </summary>
        private void default_load()
        {
            json_read(true, defaultproperty_path, null);
            if (skip_defaultload == false)
            {
                Cb_Reload(6, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
                ChB_inputpanel.Checked = false;
                Pn_input.Visible = false;
                // The width comes off only once, even though default_load, usersettng_load and
                // ChB_check can all reach this step.
                if (!inputPanelWidthRemoved) { this.Width -= Pn_input.Width; inputPanelWidthRemoved = true; }
                load = true;
            }
        } //load default setting, called before user load
        /// <summary>
        /// Repeats default_load's steps for the user file. Because it runs second, its level-6
        /// rebuild uses whatever address the user file left in the fields.
        /// </summary>
        private void usersettng_load()
        {
            json_read(true, property_path, null);
            if (skip_settingload == false)
            {
                Cb_Reload(6, 1, prop_num);
                ChB_StockPro_MetaPro_CheckedChanged(1);
                ChB_check();
                ChB_inputpanel.Checked = false;
                Pn_input.Visible = false;
                if (!inputPanelWidthRemoved) { this.Width -= Pn_input.Width; inputPanelWidthRemoved = true; }
                load = true;
            }
        } //load user setting, called after default load
        /// <summary>
        /// Applies the autoscale and log-scale checkbox states to Chart and shows or hides the
        /// input panel to match ChB_inputpanel.
        /// </summary>
        private void ChB_check()
        {
            if (ChB_autoscale.Checked) { Chart.AutoScale(true); }
            else { Chart.AutoScale(false); }

            if (ChB_logscale.Checked) { Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LogGraph; }
            else { Chart.GraphStyle = FensavanChart.FensavanGraphStyle.NormalGraph; }

            if (ChB_inputpanel.Checked) { Pn_input.Visible = true; }
            else { Pn_input.Visible = false; }

            // Subtracts the panel width once per form, whatever the checkbox state.
            if (!inputPanelWidthRemoved) { this.Width -= Pn_input.Width; inputPanelWidthRemoved = true; }
        } //check all checkboxes in load
        /// <summary>
        /// Builds the address from the top down. Each FensavanUtils list is queried with the
        /// defaults chosen above it, and its first entry becomes both the default and the current
        /// value. Indexing [0] needs every list and the property information array to be non-empty;
        /// an empty one throws out of Load. The combos are filled only after all lists are fetched,
        /// then their texts are set to the defaults.
        /// </summary>
        private void normal_load()
        {
            protocol_list = FensavanUtils.GetProtocolList();
            default_protocol = FensavanUtils.GetDefaultProtocol();
            protocol = default_protocol;
            context_list = FensavanUtils.GetContextList(default_protocol);
            default_context = context_list[0];
            context = context_list[0];
            subsystem_list = FensavanUtils.GetSubSystemList(default_protocol, default_context);
            default_subsystem = subsystem_list[0];
            subsystem = subsystem_list[0];
            server_list = FensavanUtils.GetServerList(default_protocol, default_context, default_subsystem);
            default_server = server_list[0];
            server = server_list[0];
            device_list = FensavanUtils.GetDeviceList(default_protocol, default_context, default_subsystem, default_server, null);
            default_device = device_list[0];
            device = device_list[0];
            property_list = FensavanUtils.GetPropertyList(default_protocol, default_context, default_subsystem, default_server, default_device);
            default_property = property_list[0];
            property = property_list[0];
            datatype_list = FensavanUtils.GetDataTypeList(default_protocol);
            // Replaced three lines below by the property's own data type name.
            default_datatype = datatype_list[0].ToString(); //initial datatype
            prop_info = FensavanUtils.GetPropertyInformation(default_protocol, default_context, default_subsystem, default_server, default_device, default_property);
            default_datasize = prop_info[0].GetCapacity(); //initial datasize
            default_datatype = prop_info[0].GetDataTypeName();
            default_description = prop_info[0].GetDescription();//initail description
            foreach (string list1 in protocol_list)
            {
                Cb_Protocol.Items.Add(list1);
            }
            foreach (string list1 in context_list)
            {
                Cb_Context.Items.Add(list1);
            }
            foreach (string list1 in subsystem_list)
            {
                Cb_Subsystem.Items.Add(list1);
            }
            foreach (string list1 in server_list)
            {
                Cb_Server.Items.Add(list1);
            }
            foreach (string list1 in device_list)
            {
                Cb_Device.Items.Add(list1);
            }
            foreach (string list1 in property_list)
            {
                Cb_Property.Items.Add(list1);
            }
            foreach (DataTypeName list1 in datatype_list)
            {
                Cb_Datatype.Items.Add(list1.GetCanonicalName());
            }
            foreach (DataTypeName list1 in datatype_list)
            {
                Cb_InputDatatype.Items.Add(list1.GetCanonicalName());
            }

            Cb_Protocol.Text = default_protocol;
            Cb_Context.Text = default_context;
            Cb_Subsystem.Text = default_subsystem;
            Cb_Server.Text = default_server;
            Cb_Device.Text = default_device;
            Cb_Property.Text = default_property;
            Cb_Datatype.Text = default_datatype;
            Tb_Datasize.Text = default_datasize.ToString();
            Cb_InputDatatype.Text = default_datatype;
            Tb_Description.Text = default_description;
            // One entry leaves nothing to switch to, so Bt_ChangeProp is disabled; any other count
            // enables it.
            PropertyInformation[] propInfo = FensavanUtils.GetPropertyInformation(default_protocol, default_context, default_subsystem, default_server, default_device, default_property);
            propNumOverloads = propInfo.Length;
            if (propNumOverloads == 1)
            {
                Bt_ChangeProp.Enabled = false;
            }
            else
            {
                Bt_ChangeProp.Enabled = true;
            }
            Init_Drawmode(prop_num);
            Pn_input.Visible = false;
            this.Width -= Pn_input.Width;
        } //normal load setting, called after user load
        #endregion

        #region setters and getters

        /// <summary>
        /// A null or empty name hides both the label and its combo, which lets a protocol with a
        /// shorter browsing hierarchy hide unused levels. Otherwise the label takes the name and
        /// both controls are shown.
        /// </summary>
        private void SetLabelAndCombo(string text, System.Windows.Forms.Label lb, System.Windows.Forms.ComboBox cb)
        {
            if (text == null || text.Length <= 0)
            {
                lb.Visible = false;
                cb.Visible = false;
            }
            else
            {
                lb.Text = text;
                lb.Visible = true;
                cb.Visible = true;
            }
        }
        /// <summary>
        /// Fallback for protocols without a full hierarchy: restores the generic level names, then
        /// reloads from the context level down. The datasize text set here is overwritten at the
        /// end of that reload, which writes the capacity into the same box.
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

            Cb_Reload(5, 0, 0);
        }
        #endregion

        #region transfer

        //called when Cb_Protocol index changed, to set the menu state
        private void SetTransferMenu(string prot)
        {
            // This local array hides the string field of the same name, and that field is not
            // changed here.
            string[] flags = FensavanUtils.GetConnectionFlags(prot);
            // Cleared first so that repeated calls, on every protocol change and key press, do not
            // stack items.
            dataTransferToolStripMenuItem.DropDownItems.Clear();
            
            // Zero or one flag leaves nothing to choose, so the menu is disabled and left empty.
            if (flags.Length<=1)
            {
                dataTransferToolStripMenuItem.Enabled = false;
            }
            else
            {
                // Each flag becomes one item, and the first item starts out checked.
                dataTransferToolStripMenuItem.Enabled = true;
                for (int i = 0; i < flags.Length; i++)
                {
                    // Each new item is wired to dataTransferClickt; the items and their handlers
                    // are dropped by the next Clear.
                    dataTransferToolStripMenuItem.DropDownItems.Add(flags[i]);
                    ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Click += new EventHandler(dataTransferClickt);
                }
                ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[0]).Checked = true;
            }
        }
        #endregion

        #region comboboxes

        /// <summary>
        /// Updates protocol and the transfer menu, relabels the levels from the protocol's browsing
        /// hierarchy, then rebuilds every combo from context down.
        /// </summary>
        private void Cb_Protocol_SelectionChangeCommitted(object sender, EventArgs e)
        {
            protocol = Cb_Protocol.SelectedItem.ToString();
            SetTransferMenu(protocol);
            string[] hierarchy = FensavanUtils.GetBrowsingHierarchy(protocol);
            // Six names are expected: five level labels and the datasize label. A null or shorter
            // list resets to generic labels and returns before the LANRONIA checkboxes are shown or
            // hidden.
            if (hierarchy == null || hierarchy.Length < 6)
            {
                ResetLabelState();
                return;
            } 
            else
            {
                SetLabelAndCombo(hierarchy[0], Lb_Context, Cb_Context); 
                SetLabelAndCombo(hierarchy[1], Lb_Subsystem, Cb_Subsystem); 
                SetLabelAndCombo(hierarchy[2], Lb_Server, Cb_Server); 
                SetLabelAndCombo(hierarchy[3], Lb_Device, Cb_Device); 
                SetLabelAndCombo(hierarchy[4], Lb_Property, Cb_Property); 
                // Here the sixth name labels the datasize field, whereas Cb_Reload's level 6 puts
                // the same entry on the datatype label.
                LB_Datasize.Text = hierarchy[5];
                addressChanged();
            }
            // The stock and meta property checkboxes apply only to LANRONIA.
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

            // Level 5 repopulates context, subsystem, server, device, property and both datatype
            // combos for the new protocol.
            Cb_Reload(5, 0, 0);
            FocusOut(protocol, protocol_list);
        }
        //reload when changing context combobox
        private void Cb_Context_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Cb_Update(2) copies protocol and context from the combos; Cb_Reload(4) then rebuilds
            // subsystem, server, device and property.
            Cb_Update(2);
            Cb_Reload(4, 0, 0);
            FocusOut(context, context_list);
        }
        //reload when changing subsystem combobox
        private void Cb_Subsystem_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Copies protocol through subsystem, then rebuilds server, device and property.
            Cb_Update(3);
            Cb_Reload(3, 0, 0);
            FocusOut(subsystem, subsystem_list);
        }
        //reload when changing server combobox
        private void Cb_Server_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Copies protocol through server, then rebuilds device and property.
            Cb_Update(4);
            Cb_Reload(2, 0, 0);
            FocusOut(server, server_list);
        }
        //upon leaving combobox change the textbox options
        private void Cb_Device_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Copies protocol through device; the freshly fetched property list then decides
            // whether to reload.
            Cb_Update(5);
            string[] propList = FensavanUtils.GetPropertyList(protocol, context, subsystem, server, device);
            // Array != compares references, not contents. The reload is skipped only when
            // GetPropertyList returns the very array already stored in property_list.
            if (property_list != propList)
            {
                // Level 1 rebuilds the property combo only under device query precedence;
                // otherwise it just refreshes the property details.
                Cb_Reload(1, 0, 0);
            }
            FocusOut(device, device_list);
        }
        
        
        //reload upon changing property
        private void Cb_Property_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the other levels, this runs on SelectedIndexChanged, which also fires when
            // code changes the selection, so a selection change made by code also runs this
            // reload.
            property = Cb_Property.Text;
            addressChanged();
            // Level 0 rebuilds the device combo from the property only under property query
            // precedence.
            Cb_Reload(0, 0, 0);
            FocusOut(property, property_list);
        }

        //Reset the combobox
        private void Cb_Reset(ComboBox[] Comboboxarray)
        {
            // Blanks only the text of each combo; its items stay in place.
            foreach (ComboBox cb in Comboboxarray)
            {
                cb.Text = "";
            }
        }

        //update the combobox name
        private void Cb_Update(int param)
        {
            // Each case reads its own level and every level above it, so case 5 refreshes protocol
            // through device. Any other value changes nothing. SelectedItem is read, so typed text
            // that was never selected is not picked up.
            switch (param)
            {
                case 1: protocol = Cb_Protocol.SelectedItem.ToString();
                    break;
                case 2: protocol = Cb_Protocol.SelectedItem.ToString();
                    context = Cb_Context.SelectedItem.ToString();
                    break;
                case 3: protocol = Cb_Protocol.SelectedItem.ToString();
                    context = Cb_Context.SelectedItem.ToString();
                    subsystem = Cb_Subsystem.SelectedItem.ToString();
                    break;
                case 4: protocol = Cb_Protocol.SelectedItem.ToString();
                    context = Cb_Context.SelectedItem.ToString();
                    subsystem = Cb_Subsystem.SelectedItem.ToString();
                    server = Cb_Server.SelectedItem.ToString();
                    break;
                case 5: protocol = Cb_Protocol.SelectedItem.ToString();
                    context = Cb_Context.SelectedItem.ToString();
                    subsystem = Cb_Subsystem.SelectedItem.ToString();
                    server = Cb_Server.SelectedItem.ToString();
                    device = Cb_Device.SelectedItem.ToString();
                    break;
            }
        }
        //re-initialize the combobox
        //param = 0: property CB change
        //param = 1: device CB change
        //param = 2: server CB change
        //param = 3: subsystem CB change
        //param = 4: context CB change
        //param = 5: protocol CB change
        private void Cb_Reload(int param, int p, int k)
        {
            // The displays are cleared before any list changes, so data from the old address does
            // not stay on screen.
            FigClear();

            switch (param)
            {
                case 0:
                    // When the menu option is checked and the address supports property
                    // precedence, the device list is rebuilt for the chosen property.
                    if (propertyQueryPrecedenceToolStripMenuItem.Checked && FensavanUtils.HasPropertyQueryPrecedence(protocol, context, subsystem, server))
                    {
                        Init_CB_Device(property, 0);
                    }
                    break;
                case 1:
                    // When the menu option is checked and the address supports device precedence,
                    // the property list is rebuilt for the chosen device.
                    if (deviceQueryPrecedenceToolStripMenuItem.Checked && FensavanUtils.HasDeviceQueryPrecedence(protocol, context, subsystem, server))
                    {
                        Init_CB_Property(device, 0);
                    }
                    break;

                // Cases 2 to 5 cascade, each adding one level's Init call ahead of the shared
                // ones. For example, case 4 rebuilds subsystem, then server, then device and
                // property, top down so each list is built from the level above.
                case 2:
                    Init_CB_Device_Property(p);
                    break;
                case 3:
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);
                    break;
                case 4:
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);
                    break;
                case 5:
                    Init_CB_Context(p);
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);

                    // GetDataTypeList takes only the protocol, so the datatype combos are
                    // refreshed only at levels 5 and 6.
                    datatype_list = FensavanUtils.GetDataTypeList(protocol);
                    Cb_Datatype.Items.Clear();
                    Cb_InputDatatype.Items.Clear();
                    foreach (DataTypeName list1 in datatype_list)
                    {
                        Cb_Datatype.Items.Add(list1.GetCanonicalName());
                    }
                    foreach (DataTypeName list1 in datatype_list)
                    {
                        Cb_InputDatatype.Items.Add(list1.GetCanonicalName());
                    }
                    break;
                case 6:
                    // Level 6 adds the protocol combo and the level labels, and is the path taken
                    // on load and clone.
                    Init_CB_Protocol(p);
                    string[] strList = FensavanUtils.GetBrowsingHierarchy(protocol);
                    // A null hierarchy and a short one both fall back to the generic names; a full
                    // one uses entries 0 to 5, the last for the datatype label.
                    if (strList == null)
                    {
                        SetLabelAndCombo("Context", Lb_Context, Cb_Context); 
                        SetLabelAndCombo("Subsystem", Lb_Subsystem, Cb_Subsystem); 
                        SetLabelAndCombo("Server", Lb_Server, Cb_Server);
                        SetLabelAndCombo("Device", Lb_Device, Cb_Device);
                        SetLabelAndCombo("Property", Lb_Property, Cb_Property);
                        SetLabelAndCombo("Data Type", Lb_Datatype, Cb_Datatype);
                    }
                    else if (strList.Length < 6)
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
                        SetLabelAndCombo(strList[0], Lb_Context, Cb_Context);
                        SetLabelAndCombo(strList[1], Lb_Subsystem, Cb_Subsystem);
                        SetLabelAndCombo(strList[2], Lb_Server, Cb_Server);
                        SetLabelAndCombo(strList[3], Lb_Device, Cb_Device);
                        SetLabelAndCombo(strList[4], Lb_Property, Cb_Property);
                        SetLabelAndCombo(strList[5], Lb_Datatype, Cb_Datatype);
                    }

                    Init_CB_Context(p);
                    Init_CB_Subsystem(p);
                    Init_CB_Server(p);
                    Init_CB_Device_Property(p);

                    Cb_Datatype.Items.Clear();
                    Cb_InputDatatype.Items.Clear();

                    datatype_list = FensavanUtils.GetDataTypeList(protocol); 
                    foreach (DataTypeName list1 in datatype_list)
                    {
                        Cb_Datatype.Items.Add(list1.GetCanonicalName());
                    }
                    foreach (DataTypeName list1 in datatype_list)
                    {
                        Cb_InputDatatype.Items.Add(list1.GetCanonicalName());
                    }
                    break;
            }

            // Shared tail for every level. k goes to the datasize, description, datatype, input
            // datatype and draw mode initialisers, and p also goes to Init_CB_Datatype.
            Init_TB_Datasize(0, k);//text in datasize
            Init_TB_Description(k);//text in description
            Init_CB_Datatype(k, p);//indexchange in datatype
            // With Keep Input Settings checked, the input datatype selection survives the reload.
            if (!keepInputSettingsToolStripMenuItem.Checked)
            {
                Init_CB_InputDatatype(k);//indexchange in inputdatatype
            }
            Init_Drawmode(k);
            // Fetched again for the address now in the fields, so the overload count matches the
            // rebuilt selection.
            PropertyInformation[] propInfo = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
            propNumOverloads = propInfo.Length;
            if (propNumOverloads == 1)
            {
                Bt_ChangeProp.Enabled = false;
            }
            else
            {
                Bt_ChangeProp.Enabled = true;
            }

            Tb_textbox.Text = ""; //ResetInput

            // update info in linked fensavan components
            this.Rect_A.LinkProtocol = protocol;
            this.Rect_A.LinkContext = context;
            this.Rect_A.LinkSubSystem = subsystem;
            this.Rect_A.LinkServer = server;
            this.Rect_A.LinkDevice = device;
            this.Rect_A.LinkProperty = property;

            // The menu checks follow what the address supports. If both precedences are supported,
            // the property check runs second and wins; if neither is, the menu keeps its previous
            // state.
            if (FensavanUtils.HasDeviceQueryPrecedence(protocol, context, subsystem, server))
            {
                deviceQueryPrecedenceToolStripMenuItem.Checked = true;
                propertyQueryPrecedenceToolStripMenuItem.Checked = false;
            }
            if (FensavanUtils.HasPropertyQueryPrecedence(protocol, context, subsystem, server))
            {
                propertyQueryPrecedenceToolStripMenuItem.Checked = true;
                deviceQueryPrecedenceToolStripMenuItem.Checked = false;
            }
            // Runs after Init_TB_Datasize, so the box ends up holding the capacity of entry 0 of
            // propInfo. An empty propInfo throws here.
            Tb_Datasize.Text = (propInfo[0].GetCapacity()).ToString();
            addressChanged();
        }
        #endregion

        #region leakage
        private void FocusOut(string param, string[] list)
        {
            foreach (string list1 in list)
            {
                if (param == list1)
                {
                    break;
                }
            }
        }
        #endregion

        #region handlers

        private void dataTransferClickt(object sender, EventArgs e)
        {

        }
        //A function that helps to clear display of the chart, both the textbox display and figure display.
        private void FigClear()
        {
            // Called at the start of every Cb_Reload, so each address change empties the chart,
            // text and video areas together.
            Chart.Reset(true);
            Tb_textbox.ResetText();
            Chart.ClearScreen();
            Video.ClearScreen();
        }
        #endregion

        #region keydown handler
        private void Cb_Protocol_KeyDown(object sender, KeyEventArgs e)
        {
            // Rebuilds the menu from the protocol field, not the combo text, so a key press alone
            // never switches the transfer options to another protocol.
            SetTransferMenu(protocol);
        }
        private void Cb_Context_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyDown fires before the key changes the text, so this reads the text as it was
            // before the current keystroke.
            context = Cb_Context.Text;
            // The lower combos are reset once for every entry before the first match. For example,
            // with entries A and B and text B, they are blanked at A and then rebuilt at B by
            // Cb_Reload(4). With no match they all stay blank.
            foreach (string list1 in context_list)
            {
                if (context == list1)
                {
                    Cb_Reload(4, 0, 0);
                    return;
                }
                else
                {
                    Comboboxarray = new ComboBox[4] { Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property };
                    Cb_Reset(Comboboxarray);
                }
            }
        }
        #endregion
    }
}
