using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// The chart's properties dialog, opened from its context menu: the chart's properties in a
    /// property grid; changes apply at once and redraw the chart.
    /// </summary>
    public class ChartProperties : Form
    {
        internal PropertyGrid grid = new PropertyGrid();
        private Button close = new Button();

        public ChartProperties(FensavanChart chart)
        {
            Text = chart.Name + " Chart Properties";
            ClientSize = new Size(360, 480);
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = chart;
            grid.PropertyValueChanged += (s, e) => chart.Invalidate();
            close.Text = "Close";
            close.Dock = DockStyle.Bottom;
            close.DialogResult = DialogResult.OK;
            Controls.Add(grid);
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}
