using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// A text printed in the plot area of a FensavanChart at a position in user units.
    /// </summary>
    public class FensavanText
    {
        private FensavanChart fensavan;
        private string text;
        private double x, y;
        private Font font;

        public FensavanText(FensavanChart chart, string text, double x, double y)
        {
            this.fensavan = chart;
            this.text = text;
            this.x = x;
            this.y = y;
        }

        /// <summary>Takes the frame font again after a zoom or a print.</summary>
        protected internal void rescaleText(int reason)
        {
            font = fensavan.aFrame.frameFont;
        }

        /// <summary>Draws the text (graphics translated to the plot area).</summary>
        protected internal void printUserText(Graphics g)
        {
            Rectangle r = fensavan.aFrame.histRect;
            g.DrawString(text, font ?? fensavan.Font, fensavan.aFrame.framBrush ?? Brushes.Black,
                fensavan.sca[0].getScreenPosition(x) - r.X, fensavan.sca[1].getScreenPosition(y) - r.Y);
        }

        /// <summary>The text, with its position and size in user units.</summary>
        protected internal string getPrintedText(double[] leftBottom, double[] size, double[] position)
        {
            if (position != null && position.Length > 1) { position[0] = x; position[1] = y; }
            if (leftBottom != null && leftBottom.Length > 1) { leftBottom[0] = x; leftBottom[1] = y; }
            if (size != null && size.Length > 1)
            {
                SizeF sz = System.Windows.Forms.TextRenderer.MeasureText(text, font ?? fensavan.Font);
                size[0] = sz.Width * fensavan.sca[0].dispSize / System.Math.Max(1, fensavan.aFrame.histRect.Width);
                size[1] = sz.Height * fensavan.sca[1].dispSize / System.Math.Max(1, fensavan.aFrame.histRect.Height);
            }
            return text;
        }
    }
}
