/*
 * Exercises FensavanChart on a shown FensavanForm, run on an STA thread by Ui.OnSta through
 * OnChart, which can also link the chart to a property of SINEDEV_0 over LANRONIA before it is
 * shown. Tests drive the chart by direct calls, by protected mouse handlers reached through
 * reflection, and by clicking context-menu items found by their exact text. Results are judged by
 * counting exact-colour pixels rendered with DrawToBitmap, by the arrays the chart reports as
 * drawn for a handle, and by private fields read through reflection. Linked tests follow one
 * order: configure, show, then poll with Ui.Pump until the asynchronous update has arrived, and
 * only then assert. The last few tests use the whole panel from Ui.OnPanel or a status bar instead
 * of the bare chart.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fensavan;
using Fensavan.FensavanTrendViewUtil;
using Xunit;
using Mode = Fensavan.FensavanChart.FensavanPlotMode;

namespace Tests
{
    /// <summary>FensavanChart on a FensavanForm, linked as the ControlPanel example links its controls.</summary>
    public class FensavanChartTests
    {
        /// <summary>
        /// 100 samples of 50·sin(i/5): values stay within ±50, and i/5 runs to 19.8 radians, about
        /// 3.2 periods, so the curve crosses the plot several times and gives hundreds of line
        /// pixels.
        /// </summary>
        private static readonly double[] Wave = Enumerable.Range(0, 100).Select(i => 50 * Math.Sin(i / 5.0)).ToArray();

        /// <summary>Runs body on an STA thread with a shown form holding one chart (linked to SINEDEV_0's property if given).</summary>
        private static void OnChart(Action<FensavanChart> body, string property = null, Action<FensavanChart> before = null)
        {
            Ui.OnSta(() =>
            {
                using (var f = new FensavanForm { ClientSize = new Size(420, 300) })
                {
                    // Count and Drawn look for Color.Red, so the pixel-count asserts depend on the
                    // trace being drawn in this foreground colour.
                    var c = new FensavanChart { Name = "Chart", ForegroundColor = Color.Red };
                    // Fills the 420×300 client area with a 10 px margin; the mouse coordinates
                    // used in ZoomByCallAndByMouse, such as the zoom icon at (385, 30), are
                    // chart-relative pixels for this 400×280 size.
                    c.SetBounds(10, 10, 400, 280);
                    if (property != null)
                    {
                        c.LinkProtocol = "LANRONIA";
                        c.LinkAddress = "/TEST/SineServer/SINEDEV_0";
                        c.LinkProperty = property;
                        // The tests never attach the link themselves; they pump until the linked
                        // trace shows up.
                        c.AutoLinkAttach = true;
                    }
                    if (before != null) before(c);
                    f.Controls.Add(c);
                    f.Show();
                    // Lets pending window messages run once, so the chart has a handle and has
                    // been laid out before body draws or renders it.
                    Application.DoEvents();
                    body(c);
                }
            }, "on the chart");
        }

        /// <summary>Pixels of colour c on the painted chart.</summary>
        private static int Count(FensavanChart chart, Color c)
        {
            // Renders the chart off screen and compares full ARGB values, so only pixels of
            // exactly this colour count; at 400×280 that is 112,000 GetPixel calls per count.
            using (var bmp = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bmp, new Rectangle(0, 0, chart.Width, chart.Height));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
                return n;
            }
        }

        /// <summary>
        /// Runs lpstat for completed jobs on the destination PDF and counts output lines beginning
        /// "PDF-", one per job; this needs a print queue of that name on the machine.
        /// </summary>
        private static int CompletedPdfJobs()
        {
            var psi = new ProcessStartInfo("lpstat", "-W completed -o PDF") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
                return p.StandardOutput.ReadToEnd().Split('\n').Count(l => l.StartsWith("PDF-"));
        }

        /// <summary>
        /// ClearScreen first, so each count covers only this draw of Wave in the given mode; Draw
        /// returns a handle, which must be non-negative for the draw to count as done.
        /// </summary>
        private static int Drawn(FensavanChart c, Mode mode)
        {
            c.ClearScreen();
            c.PlotMode = mode;
            Assert.True(c.Draw(Wave) >= 0);
            return Count(c, Color.Red);
        }

        /// <summary>
        /// OnMouseDown, OnMouseMove, OnMouseUp and OnMouseClick are protected on Control, so they
        /// are called through reflection with a one-click event at chart-client coordinates and a
        /// wheel delta of 0.
        /// </summary>
        private static void Mouse(FensavanChart c, string what, MouseButtons b, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(b, 1, x, y, 0) });
        }

        [Fact]
        public void PlotModesAndLinkedTrace()
        {
            OnChart(c =>
            {
                // Evaluated left to right: the plain line is counted first, then the same data
                // with dots, whose markers add pixels on top of the line, hence dots > line.
                int line = Drawn(c, Mode.polyline), dots = Drawn(c, Mode.polyline_dots);
                Assert.True(line > 300 && dots > line, line + " " + dots);
            });
            OnChart(c =>
            {
                // all 256 samples of Sine over their index, in the X range of its display settings
                Assert.True(Ui.Pump(() => { double[] x = c.GetDrawnXData(0); return x != null && x.Length == 256 && x[255] == 255; }), "no linked trace");
                // The X maximum comes from the link's display settings, not from any value set in
                // the test.
                Assert.Equal(256, c.XMax);
                // Handle 0 is coloured red explicitly so Count can find the linked trace after
                // AutoScale has fitted the axes to it.
                c.SetGraphColor(0, Color.Red);
                c.AutoScale(true);
                Assert.True(Count(c, Color.Red) > 100);
            }, "Sine");
        }

        [Fact]
        public void LogScalePutsADecadeMidway()
        {
            OnChart(c =>
            {
                // Worked example: log10 maps 0.1, 10 and 1000 to -1, 1 and 3, and 1 is the
                // midpoint of -1..3.
                c.GraphStyle = FensavanChart.FensavanGraphStyle.LIN_LOG;
                c.YMin = 0.1;
                c.YMax = 1000;
                c.Draw(Enumerable.Repeat(10.0, 50).ToArray());
                // 10 lies halfway between 0.1 and 1000 on a log axis (at 1 % on a linear one)
                using (var bmp = new Bitmap(c.Width, c.Height))
                {
                    c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                    // Scans the middle column from the top for the first red pixel; First throws
                    // if there is none, which fails the test. The window is 20 px above and 10 px
                    // below the middle, rows 120..150 for a height of 280.
                    int row = Enumerable.Range(0, bmp.Height).First(y => bmp.GetPixel(c.Width / 2, y).ToArgb() == Color.Red.ToArgb());
                    Assert.InRange(row, c.Height / 2 - 20, c.Height / 2 + 10);
                }
            });
        }

        [Fact]
        public void Histogram()
        {
            // Histogram bars fill area under the curve, so they need more than three times the
            // pixels of the polyline; each Drawn call clears first, so the two counts don't add
            // up.
            OnChart(c => Assert.True(Drawn(c, Mode.histogram) > 3 * Drawn(c, Mode.polyline)));
        }

        [Fact]
        public void ZoomByCallAndByMouse()
        {
            OnChart(c =>
            {
                c.Draw(Wave);
                // The asserts bear out that the second and fourth arguments become the displayed X
                // and Y minimums (10 and -20).
                c.SetZoom(50, 10, 20, -20);
                Assert.True(c.IsZoomed());
                Assert.Equal(10, c.XMinDisplayed, 6);
                Assert.Equal(-20, c.YMinDisplayed, 6);
                // Returns to the default scale, which covers the whole 100-sample X range again.
                c.SetDefaultScale();
                Assert.False(c.IsZoomed());
                Assert.Equal(100, c.XMaxDisplayed, 6);
                // a left-button drag over the middle of the plot zooms into it; a click on the zoom icon steps back
                Mouse(c, "Down", MouseButtons.Left, 100, 60);
                Mouse(c, "Move", MouseButtons.Left, 200, 160);
                Mouse(c, "Up", MouseButtons.Left, 200, 160);
                Assert.True(c.IsZoomed());
                Assert.True(c.XMinDisplayed > 10 && c.XMaxDisplayed < 60, c.XMinDisplayed + ".." + c.XMaxDisplayed);
                // Click on the zoom icon near the top-right corner steps back to the unzoomed
                // range starting at 0.
                Mouse(c, "Click", MouseButtons.Left, 385, 30);
                Assert.False(c.IsZoomed());
                Assert.Equal(0, c.XMinDisplayed, 6);
            });
        }

        [Fact]
        public void ContextMenuAutoScalesAndOpensProperties()
        {
            OnChart(c =>
            {
                // Dividing by 10 gives data within ±5, so one autoscale must bring both Y limits
                // inside ±5.1.
                c.Draw(Wave.Select(v => v / 10).ToArray());
                c.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "AutoScale once").PerformClick();
                Assert.True(c.YMaxDisplayed < 5.1 && c.YMinDisplayed > -5.1, c.YMinDisplayed + ".." + c.YMaxDisplayed);
                // "Chart properties" opens the dialog on this chart (closed again by a timer)
                object shown = null;
                // The timer fires from the message loop while the properties dialog is open, stops
                // itself so it acts once, records what the PropertyGrid shows and closes the
                // dialog; Single requires exactly one ChartProperties form to be open.
                var t = new System.Windows.Forms.Timer { Interval = 300 };
                t.Tick += (s, e) =>
                {
                    t.Stop();
                    var p = Application.OpenForms.OfType<ChartProperties>().Single();
                    shown = p.Controls.OfType<PropertyGrid>().Single().SelectedObject;
                    p.Close();
                };
                t.Start();
                c.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Chart properties").PerformClick();
                Assert.Same(c, shown);
            });
        }

        [Fact]
        public void FftAndFit()
        {
            OnChart(c =>
            {
                // 128 samples with 8 whole cycles put all energy in bin 8, so the largest spectrum
                // value must sit at index 8.
                c.Fitting = FensavanChart.FensavanFitStyle.FFT_SPECTRUM;
                int h = c.Draw(Enumerable.Range(0, 128).Select(i => Math.Sin(2 * Math.PI * 8 * i / 128.0)).ToArray());
                double[] s = c.GetDrawnYData(h);
                Assert.Equal(8, Array.IndexOf(s, s.Max()));
            });
            OnChart(c =>
            {
                // For y = 3i + 2 the fit results hold the slope 3 at index 1 and the intercept 2
                // at index 2; index 0 is not checked.
                c.Fitting = FensavanChart.FensavanFitStyle.LINE_FIT;
                int h = c.Draw(Enumerable.Range(0, 20).Select(i => 3.0 * i + 2).ToArray());
                double[] r = c.GetCurveFitResults(h);
                Assert.Equal(3, r[1], 6);
                Assert.Equal(2, r[2], 6);
            });
            // a cubic fit solves a 4x4 system
            OnChart(c =>
            {
                // The results from index 1 hold the cubic's coefficients from the highest power
                // down (0.5, -2, 3, 1), rounded to 6 places to absorb floating error.
                c.Fitting = FensavanChart.FensavanFitStyle.CUBIC_FIT;
                int h = c.Draw(Enumerable.Range(0, 20).Select(i => 0.5 * i * i * i - 2.0 * i * i + 3 * i + 1).ToArray());
                double[] r = c.GetCurveFitResults(h);
                Assert.Equal(new[] { 0.5, -2, 3, 1 }, r.Skip(1).Take(4).Select(v => Math.Round(v, 6)));
            });
            // the inverse of a spectrum (magnitudes, then phases) gives the signal back
            OnChart(c =>
            {
                c.Fitting = FensavanChart.FensavanFitStyle.FFT_SP_INVERSE;
                int h = c.Draw(new double[] { 2, 0, 0, 0, 1, 0, 0, 0 });
                // The expected signal 3,1,3,1,… is a mean of 2 plus an alternating ±1; values are
                // rounded to 4 places before comparing.
                Assert.Equal(new double[] { 3, 1, 3, 1, 3, 1, 3, 1 }, c.GetDrawnYData(h).Select(v => Math.Round(v, 4)));
            });
        }

        [Fact]
        public void PersistenceKeepsThePreviousTrace()
        {
            OnChart(c =>
            {
                // With persistence on, a refreshed trace leaves its previous curve behind in
                // KeepColor; a first draw has no previous curve, so no blue appears.
                c.KeepColor = Color.Blue;
                c.KeepPersistent = true;
                int h = c.Draw(Wave);
                Assert.Equal(0, Count(c, Color.Blue));
                // Shifting by 30 keeps most of the new red curve off the old one, so the blue
                // remnant stays visible and exceeds 300 pixels.
                c.RefreshScreen(Wave.Select(v => v + 30).ToArray(), h);
                Assert.True(Count(c, Color.Blue) > 300);
            });
        }

        [Fact]
        public void TripIsLoggedOnceAndCleared()
        {
            // Counts trip messages already logged by earlier tests; it is set in the before
            // callback, which runs before the chart is shown and linked.
            int before = 0;
            OnChart(c =>
            {
                Assert.True(Ui.Pump(() => FensavanUtils.GetTripMessages().Length > before), "no trip");
                // Lets more sine updates cross the 0.5 threshold, so a single logged trip shows
                // that repeated crossings are not logged again.
                Ui.Pump(() => false, 1000);
                var trips = FensavanUtils.GetTripMessages().Skip(before).ToArray();
                Assert.Single(trips);
                // A threshold of 100 lies above the sine, so the earlier trip must become
                // inactive.
                c.ThresholdHighTrip = 100;
                Assert.True(Ui.Pump(() => !trips[0].IsActive()), "trip not cleared");
            }, "Sine", c => { before = FensavanUtils.GetTripMessages().Length; c.ThresholdHighTrip = 0.5; });
        }

        [Fact]
        public void TrendOfALink()
        {
            OnChart(c =>
            {
                // the first update already refers to the trace it drew
                Assert.True(Ui.Pump(() => c.GetNumberDrawnData(0) > 0), "no first sample");
                // hUpdDisplay is private; it must already equal the display id that the attached
                // link reports.
                Assert.Equal(c.GetAttachedLink().GetDisplayId(), typeof(FensavanChart).GetField("hUpdDisplay", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c));
                Assert.True(Ui.Pump(() => c.GetNumberDrawnData(0) > 3), "no trend");
                // With AutoTrendUpdate set in the before callback, the chart switches to a time
                // axis on its own.
                Assert.Equal(FensavanChart.FensavanGraphStyle.TIME_LIN, c.GraphStyle);
                double now = FensavanUserComponent.getUtcNow();
                // The newest X value is a time, which must be within 10 of the current UTC value
                // from getUtcNow.
                Assert.True(Math.Abs(c.GetDrawnXData(0).Last() - now) < 10);
            }, "Value", c => c.AutoTrendUpdate = true);
        }

        [Fact]
        public void AGroupedChartTakesTheSettingsOfEachLinksProperty()
        {
            OnChart(c =>
            {
                // dspHash is the chart's private map from each link to its display settings;
                // grouping three links must yield three entries.
                var dsp = (System.Collections.IDictionary)typeof(FensavanChart).GetField("dspHash", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
                Assert.True(Ui.Pump(() => dsp.Count == 3), "no settings");
                // Sine, Amplitude, then Sine again
                var links = FensavanControl.FensavanLink.GetFensavanLinkTable(c);
                // The order follows the link table: the chart's own Sine link, then the LinkList
                // entries; capacities 256, 1 and 256 match the sizes of those properties.
                Assert.Equal(new[] { 256, 1, 256 }, links.Select(l => ((FensavanTransport.DisplaySettings)dsp[l]).GetCapacity()));
            }, "Sine", c => { c.LinkGrouped = true; c.LinkList = "/TEST/SineServer/SINEDEV_1[Amplitude];/TEST/SineServer/SINEDEV_2[Sine]"; });
        }

        [Fact]
        public void SettingsOnTheRunningLinkedChartTakeEffect()
        {
            Ui.OnPanel(f =>
            {
                var c = f.Chart;
                // The id is re-read inside each pumped condition and checked non-negative, so no
                // assert relies on an id taken before a setting changed.
                Func<int> id = () => c.GetAttachedLink().GetDisplayId();
                Assert.True(Ui.Pump(() => id() >= 0), "no linked trace");
                c.PlotMode = Mode.histogram;
                // GetDisplayMode reports the mode actually applied to the running trace, which
                // only follows after an update arrives.
                Assert.True(Ui.Pump(() => c.GetDisplayMode() == Mode.histogram), "plot mode");
                c.PlotMode = Mode.polyline;
                c.Fitting = FensavanChart.FensavanFitStyle.LINE_FIT;
                Assert.True(Ui.Pump(() => id() >= 0 && c.GetCurveFitResults(id()) != null), "fit");
                // Fitting is turned off before the trend check, so the trend condition is not
                // tested with a fit active.
                c.Fitting = FensavanChart.FensavanFitStyle.NONE;
                c.AutoTrendUpdate = true;
                Assert.True(Ui.Pump(() => id() >= 0 && c.GraphStyle == FensavanChart.FensavanGraphStyle.TIME_LIN
                    && Math.Abs(c.GetDrawnXData(id()).Last() - FensavanUserComponent.getUtcNow()) < 10), "trend");
            });
        }

        [Fact]
        public void ReferenceShowsOnTheDefaultBackground()
        {
            Ui.OnPanel(f =>
            {
                var c = f.Chart;
                Assert.True(Ui.Pump(() => c.GetAttachedLink().GetDisplayId() >= 0), "no linked trace");
                // Black pixels before the reference is taken; the reference copy must add at least
                // 200 more once the live trace has moved away from it.
                int before = Count(c, Color.Black);
                c.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Set current data as reference").PerformClick();
                Ui.Pump(() => false, 1500);   // the live trace moves on from its copy
                Assert.True(Count(c, Color.Black) > before + 200);
            });
        }

        [Fact]
        public void TrendsViewerOpensTheTrendOfItsEntry()
        {
            Ui.OnSta(() =>
            {
                using (var f = new FensavanForm())
                {
                    var bar = new FensavanStatusBar();
                    f.Controls.Add(bar);
                    f.Show();
                    // as InstantClient lists its selected address and property
                    bar.GetTrendViewer().SetStartupList("/TEST/SineServer/SINEDEV_0/Value");
                    bar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Trends").PerformClick();
                    // list is the viewer's private ListBox; selecting row 0 and invoking the
                    // protected OnDoubleClick opens the trend form for that entry.
                    var list = (ListBox)typeof(FensavanTrendViewer).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar.GetTrendViewer());
                    list.SelectedIndex = 0;
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                    // Single requires exactly one trend form; its link must carry the property
                    // from the entry, and the test pumps until more than 3 trend points are drawn.
                    var t = Application.OpenForms.OfType<FensavanTrendForm>().Single();
                    Assert.Equal("Value", t.trendLink.GetProperty());
                    Assert.True(Ui.Pump(() => t.trendLink.GetDisplayId() >= 0 && t.Chart.GetNumberDrawnData(t.trendLink.GetDisplayId()) > 3), "no trend");
                    t.Close();
                }
            }, "on the status bar");
        }

        [Fact]
        public void PrintScreenPrintsAPage()
        {
            OnChart(c =>
            {
                c.Draw(Wave);
                int jobs = CompletedPdfJobs();
                // PrintScreen returns 0 on success; the page then appears as one more completed
                // job on the PDF queue.
                Assert.Equal(0, c.PrintScreen());
                // Polls up to 300 × 100 ms = 30 s for the completed-job count to rise, then
                // requires exactly one new job.
                for (int i = 0; i < 300 && CompletedPdfJobs() <= jobs; i++) Thread.Sleep(100);
                Assert.Equal(jobs + 1, CompletedPdfJobs());
            });
        }
    }
}
