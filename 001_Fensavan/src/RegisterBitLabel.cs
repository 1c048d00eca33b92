using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    [ToolboxItem(false)]
    public class RegisterBitLabel : System.Windows.Forms.Label
    {
        private delegate void ErrorDelegate(bool value);
        private delegate void RefreshDelegate(int value);

        private Pen grayPen = new Pen(Color.Gray, 0.5f);
        private Pen errorPen = new Pen(Color.Red, 0.5f);
        private Color bitOnBackCol = Color.Green;
        private Color bitOffBackCol = Color.White;
        private Brush errorBrush = new SolidBrush(Color.White);

        private bool error = false;
        private int lBitValue = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public RegisterBitLabel()
            : base()
        {
        }


        /// <summary>
        /// Show the state of this bit (allows to change the background color during runtime without full window refresh)
        /// </summary>
        /// <param name="value">the bit value</param>
        private void setBitValue(int value)
        {
            // Host updates may arrive on another thread, so the call is re-posted to the UI thread
            // asynchronously.
            if (this.InvokeRequired)
            {
                IAsyncResult ar = BeginInvoke(
                    new RefreshDelegate(setBitValue), new object[] { value });
                return;
            }

            // Values other than 0 and 1 are ignored, and the previous state stays.
            if (value == 0)
            {
                lBitValue = value;
                BackColor = bitOffBackCol;
            }
            if (value == 1)
            {
                lBitValue = value;
                BackColor = bitOnBackCol;
            }
        }

        /// <summary>
        /// Handle the error state of this bit
        /// </summary>
        /// <param name="value">the error state</param>
        private void setError(bool value)
        {
            // A cross-thread call is marshalled first, so error changes and the label is
            // invalidated on the UI thread.
            if (this.InvokeRequired)
            {
                IAsyncResult ar = BeginInvoke(
                 new ErrorDelegate(setError), new object[] { value });
                return;
            }
            if (value == error)
                return;
            error = value;

            this.Invalidate();
        }
      

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            if (! error) {
                g.DrawRectangle(grayPen,0, 0, this.Width -1, this.Height -1);
            } else {
                // The error look covers the colour with white, a red frame and a red cross, so the
                // bit value is hidden while in error.
                g.FillRectangle(errorBrush, 0, 0, this.Width - 1, this.Height - 1);
                g.DrawRectangle(errorPen, 0, 0, this.Width - 1, this.Height - 1);
                g.DrawLine(errorPen, 0, 0, this.Width - 1, this.Height - 1);
                g.DrawLine(errorPen, 0, this.Height -1, this.Width-1, 0);
            }

        }

        /// <summary>
        /// This bit's value
        /// </summary>
        public int BitValue
        {
            get {return lBitValue;}
            set {setBitValue(value); }
        }

        /// <summary>
        /// Display or hide this bit's color which signals an error
        /// </summary>
        public bool HasError
        {
            get { return error; }
            set { setError(value); }
        }

        /// <summary>
        /// Color if this bit is set to "1"/true 
        /// </summary>
        public Color BitOnColor
        {
            get { return bitOnBackCol; }
            // The new colour only applies from the next BitValue set. The current BackColor is not
            // repainted.
            set { bitOnBackCol = value; }
        }

        /// <summary>
        /// Color if this bit is set to "0"/false
        /// </summary>
        public Color BitOffColor
        {
            get { return bitOffBackCol; }
            set { bitOffBackCol = value; }
        }
    }
}
