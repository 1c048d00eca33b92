/*
 * Provides the two parts of a digit wheel: a flat button that paints a triangular arrow pointing
 * up or down, and a bordered monospace label holding one digit. Labels are linked backwards
 * through PrevDigit, so changing one digit carries into or borrows from the one before it. On
 * overflow, the first digit writes a + or - sign into its own predecessor. Methods that change the
 * text, the digit or the enabled state post themselves to the UI thread with BeginInvoke when
 * called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Fensavan.FensavanWheelSwitchUtil
{
    [ToolboxItem(false)]
    public class WsBtn : Button
    {
        /// <summary>
        /// When true the arrow points down instead of up; it is set once, in the constructor.
        /// </summary>
        bool mirrored;
        SolidBrush blackBrush = new SolidBrush(Color.Black);
        SolidBrush grayBrush = new SolidBrush(Color.Gray);
        Pen blackPen = new Pen(Color.Black, 0.5f);
        Pen grayPen = new Pen(Color.Gray, 0.5f);

        /// <summary>
        /// Copy of Enabled that OnPaint reads to choose black or gray; setEnabled keeps it in step.
        /// </summary>
        bool enabled = true;
        public WsBtn(bool mirrored)
        {
            this.mirrored = mirrored;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
        }
        public void setEnabled(bool enabled)
        {
            // From a non-UI thread the call is queued with BeginInvoke, and this method returns
            // before the state changes.
            if (this.InvokeRequired)
            {
                BeginInvoke(new ButtonEnabledDelegate(setEnabled), enabled);
                return;
            }
            this.Enabled = enabled;
            this.enabled = enabled;
        }

        public bool isMirrored()
        {
            return mirrored;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            FillMode fillM = FillMode.Winding;
            PointF point1, point2, point3;
            // Points are inset 2 to 3 pixels from the edges, and Width / 2 is integer division.
            // For Width 20 and Height 10, the unmirrored triangle is (10,2), (17,7), (2,7), an
            // upward arrow. The mirrored one puts the apex at (10,7), pointing down.
            if (mirrored)
            {
                point1 = new PointF(this.Width / 2, this.Height - 3);
                point2 = new PointF(2, 2);
                point3 = new PointF(this.Width - 3, 2);
            }
            else 
            {
                point1 = new PointF(this.Width / 2, 2);
                point2 = new PointF(this.Width - 3, this.Height - 3);
                point3 = new PointF(2, this.Height - 3);
            }
            PointF[] points = { point1, point2, point3 };
            Graphics graph = e.Graphics;
            graph.SmoothingMode = SmoothingMode.AntiAlias;

            if (enabled)
            {
                graph.FillPolygon(blackBrush, points, fillM);
                // Width - 1 and Height - 1 keep the border inside the client area.
                graph.DrawRectangle(blackPen, 0, 0, this.Width - 1, this.Height - 1);
            }
            else 
            {
                graph.FillPolygon(grayBrush, points, fillM);
                graph.DrawRectangle(grayPen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }
        delegate void ButtonEnabledDelegate(bool value);
    }

    [ToolboxItem(false)]
    public class WsLabel : System.Windows.Forms.Label
    {
        private Boolean isSelected;
        private Boolean isNumber = true;
        private Boolean isFirstDigit;
        /// <summary>
        /// The label to the left, which receives carries and borrows; for the first digit it is the
        /// label that shows the sign.
        /// </summary>
        private WsLabel prev;
        Pen blackPen = new Pen(Color.Gray, 0.5f);
        private Color backColor = Color.FromKnownColor(KnownColor.Control);
        private Color selectedBackColor = Color.LightBlue;
        public WsLabel()
        {
            // A monospace font keeps every digit the same width.
            Font = new Font(FontFamily.GenericMonospace, 16, System.Drawing.FontStyle.Regular);
            TextAlign = ContentAlignment.MiddleCenter;
        }
        public void setFontSize(int value)
        {
            Font = new Font(FontFamily.GenericMonospace, value, System.Drawing.FontStyle.Regular);
        }
        internal void SetSelectedColor(Color value)
        {
            selectedBackColor = value;
        }
        private void setSelected(Boolean selected)
        {
            isSelected = selected;
            if (isSelected) { BackColor = selectedBackColor; }
            else { BackColor = backColor; }
            // Refresh repaints at once instead of waiting for the next invalidation.
            Refresh();
        }
        public void setBackColor(Color value)
        {
            // Stores the unselected colour and also shows it at once, whatever the selection
            // state.
            backColor = value;
            BackColor = value;
        }
        private void setNumber(Boolean number)
        {
            isNumber = number;
        }
        private void setPrevDigit(WsLabel prev)
        {
            this.prev = prev;
        }
        private void setFirstDigit(Boolean first)
        {
            isFirstDigit = first;
        }
        delegate void PlusMinusUpdateDelegate();
        public void plusOne()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new PlusMinusUpdateDelegate(plusOne));
                return;

            }
            // Text must hold a single digit here, since Convert.ToInt16 throws on anything that is
            // not a number.
            int num = Convert.ToInt16(Text);
            // A 9 wraps to 0 and carries. With digits 1 and 9, plusOne on the 9 first calls
            // plusOne on the 1, making it 2, then sets itself to 0, giving 20.
            if (num == 9)
            {
                num = 0;
                // The first digit has no digit to carry into, so it marks the overflow by writing
                // + into its predecessor.
                if (!isFirstDigit)
                {
                    prev.plusOne();
                    Text = num.ToString();
                }
                else { prev.Text = "+"; Text = num.ToString(); }

            }
            else
            {
                num++;
                Text = num.ToString();
            }
        }
        public void minusOne()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new PlusMinusUpdateDelegate(minusOne));
                return;

            }
            int num = Convert.ToInt16(Text);
            // Mirror of plusOne: a 0 wraps to 9 and borrows from the previous digit, so 2 and 0
            // become 1 and 9. The first digit writes - into its predecessor instead.
            if (num == 0)
            {
                num = 9;
                if (!isFirstDigit)
                {
                    prev.minusOne();
                    Text = num.ToString();
                }
                else
                {
                    prev.Text = "-";
                    Text = num.ToString();
                }

            }
            else
            {
                num--;
                Text = num.ToString();
            }
        }
        /// <summary>
        /// Returns true when every digit before this one is "0". On the first digit it instead
        /// reports whether that digit itself is "0". For digits 0, 0, 5, calling this on the 5
        /// checks the middle 0, then the first 0, and returns true.
        /// </summary>
        public bool isAllPrevZero()
        {
            if (!isFirstDigit)
            {
                {
                    // Recursion ends only at a label with FirstDigit set, so every PrevDigit chain
                    // must reach one.
                    return prev.Text == "0" && prev.isAllPrevZero();
                }
            }
            else
            {
                if (Text == "0")
                    return true;
                else
                    return false;
            }
        }
        public Boolean isZero()
        {
            if (Text == "0")
                return true;
            else return false;

        }
        delegate void TextUpdateDelegate(String text);
        public void setText(String text)
        {
            // As with the other updates, off the UI thread the new text is applied later through
            // BeginInvoke.
            if (this.InvokeRequired)
            {
                BeginInvoke(new TextUpdateDelegate(setText),text);
                return;

            }
            else
                Text = text;
        }
        public Boolean Selected
        {
            get { return isSelected; }
            set { setSelected(value); }
        }
        public Boolean Number
        {
            get { return isNumber; }
            set { setNumber(value); }
        }
        public WsLabel PrevDigit
        {
            get { return prev; }
            set { setPrevDigit(value); }
        }
        public Boolean FirstDigit
        {
            get { return isFirstDigit; }
            set { setFirstDigit(value); }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws a thin border with the gray pen, sized to stay inside the client area.
            e.Graphics.DrawRectangle(blackPen, 0, 0, this.Width - 1, this.Height - 1);
        }
    }
}
