/*
 * Declares the chart's option enumerations and exposes the chart's settings as designer
 * properties, each grouped in the property grid by its Category string. Most properties pass
 * straight through: the getter calls a get/is accessor and the setter calls a set accessor of the
 * same partial class, so any checking or redrawing happens in those accessors and not here. A few
 * getters read fields directly (keepDepth, persistenceOn, plotSymbol, showPointerMarker,
 * markerKeepMaximum). Several pairs of properties share one accessor pair, so writing either
 * member of a pair changes both. Members marked Browsable(false) and EditorBrowsable(Never) can
 * still be called from code but are hidden from the property grid and IntelliSense.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FensavanTransport;
using System.Drawing.Design;

namespace Fensavan
{
	public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
	{
		private static readonly long serialVersionUID = 351823797042270731L;

		#region enums
		/// <summary>
		/// The values are plain ordinals from 0 to 16 with no gaps, not bit flags. FFT_REAL |
		/// FFT_IMAGINARY would be 5 | 6 = 7, which is FFT_INVERSE and not FFT_REAL_IMAGINARY (4).
		/// NONE is 0, so a default-initialized field of this type selects no operation.
		/// </summary>
		public enum FensavanFitStyle
		{
			NONE = 0,
			FFT_SPECTRUM = 1,
			FFT_PHASE = 2,
			FFT_SPECTRUM_PHASE = 3,
			FFT_REAL_IMAGINARY = 4,
			FFT_REAL = 5,
			FFT_IMAGINARY = 6,
			FFT_INVERSE = 7,
			DIFFERENTIAL_STATISTICS = 8,
			INTEGRAL_STATISTICS = 9,
			LINE_FIT = 10,
			EXPONENTIAL_FIT = 11,
			GAUSSIAN_FIT = 12,
			PARABOLIC_FIT = 13,
			CUBIC_FIT = 14,
			QUARTIC_FIT = 15,
			FFT_SP_INVERSE = 16
		}

		/// <summary>
		/// The nine values form a 3 by 3 grid: value = row * 3 + column, where row 0 is bottom, 1
		/// is mid and 2 is top, and column 0 is left, 1 is center and 2 is right. For example,
		/// top_center = 2 * 3 + 1 = 7 and mid_right = 1 * 3 + 2 = 5. The default value 0 is
		/// bottom_left.
		/// </summary>
		public enum FensavanTextLocation
		{
			bottom_left = 0,
			bottom_center = 1,
			bottom_right = 2,
			mid_left = 3,
			mid_center = 4,
			mid_right = 5,
			top_left = 6,
			top_center = 7,
			top_right = 8
		}
		/// <summary>
		/// The values run from 0 to 4, so a default-initialized field holds position_pinned.
		/// </summary>
		public enum FensavanPinTextStyle
		{
			position_pinned = 0,
			y_pinned = 1,
			x_pinned = 2,
			scalable_unpinned = 3,
			unscalable_unpinned = 4
		}

		/// <summary>
		/// The default value 0 is PS_SOLID, so a LegendItem built with the three-argument
		/// constructor ends up with a solid style.
		/// </summary>
		public enum FensavanDrawStyle
		{
			PS_SOLID = 0,
			PS_DASH = 1,
			PS_DOT = 2,
			PS_DASH_DOT = 3,
			PS_DASH_DOT_DOT = 4
		}

		/// <summary>
		/// The values are not contiguous: left is -1, center is 1 and right is 2. No member has the
		/// value 0, so default(FensavanCaptionPosition) equals none of the named positions.
		/// </summary>
		public enum FensavanCaptionPosition
		{
			left = -1,
			center = 1,
			right = 2
		}

		/// <summary>
		/// CrossHair (3) equals Horizontal (1) | Vertical (2), so a bit test for either line
		/// direction also matches CrossHair. None is 0.
		/// </summary>
		public enum FensavanMarkerModeEnum
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			CrossHair = 3
		}
		/// <summary>
		/// Across all six values the low bit is 1 exactly when the second word of the name is LOG
		/// (LIN_LOG = 1, LOG_LOG = 3, TIME_LOG = 5). The two TIME styles take 4 and 5, above the
		/// four LIN/LOG combinations.
		/// </summary>
		public enum FensavanGraphStyle
		{
			LIN_LIN = 0,
			LIN_LOG = 1,
			LOG_LIN = 2,
			LOG_LOG = 3,
			TIME_LIN = 4,
			TIME_LOG = 5
		}

		public enum FensavanAxisLabelAnchor
		{
			bottom = 0,
			top = 1
		}

		public enum FensavanLabelOffsetMode
		{
			Normal = 0,
			UseMinimum = 1,
			UseModular = 2
		}

		/// <summary>
		/// The combined modes have values of their own and are not bitwise combinations of the base
		/// modes. For example, polyline_dots is 8, while polyline (0) | dots (3) would be 3, which
		/// is just dots. The symbol mode (19) is the one that the PlotSymbol property's description
		/// refers to.
		/// </summary>
		public enum FensavanPlotMode
		{
			polyline = 0,
			barline = 1,
			histogram = 2,
			dots = 3,
			histogram_rastering = 4,
			rectangle = 5,
			circle = 6,
			textbox = 7,
			polyline_dots = 8,
			barline_dots = 9,
			histogram_dots = 10,
			histogram_rastering_dots = 11,
			barline_histo = 12,
			barline_histo_dots = 13,
			polyline_cross = 14,
			annotation = 15,
			status = 16,
			ganttplot = 17,
			barline_bit = 18,
			symbol = 19
		}

		/// <summary>
		/// The sign gives the fill direction: -1 fills below, 1 fills above and 0 means no fill.
		/// The no-fill value is therefore also the default of a field of this type.
		/// </summary>
		public enum FensavanBarLineFilledStyle
		{
			fill_below = -1,
			no_fill = 0,
			fill_above = 1
		}
		/// <summary>
		/// off is 0, so a default-initialized field of this type leaves the automatic tooltip
		/// switched off.
		/// </summary>
		public enum FensavanAutoMouseMoveToolTip
		{
			off = 0,
			drawn_data = 1,
			cursor = 2
		}
		#endregion

		/// <summary>
		/// Hidden integer form of the secondary-axis fine ticks. The getter reads nFineTicks
		/// straight from element 2 of the sca array, while the setter goes through
		/// setSecondaryYFineTicks. The value read back is therefore whatever that setter leaves in
		/// sca[2].
		/// </summary>
		[Category("Fensavan.Display.Axes")]
		[Description("If non-zero: make right-hand side vertical (secondary Y-axis) sub (fine) tick marks visible on the display frame.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int SecondaryYTicksFine
		{
			get { return sca[2].nFineTicks; }
			set { setSecondaryYFineTicks(value); }
		}
		[Category("Fensavan.Display.Axes")]
		[Description("If true: make right-hand side vertical (secondary Y-axis) sub (fine) tick marks visible on the display frame.")]
		public bool SecondaryYFineTicks
		{
			// Index 2 here is the same sca element that SecondaryYTicksFine reads its count from.
			// Changing the index in one place but not the other would split the two properties
			// onto different axes.
			get { return getShowFineTicks(2); }
			set { setShowFineTicks(2, value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("If true: show the right-hand side vertical (secondary Y-axis) coordinate next to a tick mark.")]
		public bool SecondaryYTicksText
		{
			get { return isSecondaryYTickText(); }
			set { setSecondaryYTickText(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("If true: make horizontal (X-axis) tick marks visible along the bottom of the display frame.")]
		public bool XTicksBottom
		{
			get { return getXTicksBottom(); }
			set { setXTicksBottom(value); }
		}
		[Category("Fensavan.Display.Axes")]
		[Description("If true: make vertical (Y-axis) tick marks visible along the left of the display frame.")]
		public bool YTicksLeft
		{
			get { return getYTicksLeft(); }
			set { setYTicksLeft(value); }
		}

		/// <summary>
		/// Hidden bool form of the X-label placement. It goes through isBottomXLabel and
		/// setBottomXLabel, not the getXLabelAnchor and setXLabelAnchor pair used by XLabelAnchor.
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("If true: put X label at lower left of the display frame.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool XLabelLowerLeft
		{
			get { return isBottomXLabel(); }
			set { setBottomXLabel(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("Anchors the X-Axis label to the an area of the chart frame")]
		public FensavanAxisLabelAnchor XLabelAnchor
		{
			get { return getXLabelAnchor(); }
			set { setXLabelAnchor(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("If true: allow plotted data to 'wrap around the display' when scrolling the display frame.")]
		public bool WrapAround
		{
			get { return isWrapAround(); }
			set { setWrapAround(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("Specifies the color to use for the X-axis tick labels in the display frame.")]
		public Color XTickLabelColor
		{
			get { return getXTickLabelColor(); }
			set { setXTickLabelColor(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("Specifies the color to use for the Y-axis tick labels in the display frame.")]
		public Color YTickLabelColor
		{
			get { return getYTickLabelColor(); }
			set { setYTickLabelColor(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("Specifies the color to use for the secondary Y-axis tick labels in the display frame.")]
		public Color SecondaryYTickLabelColor
		{
			get { return getSecondaryYTickLabelColor(); }
			set { setSecondaryYTickLabelColor(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the color to use for the 'kept' curves (during a 'RefreshScreen()' operation) in the display frame.")]
		public Color KeepColor
		{
			get { return getKeepColor(); }
			set { setKeepColor(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the width of the 'kept' curves (during a 'RefreshScreen()' operation) in the displayed grid.")]
		public int KeepWidth
		{
			get { return getKeepWidth(); }
			set { setKeepWidth(value); }
		}

		/// <summary>
		/// Reads and writes the keepDepth field directly, with no accessor method. Any int,
		/// including zero or a negative number, is stored exactly as given, and assigning it starts
		/// no other work.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the number of the 'kept' curves (during a 'RefreshScreen()' operation) in the displayed grid.")]
		public int KeepDepth
		{
			get { return keepDepth; }
			set { keepDepth = value; }
		}
		/// <summary>
		/// The getter reports the persistenceOn field directly, while the setter goes through
		/// setPersistence. The value read back is whatever setPersistence leaves in that field.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("if 'true' then cleared display curves will be displayed in the chart background until the image is invalidated.")]
		public bool KeepPersistent
		{
			get { return persistenceOn; }
			set { setPersistence(value); }
		}


		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the plot mode (polyline, histogram, dots, etc.) in the display frame.")]
		public FensavanPlotMode PlotMode
		{
			get { return getPlotMode(); }
			set { setPlotMode(value); }
		}
		/// <summary>
		/// The getter returns the plotSymbol field, and the setter stores through setPlotSymbol.
		/// The symbol is the one the description ties to the symbol plot mode.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the plot symbol when the FensavanPlotMode = symbol")]
		public char PlotSymbol
		{
			get { return this.plotSymbol; }
			set { setPlotSymbol(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("If true: rectangles used in data-point plots will be filled with the assigned color.")]
		public bool PlottedDotsFilled
		{
			get { return isColorFilled(); }
			set { setColorFilled(value); }
		}

		/// <summary>
		/// Hidden alias of PlottedLinesFilled. Both properties use the same getPlotColorFilled and
		/// setPlotColorFilled pair, so setting either one changes the value that both report.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[ToolboxItem(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FensavanBarLineFilledStyle PlottedBarLinesFilled
		{
			get { return getPlotColorFilled(); }
			set { setPlotColorFilled(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("Determines whether and how plots will be filled.")]
		public FensavanBarLineFilledStyle PlottedLinesFilled
		{
			get { return getPlotColorFilled(); }
			set { setPlotColorFilled(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the graph style (LIN_LIN, LOG_LIN, etc.) in the display frame.")]
		public FensavanGraphStyle GraphStyle
		{
			get { return getFensavanGraphStyle(); }
			set { setFensavanGraphStyle(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) in the display frame.")]
		public FensavanDrawStyle DrawStyle
		{
			get { return getFensavanDrawStyle(); }
			set { setFensavanDrawStyle(value); }
		}
		/// <summary>
		/// The Editor attribute opens StylesEditor from the property grid, and
		/// StylesEditorConverter controls how the value is shown there. Content serialization makes
		/// the designer write out the contents of the returned ListItemEditorValue instead of
		/// assigning a new instance.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the draw styles (SOLID, DASH, etc.) in the display frame for multiple plots.")]
		[Editor(typeof (StylesEditor), typeof (UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof (StylesEditorConverter))]
		public ListItemEditorValue DrawStyleList
		{
			get { return getDrawStyleEditorValue(); }
			set { setDrawStyleEditorValue(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) of the kept curves in the display frame.")]
		public FensavanDrawStyle KeepStyle
		{
			get { return getFensavanKeepStyle(); }
			set { setFensavanKeepStyle(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) of the grid lines in the display frame.")]
		public FensavanDrawStyle GridStyle
		{
			get { return getFensavanGridStyle(); }
			set { setFensavanGridStyle(value); }
		}

		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) of the leading edge in the display frame.")]
		public FensavanDrawStyle LeadingEdgeStyle
		{
			get { return getFensavanLeadingEdgeStyle(); }
			set { setFensavanLeadingEdgeStyle(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) of the marker in the display frame.")]
		public FensavanDrawStyle MarkerStyle
		{
			get { return getFensavanMarkerStyle(); }
			set { setFensavanMarkerStyle(value); }
		}
		/// <summary>
		/// A plain field store with no accessor method, so assigning a value here does not redraw
		/// or move the marker by itself.
		/// </summary>
		[Category("Fensavan.Display.Marker")]
		[Description("If true specifies that the data marker follows the maximum data value")]
		public bool MarkerKeepMaximum
		{
			get { return this.markerKeepMaximum; }
			set { this.markerKeepMaximum = value; }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the draw style (SOLID, DASH, etc.) of the cursor marker in the display frame.")]
		public FensavanDrawStyle CursorMarkerStyle
		{
			get { return getFensavanCursorMarkerStyle(); }
			set { setFensavanCursorMarkerStyle(value); }
		}
		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the width of the cursor marker in the displayed frame.")]
		public int CursorMarkerWidth
		{
			get { return getCursorMarkerWidth(); }
			set { setCursorMarkerWidth(value); }
		}
		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the width of the data-point user marker in the displayed frame.")]
		public int MarkerWidth
		{
			get { return getMarkerWidth(); }
			set { setMarkerWidth(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the zoom mode (both axes, x-axis only, etc.) of the display frame.")]
		public FensavanZoomModes ZoomMode
		{
			get { return getFensavanZoomMode(); }
			set { setFensavanZoomMode(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the color to use for the cursor marker in the display frame.")]
		public Color CursorMarkerColor
		{
			get { return getCursorMarkerColor(); }
			set { setCursorMarkerColor(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the color to use for the marker in the display frame.")]
		public Color MarkerColor
		{
			get { return getMarkerColor(); }
			set { setMarkerColor(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the color to use for error data in the display frame.")]
		public Color ErrorColor
		{
			get { return getErrorColor(); }
			set { setErrorColor(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the color to use for tagged data in the display frame.")]
		public Color TagColor
		{
			get { return getTagColor(); }
			set { setTagColor(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the pen width to use for tagged data in the display frame.")]
		public int TagWidth
		{
			get { return getTagWidth(); }
			set { setTagWidth(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("If true: designated data will be 'tagged'.")]
		public bool Tagging
		{
			get { return isTagging(); }
			set { setTagging(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("If true: will discard (and later reuse the display handle) a display following a ClearScreen().")]
		public bool ReuseScreen
		{
			get { return isReuseScreen(); }
			set { setReuseScreen(value); }
		}

		[Category("Fensavan.Display.Text")]
		[Description("If true: will discard (and later reuse the text handle) a display following a ClearText().")]
		public bool ReuseText
		{
			get { return isReuseText(); }
			set { setReuseText(value); }
		}

		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the color to use for the leading edge in the display frame.")]
		public Color LeadingEdgeColor
		{
			get { return getLeadingEdgeColor(); }
			set { setLeadingEdgeColor(value); }
		}
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the gap size to use for the leading edge in the display frame (units of time axis)")]
		public int LeadingEdgeGapSize
		{
			get { return getLeadingEdgeGapSize(); }
			set { setLeadingEdgeGapSize(value); }
		}
		/// <summary>
		/// Hidden integer setting handled by getLeadingEdgeMotion and setLeadingEdgeMotion. It is a
		/// separate accessor pair from the bool LeadingEdgeFixed below.
		/// </summary>
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("determines whether the leading edge is fixed (0) or moving (non-zero)")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int LeadingEdgeMotion
		{
			get { return getLeadingEdgeMotion(); }
			set { setLeadingEdgeMotion(value); }
		}
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Determines whether the leading edge is fixed (true) or moving (false)")]
		public bool LeadingEdgeFixed
		{
			get { return getLeadingEdgeFixed(); }
			set { setLeadingEdgeFixed(value); }
		}
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Cursor mode for the leading edge in an updating trend chart")]
		public LeadingEdgeCursor LeadingEdgeMode
		{
			get { return getLeadingEdgeMode(); }
			set { setLeadingEdgeMode(value); }
		}


		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the pen width a leading edge when the LeadingEdgeMode is not 'none'")]
		public int LeadingEdgeWidth
		{
			get { return getLeadingEdgeWidth(); }
			set { setLeadingEdgeWidth(value); }
		}
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the horizontal width of a leading edge when the LeadingEdgeMode specifies a horizontal line")]
		public double LeadingEdgeXExtent
		{
			get { return getLeadingEdgeXExtent(); }
			set { setLeadingEdgeXExtent(value); }
		}
		[Category("Fensavan.Display.LeadingEdge")]
		[Description("Specifies the vertical width of a leading edge when the LeadingEdgeMode specifies a vertical line")]
		public double LeadingEdgeYExtent
		{
			get { return getLeadingEdgeYExtent(); }
			set { setLeadingEdgeYExtent(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("If true: show the absolute time on the left in a TIME_LIN or TIME_LOG plot.")]
		public bool LeftTimeLabel
		{
			get { return isLeftTimeLabel(); }
			set { setLeftTimeLabel(value); }
		}
		[Category("Fensavan.Display.Axes")]
		[Description("If true: makes the left-side Y-axis label visible.")]
		public bool LeftYLabel
		{
			get { return isLeftYLabel(); }
			set { setLeftYLabel(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("If true: displays absolute time as tick mark labels for a TIME_LIN or TIME_LOG display.")]
		public bool AbsoluteTimeDisplay
		{
			get { return isAbsTimeDisplay(); }
			set { setAbsTimeDisplay(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Specifies the pen-width to use for plots in the display frame.")]
		public int DrawWidth
		{
			get { return getDrawWidth(); }
			set { setDrawWidth(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the cursor marker mode in the display frame (0 = none).")]
		public FensavanMarkerModeEnum CursorMarkerMode
		{
			get { return getFensavanCursorMarkerMode(); }
			set { setFensavanCursorMarkerMode(value); }
		}
		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the data-point marker mode in the display frame (0 = none).")]
		public FensavanMarkerModeEnum MarkerMode
		{
			get { return getFensavanMarkerMode(); }
			set { setFensavanMarkerMode(value); }
		}


		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the horizontal (X) extent of the cursor marker (when enabled).")]
		public double CursorMarkerXExtent
		{
			get { return getCursorMarkerXExtent(); }
			set { setCursorMarkerXExtent(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the vertical (Y) extent of the cursor marker (when enabled).")]
		public double CursorMarkerYExtent
		{
			get { return getCursorMarkerYExtent(); }
			set { setCursorMarkerYExtent(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the horizontal (X) extent of the data-point markers (when enabled).")]
		public double MarkerXExtent
		{
			get { return getMarkerXExtent(); }
			set { setMarkerXExtent(value); }
		}

		[Category("Fensavan.Display.Marker")]
		[Description("Specifies the vertical (Y) extent of the data-point markers (when enabled).")]
		public double MarkerYExtent
		{
			get { return getMarkerYExtent(); }
			set { setMarkerYExtent(value); }
		}

		/// <summary>
		/// The getter reads the showPointerMarker field, while the setter goes through
		/// setShowPointerMarker. The value read back is the field as that setter leaves it.
		/// </summary>
		[Category("Fensavan.Display.Marker")]
		[Description("If 'true' then the drawn data at the mouse position will be highlighted.")]
		public bool DataPointMarker
		{
			get { return showPointerMarker; }
			set { setShowPointerMarker(value); }
		}
		[Category("Fensavan.Display.Text")]
		[Description("Specifies the number of text buffers in use for text printed on the display")]
		public int TextDepth
		{
			get { return getTextDepth(); }
			set { setTextDepth(value); }
		}

		/// <summary>
		/// Shares isPrintTextLine and setPrintTextLine with DisplayTextLine, so both properties
		/// read and write one flag.
		/// </summary>
		[Category("Fensavan.Display.Text")]
		[Description("If true: Text displayed in the chart with the PrintText() method will mark the origin of the text with a vertical line.")]
		public bool MarkPrintedTextLocation
		{
			get { return isPrintTextLine(); }
			set { setPrintTextLine(value); }
		}

		[Category("Fensavan.Display.Text")]
		[Description("Specifies the relative text location for text printed on a chart with the PrintText() method.")]
		public FensavanTextLocation PrintTextLocation
		{
			get { return getFensavanTextLocation(); }
			set { setFensavanTextLocation(value); }
		}

		[Category("Fensavan.Display.Text")]
		[Description("Specifies the text rotation to use for the text printed on the chart via calls to PrintText().")]
		public int PrintTextRotation
		{
			get { return getPrintTextRotation(); }
			set { setPrintTextRotation(value); }
		}

		[Category("Fensavan.Display.Axes")]
		[Description("Specifies the text rotation to use for horizontal (X) axis tick mark labels.")]
		public int LabelRotationX
		{
			get { return getXlabelRotation(); }
			set { setXlabelRotation(value); }
		}

		[Category("Fensavan.Display.Text")]
		[Description("Specifies the pinned behavior and zooming-scalability for text printed on a chart with the PrintText() method.")]
		public FensavanPinTextStyle PrintTextStickyAttribute
		{
			get { return getFensavanPinTextStyle(); }
			set { setFensavanPinTextStyle(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Gets/Sets the number of points at which the draw width automatically resets to '1'")]
		public int DrawWidthPointsLimit
		{
			get { return getDrawWidthPointsLimit(); }
			set { setDrawWidthPointsLimit(value); }
		}
		[Category("Fensavan.Display.Plot")]
		[Description("Gets/Sets the number of buffers in use for data drawn on the display")]
		public int ScreenDepth
		{
			get { return getScreenDepth(); }
			set { setScreenDepth(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("Establishes the data operation or fitting to be applied to the Y-axis data.")]
		public FensavanFitStyle Fitting
		{
			get { return getFensavanFitStyle(); }
			set { setFensavanFitStyle(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("If true: The vertical (Y) axis data are inverted (1/y with zero check) on the display")]
		public bool Reciprocal
		{
			get { return isInvert(); }
			set { setInvert(value); }
		}

		[Category("Fensavan.Display.Plot")]
		[Description("If true: calls to GetYDataMean() or GetYDataRms() will apply X-interval weighting in determining the mean data value of the plotted data.")]
		public bool WeightStatistics
		{
			get { return isWeightedStatistics(); }
			set { setWeightedStatistics(value); }
		}
		/// <summary>
		/// No Description attribute is given, so the property grid shows no help text for this
		/// entry.
		/// </summary>
		[Category("Fensavan.Display.Text")]
		public bool TextAntiAliasing
		{
			get { return isTextAntiAliasing(); }
			set { setTextAntiAliasing(value); }
		}

		/// <summary>
		/// Uses the same isAppendLineIndexInTextMode and setAppendLineIndexInTextMode pair as
		/// AppendDisplayInfoInTextMode. The two properties therefore always hold the same value,
		/// even though their descriptions differ.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("If true and the display mode is 'textbox': The array element index will precede the contents of each string array element")]
		public bool DisplayIndexInTextMode
		{
			get { return isAppendLineIndexInTextMode(); }
			set { setAppendLineIndexInTextMode(value); }
		}
		/// <summary>
		/// The same flag as MarkPrintedTextLocation, reached under a second name in the same Text
		/// category.
		/// </summary>
		[Category("Fensavan.Display.Text")]
		[Description("If true: a vertical line is printed at the text location in the display frame.")]
		public bool DisplayTextLine
		{
			get { return isPrintTextLine(); }
			set { setPrintTextLine(value); }
		}

		/// <summary>
		/// Enum view of the histogram position. Both this property and the hidden HistogramPosition
		/// call setHistogramPosition, and overload resolution picks the method by argument type:
		/// HistogramPositionEnum here and int there.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("The histogram location relative to the X-Axis (in histogram_rastering mode)")]
		public HistogramPositionEnum HistogramLocation
		{
			get { return getHistogramPosition(); }
			set { setHistogramPosition(value); }
		}
		/// <summary>
		/// Hidden integer view of the same position. The getter converts through
		/// getHistogramPositionAsInt, so code that stores plain ints can round-trip the value.
		/// </summary>
		[ToolboxItem(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int HistogramPosition
		{
			get { return getHistogramPositionAsInt(); }
			set { setHistogramPosition(value); }
		}

		/// <summary>
		/// A second name for the flag behind DisplayIndexInTextMode, so setting either property
		/// changes both.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("If true: accessing the Draw() method in 'textbox' mode will append the fensavan display number and array index number to the displayed data.")]
		public bool AppendDisplayInfoInTextMode
		{
			get { return isAppendLineIndexInTextMode(); }
			set { setAppendLineIndexInTextMode(value); }
		}

		/// <summary>
		/// Reads and writes through the two overloads of marker: marker() returns the current
		/// state, and marker(bool) sets it.
		/// </summary>
		[Category("Fensavan.Display.Marker")]
		[Description("If true: activates the display marker for all displays showing.")]
		public bool Marker
		{
			get { return marker(); }
			set { marker(value); }
		}

		/// <summary>
		/// Like DrawStyleList, the value is edited in the property grid through ListItemEditor and
		/// shown through ListItemEditorConverter. Content serialization makes the designer write
		/// the list's contents rather than a new object.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("Forecolor List Editor: Specifies a list of foreground colors to use in multiple plots")]
		[Editor(typeof (ListItemEditor), typeof (UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof (ListItemEditorConverter))]
		public ListItemEditorValue ForegroundColorList
		{
			get { return getColorListEditorValue(); }
			set { setColorListEditorValue(value); }
		}
		/// <summary>
		/// Content serialization makes the designer write the properties of the returned TraceChart
		/// instead of creating and assigning a new one.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("If true: the data is displayed with the server (trace) settings")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TraceChart TraceSettings
		{
			get
			{
				return this.tc;
			}
			set
			{
				// Assigning null is ignored and the previous object stays in place, so this
				// property cannot be cleared to null.
				if (value!=null)this.tc = value;
			}
		}
		/// <summary>
		/// Auto-property with no accessor logic. It starts false, and setting it here triggers
		/// nothing else.
		/// </summary>
		[Category("Fensavan.Display")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DisplayAsMultiChannel { get; set; }

		/// <summary>
		/// Auto-property that starts null. The Description attributes on the other members still
		/// resolve to DescriptionAttribute, because attribute names are looked up as attribute
		/// classes and not as this property.
		/// </summary>
		[Category("Fensavan.Display")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Description { get; set; }

		/// <summary>
		/// The getter reads the NormalizeData member, while the setter goes through
		/// SetNormalizeData, so the value read back is what that method leaves in NormalizeData.
		/// </summary>
		[Category("Fensavan.Display.Plot")]
		[Description("If true: the plotted data will be normalized from 0 to 100%.")]
		public bool NormalizePlottedData
		{
			get { return this.NormalizeData; }
			set { this.SetNormalizeData(value); }
		}

		/// <summary>
		/// Holds whether a trip log entry is pending and the message that goes with it. A new
		/// instance starts with no log needed and a null message, matching the defaults of the
		/// field types.
		/// </summary>
		private class Trip
		{
			internal bool needsTripLog = false;
			internal TripMessage message = null;
		}

		/// <summary>
		/// One legend entry: the text, color, plot mode and draw style used to draw it. The fields
		/// are public and mutable, so callers may change them after construction.
		/// </summary>
		internal class LegendItem
		{
			public string text;
			/// <summary>
			/// Both constructors overwrite this initializer with their color argument, so Black
			/// only remains if a caller later resets the field.
			/// </summary>
			public Color color = Color.Black;
			/// <summary>
			/// Neither constructor sets the size, so it stays SizeF.Empty (0 by 0) until some
			/// caller assigns a measured size.
			/// </summary>
			public SizeF size = SizeF.Empty;
			public FensavanPlotMode mode;
			public FensavanDrawStyle style;

			/// <summary>
			/// The style is not assigned here, so it keeps default(FensavanDrawStyle), which is
			/// PS_SOLID (0).
			/// </summary>
			public LegendItem(string text, Color color, FensavanPlotMode mode)
			{
				this.text = text;
				this.color = color;
				this.mode = mode;
			}

			/// <summary>
			/// Sets every field a caller supplies, including the draw style. Only size is left at
			/// its initial SizeF.Empty.
			/// </summary>
			public LegendItem(string text, Color color, FensavanPlotMode mode, FensavanDrawStyle style)
			{
				this.text = text;
				this.color = color;
				this.mode = mode;
				this.style = style;
			}
		}
	}

}
