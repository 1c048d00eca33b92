/*
 * Turns the form's controls into settings and display state, and turns received link data into
 * text or chart output. Combo and text box handlers update the shared fields (datatype, datasize,
 * drawmode and the address parts), and setValidDisplay and SingleChartType then choose which panel
 * is visible. json_read and Json_save move the same set of fields and check boxes between the form
 * and an indented JSON text that starts with "//" comment lines. Link update handlers store each
 * update's data and timestamp in tempdata and temptimestamp, then send it to Create_Data for text
 * mode or to the chart for other modes.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Fensavan;
using System.Text.RegularExpressions;
using System.Resources;
using Newtonsoft.Json;
using static Fensavan.FensavanUtils;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        private void Tb_Datasize_TextChanged(object sender, EventArgs e)
        {
            if (Tb_Datasize.Text != null)
            {
                try
                {
                    // Every non-digit is dropped; text with no digits at all throws, and the empty
                    // catch leaves datasize at its last value.
                    string num = System.Text.RegularExpressions.Regex.Replace(Tb_Datasize.Text, "[^0-9]", "");
                    datasize = Convert.ToInt32(num);
                }
                catch (Exception)
                {
                }

            }

            // Runs whether or not the parse succeeded, so the chart-type state is refreshed on
            // every edit.
            SingleChartType();
        }

        private void Tb_Inputdata_TextChanged(object sender, EventArgs e)
        {

            // The button label changes only while write access is off; with write access on, it
            // keeps whatever label it had.
            if (Tb_Inputdata.Text == "" && !ChB_WriteAccess.Checked)
            {
                Bt_Read.Text = "Read";
            }


            else if (Tb_Inputdata.Text != "" && !ChB_WriteAccess.Checked)
            {
                Bt_Read.Text = "Read With Input";
            }
        }

        /// <summary>
        /// When value is true, shows the struct input widgets and looks for the first prop_info
        /// entry whose input type name matches the input datatype combo (case-insensitive). The
        /// match's data type name, with "STRUCT." removed and trimmed (e.g. "STRUCT.abc " gives
        /// "abc"), becomes the label, and its channel names fill TbL_info. With no match, the label
        /// and table keep their previous contents.
        /// </summary>
        private void dislayInputStuctTable(bool value)
        {

            if (value)
            {

                string structString = null;
                Tb_Inputdata.Visible = false;
                Lbl_InputTag.Visible = true;
                TbL_info.Visible = true;
                TbL_struct.Visible = true;
                Bt_ReadStrCon.Visible = true;

                int inputStructIndex = -1;
                for (int i = 0; i < prop_info.Length; i++)
                {
                    if (prop_info[i].GetInputTypeName() != "NULL")
                    {
                        structString = prop_info[i].GetDataTypeName().Replace("STRUCT.", "").Trim();
                        if (Cb_InputDatatype.Text.Equals(prop_info[i].GetInputTypeName(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            Lbl_InputTag.Text = structString;
                            inputStructIndex = i;
                            break;
                        }
                    }
                }
                if (inputStructIndex >= 0)
                {
                    Init_StructTbL(TbL_info, prop_info[inputStructIndex].GetChannelNames());
                }

            }
            else
            {
                Tb_Inputdata.Visible = true;
                Lbl_InputTag.Visible = false;
                TbL_info.Visible = false;
                TbL_struct.Visible = false;
                Bt_ReadStrCon.Visible = false;
            }
        }


        private void Cb_InputDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The prefix test is case-sensitive, so only upper-case "STRUCT…" items switch to the
            // struct table.
            dislayInputStuctTable(Cb_InputDatatype.Text.StartsWith("STRUCT"));
        }


        /// <summary>
        /// Hides all four display areas and then shows exactly one. A STRUCT datatype (any case)
        /// shows the struct table and returns before the draw mode is consulted. Otherwise the
        /// "video" combo entry takes precedence over the drawmode field, textbox mode shows the
        /// text panel, and every other mode shows the chart.
        /// </summary>
        private void setValidDisplay()
        {
            Pn_textbox.Visible = false;
            Pn_video.Visible = false;
            Chart.Visible = false;
            TbL_struct.Visible = false;

            // A null or empty datatype is stored as "TEXT", so the comparisons below never run on
            // null.
            if (datatype == null || datatype.Equals(""))
                datatype = "TEXT";

            if (datatype.Equals("STRUCT", StringComparison.CurrentCultureIgnoreCase))
            {
                TbL_struct.Visible = true;
                return;
            }

            if (Cb_Drawmode.SelectedItem.ToString() == "video")
            {
                Pn_video.Visible = true;

            }

            else
            {
                if (drawmode == FensavanChart.FensavanPlotMode.textbox)
                {
                    Pn_textbox.Visible = true;

                }
                else
                {
                    Chart.Visible = true;

                }
                 
            }
        }



        private void Cb_Datatype_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SingleChartType, called next, may overwrite datatype again from Cb_Datatype.Text.
            datatype = (string)Cb_Datatype.SelectedItem;
            setValidDisplay();
            SingleChartType();
        }

        /// <summary>
        /// Enables the single-chart-type combo only for datatypes listed in primitiveTypes. For
        /// those it forces textbox mode, in both the field and the combo, and selects the first
        /// format if none is chosen, so Items must not be empty. For any other datatype the combo
        /// stays disabled and drawmode is left unchanged.
        /// </summary>
        private void SingleChartType()
        {
            Cb_singlecharttype.Enabled = false;
            if (!Cb_Datatype.Text.Equals(""))
            {
                datatype = Cb_Datatype.Text;
            }

            if (Array.Exists(primitiveTypes, x => x.Equals(datatype)))
            {
                Cb_singlecharttype.Enabled = true;
                drawmode = FensavanChart.FensavanPlotMode.textbox;
                Cb_Drawmode.Text = "textbox";
                Switch_Drawmode(drawmode);

                if (Cb_singlecharttype.Text.Length == 0)
                {
                    Cb_singlecharttype.Text = Cb_singlecharttype.Items[0].ToString();
                }
            }
        }

        /// <summary>
        /// Focuses each browseable combo in turn and then Lb_Context, so focus always ends on
        /// Lb_Context.
        /// </summary>
        private void focus_out()
        {

            foreach (ComboBox cb in browseables)
            {
                cb.Focus();
            }

            Lb_Context.Focus();

        }

        /// <summary>
        /// Loads settings either from the file at path or from jsonArgs. A missing file or any
        /// exception sets the skip flag that matches path (default or user properties). Fields
        /// assigned before an exception keep their new values.
        /// </summary>
        private void json_read(bool readFromFile, string path, string jsonArgs)
        {
            try
            {
                if (readFromFile)
                {
                    if (File.Exists(path))
                    {
                        jsonArgs = File.ReadAllText(path);
                    }
                    else 
                    {
                        if (path == defaultproperty_path)
                        {
                            skip_defaultload = true;
                        }

                        if (path == property_path)
                        {
                            skip_settingload = true;
                        }

                        // Returns before deserializing, so every field keeps its current value
                        // when the file is absent.
                        return;
                    }

                }
                else
                {
                    // Json.NET reads "//" as the start of a line comment, so the first line of the
                    // passed text is skipped, the same way the header lines of a saved file are
                    // skipped.
                    jsonArgs = "//" + jsonArgs;
                }
                // A JSON that deserializes to null makes the next line throw, which the catch
                // below handles like a parse failure.
                param json = JsonConvert.DeserializeObject<param>(jsonArgs);

                protocol = json.protocol;
                context = json.context;
                subsystem = json.subsystem;
                server = json.server;
                device = json.device;
                property = json.property;
                // The reload reads the address back from the combos before it fills the property list.
                Cb_Property.Text = property;
                datatype = json.datatype;
                description = json.description;
                datasize = json.datasize;
                datatype_input = json.datatype_input;
                timeout = json.timeout;
                flags = json.flags;
                drawmode = json.drawmode;
                propNumOverloads = json.propsize;
                prop_num = json.prop_num;

                ChB_StockPro.Checked = json.stockpro_status;
                ChB_MetaPro.Checked = json.metapro_status;
                ChB_WriteAccess.Checked = json.writeaccess;
                ChB_autoscale.Checked = json.autoscale;
                ChB_inputpanel.Checked = json.inputpanel;
                ChB_logscale.Checked = json.logscalse;
                ChB_SDM.Checked = json.suggestdrawmode;
                showSystemToolStripMenuItem.Checked = json.showsystemstamp;
                colormode = json.colormode;
                alwaysOnTopToolStripMenuItem.Checked = json.alwaysontop;
                deviceQueryPrecedenceToolStripMenuItem.Checked = json.DQP;
                propertyQueryPrecedenceToolStripMenuItem.Checked = json.PQP;
                showLinesNumbersInTextModeToolStripMenuItem.Checked = json.showlinenumber;
                keepInputSettingsToolStripMenuItem.Checked = json.keepinput;
                clone = json.clone;
            }

            catch (Exception e)
            {
                Console.WriteLine(e);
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


        private void Create_defaultpropertyfile()
        {
            Json_save(true,defaultproperty_path);
         }

        /// <summary>
        /// Packs the current fields and menu/check box states into a param object: the same set
        /// that json_read restores, so a save followed by a load round-trips. json1 is refreshed
        /// even when WriteTojson is false, so a caller can get the JSON text without writing a
        /// file.
        /// </summary>
        private void Json_save(bool WriteTojson, string path)
        {
            
            param p = new param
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

            json1 = JsonConvert.SerializeObject(p, Formatting.Indented);

            if (WriteTojson)
            {
                // CreateText replaces any existing file. This local sw hides the stopwatch field
                // sw inside this block.
                System.IO.StreamWriter sw = System.IO.File.CreateText(path);
                DateTime dateTime = DateTime.Now;
                sw.WriteLine("//Instant_Client Client Properties");
                sw.WriteLine("//");
                // The header lines start with "//" so Json.NET treats them as comments when
                // json_read loads the file.
                sw.WriteLine("//" + dateTime.ToString("MM dd HH:mm:ss yyyy"));
                sw.WriteLine(json1);
                sw.Close();
            }
           
        }

     
        private void Create_propertyfile()
        {
            Json_save(true,property_path);
         }




        /// <summary>
        /// In dark mode, the menu header text turns black while its dropdown is opening or open.
        /// DropDownClosed restores SystemColors.Control.
        /// </summary>
        private void ToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;

            if (darkToolStripMenuItem.Checked)
            {
                mi.ForeColor = Color.Black;
            }
        }

        private void ToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {

            ToolStripMenuItem mi = (ToolStripMenuItem)sender;

            if (darkToolStripMenuItem.Checked)
            {
                mi.ForeColor = Color.Black;
            }
        }
        private void ToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;

            if (darkToolStripMenuItem.Checked)
            {
                mi.ForeColor = SystemColors.Control;
            }
        }



        /// <summary>
        /// Text that does not parse as an int, such as "3.5" or "3000000000", is returned
        /// unchanged. Integers are formatted by the chosen single chart type: index 1 gives binary
        /// (10 gives "1010", -1 gives 32 ones), index 2 gives upper-case hex (10 gives "A"), and
        /// index 3 gives local time from a UTC value. Index 0, -1 or any other index gives plain
        /// decimal.
        /// </summary>
        private string formattedData(object data)

        {
            int i;
            if (!int.TryParse(data.ToString(), out i))
            {
                return data.ToString();
            }

            switch (Cb_singlecharttype.SelectedIndex)
            {
                case 0:
                default:
                    return i.ToString();
                case 1:
                    return Convert.ToString(i, 2);
                case 2:
                    return i.ToString("X");
                case 3:
                    return Fensavan.FensavanUtils.GetLocalTimefromUtc(i).ToString();

            }
        }


        /// <summary>
        /// Create Data for textbox / textlabel /image
        /// </summary>
        /// <param name="data"></param>
        /// <param name="names"></param>
        private void Create_Data(object data, string[] names)

        {
            // Does nothing for null data or outside textbox mode.
            if (data == null)
                return;

            if (drawmode != FensavanChart.FensavanPlotMode.textbox)
                return;

            string final_string = "";
            string chan_string = "";
            string sys_stamp_string = "";
            // Reads temptimestamp, so callers set it before calling this.
            DateTime dt = Fensavan.FensavanUtils.GetLocalTimefromUtc(temptimestamp);

            if (showSystemToolStripMenuItem.Checked)
            {
                // A Read's stamp is fensavanLink1's: the chart has a link only while polling.
                sys_stamp_string = (Chart.GetLink() == null ? fensavanLink1.GetDataTag() : Chart.GetLink().GetDataTag()).ToString();
                Fensavan.FensavanUtils.SetComponentValue(Lb_tt, "Text", "System stamp : " + sys_stamp_string);

            }


            // IMAGE data is reduced to its first element (or the value itself) as text and split
            // on CR and LF characters. Empty entries are removed, so a CRLF pair gives no blank
            // lines, and each text line is shown as one array entry.
            if (datatype == "IMAGE" )
            {
                data =  ( data is Array ? (data as Array).GetValue(0) : data ).ToString().Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                 
            }

                
            if (!(data is Array))
            {
                final_string = formattedData(data);
            }

            else
            {
                // Builds one line per element. For data {1,2} with names {"a","b"} and line
                // numbers on, the text is "( 0 ) a: 1", then "( 1 ) b: 2". Names are used only
                // when their count equals the data length; otherwise each line starts with ": ".
                for (int i = 0; i < (data as Array).Length; i++)
                {

                    if (showLinesNumbersInTextModeToolStripMenuItem.Checked)
                    {

                        chan_string = "( " + i.ToString() + " ) ";

                    }
                 

                    if ((names != null) && (names.Length == (data as Array).Length))
                    {
                        final_string = final_string +chan_string + names[i]+": "+ formattedData((data as Array).GetValue(i)) + Environment.NewLine;
                      
                    }
                    else
                    {
                        final_string = final_string + chan_string + ": "+ formattedData((data as Array).GetValue(i)) + Environment.NewLine;

                    }


                }
            }
           
            Fensavan.FensavanUtils.SetComponentValue(Tb_textbox,"Text", final_string);
            // The caption shows protocol/context/server/device, then the property and the local
            // time of temptimestamp to milliseconds; subsystem is not part of it.
            Fensavan.FensavanUtils.SetComponentValue(Lb_Des, "Text",protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + dt.ToString("HH:mm:ss.fff"));
        }

        /// <summary>
        /// True for exactly six plot modes: the four histogram variants and the two barline
        /// histogram variants.
        /// </summary>
        private bool isHistogram(FensavanChart.FensavanPlotMode mode)
        {
            if (FensavanChart.FensavanPlotMode.histogram == mode)
                return true;

  
            if (FensavanChart.FensavanPlotMode.histogram_rastering == mode)
                return true;
                        
            if (FensavanChart.FensavanPlotMode.histogram_dots == mode)
                return true;
   

                        
            if (FensavanChart.FensavanPlotMode.histogram_rastering_dots == mode)
                return true;


            
            if (FensavanChart.FensavanPlotMode.barline_histo == mode)
                return true;

            if (FensavanChart.FensavanPlotMode.barline_histo_dots == mode)
                return true;



            return false;



        }


        /// <summary>
        /// Channel names are passed to the chart only when there is at least one name and the draw
        /// mode is one of the histogram modes.
        /// </summary>
        private bool showChannelNames(string[] names)
        {
            if (names == null || names.Length == 0)
            {
                return false;

            }
            return isHistogram(drawmode);
        }
        /// <summary>
        /// Stores the update's data and timestamp for later text rendering. Textbox mode without
        /// STRUCT goes to Create_Data; every other case clears the chart and redraws it from the
        /// link's axis data.
        /// </summary>
        private void Chart_fensavanLinkUpdate(object sender, Link lnk)
        {
            tempdata = lnk.GetOutputDataObject();

            temptimestamp = lnk.GetTimeStamp();

            if (drawmode == FensavanChart.FensavanPlotMode.textbox && datatype != "STRUCT")
            {
                Create_Data(tempdata, null);
            }

            else
            {


                Chart.ClearScreen();

                double[] yData = Chart.GetLinkOutputYAxis();
                double[] xData = Chart.GetLinkOutputXAxis();
                string[] channelNames = Chart.GetLinkOutputChannelNames();


               // In histogram mode with names, the XY switch is ignored and the data keeps its
               // normal axis order.
               if (showChannelNames(channelNames) )
                {
                   
                    Chart.Draw(yData,xData, channelNames);

                }


                else if (ChB_switchXY.Checked)
                {
                    // With the switch on, the x and y arrays are passed to Draw in swapped order.
                    Chart.Draw(xData, yData);
                }
                else
                {
                    Chart.Draw(yData, xData);
                }

            }



            // While polling, the stopwatch measures the time since the previous update and is
            // restarted at the end, so each caption shows one interval. The "s\.fff" format shows
            // only the seconds component of the TimeSpan: 0.25 s shows "Δ0.250s", and 61.5 s shows
            // "Δ1.500s".
            if (polling)

            {


                sw.Stop();

                SL_timer.Text = "Δ" + sw.Elapsed.ToString("s\\.fff") + "s";

                Chart_Caption(lnk.GetTimeStamp(), lnk.GetDataTag());
                sw.Reset();
                sw.Start();


            }

        }

        /// <summary>
        /// Parses the first element of structOutData as "name:value" lines and writes the text
        /// after the first colon into each table row. "{\n a : 1\n b : 2\n}\n" loses its spaces and
        /// braces to become "a:1\nb:2\n", which splits into "a:1", "b:2" and "". A line with no
        /// colon gives IndexOf -1, so the whole line is used. The loop covers NumberRows + 1 rows,
        /// so the split must give at least that many entries.
        /// </summary>
        void Bt_ReadStrCon_Click(object sender, EventArgs e)
        {
            string tableString;
            string channelName;
            string[] valuePairs = (structOutData as Array).GetValue(0).ToString().Replace(" ", "").Replace("{\n", "").Replace("}\n", "").Split('\n');


            int preIndex;
            for (int row = 0; row < (TbL_info.NumberRows + 1); row++)
            {
                preIndex = valuePairs[row].IndexOf(":");
                channelName = valuePairs[row].Substring(preIndex + 1, (valuePairs[row].Length - preIndex) - 1);
                TbL_info.SetTableInput(row, channelName);

            }

        }

        /// <summary>
        /// The first two tests together always leave the clicked item checked, whatever its prior
        /// state. The other precedence item is then cleared, so the two behave as a pair of radio
        /// options.
        /// </summary>
        private void QueryPrecedenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (((ToolStripMenuItem)sender).Checked)
            {
                ((ToolStripMenuItem)sender).Checked = false;
            }

            if (!((ToolStripMenuItem)sender).Checked)
            {
                ((ToolStripMenuItem)sender).Checked = true;
            }

            if ((ToolStripMenuItem)sender == deviceQueryPrecedenceToolStripMenuItem)
            {
                propertyQueryPrecedenceToolStripMenuItem.Checked = false;
            }

            if ((ToolStripMenuItem)sender == propertyQueryPrecedenceToolStripMenuItem)
            {
                deviceQueryPrecedenceToolStripMenuItem.Checked = false;
            }

        }

        /// <summary>
        /// Stores the video update's timestamp and captions the video with the address and local
        /// time. The system stamp comes from the Video control's link, not from the chart's link.
        /// </summary>
        private void fensavanVideo_fensavanLinkUpdate(object sender, Link lnk)
        {
          

            
            temptimestamp = lnk.GetTimeStamp();
            DateTime dt = Fensavan.FensavanUtils.GetLocalTimefromUtc(temptimestamp);

            string sys_stamp_string = "";


            Fensavan.FensavanUtils.SetComponentValue(Lb_videotext, "Text", protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + dt.ToString("HH:mm:ss.fff"));

            if (showSystemToolStripMenuItem.Checked)
            {
                sys_stamp_string = Video.GetLink().GetDataTag().ToString();
                Fensavan.FensavanUtils.SetComponentValue(Lb_tv, "Text", "System stamp : " + sys_stamp_string);
            }
        }

        private void Cb_Property_SelectionChangeCommitted(object sender, EventArgs e)
        {
            propertySelected();
        }

        private void ChB_TTT_CheckedChanged(object sender, EventArgs e)
        {
            if (ChB_TTT.Checked)
            {
                Chart.AutoMouseMoveToolTip = FensavanChart.FensavanAutoMouseMoveToolTip.drawn_data;
            }
            else
            {
                Chart.AutoMouseMoveToolTip = FensavanChart.FensavanAutoMouseMoveToolTip.off;

            }
        }

        private void Cb_Context_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void Cb_Server_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void Cb_Device_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void Cb_Property_KeyPress(object sender, KeyPressEventArgs e)

        {

        }

        /// <summary>
        /// Stores the chosen property in both the field and the combo before the property-level
        /// reload. It then moves focus off the combos and updates the global address parameters.
        /// </summary>
        private void propertySelected()
        {
            property = Cb_Property.Text = (string)Cb_Property.SelectedItem;
            Cb_Reload(AddrHierarchy.property,0,0);
            focus_out();
            setGlobalAddressParams();
        }

        private void Cb_Property_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void deviceSelected()
        {
            device = Cb_Device.Text = Cb_Device.SelectedItem.ToString();

            // The device-level reload runs only under device query precedence; otherwise the
            // device is stored without reloading.
            if (deviceQueryPrecedenceToolStripMenuItem.Checked)
            {
                Cb_Reload(AddrHierarchy.device,0,0);
            }
            focus_out();
            setGlobalAddressParams();


        }

        private void Cb_Device_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Swaps the X and Y axis ranges. Y 0..10 with X -5..5 becomes Y -5..5 with X 0..10.
        /// </summary>
        private void switchXYAxes()
        {
            double tempYMax = Chart.YMax;
            double tempYMin = Chart.YMin;
            Chart.YMax = Chart.XMax;
            Chart.YMin = Chart.XMin;

            Chart.XMax = tempYMax;
            Chart.XMin = tempYMin;

        }
        /// <summary>
        /// Swaps the ranges, then redraws the last drawn data with its x and y arrays passed in
        /// reverse order. Each toggle, on or off, therefore swaps the axes again. If nothing has
        /// been drawn, only the ranges change.
        /// </summary>
        private void ChB_switchXY_CheckedChanged(object sender, EventArgs e)
        {

            switchXYAxes();

            double[] yData = Chart.GetDrawnYData(-1);
            double[] xData = Chart.GetDrawnXData(-1);
            if ((yData != null) && (xData != null))
            {
                Chart.ClearScreen();
                Chart.Draw(xData, yData);
                if (ChB_autoscale.Checked)
                {
                    Chart.AutoScale(true);
                }
            }

        }

        private void serverSelected()
        {
            Cb_Server.Text = Cb_Server.SelectedItem.ToString();
            // Selecting the server that is already stored returns after updating the combo text,
            // so no reload or focus change happens.
            if ((server != null) && (server.Equals(Cb_Server.Text)))
                return;

            server = Cb_Server.Text;
            Cb_Reload(AddrHierarchy.server, 0, 0);
            focus_out();
        }

        private void Cb_Server_SelectedIndexChanged(object sender, EventArgs e)
        {
           
        }
    }
}
