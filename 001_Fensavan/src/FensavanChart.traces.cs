/*
 * Feeds a chart from its data links and draws them as traces, histograms or trends, with optional
 * per-curve normalization, threshold trip messages and multi-coloured tooltips. defaultUpdate runs
 * under updateLock for each link update and picks one of three paths by tc.IsTrace and autoTrend.
 * A link's first update draws a new curve, and the returned display id is stored on the link.
 * Later updates refresh or append to that curve by its id, then copy the drawn data into the
 * shared upd* fields and run threshold checks that post trip messages. Autoscaling runs last,
 * unless the chart is zoomed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;

namespace Fensavan
{
    //=============================================================================================
    public partial class FensavanChart : Fensavan.FensavanUserComponent, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Draws a trace for the first time: the main curve, then any sequence curves, then the
        /// optional reference. The display handles go into didTrace and didReferenceTrace so that
        /// RefreshTraceData can update the same curves later.
        /// </summary>
        private void DrawTraceData(FensavanControl.FensavanTrace tData)
        {

            if (tData == null) return;

            // Stores the exponent in a shared field, so other members see the exponent of the last
            // drawn trace.
            exponent = (int)tc.XAxisExponent;
            // Each x value is scaled by 10^XAxisExponent into a copy, so the trace's own XAxis
            // keeps its values and a negative exponent gives a fractional factor.
            double xFactor = Math.Pow(10, exponent);
            xTraceAxis = new double[tData.XAxis.Length];
            for (int i = 0; i < xTraceAxis.Length; i++) xTraceAxis[i] = tData.XAxis[i] * xFactor;

            string xlabel = tData.UnitsX;

            // With server settings, the trace's own Y plot range and its first and last X values
            // become both the initial and the current axis bounds.
            if (tc.ServerSettings)
            {
                yminInitialSetting = tData.PlotMinY;
                ymaxInitialSetting = tData.PlotMaxY;
                // These X bounds come from the unscaled tData.XAxis, not from xTraceAxis, and they
                // assume Size matches the XAxis length.
                xminInitialSetting = tData.XAxis[0];
                xmaxInitialSetting = tData.XAxis[tData.Size - 1];

                setYMin(tData.PlotMinY);
                setYMax(tData.PlotMaxY);
                setXMin(tData.XAxis[0]);
                setXMax(tData.XAxis[tData.Size - 1]);

                // An empty label or the word "none" (in any case) leaves the current X axis label
                // in place.
                if (xlabel.Length > 0 && !xlabel.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A positive exponent is prefixed as digits, so exponent 3 with units "s"
                    // gives "3s". A zero or negative exponent leaves the units unchanged.
                    if (tc.XAxisExponent > 0) xlabel = tc.XAxisExponent.ToString() + xlabel;
                    setXAxisLabel(xlabel);
                }
            }

            //TRACE
            float[] traceData = (tc.ShowAve && tData.TraceAverage != null) ? tData.TraceAverage : tData.Trace;
            // didTrace[0] holds the main curve's handle. defaultUpdate treats a negative value
            // there as "not drawn yet".
            didTrace[0] = Draw(traceData, xTraceAxis, null, null, tData.Size, tData.Size + 1);

            int nSequence = tData.TraceSequence != null ? tData.TraceSequence.Length : 0;

            //TRACE SEQUENCE
            if (tc.ShowSequence && nSequence > 0)
            {
                // The array only grows, so handles from an earlier longer sequence stay in the
                // higher slots.
                if (didTrace.Length < nSequence + 1) Array.Resize(ref didTrace, nSequence + 1);
                for (int i = 0; i < tData.TraceSequence.Length; i++)
                {
                    traceData = tData.TraceSequence[i];
                    // Each sequence curve gets the next draw colour, so the curves can be told
                    // apart. Sequence i is stored at didTrace[i + 1].
                    SetForeground(getDrawColor());
                    didTrace[i + 1] = Draw(traceData, xTraceAxis, null, null, tData.Size, tData.Size + 1);
                }
            }

            //TRACE REFERENCE

            if (tc.ShowRef)
                DrawTraceReference(tData);
        }

        /// <summary>
        /// The reference curve is drawn only when it has more than two points. Its pen colour and
        /// width are then taken from tc instead of the default draw style.
        /// </summary>
        private void DrawTraceReference(FensavanControl.FensavanTrace tData)
        {
            if (tData.TraceReference != null && tData.TraceReference.Length > 2)
            {

                didReferenceTrace = Draw(tData.TraceReference, xTraceAxis, null, null, tData.TraceReference.Length, tData.TraceReference.Length + 1);
                // Setting colour and width only stages the change. applyStrokeChange is what makes
                // it take effect on the curve.
                histo[didReferenceTrace].setPenColor(tc.ReferenceColor);
                histo[didReferenceTrace].setCurveWidth(tc.ReferenceWidth);
                histo[didReferenceTrace].applyStrokeChange();
            }
        }

        /// <summary>
        /// Updates the curves that DrawTraceData created, with new data for the same handles.
        /// Average versus raw data is chosen by the same test as in DrawTraceData, so a change to
        /// ShowAve changes which data the main curve shows.
        /// </summary>
        private void RefreshTraceData(FensavanControl.FensavanTrace tData)
        {

            //TRACE
            float[] traceData = (tc.ShowAve && tData.TraceAverage != null) ? tData.TraceAverage : tData.Trace;

            // Curves whose display is not DISPLAY_ON are skipped, so hidden curves keep their old
            // data.
            if (histo[didTrace[0]].displayON == DISPLAY_ON) RefreshScreen(traceData, didTrace[0]);

            //TRACE SEQUENCE
            // Only the sequence curves that DrawTraceData drew are refreshed.
            if (tc.ShowSequence && tData.TraceSequence != null)
                for (int i = 0; i < tData.TraceSequence.Length && i + 1 < didTrace.Length; i++)
                {
                    traceData = tData.TraceSequence[i];
                    // A negative handle marks a sequence slot that was never drawn, and it is
                    // skipped before histo is indexed.
                    if (didTrace[i + 1] >= 0 && histo[didTrace[i + 1]].displayON == DISPLAY_ON) RefreshScreen(traceData, didTrace[i + 1]);
                }

            //TRACE REFERENCE
            if (didReferenceTrace >= 0)
                if (histo[didReferenceTrace].displayON == DISPLAY_ON)
                {
                    // The reference is restyled on every refresh, so a change to ReferenceColor or
                    // ReferenceWidth shows on the next update.
                    histo[didReferenceTrace].setPenColor(tc.ReferenceColor);
                    histo[didReferenceTrace].setCurveWidth(tc.ReferenceWidth);
                    histo[didReferenceTrace].applyStrokeChange();
                    RefreshScreen(tData.TraceReference, didReferenceTrace);
                }
        }

        /// <summary>
        /// Turns per-curve normalization on or off. On entry the chart's Y bounds are saved; on
        /// exit they are restored. Each displayed curve is then rescaled or reset, and every link
        /// is redrawn.
        /// </summary>
        private void SetNormalizeData(bool value)
        {
            if (NormalizeData == value) return;
            NormalizeData = value;
            // In design mode or while suspended, only the flag changes. The bounds and curve
            // scales are left as they are.
            if (IsDesignMode() || IsSuspended()) return;

            // The saved bounds are what the later branch restores, so turning normalization off
            // returns the axis to its range from before it was turned on.
            if (value)
            {
                yMaxUnnormalized = YMax;
                yMinUnnormalized = YMin;
            }
            else
            {
                YMax = yMaxUnnormalized;
                YMin = yMinUnnormalized;
            }

            // Only displayed curves are touched. Hidden curves keep whatever scale and shift they
            // had.
            for (int i = 0; i < histo.Length; i++)
            {
                if (histo[i] != null && histo[i].displayON == DISPLAY_ON)
                {
                    if (value)
                    {
                        normalizeDataSet(histo[i].y, i);
                    }
                    else
                    {
                        histo[i].yScale = 1;
                        histo[i].yShift = 0;
                    }
                }
            }

            // The chart's link table is preferred. If there is none, the single attached link is
            // redrawn instead, so that it picks up the new scales.
            FensavanControl.FensavanLink lnk = GetAttachedLink();
            FensavanControl.FensavanLink[] lnks = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
            if (lnks == null && lnk != null) lnks = new FensavanControl.FensavanLink[] { lnk };

            if (lnks != null)
                foreach (FensavanControl.FensavanLink lk in lnks) Redraw(lk);
        }

        /// <summary>
        /// Redraws a link's parent only when the link's display id points to an existing curve. Ids
        /// below zero or at or above n_display are ignored.
        /// </summary>
        internal void renormalizeDataSet(Link lnk)
        {

            int hdisplay = lnk.GetDisplayId();

            if (hdisplay < 0 || hdisplay >= n_display || histo[hdisplay] == null) return;

            Redraw(lnk.parent);
        }

        /// <summary>
        /// Finds the data's min and max and rounds them outward with getBestSetting. It then stores
        /// the rounded range on the display and gives it a scale and shift that map that range onto
        /// 0..100 on a 0..120 axis. Arrays of element types other than those listed are ignored.
        /// </summary>
        private void normalizeDataSet(object o, int hDisplay)
        {

            // Non-arrays and null are ignored. Max and Min on an empty array of a listed type
            // would throw.
            if (o == null || !(o is Array)) return;

            double max = 1, min = 0;

            if (o is double[])
            {
                max = (o as double[]).Max<double>();
                min = (o as double[]).Min<double>();
            }
            else if (o is float[])
            {
                max = (o as float[]).Max();
                min = (o as float[]).Min();
            }
            else if (o is int[])
            {
                max = (o as int[]).Max();
                min = (o as int[]).Min();
            }
            else if (o is uint[])
            {
                max = (o as uint[]).Max<uint>();
                min = (o as uint[]).Min<uint>();
            }
            else if (o is Int64[])
            {
                max = (o as Int64[]).Max<Int64>();
                min = (o as Int64[]).Min<Int64>();
            }
            else if (o is Int16[])
            {
                max = (o as Int16[]).Max<Int16>();
                min = (o as Int16[]).Min<Int16>();
            }
            else if (o is UInt16[])
            {
                max = (o as UInt16[]).Max<UInt16>();
                min = (o as UInt16[]).Min<UInt16>();
            }
            else return;

            // A negative display id means a new curve, so the next free slot is used.
            int display_id = hDisplay < 0 ? getNextDisplaySlot() : hDisplay;

            // When a chart-wide scale or shift is already set, the data is left unnormalized.
            if (YScale != 1 || YShift != 0) return;

            YBestScale = false;
            AutoScaleUpdate = AutoScaleMode.off;

            // The range always includes zero. For example, data 3..37 becomes 0..37, and the max
            // then rounds up to 38.
            min = Math.Min(min, 0);
            max = Math.Max(max, 0);
            max = getBestSetting(max, true);
            min = getBestSetting(min, false);

            // After clamping, min is at most 0 and max at least 0, so equality here means both are
            // 0. All-zero data therefore gets the range 0..10.
            if (min == max) max = (min == 0) ? 10 : min * 10;
            histo[display_id].yMaxSetting = max;
            histo[display_id].yMinSetting = min;

			// When the saved bounds still hold 100 and -100, they take the computed range, so
			// turning normalization off later restores the range of the data.
			if (yMaxUnnormalized == 100 && yMinUnnormalized == -100)
			{
				yMaxUnnormalized = YMax = max;
             	yMinUnnormalized = YMin = min;
			}

             // The axis is fixed at 0..120 while normalizing, which leaves space above the scaled
             // range of 0..100.
             if (YMax != 120) YMax = 120;
             if (YMin != 0) YMin = 0;

             // For 0..38 the scale is 100/38, about 2.63, and the shift is 0. For -5.1..38 the
             // shift is 5.1 and the scale is 100/43.1.
             histo[display_id].yScale = (max != min) ? 100 / (max - min) : 1;
             histo[display_id].yShift = -min;
        }

        /// <summary>
        /// Rounds a value to the next setting on a grid one tenth of its power of ten: up when
        /// nextLargest is true and the value is positive, down for other positive values, and away
        /// from zero for negatives. Zero returns 0.
        /// </summary>
        private double getBestSetting(double v, bool nextLargest)
        {
            int order = 1;

            if (v == 0) return 0;

            double vv = Math.Abs(v);
            double logv = Math.Log10(vv);
            // Casting to int truncates toward zero, so the order of 0.5 (log10 = -0.3) is 0, not
            // -1.
            order = (int)logv;

            double order10 = Math.Pow(10, order);
            // This is the value in tenths of its order. 37 has order 1 and order10 10, so msd is
            // 37; 5 has order 0, so msd is 50.
            int msd = (int)(vv / order10 * 10);

            // Rounding up moves only when msd is above 11. So 37 becomes 38 and 5 becomes 5.1,
            // while 0.5 (msd 5) stays 0.5.
            if (msd >= 0 && msd > 11 && nextLargest) msd++;
            else if (v > 0 && !nextLargest) msd--;

            // For negatives the extra step moves away from zero, so -5 with nextLargest false
            // becomes -5.1.
            if (v < 0) msd++;

            // This rebuilds the magnitude from the adjusted tenths: 10 * 38 / 10 = 38. The
            // original sign is then put back.
            logv = (order10 * msd / 10);
            v = v >= 0 ? logv : -logv;

            return v;
        }

        /// <summary>
        /// A valid display returns its own scale times the chart-wide YScale: 2.5 and 2 give 5.
        /// Out-of-range ids get YScale alone.
        /// </summary>
        public double GetYScale(int hDisplay)
        {
            if (hDisplay < 0 || hDisplay >= n_display) return YScale;

            return (histo[hDisplay].yScale) * YScale;
        }
        /// <summary>
        /// Out-of-range ids are ignored. yScaleModified records that this curve's scale was set
        /// explicitly.
        /// </summary>
        public void SetYScale(int hDisplay, double value)
        {
            if (hDisplay < 0 || hDisplay >= n_display) return;

            histo[hDisplay].yScale = value;
            histo[hDisplay].yScaleModified = true;
        }

        /// <summary>
        /// The per-display shift and the chart-wide YShift add, so 3 and 1 give 4. Out-of-range ids
        /// get YShift alone.
        /// </summary>
        public double GetYShift(int hDisplay)
        {
            if (hDisplay < 0 || hDisplay >= n_display) return YShift;

            return histo[hDisplay].yShift + YShift;
        }

        // Setters for Trip variables
        private void setNeedsTripLog(bool value)
        {
            // Turning this on also switches on the global isMonitoringTrips flag. Turning it off
            // leaves that flag as it was.
            needsTripLogSetting = value;

            if (value)
                FensavanUtils.isMonitoringTrips = true;
        }

        /// <summary>
        /// MAX_THRESHOLD is ignored and keeps the previous high threshold. Any other value is
        /// stored and turns on trip logging.
        /// </summary>
        private void setTripThresholdHigh(double value)
        {
            if (value != MAX_THRESHOLD)
            {
                tripThresholdHigh = value;
                setNeedsTripLog(true);
            };
        }
        /// <summary>
        /// The mirror of the high setter: -MAX_THRESHOLD leaves the low threshold unchanged.
        /// </summary>
        private void setTripThresholdLow(double value)
        {
            if (value != -MAX_THRESHOLD)
            {
                tripThresholdLow = value;
                setNeedsTripLog(true);
            }
        }

        // The tag parameter is used to display the device in the messages; if its not specified,
        //   the device name is constructed here.
        private void checkThresholds(ref Trip trip, double[] vals, double thresholdMax, double thresholdMin, string tag)
        {
            // Wraps one trip in an array so the array overload can create it when null. The
            // possibly new Trip is written back through ref. Passing null channels forces the
            // whole-vector path.
            Trip[] trips = new Trip[] { trip };
            checkThresholds(trips, vals, thresholdMax, thresholdMin, null, tag);
            trip = trips[0];
        }

        /// <summary>
        /// Compares values with the thresholds and adds a TripMessage when a value goes out of
        /// range. A message is marked inactive when the values come back in range. needsTripLog
        /// decides whether a continuing trip posts a new message.
        /// </summary>
        private void checkThresholds(Trip[] trips, double[] vals, double thresholdMax, double thresholdMin, string[] channels, string tag)
        {

            if (trips == null)
                return;

            // Per-channel reporting needs names, values and trips that all have the same length.
            // Any mismatch falls back to one trip for the whole vector.
            bool gotChannelNames = channels != null && channels.Length == vals.Length && trips.Length == vals.Length;
            string newTripMessage = null;

            // We have a data vector; do the thresholding on the entire vector, and
            //   each channel is reported individually, in different trip lines
            if (gotChannelNames)
            {

                for (int i = 0; i < vals.Length; i++)
                {
                    // The passed tag is replaced for each channel, so every message names its own
                    // channel.
                    tag = "/" + LinkContext + "/" + LinkServer + "/" + channels[i] + "[" + LinkProperty + "]";
                    newTripMessage = null;

                    if (trips[i] == null)
                        trips[i] = new Trip();
                    // The upper check runs second, so if thresholdMin were above thresholdMax, the
                    // ">" message would win.
                    if (vals[i] < thresholdMin) newTripMessage = tag + " : " + vals[i].ToString("F4") + " < " + thresholdMin.ToString();
                    if (vals[i] > thresholdMax) newTripMessage = tag + " : " + vals[i].ToString("F4") + " > " + thresholdMax.ToString();
                    if (newTripMessage != null)
                    {
                        // A continuing trip whose message already exists and whose needsTripLog is
                        // clear posts nothing. This keeps repeated updates from flooding the trip
                        // log.
                        if (trips[i].message == null || trips[i].needsTripLog) { trips[i].message = new TripMessage(newTripMessage); FensavanUtils.AddTripMessage(trips[i].message); trips[i].needsTripLog = false; } //New message or new trip log
                    }
                    if (newTripMessage == null)
                    { //Eliminate existing message; no change in trip count
                        // The message stays attached to the trip even after it is made inactive.
                        // needsTripLog alone decides if the next excursion creates a new one.
                        if (trips[i].message != null)
                            trips[i].message.SetInactive();

                        // Copying the chart setting re-arms the trip, so the next out-of-range
                        // value posts a fresh message when logging is on.
                        trips[i].needsTripLog = needsTripLogSetting;
                    }
                }
            }
            // We don't have channel names, so fake up a tag only if necessary
            else
            {
                if (trips == null || trips.Length < 1) 
                    return;

                if (tag == null)
                    tag = "/" + LinkContext + "/" + LinkServer + "/" + LinkDevice + "[" + LinkProperty + "]";

                newTripMessage = null;

                if (trips[0] == null)
                    trips[0] = new Trip();

                // Only the first out-of-range value, in array order, is reported. For [1, 9, -4]
                // with limits -2..5, the message names 9.
                for (int i = 0; i < vals.Length; i++)
                {
                    if (vals[i] < thresholdMin)
                    {
                        newTripMessage = tag + " : " + vals[i].ToString("F4") + " < " + thresholdMin.ToString();
                        break;
                    }
                    if (vals[i] > thresholdMax)
                    {
                        newTripMessage = tag + " : " + vals[i].ToString("F4") + " > " + thresholdMax.ToString();
                        break;
                    }
                }

                if (newTripMessage != null)
                {
                    // After posting a new message the method returns. A trip that goes on without
                    // a new message falls through and leaves everything unchanged.
                    if (trips[0].message == null || trips[0].needsTripLog) { trips[0].message = new TripMessage(newTripMessage); FensavanUtils.AddTripMessage(trips[0].message); trips[0].needsTripLog = false;
                        return;
                    } //New message or new trip log
                }
                if (newTripMessage == null)
                { //Eliminate existing message; no change in trip count
                    // Only an all-in-range vector deactivates the message and resets needsTripLog.
                    if (trips[0].message != null)
                        trips[0].message.SetInactive();

                    trips[0].needsTripLog = needsTripLogSetting;
                }
            }
        }


        // MCA channel names possess long suffixes that should be eliminated.

        private void setMcaChannelNamesSkip(int value)
        {
            // Negative counts are clamped to 0. For skip, 0 means nothing is removed from the
            // front; for take, it means the rest of the name is kept.
            if (value < 0)
                value = 0;

            mcaChannelNamesSkip = value;
        }

        private void setMcaChannelNamesTake(int value)
        {
            if (value < 0)
                value = 0;

            mcaChannelNamesTake = value;
        }

        // Using the mca skip and take values, and prepending the index numbers, recreates the channel names

        private string[] fixUpdateChannelNames(bool ismca, FensavanControl.FensavanLink lnk)
        {

            // Only MCA links supply channel names. The names are trimmed in place with
            // Substring(skip, min(length - skip, take or length)). For example, with skip 0 and
            // take 4, "CH07_SUFFIX" becomes "CH07".
            string[] tmpChan = ismca ? lnk.GetOutputChannelNames() : null;

            if (tmpChan != null)
            {
                if (mcaChannelNamesSkip > 0 || mcaChannelNamesTake > 0)
                {
                    for (int i = 0, j, k; i < tmpChan.Length; i++)
                    {
                        k = (mcaChannelNamesTake == 0 ? tmpChan[i].Length : mcaChannelNamesTake);
                        j = Math.Min(tmpChan[i].Length - mcaChannelNamesSkip, k);
                        tmpChan[i] = tmpChan[i].Substring(mcaChannelNamesSkip, j);
                    }
                }

            }
            else
                tmpChan = fensavanChartLabels;

            // Non-MCA links, or links with no names, fall back to fensavanChartLabels, which may
            // be null. The result is also kept in updChannels for labels and per-channel trips.
            updChannels = tmpChan;
            updChannelNamesFixed = true;
            return tmpChan;
        }

        /// <summary>
        /// Returns the trace last fetched by the trace branch of defaultUpdate.
        /// </summary>
        public FensavanControl.FensavanTrace GetFensavanTrace() { return thisTraceData; }

         /// <summary>
         /// Handles one link update. It draws new curves, refreshes or appends to existing ones,
         /// and copies the drawn data into the upd* fields that other members read. It runs trip
         /// checks, then autoscales. The branch is chosen by IsTrace, then histogram, then
         /// autoTrend.
         /// </summary>
         private void defaultUpdate(FensavanControl.FensavanLink lnk)
        {
            // updateLock serializes updates from several links, because all of them write the same
            // upd* arrays, valTrips and histo.
            lock (updateLock)
            {
                // Serialized mode; is it the whole group?
                if (!lateInitializationDone)
                {
                    // Before late initialization, an update goes on unless the chart is grouped and
                    // a group member is attached.
                    bool doUpdate = true;
                    // A link with status 0 that answers before late initialization is remembered
                    // as earlyRespondingLink.
                    if (lnk.GetStatus() == 0)
                        earlyRespondingLink = lnk;
                    if (getLinkGrouped())
                    {
                        FensavanUserComponent.LinkGroupListItem[] gli = GetAutoGroupLinks();
                        if (gli != null)
                            foreach (FensavanUserComponent.LinkGroupListItem acli in gli)
                                if (acli.IsAttached())
                                    doUpdate = false;
                    }
                    if (!doUpdate)
                        return;
                }

                // Try to extract acopdisplaysettings for this link; use thisTransportInfo if it fails

                FensavanTransport.DisplaySettings ds = null;
                // initTransportInfo runs until the display settings have been acquired. ds is
                // later filled per link from dspHash.
                if (!displaySettingsAcquired) initTransportInfo();

                //
                // Trace Data; needs to use a content-dependent update
                //
                if (tc.IsTrace && getAutoUpdate())
                {
                    // A link in error ends the update, unless ErrorValue is set, in which case
                    // error data is drawn too.
                    if (lnk.GetStatus() != FensavanControl.FensavanLink.LINK_OK && ErrorValue.Length == 0)
                        return;
                    
                    try
                    {
                        // The first update draws the trace and sets the caption from its
                        // description. Later ones refresh the same handles.
                        thisTraceData = getDataAsTrace(lnk);

                        if (didTrace[0] < 0)
                        {
                            DrawTraceData(thisTraceData);
                            if (tc.IsTrace) setCaption(thisTraceData.Description);
                        }
                        else RefreshTraceData(thisTraceData);

                        // The upd* fields take the drawn data of the main curve, not the raw
                        // trace.
                        updXValues = GetDrawnXData(didTrace[0]);
                        updValues = GetDrawnYData(didTrace[0]);
                    }
                
                    catch (Exception e)
                    {
                        // A failure is shown in a dialog and not rethrown, so the autoscale step
                        // below still runs.
                        string errmsg = "Could not instantiate trace !";
                        errmsg += Environment.NewLine + "Link: " + lnk.GetAddress() + "[" + lnk.GetProperty() + "]";
                        errmsg += Environment.NewLine + e.Message;
                        MessageBox.Show(errmsg);
                    }
                    
                }

                //
                // Histogram update; both content & time dependent
                //
                else if (getAutoUpdate() && !autoTrend)
                {
                    //Histo; state update
                    bool ismca = getIsMCA() && getDisplayAsMCA();

                    // Ungrouped histogram: one link, one curve. MCA data may be reversed so that
                    // channel order runs the other way along the axis.
                    if (!getLinkGrouped())
                    {
                        if (lnk.GetStatus() != FensavanControl.FensavanLink.LINK_OK && ErrorValue.Length == 0)
                            return;

                        int dsp_id = lnk.GetDisplayId();

                        updValues = lnk.GetOutputYAxis(); //We might be able to get away with overriding show_grid and ShowYtickLabel for MCA, and avoid the reversal
                        int update_size = updValues.Length;

                        // The reversal is done on the array returned by the link before it is
                        // drawn or stored.
                        if (ismca && isReverseMca)
                            Array.Reverse(updValues,0,update_size);

                        // A negative display id means this link has no curve yet, so it is drawn
                        // now. Otherwise the existing curve is refreshed.
                        if (dsp_id < 0) 
                        {

                            string[] onechan_labels = fixUpdateChannelNames(ismca, lnk);
							
							// Labels are reversed over the same length as the values, so each
							// label stays with its channel.
							if (ismca && isReverseMca)
                                Array.Reverse(onechan_labels, 0, update_size);
								
                            hUpdDisplay = dsp_id;
                            updXValues = lnk.GetOutputXAxis();

							int cap = update_size;
							
                            dspHash.TryGetValue(lnk, out ds);

                            // Auto capacity draws with a fixed capacity from getAutoLinkCapacity.
                            // Otherwise labels are used when chart labels exist, or a plain draw
                            // is made.
                            if (applyAutoLinkCapacity)
                            {
                                cap = getAutoLinkCapacity();
                                dsp_id = Draw(updValues, updXValues, null, onechan_labels, cap,cap, getBindToSecondaryYAxis(ds));;
                            }
                            else if (fensavanChartLabels != null)
                                dsp_id = Draw(updValues, updXValues, onechan_labels);
						    else
                                dsp_id = Draw(updValues, updXValues, getBindToSecondaryYAxis(ds));
								
                            // Saving the id on the link sends the next update for this link to the
                            // refresh branch.
                            lnk.SetDisplayId(dsp_id);

                            // Fit modes also add the points to the fit. A non-fit FFT value only
                            // triggers a check of the X axis label.
                            if (FensavanChartUtil.FensavanConst.IsFit(FFT))
                            {
                                AddPoints(dsp_id, updValues, updXValues, onechan_labels, cap);
                            }
                            else
                                if (FFT != 0) // if reverting to simple drawing, do axis check
                                checkXAxisLabel(getFensavanFitStyle(FFT));

                            // An autoscale mode of "once" scales on the first draw only.
                            if (autoScaleUpdate == AutoScaleMode.once) 
                                AutoScale(true);

                            // The legend uses the chart description, or LinkProperty when the
                            // description is empty.
                            if (needLegend)
                            {
                                string ldesc = getDescription();
                                if (ldesc.Length == 0) ldesc = LinkProperty;
                                AddLegendItem(dsp_id, ldesc);
                            }
                        }
                        else if (histo[dsp_id].displayON == DISPLAY_ON) 
                        {
                            // Hidden curves are not refreshed, but their drawn data is still read
                            // below.
                            updXValues = lnk.GetOutputXAxis();
                            RefreshScreen(updValues, dsp_id, updXValues);
                        }

                        // Reading back from the curve gives the values and X axis as displayed,
                        // after reversal and any capacity limit.
                        updXValues = GetDrawnXData(dsp_id);
                        updValues = GetDrawnYData(dsp_id);

                        // The value list and plot id are stored at this link's index in the link
                        // table. checkUdpLists first sizes the lists to the table.
                        FensavanControl.FensavanLink[] lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
                        checkUdpLists(lnkTable.Length);

                        for (int i = 0; i < lnkTable.Length; i++)
                            if (lnkTable[i] == lnk)
                            {
                                updValuesList[i] = updValues; updPlots[i] = dsp_id;
                                break;
                            }
 
                        // An MCA chart checks each channel with its own trip. Any other chart uses
                        // one trip for the whole vector.
                        if (needsTripLogSetting)
                        {
                            // valTrips is sized only on first use, so its MCA or single-trip size
                            // is fixed by the first check.
                            if (valTrips == null)
                                valTrips = ismca ? new Trip[updValues.Length] : new Trip[1]; //Trips to set

                            checkThresholds(valTrips, updValues, tripThresholdHigh, tripThresholdLow, updChannels,null);
                        }

                    }
                    else //Linked in auto mode
                    {
                        // Grouped histogram: every link in the table is drawn or refreshed in one
                        // pass. A table longer than the group list is logged to the manifest and
                        // fetched again with the extra flag.
                        FensavanControl.FensavanLink[] lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
                        if (lnkTable.Length > getLinkGroupListSize())
                        {
                            FensavanUtils.AddToManifest(this, "link table returned " + lnkTable.Length.ToString() + " instead of " + getLinkGroupListSize().ToString());
                            lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this, true);
                        }

                         checkUdpLists(lnkTable.Length);

                         int dsp_id, k = 0 ;

                        int update_size = 0;
                        int cap = getAutoLinkCapacity();

                        bool bind2ndary = false;
                            
                        bool hasData = false;

                        double[] x = null;
                        double[] y ;
                        string[] tmpChan = null;

                        // hasData is true when any link already has a curve. Channel names and
                        // capacity are then set up only before the first draw.
                        foreach (FensavanControl.FensavanLink lnkj in lnkTable)
                            if (lnkj.GetDisplayId() >= 0)
                            {
                                hasData = true;
                                break;
                            }

                        // update_size becomes the number of channel names, capped by the auto link
                        // capacity.
                        if (!hasData)
                        {
                            tmpChan = fixUpdateChannelNames(ismca, lnk);
                            update_size = tmpChan == null ? 0 : tmpChan.Length;
                            // When the capacity is smaller, the names are cut to a window that
                            // starts at the device's own name. The device name is trimmed with the
                            // same skip and take, so it can match.
                            if (cap > 0 && cap < update_size)
                            {
                                update_size = cap;

                                string deviceName = LinkDevice;
                                if (mcaChannelNamesSkip > 0 || mcaChannelNamesTake > 0)
                                {
                                    int n = (mcaChannelNamesTake == 0 ? deviceName.Length : mcaChannelNamesTake);
                                    n = Math.Min(deviceName.Length - mcaChannelNamesSkip, n);
                                    deviceName = deviceName.Substring(mcaChannelNamesSkip, n);
                                }

                                // For example, with names A..H, device "C" and a capacity of 3,
                                // the window is C, D, E. If the device name is not found, the list
                                // stays whole.
                                int i0 = Array.IndexOf(tmpChan, deviceName);
                                if (i0 >= 0) tmpChan = tmpChan.Skip(i0).Take(update_size).ToArray();
                                updChannels = tmpChan;
                            }

                            // namesReversed ensures the names are reversed only once, even though
                            // this block can run again until something is drawn.
                            if (ismca && isReverseMca && !namesReversed)
                            {
                                Array.Reverse(tmpChan, 0, update_size);
                                namesReversed = true;
                            }

                            // Without names, a histogram mode takes its size and capacity from the
                            // first link's completion length.
                            if (tmpChan == null && isAllowedHistogramDisplayMode(displayMode))
                            {
                                update_size = cap = lnkTable[0].GetOutputCompletionLength();
                            }
                        }

                        // k counts only the links that are handled. With a link in error and no
                        // ErrorValue, later links shift down one slot in updValuesList, updPlots
                        // and updChannels.
                        foreach (FensavanControl.FensavanLink lnkj in lnkTable)
                        {
                            if (lnkj.GetStatus() == FensavanControl.FensavanLink.LINK_OK || ErrorValue.Length != 0)
                            {

                                // DrawLabels
                                if (updChannels == null) updChannels = new string[lnkTable.Length];
                                // Each slot defaults to "address[property]" unless common channel
                                // names are in use and that slot already has a name.
                                if (!useCommonChannelNames || updChannels[k] == null)
                                    updChannels[k] = lnkj.GetAddress() + "[" + lnkj.GetProperty() + "]";

                                y = lnkj.GetOutputYAxis();

                                // After the first draw update_size is 0: the data is then
                                // reversed over its length, up to the capacity.
                                if (ismca && isReverseMca)
                                    Array.Reverse(y, 0, update_size > 0 ? update_size : Math.Min(y.Length, cap > 0 ? cap : y.Length));

                                updValuesList[k] = y;

                                // A new link gets the next colour and draw style before drawing,
                                // so the grouped curves differ.
                                if ((dsp_id = lnkj.GetDisplayId()) < 0) //New link
                                {
                                    ForegroundColor = getDrawColor();
                                    DrawStyle = getNextDrawStyle();

                                    dspHash.TryGetValue(lnkj, out ds);
                                    bind2ndary = getBindToSecondaryYAxis(ds);

                                    // Non-histogram display modes take X from the triggering link,
                                    // lnk, for every group member. Histogram modes draw without an
                                    // X axis.
                                    if (!isAllowedHistogramDisplayMode(displayMode))
                                        x = lnk.GetOutputXAxis(); // x won't be used in display modes like colors or various fits to a Y axis with 2D plotting
                                    else
                                    {
                                        x = null;
                                        // The X shift staggers group members. For k 2, XMax 100
                                        // and update_size 10, the shift is 2 * 10 * 0.2 = 4.
                                        if (applyXshiftInGroupedHistograms)
                                            XShift = k * (XMax / update_size) * 0.2;
                                    }

                                    // These are the same three draw variants as in the ungrouped
                                    // path, chosen by auto capacity and then by chart labels.
                                    if (applyAutoLinkCapacity)
                                        dsp_id = Draw(updValuesList[k], x, null, tmpChan, cap, cap, bind2ndary);
                                    else if (fensavanChartLabels != null)
                                        dsp_id = Draw(updValuesList[k], x, tmpChan);
                                    else
                                        dsp_id = Draw(lnkj.GetOutputYAxis(), x, bind2ndary);

                                    if (autoScaleUpdate == AutoScaleMode.once) AutoScale(true);

                                    // The id is stored on the link; the first drawn link becomes
                                    // the update display.
                                    lnkj.SetDisplayId(dsp_id);

                                    if (needLegend)
                                    {
                                        AddLegendItem(dsp_id, getLegendString(lnkj.GetAddress(), lnkj.GetProperty()));
                                    }
                                    if (k == 0) hUpdDisplay = dsp_id;
                                    hasData = true;
                                }
                                else if (histo[dsp_id].displayON == DISPLAY_ON)
                                    RefreshScreen(updValuesList[k], dsp_id);

                                updPlots[k] = dsp_id;
                                if (k == 0) updXValues = GetDrawnXData(dsp_id);

                                // Each link has its own trip at valTrips[k], tagged with its
                                // address and property. The whole vector is checked against the
                                // thresholds.
                                if (needsTripLogSetting)
                                {
                                    if (valTrips == null)
                                        valTrips = new Trip[lnkTable.Length]; //Trips to set

                                    string devtag = lnkj.GetAddress() + "[" + lnkj.GetProperty() + "]";
                                    checkThresholds(ref valTrips[k], updValuesList[k], tripThresholdHigh, tripThresholdLow, devtag);
                                }
                                // The stored values are rescaled after drawing and the trip check,
                                // so both of those used raw data. For example, with factor 2 and
                                // shift 1, 3 becomes 7.
                                if (yScaleFactor != 1 || yShiftFactor != 0) 
                                    updValuesList[k] = updValuesList[k].Select(val => val * yScaleFactor + yShiftFactor).ToArray(); // if histogram is rescaled, rescale linkvalues

                                // k moves forward only for links that were handled.
                                k++;
                            }
                        }
                    }
                }
                
                //
                // Trend update: regular, linked, or grouped
                //

                else if (autoTrend)
                {
                    
                    // This line is to ensure that the new style trend auto timebase works with the
                    // EXISTING autoupdate mechanism, which will be FIXED to use PropertyListener auto upate

                    persistenceOn = false; // The inherited TrendUtils persistence strategy is sample count ...

                    // Ungrouped trend: each update appends the link's first output value, stamped
                    // with the current UTC time.
                    if (!getLinkGrouped())
                    {
                        if (lnk.GetStatus() != FensavanControl.FensavanLink.LINK_OK && ErrorValue.Length == 0)
                            return;

                        int dsp_id = lnk.GetDisplayId();
                        // showInitialTrend creates the curve and sets the link's display id, which
                        // is why the id is read back from the link afterwards.
                        if (dsp_id < 0) //New link
                        {
                            dspHash.TryGetValue(lnk, out ds);
                            showInitialTrend(lnk, getBindToSecondaryYAxis(ds));

                            if (autoScaleUpdate == AutoScaleMode.once) 
                                AutoScale(false, false, true, true);

                            dsp_id = lnk.GetDisplayId();
                            if (needLegend)
                            {
                                string ldesc = getDescription();
                                if (ldesc.Length == 0) ldesc = LinkProperty;
                                AddLegendItem(dsp_id, ldesc);
                            }
                        }
                        else
                        {
                            // Pruning can replace the display, so the id it returns is used for
                            // the append.
                            if (NeedsPruning(dsp_id))
                                dsp_id = pruneTrendDisplay(lnk);

                            AppendScreen(lnk.GetOutputYAxis()[0], dsp_id, FensavanUserComponent.getUtcNow());
                        }

                        // The upd* fields hold the drawn trend and its times, plus the pruning
                        // offset in effect for them.
                        updValues = GetDrawnYData(dsp_id);
                        updDataPruningOffset = dataPruningOffset;
                        updTimes = GetDrawnXData(dsp_id);

                        hUpdDisplay = dsp_id;

                        FensavanControl.FensavanLink[] lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this);
                        if (lnkTable.Length > getLinkGroupListSize())
                        {
                            FensavanUtils.AddToManifest(this, "link table returned " + lnkTable.Length.ToString() + " instead of " + getLinkGroupListSize().ToString());
                            lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this, true);
                        }

                        checkUdpLists(lnkTable.Length);

                        // The values, plot id and pruning offset go to this link's index in the
                        // link table.
                        for (int i = 0; i < lnkTable.Length; i++)
                            if (lnkTable[i] == lnk)
                            {
                                updValuesList[i] = updValues;
                                updPlots[i] = dsp_id;
                                updOffsets[i] = dataPruningOffset;
                                if (needsTripLogSetting)
                                {
                                    if (valTrips == null)
                                        valTrips = new Trip[lnkTable.Length]; //Trips to set
                                    string devtag = lnkTable[i].GetAddress() + "[" + lnkTable[i].GetProperty() + "]";
                                    // Only the newest point is checked, so a trip reflects the
                                    // latest sample and not the whole history.
                                    checkThresholds(ref valTrips[i], new double[] { updValues[updValues.Length - 1] }, tripThresholdHigh, tripThresholdLow, devtag);
                                }
                                break;
                            }
                    }
                    else // linked (including group)
                    {
                        // Grouped trend: here k is the table index itself, so a link in error
                        // leaves its slot unchanged instead of shifting later links.
                        FensavanControl.FensavanLink[] lnkTable = FensavanControl.FensavanLink.GetFensavanLinkTable(this);

                        checkUdpLists(lnkTable.Length);

                        int dsp_id;

                        bool bind2ndary = false;

                        if (updChannels == null) updChannels = new string[lnkTable.Length];

                        for (int k = 0; k < lnkTable.Length; k++)
                        {
                            FensavanControl.FensavanLink lnkj = lnkTable[k];
                            if (lnkj.GetStatus() == FensavanControl.FensavanLink.LINK_OK || ErrorValue.Length != 0)
                            {

                                // DrawLabels
                                if (updChannels[k] == null)
                                    updChannels[k] = lnkj.GetAddress() + "[" + lnkj.GetProperty() + "]";

                                // A new link is coloured, styled and shown with its initial trend.
                                // An existing link is pruned if needed and gets one new point.
                                dsp_id = lnkj.GetDisplayId();

                                if (dsp_id < 0) //new link
                                {
                                    ForegroundColor = getDrawColor();
                                    DrawStyle = getNextDrawStyle();
                                    dspHash.TryGetValue(lnkj, out ds);
                                    bind2ndary = getBindToSecondaryYAxis(ds);
                                    showInitialTrend(lnkj, bind2ndary);

                                    if (autoScaleUpdate == AutoScaleMode.once) 
                                        AutoScale(false, false, true, true);

                                    dsp_id = lnkj.GetDisplayId();

                                    if (needLegend) 
                                    {
                                        dsp_id = lnkj.GetDisplayId();
                                        AddLegendItem(dsp_id, getLegendString(lnkj.GetAddress(), lnkj.GetProperty()));
                                    }

                                    if (k == 0) hUpdDisplay = dsp_id;
                                }
                                else
                                {
                                    if (NeedsPruning(dsp_id)) 
                                        dsp_id = pruneTrendDisplay(lnkj);

                                    AppendScreen(lnkj.GetOutputYAxis()[0], dsp_id, FensavanUserComponent.getUtcNow());
                                }
                                // The plot id is kept per link. Times come from the first link's
                                // curve only.
                                updPlots[k] = dsp_id;

                                if (k == 0)
                                    updTimes = GetDrawnXData(dsp_id);

                                //Get info for group y-axis type

                                if (autoToolTipType == FensavanAutoMouseMoveToolTip.drawn_data)
                                {
                                    // The drawn Y data is copied only when tooltips use drawn
                                    // data. The trip check below then reads the newest value from
                                    // this list.
                                    bind2ndary = getBindToSecondaryYAxis(dsp_id);
                                    updValuesList[k] = GetDrawnYData(dsp_id);
                                    updOffsets[k] = dataPruningOffset;
                                }
                                 if (needsTripLogSetting)
                                {
                                    if (valTrips == null)
                                        valTrips = new Trip[lnkTable.Length]; //Trips to set

                                    string devtag = lnkTable[k].GetAddress() + "[" + lnkTable[k].GetProperty() + "]";
                                    // Only the last value in each link's list is checked.
                                    checkThresholds(ref valTrips[k], new double[] { updValuesList[k][updValuesList[k].Length - 1] }, tripThresholdHigh, tripThresholdLow, devtag);
                                }
                            }
                        }
                    }
                }
                // Autoscaling is skipped while zoomed, so a zoom the user has set is not undone.
                if (!IsZoomed())
                {
                    if (autoScaleUpdate == AutoScaleMode.peak_hold)
                    {
                        // Peak hold rescales only when the data maximum goes above the largest
                        // peak seen so far; last_peak is never lowered here.
                        double max = GetYDataMax(-1);
                        if (max > last_peak)
                        {
                            last_peak = max;
                            AutoScale(false, false, true);
                        }
                    }

                    // Trends and other charts autoscale with different arguments.
                    if (autoScaleUpdate == AutoScaleMode.always)
                    {
                        if (autoTrend) AutoScale(false, false, true, true);
                        else AutoScale(true);
                    }

                }

            }
        }

        /// <summary>
        /// Returns one colour per tooltip line. Cursor tooltips use the primary and secondary Y
        /// tick label colours. Other tooltips use the colours of the visible curves in histo order,
        /// and any lines past the last curve stay default.
        /// </summary>
        private Color[] getToolTipColors(int nlines)
        {
            Color[] tipColors = new Color[nlines];

            if (autoToolTipType == FensavanAutoMouseMoveToolTip.cursor) // I don't think the cursor case is useful; you CAN'T draw in different colors
            {
                tipColors[0] = YTickLabelColor;
                if (nlines > 0)
                    tipColors[1] = SecondaryYTickLabelColor; // need to draw both at once ...
            }
            else
            {
                // Only curves whose displayON is above DISPLAY_OFF get a colour, so the j-th
                // colour belongs to the j-th visible curve.
                for (int i = 0, j = 0; i < histo.Length && j < nlines; i++)
                {
                    if (histo[i] != null && histo[i].displayON > DISPLAY_OFF)
                        tipColors[j++] = histo[i].getCurveColor();
                }
            }
            return tipColors;

        }

        /// <summary>
        /// A tooltip line counts as empty when it is null, only whitespace, or equal to any entry
        /// of skipStrings, ignoring case.
        /// </summary>
        bool TipLineIsEmpty(string line)
        {
            if (line == null || line.Trim().Length == 0)
                return true;

            // skipStrings is compared against the whole line, not searched within it.
            foreach (string test in skipStrings)
                if (line.Equals(test, StringComparison.InvariantCultureIgnoreCase))
                    return true;

            return false;
        }

        /// <summary>
        /// Owner-drawn tooltip: each line is drawn in the colour of its curve, and empty lines are
        /// left out.
        /// </summary>
        private void fensavanTooltip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (e.ToolTipText == null || e.ToolTipText.Length == 0)
                return;

            e.DrawBackground();
            e.DrawBorder();

            // Lines are split on both newlines and ";". With StringSplitOptions.None, empty parts
            // are kept, so line positions match curve positions.
            string[] lines = e.ToolTipText.Split(new string[] { Environment.NewLine, ";" }, StringSplitOptions.None);

            // One line keeps the standard tooltip drawing.
            if (lines.Length == 1) // set default behavior 
            {
                e.DrawText();
                return;
            }

            Graphics g = e.Graphics;
            Size sz = TextRenderer.MeasureText(e.ToolTipText, e.Font);
            Point p = e.Bounds.Location;
            // Colours are fetched for every line, empty ones included, so each colour index
            // matches the split position.
            Color[] tipColors = getToolTipColors(lines.Length); //Includes colors of EMPTY lines

            for (int i = 0, j = 0; i < lines.Length; i++)
            {
                // Skipped lines don't move the drawing position, so there is no gap in the output.
                if (TipLineIsEmpty(lines[i]))
                {
                    continue; //j isnt' increased either; K.I.S.S.
                }

                // The colour is picked by the line's original index i. For "a;;b", "a" uses colour
                // 0 and "b" uses colour 2, drawn one line below "a".
                Color col = tipColors[i];
                TextRenderer.DrawText(g, lines[i], e.Font, p, col);
                // The next line is placed j + 1 font heights below the top, counting only the
                // lines actually drawn.
                p = new Point(e.Bounds.X, e.Bounds.Y + e.Font.Height * (j + 1));
                j++;
            }
        }
    }
}
