using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using Fensavan;
using Fensavan.FensavanChartUtil;
using FensavanControl;
using FensavanTransport;
using FensavanLink = FensavanControl.FensavanLink;
using System.Windows.Forms;
using System.Linq;

namespace Fensavan {
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged {
        #region Public Methods and Properties
        public void RescaleYAxis(int hDisplay, double[] yvalues, double scale, double shift) {
            if (hDisplay < 0 || hDisplay >= n_display)
                return;

            Color keepColr = histo[hDisplay].penColor;
            int keepMode = histo[hDisplay].displayModeSetting;
            histo[hDisplay].foreColor = ForegroundColor = keepColr;

            bool keepBindRight = histo[hDisplay].bindSecondaryY;
            var newXData = yvalues;
            var newYData = GetDrawnXData(hDisplay);
            ClearScreen(hDisplay);
            int nelem = newXData.Length;
            histo[hDisplay].yScale = scale;
            histo[hDisplay].yShift = shift;
            histo[hDisplay].bindSecondaryY = keepBindRight;
            histo[hDisplay].displayModeSetting = keepMode;
            histo[hDisplay].setHisto(newXData, newYData, null, null, nelem, TrendDepthInPoints,
                keepColr, histo[hDisplay].keepColor);
            updateScreen(hDisplay, false, newXData, nelem, 0, newYData);
            histo[hDisplay].yScaleModified = true;
        }

        private void setTrendDepthHours(double depth) {
            // depth arrives in hours and is converted to seconds before comparison, so 0.5 becomes
            // 1800; the fractional-second part is dropped when stored.
            depth *= 3600;
            if (TrendDepthInSeconds == depth)
                return;
            TrendDepthInSeconds = (int)depth;
            // The new depth is always stored, but redrawing is skipped in the designer, while
            // suspended, or when auto-trending is off.
            if (IsDesignMode() || IsSuspended())
                return;
            if (!autoTrend)
                return;
            FensavanLink[] fensavanLinkTable = FensavanLink.GetFensavanLinkTable(this);
            if (fensavanLinkTable == null || fensavanLinkTable.Length == 0)
                return;
            foreach (FensavanLink fensavanLink in fensavanLinkTable) {
                this.Redraw(fensavanLink);
            }
        }

        /// <summary>
        /// Compacts the trend in place and returns the new point count; buf and tsbuf are parallel
        /// arrays and are overwritten from index 0.
        /// </summary>
        private int pruneTrendBuffers(double[] buf, double[] tsbuf, int length, double start,
            double range) {
            double spacing = getTrendSpacing(true);
            double prevTime, prevValue;
            // i is the read index and j the write index; j starts at 1 because slot 0 receives the
            // first point in the time span.
            int i = 0, j = 1;

            // end of circular trend buffer may have indeterminant values
            if (length >= tsbuf.Length)
                length = tsbuf.Length;

            // skip points prior to start time for plotting
            if (start > 0) {
                // Leaves i at the first sample at or after start; if none qualifies, i equals
                // length.
                for (i = 0; i < length && tsbuf[i] < start; i++) ;
            }

            // every sample is older than start: nothing is left to plot
            if (i >= length)
                return 0;

            // save first value in the current time span
            prevTime = tsbuf[0] = tsbuf[i];
            prevValue = buf[0] = buf[i];
            // Only 20% of the display range is used as the jump threshold; with a range of 50, a
            // change larger than 10 is kept even inside the spacing window.
            range *= 0.20;
            i++;   // we already saved first trend point
            
            // Stops one short so the final sample is always copied unchanged by the tail loop
            // below.
            for (; i < length - 1; i++) {
                // prune the trend display if new sample lies within spacing window
                if (tsbuf[i] < (tsbuf[j - 1] + spacing)) {
                    // but if range is set with the current values is within 20% of the new value, we must keep it
                    if (range > 0 && Math.Abs(buf[i] - prevValue) > range) {
                        // Before a large jump, the last skipped point is written out, so the trace
                        // shows the level it held before the step.
                        tsbuf[j] = prevTime;
                        buf[j] = prevValue;
                        j++;
                    } else {
                        // Remember the skipped sample so it can be restored if a later jump needs
                        // it.
                        prevTime = tsbuf[i];
                        prevValue = buf[i];
                        continue;
                    }
                }
                prevTime = tsbuf[j] = tsbuf[i];
                prevValue = buf[j] = buf[i];
                j++;
            }

            // Copies the remaining sample, normally just the last one, so the newest point is
            // never thinned.
            for (; i < length; i++) {
                tsbuf[j] = tsbuf[i];
                buf[j] = buf[i];
                j++;
            }
            return j;
        }
        
        /// <summary>
        /// Only max and min choose the number format; the strings that are measured are built from
        /// YMax and YMin.
        /// </summary>
        private int getTickStringLength(double max, double min) {
            string fmt = "{0:###.#####}";
            // Switches to exponent notation for large magnitudes or tiny positive values, where
            // the fixed pattern would give very long or empty strings.
            if (max > 99999 || min < -99999)
                fmt = "{0:0e+0}";
            if (max > 0 && max < 0.00001)
                fmt = "{0:0e+0}";
            if (min > 0 && min < 0.00001)
                fmt = "{0:0e+0}";
            string maxstr = string.Format(fmt, YMax);
            string minstr = string.Format(fmt, YMin);
            return Math.Max(maxstr.Length, minstr.Length);
        }

        private void applyYAxisDisplaySettings(DisplaySettings dsp) {
            if (dsp == null)
                return;
            // set label for Y axis -- an be user-suppiled if necessary
            String frameCaption = FrameCaption;
            // Once captionSetAtDesignTime is set, later calls keep replacing the caption with the
            // device description.
            if (frameCaption == null || frameCaption.Length == 0 || captionSetAtDesignTime) {
                captionSetAtDesignTime = true;
                frameCaption = dsp.GetDescription();
                if (!LinkGrouped && LinkDevice.Length > 0)
                    frameCaption += " (" + LinkDevice + ")";
                setCaption(frameCaption);
            }

            // configure Y axis using "cooked" range contained in link properties file
            try {
                // User-set Y scales are kept; only the left offset is still widened to fit the
                // tick labels.
                if (!yScaleSetByUser) {
                    YMax = dsp.GetYMaximum();
                    YMin = dsp.GetYMinimum();
                }
                int sl = getTickStringLength(YMax, YMin);
                // For tick labels longer than 4 characters, the left margin grows by 5 pixels per
                // character, but only if it is still at 10 or less.
                if (sl > 4 && FrameLeftOffset <= 10)
                    FrameLeftOffset = sl * 5;
            }
            catch (Exception) {
            }

            // The binding test also advances bindRightIndex, so calling it once per applied link
            // keeps the per-trace RHS list in step.
            if (getBindToSecondaryYAxis(dsp)) {
                if (SecondaryYAxisLabel.Length == 0) {
                    y2Units = dsp.GetYUnits();
                    setSecondaryYAxisLabel(y2Units);
                }
            } else if (this.YAxisLabel.Length == 0) {
                yUnits = dsp.GetYUnits();
                setYAxisLabel(yUnits);
            }

        }

        private void applyXAxisDisplaySettings(DisplaySettings dsp, ref string[] labels) {
            if (dsp == null)
                return;
            // configure X axis using "cooked" range contained in link properties file
            // (setting XMin marks the scale as set by the user, so the flag is read before it)
            bool xSetByUser = xScaleSetByUser;
            if (!xSetByUser)
                XMin = dsp.GetXMinimum();
            double maxVal = dsp.GetXMaximum();
            int mcap = getAutoLinkCapacity();
            // A positive auto-link capacity smaller than the advertised X maximum caps the axis,
            // and the cap is flagged for later use.
            if (mcap > 0 && mcap < maxVal) {
                maxVal = mcap;
                applyAutoLinkCapacity = true;
            }

            if (!xSetByUser)
                XMax = maxVal;
            if (sca[0].AxisLabel == null || sca[0].AxisLabel.Length == 0) {
                xUnits = dsp.GetXUnits();
                setXAxisLabel(xUnits);
                xAxisLabelIsUnits = true;
            }

            if (dsp.GetXScale() != 1)
                XScale = dsp.GetXScale();
            if (dsp.GetXShift() != 0)
                XShift = dsp.GetXShift();
            // Bit 16 in the array type selects histogram handling; otherwise the trend modes are
            // used.
            if ((dsp.GetArrayType() & 16) == 16) {
                if (!isAllowedHistogramDisplayMode(getDisplayMode()))
                    setDisplayMode(2);
                // Bin labels are fetched only when the caller supplied none; the address is split
                // as device/subsystem, and a wildcard third part is appended to the subsystem.
                if ((labels == null || labels.Length == 0) && this.LinkAddress != null) {
                    string[] parts = this.LinkAddress.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1) {
                        string l_dev = parts[0];
                        string l_subsys = parts[1];
                        if (parts.Length > 2 && parts[2].Contains(@"*"))
                            l_subsys += @"/" + parts[2];
                        labels = FensavanLink.GetDeviceList(
                            this.LinkProtocol,
                            l_dev,
                            this.LinkSubSystem,
                            l_subsys,
                            this.LinkProperty);
                    }
                }
            } else {
                // A range of exactly 1 to 1 means a single value, so display mode 7 is chosen and
                // the rest of the trend setup is skipped.
                if ((int)dsp.GetXMaximum() == 1 && (int)dsp.GetXMinimum() == 1) {
                    setDisplayMode(7);
                    return;
                }
                FensavanBarLineFilledStyle style = getNextFensavanLineColorFilledStyle();
                if (!isAllowedTrendChartDisplayMode(getDisplayMode()))
                    setDisplayMode(0);
            }
        }

        /// <summary>
        /// A stored value of zero counts as never captured, so an axis whose initial limit really
        /// was 0 is not restored.
        /// </summary>
        public void ResetScales() {
            if (ymaxInitialSetting != 0)
                YMax = ymaxInitialSetting;
            if (yminInitialSetting != 0)
                YMin = yminInitialSetting;
            if (xmaxInitialSetting != 0)
                XMax = xmaxInitialSetting;
            if (xminInitialSetting != 0)
                XMin = xminInitialSetting;
            if (ymaxRightInitialSetting != 0)
                SecondaryYMax = ymaxRightInitialSetting;
            if (yminRightInitialSetting != 0)
                SecondaryYMin = yminRightInitialSetting;
        }

        private void initTransportInfo() {
            if (!IsDesignMode()) {
                DisplaySettings dsp = null;
                // Without any auto link or trend option, the current designer scales become the
                // reset values and no settings are fetched.
                if (!(AutoLinkAttach || AutoLinkUpdate || AutoTrendUpdate)) {
                    this.displaySettingsAcquired = true;
                    ymaxInitialSetting = YMax;
                    yminInitialSetting = YMin;
                    xmaxInitialSetting = XMax;
                    xminInitialSetting = XMin;
                    ymaxRightInitialSetting = SecondaryYMax;
                    yminRightInitialSetting = SecondaryYMin;
                    return;
                }

                needLegend = showLegend && lgdItems.Count == 0;
                if (!getLinkGrouped()) {
                    dsp = acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref fensavanChartLabels, false);
                    // Stale or missing settings leave the initial-scale snapshot at the end
                    // untouched.
                    if (dsp == null || dsp.SettingsStale())
                        return;
                    FensavanLink alink = FensavanLink.GetFensavanLink(this);
                    if (alink != null && !dspHash.ContainsKey(alink))
                        dspHash.Add(alink, dsp);

                    displaySettingsAcquired = true;
                    applyYAxisDisplaySettings(dsp);
                    if (!AutoTrendUpdate)
                        applyXAxisDisplaySettings(dsp, ref fensavanChartLabels);
                } else {
                    FensavanLink[] alnks = FensavanLink.GetFensavanLinkTable(this);
                    if (alnks == null || alnks.Length == 0)
                        return;
                    // The array is reallocated only when too short; a longer existing array keeps
                    // its extra entries.
                    if (updUnits == null || updUnits.Length < alnks.Length) {
                        if (alnks.Length != 0)
                            updUnits = new string[alnks.Length];
                    }
                    bool dup;
                    for (int i = 0; i < alnks.Length; i++) {
                        // notice that this is an artifact of FensavanChart rendundancy -- duplicate traces from different
                        // devices are not allowed; hence we need only inspect the monitor property of this trace
                        dup = true;
                        // A link with the same property as the one before it reuses that link's dsp
                        // instead of issuing a new request.
                        if (i == 0 || !alnks[i].GetProperty().Equals(alnks[i - 1].GetProperty(), StringComparison.CurrentCultureIgnoreCase))
                            dup = false;

                        if (!dup) {
                            dsp = acquireAndApplyDisplaySettings(alnks[i].GetAddress(), alnks[i].GetProperty(),
                                ref fensavanChartLabels, true);
                        }

                        if (dsp != null) {
                            if (!dspHash.ContainsKey(alnks[i]))
                                dspHash.Add(alnks[i], dsp);

                            if (updUnits != null) {
                                updUnits[i] = dsp.GetYUnits();
                                // A unit string of "none" becomes blank so no unit text is shown.
                                if (updUnits[i].Equals("none", StringComparison.CurrentCultureIgnoreCase))
                                    updUnits[i] = "";
                            }

                            // Axis settings come from the first link, or from the first link whose
                            // settings arrive if earlier ones failed.
                            if (i <= 0 || !displaySettingsAcquired) {
                                applyYAxisDisplaySettings(dsp);
                                if (!AutoTrendUpdate)
                                    applyXAxisDisplaySettings(dsp, ref fensavanChartLabels);

                                displaySettingsAcquired = true;
                            }
                        }
                    }
                    // Reset after the group so that later binding lookups start again from the
                    // first trace.
                    bindRightIndex = 0;
                }
            }
            // These snapshots are what ResetScales restores.
            ymaxInitialSetting = YMax;
            yminInitialSetting = YMin;
            xmaxInitialSetting = XMax;
            xminInitialSetting = XMin;
            ymaxRightInitialSetting = SecondaryYMax;
            yminRightInitialSetting = SecondaryYMin;
        }

        public void SelectPlot(int hDisplay, bool selected) {
            if (hDisplay < 0 || hDisplay >= n_display)
                return;

            int cw = DrawWidth;
            // A selected plot is drawn at double the normal width and reverts when deselected.
            if (selected)
                cw *= 2;
            histo[hDisplay].setCurveWidth(cw);
            histo[hDisplay].applyStrokeChange();
            repaintHisto();
        }

        private Color getColorIncrement(Color c) {
            int pr, pg, pb;

            switch (fgColorIncrement) {
                case ColorIncrement.none: return c;
                case ColorIncrement.lighter: return ControlPaint.Light(c, 33);
                case ColorIncrement.darker: return ControlPaint.Dark(c, 33);
                default:
                    pr = c.R;
                    pg = c.G;
                    pb = c.B;
                    // Rotating R→G→B→R gives three distinct hues before the sequence repeats;
                    // after the third call every result is also darkened by 50.
                    int tmp = pr;   // rotates the color components
                    pr = pg;
                    pg = pb;
                    pb = tmp;
                    var clr = Color.FromArgb(pr, pg, pb);
                    // colorIncrCounter is never reset here, so every call from the fourth on
                    // returns darkened colours.
                    if (colorIncrCounter++ < 3)
                        return clr;
                    else
                        return ControlPaint.Dark(clr, 50);
            } // switch (fgColorIncrement)
        }

        private ColorIncrement GetForegroundColorAutoIncrement() {
            return fgColorIncrement;
        }

        private void SetForegroundColorAutoIncrement(ColorIncrement value) {
            fgColorIncrement = value;
        }

        /// <summary>
        /// This function resets the index to the locally maintained color list, which is necessary to
        /// avoid taking the ones in perpetual sequence -- this method is called from repaintHisto()
        /// </summary>
        public void ResetColorListIndex() {
            this.colorListIndex = 0;
        }

        private Color getDrawColor() {
            Color drawColor = this.ForegroundColor;
            Color[] colors = GetColorList();
            if (colors != null) {
                // The list index wraps around, so colour n+1 repeats colour 1 until
                // ResetColorListIndex is called.
                drawColor = colors[this.colorListIndex];
                this.colorListIndex = (this.colorListIndex + 1) % colors.Length;
            } else if (fgColorIncrement != ColorIncrement.none) {
                drawColor = getColorIncrement(this.ForegroundColor);
            }
            return drawColor;
        }

        public void ResetBindSecondaryAxisIndex() {
            bindRightIndex = 0;
            SecondaryYAxis = false;
        }

        internal void checkBindRightScales() {
            if (!SecondaryYAxis)
                return;
            DisplaySettings dsp = null;
            foreach (FensavanLink alink in FensavanLink.GetFensavanLinkTable(this)) {
                dspHash.TryGetValue(alink, out dsp);
                if (dsp != null) {
                    double dmax = dsp.GetYMaximum();
                    double dmin = dsp.GetYMinimum();
                    // Only positive ranges can be logged; a span of more than 5 decades, for
                    // example 1e-3 to 1e4, switches the secondary axis to a log scale.
                    if (dmin > 0 && dmax > 0) {
                        int expmax = dmax > 0 ? (int)Math.Log10(dmax) : 0;
                        int expmin = dmin > 0 ? (int)Math.Log10(dmin) : 0;
                        if (expmax - expmin > 5) {
                            SecondaryYLogScale = true;
                            SecondaryYMax = dmax;
                            SecondaryYMin = dmin;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each call that returns from the list consumes one entry of yaxisBindToRHS, so calls must
        /// follow trace order.
        /// </summary>
        private bool getBindToSecondaryYAxis(DisplaySettings dsp) {
            // if NormalizeData == true, then we normalize to default y-range before drawing
            if (NormalizeData && dsp != null) {
                double dmax = dsp.GetYMaximum();
                double dmin = dsp.GetYMinimum();
                if (dmin > 0 && dmax > 0) {
                    int expmax = dmax > 0 ? (int)Math.Log10(dmax) : 0;
                    int expmin = dmin > 0 ? (int)Math.Log10(dmin) : 0;
                    if (expmax - expmin > 5) {
                        if (!SecondaryYAxis) {
                            SecondaryYAxis = true;
                            SecondaryYLogScale = true;
                            SecondaryYMax = dmax;
                            SecondaryYMin = dmin;
                        }
                        // Log-scaled traces also consume a slot so that later list-based bindings
                        // stay aligned.
                        bindRightIndex++;
                        return true;
                    }
                }
            }
            if (!SecondaryYAxis) {
                if (yaxisBindToRHS.Where(x => x == true).ToArray().Length != 0)
                    SecondaryYAxis = true;
            }
            if (!SecondaryYAxis)
                return false;
            if (yaxisBindToList == null)
                return false;
            if (bindRightIndex >= yaxisBindToRHS.Length)
                return false;
            // Past the end of the RHS list, traces fall back to the left axis.
            return yaxisBindToRHS[bindRightIndex++];
        }

        public bool IsBindToSecondaryYAxis(int hDisplay) {
            return getBindToSecondaryYAxis(hDisplay);
        }

        private bool getBindToSecondaryYAxis(int hDisplay) {
            if (hDisplay < 0 || hDisplay >= n_display)
                return false;
            return histo[hDisplay].bindSecondaryY;
        }

        /// <summary>
        /// This is called by FensavanTrendForm.InitializeComponent at startup, and is called periodically after
        /// this trace is started.  Note the user may specify a start time, or may request a device attached
        /// to the link, in which case we request TrendDepthInSeconds worth of samples ending at the current time.
        /// </summary>
        /// <param name="Flags">history request flags, also selecting the current output value appended last</param>
        /// <returns>array of x-y (time-value) pairs of trend histories</returns>
        public double[][] GetTrendPoints(int Flags) {
            // Times are UTC seconds; tp[0] holds values and tp[1] holds timestamps.
            double stopTime = FensavanUserComponent.getUtcNow();
            int numPoints = TrendDepthInPoints;
            double[][] tp = new double[2][];
            tp[0] = new double[numPoints];
            tp[1] = new double[numPoints];
            double startTime = stopTime - TrendDepthInSeconds;
            FensavanLink alnk = GetAttachedLink();
            if (alnk == null)
                return null;
            if (alnk.GetHistoryPoints(tp, ref numPoints, startTime, stopTime, Flags, 1000) == 0) {
                // When the history has spare room and the link is live, the current output value
                // is appended at stopTime so the trace reaches the present.
                if (numPoints < TrendDepthInPoints && alnk.IsAttached()) {
                    int yIndex = 0;
                    double[] dp = alnk.GetOutputYAxis();
                    // Flags also selects which output element is used; an out-of-range value falls
                    // back to element 0.
                    if (Flags >= 0 && Flags < dp.Length)
                        yIndex = Flags;
                    tp[0][numPoints] = dp[yIndex];
                    tp[1][numPoints] = stopTime;
                    numPoints++;
                }
            }
            // The arrays are trimmed to the points actually returned, so callers can use Length
            // directly.
            Array.Resize<double>(ref tp[0], numPoints);
            Array.Resize<double>(ref tp[1], numPoints);
            return tp;

        }

        private double getTrendSpacing(bool applyMinimum) {
            // This is integer division, so 3600 s over 1000 points gives 3, not 3.6.
            double spacing = TrendDepthInSeconds / TrendDepthInPoints;
            if (applyMinimum && TrendDepthInPoints > 100) {
                // Above 100 points, the minimum spacing is 5% of the point count; for 2000 points
                // it is 100 seconds.
                double min_spacing = 5d * TrendDepthInPoints / 100d;
                if (spacing < min_spacing)
                    spacing = min_spacing;
            }
            return spacing;
        }

        double getYDisplayRange(int hDisplay) {
            double yDispRange = histo[hDisplay].bindSecondaryY ? SecondaryYMax - SecondaryYMin : YMax - YMin;
            if (histo[hDisplay].yScaleModified)
                yDispRange /= histo[hDisplay].yScale;
            return yDispRange;
        }

        public void PruneTrendDisplay(int hDisplay, double start) {
            double spacing = getTrendSpacing(true);
            // Thinning starts only when the buffer is nearly full, within one spacing worth of
            // points.
            if (GetNumberDrawnData(hDisplay) >= TrendDepthInPoints - spacing) {
                bool keepPruning = TrendDepthInSeconds > TrendDepthInPoints;
                var tp = new double[TrendDepthInPoints];
                var tstamps = new double[TrendDepthInPoints];
                int length = GetDrawnData(tp, tstamps, TrendDepthInPoints, 0, hDisplay);
                if (length <= 0)
                    return;
                if (!keepPruning && tstamps[0] > start + spacing)
                    keepPruning = true;
                if (keepPruning) {
                    int newLength = pruneTrendBuffers(tp, tstamps, length, start, getYDisplayRange(hDisplay));
                    // If thinning with the jump rule removes at most one point, it is repeated
                    // without that rule so the buffer really shrinks.
                    if (newLength >= length - 1) {
                        // tp and tstamps were already compacted by the first pass, so this second
                        // pass works on that result, not on the original samples.
                        newLength = pruneTrendBuffers(tp, tstamps, length, start, 0);
                    }
                    if (newLength > 0) {
                        // Zero values are pushed first to fill the leading slots, then the thinned
                        // data fills the tail, so the buffer holds exactly TrendDepthInPoints
                        // entries.
                        int newStart = TrendDepthInPoints - newLength;
                        var pushVal = new double[newStart];
                        pushVal.Initialize();
                        AppendScreen(pushVal, hDisplay, newStart, 0, pushVal);
                        AppendScreen(tp, hDisplay, newLength, newStart, tstamps);
                    }
                }
            }
        }

        private bool isAllowedHistogramDisplayMode(int mode) {
            if (ignoreSuggestedDrawMode)
                return true;
            switch (mode) {
                case 2:
                case 10:
                case 4:
                case 11:
                    return true;
                default:
                    return false;
            }
        }

        private bool isAllowedTrendChartDisplayMode(int mode) {
            if (ignoreSuggestedDrawMode)
                return true;
            switch (mode) {
                case 1:
                case 9:
                case 0:
                case 14:
                case 8:
                    return true;
                default:
                    return false;
            }
        }

        private void rmvZeroTimes(double[][] hdata) {
            if (hdata == null || hdata[0] == null || hdata[1] == null)
                return;
            int length = hdata[1].Length;
            for (int i = 0; i < length; i++) {
                // Timestamps below 1000 count as invalid; each one is removed by shifting the pairs
                // after it down and shortening the length.
                if (hdata[1][i] < 1000) {
                    if (i < length - 1) {
                        Array.Copy(hdata[0], i + 1, hdata[0], i, length - i - 1);
                        Array.Copy(hdata[1], i + 1, hdata[1], i, length - i - 1);
                    }
                    // Index i is checked again because a new pair has moved into it.
                    i--;
                    length--;
                }
            }
            if (length < hdata[1].Length) {
                Array.Resize<double>(ref hdata[0], length);
                Array.Resize<double>(ref hdata[1], length);
            }
        }

        /// <summary>
        /// This method sets up the trends in FensavanChart.  It is called from FensavanTrendForm.InitializeComponents(), where
        /// it is assigned whatever trend history was serviced initially.
        /// </summary>
        /// <param name="StartTime">The earliest time (inclusive) of half-open interval sample set desired</param>
        /// <param name="StopTime">The last time (inclusive) of half-open interval sample set desired</param>
        /// <returns>Display Id of plot, as an index into the array of displayed traces in the chart</returns>
        public int DrawTrend(double StartTime, double StopTime, int NumberPoints) {
            return DrawTrend(StartTime, StopTime, NumberPoints, false);
        }
        public int DrawTrend(double StartTime, double StopTime) {
            return DrawTrend(StartTime, StopTime, 0, false);
        }
        public int DrawTrend(double StartTime, double StopTime, int NumberPoints,
            bool BindRight) {
            if (!isAllowedTrendChartDisplayMode(getDisplayMode()))
                setDisplayMode(0);

            FensavanLink thisLink = null;
            if (this.Parent is FensavanTrendViewUtil.FensavanTrendForm) {
                thisLink = ((FensavanTrendViewUtil.FensavanTrendForm)this.Parent).trendLink;
            }
            if (thisLink == null) {
                thisLink = GetAttachedLink();
            }

            string[] trLabels = null;
            DisplaySettings dsp = acquireAndApplyDisplaySettings(thisLink.GetAddress(), thisLink.GetProperty(), ref trLabels, true);
            if (dsp != null && !dspHash.ContainsKey(thisLink))
                dspHash.Add(thisLink, dsp);

            if (getFensavanGraphStyle() != FensavanGraphStyle.TIME_LOG)
                setFensavanGraphStyle(FensavanGraphStyle.TIME_LIN);

            double[][] tp = new double[2][];
            // A count of 0 or 1 selects the default trend depth.
            if (NumberPoints <= 1)
                NumberPoints = TrendDepthInPoints;
            int numPoints = NumberPoints;
            tp[0] = new double[numPoints];
            tp[1] = new double[numPoints];
            if (StopTime == 0) {
                StopTime = FensavanUserComponent.getUtcNow();
                setLeftTimeLabel(false);
            }
            // A missing start time means a window of the last 24 hours.
            if (StartTime == 0)
                StartTime = StopTime - 86400;   // specify one day trace

            XMax = StopTime;
            XMin = StartTime;
            ForegroundColor = getDrawColor();
            int did = -1;
            if (thisLink.GetHistoryPoints(tp, ref numPoints, StartTime, StopTime, 0, 1000) == 0) {
                if (!BindRight)
                    BindRight = getBindToSecondaryYAxis(dsp);
                did = Draw(tp[0], tp[1], numPoints, NumberPoints, BindRight);
                thisLink.SetDisplayId(did);

                // set contents of update values list if caller has set it up 
                int i = Array.FindIndex(histo.Where(x => x != null && x.displayON == 1).ToArray(),
                    x => x.thisIndex == did);
                // A result of -1 is not rejected here, so indexing updValuesList with it would
                // throw.
                if (updValuesList == null || i >= updValuesList.Length)
                    return did;
                updValuesList[i] = GetDrawnYData(did);
                updOffsets[i] = dataPruningOffset;
                if (this.getNumberPlots() == 1)
                    updTimes = GetDrawnXData(did);
            }
            return did;
        }

        /// <summary>
        /// This method sets up (updates) the trends in FensavanChart.  It is called from FensavanTrendForm.InitializeComponents(), where
        /// it is assigned whatever trend history was serviced initially.
        /// </summary>
        /// <param name="StartTime">The earliest time (inclusive) of half-open interval sample set desired</param>
        /// <param name="StopTime">The last time (inclusive) of half-open interval sample set desired</param>
        /// <returns>Display Id of plot, as an index into the array of displayed traces in the chart</returns>
        public int ReDrawTrend(double StartTime, double StopTime, int NumberPoints,
            bool BindRight) {

            FensavanLink thisLink = null;
            if (this.Parent is FensavanTrendViewUtil.FensavanTrendForm) {
                thisLink = ((FensavanTrendViewUtil.FensavanTrendForm)this.Parent).trendLink;
            }
            if (thisLink == null) {
                thisLink = GetAttachedLink();
            }

            double[][] tp = new double[2][];
            if (NumberPoints <= 1)
                NumberPoints = TrendDepthInPoints;
            int numPoints = NumberPoints;
            tp[0] = new double[numPoints];
            tp[1] = new double[numPoints];
            if (StopTime == 0) {
                StopTime = FensavanUserComponent.getUtcNow();
                setLeftTimeLabel(false);
            }
            if (StartTime == 0)
                StartTime = StopTime - 86400;   // specify one day trace

            int did = -1;
            if (thisLink.GetHistoryPoints(tp, ref numPoints, StartTime, StopTime, 0, 1000) == 0) {
                did = thisLink.GetDisplayId();
                RefreshScreen(tp[0], did, tp[1]);

                // set contents of update values list if caller has set it up (in FensavanForm order comes first)
                int i = Array.FindIndex(histo.Where(x => x != null && x.displayON == 1).ToArray(),
                    x => x.thisIndex == did);
                // Unlike DrawTrend, -1 is guarded against here.
                if (updValuesList == null || i < 0 || i >= updValuesList.Length)
                    return did;
                updValuesList[i] = GetDrawnYData(did);
                updOffsets[i] = dataPruningOffset;
                if (this.getNumberPlots() == 1)
                    updTimes = GetDrawnXData(did);
            }
            return did;
        }

        /// <summary>
        /// This functin draws an empty trend drawn in the interval (UTC now - TrendDepthInSeconds) to UTC now 
        /// (of length TrendDepthInPoints).  On return, it updates the FensavanLink to receive new display updates
        /// for this FensavanChart object, up to its beign turned off (if FensavanLink.AutoLinkUpdate == false) or up to
        /// an explicity FensavanLink.Close() call.
        /// </summary>
        private void showInitialTrend(FensavanLink lnk, bool bindRight) {
            var fensavanBarLineFilledStyle = this.getNextFensavanLineColorFilledStyle();
            if (!isAllowedTrendChartDisplayMode(getDisplayMode()))
                setDisplayMode(0);
            if (!isLinearY())
                setFensavanGraphStyle(FensavanGraphStyle.TIME_LOG);
            if (getFensavanGraphStyle() != FensavanGraphStyle.TIME_LOG)
                setFensavanGraphStyle(FensavanGraphStyle.TIME_LIN);
            setLeftTimeLabel(false);
            XMax = FensavanUserComponent.getUtcNow();
            var numPoints = this.TrendDepthInPoints;
            var tp = new double[2][];
            tp[0] = new double[numPoints];
            tp[1] = new double[numPoints];
            var startTime = XMax - TrendDepthInSeconds;
            XMin = startTime;
            int did = lnk.GetDisplayId();
            double[] oy = lnk.GetOutputYAxis();
            if (lnk.GetHistoryPoints(tp, ref numPoints, startTime, XMax, 0, 1000) == 0) {
                // The current output value is added as a final point at XMax so the trend ends at
                // the present.
                if (numPoints < TrendDepthInPoints) {
                    tp[0][numPoints] = oy != null ? oy[0] : 0;
                    tp[1][numPoints] = XMax;
                    ++numPoints;
                }
                if (did >= 0) {
                    // Trace buffers flagged for rescale are rebuilt from the history before
                    // updating.
                    if (histo[did].needsReScale) {
                        histo[did].setHisto(tp[0], tp[1], null, null, numPoints, this.TrendDepthInPoints,
                            histo[did].foreColor, histo[did].keepColor);
                        histo[did].needsReScale = false;
                    }
                    updateScreen(did, false, tp[0], numPoints, 0, tp[1]);
                } else {
                    this.plotFilled = (int)fensavanBarLineFilledStyle;
                    rescaleFlag = ScaleMode.full;
                    lnk.SetDisplayId(Draw(tp[0], tp[1], numPoints, this.TrendDepthInPoints, bindRight));
                }

                double spacing = getTrendSpacing(false);
                // Pruning is scheduled when the samples are sparser than the spacing, or the
                // spacing is longer than the monitor interval in seconds.
                if (numPoints > 2 && ((tp[1][1] - tp[1][0] > spacing) || spacing > (this.DefaultMonitorInterval / 1000))) {      // adjust for latency from server
                    this.SetNeedsPruning(lnk.GetDisplayId(), true);
                }
            } else if (oy != null) {
                // With no history, the X span is TrendDepthInPoints seconds, not the trend depth
                // in seconds.
                XMin = XMax - this.TrendDepthInPoints;
                if (did >= 0) {
                    updateScreen(did, false, oy[0], 1, 0, XMax);
                } else {
                    this.plotFilled = (int)fensavanBarLineFilledStyle;
                    rescaleFlag = ScaleMode.full;
                    lnk.SetDisplayId(Draw(oy[0], XMax, 1, this.TrendDepthInPoints, bindRight));
                }
            }
        }


        /// <summary>
        /// This function thins out the trend drawn for the given FensavanLink so that it fits into TrendDepthInPoints
        /// samples starting at the given time (or at UTC now - TrendDepthInSeconds if start is negative).
        /// </summary>
        /// <returns>Display Id of the pruned plot</returns>
        private int pruneTrendDisplay(FensavanLink lnk, double start) {
            int did = lnk.GetDisplayId();
            double spacing = getTrendSpacing(true);
            if (GetNumberDrawnData(did) >= TrendDepthInPoints - spacing) {
                bool keepPruning = TrendDepthInSeconds > TrendDepthInPoints;
                var tp = new double[TrendDepthInPoints];
                var tstamps = new double[TrendDepthInPoints];
                int length = GetDrawnData(tp, tstamps, TrendDepthInPoints, 0, did);
                // A negative start means the window ends now.
                if (start < 0)
                    start = FensavanUserComponent.getUtcNow() - this.TrendDepthInSeconds;
                if (!keepPruning && length > 0 && tstamps[0] > start + spacing)
                    keepPruning = true;
                if (keepPruning) {
                    if (length > 0) {
                        int newLength = pruneTrendBuffers(tp, tstamps, length, start, getYDisplayRange(did));
                        if (newLength >= length - 1) {
                            newLength = pruneTrendBuffers(tp, tstamps, length, start, 0);
                        }
                        if (newLength > 0) {
                            int newStart = TrendDepthInPoints - newLength;
                            var pushVal = new double[newStart];
                            pushVal.Initialize();

                            if (NormalizeData && !histo[did].bindSecondaryY) {
                                // A user-modified scale disables normalisation here, so the data
                                // are not scaled twice.
                                var yscale = histo[did].yScaleModified ? 1 : histo[did].yScale;    // don't rescale if user has specified scaling in some other way
                                var yshift = histo[did].yScaleModified ? 0 : histo[did].yShift;    // don't rescale if user has specified scaling in some other way
                                tp = tp.Select(x => (x / yscale) - yshift).ToArray();
                            }

                            AppendScreen(pushVal, did, newStart, 0, pushVal);
                            AppendScreen(tp, did, newLength, newStart, tstamps);
                        }
                    }
                } else {
                    SetNeedsPruning(lnk.GetDisplayId(), false);
                }
            }
            return did;
        }

        private string getLegendString(string addr, string prop) {
            if (addr == null && prop == null)
                return "";
            string str2 = (prop == null) ? "" : prop;
            if (addr != null) {
                // Only the last path segment of the address is shown in brackets after the
                // property.
                var lastPart = addr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Last();
                if (lastPart.Length > 0)
                    str2 += "(" + lastPart + ")";
            }
            return str2;
        }

        /// <summary>
        /// This funciton tries to map the user-selected profile inserition interval onto the time intervals of the
        /// given data set, so that we get a profile with the requested number of samples -- this is especially
        /// important for trace data because its density and grid spacing in its underlying data set may or may not
        /// be the same, and a 46-second sample run from the old-style trace data sets (protocol v. 1.3.3) may be
        /// superimposed on a ~1.5 second spacing from the new-style trace data sets (protocol v. 1.4.0).
        /// </summary>
        public double[] GetNearestGridData(double[] v, double[] t, double[] v0, double[] t0) {
            if (v0 == null || t0 == null || v == null || t == null)
                return null;
            int n0 = v0.Length;
            if (n0 != t0.Length)
                return null;
            if (t.Length != v.Length)
                return null;
            // Data already on the reference grid, with endpoints within 2 seconds and equal
            // length, are returned as they are.
            if (v.Length == n0 && Math.Abs(t[n0 - 1] - t0[n0 - 1]) < 2.0 && Math.Abs(t[0] - t0[0]) < 2.0)
                return v;

            var r = new double[n0];
            int j = 0, k = 0;
            // Walks both time axes; each reference slot takes the first sample at or after its
            // time, so any slots past the data end stay 0.
            for (; j < n0 && k < t.Length; ) {
                if (t[k] < t0[j]) {
                    ++k;
                } else {
                    r[j] = v[k];
                    if (t[k] <= t0[j++])
                        ++k;
                }

            }
            return r;
        }

        internal void checkUdpLists(int length) {
            // A change in length reallocates all the lists and discards their contents.
            if (updValuesList == null || updValuesList.Length != length) {
                updValuesList = new double[length][];
                updPlots = new int[length];
                updOffsets = new int[length];
                if (!updChannelNamesFixed)
                    updChannels = new string[length];
            }
            if (updUnits != null && updUnits.Length < length) {
                string[] newUpdUnits = new string[length];
                Array.Copy(updUnits, newUpdUnits, updUnits.Length);
                // New unit slots repeat the last known unit.
                for (int i = updUnits.Length; i < newUpdUnits.Length; i++)
                    newUpdUnits[i] = updUnits[updUnits.Length - 1];
                updUnits = newUpdUnits;
            }

        }

        /// <summary>
        /// This is a stub for Plot2D distributed from comparable methods between Fensavan and Plot2D code . . .
        /// </summary>
        public void DrawTraceData() {
            DrawTraceData(this.thisTraceData);
        }
        #endregion
    }
}
