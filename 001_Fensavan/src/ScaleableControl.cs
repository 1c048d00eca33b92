using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// A control of a FensavanForm with the bounds and font it had when recorded; Scale sets its
    /// bounds (and font size) to those scaled by the form's size factors.
    /// </summary>
    public class ScaleableControl
    {
        private readonly Control control;
        private readonly Rectangle bounds;
        private readonly float fontSize;
        internal readonly int zorder;

        public ScaleableControl(Control c, int zorder)
        {
            control = c;
            bounds = c.Bounds;
            fontSize = c.Font.Size;
            this.zorder = zorder;
        }

        public Control GetControl()
        {
            return control;
        }

        /// <summary>Containers whose children are scaled with them.</summary>
        public bool IsPanel()
        {
            return control is Panel || control is GroupBox || control is TabControl || control is TabPage || control is SplitContainer;
        }

        public void Scale(float sx, float sy)
        {
            if (control.IsDisposed) return;
            control.Bounds = new Rectangle((int)Math.Round(bounds.X * sx), (int)Math.Round(bounds.Y * sy),
                (int)Math.Round(bounds.Width * sx), (int)Math.Round(bounds.Height * sy));
            float f = fontSize * Math.Min(sx, sy);
            if (f > 1 && Math.Abs(control.Font.Size - f) > 0.1f)
                control.Font = new Font(control.Font.FontFamily, f, control.Font.Style, control.Font.Unit);
            if (IsPanel()) FensavanUtils.ScaleControlsOnPanel(control, sx, sy);
        }
    }

    /// <summary>Orders controls by their z-order, back to front.</summary>
    public class ScaleableControlComparer : IComparer<ScaleableControl>
    {
        public int Compare(ScaleableControl a, ScaleableControl b)
        {
            return b.zorder.CompareTo(a.zorder);
        }
    }
}
