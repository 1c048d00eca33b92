using System.Drawing;
using System.Windows.Forms;
using FensavanLink = FensavanControl.FensavanLink;

namespace Fensavan.FensavanTrendViewUtil
{
    /// <summary>
    /// A window that shows the history of one link in a trend chart: the chart draws the trend of
    /// the form's trendLink (FensavanChart.DrawTrend).
    /// </summary>
    public class FensavanTrendForm : Form
    {
        public FensavanLink trendLink;
        public FensavanChart Chart { get; private set; }

        public FensavanTrendForm(FensavanLink trendLink)
        {
            this.trendLink = trendLink;
            Text = trendLink != null ? trendLink.GetAddress() + " " + trendLink.GetProperty() : "Trend";
            ClientSize = new Size(600, 400);
            Chart = new FensavanChart();
            Chart.Dock = DockStyle.Fill;
            Controls.Add(Chart);
        }

        /// <summary>Draws the trend of the last <paramref name="seconds"/> seconds.</summary>
        public int ShowTrend(double seconds)
        {
            double now = FensavanUserComponent.getUtcNow();
            return Chart.DrawTrend(now - seconds, now);
        }
    }
}
