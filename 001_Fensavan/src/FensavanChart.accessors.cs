/*
 * Holds the private get/set pairs behind the chart's properties. Each setter stores into the field
 * or scale the drawing reads, then picks the cheapest refresh that covers the change. Invalidate
 * only repaints. redraw repaints the plot area. relayout recomputes frame offsets and fonts.
 * rescale remaps every display on the scales. Changes to limits or graph style also drop the zoom.
 * Settings that change how traces are built (plot mode, fit, trend) clear the links' traces
 * through redrawLinkedTraces so the next link update redraws them. Many setters also raise
 * PropertyChanged with the public property's name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using Fensavan.FensavanChartUtil;

namespace Fensavan
{
    /// <summary>
    /// The private get/set methods behind the chart's public properties (FensavanChart.properties
    /// and .enums): each setter stores the value where the drawing code reads it and redraws what
    /// it changes.
    /// </summary>
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
        #region helpers
        /// <summary>Repaints the plot area, or everything if nothing is drawn yet.</summary>
        private void redraw()
        {
            // Before any data is drawn (drawFlag false) there is no plot to repaint, so the whole
            // control is invalidated instead.
            if (aFrame.drawFlag) repaintHisto();
            else Invalidate();
        }

        /// <summary>Maps all displays on the current scales again and repaints.</summary>
        private void rescale()
        {
            // A full rescale with ticks recomputed; prepareDraw reads both flags, so they must be
            // set before it runs.
            rescaleFlag = ScaleMode.full;
            drawTicks = true;
            prepareDraw();
        }

        /// <summary>Lays out the frame again (offsets, fonts) and repaints.</summary>
        private void relayout()
        {
            changeScaleWidth = 0;
            // Laying out needs a size or a window handle; with neither, the change is only stored.
            // changeScaleWidth is cleared first, and scaleFrameDraw sets it to 1.
            if (IsHandleCreated || Width > 0) scaleFrameDraw();
        }

        /// <summary>
        /// Shared by the limit setters. A zoom shows other limits, so it is dropped (zoomIndex 0)
        /// before the full rescale.
        /// </summary>
        private void setUserLimits(int i, double lo, double hi, string name)
        {
            sca[i].setUserScale(lo, hi);
            isZoomedFlag = false;
            zoomIndex = 0;
            rescale();
            OnPropertyChanged(name);
        }

        private static FensavanDrawStyle toDrawStyle(int s)
        {
            // Ints not defined in FensavanDrawStyle fall back to PS_SOLID, so a stored style field
            // can never yield an out-of-range enum.
            return Enum.IsDefined(typeof(FensavanDrawStyle), s) ? (FensavanDrawStyle)s : FensavanDrawStyle.PS_SOLID;
        }

        /// <summary>The entries of a list such as "PS_DASH, PS_DOT" or "1,2".</summary>
        private static string[] splitList(string list)
        {
            // Accepts ',', ';', '|' or newline as separators and trims entries: " PS_DASH,
            // ;PS_DOT\n" gives PS_DASH and PS_DOT. Null gives an empty array.
            return (list ?? "").Split(new char[] { ',', ';', '|', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }

        private static T parseEnum<T>(string s, T dflt) where T : struct
        {
            T v;
            // Matches names case-insensitively; null or an unknown name gives dflt.
            return Enum.TryParse(s, true, out v) ? v : dflt;
        }
        #endregion

        #region scales
        private double getXMin() { return sca[0].usermin; }
        /// <summary>
        /// Only the primary X and Y setters set the ...SetByUser flags; the secondary Y setters do
        /// not. Each setter passes the opposite limit through unchanged.
        /// </summary>
        private void setXMin(double v) { xScaleSetByUser = true; setUserLimits(0, v, sca[0].usermax, "XMin"); }
        private double getXMax() { return sca[0].usermax; }
        private void setXMax(double v) { xScaleSetByUser = true; setUserLimits(0, sca[0].usermin, v, "XMax"); }
        private double getYMin() { return sca[1].usermin; }
        private void setYMin(double v) { yScaleSetByUser = true; setUserLimits(1, v, sca[1].usermax, "YMin"); }
        private double getYMax() { return sca[1].usermax; }
        private void setYMax(double v) { yScaleSetByUser = true; setUserLimits(1, sca[1].usermin, v, "YMax"); }
        private double getSecondaryYMin() { return sca[2].usermin; }
        private void setSecondaryYMin(double v) { setUserLimits(2, v, sca[2].usermax, "SecondaryYMin"); }
        private double getSecondaryYMax() { return sca[2].usermax; }
        private void setSecondaryYMax(double v) { setUserLimits(2, sca[2].usermin, v, "SecondaryYMax"); }
        /// <summary>
        /// These return sca's getMin/getMax, not the stored user limits.
        /// </summary>
        private double getDisplayXMin() { return sca[0].getMin(); }
        private double getDisplayXMax() { return sca[0].getMax(); }
        private double getDisplayYMin() { return sca[1].getMin(); }
        private double getDisplayYMax() { return sca[1].getMax(); }
        private double getDisplaySecondaryYMin() { return sca[2].getMin(); }
        private double getDisplaySecondaryYMax() { return sca[2].getMax(); }

        /// <summary>
        /// These factors and extents are only stored and announced; the setters trigger no repaint.
        /// </summary>
        private double getXScale() { return xScaleFactor; }
        private void setXScale(double v) { xScaleFactor = v; OnPropertyChanged("XScale"); }
        private double getXShift() { return xShiftFactor; }
        private void setXShift(double v) { xShiftFactor = v; OnPropertyChanged("XShift"); }
        private double getYScale() { return yScaleFactor; }
        private void setYScale(double v) { yScaleFactor = v; OnPropertyChanged("YScale"); }
        private double getYShift() { return yShiftFactor; }
        private void setYShift(double v) { yShiftFactor = v; OnPropertyChanged("YShift"); }
        private double getXExtent() { return _XExtent; }
        private void setXExtent(double v) { _XExtent = v; OnPropertyChanged("XExtent"); }
        private double getYExtent() { return _YExtent; }
        private void setYExtent(double v) { _YExtent = v; OnPropertyChanged("YExtent"); }

        private bool isXBestScale() { return sca[0].bestScale; }
        /// <summary>
        /// Best-scale changes need a full rescale.
        /// </summary>
        private void setXBestScale(bool v) { sca[0].bestScale = v; rescale(); }
        private bool isYBestScale() { return sca[1].bestScale; }
        private void setYBestScale(bool v) { sca[1].bestScale = v; rescale(); }
        private bool isSecondaryYBestScale() { return sca[2].bestScale; }
        private void setSecondaryYBestScale(bool v) { sca[2].bestScale = v; rescale(); }
        private bool isSecondaryYAxisOn() { return sca[2].OnFlag; }
        private void setSecondaryYAxisOn(bool v)
        {
            // An unchanged value returns early, with no repaint and no PropertyChanged.
            if (sca[2].OnFlag == v) return;
            sca[2].OnFlag = v;
            Invalidate();
            OnPropertyChanged("SecondaryYAxis");
        }
        private bool isSecondaryYLogOn() { return sca[2].logScale; }
        /// <summary>
        /// The axis's setscale runs before the full rescale.
        /// </summary>
        private void setSecondaryYLogOn(bool v) { sca[2].logScale = v; sca[2].setscale(); rescale(); }
        private bool isLinearY() { return !sca[1].logScale; }
        private bool isTrendDisplay() { return sca[0].timeScale; }

        private FensavanGraphStyle getFensavanGraphStyle()
        {
            // A time X axis outranks log X: it yields TIME_LOG or TIME_LIN by the Y log flag
            // alone.
            if (sca[0].timeScale) return sca[1].logScale ? FensavanGraphStyle.TIME_LOG : FensavanGraphStyle.TIME_LIN;
            // Log X adds 2 and log Y adds 1: log X with linear Y gives 2. The cast requires
            // LIN_LIN=0, LIN_LOG=1, LOG_LIN=2 and LOG_LOG=3, matching the flags the setter
            // derives.
            return (FensavanGraphStyle)((sca[0].logScale ? 2 : 0) + (sca[1].logScale ? 1 : 0));
        }
        private void setFensavanGraphStyle(FensavanGraphStyle g)
        {
            // Setting the current style does nothing, so the zoom is kept.
            if (g == getFensavanGraphStyle()) return;
            // Both TIME styles make X a time axis. X is log only for LOG_LIN and LOG_LOG, and Y is
            // log for LIN_LOG, LOG_LOG and TIME_LOG.
            sca[0].timeScale = g == FensavanGraphStyle.TIME_LIN || g == FensavanGraphStyle.TIME_LOG;
            sca[0].logScale = g == FensavanGraphStyle.LOG_LIN || g == FensavanGraphStyle.LOG_LOG;
            sca[1].logScale = g == FensavanGraphStyle.LIN_LOG || g == FensavanGraphStyle.LOG_LOG || g == FensavanGraphStyle.TIME_LOG;
            // Only the X and Y scales are set up again; the secondary axis keeps its own log flag.
            for (int i = 0; i < 2; i++) sca[i].setscale();
            // A zoom holds limits from the old mapping, so it is dropped before the full rescale.
            isZoomedFlag = false;
            zoomIndex = 0;
            rescale();
            OnPropertyChanged("GraphStyle");
        }

        private string getYAxisList() { return yAxisList; }
        private void setYAxisList(string v)
        {
            yAxisList = v ?? "";
            // An empty list leaves yaxisBindToList null rather than "".
            yaxisBindToList = yAxisList.Length > 0 ? yAxisList : null;
            // an entry R, right, 1 or true binds the n-th trace to the secondary y axis
            yaxisBindToRHS = splitList(yAxisList).Select(s => s.StartsWith("r", StringComparison.OrdinalIgnoreCase) || s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)).ToArray();
            // bindRightIndex goes back to 0 with every new list.
            bindRightIndex = 0;
        }
        #endregion

        #region axis labels, ticks and grid
        private string getXAxisLabel() { return sca[0].AxisLabel; }
        /// <summary>
        /// Null labels are stored as "" so the drawing code never sees null.
        /// </summary>
        private void setXAxisLabel(string v) { sca[0].AxisLabel = v ?? ""; Invalidate(); OnPropertyChanged("XAxisLabel"); }
        private string getYAxisLabel() { return sca[1].AxisLabel; }
        private void setYAxisLabel(string v) { sca[1].AxisLabel = v ?? ""; Invalidate(); OnPropertyChanged("YAxisLabel"); }
        private string getSecondaryYAxisLabel() { return sca[2].AxisLabel; }
        private void setSecondaryYAxisLabel(string v) { sca[2].AxisLabel = v ?? ""; Invalidate(); OnPropertyChanged("SecondaryYAxisLabel"); }

        private int getXTicks() { return sca[0].nTicks; }
        /// <summary>
        /// Tick counts have a floor of 1: 0 or -3 becomes 1. Changing major ticks needs a rescale;
        /// the fine-tick setters below only repaint.
        /// </summary>
        private void setXTicks(int v) { sca[0].nTicks = Math.Max(1, v); rescale(); }
        private int getYTicks() { return sca[1].nTicks; }
        private void setYTicks(int v) { sca[1].nTicks = Math.Max(1, v); rescale(); }
        private int getSecondaryYTicks() { return sca[2].nTicks; }
        private void setSecondaryYTicks(int v) { sca[2].nTicks = Math.Max(1, v); rescale(); }
        private int getXFineTicks() { return sca[0].nFineTicks; }
        private void setXFineTicks(int v) { sca[0].nFineTicks = Math.Max(1, v); Invalidate(); }
        private void setYFineTicks(int v) { sca[1].nFineTicks = Math.Max(1, v); Invalidate(); }
        private void setSecondaryYFineTicks(int v) { sca[2].nFineTicks = Math.Max(1, v); Invalidate(); }
        private bool getShowFineTicks(int i) { return sca[i].showFineTicks; }
        private void setShowFineTicks(int i, bool v) { sca[i].showFineTicks = v; Invalidate(); }
        private bool getTicksVisible(int i) { return sca[i].ticksVisible; }
        private void setTicksVisible(int i, bool v) { sca[i].ticksVisible = v; Invalidate(); }
        private bool isXTickText() { return sca[0].tickText; }
        private void setXTickText(bool v) { sca[0].tickText = v; Invalidate(); }
        private bool isYTickText() { return sca[1].tickText; }
        private void setYTickText(bool v) { sca[1].tickText = v; Invalidate(); }
        private bool isSecondaryYTickText() { return sca[2].tickText; }
        private void setSecondaryYTickText(bool v) { sca[2].tickText = v; Invalidate(); }
        private bool getXTicksBottom() { return sca[0].leftBottom; }
        /// <summary>
        /// Which side ticks and labels sit on changes the frame offsets, so these setters lay out
        /// again.
        /// </summary>
        private void setXTicksBottom(bool v) { sca[0].leftBottom = v; relayout(); }
        private bool getYTicksLeft() { return sca[1].leftBottom; }
        private void setYTicksLeft(bool v) { sca[1].leftBottom = v; relayout(); }
        private bool isBottomXLabel() { return sca[0].leftBottLabel; }
        private void setBottomXLabel(bool v) { sca[0].leftBottLabel = v; relayout(); }
        private bool isLeftYLabel() { return sca[1].leftBottLabel; }
        private void setLeftYLabel(bool v) { sca[1].leftBottLabel = v; relayout(); }
        private FensavanAxisLabelAnchor getXLabelAnchor() { return xLabelAnchor; }
        /// <summary>
        /// Only the bottom anchor puts the X label at the bottom; every other anchor sets
        /// leftBottLabel false.
        /// </summary>
        private void setXLabelAnchor(FensavanAxisLabelAnchor v) { xLabelAnchor = v; setBottomXLabel(v == FensavanAxisLabelAnchor.bottom); }
        private int getXlabelRotation() { return xLabelRotation; }
        private void setXlabelRotation(int v) { xLabelRotation = v; Invalidate(); }
        private Color getXTickLabelColor() { return xTickLabelColor; }
        private void setXTickLabelColor(Color v) { xTickLabelColor = v; Invalidate(); }
        private Color getYTickLabelColor() { return yTickLabelColor; }
        private void setYTickLabelColor(Color v) { yTickLabelColor = v; Invalidate(); }
        private Color getSecondaryYTickLabelColor() { return y2TickLabelColor; }
        private void setSecondaryYTickLabelColor(Color v) { y2TickLabelColor = v; Invalidate(); }
        private bool isLeftTimeLabel() { return aFrame.leftTimeLabel; }
        private void setLeftTimeLabel(bool v) { aFrame.leftTimeLabel = v; Invalidate(); }
        private bool isAbsTimeDisplay() { return aFrame.absTimeDisplay; }
        private void setAbsTimeDisplay(bool v) { aFrame.absTimeDisplay = v; Invalidate(); }

        private bool isXGrid() { return sca[0].gridOn; }
        /// <summary>
        /// Grid changes repaint only the plot area through redraw.
        /// </summary>
        private void setXGrid(bool v) { sca[0].gridOn = v; redraw(); OnPropertyChanged("XGrid"); }
        private bool isYGrid() { return sca[1].gridOn; }
        private void setYGrid(bool v) { sca[1].gridOn = v; redraw(); OnPropertyChanged("YGrid"); }
        internal Color getGridColor() { return gridColor; }
        private void setGridColor(Color v) { gridColor = v; redraw(); }
        internal int getGridWidth() { return gridWidth; }
        /// <summary>
        /// Width has a floor of 1.
        /// </summary>
        private void setGridWidth(int v) { gridWidth = Math.Max(1, v); redraw(); }
        private FensavanDrawStyle getFensavanGridStyle() { return toDrawStyle(gridStyle); }
        /// <summary>
        /// The style is kept as an int and read back through toDrawStyle.
        /// </summary>
        private void setFensavanGridStyle(FensavanDrawStyle v) { gridStyle = (int)v; redraw(); }
        #endregion

        #region frame and caption
        private Font getFrameFont() { return aFrame.frameFont; }
        /// <summary>
        /// A null font is ignored. A new font changes text sizes and therefore the frame offsets,
        /// so the frame is laid out again.
        /// </summary>
        private void setFrameFont(Font v) { if (v == null) return; aFrame.frameFont = v; relayout(); OnPropertyChanged("FrameFont"); }
        private float getFrameFontSize() { return aFrame.frameFont.Size; }
        /// <summary>
        /// Sizes of 0 or less are ignored. The new font keeps the family and style and passes
        /// through setFrameFont, so layout and notification follow.
        /// </summary>
        private void setFrameFontSize(float v) { if (v > 0) setFrameFont(new Font(aFrame.frameFont.FontFamily, v, aFrame.frameFont.Style)); }
        private Color getFrameForeColor() { return aFrame.frameForeColor; }
        private void setFrameForeColor(Color v)
        {
            aFrame.frameForeColor = v;
            // The frame brush and the chart's stroke pen are rebuilt so frame text and lines take
            // the new colour.
            aFrame.framBrush = new SolidBrush(v);
            stroke = new Pen(v);
            Invalidate();
            OnPropertyChanged("FrameForeColor");
        }
        private int getFrameLeftOffset() { return frameLeftOffset; }
        private void setFrameLeftOffset(int v) { frameLeftOffset = v; relayout(); }
        private int getFrameRightOffset() { return frameRightOffset; }
        private void setFrameRightOffset(int v) { frameRightOffset = v; relayout(); }
        private int getFrameTopOffset() { return frameTopOffset; }
        private void setFrameTopOffset(int v) { frameTopOffset = v; relayout(); }
        private int getFrameBottomOffset() { return frameBottomOffset; }
        private void setFrameBottomOffset(int v) { frameBottomOffset = v; relayout(); }
        private int getFrameWidth() { return frameWidth; }
        private void setFrameWidth(int v) { frameWidth = v; relayout(); }
        private bool isFrameBorderOn() { return frameBorderOn; }
        private void setFrameBorderOn(bool v) { frameBorderOn = v; Invalidate(); }
        private string getCaption() { return caption; }
        private void setCaption(string v)
        {
            caption = v;
            captionChanged = true;
            // In the designer the caption is also marked as set at design time.
            if (IsDesignMode()) captionSetAtDesignTime = true;
            // Only the title area is repainted.
            Invalidate(titleRect);
            OnPropertyChanged("FrameCaption");
        }
        private FensavanCaptionPosition getFensavanCaptionPosition() { return (FensavanCaptionPosition)captionPosition; }
        private void setFensavanCaptionPosition(FensavanCaptionPosition v) { captionPosition = (int)v; Invalidate(titleRect); }
        private HistogramPositionEnum getHistogramPosition() { return (HistogramPositionEnum)histogramPosition; }
        private int getHistogramPositionAsInt() { return histogramPosition; }
        private void setHistogramPosition(HistogramPositionEnum v) { setHistogramPosition((int)v); }
        private void setHistogramPosition(int v)
        {
            // Clamped to 0..2 (5 becomes 2, -1 becomes 0) and written to both the chart and the
            // frame, which the drawing reads.
            histogramPosition = aFrame.histogramPosition = Math.Max(0, Math.Min(2, v));
            rescale();
        }
        #endregion

        #region plot mode, styles and colours
        private int getDisplayMode() { return displayMode; }
        private void setDisplayMode(int m)
        {
            int old = displayMode;
            // Modes not defined in FensavanPlotMode become 0.
            displayMode = Enum.IsDefined(typeof(FensavanPlotMode), m) ? m : 0;
            // The global mode is recomputed on every call, but traces are cleared only when the
            // mode actually changed.
            setGlobalDisplayMode();
            if (displayMode != old) redrawLinkedTraces();
            OnPropertyChanged("PlotMode");
        }
        private int getDrawWidth() { return drawWidth; }
        private void setDrawWidth(int v) { drawWidth = Math.Max(1, v); redraw(); OnPropertyChanged("DrawWidth"); }
        private int getDrawWidthPointsLimit() { return drawWidthPointsLimit; }
        private void setDrawWidthPointsLimit(int v) { drawWidthPointsLimit = v; redraw(); }
        private FensavanDrawStyle getFensavanDrawStyle() { return toDrawStyle(drawStyle); }
        private void setFensavanDrawStyle(FensavanDrawStyle v) { drawStyle = (int)v; redraw(); OnPropertyChanged("DrawStyle"); }
        private Color getKeepColor() { return keepColor; }
        private void setKeepColor(Color v) { keepColor = v; redraw(); }
        private int getKeepWidth() { return keepWidth; }
        private void setKeepWidth(int v) { keepWidth = Math.Max(1, v); redraw(); }
        private FensavanDrawStyle getFensavanKeepStyle() { return toDrawStyle(keepStyle); }
        private void setFensavanKeepStyle(FensavanDrawStyle v) { keepStyle = (int)v; redraw(); }
        private FensavanDrawStyle getFensavanMarkerStyle() { return toDrawStyle(m_markerStyle); }
        private void setFensavanMarkerStyle(FensavanDrawStyle v) { setMarkerStyle((int)v); redraw(); }
        private FensavanDrawStyle getFensavanCursorMarkerStyle() { return toDrawStyle(m_cursorMarkerStyle); }
        private void setFensavanCursorMarkerStyle(FensavanDrawStyle v) { setCursorMarkerStyle((int)v); }
        private bool isColorFilled() { return colorFilled; }
        private void setColorFilled(bool v) { colorFilled = v; OnPropertyChanged("PlottedDotsFilled"); }
        /// <summary>
        /// Only the sign of plotFilled counts: 3 reads as 1 and -2 as -1.
        /// </summary>
        private FensavanBarLineFilledStyle getPlotColorFilled() { return (FensavanBarLineFilledStyle)Math.Sign(plotFilled); }
        private void setPlotColorFilled(FensavanBarLineFilledStyle v) { plotFilled = (int)v; OnPropertyChanged("PlottedLinesFilled"); }
        private bool isInvert() { return invert; }
        private void setInvert(bool v) { invert = v; rescale(); }
        private bool isWrapAround() { return wrapAround; }
        private void setWrapAround(bool v) { wrapAround = v; rescale(); }
        private bool isReuseScreen() { return reuseScreen; }
        private void setReuseScreen(bool v) { reuseScreen = v; }
        private bool isReuseText() { return textFlag; }
        private void setReuseText(bool v) { textFlag = v; Invalidate(); }
        private int getScreenDepth() { return screenDepth; }
        /// <summary>
        /// The screen depth is at least 1 and the text depth at least 0.
        /// </summary>
        private void setScreenDepth(int v) { screenDepth = Math.Max(1, v); }
        private int getTextDepth() { return textDepth; }
        private void setTextDepth(int v) { textDepth = Math.Max(0, v); }
        private FensavanTextLocation getFensavanTextLocation() { return (FensavanTextLocation)textLocation; }
        private void setFensavanTextLocation(FensavanTextLocation v) { textLocation = (int)v; Invalidate(); }
        private FensavanPinTextStyle getFensavanPinTextStyle() { return (FensavanPinTextStyle)pinTextStyle; }
        private void setFensavanPinTextStyle(FensavanPinTextStyle v) { pinTextStyle = (int)v; Invalidate(); }
        private int getPrintTextRotation() { return printTextRotation; }
        private void setPrintTextRotation(int v) { printTextRotation = v; Invalidate(); }

        /// <summary>
        /// FFT stores the fit style as an int. Undefined values read as NONE. A changed value
        /// clears the linked traces, and PropertyChanged is raised either way.
        /// </summary>
        private FensavanFitStyle getFensavanFitStyle() { return getFensavanFitStyle(FFT); }
        private FensavanFitStyle getFensavanFitStyle(int fit) { return Enum.IsDefined(typeof(FensavanFitStyle), fit) ? (FensavanFitStyle)fit : FensavanFitStyle.NONE; }
        private void setFensavanFitStyle(FensavanFitStyle v) { if ((int)v != FFT) { FFT = (int)v; redrawLinkedTraces(); } OnPropertyChanged("Fitting"); }

        private FensavanZoomModes getFensavanZoomMode() { return (FensavanZoomModes)zooming; }
        private void setFensavanZoomMode(FensavanZoomModes v)
        {
            // The old zoom is reset before the mode changes, so it is left under the mode it was
            // made in.
            if ((int)v == zooming) return;
            if (isZoomedFlag) resetZoom(true);
            zooming = (int)v;
            OnPropertyChanged("ZoomMode");
        }

        private AutoScaleMode getAutoScaleUpdate() { return autoScaleUpdate; }
        private void setAutoScaleUpdate(AutoScaleMode v)
        {
            autoScaleUpdate = v;
            // The peak memory restarts at double.MinValue for each new mode.
            last_peak = double.MinValue;
            // The context menu's check states follow the mode when the menu exists.
            if (cm != null)
            {
                cm.ScaleAlways = v == AutoScaleMode.always;
                cm.PeakHold.Checked = v == AutoScaleMode.peak_hold;
            }
            // Any mode but off scales at once. While autoTrend is on this calls AutoScale(false),
            // which does nothing.
            if (v != AutoScaleMode.off) AutoScale(!autoTrend);
            OnPropertyChanged("AutoScaleUpdate");
        }
        private bool getAutoTrend() { return autoTrend; }
        private void setAutoTrend(bool v)
        {
            if (v != autoTrend)
            {
                autoTrend = v;
                // Back from a trend, the link's next update sets up its own X axis again.
                if (!v && isTrendDisplay())
                {
                    // The Y log flag is kept: a time-log chart becomes LIN_LOG and a time-linear
                    // one LIN_LIN.
                    setFensavanGraphStyle(isLinearY() ? FensavanGraphStyle.LIN_LIN : FensavanGraphStyle.LIN_LOG);
                    // Both flags are cleared so the next link update sets the X range up again.
                    xScaleSetByUser = displaySettingsAcquired = false;
                }
                redrawLinkedTraces();
            }
            OnPropertyChanged("AutoTrendUpdate");
        }
        /// <summary>Clears the traces the links have drawn, so that each link's next update draws
        /// its trace anew with the chart's current plot mode, fit and trend settings. A setting
        /// switched while an update draws (AddPoints, persistence) belongs to that drawing.</summary>
        private void redrawLinkedTraces()
        {
            FensavanControl.FensavanLink[] lnks = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
            // Nothing is cleared without a link table, while the current thread holds updateLock
            // (an update is drawing), or when no link owns a display.
            if (lnks == null || System.Threading.Monitor.IsEntered(updateLock) || !lnks.Any(l => l.GetDisplayId() >= 0)) return;
            ClearScreen();
            foreach (FensavanControl.FensavanLink l in lnks)
            {
                // the trace's fit partner is cleared with it, not taken on by the slot's next trace
                if (l.GetDisplayId() >= 0) histo[l.GetDisplayId()].partnerIndex = -1;
                l.SetDisplayId(-1);
            }
        }
        private int getTrendDepth() { return TrendDepthInPoints; }
        private void setTrendDepth(int v) { TrendDepthInPoints = Math.Max(2, v); OnPropertyChanged("LinkTrendDepth"); }
        private double getTrendDepthHours() { return TrendDepthInSeconds / 3600.0; }

        /// <summary>The colours of the colour list (names or #RRGGBB), or null when empty.</summary>
        private Color[] parseColorList()
        {
            var cc = new ColorConverter();
            // Each entry goes through ColorConverter in invariant culture: "red, #0000FF,
            // nonsense" gives Red and Blue. An entry that throws becomes Color.Empty and is
            // filtered out.
            Color[] c = splitList(GetParseableColorList()).Select(s => { try { return (Color)cc.ConvertFromInvariantString(s); } catch (Exception) { return Color.Empty; } })
                .Where(x => !x.IsEmpty).ToArray();
            // Null rather than an empty array signals that no list applies.
            return c.Length > 0 ? c : null;
        }
        private ListItemEditorValue getColorListEditorValue() { return new ListItemEditorValue(GetParseableColorList(), GetCurrentColorListKey(), this, false); }
        private void setColorListEditorValue(ListItemEditorValue v)
        {
            if (v == null) return;
            // The text is stored under the current list key, parsed again, and the colour cycle
            // restarts at the first entry.
            SetParseableColorList(GetCurrentColorListKey(), v.Value);
            colorList = parseColorList();
            colorListIndex = 0;
            OnPropertyChanged("ForegroundColorList");
        }
        private ListItemEditorValue getDrawStyleEditorValue() { return new ListItemEditorValue(drawStyleList, null, this, true); }
        private void setDrawStyleEditorValue(ListItemEditorValue v) { if (v != null) setDrawStyleListString(v.Value); }
        internal string getDrawStyleListString() { return drawStyleList; }
        /// <summary>
        /// A new list restarts the style cycle.
        /// </summary>
        internal void setDrawStyleListString(string v) { drawStyleList = v ?? ""; drawStyleIndex = 0; OnPropertyChanged("DrawStyleList"); }
        /// <summary>The next style of the style list, in turn; the current style when the list is empty.</summary>
        private FensavanDrawStyle getNextDrawStyle()
        {
            string[] l = splitList(drawStyleList);
            if (l.Length == 0) return getFensavanDrawStyle();
            // The index is post-incremented and wrapped: with "PS_DASH,PS_DOT", calls give DASH,
            // DOT, DASH.
            string s = l[drawStyleIndex++ % l.Length];
            int n;
            // Numeric entries go through toDrawStyle, so undefined numbers give PS_SOLID. Names
            // are matched case-insensitively, with PS_SOLID as fallback.
            return int.TryParse(s, out n) ? toDrawStyle(n) : parseEnum(s, FensavanDrawStyle.PS_SOLID);
        }
        private string getLineFilledList() { return lineFilledList; }
        private void setLineFilledList(string v) { lineFilledList = v ?? ""; lineFilledIndex = 0; OnPropertyChanged("PlotFilledList"); }
        /// <summary>The next fill style of the fill list, in turn; the current fill when the list is empty.</summary>
        private FensavanBarLineFilledStyle getNextFensavanLineColorFilledStyle()
        {
            string[] l = splitList(lineFilledList);
            if (l.Length == 0) return getPlotColorFilled();
            string s = l[lineFilledIndex++ % l.Length];
            int n;
            // Numeric entries count by sign only: "-5" gives (FensavanBarLineFilledStyle)(-1) and
            // "4" gives 1. Unknown names give no_fill.
            return int.TryParse(s, out n) ? (FensavanBarLineFilledStyle)Math.Sign(n) : parseEnum(s, FensavanBarLineFilledStyle.no_fill);
        }
        #endregion

        #region leading edge
        private Color getLeadingEdgeColor() { return _LeadingEdgeColor; }
        private void setLeadingEdgeColor(Color v) { _LeadingEdgeColor = v; redraw(); }
        private int getLeadingEdgeGapSize() { return _LeadingEdgeGapSize; }
        private void setLeadingEdgeGapSize(int v) { _LeadingEdgeGapSize = v; redraw(); }
        private int getLeadingEdgeMotion() { return _LeadingEdgeMotion; }
        private void setLeadingEdgeMotion(int v) { _LeadingEdgeMotion = v; redraw(); }
        private bool getLeadingEdgeFixed() { return leadingEdgeFixed; }
        private void setLeadingEdgeFixed(bool v) { leadingEdgeFixed = v; redraw(); }
        private LeadingEdgeCursor getLeadingEdgeMode() { return (LeadingEdgeCursor)_LeadingEdgeMode; }
        private void setLeadingEdgeMode(LeadingEdgeCursor v) { _LeadingEdgeMode = (int)v; redraw(); }
        private int getLeadingEdgeWidth() { return _LeadingEdgeWidth; }
        /// <summary>
        /// The width has a floor of 1.
        /// </summary>
        private void setLeadingEdgeWidth(int v) { _LeadingEdgeWidth = Math.Max(1, v); redraw(); }
        private double getLeadingEdgeXExtent() { return _LeadingEdgeXExtent; }
        private void setLeadingEdgeXExtent(double v) { _LeadingEdgeXExtent = v; redraw(); }
        private double getLeadingEdgeYExtent() { return _LeadingEdgeYExtent; }
        private void setLeadingEdgeYExtent(double v) { _LeadingEdgeYExtent = v; redraw(); }
        private FensavanDrawStyle getFensavanLeadingEdgeStyle() { return toDrawStyle(_LeadingEdgeStyle); }
        private void setFensavanLeadingEdgeStyle(FensavanDrawStyle v) { _LeadingEdgeStyle = (int)v; redraw(); }
        #endregion

        /// <summary>
        /// The tooltip colour is set directly, with no repaint or notification.
        /// </summary>
        private void setFensavanToolTipForeColor(Color v) { fensavanToolTip.ForeColor = v; }
    }
}
