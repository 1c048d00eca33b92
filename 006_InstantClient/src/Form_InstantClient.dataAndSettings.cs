/*
 * Keeps the form's connection and display settings in JSON, renders link updates as text or as a
 * chart, and handles a few menu and control events. json_read fills the form's fields and check
 * states from a settings file or a string, and sets the skip flags when a default or
 * current-settings file is missing or can't be parsed. Json_save builds a param from the same
 * fields and controls, stores the indented JSON in json1, and can write it to a file behind three
 * comment header lines. Chart_fensavanLinkUpdate stores each update in tempdata and temptimestamp,
 * then either formats text through Create_Data or redraws the chart, and times the gap between
 * polled updates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Fensavan;
using Instant_Client.Properties;
using Newtonsoft.Json;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        #region "Drawmode Suggestion"

        /// <summary>
        /// Forces text mode for single scalar values. With datasize 1 and datatype "INT32", the
        /// single-chart-type box is enabled and the draw mode switches to TEXT. With datasize 2,
        /// the box stays disabled and drawmode is left unchanged.
        /// </summary>
        private void SingleChartType()
        {
            Cb_singlecharttype.Enabled = false;
            string[] singleTypes = { "BYTE", "FLOAT", "SINGLE" ,"INT16", "INT32", "INT64", "DOUBLE"};
            // An empty combo keeps the datatype already held in the field.
            if (Cb_Datatype.Text != "")
            {
                datatype = Cb_Datatype.Text;
            }
            // The match is case-sensitive, so "int32" would not enable text mode.
            if (datasize == 1 & Array.IndexOf(singleTypes, datatype) >= 0)
            {
                Cb_singlecharttype.Enabled = true;
                drawmode = FensavanChart.FensavanPlotMode.TEXT;
                Cb_Drawmode.Text = "textbox"; // selected necessarily
                Switch_Drawmode(drawmode);
            }
        }
        #endregion

        /// <summary>
        /// Focuses each combobox in turn and ends on Lb_Context, so every combobox in the array
        /// gains and then loses focus.
        /// </summary>
        private void focus_out(ComboBox[] Comboboxarray)
        {
            foreach (ComboBox cb in Comboboxarray)
            {
                cb.Focus();
            }
            Lb_Context.Focus();

        }

        #region "Json file methods"

        // read Json and set inputs and variables
        private void json_read(bool readFromFile, string path, string jsonArgs)
        {
            // One try covers reading the file, deserializing and every assignment, so any failure
            // goes to the catch below.
            try
            {
                if (readFromFile) // read Json from file
                {
                    if (File.Exists(path))
                        jsonArgs = File.ReadAllText(path);
                    else
                    {
                        // Paths are compared as plain strings, so an equivalent path spelled
                        // differently sets neither skip flag.
                        if (path == defaultproperty_path)
                        {
                            skip_defaultload = true;
                            // if file is not existed in folder, skip this step.
                        }
                        if (path == property_path)
                        {
                            skip_settingload = true;
                            // if file is not existed in folder, skip this step.
                        }
                        // A missing file leaves every field and control unchanged.
                        return;
                    }
                }
                else // read Json from string
                {
                    // Json.NET treats "//" lines as comments, so the first line of jsonArgs is
                    // dropped. The string must therefore begin with a header line before the JSON,
                    // as files written by Json_save do.
                    jsonArgs = "//" + jsonArgs; // the first line acts like a comment
                }
                // Convert Json string to class
                param json = JsonConvert.DeserializeObject<param>(jsonArgs);


                // Store param value into variables
                protocol = json.protocol;
                // Input that holds no JSON value deserializes to null, so reading from json here
                // throws and the catch sets the skip flag.
                context = json.context;
                subsystem = json.subsystem;
                server = json.server;
                device = json.device;
                property = json.property;
                datatype = json.datatype;
                description = json.description;
                datasize = json.datasize;
                datatype_input = json.datatype_input;
                timeout = json.timeout;
                flags = json.flags;
                drawmode = json.drawmode;
                propNumOverloads = json.propsize;
                prop_num = json.prop_num;

                //Set checkStatus
                ChB_StockPro.Checked = json.stockpro_status;
                ChB_MetaPro.Checked = json.metapro_status;
                ChB_WriteAccess.Checked = json.writeaccess;
                ChB_autoscale.Checked = json.autoscale;
                ChB_inputpanel.Checked = json.inputpanel;
                ChB_logscale.Checked = json.logscalse;
                ChB_SDM.Checked = json.suggestdrawmode;
                showSystemToolStripMenuItem.Checked = json.showsystemstamp;
                colormode = json.colormode;

                // Set style
                alwaysOnTopToolStripMenuItem.Checked = json.alwaysontop;
                deviceQueryPrecedenceToolStripMenuItem.Checked = json.DQP;
                propertyQueryPrecedenceToolStripMenuItem.Checked = json.PQP;

                showSystemToolStripMenuItem.Checked = json.showsystemstamp;
                showLinesNumbersInTextModeToolStripMenuItem.Checked = json.showlinenumber;
                keepInputSettingsToolStripMenuItem.Checked = json.keepinput;
                clone = json.clone;
            }
            catch (Exception e)
            {
                // The exception is only printed and not rethrown, so a failed load leaves any
                // fields already assigned in place.
                Console.WriteLine(e);
                // if the file is empty, skip this step
                if (path == defaultproperty_path)
                {
                    skip_defaultload = true;
                }
                if (path == property_path)
                {
                    skip_settingload = true;
                }

            }
        }

        /* Create the default.json file*/
        private void Create_defaultpropertyfile()
        {
            // Writes the form's current state to the default-settings path.
            Json_save(true, defaultproperty_path);
        }

        /// <summary>
        /// Takes a snapshot of the current fields and control states. Field and check-state names
        /// must match those json_read reads back.
        /// </summary>
        private void Json_save(bool WriteTojson, string path)
        {

            param param = new param()
            {
                protocol = protocol,
                context = context,
                subsystem = subsystem,
                server = server,
                device = device,
                property = property,
                datatype = datatype,
                description = description,
                datatype_input = datatype_input,
                timeout = timeout,
                flags = flags,
                datasize = datasize,
                drawmode = drawmode,
                propsize = propNumOverloads,
                prop_num = prop_num,
                autoscale = ChB_autoscale.Checked,
                logscalse = ChB_logscale.Checked,
                suggestdrawmode = ChB_SDM.Checked,
                inputpanel = ChB_inputpanel.Checked,
                stockpro_status = ChB_StockPro.Checked,
                metapro_status = ChB_MetaPro.Checked,
                writeaccess = ChB_WriteAccess.Checked,
                showsystemstamp = showSystemToolStripMenuItem.Checked,
                colormode = colormode,
                PQP = propertyQueryPrecedenceToolStripMenuItem.Checked,
                DQP = deviceQueryPrecedenceToolStripMenuItem.Checked,
                showlinenumber = showLinesNumbersInTextModeToolStripMenuItem.Checked,
                alwaysontop = alwaysOnTopToolStripMenuItem.Checked,
                keepinput = keepInputSettingsToolStripMenuItem.Checked,
                clone = clone

            };
           // Serialize the object as a JSON string, and gernerate JSON file

            json1 = JsonConvert.SerializeObject(param, Formatting.Indented);
            // With WriteTojson false, the method only refreshes json1.
            if (WriteTojson)
            {
                // File.CreateText replaces any existing file at path.
                StreamWriter sw = File.CreateText(path);
                DateTime now = System.DateTime.Now;
                sw.WriteLine("//Instant_Client Client Properties"); //add date and time when creates this file
                sw.WriteLine("//");
                // The stamp shows month, day, time and then year, and like the two lines before
                // it, it is skipped as a comment when the file is read back.
                sw.WriteLine("//" + now.ToString("MM dd HH:mm:ss yyyy"));
                sw.WriteLine(json1);
                sw.Close();
            }
        }
        /* Create the currentsetting.json file*/
        private void Create_propertyfile()
        {
            Json_save(true, property_path);
        }

        #endregion

        private void ToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            ToolStripMenuItem dropdowns = (ToolStripMenuItem)sender;
            // Under the dark theme, an open dropdown is shown in black text.
            if (darkToolStripMenuItem.Checked)
            {
                dropdowns.ForeColor = Color.Black;
            }
        }

        private void ToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem dropdowns = (ToolStripMenuItem)sender;
            if (darkToolStripMenuItem.Checked)
            {
                dropdowns.ForeColor = Color.Black;
            }
        }

        private void ToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripMenuItem dropdowns = (ToolStripMenuItem)sender;
            if (darkToolStripMenuItem.Checked)
            {
                // On closing, the dark theme's Control-colored text is restored.
                dropdowns.ForeColor = System.Drawing.SystemColors.Control;
            }
        }

        /// <summary>
        /// Formats array data as one line per element. With data {1.5, 2}, device_list {"A","B"}
        /// and line numbers on, the result is "( 0 ) A: 1.5" then "( 1 ) B: 2". It returns early
        /// for null data, for IMAGE and for any draw mode other than TEXT.
        /// </summary>
        void Create_Data(object data)
        {
            if (data == null)
                return;
            if (datatype == "IMAGE")
                return;
            if (drawmode != FensavanChart.FensavanPlotMode.TEXT)
                return;

            string DataString = "";
            string Time = "";
            string lineNumber = "";
            DateTime dates = FensavanUtils.GetLocalTimefromUtc(temptimestamp);
            // Clears the textbox before the new text is built.
            FensavanUtils.SetComponentValue(Tb_textbox, "Text", DataString);
            if(showSystemToolStripMenuItem.Checked)
            {
                Time = Chart.GetLink().GetDataTag().ToString();
                Lb_tt.Text = "System stamp : " + Time;
            }
            Lb_Des.Text = protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + dates.ToString("HH:mm:ss.fff");
            // data must be an array, or the cast throws.
            for (int i = 0; i < ((Array)data).Length; i++)
            {
                if (showLinesNumbersInTextModeToolStripMenuItem.Checked)
                {
                    lineNumber = "( " + i.ToString() + " ) ";
                }

                // Device names are used only when device_list has exactly one entry per element.
                // Otherwise each line starts with just ": ".
                if (device_list.Length == ((Array)data).Length)
                    DataString += lineNumber+device_list[i] + ": " + ((Array)data).GetValue(i).ToString() + "\r\n";
                else
                    DataString += lineNumber+": " + ((Array)data).GetValue(i).ToString() + "\r\n";
            }
            FensavanUtils.SetComponentValue(Tb_textbox, "Text", DataString);
            FensavanUtils.SetComponentValue(Lb_Des, "Text", protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + dates.ToString("HH:mm:ss.fff")); //information about acoplink
        }


        /// <summary>
        /// Runs for each chart link update. It keeps the latest data and timestamp, which
        /// Create_Data reads through temptimestamp.
        /// </summary>
        private void Chart_fensavanLinkUpdate(object sender, Link lnk)
        {
            tempdata = lnk.GetOutputDataObject();
            temptimestamp = lnk.GetTimeStamp();

            // STRUCT data in TEXT mode goes to the chart branch instead of the textbox.
            object b = ((drawmode == FensavanChart.FensavanPlotMode.TEXT) && (datatype != "STRUCT"));
            if (Convert.ToBoolean(b))
            {
                Create_Data(tempdata);
            }
            else
            {
                Chart.ClearScreen();
                // The chart draws linkOutData, not the tempdata just read from lnk.
                Chart.Draw(linkOutData);
            }
            // The stopwatch restarts after each update, so the delta is the time between two
            // updates: 0.25 s shows as "Δ0.250s".
            if (polling == true)
            {
                sw.Stop();
                SL_timer.Text = "Δ" + sw.Elapsed.ToString("s\\.fff") + "s";
                Chart_Caption(lnk.GetTimeStamp(), lnk.GetDataTag());

                sw.Reset();
                sw.Start();
            }
        }

        /// <summary>
        /// Fills the info table from the first struct element. "{\n a: 1\n b: 2\n}\n" becomes
        /// "a:1\nb:2\n", which splits into "a:1", "b:2" and "", and the table receives "1" and "2".
        /// </summary>
        private void Bt_ReadStrCon_Click(object sender, EventArgs e)
        {
            int Index;
            string SubstringInfo = null;

            // set up filter syntax to falsh info in the infomation table.
            string[] words = ((Array)structOutData).GetValue(0).ToString().Replace(" ", "").Replace("{\n", "").Replace("}\n", "").Split('\n');
            // The loop reads NumberRows+1 entries, so words needs at least that many.
            for (int i = 0; i < TbL_info.NumberRows+1; i++)
            {
                Index = words[i].IndexOf(":");
                // A line without a colon gives Index -1, and the whole line is used.
                SubstringInfo = words[i].Substring(Index + 1, words[i].Length - Index - 1);
                TbL_info.SetTableInput(i, SubstringInfo);
            }
        }

        private void QueryPrecedenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two checks run in sequence, so the clicked item ends up checked whatever its
            // prior state.
            if (((ToolStripMenuItem)sender).Checked == true)
                ((ToolStripMenuItem)sender).Checked = false;
            if (((ToolStripMenuItem)sender).Checked == false)
                ((ToolStripMenuItem)sender).Checked = true;

            // Only one of the two precedence items stays checked.
            if ((ToolStripMenuItem)sender == deviceQueryPrecedenceToolStripMenuItem)
                propertyQueryPrecedenceToolStripMenuItem.Checked = false;
            if ((ToolStripMenuItem)sender == propertyQueryPrecedenceToolStripMenuItem)
                deviceQueryPrecedenceToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// Updates the video caption and, when enabled, the system stamp taken from the video
        /// link's data tag.
        /// </summary>
        private void fensavanVideo_fensavanLinkUpdate(object sender, Link lnk)
        {
            temptimestamp = lnk.GetTimeStamp();
            DateTime dates = FensavanUtils.GetLocalTimefromUtc(temptimestamp);
            string Time = "";

            FensavanUtils.SetComponentValue(Lb_videotext, "Text", protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + dates.ToString("HH:mm:ss.fff"));
            if (showSystemToolStripMenuItem.Checked)
            {
                Time = Video.GetLink().GetDataTag().ToString();
                FensavanUtils.SetComponentValue(Lb_tv, "Text", "System stamp : " + Time);
            }
        }

        private void Cb_Property_SelectionChangeCommitted(object sender, EventArgs e)
        {
            property = (string)Cb_Property.SelectedItem;
            // The new property is stored first, so addressChanged and the reload see it.
            addressChanged();
            Cb_Reload(0, 0, 0); // Refersh Comboboxarray and get device_list
            FocusOut(property, property_list); // Modify the GUI, which will be decided by the property_list

        }

        private void ChB_TTT_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox switches the mouse tooltip between Y-axis values and none.
            Chart.AutoMouseMoveToolTip = ChB_TTT.Checked ? FensavanChart.FensavanAutoMouseMoveToolTip.YAXIS : FensavanChart.FensavanAutoMouseMoveToolTip.NONE;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer's components are disposed here, and only on an explicit dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
