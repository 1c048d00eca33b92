/*
 * Provides a WinForms control that draws one of several indicator shapes and colours it from a
 * linked value. The base class receives link updates through defaultUpdate, which scales numeric
 * values and checks them against the thresholds to choose a normal, high or low warning state.
 * That state picks the fill and text colours, adds or retires trip messages, and starts or stops a
 * blink timer whose ticks repaint the control. OnPaint draws the shape through Graphics extension
 * methods and keeps the drawn region, which later serves hit tests and ring-section clicks.
 * Subclasses set the shape through the protected setters, each of which invalidates the control,
 * and a context menu shows information or starts a configured program.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Base of the linked indicator shapes. It keeps the per-shape settings, draws the shape its
    /// subclass selects with FensavanShapeUtils, and colours it from the linked value: the fill and
    /// text colours switch to the high or low warning colours outside the thresholds, and may blink.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanShape : FensavanUserComponent
    {
        /// <summary>
        /// OnPaint has a case for each of these six values, so its default branch runs only for an
        /// out-of-range value cast to this type.
        /// </summary>
        public enum ShapeTypes { rectangle, oval, line, ring, cavity, jaw }
        /// <summary>
        /// None turns the gradient off (style 0 is passed to the fill calls); Shade passes 1 as the
        /// shading argument and Tint passes 0.
        /// </summary>
        public enum GradientEnum { None, Tint, Shade }
        /// <summary>Values follow the gradient styles of FensavanShapeUtils (0 none, 5 radial).</summary>
        public enum GradientStyleEnum { None, Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal, Radial }
        /// <summary>Values are the quadrilateral types of FensavanShapeUtils.</summary>
        public enum QuadrilateralType { Rectangle, Trapezoid, LeftUpright, RightUpright, LeftSlant, RightSlant, Sideways }

        /// <summary>
        /// Both converters are empty subclasses and inherit all of their behaviour from the
        /// FensavanComponent converters.
        /// </summary>
        public class SpotLinkPropertyConverter : FensavanComponent.LinkPropertyConverter { }
        public class SpotLinkDeviceConverter : FensavanComponent.LinkDeviceConverter { }

        /// <summary>
        /// Set only by setWarnState; currentFill and currentText read it to choose between normal
        /// and warning colours.
        /// </summary>
        private enum WarnState { Normal, High, Low }

        /// <summary>
        /// Drawn over the shape during paint while active. SetHotSpot reuses its colours, or uses
        /// red and yellow while it is null.
        /// </summary>
        internal Spot hotSpot;
        protected ShapeTypes shapeType = ShapeTypes.rectangle;
        protected Color borderColor = Color.Black;
        protected bool botToTop;
        protected int lineArrowSize = 5;
        protected bool lineLeftArrow;
        protected bool lineRightArrow;
        protected int extraHeight;
        protected int extraWidth;
        protected float arcStartAngle;
        protected float arcSweepAngle;
        /// <summary>
        /// ncells and gap are passed to the cavity drawing calls; ringWidth is passed to the ring
        /// and ring-section calls.
        /// </summary>
        protected int ncells = 1;
        protected int gap = 4;
        protected int ringWidth = 10;
        /// <summary>
        /// Keyed by sectionKey(start, sweep), so a section with the same angles replaces the old
        /// one. Each value holds a region that paintRing refreshes on every paint for click hit
        /// tests.
        /// </summary>
        internal Dictionary<string, FensavanShapeUtils.RingSection> ringSections = new Dictionary<string, FensavanShapeUtils.RingSection>();
        protected QuadrilateralType quadType = QuadrilateralType.Rectangle;
        /// <summary>
        /// Percentages of the shape rectangle's width: with r.Width 200, quadTop 50 gives a top
        /// edge width of 50*200/100 = 100 pixels.
        /// </summary>
        protected int quadTop = 50;
        protected int quadBot = 100;
        /// <summary>
        /// Kept in 0..1 by setFractionFilled and used only when filling a plain rounded rectangle.
        /// </summary>
        protected float relFilled = 1.0f;

        private int straightLineAspect = 8;
        protected internal FensavanSpot fensavanHotSpot;
        /// <summary>
        /// Mirrors DisplayValue after each update, including the status string when the link
        /// reports an error.
        /// </summary>
        protected string rbvOutput = "";
        protected string stringDelimiter = ", ";
        private Action informationDelegate;
        private Action<bool> startSupplementaryLinks;
        /// <summary>
        /// The region recorded by the last paint; it is null before the first paint, so
        /// isPointOnShape returns false until then.
        /// </summary>
        private Region shapeRegion;
        private WarnState warnState = WarnState.Normal;
        private TripMessage tripMessage;
        /// <summary>
        /// Counts blink timer ticks since the last warning-state change; blinkFaded uses it to pick
        /// the current slot.
        /// </summary>
        private int blinkTick;
        private readonly Timer blinkTimer = new Timer();
        private readonly ContextMenu shapeMenu = new ContextMenu();
        private readonly MenuItem infoItem;
        private readonly MenuItem panelItem;

        public FensavanShape() : base()
        {
            // SupportsTransparentBackColor must be set before BackColor becomes Transparent,
            // because WinForms rejects a transparent back colour otherwise. ResizeRedraw repaints
            // on resize because every shape is sized from the client size.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            // Hands defaultUpdate to the base class as the handler for this shape's link updates.
            SetDefaultUpdater(defaultUpdate);
            // Each tick advances the blink count and repaints, so the colour change appears on the
            // next paint.
            blinkTimer.Tick += (s, e) => { blinkTick++; Invalidate(); };
            infoItem = new MenuItem("Information", (s, e) => showInformation());
            panelItem = new MenuItem("Control Panel", (s, e) => startControlPanel());
            shapeMenu.MenuItems.AddRange(new MenuItem[] { infoItem, panelItem });
            // Visibility and text are worked out each time the menu opens, so property changes
            // made after construction still take effect.
            shapeMenu.Popup += (s, e) =>
            {
                infoItem.Visible = !IgnoreInformationMenuItem;
                panelItem.Visible = ControlPanelApplication.Length > 0;
                panelItem.Text = ControlPanelMenuText.Length > 0 ? ControlPanelMenuText : "Control Panel";
            };
            ContextMenu = shapeMenu;
            // The lambda reads startSupplementaryLinks when it runs rather than now, so a delegate
            // that a subclass constructor sets afterwards is still started. It is skipped in
            // design mode.
            SetLateInitializerProlog(() => { if (startSupplementaryLinks != null && !IsDesignMode()) startSupplementaryLinks(false); });
            StartLateInitialization();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer and menu are released only on an explicit dispose, which also stops
            // further blink ticks.
            if (disposing) { blinkTimer.Dispose(); shapeMenu.Dispose(); }
            base.Dispose(disposing);
        }

        #region designer properties

        [Category("Fensavan.Display")]
        public Color FillColor
        {
            get;
            set;
        } = Color.LightGreen;

        [Category("Fensavan.Display")]
        public Color BorderColor
        {
            get { return borderColor; }
            set { setBorderColor(value); }
        }

        [Category("Fensavan.Display")]
        public Color TextColor
        {
            get;
            set;
        } = Color.Black;

        [Category("Fensavan.Display")]
        public Color HiWarnFillColor
        {
            get;
            set;
        } = Color.Red;

        [Category("Fensavan.Display")]
        public Color HiWarnTextColor
        {
            get;
            set;
        } = Color.White;

        [Category("Fensavan.Display")]
        public Color LowWarnFillColor
        {
            get;
            set;
        } = Color.Yellow;

        [Category("Fensavan.Display")]
        public Color LowWarnTextColor
        {
            get;
            set;
        } = Color.Black;

        /// <summary>
        /// Values below 1 are treated as 1 both for the pen width and for the inset in
        /// getShapeRectangle.
        /// </summary>
        [Category("Fensavan.Display")]
        public int BorderWidth
        {
            get;
            set;
        } = 1;

        /// <summary>
        /// Passed in degrees to the drawing calls, and also to RotateTransform for the text when
        /// RotateText is set.
        /// </summary>
        [Category("Fensavan.Display")]
        public int RotationAngle
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public int CornerRadius
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public GradientEnum Gradient
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public GradientStyleEnum GradientStyle
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public bool DisplayText
        {
            get;
            set;
        } = true;

        [Category("Fensavan.Display")]
        public bool RotateText
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public Point DisplayTextOffset
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public Font TextFont
        {
            get;
            set;
        } = SystemFonts.DefaultFont;

        [Category("Fensavan.Display"),
            Description("the text shown; a link update replaces it with the value")]
        public string DisplayValue
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display"),
            Description("the text of the Information menu item")]
        public string DisplayInformation
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display")]
        public bool IgnoreInformationMenuItem
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public bool LinkInformationAsToolTip
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public bool AllowMultiplePanelApplications
        {
            get;
            set;
        }

        [Category("Fensavan.Display"),
            Description("the program started from the context menu")]
        public string ControlPanelApplication
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display")]
        public string ControlPanelMenuText
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display"),
            Description("the shown value is value * ValueScale + ValueOffset")]
        public double ValueOffset
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public double ValueScale
        {
            get;
            set;
        } = 1.0;

        #endregion

        #region per-shape state

        protected void setShapeType(ShapeTypes type) { shapeType = type; Invalidate(); }
        protected void setBorderColor(Color value) { borderColor = value; Invalidate(); }
        protected void SetBottomToTop(bool value) { botToTop = value; Invalidate(); }
        /// <summary>
        /// The arrow size is kept at least 1; extra height and width are kept at least 0.
        /// </summary>
        protected void setLineArrowSize(int value) { lineArrowSize = Math.Max(1, value); Invalidate(); }
        protected void setLineLeftArrow(bool value) { lineLeftArrow = value; Invalidate(); }
        protected void setLineRightArrow(bool value) { lineRightArrow = value; Invalidate(); }
        protected void setExtraHeight(int value) { extraHeight = Math.Max(0, value); Invalidate(); }
        protected void setExtraWidth(int value) { extraWidth = Math.Max(0, value); Invalidate(); }
        /// <summary>
        /// Normalises into 0..360: -90 gives (-90 % 360) + 360 = 270, and 450 gives (90 + 360) %
        /// 360 = 90.
        /// </summary>
        protected void setStartAngle(float value) { arcStartAngle = ((value % 360) + 360) % 360; Invalidate(); }
        /// <summary>
        /// The sweep is clamped to 0..180. A sweep of exactly 0 makes paintLine draw a straight
        /// line instead of an arc.
        /// </summary>
        protected void setSweepAngle(float value) { arcSweepAngle = Math.Max(0, Math.Min(180, value)); Invalidate(); }
        protected int getStraightLineAspect() { return straightLineAspect; }
        protected void setStraightLineAspect(int value) { straightLineAspect = Math.Max(1, value); Invalidate(); }
        protected void setQuadrilateralType(QuadrilateralType value) { quadType = value; Invalidate(); }
        protected void setQuadTop(int value) { quadTop = value; Invalidate(); }
        protected void setQuadBottom(int value) { quadBot = value; Invalidate(); }
        /// <summary>
        /// Clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
        /// </summary>
        protected void setFractionFilled(float value) { relFilled = Math.Max(0, Math.Min(1, value)); Invalidate(); }

        /// <summary>
        /// Created lazily on first request; later calls return the same instance until
        /// setFensavanHotSpot replaces it.
        /// </summary>
        protected FensavanSpot getFensavanHotSpot()
        {
            if (fensavanHotSpot == null) fensavanHotSpot = new FensavanSpot(this);
            return fensavanHotSpot;
        }

        protected void setFensavanHotSpot(FensavanSpot value)
        {
            // A null argument is ignored and the current hot spot is kept.
            if (value != null) fensavanHotSpot = value;
        }

        protected string linkProt
        {
            get { return LinkProtocol; }
        }

        protected bool useInfoStringAsTooltip
        {
            get { return LinkInformationAsToolTip; }
        }

        /// <summary>
        /// Returns the enum name, e.g. "ring" or "oval".
        /// </summary>
        public string GetShapeName()
        {
            return shapeType.ToString();
        }

        /// <summary>The Information menu item runs this instead of showing the default message.</summary>
        protected void SetInformationDelegate(Action showInformation)
        {
            informationDelegate = showInformation;
        }

        /// <summary>Links of the shape beyond its own (e.g. the jaws'), started once the shape has its window.</summary>
        protected void setStartSupplimentaryLinks(Action<bool> start)
        {
            startSupplementaryLinks = start;
        }

        /// <summary>Sets the information text, shown as the tooltip, from any thread.</summary>
        protected void setInfoString(string info)
        {
            // Calls from other threads are queued to the UI thread with BeginInvoke and return at
            // once, without waiting for the text to change. A null info becomes an empty string.
            if (InvokeRequired) { BeginInvoke(new Action<string>(setInfoString), info); return; }
            DisplayInformation = info ?? "";
            if (LinkInformationAsToolTip) applyToolTipText(DisplayInformation);
        }

        /// <summary>The hot spot's position and data point text, or null without an active hot spot.</summary>
        protected string getHotSpotInfo()
        {
            // Returns null when there is no hot spot or it is inactive; otherwise text such as
            // "hot spot at 10, 20 (radius 5)".
            if (hotSpot == null || !hotSpot.GetActive()) return null;
            Point p = hotSpot.GetPoint();
            return "hot spot at " + p.X + ", " + p.Y + " (radius " + hotSpot.GetRadius() + ")";
        }

        internal void SetHotSpot(Point point, int radius)
        {
            // Replacing the hot spot keeps its current spot and hot colours; the first one gets
            // red and yellow.
            Color spot = hotSpot != null ? hotSpot.GetSpotColor() : Color.Red;
            Color hot = hotSpot != null ? hotSpot.GetHotColor() : Color.Yellow;
            FensavanShapeUtils.SetHotSpot(this, point, spot, hot, radius);
        }

        internal Rectangle getShapeRectangle()
        {
            // With Width 100, Height 40 and BorderWidth 2 this gives (2, 2, 95, 35). Width and
            // height never drop below 1, even on a tiny control.
            int b = Math.Max(1, BorderWidth);
            return new Rectangle(b, b, Math.Max(1, Width - 2 * b - 1), Math.Max(1, Height - 2 * b - 1));
        }

        /// <summary>Ring sections are kept by their start and sweep angles.</summary>
        internal void AddRingSection(FensavanRing.RingOctant octant)
        {
            // Removing first releases the old section's region. An invisible octant is only
            // removed and is not re-added.
            RemoveRingSection(octant.startAngle, octant.sweepAngle);
            if (octant.visible)
                ringSections[sectionKey(octant.startAngle, octant.sweepAngle)] = new FensavanShapeUtils.RingSection(octant);
        }

        internal void RemoveRingSection(float startAngle, float sweepAngle)
        {
            string key = sectionKey(startAngle, sweepAngle);
            FensavanShapeUtils.RingSection rs;
            if (ringSections.TryGetValue(key, out rs))
            {
                rs.SetRegion(null);
                ringSections.Remove(key);
            }
        }

        private static string sectionKey(float startAngle, float sweepAngle)
        {
            // The "R" round-trip format keeps distinct floats apart, so start 45 and sweep 90
            // always map to the key "45:90".
            return startAngle.ToString("R") + ":" + sweepAngle.ToString("R");
        }

        internal bool isPointOnShape(Point p)
        {
            return shapeRegion != null && shapeRegion.IsVisible(p);
        }

        internal bool isPointOnRingSection(Point p, FensavanShapeUtils.RingSection rs)
        {
            // The region is set during paintRing, so it is null until the section has been painted
            // once.
            return rs.rgn != null && rs.rgn.IsVisible(p);
        }

        #endregion

        #region link update

        /// <summary>
        /// Shows the value (scaled and offset when numeric) and switches to the warning colours
        /// outside ThresholdLowWarn..ThresholdHighWarn, or when the text equals ThresholdMatch.
        /// </summary>
        private void defaultUpdate(FensavanControl.FensavanLink lnk)
        {
            // Updates are ignored while auto update is off or until late initialization has
            // finished.
            if (!getAutoUpdate() || !lateInitializationDone) return;
            // A non-zero status shows the status text as both value and tooltip. It returns before
            // setWarnState, so the previous warning colours and blinking stay as they were.
            if (lnk.GetStatus() != 0)
            {
                DisplayValue = rbvOutput = lnk.GetStatusString();
                applyToolTipText(DisplayValue);
                Invalidate();
                return;
            }
            double v = getValueAsDouble(lnk);
            string text;
            WarnState state = WarnState.Normal;
            if (getValueAvailableAsNumber())
            {
                // With ValueScale 0.1 and ValueOffset 5, a raw 120 shows as 17. High is tested
                // first, so a value beyond both thresholds counts as High.
                v = v * ValueScale + ValueOffset;
                text = getLabelString(v, 6);
                if (v > ThresholdHighWarn) state = WarnState.High;
                else if (v < ThresholdLowWarn) state = WarnState.Low;
            }
            else
            {
                // For non-numeric data only the first string element is shown, or an empty text if
                // there is none.
                string[] s = lnk.GetOutputDataAsString();
                text = s != null && s.Length > 0 ? s[0] : "";
            }
            // A match overrides the numeric state: ThresholdMatch "FAULT" with text " fault "
            // gives High, even if the value was below the low threshold.
            if (ThresholdMatch.Length > 0 && text.Trim().Equals(ThresholdMatch, StringComparison.OrdinalIgnoreCase))
                state = WarnState.High;
            // Units are appended after a space. The text passed to setWarnState below does not
            // include them.
            DisplayValue = Units.Length > 0 ? text + " " + Units : text;
            rbvOutput = DisplayValue;
            if (LinkInformationAsToolTip) applyToolTipText(getLinkAddressToolTip(DisplayInformation));
            // The hot spot position is read synchronously on each update, but only while the hot
            // spot is active.
            if (fensavanHotSpot != null && fensavanHotSpot.GetIsActive()) readHotSpot();
            // The state is set before Invalidate, so the next paint already uses the new colours.
            setWarnState(state, text);
            Invalidate();
        }

        /// <summary>
        /// One component is shared by every hot spot position read and is passed to
        /// GetFensavanLink.
        /// </summary>
        private readonly Component spotLinks = new Component();

        /// <summary>Reads the hot spot's position properties and moves the spot there.</summary>
        private void readHotSpot()
        {
            string server = fensavanHotSpot.getSpotServer();
            double x, y;
            // Because of the short-circuit, y is read only if x succeeds, and the spot moves only
            // when both reads succeed.
            if (readPosition(server, fensavanHotSpot.getHorzDevice(), fensavanHotSpot.getHorzProperty(), out x)
                && readPosition(server, fensavanHotSpot.getVertDevice(), fensavanHotSpot.getVertProperty(), out y))
                fensavanHotSpot.SetDataPoint(x, y);
        }

        private bool readPosition(string server, string device, string property, out double value)
        {
            value = 0;
            string address = FensavanUtils.GetConnectionAddress(LinkProtocol, LinkContext, LinkSubSystem, server, device);
            object dout = FensavanControl.FensavanLink.GetOutputDataObject(address, property);
            FensavanControl.FensavanLink lnk = FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, address, property, dout, null, 0, spotLinks);
            // A non-zero result from Execute means the read failed; the method then returns false
            // and value stays 0.
            if (lnk.Execute(dout, null, 0, DefaultMonitorInterval) != 0) return false;
            double[] v = lnk.GetOutputDataAsDouble();
            if (v == null || v.Length == 0) return false;
            value = v[0];
            return true;
        }

        private void setWarnState(WarnState state, string text)
        {
            // Returns when the state has not changed, so repeated updates within one warning
            // neither add trip messages nor restart the blink.
            if (state == warnState) return;
            warnState = state;
            // Entering High or Low retires any earlier trip message and adds a new one, e.g.
            // "pump1: addr [Prop] = 12.5 above 10". A move from Low to High replaces the message
            // in the same way.
            if (state != WarnState.Normal && needsTripLogSetting)
            {
                if (tripMessage != null) tripMessage.SetInactive();
                tripMessage = new TripMessage(Name + ": " + LinkAddress + " [" + LinkProperty + "] = " + text
                    + (state == WarnState.High ? " above " + ThresholdHighWarn : " below " + ThresholdLowWarn));
                FensavanUtils.AddTripMessage(tripMessage);
            }
            else if (state == WarnState.Normal && tripMessage != null)
            {
                tripMessage.SetInactive();
                tripMessage = null;
            }
            // Resetting the count makes each warning start its blink cycle at tick 0.
            blinkTick = 0;
            if (state != WarnState.Normal && Blink != BlinkMode.None)
            {
                // The blink interval is at least 50 ms whatever BlinkInterval holds.
                blinkTimer.Interval = Math.Max(50, BlinkInterval);
                blinkTimer.Start();
            }
            else
                blinkTimer.Stop();
        }

        #endregion

        #region menu

        private void showInformation()
        {
            // A delegate set by SetInformationDelegate replaces the default message box
            // completely.
            if (informationDelegate != null) { informationDelegate(); return; }
            string info = DisplayInformation.Length > 0 ? DisplayInformation : Name;
            // The box shows the information text (or the control name when that is empty) run
            // through getLinkAddressToolTip, then the value on a new line, with the name as title.
            MessageBox.Show(getLinkAddressToolTip(info) + Environment.NewLine + DisplayValue, Name);
        }

        private Process panelProcess;

        /// <summary>Starts the control panel program, once unless several are allowed.</summary>
        private void startControlPanel()
        {
            // While a previously started process is still running, another one starts only if
            // AllowMultiplePanelApplications is set. Only the most recent process is tracked.
            if (!AllowMultiplePanelApplications && panelProcess != null && !panelProcess.HasExited) return;
            // The first space separates the program from its arguments: "panel.exe -a b" runs
            // panel.exe with "-a b".
            string[] parts = ControlPanelApplication.Trim().Split(new char[] { ' ' }, 2);
            try
            {
                panelProcess = Process.Start(parts[0], parts.Length > 1 ? parts[1] : "");
            }
            catch (Exception ex)
            {
                // A start failure is added to the exception list instead of being thrown into the
                // menu handler.
                FensavanUtils.AddExceptionToList(ex);
            }
        }

        #endregion

        #region drawing

        /// <summary>
        /// While blinking, the shape shows its warning colours in its own slot of NumberBlinkSlots
        /// timer periods, and in the other slots the warning colours faded by BlinkIntensity
        /// percent towards the normal colours.
        /// </summary>
        private bool blinkFaded()
        {
            // Returns false when blinking is off or the timer is stopped, which is the case in the
            // normal state.
            if (Blink == BlinkMode.None || !blinkTimer.Enabled) return false;
            int slots = Math.Max(1, NumberBlinkSlots);
            // With 3 slots and BlinkSlot 1, ticks 1, 4 and 7 show full warning colours and the
            // other ticks fade. A negative slot wraps: -1 becomes ((-1 % 3) + 3) % 3 = 2.
            return blinkTick % slots != ((BlinkSlot % slots) + slots) % slots;
        }

        private Color shown(Color warn, Color normal)
        {
            if (!blinkFaded()) return warn;
            // f = 0 keeps the warning colour and f = 1 gives the normal colour. Red (255,0,0)
            // towards (144,238,144) at intensity 50 gives (199,119,72).
            float f = Math.Max(0, Math.Min(100, BlinkIntensity)) / 100f;
            return Color.FromArgb((int)(warn.A + (normal.A - warn.A) * f), (int)(warn.R + (normal.R - warn.R) * f),
                (int)(warn.G + (normal.G - warn.G) * f), (int)(warn.B + (normal.B - warn.B) * f));
        }

        private Color currentFill()
        {
            if (warnState == WarnState.Normal) return FillColor;
            return shown(warnState == WarnState.High ? HiWarnFillColor : LowWarnFillColor, FillColor);
        }

        private Color currentText()
        {
            if (warnState == WarnState.Normal) return TextColor;
            return shown(warnState == WarnState.High ? HiWarnTextColor : LowWarnTextColor, TextColor);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = getShapeRectangle();
            // gs is the gradient style index, or 0 when the gradient is off; gr selects shading
            // (1) or tinting (0).
            int gs = Gradient == GradientEnum.None ? 0 : (int)GradientStyle;
            int gr = Gradient == GradientEnum.Shade ? 1 : 0;
            // Some fill calls return the drawn region through ref; the other branches build a
            // rectangle region instead.
            Region rgn = null;
            try
            {
                using (SolidBrush brush = new SolidBrush(currentFill()))
                using (Pen pen = new Pen(borderColor, Math.Max(1, BorderWidth)))
                {
                    switch (shapeType)
                    {
                        case ShapeTypes.oval:
                            // These Graphics calls with shape arguments are extension methods from
                            // the shape utilities, not GDI+ overloads.
                            g.FillEllipse(brush, r, gs, gr, RotationAngle, ref rgn);
                            g.DrawEllipse(pen, r, RotationAngle);
                            break;
                        case ShapeTypes.rectangle:
                            if (quadType == QuadrilateralType.Rectangle)
                            {
                                g.FillRoundedRectangle(brush, r, CornerRadius, gs, gr, RotationAngle, relFilled, ref rgn);
                                g.DrawRoundedRectangle(pen, r, CornerRadius, RotationAngle);
                            }
                            else
                            {
                                // Top and bottom widths are converted from percentages to pixels,
                                // e.g. 50 and 100 on a 200-pixel rectangle give 100 and 200.
                                g.FillQuadrilateral(brush, r, quadTop * r.Width / 100, quadBot * r.Width / 100, (int)quadType, CornerRadius, gs, gr, RotationAngle);
                                g.DrawQuadrilateral(pen, r, quadTop * r.Width / 100, quadBot * r.Width / 100, (int)quadType, CornerRadius, RotationAngle);
                                // For quadrilaterals, jaws and lines, hit tests use a bounding
                                // rectangle rather than the exact outline.
                                rgn = new Region(r);
                            }
                            break;
                        case ShapeTypes.cavity:
                            g.FillCavity(brush, r, ncells, gap, gs, gr, RotationAngle, ref rgn);
                            g.DrawCavity(pen, r, ncells, gap, RotationAngle);
                            break;
                        case ShapeTypes.ring:
                            paintRing(g, brush, pen, r, ref rgn);
                            break;
                        case ShapeTypes.jaw:
                            paintJaws(g, pen, r);
                            rgn = new Region(r);
                            break;
                        case ShapeTypes.line:
                            paintLine(g, pen);
                            rgn = new Region(ClientRectangle);
                            break;
                        default:
                            g.FillRectangle(brush, r);
                            rgn = new Region(r);
                            break;
                    }
                }
                // Disposing the previous region before replacing it releases its GDI handle on
                // every repaint.
                if (shapeRegion != null) shapeRegion.Dispose();
                shapeRegion = rgn;
                // The hot spot is drawn over the shape, and the text last so that it stays on top.
                if (hotSpot != null && hotSpot.GetActive()) g.DrawHotSpot(r, hotSpot);
                if (DisplayText) paintText(g, r);
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
            }
        }

        private void paintRing(Graphics g, Brush brush, Pen pen, Rectangle r, ref Region rgn)
        {
            FensavanRing ring = this as FensavanRing;
            // Shapes that are not FensavanRing use an extension of 0; a ring's extension is
            // truncated to an int.
            int ext = ring == null ? 0 : (int)ring.GetRingExtension();
            g.FillRing(brush, r, ringWidth, ext, ref rgn);
            g.DrawRing(pen, r, ringWidth, ext);
            // Sections are filled after the ring so they lie on top of it, and each one's click
            // region is refreshed on every paint.
            foreach (FensavanShapeUtils.RingSection rs in ringSections.Values)
            {
                FensavanRing.RingOctant o = rs.octant;
                Region srgn = null;
                // The octant's sweep adjustment is added to its sweep before drawing.
                g.FillRingSection(rs.brush, pen, r, ringWidth, ext, o.startAngle, o.sweepAngle + o.sweepAngleAdjustment, o.border, ref srgn);
                rs.SetRegion(srgn);
            }
        }

        /// <summary>
        /// Each visible jaw moves in its half of the shape (top, bottom, left, right) and leaves its
        /// gap (percent) of that half open; with targets shown, the target position is drawn first.
        /// </summary>
        private void paintJaws(Graphics g, Pen pen, Rectangle r)
        {
            FensavanJaw jaw = this as FensavanJaw;
            // A non-jaw shape with the jaw type draws nothing here, although OnPaint still records
            // its rectangle as the region.
            if (jaw == null) return;
            // The order top, bottom, left, right matches the jaws array and the index passed to
            // FillJaw. An odd height of 41 splits into 20 and 21.
            Rectangle[] halves =
            {
                new Rectangle(r.X, r.Y, r.Width, r.Height / 2), new Rectangle(r.X, r.Y + r.Height / 2, r.Width, r.Height - r.Height / 2),
                new Rectangle(r.X, r.Y, r.Width / 2, r.Height), new Rectangle(r.X + r.Width / 2, r.Y, r.Width - r.Width / 2, r.Height)
            };
            MoveableJaw[] jaws = { jaw.jawTop, jaw.jawBot, jaw.jawLeft, jaw.jawRight };
            // Only the pipe boundary draws an outline around all jaws.
            if (jaw.jawBoundary == FensavanJaw.JawBoundary.pipe) g.DrawRectangle(pen, r);
            for (int i = 0; i < jaws.Length; i++)
            {
                if (jaws[i] == null || !jaws[i].Visible) continue;
                // The target is drawn only when it differs from the current gap, and it is drawn
                // first so the actual jaw covers it.
                if (jaw.showTargets && jaws[i].GetTargetGap() != jaws[i].GetGap())
                    g.FillJaw(jaw.tgtBrush, halves[i], i, (int)jaws[i].GetTargetGap(), jaw.jawWidth, 0, 0);
                g.FillJaw(jaw.jawBrush, halves[i], i, (int)jaws[i].GetGap(), jaw.jawWidth, 0, 0);
                g.DrawJaw(pen, halves[i], i, (int)jaws[i].GetGap(), jaw.jawWidth);
            }
        }

        /// <summary>A straight line (sweep 0) or an arc; text areas of extraWidth/extraHeight are left free.</summary>
        private void paintLine(Graphics g, Pen pen)
        {
            // The line fills the rectangle from the origin, leaving the extra width and height
            // free at the right and bottom: Width 120 with extraWidth 20 gives w 99.
            int w = Math.Max(1, Width - extraWidth - 1);
            int h = Math.Max(1, Height - extraHeight - 1);
            // The arrow caps are set on the pen that OnPaint owns and disposes after drawing.
            if (lineLeftArrow) pen.CustomStartCap = new AdjustableArrowCap(lineArrowSize, lineArrowSize);
            if (lineRightArrow) pen.CustomEndCap = new AdjustableArrowCap(lineArrowSize, lineArrowSize);
            if (arcSweepAngle == 0)
                g.DrawLine(pen, new Rectangle(0, 0, w, h), botToTop, 0, 0, straightLineAspect);
            else
                g.DrawArc(pen, new Rectangle(0, 0, w, h), arcStartAngle, arcSweepAngle);
        }

        private void paintText(Graphics g, Rectangle r)
        {
            // An empty or null value draws no text and skips creating the brush.
            if (DisplayValue == null || DisplayValue.Length == 0) return;
            using (SolidBrush tb = new SolidBrush(currentText()))
            using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // The text is centred on the shape rectangle and then moved by DisplayTextOffset.
                PointF c = new PointF(r.X + r.Width / 2f + DisplayTextOffset.X, r.Y + r.Height / 2f + DisplayTextOffset.Y);
                // With rotation, the origin moves to the text centre so the text turns about its
                // own centre. ResetTransform then returns to the identity transform so later
                // drawing is not rotated.
                if (RotateText && RotationAngle != 0)
                {
                    g.TranslateTransform(c.X, c.Y);
                    g.RotateTransform(RotationAngle);
                    g.DrawString(DisplayValue, TextFont, tb, 0, 0, sf);
                    g.ResetTransform();
                }
                else
                    g.DrawString(DisplayValue, TextFont, tb, c, sf);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            FensavanRing ring = this as FensavanRing;
            if (ring == null) return;
            // Only the first section that contains the click is notified, through its octant and
            // the ring, and then the loop stops. Other shape types ignore clicks here.
            foreach (FensavanShapeUtils.RingSection rs in ringSections.Values)
                if (isPointOnRingSection(e.Location, rs))
                {
                    rs.octant.callClick(this, e);
                    ring.CallOctantClicked(this, rs.octant);
                    return;
                }
        }

        #endregion
    }
}
