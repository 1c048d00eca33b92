/*
 * Draws the chart legend, sends chart mouse and zoom notifications to subscribed handlers, and
 * keeps the cursor marker settings. Legend entries live in lgdItems, guarded by a lock on that
 * list, next to a separate string array lgdItemList that the LegendItems property reads and
 * writes. Every AddLegendItem overload ends in the five-argument form, which pads, overwrites or
 * appends an entry. During painting, paintComponent calls applyLegend last. applyLegend asks
 * getLegendLocation to measure the entries, cache the shared sizes (lgdElementSize, lgdLineSize,
 * lghHorzSplitSize, lgdBoxSize), choose an anchor and optionally fill the box, and then draws each
 * entry. Most setters store the value and call Refresh; the cursor marker setters also rebuild the
 * stroke and raise a property change.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Fensavan.FensavanChartUtil;
using FensavanTransport;
using Printing;

namespace Fensavan
{
    /// <summary>
    /// FensavanChart component
    /// </summary>
    [ToolboxBitmap(typeof(PerformanceCounter))]
    [ToolboxItem(true)]
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Draws the line sample as filled rectangles 2 pixels high in a slot of width w starting
        /// at x, where ew2 is half the slot minus 2. For w = 24, ew2 = 10: a dash covers x+2 to
        /// x+12 and its second piece starts at x+16 with width 8.
        /// </summary>
        private void drawLegendLine(Graphics g, Brush b, float x, float y, float w, FensavanDrawStyle s) {
            float ew2 = w / 2 - 2;
            switch (s) {
                case FensavanDrawStyle.PS_DASH:
                    g.FillRectangle(b, x + 2, y, ew2, 2);
                    g.FillRectangle(b, x + ew2 + 6, y, ew2 - 2, 2);                    
                    break;
                case FensavanDrawStyle.PS_DASH_DOT:
                    g.FillRectangle(b, x + 2, y, ew2, 2);
                    g.FillRectangle(b, x + ew2 + 6, y, 2, 2);
                    break;
                case FensavanDrawStyle.PS_DASH_DOT_DOT:
                    g.FillRectangle(b, x + 2, y, ew2, 2);
                    g.FillRectangle(b, x + ew2 + 4, y, 2, 2);
                    g.FillRectangle(b, x + ew2 + 8, y, 2, 2);
                    break;
                // Dots use fixed offsets from x+2 to x+22, 4 pixels apart, whatever w is.
                case FensavanDrawStyle.PS_DOT:
                    g.FillRectangle(b, x + 2, y, 2, 2);
                    g.FillRectangle(b, x + 6, y, 2, 2);
                    g.FillRectangle(b, x + 10, y, 2, 2);
                    g.FillRectangle(b, x + 14, y, 2, 2);
                    g.FillRectangle(b, x + 18, y, 2, 2);
                    g.FillRectangle(b, x + 22, y, 2, 2);
                    break;
                case FensavanDrawStyle.PS_SOLID:
                // Any style not listed falls through to a solid bar from x+2 to x+w-2.
                default:
                    g.FillRectangle(b, x + 2, y, w - 4, 2);
                    break;
            }
        }
        /// <summary>
        /// Returns true for every mode ordered at or below polyline in the enum, and also for
        /// histogram_rastering and ganttplot. Such modes get a one-character line slot and no icon;
        /// all other modes get a three-character slot plus the icon from drawLegendIcon.
        /// </summary>
        private bool isSmoothPlot(FensavanPlotMode m) {
            if (m <= FensavanPlotMode.polyline || m == FensavanPlotMode.histogram_rastering || m ==FensavanPlotMode.ganttplot) 
                return true;     
            return false;
        }    
        /// <summary>
        /// Lays out one entry at loc: a line sample, an optional mode icon, then the label. The
        /// slot width comes from the control Font's "X" width; the label itself is drawn with a
        /// separate Arial 9 font created for each call. Example: charW = 7 and a mode that is not
        /// smooth give lineW = 21, so the text starts at loc.X + 23.
        /// </summary>
        private void drawLegendItem(Graphics g, Point loc, String txt, Color c, FensavanPlotMode mode, FensavanDrawStyle style) {
            bool smooth = isSmoothPlot(mode);
            SizeF sz = g.MeasureString(txt, Font);
            float charW = g.MeasureString("X", Font).Width;
            float lineW = charW*(smooth? 1 : 3);
            float w = sz.Width + lineW + 2;
            float h = sz.Height + 2;
            Font f = new Font("Arial", 9, FontStyle.Regular);
            Brush brush = new SolidBrush(c);
            Pen pen = new Pen(c);
            Size s = new Size((int)w, (int)h);
            Rectangle r = new Rectangle(loc, s);

            // The sample line sits at half the entry height, so it lines up with the middle of the
            // text row.
            drawLegendLine(g, brush, r.X, r.Y + (h / 2), lineW, style);
            // The icon is centred 1.5 characters right of the entry start and 5/12 of the row
            // height down, which places it on top of the line sample.
            Point pt = new Point((int)(r.X + charW * 1.5), (int)(r.Y + h * 5 / 12));
            if (!smooth) drawLegendIcon(g, brush, pen, f, pt, mode);
            g.DrawString(txt, f, brush, r.X + lineW + 2, r.Top);
            // The font, brush and pen are created for each call and released here, so repeated
            // paints do not pile up GDI handles.
            f.Dispose(); brush.Dispose(); pen.Dispose();
        }
        /// <summary>
        /// Does nothing if the value is unchanged. lgdInFrame is set before ShowLegendBox is
        /// cleared, because setShowLegendBox refuses true while lgdInFrame is set.
        /// </summary>
        private void setLegendInFrame(bool value) {
            if (lgdInFrame == value) return;
            lgdInFrame = value;
            if (value) ShowLegendBox = false;
            Refresh();
        }
        /// <summary>
        /// Repaints even when the value is unchanged.
        /// </summary>
        private void setShowLegend(bool value) {
            showLegend = value;
            Refresh();
        }
        private void setLegendLocation(LegendLocation value) {
            lgdLocation = value;
            Refresh();
        }
        /// <summary>
        /// Establishes the location of the chart legend
        /// </summary>
        [Category("Fensavan.Display.Legend"),
        Description("Establishes the location of the chart legend")]
        public LegendLocation LegendPosition {
            // Reads the stored location; the setter goes through setLegendLocation, which
            // repaints.
            get { return lgdLocation; }
            set { setLegendLocation(value); }
        }    
        /// <summary>
        /// Establishes whether the chart legend should appear on the chart (false) or in the chart frame (true)
        /// </summary>
        [Category("Fensavan.Display.Legend"),
        Description("Establishes whether the chart legend should appear on the chart (false) or in the chart frame (true)")]
        public bool LegendInFrame {
            // Reads the flag; setting it to true also hides the legend box.
            get { return lgdInFrame; }
            set { setLegendInFrame(value); }
        }    
        /// <summary>
        /// Determines whether or not a legend should appear on the chart
        /// </summary>
        [Category("Fensavan.Display.Legend"),
         Description("Determines whether or not a legend should appear on the chart")]
        public bool ShowLegend {
            get { return showLegend; }
            set { setShowLegend(value); }
        }
        /// <summary>
        /// If ShowLegend = true, specifies whether or not a legend box should apear around the legend or the legend should be drawn directly on the chart
        /// </summary>
        [Category("Fensavan.Display.Legend"),
         Description("If ShowLegend = true, specifies whether or not a legend box should apear around the legend or the legend should be drawn directly on the chart")]
        public bool ShowLegendBox {
            get { return showLegendBox; }
            set { setShowLegendBox(value); }
        }
        /// <summary>
        /// provides an array of plot descriptions to be used as a legend (if ShowLegend = 'true')
        /// </summary>
        [Category("Fensavan.Display.Legend"),
        Description("provides an array of plot descriptions to be used as a legend (if ShowLegend = 'true')"),
        DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content),
         EditorAttribute("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version = 2.0.0.0, Culture = neutral, PublicKeyToken = b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string[] LegendItems
        {
            // Returns the stored string array as it is, not texts rebuilt from lgdItems.
            get { return getLegendItems(); }
            set { setLegendItems(value); }
        }        
        /// <summary>
        /// Specifies the legend box back color when ShowLegendBox = true
        /// </summary>
        [Category("Fensavan.Display.Legend"),
        Description("Specifies the legend box back color when ShowLegendBox = true")]
        public Color LegendBackColor {
            get { return lgdBackColor; }
            set { setLegendBackColor(value); }
        }
        /// <summary>
        /// Adds an item to the legend to be drawn
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        /// <param name="color">The curve color to be drawn on the legend</param>
        /// <param name="mode">The curve draw mode to be drawn on the legend</param>
        public void AddLegendItem(String text, Color color, FensavanPlotMode mode) {
            // Appends at the current end. Count is read outside the lock that the five-argument
            // overload takes.
            AddLegendItem(text, color, mode, lgdItems.Count);
        }
        /// <summary>
        /// Adds an item to the legend to be drawn
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        /// <param name="color">The curve color to be drawn on the legend</param>
        /// <param name="mode">The curve draw mode to be drawn on the legend</param>
        /// <param name="index">The position withing the list of legend items where the item should be placed (0 based)</param>
        public void AddLegendItem(String text, Color color, FensavanPlotMode mode, int index) {
            // Uses the solid style by default.
            AddLegendItem(text, color, mode, FensavanDrawStyle.PS_SOLID, index);
        }
        /// <summary>
        /// Adds an item to the legend to be drawn
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        /// <param name="color">The curve color to be drawn on the legend</param>
        /// <param name="mode">The curve draw mode to be drawn on the legend</param>
        /// <param name="style">The curve draw line style to be used for the display</param>
        /// <param name="index">The position withing the list of legend items where the item should be placed (0 based)</param>
        public void AddLegendItem(String text, Color color, FensavanPlotMode mode, FensavanDrawStyle style, int index) {
            // A negative index returns without any repaint. A null label is stored as an empty
            // string.
            if (index < 0) return;
            if (text == null) text = "";
            lock (lgdItems) {
                while (lgdItems.Count < index) lgdItems.Add(new LegendItem("", Color.Black, FensavanPlotMode.polyline, FensavanDrawStyle.PS_SOLID));
                // An existing position is updated in place; lgdItemList is left as it is in this
                // branch.
                if (index < lgdItems.Count) {
                    LegendItem li = lgdItems.ElementAt(index);
                    li.text = text;
                    li.color = color;
                    li.mode = mode;
                    li.style = style;
                } else {
                    lgdItems.Add(new LegendItem(text, color, mode, style));
                    // The string array grows by one only when it held exactly one fewer string
                    // than the list now holds. Example: with Length 3 and Count now 4, a new
                    // 4-slot array copies the three strings and puts text at [3]. After padding,
                    // Count is larger than Length + 1 and the array is not changed.
                    if (lgdItems.Count == lgdItemList.Length + 1) {
                        string[] x = new string[lgdItems.Count];
                        Array.Copy(lgdItemList, x, lgdItemList.Length);
                        x[lgdItemList.Length] = text;
                        lgdItemList = x;
                    }
                }
            }
            Refresh();
        }
        /// <summary>
        /// Returns null for any out-of-range index instead of throwing.
        /// </summary>
        internal LegendItem getLegendItem(int index) {
            lock (lgdItems) {
                if (index < 0 || index >= lgdItems.Count) return null;
                return lgdItems[index];
            }
        }
        private String[] getLegendItems() {
            return lgdItemList;
        }
        /// <summary>
        /// A null array is ignored. Otherwise the given array itself becomes lgdItemList, and
        /// lgdItems is rebuilt with one entry per string. Mode and style come from the chart's
        /// current settings.
        /// </summary>
        protected void setLegendItems(String[] items) {
            if(items == null) return;                        
            lgdItemList = items;
            lock (lgdItems) {
                lgdItems.Clear();
                int i = 0;
                Color[] colors = GetColorList();
                Color c = GetForeground();
                FensavanPlotMode m = getPlotMode();
                FensavanDrawStyle s = getFensavanDrawStyle();
                foreach (var x in items) {
                    // When a colour list exists, colours cycle by position: with 3 colours and 5
                    // items, the items get colours 0, 1, 2, 0, 1. Without a list, every item gets
                    // the foreground colour.
                    if (colors != null) {
                        c = colors[i];
                        i = (i + 1) % colors.Length;
                    }
                    lgdItems.Add(new LegendItem(x, c, m, s));
                }
            }
            Refresh();

        }
        /// <summary>
        /// Adds an item to the legend to be drawn
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        public void AddLegendItem(String text) {
            // Takes the chart's current foreground, plot mode and draw style, and appends at the
            // end.
            Color c = GetForeground();
            FensavanPlotMode m = getPlotMode();
            FensavanDrawStyle s = getFensavanDrawStyle();
            AddLegendItem(text, c, m, s, lgdItems.Count);
        }
        /// <summary>
        /// Adds an item to the legend to be drawn
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        /// <param name="index">The position withing the list of legend items where the item should be placed (0 based)</param>
        public void AddLegendItem(String text, int index) {
            // Same defaults as the single-argument form, but places the entry at index, with the
            // padding and overwrite rules of the full overload.
            Color c = GetForeground();
            FensavanPlotMode m = getPlotMode();
            FensavanDrawStyle s = getFensavanDrawStyle();
            AddLegendItem(text, c, m, s, index);
        }
        /// <summary>
        /// Adds an item to the legend for the diplay defined by the provided index
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        public void AddLegendItem(int hDisplay, String text) {        
            // An out-of-range display handle is ignored. The colour and mode come from that
            // display's curve.
            if (hDisplay < 0 || hDisplay >= histo.Length) return;
            Color c = histo[hDisplay].getCurveColor();
            FensavanPlotMode mode = GetPlotMode(histo[hDisplay].dismode);
            FensavanDrawStyle style = getFensavanDrawStyle();
            int index = lgdItems.Count;
            // Stores on the display the legend position it is about to receive, which is the
            // current end of the list.
            histo[hDisplay].legendIndex = index;
            AddLegendItem(text, c, mode, style, index);            
        }
        /// <summary>
        /// Adds an item to the legend for the diplay defined by the provided index
        /// </summary>
        /// <param name="text">The label to be drawn on the legend</param>
        /// <param name="index">The position withing the list of legend items where the item should be placed (0 based)</param>
        public void AddLegendItem(int hDisplay, String text, int index) {
            // Unlike the two-argument display form, this one places the entry at the given index
            // and leaves legendIndex unchanged.
            Color c = histo[hDisplay].getCurveColor();
            FensavanPlotMode mode = GetPlotMode(histo[hDisplay].dismode);
            FensavanDrawStyle style = getFensavanDrawStyle();
            AddLegendItem(text, c, mode, style, index);            
        }


        /// <summary>
        /// Removes the specified legend item from the legend
        /// </summary>
        /// <param name="index">The position of the legend item to remove.  The position of an item is defined by its order in the legend list</param>
        public void RemoveLegend(int index)
        {
            // A negative index returns without a repaint; an index past the end still leads to a
            // repaint.
            if (index < 0) return;
            lock (lgdItems)
            {
                if (index < lgdItems.Count)
                {
                    lgdItems.RemoveAt(index);
                    // If the string array is now longer than the item list, it is rebuilt from the
                    // remaining items' texts. Example: 4 items and 4 strings, remove index 1, and
                    // the new array holds the 3 remaining texts in order.
                    if (lgdItems.Count < lgdItemList.Length)
                    {
                        String[] x = new String[lgdItems.Count];
                        LegendItem[] li = lgdItems.ToArray<LegendItem>();
                        for (int i = 0; i < x.Length; i++)
                            x[i] = li[i].text;                        
                        lgdItemList = x;
                    }
                }
            }
            Refresh();
        }

        /// <summary>
        /// Empties the entry list under its lock, then repaints.
        /// </summary>
        public void ClearLegend() {
            lock (lgdItems) {
                lgdItems.Clear();
            }
            Refresh();
        }
        /// <summary>
        /// Does nothing if the value is unchanged. While the legend is in the frame, any value is
        /// stored as false.
        /// </summary>
        private void setShowLegendBox(bool value) {
            if (showLegendBox == value) return;                    
            if (lgdInFrame) value = false;
            showLegendBox = value;
            Refresh();

        }
        /// <summary>
        /// Stores the colour and builds the brush that getLegendLocation uses to fill the legend
        /// box.
        /// </summary>
        private void setLegendBackColor(Color value) {
            lgdBackColor = value;
            lgdBrush = new SolidBrush(value);
            Refresh();
        }
        /// <summary>
        /// Measures the entries, fills the shared size fields used by applyLegend and
        /// numLegendRows, works out the legend's top-left corner for lgdLocation, and draws the box
        /// when showLegendBox is set.
        /// </summary>
        private Point getLegendLocation(Graphics g) {
            Point loc;                       
            SizeF maxSize = new SizeF(0, 0);
            float charW = 0;
            float lineW = 0;
            bool smooth = true;
            lock (lgdItems)
            {
                foreach (var li in lgdItems)
                {
                    // smooth stays true only if every entry is smooth. A single other mode widens
                    // the line slot of all entries to three characters.
                    if (smooth) smooth = isSmoothPlot(li.mode);
                    // An entry's text size is measured only while its cached width is 0; after
                    // that the stored size is reused on every paint.
                    if (li.size.Width == 0) li.size = g.MeasureString(li.text, Font);
                    // maxSize takes both width and height from the widest label.
                    if (li.size.Width > maxSize.Width) maxSize = li.size;
                    if (charW == 0) charW = g.MeasureString("X", Font).Width;
                }
                lineW = smooth ? charW : charW * 3;

                lgdElementSize = maxSize;
                // lgdLineSize is the slot width plus the 2-pixel gap that drawLegendItem leaves
                // before the text.
                lgdLineSize = lineW + 2;

                // The horizontal gap between entries in a top or bottom row is two characters
                // wide.
                lghHorzSplitSize = charW * 2;
                // The box width is the widest label times 1.1 plus the slot. Example: label 80,
                // charW 7 and all smooth give 88 + 7 = 95. numLegendRows replaces this value for
                // top and bottom.
                lgdBoxSize = (float)(lgdElementSize.Width * 1.1 + lineW);

                int offx = 0;
                int offy = 0;
                int n = lgdItems.Count;
                switch (lgdLocation)
                {
                    case LegendLocation.upper_right:
                        // In the right corners the x position leaves room for the widest label,
                        // the slot and one character. The inset is 4 pixels from the edge inside
                        // the frame, or the frame width plus the right offset otherwise.
                        offx = lgdInFrame ? 4 : FrameWidth + FrameRightOffset;
                        loc = new Point((int)(Width - offx - maxSize.Width - lgdLineSize - charW), FrameTopOffset + FrameWidth + 4);
                        break;
                    case LegendLocation.upper_left:
                        offx = lgdInFrame ? 0 : FrameLeftOffset + FrameWidth + 2;
                        loc = new Point(offx + 2, FrameTopOffset + FrameWidth + 4);
                        break;
                    case LegendLocation.lower_right:
                        offx = lgdInFrame ? 4 : FrameWidth + FrameRightOffset;
                        // In the lower corners the legend rises by n rows of label height plus 2,
                        // with n being the entry count.
                        loc = new Point((int)(Width - offx - maxSize.Width - lgdLineSize - charW), (int)(Height - FrameBottomOffset - FrameWidth - (maxSize.Height + 2) * n));
                        break;
                    case LegendLocation.lower_left:
                        offx = lgdInFrame ? 0 : FrameLeftOffset + FrameWidth + 2;
                        loc = new Point(offx + 2, (int)(Height - FrameBottomOffset - FrameWidth - (maxSize.Height + 2) * n));
                        break;
                    case LegendLocation.bottom:
                        // For bottom, n becomes the wrapped row count. Calling numLegendRows also
                        // sets lgdBoxSize to the widest row. Inside the frame, offy starts at one
                        // label height and drops to 0 for a trend display.
                        offy = lgdInFrame ? (int)maxSize.Height : FrameBottomOffset + FrameWidth;
                        n = numLegendRows();
                        int c = lgdItems.Count / n;
                        if (lgdInFrame && isTrendDisplay()) offy = 0;
                        // The starting x equals the wLoc used in numLegendRows, so the row count
                        // matches the wrapping that applyLegend does.
                        loc = new Point((int)(FrameRightOffset + 2 + FrameWidth + lgdLineSize), (int)(Height - offy - (maxSize.Height + 2) * n));
                        break;
                    case LegendLocation.top:
                        n = numLegendRows();
                        // The top legend starts at y 0 inside the frame, or just below the frame
                        // top outside it.
                        offy = lgdInFrame ? 0 : FrameTopOffset + FrameWidth + 4;
                        loc = new Point((int)(FrameRightOffset + 2 + FrameWidth + lgdLineSize), offy); 
                        break;
                    default:
                        // Any other location value uses the top-left of the plot frame.
                        loc = new Point(FrameLeftOffset + 2, FrameTopOffset);
                        break;
                }
                if (showLegendBox)
                {
                    // The box height is n rows of label height plus 2. n is the entry count for
                    // corner locations and the row count for top and bottom.
                    Rectangle r = new Rectangle(loc.X, loc.Y, (int)(lgdBoxSize + 4), (int)(maxSize.Height + 2) * n);
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddRectangle(r);
                    g.DrawPath(lgdBorderPen, gp);
                    g.FillPath(lgdBrush, gp);
                }
                return loc;
            }
        }
        /// <summary>
        /// For top and bottom, repeats the wrapping test of applyLegend with the cached sizes and
        /// counts rows. It also saves the widest row, without its trailing gap, in lgdBoxSize.
        /// Example: wLoc 20, plot width 300, labels 100, slot 9, gap 14. The first two entries fit
        /// (x = 20, then 143), the third wraps at 266 + 109 &gt; 300, giving rows = 2 and
        /// lgdBoxSize = 246 - 14 = 232.
        /// </summary>
        private int numLegendRows() {
            if (lgdLocation == LegendLocation.bottom || lgdLocation == LegendLocation.top)
            {
                int rows = 1;
                float wLoc = FrameRightOffset + 2 + FrameWidth + lgdLineSize;
                float x = wLoc;                
                float maxWidth = 0;
                float wwidth = 0;
                foreach (var li in lgdItems)
                {
                    // The wrap test uses the label and slot width only. The gap is added after
                    // placement, so it is not counted for the entry being tested.
                    if (x + (int)(li.size.Width + lgdLineSize) > aFrame.histRect.Width)
                    {
                        wwidth = 0;
                        x = wLoc;
                        rows++;
                    }
                    x += li.size.Width + lgdLineSize + lghHorzSplitSize;
                    wwidth += li.size.Width + lgdLineSize + lghHorzSplitSize;
                    if (wwidth > maxWidth) maxWidth = wwidth;
                }
                lgdBoxSize = maxWidth - lghHorzSplitSize;
                return rows;
            }
            else
                return lgdItems.Count;
        }
        /// <summary>
        /// Does nothing when there are no entries. The lock is taken again inside
        /// getLegendLocation; C# locks are re-entrant on the same thread.
        /// </summary>
        private void applyLegend(Graphics g) {
            lock (lgdItems)
            {
                if (lgdItems.Count == 0) return;
                Point loc = getLegendLocation(g);
                int wLoc = loc.X;
                foreach (var li in lgdItems)
                {
                    // Uses the same wrap condition as numLegendRows, so entries fall onto exactly
                    // the rows that the box was sized for.
                    if (lgdLocation == LegendLocation.bottom || lgdLocation == LegendLocation.top)
                    {
                        if (loc.X + (int)(li.size.Width + lgdLineSize) > aFrame.histRect.Width)
                        {
                            loc.X = wLoc;
                            loc.Y += (int)(lgdElementSize.Height + 2);
                        }
                    }
                    drawLegendItem(g, loc, li.text, li.color, li.mode, li.style);
                    // In top and bottom rows the next entry moves right by label, slot and gap.
                    // Otherwise it moves down by one label height plus 2.
                    if (lgdLocation == LegendLocation.bottom || lgdLocation == LegendLocation.top)
                        loc.X += (int)(li.size.Width + lgdLineSize + lghHorzSplitSize);
                    else
                        loc.Y += (int)(lgdElementSize.Height + 2);
                }
            }
        }

        /// <summary>
        /// Forwards an external paint request to paintComponent with the given Graphics.
        /// </summary>
        public void update(Graphics a)
        {
            paintComponent(a);
        }

        /// <summary>
        /// Paint method for <code>FensavanChart</code> class.
        /// </summary>
        protected void paintComponent(Graphics g2d)
        {
            // Paints in a fixed order: background, background image, optional outer border,
            // caption, the one-time frame scaling, plot border, curves, zoom badge, ticks, text,
            // zoom rubber band, and last the legend, so that it draws over everything else.
            Rectangle clientRect = ClientRectangle;

            if (textAntiAliasing) g2d.TextRenderingHint = TextRenderingHint.AntiAlias;
            else g2d.TextRenderingHint = TextRenderingHint.SingleBitPerPixel;

            // Parts outside the clip rectangle are skipped, so a partial invalidation redraws only
            // what it touches.
            RectangleF clip = g2d.ClipBounds;
            backgroundPaint(g2d, Rectangle.Round(clip), clientRect);
            DrawBackgroundImage(g2d);
            if (frameBorderOn)
                g2d.DrawRectangle(stroke, 0, 0, clientRect.Width - 1, clientRect.Height - 1);
            captionPaint(g2d);

            // scaleframe runs only while changeScaleWidth is 0. Setting the flag to 1 makes later
            // paints skip it.
            if (changeScaleWidth == 0)
            {
                scaleframe();
                changeScaleWidth = 1;
            }

            if (clip.IntersectsWith(histRoundRect))
                g2d.DrawRectangle(stroke, histRoundRect.X, histRoundRect.Y, histRoundRect.Width, histRoundRect.Height);

            drawhist(g2d);
            // While zoomed, the ratio text is drawn in the icon's own coordinates. Clip and
            // translation are set here and undone afterwards, so later drawing keeps client
            // coordinates.
            if (isZoomedFlag && clip.IntersectsWith(aFrame.zoomIcon)) {
                g2d.DrawRectangle(stroke, aFrame.zoomIcon.X, aFrame.zoomIcon.Y, aFrame.zoomIcon.Width, aFrame.zoomIcon.Height);
                g2d.SetClip(aFrame.zoomIcon);
                g2d.TranslateTransform(aFrame.zoomIcon.X, aFrame.zoomIcon.Y);
            // With bit value 4 set in zooming, one combined ratio is centred at the bottom of the
            // icon. Otherwise the y ratio sits about 5/3 text heights above the bottom and the x
            // ratio about 4/5 above it.
            if ((zooming & 4) != 0) // isXYZoom())
                {
                    SizeF txtSz = g2d.MeasureString(bufferedZoomRatio, aFrame.frameFont);
                    g2d.DrawString(bufferedZoomRatio, aFrame.frameFont, aFrame.framBrush, (aFrame.zoomIcon.Width - txtSz.Width) / 2, aFrame.zoomIcon.Height - txtSz.Height);
                }
                else
                {
                    SizeF txtSz = g2d.MeasureString(yZoomRatio, aFrame.frameFont);
                    g2d.DrawString(yZoomRatio, aFrame.frameFont, aFrame.framBrush, (aFrame.zoomIcon.Width - txtSz.Width) / 2, aFrame.zoomIcon.Height - txtSz.Height *5/3);
                    txtSz = g2d.MeasureString(xZoomRatio, aFrame.frameFont);
                    g2d.DrawString(xZoomRatio, aFrame.frameFont, aFrame.framBrush, (aFrame.zoomIcon.Width - txtSz.Width) / 2, aFrame.zoomIcon.Height - txtSz.Height *4/5);
                }

                g2d.TranslateTransform(-aFrame.zoomIcon.X, -aFrame.zoomIcon.Y);
                g2d.SetClip(clip);
            }


            // Ticks need the first shown curve to exist, either textFlag or drawFlag with a
            // dismode other than 7, and at least one positive frame margin.
            bool drawText = false;
            if (histo[m_histstart] != null)
            {
                drawText = textFlag || (aFrame.drawFlag && histo[m_histstart].dismode != 7);
            }
            if (drawText)
            {
                if (fLeft > 0 || fRight > 0 || fBottom > 0 || fTop > 0)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Axes 0 and 1 always get ticks; axis 2 gets them only when its OnFlag is
                        // set.
                        if (i != 2 || sca[i].OnFlag)
                        sca[i].drawTicks(g2d, histo[m_histstart]);
                    }
                }
            }

            drawtext(g2d);
            // ControlPaint.DrawReversibleFrame works in screen coordinates and inverts pixels, so
            // drawing the same rectangle again erases it.
            if (zoomFlag && clip.IntersectsWith(zoomRect))
            {
                ControlPaint.DrawReversibleFrame(theRectangle, Color.DarkGray, FrameStyle.Dashed);
            }
            // The legend is drawn last so it stays above the curves and the text.
            if (showLegend)
            {
                applyLegend(g2d);
            }
        }

        /// <summary>
        /// Acts only on the listed annotation and mouse event ids. A zoom event carries the axis
        /// ranges read through getMin and getMax, with 0, 0 for the third axis when it is absent;
        /// all other events carry the stored mouse position, converted values, mouse event and
        /// area. The matching handler runs only if one is subscribed.
        /// </summary>
        protected void notifyFensavan(Object sender, int id) {
            if (id == FensavanEvent.FENSAVAN_ANNOTATION_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_CLICK_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_MOVE_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_ENTER_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_EXIT_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_DRAG_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_DCLICK_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_PRESSED_EVENT) {
                FensavanEvent aevt;

                if (id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT)
                {
                    if (sca[2] != null)
                        aevt = new FensavanEvent(this, id, sca[0].getMin(), sca[1].getMin(), sca[0].getMax(), sca[1].getMax(), sca[2].getMin(), sca[2].getMax());
                    else
                        aevt = new FensavanEvent (this, id, sca[0].getMin(), sca[1].getMin(), sca[0].getMax(), sca[1].getMax(), 0, 0);
                }
                else
                    aevt = new FensavanEvent(this, id, mouseIndex, mousepoint.X, mousepoint.Y, mouseConvert[0], mouseConvert[1], mouseConvert[2], mouseEvent, mouseArea);

                if (id == FensavanEvent.FENSAVAN_ANNOTATION_EVENT) {
                    if (fensavanAnnotationClicked != null) fensavanAnnotationClicked(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_CLICK_EVENT) {
                    if (fensavanClicked != null) fensavanClicked(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_DCLICK_EVENT) {
                    if (fensavanDoubleClick != null) fensavanDoubleClick(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_MOVE_EVENT) {
                    if (fensavanMsMove != null) fensavanMsMove(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_ENTER_EVENT) {
                    if (fensavanMsEnter != null) fensavanMsEnter(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_EXIT_EVENT) {
                    if (fensavanMsExit != null) fensavanMsExit(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT) {
                    if (fensavanZoom != null) fensavanZoom(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_PRESSED_EVENT) {
                    if (fensavanMsPressed != null) fensavanMsPressed(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_DRAG_EVENT) {
                    if (fensavanMsDragged != null) fensavanMsDragged(sender, aevt);
                }
            }
        }

        /// <summary>
        /// Behaves like the protected overload, except that it reads the axis bounds from the min
        /// and max fields; link and code are not used.
        /// </summary>
        public void notifyFensavan(Object sender, int id, int link, int code) {
            if (id == FensavanEvent.FENSAVAN_ANNOTATION_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_CLICK_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_MOVE_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_ENTER_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_EXIT_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_DRAG_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_DCLICK_EVENT || id == FensavanEvent.FENSAVAN_MOUSE_PRESSED_EVENT) {
                FensavanEvent aevt;
                if (id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT)
                {
                    if (sca[2] != null)
                        aevt = new FensavanEvent(this, id, sca[0].min, sca[1].min, sca[0].max, sca[1].max, sca[2].min, sca[2].max);
                    else
                        aevt = new FensavanEvent(this, id, sca[0].min, sca[1].min, sca[0].max, sca[1].max, 0, 0);
                }
                   
                else
                    aevt = new FensavanEvent(this, id, mouseIndex, mousepoint.X, mousepoint.Y, mouseConvert[0], mouseConvert[1], mouseConvert[2], mouseEvent, mouseArea);

                if (id == FensavanEvent.FENSAVAN_ANNOTATION_EVENT) {
                    if (fensavanAnnotationClicked != null) fensavanAnnotationClicked(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_CLICK_EVENT) {
                    if (fensavanClicked != null) fensavanClicked(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_DCLICK_EVENT) {
                    if (fensavanDoubleClick != null) fensavanDoubleClick(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_MOVE_EVENT) {
                    if (fensavanMsMove != null) fensavanMsMove(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_ENTER_EVENT) {
                    if (fensavanMsEnter != null) fensavanMsEnter(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_EXIT_EVENT) {
                    if (fensavanMsExit != null) fensavanMsExit(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT) {
                    if (fensavanZoom != null) fensavanZoom(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_PRESSED_EVENT) {
                    if (fensavanMsPressed != null) fensavanMsPressed(sender, aevt);
                } else if (id == FensavanEvent.FENSAVAN_MOUSE_DRAG_EVENT) {
                    if (fensavanMsDragged != null) fensavanMsDragged(sender, aevt);
                }
            }
        }

        //cursor section        
        private void setCursorMarkerColor(Color cursorMarkerColor) {
            // Does nothing if the colour is unchanged.
            if (m_cursorMarkerColor == cursorMarkerColor)
                return;

            m_cursorMarkerColor = cursorMarkerColor;
            // ~a ^ ~b equals a ^ b, so this is the bitwise XOR of the marker and back colours,
            // alpha byte included. Example: FFFF0000 XOR FFFFFFFF gives 0000FFFF.
            rev_cursorMarkerColor = Color.FromArgb(~m_cursorMarkerColor.ToArgb() ^ ~backColor.ToArgb());
            // The stroke is rebuilt from the current colour, width and style so that it matches
            // the new colour.
            cursorMarkerStroke = FensavanConst.createStroke(m_cursorMarkerColor, m_cursorMarkerWidth, m_cursorMarkerStyle);

            // Repaints only when a marker mode is active and the frame's drawFlag is set.
            if (m_cursorMarkerMode != (int)FensavanMarkerModeEnum.None && aFrame.drawFlag) repaintHisto();
            OnPropertyChanged("cursorMarkerColor");
        }
        private Color getCursorMarkerColor() {
            return m_cursorMarkerColor;
        }
        /// <summary>
        /// Integers that are not defined in the enum map to None.
        /// </summary>
        private FensavanMarkerModeEnum getFensavanMarkerModeFromInt(int m){
            if(Enum.IsDefined(typeof(FensavanMarkerModeEnum),(int)m))
                return (FensavanMarkerModeEnum)m;
            return FensavanMarkerModeEnum.None;
        }
        private FensavanMarkerModeEnum getFensavanCursorMarkerMode() {            
            return getFensavanMarkerModeFromInt(m_cursorMarkerMode);
        }
        private void setFensavanCursorMarkerMode(FensavanMarkerModeEnum m) {
            setCursorMarkerMode((int)m);
        }
        private void setCursorMarkerMode(int cursorMarkerMode) {
            // Values outside 0 to 3 are stored as 0.
            if (cursorMarkerMode < 0 || cursorMarkerMode > 3) cursorMarkerMode = 0;
            if (m_cursorMarkerMode == cursorMarkerMode)
                return;
                        
            m_cursorMarkerMode = cursorMarkerMode;
            // When a marker is active and the last mouse point lies outside the plot rectangle,
            // the point moves to the rectangle's centre. Example: X 10, Y 20, W 200, H 100 gives
            // (110, 70).
            if (m_cursorMarkerMode != (int)FensavanMarkerModeEnum.None && !histRoundRect.Contains(mMovePoint))
            {
                mMovePoint.X = histRoundRect.X + histRoundRect.Width / 2;
                mMovePoint.Y = histRoundRect.Y + histRoundRect.Height / 2;
           }
            // Repaints whenever drawFlag is set, whatever the new mode, so switching the marker
            // off also updates the plot.
            if (aFrame.drawFlag) repaintHisto();
            OnPropertyChanged("cursorMarkerMode");
        }
        private int getCursorMarkerMode() {
            return m_cursorMarkerMode;
        }
        private void setCursorMarkerStyle(int cursorMarkerStyle) {
            if (m_cursorMarkerStyle == cursorMarkerStyle)
                return;
            
            // Rebuilds the stroke with the new style, then repaints under the same condition as a
            // colour change.
            m_cursorMarkerStyle = cursorMarkerStyle;
            cursorMarkerStroke = FensavanConst.createStroke(m_cursorMarkerColor, m_cursorMarkerWidth, m_cursorMarkerStyle);
            if (m_cursorMarkerMode != (int)FensavanMarkerModeEnum.None && aFrame.drawFlag) repaintHisto();
            OnPropertyChanged("cursorMarkerStyle");
        }
        private int getCursorMarkerStyle() {
            return m_cursorMarkerStyle;
        }

    }
}
