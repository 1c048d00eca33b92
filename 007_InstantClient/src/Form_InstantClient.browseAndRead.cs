/*
 * Drives the address browser and the single-read and polling paths of the client form. Combo boxes
 * for protocol, context, subsystem, server, device and property are filled top-down from
 * FensavanUtils list queries, each level using the values chosen above it. The chosen property's
 * information array (prop_info) then feeds the datatype, size, description and draw-mode controls.
 * Shared form fields such as protocol, device, datasize, flags, prop_num and serverisdown carry
 * state between these steps, so the Init methods rely on being called in hierarchy order.
 * Bt_Read_Click builds an optional input object and an output buffer, then runs one Execute on
 * fensavanLink1 or one video update; Bt_Poll_Click attaches the chart or video control for
 * continuous updates and locks the address controls until polling stops.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;


using Newtonsoft.Json;

using Fensavan;
using FensavanTransport;


namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {

        /// <summary>
        /// A key press here only rebuilds the transfer menu from the current protocol field; the
        /// combo text is not copied into protocol first.
        /// </summary>
        private void Cb_Protocol_KeyDown(object sender, KeyEventArgs e)
        {
            SetTransferMenu(protocol);
        }

        private void Cb_Subsystem_KeyDown(object sender, KeyEventArgs e)
        {
            subsystem = Cb_Subsystem.Text;


            // The server combo is reloaded when the subsystem is in the subsystem list; otherwise
            // the lower combos are reset.
            foreach (String p in subsystem_list)
            {
                if (subsystem == p)
                {
                    Cb_Reload(AddrHierarchy.subsystem, 0, 0);
                    return;
                }

                // The reset runs for every entry that does not match before a match is found, so
                // with list {A, B} and text B the lower combos are cleared once and then reloaded.
                Comboboxarray = new ComboBox[] { Cb_Server, Cb_Device, Cb_Property };

                Cb_Reset(Comboboxarray);
            }

            return;
        }

        private void Cb_Device_KeyDown(object sender, KeyEventArgs e)
        {
            setGlobalAddressParams();
            string[] deviceProperties;
            deviceProperties = FensavanUtils.GetPropertyList(protocol, context, subsystem, server, device);

            // Arrays are compared by reference, not by content, so the reload is skipped only when
            // GetPropertyList hands back the very same array instance held in property_list.
            if (property_list != deviceProperties)
                Cb_Reload(AddrHierarchy.device, 0, 0);
        }
        /// <summary>
        /// Lets callers always take element 0 without a null or length check. The placeholder here
        /// is "unavailable" without angle brackets, unlike the "&lt;unavailable&gt;" used by
        /// populateCombo and the device sentinel.
        /// </summary>
        string[] getNonEmptyList(string[] list)    //streamline consistency checks 
        {
            if (list == null || list.Length == 0)
                return new string[] { "unavailable" };
            else return list;
        }

        /// <summary>
        /// As in the other Init_CB methods, p == 0 makes the first list entry the current value,
        /// and any other p keeps the existing field and only refreshes the items.
        /// </summary>
        private void Init_CB_Protocol(int p)
        {
            protocol_list = getNonEmptyList(FensavanUtils.GetProtocolList());
            if (p == 0)
                protocol = protocol_list[0];
            // Clearing before refilling keeps repeated calls from piling up duplicate items.
            Cb_Protocol.Items.Clear();

            foreach (String n in protocol_list)
                Cb_Protocol.Items.Add(n);

            Cb_Protocol.Text = protocol;
        }

        private void Init_CB_Context(int p)
        {
            // The context list is queried with the current protocol, so protocol has to be settled
            // before this runs.
            context_list = getNonEmptyList(FensavanUtils.GetContextList(protocol));

            if (context_list == null || context_list.Length == 0)
                context_list = new string[] { "unavailable" };
            if (p == 0)
                context = context_list[0];

            populateCombo(Cb_Context, context_list, context);
        }

        private void Init_CB_Subsystem(int p)
        {
            subsystem_list = getNonEmptyList(FensavanUtils.GetSubSystemList(protocol, context));
            if (p == 0)
                subsystem = subsystem_list[0];

            populateCombo(Cb_Subsystem, subsystem_list, subsystem);
        }
        /// <summary>
        /// Items are replaced by the new list, and the current value becomes the displayed text.
        /// </summary>
        void populateCombo(ComboBox cb, string[] list, string text)
        {

            // This placeholder carries angle brackets, so a list shown as "<unavailable>" can come
            // from here or from the catch blocks below.
            if (list == null || list.Length == 0)
                list = new string[] { "<unavailable>" };
            while (cb.Items.Count > 0)
                cb.Items.RemoveAt(0);
            cb.Items.AddRange(list);
            cb.Text = text;

        }

        private void Init_CB_Server(int p)
        {
            // The server query takes protocol, context and subsystem, so those three fields must
            // already hold the chosen values.
            server_list = getNonEmptyList(FensavanUtils.GetServerList(protocol, context, subsystem));

            if (p == 0)
                server = server_list[0];
            populateCombo(Cb_Server, server_list, server);

        }

        /// <summary>
        /// Device goes first because Init_CB_Property reads the device field that Init_CB_Device
        /// has just set.
        /// </summary>
        private void Init_CB_Device_Property(int p)
        {
            Init_CB_Device("", p);
            Init_CB_Property(device, p);
        }

        private void Init_CB_Device(string n, int p)
        {
            try
            {
                device_list = getNonEmptyList(FensavanUtils.GetDeviceList(protocol, context, subsystem, server, n));
            }
            catch (Exception)   //critical failure syncrhonising with AMC server
            {
                device_list = new string[] { "<unavailable>" };
            }

            // Only the exact "<unavailable>" list marks the server as down. An empty list becomes
            // "unavailable" through getNonEmptyList and does not match, so here the flag follows a
            // thrown exception or a server that returns that literal.
            if (device_list.Length == 1 && device_list[0] == "<unavailable>")
                serverisdown = true;
            else
                serverisdown = false;

            if (p == 0)
                device = device_list[0];
            populateCombo(Cb_Device, device_list, device);

            setGlobalAddressParams();

        }

        private void Init_CB_Property(string n, int p)
        {
            // While the server is flagged down, the property combo, property field and prop_info
            // keep their previous contents.
            if (!serverisdown)
            {
                try
                {
                    property_list = getNonEmptyList(FensavanUtils.GetPropertyList(protocol, context, subsystem, server, n));
                }
                catch (Exception)
                {
                    property_list = new string[] { "<unavailable>" };
                }

                if (p == 0)
                    property = property_list[0];
                populateCombo(Cb_Property, property_list, property);
                setGlobalAddressParams();

                // prop_info is indexed by prop_num and param elsewhere in this file, so each entry
                // describes one overload of the selected property.
                prop_info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
            }
        }

        /// <summary>
        /// param picks the prop_info entry; with p != 0 the datatype fields already held are shown
        /// as they are.
        /// </summary>
        private void Init_CB_Datatype(int param, int p)
        {
            if (!serverisdown)
            {
                if (p == 0)
                {
                    datatype = prop_info[param].GetDataTypeName();
                    datatype_input = prop_info[param].GetInputTypeName();
                    // Under the "$DEFAULT" protocol the reported datatype is overridden with
                    // "string".
                    if (protocol == "$DEFAULT")
                        datatype = "string";
                }

                // A null datatype is stored as "" and the function leaves early, so neither combo
                // is updated.
                if (datatype == null)
                {
                    datatype = "";
                    return;
                }
                // Any struct variant collapses to the bare name, e.g. "STRUCT.X" becomes "STRUCT",
                // which is the value Bt_Read_Click tests for.
                if (datatype.StartsWith("STRUCT"))
                    datatype = "STRUCT";

                Cb_Datatype.Text = datatype;
                Cb_InputDatatype.Text = datatype_input;
            }
        }


        /// <summary>
        /// Finds the current datatype in datatype_list by canonical name, then searches the loaded
        /// assemblies for the type named in its assembly-qualified name. On a match it stores that
        /// type, its GetFieldNames method, an instance built from the "/context/server/device"
        /// path, item and datasize, and an output array of datasize slots each set from that
        /// instance. It returns false when item is null or empty, the datatype is not in the list,
        /// or no loaded assembly and type match.
        /// </summary>
        bool GetStructInfo(string item)
        {
            if (item == null || item.Length == 0) return false;

            string datatypeAssemblyName = null;
            foreach (DataTypeName dtn in datatype_list)
            {
                if (dtn.GetCanonicalName().Equals(datatype))
                {
                    datatypeAssemblyName = dtn.GetAssemblyName();
                    break;
                }
            }
            if (datatypeAssemblyName == null) return false;


            // The name is expected as "Type, Assembly": for "Ns.T, Lib" j is 4, csname is "Ns.T",
            // and starting at j + 2 skips the comma and space, giving "Lib".
            int j = datatypeAssemblyName.IndexOf(",");
            string csname = datatypeAssemblyName.Substring(0, j);   //component name
            string dllname = datatypeAssemblyName.Substring(j + 2, datatypeAssemblyName.Length - j - 2);    //assembly name

            // Only assemblies already loaded into the current AppDomain are searched; nothing is
            // loaded here.
            Assembly[] asList = AppDomain.CurrentDomain.GetAssemblies();    //go through the list of loaded assemblies to find the right one
            for (int i = 0; i < asList.Length; i++)
            {
                if (asList[i].FullName == dllname)  //extract right type 
                {
                    Type[] types = asList[i].GetTypes();
                    for (int m = 0; m < types.Length; m++)
                        if (types[m].FullName == csname)
                        {
                            methodInfo = types[m].GetMethod("GetFieldNames");     //we know the method
                            // The constructor receives the address path, the item string and
                            // datasize cast to int, in that order.
                            structObj = Activator.CreateInstance(types[m], new object[] { "/" + context + "/" + server + "/" + device, item, (int)datasize }); //access object
                            structOutData = Array.CreateInstance(structObj.GetType(), (int)datasize);           //extract output type for data (array)
                            structType = types[m];                                              //extract type for array
                            for (int n = 0; n < (int)datasize; n++)
                                ((Array)structOutData).SetValue(structObj, n);  //init output

                            return true;
                        }
                }
            }
            return false;
        }


        /// <summary>
        /// One row per field: the value column gets the field name, and the input column gets an
        /// entry from a fresh string array, so every input starts as null.
        /// </summary>
        void Init_StructTbL(FensavanTable tbl, String[] flds)
        {
            tbl.NumberRows = flds.Length;
            string[] emptyline = new string[flds.Length + 1];
            for (int i = 0; i < flds.Length; i++)
            {
                tbl.SetTableValue(i, flds[i]);
                tbl.SetTableInput(i, emptyline[i]);
            }

        }

        /// <summary>
        /// Depends on GetStructInfo having succeeded, because methodInfo and structObj come from
        /// it; the field names come from invoking GetFieldNames on structObj with no arguments.
        /// </summary>
        private void Init_TbL(FensavanTable tbl, string item)
        {
            string[] flds = (string[])methodInfo.Invoke(structObj, null);
            Array sa = Array.CreateInstance(structObj.GetType(), 10);
            tbl.NumberRows = flds.Length;
            string[] emptyline = new string[flds.Length + 1];
            for (int i = 0; i < flds.Length; i++)
            {
                tbl.SetTableValue(i, flds[i]);
                tbl.SetTableInput(i, emptyline[i]);
            }
        }

        /// <summary>
        /// Precedence for the input type: the property's own input type, else the output datatype,
        /// and any text already in the combo overrides both.
        /// </summary>
        private void Init_CB_InputDatatype(int param)
        {
            if (!serverisdown)
            {
                if (datatype_input == null || datatype_input.Length == 0)
                    datatype_input = datatype;
                if (Cb_InputDatatype.Text != "")
                    datatype_input = Cb_InputDatatype.Text;

                // The match ignores case; if no item matches, the current selection and text are
                // left as they were.
                for (int i = 0; i < Cb_InputDatatype.Items.Count; i++)
                {
                    if (Cb_InputDatatype.Items[i].ToString().Equals(datatype_input, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Cb_InputDatatype.SelectedIndex = i;
                        Cb_InputDatatype.Text = Cb_InputDatatype.Items[i].ToString();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// datasize is the capacity of the chosen overload and later sizes the output buffers and
        /// the chart's link capacity.
        /// </summary>
        private void Init_TB_Datasize(int param, int p)
        {
            if (!serverisdown)
            {
                if (p == 0)
                {
                    datasize = prop_info[param].GetCapacity();
                    if (protocol == "$DEFAULT")
                    {
                        // Under "$DEFAULT" the size is set to -1 and flags is set to that number's
                        // string form.
                        datasize = -1d;
                        flags = datasize.ToString();

                    }
                }
                Tb_Datasize.Text = datasize.ToString();

            }
        }


        /// <summary>
        /// param selects which overload's description is shown.
        /// </summary>
        private void Init_TB_Description(int param)
        {
            if (!serverisdown)
            {
                description = prop_info[param].GetDescription();
                Tb_Description.Text = description.ToString();
            }
        }

        /// <summary>
        /// The plot-mode items are filled only once per form, guarded by drawModeComboDone; later
        /// calls only change the selection.
        /// </summary>
        private void Init_Drawmode(int param)
        {
            if (!drawModeComboDone)
            {
                drawModeComboDone = true;
                Cb_Drawmode.Items.Clear();
                drawmode_list = Enum.GetNames(typeof(FensavanChart.FensavanPlotMode));
                // The last plot-mode name is replaced by "video". That name is not an FensavanPlotMode
                // value, so it is never passed to Enum.Parse.
                drawmode_list[drawmode_list.Length - 1] = "video";
                foreach (String n in drawmode_list)
                    Cb_Drawmode.Items.Add(n);
            }

            // The datatype name list is fetched again only when the protocol differs, ignoring
            // case, from the one last used.
            if (!protocol.Equals(lastDataTypeProtocol, StringComparison.CurrentCultureIgnoreCase))
            {
                lastDataTypeProtocol = protocol;
                DataTypeName[] tmp = FensavanUtils.GetDataTypeList(protocol);
                dataTypes = Array.ConvertAll(tmp, x => x.GetCanonicalName());

            }

            // With automatic selection: a datatype not in primitiveTypes gets textbox; a primitive
            // non-channel-array type gets polyline when datasize > 1; a channel array gets
            // histogram when datasize > 1, or video when the datatype is "IMAGE"; every other case
            // stays on textbox. Without it, the item matching the typed text is selected.
            if (ChB_SDM.Checked)
            {
                Cb_Drawmode.SelectedItem = "textbox";
                if (!Array.Exists(primitiveTypes, x => x.Equals(datatype.ToUpper())))
                {
                    Cb_Drawmode.SelectedItem = "textbox";
                }
                else if (!FensavanUserComponent.isChannelArray(prop_info[param].GetArrayType()))
                {
                    if (datasize > 1)
                        Cb_Drawmode.SelectedItem = "polyline";
                }
                else
                {
                    if (datasize > 1)
                    {
                        if (datasize > 1)
                            Cb_Drawmode.SelectedItem = "histogram";
                    }
                    else if (datatype == "IMAGE")
                    {
                        Cb_Drawmode.SelectedItem = "video";
                        drawmode = "video";
                    }
                }
            }
            else Cb_Drawmode.SelectedItem = Cb_Drawmode.Text;
            // "video" is skipped because it is not a FensavanPlotMode name and Enum.Parse would
            // throw on it.
            if (Cb_Drawmode.Text != "video")
                drawmode = (FensavanChart.FensavanPlotMode)Enum.Parse(typeof(FensavanChart.FensavanPlotMode), Cb_Drawmode.Text, true);

            Switch_Drawmode(drawmode);

        }


        /// <summary>
        /// Each reload button syncs the shared address fields and then rebuilds the combos from its
        /// own level down: protocol, context, server, device or property.
        /// </summary>
        private void Bt_Reload1_Click(object sender, EventArgs e)
        {
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.protocol, 0, 0);
        }

        private void Bt_Reload2_Click(object sender, EventArgs e)
        {
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.context, 0, 0);

        }

        private void Bt_Reload3_Click(object sender, EventArgs e)
        {
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.server, 0, 0);

        }

        private void Bt_Reload4_Click(object sender, EventArgs e)
        {
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.device, 0, 0);

        }

        private void Bt_Reload5_Click(object sender, EventArgs e)
        {
            setGlobalAddressParams();
            Cb_Reload(AddrHierarchy.property, 0, 0);
        }

        private void Bt_ChangeProp_Click(object sender, EventArgs e)
        {
            // Cycling makes sense only with two or more overloads.
            if (propNumOverloads <= 1) return;
            // prop_num wraps around: with 3 overloads it goes 0, 1, 2, 0.
            prop_num++; if (prop_num == propNumOverloads) prop_num = 0;
            Init_TB_Datasize(prop_num, 0);
            Init_CB_Datatype(prop_num, 0);
            Init_TB_Description(prop_num);
            Init_CB_InputDatatype(prop_num);
            // The new overload index is passed on so the reload keeps it instead of returning to
            // the first entry.
            Cb_Reload(AddrHierarchy.property, 0, prop_num);

            // For a struct input type the input combo is re-synced, and the struct input table is
            // shown only when the input panel is enabled.
            if (prop_info[prop_num].GetInputTypeName().StartsWith("STRUCT"))
            {
                Init_CB_InputDatatype(prop_num);

                if (ChB_inputpanel.Checked)
                    dislayInputStuctTable(Cb_InputDatatype.Text.StartsWith("STRUCT"));

            }
        }



        /// <summary>
        /// Performs one request: it builds an optional input object, then either fills the struct
        /// table, runs a single video update, or executes fensavanLink1 into a freshly sized buffer
        /// and shows the result as text or a chart.
        /// </summary>
        private void Bt_Read_Click(object sender, EventArgs e)
        {
            // Both displays are cleared and the chart reset before anything is requested, so a
            // failed read does not leave old data on screen.
            Chart.ClearScreen();
            Video.ClearScreen();
            Chart.Reset(true);
            setValidDisplay();

            // Device and property come straight from the combo text, while the upper levels come
            // from the stored fields.
            fensavanLink1.LinkProtocol = protocol;
            fensavanLink1.LinkContext = context;
            fensavanLink1.LinkSubSystem = subsystem;
            fensavanLink1.LinkServer = server;
            fensavanLink1.LinkDevice = Cb_Device.Text;
            fensavanLink1.LinkProperty = Cb_Property.Text;
            fensavanLink1.LinkFlags = flags;

            Object input = null;

            // Struct input is built only when the input panel is on; otherwise input stays null
            // and the request goes out without input.
            if (Cb_InputDatatype.Text.StartsWith("STRUCT"))
            {
                if (ChB_inputpanel.Checked)
                {

                    //define expected data type for the structure
                    Type inputDatatypesType = Type.GetType(Array.Find(datatype_list, x => x.GetCanonicalName().CompareTo("STRUCT") == 0).GetAssemblyName());

                    //assemble the string input array
                    string[] sinput = null;
                    // One extra slot beyond the table rows holds the struct tag after the field
                    // values.
                    sinput = new string[TbL_info.NumberRows + 1];

                    for (int i = 0; i < sinput.Length - 1; i++) //hande the names of the fields independently 
                        sinput[i] = TbL_info.GetTableInput(i);
                    String tagname = Cb_InputDatatype.Text;
                    // "STRUCT." is 7 characters, so "STRUCT.ABC" yields the tag "ABC"; without
                    // that prefix the tag comes from Lbl_InputTag.
                    string tag = tagname.StartsWith("STRUCT.") ? tagname.Substring(7) : Lbl_InputTag.Text;
                    sinput[sinput.Length - 1] = tag;

                    input = FensavanUtils.GetDataObjectFromStringArray(protocol, inputDatatypesType, sinput);   //get the input data object

                }
            }
            else if (Tb_Inputdata.Lines.Length != 0)   // from here on we handle all the other cases
            {
                string[] sinput = new string[Tb_Inputdata.Lines.Length];
                // The input type is taken from datatype_list at the combo's selected index, so the
                // combo items must be in the same order as datatype_list.
                int dataTypeIndex = Cb_InputDatatype.SelectedIndex;
                Type iType = Type.GetType(datatype_list[dataTypeIndex].GetAssemblyName());

                for (int i = 0; i < Tb_Inputdata.Lines.Length; i++)
                    sinput[i] = Tb_Inputdata.Lines[i];

                input = FensavanUtils.GetDataObjectFromStringArray(protocol, iType, sinput);   //get the input data object

            }

            Object dIn = Cb_Datatype.SelectedItem;

            // Struct output takes its own path: it executes with a fixed 1000 ms timeout, writes
            // the string results into column 1 of TbL_struct, and returns without touching the
            // chart.
            if (dIn != null && dIn.ToString() == "STRUCT")
            {
                structOutData = fensavanLink1.GetOutputDataObject(prop_num);
                fensavanLink1.Execute(structOutData, input, flags, 1000);
                string[] vStr = fensavanLink1.GetOutputDataAsStringArray();
                int len = TbL_struct.NumberRows;

                // The copy stops at whichever is shorter, the table rows or the returned strings.
                for (int i = 0; i < len && i < vStr.Length; i++)
                {
                    TbL_struct.SetTableValue(i, 1, vStr[i]);   //get the array out of the command		
                }

                fensavanLink1.Detach();

                SL_timer.Text = "Last request:" + DateTime.Now.ToString("HH:mm:ss.fff");
                return;
            }

            Chart.LinkProtocol = protocol;
            Chart.LinkContext = context;
            Chart.LinkSubSystem = subsystem;
            Chart.LinkServer = server;
            Chart.LinkDevice = Cb_Device.Text;
            Chart.LinkProperty = Cb_Property.Text;
            // The link capacity is datasize truncated to int.
            Chart.AutoLinkCapacity = (int)datasize;
            Chart.LinkFlags = flags;


            if (Cb_Drawmode.SelectedItem.ToString() == "video")
            {
                Video.LinkProtocol = protocol;
                Video.LinkContext = context;
                Video.LinkSubSystem = subsystem;
                Video.LinkServer = server;
                Video.LinkDevice = Cb_Device.Text;
                Video.LinkProperty = Cb_Property.Text;

            }

            timeout = Tb_Timeout.Text;
            int tv = 1000; Int32.TryParse(timeout, out tv);

            //prepare output type based on the datatype
            int dataTypeIndex_out = Cb_Datatype.SelectedIndex;
            // As with the input type, Cb_Datatype's selected index is assumed to line up with
            // datatype_list.
            Type outputDatatypesType = Type.GetType(datatype_list[dataTypeIndex_out].GetAssemblyName());

            // Array types get an array of datasize elements (datasize 4 gives 4 channels); other
            // types get one object constructed with datasize as its argument.
            if (datatype_list[dataTypeIndex_out].GetIsArrayType())
                linkOutData = Array.CreateInstance(outputDatatypesType, (int)datasize);      //array of channels
            else
            {

                object o = Activator.CreateInstance(outputDatatypesType, (int)datasize);  //pass object size

                // Image types are always wrapped in a one-element array, with the constructed
                // image placed in slot 0.
                if (datatype_list[dataTypeIndex_out].GetCanonicalName().Contains("IMAGE"))
                {
                    linkOutData = Array.CreateInstance(outputDatatypesType, 1);  //array of one image
                    ((Array)linkOutData).SetValue(o, 0);                        //place the image into the first slot (images are always considered as arrays)
                }
                else
                {
                    linkOutData = o;
                }

            }

            string DrawmodeCB = Cb_Drawmode.SelectedItem.ToString();

            // The video path does one update and detaches, with no status check and no stopwatch
            // timing.
            if (DrawmodeCB == "video")
            {
                Video.LinkProtocol = protocol;
                Video.LinkContext = context;
                Video.LinkSubSystem = subsystem;
                Video.LinkServer = server;
                Video.LinkDevice = Cb_Device.Text;
                Video.LinkProperty = Cb_Property.Text;
                Video.AutoLinkUpdate = true;

                Video.SingleUpdate();

                Video.Detach();
            }
            else
            {
                drawmode = (FensavanChart.FensavanPlotMode)Enum.Parse(typeof(FensavanChart.FensavanPlotMode), DrawmodeCB, true);
                Chart.SetDisplayMode(drawmode);

                // The stopwatch times only the Execute call; 1234 ms is shown as "Δ1.234s".
                sw.Reset();
                sw.Start();

                int status = fensavanLink1.Execute(linkOutData, input, flags, tv);

                sw.Stop();
                SL_timer.Text = "Δ" + sw.Elapsed.ToString(@"s\.fff") + "s";
                // A status of 0 counts as success; any other value shows the link's status text
                // instead of data.
                if (status == 0)
                {
                    string[] channelNames = fensavanLink1.GetLinkOutputChannelNames();
                    if (Cb_Drawmode.Text == "textbox")
                    {
                        // The timestamp is saved before Create_Data so the text view can show it.
                        temptimestamp = fensavanLink1.GetTimeStamp(); //used to draw the timestamp withut being interfered with. 


                        Create_Data(linkOutData, channelNames);
                    }
                    else
                    {
                        // Axis settings are reloaded only after an address change has set
                        // needChartDisplayProperties.
                        if (needChartDisplayProperties)
                        {
                            SetChartDisplayProperties();
                        }
                        Chart.ClearScreen();

                        double[] yArr = fensavanLink1.GetLinkOutputYAxis();
                        double[] xArr = fensavanLink1.GetLinkOutputXAxis();
                        // Channel names are passed only when a Y array exists, showChannelNames
                        // allows them and there is exactly one name per Y value.
                        if (yArr == null || !showChannelNames(channelNames) || yArr.Length != channelNames.Length)
                            channelNames = null;    // if the arrays do not match or we explicitly do not want them, do not pass them to the drawing method
                        // With switched axes the arrays are passed in the other order and never
                        // with channel names.
                        if (ChB_switchXY.Checked)
                            Chart.Draw(xArr, yArr, null);
                        else
                            Chart.Draw(yArr, xArr, channelNames);
                        if (ChB_autoscale.Checked)
                            Chart.AutoScale(true);
                    }
                }
                else
                {
                    // On a failed call the status text is shown in text mode in place of data; the
                    // draw mode comes back for the next Read.
                    Chart.SetDisplayMode(drawmode = FensavanChart.FensavanPlotMode.textbox);
                    setValidDisplay();
                    // The status string is shown as a one-line data set with no channel names.
                    Create_Data(new string[] { fensavanLink1.GetStatusString() }, null);
                    drawmode = (FensavanChart.FensavanPlotMode)Enum.Parse(typeof(FensavanChart.FensavanPlotMode), DrawmodeCB, true);
                }
                // The caption is refreshed on both success and failure, and the link is detached
                // after every request.
                Chart_Caption(fensavanLink1.GetTimeStamp(), fensavanLink1.GetDataTag());
                fensavanLink1.Detach();

            }

            SL_timer.Text = "Last request:" + DateTime.Now.ToString("HH:mm:ss.fff");

        }

        /// <summary>
        /// Runs on every address change: it marks the chart axis settings as stale and copies the
        /// device and property combo text into their fields.
        /// </summary>
        void addressChanged()
        {
            needChartDisplayProperties = true;
            // For context "c" and server "s" the key is "/c/s"; device and property are not part
            // of it.
            string curaddr = "/" + context + "/" + server;
            device = Cb_Device.Text;
            property = Cb_Property.Text;


            // The trend entry is built from device and property too, so it follows every change.
            fensavanStatusBar1.GetTrendViewer().SetStartupList(curaddr + "/" + device + "/" + property);

            // The commands and alarms viewers are keyed only by context and server, so they are
            // reset only when one of these changes.
            if (last_addr != null && curaddr.Equals(last_addr))
                return;


            // Alarms matching the previous context/server are disabled by wildcard before the
            // viewers switch to the new address.
            if (last_addr != null)
                FensavanUtils.SetAlarmsState(protocol, last_addr + "/*", Alarm.State.FENSAVAN_MP_DISABLED);

            fensavanStatusBar1.GetCommandsViewer().SetStartupList(curaddr);

            fensavanStatusBar1.GetAlarmsViewer().SetStartupList(curaddr + "/*");


            // Stored so the next call can tell whether context or server really changed.
            last_addr = curaddr;


        }
        /// <summary>
        /// Applies the axis limits, units and scale of the first overload once per address change;
        /// the flag is cleared before the query so later calls return at once.
        /// </summary>
        void SetChartDisplayProperties()
        {
            if (!needChartDisplayProperties)
                return;
            needChartDisplayProperties = false;
            PropertyInformation[] arrPropInfo = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
            double capacity = arrPropInfo[0].GetCapacity();
            double xmin = arrPropInfo[0].GetXMinimum();
            double xmax = arrPropInfo[0].GetXMaximum();
            Chart.XMin = xmin;
            Chart.XMax = xmax;
            Chart.YMin = arrPropInfo[0].GetYMinimum();
            Chart.YMax = arrPropInfo[0].GetYMaximum();
            Chart.YAxisLabel = arrPropInfo[0].GetYUnits();
            Chart.XAxisLabel = arrPropInfo[0].GetXUnits();            // keep variations to minumum.
            // Sample index is scaled to the X range: xmin 0, xmax 100 and capacity 50 give 2 units
            // per sample, shifted by xmin.
            Chart.XScale = (xmax - xmin) / capacity;
            Chart.XShift = xmin;
            if (ChB_switchXY.Checked)
                switchXYAxes();

        }


        /// <summary>
        /// Toggles polling. Starting attaches either the video control or the chart with a freshly
        /// sized buffer; stopping detaches both.
        /// </summary>
        private void Bt_Poll_Click(object sender, EventArgs e)
        {

            if (polling)
                polling = false;
            else
                polling = true;
            // The address controls are locked or unlocked before attaching, so the address cannot
            // change while a link is live.
            CB_Enabled();

            if (polling)
            {
                setValidDisplay();
                Bt_Poll.Text = "Stop";
                // Video polling relies on the control's own auto attach and update and returns
                // before any chart setup.
                if (Cb_Drawmode.SelectedItem.ToString() == "video")
                {
                    Video.LinkProtocol = protocol;
                    Video.LinkContext = context;
                    Video.LinkSubSystem = subsystem;
                    Video.LinkServer = server;
                    Video.LinkDevice = Cb_Device.Text;
                    Video.LinkProperty = Cb_Property.Text;
                    Video.LinkFlags = flags;
                    Video.AutoLinkUpdate = true;
                    Video.AutoLinkAttach = true;
                    sw.Start();
                    Video.Attach();

                    return;
                }

                Chart.LinkProtocol = protocol;
                Chart.LinkContext = context;
                Chart.LinkSubSystem = subsystem;
                Chart.LinkServer = server;
                Chart.LinkDevice = Cb_Device.Text;
                Chart.LinkProperty = Cb_Property.Text;
                Chart.LinkFlags = flags;
                // The chart's automatic attach and update are turned off because the buffer, input
                // and timeout are supplied explicitly to Attach below.
                Chart.AutoLinkAttach = false;
                Chart.AutoLinkUpdate = false;

                int tv = 1000;
                // The timeout comes from the timeout field saved by the last Read, not from the
                // text box directly.
                Int32.TryParse(timeout, out tv);

                //prepare output type based on the datatype
                int dataTypeIndex_out = Cb_Datatype.SelectedIndex;
                Type outputDatatypesType = Type.GetType(datatype_list[dataTypeIndex_out].GetAssemblyName());

                // Unlike Read, image types are not wrapped in a one-element array here.
                if (datatype_list[dataTypeIndex_out].GetIsArrayType())
                    linkOutData = Array.CreateInstance(outputDatatypesType, (int)datasize);      //array of channels
                else
                {

                    object o = Activator.CreateInstance(outputDatatypesType, (int)datasize);  //pass object size

                    linkOutData = o;

                }

                Object input = null;

                // Input is sent only when the input panel is on and the input text box has lines,
                // even for struct input, whose values come from the table.
                if (ChB_inputpanel.Checked)
                    if (Tb_Inputdata.Lines.Length != 0)
                    {
                        //prepare input types based on the cb selection
                        string[] sinput = null;
                        if (Cb_InputDatatype.Text.StartsWith("STRUCT"))
                        {
                            sinput = new string[TbL_info.NumberRows + 1];

                            //define expected data type for the structure
                            outputDatatypesType = Type.GetType(Array.Find(datatype_list, x => x.GetCanonicalName().CompareTo("STRUCT") == 0).GetAssemblyName());

                            for (int i = 0; i < sinput.Length - 1; i++) //hande the names of the fields independently 
                                sinput[i] = TbL_info.GetTableInput(i);
                            String tagname = Cb_InputDatatype.Text;
                            string tag = tagname.StartsWith("STRUCT.") ? tagname.Substring(7) : Lbl_InputTag.Text;
                            sinput[sinput.Length - 1] = tag;

                        }
                        else
                        {
                            sinput = new string[Tb_Inputdata.Lines.Length];
                            dataTypeIndex_out = Cb_InputDatatype.SelectedIndex;
                            outputDatatypesType = Type.GetType(datatype_list[dataTypeIndex_out].GetAssemblyName());

                            for (int i = 0; i < Tb_Inputdata.Lines.Length; i++)
                                sinput[i] = Tb_Inputdata.Lines[i];
                        }

                        input = FensavanUtils.GetDataObjectFromStringArray(protocol, outputDatatypesType, sinput);   //get the input data object
                    }

                // Axis settings are applied before attaching so the first polled frame is drawn
                // with them.
                SetChartDisplayProperties();
                Chart.Attach(linkOutData, input, flags, tv);

                sw.Start();

            }
            else
            {
                // Any exception from detaching is ignored so the button always returns to "Poll".
                try
                {
                    Chart.Detach(); Video.Detach();
                }
                catch (Exception) { }
                Bt_Poll.Text = "Poll";
            }
        }



        /// <summary>
        /// The caption shows the full address with the local time converted from the UTC timestamp,
        /// plus the system stamp when that menu item is checked.
        /// </summary>
        private void Chart_Caption(double timestamp, int tag)
        {
            DateTime ts = FensavanUtils.GetLocalTimefromUtc(timestamp);

            if (showSystemToolStripMenuItem.Checked)
            {
                string datatagStr = tag.ToString();
                Chart.FrameCaption = protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + ts.ToString("HH:mm:ss.fff") + "\r\nSystem stamp : " + datatagStr;
            }
            else
                Chart.FrameCaption = protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + ts.ToString("HH:mm:ss.fff");
        }
        /// <summary>
        /// While polling, every address combo, action button, the size and timeout boxes and both
        /// checkboxes are disabled; otherwise all are enabled again.
        /// </summary>
        private void CB_Enabled()
        {
            Comboboxarray = new ComboBox[] { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property, Cb_Datatype, Cb_Drawmode };
            Button[] ControlsExceptCbPoll = new Button[] { Bt_Read, Bt_Reload1, Bt_Reload2, Bt_Reload3, Bt_Reload4, Bt_Reload5, Bt_ChangeProp };
            if (polling == true)
            {
                foreach (ComboBox t in Comboboxarray)
                    t.Enabled = false;
                foreach (Button t in ControlsExceptCbPoll)
                    t.Enabled = false;
                Tb_Datasize.Enabled = false;
                Bt_ChangeProp.Enabled = false;
                Tb_Timeout.Enabled = false;
                ChB_StockPro.Enabled = false;
                ChB_MetaPro.Enabled = false;
            }
            else
            {
                foreach (ComboBox t in Comboboxarray)
                    t.Enabled = true;
                foreach (Button t in ControlsExceptCbPoll)
                    t.Enabled = true;
                Tb_Datasize.Enabled = true;
                Bt_ChangeProp.Enabled = true;
                Tb_Timeout.Enabled = true;
                ChB_StockPro.Enabled = true;
                ChB_MetaPro.Enabled = true;
            };
        }

        private void ChB_WriteAccess_CheckStateChanged(object sender, EventArgs e)
        {
            // This local flags array shadows the field, so the field is written through
            // this.flags.
            string[] flags = FensavanUtils.GetConnectionFlags(protocol);
            // Any positive size first resets the flags to "READ"; the write branch below can then
            // replace it.
            if (datasize > 0)
                this.flags = "READ";
            if (!ChB_WriteAccess.Checked && Tb_Inputdata.Text == "")
                Bt_Read.Text = "Read";
            else if (!ChB_WriteAccess.Checked && Tb_Inputdata.Text != "")
                Bt_Read.Text = "Read with Input";
            if (ChB_WriteAccess.Checked)
            {
                // "&&" is shown as a single "&" because a lone "&" in WinForms text marks a
                // mnemonic.
                Bt_Read.Text = datasize > 0 ? "Write && Read" : "Write";
                // The menu and flags switch to "WRITE" only when the protocol offers more than one
                // connection flag; the "WRITE" item is checked and every other item unchecked.
                if (flags.Length > 1)
                {
                    for (int i = 0; i < dataTransferToolStripMenuItem.DropDownItems.Count; i++)
                    {
                        if (((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Text == "WRITE")
                        {
                            (((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i])).Checked = true;
                        }
                        else
                            (((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i])).Checked = false;
                    }
                    this.flags = "WRITE";
                }
            }
        }

    }

}
