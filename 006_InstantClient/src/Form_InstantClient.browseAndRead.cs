/*
 * Implements the address-browsing and data-access side of the client form: a cascade of combo
 * boxes (protocol, context, subsystem, server, device, property) is filled from FensavanUtils
 * lookups, and each level is built from the fields chosen at the levels above it. The Init_
 * methods take a flag p where 0 means "select the first returned entry" and any other value keeps
 * the current field and only refreshes the list. A failed device lookup sets serverisdown, which
 * then stops the property, data type, size and description lookups. Read runs one transfer through
 * fensavanLink1, Chart or Video, and Poll attaches the Chart or Video for continuous updates until
 * pressed again. All methods share the form's address fields, datasize, flags, prop_info and the
 * output buffers.
 */
using Fensavan;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Instant_Client {
    public partial class Form_InstantClient : FensavanForm {

        /// <summary>
        /// Runs on a key press in the subsystem box; when the typed text equals a known subsystem
        /// the lower levels are reloaded with the same argument Bt_Reload2 uses.
        /// </summary>
        private void Cb_Subsystem_KeyDown(object sender, KeyEventArgs e) {
            subsystem = Cb_Subsystem.Text;
            // Each list entry examined before a match clears the server, device and property
            // boxes, so text that matches no entry leaves them empty; an empty list does nothing.
            foreach (string x in subsystem_list) {
                if (subsystem == x) {
                    Cb_Reload(3, 0, 0);
                    return;
                } else {
                    Comboboxarray = new ComboBox[] { Cb_Server, Cb_Device, Cb_Property };
                    Cb_Reset(Comboboxarray);
                }
            }
        }

        /// <summary>
        /// Same pattern one level down: a known server reloads the levels below it, and each
        /// non-matching entry clears the device and property boxes.
        /// </summary>
        private void Cb_Server_KeyDown(object sender, KeyEventArgs e) {
            server = Cb_Server.Text;
            foreach (string x in server_list) {
                if (server == x) {
                    Cb_Reload(2, 0, 0);
                    return;
                } else {
                    Comboboxarray = new ComboBox[] { Cb_Device, Cb_Property };
                    Cb_Reset(Comboboxarray);
                }
            }
        }

        /// <summary>
        /// Device level of the same key-press pattern; a match reloads the property level and each
        /// non-matching entry clears only the property box.
        /// </summary>
        private void Cb_Device_KeyDown(object sender, KeyEventArgs e) {
            device = Cb_Device.Text;
            // The property list for the typed device is requested before the text is checked
            // against device_list.
            String[] temp = FensavanUtils.GetPropertyList(protocol, context, subsystem, server, device);
            foreach (string x in device_list) {
                if (device == x) {
                    if (protocol_list == temp) {
                        break;
                    }
                    Cb_Reload(1, 0, 0);
                    return;
                } else {
                    Comboboxarray = new ComboBox[] { Cb_Property };
                    Cb_Reset(Comboboxarray);
                }
            }
        }

        /// <summary>
        /// Fills the protocol box from the library list; the box text is set from the protocol
        /// field afterwards, so with p other than 0 the previous protocol stays shown even if it is
        /// no longer in the list.
        /// </summary>
        private void Init_CB_Protocol(int p) {
            protocol_list = FensavanUtils.GetProtocolList();
            // With p == 0 an empty list would throw here, because entry 0 is read without a length
            // check; the same holds for the other Init_CB_ methods.
            if (p == 0) {
                protocol = protocol_list[0];
            }
            Cb_Protocol.Items.Clear();
            foreach (string x in protocol_list) {
                Cb_Protocol.Items.Add(x);
            }
            Cb_Protocol.Text = protocol;
        }

        /// <summary>
        /// Context list depends on the current protocol, so Init_CB_Protocol must have set protocol
        /// before this runs.
        /// </summary>
        private void Init_CB_Context(int p) {
            context_list = FensavanUtils.GetContextList(protocol);
            if (p == 0) {
                context = context_list[0];
            }
            Cb_Context.Items.Clear();
            foreach (string x in context_list) {
                Cb_Context.Items.Add(x);
            }
            Cb_Context.Text = context;
        }

        /// <summary>
        /// Subsystem list is keyed by protocol and context, both of which must already be current.
        /// </summary>
        private void Init_CB_Subsystem(int p) {
            subsystem_list = FensavanUtils.GetSubSystemList(protocol, context);
            if (p == 0) {
                subsystem = subsystem_list[0];
            }
            Cb_Subsystem.Items.Clear();
            foreach (string x in subsystem_list) {
                Cb_Subsystem.Items.Add(x);
            }
            Cb_Subsystem.Text = subsystem;
        }

        /// <summary>
        /// Server list is keyed by protocol, context and subsystem.
        /// </summary>
        private void Init_CB_Server(int p) {
            server_list = FensavanUtils.GetServerList(protocol, context, subsystem);
            if (p == 0) {
                server = server_list[0];
            }
            Cb_Server.Items.Clear();
            foreach (string x in server_list) {
                Cb_Server.Items.Add(x);
            }
            Cb_Server.Text = server;
        }

        /// <summary>
        /// Order matters: Init_CB_Device sets device and serverisdown, and Init_CB_Property reads
        /// both, so the device level must be filled first.
        /// </summary>
        private void Init_CB_Device_Property(int p) {
            Init_CB_Device("", p);
            Init_CB_Property(device, p);
        }

        /// <summary>
        /// n is passed through as the device name argument of GetDeviceList;
        /// Init_CB_Device_Property passes an empty string.
        /// </summary>
        private void Init_CB_Device(string n, int p) {
            // Any exception from the lookup is replaced by a one-entry list holding the
            // placeholder "<unavailable>", so the code below always has at least one entry.
            try {
                device_list = FensavanUtils.GetDeviceList(protocol, context, subsystem, server, n);
            } catch (Exception) {
                device_list = new string[] { "<unavailable>" };
            }
            // The placeholder is detected whether it came from the catch above or from the library
            // itself, and serverisdown then blocks every later property-level lookup.
            if (device_list.Length == 1 && device_list[0] == "<unavailable>") {
                serverisdown = true;
            } else {
                serverisdown = false;
            }
            // With p == 0 and the server down, device becomes the placeholder text itself.
            if (p == 0) {
                device = device_list[0];
            }
            Cb_Device.Items.Clear();
            foreach (string x in device_list) {
                Cb_Device.Items.Add(x);
            }
            Cb_Device.Text = device;
        }

        /// <summary>
        /// Fills the property box for device n; when the server is down the box is only emptied and
        /// addressChanged is not called.
        /// </summary>
        private void Init_CB_Property(string n, int p) {
            // The box is cleared before the serverisdown check so a stale property list never
            // stays visible for an unreachable server.
            Cb_Property.Items.Clear();
            Cb_Property.Text = "";
            if (!serverisdown) {
                try {
                    property_list = FensavanUtils.GetPropertyList(protocol, context, subsystem, server, n);
                } catch (Exception) {
                    property_list = new string[] { "<unavailable>" };
                }
                if (p == 0) {
                    property = property_list[0];
                }
                foreach (string x in property_list) {
                    Cb_Property.Items.Add(x);
                }
                Cb_Property.Text = property;
                // A fully resolved address marks the chart scaling as stale and repoints the
                // status bar viewers.
                addressChanged();
            }
        }

        /// <summary>
        /// param selects which entry of prop_info (one per property overload) supplies the data
        /// type; Bt_ChangeProp cycles it.
        /// </summary>
        private void Init_CB_Datatype(int param, int p) {
            if (!serverisdown) {
                prop_info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
                if (p == 0) {
                    datatype = prop_info[param].GetDataTypeName();
                    // For the "$DEFAULT" protocol the reported type is ignored and "string" is
                    // used.
                    if (protocol == "$DEFAULT") {
                        datatype = "string";
                    }

                }
                // A null data type leaves both data type boxes unchanged.
                if (datatype == null) {
                    return;
                }
                // Every name beginning with "STRUCT" is reduced to "STRUCT", e.g. a reported
                // "STRUCT_X" selects the plain "STRUCT" item.
                if (datatype.StartsWith("STRUCT")) {
                    datatype = "STRUCT";
                }
                // The same index is applied to Cb_InputDatatype, which assumes both boxes hold
                // their items in the same order; if no item matches, neither selection changes.
                for (int i = 0; i < Cb_Datatype.Items.Count; i++) {
                    if (Cb_Datatype.Items[i].ToString().Equals(datatype, StringComparison.InvariantCultureIgnoreCase)) {
                        Cb_Datatype.SelectedIndex = i;
                        Cb_InputDatatype.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the struct type for the current data type and prepares structObj,
        /// structOutData, structType and methodInfo; returns false when item is null or the type
        /// cannot be found among loaded assemblies.
        /// </summary>
        private bool GetStructInfo(String item) {
            if (item == null) {
                return false;
            }
            string c = null;
            // datatype_list is indexed with the Cb_Datatype item count, so its entries are taken
            // to line up one-to-one with that box's items.
            for (int i = 0; i < Cb_Datatype.Items.Count; i++) {
                if (datatype_list[i].GetCanonicalName().Equals(datatype, StringComparison.InvariantCultureIgnoreCase)) {
                    c = datatype_list[i].GetAssemblyName();
                    break;
                }
            }
            if (c == null) {
                return false;
            }
            // The assembly-qualified name is split at its first comma: for "Ns.Cls, Asm,
            // Version=..." namespaceandclass is "Ns.Cls" and assembly is "Asm, Version=..."; the
            // +2 skips the comma and the following space.
            int n = c.IndexOf(",");
            string namespaceandclass = c.Substring(0, n);
            string assembly = c.Substring(n + 2, c.Length - n - 2);
            // Only assemblies already loaded in the current AppDomain are searched, matched on
            // their full name, then on the type's full name.
            Assembly[] loadedasssemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < loadedasssemblies.Length; i++) {
                if (loadedasssemblies[i].FullName == assembly) {
                    Type[] o = loadedasssemblies[i].GetTypes();
                    for (int j = 0; j < o.Length; j++) {
                        if (o[j].FullName == namespaceandclass) {
                            methodInfo = o[j].GetMethod("GetFieldNames");
                            // The constructor receives the address "/context/server/device", the
                            // item text and datasize as an int.
                            structObj = Activator.CreateInstance(o[j], new Object[] { "/" + context + "/" + server + "/" + device, item, (int)datasize });
                            // The output buffer gets datasize elements of the struct type, and
                            // every slot is set to the one structObj reference created above.
                            structOutData = Array.CreateInstance(structObj.GetType(), (int)datasize);
                            structType = o[j];
                            for (int k = 0; k < (int)datasize; k++) {
                                ((Array)structOutData).SetValue(structObj, k);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fills both struct tables with one row per field name; nothing changes when the struct
        /// type cannot be resolved.
        /// </summary>
        private void Init_TbL(String item) {
            if (!GetStructInfo(item)) {
                return;
            }
            // GetFieldNames is called by reflection on structObj and its result is cast to a
            // string array.
            String[] structarray = (String[])methodInfo.Invoke(structObj, null);
            Array structtest = Array.CreateInstance(structObj.GetType(), 10);
            // Row counts of both tables equal the number of field names.
            TbL_info.NumberRows = structarray.Length;
            TbL_struct.NumberRows = structarray.Length;
            // structmember is never filled, so every row's input cell is set from a null entry.
            String[] structmember = new String[structarray.Length + 1];
            for (int i = 0; i < structarray.Length; i++) {
                TbL_info.SetTableValue(i, structarray[i]);
                TbL_info.SetTableInput(i, structmember[i]);
                TbL_struct.SetTableValue(i, structarray[i]);
                TbL_struct.SetTableInput(i, structmember[i]);
            }
        }

        /// <summary>
        /// param is not used; the input type comes from the box text when it is non-empty and
        /// otherwise from the current output datatype.
        /// </summary>
        private void Init_CB_InputDatatype(int param) {
            if (!serverisdown) {
                prop_info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
                datatype_input = datatype;
                // Because Init_CB_Datatype sets Cb_InputDatatype.SelectedIndex, this text usually
                // already equals the output type when the two are called in that order.
                if (Cb_InputDatatype.Text != "") {
                    datatype_input = Cb_InputDatatype.Text;
                }
                for (int i = 0; i < Cb_InputDatatype.Items.Count; i++) {
                    if (Cb_InputDatatype.Items[i].ToString().Equals(datatype_input, StringComparison.InvariantCultureIgnoreCase)) {
                        Cb_InputDatatype.SelectedIndex = i;
                        Cb_InputDatatype.Text = Cb_InputDatatype.Items[i].ToString();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With p == 0 the capacity of overload param becomes datasize; otherwise the existing
        /// datasize is only redisplayed.
        /// </summary>
        private void Init_TB_Datasize(int param, int p) {
            if (!serverisdown) {
                prop_info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
                if (p == 0) {
                    datasize = prop_info[param].GetCapacity();
                    // For "$DEFAULT" datasize becomes -1 and flags is set to its text, "-1".
                    if (protocol == "$DEFAULT") {
                        datasize = -1;
                        flags = datasize.ToString();
                    }
                }
                Tb_Datasize.Text = datasize.ToString();
            }
        }

        /// <summary>
        /// Shows the description of overload param; skipped when the server is down.
        /// </summary>
        private void Init_TB_Description(int param) {
            if (!serverisdown) {
                prop_info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
                description = prop_info[param].GetDescription();
                Tb_Description.Text = description.ToString();
            }
        }

        /// <summary>
        /// Builds the draw mode list once, refreshes the per-protocol data type names, picks a draw
        /// mode and applies it with Switch_Drawmode.
        /// </summary>
        private void Init_Drawmode(int param) {
            if (!drawModeComboDone) {
                drawModeComboDone = true;
                Cb_Drawmode.Items.Clear();
                drawmode_list = Enum.GetNames(typeof(FensavanChart.FensavanPlotMode));
                // The last plot mode name is replaced by "video". Video is not an FensavanPlotMode, so
                // it is never parsed.
                drawmode_list[drawmode_list.Length - 1] = "video";
                foreach (string item in drawmode_list) {
                    Cb_Drawmode.Items.Add(item);
                }
            }

            // Data type names are fetched again only when the protocol changes (case-insensitive);
            // a null lastDataTypeProtocol compares unequal, so the first call always fetches.
            if (!protocol.Equals(lastDataTypeProtocol, StringComparison.CurrentCultureIgnoreCase)) {
                lastDataTypeProtocol = protocol;
                DataTypeName[] dtn = FensavanUtils.GetDataTypeList(protocol);
                dataTypes = Array.ConvertAll(dtn, x => x.GetCanonicalName());
            }

            // With ChB_SDM checked the mode is chosen automatically; later assignments override
            // earlier ones, so a data type found in dataTypes ends as "textbox" even after "video"
            // was picked for IMAGE.
            if (ChB_SDM.Checked) {
                // Example: a non-channel-array property gets "polyline"; a channel array with
                // datasize 1 and a type not in dataTypes keeps the previous selection.
                if (!FensavanUserComponent.isChannelArray(prop_info[param].GetArrayType())) {
                    Cb_Drawmode.SelectedItem = "polyline";
                }
                else if (datasize > 1) {
                    Cb_Drawmode.SelectedItem = "histogram";
                }

                if (datatype == "IMAGE") {
                    Cb_Drawmode.SelectedItem = "video";
                    drawmode = "video";                    
                }

                foreach (string t in dataTypes) {
                    if (t == datatype) {
                        Cb_Drawmode.SelectedItem = "textbox";
                    }
                }
            } else {
                // With automatic selection off, reassigning the current text makes typed text that
                // matches an item the selected item.
                Cb_Drawmode.SelectedItem = Cb_Drawmode.Text;
            }
            // Any text other than "video" must be a FensavanPlotMode name (case-insensitive), or
            // Enum.Parse throws; for "video" drawmode keeps the string value set earlier.
            if (Cb_Drawmode.Text != "video") {
                drawmode = Enum.Parse(typeof(FensavanChart.FensavanPlotMode), Cb_Drawmode.Text, true);
            }
            Switch_Drawmode(drawmode);
        }

        /// <summary>
        /// Each reload button calls Cb_Update and then Cb_Reload with a fixed argument pair: (2,5),
        /// (3,3), (4,2), (5,1); Reload4 and Reload5 use the same pair.
        /// </summary>
        private void Bt_Reload1_Click(object sender, EventArgs e) {
            Cb_Update(2);
            Cb_Reload(5, 0, 0);
        }

        private void Bt_Reload2_Click(object sender, EventArgs e) {
            Cb_Update(3);
            Cb_Reload(3, 0, 0);
        }

        private void Bt_Reload3_Click(object sender, EventArgs e) {
            Cb_Update(4);
            Cb_Reload(2, 0, 0);
        }
        private void Bt_Reload4_Click(object sender, EventArgs e) {
            Cb_Update(5);
            Cb_Reload(1, 0, 0);
        }

        private void Bt_Reload5_Click(object sender, EventArgs e) {
            Cb_Update(5);
            Cb_Reload(1, 0, 0);
        }

        /// <summary>
        /// Steps to the next property overload and wraps, e.g. with 3 overloads prop_num goes 2 to
        /// 3, which is reset to 0.
        /// </summary>
        private void Bt_ChangeProp_Click(object sender, EventArgs e) {
            prop_num = prop_num + 1;
            if (prop_num == propNumOverloads) {
                prop_num = 0;
            }
            // Data type is set before the input data type, because Init_CB_InputDatatype falls
            // back to datatype and reads the selection Init_CB_Datatype just made.
            Init_TB_Datasize(prop_num, 0);
            Init_CB_Datatype(prop_num, 0);
            Init_TB_Description(prop_num);
            Init_CB_InputDatatype(prop_num);
        }

        /// <summary>
        /// Performs one read (or write and read) for the current address and shows the result in
        /// the struct table, the chart, the text display or the video control.
        /// </summary>
        private void Bt_Read_Click(object sender, EventArgs e) {
            // chart clear
            Chart.ClearScreen();
            Video.ClearScreen();
            Chart.Reset(true);

            setValidDisplay();
            // properties for struct treatment
            if (Cb_InputDatatype.SelectedItem.ToString() == "STRUCT" && protocol == "LANRONIA") {
                // Struct branch for "LANRONIA": a failed type lookup returns before any transfer,
                // and the "Last request" status is then not updated.
                if (!GetStructInfo(Cb_InfoTable.Text)) {
                    return;
                }
                fensavanLink1.LinkContext = context;
                fensavanLink1.LinkProtocol = protocol;
                fensavanLink1.LinkSubSystem = subsystem;
                fensavanLink1.LinkServer = server;
                fensavanLink1.LinkDevice = device;
                fensavanLink1.LinkProperty = property;
                fensavanLink1.LinkFlags = flags;
                // execution
                string[] members = null;
                // Writing needs both write access and the input panel; the members array has one
                // slot per table row plus a last slot holding the Cb_InfoTable text.
                if (ChB_WriteAccess.Checked && ChB_inputpanel.Checked) {
                    members = new string[TbL_info.NumberRows + 1];
                    for (int i = 0; i < members.Length - 1; i++) {
                        members[i] = TbL_info.GetTableInput(i);
                    }
                    members[members.Length - 1] = Cb_InfoTable.Text;
                    Object indata = FensavanUtils.GetDataObjectFromStringArray(protocol, structType, members);
                    fensavanLink1.Execute(structOutData, indata, flags);
                } else {
                    fensavanLink1.Execute(structOutData, null, flags);
                }
                // The first output element's text is flattened: spaces and the "{\n"/"}\n" markers
                // are removed and it is split into one "name:value" line per field.
                members = ((Array)structOutData).GetValue(0).ToString().Replace(" ", "").Replace("{\n", "").Replace("}\n", "").Split('\n');
                for (int i = 0; i < TbL_struct.NumberRows + 1; i++) {
                    // The text after the first colon is written to column 1, e.g. "speed:12" gives
                    // "12"; a line with no colon is written whole, since IndexOf returns -1 and
                    // the substring starts at 0.
                    int index = members[i].IndexOf(":");
                    string x = members[i].Substring(index + 1, members[i].Length - index - 1);
                    TbL_struct.SetTableValue(i, 1, x);
                }

            } else {
                // Non-struct branch: the same address is pushed to the link and the chart, whose
                // capacity follows datasize.
                fensavanLink1.LinkProtocol = protocol;
                fensavanLink1.LinkContext = context;
                fensavanLink1.LinkSubSystem = subsystem;
                fensavanLink1.LinkServer = server;
                fensavanLink1.LinkDevice = device;
                fensavanLink1.LinkProperty = property;
                fensavanLink1.LinkFlags = flags;
                Chart.LinkProtocol = protocol;
                Chart.LinkContext = context;
                Chart.LinkSubSystem = subsystem;
                Chart.LinkServer = server;
                Chart.LinkDevice = device;
                Chart.LinkProperty = property;
                Chart.AutoLinkCapacity = (int)datasize;
                Chart.LinkFlags = flags;

                if (Cb_Drawmode.SelectedItem.ToString() == "video"){
                    Video.LinkProtocol = protocol;
                    Video.LinkContext = context;
                    Video.LinkSubSystem = subsystem;
                    Video.LinkServer = server;
                    Video.LinkDevice = device;
                    Video.LinkProperty = property;
                }

                // The timeout field is refreshed only here, and Bt_Poll_Click reuses this stored
                // text rather than reading Tb_Timeout.
                timeout = Tb_Timeout.Text;
                int timeoutInt = 1000;
                int.TryParse(timeout, out timeoutInt);
                // datatype selection
                int datatypeselectindex = Cb_Datatype.SelectedIndex;
                // The element type comes from the assembly-qualified name at the Cb_Datatype
                // index, and the buffer has datasize elements.
                Type outputDatatype = Type.GetType(datatype_list[datatypeselectindex].GetAssemblyName());
                linkOutData = Array.CreateInstance(outputDatatype, (int)datasize);
                // deal with input data
                Object indata = null;
                // Input data is built only when the input box has lines; each line becomes one
                // string, converted with the type selected in Cb_InputDatatype.
                if (Tb_Inputdata.Lines.Length != 0) {
                    String[] tempArray = new String[Tb_Inputdata.Lines.Length];
                    datatypeselectindex = Cb_InputDatatype.SelectedIndex;
                    outputDatatype = Type.GetType(datatype_list[datatypeselectindex].GetAssemblyName());
                    for (int i = 0; i < Tb_Inputdata.Lines.Length; i++) {
                        tempArray[i] = Tb_Inputdata.Lines[i];
                    }
                    indata = FensavanUtils.GetDataObjectFromStringArray(protocol, outputDatatype, tempArray);
                }

                string drawmodeSelected = Cb_Drawmode.SelectedItem.ToString();
                if (drawmodeSelected == "video") {
                    Video.LinkProtocol = protocol;
                    Video.LinkContext = context;
                    Video.LinkSubSystem = subsystem;
                    Video.LinkServer = server;
                    Video.LinkDevice = device;
                    Video.LinkProperty = property;
                    // Video mode does a single update and detaches at once, so no continuous link
                    // is left open.
                    Video.AutoLinkUpdate = true;
                    Video.SingleUpdate();
                    Video.Detach();
                } else {
                    drawmode = Enum.Parse(typeof(FensavanChart.FensavanPlotMode), drawmodeSelected, true);
                    Chart.SetDisplayMode(drawmode);
                    
                    // The stopwatch times only the Execute call, and the elapsed time is shown as
                    // seconds with milliseconds, e.g. 1.234 s gives "Δ1.234s".
                    sw.Reset();
                    sw.Start();
                    int st = fensavanLink1.Execute(linkOutData, indata, flags, timeoutInt);
                    sw.Stop();
                    SL_timer.Text = "Δ" + sw.Elapsed.ToString((@"s\.fff")) + "s";
                    // A status of 0 counts as success; any other value switches the chart to
                    // ReadOut and shows the link's status text instead of data.
                    if (st == 0) {
                        if (Cb_Drawmode.Text == "textbox") {
                            Create_Data(linkOutData);
                            temptimestamp = fensavanLink1.GetTimeStamp();
                        } else {
                            // Axis scaling is refreshed only when the address changed since the
                            // last refresh, then the new data is drawn on a cleared chart.
                            SetChartDisplayProperties();
                            Chart.ClearScreen();
                            Chart.Draw(linkOutData);
                        }

                    } else {
                        Chart.SetDisplayMode(FensavanChart.FensavanPlotMode.ReadOut);
                        Create_Data(new String[] { fensavanLink1.GetStatusString() });
                    }

                    // The caption is updated after both success and failure, from the link's
                    // timestamp and data tag.
                    Chart_Caption(fensavanLink1.GetTimeStamp(), fensavanLink1.GetDataTag());
                }

            }
            SL_timer.Text = "Last request:" + DateTime.Now.ToString(("HH:mm:ss.fff"));
        }

        /// <summary>
        /// Called after a property list is loaded; marks the chart scaling as stale and points the
        /// status bar viewers at the new address.
        /// </summary>
        private void addressChanged() {
            needChartDisplayProperties = true;
            var serverDir = "/" + context + "/" + server;
            fensavanStatusBar1.GetCommandsViewer().SetStartupList(serverDir);
            fensavanStatusBar1.GetAlarmsViewer().SetStartupList(serverDir + "/*");
            fensavanStatusBar1.GetTrendViewer().SetStartupList(serverDir + "/" + device + "/" + property);
        }

        /// <summary>
        /// Reads axis limits and units from overload 0, whichever overload prop_num selects, and
        /// clears the flag so this runs once per address change.
        /// </summary>
        private void SetChartDisplayProperties() {
            if (!needChartDisplayProperties) { return; }
            needChartDisplayProperties = false;
            var info = FensavanUtils.GetPropertyInformation(protocol, context, subsystem, server, device, property);
            var arrayLength = info[0].GetCapacity();
            var xmin = info[0].GetXMinimum();
            var xmax = info[0].GetXMaximum();
            Chart.XMin = xmin;
            Chart.XMax = xmax;
            Chart.YMin = info[0].GetYMinimum();
            Chart.YMax = info[0].GetYMaximum();
            Chart.YAxisLabel = info[0].GetYUnits();
            Chart.XAxisLabel = info[0].GetXUnits();
            // Each sample spans (xmax - xmin) / capacity on the x axis, e.g. limits 0 to 100 with
            // capacity 50 give 2 per sample, offset by xmin.
            Chart.XScale = ((xmax - xmin) / arrayLength);
            Chart.XShift = xmin;
        }

        /// <summary>
        /// Toggles polling; CB_Enabled then locks or unlocks the address and setting controls to
        /// match.
        /// </summary>
        private void Bt_Poll_Click(object sender, EventArgs e) {
            if (polling) {
                polling = false;
            } else {
                polling = true;
            }
            CB_Enabled();

            if (polling) {
                setValidDisplay();
                Bt_Poll.Text = "Stop";
                // Video polling relies on the control's own attach with auto update, so no buffer
                // is prepared here.
                if (Cb_Drawmode.SelectedItem.ToString() == "video") {
                    Video.LinkProtocol = protocol;
                    Video.LinkContext = context;
                    Video.LinkSubSystem = subsystem;
                    Video.LinkServer = server;
                    Video.LinkDevice = device;
                    Video.LinkProperty = property;
                    Video.LinkFlags = flags;
                    Video.AutoLinkUpdate = true;
                    Video.AutoLinkAttach = true;
                    sw.Start();
                    Video.Attach();
                } else {
                    // properties and data initialization
                    Chart.LinkProtocol = protocol;
                    Chart.LinkContext = context;
                    Chart.LinkSubSystem = subsystem;
                    Chart.LinkServer = server;
                    Chart.LinkDevice = device;
                    Chart.LinkProperty = property;
                    Chart.LinkFlags = flags;
                    // Automatic attach and update are turned off so the chart attaches only
                    // through the explicit Attach call below, with the buffer built here.
                    Chart.AutoLinkAttach = false;
                    Chart.AutoLinkUpdate = false;
                    // timeout processing
                    int timeoutInt = 1000;
                    int.TryParse(timeout, out timeoutInt);
                    // datatype selection
                    int datatypeselectindex = Cb_Datatype.SelectedIndex;
                    Type datatypeSelected = Type.GetType(datatype_list[datatypeselectindex].GetAssemblyName());
                    linkOutData = Array.CreateInstance(datatypeSelected, (int)datasize);
                    // deal with input data
                    Object indata = null;
                    if (Tb_Inputdata.Lines.Length != 0) {
                        String[] tempArray = new String[Tb_Inputdata.Lines.Length];
                        datatypeselectindex = Cb_InputDatatype.SelectedIndex;
                        datatypeSelected = Type.GetType(datatype_list[datatypeselectindex].GetAssemblyName());
                        for (int i = 0; i < Tb_Inputdata.Lines.Length; i++) {
                            tempArray[i] = Tb_Inputdata.Lines[i];
                        }
                        indata = FensavanUtils.GetDataObjectFromStringArray(protocol, datatypeSelected, tempArray);
                    }
                    SetChartDisplayProperties();
                    Chart.Attach(linkOutData, indata, flags, timeoutInt);
                    sw.Start();
                }
            } else {
                // Stopping detaches both outputs, whichever one was attached.
                Chart.Detach();
                Video.Detach();
                Bt_Poll.Text = "Poll";
            }
        }

        /// <summary>
        /// timestamp is UTC and is converted to local time for display, e.g. "P/C/S/D prop @
        /// 14:05:09.123", with a second line for the data tag when the System menu item is checked.
        /// </summary>
        private void Chart_Caption(double timestamp, int tag) {
            DateTime ts = FensavanUtils.GetLocalTimefromUtc(timestamp);
            String x = ts.ToString("HH:mm:ss.fff");
            if (showSystemToolStripMenuItem.Checked) {
                string datatagStr = tag.ToString();
                Chart.FrameCaption = protocol + "/" + context + "/" + server + "/" + device + " " + property +" @ "+ x+"\r\nSystem stamp : "+datatagStr;
            }
            else
            {
                Chart.FrameCaption = protocol + "/" + context + "/" + server + "/" + device + " " + property + " @ " + x;
            }
        }

        /// <summary>
        /// Disables the address boxes, the buttons and the size, timeout and option controls while
        /// polling, and enables them otherwise.
        /// </summary>
        private void CB_Enabled() {
            Comboboxarray = new ComboBox[] { Cb_Protocol, Cb_Context, Cb_Subsystem, Cb_Server, Cb_Device, Cb_Property, Cb_Datatype, Cb_Drawmode};
            Button[] buttonarray = new Button[] { Bt_Read, Bt_Reload1, Bt_Reload2, Bt_Reload3, Bt_Reload4, Bt_Reload5, Bt_ChangeProp };

            if (polling) {
                foreach (ComboBox cb in Comboboxarray) {
                    cb.Enabled = false;
                }
                foreach (Button bt in buttonarray) {
                    bt.Enabled = false;
                }
                Tb_Datasize.Enabled = false;
                Bt_ChangeProp.Enabled = false;
                Tb_Timeout.Enabled = false;
                ChB_StockPro.Enabled = false;
                ChB_MetaPro.Enabled = false;
            } else {
                foreach (ComboBox cb in Comboboxarray) {
                    cb.Enabled = true;
                }
                foreach (Button bt in buttonarray) {
                    bt.Enabled = true;
                }
                Tb_Datasize.Enabled = true;
                Bt_ChangeProp.Enabled = true;
                Tb_Timeout.Enabled = true;
                ChB_StockPro.Enabled = true;
                ChB_MetaPro.Enabled = true; 
            }
        }

        /// <summary>
        /// Sets the Read button text and the transfer flags from the write checkbox.
        /// </summary>
        private void ChB_WriteAccess_CheckStateChanged(object sender, EventArgs e) {
            string[] info = FensavanUtils.GetConnectionFlags(protocol);
            // Any positive datasize first resets flags to "READ"; with datasize 0 or less flags
            // stays unchanged unless write is selected below.
            if (datasize > 0) {
                flags = "READ";
            }
            if (!ChB_WriteAccess.Checked && Tb_Inputdata.Text == "") {
                Bt_Read.Text = "Read";                
            } else if (!ChB_WriteAccess.Checked && Tb_Inputdata.Text != "") {
                Bt_Read.Text = "Read with Input";
            }
            if (ChB_WriteAccess.Checked) {
                // "&&" displays as a single "&" because WinForms treats one "&" as a mnemonic
                // prefix.
                Bt_Read.Text = datasize > 0 ? "Write && Read" : "Write";
                // Write is switched on only for protocols reporting more than one connection flag:
                // the "WRITE" menu item becomes the only checked one and flags becomes "WRITE".
                if (info.Length > 1) {
                    int i;
                    for (i = 0; i < dataTransferToolStripMenuItem.DropDownItems.Count; i++) {
                        if (((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Text == "WRITE") {
                            ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Checked = true;
                        }
                        else {
                            ((ToolStripMenuItem)dataTransferToolStripMenuItem.DropDownItems[i]).Checked = false;
                        }
                    }
                    flags = "WRITE";
                }
            }
        }
    }
}
