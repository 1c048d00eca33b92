/*
 * Handles the chart's mouse input and several of its painting helpers. A left-button press records
 * where it started, and each drag step keeps a zoom rectangle in client pixels (zoomRect) and one
 * in screen pixels (theRectangle). On release, onLButtonUp turns zoomRect into new data ranges on
 * the three scales, optionally pushing the old ranges onto a zoom stack indexed by zoomIndex, and
 * resetZoom or doBufferedZoom later unwind it. Moves without a button held update cursor markers,
 * pointer markers and tooltips from the data point under the mouse (mouseIndex, mouseConvert),
 * locking updateLock whenever display slots in histo[] are read or changed. The paint helpers clip
 * to a region, translate into it, draw, then undo the transform and restore the clip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using Fensavan.FensavanChartUtil;

namespace Fensavan
{
	/// <summary>
	/// FensavanChart Class of the FENSAVAN library (FENSAVAN includes FENSAVAN-2D and FENSAVAN-MC).
	/// </summary>
	public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
	{
		/// <summary>
		/// This method is used to do the actions after releasing the left button of the mouse, and 
		/// includes time-axis zooming and magnifier pop-open
		/// </summary>
		///
		/// <param name="sender">the window  the user operation is done</param>
		/// <param name="point">the position where the button is released</param>
		/// <param name="dashPoint">displayed when the left button is released</param>
		///
		protected void onLButtonUp(object sender, System.Drawing.Point point, System.Drawing.Point dashPoint) {
			// fromX and toX hold data values converted from pixels; the Y-zoom loop reuses them
			// for each Y axis.
			double fromX, toX;
			// Pre-zoom ranges of the three scales; they are written to the zoom stack only when
			// buffered zooming is on.
			double[] saveMin = new double[3];
			double[] saveMax = new double[3];
			// Only a release that ends a zoom drag goes on, and clearing the flag first makes any
			// further release a no-op.
			if (!zoomFlag)
				return;
			zoomFlag = false;
			// The release point must equal the last drag end seen by the move handler and differ
			// from the press point, so a click without dragging zooms nothing.
			if (!mEnd.Equals(point) || mStart == point)	return;
			// Drawing the same reversible frame a second time cancels it, which erases the dashed
			// rubber band left by the last move.
			ControlPaint.DrawReversibleFrame(theRectangle, Color.DarkGray, FrameStyle.Dashed);
			// A rectangle lying wholly left, right, above or below the plot area is ignored.
			if (zoomRect.X + zoomRect.Width < aFrame.histRect.X || zoomRect.X > (aFrame.histRect.X + aFrame.histRect.Width)
				|| zoomRect.Y + zoomRect.Height < aFrame.histRect.Y || zoomRect.Y > (aFrame.histRect.Y + aFrame.histRect.Height))
				return;
			// Both sides must exceed 2 pixels to count as a zoom; a smaller rectangle also fails
			// the final size check and does nothing.
			if (zoomRect.Width > 2 && zoomRect.Height > 2) {	// do zoom
				// A rectangle at least as large as the plot in both directions is not a zoom; it
				// falls through to the final check, which steps back through buffered zooms.
				if (zoomRect.Width < aFrame.histRect.Width || zoomRect.Height < aFrame.histRect.Height) {	// not too wide zoom
					if (bgPlotImageList[0] != null) ZoomBGImage(zoomIndex);
					// for buffered zoom
					if ((zooming & 4) != 0 && zoomIndex < FensavanConst.lengthZoom) {
						for (int i = 0; i < 3; i++) {
							saveMin[i] = sca[i].min;
							saveMax[i] = sca[i].max;
						}
					}

					// Bit 1 selects X and bit 2 selects Y; a value of exactly 4 zooms both axes.
					if ((zooming & 1) != 0 || zooming == 4) {	// do X-zoom
						// Pixel to data: the offset from the axis' left edge times data per pixel,
						// plus min. With absxleft 50, dxwidth 400, dispSize 100 and min 0, a
						// rectangle from x 150 to 250 gives fromX 25 and toX 50.
						fromX = (zoomRect.X - aFrame.absxleft) * sca[0].dispSize / aFrame.dxwidth + sca[0].min;
						toX = ((double)(zoomRect.X + zoomRect.Width) - aFrame.absxleft) * sca[0].dispSize / aFrame.dxwidth + sca[0].min;
						// Once 2, the flag stays 2 until resetZoom clears it, recording that some
						// zoom pulled in the right edge.
						if (zoomXmaxFlag != 2) {
							zoomXmaxFlag = (toX < sca[0].max) ? 2 : 1;	// saves flag for maxX display, "zoomXmaxFlag"
						}
						// Each bound is only ever tightened, and the second call reads the max the
						// first call has just set.
						if (toX < sca[0].max) sca[0].setDispscale(sca[0].min, toX);
						if (fromX > sca[0].min) sca[0].setDispscale(fromX, sca[0].max);
					}
					// Axis 1 is the primary Y axis; axis 2 is zoomed only when its OnFlag is set.
					if ((zooming & 2) != 0 || zooming == 4) {	// do Y-zoom for all Y-axis
						for (int i = 1; i < 3; i++) {
							if (i != 2 || sca[i].OnFlag) {
								// Screen Y grows downward, so the fraction is inverted. With
								// histRect.Y 20, height 200, dispSize 10 and min 0, a rectangle
								// from y 70 of height 100 gives 7.5 at the top and 2.5 at the
								// bottom.
								fromX = (1.0 - (double)(zoomRect.Y - aFrame.histRect.Y) / aFrame.histRect.Height) * sca[i].dispSize + sca[i].min;
								toX = (1.0 - (double)(zoomRect.Y + zoomRect.Height - aFrame.histRect.Y) / aFrame.histRect.Height) * sca[i].dispSize + sca[i].min;
								if (toX > sca[i].min) sca[i].setDispscale(toX, sca[i].max);
								if (fromX < sca[i].max) sca[i].setDispscale(sca[i].min, fromX);
							}
						}
					}
		
					// fix minimim or maximum for log scales
					for (int i = 0; i < 3; i++) {
						// For log scales the current min and max go back to setDispscale as powers
						// of ten. Linear scales get at least zero_check of span, so a degenerate
						// zoom cannot leave a zero-width range.
						if (sca[i].logScale) sca[i].setDispscale(Math.Pow(10.0, sca[i].min), Math.Pow(10.0, sca[i].max)); // fix log scale
						else if (sca[i].max < sca[i].min + FensavanConst.zero_check) sca[i].setDispscale(sca[i].min, sca[i].min + FensavanConst.zero_check);
					}
					// When the visible X range lies wholly past one end of the wrap period, it is
					// shifted by one period. With wrapxmin 0 and wrapxmax 360, a range of 400..450
					// becomes 40..90.
					if (wrapAround && (!sca[0].logScale)) {
						if (sca[0].min > wrapxmax) {
							double dx = wrapxmax - wrapxmin;
							sca[0].max -= dx;
							sca[0].min -= dx;
						} else if (sca[0].max < wrapxmin) {
							double dx = wrapxmax - wrapxmin;
							sca[0].max += dx;
							sca[0].min += dx;
						}
					}
		
					// Set buffered time scale for time shift operation
					isZoomedFlag = true;
					// Stored at the current zoomIndex before the stack push increments it, so the
					// entry matches the level it belongs to.
					sca[0].bufferedTimeScale[zoomIndex] = sca[0].time_scale;
		
					sca[0].scaleToGrid();
					if (m_marker == 2) setmarkerflag(2);
					rescaleFlag = ScaleMode.full;
					rescaleTextFlag = FensavanConst.NEW_ZOOM_WINDOW; // change text size at zooming
					// isZoomed is cleared while tick boundaries are set and becomes true again
					// only after a buffered push.
					for (int i = 0; i < 3; i++) {
						sca[i].isZoomed = false;
						sca[i].setZoomedTickBoundaries(zoomIndex);
					}
					prepareDraw();
						// Ratio of full user span to displayed span, rounded. With userSize 100
						// and dispSize 25 this gives "V4:1".
						yZoomRatio = "V"+((int)(sca[1].userSize/sca[1].dispSize + 0.5)).ToString() + ":1";
						xZoomRatio = "H"+((int)(sca[0].userSize/sca[0].dispSize + 0.5)).ToString() + ":1";

					// Pushes the pre-zoom ranges and the X-max flag into the slot at zoomIndex,
					// then advances the index; bufferedZoomRatio shows the depth, for example
					// "Z2".
					if ((zooming & 4) != 0 && zoomIndex < FensavanConst.lengthZoom) {
						// saves zoom scale min and max
						bufferedXtimeFlag[zoomIndex] = zoomXmaxFlag;
						for (int i = 0; i < 3; i++) {
							bufferedMin[zoomIndex, i] = saveMin[i];
							bufferedMax[zoomIndex, i] = saveMax[i];
						}
						zoomIndex++;
						bufferedZoomRatio = "Z" + zoomIndex;

						for (int i = 0; i < 3; i++) sca[i].isZoomed = true;
					}
		
					// Listeners are told even when the control is hidden; only the repaint depends
					// on visibility.
					notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT);
					if (!Visible) return;
					Invalidate();
					return; // end of zoom
				}
			}
			// A rectangle covering the whole plot is treated as a request to step back one
			// buffered zoom.
			if (zoomRect.Width >= aFrame.histRect.Width && zoomRect.Height >= aFrame.histRect.Height) {
				// do buffered zoom
				doBufferedZoom(sender);
			}
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnForeColorChanged(EventArgs e) {
			base.OnForeColorChanged(e);
			// Passes the new color on to the chart's own drawing elements.
			SetForeground(ForeColor);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnBackColorChanged(EventArgs e) {
			base.OnBackColorChanged(e);
			setBackground(BackColor);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// Recomputes the frame layout for the new client size.
			scaleFrameDraw();
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseDown(MouseEventArgs e) {
			// These mouse overrides add nothing to the base behavior.
			base.OnMouseDown (e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			base.OnMouseDoubleClick (e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseHover(EventArgs e) {
			base.OnMouseHover(e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave (e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove (e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
		}
		/// <summary>Overrides standard method.</summary> 
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			// The chart is drawn after the base class has raised Paint.
			paintComponent(e.Graphics);
		}
		private void FensavanAutoScale(bool xMin, bool xMax, bool yMin, bool yMax, int hDisplay) {
			// The event is raised only when it has subscribers.
			if (FensavanAutoScaled != null)
				FensavanAutoScaled(this, new FensavanAutoScaleEvent(xMin, xMax, yMin, yMax, hDisplay));
		}
		/// <summary>
		/// Stores the press in client coordinates and converts it to screen coordinates, which the
		/// reversible frame drawing needs. The button flags tell the release handler which up
		/// actions to run.
		/// </summary>
		private void FensavanMouseDown(object sender, MouseEventArgs e) {
			mouseX = e.X;
			mouseY = e.Y;
			mousepoint = e.Location;
			Point point = ((Control)sender).PointToScreen(new Point(mousepoint.X, mousepoint.Y));
			switch (e.Button) {
				case MouseButtons.Left :
					onLButtonDown(mousepoint, point);
					leftButton = 1;
					break;
				case MouseButtons.Right :
					onRButtonDown(mousepoint);
					rightButton = 1;
					break;
				case MouseButtons.None :
					break;
			}
			notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_PRESSED_EVENT);
		}
		/// <summary>
		/// Finds the first textbox-mode plot, scanning until the first empty slot. It hits when the
		/// mouse lies in a square AnnotationSize wide that starts 3 pixels left of the nearest
		/// point's x, at the top of the plot area. On a hit it stores that point's index and
		/// converted values.
		/// </summary>
		private bool checkAnnotationArea(System.Drawing.Point mPoint) {
			int hDisplay, index, i;
			double[] buffer = new double[3];
			hDisplay = -1;
			for (i = 0; i < n_display; i++) {
				if (histo[i] == null) break;
				if (histo[i].dismode == (int)FensavanChart.FensavanPlotMode.textbox) {
					hDisplay = i;
					break;
				}
			}
			if (hDisplay == -1) return false;
			// buffer receives the data-space values of the three axes at the mouse.
			index = histo[hDisplay].getMousePosition(mPoint, buffer);
			int X = histo[hDisplay].ix[index] + histRoundRect.X - 3;
			int Y = histRoundRect.Y;
			if (mPoint.X >= X && mPoint.X <= (X + FensavanConst.AnnotationSize) && mPoint.Y >= (Y - 1) && mPoint.Y <= (Y + FensavanConst.AnnotationSize)) {
				this.mouseIndex = index;
				this.mouseConvert = buffer;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Click handling: double clicks are skipped here, and a click on the zoom icon while
		/// zoomed steps back one buffered zoom. mouseArea is 0 inside the plot and 1 outside.
		/// </summary>
		private void FensavanMouseClick(object sender, MouseEventArgs e) {
			mouseX = e.X;
			mouseY = e.Y;
			mousepoint = e.Location;
			if (e.Clicks > 1) return; // skip double click event
			if (isZoomedFlag && aFrame.zoomIcon.Contains(mousepoint)) {
				doBufferedZoom(sender);
				return;
			}
			mouseEvent = e;
			mouseArea = histRoundRect.Contains(mousepoint) ? 0 : 1;
			if (histRoundRect.Contains(mousepoint) && aFrame.drawFlag)
				mouseIndex = histo[m_histstart].getMousePosition(mousepoint, mouseConvert);
			else
				mouseIndex = -1;
			// A click is reported only when the mouse is still at the press point of either
			// button, so a drag ending on release is not reported as a click.
			if (mousepoint.Equals(mStart) || mousepoint.Equals(mRightStart)) {
				// An annotation hit takes precedence, and for a right button it is the only thing
				// reported.
				if (mouseIndex != -1 && checkAnnotationArea(mousepoint)) { // Annotation position
					notifyFensavan(sender, FensavanEvent.FENSAVAN_ANNOTATION_EVENT);
					return;
				}
				if (e.Button == MouseButtons.Left)
					notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_CLICK_EVENT);
			}
		}
		/// <summary>
		/// A double click on the zoom icon clears every zoom level; the double-click event is sent
		/// in all cases.
		/// </summary>
		private void FensavanMouseDoubleClick(object sender, MouseEventArgs e) {
			mouseX = e.X;
			mouseY = e.Y;
			mousepoint = e.Location;
			mouseEvent = e;
			mouseArea = histRoundRect.Contains(mousepoint) ? 0 : 1;
			if (histRoundRect.Contains(mousepoint) && aFrame.drawFlag)
				mouseIndex = histo[m_histstart].getMousePosition(mousepoint, mouseConvert);
			else
				mouseIndex = -1;
			if (isZoomedFlag && aFrame.zoomIcon.Contains(mousepoint)) {
				resetZoom(isZoomedFlag);
				notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_ZOOM_EVENT);
			}
			notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_DCLICK_EVENT);
		}

		/// <summary>
		/// Clears the slot at the current level and returns zoomIndex to 0. Passing false lets the
		/// caller put off prepareDraw; isZoomedFlag is cleared only after any redraw preparation.
		/// </summary>
		private void resetZoom(bool doPrepareDraw) {	// reset all zoom status
			rescaleFlag = ScaleMode.full;
			for (int i = 0; i < 3; i++) bufferedMin[zoomIndex, i] = bufferedMax[zoomIndex, i] = 0.0;
			zoomIndex = 0; // clear all zooms

			if (m_marker == 2) setmarkerflag(2);
			rescaleTextFlag = FensavanConst.NEW_ZOOM_WINDOW; // change text size
			if (doPrepareDraw) prepareDraw();
			isZoomedFlag = false;
			zoomXmaxFlag = 0;
			bufferedMin.Initialize();
			bufferedMax.Initialize();
			// set isZoomed of sca[] false
			for (int i = 0; i < 3; i++) sca[i].isZoomed = false;
		}
		private void FensavanMouseEnter(object sender, EventArgs e) {
			// -1 means no data point is under the pointer.
			mouseIndex = -1;
			notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_ENTER_EVENT);
		}
		private void FensavanMouseHover(object sender, EventArgs e) {
		}
		private void FensavanMouseLeave(object sender, EventArgs e) {
			// Leaving hides pointer-marker plots by switching displayON off; their slots stay
			// assigned.
			mouseIndex = -1;
			if (showPointerMarker) {
				for (int k = 0; k < n_display; k++)
					if (histo[k] != null && histo[k].isPointMarkerPlot) histo[k].displayON = 0;
			}
			notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_EXIT_EVENT);
		}
		/// <summary>
		/// Turning markers off resets each display's pointMarkerIndex to 0, which means it has no
		/// marker slot, and clears any marker plots.
		/// </summary>
		private void setShowPointerMarker(bool value) {
			showPointerMarker = value;
			if (!showPointerMarker) {
				for (int i = 0; i < n_display; i++) {
					if (histo[i] != null) {
						histo[i].pointMarkerIndex = 0;
						if (histo[i].isPointMarkerPlot)
							ClearScreen(i);
					}
				}
			}
		}
		/// <summary>
		/// The nearest data point is converted back by removing the saved shift and scale; for
		/// example a stored x of 25 with shift 5 and scale 2 gives 10. The first time, a free
		/// display slot becomes a single-point circle plot of extent 4; later moves only refresh
		/// that one point.
		/// </summary>
		private void drawPointerMarker (int hDisplay) {
			int index = histo[hDisplay].getMousePosition(mousepoint, mouseConvert);
			double[] x = new double[1]; x[0] = (histo[hDisplay].x[index] - histo[hDisplay].saveXShift) / histo[hDisplay].saveXScale;
			double[] y = new double[1]; y[0] = (histo[hDisplay].y[index] - histo[hDisplay].saveYShift) / histo[hDisplay].saveYScale;
			int pos;

			if (histo[hDisplay].pointMarkerIndex == 0) {
				pos = getNextDisplaySlot();
				histo[hDisplay].CopyHisto(histo[pos]);
				histo[hDisplay].pointMarkerIndex = pos;
				histo[pos].fitType = 0;
				histo[pos].isPointMarkerPlot = true;
				histo[pos].yextent = 4;
				histo[pos].xextent = 4;
				histo[pos].dismode = (int)FensavanChart.FensavanPlotMode.circle;
				histo[pos].x = x;
				histo[pos].y = y;
				histo[pos].redim(1);
				histo[pos].displayON = 1;
				drawOneHist(pos);
			} else {
				int hPos = histo[hDisplay].pointMarkerIndex;
				histo[hPos].displayON = 1;
				RefreshScreen(y, hPos, x);
			}
		}
		/// <summary>
		/// Moves to the point where the cursor marker was last drawn are ignored.
		/// </summary>
		private void FensavanMouseMove(object sender, MouseEventArgs e) {
			mouseX = e.X;
			mouseY = e.Y;
			mousepoint = e.Location;
			if (mMovePoint.X == mouseX && mMovePoint.Y == mouseY) return;

			mouseEvent = e;
			mouseArea = histRoundRect.Contains(mousepoint) ? 0 : 1;

			int x, y, width, height;
			Point point = ((Control)sender).PointToScreen(new Point(mousepoint.X, mousepoint.Y));
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) {	// move with button pressed
				paintCursorMarker = true;
				// The previous frame is erased before the new one is drawn. Both rectangles are
				// normalized from press and current points; a press at (100,80) and a point at
				// (40,120) give x 40, y 80, width 60, height 40.
				if (zoomFlag) {
					ControlPaint.DrawReversibleFrame(theRectangle, Color.DarkGray, FrameStyle.Dashed);
					mEnd = mousepoint;
					width = Math.Abs(mEnd.X - mStart.X);
					height = Math.Abs(mEnd.Y - mStart.Y);
					x = Math.Min(mEnd.X, mStart.X);
					y = Math.Min(mEnd.Y, mStart.Y);
					zoomRect = new System.Drawing.Rectangle(x, y, width, height);
					mdashEnd = point;
					width = Math.Abs(mdashEnd.X - mdashStart.X);
					height = Math.Abs(mdashEnd.Y - mdashStart.Y);
					x = Math.Min(mdashEnd.X, mdashStart.X);
					y = Math.Min(mdashEnd.Y, mdashStart.Y);
					theRectangle = new System.Drawing.Rectangle(x, y, width, height);
					ControlPaint.DrawReversibleFrame(theRectangle, Color.DarkGray, FrameStyle.Dashed);
				} else if (movie) {
					onMouseMoveMovie (sender, mousepoint);
				} else if (aFrame.drawFlag && m_cursorMarkerMode != 0 && cursorStay == 0 && histRoundRect.Contains(mousepoint)) {	// does not zooming, compute mouse drag
					drawCursorMarker(null, mousepoint);
					mMovePoint.X = mousepoint.X;
					mMovePoint.Y = mousepoint.Y;
				}
				// Keeps mouseIndex current for drag listeners.
				if (histo[m_histstart] != null)
					mouseIndex = histo[m_histstart].getMousePosition(mousepoint, mouseConvert);
				notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_DRAG_EVENT);
			} else {	// move without button pressed
		        if (aFrame.drawFlag && histRoundRect.Contains(mousepoint)) {	// within histogram_rect region
					if (m_cursorMarkerMode != 0 && cursorStay == 0)
						drawCursorMarker(null, mousepoint);
					mMovePoint.X = mousepoint.X;
					mMovePoint.Y = mousepoint.Y;
					if (histo[m_histstart] != null)
						mouseIndex = histo[m_histstart].getMousePosition(mousepoint, mouseConvert);
					if (showPointerMarker) {
						// Markers are added or updated in display slots, so the scan runs under
						// updateLock and skips fit plots and marker plots, leaving markers never
						// placed on markers.
						lock (updateLock) {	// lock for all histo[] operation
							for (int k = 0; k < n_display; k++) {
								if (histo[k] != null && !histo[k].isFitPlot && !histo[k].isPointMarkerPlot) {
									drawPointerMarker(k);
								}
							}
						}
					}
					// The first move after painting stopped forces one repaint with the cursor
					// marker.
					if (!paintCursorMarker) {
						paintCursorMarker = true;
						repaintHisto();
					}
					// Cursor tooltip: x shown as a date and time for trend displays, otherwise as
					// a number with units, then the primary Y value and, if present, the secondary
					// Y value on a second line.
					if (autoToolTipType == FensavanAutoMouseMoveToolTip.cursor) {
						double value0 = mouseConvert[0], value1 = mouseConvert[1], value2 = mouseConvert[2];
						string toolString = "";
						string xString = ""; 
						if (isTrendDisplay()) {
							DateTime dt = FensavanScale.ToDateTime(value0);
							xString = dt.ToString("MMM dd HH:mm:ss.fff");
						} else {
							xString = getLabelString(value0, 6);
							if (xUnits != null && xUnits.Length > 0)
								xString += " " + xUnits;
						}
						toolString = xString + " : " + getLabelString(value1, 6);
						if (yUnits != null && yUnits.Length > 0)
							toolString += " " + yUnits;
						if (isSecondaryYAxisOn()) {
							toolString += Environment.NewLine + xString + " : " + getLabelString(value2, 6);
							if (y2Units != null && y2Units.Length > 0)
								toolString += " " + y2Units;
						}
						ToolTipText = toolString;
					} else if (autoToolTipType == FensavanAutoMouseMoveToolTip.drawn_data) {
						lock (updateLock) {	// lock for all histo[] operation
						string unitString = yUnits == null || yUnits.Length == 0 ? "" : " " + yUnits;
						// This shifts the mouseIndex field itself, clamped at 0, before it indexes
						// the update arrays.
						mouseIndex -= updDataPruningOffset; // index of drawn data = item index - offset
						if (mouseIndex < 0) mouseIndex = 0;
						// One series: the label is a channel name when the counts match, otherwise
						// "element n" in histogram modes, a timestamp, or the x value with the
						// index clamped to the last element.
						if (isSingleDisplayUpdate() && mouseIndex < updValues.Length) {
							string toolString = "";
							bool useChannelNames = updChannels != null && updChannels.Length == updValues.Length;
							if (isAllowedHistogramDisplayMode(displayMode)) {
								toolString = useChannelNames ? updChannels[mouseIndex] : "element " + mouseIndex.ToString();
							} else if (updTimes != null && mouseIndex < updTimes.Length) {
								DateTime dt = FensavanScale.ToDateTime(updTimes[mouseIndex]);
								toolString = dt.ToString("MMM dd HH:mm:ss.fff");
							} else {
								toolString = "";
								if (updXValues != null && xUnits != null) {
									if (mouseIndex >= updXValues.Length) mouseIndex = updXValues.Length - 1;
									toolString = getLabelString(updXValues[mouseIndex], 4) + " " + xUnits;
								}
							}
							if (toolString.Length > 0) toolString += " : ";
							ToolTipText = toolString + getLabelString(updValues[mouseIndex], 6) + unitString;
						} else if (updValuesList != null) {
							string valuesString = "";
							string nameString = "";
							int time = 0;
							int prevIndex = mouseIndex;
							bool useChannelNames = useCommonChannelNames && updChannels != null && updChannels.Length == updValuesList[0].Length;
							for (int l = 0; l < updValuesList.Length; l++) {
								if (updValuesList[l] == null) continue;
								if (updUnits != null) unitString = " " + updUnits[l];
								int k = updPlots[l];
								if (k >= 0) {
									if (histo[k] == null) continue;
									prevIndex = histo[k].getMousePosition(mousepoint, mouseConvert);
									prevIndex -= updOffsets[l];
								}
								if (prevIndex >= 0 && prevIndex < updValuesList[l].Length) {
									// With common channel names the label follows the data point;
									// otherwise it follows the series.
									int chIndex = useChannelNames ? prevIndex : l; // if use common channels
									nameString = updChannels != null && updChannels[chIndex] != null ? updChannels[chIndex] + " : " : "";
									valuesString += nameString + getLabelString(updValuesList[l][prevIndex], 6) + unitString + "";
								}
								if (l < updValuesList.Length - 1) valuesString += System.Environment.NewLine;
								if (l == 0) time = prevIndex;
							}
							if (updTimes != null && time >= 0 && time < updTimes.Length) {
								DateTime dt = FensavanScale.ToDateTime(updTimes[time]);
								nameString = dt.ToString("MMM dd HH:mm:ss.fff");
								valuesString += System.Environment.NewLine + "time : " + nameString;
							}
							ToolTipText = valuesString;			
						}
						}	// lock for all histo[] operation
					}
					notifyFensavan(sender, FensavanEvent.FENSAVAN_MOUSE_MOVE_EVENT);
				} else {
					// Outside the plot the tooltip falls back to the startup text or to the link
					// address with its property; "none" or empty removes it.
					string s = startupToolTipText;
					if (s == null || s.Length == 0) {
						if (AutoLinkAttach && LinkList.Length == 0) {
							if (LinkAddress.Length > 0 && LinkProperty.Length > 0) {
								s = LinkAddress + "[" + LinkProperty + "]";
							}
						}
					}
					if (s == null || s.Length == 0 || s.Equals("none", System.StringComparison.CurrentCulture)) s = null;
					// Assigning only on change avoids resetting a tooltip that is already shown.
					if (s == null || !ToolTipText.Equals(s)) ToolTipText = s;
				}
			}
		}
		/// <summary>gets the indices of the attached arrays</summary> 
		public int[] GetAttachedArrayIndices() {
			return getAttachedArrayIndices(true);
		}
		/// <summary>
		/// For each transport link with a display, gives the index under the mouse minus that
		/// link's offset, clamped at 0; links without a display keep 0. An external call recomputes
		/// the offset as drawn points minus drawn data.
		/// </summary>
		internal int[] getAttachedArrayIndices(bool external) {
			Link link = GetLink();
			if (link == null) return null;
			if (updOffsets == null) return null;
			Link[] links = link.GetTransportLinkTable();
			int[] indices = new int[links.Length];
			int hDisplay = -1;
			for (int k = 0; k < links.Length; k++) {
				hDisplay = links[k].GetDisplayId();
				if (hDisplay >= 0) {
					int index = histo[hDisplay].getMousePosition(mousepoint, mouseConvert);
					if (k < updOffsets.Length) {
						if (external) {
							int n = histo[hDisplay].getNumberDrawnPoints();
							int m = histo[hDisplay].getNumberDrawnData(isTrendDisplay());
							updOffsets[k] = n - m; // offset used only for external attaching
						}
						index -= updOffsets[k];
					}
					if (index < 0) index = 0;
					indices[k] = index;
				}
			}
			return indices;
		}
		/// <summary>
		/// True when updValues is set and the series list is absent or holds one entry.
		/// </summary>
		private bool isSingleDisplayUpdate() {
			if (updValues == null) return false;
			if (updValuesList == null) return true;
			if (updValuesList.Length == 1) return true;
			return false;
		}
		private void FensavanMouseUp(object sender, MouseEventArgs e) {
			mouseX = e.X;
			mouseY = e.Y;
			mousepoint = e.Location;
			Point point = ((Control)sender).PointToScreen(new Point(mousepoint.X, mousepoint.Y));
			// Releases are dispatched by the flags set at press time, and both can run on one
			// release.
			if (leftButton != 0) {
				onLButtonUp(sender, mousepoint, point);
				leftButton = 0;
			}
			if (rightButton != 0) {
				onRButtonUp(sender, mousepoint);
				rightButton = 0;
			}
		}
		private void FensavanPaint(object sender, PaintEventArgs e) { 
		}
		private void FensavanResize(object sender, EventArgs e){
		}
		private void drawtext(Graphics g2d) {
			// draw balloon frame
			if (!textFlag) return;
			// The text is drawn in plot-relative coordinates, stopping at the first empty text
			// slot.
			RectangleF clip = g2d.ClipBounds;  // old clipping area on entry
			if (!clip.IntersectsWith(histRoundRect)) return;
			g2d.SetClip(histRoundRect);
			g2d.TranslateTransform(aFrame.histRect.X, aFrame.histRect.Y);
			for (int i = 0; i < n_text; i++) {
				if (ptext[i] == null) break;
				ptext[i].printUserText(g2d);
			}
			g2d.TranslateTransform(-aFrame.histRect.X, -aFrame.histRect.Y);
			g2d.SetClip(clip);
		}
		private void drawhist(Graphics g2d) {
			// Draws grids and axes for scales 0 and 1, then the visible plots in slot order up to
			// the first empty slot, then the cursor marker. With cursorStay above 0 the marker
			// goes back to its stored data coordinates.
			lock (g2d) {
				if (!aFrame.drawFlag && !textFlag) return;

				RectangleF clip = g2d.ClipBounds;  // old clipping area on entry
				if (!clip.IntersectsWith(histRoundRect)) return;
				g2d.SetClip(histRoundRect);
				g2d.TranslateTransform(aFrame.histRect.X, aFrame.histRect.Y);

				for (int i = 0; i < 2; i++) sca[i].drawGrid(g2d);
				for (int i = 0; i < 2; i++) axis[i].drawAxis(g2d);

				if (aFrame.drawFlag) {
					for (int k = 0; k < n_display; k++) {
						if (histo[k] == null) break;
						if (!histo[k].isHidden) {
							histo[k].drawhist(g2d, histo[k].stroke);
						}
					}
				}
				if (aFrame.drawFlag && m_cursorMarkerMode != 0 && histRoundRect.Contains(mMovePoint)) {
					if (cursorStay > 0) {
						mMovePoint.X = sca[0].getScreenPosition(cursorXposition);
						mMovePoint.Y = sca[1].getScreenPosition(cursorYposition);
					}
					drawCursorMarker(g2d, mMovePoint);
				}
				else cursorMarkerFlag = 0;
				g2d.TranslateTransform(-aFrame.histRect.X, -aFrame.histRect.Y);
				g2d.SetClip(clip);
			}
	    }
		///<summary>
		///draw title in the range of mc
		///</summary>
		///
		///<param name="g2d">graphics to draw on</param>
		private void captionPaint(Graphics g2d) {
			// The caption font is rebuilt from the control font when changed or when randomData is
			// set.
			int x, titleWidth, titleHeight;
		    RectangleF clip = g2d.ClipBounds;  // old clipping area on entry

			if (caption == null) return;
		    if (!clip.IntersectsWith(titleRect)) return;
			if (captionFont == null || captionChanged || randomData) {
				captionFont = new Font(Font.Name, Font.Size, Font.Style);
				captionChanged = false;
			}

			g2d.SetClip(titleRect);
		    g2d.TranslateTransform(titleRect.X, titleRect.Y);

			SizeF sizeF = g2d.MeasureString(caption, captionFont);
			titleWidth = (int)sizeF.Width;	titleHeight = (int)sizeF.Height;

			// captionPosition 1 centers the caption, below 1 puts it 2 pixels from the left, and
			// above 1 puts it 2 pixels from the right.
			if (captionPosition == 1)
				x = (titleRect.Width - titleWidth) / 2;
			else if (captionPosition < 1)
				x = 2;
			else
				x = titleRect.Width - titleWidth - 2;
			// With leftBottom set, the caption sits titleHeight plus 4 pixels above fTop,
			// otherwise 4 pixels from the top.
			g2d.DrawString(caption, captionFont, aFrame.framBrush, x, (sca[0].leftBottom) ? fTop - titleHeight - 4 : 4);

		    g2d.TranslateTransform(-titleRect.X, -titleRect.Y);
			g2d.SetClip(clip);
		}
		///<summary>
		///Draw background out of mc
		///</summary>
		///
		///<param name="g2d">graphics to draw on</param>
		private void backgroundPaint(Graphics g2d, Rectangle Cliprect, Rectangle fensavanRect) {
			// Fills the clip area first. Regions of type 0 are skipped, type 1 are filled with
			// their brush and type 2 get their image stretched over them; the clip is then set to
			// Cliprect, not to the clip held on entry.
			if (nBackRegions == 0) {
				g2d.FillRectangle(backBrush, Cliprect.X, Cliprect.Y, Cliprect.Width, Cliprect.Height);
				return;
			}

			g2d.FillRectangle(backBrush, Cliprect.X, Cliprect.Y, Cliprect.Width, Cliprect.Height);
			g2d.SetClip(histRoundRect);
			int i;
			RectangleF clip2;
			clip2 = g2d.ClipBounds;
			for (i = 0; i < nBackRegions; i++) {
				if (backkgroundRegionType[i] == 0) continue;
				if (clip2.IntersectsWith(backRegionRect[i])) {
					if (backkgroundRegionType[i] == 1)
						g2d.FillRectangle(backRegionBrush[i], backRegionRect[i].X, backRegionRect[i].Y, backRegionRect[i].Width, backRegionRect[i].Height);
					else if (backkgroundRegionType[i] == 2)
						g2d.DrawImage(backRegionImage[i], backRegionRect[i].X, backRegionRect[i].Y, backRegionRect[i].Width, backRegionRect[i].Height);
				}
			}
			g2d.SetClip(Cliprect); // restore old clip
		}
		/// <summary>
		/// Dot modes draw a 5-pixel filled dot, cross mode an offset "X", circle mode an outline
		/// circle and box modes an outline square; other modes draw nothing.
		/// </summary>
		private void drawLegendIcon(Graphics g, Brush b, Pen p, Font f, Point loc, FensavanChart.FensavanPlotMode mode) {
			switch (mode) {
				case FensavanPlotMode.dots: 
				case FensavanPlotMode.polyline_dots:
				case FensavanPlotMode.barline_dots:
				case FensavanPlotMode.histogram_dots:
				case FensavanPlotMode.barline_histo_dots:
				case FensavanPlotMode.histogram_rastering_dots:
					g.FillEllipse(b, loc.X, loc.Y, 5, 5);
					break;
				case FensavanPlotMode.polyline_cross:
					g.DrawString("X", f, b, loc.X - 2, loc.Y - 4);
					break;
				case FensavanPlotMode.circle:
					g.DrawEllipse(p, loc.X, loc.Y, 5, 5);
					break;
				case FensavanPlotMode.rectangle: 
				case FensavanPlotMode.textbox:
				case FensavanPlotMode.barline_histo: 
				case FensavanPlotMode.histogram_rastering:
					g.DrawRectangle(p, loc.X, loc.Y, 5, 5);
					break;
				default: break;
			}
		}
	}
}
