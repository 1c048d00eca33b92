using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Fensavan.FensavanChartUtil
{
    /// <summary>
    /// Constants and small helpers shared by the chart, its histograms and the FFT.
    /// </summary>
    public static class FensavanConst
    {
        // FFT and fit flags, in the order the code compares them (same values as FensavanChart.FensavanFitStyle)
        public const int FFT_SPEKTRUM = 1;
        public const int FFT_PHASE = 2;
        public const int FFT_SP = 3;
        public const int FFT_RI = 4;
        public const int FFT_REAL = 5;
        public const int FFT_IMAGINARY = 6;
        public const int FFT_RI_INVERSE = 7;
        public const int FFT_DIFFER_STATISTIC = 8;
        public const int FFT_INTEGRAL_STATISTIC = 9;
        public const int FFT_LINE_FIT = 10;
        public const int FFT_EXPONENTIAL_FIT = 11;
        public const int FFT_GAUSSIAN_FIT = 12;
        public const int FFT_POLYNORM_QUADRTIC_FIT = 13;
        public const int FFT_POLYNORM_CUBIC_FIT = 14;
        public const int FFT_POLYNORM_QUARTIC_FIT = 15;
        public const int FFT_SP_INVERSE = 16;

        // print arrangements
        public const int ARRANGE_AS_WINDOW = 0;
        public const int ARRANGE_CENTER = 1;
        public const int ARRANGE_BALANCED = 2;

        public const int MAX_PERSIST = 8;
        public const int MAX_BACKGROUND_REGION = 16;
        public const int lengthZoom = 16;               // depth of the buffered zoom stack
        public const int max_points = 1 << 20;
        public const int AnnotationSize = 12;
        public const int NEW_ZOOM_WINDOW = 1;           // text rescale reasons
        public const int NEW_PRINT_WINDOW = 2;

        public const double zero_check = 1.0e-12;
        // seconds per unit of a time axis: seconds, minutes, hours, days
        public static readonly double[] timeScale = { 1.0, 60.0, 3600.0, 86400.0 };

        /// <summary>A value that can be passed to a logarithm.</summary>
        public static double log_check(double v)
        {
            return v > zero_check ? v : zero_check;
        }

        /// <summary>A pen of the colour, width and FensavanDrawStyle.</summary>
        public static Pen createStroke(Color c, int width, int style)
        {
            Pen p = new Pen(c, width < 1 ? 1 : width);
            switch (style)
            {
                case 1: p.DashStyle = DashStyle.Dash; break;
                case 2: p.DashStyle = DashStyle.Dot; break;
                case 3: p.DashStyle = DashStyle.DashDot; break;
                case 4: p.DashStyle = DashStyle.DashDotDot; break;
            }
            return p;
        }

        /// <summary>True for the curve fits (drawn as a partner trace).</summary>
        public static bool IsFit(int fit)
        {
            return fit >= FFT_LINE_FIT && fit <= FFT_POLYNORM_QUARTIC_FIT;
        }
    }
}
