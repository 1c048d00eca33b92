using System;
using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// Reference lines of one chart axis (FensavanChart.xAxis/yAxis): lines at given positions in
    /// user units, drawn across the plot area.
    /// </summary>
    public class FensavanAxis
    {
        private FensavanChart fensavan;
        private int index;                   // 0 = vertical lines at x positions, 1 = horizontal lines at y positions
        protected internal bool axisON;
        private double[] positions = new double[] { 0.0 };
        private Color[] colors;
        private int[] styles, widths;

        public FensavanAxis(FensavanChart chart, int index)
        {
            this.fensavan = chart;
            this.index = index;
        }

        /// <summary>Stores the lines; returns 1 (changed).</summary>
        protected internal int loadData(int size, object positionArray, Color[] colorArray, int[] styleArray, int[] widthArray)
        {
            positions = new double[size];
            if (positionArray is Array a)
                for (int i = 0; i < size && i < a.Length; i++) positions[i] = Convert.ToDouble(a.GetValue(i));
            colors = colorArray;
            styles = styleArray;
            widths = widthArray;
            return 1;
        }

        /// <summary>Draws the lines (graphics translated to the plot area).</summary>
        protected internal void drawAxis(Graphics g)
        {
            if (!axisON) return;
            Rectangle r = fensavan.aFrame.histRect;
            for (int i = 0; i < positions.Length; i++)
            {
                Color c = colors != null && i < colors.Length ? colors[i] : fensavan.aFrame.frameForeColor;
                using (Pen p = FensavanConst.createStroke(c, widths != null && i < widths.Length ? widths[i] : 1, styles != null && i < styles.Length ? styles[i] : 0))
                {
                    int pos = fensavan.sca[index].getScreenPosition(positions[i]);
                    if (index == 0) g.DrawLine(p, pos - r.X, 0, pos - r.X, r.Height);
                    else g.DrawLine(p, 0, pos - r.Y, r.Width, pos - r.Y);
                }
            }
        }
    }
}
