/*
 * Maps one axis between user values and control pixels, and draws its grid, ticks and labels.
 * setUserScale stores the user range and calls setscale, which has setDispscale convert it to
 * display units (log10 exponents when logScale is set) and records it as the full range. Zooming
 * sets min/max through setDispscale and then xyscale(false). xyscale(true) snaps to whole ticks
 * first. getScreenPosition, getUserPosition and the drawing methods all read the shared min, max
 * and dispSize, together with the chart's aFrame plot rectangle, xleft and dxwidth.
 */
using System;
using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// One axis of a FensavanChart (0 = x, 1 = y, 2 = secondary y): the user range, the displayed
    /// range (exponents on a log axis), the tick boundaries and the drawing of grid, ticks and labels.
    /// </summary>
    public class FensavanScale
    {
        protected internal FensavanChart fensavan;
        protected internal int index;

        /// <summary>
        /// min and max are in display units. setDispscale and xyscale keep dispSize above zero,
        /// because the pixel mappings divide by it.
        /// </summary>
        protected internal double min, max, dispSize = 1.0;      // displayed range (log10 on a log axis)
        protected internal double usermin, usermax = 1.0, userSize = 1.0;
        protected internal double tick_min, tick_max = 1.0;
        protected internal double Rmin, Rmax = 1.0;               // range of the last full rescale
        protected internal double labelOffset;
        /// <summary>
        /// labelOffsetMode 1 subtracts tick_min from linear tick labels, 2 subtracts labelOffset,
        /// and any other value subtracts nothing.
        /// </summary>
        protected internal int labelOffsetMode, time_scale;
        protected internal bool logScale, isZoomed, OnFlag, timeScale, isNormalScaledUnits, bestScale;
        protected internal bool leftBottom = true, leftBottLabel = true;
        protected internal bool gridOn, tickText = true, ticksVisible = true, showFineTicks;
        protected internal int nTicks = 5, nFineTicks = 1;
        protected internal int[] bufferedTimeScale = new int[FensavanConst.lengthZoom + 1];
        protected internal Rectangle labelRect, ticksRect;
        protected internal string AxisLabel = "";

        public FensavanScale(FensavanChart chart, int index)
        {
            this.fensavan = chart;
            this.index = index;
            // The secondary y axis (index 2) starts switched off.
            OnFlag = index != 2;
            // With the field defaults, the first display range is 0..1.
            setscale();
        }

        /// <summary>Seconds since 1970 (UTC) as local time.</summary>
        public static DateTime ToDateTime(double seconds)
        {
            // Counts seconds from the Unix epoch in UTC and converts the result to the local time
            // zone.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>
        /// On a log axis, values at or below 1e-12 are clamped before Log10, so toScale(0) gives
        /// -12 and toScale(1000) gives 3; fromScale is the inverse.
        /// </summary>
        private double toScale(double v) { return logScale ? Math.Log10(FensavanConst.log_check(v)) : v; }
        private double fromScale(double v) { return logScale ? Math.Pow(10.0, v) : v; }

        /// <summary>Sets the user range and shows it.</summary>
        protected internal void setUserScale(double lo, double hi)
        {
            usermin = lo;
            usermax = hi;
            // userSize is zero or negative when hi <= lo; isOriginMaxMin compares against its
            // absolute value.
            userSize = hi - lo;
            setscale();
        }

        /// <summary>Shows the user range again (no zoom).</summary>
        protected internal void setscale()
        {
            setDispscale(usermin, usermax);
            Rmin = min;
            Rmax = max;
            isZoomed = false;
        }

        /// <summary>Shows the range lo..hi, given in user units.</summary>
        protected internal void setDispscale(double lo, double hi)
        {
            min = toScale(lo);
            max = toScale(hi);
            // An empty or reversed range is forced to a width of 1e-12, so a lo of 5 and a hi of 5
            // show 5..5+1e-12 instead of an inverted axis.
            if (max <= min) max = min + FensavanConst.zero_check;
            dispSize = max - min;
            tick_min = min;
            tick_max = max;
        }

        protected internal double getMin() { return fromScale(min); }
        protected internal double getMax() { return fromScale(max); }

        protected internal bool isOriginMaxMin()
        {
            // The tolerance scales with the range: a userSize of 1000 gives eps 1e-6, and any
            // range up to 1 gives 1e-9.
            double eps = Math.Max(Math.Abs(userSize), 1.0) * 1.0e-9;
            return Math.Abs(getMin() - usermin) < eps && Math.Abs(getMax() - usermax) < eps;
        }

        /// <summary>The distance between two ticks for the displayed range.</summary>
        private double tickStep(double lo, double hi)
        {
            // A log axis has one tick per decade, since min and max are exponents.
            if (logScale) return 1.0;
            double raw = (hi - lo) / Math.Max(1, nTicks);
            if (raw <= 0) return 1.0;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / mag;
            // Rounds the raw step up to 1, 2, 5 or 10 times a power of ten. With range 0..37 and 5
            // ticks, raw is 7.4, giving a step of 10. With range 0..1.3, raw is 0.26, f is 2.6,
            // giving a step of 0.5.
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * mag;
        }

        /// <summary>Widens the displayed range to whole ticks when best scaling is on.</summary>
        protected internal void scaleToGrid()
        {
            if (bestScale && !timeScale)
            {
                double step = tickStep(min, max);
                // The step is taken from the unwidened range. The epsilons stop a bound already on
                // a tick from moving a whole step, so 3..37 with a step of 10 becomes 0..40.
                min = Math.Floor(min / step + 1.0e-9) * step;
                max = Math.Ceiling(max / step - 1.0e-9) * step;
                if (max <= min) max = min + step;
                dispSize = max - min;
            }
            // Tick boundaries follow the display range even when best scaling is off or the axis
            // shows time.
            tick_min = min;
            tick_max = max;
        }

        protected internal void xyscale(bool full)
        {
            // Only a full rescale snaps to the grid and updates Rmin/Rmax; a zoom keeps its exact
            // range.
            if (full) scaleToGrid();
            dispSize = max - min;
            if (dispSize <= 0) { max = min + FensavanConst.zero_check; dispSize = max - min; }
            if (full) { Rmin = min; Rmax = max; }
        }

        protected internal void setZoomedTickBoundaries(int zoomIndex)
        {
            tick_min = min;
            tick_max = max;
            // A zoom counts as active at stack depth above zero or whenever the display differs
            // from the user range.
            isZoomed = zoomIndex > 0 || !isOriginMaxMin();
        }

        /// <summary>Control pixel of a value in user units.</summary>
        protected internal int getScreenPosition(double v)
        {
            Rectangle r = fensavan.aFrame.histRect;
            // f runs from 0 at min to 1 at max. The y pixel is inverted: with min 0, max 10, v
            // 2.5, r.Y 10 and height 200, it gives 10 + 200 - 50 = 160.
            double f = (toScale(v) - min) / dispSize;
            if (index == 0)
                return (int)(r.X + fensavan.aFrame.xleft + f * fensavan.aFrame.dxwidth);
            return (int)(r.Y + r.Height - f * r.Height);
        }

        /// <summary>Value in user units at a control pixel.</summary>
        protected internal double getUserPosition(int px)
        {
            Rectangle r = fensavan.aFrame.histRect;
            // This inverts getScreenPosition; Math.Max(1, ...) prevents division by zero when the
            // plot has no size.
            double f = index == 0 ? (px - r.X - fensavan.aFrame.xleft) / (double)Math.Max(1, fensavan.aFrame.dxwidth)
                                  : (r.Y + r.Height - px) / (double)Math.Max(1, r.Height);
            return fromScale(min + f * dispSize);
        }

        /// <summary>Pixel inside the plot area (graphics translated to the plot area).</summary>
        private float plotPosition(double s)
        {
            Rectangle r = fensavan.aFrame.histRect;
            double f = (s - min) / dispSize;
            // Takes a value already in display units, and leaves out the r.X/r.Y offset because
            // drawGrid draws in plot-area coordinates.
            return index == 0 ? (float)(fensavan.aFrame.xleft + f * fensavan.aFrame.dxwidth) : (float)(r.Height - f * r.Height);
        }

        private string tickLabel(double s, FensavanHisto h, double step)
        {
            if (index == 0 && h != null && h.xlabON != 0 && h.xlab != null && h.x != null)
            {
                // channel names: the name of the point nearest to the tick
                int k = -1;
                for (int i = 0; i < h.npoints && i < h.x.Length && i < h.xlab.Length; i++)
                    if (Math.Abs(h.x[i] - s) < step / 2 && (k < 0 || Math.Abs(h.x[i] - s) < Math.Abs(h.x[k] - s))) k = i;
                return k < 0 ? "" : h.xlab[k];
            }
            if (index == 1 && fensavan.ylabON != 0 && fensavan.ylab != null)
            {
                // y tick labels set by SetYAxisTickLabels: label k sits at yLabelStart + k * yLabelInterval
                int k = (int)Math.Round((s - fensavan.yLabelStart) / Math.Max(1, fensavan.yLabelInterval)) + fensavan.yLabelDisplayOffset;
                return k >= 0 && k < fensavan.ylab.Length ? fensavan.ylab[k] : "";
            }
            // A tick at exponent 3 is labelled "1E3".
            if (logScale) return "1E" + Math.Round(s).ToString();
            // The date is added to the format only when the display spans more than 86400 seconds.
            if (timeScale && index == 0) return ToDateTime(s).ToString(dispSize > 86400 ? "dd.MM HH:mm" : "HH:mm:ss");
            double off = labelOffsetMode == 1 ? tick_min : labelOffsetMode == 2 ? labelOffset : 0.0;
            // Rounding to 10 decimals removes drift from repeated step addition
            // (0.30000000000000004 shows as 0.3); G6 limits the label to six significant digits.
            return Math.Round(s - off, 10).ToString("G6");
        }

        protected internal void drawGrid(Graphics g)
        {
            if (!gridOn) return;
            Rectangle r = fensavan.aFrame.histRect;
            using (Pen p = FensavanConst.createStroke(fensavan.getGridColor(), fensavan.getGridWidth(), fensavan.gridStyle))
            {
                double step = tickStep(min, max);
                // Starts at the first multiple of step at or above min; the tolerance keeps a grid
                // line that falls exactly on max.
                for (double s = Math.Ceiling(min / step - 1.0e-9) * step; s <= max + step * 1.0e-9; s += step)
                {
                    float pos = plotPosition(s);
                    if (index == 0) g.DrawLine(p, pos, 0, pos, r.Height);
                    else g.DrawLine(p, 0, pos, r.Width, pos);
                }
            }
        }

        protected internal void drawTicks(Graphics g, FensavanHisto h)
        {
            FensavanFrame fr = fensavan.aFrame;
            Rectangle r = fr.histRect;
            Font font = fr.frameFont ?? fensavan.Font;
            Color lc = index == 0 ? fensavan.xTickLabelColor : index == 1 ? fensavan.yTickLabelColor : fensavan.y2TickLabelColor;
            // A brush is created only for an explicit colour, and the matching check at the end
            // disposes only that brush.
            Brush brush = lc.IsEmpty ? (fr.framBrush ?? Brushes.Black) : new SolidBrush(lc);
            if (ticksVisible)
            {
                using (Pen p = new Pen(fr.frameForeColor))
                {
                    double step = tickStep(min, max);
                    double fine = showFineTicks && nFineTicks > 1 ? step / nFineTicks : step;
                    for (double s = Math.Ceiling(min / fine - 1.0e-9) * fine; s <= max + fine * 1.0e-9; s += fine)
                    {
                        // With a step of 10 and nFineTicks 5, fine ticks fall every 2 units: 20 is
                        // major (length 5 with a label) and 22 is minor (length 3).
                        bool major = Math.Abs(s / step - Math.Round(s / step)) < 1.0e-6;
                        int len = major ? 5 : 3;
                        float pos = plotPosition(s);
                        string txt = major && tickText ? tickLabel(s, h, step) : null;
                        SizeF sz = txt != null ? g.MeasureString(txt, font) : SizeF.Empty;
                        if (index == 0)
                        {
                            // Ticks are drawn in control coordinates and point away from the plot,
                            // below the bottom edge when leftBottom is set.
                            float x = r.X + pos, y = leftBottom ? r.Bottom : r.Y;
                            g.DrawLine(p, x, y, x, leftBottom ? y + len : y - len);
                            if (txt != null) g.DrawString(txt, font, brush, x - sz.Width / 2, leftBottom ? y + len : y - len - sz.Height);
                        }
                        else
                        {
                            // The secondary y axis goes on the side opposite the primary y axis.
                            bool left = index == 1 ? leftBottom : !fensavan.sca[1].leftBottom;
                            float x = left ? r.X : r.Right, y = r.Y + pos;
                            g.DrawLine(p, x, y, left ? x - len : x + len, y);
                            // The label sits past the tick end and is centred vertically on it.
                            if (txt != null) g.DrawString(txt, font, brush, left ? x - len - sz.Width : x + len, y - sz.Height / 2);
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(AxisLabel) && !labelRect.IsEmpty)
            {
                SizeF sz = g.MeasureString(AxisLabel, font);
                if (index == 0)
                    g.DrawString(AxisLabel, font, brush, r.X + (r.Width - sz.Width) / 2, leftBottom ? labelRect.Bottom - sz.Height : labelRect.Y);
                else
                    g.DrawString(AxisLabel, font, brush, labelRect.X + (labelRect.Width - sz.Width) / 2, Math.Max(0, r.Y - sz.Height - 2));
            }
            if (!lc.IsEmpty) brush.Dispose();
        }
    }
}
