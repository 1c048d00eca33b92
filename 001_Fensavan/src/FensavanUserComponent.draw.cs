using System;
using System.Drawing;
using System.ComponentModel;
using Fensavan.FensavanChartUtil;


namespace Fensavan
{
  ////  ----------------------------------------------------
  //// Start of FensavanChart Drawing methods
  //// ----------------------------------------------------

  public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
  {

    /// <summary>
    /// Sets the flags to used by the draw methods in order to limit resolution of the drawing when there are many data points.
    /// </summary>
    /// <param name="repaintable">
    ///   <code>true</code> indicates to do incremental draw; <code>false</code> requires whole screen clear and redraw. 
    /// </param>
    /// <param name="hDisp">
    ///   the index of the specific histogram  to redraw; if equal to -1 redraw all histograms.
    /// </param>
    ///
    internal void prepareDraw(bool repaintable, int hDisp)
    {
      // Incremental drawing is allowed only when the caller asks for it and nothing forces a full
      // redraw: no pending ticks, no axis rescale and no text rescale. It is computed before the
      // thread check so the value is in place even when the work is re-posted.
      noInvalidate = repaintable && !drawTicks && (int)rescaleFlag == 0 && rescaleTextFlag == 0;
      // Calls from a non-UI thread are re-posted to the UI thread through BeginInvoke and return
      // at once; the counter still rises so other code can see that a draw is pending.
      if (listTextBox.InvokeRequired)
      {
        ++isPrepareDraw;
        listTextBox.BeginInvoke(new prepareDrawDelegate(prepareDraw), new object[] { repaintable, hDisp } );
        return;
      }
      
      // The histogram array is locked for the whole pass so that Draw and getNextDisplaySlot,
      // which lock the same object, cannot add or replace slots while they are being mapped.
      lock (histo)
      {
        ++isPrepareDraw;

        int i;
        int min, max;

        // Test data is produced only when both the X and Y user ranges are non-empty; otherwise
        // the block is skipped and existing data is left alone.
        if (randomData && (sca[0].usermax > sca[0].usermin) && (sca[1].usermax > sca[1].usermin))
        {
          // The 512-entry sine table is filled once and reused on every later call.
          if (!RandomInitialized)
          {
            for (i = 0; i < 512; ++i) g_rdata[i] = Math.Sin(i*6.2832/512.0);
            RandomInitialized = true;
          }
          // One point per X user unit plus one, with at least one point. For example, a userSize
          // of 99.5 gives db 100.5 and 100 points.
          double db = sca[0].userSize + 1.0;
          if (db < 1.0) db = 1.0;
          int ints = (int)db;
          double[] data = new double[ints];
          for (i = 0; i < ints; ++i)
          {
            // Each value spans from usermin to usermin + userSize, because (1 + sin) runs from 0
            // to 2. With fewer than 512 points the table is stepped by 512/db so that one full
            // sine period still fits; with 512 or more the period repeats every 512 points.
            data[i] = sca[1].usermin + (1+g_rdata[(ints >= 512) ? (i%512) : ((int)(i*512.0/db))%512])*sca[1].userSize/2;
          }

          if (histo[0] == null) histo[0] = new FensavanHisto(this,  0);
          // The display settings below are copied only when setHisto reports success (0), so a
          // failed load leaves slot 0 unchanged.
          if (histo[0].setHisto(data, null, null, null, 0, 0, foreColor, Color.Empty) == 0)
          {
            if (wrapAround) histo[0].getMaxWindow();
            aFrame.drawFlag = true;
            histo[0].displayON = 1;

            histo[0].displayModeSetting = displayMode;
            histo[0].dismode = globalDisplayMode;
            histo[0].disDots = enableDots;
            histo[0].disBarHisto = enableBarlineHisto;
            histo[0].xext = _XExtent;
            histo[0].yext = _YExtent;
            histo[0].colorfilled = colorFilled;
            histo[0].plotFilled = plotFilled;

            loadXYindex = lastDisp = 0;
          }
        }

        // Data limits are recalculated only for a full rescale while not zoomed, so that a zoomed
        // window is not reset to the data extent.
        if (!isZoomedFlag && rescaleFlag == ScaleMode.full)
        {
          setlimit();
          sca[0].scaleToGrid();
        }
        // All three scales are rescaled, including the secondary Y. The argument tells xyscale
        // whether the rescale is full or partial.
        if ((int)rescaleFlag != 0)
        for (i = 0; i < 3; ++i)
        {
          sca[i].xyscale(rescaleFlag == ScaleMode.full);
        }

       // The background region is rebuilt only when the axes or ticks change.
       if (((int)rescaleFlag != 0) || drawTicks)
          convertBackgroundRegion(false);
        

        // An out-of-range hDisp, including -1, means every slot is mapped; otherwise only that one
        // slot is mapped.
        if (hDisp < 0 || hDisp >= n_display)
        {
          min = 0;
          max = n_display;
        }
        else
        {
          min = hDisp;
          max = hDisp + 1;
        }
        if (aFrame.drawFlag)
        {
          for (i = min; i < max; ++i)
          {
            // Slots are filled in order, so the first null slot ends the list.
            if (histo[i] == null)
              break;
            // A hidden slot is skipped unless it is the start slot, because the start slot also
            // sets up the frame offsets and the text box state.
            if (histo[i].displayON == 0 && i != m_histstart)
              continue;
            if (i == m_histstart)
            {
              aFrame.getOxleftright(histo[i], sca[0]);
            }
            // Wrap indices are recomputed only on a rescale of a linear X axis.
            if (wrapAround && ((int)rescaleFlag != 0) && !sca[0].logScale)
              histo[i].setwrapindex();
            // Point-marker and fit-partner plots keep their own extents.
            if (!histo[i].isPointMarkerPlot && !histo[i].isFitPlot)
              histo[i].setExtent();
            if (i == m_histstart)
            {
              // Mode 7 shows its data as a list in the text box, so the list is emptied; any other
              // mode hides the text box.
              if (histo[i].dismode == 7)
                clearListTextBox();
              else listTextBox.Visible = false;
            }
            
            histo[i].mapScreen(-1);
          }
        }

        if (rescaleTextFlag > 0)
        {
          for (i = 0; i < n_text; ++i)
          {
            // Text slots are filled in order, so the first null slot ends the list.
            if (ptext[i] == null)
              break;
            ptext[i].rescaleText(rescaleTextFlag);
          }
        }

        if (((int)rescaleFlag != 0) || drawTicks)
        {
          // A frozen cursor keeps its user-coordinate position, so after a rescale its screen
          // point is recomputed from that position.
          if (cursorStay > 0)
          {
            mMovePoint.X = sca[0].getScreenPosition(cursorXposition);
            mMovePoint.Y = sca[1].getScreenPosition(cursorYposition);
          }
        }

        // yzero is the pixel row of the baseline within histRect. On a log scale, or when all
        // values are positive, it is the bottom edge. When the range spans zero it is the row of Y
        // = 0: for example, min -25 with dispSize 100 on a height of 400 gives 400 × (1 − 0.25) =
        // 300. When all values are negative it is the top edge.
        if (sca[1].logScale)
          yzero = aFrame.histRect.Height;
        else if (sca[1].max >= 0 && sca[1].min <= 0)
          yzero = (int)(aFrame.histRect.Height*(1 + sca[1].min/sca[1].dispSize));
        else if (sca[1].max > 0 && sca[1].min > 0)
          yzero =  aFrame.histRect.Height;
        else
          yzero = 0;

        if (noInvalidate) // incremental draw
        {
          // An incremental draw of one slot falls back to a full repaint when drawOneHist reports
          // that it could not draw; all slots are repainted at once.
          if (min+1 != max || drawOneHist(min) == false)
            repaintHisto();
        }
        else if ((int)rescaleFlag > 0 || drawTicks)           // complete draw
        {
          if (Visible)
            Invalidate();
        }
        else if (Visible)
          repaintHisto();

        // The pending flags are reset only after all the work above, so that a call made during
        // the pass is not lost.
        rescaleTextFlag = 0;
        rescaleFlag = ScaleMode.none;

        drawTicks = false;
        histIndex = -1;
        isPrepareDraw = 0;
      }
    }


    /// <summary>
    ///   Gets the <see cref="FensavanPlotMode"/> enum type from an int.
    /// </summary>
    /// <param name="m">
    ///   the int to be converted.
    /// </param>
    /// <returns>
    ///   a <see cref="FensavanPlotMode"/> enum type.
    /// </returns>
    ///
    public static FensavanPlotMode GetPlotMode(int m)
    {
      // Undefined integers map to polyline instead of throwing an exception.
      if (Enum.IsDefined(typeof(FensavanPlotMode), m))
        return (FensavanPlotMode)m;
      else
        return FensavanPlotMode.polyline;
      
    }
   

    /// <summary>
    ///   Gets or sets the display mode used by all function Draw and AppendScreen methods to display the data.
    /// </summary>
    /// <value>
    ///   <see cref="FensavanPlotMode"/> enum type determined by the plotMode attribute.
    /// </value>
    ///
    private FensavanPlotMode getPlotMode()
    {
      return GetPlotMode(displayMode);
    }
    private void setPlotMode(FensavanPlotMode m)
    {
      setDisplayMode((int)m);
    }
    private void setGlobalDisplayMode()
    {
      globalDisplayMode = displayMode;
      // Combined modes above 7 are split into a base draw mode (globalDisplayMode) plus the dot
      // and bar-line flags. Modes 7 and below are drawn as they are, with both flags cleared.
      if (displayMode > 7)
      {
        if (displayMode == (int)FensavanPlotMode.histogram_rastering_dots)
          globalDisplayMode = (int)FensavanPlotMode.histogram_rastering;
        if (displayMode == (int)FensavanPlotMode.polyline_dots)
          globalDisplayMode = (int)FensavanPlotMode.polyline;
        if (displayMode == (int)FensavanPlotMode.barline_dots)
          globalDisplayMode =(int)FensavanPlotMode.barline;
        if (displayMode == (int)FensavanPlotMode.histogram_dots)
          globalDisplayMode = (int)FensavanPlotMode.histogram;

        // This is the default for every combined mode; the branches below override it for
        // polyline_cross and the modes from annotation on.
        enableDots = (displayMode == (int)FensavanPlotMode.barline_histo) ? 0 : 1;

        if (displayMode == (int)FensavanPlotMode.polyline_cross)
        {
          globalDisplayMode = 0;
          enableDots = 2; // polyDots along with line vectors
        }
        
        // This chain is separate from the checks above, so polyline_cross falls through to
        // the final else and clears the bar-line flag.
        if (displayMode == (int)FensavanPlotMode.barline_histo || displayMode == (int)FensavanPlotMode.barline_histo_dots)
        {
          globalDisplayMode = (int)FensavanPlotMode.barline;
          enableBarlineHisto = 1;
        }
        else if (displayMode >= (int)FensavanPlotMode.annotation)
        {
          globalDisplayMode = displayMode;
          enableDots = 0;
        }
        else
          enableBarlineHisto = 0;
      }
      else
      {
        enableDots = 0;
        enableBarlineHisto = 0;
      }
    }
    public void SetPlotMode(int hDisplay, FensavanPlotMode mode)
    {
      // A negative index is clamped to slot 0 instead of being rejected.
      if (hDisplay < 0) hDisplay = 0;
      if (hDisplay >= n_display || histo[hDisplay] == null) return;
      histo[hDisplay].dismode = (int)mode;
    }
    

    /// <summary>
    ///   Turns cursor marker mode On (called freeze mode in DOS version) or Off,
    ///   and sets the position when Enable is <c>true</c>.
    /// </summary>
    /// <param name="Enable">
    ///   <c>true</c> indicates Freeze mode.
    /// </param>
    /// <returns>
    ///   the status of the lock, either locked or unlocked.
    /// </returns>
    /// <remarks>
    ///   A right mouse will toggle the cursor between freeze and fluid mode.
    /// </remarks>
    ///
    public int LockCursorMarker(bool Enable)
    {
      return LockCursorMarker(Enable, false, 0, false, 0);
    }
    /// <summary>
    ///   Turns cursor marker mode On (called freeze mode in DOS version) or Off,
    ///   and sets the position when Enable is <c>true</c>.
    /// </summary>
    /// <param name="Enable">
    ///   <c>true</c> indicates Freeze mode.
    /// </param>
    /// <param name="Xposition">
    ///   initial user X coordinate position of the cursor.
    /// </param>
    /// <param name="Yposition">
    ///   initial user Y coordinate position of the cursor.
    /// </param>
    /// <returns>
    ///   the status of the lock, either locked or unlocked.
    /// </returns>
    /// <remarks>
    ///   A right mouse will toggle the cursor between freeze and fluid mode.
    /// </remarks>
    ///
    public int LockCursorMarker(bool Enable, double Xposition, double Yposition)
    {
      return LockCursorMarker(Enable, true, Xposition, true, Yposition);
    }

    /// <summary>
    ///   Toggles cursor marker mode either On (called freeze mode in DOS version) or Off, depending on Enable value,
    ///   and sets the position when Enable is <c>true</c>.  
    /// </summary>
    /// <param name="Enable">
    ///   <c>true</c> indicates Freeze mode.
    /// </param>
    /// <param name="xInput">
    ///   <code>true</code> indicates convert the display position xPt into user coordinate Xposition, else <code>false</code>. 
    /// </param>
    /// <param name="Xposition">
    ///   initial user X coordinate position of the cursor.
    /// </param>
    /// <param name="yInput">
    ///   <code>true</code> indicates convert the display position yPt into user coordinate Yposition, else <code>false</code>. 
    /// </param>
    /// <param name="Yposition">
    ///   initial user Y coordinate position of the cursor.
    /// </param>
    /// <returns>
    ///   the status of the lock, either locked or unlocked.
    /// </returns>
    /// <remarks>
    ///   A right mouse will toggle the cursor between freeze and fluid mode.
    /// </remarks>
    ///
    public int LockCursorMarker(bool Enable, bool xInput, double Xposition, bool yInput, double Yposition)
    {
      // The marker is always flagged for painting, even when the call returns early.
      paintCursorMarker = true;

      // While the cursor is locked to its screen position, the freeze state cannot be changed; the
      // current state is returned.
      if (cursorLockedToCurrentScreenPosition)
        return cursorStay;

      // Returns -1 when no marker mode (horizontal or vertical) is enabled.
      if (m_cursorMarkerMode == 0) return -1;
      int t = Enable ? 1 : 0;
      if ((cursorStay = t) > 0)
      {
        // For each axis, either the given user position moves the screen point, or the current
        // screen point supplies the user position. Both are stored so that prepareDraw can place
        // the marker again after a rescale.
        if (xInput)
          mMovePoint.X = sca[0].getScreenPosition(Xposition);
        else
          Xposition = sca[0].getUserPosition(mMovePoint.X);

        if (yInput)
          mMovePoint.Y = sca[1].getScreenPosition(Yposition);
        else
          Yposition = sca[1].getUserPosition(mMovePoint.Y);

        cursorXposition = Xposition;
        cursorYposition = Yposition;
      }
      if (aFrame.drawFlag)
        repaintHisto();

      return t;
    }

    private void drawCursorMarker(Graphics g2d, Point point)
    {
      if (!paintCursorMarker)
        return;

      // With no Graphics object, painting is turned off and nothing is drawn.
      if (g2d == null)
      {
          paintCursorMarker = false;
        return;
      }

      bool doDelete = g2d != null;

      // The names are swapped: cursorwx holds the screen Y and cursorwy holds the screen X. The
      // DrawLine calls below rely on this.
      cursorwx = point.Y; 
      cursorwy = point.X;

      if (doDelete)
      {
        // Converts to coordinates relative to histRect. The same offsets are added back at the end
        // so that the stored values stay absolute.
        cursorwx -= aFrame.histRect.Y;
        cursorwy -= aFrame.histRect.X;
      }
      if((m_cursorMarkerMode & 1) > 0)
      {
        if (doDelete)
        {
          // A negative percent means not yet computed. It is derived once and cached: a negative
          // extent means the full width, otherwise the half-extent as a fraction of the tick span,
          // taken in decades on a log axis. For example, an extent of 10 over a tick span of 100
          // gives 0.05, which is 20 pixels on a 400-pixel width.
          if (cursorXPercent < 0)
          {
	          if (m_cursorMarkerXExtent < 0.0)
		          cursorXPercent = 1.0;
	          else
		          cursorXPercent = (sca[0].logScale ? Math.Log(m_cursorMarkerXExtent)/Math.Log(10.0) : m_cursorMarkerXExtent)/(sca[0].tick_max-sca[0].tick_min)/2.0;
          }
          cursorix = (int)(aFrame.histRect.Width*cursorXPercent);
        }
        // Bit 1 of the mode selects the horizontal line, centred on the point and reaching
        // cursorix to each side.
        g2d.DrawLine(cursorMarkerStroke,cursorwy-cursorix, cursorwx, cursorwy+cursorix, cursorwx); // horiz line
      }
      // Bit 2 selects the vertical line. Both bits can be set at once.
      if((m_cursorMarkerMode & 2) > 0)
      {
        if (doDelete)
        {
          // The same lazy calculation as for X, using the display size of the Y scale instead of
          // the tick span.
          if (cursorYPercent < 0)
          {
	          if (m_cursorMarkerYExtent < 0.0)
		          cursorYPercent = 1.0;
	          else
		          cursorYPercent = (sca[1].logScale ? Math.Log(m_cursorMarkerYExtent)/Math.Log(10.0) : m_cursorMarkerYExtent)/sca[1].dispSize/2.0;
	        }
          cursoriy = (int)(aFrame.histRect.Height*cursorYPercent);
        }
        g2d.DrawLine(cursorMarkerStroke,cursorwy, cursorwx-cursoriy, cursorwy, cursorwx+cursoriy); // vertical line
      }

      if (doDelete)
      {
        cursorwx += aFrame.histRect.Y;
        cursorwy += aFrame.histRect.X;
      }

      // Records that a marker was drawn; 2 means it was drawn relative to histRect.
      cursorMarkerFlag = (doDelete) ? 2 : 1;
        
    }
    private void setZoomingWindow(int bufferedZoomFlag)
    {
      // The zoom icon is a square pinned to the top-right corner of the plot area: 20 pixels when
      // the zoom is buffered, 36 otherwise.
      aFrame.ZoomExtent = (bufferedZoomFlag != 0) ? 20 : 36;
      aFrame.zoomIcon =  new Rectangle(aFrame.histRect.X+aFrame.histRect.Width-aFrame.ZoomExtent,aFrame.histRect.Y+1,aFrame.ZoomExtent-1,aFrame.ZoomExtent-1);

    }

    ////  ----------------------------------------------------
    //// method 18  FENSAVAN text functions
    //// ----------------------------------------------------
    // returns a string of the text send to the printer
    /// <summary>
    /// Gets specified text to the printer and returns it as a string.
    /// </summary>
    /// <param name="leftBottom">
    ///   <code>array[0]</code> is the user left position and <code>array[1]</code> 
    ///   is the user bottom position on the printer page or buffer.
    /// </param>
    /// <param name="size">
    ///   Scaled size in user coordinates to be printed at the absolute
    ///   Position above and the user position and it's <code>array[0] = xsize</code>
    ///   and <code>array[1] = ysize</code>.
    /// </param>
    /// <param name="position">
    ///   <code>array[0]</code> is the user left position and <code>array[1]</code> 
    ///   is the user bottom position on the printer page or buffer.
    /// </param>
    /// <param name="hText">
    ///   0 for user text or an integer for a particular histogram label.
    /// </param>
    /// <returns>
    ///   A string containing the text sent.
    /// </returns>
    ///
    public string GetPrintedText(double[] leftBottom, double[] size, double[] position, int hText)
    {
      // An invalid index returns a message string instead of throwing an exception.
      if (hText < 0 || hText >= n_text || ptext[hText] == null)
        return "Input Error!";
      return ptext[hText].getPrintedText(leftBottom, size, position);
    }


    ////  ----------------------------------------------------
    //// method 31-4 & 35 & 36 & 38 & 58 get left right aft position
    //// ----------------------------------------------------
    /// <summary>
    ///   Gets whether or not the plot is zoomed in.
    /// </summary>
    /// <returns>
    ///   <code>true</code> if zoomed in and <code>false</code> if not.
    /// </returns>
    ///
    public bool IsZoomed() { return isZoomedFlag; }
    /// <summary>
    ///   Gets the pixel distance of the left edge of the Histogram from the chart border.
    /// </summary>
    /// <returns>
    ///   the pixel distance from the edge.
    /// </returns>
    ///
    public int GetHistogramOffsetLeft() { return aFrame.xleft; }
    /// <summary>
    ///   Gets the pixel distance of the right edge of the Histogram from the chart border.
    /// </summary>
    /// <returns>
    ///   the pixel distance from the edge.
    /// </returns>
    ///
    public int GetHistogramOffsetRight() { return aFrame.histRect.Width - aFrame.xright; }


    ////  ----------------------------------------------------
    //// method 32  FENSAVAN modify axis for changing scale
    //// ----------------------------------------------------
    /// <summary>
    ///   Gets the left plot boundary in user coordinates.
    /// </summary>
    /// <returns>
    ///   the left boundary value.
    /// </returns>
    ///
    public double GetScaleLeft() { return sca[(int)ScalePosition.horizontal].getMin(); }
    /// <summary>
    ///   Gets the right plot boundary in user coordinates.
    /// </summary>
    /// <returns>
    ///   the right boundary value.
    /// </returns>
    ///
    public double GetScaleRight() {  return sca[(int)ScalePosition.horizontal].getMax(); }
    /// <summary>
    ///   Gets the top plot boundary in user coordinates.
    /// </summary>
    /// <returns>
    ///   the top boundary value.
    /// </returns>
    ///
    public double GetScaleTop() { return sca[(int)ScalePosition.vertical].getMax();}
    /// <summary>
    ///   Gets the bottom plot boundary in user coordinates.
    /// </summary>
    /// <returns>
    ///   the bottom boundary value.
    /// </returns>
    ///
    public double GetScaleBottom() { return sca[(int)ScalePosition.vertical].getMin(); }


    ////  ----------------------------------------------------
    //// method 40 & 41 & 43 modify x axis to add axis attribute
    //// ----------------------------------------------------
    private int loadAxis(int index, bool AxisOn, object PositionArray, int ArraySize, Color[] ColorArray, int[] StyleArray,int[] WidthArray)
    {
      // x counts changes, so a repaint happens only when the on/off state or the boundary data
      // actually changed.
      int x = (axis[index].axisON == AxisOn) ? 0 : 1;
      axis[index].axisON = AxisOn;
      // -1 means toggle only and keep the existing positions; any other value below 1 is rejected
      // after the on/off state has already been applied.
      if (ArraySize < 1 && ArraySize != -1)
        return -1;
      if (ArraySize != -1)
      {
        x +=( axis[index].loadData(ArraySize,PositionArray, ColorArray,StyleArray,WidthArray) );
      }
      if (x != 0 && aFrame.drawFlag)
        repaintHisto();
      return 0;
    }
    /// <summary>
    ///   Turn on or off the horizontal xaxis at left and right delineating boundaries.
    /// </summary>
    /// <param name="AxisOn">
    ///   <c>true</c> turns on, <c>false</c> turns off.
    /// </param>
    /// <returns>
    ///   zero normal, or a nonzero if an error occurs.
    /// </returns>
    ///
    public int xAxis(bool AxisOn)
    {
      return loadAxis((int)ScalePosition.horizontal, AxisOn, null, -1, null, null, null);
    }
    /// <summary>
    ///   Turn on or off the vertical yaxis at top and bottom delineating boundaries.
    /// </summary>
    /// <param name="AxisOn">
    ///   <c>true</c> turns on, <c>false</c> turns off.
    /// </param>
    /// <returns>
    ///   zero normal, or a nonzero if an error occurs.
    /// </returns>
    ///
    public int yAxis(bool AxisOn)
    {
      return loadAxis((int)ScalePosition.vertical, AxisOn, null, -1, null, null, null);
    }
    /// <summary>
    ///   Toggles the horizontal xaxis (loadType = 0) or the vertical yaxis (loadType = 1)
    ///   and allows to specify user coordinate boundary positions and thier colors.
    /// </summary>
    /// <param name="AxisOn">
    ///   <c>true</c> turns on, <c>false</c> turns off.
    /// </param>
    /// <param name="PositionArray">
    ///   An array of <see cref="Double"/> values to specify the user coordinate positions
    ///   of the boundary limits.
    /// </param>
    /// <param name="ArraySize">
    ///   Number to specify the length of the PositionArray and ColorArray.
    /// </param>
    /// <param name="ColorArray">
    ///   An array of <see cref="Color"/> values to specify the colors
    ///   of the corresponding boundary limit delineations.
    /// </param>
    /// <param name="StyleArray">
    ///   An array of <see cref="Int32"/> values to specify the style of each of the
    ///   boundary limits delineations; 0 is a solid line; 1 is a dashed line; 2 is a dotted line.
    /// </param>
    /// <param name="WidthArray">
    ///   An array of <see cref="Int32"/> values to specify the pixel width of the
    ///   of the corresponding boundary limit delineations.
    /// </param>
    /// <returns>
    ///   zero for normal, or a nonzero if an error occurs.
    /// </returns>
    ///
    public int xAxis(bool AxisOn, object PositionArray, int ArraySize, Color[] ColorArray, int[] StyleArray,int[] WidthArray)
    {
      return loadAxis((int)ScalePosition.horizontal, AxisOn, PositionArray, ArraySize, ColorArray, StyleArray, WidthArray);
    }
    /// <summary>
    ///   Toggles the horizontal xaxis (loadType = 0) or the vertical yaxis (loadType = 1)
    ///   and allows to specify user coordinate boundary positions and thier colors.
    /// </summary>
    /// <param name="AxisOn">
    ///   <c>true</c> turns on, <c>false</c> turns off.
    /// </param>
    /// <param name="PositionArray">
    ///   An array of <see cref="Double"/> values to specify the user coordinate positions
    ///   of the boundary limits.
    /// </param>
    /// <param name="ArraySize">
    ///   Number to specify the length of the PositionArray and ColorArray.
    /// </param>
    /// <param name="ColorArray">
    ///   An array of <see cref="Color"/> values to specify the colors
    ///   of the corresponding boundary limit delineations.
    /// </param>
    /// <param name="StyleArray">
    ///   An array of <see cref="Int32"/> values to specify the style of each of the
    ///   boundary limits delineations; 0 is a solid line; 1 is a dashed line; 2 is a dotted line.
    /// </param>
    /// <param name="WidthArray">
    ///   An array of <see cref="Int32"/> values to specify the pixel width of the
    ///   of the corresponding boundary limit delineations.
    /// </param>
    /// <returns>
    ///   zero for normal, or a nonzero if an error occurs.
    /// </returns>
    ///
    public int yAxis(bool AxisOn, object PositionArray, int ArraySize, Color[] ColorArray, int[] StyleArray, int[] WidthArray)
    {
      return loadAxis(1, AxisOn, PositionArray, ArraySize, ColorArray, StyleArray, WidthArray);
    }


    ////  ----------------------------------------------------
    //// method 42  FENSAVAN refresh screen
    //// ----------------------------------------------------
    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, or -INDEX plots and redraws the entire screen.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <param name="Length">
    ///   the length of the values to be appended to the Yarray.
    /// </param>
    /// <param name="Offset">
    ///   the starting index to offsets from the begining of the single Y value to be appended.
    /// </param>
    /// <param name="Xarray">
    ///   The array object of the Length number of x values to be updated.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN New Technology Programming, Chapter 3 - Programmer's Guide]
    ///    (file://TechnologyWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int RefreshScreen(object Yarray, int hDisplay, int Length, int Offset, object Xarray)
    {
      return updateScreen(hDisplay, false, Yarray, Length, Offset, Xarray);
    }
    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, or -INDEX plots and redraws the entire screen.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <param name="Xarray">
    ///   The array object of the x values to be updated.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN Programming, Chapter 3 - Programmer's Guide]
    ///    (file://Technology3DocWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int RefreshScreen(object Yarray, int hDisplay, object Xarray)
    {
      // Locks on this slot; an invalid hDisplay throws here instead of returning -1.
      lock (histo[hDisplay])
      {
        // With persistence on, the previous data is redrawn as a partner trace before the new data
        // replaces it. The first time, a new slot is created in the saved plot mode; later calls
        // only update that partner.
        if (persistenceOn)
        {
          isRefreshing = true;
          int histPartnerIndex = histo[hDisplay].keepIndex;
          if (histPartnerIndex <= 0)
          {
            int npoints = histo[hDisplay].npoints;
            FensavanPlotMode save_mode = PlotMode;
            PlotMode = (FensavanPlotMode)histo[hDisplay].displayModeSetting;
            histPartnerIndex = Draw(histo[hDisplay].keep_y, histo[hDisplay].keep_x, null, null, npoints, npoints, histo[hDisplay].bindSecondaryY, histo[hDisplay].keepColor);
            // The global plot mode is restored, so creating the partner trace does not change
            // later Draw calls.
            PlotMode = save_mode;
            histo[hDisplay].keepIndex = histPartnerIndex;
            // A failed Draw gives a negative code and no partner slot; the next refresh tries again.
            if (histPartnerIndex >= 0)
              histo[histPartnerIndex].isRefreshing = true;
          }
          else
          {
            histo[histPartnerIndex].isRefreshing = true; // need this so it doesn't get erased
            updateScreen(histPartnerIndex, false, histo[hDisplay].keep_y, -1, -1, histo[hDisplay].keep_x);
          }
        }
        return updateScreen(hDisplay, false, Yarray, -1, -1, Xarray);
      }
    }
    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, or -INDEX plots and redraws the entire screen.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN Programming, Chapter 3 - Programmer's Guide]
    ///    (file://Technology3DocWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int RefreshScreen(object Yarray, int hDisplay)
    {
        // Persistence needs the current X data, so this goes through the overload that keeps a
        // history trace.
        if (persistenceOn)   // keepON requires complete refresh
            return RefreshScreen(Yarray, hDisplay, histo[hDisplay].x);
        else
        {
          return updateScreen(hDisplay, false, Yarray, -1, -1, null);
        }
    }
    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, and -INDEX plots only updating the new data beyond the previously plotted data.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <param name="Length">
    ///   the length of the values to be appended to the Yarray.
    /// </param>
    /// <param name="Offset">
    ///   the starting index to offsets from the begining of the single Y value to be appended.
    /// </param>
    /// <param name="Xarray">
    ///   The array object of the Length number of x values to be appended.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN Programming, Chapter 3 - Programmer's Guide]
    ///    (file://Technology3DocWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int AppendScreen(object Yarray, int hDisplay, int Length, int Offset, object Xarray)
    {
      return updateScreen(hDisplay, true, Yarray, Length, Offset, Xarray);
    }
    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, or -INDEX plots only updating the new data beyond the previously plotted data.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <param name="Xarray">
    ///   The array object of the x values to be updated.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN Programming, Chapter 3 - Programmer's Guide]
    ///    (file://Technology3DocWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int AppendScreen(object Yarray, int hDisplay, object Xarray)
    {
      return updateScreen(hDisplay, true, Yarray, -1, -1, Xarray);
    }
   
    private void showFitParameters(int hDisplay)
    {
        if (XRightLabelSetByUser)
            return;
        if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)  return;
        double[] par = histo[hDisplay].curveFitResults;
        FensavanFitStyle fit = getFensavanFitStyle(histo[hDisplay].fitType);
        XRightLabel = FensavanFitParameters.GetFitFormula(par, fit);
        Invalidate(sca[(int)ScalePosition.horizontal].labelRect);
    }
    private int updateScreen(int hDisplay, bool AppendFlag, object Yarray, int Npoints, int StartIndex, object Xarray)
    {
      if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)  return -1;
      // Rejected while the slot is being drawn, so the data cannot change during a paint.
      if (histo[hDisplay].isDrawing)  return -1;
      if (histo[hDisplay].needsReNormalization)
      {
        histo[hDisplay].needsReNormalization = false;
        double[] ya = FensavanHisto.getPlotableArray(Yarray, useAbsoluteValues);
        double[] array = ya;
        // Without a start index, one new value is placed at nextPos in the full array and the
        // whole array is normalized again. Only the first element of the input is copied.
        if (StartIndex < 0)  // Appending full array
        {
          double[] yfull = histo[hDisplay].y;
          int nextPos = histo[hDisplay].nextPos;
          if (nextPos < yfull.Length)
            Array.Copy(ya, 0, yfull, nextPos, 1);
          array = yfull;
        }
        normalizeDataSet(array, hDisplay);
      }
      int histPartnerIndex = histo[hDisplay].partnerIndex;
      // A fit partner is updated with the same data first, so that both traces stay in step and
      // the fit formula label is refreshed.
      if (histPartnerIndex > 0)
        histo[histPartnerIndex].updateScreen(AppendFlag, Yarray, Npoints, StartIndex, Xarray, persistenceOn);
      int retVal = histo[hDisplay].updateScreen(AppendFlag, Yarray, Npoints, StartIndex, Xarray, persistenceOn);
      if (histPartnerIndex > 0)
      {
          showFitParameters(hDisplay);
          return retVal;
      }
      // The right-hand caption is changed only when the user has not set it: it shows the fit or
      // FFT name, and is cleared for ordinary plots.
      if (!XRightLabelSetByUser && XRightCaption.Length > 0)
      {
          if (histo[hDisplay].fitType != (int)FensavanFitStyle.NONE)
            checkXAxisLabel(histo[hDisplay].fitType);
          else if (!histo[hDisplay].isPointMarkerPlot)
            XRightLabel = "";
          Invalidate(sca[(int)ScalePosition.horizontal].labelRect);
      }
      return retVal;
    }

    /// <summary>
    ///   Dynamically updates Fensavan Graph X, -Y, -XY, and -INDEX plots only updating the new data beyond the previously plotted data.
    /// </summary>
    /// <param name="Yarray">
    ///   An array object of the y component values to be plotted.
    /// </param>
    /// <param name="hDisplay">
    ///   the index of the particular histogram display plot to be updated.
    /// </param>
    /// <returns>
    ///   the following values can be returned: 0 if works normal;
    ///    -1 input error if hDisplay is less than 0 or ArraySize is negative;
    ///    other nonzero Screen Construction Flag values, see documentation for
    ///    [FENSAVAN Programming, Chapter 3 - Programmer's Guide]
    ///    (file://Technology3DocWin.chm::/pgw/pgWin3/scrFlags.htm),
    ///    or the default define statements in FensavanConst.java.
    /// </returns>
    ///
    public int AppendScreen(object Yarray, int hDisplay)
    {
      return updateScreen(hDisplay, true, Yarray, -1, -1, null);
    }

    /// <summary>
    ///   Determines whether or not to convert all data to absolute values before plotting.
    /// </summary>
    /// <param name="value">
    ///   <code>true</code> to convert all data to absolute values before plotting, otherwise <code>false</code>.
    /// </param>
    ///
    private void SetAbsoluteValue(bool value)
    {
      useAbsoluteValues = value;
      for (int i = 0; i < n_display; ++i)
      {
        if (histo[i] != null)
          histo[i].useAbsoluteValues = value;
      }
      // Refresh repaints at once, so every slot shows the new setting.
      Refresh();

    }

    ////  ----------------------------------------------------
    //// method 45  FENSAVAN load data
    //// ----------------------------------------------------
    /// <summary>
    ///   Plots a set of Y values in an array in a Histogram in that order.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <returns>
    ///   an integer that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata)
    {
      return Draw(ydata, null, null, null, 0, 0);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="bindToSecondaryAxis">
    ///   <code>true</code> to bind plot to secondary axis; otherwise no binding.
    /// </param>
    ///
    public int Draw(object ydata, object xdata, bool bindToSecondaryAxis)
    {
      return Draw(ydata,xdata,null,null,0,0, bindToSecondaryAxis);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <returns>
    ///   an int value that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata)
    {
      return Draw(ydata,xdata,null,null,0,0);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="disable">
    ///   an array of flag values being 1 to disable corresponding data or 0 to enable the corresponding data.
    /// </param>
    /// <returns>
    ///   an int value that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, object disable)
    {
      return Draw(ydata, xdata, disable, null, 0, 0);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="disable">
    ///   an array of flag values being 1 to disable corresponding data or 0 to enable the corresponding data.
    /// </param>
    /// <param name="xlabel">
    ///   String array of labels for each of the X values in the plot.
    /// </param>
    /// <returns>
    ///   an int value that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, object disable, string[] xlabel)
    {
      return Draw(ydata, xdata, disable, xlabel, 0, 0);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="disable">
    ///   an array of flag values being 1 to disable corresponding data or 0 to enable the corresponding data.
    /// </param>
    /// <param name="xlabel">
    ///   String array of labels for each of the X values in the plot.
    /// </param>
    /// <param name="ArraySize">
    ///   the length of the ydata and xdata arrays to plot.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, object disable, string[] xlabel, int ArraySize, int MaxNumber)
    {
      return Draw(ydata, xdata, disable, xlabel, ArraySize, MaxNumber, false);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="ArraySize">
    ///   the length of the ydata and xdata arrays to plot.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, int ArraySize, int MaxNumber)
    {
      return Draw(ydata, xdata, null, null, ArraySize, MaxNumber, false);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, int MaxNumber)
    {
      return Draw(ydata, xdata, null, null, FensavanHisto.getArrayLength(ydata), MaxNumber, false);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="ArraySize">
    ///   the length of the ydata and xdata arrays to plot.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <param name="bindToSecondaryAxis">
    ///   flag whether to bind plot to secondary axis; <code>true</code> yes and <code>false</code> no binding.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, int ArraySize, int MaxNumber, bool bindToSecondaryAxis)
    {
      return Draw(ydata, xdata, null, null, ArraySize, MaxNumber, bindToSecondaryAxis);
    }
    /// <summary>
    ///   Plots a set of Y values in an array in a Histogram in that order.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xlabel">
    ///   an array of <see cref="System.String"/> values labels for the X axis.
    /// </param>
    /// <returns>
    ///   an integer that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata, string[] xlabel)
    {
         return Draw(ydata,null,null,xlabel,0,0,false);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="xlabel">
    ///   an array of <see cref="System.String"/> values labels for the X axis.
    /// </param>
    /// <returns>
    ///   an int value that is less than zero if there was an error.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, string[] xlabel)
    {
      return Draw(ydata, xdata, null, xlabel, 0, 0, false);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="disable">
    ///   an array of flag values being 1 to disable corresponding data or 0 to enable the corresponding data.
    /// </param>
    /// <param name="xlabel">
    ///   the array of <see cref="System.String"/> values labels for the X axis.
    /// </param>
    /// <param name="ArraySize">
    ///   the length of the ydata and xdata arrays to plot.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <param name="bindToSecondaryAxis">
    ///   flag whether to bind plot to secondary axis; true indicates yes and false, no binding.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, object disable, string[] xlabel, int ArraySize, int MaxNumber, bool bindToSecondaryAxis)
    {
        return Draw(ydata, xdata, disable, xlabel, ArraySize, MaxNumber, bindToSecondaryAxis, Color.Empty);
    }
    /// <summary>
    ///   Plots x y component values given in arrays xdata and ydata in Histogram.
    /// </summary>
    /// <param name="ydata">
    ///   an object containing an array of Y component values to be plotted.
    /// </param>
    /// <param name="xdata">
    ///   an object containing an array of X component values corresponding to the Y component values.
    /// </param>
    /// <param name="disable">
    ///   an array of flag values being 1 to disable corresponding data or 0 to enable the corresponding data.
    /// </param>
    /// <param name="xlabel">
    ///   the array of <see cref="System.String"/> values labels for the X axis.
    /// </param>
    /// <param name="ArraySize">
    ///   the length of the ydata and xdata arrays to plot.
    /// </param>
    /// <param name="MaxNumber">
    ///   the maximum number of points to be displayed and updated.
    /// </param>
    /// <param name="bindToSecondaryAxis">
    ///   flag whether to bind plot to secondary axis; true indicates yes and false, no binding.
    /// </param>
    /// <param name="plotcolor">
    ///   plot color for this set of data.
    /// </param>
    /// <returns>
    ///   an int value indicating the histogram index containing the displayed plot,
    ///   or an error if it is less than zero.
    /// </returns>
    ///
    public int Draw(object ydata, object xdata, object disable, string[] xlabel, int ArraySize, int MaxNumber, bool bindToSecondaryAxis, Color plotcolor)
    {
      int x = getNextDisplaySlot();
      // A negative result from getNextDisplaySlot (-1 all locked, -2 none free) is passed straight
      // back to the caller.
      if (x < 0) return x;

      if (bindToSecondaryAxis && !SecondaryYAxis)
      {
        SecondaryYAxis = true;
      }
    
      loadXYindex = x;

      // Data bound to the secondary axis is never normalized.
      if (NormalizeData && !bindToSecondaryAxis)  normalizeDataSet(ydata, x);

      if (plotcolor == Color.Empty) plotcolor = foreColor;
      lock (histo)
      {
        // -3 means setHisto refused the data. The slot has already been chosen as loadXYindex by
        // this point.
        if (histo[loadXYindex].setHisto(ydata, xdata, disable, xlabel, ArraySize, MaxNumber, plotcolor, Color.Empty) != 0)
          return -3;
      }

      // Ticks are drawn only on the first plot, when nothing has been drawn yet.
      drawTicks = !aFrame.drawFlag;
      aFrame.drawFlag = true;

      histo[loadXYindex].displayON = 1;
      histo[loadXYindex].displayModeSetting = displayMode;
      histo[loadXYindex].dismode = globalDisplayMode;
      histo[loadXYindex].disDots = enableDots;
      histo[loadXYindex].disBarHisto = enableBarlineHisto;
      histo[loadXYindex].xext = _XExtent;
      histo[loadXYindex].yext = _YExtent;
      histo[loadXYindex].colorfilled = colorFilled;
      histo[loadXYindex].plotFilled = plotFilled;
      histo[loadXYindex].plotSymbol = plotSymbol.ToString();
      histo[loadXYindex].useAbsoluteValues = useAbsoluteValues;

      // In normal mode, once every slot has been used and none is locked, the start moves to the
      // slot after the newest one, so the oldest trace comes first.
      if (m_keep == 0)
      {  // normal mode
          if (m_filled != 0 && m_lock == 0)
        {   // rollover start
            m_histstart = loadXYindex + 1;
              if (m_histstart >= n_display) m_histstart = 0;
          }
      }
      else
      {   // freeze mode
          // In freeze mode, when the number kept reaches the limit, the oldest kept trace is
          // hidden and the start moves to the next visible slot.
          if (m_numberkeep == m_keep)
        {
            histo[m_keepstart].displayON = 0;
          if (m_lock == 0)
					{                // histstart
                int a = ++m_keepstart;
            // The search wraps past the end of the array and stops at the new slot, so it always
            // ends even when no other slot is visible.
            for (x = a; true; ++x ) /* find first not locked histo for m_histstart */
            {
              if (x >= n_display) x = 0;
              if (x == loadXYindex) break;   // all histos are locked

                  if (histo[x].displayON != 0)
              {
                m_histstart = x;
                break;
              }
            }
          }
        }
      }

      if (wrapAround) 
        histo[loadXYindex].getMaxWindow();      
      else
          histo[loadXYindex].wrapindex = 0;

      histIndex = loadXYindex;
      lastDisp = loadXYindex;

      if (loadXYindex < 0 || loadXYindex >= n_display) return -1;

      if (histo[loadXYindex] != null && histo[loadXYindex].displayON != 0 && histo[loadXYindex].lockFlag == 0)
        histo[loadXYindex].bindSecondaryY = bindToSecondaryAxis;

      prepareDraw();

      // The keep request applies to this one Draw call only.
      m_keep = 0;

    if (persistenceOn && keepDepth > 0)
        PersistScreen(loadXYindex, (keepDepth>0) ? keepDepth : 5, keepColor);

    return loadXYindex;
  
    }

  private void checkXAxisLabel(int fit)
  {
      checkXAxisLabel(getFensavanFitStyle(fit));
  }
  private void checkXAxisLabel(FensavanFitStyle fit)
  {
    
	  // An FFT puts frequency on X, so the units label becomes 1/units and the X axis switches to
	  // log. Leaving the FFT switches it back to linear and keeps the Y axis type.
	  if (IsFFT(fit)) {
      if (xAxisLabelIsUnits) 
	    {
        string s = "1/" + xUnits;
	      setXAxisLabel(s);
	    }
        
	    if (!XRightLabelSetByUser)
          XRightLabel = fit.ToString();

	    if (GraphStyle == FensavanGraphStyle.LIN_LIN)
	      GraphStyle = FensavanGraphStyle.LOG_LIN;
	    else if (GraphStyle == FensavanGraphStyle.LIN_LOG)
	      GraphStyle = FensavanGraphStyle.LOG_LOG;
	  }
    else {
      if (xAxisLabelIsUnits && !getXAxisLabel().Equals(xUnits, StringComparison.CurrentCultureIgnoreCase)) setXAxisLabel(xUnits);

	    if (IsCurveFit(fit) && !XRightLabelSetByUser) XRightLabel = "";

	    if (GraphStyle == FensavanGraphStyle.LOG_LIN)
	      GraphStyle =FensavanGraphStyle.LIN_LIN;
	    else if (GraphStyle == FensavanGraphStyle.LOG_LOG)
	      GraphStyle = FensavanGraphStyle.LIN_LOG;
	  }
  }

  public static bool IsCurveFit(FensavanFitStyle fit) { return (fit >= FensavanFitStyle.LINE_FIT && fit <= FensavanFitStyle.QUARTIC_FIT); }
    public static bool IsFFT(FensavanFitStyle fit) { return (fit >= FensavanFitStyle.FFT_SPECTRUM && fit <= FensavanFitStyle.FFT_INVERSE) || fit == FensavanFitStyle.FFT_SP_INVERSE; }
    public FensavanFitParameters GetFitParameters(int hDisplay)
    {
        if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
            return null;
        FensavanFitStyle fit = getFensavanFitStyle(histo[hDisplay].fitType);
        double[] d = histo[hDisplay].curveFitResults;
        return new FensavanFitParameters(fit, d);
    }
    public int ApplyFitToDisplay(int hDisplay, FensavanFitStyle fit)
    {
      if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
        return -1;
        if (getAutoTrend()) return -1;
        if (IsCurveFit(fit)) {  // curve fit
            // A curve fit is refused on a plot that is currently shifted.
            if ((histo[hDisplay].saveXShift != 0) || (histo[hDisplay].saveYShift != 0) || (histo[hDisplay].yShift != 0)) // We should not be applying fit to an unscaled plot!!!
                return -1;
            // When a partner already exists, only the fit type changes and the existing partner
            // slot is returned.
            if (histo[hDisplay].partnerIndex > 0)
            {
                histo[hDisplay].setFFT((int)fit); // change fit parameter
                return histo[hDisplay].partnerIndex;
            }
            else {
                // The fit is turned off first so that it resets before the new fit is applied to
                // the partner.
                histo[hDisplay].setFFT(0); //turn OFF so it resets, fix for problem of downsample only doing region shown
                int i = getNextDisplaySlot();
                if (i < 0)   return i;
                // The data of this slot is copied into a new slot. The source is drawn as a line
                // and the partner as symbols with a default size of 5.
                histo[hDisplay].CopyHisto(histo[i]);
                histo[hDisplay].setFFT((int)fit);
                histo[hDisplay].partnerIndex = i;
                histo[hDisplay].dismode = 0;
                if (histo[i].yextent == 0) histo[i].yextent = 5;
                if (histo[i].xextent == 0) histo[i].xextent = 5;
                histo[i].dismode = (int)FensavanPlotMode.symbol;
                histo[i].isFitPlot = true;
                drawOneHist(i);
                return i;
            }
        }
        else {
            // FFTs replace the data in place and have no partner, so -1 is returned here even on
            // success.
            histo[hDisplay].setFFT((int)fit);
            histo[hDisplay].partnerIndex = -1;
	        checkXAxisLabel(fit);
            return -1;
        }
    }
  public int AddPoints(int hDisplay, double[] y, double[] x, string[] labs, int len)
  {
    if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
      return -1;
    double XSave = XExtent, YSave = YExtent;
    XSave = histo[hDisplay].xext;
    int fftValue = FFT;
    FensavanPlotMode plotMode_save = PlotMode;
    // Global plot settings are changed for this Draw and restored afterwards. FFT is turned off so
    // that Draw does not create another partner.
    PlotMode = FensavanPlotMode.symbol;
    XExtent = 5.0*XScale;
    YExtent = 5.0*YScale;
    FFT = (int)FensavanFitStyle.NONE; // so it doesn't recursively call for another partner

    int retVal = 
      Draw(y, x, null, labs, len, len, histo[hDisplay].bindSecondaryY);

    if (retVal >= 0)
    {
      histo[retVal].isFitPlot = true;
      histo[hDisplay].partnerIndex = retVal;
    }

    FFT = fftValue;
    PlotMode = plotMode_save;
    XExtent = XSave;
    YExtent = YSave;

    return retVal;
  }
    

  private int getNumberPlots()
  {
      int Nplots = 0;
      for (int i = 0; i < n_display; ++i)
        if (histo[i] != null && !histo[i].isPointMarkerPlot && histo[i].displayON == 1) ++Nplots;
      return Nplots;
  }

  /// <summary>
  ///   Locates the next open display slot to put data into, setting flags accordingly.
  /// </summary>
  /// <returns>
  ///   an integer containing the next open index into the <code>histo</code> array of <see cref="FensavanHisto"/> objects
  ///   containing the display objects associated with the next display slot, or
  ///   <code>-1</code> if total number of display slots are locked (<code>m_lock == n_display</code>) so
  ///   that no next slot is available, or <code>-2</code> if there is a failure to find the next
  ///   available slot.
  /// </returns>
  ///
  private int getNextDisplaySlot()
  {
    lock (histo)
    {
      // When every slot is locked, no slot can be given.
      if (m_lock == n_display) return -1;

      bool test =
        (histo[loadXYindex] != null && (histo[loadXYindex].isPointMarkerPlot || histo[loadXYindex].displayON == 1));

      // Search is needed only when something has been drawn and the current slot is in use. It
      // starts after the current slot and wraps around; m_filled records the first wrap.
      if ((aFrame.drawFlag != false) && test)
      {
        int x = loadXYindex + 1;
        int i = 0;
        for (; i < n_display; ++i)
        {
          if (x == n_display)
          {
            x = 0;
            m_filled = 1;
          }
          // A slot is usable when it is empty, unlocked and hidden, or unlocked when reuseScreen
          // is set.
          if (histo[x] == null || (histo[x].lockFlag == 0 && histo[x].displayON == 0 || reuseScreen && histo[x].lockFlag == 0))
            break;
          ++x;
        }
        if (i < n_display)
          loadXYindex = x;
        else
          return -2;
      }

      if (histo[loadXYindex] == null)
      {
        histo[loadXYindex] = new FensavanHisto(this, loadXYindex);
        // The first slot on an empty chart also requests a text rescale for a new print window.
        if (loadXYindex == 0 && !aFrame.drawFlag && textFlag)
          rescaleTextFlag = FensavanConst.NEW_PRINT_WINDOW;
        histo[loadXYindex].yMaxSetting = YMax;
        histo[loadXYindex].yMinSetting = YMin;
      }
      return loadXYindex;
    }
  }

  /// <summary>
  ///   Sets the display symbol for points to plot.
  /// </summary>
  /// <param name="value">
  ///   the single <see cref="char"/> value determining the symbol to use for display points.
  /// </param>
  ///
  private void setPlotSymbol(char value)
  {
    if (value == plotSymbol) return;
    plotSymbol = value;
  }
  public void ClearTraceData()
  {
     for (int i = 0; i < didTrace.Length; ++i)
          didTrace[i] = -1;
      didReferenceTrace = -1;
  }
  /// <summary>
  ///   Clears all displays and sets the entire screen blank. 
  /// </summary>
  ///
  public void ClearScreen() { ClearScreen(-1, 0); }
  public void ClearScreen(int hDisplay) { ClearScreen(hDisplay, keepDepth); }
  public void HideScreen(int hDisplay, bool hide)
  {
    if (hDisplay >= 0 && hDisplay < n_display && histo[hDisplay] != null)
      histo[hDisplay].isHidden = hide;
  }
  public bool IsScreenHidden(int hDisplay)
  {
    return ((hDisplay < 0) || (hDisplay >= n_display) || (histo[hDisplay] == null) || histo[hDisplay].isHidden);
  }

    /// <summary>
    /// Clears the screen, marshalling the call to the UI thread when the text box is used.
    /// </summary>
    /// <param name="isUsingTextBox"></param>
    private void clearTheScreen(bool isUsingTextBox)
    {
        if (isUsingTextBox)
        {
            if (listTextBox.InvokeRequired)
            {
                this.Invoke(new clearTheScreenDelegate(clearTheScreen), new object[] { isUsingTextBox });
                return;
            }
            listTextBox.Items.Clear();
        }

        // Ticks, list or combined modes, and an empty chart without text need a full invalidate;
        // otherwise repainting the plots is enough.
        if (drawTicks || histo[m_histstart].dismode >= 7 || (!aFrame.drawFlag && !textFlag))
        {
            Invalidate();
        }
        else
            repaintHisto();
    }
    private void clearListTextBox()
    {
        if (listTextBox.InvokeRequired)
        {
            Invoke(new clearListTextBoxDelegate(clearListTextBox));
            return;
        }
        listTextBox.Items.Clear();
    }
  }
}
