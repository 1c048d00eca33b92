/*
 * Draws up to two thin triangular needles on a transparent, double-buffered panel, one for an rbv
 * value and one for a reference value. Each needle's horizontal place comes from where its value
 * sits between a minimum and a maximum. Setting a value or a visibility flag repaints the panel at
 * once. Setting the minimum or maximum does not, so a new range shows on the next repaint. OnPaint
 * draws into an off-screen bitmap the size of the panel, and drawNeedles reads that size to scale
 * positions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Fensavan
{
    [ToolboxItem(false)]
    public class needlePanel : Panel
    {
        /// <summary>
        /// Only sliderMax has a starting value (1000), so the default range is 0 to 1000.
        /// </summary>
        private double rbvValue, refValue, sliderMin, sliderMax = 1000;
        /// <summary>
        /// OnPaint sets these from the bitmap before drawNeedles reads them.
        /// </summary>
        int bWidth, bHeight;
        /// <summary>
        /// Pixel margin left clear at each end of the needle track.
        /// </summary>
        private int xStart = 12;

        private bool showRbvNeedle, showRefNeedle;

        private Color colorRbvNeedle = System.Drawing.Color.DarkBlue;
        private Color colorRefNeedle = System.Drawing.Color.DarkGray;

        public needlePanel()
        {
            this.BackColor = Color.Transparent;
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// There is no Refresh here, unlike the value and visibility setters.
        /// </summary>
        private void setSliderMin(double value)
        {
            sliderMin = value;
        }

        private void setSliderMax(double value)
        {
            sliderMax = value;
        }

        private void setRbv(double value)
        {
            rbvValue = value;
            this.Refresh();
        }

        private void setRef(double value)
        {
            refValue = value;
            this.Refresh();
        }

        private void setShowRbv(bool value)
        {
            showRbvNeedle = value;
            this.Refresh();
        }

        private void setShowRef(bool value)
        {
            showRefNeedle = value;
            this.Refresh();
        }

        public double setMinValue
        {
            set { setSliderMin(value); }
            get { return sliderMin; }
        }
        public double setMaxValue
        {
            set { setSliderMax(value); }
            get { return sliderMax; }
        }
        public double setRbvValue
        {
            set { setRbv(value); }
            get { return rbvValue; }
        }
        public double setRefValue
        {
            set { setRef(value); }
            get { return refValue; }
        }
        public bool showRbv
        {
            set { setShowRbv(value); }
            get { return showRbvNeedle; }
        }
        public bool showRef
        {
            set { setShowRef(value); }
            get { return showRefNeedle; }
        }

        //Paint
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The bitmap is the same size as the panel and compatible with its target graphics.
            Bitmap b = new Bitmap(this.Width, this.Height, e.Graphics);

            bWidth = b.Width;
            bHeight = b.Height;
            Graphics g = Graphics.FromImage(b);

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            //draw needles
            drawNeedles(g);

            // The image is copied at the origin without scaling, and only then are the graphics
            // and bitmap disposed.
            e.Graphics.DrawImageUnscaled(b, 0, 0);
            g.Dispose();
            b.Dispose();
        }

        private void drawNeedles(Graphics g)
        {
            System.Drawing.Drawing2D.FillMode mode = System.Drawing.Drawing2D.FillMode.Winding;
            PointF point1,point2,point3;
            
            //draw Ref
            if (showRefNeedle)
            {
                System.Drawing.Brush refbrush = new SolidBrush(colorRefNeedle);

                // The square root of the square is the absolute distance from sliderMin, so a
                // value below the minimum lands as far right of the left margin as it is below
                // min.
                double normalizedVal = Math.Sqrt(Math.Pow(refValue - sliderMin, 2));
                // With width 224, xStart 12, range 0 to 1000 and value 500: 12 + 200 * 500 / 1000
                // = 112.
                double xpos = xStart + (bWidth - (2 * xStart)) * normalizedVal / Math.Abs(sliderMax - sliderMin);

                // Apex at the top at xpos, base 8 px wide along the bottom edge.
                point1 = new PointF((float)xpos, 0);
                point2 = new PointF((float)xpos + 4, bHeight);
                point3 = new PointF((float)xpos - 4, bHeight);
                PointF[] triangle = { point1, point2, point3 };

                g.FillPolygon(refbrush, triangle, mode);
                refbrush.Dispose();
            }

            //draw Rbv
            if (showRbvNeedle)
            {
                // The rbv needle is drawn after the reference needle, so it covers it where they
                // overlap.
                System.Drawing.Brush rbvBrush = new SolidBrush(colorRbvNeedle);

                double normalizedVal = Math.Sqrt(Math.Pow(rbvValue - sliderMin, 2));
                double xpos = xStart + (bWidth - (2 * xStart)) * normalizedVal / Math.Abs(sliderMax - sliderMin);

                point1 = new PointF((float)xpos, 0);
                point2 = new PointF((float)xpos + 4, bHeight);
                point3 = new PointF((float)xpos - 4, bHeight);
                PointF[] triangle = { point1, point2, point3 };
                g.FillPolygon(rbvBrush, triangle, mode);
                rbvBrush.Dispose();
            }
        }
    }
}
