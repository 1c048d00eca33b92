/*
 * DescriptionLabel paints NewText itself at RotateAngle, and on every paint it resizes itself to
 * the rotated text's bounding box. Setting either property invalidates the label so it repaints.
 * maxStringSize reports the unrotated pixel width of NewText in the current font.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    [ToolboxItem(false)]
    public class DescriptionLabel : System.Windows.Forms.Label
    {
        private int m_RotateAngle = 0;
        private string m_NewText = String.Empty;


        public int RotateAngle
        {
            get { return m_RotateAngle; }
            set
            {
                m_RotateAngle = value;
                this.Invalidate();
            }
        }

        public string NewText
        {
            get { return m_NewText; }
            set
            {
                m_NewText = value;
                this.Invalidate();
            }
        }

        public int maxStringSize
        {
            get {return getMaxStringSize();}
        }

        private int getMaxStringSize()
        {
            int length = 0;
            using (Graphics g = this.CreateGraphics()) 
            {
                // FensavanBitRegister.AddAll reads this width to grow maxDescSize, which sets the
                // register's size across the description side.
                length = (int)g.MeasureString(this.m_NewText, this.Font).Width;
            }
            return (length);
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            Func<double, double> toRadians = delegate(double angle)
            {
                return ((Math.PI * angle) / 180);
            };

            Brush b = new SolidBrush(this.ForeColor);
            // Text wraps at the parent's width, so the label must already have a parent when it
            // paints.
            SizeF size = e.Graphics.MeasureString(NewText, this.Font, this.Parent.Width);

            // C# % keeps the dividend's sign, so -90 % 360 is -90, and adding 360 gives 270.
            int rx = RotateAngle % 360;
            if (rx < 0) rx += 360;	//mod for negative angles

            double rads = toRadians((double)rx);

            int heightXsin = (int)Math.Ceiling(size.Height * Math.Sin(rads));
            int widthXcos = (int)Math.Ceiling(size.Width * Math.Cos(rads));
            int widthXsin = (int)Math.Ceiling(size.Width * Math.Sin(rads));
            int heightXcos = (int)Math.Ceiling(size.Height * Math.Cos(rads));

            // The box holding text rotated by rx is |h·sin|+|w·cos| wide and |w·sin|+|h·cos| high;
            // at 0 degrees it is just the text size.
            int Width = Math.Abs(heightXsin) + Math.Abs(widthXcos);
            int Height = Math.Abs(widthXsin) + Math.Abs(heightXcos);

            // Resizing inside OnPaint lets the label follow its text.
            this.Width = Width;
            this.Height = Height;

            int quadrant =
                ((rx >= 0 && rx < 90) ? 1 :
                  ((rx >= 90 && rx < 180) ? 2 :
                    ((rx >= 180 && rx < 270) ? 3 :
                      ((rx >= 270 && rx < 360) ? 4 : 0))));

            int wx = 0;
            int hx = 0;

            // RotateTransform turns clockwise about the origin, so each quadrant moves the origin
            // to keep the text inside the box; at 90 degrees the text's height lies left of the
            // origin, so the origin shifts right by Width.
            switch (quadrant)
            {
                case 1: wx = Math.Abs(heightXsin); break;
                case 2: wx = Width; hx = Math.Abs(heightXcos); break;
                case 3: wx = Math.Abs(widthXcos); hx = Height; break;
                case 4: hx = Math.Abs(widthXsin); break;
                default: break;
            }

            e.Graphics.TranslateTransform(wx, hx);
            e.Graphics.RotateTransform(RotateAngle);

            e.Graphics.DrawString(NewText, this.Font, b, 0f, 0f);
            base.OnPaint(e);
        }
    }
}
