/*
 * Shows particle-count and rate trends from many accelerator readouts as one scrolling chart, with
 * a checkbox per trace and a few derived curves. Each CurrentDisplay in displays is built from an
 * address path, a second name string and its checkbox. A cycle-number link only raises doUpdate.
 * The 50 ms timer then runs update(), which derives averages and efficiency, pushes each display's
 * newest value into its history and redraws unless paused. A second link sets cycleFast, which
 * makes every update push two samples instead of one. Designer properties decide which traces
 * start linking and which checkboxes are listed, and a context menu launches up to four configured
 * programs.
 */
namespace D2StromCtrl {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Drawing;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics;
    using System.Windows.Forms;

    using Fensavan;

    /// <summary>
    /// Owns the displays array and all derived history arrays. InitializeComponent creates the
    /// child controls and the constructor then wires displays to them. The properties below index
    /// into displays, so they rely on the constructor having finished.
    /// </summary>
    public class D2StromControl : UserControl {

        /// <summary>
        /// Member order follows the displays array built in the constructor, so casting a member to
        /// int gives its display index. It covers only the first 16 displays, not the six test-beam
        /// ones.
        /// </summary>
        public enum CurrentPlotIndex {
            idx_IA05,
            idx_IA07,
            idx_IL01,
            idx_IPIA,
            idx_IL23,
            idx_IL119,
            idx_ID01,
            idx_ID05,
            idx_ID17,
            idx_R11,
            idx_R06,
            idx_E03,
            idx_E182,
            idx_DIP3BT,
            idx_DIP3B,
            idx_CL
        };

        #region designer fields
        internal FensavanChart D2CurChart;
        public CheckBox cha05;
        public CheckBox cha07;
        public CheckBox chl01;
        public CheckBox chPIA;
        public CheckBox chL23;
        public CheckBox chL119;
        public CheckBox chD01;
        public CheckBox chav;
        public CheckBox chD05;
        public CheckBox cheff;
        public CheckBox chrms;
        public CheckBox chD17;
        public CheckBox chE03;
        public CheckBox chE182;
        public CheckBox chdip3b1T;
        public CheckBox chdip3b;
        public CheckBox chcl;
        public CheckBox chR11;
        public CheckBox chR06;
        public CheckBox chTB21R;
        public CheckBox chTB22R;
        public CheckBox chTB24R;
        public CheckBox chTB21S;
        public CheckBox chTB22S;
        public CheckBox chTB24S;
        /// <summary>
        /// The two links behind cycleFast (CycLnk) and doUpdate (CycNrLnk); their handlers are
        /// wired in InitializeComponent.
        /// </summary>
        private FensavanComponent CycLnk;
        private FensavanComponent CycNrLnk;
        private Label label1;
        private Label label2;
        private Timer updTmr;
        internal ToolTip toolTip1;
        private Button btnPause;
        private Button btnResume;
        private FensavanOval indPause;
        private NumericUpDown udYMax;
        private IContainer components = null;
        #endregion

        /// <summary>
        /// Flags indexed by display position; 32 slots leave room beyond the 22 displays.
        /// displayIsShown feeds setIsShown, and displayIsHidden decides which checkboxes
        /// fixCheckBoxes lists.
        /// </summary>
        bool[] displayIsShown = new bool[32] ;
        bool[] displayIsHidden = new bool[32] ;
        string ctrlApps = "";
        string ctrlAppsText = "";
        /// <summary>
        /// Four slots filled from the ';'-separated property strings; slot 0 of ctrlAppText holds a
        /// default label until SetControlPanelText overwrites it.
        /// </summary>
        protected string[] ctrlApp = { "", "", "", "" };
        protected string[] ctrlAppText = { "Control Panel", "", "", "" };
        /// <summary>
        /// Count of names from the last SetControlPanel call; the menu handler only launches
        /// indices below it, while entries past it may remain in ctrlApp.
        /// </summary>
        int nctrlApps = 0;

        /// <summary>
        /// Positions in displays. The first 16 mirror CurrentPlotIndex, and idx_T21R marks where
        /// the six test-beam displays begin, which setTBVisible starts together. The three spill
        /// displays after idx_T24R have no named index.
        /// </summary>
        int idx_IA05 = 0, idx_IA07 = 1, idx_IL01 = 2, idx_IPIA = 3,
            idx_IL23 = 4, idx_IL119 = 5, idx_ID01 = 6, idx_ID05 = 7, idx_ID17 = 8,
            idx_R11 = 9, idx_R06 = 10, idx_E03 = 11, idx_E182 = 12, idx_DIP3BT = 13,
            idx_DIP3B = 14, idx_CL = 15, idx_T21R = 16, idx_T22R = 17, idx_T24R = 18;

        CheckBox[] tbSet = null;
        CheckBox[] aveSet = null;
        CheckBox[] ccbSet = null;

        /// <summary>
        /// ready stays false until the constructor has built displays, so an early cycle-number
        /// update cannot set doUpdate and make the timer touch displays too soon.
        /// </summary>
        bool ready = false;
        bool cycleFast = false;
        internal bool doUpdate = false;

        /// <summary>
        /// Pausing stops only the redraw; update() still rotates every history, so resuming shows
        /// the data gathered meanwhile.
        /// </summary>
        bool paused;

        CurrentDisplay[] displays;
        /// <summary>
        /// Derived histories of the display length. eff holds the per-cycle ratio, the _av arrays
        /// hold moving averages, idm/ipm hold 60-sample means, and idrms holds the largest drop
        /// below the mean.
        /// </summary>
        float[] eff = new float[CurrentDisplay.ARRAY_SIZE];
        float[] id05_av = new float[CurrentDisplay.ARRAY_SIZE], il123_av = new float[CurrentDisplay.ARRAY_SIZE], il119_av = new float[CurrentDisplay.ARRAY_SIZE], eff_av = new float[CurrentDisplay.ARRAY_SIZE];
        float[] idm = new float[CurrentDisplay.ARRAY_SIZE], ipm = new float[CurrentDisplay.ARRAY_SIZE], idrms = new float[CurrentDisplay.ARRAY_SIZE];
        /// <summary>
        /// depth_av + 1 = 11 samples enter each moving average; the result is written iav = 5 slots
        /// before the newest one and copied forward to the end.
        /// </summary>
        int depth_av = 10;
        int iav = 5;
        /// <summary>
        /// Running sums of ID05 and IL23 values and their sample counters. zt and t rise together,
        /// and both reset when t reaches 60.
        /// </summary>
        float idmav = 0, ipmav = 0;
        int zt = 0, t = 0;

        /// <summary>
        /// Visibility flags for the three checkbox groups; while CCBvisible is false, the other two
        /// are forced false.
        /// </summary>
        bool TBvisible = false;
        bool AVEvisible = false;
        internal bool CCBvisible = true;

        /// <summary>
        /// Read once during construction; it is true only while a designer hosts the control, and
        /// setIsShown and setTBVisible then start no links.
        /// </summary>
        bool isDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
        bool tttOn = false;
        /// <summary>
        /// Counts timer ticks modulo 20 to drive the pause indicator's blink.
        /// </summary>
        int ticks = 0;

        /// <summary>
        /// InitializeComponent has to run first because each CurrentDisplay receives one of the
        /// checkboxes it creates; before that call the checkbox fields are null.
        /// </summary>
        public D2StromControl() {
            // This call is required by the Windows Forms Designer.
            InitializeComponent();
            
            // Add any initialization after the InitializeComponent() call
            displays = new CurrentDisplay[] {
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-A05", "BunchParticlesE9.SCH", this, cha05),
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-A07", "BunchParticlesE9.SCH", this, cha07),
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-L01", "BunchParticlesE9.SCH", this, chl01),
                new CurrentDisplay("/LINAC2/PiaIdc/IMD-PIA20", "TeilchenEj.SCH", this, chPIA),
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-L23", "BunchParticlesE9.SCH", this, chL23),
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-L119", "BunchParticlesE9.SCH", this, chL119),
                new CurrentDisplay("/LINAC2/Bunche_L2/IMA-DE01", "BunchParticlesE9.SCH", this, chD01),
                new CurrentDisplay("/TELRATEC2/Bunche.DE05/IMA-DE05", "BunchParticlesE9.SCH", this, chD05),
                new CurrentDisplay("/TELRATEC2/Bunche.DE17/IMA-DE05", "BunchParticlesE9.SCH", this, chD17),
                new CurrentDisplay("/TELRATEC2/Bunche.RWeg/IMA-R-11", "BunchParticlesE9.SCH", this, chR11),
                new CurrentDisplay("/TELRATEC2/Bunche.RWeg/IMA-R-06", "BunchParticlesE9.SCH", this, chR06),
                new CurrentDisplay("/PETRA/Bunche_EWeg/IMA-E03", "BunchParticlesE9.SCH", this, chE03),
                new CurrentDisplay("/PETRA/Bunche_EWeg/IMA-E182", "BunchParticlesE9.SCH", this, chE182),
                new CurrentDisplay("/PETRA/Bunche_PETRA/IMA", "Diff_1stTurn", this, chdip3b1T),
                new CurrentDisplay("/PETRA/Bunche_PETRA/IMA", "BuCurrentsDiff", this, chdip3b),
                new CurrentDisplay("/PETRA/P960_TFB/ver", "SweepFreq_low", this, chcl),
                new CurrentDisplay("/TELRATEC2/BeamRates.TB21/TB21", "ParticleRate", this, chTB21R),
                new CurrentDisplay("/TELRATEC2/BeamRates.TB22/TB22", "ParticleRate", this, chTB22R),
                new CurrentDisplay("/TELRATEC2/BeamRates.TB24/TB24", "ParticleRate", this, chTB24R),
                new CurrentDisplay("/TELRATEC2/SpilSignals/Spil21", "SpillIntegral", this, chTB21S),
                new CurrentDisplay("/TELRATEC2/SpilSignals/Spil22", "SpillIntegral", this, chTB22S),
                new CurrentDisplay("/TELRATEC2/SpilSignals/Spil24", "SpillIntegral", this, chTB24S) };
                // Per-display settings are applied by index, so they depend on the order of the
                // array above. A05 and both P3 traces get scale factors, and the six linac traces
                // get a readback delay.
                displays[idx_IA05].SetScaleFactor(1.4f);
                displays[idx_DIP3B].SetScaleFactor(0.048f);
                displays[idx_DIP3BT].SetScaleFactor(0.048f);
                displays[idx_IA05].SetReadbackDelay(true);
                displays[idx_IA07].SetReadbackDelay(true);
                displays[idx_IL01].SetReadbackDelay(true);
                displays[idx_IL119].SetReadbackDelay(true);
                displays[idx_IL23].SetReadbackDelay(true);
                displays[idx_ID01].SetReadbackDelay(true);

                // Starts links only for plots already flagged as shown; setIsShown starts the
                // others when a Show property is set later, setTBVisible the test-beam ones.
                for (int i = 0 ; i < displays.Length ; i++) {
                    if (displayIsShown[i]) {
                        displays[i].SetShown(true);
                        displays[i].SetChecked(true);
                        displays[i].StartLink(100);
                    }
                }

            // Resume starts disabled and the pause dot hidden, matching paused being false.
            // Setting ready here opens the gate in CycNrLnk_fensavanLinkUpdate.
            btnResume.Enabled = false;
            ready = true;
            indPause.Visible = false;

            // collect our own sets of CheckBoxes
             tbSet = new CheckBox[] { chTB21R, chTB22R, chTB24R, chTB21S, chTB22S, chTB24S };
            // aveSet includes chcl, the checkbox of the CL display, so hiding the averages group
            // also unchecks the clearing trace.
            aveSet = new CheckBox[] { chav, cheff, chcl, chrms };
            // Only the length of this set matters to fixCheckBoxes, which indexes displays[i].cb
            // for i below 15 (A05 to DIP3B), so the order here can differ from the displays order.
            ccbSet = new CheckBox[] {
                cha05, cha07, chl01, chPIA, chL23, chL119,
                chD01, chD05, chD17, chE03, chE182, chR11, chR06,
                chdip3b, chdip3b1T };

            // add event handler to more options in control panel 
            D2CurChart.ContextMenuMoreOptionsClick += new FensavanChart.showMoreOptionsEventHandler(fensavanPlot_ContextMenuMoreOptionsClick);
        }
        
        /// <summary>
        /// Stacks the visible checkboxes of the first 15 displays at x 590, 15 pixels apart, and
        /// skips hidden ones so no gaps remain. For example, with A07 hidden, L01 moves up to y 19.
        /// Layout is suspended during the moves and the control is repainted afterwards.
        /// </summary>
        void fixCheckBoxes() {
            SuspendLayout();
            for (int i = 0, j = 0; i < ccbSet.Length; i++) {
                if (!displayIsHidden[i]) {
                    displays[i].cb.Location = new Point(590, 4 + j * 15);
                    displays[i].cb.Visible = true;
                    j++;
                }
                else {
                    displays[i].cb.Visible = false;
                }
            }
            ResumeLayout();
            Refresh();
        }

        /// <summary>
        /// provide the names applications that are to be used as control panels. 
        /// These names are the names the system is to find in the application path list.
        /// </summary>
        /// <param name="value"></param>
        public void SetControlPanel(string value) {
            // ignore null
            if (value == null) value = "";
            // The raw string is kept for the property getter, and empty entries from doubled or
            // trailing ';' are dropped before copying. ctrlApp has four slots, so the list must
            // hold at most four names.
            ctrlApps = value;
            string[] s = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            s.CopyTo(ctrlApp, 0);
            nctrlApps = s.Length;
        }

        /// <summary>
        /// provide menu options that are to show up in the context menu, e.g. analysis programs.
        /// </summary>
        /// <param name="value"></param>
        public void SetControlPanelText(string value) {
            // ignore null
            if (value == null) value = "";
            // The whole string goes to the chart, which builds the menu items from it; the split
            // copy in ctrlAppText has the same four-slot limit as ctrlApp.
            ctrlAppsText = value;
            
            // set context menu options
            D2CurChart.SetMoreOptionsList(ctrlAppsText);
            string[] s = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            s.CopyTo(ctrlAppText, 0);
        }

        /// <summary>
        /// launch the application behind a context menu element.
        /// </summary>
        /// <param name="i"></param>
        public void LaunchApp(int i) {

            // Accepts any of the four slots; the menu handler applies the tighter nctrlApps limit
            // before calling.
            if ((i < 0) || (i >= ctrlApp.Length)) return;
            // rely on the OS to find application
            if (ctrlApp[i].Length > 0) {
                string path = ctrlApp[i].Trim();
                string arg = null;
                // Everything after the first space becomes the argument string: "tool.exe -v x"
                // gives path "tool.exe" and arguments "-v x". A name without a space runs with no
                // arguments.
                int j = path.IndexOf(' ');
                if (j > 0) {
                    arg = path.Substring(j+1);
                    path = path.Substring(0,j);
                }

                // special exception for 'cmd.exe' launches
                bool isCMDLaunch = path.Equals("cmd.exe", StringComparison.CurrentCultureIgnoreCase);
                // File.Exists resolves a relative name against the working directory, not the
                // search path, so cmd.exe skips that check and is left to Process.Start to locate.
                if (!isCMDLaunch) {
                    // check for valid file
                    if (!File.Exists(path)) {
                        // complain and punt
                        MessageBox.Show("The control panel application '" + path + "' was not found in the path given.");
                        return;
                    }
                }

                // The Process object is not kept, so nothing here waits for or observes the
                // program after it starts.
                Process p = new Process();
                p.StartInfo.FileName = path;
                p.StartInfo.Arguments = arg;
                p.EnableRaisingEvents = true;
                p.Start();

            }
        }

        private void fensavanPlot_ContextMenuMoreOptionsClick(object sender, EventArgs e) {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem == null) return;
            // Tag is unboxed to int, so every menu item routed here must carry a boxed int index.
            int i = (int)menuItem.Tag;
            if ((i < 0) || (i >= nctrlApps)) return;
            LaunchApp(i);
        }

        private void CycLnk_fensavanLinkUpdate(object sender, Fensavan.Link lnk) {
            int d = lnk.GetOutputDataAsInteger();
            // Values above 5 switch every later update to two samples per cycle, and a value of 5
            // or less switches back to one.
            cycleFast = (d > 5);            
        }

        void CycNrLnk_fensavanLinkUpdate(object sender, Fensavan.Link lnk) {
            // Only raises a flag and leaves the work to the timer tick, so several cycle updates
            // between two ticks lead to one update() call.
            if (ready) doUpdate = true;
        }

        /// <summary>
        /// Runs from update() before the displays rotate, so values still ends with the previous
        /// cycle while value holds the current one. It maintains three derived histories: 60-sample
        /// means with the largest drop below the mean, a per-cycle efficiency, and moving averages
        /// over the last depth_av + 1 entries.
        /// </summary>
        private void updateAves() {
            // One slot per update normally and two when cycleFast, matching the samples update()
            // pushes into each display.
            float[] val = cycleFast ? new float[] { 0, 0 } : new float[] { 0 };
            int n = CurrentDisplay.ARRAY_SIZE;
            // collect mean values for 60 cycles
            // 
            // note, the 60 cycle mean value actually plotted
            // depends on the plotting phase when the pausing begins
            //
            if (t == 60) {
                // zt counts every sample, including those skipped by the 0.1 threshold. For
                // example, 50 summed values of 10 plus 10 skipped samples give 500 / 60 ≈ 8.3.
                if (zt > 0) {
                    idmav /= zt;
                    ipmav /= zt;
                }

                // Shifts idm left by val.Length slots, dropping the oldest, then fills the freed
                // tail with the mean; ipm is handled the same way below.
                Array.Copy(idm.Clone() as float[], val.Length, idm, 0, n - val.Length);
                for (int i=0; i < val.Length; i++) val[i] = idmav;
                Array.Copy(val, 0, idm, n - val.Length, val.Length);
                
                Array.Copy(ipm.Clone() as float[], val.Length, ipm, 0, n - val.Length);
                for (int i=0; i < val.Length; i++) val[i] = ipmav;
                Array.Copy(val, 0, ipm, n - val.Length, val.Length);

                // n now indexes the newest slot. idrms there becomes the largest amount by which
                // any of the last t = 60 ID05 samples above 0.1 falls below the mean; for example,
                // mean 8 and a sample of 5.5 give 2.5.
                n--;
                idrms[n] = 0;
                for (int i = 0; i < t; i++) {
                    if (idmav - displays[idx_ID05].values[n-i] > idrms[n]
                        && displays[idx_ID05].values[n-i] > 0.1)
                        idrms[n] = idmav - displays[idx_ID05].values[n-i];
                }
                // idrms is not shifted like idm; only its newest slot, and in fast mode the one
                // before, is written.
                if (cycleFast) idrms[n-1] = idrms[n];

                idmav = 0;
                ipmav = 0;
                t = 0;
                zt = 0;
            }
            else {
                // Each pass adds the same newest ID05 sample when IL23 is above 0.1, so fast mode
                // counts and sums it twice. t then advances by 2 and reaches 60 from zero after 30
                // calls, against 60 calls in slow mode.
                int j = cycleFast?2:1;
                n--;
                for (int i = 0; i < j; i++) {
                    t++;
                    zt++;
                    if (displays[idx_IL23].values[n] > 0.1) {
                        idmav += displays[idx_ID05].values[n];
                        ipmav = ipmav + displays[idx_IL23].values[n];
                    }
                }
            }

            // The efficiency and average indices below are fixed at 1115; the chart's X range set
            // in InitializeComponent runs to 1116.
            n = 1115;
            // Efficiency in percent of ID05 over IL23, so 8 over 10 gives 80. It is 0 when IL23 is
            // 0.2 or below, which also keeps the divisor away from zero.
            if (displays[idx_IL23].value > 0.2) eff[n] = displays[idx_ID05].value / displays[idx_IL23].value * 100;
            else eff[n] = 0;
            // Shifts the first 1115 entries left and writes the new value into the last val.Length
            // of them. eff[1114], and eff[1113] in fast mode, get the value while eff[1115] still
            // holds it.
            Array.Copy(eff.Clone() as float[], val.Length, eff, 0, n - val.Length);
            for (int i = 0; i < val.Length; i++) val[i] = eff[n];
            Array.Copy(val, 0, eff, n-val.Length, val.Length);

            // Each average lands at index n - iav = 1110 and covers entries 1105 to 1115, that is
            // 11 values. The display samples there are from the previous cycle, while eff includes
            // the value just computed.
            id05_av[n-iav] = 0;
            il119_av[n-iav] = 0;
            il123_av[n-iav] = 0;
            eff_av[n-iav] = 0;
            for (int i = n-depth_av; i < n + 1; i++) {
                id05_av[n-iav] += displays[idx_ID05].values[i];
                il119_av[n-iav] += displays[idx_IL119].values[i];
                il123_av[n-iav] += displays[idx_IL23].values[i];
                eff_av[n-iav] += eff[i];
            }
            id05_av[n-iav] /= (depth_av + 1);
            il119_av[n-iav] /= (depth_av + 1);
            il123_av[n-iav] /= (depth_av + 1);
            eff_av[n-iav] /= (depth_av + 1);

            if (cycleFast) {
                // In fast mode index 1109 receives the same average too, so both new slots carry
                // it.
                id05_av[n-iav-1] = id05_av[n-iav];
                il119_av[n-iav-1] = il119_av[n-iav];
                il123_av[n-iav-1] = il123_av[n-iav];
                eff_av[n-iav-1] = eff_av[n-iav];
            }
            // Copies the average forward to indices 1110 to 1115, so the last six points of each
            // average history are flat at the newest value.
            for (int i = n-iav; i < n+1; i++) {
                id05_av[i] = id05_av[n-iav];
                il119_av[i] = il119_av[n-iav];
                il123_av[i] = il123_av[n-iav];
                eff_av[i] = eff_av[n-iav];
            }

            if (cycleFast) eff_av[n-1] = eff_av[n];
        }

        /// <summary>
        /// Gets the current efficiency value.
        /// </summary>
        /// <returns></returns>
        public float GetEffAve() {
            // Reads the slot where updateAves writes each new efficiency average, 1115 - iav =
            // 1110.
            return eff_av[1115 - iav];
        }

        /// <summary>
        /// gets the current value for the chosen display
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public float GetCurrentValue(CurrentPlotIndex index) {
            // Uses the enum value directly as an index into displays, relying on its order
            // matching the constructor's list.
            int i = (int)index;
            return displays[i].value;
        }

        /// <summary>
        /// modifies the check state associated with CheckBox (for the chosen display)
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void SetChecked(CurrentPlotIndex index, bool value) {
            int i = (int)index;
            // Changes only the checkbox state. The six test-beam displays are out of reach because
            // the enum stops at CL.
            displays[i].cb.Checked = value;
        }

        /// <summary>
        /// Per-cycle step called from the timer: it adjusts raw values, derives averages, then
        /// pushes each display's value into its history once or twice, depending on cycleFast.
        /// </summary>
        void update() {
            float[] val = cycleFast ? new float[] { 0, 0 } : new float[] { 0 } ;
            // The P3 bunch-difference values are forced to 0 while E182 reads below 0.5.
            if (displays[idx_E182].value < 0.5) {
                displays[idx_DIP3B].value = 0;
                displays[idx_DIP3BT].value = 0;
            }
            // Any positive CL value becomes 1, so that trace only shows on or off.
            if (displays[idx_CL].value > 0) displays[idx_CL].value = 1;
            // collect averages
            updateAves();
            // val is reused across displays, with val[0] overwritten on each pass. Each display is
            // redrawn right after its own rotation unless paused.
            foreach (CurrentDisplay disp in displays) {
                val[0] = disp.value;
                if (cycleFast) val[1] = val[0];
                disp.RotateValues(val);
                if (!paused) disp.DisplayValues();
            }
        }

        /// <summary>
        /// Showing sets every box in ccbSet visible regardless of displayIsHidden. Hiding also
        /// hides and unchecks the test-beam and average groups, and showing again does not bring
        /// those two groups back.
        /// </summary>
        void setCCBVisible(bool value) {
            CCBvisible = value;
            if (ccbSet != null) {
                foreach (CheckBox cb in ccbSet) {
                    cb.Visible = value;
                }
            }
            if (!CCBvisible) {
                setTBVisible(false);
                setAveVisible(false);
            }
        }
        void setTBVisible(bool value) {
            // Hiding unchecks every test-beam box but leaves their links running.
            if (!CCBvisible) value = false;
            TBvisible = value;
            if (tbSet != null) {
                foreach (CheckBox cb in tbSet) {
                    cb.Visible = value;
                    if (!value) cb.Checked = false;
                }
            }
            // The test-beam displays have no Show property: their links start with their boxes.
            if (value && !isDesignMode) {
                // Indices 16 to 21 cover all six rate and spill displays.
                for (int i = idx_T21R; i < displays.Length; i++) {
                    displays[i].StartLink(100);
                }
            }
        }
        void setAveVisible(bool value) {
            // Hiding also unchecks chcl, which belongs to the CL display.
            if (!CCBvisible) value = false;
            AVEvisible = value;
            if (aveSet != null) {
                foreach (CheckBox cb in aveSet) {
                    cb.Visible = value;
                    if (!value) cb.Checked = false;
                }
            }
        }

        

        #region property definition
        
        // Property Get/Let pair for the D2 IMA-D05 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_D2_IMA_D05 {
            // Each Show_/Hide_ pair below forwards one display index to setIsShown or setIsHidden;
            // only the index changes from pair to pair.
            get { return getIsShown(idx_ID05);}
            set { setIsShown(idx_ID05,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_D2_IMA_D05 {
            get { return getIsHidden(idx_ID05); }
            set { setIsHidden(idx_ID05, value); }
        }

        // Property Get/Let pair for the D2 IMA-D17 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_D2_IMA_D17 {
            get { return getIsShown(idx_ID17);}
            set { setIsShown(idx_ID17,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_D2_IMA_D17 {
            get { return getIsHidden(idx_ID17); }
            set { setIsHidden(idx_ID17, value); }
        }

        // Property Get/Let pair for the L2 IMA-D01 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_D01 {
            get { return getIsShown(idx_ID01);}
            set { setIsShown(idx_ID01,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_L2_IMA_D01 {
            get { return getIsHidden(idx_ID01); }
            set { setIsHidden(idx_ID01, value); }
        }

        // Property Get/Let pair for the L2 IMA-A05 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_A05 {
            get { return getIsShown(idx_IA05);}
            set { setIsShown(idx_IA05,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_L2_IMA_A05 {
            get { return getIsHidden(idx_IA05); }
            set { setIsHidden(idx_IA05, value); }
        }

        // Property Get/Let pair for the L2 IMA-A07 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_A07 {
            get { return getIsShown(idx_IA07);}
            set { setIsShown(idx_IA07,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]     
        public bool Hide_L2_IMA_A07 {
            get { return getIsHidden(idx_IA07); }
            set { setIsHidden(idx_IA07, value); }
        }

        // Property Get/Let pair for the L2 IMA-L01 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_L01 {
            get { return getIsShown(idx_IL01);}
            set { setIsShown(idx_IL01,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_L2_IMA_L01 {
            get { return getIsHidden(idx_IL01); }
            set { setIsHidden(idx_IL01, value); }
        }

        // Property Get/Let pair for the L2 IMA-L23 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_L23 {
            get { return getIsShown(idx_IL23);}
            set { setIsShown(idx_IL23,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_L2_IMA_L23 {
            get { return getIsHidden(idx_IL23); }
            set { setIsHidden(idx_IL23, value); }
        }

        // Property Get/Let pair for the L2 IMA-L119 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_L2_IMA_L119 {
            get { return getIsShown(idx_IL119);}
            set { setIsShown(idx_IL119,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_L2_IMA_L119 {
            get { return getIsHidden(idx_IL119); }
            set { setIsHidden(idx_IL119, value); }
        }

        // Property Get/Let pair for the PETRA IMA-E03 value plot visibility. hidden per default
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_EWEG_IMA_E03 {
            get { return getIsShown(idx_E03);}
            set { setIsShown(idx_E03,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_EWEG_IMA_E03 {
            get { return getIsHidden(idx_E03); }
            set { setIsHidden(idx_E03, value); }
        }

        // Property Get/Let pair for the PETRA IMA-E182 value plot visibility. hidden per default
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_EWEG_IMA_E182 {
            get { return getIsShown(idx_E182);}
            set { setIsShown(idx_E182,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_EWEG_IMA_E182 {
            get { return getIsHidden(idx_E182); }
            set { setIsHidden(idx_E182, value); }
        }

        // Property Get/Let pair for the D2 IMA-R11 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_RWEG_R_11 {
            get { return getIsShown(idx_R11);}
            set { setIsShown(idx_R11,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_RWEG_R_11 {
            get { return getIsHidden(idx_R11); }
            set { setIsHidden(idx_R11, value); }
        }

        // Property Get/Let pair for the D2 IMA-R6 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_RWEG_R_6 {
            get { return getIsShown(idx_R06);}
            set { setIsShown(idx_R06,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_RWEG_R_6 {
            get { return getIsHidden(idx_R06); }
            set { setIsHidden(idx_R06, value); }
        }
        
        // Property Get/Let pair for the PIA IMD-PIA20 value plot visibility
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_IMD_PIA20 {
            get { return getIsShown(idx_IPIA);}
            set { setIsShown(idx_IPIA,value); }
        }
        [Category("Display.Plot"), Description("Is checkbox visible")]
        public bool Hide_IMD_PIA20 {
            get { return getIsHidden(idx_IPIA); }
            set { setIsHidden(idx_IPIA, value); }
        }

        /// <summary>
        /// set this to show/hide the current plot for CL
        /// Clearing Magnet Ramp Monitor (hidden per default)
        /// </summary>
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_Clearing {
            // CL lies outside the 15 boxes that fixCheckBoxes places, so chcl keeps its designer
            // position in the averages column.
            get { return getIsShown(idx_CL); }
            set { setIsShown(idx_CL, value); }
        }

        // Property Get/Let pair for the PETRA IMA-DIP3B value plot visibility. hidden per default
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_P3_BunchesDiff {
            // Without a Hide property, displayIsHidden stays false for both P3 traces, so
            // fixCheckBoxes always lists their boxes.
            get { return getIsShown(idx_DIP3B);}
            set { setIsShown(idx_DIP3B,value); }
        }

        // Property Get/Let pair for the PETRA IMA-D1T value plot visibility. hidden per default
        [Category("Display.Plot"), Description("Display this plot by default.")]
        public bool Show_P3_BunchesFirstTurn {
            get { return getIsShown(idx_DIP3BT);}
            set { setIsShown(idx_DIP3BT,value); }
        }

        // Property Get/Let pair for the chart background color
        [Category("Display.Plot"), Description("Display Chart background color")]
        public Color PlotBackgroundColor {
            get { return D2CurChart.BackgroundColor; }
            set { D2CurChart.BackgroundColor = value; }
        }

        // Property Get/Let pair for showing test beam checkboxes
        [Category("Display.Plot"), Description("Display the checkboxes for Telratec2 Test Beam")]
        public bool Show_D2_TestBeam {
            // Returns the stored flag, which setTBVisible forces to false while the common boxes
            // are hidden.
            get { return TBvisible;}
            set { setTBVisible(value); }
        }

        // Property Get/Let pair for showing average and efficiency checkboxes
        [Category("Display.Plot"), Description("Display the checkboxes for some average and efficiency calculations.")]
        public bool Show_AverageAndEfficiency {
            get { return AVEvisible;}
            set { setAveVisible(value); }
        }

        // Property Get/Let pair for showing the common current checkboxes
        [Category("Display.Plot"), Description("Display the common current checkboxes")]
        public bool Show_CurrentCheckBoxes {
            get { return CCBvisible; }
            set { setCCBVisible(value); }
        }

        // Property Get/Let pair for a tooltip flag
        [Category("Display.Plot"), Description("Display data over the chart as tooltip text")]
        public bool DataAsToolTip {
            get { return tttOn; }
            set { setTTTOn(value); }
        }

        /// <summary>
        /// provide the name of an application to use as control panel
        /// the name is the name the system has to find in the application path list
        /// </summary>
        [Category("Display.Control"), Description("provide the name of an application to use as a control panel.")]
        public string ControlPanelApplication {
            get { return ctrlApps; }
            set { SetControlPanel(value); }
        }

        /// <summary>
        /// provide the names of menu items to use in the context menu for launching applications.
        /// </summary>
        [Category("Display.Control"), Description("provide the name of menu item for an application control panel.")]
        public string ControlPanelMenuText {
            get { return ctrlAppsText; }
            set { SetControlPanelText(value); }
        }

        void setTTTOn(bool value) {
            tttOn = value;
            if (tttOn) {
                // The chart draws tooltips from the plotted data while the mouse moves; off turns
                // this behaviour off.
                D2CurChart.AutoMouseMoveToolTip = FensavanChart.FensavanAutoMouseMoveToolTip.drawn_data;
            }
            else {
                D2CurChart.AutoMouseMoveToolTip = FensavanChart.FensavanAutoMouseMoveToolTip.off;
            }
        }
        
        bool getIsHidden(int index) {
            return displayIsHidden[index];
        }
        void setIsHidden(int index, bool value) {
            displayIsHidden[index] = value;
            // Every change relays the whole checkbox column at once.
            fixCheckBoxes();
        }

        bool getIsShown(int index) {
            return displayIsShown[index];
        }
        /// <summary>
        /// Setting false only clears the flag and the checkbox and does not stop a link. Outside
        /// design mode, each true calls StartLink(100).
        /// </summary>
        void setIsShown(int index, bool value) {
            displayIsShown[index] = value;
            displays[index].SetShown(value);
            displays[index].SetChecked(value);

            // don't start any links at design time
            if (isDesignMode == true) return;

            if (value) displays[index].StartLink(100);
        }
        #endregion

        /// <summary>
        /// Fires every 50 ms, as set in InitializeComponent. ticks runs 1 to 19 and then 0, a
        /// 20-tick cycle of one second; the pause dot is lime for ticks 0 to 10 and gray for 11 to
        /// 19, so it blinks once a second.
        /// </summary>
        private void updTmr_Tick(object sender, EventArgs e) {

            this.ticks++;
            if (this.ticks % 20 == 0) this.ticks = 0;

            if (doUpdate) {
                update();
                // Cleared after update(), so each flagged cycle runs update() once.
                doUpdate = false;
            }
            if (indPause.Visible) {
                indPause.FillColor = (this.ticks < 11 ? Color.Lime : Color.LightGray);
            }
        }

        private void btnPause_Click(object sender, EventArgs e) {
            paused = true;
            // The button states swap, so only the opposite action is offered.
            btnPause.Enabled = false;
            btnResume.Enabled = true;
            indPause.Visible = true;
        }

        private void btnResume_Click(object sender, EventArgs e) {
            paused = false;
            btnPause.Enabled = true;
            btnResume.Enabled = false;
            indPause.Visible = false;
        }

        private void sbYMax_Scroll(object sender, ScrollEventArgs e) {
        }

        private void D2CurChart_Load(object sender, EventArgs e) {
            // Pushes the current menu text once the chart has loaded, then turns on the More
            // Options entry that fensavanPlot_ContextMenuMoreOptionsClick serves.
            D2CurChart.SetMoreOptionsList(ctrlAppsText);
            D2CurChart.ShowMoreOptionsContext(true);
        }

        private void udYMax_ValueChanged(object sender, EventArgs e) {
            // The decimal value is truncated to int before it becomes the chart's Y maximum.
            D2CurChart.YMax = (int)((NumericUpDown)sender).Value;
        }

        private void D2CurChart_FensavanAutoScaled(object sender, Fensavan.FensavanChartUtil.FensavanAutoScaleEvent e) {
            // Mirrors the auto-scaled Y maximum into the spinner, raised to at least 1. The
            // spinner's range is 1 to 50, and a larger value makes the Value setter throw; the
            // exception is swallowed and the spinner keeps its old value. A changed value raises
            // ValueChanged, which writes the integer back to the chart.
            int n = (int)D2CurChart.YMax;
            try {
                udYMax.Value = Math.Max(1,n);
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components holds the timer, the tooltip and both link components, so disposing it
            // releases them.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the child controls. Its checkbox positions are starting points that fixCheckBoxes
        /// recomputes for the first 15 boxes. The timer starts enabled at 50 ms, both link
        /// components have AutoLinkAttach set, and the spinner starts at 30, matching the chart's
        /// initial YMax.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            AddressEditor addressEditor1 = new AddressEditor();
            AddressEditor addressEditor2 = new AddressEditor();
            this.cha05 = new CheckBox();
            this.cha07 = new CheckBox();
            this.chl01 = new CheckBox();
            this.chPIA = new CheckBox();
            this.chL23 = new CheckBox();
            this.chL119 = new CheckBox();
            this.chD01 = new CheckBox();
            this.chav = new CheckBox();
            this.chD05 = new CheckBox();
            this.cheff = new CheckBox();
            this.chrms = new CheckBox();
            this.chD17 = new CheckBox();
            this.chE03 = new CheckBox();
            this.chE182 = new CheckBox();
            this.chdip3b1T = new CheckBox();
            this.chdip3b = new CheckBox();
            this.chcl = new CheckBox();
            this.chR11 = new CheckBox();
            this.chR06 = new CheckBox();
            this.chTB21R = new CheckBox();
            this.chTB22R = new CheckBox();
            this.chTB24R = new CheckBox();
            this.chTB21S = new CheckBox();
            this.chTB22S = new CheckBox();
            this.chTB24S = new CheckBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.updTmr = new Timer(this.components);
            this.toolTip1 = new ToolTip(this.components);
            this.btnPause = new Button();
            this.btnResume = new Button();
            this.indPause = new FensavanOval();
            this.D2CurChart = new FensavanChart();
            this.CycLnk = new FensavanComponent(this.components);
            this.CycNrLnk = new FensavanComponent(this.components);
            this.udYMax = new NumericUpDown();
            ((ISupportInitialize)(this.udYMax)).BeginInit();
            this.SuspendLayout();
            // 
            // cha05
            // 
            this.cha05.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cha05.BackColor = Color.Transparent;
            this.cha05.Checked = true;
            this.cha05.CheckState = CheckState.Checked;
            this.cha05.Cursor = Cursors.Default;
            this.cha05.ForeColor = Color.FromArgb(128, 128, 255);
            this.cha05.Location = new Point(590, 4);
            this.cha05.Name = "cha05";
            this.cha05.RightToLeft = RightToLeft.No;
            this.cha05.Size = new Size(60, 15);
            this.cha05.TabIndex = 328;
            this.cha05.Text = "A05";
            this.cha05.UseVisualStyleBackColor = false;
            // 
            // cha07
            // 
            this.cha07.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cha07.BackColor = Color.Transparent;
            this.cha07.Checked = true;
            this.cha07.CheckState = CheckState.Checked;
            this.cha07.Cursor = Cursors.Default;
            this.cha07.ForeColor = Color.Aqua;
            this.cha07.Location = new Point(590, 19);
            this.cha07.Name = "cha07";
            this.cha07.RightToLeft = RightToLeft.No;
            this.cha07.Size = new Size(60, 15);
            this.cha07.TabIndex = 329;
            this.cha07.Text = "A07";
            this.cha07.UseVisualStyleBackColor = false;
            // 
            // chl01
            // 
            this.chl01.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chl01.BackColor = Color.Transparent;
            this.chl01.Checked = true;
            this.chl01.CheckState = CheckState.Checked;
            this.chl01.Cursor = Cursors.Default;
            this.chl01.ForeColor = Color.Teal;
            this.chl01.Location = new Point(590, 34);
            this.chl01.Name = "chl01";
            this.chl01.RightToLeft = RightToLeft.No;
            this.chl01.Size = new Size(60, 15);
            this.chl01.TabIndex = 330;
            this.chl01.Text = "L01";
            this.chl01.UseVisualStyleBackColor = false;
            // 
            // chPIA
            // 
            this.chPIA.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chPIA.BackColor = Color.Transparent;
            this.chPIA.Checked = true;
            this.chPIA.CheckState = CheckState.Checked;
            this.chPIA.Cursor = Cursors.Default;
            this.chPIA.ForeColor = Color.FromArgb(0, 64, 0);
            this.chPIA.Location = new Point(590, 49);
            this.chPIA.Name = "chPIA";
            this.chPIA.RightToLeft = RightToLeft.No;
            this.chPIA.Size = new Size(60, 15);
            this.chPIA.TabIndex = 331;
            this.chPIA.Text = "PIA";
            this.chPIA.UseVisualStyleBackColor = false;
            // 
            // chL23
            // 
            this.chL23.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chL23.BackColor = Color.Transparent;
            this.chL23.Checked = true;
            this.chL23.CheckState = CheckState.Checked;
            this.chL23.Cursor = Cursors.Default;
            this.chL23.ForeColor = Color.FromArgb(0, 192, 0);
            this.chL23.Location = new Point(590, 64);
            this.chL23.Name = "chL23";
            this.chL23.RightToLeft = RightToLeft.No;
            this.chL23.Size = new Size(60, 15);
            this.chL23.TabIndex = 332;
            this.chL23.Text = "L23";
            this.chL23.UseVisualStyleBackColor = false;
            // 
            // chL119
            // 
            this.chL119.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chL119.BackColor = Color.Transparent;
            this.chL119.Checked = true;
            this.chL119.CheckState = CheckState.Checked;
            this.chL119.Cursor = Cursors.Default;
            this.chL119.ForeColor = Color.FromArgb(128, 255, 128);
            this.chL119.Location = new Point(590, 79);
            this.chL119.Name = "chL119";
            this.chL119.RightToLeft = RightToLeft.No;
            this.chL119.Size = new Size(69, 15);
            this.chL119.TabIndex = 333;
            this.chL119.Text = "L119";
            this.chL119.UseVisualStyleBackColor = false;
            // 
            // chD01
            // 
            this.chD01.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chD01.BackColor = Color.Transparent;
            this.chD01.Checked = true;
            this.chD01.CheckState = CheckState.Checked;
            this.chD01.Cursor = Cursors.Default;
            this.chD01.ForeColor = Color.FromArgb(192, 255, 192);
            this.chD01.Location = new Point(590, 94);
            this.chD01.Name = "chD01";
            this.chD01.RightToLeft = RightToLeft.No;
            this.chD01.Size = new Size(69, 15);
            this.chD01.TabIndex = 334;
            this.chD01.Text = "D2 1 turn";
            this.chD01.UseVisualStyleBackColor = false;
            // 
            // chav
            // 
            this.chav.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chav.BackColor = Color.Transparent;
            this.chav.Cursor = Cursors.Default;
            this.chav.ForeColor = SystemColors.ControlText;
            this.chav.Location = new Point(665, 4);
            this.chav.Name = "chav";
            this.chav.RightToLeft = RightToLeft.No;
            this.chav.Size = new Size(49, 15);
            this.chav.TabIndex = 335;
            this.chav.Text = "Ave.";
            this.chav.UseVisualStyleBackColor = false;
            this.chav.Visible = false;
            // 
            // chD05
            // 
            this.chD05.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chD05.BackColor = Color.Transparent;
            this.chD05.Checked = true;
            this.chD05.CheckState = CheckState.Checked;
            this.chD05.Cursor = Cursors.Default;
            this.chD05.ForeColor = Color.FromArgb(0, 128, 0);
            this.chD05.Location = new Point(590, 108);
            this.chD05.Name = "chD05";
            this.chD05.RightToLeft = RightToLeft.No;
            this.chD05.Size = new Size(79, 15);
            this.chD05.TabIndex = 336;
            this.chD05.Text = "D2 (ID05)";
            this.chD05.UseVisualStyleBackColor = false;
            // 
            // cheff
            // 
            this.cheff.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cheff.BackColor = Color.Transparent;
            this.cheff.Cursor = Cursors.Default;
            this.cheff.ForeColor = Color.Blue;
            this.cheff.Location = new Point(665, 19);
            this.cheff.Name = "cheff";
            this.cheff.RightToLeft = RightToLeft.No;
            this.cheff.Size = new Size(60, 15);
            this.cheff.TabIndex = 337;
            this.cheff.Text = "Eff.";
            this.cheff.UseVisualStyleBackColor = false;
            this.cheff.Visible = false;
            // 
            // chrms
            // 
            this.chrms.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chrms.BackColor = Color.Transparent;
            this.chrms.Cursor = Cursors.Default;
            this.chrms.Enabled = false;
            this.chrms.ForeColor = Color.FromArgb(128, 128, 128);
            this.chrms.Location = new Point(665, 34);
            this.chrms.Name = "chrms";
            this.chrms.RightToLeft = RightToLeft.No;
            this.chrms.Size = new Size(67, 15);
            this.chrms.TabIndex = 338;
            this.chrms.Text = "Iav-Imin";
            this.chrms.UseVisualStyleBackColor = false;
            this.chrms.Visible = false;
            // 
            // chD17
            // 
            this.chD17.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chD17.BackColor = Color.Transparent;
            this.chD17.Checked = true;
            this.chD17.CheckState = CheckState.Checked;
            this.chD17.Cursor = Cursors.Default;
            this.chD17.ForeColor = Color.Lime;
            this.chD17.Location = new Point(590, 122);
            this.chD17.Name = "chD17";
            this.chD17.RightToLeft = RightToLeft.No;
            this.chD17.Size = new Size(72, 15);
            this.chD17.TabIndex = 339;
            this.chD17.Text = "D2 (ID17)";
            this.chD17.UseVisualStyleBackColor = false;
            // 
            // chE03
            // 
            this.chE03.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chE03.BackColor = Color.Transparent;
            this.chE03.Checked = true;
            this.chE03.CheckState = CheckState.Checked;
            this.chE03.Cursor = Cursors.Default;
            this.chE03.ForeColor = Color.Yellow;
            this.chE03.Location = new Point(590, 135);
            this.chE03.Name = "chE03";
            this.chE03.RightToLeft = RightToLeft.No;
            this.chE03.Size = new Size(79, 16);
            this.chE03.TabIndex = 340;
            this.chE03.Text = "EWeg 003";
            this.chE03.UseVisualStyleBackColor = false;
            // 
            // chE182
            // 
            this.chE182.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chE182.BackColor = Color.Transparent;
            this.chE182.Checked = true;
            this.chE182.CheckState = CheckState.Checked;
            this.chE182.Cursor = Cursors.Default;
            this.chE182.ForeColor = Color.FromArgb(255, 128, 0);
            this.chE182.Location = new Point(590, 149);
            this.chE182.Name = "chE182";
            this.chE182.RightToLeft = RightToLeft.No;
            this.chE182.Size = new Size(79, 17);
            this.chE182.TabIndex = 341;
            this.chE182.Text = "EWeg 182";
            this.chE182.UseVisualStyleBackColor = false;
            // 
            // chdip3b1T
            // 
            this.chdip3b1T.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chdip3b1T.BackColor = Color.Transparent;
            this.chdip3b1T.Checked = true;
            this.chdip3b1T.CheckState = CheckState.Checked;
            this.chdip3b1T.Cursor = Cursors.Default;
            this.chdip3b1T.ForeColor = Color.Violet;
            this.chdip3b1T.Location = new Point(590, 164);
            this.chdip3b1T.Name = "chdip3b1T";
            this.chdip3b1T.RightToLeft = RightToLeft.No;
            this.chdip3b1T.Size = new Size(78, 15);
            this.chdip3b1T.TabIndex = 342;
            this.chdip3b1T.Text = "P3 1 turn";
            this.chdip3b1T.UseVisualStyleBackColor = false;
            // 
            // chdip3b
            // 
            this.chdip3b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chdip3b.BackColor = Color.Transparent;
            this.chdip3b.Checked = true;
            this.chdip3b.CheckState = CheckState.Checked;
            this.chdip3b.Cursor = Cursors.Default;
            this.chdip3b.ForeColor = Color.Fuchsia;
            this.chdip3b.Location = new Point(590, 178);
            this.chdip3b.Name = "chdip3b";
            this.chdip3b.RightToLeft = RightToLeft.No;
            this.chdip3b.Size = new Size(88, 15);
            this.chdip3b.TabIndex = 343;
            this.chdip3b.Text = "P3 > 160ms";
            this.chdip3b.UseVisualStyleBackColor = false;
            // 
            // chcl
            // 
            this.chcl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chcl.BackColor = Color.Transparent;
            this.chcl.Cursor = Cursors.Default;
            this.chcl.ForeColor = Color.FromArgb(64, 64, 64);
            this.chcl.Location = new Point(665, 47);
            this.chcl.Name = "chcl";
            this.chcl.RightToLeft = RightToLeft.No;
            this.chcl.Size = new Size(78, 17);
            this.chcl.TabIndex = 344;
            this.chcl.Text = "NB-Clr. On";
            this.chcl.UseVisualStyleBackColor = false;
            this.chcl.Visible = false;
            // 
            // chR11
            // 
            this.chR11.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chR11.BackColor = Color.Transparent;
            this.chR11.Checked = true;
            this.chR11.CheckState = CheckState.Checked;
            this.chR11.Cursor = Cursors.Default;
            this.chR11.ForeColor = Color.SteelBlue;
            this.chR11.Location = new Point(590, 191);
            this.chR11.Name = "chR11";
            this.chR11.RightToLeft = RightToLeft.No;
            this.chR11.Size = new Size(49, 18);
            this.chR11.TabIndex = 345;
            this.chR11.Text = "R-11";
            this.chR11.UseVisualStyleBackColor = false;
            // 
            // chR06
            // 
            this.chR06.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chR06.BackColor = Color.Transparent;
            this.chR06.Checked = true;
            this.chR06.CheckState = CheckState.Checked;
            this.chR06.Cursor = Cursors.Default;
            this.chR06.ForeColor = Color.DodgerBlue;
            this.chR06.Location = new Point(590, 206);
            this.chR06.Name = "chR06";
            this.chR06.RightToLeft = RightToLeft.No;
            this.chR06.Size = new Size(49, 18);
            this.chR06.TabIndex = 346;
            this.chR06.Text = "R-06";
            this.chR06.UseVisualStyleBackColor = false;
            // 
            // chTB21R
            // 
            this.chTB21R.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB21R.BackColor = Color.Transparent;
            this.chTB21R.Cursor = Cursors.Default;
            this.chTB21R.ForeColor = Color.Navy;
            this.chTB21R.Location = new Point(665, 79);
            this.chTB21R.Name = "chTB21R";
            this.chTB21R.RightToLeft = RightToLeft.No;
            this.chTB21R.Size = new Size(58, 15);
            this.chTB21R.TabIndex = 347;
            this.chTB21R.Text = "TB21R";
            this.chTB21R.UseVisualStyleBackColor = false;
            this.chTB21R.Visible = false;
            // 
            // chTB22R
            // 
            this.chTB22R.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB22R.BackColor = Color.Transparent;
            this.chTB22R.Cursor = Cursors.Default;
            this.chTB22R.ForeColor = Color.Indigo;
            this.chTB22R.Location = new Point(665, 92);
            this.chTB22R.Name = "chTB22R";
            this.chTB22R.RightToLeft = RightToLeft.No;
            this.chTB22R.Size = new Size(56, 18);
            this.chTB22R.TabIndex = 348;
            this.chTB22R.Text = "TB22R";
            this.chTB22R.UseVisualStyleBackColor = false;
            this.chTB22R.Visible = false;
            // 
            // chTB24R
            // 
            this.chTB24R.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB24R.BackColor = Color.Transparent;
            this.chTB24R.Cursor = Cursors.Default;
            this.chTB24R.ForeColor = Color.DarkOrchid;
            this.chTB24R.Location = new Point(665, 109);
            this.chTB24R.Name = "chTB24R";
            this.chTB24R.RightToLeft = RightToLeft.No;
            this.chTB24R.Size = new Size(65, 15);
            this.chTB24R.TabIndex = 349;
            this.chTB24R.Text = "TB24R";
            this.chTB24R.UseVisualStyleBackColor = false;
            this.chTB24R.Visible = false;
            // 
            // chTB21S
            // 
            this.chTB21S.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB21S.BackColor = Color.Transparent;
            this.chTB21S.Cursor = Cursors.Default;
            this.chTB21S.ForeColor = Color.FromArgb(192, 0, 0);
            this.chTB21S.Location = new Point(665, 123);
            this.chTB21S.Name = "chTB21S";
            this.chTB21S.RightToLeft = RightToLeft.No;
            this.chTB21S.Size = new Size(60, 15);
            this.chTB21S.TabIndex = 350;
            this.chTB21S.Text = "TB21S";
            this.chTB21S.UseVisualStyleBackColor = false;
            this.chTB21S.Visible = false;
            // 
            // chTB22S
            // 
            this.chTB22S.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB22S.BackColor = Color.Transparent;
            this.chTB22S.Cursor = Cursors.Default;
            this.chTB22S.ForeColor = Color.Maroon;
            this.chTB22S.Location = new Point(665, 138);
            this.chTB22S.Name = "chTB22S";
            this.chTB22S.RightToLeft = RightToLeft.No;
            this.chTB22S.Size = new Size(54, 15);
            this.chTB22S.TabIndex = 351;
            this.chTB22S.Text = "TB22S";
            this.chTB22S.UseVisualStyleBackColor = false;
            this.chTB22S.Visible = false;
            // 
            // chTB24S
            // 
            this.chTB24S.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.chTB24S.BackColor = Color.Transparent;
            this.chTB24S.Cursor = Cursors.Default;
            this.chTB24S.ForeColor = Color.FromArgb(128, 64, 64);
            this.chTB24S.Location = new Point(665, 153);
            this.chTB24S.Name = "chTB24S";
            this.chTB24S.RightToLeft = RightToLeft.No;
            this.chTB24S.Size = new Size(60, 15);
            this.chTB24S.TabIndex = 352;
            this.chTB24S.Text = "TB24S";
            this.chTB24S.UseVisualStyleBackColor = false;
            this.chTB24S.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(35, 206);
            this.label1.Name = "label1";
            this.label1.Size = new Size(55, 13);
            this.label1.TabIndex = 353;
            this.label1.Text = "-3 minutes";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(560, 206);
            this.label2.Name = "label2";
            this.label2.Size = new Size(27, 13);
            this.label2.TabIndex = 354;
            this.label2.Text = "now";
            // 
            // updTmr
            // 
            this.updTmr.Enabled = true;
            this.updTmr.Interval = 50;
            this.updTmr.Tick += new EventHandler(this.updTmr_Tick);
            // 
            // btnPause
            // 
            this.btnPause.Anchor = AnchorStyles.Bottom;
            this.btnPause.Location = new Point(252, 205);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new Size(51, 23);
            this.btnPause.TabIndex = 355;
            this.btnPause.Text = "pause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new EventHandler(this.btnPause_Click);
            // 
            // btnResume
            // 
            this.btnResume.Anchor = AnchorStyles.Bottom;
            this.btnResume.Location = new Point(308, 205);
            this.btnResume.Name = "btnResume";
            this.btnResume.Size = new Size(54, 23);
            this.btnResume.TabIndex = 356;
            this.btnResume.Text = "resume";
            this.btnResume.UseVisualStyleBackColor = true;
            this.btnResume.Click += new EventHandler(this.btnResume_Click);
            // 
            // indPause
            // 
            this.indPause.FensavanReferenceObject = null;
            this.indPause.AddressEditor = addressEditor1;
            this.indPause.AddToTripLog = false;
            this.indPause.AllowDrop = true;
            this.indPause.AllowMultiplePanelApplications = false;
            this.indPause.Anchor = AnchorStyles.Bottom;
            this.indPause.ApplyFensavanLinkUpdateAfterAutoUpdate = false;
            this.indPause.ApplyLocation = FensavanUserComponent.UnitsLocation.Right;
            this.indPause.BackColor = Color.Transparent;
            this.indPause.Blink = FensavanUserComponent.BlinkMode.None;
            this.indPause.BlinkIntensity = 50;
            this.indPause.BlinkInterval = 500;
            this.indPause.BlinkSlot = 0;
            this.indPause.BorderColor = Color.Black;
            this.indPause.BorderWidth = 2;
            this.indPause.BrowsingServiceAvailable = true;
            this.indPause.ControlPanelApplication = "";
            this.indPause.ControlPanelMenuText = "";
            this.indPause.CornerRadius = 0;
            this.indPause.Description = null;
            this.indPause.DisplayInformation = "";
            this.indPause.DisplayText = true;
            this.indPause.DisplayTextOffset = new Point(0, 0);
            this.indPause.DisplayValue = "";
            this.indPause.ErrorValue = "";
            this.indPause.FillColor = Color.Lime;
            this.indPause.Gradient = FensavanShape.GradientEnum.None;
            this.indPause.GradientStyle = FensavanShape.GradientStyleEnum.Horizontal;
            this.indPause.HiWarnFillColor = Color.Empty;
            this.indPause.HiWarnTextColor = Color.Empty;
            this.indPause.IgnoreInformationMenuItem = false;
            this.indPause.LinkAddress = "";
            this.indPause.LinkInformationAsToolTip = false;
            this.indPause.LinkInputValue = "";
            this.indPause.LinkList = "";
            this.indPause.Location = new Point(230, 211);
            this.indPause.LowWarnFillColor = Color.Empty;
            this.indPause.LowWarnTextColor = Color.Empty;
            this.indPause.Name = "indPause";
            this.indPause.NumberBlinkSlots = 2;
            this.indPause.ReadOnly = false;
            this.indPause.RotateText = false;
            this.indPause.RotationAngle = 0;
            this.indPause.Size = new Size(14, 13);
            this.indPause.Spot.HotColor = Color.Yellow;
            this.indPause.Spot.PositionServer = "ENS";
            this.indPause.Spot.RadiusMaximum = 10;
            this.indPause.Spot.RadiusMinimum = 5;
            this.indPause.Spot.SpotColor = Color.Red;
            this.indPause.Spot.XMaximum = 0D;
            this.indPause.Spot.XMinimum = 0D;
            this.indPause.Spot.XPositionDevice = "DEFAULT";
            this.indPause.Spot.XPositionProperty = "NSERVERS";
            this.indPause.Spot.YMaximum = 0D;
            this.indPause.Spot.YMinimum = 0D;
            this.indPause.Spot.YPositionDevice = "DEFAULT";
            this.indPause.Spot.YPositionProperty = "NSERVERS";
            this.indPause.TabIndex = 360;
            this.indPause.TextColor = Color.DarkGray;
            this.indPause.TextFont = new Font("Arial", 10F);
            this.indPause.ThresholdHighWarn = 1E+100D;
            this.indPause.ThresholdLowWarn = -1E+100D;
            this.indPause.ThresholdMatch = "";
            this.indPause.ToolTipText = "";
            this.indPause.Units = "";
            this.indPause.ValueOffset = 0D;
            this.indPause.ValueScale = 1D;
            // 
            // D2CurChart
            // 
            this.D2CurChart.AbsoluteTimeDisplay = false;
            this.D2CurChart.FensavanReferenceObject = null;
            this.D2CurChart.AddressEditor = addressEditor2;
            this.D2CurChart.AllowDrop = true;
            this.D2CurChart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.D2CurChart.AppendDisplayInfoInTextMode = true;
            this.D2CurChart.ApplyFensavanLinkUpdateAfterAutoUpdate = false;
            this.D2CurChart.ApplyLocation = FensavanUserComponent.UnitsLocation.Right;
            this.D2CurChart.AutoMouseMoveToolTip = FensavanChart.FensavanAutoMouseMoveToolTip.off;
            this.D2CurChart.AutoScaleUpdate = FensavanChart.AutoScaleMode.off;
            this.D2CurChart.AutoTrendUpdate = false;
            this.D2CurChart.AutoXShift = false;
            this.D2CurChart.BackColor = Color.Transparent;
            this.D2CurChart.BackgroundColor = Color.Transparent;
            this.D2CurChart.BackgroundPlotImage = null;
            this.D2CurChart.BrowsingServiceAvailable = true;
            this.D2CurChart.ChannelNamesSkip = 0;
            this.D2CurChart.ChannelNamesTake = 0;
            this.D2CurChart.CursorMarkerColor = Color.Black;
            this.D2CurChart.CursorMarkerMode = FensavanChart.FensavanMarkerModeEnum.None;
            this.D2CurChart.CursorMarkerStyle = FensavanChart.FensavanDrawStyle.PS_SOLID;
            this.D2CurChart.CursorMarkerWidth = 1;
            this.D2CurChart.CursorMarkerXExtent = -1D;
            this.D2CurChart.CursorMarkerYExtent = -1D;
            this.D2CurChart.DataPointMarker = false;
            this.D2CurChart.Description = null;
            this.D2CurChart.DisplayIndexInTextMode = true;
            this.D2CurChart.DisplayTextLine = false;
            this.D2CurChart.DrawStyle = FensavanChart.FensavanDrawStyle.PS_SOLID;
            this.D2CurChart.DrawStyleList.Value = "";
            this.D2CurChart.DrawWidth = 1;
            this.D2CurChart.DrawWidthPointsLimit = 5000;
            this.D2CurChart.ErrorColor = Color.Red;
            this.D2CurChart.ErrorValue = "";
            this.D2CurChart.Fitting = FensavanChart.FensavanFitStyle.NONE;
            this.D2CurChart.ForegroundColor = SystemColors.ControlText;
            this.D2CurChart.ForegroundColorAutoIncrement = FensavanChart.ColorIncrement.none;
            this.D2CurChart.ForegroundColorList.Value = "";
            this.D2CurChart.FrameBorder = false;
            this.D2CurChart.FrameBottomOffset = 0;
            this.D2CurChart.FrameCaption = "";
            this.D2CurChart.FrameCaptionLocation = FensavanChart.FensavanCaptionPosition.center;
            this.D2CurChart.FrameFont = new Font("Microsoft Sans Serif", 8F);
            this.D2CurChart.FrameFontSize = 8F;
            this.D2CurChart.FrameForeColor = Color.Black;
            this.D2CurChart.FrameLeftOffset = 5;
            this.D2CurChart.FrameRightOffset = -25;
            this.D2CurChart.FrameTopOffset = -25;
            this.D2CurChart.FrameWidth = 30;
            this.D2CurChart.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LIN;
            this.D2CurChart.GridColor = Color.Black;
            this.D2CurChart.GridStyle = FensavanChart.FensavanDrawStyle.PS_DOT;
            this.D2CurChart.GridWidth = 1;
            this.D2CurChart.HistogramLocation = FensavanChart.HistogramPositionEnum.right_adjusted;
            this.D2CurChart.HistogramPosition = 1;
            this.D2CurChart.KeepColor = Color.Gray;
            this.D2CurChart.KeepDepth = 0;
            this.D2CurChart.KeepPersistent = false;
            this.D2CurChart.KeepStyle = FensavanChart.FensavanDrawStyle.PS_SOLID;
            this.D2CurChart.KeepWidth = 1;
            this.D2CurChart.LabelRotationX = 0;
            this.D2CurChart.LeadingEdgeColor = SystemColors.ControlText;
            this.D2CurChart.LeadingEdgeFixed = true;
            this.D2CurChart.LeadingEdgeGapSize = 0;
            this.D2CurChart.LeadingEdgeMode = FensavanChart.LeadingEdgeCursor.none;
            this.D2CurChart.LeadingEdgeMotion = 0;
            this.D2CurChart.LeadingEdgeStyle = FensavanChart.FensavanDrawStyle.PS_SOLID;
            this.D2CurChart.LeadingEdgeWidth = 1;
            this.D2CurChart.LeadingEdgeXExtent = -1D;
            this.D2CurChart.LeadingEdgeYExtent = -1D;
            this.D2CurChart.LeftTimeLabel = true;
            this.D2CurChart.LeftYLabel = true;
            this.D2CurChart.LegendBackColor = Color.White;
            this.D2CurChart.LegendInFrame = false;
            this.D2CurChart.LegendItems = new string[0];
            this.D2CurChart.LegendPosition = FensavanChart.LegendLocation.upper_right;
            this.D2CurChart.LinkAddress = "";
            this.D2CurChart.LinkInputValue = "";
            this.D2CurChart.LinkList = "";
            this.D2CurChart.LinkTrendDepth = 1200;
            this.D2CurChart.LinkTrendHours = 24D;
            this.D2CurChart.Location = new Point(3, 0);
            this.D2CurChart.Marker = false;
            this.D2CurChart.MarkerColor = Color.Black;
            this.D2CurChart.MarkerKeepMaximum = false;
            this.D2CurChart.MarkerMode = FensavanChart.FensavanMarkerModeEnum.None;
            this.D2CurChart.MarkerStyle = FensavanChart.FensavanDrawStyle.PS_SOLID;
            this.D2CurChart.MarkerWidth = 1;
            this.D2CurChart.MarkerXExtent = -1D;
            this.D2CurChart.MarkerYExtent = -1D;
            this.D2CurChart.MarkPrintedTextLocation = false;
            this.D2CurChart.Name = "D2CurChart";
            this.D2CurChart.NormalizePlottedData = false;
            this.D2CurChart.PlotFilledList = "";
            this.D2CurChart.PlotMode = FensavanChart.FensavanPlotMode.polyline;
            this.D2CurChart.PlotSymbol = '+';
            this.D2CurChart.PlottedBarLinesFilled = FensavanChart.FensavanBarLineFilledStyle.no_fill;
            this.D2CurChart.PlottedDotsFilled = true;
            this.D2CurChart.PlottedLinesFilled = FensavanChart.FensavanBarLineFilledStyle.no_fill;
            this.D2CurChart.PrintTextLocation = FensavanChart.FensavanTextLocation.top_left;
            this.D2CurChart.PrintTextRotation = 0;
            this.D2CurChart.PrintTextStickyAttribute = FensavanChart.FensavanPinTextStyle.position_pinned;
            this.D2CurChart.ReadOnly = false;
            this.D2CurChart.Reciprocal = false;
            this.D2CurChart.ReuseScreen = false;
            this.D2CurChart.ReuseText = false;
            this.D2CurChart.ReverseMultiChannelArrays = false;
            this.D2CurChart.ScreenDepth = 20;
            this.D2CurChart.SecondaryYAxis = false;
            this.D2CurChart.SecondaryYAxisLabel = "";
            this.D2CurChart.SecondaryYBestScale = true;
            this.D2CurChart.SecondaryYFineTicks = false;
            this.D2CurChart.SecondaryYLabelOffsetMode = FensavanChart.FensavanLabelOffsetMode.Normal;
            this.D2CurChart.SecondaryYLogScale = false;
            this.D2CurChart.SecondaryYMax = 100D;
            this.D2CurChart.SecondaryYMin = -100D;
            this.D2CurChart.SecondaryYTickLabelColor = Color.Black;
            this.D2CurChart.SecondaryYTicks = 0;
            this.D2CurChart.SecondaryYTicksFine = 1;
            this.D2CurChart.SecondaryYTicksText = true;
            this.D2CurChart.SecondaryYTicksVisible = true;
            this.D2CurChart.ShowLegend = false;
            this.D2CurChart.ShowLegendBox = false;
            this.D2CurChart.ShowPropertiesInContextMenu = true;
            this.D2CurChart.Size = new Size(584, 232);
            this.D2CurChart.TabIndex = 0;
            this.D2CurChart.TagColor = Color.Cyan;
            this.D2CurChart.Tagging = false;
            this.D2CurChart.TagWidth = 1;
            this.D2CurChart.TextAntiAliasing = true;
            this.D2CurChart.TextDepth = 20;
            this.D2CurChart.ThresholdHighTrip = 1E+100D;
            this.D2CurChart.ThresholdLowTrip = -1E+100D;
            this.D2CurChart.ToolTipBackColor = SystemColors.Info;
            this.D2CurChart.ToolTipCommonChannelNames = false;
            this.D2CurChart.ToolTipForeColor = SystemColors.InfoText;
            this.D2CurChart.ToolTipText = "";
            this.D2CurChart.Units = "";
            this.D2CurChart.WeightStatistics = true;
            this.D2CurChart.WrapAround = false;
            this.D2CurChart.XAxisLabel = "";
            this.D2CurChart.XBestScale = false;
            this.D2CurChart.XExtent = 0D;
            this.D2CurChart.XFineTicks = false;
            this.D2CurChart.XGrid = false;
            this.D2CurChart.XLabelAnchor = FensavanChart.FensavanAxisLabelAnchor.bottom;
            this.D2CurChart.XLabelLowerLeft = true;
            this.D2CurChart.XLabelOffsetMode = FensavanChart.FensavanLabelOffsetMode.Normal;
            this.D2CurChart.XLeftCaption = "- 3 min";
            this.D2CurChart.XMax = 1116D;
            this.D2CurChart.XMin = 0D;
            this.D2CurChart.XRightCaption = "";
            this.D2CurChart.XScale = 1D;
            this.D2CurChart.XShift = 0D;
            this.D2CurChart.XTickLabelColor = Color.Black;
            this.D2CurChart.XTicks = 0;
            this.D2CurChart.XTicksBottom = true;
            this.D2CurChart.XTicksFine = 1;
            this.D2CurChart.XTicksText = false;
            this.D2CurChart.XTicksVisible = true;
            this.D2CurChart.YAbsoluteValue = false;
            this.D2CurChart.YAxisLabel = "particles (E^9)";
            this.D2CurChart.YAxisList = "left";
            this.D2CurChart.YBestScale = false;
            this.D2CurChart.YExtent = 0D;
            this.D2CurChart.YFineTicks = false;
            this.D2CurChart.YGrid = true;
            this.D2CurChart.YLabelDisplayOffset = 0;
            this.D2CurChart.YLabelOffsetMode = FensavanChart.FensavanLabelOffsetMode.Normal;
            this.D2CurChart.YMax = 30D;
            this.D2CurChart.YMin = 0D;
            this.D2CurChart.YScale = 1D;
            this.D2CurChart.YShift = 0D;
            this.D2CurChart.YTickLabelColor = Color.Black;
            this.D2CurChart.YTicks = 0;
            this.D2CurChart.YTicksFine = 1;
            this.D2CurChart.YTicksLeft = true;
            this.D2CurChart.YTicksText = true;
            this.D2CurChart.YTicksVisible = true;
            this.D2CurChart.ZoomMode = FensavanChart.FensavanZoomModes.xy_axes;
            this.D2CurChart.FensavanAutoScaled += new FensavanChart.fensavanAutoScaleEvent(this.D2CurChart_FensavanAutoScaled);
            this.D2CurChart.Load += new EventHandler(this.D2CurChart_Load);
            // 
            // CycLnk
            // 
            this.CycLnk.AutoLinkAttach = true;
            this.CycLnk.AutoLinkCapacity = 0;
            this.CycLnk.ContainerControl = this;
            this.CycLnk.LinkAddress = "/TELRATEC2/ZyklusGeneratorVxwMl/GeneratorVxw";
            this.CycLnk.LinkContext = "TELRATEC2";
            this.CycLnk.LinkDelay = 0;
            this.CycLnk.LinkDevice = "GeneratorVxw";
            this.CycLnk.LinkGrouped = false;
            this.CycLnk.LinkInputValue = "";
            this.CycLnk.LinkProperty = "ZYKLENANZAHL";
            this.CycLnk.LinkProtocol = "LANRONIA";
            this.CycLnk.LinkServer = "ZyklusGeneratorVxwMl";
            this.CycLnk.LinkSubSystem = null;
            this.CycLnk.fensavanLinkUpdate += new FensavanComponent.fensavanUpdate(this.CycLnk_fensavanLinkUpdate);
            // 
            // CycNrLnk
            // 
            this.CycNrLnk.AutoLinkAttach = true;
            this.CycNrLnk.AutoLinkCapacity = 0;
            this.CycNrLnk.ContainerControl = this;
            this.CycNrLnk.LinkAddress = "/TELRATEC2/CYCLER/ZYK";
            this.CycNrLnk.LinkContext = "TELRATEC2";
            this.CycNrLnk.LinkDelay = 0;
            this.CycNrLnk.LinkDevice = "ZYK";
            this.CycNrLnk.LinkGrouped = false;
            this.CycNrLnk.LinkInputValue = "";
            this.CycNrLnk.LinkProperty = "CycleNumber";
            this.CycNrLnk.LinkProtocol = "LANRONIA";
            this.CycNrLnk.LinkServer = "CYCLER";
            this.CycNrLnk.LinkSubSystem = null;
            this.CycNrLnk.fensavanLinkUpdate += new FensavanComponent.fensavanUpdate(this.CycNrLnk_fensavanLinkUpdate);
            // 
            // udYMax
            // 
            this.udYMax.BorderStyle = BorderStyle.None;
            this.udYMax.Location = new Point(1, 3);
            this.udYMax.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.udYMax.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.udYMax.Name = "udYMax";
            this.udYMax.Size = new Size(16, 16);
            this.udYMax.TabIndex = 363;
            this.udYMax.Value = new decimal(new int[] { 30, 0, 0, 0 });
            this.udYMax.ValueChanged += new EventHandler(this.udYMax_ValueChanged);
            // 
            // D2StromControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.udYMax);
            this.Controls.Add(this.indPause);
            this.Controls.Add(this.btnResume);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chTB24S);
            this.Controls.Add(this.chTB22S);
            this.Controls.Add(this.chTB21S);
            this.Controls.Add(this.chTB24R);
            this.Controls.Add(this.chTB22R);
            this.Controls.Add(this.chTB21R);
            this.Controls.Add(this.chR06);
            this.Controls.Add(this.chR11);
            this.Controls.Add(this.chcl);
            this.Controls.Add(this.chdip3b);
            this.Controls.Add(this.chdip3b1T);
            this.Controls.Add(this.chE182);
            this.Controls.Add(this.chE03);
            this.Controls.Add(this.chD17);
            this.Controls.Add(this.chrms);
            this.Controls.Add(this.cheff);
            this.Controls.Add(this.chD05);
            this.Controls.Add(this.chav);
            this.Controls.Add(this.chD01);
            this.Controls.Add(this.chL119);
            this.Controls.Add(this.chL23);
            this.Controls.Add(this.chPIA);
            this.Controls.Add(this.chl01);
            this.Controls.Add(this.cha07);
            this.Controls.Add(this.cha05);
            this.Controls.Add(this.D2CurChart);
            this.Name = "D2StromControl";
            this.Size = new Size(741, 232);
            ((ISupportInitialize)(this.udYMax)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
