/*
 * Drives Form_InstantClient on context TEST through its private handlers, called by reflection as
 * its controls would call them. xUnit builds a new instance for each test, so each test gets a
 * freshly opened form after both JSON settings files next to the assembly are deleted; Dispose
 * closes the form and deletes them again, so saved settings don't leak between tests. Get, Call
 * and Click reach private fields and handlers; Pick sets a combo item and then runs its commit
 * handler; Browse walks subsystem, server, property and device in that order; Write turns on the
 * input panel and write access, runs one write-and-read, then switches write access off again.
 * Pump spins the message loop for a fixed time wherever results arrive asynchronously.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fensavan;
using Instant_Client;
using Xunit;

namespace Tests
{
    /// <summary>InstantClient (007) through the form's own handlers, as its controls call them, on
    /// the lanronia stand-in (context TEST, server SineServer in subsystem TST).</summary>
    public class InstantClientTests : IDisposable
    {
        /// <summary>
        /// Every field and handler reached here is a private instance member.
        /// </summary>
        const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The settings files are read from and written to the directory of the form's assembly.
        /// </summary>
        static readonly string Dir = Path.GetDirectoryName(typeof(Form_InstantClient).Assembly.Location);
        readonly Form_InstantClient f;

        /// <summary>
        /// Deleting before opening keeps a file left by an earlier run from shaping the start
        /// state.
        /// </summary>
        public InstantClientTests() { DeleteSettings(); f = Open(); }

        public void Dispose() { f.Close(); DeleteSettings(); }

        static void DeleteSettings()
        {
            File.Delete(Path.Combine(Dir, "instantclient.json"));
            File.Delete(Path.Combine(Dir, "defaultinstantclient.json"));
        }

        /// <summary>
        /// args reach the form's constructor as a command line; 200 ms of pumping lets start-up
        /// finish before assertions.
        /// </summary>
        static Form_InstantClient Open(params string[] args)
        {
            var form = new Form_InstantClient(args);
            form.Show();
            Pump(200);
            return form;
        }

        /// <summary>
        /// Runs at least one iteration even for 0 ms, processing messages every 10 ms until the
        /// deadline.
        /// </summary>
        static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); Thread.Sleep(10); } while (DateTime.Now < end);
        }

        static T Get<T>(Form_InstantClient form, string field) { return (T)typeof(Form_InstantClient).GetField(field, NP).GetValue(form); }
        T Get<T>(string field) { return Get<T>(f, field); }
        void Call(string method, params object[] args) { typeof(Form_InstantClient).GetMethod(method, NP).Invoke(f, args); }
        /// <summary>
        /// Handlers take (sender, EventArgs); the sender defaults to the form itself.
        /// </summary>
        void Click(string handler, object sender = null) { Call(handler, sender ?? f, EventArgs.Empty); }
        string Text(string control) { return Get<Control>(control).Text; }

        /// <summary>The user's pick in a combo box: the item, then the combo's commit handler.</summary>
        void Pick(string combo, string item)
        {
            Get<ComboBox>(combo).SelectedItem = item;
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, which WinForms
            // raises only for user changes, so the handler is called explicitly.
            Click(combo + "_SelectionChangeCommitted");
        }

        /// <summary>Property first, then the device: the stand-in's servers have property query precedence.</summary>
        void Browse(string property, string device = "SINEDEV_1")
        {
            Pick("Cb_Subsystem", "TST");
            Pick("Cb_Server", "SineServer");
            Pick("Cb_Property", property);
            Pick("Cb_Device", device);
        }

        void Write(string inputType, string data)
        {
            // With write access on, the Read button writes the input data and then reads back.
            Get<CheckBox>("ChB_inputpanel").Checked = true;
            Get<CheckBox>("ChB_WriteAccess").Checked = true;
            Get<ComboBox>("Cb_InputDatatype").SelectedItem = inputType;
            Get<TextBox>("Tb_Inputdata").Text = data;
            Click("Bt_Read_Click");
            // Write access is turned off and the input cleared so later Read clicks are plain
            // reads.
            Get<CheckBox>("ChB_WriteAccess").Checked = false;
            Get<TextBox>("Tb_Inputdata").Text = "";
        }

        [Fact]
        public void StartOpensOnTheFirstAddressOfTheDefaultProtocol()
        {
            Assert.Equal("LANRONIA", Text("Cb_Protocol"));
            Assert.Equal("TEST", Text("Cb_Context"));
            Assert.NotEqual("", Text("Cb_Property"));
            Assert.False(Get<Panel>("Pn_input").Visible);
            // The first property holds structs: Read fills the struct table.
            Assert.Equal("STRUCT", Text("Cb_Datatype"));
            Click("Bt_Read_Click");
            Assert.True(Get<FensavanTable>("TbL_struct").Visible);
            Assert.NotEqual("", Get<FensavanTable>("TbL_struct").tblLst[0].cells[1].valLab.Text);
        }

        [Fact]
        public void BrowsingListsTheServersDevicesAndProperties()
        {
            Browse("Sine");
            // Exactly the four devices, in this order; the device picked by Browse is SINEDEV_1.
            Assert.Equal(new object[] { "SINEDEV_0", "SINEDEV_1", "SINEDEV_2", "SINEDEV_3" }, Get<ComboBox>("Cb_Device").Items.Cast<object>());
            Assert.Equal("SINEDEV_1", Text("Cb_Device"));
            Assert.Equal("256", Text("Tb_Datasize"));
            Assert.StartsWith("sine curve", Text("Tb_Description"));
            // Stock properties such as DEVICES join the property list alongside Sine.
            Get<CheckBox>("ChB_StockPro").Checked = true;
            Assert.Contains("DEVICES", Get<ComboBox>("Cb_Property").Items.Cast<string>());
            Assert.Contains("Sine", Get<ComboBox>("Cb_Property").Items.Cast<string>());
            // a server whose devices have no properties, then META alone on it
            Get<CheckBox>("ChB_StockPro").Checked = false;
            Pick("Cb_Subsystem", "ALM");
            Pick("Cb_Server", "CAS.ARCHIVE");
            // This server's devices have no properties, so the box shows "unavailable" even with
            // META properties turned on.
            Assert.Equal("unavailable", Text("Cb_Property"));
            Get<CheckBox>("ChB_MetaPro").Checked = true;
            Assert.Equal("unavailable", Text("Cb_Property"));
            // a typed subsystem that is not listed clears the boxes below it
            Get<ComboBox>("Cb_Subsystem").Text = "NOSUB";
            // Enter with an unlisted subsystem typed in clears the server box below it.
            Call("Cb_Subsystem_KeyDown", f, new KeyEventArgs(Keys.Enter));
            Assert.Equal("", Text("Cb_Server"));
        }

        [Fact]
        public void ReadShowsIntegersAsTextInEachNumberFormat()
        {
            Browse("Numbers");
            // Two INT32 values, 255 and 5, one per line; the first is the one checked.
            Write("INT32", "255\r\n5");
            Assert.Equal("textbox", Text("Cb_Drawmode"));
            var format = Get<ComboBox>("Cb_singlecharttype");
            // Format indexes 0, 1 and 2 show 255 as decimal, binary 11111111 and hex FF, each
            // after ": " and followed by a newline.
            string[] expected = { "255", "11111111", "FF" };
            for (int i = 0; i < expected.Length; i++)
            {
                format.SelectedIndex = i;
                Click("Bt_Read_Click");
                Assert.StartsWith(": " + expected[i] + Environment.NewLine, Text("Tb_textbox"));
            }
            Assert.Contains("SINEDEV_1 Numbers @", Text("Lb_Des"));
        }

        [Fact]
        public void ReadDrawsTheSineAndSwapsItsAxes()
        {
            Browse("Sine");
            Pick("Cb_Drawmode", "polyline");
            Click("Bt_Read_Click");
            var chart = Get<FensavanChart>("Chart");
            // Handle -1 reads the chart's current trace; 256 points with values beyond ±0.5 show
            // the sine was drawn.
            double[] y = chart.GetDrawnYData(-1);
            Assert.Equal(256, y.Length);
            Assert.True(y.Max() > 0.5 && y.Min() < -0.5);
            Assert.True(chart.Visible);
            Get<CheckBox>("ChB_switchXY").Checked = true;
            // Swapping axes moves the previous Y data onto X unchanged.
            Assert.Equal(y, chart.GetDrawnXData(-1));
        }

        [Fact]
        public void WriteSetsTheAmplitudeThatAReadShows()
        {
            Browse("Amplitude", "SINEDEV_2");
            Pick("Cb_Drawmode", "textbox");
            Get<CheckBox>("ChB_inputpanel").Checked = true;
            Get<CheckBox>("ChB_WriteAccess").Checked = true;
            // The button caption shows the write mode; after Write turns write access off it reads
            // "Read" again.
            Assert.Equal("Write && Read", Text("Bt_Read"));
            Write("SINGLE", "3");
            Assert.Equal("Read", Text("Bt_Read"));
            Click("Bt_Read_Click");
            Assert.Equal(": 3" + Environment.NewLine, Text("Tb_textbox"));
            // Leaves SINEDEV_2's amplitude at 1 after the test.
            Write("SINGLE", "1");
        }

        [Fact]
        public void PollRedrawsOnEachUpdateUntilStopped()
        {
            Browse("Sine");
            Pick("Cb_Drawmode", "polyline");
            Click("Bt_Poll_Click");
            Assert.Equal("Stop", Text("Bt_Poll"));
            // The server box stays disabled while polling runs.
            Assert.False(Get<ComboBox>("Cb_Server").Enabled);
            var chart = Get<FensavanChart>("Chart");
            Pump(1500);
            double[] first = chart.GetDrawnYData(-1);
            Pump(1500);
            // Two snapshots 1.5 s apart differ, so the chart is redrawn on each update.
            Assert.NotEqual(first, chart.GetDrawnYData(-1));
            Assert.StartsWith("Δ", ((ToolStripStatusLabel)Get<ToolStripItem>("SL_timer")).Text);
            Click("Bt_Poll_Click");
            Assert.Equal("Poll", Text("Bt_Poll"));
            Assert.True(Get<ComboBox>("Cb_Server").Enabled);
        }

        [Fact]
        public void StructPropertyFillsTheTablesAndWritesTheInputTable()
        {
            Browse("Info", "SINEDEV_2");
            Assert.Equal("STRUCT", Text("Cb_Datatype"));
            Get<CheckBox>("ChB_inputpanel").Checked = true;
            Click("Bt_Read_Click");
            FensavanTable output = Get<FensavanTable>("TbL_struct"), input = Get<FensavanTable>("TbL_info");
            Assert.True(output.Visible);
            Assert.Equal("SINEDEV_2", output.tblLst[0].cells[1].valLab.Text);
            // Copies the current values into the input table; row 3 shows the size 256.
            Click("Bt_ReadStrCon_Click");
            Assert.Equal("256", input.GetTableInput(3));
            Get<CheckBox>("ChB_WriteAccess").Checked = true;
            // Row 1 written as 3 must show up in the read-back output table; row 1 is then written
            // back to 1, as write access is still on.
            input.SetTableInput(1, "3");
            Click("Bt_Read_Click");
            Assert.Equal("3", output.tblLst[1].cells[1].valLab.Text);
            input.SetTableInput(1, "1");
            Click("Bt_Read_Click");
        }

        [Fact]
        public void ImagePropertyIsDrawnInTheVideoPanel()
        {
            Browse("Image");
            Assert.Equal("IMAGE", Get<ComboBox>("Cb_Datatype").SelectedItem);
            Pick("Cb_Drawmode", "video");
            // Video mode shows the video panel in place of the chart.
            Assert.True(Get<Panel>("Pn_video").Visible);
            Assert.False(Get<FensavanChart>("Chart").Visible);
            Click("Bt_Read_Click");
            var box = (PictureBox)typeof(FensavanVideo).GetField("imageBox", NP).GetValue(Get<FensavanVideo>("Video"));
            // imageBox is the video control's private PictureBox; the frame is 64×48.
            Assert.Equal(new Size(64, 48), box.Image.Size);
            Assert.Contains("SINEDEV_1 Image @", Text("Lb_videotext"));
        }

        [Fact]
        public void OverloadButtonIsOffForASingleOverload()
        {
            Browse("Sine");
            // A property with a single overload leaves the button disabled, and calling its
            // handler leaves the overload index at 0.
            Assert.False(Get<Button>("Bt_ChangeProp").Enabled);
            Click("Bt_ChangeProp_Click");
            Assert.Equal(0, Get<int>("prop_num"));
        }

        [Fact]
        public void InfoShowsTheConnectionOfTheAddress()
        {
            Browse("Sine");
            Click("Bt_Info_Click");
            Assert.Contains("/TEST/SineServer/SINEDEV_1", Text("Tb_textbox"));
            Assert.True(Get<Panel>("Pn_textbox").Visible);
        }

        [Fact]
        public void SavedSettingsComeBackOnTheNextStartUserOverDefault()
        {
            Browse("Sine", "SINEDEV_3");
            // The default file gets SINEDEV_3; the user file then gets SINEDEV_2 and the
            // system-stamp option.
            Call("Create_defaultpropertyfile");
            Pick("Cb_Device", "SINEDEV_2");
            Get<ToolStripMenuItem>("showSystemToolStripMenuItem").Checked = true;
            Call("Create_propertyfile");
            // The next start must take the user file's device over the default's, and the window
            // width must match.
            using (var next = Open())
            {
                Assert.Equal("SineServer", Get<ComboBox>(next, "Cb_Server").Text);
                Assert.Equal("SINEDEV_2", Get<ComboBox>(next, "Cb_Device").Text);
                Assert.Equal("Sine", Get<ComboBox>(next, "Cb_Property").Text);
                Assert.True(Get<ToolStripMenuItem>(next, "showSystemToolStripMenuItem").Checked);
                Assert.Equal(f.Width, next.Width);
            }
        }

        [Fact]
        public void CloneArgumentsOpenTheSameAddressWithTheInputPanel()
        {
            Browse("Sine", "SINEDEV_2");
            Get<CheckBox>("ChB_inputpanel").Checked = true;
            // CloneToolStripMenuItem_Click up to the start of the new process, which gets json1.
            typeof(Form_InstantClient).GetField("clone", NP).SetValue(f, true);
            Call("Json_save", false, null);
            using (var clone = Open(Get<string>("json1")))
            {
                Assert.Equal("SINEDEV_2", Get<ComboBox>(clone, "Cb_Device").Text);
                Assert.Equal("Sine", Get<ComboBox>(clone, "Cb_Property").Text);
                Assert.True(Get<CheckBox>(clone, "ChB_inputpanel").Checked);
                Assert.Equal(f.Width, clone.Width);
            }
            // typed on the command line, the last value has no comma
            using (var typed = Open("{", "clone:", "true,", "protocol:", "LANRONIA,", "context:", "TEST,", "subsystem:", "TST,", "server:", "SineServer,", "property:", "Sine,", "device:", "SINEDEV_2", "}"))
                Assert.Equal("SINEDEV_2", Get<ComboBox>(typed, "Cb_Device").Text);
        }

        [Fact]
        public void ViewThemesReloadNamesAndAlwaysOnTop()
        {
            Click("DisplaymodeSet_Click", Get<ToolStripMenuItem>("darkToolStripMenuItem"));
            // The dark theme sets both the back colour and the stored colour mode name.
            Assert.Equal(ColorTranslator.FromHtml("#2b2b2b").ToArgb(), f.BackColor.ToArgb());
            Assert.Equal("Dark", Get<string>("colormode"));
            int protocols = Get<ComboBox>("Cb_Protocol").Items.Count;
            Click("ReloadNamesToolStripMenuItem_Click");
            // Reloading names must rebuild the protocol list with the same number of entries.
            Assert.Equal(protocols, Get<ComboBox>("Cb_Protocol").Items.Count);
            // Checking the menu item makes the form topmost.
            Get<ToolStripMenuItem>("alwaysOnTopToolStripMenuItem").Checked = true;
            Assert.True(f.TopMost);
        }

        [Fact]
        public void ReadAfterADeviceChangeKeepsThatDevicesValue()
        {
            // SINEDEV_0's frequency (1) is one that no test writes
            Browse("Frequency", "SINEDEV_3");
            // Reads SINEDEV_3, then SINEDEV_0; after 1.5 s of pumping the text must still show
            // SINEDEV_0's frequency, not SINEDEV_3's.
            Pick("Cb_Drawmode", "textbox");
            Click("Bt_Read_Click");
            Pick("Cb_Device", "SINEDEV_0");
            Click("Bt_Read_Click");
            Pump(1500);
            Assert.Equal(": 1" + Environment.NewLine, Text("Tb_textbox"));
        }

        [Fact]
        public void ReadInTextModeShowsTheSystemStamp()
        {
            Browse("Frequency");
            Pick("Cb_Drawmode", "textbox");
            // With the system stamp shown, text mode puts it in the Lb_tt label.
            Get<ToolStripMenuItem>("showSystemToolStripMenuItem").Checked = true;
            Click("Bt_Read_Click");
            Assert.StartsWith("System stamp : ", Text("Lb_tt"));
        }

        [Fact]
        public void SystemStampIsTheSystemStampOfTheRead()
        {
            Browse("Sine");
            Pick("Cb_Drawmode", "polyline");
            Get<ToolStripMenuItem>("showSystemToolStripMenuItem").Checked = true;
            Click("Bt_Read_Click");
            // In chart mode the stamp goes into the frame caption and must not be 0.
            Assert.DoesNotContain("System stamp : 0", Get<FensavanChart>("Chart").FrameCaption);
        }

        [Fact]
        public void FailedReadInAChartModeShowsTheStatusText()
        {
            Browse("Sine");
            Pick("Cb_Drawmode", "polyline");
            // A device that doesn't exist makes the read fail; the status text then appears in the
            // text panel instead of the chart.
            Get<ComboBox>("Cb_Device").Text = "SINEDEV_9";
            Click("Bt_Read_Click");
            Assert.True(Get<Panel>("Pn_textbox").Visible);
            Assert.NotEqual("", Text("Tb_textbox"));
        }

        [Fact]
        public void OnePointChartSurvivesTheInputPanel()
        {
            Browse("Amplitude", "SINEDEV_0");
            Pick("Cb_Drawmode", "polyline");
            Click("Bt_Read_Click");
            // A one-value property drawn as a polyline keeps the chart visible after the input
            // panel opens.
            Get<CheckBox>("ChB_inputpanel").Checked = true;
            Assert.True(Get<FensavanChart>("Chart").Visible);
        }

        [Fact]
        public void InfoOnAnUnknownServerIsUnavailable()
        {
            Browse("Sine");
            Get<ComboBox>("Cb_Server").Text = "NOSERVER";
            Click("Bt_Info_Click");
            // Info on an unknown server shows "<unavailable>".
            Assert.Equal("<unavailable>", Text("Tb_textbox"));
        }

        [Fact]
        public void ExportAfterAReadWritesTheValuesShown()
        {
            Browse("Sine");
            Pick("Cb_Drawmode", "polyline");
            Click("Bt_Read_Click");
            string path = Path.Combine(Path.GetTempPath(), "ic-export.txt");
            // Deleting first keeps a file from an earlier run from satisfying the line count.
            File.Delete(path);
            // The save dialog (Mono's own form) gets the path in its file name box and is accepted.
            var t = new System.Windows.Forms.Timer { Interval = 300 };
            t.Tick += (s, e) =>
            {
                t.Stop();
                // The save dialog is the last open form; the combo still holding the default name
                // gets the full path, and the accept button confirms it.
                Form d = Application.OpenForms.Cast<Form>().Last();
                Controls(d).OfType<ComboBox>().First(c => c.Text == "newfile.txt").Text = path;
                ((Button)d.AcceptButton).PerformClick();
            };
            t.Start();
            Click("ExportDataToolStripMenuItem_Click");
            // One line per value of the 256-sample sine read above.
            Assert.Equal(256, File.ReadAllLines(path).Length);
        }

        /// <summary>
        /// Pre-order flattening of a control and all its descendants.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));
        }

        [Fact]
        public void ReloadNamesAfterASettingsStartKeepsTheProtocol()
        {
            Call("Create_propertyfile");
            using (var next = Open())
            {
                // The handler is called on the second form, which started from the saved settings,
                // and must keep LANRONIA selected.
                typeof(Form_InstantClient).GetMethod("ReloadNamesToolStripMenuItem_Click", NP).Invoke(next, new object[] { next, EventArgs.Empty });
                Assert.Equal("LANRONIA", Get<ComboBox>(next, "Cb_Protocol").Text);
            }
        }

        [Fact]
        public void StatusBarViewersFollowTheAddress()
        {
            Browse("Sine", "SINEDEV_2");
            var bar = Get<FensavanStatusBar>("fensavanStatusBar1");
            Assert.Equal(new[] { "/TEST/SineServer" }, bar.GetCommandsViewer().GetStartupList());
            Assert.Equal(new[] { "/TEST/SineServer/*" }, bar.GetAlarmsViewer().GetStartupList());
            Assert.Equal(new[] { "/TEST/SineServer/SINEDEV_2/Sine" }, bar.GetTrendViewer().GetStartupList());
        }
    }
}
