// The shortest program that puts one of each Fensavan control on a FensavanForm, linked over the
// LANRONIA protocol to the SineServer devices of the lanronia stand-in (context TEST), and below
// them the D2 current display (002) over the stand-in's beam servers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Fensavan;

namespace ControlPanel
{
    /// <summary>
    /// The form's whole layout is built in the constructor; after Main starts it, nothing else
    /// changes the controls.
    /// </summary>
    public class ControlPanelForm : FensavanForm
    {
        /// <summary>
        /// Each control exists once per form as a public read-only field, so other code can reach
        /// it, for instance to change limits after construction.
        /// </summary>
        public readonly FensavanGauge Gauge = new FensavanGauge();
        public readonly FensavanSlider Slider = new FensavanSlider();
        public readonly FensavanWheelSwitch WheelSwitch = new FensavanWheelSwitch();
        public readonly FensavanInputBox InputBox = new FensavanInputBox();
        public readonly FensavanButton Button = new FensavanButton();
        public readonly FensavanCheckBox CheckBox = new FensavanCheckBox();
        public readonly FensavanRadioButton RadioButton = new FensavanRadioButton();
        public readonly FensavanBitRegister BitRegister = new FensavanBitRegister();
        public readonly FensavanVideo Video = new FensavanVideo();
        public readonly FensavanOval Oval = new FensavanOval();
        public readonly FensavanRectangle Rectangle = new FensavanRectangle();
        public readonly FensavanRing Ring = new FensavanRing();
        public readonly FensavanCavity Cavity = new FensavanCavity();
        public readonly FensavanLine Line = new FensavanLine();
        public readonly FensavanJaw Jaw = new FensavanJaw();
        public readonly FensavanChart Chart = new FensavanChart();
        public readonly D2StromCtrl.D2StromControl D2Strom = new D2StromCtrl.D2StromControl();

        public ControlPanelForm()
        {
            Text = "Fensavan control panel";
            // The size fits the layout: the D2 display ends at x 10 + 960 = 970 and y 560 + 240 =
            // 800.
            ClientSize = new Size(980, 810);
            ColorGradient = true;
            RescaleComponentsOnResize = true;
            // Device 0 is read, devices 1 to 3 are written.
            Add(Gauge, "SINEDEV_0", "Value", 10, 10, 300, 110);
            // Add sets only place and link, so the slider's range of 0 to 20 is set right after
            // it.
            Add(Slider, "SINEDEV_1", "Amplitude", 320, 10, 330, 120);
            Slider.MinimumValue = 0;
            Slider.MaximumValue = 20;
            Add(WheelSwitch, "SINEDEV_1", "Frequency", 660, 10, 300, 120);
            Add(InputBox, "SINEDEV_2", "Amplitude", 10, 140, 300, 90);
            Add(Button, "SINEDEV_2", "Frequency", 320, 140, 150, 60);
            Button.PrimarySetValue = "2";
            Add(CheckBox, "SINEDEV_3", "Numbers", 480, 140, 170, 60);
            Add(RadioButton, "SINEDEV_3", "Amplitude", 660, 140, 150, 90);
            RadioButton.RadioButtonSize = new Size(130, 17);
            // The texts and values pair by position, so "amplitude 1" writes "1" and "amplitude 5"
            // writes "5"; both arrays hold two entries.
            RadioButton.DescList = new[] { "amplitude 1", "amplitude 5" };
            RadioButton.ValList = new[] { "1", "5" };
            Add(BitRegister, "SINEDEV_3", "Numbers", 10, 240, 300, 80);
            BitRegister.IsEditable = true;
            Add(Video, "SINEDEV_0", "Image", 320, 240, 200, 160);
            Add(Oval, "SINEDEV_0", "Value", 530, 240, 90, 90);
            Oval.ThresholdHighWarn = 0.5;
            // The oval's hot spot sits at (Value of SINEDEV_0, Value of SINEDEV_1).
            Oval.Spot.XMaximum = Oval.Spot.YMaximum = 2;
            Oval.Spot.XMinimum = Oval.Spot.YMinimum = -2;
            Oval.Spot.XPositionProperty = Oval.Spot.YPositionProperty = "Value";
            Oval.Spot.YPositionDevice = "SINEDEV_1";
            Oval.Spot.Active = true;
            Add(Rectangle, "SINEDEV_0", "Amplitude", 630, 240, 110, 60);
            Add(Ring, "SINEDEV_0", "Value", 750, 240, 110, 110);
            Add(Cavity, "SINEDEV_0", "Frequency", 530, 350, 200, 60);
            Add(Line, "SINEDEV_0", "Value", 750, 360, 200, 40);
            // The top and bottom jaws stand at the amplitudes of SINEDEV_2 and SINEDEV_3 (0 to 10).
            Add(Jaw, "SINEDEV_2", "Amplitude", 10, 410, 150, 140);
            Add(Chart, "SINEDEV_0", "Sine", 170, 410, 500, 140);
            // Both jaws get the same range and property in this loop, and only their devices
            // differ, set below.
            foreach (MoveableJaw j in new[] { Jaw.JawTop, Jaw.JawBottom })
            {
                j.FullyOpened = 0;
                j.FullyClosed = 10;
                j.PositionProperty = "Amplitude";
                j.Active = true;
            }
            Jaw.JawTop.PositionDevice = "SINEDEV_2";
            Jaw.JawBottom.PositionDevice = "SINEDEV_3";
            // The D2 current traces read the stand-in's beam servers; each Show_ property starts one
            // trace's link. The context menu's "Control Panel" starts another control panel.
            D2Strom.SetBounds(10, 560, 960, 240);
            // Sixteen Show_ flags are set to true in these five lines, which share one chained
            // assignment per line.
            D2Strom.Show_L2_IMA_A05 = D2Strom.Show_L2_IMA_A07 = D2Strom.Show_L2_IMA_L01 = D2Strom.Show_IMD_PIA20 = true;
            D2Strom.Show_L2_IMA_L23 = D2Strom.Show_L2_IMA_L119 = D2Strom.Show_L2_IMA_D01 = D2Strom.Show_D2_IMA_D05 = true;
            D2Strom.Show_D2_IMA_D17 = D2Strom.Show_RWEG_R_11 = D2Strom.Show_RWEG_R_6 = D2Strom.Show_EWEG_IMA_E03 = true;
            D2Strom.Show_EWEG_IMA_E182 = D2Strom.Show_P3_BunchesFirstTurn = D2Strom.Show_P3_BunchesDiff = true;
            D2Strom.Show_D2_TestBeam = true;
            D2Strom.ControlPanelMenuText = "Control Panel";
            // Application.ExecutablePath is this program's own file, so the menu item runs this
            // same form again.
            D2Strom.ControlPanelApplication = Application.ExecutablePath;
            // The D2 display goes in without the Add helper, so it gets no LANRONIA protocol,
            // address or property from it.
            Controls.Add(D2Strom);
        }

        private void Add(FensavanUserComponent c, string device, string property, int x, int y, int w, int h)
        {
            // Each control type appears once on this form, so naming a control after its type
            // gives unique names.
            c.Name = c.GetType().Name;
            c.SetBounds(x, y, w, h);
            c.LinkProtocol = "LANRONIA";
            // The device is appended to a fixed path, so "SINEDEV_1" becomes
            // "/TEST/SineServer/SINEDEV_1".
            c.LinkAddress = "/TEST/SineServer/" + device;
            c.LinkProperty = property;
            c.AutoLinkAttach = true;
            Controls.Add(c);
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Visual styles must be enabled before the first control is created, which happens in
            // the argument to Run.
            Application.EnableVisualStyles();
            Application.Run(new ControlPanelForm());
        }
    }
}
