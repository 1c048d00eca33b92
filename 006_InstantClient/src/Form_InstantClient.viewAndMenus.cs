using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Fensavan;
using Fensavan.FensavanChart;
using Newtonsoft.Json;

namespace Instant_Client
{
    /// <summary>
    /// Instant Client
    /// </summary>
    public partial class Form_InstantClient : FensavanForm
    {
        /// <summary>
        /// Draw mode
        /// </summary>
        /// <param name="dm">Object</param>
        private void Switch_Drawmode(dynamic dm)
        {
            // The "video" entry is not an FensavanPlotMode value, so it is checked by the combo text
            // before dm is looked at. In video mode dm is ignored.
            if (Cb_Drawmode.SelectedItem.ToString() == "video") {
                Pn_video.Visible = true;
                Pn_textbox.Visible = false;
                Chart.Visible = false;
                return;
            }
            if (dm == FensavanChart.FensavanPlotMode.TEXT) { //TEXT
                Pn_textbox.Visible = true;
                Chart.Visible = false;
                Pn_video.Visible = false;

                // Cached text is re-rendered only when the chart's link still points at the
                // currently selected protocol, context, subsystem, server, device and property.
                // Otherwise data from a different property would be shown.
                if (protocol == Chart.LinkProtocol && context == Chart.LinkContext && subsystem == Chart.LinkSubSystem && server == Chart.LinkServer && device == Chart.LinkDevice && property == Chart.LinkProperty) { //Same setting
                    Create_Data(tempdata);
                }

                return;
            } else { //LINE, POINT, HISTOGRAM, SCATTERPLOT, PIE, POLAR, RADAR
                Pn_textbox.Visible = false;
                Pn_video.Visible = false;
                Chart.Visible = true;

                // The mode is set before the redraw so that the redraw uses the new plot mode.
                Chart.SetDisplayMode(dm);
                Chart.RedrawContent();

                return;
            }
        }

        /// <summary>
        /// Draw mode selection
        /// </summary>
        /// <param name="sender">Show plot mode</param>
        /// <param name="e"></param>
        private void Cb_Drawmode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string s_drawmode = Cb_Drawmode.SelectedItem.ToString();

            // "video" cannot be parsed into FensavanPlotMode, so drawmode keeps its previous chart
            // mode while video is shown. The parse ignores case, so "line" and "LINE" both work.
            if (s_drawmode != "video") {//video else
                drawmode = (FensavanChart.FensavanPlotMode)Enum.Parse(typeof(FensavanChart.FensavanPlotMode), s_drawmode, true);
            }

            Switch_Drawmode(drawmode);
        }

        /// <summary>
        /// Autoscale
        /// </summary>
        /// <param name="sender">Use Autoscale</param>
        /// <param name="e"></param>
        private void ChB_autoscale_CheckedChanged(object sender, EventArgs e)
        {
            if (ChB_autoscale.Checked == true) {
                // The immediate scaling and the update mode are switched together, so the two
                // never disagree.
                Chart.AutoScale(true);
                Chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.Always;
            } else {
                Chart.AutoScale(false);
                Chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.Manual;
            }
        }

        /// <summary>
        /// Log scale
        /// </summary>
        /// <param name="sender">Use Log scale</param>
        /// <param name="e"></param>
        private void ChB_logscale_CheckedChanged(object sender, EventArgs e)
        {
            if (ChB_logscale.Checked == true) {
                Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LOG;
            } else {
                Chart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN;
            }
        }

        /// <summary>
        /// Input panel
        /// </summary>
        /// <param name="sender">Use Input Panel</param>
        /// <param name="e"></param>
        private void ChB_inputpanel_CheckedChanged(object sender, EventArgs e)
        {
            //When the check box becomes True
            if (ChB_inputpanel.Checked == true) {
                // The window grows by exactly the panel width here and shrinks by the same amount
                // below. This keeps the rest of the layout at its size across repeated toggles.
                this.Width = this.Width + Pn_input.Width;
                Pn_input.Visible = true;

            } else { //When the check box becomes False
                Pn_input.Visible = false;
                // Hiding the input panel also turns write access off, so no write stays enabled
                // without a visible input.
                ChB_WriteAccess.Checked = false;
                // The typed input survives hiding the panel only when "keep input settings" is
                // checked.
                if (!keepInputSettingsToolStripMenuItem.Checked) {
                    Tb_Inputdata.Clear(); //Delete text box
                }
                this.Width = this.Width - Pn_input.Width;

                
            }
            ComboBox[] combox = { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property };
            focus_out(combox);

        }


        /// <summary>
        /// RF form
        /// </summary>
        /// <param name="sender">Change window size</param>
        /// <param name="e"></param>
        private void Form_InstantClient_Resize(object sender, EventArgs e)
        {
            /////The interaction when the window size changes
            ComboBox[] combox = { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property };
            focus_out(combox);
        }

        /// <summary>
        /// Save Current Settings
        /// </summary>
        /// <param name="sender">Saving current settings</param>
        /// <param name="e"></param>
        private void SaveSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to save the current settings?", "Confirm Save", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            // The confirmation text is the same as for the default settings. This one writes the
            // current-settings file.
            if (result == System.Windows.Forms.DialogResult.OK) {
                Create_propertyfile();
            }
        }

        /// <summary>
        /// Exit
        /// </summary>
        /// <param name="sender">Program exit</param>
        /// <param name="e"></param>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Export Data
        /// </summary>
        /// <param name="sender">Data save</param>
        /// <param name="e"></param>
        private void ExportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();

            //First time FileName
            sfd.FileName = "newfile.txt";

            //[Save as file type] 
            sfd.Filter = "textfile(*.txt)|*txt;*txt|allfile(*.*)|*.*";
            sfd.FilterIndex = 1;

            //Title bar name
            sfd.Title = "Save";

            //When saving, duplicate files specified
            sfd.OverwritePrompt = true;

            if (sfd.ShowDialog() == DialogResult.OK) {
                Stream Alldata;
                Alldata = sfd.OpenFile();
                if (Alldata != null) {
                    // Each element of the chart's link output is written followed by "\n", one per
                    // line. Closing the writer also closes the file stream.
                    dynamic data = Chart.GetLinkOutput();

                    StreamWriter stream = new StreamWriter(Alldata);

                    foreach (dynamic Savedata in data) {
                        stream.Write(Savedata + "\n");
                    }

                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Always on top(additional)
        /// </summary>
        /// <param name="sender">Show form top</param>
        /// <param name="e"></param>
        private void AlwaysOnTopToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // The cast assumes this handler is wired only to menu items.
            ToolStripMenuItem tsi = (ToolStripMenuItem)sender;
            this.TopMost = tsi.Checked;
        }

        /// <summary>
        /// New
        /// </summary>
        /// <param name="sender">Additional window generation</param>
        /// <param name="e"></param>
        private void NewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This starts a fresh copy of the running executable with no arguments, so it opens
            // with its normal startup state.
            Process.Start(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <param name="sender">Generate additional windows with the current configuration</param>
        /// <param name="e"></param>
        private void CloneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The clone flag is set before Json_save, and json1 is read only after Json_save, so
            // this order must stay. Unlike New, the executable is named by file name rather than
            // by the running assembly's path.
            clone = true;
            Json_save(false, null);
            ProcessStartInfo info = new ProcessStartInfo("Instant Client.exe");
            info.Arguments = json1;
            Process.Start(info);
        }

        /// <summary>
        /// Shown
        /// </summary>
        /// <param name="sender">Processing at the start of the window</param>
        /// <param name="e"></param>
        private void Form_InstantClient_Shown(System.Object sender, System.EventArgs e)
        {

            ////The interaction at the start of the window
            ComboBox[] combox = { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property };
            focus_out(combox);
        }

        /// <summary>
        /// Reload Names
        /// </summary>
        /// <param name="sender">Refresh the list</param>
        /// <param name="e"></param>
        private void ReloadNamesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Protocols are appended to the existing combo items, and the protocol is reset to the
            // default before the other lists reload.
            protocol_list = FensavanUtils.GetProtocolList();
            protocol = default_protocol;
            foreach (var x in protocol_list) {
                Cb_Protocol.Items.Add(x);
            }
            Cb_Protocol.Text = protocol;
            Cb_Reload(5, 0, 0);
        }

        /// <summary>
        /// Show Lines Numbers In Text Mode
        /// </summary>
        /// <param name="sender">Display Show line number</param>
        /// <param name="e"></param>
        private void ShowLinesNumbersInTextModeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = (ToolStripMenuItem)sender;
            Chart.DisplayIndexInTextMode = tsi.Checked;
        }

        /// <summary>
        /// Display mode
        /// </summary>
        /// <param name="sender">Mode switching</param>
        /// <param name="e"></param>
        private void DisplaymodeSet_Click(object sender, EventArgs e)
        {
            // The clicked theme item is set to Indeterminate and the others to Unchecked.
            // ToolStripMenuItem.Checked is true for any state other than Unchecked, so the chain
            // below finds the clicked item.
            var submenu = new[] {darkToolStripMenuItem, whiteToolStripMenuItem, userToolStripMenuItem, user2ToolStripMenuItem};
            foreach (var item in submenu) {
                if (item == sender) {
                    item.CheckState = CheckState.Indeterminate;
                } else{
                    item.CheckState = CheckState.Unchecked;
                }
            }

            // colormode records the chosen theme by name: "Dark", "White", "User1" or "User2".
            if (darkToolStripMenuItem.Checked == true) {
                colormode = "Dark";
                DarkDisplay();

            } else if (whiteToolStripMenuItem.Checked == true) {
                colormode = "White";
                WhiteDisplay();

            } else if (userToolStripMenuItem.Checked == true) {
                colormode = "User1";
                User1Display();

            } else if (user2ToolStripMenuItem.Checked == true) {
                colormode = "User2";
                User2Display();
            }
        }

        /// <summary>
        /// Dark
        /// </summary>
        private void DarkDisplay()
        {
            // Each theme sets its own subset of colours. Anything a theme leaves out, such as the
            // menu item colours in User2, keeps the value from the previously applied theme.
            menuStrip1.BackColor = SystemColors.WindowFrame;
            menuStrip1.ForeColor = Color.WhiteSmoke;
            // Dark and White turn the gradient off. User1 and User2 turn it on with their own
            // start and end colours.
            ColorGradient = false;
            this.BackColor = ColorTranslator.FromHtml("#2b2b2b");                                        //Data, Information, Embedded Object color
            Gb_mode.BackColor = SystemColors.WindowFrame;                                            //plot mode, postfix color
            GB_postfix.BackColor = SystemColors.WindowFrame;
            GB_postfix.ForeColor = Color.WhiteSmoke;

            this.ForeColor = SystemColors.ButtonHighlight;
            Chart.BackColor = Color.DarkGray;
            fileToolStripMenuItem.ForeColor = SystemColors.Control;
            viewToolStripMenuItem.ForeColor = SystemColors.Control;
            TbL_info.BackColor = Color.DarkGray;
            TbL_info.ForeColor = Color.WhiteSmoke;
            TbL_struct.BackColor = Color.DarkGray;
            TbL_struct.ForeColor = Color.WhiteSmoke;

            Bt_ReadStrCon.ForeColor = Color.Black;
        }

        /// <summary>
        /// White
        /// </summary>
        private void WhiteDisplay()
        {
            menuStrip1.BackColor = SystemColors.ControlLight;
            menuStrip1.ForeColor = SystemColors.MenuText;
            ColorGradient = false;
            this.BackColor = ColorTranslator.FromHtml("#f5f5f5");
            Gb_mode.BackColor = ColorTranslator.FromHtml("#f5f5f5");
                                                            //Data, Information, Embedded Object color
            this.ForeColor = SystemColors.MenuText;
            Chart.BackColor = ColorTranslator.FromHtml("#f5f5f5");
            fileToolStripMenuItem.ForeColor = SystemColors.MenuText;
            viewToolStripMenuItem.ForeColor = SystemColors.MenuText;
            TbL_info.BackColor = ColorTranslator.FromHtml("#f5f5f5");
            TbL_info.ForeColor = SystemColors.MenuText;
            TbL_struct.BackColor = ColorTranslator.FromHtml("#f5f5f5");
            TbL_struct.ForeColor = SystemColors.MenuText;

            Bt_ReadStrCon.ForeColor = Color.Black;
            GB_postfix.BackColor = Color.Transparent;
            GB_postfix.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// User1
        /// </summary>
        private void User1Display()
        {
            menuStrip1.BackColor = Color.LightSkyBlue;
            menuStrip1.ForeColor = Color.Black;
            ColorGradient = true;
            ColorGradientStartColor = Color.LightBlue;
            ColorGradientEndColor = Color.LightGray;
            this.BackColor = Color.LightGray;
            Gb_mode.BackColor = Color.LightGray;
            
            this.ForeColor = Color.Black;
            Chart.BackColor = Color.Transparent;
            GB_postfix.BackColor = Color.LightGray;
            TbL_info.BackColor = Color.Transparent;
            TbL_info.ForeColor = SystemColors.ControlText;
            TbL_struct.BackColor = Color.Transparent;
            TbL_struct.ForeColor = SystemColors.ControlText;

            GB_postfix.BackColor = Color.LightGray;
            GB_postfix.ForeColor = SystemColors.ControlText;
            fileToolStripMenuItem.ForeColor = SystemColors.ControlText;
            viewToolStripMenuItem.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// User2
        /// </summary>
        private void User2Display()
        {
            menuStrip1.BackColor = Color.YellowGreen;
            menuStrip1.ForeColor = Color.Black;
            ColorGradient = true;
            ColorGradientStartColor = Color.HotPink;
            ColorGradientEndColor = Color.LightYellow;
            this.BackColor = Color.LightYellow;
            Gb_mode.BackColor = Color.AntiqueWhite;
            
            this.ForeColor = Color.Black;
            Chart.BackColor = Color.Transparent;
            GB_postfix.BackColor = Color.AntiqueWhite;
            TbL_info.BackColor = Color.Transparent;
            TbL_info.ForeColor = SystemColors.ControlText;
            TbL_struct.BackColor = Color.Transparent;
            TbL_struct.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Application Scale
        /// </summary>
        /// <param name="sender">Scale change of all of the window color buttons</param>
        /// <param name="e"></param>
        private void ApplicationScaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult userOption;
            userOption = MessageBox.Show("Change scale.", "Application Scale", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Save Default Settings
        /// </summary>
        /// <param name="sender">Save the default settings, i.e. the values when logging into Instant Client</param>
        /// <param name="e"></param>
        private void DefaultSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to save the current settings?", "Confirm Save", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            // This writes the default-settings file loaded at startup, not the current-settings
            // file.
            if (result == System.Windows.Forms.DialogResult.OK) {
                Create_defaultpropertyfile();
            }
        }

        /// <summary>
        /// None
        /// </summary>
        /// <param name="sender">flush（RFInput）</param>
        /// <param name="e"></param>
        private void Rb_None_CheckedChanged(object sender, EventArgs e)
        {
            postfix = "";
        }
        /// <summary>
        /// Cr
        /// </summary>
        /// <param name="sender">flush（RFInput）</param>
        /// <param name="e"></param>
        private void Rb_Cr_CheckedChanged(object sender, EventArgs e)
        {
            postfix = "\r";
        }
        /// <summary>
        /// Lf
        /// </summary>
        /// <param name="sender">flush（RFInput）</param>
        /// <param name="e"></param>
        private void Rb_Lf_CheckedChanged(object sender, EventArgs e)
        {
            postfix = "\n";
        }
        /// <summary>
        /// Lf/Cr
        /// </summary>
        /// <param name="sender">flush（RFInput）</param>
        /// <param name="e"></param>
        private void Rb_LfCr_CheckedChanged(object sender, EventArgs e)
        {
            postfix = "\r\n";
        }


        /// <summary>
        /// Meta properties
        /// </summary>
        /// <param name="sender">Add Meta Property to Property list</param>
        /// <param name="e"></param>
        private void ChB_MetaPro_CheckedChanged(object sender, EventArgs e)
        {
            // The Meta and Stock check boxes share one rebuild routine, so the list always
            // reflects both boxes together.
            ChB_StockPro_MetaPro_CheckedChanged(0);
        }

        /// <summary>
        ///Stock properties
        /// </summary>
        /// <param name="sender">Add Stock Property to Property list</param>
        /// <param name="e"></param>
        private void ChB_StockPro_CheckedChanged(object sender, EventArgs e)
        {
            ChB_StockPro_MetaPro_CheckedChanged(0);
        }
        /// <summary>
        /// p is passed on to Cb_Reload only when neither box is checked. Both callers pass 0.
        /// </summary>
        private void ChB_StockPro_MetaPro_CheckedChanged(int p)
        {
            needChartDisplayProperties = true;
            // Stock and Meta checked: the list is STOCK entries followed by META entries. For
            // example, 3 stock and 2 meta entries give 5 items, with META at indices 3 and 4.
            if (ChB_StockPro.Checked && ChB_MetaPro.Checked) {

                ////Stock Property
                property_list = FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device);

                ////Meta Property
                int size = property_list.Length;
                // META is queried twice, once for the length and once for the copy. Both calls
                // must return the same count, or CopyTo overruns or leaves null slots.
                Array.Resize(ref property_list, property_list.Length + FensavanUtils.GetPropertyList(protocol, context, "META", server, device).Length);
                FensavanUtils.GetPropertyList(protocol, context, "META", server, device).CopyTo(property_list, size);

                ////Property List
                property = property_list[0];
                Cb_Property.Items.Clear();
                foreach (string s in property_list) {
                    Cb_Property.Items.Add(s);
                }
                Cb_Property.Text = property;
            } else if (ChB_MetaPro.Checked == true && ChB_StockPro.Checked == false) {

                ////Meta Property
                property_list = FensavanUtils.GetPropertyList(protocol, context, "META", server, device);
                if (property_list == null || property_list.Length == 0)
                    property_list = new string[] { "<unavailable>" };

                ////Property List
                property = property_list[0];
                Cb_Property.Items.Clear();
                foreach (string s in property_list) {
                    Cb_Property.Items.Add(s);
                }
                Cb_Property.Text = property;
            } else if (ChB_MetaPro.Checked == false && ChB_StockPro.Checked == true) {

                ////Property
                property_list = FensavanUtils.GetPropertyList(protocol, context, subsystem, server, device);

                ////Stock Property
                int size = property_list.Length;
                Array.Resize(ref property_list, property_list.Length + FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device).Length);
                FensavanUtils.GetPropertyList(protocol, context, "STOCK", server, device).CopyTo(property_list, size);

                ////Property List
                property = property_list[0];
                Cb_Property.Items.Clear();
                foreach (string s in property_list) {
                    Cb_Property.Items.Add(s);
                }
                Cb_Property.Text = property;
            } else {
                // Neither box is checked: the plain property list is reloaded through Cb_Reload.
                Cb_Reload(2, p, 0);
            }
        }

        /// <summary>
        /// Datasize
        /// </summary>
        /// <param name="sender">Read if Datasize is between 2147483647 or 0</param>
        /// <param name="e"></param>
        private void Tb_Datasize_TextChanged(object sender, EventArgs e)
        {
            if (Tb_Datasize.Text != null) {
                try {
                    // Non-digits are stripped, so "1,024" gives 1024 and "-5" gives 5. Empty text
                    // or a value above 2147483647 throws. The exception is swallowed, so datasize
                    // keeps its previous value.
                    string numstr = Regex.Replace(Tb_Datasize.Text, "[^0-9]", "");
                    datasize = Convert.ToInt32(numstr);
                } catch (Exception) {
                }

            }
            // The chart type is refreshed even when parsing failed.
            SingleChartType();
        }

        /// <summary>
        /// Input Data
        /// </summary>
        /// <param name="sender">Open data entry</param>
        /// <param name="e"></param>
        private void Tb_Inputdata_TextChanged(object sender, EventArgs e)
        {
            // While write access is checked, this handler leaves the button caption unchanged.
            if (Tb_Inputdata.Text == "" && !ChB_WriteAccess.Checked) {
                Bt_Read.Text = "Read";
            } else if (Tb_Inputdata.Text != "" && !ChB_WriteAccess.Checked) {
                Bt_Read.Text = "Read With Input";
            }
        }

        /// <summary>
        /// Input Data Type
        /// </summary>
        /// <param name="sender">Open the structure of the table</param>
        /// <param name="e"></param>
        private void Cb_InputDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            //When you select a structure, it displays a table view of the structure


            if (Cb_InputDatatype.SelectedItem.ToString() == "STRUCT" && protocol == "LANRONIA")
            {
                string tableitem = null;
                Tb_Inputdata.Visible = false;
                //Set Table
                Cb_InfoTable.Visible = true;
                TbL_info.Visible = true;
                TbL_struct.Visible = true;
                Bt_ReadStrCon.Visible = true;

                // Only entries whose input type is not "NULL" are listed, with the "STRUCT."
                // prefix removed. For example, "STRUCT.Foo" is listed as "Foo".
                Cb_InfoTable.Items.Clear(); // Reset structure
                for (int i = 0; i < prop_info.Length; i++) {
                    if (prop_info[i].GetInputTypeName() != "NULL") {
                        tableitem = prop_info[i].GetDataTypeName().Replace("STRUCT.", "").Trim();
                        Cb_InfoTable.Items.Add(tableitem);
                    }
                }
                // prop_info must yield at least one listed entry, or Items[0] throws.
                Cb_InfoTable.Text = Cb_InfoTable.Items[0].ToString();

                Init_TbL(Cb_InfoTable.Text);

            }else //Other than the structure
            {
                Tb_Inputdata.Visible = true;
                Cb_InfoTable.Visible = false;
                TbL_info.Visible = false;
                TbL_struct.Visible = false;
                Bt_ReadStrCon.Visible = false;
            }
        }

        /// <summary>
        /// Data type
        /// </summary>
        /// <returns></returns>
        private void setValidDisplay()
        {
            // Every view is hidden first, so exactly one view ends up visible.
            Pn_textbox.Visible = false;
            Pn_video.Visible = false;
            Chart.Visible = false;
            TbL_struct.Visible = false;

            // A missing datatype falls back to TEXT.
            if (datatype == null) {
                datatype = "TEXT";
            }

            //When you select a structure, it displays a table view of the structure
            if (datatype.Equals("STRUCT", StringComparison.CurrentCultureIgnoreCase)) {
                TbL_struct.Visible = true;
                return;
            }

            // Video comes before the plot mode because drawmode still holds the last chart mode
            // while video is selected.
            if (Cb_Drawmode.SelectedItem.ToString() == "video") {
                Pn_video.Visible = true;
                return;
            }

            if (drawmode == FensavanChart.FensavanPlotMode.TEXT) { ////TEXT
                Pn_textbox.Visible = true;
                return;
            } else { ////LINE, POINT, HISTOGRAM, SCATTERPLOT, PIE, POLAR, RADAR
                Chart.Visible = true;
                return;
            }
        }

        /// <summary>
        ///Datatype
        /// </summary>
        /// <param name="sender">Special control for CHANGE</param>
        /// <param name="e"></param>
        private void Cb_Datatype_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The visible view is chosen before the chart type is refreshed for the new datatype.
            datatype = (string)Cb_Datatype.SelectedItem;
            setValidDisplay();
            SingleChartType();
        }
    }
}
