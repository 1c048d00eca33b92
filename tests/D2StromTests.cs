using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ControlPanel;
using D2StromCtrl;
using Fensavan;
using Xunit;
using Index = D2StromCtrl.D2StromControl.CurrentPlotIndex;

namespace Tests
{
    /// <summary>The D2 current display as the ControlPanel example joins it, over the lanronia
    /// stand-in's beam servers.</summary>
    public class D2StromTests
    {
        /// <summary>Runs body with the example's form shown.</summary>
        private static void OnPanel(Action<D2StromControl> body) { Ui.OnPanel(f => body(f.D2Strom)); }

        private static FensavanChart Chart(D2StromControl d) { return d.Controls.OfType<FensavanChart>().Single(); }

        /// <summary>Pixels of the chart in colour c; with above, only in its upper three quarters, clear of
        /// the zero line.</summary>
        private static int Ink(D2StromControl d, Color c, bool above = false)
        {
            FensavanChart chart = Chart(d);
            using (var bmp = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, chart.Width, chart.Height));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < (above ? bmp.Height * 3 / 4 : bmp.Height); y++)
                        if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
                return n;
            }
        }

        private static float Read(string address, string property)
        {
            var v = new float[1];
            Assert.Equal(0, new lanronia.TLink(address, property, new lanronia.TDataType(v), null, 1).Execute(1000));
            return v[0];
        }

        private static void Write(string address, string property, int value)
        {
            Assert.Equal(0, new lanronia.TLink(address, property, new lanronia.TDataType(new int[1]), new lanronia.TDataType(new[] { value }), 3).Execute(1000));
        }

        /// <summary>Leaves only the given traces' boxes ticked, before the first cycle draws.</summary>
        private static void Only(D2StromControl d, params CheckBox[] keep)
        {
            foreach (CheckBox cb in d.Controls.OfType<CheckBox>()) cb.Checked = keep.Contains(cb);
        }

        [Fact]
        public void TracesFollowTheBeamAndTheControlsAct()
        {
            string started = Path.Combine(Path.GetTempPath(), "d2strom-" + Guid.NewGuid());
            OnPanel(d =>
            {
                Only(d, d.chD05);
                // The trace reads the stand-in's value of the cycle, follows it, and is drawn.
                Assert.True(Ui.Pump(() => d.GetCurrentValue(Index.idx_ID05) > 0
                    && d.GetCurrentValue(Index.idx_ID05) == Read("/TELRATEC2/Bunche.DE05/IMA-DE05", "BunchParticlesE9.SCH")), "ID05 " + d.GetCurrentValue(Index.idx_ID05));
                float first = d.GetCurrentValue(Index.idx_ID05);
                Assert.True(Ui.Pump(() => d.GetCurrentValue(Index.idx_ID05) != first), "ID05 follows the cycles");
                Assert.True(Ui.Pump(() => Ink(d, d.chD05.ForeColor, true) > 0), "D05 drawn");

                // Pause keeps the picture over a cycle; resume draws again.
                Button pause = d.Controls.OfType<Button>().Single(b => b.Text == "pause"), resume = d.Controls.OfType<Button>().Single(b => b.Text == "resume");
                pause.PerformClick();
                Ui.Pump(() => false, 200);
                int paused = Ink(d, d.chD05.ForeColor);
                Ui.Pump(() => false, 2500);
                Assert.Equal(paused, Ink(d, d.chD05.ForeColor));
                resume.PerformClick();
                Assert.True(Ui.Pump(() => Ink(d, d.chD05.ForeColor) != paused), "drawn again after resume");

                // The box hides the trace and shows it again.
                d.chD05.Checked = false;
                Assert.True(Ui.Pump(() => Ink(d, d.chD05.ForeColor) == 0), "D05 hidden");
                d.chD05.Checked = true;
                Assert.True(Ui.Pump(() => Ink(d, d.chD05.ForeColor) > 0), "D05 shown again");

                // Y max sets the chart's scale.
                d.Controls.OfType<NumericUpDown>().Single().Value = 10;
                Assert.Equal(10, Chart(d).YMax);

                // The context menu's entry starts the configured program.
                d.ControlPanelApplication = "/usr/bin/touch " + started;
                Chart(d).ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Control Panel").PerformClick();
                Assert.True(Ui.Pump(() => File.Exists(started)), "program started");
            });
            File.Delete(started);
        }

        [Fact]
        public void TestBeamTraceGetsDataOnceItsBoxIsShown()
        {
            OnPanel(d =>
            {
                Assert.True(d.Show_D2_TestBeam);
                Only(d, d.chTB21R);
                Assert.True(Ui.Pump(() => Ink(d, d.chTB21R.ForeColor, true) > 0), "TB21R above zero");
            });
        }

        [Fact]
        public void FastCyclesPushTwoSamplesPerCycle()
        {
            const string generator = "/TELRATEC2/ZyklusGeneratorVxwMl/GeneratorVxw";
            OnPanel(d =>
            {
                Only(d, d.chD05);
                FensavanChart chart = Chart(d);
                int last = 0;
                // The step by which the drawn D05 trace grew since the last look.
                Func<int> step = () =>
                {
                    double[] y = chart.GetDrawnYData(0);
                    int n = y == null ? 0 : y.Count(v => v != 0), s = n - last;
                    last = n;
                    return s;
                };
                try
                {
                    Assert.True(Ui.Pump(() => step() == 1), "one sample a cycle");
                    Write(generator, "ZYKLENANZAHL", 8);
                    Assert.True(Ui.Pump(() => step() == 2), "two samples a cycle");
                }
                finally { Write(generator, "ZYKLENANZAHL", 1); }
            });
        }
    }
}
