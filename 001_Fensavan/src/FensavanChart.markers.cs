/*
 * Manages the chart's markers, cursor markers, point tags, error windows, persistence layers, axis
 * label offsets and per-series statistics. Most setters follow one pattern. They return early when
 * the value is unchanged, store it in a field, call repaintHisto when aFrame.drawFlag is set, and
 * raise OnPropertyChanged with the property name. Per-series calls take an hDisplay index into the
 * histo array, where -1 or an out-of-range value usually selects every series. Most loops over
 * histo stop at the first null slot, so series are expected to fill a contiguous prefix. Tag state
 * lives in each series' m_tagColorArray: a point counts as tagged when its color differs from that
 * series' foreColor.
 */
namespace Fensavan
{
    using Fensavan.FensavanChartUtil;
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Windows;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds the cursor marker stroke and repaints the plot only while the cursor marker
        /// mode is non-zero. With mode 0 the new width is stored and used the next time the marker
        /// is drawn.
        /// </summary>
        private void setCursorMarkerWidth(int cursorMarkerWidth)
        {
            if (m_cursorMarkerWidth == cursorMarkerWidth)
            {
                return;
            }
            m_cursorMarkerWidth = cursorMarkerWidth;
            // The stroke combines the stored color and style with the new width, so it stays in
            // step with all three values.
            cursorMarkerStroke = FensavanConst.createStroke(m_cursorMarkerColor, m_cursorMarkerWidth, m_cursorMarkerStyle);
            if (m_cursorMarkerMode != 0)
            {
                if (aFrame.drawFlag)
                {
                    repaintHisto();
                }
            }
            OnPropertyChanged("cursorMarkerWidth");
        }

        private int getCursorMarkerWidth()
        {
            return m_cursorMarkerWidth;
        }

        private void setCursorMarkerXExtent(double cursorMarkerXExtent)
        {
            if (m_cursorMarkerXExtent == cursorMarkerXExtent)
            {
                return;
            }
            m_cursorMarkerXExtent = cursorMarkerXExtent;
            // cursorXPercent is set to -1.0 whenever the extent changes, so it no longer holds a
            // value computed for the old extent.
            cursorXPercent = -1.0;
            if (m_cursorMarkerMode != 0 && aFrame.drawFlag)
            {
                repaintHisto();
            }
            OnPropertyChanged("cursorMarkerXExtent");
        }

        private double getCursorMarkerXExtent()
        {
            return m_cursorMarkerXExtent;
        }

        private void setCursorMarkerYExtent(double cursorMarkerYExtent)
        {
            if (m_cursorMarkerYExtent == cursorMarkerYExtent)
            {
                return;
            }
            m_cursorMarkerYExtent = cursorMarkerYExtent;
            // Same reset as for the X extent, applied to the vertical percentage.
            cursorYPercent = -1.0;
            if (m_cursorMarkerMode != 0)
            {
                if (aFrame.drawFlag)
                {
                    repaintHisto();
                }
            }
            OnPropertyChanged("cursorMarkerYExtent");
        }

        private double getCursorMarkerYExtent()
        {
            return m_cursorMarkerYExtent;
        }

        /// <summary>
        /// The stored integer is converted to the enum through getFensavanMarkerModeFromInt. The
        /// setter below goes the other way through setMarkerMode, so out-of-range enum values are
        /// normalized there.
        /// </summary>
        private FensavanMarkerModeEnum getFensavanMarkerMode()
        {
            return getFensavanMarkerModeFromInt(m_markerMode);
        }

        private void setFensavanMarkerMode(FensavanMarkerModeEnum m)
        {
            setMarkerMode((int)m);
        }

        /// <summary>
        /// Unlike the cursor marker setters, this repaints only while the marker mode is 0. In
        /// modes 1 to 3 the color is stored and picked up at the next paint.
        /// </summary>
        private void setMarkerColor(Color markerColor)
        {
            if (m_markerColor == markerColor)
            {
                return;
            }
            m_markerColor = markerColor;
            if (m_markerMode == 0)
            {
                if (aFrame.drawFlag)
                {
                    repaintHisto();
                }
            }
            OnPropertyChanged("markerColor");
        }

        private Color getMarkerColor()
        {
            return m_markerColor;
        }

        private void setMarkerMode(int markerMode)
        {
            // Values outside 0..3 are turned into 0. For example, 5 and -1 both become 0, and 2
            // stays 2. If the current mode is already 0, passing an invalid value changes nothing
            // and raises no notification.
            markerMode = ((markerMode >= 0) && (markerMode <= 3)) ? markerMode : 0;
            if (m_markerMode == markerMode)
            {
                return;
            }
            m_markerMode = markerMode;
            if (aFrame.drawFlag)
            {
                repaintHisto();
            }
            OnPropertyChanged("markerMode");
        }

        private int getMarkerMode()
        {
            return m_markerMode;
        }

        /// <summary>
        /// Marker style, width and both extents are only stored and announced. No repaint is
        /// requested, so the change shows on the next paint of the plot.
        /// </summary>
        private void setMarkerStyle(int markerStyle)
        {
            if (m_markerStyle == markerStyle)
            {
                return;
            }
            m_markerStyle = markerStyle;
            OnPropertyChanged("markerStyle");
        }

        private int getMarkerStyle()
        {
            return m_markerStyle;
        }

        private void setMarkerWidth(int markerWidth)
        {
            if (m_markerWidth == markerWidth)
            {
                return;
            }
            m_markerWidth = markerWidth;
            OnPropertyChanged("markerWidth");
        }

        private int getMarkerWidth()
        {
            return m_markerWidth;
        }

        private void setMarkerXExtent(double markerXExtent)
        {
            if (m_markerXExtent == markerXExtent)
            {
                return;
            }
            m_markerXExtent = markerXExtent;
            OnPropertyChanged("markerXExtent");
        }

        private double getMarkerXExtent()
        {
            return m_markerXExtent;
        }

        private void setMarkerYExtent(double markerYExtent)
        {
            if (m_markerYExtent == markerYExtent)
            {
                return;
            }
            m_markerYExtent = markerYExtent;
            OnPropertyChanged("markerYExtent");
        }

        private double getMarkerYExtent()
        {
            return m_markerYExtent;
        }

        /// <summary>
        /// Applies the error window to every series and also records it as the chart-wide default.
        /// </summary>
        public int ErrorWindow(double XMax, double XMin, double YMax, double YMin)
        {
            return this.ErrorWindow(-1, XMax, XMin, YMax, YMin);
        }

        /// <summary>
        /// Returns -1 when hDisplay is below -1 or above n_display; otherwise it returns 0. The
        /// bounds are written to each selected series. The plot is repainted only if at least one
        /// touched series has its error window enabled and is displayed, so changing bounds on
        /// hidden series costs no redraw.
        /// </summary>
        public int ErrorWindow(int hDisplay, double XMax, double XMin, double YMax, double YMin)
        {
            int num;
            if ((hDisplay < -1) || (hDisplay > n_display))
            {
                return -1;
            }
            bool flag = false;
            int index = hDisplay;
            // index and num2 form the half-open range [index, num2). A handle h gives [h, h+1),
            // and -1 gives [0, n_display).
            int num2 = hDisplay + 1;
            if (hDisplay == -1)
            {
                index = 0;
                num2 = n_display;
                // Only the all-series form updates the chart-level e_ bounds; a single-series call
                // leaves them as they were.
                this.e_xmax = XMax;
                this.e_xmin = XMin;
                this.e_ymax = YMax;
                this.e_ymin = YMin;
            }
            for (num = index; num < num2; num++)
            {
                if (histo[num] == null)
                {
                    break;
                }
                histo[num].err_xmax = XMax;
                histo[num].err_xmin = XMin;
                histo[num].err_ymax = YMax;
                histo[num].err_ymin = YMin;
                if (histo[num].errWindowEnable && (histo[num].displayON != 0))
                {
                    flag = true;
                }
            }
            if (aFrame.drawFlag && flag)
            {
                repaintHisto();
            }
            return 0;
        }

        /// <summary>
        /// The new color is copied only to the series at lastDisp. The other series keep their own
        /// errorColor. isTagged moves lastDisp when it writes tags to the series at lastTagHisto.
        /// </summary>
        private void setErrorColor(Color errorColor)
        {
            if (m_errorColor == errorColor)
            {
                return;
            }
            m_errorColor = errorColor;
            if (histo[lastDisp] != null)
            {
                histo[lastDisp].errorColor = m_errorColor;
            }
            OnPropertyChanged("errorColor");
        }

        private Color getErrorColor()
        {
            return m_errorColor;
        }

        /// <summary>
        /// Every series up to the first null slot gets the new tagColor. Entries already written
        /// into m_tagColorArray keep the old color. They still count as tagged, because isTagged
        /// only compares against foreColor.
        /// </summary>
        private void setTagColor(Color tagColor)
        {
            if (m_tagColor == tagColor)
            {
                return;
            }
            m_tagColor = tagColor;
            for (int i = 0; i < n_display; i++)
            {
                if (histo[i] == null)
                {
                    break;
                }
                histo[i].tagColor = m_tagColor;
            }
            OnPropertyChanged("tagColor");
        }

        private Color getTagColor()
        {
            return m_tagColor;
        }

        private void setTagWidth(int tagWidth)
        {
            if (m_tagWidth == tagWidth)
            {
                return;
            }
            m_tagWidth = tagWidth;
            OnPropertyChanged("tagWidth");
        }

        private int getTagWidth()
        {
            return m_tagWidth;
        }

        /// <summary>
        /// Toggling tagging repaints the whole plot, because tagged points are drawn in their tag
        /// colors only while m_tagging is set.
        /// </summary>
        private void setTagging(bool tagging)
        {
            if (m_tagging != tagging)
            {
                this.m_tagging = tagging;
                if (aFrame.drawFlag)
                {
                    repaintHisto();
                }
                OnPropertyChanged("tagging");
            }
        }

        private bool isTagging()
        {
            return m_tagging;
        }

        public void ClearTags()
        {
            this.ClearTags(-1);
        }

        /// <summary>
        /// Does nothing when pTagColorArray is null. A valid hDisplay selects one series; any other
        /// value, including -1, selects all. Every point of each series that canApplyTagging is
        /// reset to its foreColor, which isTagged treats as untagged. The plot is repainted only
        /// when something was reset and tagging is shown.
        /// </summary>
        public void ClearTags(int hDisplay)
        {
            if (pTagColorArray != null)
            {
                int num;
                int num2;
                int num3;
                int num5;
                if ((hDisplay >= 0) && (hDisplay < n_display))
                {
                    num2 = hDisplay;
                    num = num2 + 1;
                }
                else
                {
                    num2 = 0;
                    num = n_display;
                }
                bool flag = false;
                for (num5 = num2; num5 < num; num5++)
                {
                    if (histo[num5] == null)
                    {
                        break;
                    }
                    if (histo[num5].canApplyTagging())
                    {
                        flag = true;
                        for (num3 = 0; num3 < histo[num5].npoints; num3++)
                        {
                            histo[num5].m_tagColorArray[num3] = histo[num5].foreColor;
                        }
                    }
                }
                if ((flag && this.m_tagging) && aFrame.drawFlag)
                {
                    repaintHisto();
                }
            }
        }

        /// <summary>
        /// Invalidates only histRoundRect, so scales and labels outside that rectangle are not
        /// redrawn by this call.
        /// </summary>
        internal void repaintHisto()
        {
            Invalidate(histRoundRect);
        }

        /// <summary>
        /// True for any non-zero m_marker. SetMarker stores 2 for on and 0 for off.
        /// </summary>
        private bool marker()
        {
            return (m_marker != 0);
        }

        /// <summary>
        /// An out-of-range handle falls back to the chart-wide marker state, and an empty slot
        /// reports false. Otherwise the series' own markerFlag decides.
        /// </summary>
        public bool GetMarker(int hDisplay)
        {
            if ((hDisplay < 0) || (hDisplay >= n_display))
            {
                return this.marker();
            }
            if (histo[hDisplay] == null)
            {
                return false;
            }
            return (histo[hDisplay].markerFlag != 0);
        }

        private bool marker(bool MarkerOn)
        {
            return this.SetMarker(MarkerOn, -1);
        }

        /// <summary>
        /// The chart-wide m_marker is set even when only one series is addressed. Unlike most
        /// methods here, the range is inclusive [index, num2] and null slots are skipped rather
        /// than ending the loop. Turning markers on flags only displayed series, while hidden ones
        /// keep their previous flag. Turning them off clears every series in range.
        /// </summary>
        public bool SetMarker(bool MarkerOn, int hDisplay)
        {
            this.m_marker = MarkerOn ? 2 : 0;
            int index = hDisplay;
            int num2;
            if ((index < 0) || (index >= n_display))
            {
                index = 0;
                num2 = n_display - 1;
            }
            else
            {
                num2 = index;
            }
            while (index <= num2)
            {
                if (histo[index] != null)
                {
                    if (this.m_marker == 0)
                    {
                        histo[index].markerFlag = 0;
                    }
                    else if (histo[index].displayON != 0)
                    {
                        histo[index].markerFlag = 1;
                    }
                }
                index++;
            }
            // setmarkerflag(1) runs only when switching on. Switching off relies on the per-series
            // flags cleared in the loop above.
            if (this.m_marker == 2)
            {
                this.setmarkerflag(1);
            }
            // When drawing is possible the layout is recomputed through prepareDraw; otherwise
            // changeScaleWidth is cleared.
            if (aFrame.drawFlag)
            {
                this.prepareDraw();
            }
            else
            {
                changeScaleWidth = 0;
            }
            return (this.m_marker != 0);
        }


        /// <summary>
        /// The value argument -1 makes isTagged read rather than write. This overload skips the
        /// n_display check that the others make, but with no series isTagged still returns false
        /// because its loop runs zero times.
        /// </summary>
        public bool IsTagged(int index, int hDisplay)
        {
            return this.isTagged(index, -1, hDisplay);
        }

        public bool IsTagged(int index)
        {
            if (n_display < 1)
            {
                return false;
            }
            return this.isTagged(index, -1, -1);
        }

        /// <summary>
        /// Index -1 with value -1 returns the chart-wide m_tagging flag, provided at least one
        /// series can apply tagging; otherwise it returns false.
        /// </summary>
        public bool IsTagged()
        {
            if (n_display < 1)
            {
                return false;
            }
            return this.isTagged(-1, -1, -1);
        }

        /// <summary>
        /// Passing 1 or 0 puts isTagged into write mode. This overload therefore tags or untags the
        /// point and returns the state it just wrote.
        /// </summary>
        public bool IsTagged(int index, int hDisplay, bool value)
        {
            if (n_display < 1)
            {
                return false;
            }
            return this.isTagged(index, value ? 1 : 0, hDisplay);
        }

        /// <summary>Sets the tagged.</summary>
        /// <param name="index">The index.</param>
        /// <param name="hDisplay">The h display.</param>
        /// <param name="value">The value.</param>
        public void SetTagged(int index, int hDisplay, bool value)
        {
            // Calls are ignored while there are no series, and the result of isTagged is
            // discarded.
            if (n_display >= 1)
            {
                isTagged(index, value ? 1 : 0, hDisplay);
            }
        }

        public void SetTagged(int index, bool value)
        {
            if (n_display >= 1)
            {
                isTagged(index, value ? 1 : 0, -1);
            }
        }

        /// <summary>
        /// Reads or writes tags depending on value: 0 or 1 writes, and any other value queries.
        /// Index -1, or anything below it, means every point. It returns false when pTagColorArray
        /// is null or no series in range can take the index. For example, with index 3, value 1 and
        /// two series of 10 and 2 points, point 3 of the first series gets its tagColor and the
        /// second series is skipped because 3 is not below 2.
        /// </summary>
        private bool isTagged(int index, int value, int hDisplay)
        {
            int num2;
            int num3;
            if (pTagColorArray == null)
            {
                return false;
            }
            if (index < -1)
            {
                index = -1;
            }
            bool flag2 = value == 1;
            int num = 0;
            int lastIndex = -1;
            if ((hDisplay >= 0) && (hDisplay < n_display))
            {
                num2 = hDisplay;
                num3 = num2 + 1;
            }
            else
            {
                num2 = 0;
                num3 = n_display;
            }
            for (int i = num2; i < num3; i++)
            {
                if (histo[i] == null)
                {
                    break;
                }
                // A series takes part only if it allows tagging and has more points than index.
                // Index -1 always passes the second test.
                if (histo[i].canApplyTagging() && (index < histo[i].npoints))
                {
                    // The first eligible series fixes the mode for the whole call. In query mode
                    // the method returns from that series alone; in write mode num becomes 1, so
                    // later series skip this branch.
                    if (num == 0)
                    {
                        if ((value >= 0) && (value <= 1))
                        {
                            num = 1;
                        }
                        else
                        {
                            if (index != -1)
                            {
                                return (histo[i].m_tagColorArray[index] != histo[i].foreColor);
                            }
                            return m_tagging;
                        }
                    }
                    if (index != -1)
                    {
                        histo[i].m_tagColorArray[index] = flag2 ? histo[i].tagColor : histo[i].foreColor;
                    }
                    else
                    {
                        for (int j = 0; j < histo[i].npoints; j++)
                        {
                            histo[i].m_tagColorArray[j] = flag2 ? histo[i].tagColor : histo[i].foreColor;
                        }
                    }
                    // lastTagHisto is recorded only if that series was actually written and is
                    // displayed. lastDisp then moves to it, and that changes which series
                    // setErrorColor updates.
                    if ((i == lastTagHisto) && (histo[i].displayON != 0))
                    {
                        lastIndex = i;
                    }
                }
            }
            if (num == 0)
            {
                return false;
            }
            if (lastIndex >= 0)
            {
                lastDisp = lastIndex;
            }
            // Writing all points repaints the whole plot. A single point invalidates only a
            // vertical strip covering that point's x position across the series in range.
            if (this.m_tagging && aFrame.drawFlag)
            {
                if (index == -1)
                {
                    repaintHisto();
                }
                else
                {
                    int num7;
                    int num8;
                    int num9 = 0;
                    int num10 = 0;
                    for (int k = num2; k < num3; k++)
                    {
                        if (histo[k] == null)
                        {
                            break;
                        }
                        if (index < histo[k].npoints)
                        {
                            int num6 = histo[k].ix[index];
                            // For dismode 2 or 4 the half-width is penWidth; otherwise it is
                            // xextent. For example, ix 100 with penWidth 2 gives [98, 102], and
                            // another series at ix 100 with xextent 5 widens the union to [95,
                            // 105].
                            if ((histo[k].dismode == 2) || (histo[k].dismode == 4))
                            {
                                num7 = num6 - histo[k].penWidth;
                                num8 = num6 + histo[k].penWidth;
                            }
                            else
                            {
                                num7 = num6 - histo[k].xextent;
                                num8 = num6 + histo[k].xextent;
                            }
                            if (k == num2)
                            {
                                num9 = num7;
                                num10 = num8;
                            }
                            else
                            {
                                if (num9 > num7)
                                {
                                    num9 = num7;
                                }
                                if (num10 < num8)
                                {
                                    num10 = num8;
                                }
                            }
                        }
                    }
                    // The strip is offset by the plot rectangle's left edge, so [95, 105] becomes
                    // X = 95 + histRect.X with Width 10. tagRect's Y and Height are not changed
                    // here and keep their earlier values.
                    tagRect.X = num9 + aFrame.histRect.X;
                    tagRect.Width = num10 - num9;
                    repaintTagging();
                }
            }
            return flag2;
        }

        protected internal void repaintTagging()
        {
            Invalidate(tagRect);
        }

        /// <summary>
        /// Copies tag colors of one series into ColorArray and returns how many were copied. Error
        /// codes are -1 for a bad handle or no tag array, -8 for a StartIndex outside the series,
        /// and -2 for a null ColorArray. An Npoints below 1 means up to the end of the series.
        /// </summary>
        public int GetTaggedColor(Color[] ColorArray, int Npoints, int StartIndex, int hDisplay)
        {
            int num;
            int num2;
            if (((hDisplay < 0) || (hDisplay >= n_display)) || ((histo[hDisplay] == null) || (histo[hDisplay].m_tagColorArray == null)))
            {
                return -1;
            }
            if ((num = Npoints) < 1)
            {
                num = histo[hDisplay].npoints;
            }
            if (((num2 = StartIndex) < 0) || (num2 >= histo[hDisplay].npoints))
            {
                return -8;
            }
            // The count is clipped to the series end and then to the array length. With 100
            // points, StartIndex 90, Npoints 20 and an array of 5, the count goes 20 to 10 to 5.
            // Points 90 to 94 are copied and 5 is returned.
            if ((num + num2) > histo[hDisplay].npoints)
            {
                num = histo[hDisplay].npoints - num2;
            }
            // From here on num is an exclusive end index rather than a count.
            num += num2;
            if (ColorArray == null)
            {
                return -2;
            }
            int length = ColorArray.Length;
            if (length < (num - num2))
            {
                num = num2 + length;
            }
            for (int i = num2; i < num; i++)
            {
                int index = i - num2;
                int num5 = (i < histo[hDisplay].npoints) ? i : (i - histo[hDisplay].npoints);
                ColorArray[index] = histo[hDisplay].m_tagColorArray[num5];
            }
            return (num - num2);
        }

        /// <summary>
        /// Sets both the control's ForeColor and the chart's own foreColor field. With randomData
        /// set, it also forces a full rescale and redraw.
        /// </summary>
        public void SetForeground(Color c)
        {
            if (foreColor != c)
            {
                this.ForeColor = c;
                this.foreColor = c;
                if (randomData)
                {
                    rescaleFlag = ScaleMode.full;
                    prepareDraw();
                }
                OnPropertyChanged("foreground");
            }
        }

        public Color GetForeground()
        {
            return foreColor;
        }


        private void setBackground(Color c)
        {
            if (backColor != c)
            {
                this.BackColor = c;
                // The complements cancel under XOR, so this ARGB equals the cursor marker color
                // XOR the new background. It is recomputed only here, so it follows the background
                // as of the last change.
                rev_cursorMarkerColor = Color.FromArgb(~(m_cursorMarkerColor.ToArgb()) ^ ~(c.ToArgb()));
                this.backColor = c;
                // backBrush is replaced with a new brush in the new color on every change.
                backBrush = new SolidBrush(this.BackColor);
                OnPropertyChanged("background");
            }
        }

        private Color getBackground()
        {
            return backColor;
        }


        private bool IsPopupEnabled()
        {
            return popupEnabled;
        }

        private void SetPopupEnabled(bool enabled)
        {
            if (popupEnabled != enabled)
            {
                popupEnabled = enabled;
                OnPropertyChanged("popupEnabled");
            }
        }


        public bool isZoomFlag()
        {
            return zoomFlag;
        }

        public void SetForceWidth(bool value)
        {
            if (forceWidth != value)
            {
                forceWidth = value;
                OnPropertyChanged("forceWidth");
            }
        }

        public bool IsForceWidth()
        {
            return forceWidth;
        }

        public double[] GetCurveFitResults(int hDisplay)
        {
            return histo[hDisplay].curveFitResults;
        }

        public int[] GetAnnotations(int handle)
        {
            return histo[handle].getAnnotationPoints();
        }

        public int[] GetStatuses(int handle)
        {
            return histo[handle].getStatusPoints();
        }

        /// <summary>
        /// An invalid handle yields the neutral scale 1.0. GetYDataShift likewise yields 0.0.
        /// </summary>
        public double GetYDataScale(int hDisplay)
        {
            if ((((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) && (histo[hDisplay] != null))
            {
                return histo[hDisplay].yScale;
            }
            return 1.0;
        }

        public double GetYDataShift(int hDisplay)
        {
            if ((((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) && (histo[hDisplay] != null))
            {
                return histo[hDisplay].yShift;
            }
            return 0.0;
        }

        /// <summary>
        /// A non-negative handle returns that series' maximum, or 0.0 if the handle is out of range
        /// or empty. A negative handle returns the largest maximum over all series up to the first
        /// null slot.
        /// </summary>
        public double GetYDataMax(int hDisplay)
        {
            if (hDisplay >= 0)
            {
                return (((hDisplay < n_display) && (histo[hDisplay] != null)) ? histo[hDisplay].getPlotDataMax(true) : 0.0);
            }
            // The seed is slightly below zero rather than the lowest double. It is returned only
            // when no series exist, since the first series always replaces it.
            double num = -1E-30;
            for (int i = 0; i < n_display; i++)
            {
                if (histo[i] == null)
                {
                    break;
                }
                double num2 = histo[i].getPlotDataMax(true);
                if ((i == 0) || (num2 > num))
                {
                    num = num2;
                }
            }
            return num;
        }

        /// <summary>
        /// A negative handle scans all series like GetYDataMax, but without forcing the first
        /// value. The 1E+30 seed is returned when no series exist, and also when every series'
        /// minimum exceeds it.
        /// </summary>
        public double GetYDataMin(int hDisplay)
        {
            if (hDisplay >= 0)
            {
                return (((hDisplay < n_display) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataMin(true) : 0.0);
            }
            double num = 1E+30;
            for (int i = 0; i < n_display; i++)
            {
                if (histo[i] == null)
                {
                    break;
                }
                double num2 = histo[i].getYDataMin(true);
                if (num2 < num)
                {
                    num = num2;
                }
            }
            return num;
        }

        public double GetYDataMean(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataMean(true) : 0.0;
        }

        public double GetYDataRms(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataRms(true) : 0.0;
        }

        public double GetYDataStdDiv(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataStdDiv(true) : 0.0;
        }

        /// <summary>
        /// The X getters call the same series methods as the Y getters, passing false instead of
        /// true, and return 0.0 for an invalid handle.
        /// </summary>
        public double GetXDataMax(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getPlotDataMax(false) : 0.0;
        }

        public double GetXDataMin(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataMin(false) : 0.0;
        }

        public double GetXDataMean(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataMean(false) : 0.0;
        }

        public double GetXDataRms(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataRms(false) : 0.0;
        }

        public double GetXDataStdDiv(int hDisplay)
        {
            return (((hDisplay >= 0) && (hDisplay < n_display)) && (histo[hDisplay] != null)) ? histo[hDisplay].getYDataStdDiv(false) : 0.0;
        }

        /// <summary>
        /// The cursor's stored pixel position is converted into data units by the series. The
        /// result is written into the shared mouseConvert buffer, which each call overwrites before
        /// element 0 is read.
        /// </summary>
        public double GetCursorXValue(int hDisplay)
        {
            if ((hDisplay < 0) || (hDisplay >= n_display) || (histo[hDisplay] == null))
            {
                return 0.0;
            }
            // cursorwy is used as the horizontal and cursorwx as the vertical pixel coordinate.
            // This matches GetCursorXPosition and SetCursorXPosition below.
            histo[hDisplay].getMousePosition(new System.Drawing.Point(cursorwy, cursorwx), mouseConvert);
            return mouseConvert[0];
        }

        public void lockCursorToCurrentScreenPosition(bool locked)
        {
            if (cursorLockedToCurrentScreenPosition != locked)
            {
                cursorLockedToCurrentScreenPosition = locked;
                // cursorStay is 0 while locked and 1 while free. Unlocking also releases the
                // cursor marker lock through LockCursorMarker(false).
                cursorStay = locked ? 0 : 1;
                if (!cursorLockedToCurrentScreenPosition)
                {
                    LockCursorMarker(false);
                }
            }
        }

        public int GetCursorXPosition()
        {
            return this.cursorwy;
        }

        /// <summary>
        /// Stores the new horizontal position and repaints the plot. It then draws the cursor
        /// marker at that x with the current vertical coordinate cursorwx.
        /// </summary>
        public void SetCursorXPosition(int cursor)
        {
            this.mMovePoint.X = cursor;
            if (aFrame.drawFlag)
            {
                repaintHisto();
            }
            this.drawCursorMarker(null, new System.Drawing.Point(cursor, this.cursorwx));
        }



        /// <summary>
        /// Invalidates the whole control rather than only the plot area.
        /// </summary>
        private void setPrintTextLine(bool print)
        {
            if (printTextLine != print)
            {
                printTextLine = print;
                Invalidate();
                OnPropertyChanged("printTextLine");
            }
        }

        private bool isPrintTextLine()
        {
            return printTextLine;
        }

        private void setAppendLineIndexInTextMode(bool append)
        {
            if (appendLineIndexInTextMode != append)
            {
                appendLineIndexInTextMode = append;
                OnPropertyChanged("appendLineIndexInTextMode");
            }
        }

        private bool isAppendLineIndexInTextMode()
        {
            return appendLineIndexInTextMode;
        }

        public int GetZoomIndex()
        {
            return zoomIndex;
        }

        /// <summary>
        /// Stores the flag without a change check or notification. Switching it off clears every
        /// persistence layer through PersistClear(-1).
        /// </summary>
        private void setPersistence(bool value)
        {
            persistenceOn = value;
            if (!value)
            {
                PersistClear(-1);
            }
        }

        /// <summary>
        /// Binds a persistence slot to a series and initializes it. Depth is raised to at least 1.
        /// A negative hDisplay picks the first series with displayON == 1 over the whole histo
        /// array and returns -1 if there is none. It returns -3 when all MAX_PERSIST slots are
        /// bound to other series; otherwise it returns the result of initPesist.
        /// </summary>
        public int PersistScreen(int hDisplay, int depth, bool memCopy, bool endlessFlag, Color persistColor)
        {
            int num;
            int num2;
            if (depth <= 1)
            {
                depth = 1;
            }
            if (hDisplay < 0)
            {
                for (num = 0; num < histo.Length; num++)
                {
                    if ((histo[num] != null) && (histo[num].displayON == 1))
                    {
                        hDisplay = num;
                        break;
                    }
                }
                if (hDisplay < 0)
                {
                    return -1;
                }
            }
            // keepColor is updated before a slot is found, so it changes even when the call then
            // returns -3.
            keepColor = persistColor;
            // First pass: reuse a slot already bound to this series, stopping at the first
            // never-used slot.
            for (num2 = 0; num2 < FensavanConst.MAX_PERSIST; num2++)
            {
                if ((persist[num2] == null) || (persist[num2].hisIndex == hDisplay))
                {
                    break;
                }
            }
            // If the first pass found no binding, a second pass takes the earliest released slot
            // (hisIndex < 0) or, failing that, the first null slot. For example, with slots [bound
            // to 0, released, null] and hDisplay 2, slot 1 is rebound instead of allocating slot
            // 2.
            if ((num2 >= FensavanConst.MAX_PERSIST) || (persist[num2] == null))
            {
                for (num2 = 0; num2 < FensavanConst.MAX_PERSIST; num2++)
                {
                    if ((persist[num2] == null) || (persist[num2].hisIndex < 0))
                    {
                        break;
                    }
                }
            }
            if (num2 >= FensavanConst.MAX_PERSIST)
            {
                return -3;
            }
            if (persist[num2] == null)
            {
                persist[num2] = new FensavanPersist(this, hDisplay);
            }
            else
            {
                persist[num2].hisIndex = hDisplay;
            }
            return persist[num2].initPesist(depth, memCopy, endlessFlag, persistColor);
        }

        /// <summary>
        /// Defaults endlessFlag to true; the overload below also defaults memCopy to true.
        /// </summary>
        public int PersistScreen(int hDisplay, int depth, bool memCopy, Color persistColor)
        {
            return this.PersistScreen(hDisplay, depth, memCopy, true, persistColor);
        }

        public int PersistScreen(int hDisplay, int depth, Color persistColor)
        {
            return this.PersistScreen(hDisplay, depth, true, persistColor);
        }

        /// <summary>
        /// Feeds new data to the layer bound to hDisplay, scanning only up to the first null slot.
        /// It returns 0 after refreshing, or -1 when no slot is bound to that series.
        /// </summary>
        public int RefreshPersistScreen(object Yarray, int hDisplay)
        {
            int index = 0;
            while (index < FensavanConst.MAX_PERSIST)
            {
                if (persist[index] == null)
                {
                    break;
                }
                if (persist[index].hisIndex == hDisplay)
                {
                    break;
                }
                index++;
            }
            if ((index < FensavanConst.MAX_PERSIST) && (persist[index] != null))
            {
                persist[index].refreshPesist(Yarray);
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// -1 clears every allocated slot; a specific handle clears only the first slot bound to
        /// it. Slots stay allocated and bound after clearing.
        /// </summary>
        public void PersistClear(int hDisplay)
        {
            for (int i = 0; i < FensavanConst.MAX_PERSIST; i++)
            {
                if (persist[i] == null)
                {
                    break;
                }
                if ((persist[i].hisIndex == hDisplay) || (hDisplay == -1))
                {
                    persist[i].clearPesist();
                    if (hDisplay >= 0)
                    {
                        break;
                    }
                }
            }
        }




        /// <summary>
        /// A null label passes the equality check and is always stored and announced. Only the X
        /// scale's label rectangle is invalidated.
        /// </summary>
        private void setXLeftLabel(string text)
        {
            if (XLeftLabel != null && XLeftLabel.Equals(text))
            {
                return;
            }

            XLeftLabel = text;
            Invalidate(sca[0].labelRect);
            OnPropertyChanged("xLeftLabel");
        }

        private String getXLeftLabel()
        {
            return XLeftLabel;
        }

        private void setXRightLabel(String text)
        {
            if (XRightLabel != null && XRightLabel.Equals(text))
            {
                return;
            }

            XRightLabel = text;
            // XRightLabelSetByUser is set on every change, including a change to null, and nothing
            // here clears it.
            XRightLabelSetByUser = true;
            Invalidate(sca[0].labelRect);
            OnPropertyChanged("xRightLabel");
        }

        private String getXRightLabel()
        {
            return XRightLabel;
        }




        /// <summary>
        /// The bit mask and Gantt base and height are only stored and announced. No repaint is
        /// requested here.
        /// </summary>
        public void SetBitDisplayMask(int value)
        {
            if (bitDisplayMask != value)
            {
                bitDisplayMask = value;
                OnPropertyChanged("bitDisplayMask");
            }
        }

        public int GetBitDisplayMask()
        {
            return bitDisplayMask;
        }

        public void SetGanttBitDisplayBase(double ganttBitBase)
        {
            if (ganttBitDisplayBase != ganttBitBase)
            {
                ganttBitDisplayBase = ganttBitBase;
                OnPropertyChanged("ganttBitDisplayBase");
            }
        }

        public double GetGanttBitDisplayBase()
        {
            return ganttBitDisplayBase;
        }

        public void SetGanttBitDisplayHeight(double ganttBitHeight)
        {
            if (ganttBitDisplayHeight != ganttBitHeight)
            {
                ganttBitDisplayHeight = ganttBitHeight;
                OnPropertyChanged("ganttBitDisplayHeight");
            }
        }

        public double GetGanttBitDisplayHeight()
        {
            return ganttBitDisplayHeight;
        }

        public void SetYAxisTickLabels(String[] ylabels, int start, int interval)
        {
            // Start and interval are stored only when labels are supplied. A null array keeps them
            // and just hides the labels.
            if (ylabels != null)
            {
                yLabelStart = start;
                yLabelInterval = interval;
            }
            SetYAxisTickLabels(ylabels);
        }

        public void SetYAxisTickLabels(String[] ylabel)
        {
            // The notification is raised before the labels change, and even when the same labels
            // are passed again.
            OnPropertyChanged("yLabel");
            if (ylabel == null)
            {
                // Hiding keeps the old ylab array, so GetYAxisTickLabels still returns the last
                // labels after a null call.
                ylabON = 0;
            }
            else
            {
                ylabON = 1;
                ylabLength = ylabel.Length;
                // The internal array is reused when the length matches. The strings are copied
                // into it, so later changes to the caller's array do not reach the chart.
                if (ylab == null || ylab.Length != ylabLength)
                {
                    ylab = new String[ylabLength];
                }
                for (int i = 0; i < ylabel.Length; i++)
                {
                    ylab[i] = ylabel[i];
                }
            }
        }

        public String[] GetYAxisTickLabels()
        {
            // Returns the chart's own array, so edits by the caller change the stored labels
            // directly.
            return ylab;
        }

        private void setYLabelDisplayOffset(int yLabelDisplayOffset)
        {
            if (this.yLabelDisplayOffset != yLabelDisplayOffset)
            {
                this.yLabelDisplayOffset = yLabelDisplayOffset;
                OnPropertyChanged("yLabelDisplayOffset");
            }
        }

        private int getYLabelDisplayOffset()
        {
            return yLabelDisplayOffset;
        }




        private FensavanLabelOffsetMode getFensavanLabelOffsetMode(int m)
        {
            // Integers not defined in FensavanLabelOffsetMode map to Normal.
            return Enum.IsDefined(typeof(FensavanLabelOffsetMode), m) ? (FensavanLabelOffsetMode)m : FensavanLabelOffsetMode.Normal;
        }

        /// <summary>
        /// sca[0] holds the X scale, sca[1] the Y scale and sca[2] the second Y scale. The enum
        /// setters pass their integer value to the clamping setters below.
        /// </summary>
        private FensavanLabelOffsetMode getFensavanXLabelOffsetMode()
        {
            return getFensavanLabelOffsetMode(sca[0].labelOffsetMode);
        }

        private void setFensavanXLabelOffsetMode(FensavanLabelOffsetMode m)
        {
            this.SetXAxisDisplayOffsetMode((int)m);
        }

        private FensavanLabelOffsetMode getFensavanYLabelOffsetMode()
        {
            return getFensavanLabelOffsetMode(sca[1].labelOffsetMode);
        }

        private void setFensavanYLabelOffsetMode(FensavanLabelOffsetMode m)
        {
            this.SetYAxisDisplayOffsetMode((int)m);
        }

        private FensavanLabelOffsetMode getFensavanSecondYLabelOffsetMode()
        {
            return getFensavanLabelOffsetMode(sca[2].labelOffsetMode);
        }

        private void setFensavanSecondYLabelOffsetMode(FensavanLabelOffsetMode m)
        {
            this.setSecondYAxisDisplayOffsetMode((int)m);
        }

        private void SetXAxisDisplayOffsetMode(int mode)
        {
            // Modes are clamped into 0..2, so -4 becomes 0 and 9 becomes 2. Switching to mode 0
            // also zeroes the stored offset, and any real change resets the zoom.
            if (mode < 0) mode = 0; else if (mode > 2) mode = 2;
            if (sca[0].labelOffsetMode != mode)
            {
                sca[0].labelOffsetMode = mode;
                if (mode == 0)
                {
                    sca[0].labelOffset = 0.0;
                }
                resetZoom(true);
                OnPropertyChanged("xLabelOffsetMode");
            }
        }

        private int GetXAxisDislayOffsetMode()
        {
            return sca[0].labelOffsetMode;
        }

        public double GetXAxisDisplayOffset()
        {
            return sca[0].labelOffset;
        }

        private void SetYAxisDisplayOffsetMode(int mode)
        {
            // Same clamping and reset as the X axis, applied to the Y scale.
            if (mode < 0) mode = 0; else if (mode > 2) mode = 2;
            if (sca[1].labelOffsetMode != mode)
            {
                sca[1].labelOffsetMode = mode;
                if (mode == 0)
                {
                    sca[1].labelOffset = 0.0;
                }
                resetZoom(true);
                OnPropertyChanged("yLabelOffsetMode");
            }
        }

        private int GetYAxisDislayOffsetMode()
        {
            return sca[1].labelOffsetMode;
        }

        public double GetYAxisDisplayOffset()
        {
            return sca[1].labelOffset;
        }

        private void setSecondYAxisDisplayOffsetMode(int mode)
        {
            // Same clamping and reset, applied to the second Y scale.
            if (mode < 0) mode = 0; else if (mode > 2) mode = 2;
            if (sca[2].labelOffsetMode != mode)
            {
                sca[2].labelOffsetMode = mode;
                if (mode == 0)
                {
                    sca[2].labelOffset = 0.0;
                }
                resetZoom(true);
                OnPropertyChanged("secondYLabelOffsetMode");
            }
        }

        private int getSecondYAxisDislayOffsetMode()
        {
            return sca[2].labelOffsetMode;
        }

        public double getSecondYAxisDisplayOffset()
        {
            return sca[2].labelOffset;
        }

        // Sets the display mode of every displayed histogram.
        public void SetDisplayMode(FensavanPlotMode apm)
        {
            // Scans the whole histo array, skipping null slots instead of stopping at the first,
            // and changes only series with displayON == 1.
            for (int i = 0; i < histo.Length; i++)
            {
                if (histo[i] != null && histo[i].displayON == 1)
                {
                    histo[i].SetDisplayMode((int)apm);
                }
            }

            setPlotMode(apm);
            // After an explicit call ignoreSuggestedDrawMode stays true. Nothing here sets it
            // back.
            ignoreSuggestedDrawMode = true;
        }

        // Returns the display mode of the first displayed histogram. If none is available assumes polyline.
        public FensavanPlotMode GetDisplayMode()
        {
            // Find a valid histogram and return its display mode.
            for (int i = 0; i < histo.Length; i++)
            {
                // Hidden series are passed over, so a chart whose only series are hidden reports
                // polyline.
                if (histo[i] != null && histo[i].displayON == 1)
                {
                    return (FensavanPlotMode)histo[i].GetDisplayMode();
                }
            }
            return FensavanPlotMode.polyline;
        }

        /// <summary>
        /// Public entry point that recomputes the layout through prepareDraw, regardless of
        /// aFrame.drawFlag.
        /// </summary>
        public void RedrawContent()
        {
            this.prepareDraw();
        }




        private void setTextAntiAliasing(bool antialias)
        {
            if (textAntiAliasing != antialias)
            {
                textAntiAliasing = antialias;
                OnPropertyChanged("textAntiAliasing");
            }
        }

        private bool isTextAntiAliasing()
        {
            return textAntiAliasing;
        }

        /// <summary>
        /// The flag is only stored and announced. No statistics are recomputed here.
        /// </summary>
        private void setWeightedStatistics(bool weightStatitics)
        {
            if (weightStatistics != weightStatitics)
            {
                weightStatistics = weightStatitics;
                OnPropertyChanged("weightedStatistics");
            }
        }

        private bool isWeightedStatistics()
        {
            return weightStatistics;
        }

        private void setChartToolTipText(String value)
        {
            // The first non-null text is kept in startupToolTipText, and later calls do not
            // overwrite it. The getter reads the text back from the tooltip component, not from
            // that field.
            if (startupToolTipText == null)
            {
                startupToolTipText = value;
            }

            this.fensavanToolTip.SetToolTip(this, value);
        }

        private String getChartToolTipText()
        {
            return fensavanToolTip.GetToolTip(this);
        }

        /// <summary>Shows the more options context.</summary>
        /// <param name="value">The value.</param>
        public void ShowMoreOptionsContext(bool value)
        {
            this.cm.MoreOptions = value;
        }

        public void OnMoreOptionsClick(object sender, EventArgs e)
        {
            // Forwards the click with the original sender and arguments, and does nothing when no
            // handler is attached.
            this.ContextMenuMoreOptionsClick?.Invoke(sender, e);
        }

        /// <summary>Sets the more options list.</summary>
        /// <param name="optionsList">The options list.</param>
        public void SetMoreOptionsList(String optionsList)
        {
            this.cmMoreOptionsList = optionsList;
        }

        /// <summary>Sets the graph visible.</summary>
        /// <param name="id">The identifier.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetGraphVisible(int id, bool visible)
        {
            // A displayed series is hidden through ClearScreen, and a hidden one is shown through
            // RecallScreen. Any other combination, or a displayON value other than 0 or 1, does
            // nothing. An invalid id or empty slot throws inside the try, and the exception is
            // recorded through FensavanUtils.AddExceptionToList rather than passed to the caller.
            try
            {
                if ((histo[id].displayON == 1) && !visible)
                {
                    this.ClearScreen(id);
                }
                else if ((histo[id].displayON == 0) & visible)
                {
                    this.RecallScreen(id);
                }
            }
            catch (Exception e)
            {
                FensavanUtils.AddExceptionToList(e);
            }
        }
    }
}
