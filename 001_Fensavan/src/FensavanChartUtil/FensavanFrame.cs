using System;
using System.Linq;
using System.Drawing;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// Geometry of the histogram area, plus the horizontal span used by bar charts.
    /// </summary>
    public class FensavanFrame
    {

        protected internal Color frameForeColor;      // Histogram display area foreground color
        protected internal SolidBrush framBrush;      // Histogram display area foreground color brush
        protected internal Font frameFont; // Histogram display area font
        protected internal Boolean leftTimeLabel;      // True=The time axis title that is specified to the X axis is displayed in the left end
        protected internal Boolean absTimeDisplay;       // Absolute time display flag
        protected internal int histogramPosition;    // Display position in the HistoRect for the histogram data string of the X axis(0=To the left end, 1=Center, 2=To the right end)
        protected internal Rectangle histRect;     // Region where the histogram is displayed
        protected internal Boolean drawFlag;       // Drawing flag
        protected internal int ZoomExtent = 36;

        protected internal Rectangle zoomIcon;      // Zoom icon rectangle
        protected internal int xleft;
        protected internal int xright;

        protected internal int dxwidth;

        protected internal int absxleft;

        /// <summary>
        /// 創建一个AcopFrame
        /// </summary>
        public FensavanFrame()
        {
            this.histRect = new Rectangle();
            this.zoomIcon = new Rectangle();
        }

        /// <summary>
        /// Sets xleft, xright, dxwidth and absxleft. Only display mode 4 adjusts the span so that
        /// it holds a whole number of bar slots; every other mode uses the full width.
        /// </summary>
        protected internal void getOxleftright(FensavanHisto pHisto, FensavanScale pScale)
        {
            if (pHisto.dismode == 4)
            {
                // One slot per unit of axis range, capped at the pixel width.
                dxwidth = Math.Min(this.histRect.Width, (int)(pScale.max - pScale.min));

                if (dxwidth < 2)
                {
                    // Degenerate range: the slot count falls back to the point count.
                    dxwidth = (pHisto.npoints > 2) ? pHisto.npoints - 1 : 1;
                }

                if (this.histRect.Width >= dxwidth)
                {
                    Int32 ax;

                    // Example: width 100 and dxwidth 30 give dww=3, w=100%3=1, and ax=99%30=9.
                    // Centred layout then gives xleft=4 and xright=94.
                    int dww = this.histRect.Width / dxwidth;
                    int w = this.histRect.Width % dww;

                    ax = ((this.histRect.Width - w) % dxwidth);

                    // The leftover pixels ax and w go to the right, to the left, or are split,
                    // according to histogramPosition (0=left, 2=right, else centre).
                    if (histogramPosition == 0)
                    {
                        xleft = 0;
                        xright = this.histRect.Width - ax - w;
                    }
                    else if (histogramPosition == 2)
                    {
                        xleft = ax + w;
                        xright = this.histRect.Width;
                    }
                    else
                    {
                        xleft = ax / 2;
                        xright = this.histRect.Width - (ax - ax / 2) - w;
                    }
                }
                else
                {
                    xleft = 0;
                    xright = this.histRect.Width;
                }
            }
            else
            {
                xleft = 0;
                xright = this.histRect.Width;
            }
            // Recomputed from the final bounds; absxleft is in control coordinates.
            dxwidth = xright - xleft;
            absxleft = xleft + this.histRect.X;
        }
    }
}
