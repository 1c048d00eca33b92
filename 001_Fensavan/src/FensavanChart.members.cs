/*
 * Holds the chart's shared state and the operations the other part files call. The constructor
 * builds the slot array (empty until traces are drawn), three scales with default limits, two
 * axes, the frame, the hidden text list box, the mouse handlers and the context menu, then lays
 * the frame out. Drawing is kept consistent by passing rescaleFlag to prepareDraw: a full remap
 * after limits change, or keep_limits for a repaint on the current limits. Loops over histo stop
 * at the first null slot, so slots are treated as filled from 0 up. ClearScreen and RecallScreen
 * switch slots off and on, and AutoScale and the zoom methods move the scale limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fensavan.FensavanChartUtil;
using FensavanTransport;
using FensavanLink = FensavanControl.FensavanLink;

namespace Fensavan
{
    /// <summary>
    /// The chart's state: the fields the part files share, the constructor that creates the
    /// histograms, scales, frame and context menu, and the methods the parts call.
    /// </summary>
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
        #region constants and components
        internal const int DISPLAY_ON = 1;
        internal const int DISPLAY_OFF = 0;
        /// <summary>
        /// Upper bound on trace slots; n_display starts at this value and sizes histo.
        /// </summary>
        internal const int MAX_DISPLAY = 64;

        internal enum ScalePosition { horizontal, vertical, secondary }

        internal int n_display = MAX_DISPLAY;
        internal FensavanHisto[] histo;
        internal FensavanScale[] sca;
        internal FensavanAxis[] axis;
        internal FensavanText[] ptext = new FensavanText[0];
        internal int n_text;
        internal FensavanPersist[] persist = new FensavanPersist[FensavanConst.MAX_PERSIST];
        internal FensavanFrame aFrame = new FensavanFrame();
        internal FensavanChartContextMenu cm;
        internal TraceChart tc = new TraceChart();
        internal ListBox listTextBox = new ListBox();
        internal ToolTip fensavanToolTip = new ToolTip();
        /// <summary>
        /// redrawLinkedTraces tests whether the current thread holds this lock to avoid clearing
        /// traces in the middle of an update.
        /// </summary>
        internal readonly object updateLock = new object();
        internal Dictionary<FensavanLink, DisplaySettings> dspHash = new Dictionary<FensavanLink, DisplaySettings>();
        #endregion

        #region display state
        internal int displayMode, globalDisplayMode, enableDots, enableBarlineHisto, plotFilled;
        internal bool colorFilled;
        internal char plotSymbol = '*';
        internal double _XExtent = 1.0, _YExtent = 1.0;
        /// <summary>
        /// histIndex starts at -1.
        /// </summary>
        internal int loadXYindex, lastDisp, histIndex = -1, m_histstart, m_filled, m_keep, m_keepstart, m_numberkeep, m_lock;
        internal int isPrepareDraw, yzero, nElement, lastTagHisto;
        internal bool noInvalidate, drawTicks = true, textFlag, reuseScreen, isRefreshing, randomData, RandomInitialized;
        internal double[] g_rdata = new double[512];
        internal ScaleMode rescaleFlag = ScaleMode.full;
        internal int rescaleTextFlag;
        internal bool wrapAround;
        internal double wrapxmin, wrapxmax;
        internal int drawWidth = 1, drawStyle, drawWidthPointsLimit = 1000, keepWidth = 1, keepStyle, keepDepth = 5;
        internal int gridStyle = 2;
        internal Color keepColor = Color.Gray, foreColor = Color.Lime, backColor = Color.DarkSlateGray;
        internal SolidBrush backBrush = new SolidBrush(Color.DarkSlateGray);
        internal Pen stroke = new Pen(Color.White);
        internal bool invert, forceWidth, persistenceOn, useAbsoluteValues, textAntiAliasing, weightStatistics;
        internal bool appendLineIndexInTextMode, printTextLine;
        internal int textLocation, pinTextStyle, printTextRotation, xLabelRotation, textDepth = 16, screenDepth = 64;
        internal double xScaleFactor = 1.0, xShiftFactor, yScaleFactor = 1.0, yShiftFactor;
        internal bool NormalizeData, ScaleEnable, ReferenceEnable;
        internal double yMaxUnnormalized = 100, yMinUnnormalized = -100;
        internal int FFT;
        internal string drawStyleList = "", lineFilledList = "", yAxisList = "";
        internal Color[] colorList;
        internal int colorListIndex, colorIncrCounter, drawStyleIndex, lineFilledIndex;
        internal ColorIncrement fgColorIncrement;
        internal bool ignoreSuggestedDrawMode;
        #endregion

        #region frame, caption and scales
        internal int frameWidth = 1, frameLeftOffset = 40, frameRightOffset = 10, frameTopOffset = 15, frameBottomOffset = 25;
        internal bool frameBorderOn = true;
        internal int fLeft, fRight, fTop, fBottom, fLeftPixel, fRightPixel, fTopPixel, fBottomPixel, leftPixel, HistRectleftReference;
        internal int changeScaleWidth;
        internal Rectangle histRoundRect, titleRect, xRect, yRect, yAxisRect, tagRect, zoomRect, theRectangle;
        internal string caption;
        internal Font captionFont;
        internal bool captionChanged, captionSetAtDesignTime;
        internal int captionPosition = (int)FensavanCaptionPosition.center;
        internal Color gridColor = Color.DimGray, xTickLabelColor = Color.Empty, yTickLabelColor = Color.Empty, y2TickLabelColor = Color.Empty;
        internal int gridWidth = 1;
        internal string xUnits = "", yUnits = "", y2Units = "";
        internal string XLeftLabel = "", XRightLabel = "";
        internal bool XRightLabelSetByUser, xAxisLabelIsUnits = true, xScaleSetByUser, yScaleSetByUser;
        internal string[] ylab;
        internal int ylabON, ylabLength, yLabelStart, yLabelInterval, yLabelDisplayOffset;
        internal FensavanAxisLabelAnchor xLabelAnchor;
        internal int histogramPosition = 1;
        internal double xminInitialSetting, xmaxInitialSetting, yminInitialSetting, ymaxInitialSetting, yminRightInitialSetting, ymaxRightInitialSetting;
        #endregion

        #region zoom, mouse and cursor
        /// <summary>
        /// zooming is treated as flags: 0 turns rubber-band zoom off (onLButtonDown), and bit 4
        /// enables stepping back through buffered levels (doBufferedZoom).
        /// </summary>
        internal int zooming = (int)FensavanZoomModes.xy_axes, zoomIndex, zoomXmaxFlag;
        internal bool zoomFlag, isZoomedFlag, zoomBGImage;
        internal string bufferedZoomRatio = "Z0", xZoomRatio = "H1:1", yZoomRatio = "V1:1";
        /// <summary>
        /// Zoom buffers have lengthZoom + 1 rows, one per zoom level, and one column per scale (0
        /// X, 1 Y, 2 secondary Y).
        /// </summary>
        internal double[,] bufferedMin = new double[FensavanConst.lengthZoom + 1, 3], bufferedMax = new double[FensavanConst.lengthZoom + 1, 3];
        internal int[] bufferedXtimeFlag = new int[FensavanConst.lengthZoom + 1];
        internal Image[] bgPlotImageList = new Image[FensavanConst.lengthZoom + 2];
        internal Point mousepoint, mMovePoint, mStart, mEnd, mRightStart, mdashStart, mdashEnd;
        internal int mouseX, mouseY, mouseIndex = -1, mouseArea, leftButton, rightButton;
        internal MouseEventArgs mouseEvent;
        internal double[] mouseConvert = new double[3];
        internal bool movie, popupEnabled = true;
        // the context menu reads its own flag when "Chart properties" is clicked
        internal bool showChartPropertiesInMenu { get { return cm == null || cm.showChartProperties; } set { if (cm != null) cm.showChartProperties = value; } }
        internal FensavanAutoMouseMoveToolTip autoToolTipType;
        internal string startupToolTipText;              // the first ToolTipText set
        internal int cursorix, cursoriy, cursorwx, cursorwy, cursorStay, cursorMarkerFlag;
        internal double cursorXposition, cursorYposition, cursorXPercent, cursorYPercent;
        internal bool cursorLockedToCurrentScreenPosition, paintCursorMarker, showPointerMarker;
        internal int m_cursorMarkerMode, m_cursorMarkerStyle, m_cursorMarkerWidth = 1;
        internal double m_cursorMarkerXExtent, m_cursorMarkerYExtent;
        internal Color m_cursorMarkerColor = Color.Yellow, rev_cursorMarkerColor;
        internal Pen cursorMarkerStroke = new Pen(Color.Yellow), markerStroke;
        #endregion

        #region markers, tags, error window, leading edge
        internal int m_marker, m_markerMode, m_markerStyle, m_markerWidth = 1, saveMarkerWidth;
        internal double m_markerXExtent, m_markerYExtent;
        internal Color m_markerColor = Color.Red;
        internal bool markerKeepMaximum, m_tagging;
        internal Color m_tagColor = Color.Red, m_errorColor = Color.Red, TagBackColor = Color.Black;
        internal int m_tagWidth = 1;
        internal Color[] pTagColorArray;
        internal bool errWindowOn;
        internal double e_xmin, e_xmax, e_ymin, e_ymax;
        internal Color _LeadingEdgeColor = Color.White;
        internal int _LeadingEdgeGapSize, _LeadingEdgeMode, _LeadingEdgeMotion, _LeadingEdgeStyle, _LeadingEdgeWidth = 1;
        internal double _LeadingEdgeXExtent, _LeadingEdgeYExtent;
        internal bool leadingEdgeFixed;
        /// <summary>
        /// -1 has every bit set.
        /// </summary>
        internal int bitDisplayMask = -1;
        internal double ganttBitDisplayBase, ganttBitDisplayHeight = 1.0;
        #endregion

        #region background regions, averaging, reference and weight
        internal int nBackRegions;
        internal bool backgroundRegionFixed;
        internal int[] backkgroundRegionType = new int[FensavanConst.MAX_BACKGROUND_REGION];
        internal Rectangle[] backRegionRect = new Rectangle[FensavanConst.MAX_BACKGROUND_REGION];
        internal RectangleF[] backRegionUserRect = new RectangleF[FensavanConst.MAX_BACKGROUND_REGION];
        internal Color[] backRegionColor = new Color[FensavanConst.MAX_BACKGROUND_REGION];
        internal SolidBrush[] backRegionBrush = new SolidBrush[FensavanConst.MAX_BACKGROUND_REGION];
        internal Image[] backRegionImage = new Image[FensavanConst.MAX_BACKGROUND_REGION];
        internal int averagingDepth, averagingIndex, averagingLength, averagingMode, NumberAveragingData;
        internal double[][] averagingBuffer = new double[16][];
        internal double[] averageWeight = new double[16];
        internal double totalWeight;
        internal double[] yReferenceArray, yWindowArray;
        internal int yRASize, yRAdataSize, yWASize, yWAdataSize;
        #endregion

        #region legend
        internal List<LegendItem> lgdItems = new List<LegendItem>();
        internal string[] lgdItemList;
        internal bool showLegend, showLegendBox = true, lgdInFrame = true, needLegend;
        internal LegendLocation lgdLocation;
        internal Color lgdBackColor = Color.Black;
        internal SolidBrush lgdBrush = new SolidBrush(Color.Black);
        internal Pen lgdBorderPen = new Pen(Color.Gray);
        internal SizeF lgdElementSize;
        internal float lgdBoxSize, lgdLineSize = 20, lghHorzSplitSize;
        #endregion

        #region link updates, trends, trips
        internal AutoScaleMode autoScaleUpdate = AutoScaleMode.off;
        internal bool autoTrend, applyXshiftInGroupedHistograms, isReverseMca, namesReversed, useCommonChannelNames, updChannelNamesFixed;
        internal int TrendDepthInPoints = 1000, TrendDepthInSeconds = 3600;
        internal int dataPruningOffset, updDataPruningOffset, hUpdDisplay, bindRightIndex, mcaChannelNamesSkip, mcaChannelNamesTake;
        internal double last_peak = double.MinValue;
        internal string[] fensavanChartLabels, updChannels, updUnits, skipStrings = new string[0];
        internal double[] updValues, updXValues, updTimes;
        internal double[][] updValuesList;
        internal int[] updOffsets, updPlots;
        internal int[] didTrace = new int[] { -1, -1 };
        /// <summary>
        /// -1 means no reference trace is shown.
        /// </summary>
        internal int didReferenceTrace = -1;
        internal int exponent;
        internal double[] xTraceAxis;
        internal FensavanControl.FensavanTrace thisTraceData;
        internal bool[] yaxisBindToRHS = new bool[0];
        internal string yaxisBindToList;
        /// <summary>
        /// The trip thresholds start at the double extremes.
        /// </summary>
        internal double tripThresholdHigh = double.MaxValue, tripThresholdLow = double.MinValue;
        private Trip[] valTrips;
        internal string cmMoreOptionsList;
        internal int printScreenPosition;
        #endregion

        public FensavanChart() : base()
        {
            // All slots start null; the loops over histo stop at the first null.
            histo = new FensavanHisto[n_display];
            sca = new FensavanScale[] { new FensavanScale(this, 0), new FensavanScale(this, 1), new FensavanScale(this, 2) };
            // Defaults: X 0..100, Y and secondary Y -100..100.
            sca[0].setUserScale(0, 100);
            sca[1].setUserScale(-100, 100);
            sca[2].setUserScale(-100, 100);
            axis = new FensavanAxis[] { new FensavanAxis(this, 0), new FensavanAxis(this, 1) };
            aFrame.frameForeColor = Color.White;
            aFrame.framBrush = new SolidBrush(Color.White);
            aFrame.frameFont = new Font("Arial", 8f);
            // The frame keeps its own copy of histogramPosition, which setHistogramPosition also
            // updates.
            aFrame.histogramPosition = histogramPosition;
            base.BackColor = backColor;
            base.ForeColor = foreColor;
            this.DoubleBuffered = true;
            this.Size = new Size(300, 200);

            // The list box stays hidden until addItemsToListBox first adds lines.
            listTextBox.Visible = false;
            listTextBox.BackColor = backColor;
            listTextBox.ForeColor = foreColor;
            this.Controls.Add(listTextBox);

            MouseDown += FensavanMouseDown;
            MouseUp += FensavanMouseUp;
            MouseMove += FensavanMouseMove;
            MouseClick += FensavanMouseClick;
            MouseDoubleClick += FensavanMouseDoubleClick;
            MouseEnter += FensavanMouseEnter;
            MouseHover += FensavanMouseHover;
            MouseLeave += FensavanMouseLeave;
            fensavanToolTip.OwnerDraw = true;
            fensavanToolTip.Draw += fensavanTooltip_Draw;

            // The default updater and the late-initialization prolog are registered before
            // StartLateInitialization so both are in place when it runs.
            SetDefaultUpdater(new FensavanUserComponent.defaultUpdaterType(defaultUpdate));
            SetLateInitializerProlog(new FensavanUserComponent.lateInitializerPrologDelegate(initTransportInfo));
            StartLateInitialization();

            // The menu is created before scaleFrameDraw, whose layout runs last.
            cm = new FensavanChartContextMenu(this);
            this.ContextMenu = cm;
            scaleFrameDraw();
        }

        protected void OnPropertyChanged(string name)
        {
            // The event is raised only when there are subscribers.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #region methods the parts call
        /// <summary>Lays the frame out again and redraws everything.</summary>
        private void scaleFrameDraw()
        {
            scaleframe();
            // changeScaleWidth becomes 1 and the limits are kept, so this is a relayout and remap
            // on unchanged scales.
            changeScaleWidth = 1;
            rescaleFlag = ScaleMode.keep_limits;
            for (int i = 0; i < n_display; i++)
            {
                // The first null slot ends the loop; later slots are not visited.
                if (histo[i] == null) break;
                // As prepareDraw: nothing before the first drawn data, and a hidden slot (one a
                // refused Draw left unmade) only when it is the start slot.
                if (!aFrame.drawFlag || histo[i].displayON == 0 && i != m_histstart) continue;
                // The start slot sets the frame's x left/right reference before each slot is
                // mapped to the screen.
                if (i == m_histstart) aFrame.getOxleftright(histo[i], sca[0]);
                histo[i].mapScreen(-1);
            }
            prepareDraw();
            Invalidate();
        }

        /// <summary>Scales the axes to the drawn data: true = all axes now, false = keep the limits.</summary>
        public void AutoScale(bool enable)
        {
            // AutoScale(false) does nothing; only true scales every limit.
            if (enable) AutoScale(true, true, true, true);
        }

        /// <summary>Scales the whole x axis and the y limits named to the drawn data.</summary>
        public void AutoScale(bool xAxis, bool yMin, bool yMax)
        {
            // One flag covers both X limits.
            AutoScale(xAxis, xAxis, yMin, yMax);
        }

        /// <summary>Scales the limits named to the drawn data and raises FensavanAutoScaled.</summary>
        public void AutoScale(bool xMin, bool xMax, bool yMin, bool yMax)
        {
            // Without drawn data nothing is scaled and FensavanAutoScaled is not raised.
            if (!aFrame.drawFlag) return;
            // The passes cover scale 1 (Y) and scale 2 (secondary Y). Each visible trace counts
            // toward the axis it is bound to.
            for (int axisIndex = 1; axisIndex < 3; axisIndex++)
            {
                double lo = double.MaxValue, hi = double.MinValue, xlo = double.MaxValue, xhi = double.MinValue;
                for (int i = 0; i < n_display && histo[i] != null; i++)
                {
                    if (histo[i].displayON == 0 || histo[i].isHidden || (histo[i].bindSecondaryY ? 2 : 1) != axisIndex) continue;
                    double[] y = GetDrawnYData(i), x = GetDrawnXData(i);
                    for (int k = 0; y != null && k < y.Length; k++)
                    {
                        // NaN and infinite Y values are skipped.
                        if (double.IsNaN(y[k]) || double.IsInfinity(y[k])) continue;
                        lo = Math.Min(lo, y[k]); hi = Math.Max(hi, y[k]);
                    }
                    for (int k = 0; x != null && k < x.Length; k++)
                    {
                        xlo = Math.Min(xlo, x[k]); xhi = Math.Max(xhi, x[k]);
                    }
                }
                // An axis with no usable points keeps its limits.
                if (hi < lo) continue;
                // Flat data is widened by 5% or at least 1 on each side: all values 5 give 4..6,
                // and all values 100 give 95..105.
                if (hi - lo < FensavanConst.zero_check) { hi += Math.Max(Math.Abs(hi) * 0.05, 1); lo -= Math.Max(Math.Abs(lo) * 0.05, 1); }
                // On a log axis a low limit of 0 or below becomes hi / 1000: hi 50 gives lo 0.05.
                if (sca[axisIndex].logScale && lo <= 0) lo = hi / 1000.0;
                sca[axisIndex].setUserScale(yMin ? lo : sca[axisIndex].usermin, yMax ? hi : sca[axisIndex].usermax);
                // The X limits come only from traces on the primary Y axis, and only when they
                // span a range.
                if (axisIndex == 1 && xhi > xlo)
                    sca[0].setUserScale(xMin ? xlo : sca[0].usermin, xMax ? xhi : sca[0].usermax);
            }
            // New limits end any zoom. The full remap follows, then the event with -1 as its last
            // argument.
            isZoomedFlag = false;
            zoomIndex = 0;
            rescaleFlag = ScaleMode.full;
            prepareDraw();
            FensavanAutoScale(xMin, xMax, yMin, yMax, -1);
        }

        /// <summary>Shows the link's data again from its last result.</summary>
        private void Redraw(FensavanLink lnk)
        {
            // A null link is ignored.
            if (lnk != null) defaultUpdate(lnk);
        }

        /// <summary>Shows a display cleared by ClearScreen again.</summary>
        public void RecallScreen(int hDisplay)
        {
            // Out-of-range ids, null slots and slots without points are ignored.
            if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null || histo[hDisplay].npoints == 0) return;
            histo[hDisplay].displayON = DISPLAY_ON;
            aFrame.drawFlag = true;
            // The slot is switched back on and the chart repaints on the current limits.
            rescaleFlag = ScaleMode.keep_limits;
            prepareDraw();
        }

        /// <summary>Clears one display (or all for a negative id); depth 0 with all displays also drops persistence.</summary>
        public void ClearScreen(int hDisplay, int keepDepth)
        {
            bool usesTextBox = false;
            // Clearing holds histo's lock so slot flags and counters change together.
            lock (histo)
            {
                for (int i = 0; i < n_display && histo[i] != null; i++)
                {
                    if (hDisplay >= 0 && i != hDisplay) continue;
                    // Records whether any cleared slot is in dismode 7; clearTheScreen receives
                    // that flag.
                    usesTextBox |= histo[i].dismode == 7;
                    histo[i].displayON = DISPLAY_OFF;
                    // lockFlag is cleared, so a locked slot such as the reference trace is
                    // unlocked too.
                    histo[i].lockFlag = 0;
                }
                // When all displays were cleared, or every non-null slot is now off, counters and
                // drawFlag are reset and the trace data dropped.
                if (hDisplay < 0 || histo.Where(h => h != null).All(h => h.displayON == DISPLAY_OFF))
                {
                    loadXYindex = lastDisp = m_histstart = m_filled = m_keep = m_keepstart = m_numberkeep = 0;
                    aFrame.drawFlag = false;
                    ClearTraceData();
                }
            }
            // Persistence is cleared only for all displays with depth 0.
            if (hDisplay < 0 && keepDepth == 0) PersistClear(-1);
            // With a start slot present the screen is cleared through clearTheScreen (with the
            // text-box flag); otherwise the control is only invalidated.
            if (histo[m_histstart] != null) clearTheScreen(usesTextBox);
            else Invalidate();
        }

        private int pruneTrendDisplay(FensavanLink lnk)
        {
            // -1 is passed as the second argument.
            return pruneTrendDisplay(lnk, -1);
        }

        /// <summary>The link's output as a trace.</summary>
        private FensavanControl.FensavanTrace getDataAsTrace(FensavanLink lnk)
        {
            // t starts as thisTraceData and is passed by ref, so GetTraceData may fill or replace
            // it; the field itself is not reassigned here.
            FensavanControl.FensavanTrace t = thisTraceData;
            lnk.GetTraceData(ref t);
            return t;
        }

        internal void addItemsToListBox(string[] lines)
        {
            // Off the UI thread the call is re-posted with BeginInvoke and returns at once.
            if (listTextBox.InvokeRequired)
            {
                listTextBox.BeginInvoke(new addItemsToListBoxDelegate(addItemsToListBox), new object[] { lines });
                return;
            }
            listTextBox.Visible = true;
            // Empty lines are dropped.
            listTextBox.Items.AddRange(lines.Where(s => s.Length > 0).ToArray());
            // Only the newest screenDepth lines are kept: with 70 items and depth 64, the 6 oldest
            // are removed.
            if (listTextBox.Items.Count > screenDepth)
                for (int i = listTextBox.Items.Count - screenDepth; i > 0; i--) listTextBox.Items.RemoveAt(0);
            // Scrolls so the last line is shown.
            listTextBox.TopIndex = Math.Max(0, listTextBox.Items.Count - 1);
        }

        /// <summary>The colours of ForegroundColorList, or null.</summary>
        public Color[] GetColorList()
        {
            return colorList;
        }

        /// <summary>Returns to the initial scale and leaves any zoom.</summary>
        public void SetDefaultScale()
        {
            // The zoom is left and the scales are reset before the full remap.
            resetZoom(false);
            ResetScales();
            rescaleFlag = ScaleMode.full;
            prepareDraw();
        }

        /// <summary>Drops the reference trace.</summary>
        public void ClearCurrentReference()
        {
            if (didReferenceTrace >= 0) ClearScreen(didReferenceTrace, 0);
            didReferenceTrace = -1;
        }

        /// <summary>Shows a copy of the first displayed trace as reference.</summary>
        public void ShowCurrentDataAsReference()
        {
            ClearCurrentReference();
            // FirstOrDefault returns 0 when no slot matches, so the check below tests slot 0 again
            // before using it.
            int h = Enumerable.Range(0, n_display).FirstOrDefault(i => histo[i] != null && histo[i].displayON == DISPLAY_ON && i != didReferenceTrace);
            if (histo[h] == null || histo[h].displayON != DISPLAY_ON) return;
            double[] y = GetDrawnYData(h), x = GetDrawnXData(h);
            if (y == null || y.Length == 0) return;
            // The reference is drawn on the same Y axis as its source, in the reference colour. A
            // negative result means no slot was taken.
            didReferenceTrace = Draw(y, x, null, null, y.Length, y.Length, histo[h].bindSecondaryY, tc.ReferenceColor);
            // The reference slot is marked locked; ClearScreen clears this mark.
            if (didReferenceTrace >= 0) histo[didReferenceTrace].lockFlag = 1;
        }

        /// <summary>Steps back one zoom level (buffered zoom), or out of the zoom.</summary>
        private void doBufferedZoom(object sender)
        {
            if (!isZoomedFlag) return;
            // Stepping back needs buffered zoom (bit 4) and a level above 1. From level 1 or
            // without the bit, the zoom is reset.
            if ((zooming & 4) != 0 && zoomIndex > 1)
            {
                zoomIndex--;
                // Log axes store limits as log10 and are converted back: a stored 2 becomes 100.
                for (int i = 0; i < 3; i++)
                    sca[i].setDispscale(sca[i].logScale ? Math.Pow(10.0, bufferedMin[zoomIndex, i]) : bufferedMin[zoomIndex, i],
                                        sca[i].logScale ? Math.Pow(10.0, bufferedMax[zoomIndex, i]) : bufferedMax[zoomIndex, i]);
                zoomXmaxFlag = bufferedXtimeFlag[zoomIndex];
                bufferedZoomRatio = "Z" + zoomIndex;
                // The X scale is aligned to its grid, and the remap keeps these limits.
                sca[0].scaleToGrid();
                rescaleFlag = ScaleMode.keep_limits;
                rescaleTextFlag = FensavanConst.NEW_ZOOM_WINDOW;
                prepareDraw();
            }
            else
            {
                resetZoom(false);
                prepareDraw();
            }
            // The zoom event is raised after either branch.
            notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT);
        }

        /// <summary>Left button: starts the rubber band of a zoom.</summary>
        private void onLButtonDown(Point point, Point screenPoint)
        {
            // Zoom mode 0, or a press outside the plot rectangle, starts no rubber band.
            if (zooming == 0 || !aFrame.histRect.Contains(point)) return;
            // Control and screen coordinates are kept separately for the band's start and end.
            mStart = mEnd = point;
            mdashStart = mdashEnd = screenPoint;
            zoomRect = new Rectangle(point, Size.Empty);
            zoomFlag = true;
        }

        /// <summary>Right button: remembers where the context menu was asked for.</summary>
        private void onRButtonDown(Point point)
        {
            mRightStart = point;
        }

        /// <summary>Right button released: leaves the last zoom step (the menu opens by itself).</summary>
        private void onRButtonUp(object sender, Point point)
        {
            // Only a release over the zoom icon while zoomed resets the zoom.
            if (isZoomedFlag && aFrame.zoomIcon.Contains(point)) resetZoom(true);
        }

        /// <summary>Mouse move while the left button is down: the rubber band follows.</summary>
        private void onMouseMoveMovie(object sender, Point point)
        {
            // The band is normalised so any drag direction works: start (50,40) and pointer
            // (20,60) give x 20, y 40, width 30, height 20.
            zoomRect = new Rectangle(Math.Min(mStart.X, point.X), Math.Min(mStart.Y, point.Y), Math.Abs(point.X - mStart.X), Math.Abs(point.Y - mStart.Y));
        }
        #endregion
    }
}
