using System;
using Fensavan;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        private void contextSelected()
        {
            // Set the context values on the form
            context = Cb_Context.Text = Cb_Context.SelectedItem.ToString();
            Cb_Reload(AddrHierarchy.context, 0, 0);
            focus_out();
        }
        private void Cb_Context_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void Cb_Device_TextChanged(object sender, EventArgs e)
        {
            device = Cb_Device.Text;
        }

        // FENSAVAN: function called when a property is selected in the form
        private void Cb_Property_TextChanged(object sender, EventArgs e)
        {
            property = Cb_Property.Text;
        }

        private void Bt_Info_Click(object sender, EventArgs e)
        {
            String path = "/" + Cb_Context.Text + "/" + Cb_Server.Text + "/" + Cb_Device.Text;
            String info = Fensavan.FensavanUtils.GetConnectionInformation(protocol, path);
            if (info == null) info = "<unavailable>";
            Pn_textbox.Visible = true;
            Pn_video.Visible = false;
            Chart.Visible = false;
            TbL_struct.Visible = false;
            Tb_textbox.Text = info;
        }

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The controls, their layout, the menus and the event wiring. Properties are set before
        /// the events are wired, so nothing here runs a handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cloneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveSettingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultSettingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataTransferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.alwaysOnTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.reloadNamesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.pinInputPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.keepInputSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.promptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.showSystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.showLinesNumbersInTextModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.applicationScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.propertyQueryPrecedenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceQueryPrecedenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.darkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.whiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.user2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fensavanStatusBar1 = new Fensavan.FensavanStatusBar();
            this.SL_timer = new System.Windows.Forms.ToolStripStatusLabel();
            this.Gb_LinkProperties = new Fensavan.FensavanGroupBox();
            this.Tp_Linktable1 = new System.Windows.Forms.TableLayoutPanel();
            this.Lb_Protocol = new System.Windows.Forms.Label();
            this.Cb_Protocol = new System.Windows.Forms.ComboBox();
            this.Bt_Reload1 = new System.Windows.Forms.Button();
            this.Lb_Context = new System.Windows.Forms.Label();
            this.Cb_Context = new System.Windows.Forms.ComboBox();
            this.Bt_Reload2 = new System.Windows.Forms.Button();
            this.Lb_Subsystem = new System.Windows.Forms.Label();
            this.Cb_Subsystem = new System.Windows.Forms.ComboBox();
            this.Lb_Server = new System.Windows.Forms.Label();
            this.Cb_Server = new System.Windows.Forms.ComboBox();
            this.Bt_Reload3 = new System.Windows.Forms.Button();
            this.Lb_Device = new System.Windows.Forms.Label();
            this.Cb_Device = new System.Windows.Forms.ComboBox();
            this.Bt_Reload4 = new System.Windows.Forms.Button();
            this.Lb_Property = new System.Windows.Forms.Label();
            this.Cb_Property = new System.Windows.Forms.ComboBox();
            this.Bt_Reload5 = new System.Windows.Forms.Button();
            this.Lb_StockPro = new System.Windows.Forms.Label();
            this.ChB_StockPro = new System.Windows.Forms.CheckBox();
            this.Lb_MetaPro = new System.Windows.Forms.Label();
            this.ChB_MetaPro = new System.Windows.Forms.CheckBox();
            this.Tp_Linktable2 = new System.Windows.Forms.TableLayoutPanel();
            this.Lb_Datatype = new System.Windows.Forms.Label();
            this.Cb_Datatype = new System.Windows.Forms.ComboBox();
            this.Bt_ChangeProp = new System.Windows.Forms.Button();
            this.LB_Datasize = new System.Windows.Forms.Label();
            this.Tb_Datasize = new System.Windows.Forms.TextBox();
            this.Lb_Timeout = new System.Windows.Forms.Label();
            this.Tb_Timeout = new System.Windows.Forms.TextBox();
            this.Lb_Description = new System.Windows.Forms.Label();
            this.Tb_Description = new System.Windows.Forms.RichTextBox();
            this.Gb_mode = new Fensavan.FensavanGroupBox();
            this.Lb_Drawmode = new System.Windows.Forms.Label();
            this.Cb_Drawmode = new System.Windows.Forms.ComboBox();
            this.Cb_singlecharttype = new System.Windows.Forms.ComboBox();
            this.ChB_SDM = new System.Windows.Forms.CheckBox();
            this.ChB_autoscale = new System.Windows.Forms.CheckBox();
            this.ChB_logscale = new System.Windows.Forms.CheckBox();
            this.ChB_TTT = new System.Windows.Forms.CheckBox();
            this.ChB_switchXY = new System.Windows.Forms.CheckBox();
            this.ChB_inputpanel = new System.Windows.Forms.CheckBox();
            this.Rect_A = new Fensavan.FensavanRectangle();
            this.Bt_Info = new System.Windows.Forms.Button();
            this.Bt_Read = new System.Windows.Forms.Button();
            this.Bt_Poll = new System.Windows.Forms.Button();
            this.Pn_input = new System.Windows.Forms.Panel();
            this.ChB_WriteAccess = new System.Windows.Forms.CheckBox();
            this.Lb_Inputdatatype = new System.Windows.Forms.Label();
            this.Cb_InputDatatype = new System.Windows.Forms.ComboBox();
            this.Tb_Inputdata = new System.Windows.Forms.TextBox();
            this.Lbl_InputTag = new System.Windows.Forms.Label();
            this.TbL_info = new Fensavan.FensavanTable();
            this.Bt_ReadStrCon = new System.Windows.Forms.Button();
            this.fensavanLine1 = new Fensavan.FensavanLine();
            this.GB_postfix = new System.Windows.Forms.GroupBox();
            this.Rb_None = new System.Windows.Forms.RadioButton();
            this.Rb_Cr = new System.Windows.Forms.RadioButton();
            this.Rb_Lf = new System.Windows.Forms.RadioButton();
            this.Rb_LfCr = new System.Windows.Forms.RadioButton();
            this.Pn_viewer = new System.Windows.Forms.Panel();
            this.Pn_chart = new System.Windows.Forms.Panel();
            this.Chart = new Fensavan.FensavanChart();
            this.Pn_textbox = new System.Windows.Forms.Panel();
            this.Lb_Des = new System.Windows.Forms.Label();
            this.Tb_textbox = new System.Windows.Forms.TextBox();
            this.Lb_tt = new System.Windows.Forms.Label();
            this.Pn_video = new System.Windows.Forms.Panel();
            this.Lb_videotext = new System.Windows.Forms.Label();
            this.Video = new Fensavan.FensavanVideo();
            this.Lb_tv = new System.Windows.Forms.Label();
            this.TbL_struct = new Fensavan.FensavanTable();
            this.fensavanLink1 = new Fensavan.FensavanComponent(this.components);
            this.menuStrip1.SuspendLayout();
            this.Gb_LinkProperties.SuspendLayout();
            this.Tp_Linktable1.SuspendLayout();
            this.Tp_Linktable2.SuspendLayout();
            this.Gb_mode.SuspendLayout();
            this.Pn_input.SuspendLayout();
            this.GB_postfix.SuspendLayout();
            this.Pn_viewer.SuspendLayout();
            this.Pn_chart.SuspendLayout();
            this.Pn_textbox.SuspendLayout();
            this.Pn_video.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Size = new System.Drawing.Size(1140, 24);
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.cloneToolStripMenuItem,
            this.toolStripSeparator1,
            this.exportDataToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveSettingToolStripMenuItem,
            this.defaultSettingToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.ToolStripMenuItem_DropDownOpening);
            this.fileToolStripMenuItem.DropDownOpened += new System.EventHandler(this.ToolStripMenuItem_DropDownOpened);
            this.fileToolStripMenuItem.DropDownClosed += new System.EventHandler(this.ToolStripMenuItem_DropDownClosed);
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.NewToolStripMenuItem_Click);
            this.cloneToolStripMenuItem.Text = "Clone";
            this.cloneToolStripMenuItem.Click += new System.EventHandler(this.CloneToolStripMenuItem_Click);
            this.exportDataToolStripMenuItem.Text = "Export Data";
            this.exportDataToolStripMenuItem.Click += new System.EventHandler(this.ExportDataToolStripMenuItem_Click);
            this.saveSettingToolStripMenuItem.Text = "Save Setting";
            this.saveSettingToolStripMenuItem.Click += new System.EventHandler(this.SaveSettingToolStripMenuItem_Click);
            this.defaultSettingToolStripMenuItem.Text = "Default Setting";
            this.defaultSettingToolStripMenuItem.Click += new System.EventHandler(this.DefaultSettingToolStripMenuItem_Click);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            //
            // optionsToolStripMenuItem
            //
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataTransferToolStripMenuItem,
            this.toolStripSeparator10,
            this.alwaysOnTopToolStripMenuItem,
            this.toolStripSeparator8,
            this.reloadNamesToolStripMenuItem,
            this.toolStripSeparator7,
            this.pinInputPanelToolStripMenuItem,
            this.keepInputSettingsToolStripMenuItem,
            this.promptToolStripMenuItem,
            this.toolStripSeparator6,
            this.showSystemToolStripMenuItem,
            this.toolStripSeparator5,
            this.showLinesNumbersInTextModeToolStripMenuItem,
            this.toolStripSeparator4,
            this.applicationScaleToolStripMenuItem,
            this.toolStripMenuItem1});
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.ToolStripMenuItem_DropDownOpening);
            this.optionsToolStripMenuItem.DropDownOpened += new System.EventHandler(this.ToolStripMenuItem_DropDownOpened);
            this.optionsToolStripMenuItem.DropDownClosed += new System.EventHandler(this.ToolStripMenuItem_DropDownClosed);
            this.dataTransferToolStripMenuItem.Text = "Data Transfer";
            this.alwaysOnTopToolStripMenuItem.CheckOnClick = true;
            this.alwaysOnTopToolStripMenuItem.Text = "Always On Top";
            this.alwaysOnTopToolStripMenuItem.CheckedChanged += new System.EventHandler(this.AlwaysOnTopToolStripMenuItem_CheckedChanged);
            this.reloadNamesToolStripMenuItem.Text = "Reload Names";
            this.reloadNamesToolStripMenuItem.Click += new System.EventHandler(this.ReloadNamesToolStripMenuItem_Click);
            this.pinInputPanelToolStripMenuItem.CheckOnClick = true;
            this.pinInputPanelToolStripMenuItem.Text = "Pin Input Panel";
            this.keepInputSettingsToolStripMenuItem.CheckOnClick = true;
            this.keepInputSettingsToolStripMenuItem.Text = "Keep Input Settings";
            this.promptToolStripMenuItem.Text = "Prompt";
            this.showSystemToolStripMenuItem.CheckOnClick = true;
            this.showSystemToolStripMenuItem.Text = "Show System Stamp";
            this.showLinesNumbersInTextModeToolStripMenuItem.CheckOnClick = true;
            this.showLinesNumbersInTextModeToolStripMenuItem.Text = "Show Line Numbers in Text Mode";
            this.showLinesNumbersInTextModeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.ShowLinesNumbersInTextModeToolStripMenuItem_CheckedChanged);
            this.applicationScaleToolStripMenuItem.Text = "Application Scale";
            this.applicationScaleToolStripMenuItem.Click += new System.EventHandler(this.ApplicationScaleToolStripMenuItem_Click);
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertyQueryPrecedenceToolStripMenuItem,
            this.deviceQueryPrecedenceToolStripMenuItem});
            this.toolStripMenuItem1.Text = "Property/Device Query Precedence";
            this.propertyQueryPrecedenceToolStripMenuItem.Text = "Property Query Precedence";
            this.propertyQueryPrecedenceToolStripMenuItem.Click += new System.EventHandler(this.QueryPrecedenceToolStripMenuItem_Click);
            this.deviceQueryPrecedenceToolStripMenuItem.Text = "Device Query Precedence";
            this.deviceQueryPrecedenceToolStripMenuItem.Click += new System.EventHandler(this.QueryPrecedenceToolStripMenuItem_Click);
            //
            // viewToolStripMenuItem
            //
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayModeToolStripMenuItem});
            this.viewToolStripMenuItem.Text = "View";
            this.viewToolStripMenuItem.DropDownOpening += new System.EventHandler(this.ToolStripMenuItem_DropDownOpening);
            this.viewToolStripMenuItem.DropDownOpened += new System.EventHandler(this.ToolStripMenuItem_DropDownOpened);
            this.viewToolStripMenuItem.DropDownClosed += new System.EventHandler(this.ToolStripMenuItem_DropDownClosed);
            this.displayModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.darkToolStripMenuItem,
            this.whiteToolStripMenuItem,
            this.userToolStripMenuItem,
            this.user2ToolStripMenuItem});
            this.displayModeToolStripMenuItem.Text = "Display Mode";
            this.darkToolStripMenuItem.Text = "Dark";
            this.darkToolStripMenuItem.Click += new System.EventHandler(this.DisplaymodeSet_Click);
            this.whiteToolStripMenuItem.Text = "White";
            this.whiteToolStripMenuItem.Click += new System.EventHandler(this.DisplaymodeSet_Click);
            this.userToolStripMenuItem.Text = "User1";
            this.userToolStripMenuItem.Click += new System.EventHandler(this.DisplaymodeSet_Click);
            this.user2ToolStripMenuItem.Text = "User2";
            this.user2ToolStripMenuItem.Click += new System.EventHandler(this.DisplaymodeSet_Click);
            //
            // helpToolStripMenuItem
            //
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.toolStripSeparator9,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Text = "Help";
            this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler(this.ToolStripMenuItem_DropDownOpening);
            this.helpToolStripMenuItem.DropDownOpened += new System.EventHandler(this.ToolStripMenuItem_DropDownOpened);
            this.helpToolStripMenuItem.DropDownClosed += new System.EventHandler(this.ToolStripMenuItem_DropDownClosed);
            this.helpToolStripMenuItem1.Text = "Help";
            this.aboutToolStripMenuItem.Text = "About";
            //
            // fensavanStatusBar1
            //
            this.SL_timer.Text = "Last request:";
            this.fensavanStatusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.fensavanStatusBar1.Items.Add(this.SL_timer);
            //
            // Gb_LinkProperties: the address (Tp_Linktable1) and the property details (Tp_Linktable2)
            //
            this.Gb_LinkProperties.Controls.Add(this.Tp_Linktable2);
            this.Gb_LinkProperties.Controls.Add(this.Tp_Linktable1);
            this.Gb_LinkProperties.Dock = System.Windows.Forms.DockStyle.Left;
            this.Gb_LinkProperties.Size = new System.Drawing.Size(330, 500);
            this.Gb_LinkProperties.Text = "Link Properties";
            //
            // Tp_Linktable1
            //
            this.Tp_Linktable1.ColumnCount = 3;
            this.Tp_Linktable1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.Tp_Linktable1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Tp_Linktable1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.Tp_Linktable1.RowCount = 8;
            for (int i = 0; i < 8; i++)
                this.Tp_Linktable1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.Tp_Linktable1.Controls.Add(this.Lb_Protocol, 0, 0);
            this.Tp_Linktable1.Controls.Add(this.Cb_Protocol, 1, 0);
            this.Tp_Linktable1.Controls.Add(this.Bt_Reload1, 2, 0);
            this.Tp_Linktable1.Controls.Add(this.Lb_Context, 0, 1);
            this.Tp_Linktable1.Controls.Add(this.Cb_Context, 1, 1);
            this.Tp_Linktable1.Controls.Add(this.Bt_Reload2, 2, 1);
            this.Tp_Linktable1.Controls.Add(this.Lb_Subsystem, 0, 2);
            this.Tp_Linktable1.Controls.Add(this.Cb_Subsystem, 1, 2);
            this.Tp_Linktable1.Controls.Add(this.Lb_Server, 0, 3);
            this.Tp_Linktable1.Controls.Add(this.Cb_Server, 1, 3);
            this.Tp_Linktable1.Controls.Add(this.Bt_Reload3, 2, 3);
            this.Tp_Linktable1.Controls.Add(this.Lb_Device, 0, 4);
            this.Tp_Linktable1.Controls.Add(this.Cb_Device, 1, 4);
            this.Tp_Linktable1.Controls.Add(this.Bt_Reload4, 2, 4);
            this.Tp_Linktable1.Controls.Add(this.Lb_Property, 0, 5);
            this.Tp_Linktable1.Controls.Add(this.Cb_Property, 1, 5);
            this.Tp_Linktable1.Controls.Add(this.Bt_Reload5, 2, 5);
            this.Tp_Linktable1.Controls.Add(this.Lb_StockPro, 0, 6);
            this.Tp_Linktable1.Controls.Add(this.ChB_StockPro, 1, 6);
            this.Tp_Linktable1.Controls.Add(this.Lb_MetaPro, 0, 7);
            this.Tp_Linktable1.Controls.Add(this.ChB_MetaPro, 1, 7);
            this.Tp_Linktable1.Location = new System.Drawing.Point(3, 18);
            this.Tp_Linktable1.Size = new System.Drawing.Size(324, 244);
            this.Lb_Protocol.Text = "Protocol";
            this.Lb_Context.Text = "Context";
            this.Lb_Subsystem.Text = "Subsystem";
            this.Lb_Server.Text = "Server";
            this.Lb_Device.Text = "Device";
            this.Lb_Property.Text = "Property";
            this.Lb_StockPro.Text = "Stock Prop.";
            this.Lb_MetaPro.Text = "Meta Prop.";
            foreach (System.Windows.Forms.Label lb in new System.Windows.Forms.Label[] { this.Lb_Protocol, this.Lb_Context, this.Lb_Subsystem, this.Lb_Server, this.Lb_Device, this.Lb_Property, this.Lb_StockPro, this.Lb_MetaPro })
            {
                lb.Dock = System.Windows.Forms.DockStyle.Fill;
                lb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
            foreach (System.Windows.Forms.ComboBox cb in new System.Windows.Forms.ComboBox[] { this.Cb_Protocol, this.Cb_Context, this.Cb_Subsystem, this.Cb_Server, this.Cb_Device, this.Cb_Property })
                cb.Dock = System.Windows.Forms.DockStyle.Fill;
            foreach (System.Windows.Forms.Button bt in new System.Windows.Forms.Button[] { this.Bt_Reload1, this.Bt_Reload2, this.Bt_Reload3, this.Bt_Reload4, this.Bt_Reload5 })
            {
                bt.Dock = System.Windows.Forms.DockStyle.Fill;
                bt.Text = "\u21bb";
            }
            this.Cb_Protocol.SelectionChangeCommitted += new System.EventHandler(this.Cb_Protocol_SelectionChangeCommitted);
            this.Cb_Protocol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cb_Protocol_KeyDown);
            this.Cb_Context.SelectionChangeCommitted += new System.EventHandler(this.Cb_Context_SelectionChangeCommitted);
            this.Cb_Context.SelectedIndexChanged += new System.EventHandler(this.Cb_Context_SelectedIndexChanged);
            this.Cb_Context.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Cb_Context_KeyPress);
            this.Cb_Subsystem.SelectionChangeCommitted += new System.EventHandler(this.Cb_Subsystem_SelectionChangeCommitted);
            this.Cb_Subsystem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cb_Subsystem_KeyDown);
            this.Cb_Server.SelectionChangeCommitted += new System.EventHandler(this.Cb_Server_SelectionChangeCommitted);
            this.Cb_Server.SelectedIndexChanged += new System.EventHandler(this.Cb_Server_SelectedIndexChanged);
            this.Cb_Server.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Cb_Server_KeyPress);
            this.Cb_Device.SelectionChangeCommitted += new System.EventHandler(this.Cb_Device_SelectionChangeCommitted);
            this.Cb_Device.SelectedIndexChanged += new System.EventHandler(this.Cb_Device_SelectedIndexChanged);
            this.Cb_Device.TextChanged += new System.EventHandler(this.Cb_Device_TextChanged);
            this.Cb_Device.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cb_Device_KeyDown);
            this.Cb_Device.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Cb_Device_KeyPress);
            this.Cb_Property.SelectionChangeCommitted += new System.EventHandler(this.Cb_Property_SelectionChangeCommitted);
            this.Cb_Property.SelectedIndexChanged += new System.EventHandler(this.Cb_Property_SelectedIndexChanged);
            this.Cb_Property.TextChanged += new System.EventHandler(this.Cb_Property_TextChanged);
            this.Cb_Property.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Cb_Property_KeyPress);
            this.Bt_Reload1.Click += new System.EventHandler(this.Bt_Reload1_Click);
            this.Bt_Reload2.Click += new System.EventHandler(this.Bt_Reload2_Click);
            this.Bt_Reload3.Click += new System.EventHandler(this.Bt_Reload3_Click);
            this.Bt_Reload4.Click += new System.EventHandler(this.Bt_Reload4_Click);
            this.Bt_Reload5.Click += new System.EventHandler(this.Bt_Reload5_Click);
            this.ChB_StockPro.CheckedChanged += new System.EventHandler(this.ChB_StockPro_CheckedChanged);
            this.ChB_MetaPro.CheckedChanged += new System.EventHandler(this.ChB_MetaPro_CheckedChanged);
            //
            // Tp_Linktable2
            //
            this.Tp_Linktable2.ColumnCount = 3;
            this.Tp_Linktable2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.Tp_Linktable2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Tp_Linktable2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.Tp_Linktable2.RowCount = 5;
            for (int i = 0; i < 4; i++)
                this.Tp_Linktable2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.Tp_Linktable2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.Tp_Linktable2.Controls.Add(this.Lb_Datatype, 0, 0);
            this.Tp_Linktable2.Controls.Add(this.Cb_Datatype, 1, 0);
            this.Tp_Linktable2.Controls.Add(this.Bt_ChangeProp, 2, 0);
            this.Tp_Linktable2.Controls.Add(this.LB_Datasize, 0, 1);
            this.Tp_Linktable2.Controls.Add(this.Tb_Datasize, 1, 1);
            this.Tp_Linktable2.Controls.Add(this.Lb_Timeout, 0, 2);
            this.Tp_Linktable2.Controls.Add(this.Tb_Timeout, 1, 2);
            this.Tp_Linktable2.Controls.Add(this.Lb_Description, 0, 3);
            this.Tp_Linktable2.Controls.Add(this.Tb_Description, 0, 4);
            this.Tp_Linktable2.SetColumnSpan(this.Tb_Description, 3);
            this.Tp_Linktable2.Location = new System.Drawing.Point(3, 264);
            this.Tp_Linktable2.Size = new System.Drawing.Size(324, 244);
            this.Lb_Datatype.Text = "Data Type";
            this.LB_Datasize.Text = "Data Size";
            this.Lb_Timeout.Text = "Timeout";
            this.Lb_Description.Text = "Description";
            foreach (System.Windows.Forms.Label lb in new System.Windows.Forms.Label[] { this.Lb_Datatype, this.LB_Datasize, this.Lb_Timeout, this.Lb_Description })
            {
                lb.Dock = System.Windows.Forms.DockStyle.Fill;
                lb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
            this.Cb_Datatype.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Cb_Datatype.SelectionChangeCommitted += new System.EventHandler(this.Cb_Datatype_SelectionChangeCommitted);
            this.Bt_ChangeProp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Bt_ChangeProp.Enabled = false;
            this.Bt_ChangeProp.Text = "\u21c4";
            this.Bt_ChangeProp.Click += new System.EventHandler(this.Bt_ChangeProp_Click);
            this.Tb_Datasize.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tb_Datasize.TextChanged += new System.EventHandler(this.Tb_Datasize_TextChanged);
            this.Tb_Timeout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tb_Timeout.Text = "1000";
            this.Tb_Description.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tb_Description.ReadOnly = true;
            //
            // Gb_mode: display mode, chart options and the request buttons
            //
            this.Gb_mode.Controls.Add(this.Lb_Drawmode);
            this.Gb_mode.Controls.Add(this.Cb_Drawmode);
            this.Gb_mode.Controls.Add(this.Cb_singlecharttype);
            this.Gb_mode.Controls.Add(this.ChB_SDM);
            this.Gb_mode.Controls.Add(this.ChB_autoscale);
            this.Gb_mode.Controls.Add(this.ChB_logscale);
            this.Gb_mode.Controls.Add(this.ChB_TTT);
            this.Gb_mode.Controls.Add(this.ChB_switchXY);
            this.Gb_mode.Controls.Add(this.ChB_inputpanel);
            this.Gb_mode.Controls.Add(this.Rect_A);
            this.Gb_mode.Controls.Add(this.Bt_Info);
            this.Gb_mode.Controls.Add(this.Bt_Read);
            this.Gb_mode.Controls.Add(this.Bt_Poll);
            this.Gb_mode.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Gb_mode.Size = new System.Drawing.Size(880, 88);
            this.Gb_mode.Text = "Mode";
            this.Lb_Drawmode.Location = new System.Drawing.Point(10, 22);
            this.Lb_Drawmode.Size = new System.Drawing.Size(75, 21);
            this.Lb_Drawmode.Text = "Draw Mode";
            this.Lb_Drawmode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Cb_Drawmode.Items.AddRange(new object[] {
            "polyline", "barline", "histogram", "dots", "histogram_rastering", "rectangle", "circle", "textbox",
            "polyline_dots", "barline_dots", "histogram_dots", "histogram_rastering_dots", "barline_histo",
            "barline_histo_dots", "polyline_cross", "annotation", "status", "ganttplot", "barline_bit", "video"});
            this.Cb_Drawmode.Location = new System.Drawing.Point(88, 22);
            this.Cb_Drawmode.Size = new System.Drawing.Size(170, 21);
            this.Cb_Drawmode.SelectedIndex = 0;
            this.Cb_Drawmode.SelectionChangeCommitted += new System.EventHandler(this.Cb_Drawmode_SelectionChangeCommitted);
            this.Cb_singlecharttype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Cb_singlecharttype.Items.AddRange(new object[] { "decimal", "binary", "hex", "time" });
            this.Cb_singlecharttype.Location = new System.Drawing.Point(266, 22);
            this.Cb_singlecharttype.Size = new System.Drawing.Size(90, 21);
            this.Cb_singlecharttype.SelectedIndex = 0;
            this.Cb_singlecharttype.Enabled = false;
            this.ChB_SDM.Location = new System.Drawing.Point(366, 22);
            this.ChB_SDM.Size = new System.Drawing.Size(150, 21);
            this.ChB_SDM.Text = "Suggest Draw Mode";
            this.ChB_autoscale.Location = new System.Drawing.Point(520, 22);
            this.ChB_autoscale.Size = new System.Drawing.Size(90, 21);
            this.ChB_autoscale.Text = "Autoscale";
            this.ChB_autoscale.CheckedChanged += new System.EventHandler(this.ChB_autoscale_CheckedChanged);
            this.ChB_logscale.Location = new System.Drawing.Point(614, 22);
            this.ChB_logscale.Size = new System.Drawing.Size(70, 21);
            this.ChB_logscale.Text = "Log Y";
            this.ChB_logscale.CheckedChanged += new System.EventHandler(this.ChB_logscale_CheckedChanged);
            this.ChB_TTT.Location = new System.Drawing.Point(688, 22);
            this.ChB_TTT.Size = new System.Drawing.Size(80, 21);
            this.ChB_TTT.Text = "Tooltip";
            this.ChB_TTT.CheckedChanged += new System.EventHandler(this.ChB_TTT_CheckedChanged);
            this.ChB_switchXY.Location = new System.Drawing.Point(772, 22);
            this.ChB_switchXY.Size = new System.Drawing.Size(90, 21);
            this.ChB_switchXY.Text = "Swap X/Y";
            this.ChB_switchXY.CheckedChanged += new System.EventHandler(this.ChB_switchXY_CheckedChanged);
            this.ChB_inputpanel.Location = new System.Drawing.Point(10, 54);
            this.ChB_inputpanel.Size = new System.Drawing.Size(100, 24);
            this.ChB_inputpanel.Text = "Input Panel";
            this.ChB_inputpanel.CheckedChanged += new System.EventHandler(this.ChB_inputpanel_CheckedChanged);
            this.Rect_A.Location = new System.Drawing.Point(116, 54);
            this.Rect_A.Size = new System.Drawing.Size(24, 24);
            this.Bt_Info.Location = new System.Drawing.Point(150, 52);
            this.Bt_Info.Size = new System.Drawing.Size(70, 28);
            this.Bt_Info.Text = "Info";
            this.Bt_Info.Click += new System.EventHandler(this.Bt_Info_Click);
            this.Bt_Read.Location = new System.Drawing.Point(230, 52);
            this.Bt_Read.Size = new System.Drawing.Size(130, 28);
            this.Bt_Read.Text = "Read";
            this.Bt_Read.Click += new System.EventHandler(this.Bt_Read_Click);
            this.Bt_Poll.Location = new System.Drawing.Point(370, 52);
            this.Bt_Poll.Size = new System.Drawing.Size(100, 28);
            this.Bt_Poll.Text = "Poll";
            this.Bt_Poll.Click += new System.EventHandler(this.Bt_Poll_Click);
            //
            // Pn_input: write access, input type and data, the struct input table and the postfix
            //
            this.Pn_input.Controls.Add(this.ChB_WriteAccess);
            this.Pn_input.Controls.Add(this.Lb_Inputdatatype);
            this.Pn_input.Controls.Add(this.Cb_InputDatatype);
            this.Pn_input.Controls.Add(this.Lbl_InputTag);
            this.Pn_input.Controls.Add(this.TbL_info);
            this.Pn_input.Controls.Add(this.Tb_Inputdata);
            this.Pn_input.Controls.Add(this.Bt_ReadStrCon);
            this.Pn_input.Controls.Add(this.fensavanLine1);
            this.Pn_input.Controls.Add(this.GB_postfix);
            this.Pn_input.Dock = System.Windows.Forms.DockStyle.Right;
            this.Pn_input.Size = new System.Drawing.Size(260, 500);
            this.Pn_input.Visible = false;
            this.ChB_WriteAccess.Location = new System.Drawing.Point(10, 8);
            this.ChB_WriteAccess.Size = new System.Drawing.Size(160, 24);
            this.ChB_WriteAccess.Text = "Write Access";
            // Mono raises no CheckStateChanged for a two-state check box; CheckedChanged marks the same change.
            this.ChB_WriteAccess.CheckedChanged += new System.EventHandler(this.ChB_WriteAccess_CheckStateChanged);
            this.Lb_Inputdatatype.Location = new System.Drawing.Point(10, 38);
            this.Lb_Inputdatatype.Size = new System.Drawing.Size(75, 21);
            this.Lb_Inputdatatype.Text = "Input Type";
            this.Lb_Inputdatatype.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.Cb_InputDatatype.Location = new System.Drawing.Point(88, 38);
            this.Cb_InputDatatype.Size = new System.Drawing.Size(162, 21);
            this.Cb_InputDatatype.SelectedIndexChanged += new System.EventHandler(this.Cb_InputDatatype_SelectedIndexChanged);
            this.Tb_Inputdata.Location = new System.Drawing.Point(10, 68);
            this.Tb_Inputdata.Multiline = true;
            this.Tb_Inputdata.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Tb_Inputdata.Size = new System.Drawing.Size(240, 270);
            this.Tb_Inputdata.TextChanged += new System.EventHandler(this.Tb_Inputdata_TextChanged);
            this.Lbl_InputTag.Location = new System.Drawing.Point(10, 68);
            this.Lbl_InputTag.Size = new System.Drawing.Size(240, 20);
            this.Lbl_InputTag.Visible = false;
            this.TbL_info.Location = new System.Drawing.Point(10, 90);
            this.TbL_info.Size = new System.Drawing.Size(240, 248);
            this.TbL_info.ShowDescriptionColumn = false;
            this.TbL_info.ShowInputColumn = true;
            this.TbL_info.Visible = false;
            this.Bt_ReadStrCon.Location = new System.Drawing.Point(10, 344);
            this.Bt_ReadStrCon.Size = new System.Drawing.Size(240, 26);
            this.Bt_ReadStrCon.Text = "Copy Read Values";
            this.Bt_ReadStrCon.Visible = false;
            this.Bt_ReadStrCon.Click += new System.EventHandler(this.Bt_ReadStrCon_Click);
            this.fensavanLine1.Location = new System.Drawing.Point(10, 376);
            this.fensavanLine1.Size = new System.Drawing.Size(240, 6);
            this.GB_postfix.Controls.Add(this.Rb_None);
            this.GB_postfix.Controls.Add(this.Rb_Cr);
            this.GB_postfix.Controls.Add(this.Rb_Lf);
            this.GB_postfix.Controls.Add(this.Rb_LfCr);
            this.GB_postfix.Location = new System.Drawing.Point(10, 388);
            this.GB_postfix.Size = new System.Drawing.Size(240, 76);
            this.GB_postfix.Text = "Postfix";
            this.Rb_None.Checked = true;
            this.Rb_None.Location = new System.Drawing.Point(10, 18);
            this.Rb_None.Size = new System.Drawing.Size(100, 24);
            this.Rb_None.Text = "None";
            this.Rb_None.CheckedChanged += new System.EventHandler(this.Rb_None_CheckedChanged);
            this.Rb_Cr.Location = new System.Drawing.Point(120, 18);
            this.Rb_Cr.Size = new System.Drawing.Size(100, 24);
            this.Rb_Cr.Text = "Cr";
            this.Rb_Cr.CheckedChanged += new System.EventHandler(this.Rb_Cr_CheckedChanged);
            this.Rb_Lf.Location = new System.Drawing.Point(10, 44);
            this.Rb_Lf.Size = new System.Drawing.Size(100, 24);
            this.Rb_Lf.Text = "Lf";
            this.Rb_Lf.CheckedChanged += new System.EventHandler(this.Rb_Lf_CheckedChanged);
            this.Rb_LfCr.Location = new System.Drawing.Point(120, 44);
            this.Rb_LfCr.Size = new System.Drawing.Size(100, 24);
            this.Rb_LfCr.Text = "LfCr";
            this.Rb_LfCr.CheckedChanged += new System.EventHandler(this.Rb_LfCr_CheckedChanged);
            //
            // Pn_viewer / Pn_chart: one of the chart, the text, the video and the struct table shows
            //
            this.Pn_viewer.Controls.Add(this.Pn_chart);
            this.Pn_viewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pn_viewer.Padding = new System.Windows.Forms.Padding(4);
            this.Pn_chart.Controls.Add(this.TbL_struct);
            this.Pn_chart.Controls.Add(this.Pn_video);
            this.Pn_chart.Controls.Add(this.Pn_textbox);
            this.Pn_chart.Controls.Add(this.Chart);
            this.Pn_chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Chart.fensavanLinkUpdate += new Fensavan.FensavanComponent.fensavanUpdate(this.Chart_fensavanLinkUpdate);
            this.Pn_textbox.Controls.Add(this.Tb_textbox);
            this.Pn_textbox.Controls.Add(this.Lb_Des);
            this.Pn_textbox.Controls.Add(this.Lb_tt);
            this.Pn_textbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pn_textbox.Visible = false;
            this.Lb_Des.Dock = System.Windows.Forms.DockStyle.Top;
            this.Lb_Des.Size = new System.Drawing.Size(500, 20);
            this.Tb_textbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tb_textbox.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9F);
            this.Tb_textbox.Multiline = true;
            this.Tb_textbox.ReadOnly = true;
            this.Tb_textbox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Tb_textbox.WordWrap = false;
            this.Lb_tt.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Lb_tt.Size = new System.Drawing.Size(500, 20);
            this.Pn_video.Controls.Add(this.Video);
            this.Pn_video.Controls.Add(this.Lb_videotext);
            this.Pn_video.Controls.Add(this.Lb_tv);
            this.Pn_video.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pn_video.Visible = false;
            this.Lb_videotext.Dock = System.Windows.Forms.DockStyle.Top;
            this.Lb_videotext.Size = new System.Drawing.Size(500, 20);
            this.Video.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Video.fensavanLinkUpdate += new Fensavan.FensavanComponent.fensavanUpdate(this.fensavanVideo_fensavanLinkUpdate);
            this.Lb_tv.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Lb_tv.Size = new System.Drawing.Size(500, 20);
            this.TbL_struct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TbL_struct.ShowDescriptionColumn = false;
            this.TbL_struct.NumberColumns = 2;
            this.TbL_struct.Visible = false;
            //
            // Form_InstantClient: the docked parts are added from the centre outwards; the hidden
            // input panel adds its width to the form when it is shown
            //
            this.ClientSize = new System.Drawing.Size(880, 640);
            this.Controls.Add(this.Pn_viewer);
            this.Controls.Add(this.Gb_LinkProperties);
            this.Controls.Add(this.Gb_mode);
            this.Controls.Add(this.Pn_input);
            this.Controls.Add(this.fensavanStatusBar1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Text = "Instant Client";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.Tp_Linktable1.ResumeLayout(false);
            this.Tp_Linktable2.ResumeLayout(false);
            this.Gb_LinkProperties.ResumeLayout(false);
            this.Gb_mode.ResumeLayout(false);
            this.GB_postfix.ResumeLayout(false);
            this.Pn_input.ResumeLayout(false);
            this.Pn_input.PerformLayout();
            this.Pn_textbox.ResumeLayout(false);
            this.Pn_textbox.PerformLayout();
            this.Pn_video.ResumeLayout(false);
            this.Pn_chart.ResumeLayout(false);
            this.Pn_viewer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            this.Load += new System.EventHandler(this.Form_InstantClient_Load);
            this.Shown += new System.EventHandler(this.Form_InstantClient_Shown);
            this.Resize += new System.EventHandler(this.Form_InstantClient_Resize);
        }

        #endregion

        #region controls
        private System.ComponentModel.IContainer components;
        private Fensavan.FensavanStatusBar fensavanStatusBar1;
        private System.Windows.Forms.ToolStripStatusLabel SL_timer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem defaultSettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataTransferToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alwaysOnTopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reloadNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pinInputPanelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem keepInputSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem promptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showSystemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showLinesNumbersInTextModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applicationScaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem propertyQueryPrecedenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceQueryPrecedenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem darkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem whiteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem user2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private Fensavan.FensavanGroupBox Gb_LinkProperties;
        private System.Windows.Forms.TableLayoutPanel Tp_Linktable1;
        private System.Windows.Forms.TableLayoutPanel Tp_Linktable2;
        private System.Windows.Forms.Label Lb_Protocol;
        private System.Windows.Forms.Label Lb_Context;
        private System.Windows.Forms.Label Lb_Subsystem;
        private System.Windows.Forms.Label Lb_Server;
        private System.Windows.Forms.Label Lb_Device;
        private System.Windows.Forms.Label Lb_Property;
        private System.Windows.Forms.ComboBox Cb_Protocol;
        private System.Windows.Forms.ComboBox Cb_Context;
        private System.Windows.Forms.ComboBox Cb_Subsystem;
        private System.Windows.Forms.ComboBox Cb_Server;
        private System.Windows.Forms.ComboBox Cb_Device;
        private System.Windows.Forms.ComboBox Cb_Property;
        private System.Windows.Forms.Button Bt_Reload1;
        private System.Windows.Forms.Button Bt_Reload2;
        private System.Windows.Forms.Button Bt_Reload3;
        private System.Windows.Forms.Button Bt_Reload4;
        private System.Windows.Forms.Button Bt_Reload5;
        private System.Windows.Forms.Label Lb_StockPro;
        private System.Windows.Forms.CheckBox ChB_StockPro;
        private System.Windows.Forms.Label Lb_MetaPro;
        private System.Windows.Forms.CheckBox ChB_MetaPro;
        private System.Windows.Forms.Label Lb_Datatype;
        private System.Windows.Forms.ComboBox Cb_Datatype;
        private System.Windows.Forms.Button Bt_ChangeProp;
        private System.Windows.Forms.Label LB_Datasize;
        private System.Windows.Forms.TextBox Tb_Datasize;
        private System.Windows.Forms.Label Lb_Timeout;
        private System.Windows.Forms.TextBox Tb_Timeout;
        private System.Windows.Forms.Label Lb_Description;
        private System.Windows.Forms.RichTextBox Tb_Description;
        private Fensavan.FensavanGroupBox Gb_mode;
        private System.Windows.Forms.Label Lb_Drawmode;
        private System.Windows.Forms.ComboBox Cb_Drawmode;
        private System.Windows.Forms.ComboBox Cb_singlecharttype;
        private System.Windows.Forms.CheckBox ChB_SDM;
        private System.Windows.Forms.CheckBox ChB_autoscale;
        private System.Windows.Forms.CheckBox ChB_logscale;
        private System.Windows.Forms.CheckBox ChB_TTT;
        private System.Windows.Forms.CheckBox ChB_switchXY;
        private System.Windows.Forms.CheckBox ChB_inputpanel;
        private Fensavan.FensavanRectangle Rect_A;
        private System.Windows.Forms.Button Bt_Info;
        private System.Windows.Forms.Button Bt_Read;
        private System.Windows.Forms.Button Bt_Poll;
        private System.Windows.Forms.Panel Pn_input;
        private System.Windows.Forms.CheckBox ChB_WriteAccess;
        private System.Windows.Forms.Label Lb_Inputdatatype;
        private System.Windows.Forms.ComboBox Cb_InputDatatype;
        private System.Windows.Forms.TextBox Tb_Inputdata;
        private System.Windows.Forms.Label Lbl_InputTag;
        private Fensavan.FensavanTable TbL_info;
        private System.Windows.Forms.Button Bt_ReadStrCon;
        private Fensavan.FensavanLine fensavanLine1;
        private System.Windows.Forms.GroupBox GB_postfix;
        private System.Windows.Forms.RadioButton Rb_None;
        private System.Windows.Forms.RadioButton Rb_Cr;
        private System.Windows.Forms.RadioButton Rb_Lf;
        private System.Windows.Forms.RadioButton Rb_LfCr;
        private System.Windows.Forms.Panel Pn_viewer;
        private System.Windows.Forms.Panel Pn_chart;
        private Fensavan.FensavanChart Chart;
        private System.Windows.Forms.Panel Pn_textbox;
        private System.Windows.Forms.Label Lb_Des;
        private System.Windows.Forms.TextBox Tb_textbox;
        private System.Windows.Forms.Label Lb_tt;
        private System.Windows.Forms.Panel Pn_video;
        private System.Windows.Forms.Label Lb_videotext;
        private Fensavan.FensavanVideo Video;
        private System.Windows.Forms.Label Lb_tv;
        private Fensavan.FensavanTable TbL_struct;
        private Fensavan.FensavanComponent fensavanLink1;
        #endregion
    }
}
