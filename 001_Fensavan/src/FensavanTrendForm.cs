using System.Drawing;
using System.Windows.Forms;
using FensavanLink = FensavanControl.FensavanLink;

namespace Fensavan.FensavanTrendViewUtil
{
    /// <summary>
    /// A window that shows the history of one link in a trend chart: the chart draws the trend of
    /// the form's trendLink (FensavanChart.DrawTrend) when the form starts and again every
    /// second.
    /// </summary>
    public class FensavanTrendForm : Form
    {
        public FensavanLink trendLink;
        public FensavanChart Chart { get; private set; }
        private readonly Timer redraw = new Timer { Interval = 1000 };

        public FensavanTrendForm(FensavanLink trendLink)
        {
            this.trendLink = trendLink;
            Text = trendLink != null ? trendLink.GetAddress() + " " + trendLink.GetProperty() : "Trend";
            ClientSize = new Size(600, 400);
            Chart = new FensavanChart();
            Chart.Dock = DockStyle.Fill;
            Controls.Add(Chart);
            InitializeComponents();
        }

        private void InitializeComponents()
        {
            Load += (s, e) => showTrend();
            redraw.Tick += (s, e) => showTrend();
            FormClosed += (s, e) => redraw.Stop();
            redraw.Start();
        }

        /// <summary>Draws the trend of the link's history over the chart's trend depth up to now,
        /// anew at each redraw, so that it takes in the points recorded since.</summary>
        private void showTrend()
        {
            double now = FensavanUserComponent.getUtcNow();
            Chart.ClearScreen();
            Chart.DrawTrend(now - Chart.TrendDepthInSeconds, now);
        }
    }
}
