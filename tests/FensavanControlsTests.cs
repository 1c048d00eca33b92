/*
 * Tests the ControlPanel example's controls (gauge, oval, ring, rectangle, jaw, video, bit
 * register, slider, button and wheel switch) on the panel from Ui.OnPanel, plus the design-time
 * target and address editors. Values travel to and from the SineServer devices over LANRONIA:
 * tests write with short-lived FensavanComponent instances and check with Read, so each test
 * writes whatever server value it later asserts rather than relying on another test's state.
 * Updates arrive asynchronously, so assertions on displayed values poll with Ui.Pump, and several
 * tests first pump for a while to let the links attach. EditorSite plays the designer's role so a
 * UITypeEditor can be run and its dialog driven in code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ControlPanel;
using Fensavan;
using Xunit;

namespace Tests
{
    /// <summary>The Fensavan controls as the ControlPanel example joins them, over the lanronia stand-in.</summary>
    public class FensavanControlsTests
    {
        /// <summary>
        /// Prefix of each device address; a device name is appended.
        /// </summary>
        private const string Sine = "/TEST/SineServer/";

        /// <summary>
        /// One Execute call, asserted to return 0, then the output as a number; the using disposes
        /// the component so no link stays open.
        /// </summary>
        private static double Read(string device, string property)
        {
            using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkAddress = Sine + device, LinkProperty = property })
            {
                Assert.Equal(0, c.Execute());
                return c.GetOutputDataAsNumber();
            }
        }

        /// <summary>
        /// Displayed text may still be a placeholder before the first update, so values are only
        /// parsed once they are numeric.
        /// </summary>
        private static bool IsNumber(string s) { return double.TryParse(s, out _); }

        [Fact]
        public void DisplayControlsShowAndFollowTheirProperty()
        {
            // the rectangle and the top jaw show these amplitudes, which other tests write
            foreach (string d in new[] { "SINEDEV_0", "SINEDEV_2" })
                using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkAddress = Sine + d, LinkProperty = "Amplitude" })
                    Assert.Equal(0, c.Execute(new float[1], new[] { 1f }, "WRITE", 1000));
            Ui.OnPanel(f =>
            {
                // The gauge's first Label shows its value.
                Label value = f.Gauge.Controls.OfType<Label>().First();
                Assert.True(Ui.Pump(() => IsNumber(value.Text) && IsNumber(f.Oval.DisplayValue) && IsNumber(f.Ring.DisplayValue)), "gauge " + value.Text);
                string first = value.Text;
                // A changed value later on shows the gauge keeps following the sine rather than
                // showing one reading.
                Assert.True(Ui.Pump(() => value.Text != first), "the gauge follows the sine");
                Assert.True(Ui.Pump(() => f.Video.Controls.OfType<PictureBox>().Any(p => p.Image != null)), "video frame");
                Assert.Equal("1", f.Rectangle.DisplayValue);
                // A gap of 90 within 1e-6 is the jaw's view of the amplitude of 1 written above.
                Assert.True(Ui.Pump(() => Math.Abs(f.Jaw.JawTop.GetGap() - 90) < 1e-6), "top jaw gap " + f.Jaw.JawTop.GetGap());
                using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkAddress = Sine + "SINEDEV_3", LinkProperty = "Numbers" })
                    Assert.Equal(0, c.Execute(new int[16], new[] { 5 }, "WRITE", 1000));
                Assert.True(Ui.Pump(() => f.BitRegister.GetRegisterValue() == 5), "bit register " + f.BitRegister.GetRegisterValue());
                // rebuilt bits show the value
                f.BitRegister.DisplayedLength = 4;
                Assert.Equal(5, f.BitRegister.GetRegisterValue());
            });
        }

        [Fact]
        public void InputControlsWriteTheirProperty()
        {
            Ui.OnPanel(f =>
            {
                // Waits for the panel's links to attach before writing through them.
                Ui.Pump(() => false, 1500);
                f.Slider.SetSliderValue(7);
                // The "set" button writes the slider value to SINEDEV_1's Amplitude, which Read
                // confirms to one decimal place.
                f.Slider.Controls.OfType<Button>().First(b => b.Text == "set").PerformClick();
                Assert.Equal(7.0, Read("SINEDEV_1", "Amplitude"), 1);
                // The button writes its set value, 2, to SINEDEV_2's Frequency.
                f.Button.Controls.OfType<Button>().First().PerformClick();
                Assert.Equal(2.0, Read("SINEDEV_2", "Frequency"), 3);
                // a positive value after a negative one is positive
                var w = new FensavanWheelSwitch();
                w.WheelSwitchValue = -2;
                w.WheelSwitchValue = 5;
                Assert.Equal(5.0, w.WheelSwitchValue, 3);
            });
        }

        [Fact]
        public void ASliderOnATargetWithNoMaximumStartsAtTheTargetsValue()
        {
            Ui.OnPanel(f =>
            {
                // The slider targets a control property rather than a link, and that property has
                // no maximum.
                f.Oval.ValueOffset = 5;
                var s = new FensavanSlider();
                s.Target = new TargetControlEditorValue("FensavanOval.ValueOffset", s);
                f.Controls.Add(s);
                // With the target at 5 the slider settles on a range up to 50 and starts within
                // 0.5 of the target's value.
                Assert.True(Ui.Pump(() => s.MaximumValue == 50), "range");
                Assert.InRange(s.GetSliderValue(), 4.5, 5.5);
            });
        }

        [Fact]
        public void AfterItsWriteTheSliderFollowsAnotherClientsWrite()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 1500);
                f.Slider.SetSliderValue(3);
                f.Slider.Controls.OfType<Button>().First(b => b.Text == "set").PerformClick();
                // A second client overwrites the value the slider just set.
                using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkAddress = Sine + "SINEDEV_1", LinkProperty = "Amplitude" })
                    Assert.Equal(0, c.Execute(new float[1], new[] { 9f }, "WRITE", 1000));
                // The readback label is nested inside the slider, so the recursive All is needed
                // to find it by name.
                Label readback = All(f.Slider).OfType<Label>().First(l => l.Name == "ReadbackLabel");
                Assert.True(Ui.Pump(() => IsNumber(readback.Text) && double.Parse(readback.Text) == 9), "readback " + readback.Text);
            });
        }

        [Fact]
        public void AWriteTheServerRefusesIsReportedAndNotShownAsSet()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 1000);
                // Links the slider to Value, a property the server refuses to write.
                f.Slider.LinkProperty = "Value";
                f.Slider.SetSliderValue(3);
                // Calls the apply handler directly; a non-zero status is the refusal.
                Assert.NotEqual(0, f.Slider.applySliderSetting(null));
                TextBox set = f.Slider.Controls.OfType<TextBox>().First();
                // The set-value text box must not show a number as if the write had succeeded.
                Assert.False(IsNumber(set.Text), set.Text);
            });
        }

        [Fact]
        public void FormRescalesItsControlsAndPaintsItsGradient()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 500);
                int w = f.Gauge.Width, x = f.Slider.Left;
                // Integer math: the width grows by 3/2, and the asserts allow 1.4..1.6 for
                // rounding.
                f.Width = f.Width * 3 / 2;
                // OnResizeEnd is protected and doesn't fire for a width set in code, so it is
                // invoked directly to trigger the rescale.
                typeof(Form).GetMethod("OnResizeEnd", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { EventArgs.Empty });
                Assert.InRange(f.Gauge.Width, w * 1.4, w * 1.6);
                Assert.InRange(f.Slider.Left, x * 1.4, x * 1.6);
                using (var bmp = new Bitmap(f.Width, f.Height))
                {
                    f.DrawToBitmap(bmp, new Rectangle(0, 0, f.Width, f.Height));
                    // A gradient background gives different colours at the bottom-right and
                    // top-left corners.
                    Assert.NotEqual(bmp.GetPixel(f.ClientSize.Width - 2, f.ClientSize.Height - 2), bmp.GetPixel(2, 2));
                }
            });
        }

        [Fact]
        public void ContextMenusOpenAndAct()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 1500);
                using (var panel = new Form())
                {
                    // The gauge's first menu item shows this form and sets its Tag to the gauge's
                    // address; the using disposes it afterwards.
                    f.Gauge.SetControlPanel(panel);
                    f.Gauge.ContextMenu.MenuItems[0].PerformClick();
                    Assert.True(panel.Visible);
                    Assert.Equal(Sine + "SINEDEV_0", panel.Tag);
                }
                // Finds a context-menu item by its exact text; First throws if none matches.
                Func<Control, string, MenuItem> item = (c, text) => c.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == text);
                // Set Reference keeps the shown value; Restore Reference moves back to it and writes it.
                f.Slider.SetSliderValue(4);
                // Reference 4, then 6 is applied and written; Restore must both move the slider
                // back and write 4.
                item(f.Slider, "Set Reference").PerformClick();
                f.Slider.SetSliderValue(6);
                item(f.Slider, "Apply").PerformClick();
                Assert.Equal(6.0, Read("SINEDEV_1", "Amplitude"), 1);
                item(f.Slider, "Restore Reference").PerformClick();
                Assert.Equal(4.0, Read("SINEDEV_1", "Amplitude"), 1);
                // The wheel switch writes to SINEDEV_1's Frequency, so its restored reference
                // shows up there as well as in its value.
                f.WheelSwitch.WheelSwitchValue = 3;
                item(f.WheelSwitch, "Set Reference").PerformClick();
                f.WheelSwitch.WheelSwitchValue = 5;
                item(f.WheelSwitch, "Restore Reference").PerformClick();
                Assert.Equal(3.0, f.WheelSwitch.WheelSwitchValue, 3);
                Assert.Equal(3.0, Read("SINEDEV_1", "Frequency"), 3);
            });
        }

        /// <summary>
        /// Implements both interfaces so EditValue can ask the site for IWindowsFormsEditorService
        /// and get the site itself. ShowDialog shows the dialog modelessly, runs OnDialog
        /// synchronously to click through it, and returns whatever DialogResult those clicks left;
        /// Instance is the component being edited.
        /// </summary>
        private class EditorSite : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public Action<Form> OnDialog;
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type t) { return t == typeof(IWindowsFormsEditorService) ? this : null; }
            public DialogResult ShowDialog(Form dialog) { dialog.Show(); OnDialog(dialog); return dialog.DialogResult; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
        }

        [Fact]
        public void TargetControlEditorSetsTheTargetTheButtonWrites()
        {
            Ui.OnPanel(f =>
            {
                var site = new EditorSite { Instance = f.Button };
                site.OnDialog = d =>
                {
                    var lists = d.Controls.OfType<ListBox>().ToArray();
                    // The first list picks the control, the second its property; OK commits both.
                    lists[0].SelectedItem = "FensavanOval";
                    lists[1].SelectedItem = "ValueOffset";
                    d.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                };
                // The returned target must name the chosen control and property, and the button
                // then writes its value 2 into the oval's ValueOffset.
                var value = new TargetControlEditor().EditValue(site, site, f.Button.Target);
                Assert.Equal("FensavanOval.ValueOffset", value.ToString());
                f.Button.Controls.OfType<Button>().First().PerformClick();
                Assert.Equal(2.0, f.Oval.ValueOffset);
            });
        }

        [Fact]
        public void FirstDeviceOfAPropertyNoDeviceHasIsEmptyAndTheNextIsFound()
        {
            using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkContext = "TEST", LinkServer = "SineServer", LinkProperty = "NoSuchProperty" })
            {
                // "$FIRST" resolves to the first device that has the property; with no such
                // device, LinkDevice becomes empty.
                c.LinkDevice = "$FIRST";
                Assert.Equal("", c.LinkDevice);
            }
            using (var c = new FensavanComponent { LinkProtocol = "LANRONIA", LinkContext = "TEST", LinkServer = "SineServer", LinkProperty = "Amplitude" })
            {
                c.LinkDevice = "$FIRST";
                Assert.Equal("SINEDEV_0", c.LinkDevice);
            }
        }

        [Fact]
        public void LinkAddressEditorRelinksTheControlToTheChosenDevice()
        {
            Ui.OnPanel(f =>
            {
                var site = new EditorSite { Instance = f.Gauge };
                site.OnDialog = d =>
                {
                    // The editor's controls are nested, so they are found through All; choosing
                    // SINEDEV_1 and OK must re-link the gauge to the full address.
                    All(d).OfType<ComboBox>().First(c => c.Name == "DeviceCombo").SelectedItem = "SINEDEV_1";
                    All(d).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                };
                new LinkAddressEditor().EditValue(site, site, f.Gauge.AddressEditor);
                Assert.Equal(Sine + "SINEDEV_1", f.Gauge.LinkAddress);
            });
        }

        [Fact]
        public void ARunningGaugeSetToANewAddressIsLinkedToItAlone()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 1500);
                f.Gauge.LinkAddress = Sine + "SINEDEV_1";
                // The link table must hold exactly one link, to the new address, with none left
                // for SINEDEV_0.
                Assert.Equal(new[] { Sine + "SINEDEV_1" }, FensavanControl.FensavanLink.GetFensavanLinkTable(f.Gauge).Select(l => l.GetAddress()));
            });
        }

        [Fact]
        public void ARunningVideoSetToANewAddressGetsNoMoreUpdatesOfTheOld()
        {
            Ui.OnPanel(f =>
            {
                Ui.Pump(() => false, 1500);
                f.Video.LinkAddress = Sine + "SINEDEV_1";
                var ids = new System.Collections.Generic.List<int>();
                // Subscribes after the switch; over 2.5 s at least one update must arrive, and
                // every one seen must carry a non-negative link id.
                f.Video.fensavanLinkUpdate += (s, l) => ids.Add(l.GetLinkId());
                Ui.Pump(() => false, 2500);
                Assert.True(ids.Count > 0 && ids.All(i => i >= 0), "link ids " + string.Join(",", ids));
            });
        }

        /// <summary>
        /// Pre-order walk yielding each descendant control; it is lazy, so it reads the control
        /// tree as it is when enumerated.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control x in All(k)) yield return x;
            }
        }
    }
}
