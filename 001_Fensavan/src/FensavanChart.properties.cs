using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using FensavanTransport;
using Fensavan.FensavanChartUtil;

namespace Fensavan
{
    /// <summary>
    /// This class implements a compound component drawing surface for chart rendering
    /// </summary>
    /// <remarks>This class is the main display component for all fensavan applications. This is a higher-level class built on top of the 'FensavanDisplay' class. This class adds a some useful features beyond those of a response plotting component.
    /// (1) A floating tooltip constantly hovers over the display frame and provides a post-rendering analysis of the main display axes and values rendered across those axes.
    /// (2) Axis ticks accounting for 'good' preferred values across the main axis ranges. (3) Axis 'labels' and frame 'captions' can be positioned in various relative locations about the component display frame.
    /// (4) Chart spatial margins are adjusted to ensure optimum plot aspect ratio. (5) Maintains values required for autoscaling the main axes for data ranges, log ranges or just user-input ranges. 
    /// This class adds the handling of mouse events to the 'FensavanDisplay' class</remarks>
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
#region Member Functions
        /// <summary>
        /// Set the graph color
        /// </summary>
        /// <param name="id"></param>
        /// <param name="col"></param>
        public void SetGraphColor(int id, Color col)
        {
            // Any failure here, such as an id outside the histogram list, is caught below. No
            // exception reaches the caller.
            try
            {
                // An unchanged colour returns early, so the pen is not reset when the same colour
                // is assigned repeatedly.
                if (histo[id].getPenColor() == col) return;
                // The colour is stored on the histogram entry itself, so it applies to that plot
                // id only.
                histo[id].setPenColor(col);
            }
            catch (Exception e)
            {
                // The exception is recorded in the shared list instead of being rethrown. The
                // colour change is simply not applied, and the caller gets no signal of that.
                FensavanUtils.AddExceptionToList(e);
            }
        }
        /// <summary>
        /// Gets the Background plot image.
        /// </summary>
        /// <returns>The current (unzoomed) background image.</returns>
        private Image GetBackgroundPlotImage()
        {
			// This always returns slot 0, the image as supplied. It never returns the zoomed copy
			// currently on screen, whatever the zoom index.
			return(bgPlotImageList[0]);
        }
        /// <summary>
        /// Sets the background plot image.
        /// </summary>
        /// <param name="value">The image to set as the background image.</param>
        private void SetBackgroundPlotImage(Image value)
        {
			// This is a reference comparison. Assigning the same Image object again skips the
			// repaint, while a different object with identical pixels still triggers one.
			if (bgPlotImageList[0] == value){return;}
			// Only slot 0 is replaced. Zoomed copies already stored at higher indices still come
			// from the previous image until the zoom chain is rebuilt.
			bgPlotImageList[0] = value;

            // Only the plot rectangle is repainted, because the background image is drawn only
            // inside it. Axes, captions and margins are left untouched.
            this.Invalidate(this.histRoundRect);
        }
        /// <summary>
        /// Gets the BackgroundPlotImageZoom property.
        /// </summary>
        /// <returns>true if the background image is zoomed with the chart.</returns>
        private bool GetBackgroundPlotImageZoom()
        {
			// This reports only the flag. It does not say whether zoomed copies exist for the
			// current zoom level.
			return(this.zoomBGImage);
        }
        /// <summary>
        /// Sets the BackgroundPlotImageZoom property.
        /// </summary>
        /// <param name="value">If true, the background image is zoomed with the chart graph data</param>
        private void SetBackgroundPlotImageZoom(bool value)
        {
			// Changing the flag neither repaints nor rebuilds zoomed copies. The next paint uses
			// the slot at the current zoom index when true and slot 0 when false.
			this.zoomBGImage = value;
        }
        /// <summary>
        /// Applies the current zoom rectangle to the background image.
        /// </summary>
        /// <remarks>The background image at the given zoom index is zoomed into the current zoom rectangle and the result is stored at the next zoom index.</remarks>
        private void ZoomBGImage(int idx)
        {            
			// check if ...
        	if (!this.zoomBGImage){return;}
			
			// ... get the image rectangle
			float scaleX = (float)this.bgPlotImageList[idx].Width/(float)this.histRoundRect.Width;
			// The image is always stretched over the whole plot rectangle when drawn, so these
			// ratios map one screen pixel in the plot area to image pixels. For example, an 800 x
			// 600 image in a 400 x 300 plot area gives scaleX = scaleY = 2. The two axes are
			// scaled independently, so a non-matching aspect ratio is handled per axis.
			float scaleY =(float)this.bgPlotImageList[idx].Height/(float)this.histRoundRect.Height;
			
			// The zoom rectangle is in control coordinates. Subtracting the plot rectangle's
			// origin makes it relative to the plot area, and the scale factors convert that into
			// source-image pixels. For example, with histRoundRect.X = 50, zoomRect.X = 150,
			// zoomRect.Width = 100 and scaleX = 2, the source X is (150 - 50) * 2 = 200 and the
			// source width is 200. The int casts truncate, so fractional pixel edges are dropped.
			Rectangle srcRect = new Rectangle((int)((this.zoomRect.X-this.histRoundRect.X)*scaleX),
												(int)((this.zoomRect.Y-this.histRoundRect.Y)*scaleY),
													(int)(this.zoomRect.Width*scaleX),
														(int)(this.zoomRect.Height*scaleY));
			    
		    // ... create a new zoomed image
			Bitmap tgtBitmap = new Bitmap(this.bgPlotImageList[idx].Width, this.bgPlotImageList[idx].Height);
				// The target bitmap has the same pixel size as the source. Each zoom level keeps
				// its pixel dimensions, and the cropped region is enlarged to fill it. A small
				// zoom rectangle therefore produces large, blocky pixels rather than a smaller
				// image.
				Rectangle trgRect = new Rectangle(0,0,tgtBitmap.Width,tgtBitmap.Height);
				Graphics gTgt = Graphics.FromImage(tgtBitmap);

				// Half pixel offset is used together with nearest-neighbour interpolation. It
				// aligns source and target pixel centres, so enlarged pixels are not shifted by
				// half a pixel or clipped along the top and left edges.
				gTgt.PixelOffsetMode = PixelOffsetMode.Half;
				// Nearest-neighbour keeps each source pixel a solid block when enlarged, with no
				// blending between neighbouring values.
				gTgt.InterpolationMode = InterpolationMode.NearestNeighbor;
				
				// ... actually perform the zoom
				gTgt.DrawImage(this.bgPlotImageList[idx], trgRect, srcRect, GraphicsUnit.Pixel); // draw the bg image in the new zoomed instance
				// Only the Graphics wrapper is released here. The bitmap stays alive because it is
				// stored in the image list below, and the list then holds it.
				gTgt.Dispose();
			
			// The zoomed copy goes into the slot after the one it was cut from, so zoom levels
			// form a chain. Level n+1 is a crop of level n, not of the original at slot 0. The
			// zoom rectangle therefore has to describe a region of the view currently shown at
			// idx. The slot at idx+1 is assigned, not appended, so whatever it held before is
			// replaced.
			this.bgPlotImageList[idx+1] = tgtBitmap;                        // ... put the new zoomed image in the queue ...
        }
        /// <summary>
        /// Draws the Background plot image in the FensavanChart.
        /// </summary>
        /// <param name="g">The Graphics object to draw the background information in.</param>
        private void DrawBackgroundImage(Graphics g)
        {
			int zIdx = this.zoomIndex;
			// With background zoom off, the unzoomed image at slot 0 is shown at every chart zoom
			// level. ZoomBGImage returns early in that mode, so the higher slots are not filled by
			// it.
			if (!this.zoomBGImage){zIdx=0;} // ... draw the display unzoomed if the informationis required to be displayed unzoomed
			
			// check if ...
			if (this.bgPlotImageList[zIdx] == null){return;}  // ... no image to display

				// ... map in the image
				g.PixelOffsetMode = PixelOffsetMode.Half;
				// These modes are set on the caller's Graphics and are not restored afterwards.
				// Anything the caller draws later with g uses half pixel offset and
				// nearest-neighbour as well.
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				// The full source image is mapped onto the full plot rectangle, so its aspect
				// ratio follows the plot area, not the image. The zoomed levels rely on this same
				// stretch when their source rectangle is computed in ZoomBGImage.
				g.DrawImage(this.bgPlotImageList[zIdx],new Rectangle(this.histRoundRect.X,this.histRoundRect.Y,this.histRoundRect.Width,this.histRoundRect.Height),0,0,this.bgPlotImageList[zIdx].Width,this.bgPlotImageList[zIdx].Height,System.Drawing.GraphicsUnit.Pixel);
        }
#endregion

#region Events exposed in fensavan chart

		/// <summary>
		/// Occurs when a chart has been autoscaled.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when a chart has been autoscaled.")]        
        public event fensavanAutoScaleEvent FensavanAutoScaled;
        [Category("Fensavan.Display"),Description("Occurs when a chart annotation has been clicked.")]        
        public event fensavanAnnotationClick fensavanAnnotationClicked;

		/// <summary>
		/// Occurs when a chart has been clicked.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when a chart has been clicked.")]        
        public event fensavanMouseClick fensavanClicked;

		/// <summary>
		/// Occurs when the mouse hovers over the chart.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the mouse hovers over the chart.")]        
        public event fensavanMouseMove fensavanMsMove;

		/// <summary>
		/// Occurs when a chart has been double-clicked.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when a chart has been double-clicked.")]        
        public event fensavanMouseDoubleClick fensavanDoubleClick;
		
		/// <summary>
		/// Occurs when the mouse is moved into the chart.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the mouse is moved into the chart.")]        
		public event fensavanMouseEnter fensavanMsEnter;
		
		/// <summary>
		/// Occurs when the mouse is moved out of the chart.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the mouse is moved out of the chart.")]        
        public event fensavanMouseExit fensavanMsExit;
		
		/// <summary>
		/// Occurs when the fensavan chart is zoomed.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the fensavan chart is zoomed.")]        
        public event fensavanMouseZoom fensavanZoom;

		/// <summary>
		/// Occurs when the mouse has been pressed on the chart.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the mouse has been pressed on the chart.")]        
		public event fensavanMousePressed fensavanMsPressed;
		
		/// <summary>
		/// Occurs when the mouse is being dragged over the chart.
		/// </summary>
        [Category("Fensavan.Display"),Description("Occurs when the mouse is being dragged over the chart.")]        
        public event fensavanMouseDragged fensavanMsDragged;

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Occurs when the chart deems that a user settings dialog should be activated.
		/// </summary>
        [Category("Fensavan.Display"), ToolboxItem(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
        public event showMoreOptionsEventHandler ContextMenuMoreOptionsClick ;
        
        #endregion

        /// <summary>
        /// Occurs when data are sent to a control's transport.
        /// </summary>
        [Category("Fensavan.Transport"), ToolboxItem(false), Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]        
        public new event fensavanApplySetting fensavanApply;
        /// <summary>
        /// Gets or sets the ApplySetting event order.
        /// </summary>
        [Category("Fensavan.Transport"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)] 
        public new ApplyEventSettingType ApplyEventOrder { get; set; }
        /// <summary>
        /// Gets or sets the autoScaling mode property.
        /// </summary>
		[Category("Fensavan.Transport"), Description("If set to true, instructs FENSAVAN acquire and apply appropriate chart setting based on the input link address and property")]        
		public AutoScaleMode AutoScaleUpdate{get{return(getAutoScaleUpdate());} set{setAutoScaleUpdate(value);}}
        /// <summary>
        /// Gets or sets the auto trend mode.
        /// </summary>
        [Category("Fensavan.Transport"), Description("If set to true, instructs FENSAVAN to apply a trend-chart and update this chart's contents upon receipt of new link data (provided no user-defined event handle is in play)")]
		public bool AutoTrendUpdate{get{return(getAutoTrend());} set { setAutoTrend(value);}}
        /// <summary>
        /// Gets or set the newly acquired link trend depth.
        /// </summary>
        [Category("Fensavan.Transport"), Description("Specifies the trend depth in points")]
		public int LinkTrendDepth{get{return(getTrendDepth());} set {setTrendDepth(value);}}
        /// <summary>
        /// Gets or sets the normalisseed link trend depth
        /// </summary>
        [Category("Fensavan.Transport"), Description("Specifies the trend depth in hours to use in a trend display")]
        public double LinkTrendHours { get { return (getTrendDepthHours()); } set { setTrendDepthHours(value); } }
        /// <summary>
        /// Should chart use mouse-auto-hover with link data as tool tip text
        /// </summary>
        [Category("Fensavan.Transport"), Description("If not 'off', instructs FENSAVAN to make use of the current link data as tool tip text when the mouse hovers over the chart")]        
		public FensavanAutoMouseMoveToolTip AutoMouseMoveToolTip {get { return(autoToolTipType); } set { autoToolTipType = value; }}

        /// <summary>
        /// Reverse acquired multi-channel data arrays on the next update
        /// </summary>
	    [Category("Fensavan.Transport"), Description("If 'true' and AutoLinkUpdate is 'true' then multi-channel arrays obtained will be reversed in order prior to display")]        
		public bool ReverseMultiChannelArrays  {get { return isReverseMca; } set { this.isReverseMca = value; }}
       /// <summary>
        /// Get or set the high trip threshold level
        /// </summary>
        [Category("Fensavan.Transport"), Description("If != 1e100 then treshold violations are added to the application's trip log")]
	    public double ThresholdHighTrip {get{return(tripThresholdHigh);} set{setTripThresholdHigh(value);}}
        /// <summary>
        /// Get or set the low trip threshold level
        /// </summary>
        [Category("Fensavan.Transport"), Description("If != -1e100 then treshold violations are added to the application's trip log")]
	    public double ThresholdLowTrip {get{return(tripThresholdLow);} set{setTripThresholdLow(value);}}
       /// <summary>
        /// Should grouped histograms apply an X-shift on intput
        /// </summary>
        [Category("Fensavan.Transport"), Description("If 'true' then grouped histogram links will automatically apply an X-Shift in a display update")]
        public bool AutoXShift { get { return (applyXshiftInGroupedHistograms); } set { applyXshiftInGroupedHistograms = value; } }
       /// <summary>
        /// Gets or sets the chart's tool tip text
        /// </summary>
        [Category("Fensavan.Display"), Description("Specifies the tool tip text to hover over thee fensavan frame.")]
        public string ToolTipText { get { return (this.getChartToolTipText()); } set { setChartToolTipText(value); } }
       /// <summary>
        /// Gets or sets the chart's tool tip fore-color
        /// </summary>
        [Category("Fensavan.Display"), Description("Specifies the tooltip forecolor.")]
        public Color ToolTipForeColor { get { return (this.fensavanToolTip.ForeColor); } set { setFensavanToolTipForeColor(value); } }
       /// <summary>
        /// Gets or sets the chart's tool tip back-color
        /// </summary>
        [Category("Fensavan.Display"), Description("Specifies the tooltip backcolor.")]
        public Color ToolTipBackColor { get { return (this.fensavanToolTip.BackColor); } set { this.fensavanToolTip.BackColor = value; } }
       /// <summary>
        /// Gets or sets the use-symmetry flag
        /// </summary>
        [Category("Fensavan.Display"), Description("If 'true' then 'AutoToolTip' will insert a common list of channel names in grouped updates")]
        public bool ToolTipCommonChannelNames { get { return (useCommonChannelNames); } set { useCommonChannelNames = value; } }
       /// <summary>
        /// Gets or sets re chart props in menu
        /// </summary>
        [Category("Fensavan.Display"), Description("If true, the chart's context menu will offer certain chart properties")]
        public bool ShowPropertiesInContextMenu { get { return (showChartPropertiesInMenu); } set { showChartPropertiesInMenu = value; } }
        /// <summary>
        ///  Gets or sets the number of characters to skip if taking a subset of multichannel array channel names
        /// </summary>
	    [Category("Fensavan.Transport"), Description("Skip the given number of characters in the acquired channel names.")]
	    public int ChannelNamesSkip { get { return (mcaChannelNamesSkip); } set { setMcaChannelNamesSkip(value); } }
        /// <summary>
        /// Gets or sets the number of characters to take if taking a subset of multichannel array channel names
        /// </summary>
    	[Category("Fensavan.Transport"), Description("Take the given number of characters in the acquired channel names, starting from the 'Skip'.")]
	    public int ChannelNamesTake { get { return (mcaChannelNamesTake); } set { setMcaChannelNamesTake(value); } }
       /// <summary>
        /// Gets or sets the frame font.
        /// </summary>
        [Category("Fensavan.Display.Frame"), Description("Specifies the font used in the fensavan frame.")]
        public Font FrameFont { get { return (getFrameFont()); } set { setFrameFont(value); } }
        /// <summary>
        /// Gets or sets the size of the font to use in the fensavan frame.
        /// </summary>
        /// <remarks>In this instance, a float data type can be used to specify the frame font size</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies the font sized used in the fensavan frame.")]
        public float FrameFontSize { get { return (getFrameFontSize()); } set { setFrameFontSize(value); } }
        /// <summary>
        /// Gets or sets the forecolor.
        /// </summary>
        /// <remarks>In the fensavan frame component, the fore color is used for the acquire, stop and quit menu items</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies the forecolor used within the fensavan frame.")]
        public Color FrameForeColor { get { return (getFrameForeColor()); } set { setFrameForeColor(value); } }
        /// <summary>
        /// Gets or sets the frame left offset.
        /// </summary>
        /// <remarks>The left frame margin (in pixels) offset allows fine tuning of the plot area, can be + or -</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies a postioning offset (positive or negative) to apply to the lefthand side of the display frame.")]
        public int FrameLeftOffset { get { return (getFrameLeftOffset()); } set { setFrameLeftOffset(value); } }
        /// <summary>
        /// Gets or sets the frame right offset.
        /// </summary>
        /// <remarks>The right frame margin (in pixels) offset allows fine tuning of the plot area, can be + or -</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies a postioning offset (positive or negative) to apply to the righthand side of the display frame.")]
        public int FrameRightOffset { get { return (getFrameRightOffset()); } set { setFrameRightOffset(value); } }
        /// <summary>
        /// Gets or sets the frame top offset.
        /// </summary>
        /// <remarks>The top frame margin (in pixels) offset allows fine tuning of the plot area, can be + or -</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies a postioning offset (positive or negative) to apply to the top of the display frame.")]
        public int FrameTopOffset { get { return (getFrameTopOffset()); } set { setFrameTopOffset(value); } }
        /// <summary>
        /// Gets or sets the frame bottom offset.
        /// </summary>
        /// <remarks>The bottom frame margin (in pixels) offset allows fine tuning of the plot area, can be + or -</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies a postioning offset (positive or negative) to apply to the bottom of the display frame.")]
        public int FrameBottomOffset { get { return (getFrameBottomOffset()); } set { setFrameBottomOffset(value); } }
        /// <summary>
        /// Gets or sets the on-screen frame width.
        /// </summary>
        /// <remarks>The frame width property is the width in pixels of the 'visual' part of the control</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies the display frame width.")]
        public int FrameWidth { get { return (getFrameWidth()); } set { setFrameWidth(value); } }
        /// <summary>
        /// Gets or sets the frame caption.
        /// </summary>
        [Category("Fensavan.Display.Frame"), Description("Specifies the display frame caption (top margin).")]
        public string FrameCaption { get { return (getCaption()); } set { setCaption(value); } }
        /// <summary>
        /// Gets or sets the relative position of the caption in the frame.
        /// </summary>
        /// <remarks>The caption can be top-left, top-right, top-center, bottom-left, bottom-right or bottom-centered with respect to the fram</remarks>
        [Category("Fensavan.Display.Frame"), Description("Specifies the relative position of the frame caption.")]
        public FensavanCaptionPosition FrameCaptionLocation { get { return (getFensavanCaptionPosition()); } set { setFensavanCaptionPosition(value); } }
        /// <summary>
        /// Turns on or off a visible border around the frame.
        /// </summary>
        /// <remarks>If turned on the colour of the border is furtherdefined by the setting of the forecolor property</remarks>
        [Category("Fensavan.Display.Frame"), Description("If true: draws a visible border around the fensavan frame.")]
        public bool FrameBorder { get { return (isFrameBorderOn()); } set { setFrameBorderOn(value); } }
        /// <summary>
        /// Gets or sets the X-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the X-axis display minimum.")]
        public double XMin { get { return (getXMin()); } set { setXMin(value); } }
        /// <summary>
        /// Gets the X-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the X-axis displayed minimum.")]
        public double XMinDisplayed { get { return (getDisplayXMin()); } }
        /// <summary>
        /// Gets or sets the X-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the X-axis display maximum.")]
        public double XMax { get { return (getXMax()); } set { setXMax(value); } }
        /// <summary>
        /// Gets the X-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the X-axis displayed maximum.")]
        public double XMaxDisplayed { get { return (getDisplayXMax()); } }
        /// <summary>
        /// Gets or sets the Y-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the Y-axis display minimum.")]
        public double YMin { get { return (getYMin()); } set { setYMin(value); } }
        /// <summary>
        /// Gets the Y-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the Y-axis display minimum.")]
        public double YMinDisplayed { get { return (getDisplayYMin()); } }
        /// <summary>
        /// Gets or sets the Y-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the Y-axis display maximum.")]
        public double YMax { get { return (getYMax()); } set { setYMax(value); } }
        /// <summary>
        /// Gets the Y-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the Y-axis displayed maximum.")]
        public double YMaxDisplayed { get { return (getDisplayYMax()); } }
        /// <summary>
        /// Gets or sets the secondary Y-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the secondary (right-hand side) Y-axis display minimum.")]
        public double SecondaryYMin { get { return (getSecondaryYMin()); } set { setSecondaryYMin(value); } }
        /// <summary>
        /// Gets the secondary Y-axis display minimum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the secondary (right-hand side) Y-axis display minimum.")]
        public double SecondaryYMinDisplayed { get { return (getDisplaySecondaryYMin()); } }
        /// <summary>
        /// Gets or sets the secondary Y-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the secondary (right-hand side) Y-axis display maximum.")]
        public double SecondaryYMax { get { return (getSecondaryYMax()); } set { setSecondaryYMax(value); } }
        /// <summary>
        /// Gets the secondary Y-axis display maximum.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Get the secondary (right-hand side) Y-axis displayed maximum.")]
        public double SecondaryYMaxDisplayed { get { return (getDisplaySecondaryYMax()); } }
        /// <summary>
        /// Gets or sets the frame background color.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies the background color to use within the display frame.")]
        public Color BackgroundColor { get { return (getBackground()); } set { setBackground(value); } }
        /// <summary>
        /// Gets or sets the frame foreground color.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies the foreground color to use within the display frame.")]
        public Color ForegroundColor { get { return (GetForeground()); } set { SetForeground(value); } }
        /// <summary>
        /// Gets of sets auto foreground colors
        /// </summary>
        [Category("Fensavan.Display.Plot"), ToolboxItem(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ColorIncrement ForegroundColorAutoIncrement
        {
            get { return (GetForegroundColorAutoIncrement()); }
            set { SetForegroundColorAutoIncrement(value); }
        }
        /// <summary>
        /// Gets or sets the X scale factor.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies a multiplication scale factor to apply to the X-axis of the plotted array.")]
        public double XScale { get { return (getXScale()); } set { setXScale(value); } }
        /// <summary>
        /// Gets or sets the X plot shift.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies an additive shift factor to apply to the X-axis of the plotted array.")]
        public double XShift { get { return (getXShift()); } set { setXShift(value); } }
        /// <summary>
        /// Set or set the x extent value
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Sets the horizontal extent of the data-point rectangles used when 'dots' are plotted.")]
        public double XExtent { get { return (getXExtent()); } set { setXExtent(value); } }
        /// <summary>
        /// Gets or sets the Y scale factor.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies a multiplication scale factor to apply to the Y-axis of the plotted array.")]
        public double YScale { get { return (getYScale()); } set { setYScale(value); } }
        /// <summary>
        /// Gets or sets the Y plot shift.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies an additive shift factor to apply to the Y-axis of the plotted array.")]
        public double YShift { get { return (getYShift()); } set { setYShift(value); } }
        /// <summary>
        /// Display the Y-axis absolute value.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("If 'true' then the absolute value of Y-Axis data will be plotted.")]
        public bool YAbsoluteValue { get { return this.useAbsoluteValues; } set { SetAbsoluteValue(value); } }
        /// <summary>
        /// Gets or sets the Y axe(s) in the the plot.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies list of Y-Axis settings ('left' or 'right') to which consecutive plots are bound"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string YAxisList { get { return (getYAxisList()); } set { setYAxisList(value); } }
        /// <summary>
        /// Gets or sets the Line filled state. This parameter controls whether the area under a waveform is shaded in the chart.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies list plot filled settings ('no-fill', 'fill-below' or 'fill-above') to apply to consecutive plots"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string PlotFilledList { get { return (getLineFilledList()); } set { setLineFilledList(value); } }
        /// <summary>
        /// Set or set the y extent value
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Sets the vertical extent of the data-point rectangles used when 'dots' are plotted.")]
        public double YExtent { get { return (getYExtent()); } set { setYExtent(value); } }
        /// <summary>
        /// Gets or sets the background plot image.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Sets a background image into the plot area.")]
        public System.Drawing.Image BackgroundPlotImage { get { return (GetBackgroundPlotImage()); } set { SetBackgroundPlotImage(value); } }
        /// <summary>
        /// Gets or sets the background plot image zoom flag.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Activate or deactivate the zooming of the background image."), DefaultValue(true)]
        public bool BackgroundPlotImageZoom { get { return (GetBackgroundPlotImageZoom()); } set { SetBackgroundPlotImageZoom(value); } }
        /// <summary>
        /// Toggles the use of nearest order max/min settings.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: apply the nearest order of magnitude max/min settings to the X-axis.")]
        public bool XBestScale { get { return (isXBestScale()); } set { setXBestScale(value); } }
        /// <summary>
        /// Toggles the use of nearest order max/min settings.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: apply the nearest order of magnitude max/min settings to the Y-axis.")]
        public bool YBestScale { get { return (isYBestScale()); } set { setYBestScale(value); } }
        /// <summary>
        /// Toggles the use of nearest order max/min settings.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: apply the nearest order of magnitude max/min settings to the secondary Y-axis.")]
        public bool SecondaryYBestScale { get { return (isSecondaryYBestScale()); } set { setSecondaryYBestScale(value); } }
        /// <summary>
        /// Toggles the visibility of the secondary (right-hand) Y-xis.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make the secondary Y-axis visible.")]
        public bool SecondaryYAxis { get { return (isSecondaryYAxisOn()); } set { setSecondaryYAxisOn(value); } }
        /// <summary>
        /// Toggles the use of a log scale on the secondary (right-hand) Y-xis.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make the secondary Y-axis use a log scale.")]
        public bool SecondaryYLogScale { get { return (isSecondaryYLogOn()); } set { setSecondaryYLogOn(value); } }
        /// <summary>
        /// Gets or sets the X axis label.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the label to use on the X-axis.")]
        public string XAxisLabel { get { return (getXAxisLabel()); } set { setXAxisLabel(value); } }
        /// <summary>
        /// Gets or sets the 'left' X axis label caption.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies a short text to use on the lower left X-axis.")]
        public string XLeftCaption { get { return (getXLeftLabel()); } set { setXLeftLabel(value); } }
        /// <summary>
        /// Gets or sets the 'right' X axis label caption.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies a short text to use on the lower right X-axis.")]
        public string XRightCaption { get { return (getXRightLabel()); } set { setXRightLabel(value); } }
        /// <summary>
        /// Gets or sets the Y axis label.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the label to use on the Y-axis.")]
        public string YAxisLabel { get { return (getYAxisLabel()); } set { setYAxisLabel(value); } }
        /// <summary>
        /// Gets/Set the secondary yAxis caption.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Specifies the label to use on the secondary Y-axis.")]
        public string SecondaryYAxisLabel { get { return (getSecondaryYAxisLabel()); } set { setSecondaryYAxisLabel(value); } }
        /// <summary>
        /// Gets or sets the Y label display offset.
        /// </summary>
        [Category("Fensavan.Display.Axes")]
        public int YLabelDisplayOffset { get { return (getYLabelDisplayOffset()); } set { setYLabelDisplayOffset(value); } }
        /// <summary>
        /// Gets or sets the X-axis label offset mode.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Adjusts axis tick labels to account for large but insignifcant common offsets. Does not adjust data!")]
        public FensavanLabelOffsetMode XLabelOffsetMode { get { return (getFensavanXLabelOffsetMode()); } set { setFensavanXLabelOffsetMode(value); } }
        /// <summary>
        /// Gets or sets the Y-axis label offset mode.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Adjusts axis tick labels to account for large but insignifcant common offsets. Does not adjust data!")]
        public FensavanLabelOffsetMode YLabelOffsetMode { get { return (getFensavanYLabelOffsetMode()); } set { setFensavanYLabelOffsetMode(value); } }
        /// <summary>
        /// Gets or sets the secondary Y-axis label offset mode.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("Adjusts axis tick labels to account for large but insignifcant common offsets. Does not adjust data!")]
        public FensavanLabelOffsetMode SecondaryYLabelOffsetMode { get { return (getFensavanSecondYLabelOffsetMode()); } set { setFensavanSecondYLabelOffsetMode(value); } }
        /// <summary>
        /// Toggles the use of an X-axis grid
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("If true: apply a horizontal (X-axis) grid on the display frame.")]
        public bool XGrid { get { return (isXGrid()); } set { setXGrid(value); } }
        /// <summary>
        /// Toggles the use of a Y-axis grid
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("If true: apply a vertical (Y-axis) grid on the display frame.")]
        public bool YGrid { get { return (isYGrid()); } set { setYGrid(value); } }
        /// <summary>
        /// Gets or sets the grid color.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies the color to use for the displayed grid.")]
        public Color GridColor { get { return (getGridColor()); } set { setGridColor(value); } }
        /// <summary>
        /// Gets or sets the grid line width.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Specifies the width of the grid lines used in the displayed grid.")]
        public int GridWidth { get { return (getGridWidth()); } set { setGridWidth(value); } }
        /// <summary>
        /// Set the X ticks number
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("The preferred number X-axis tick marks on the display frame (0 => best value).")]
        public int XTicks { get { return (getXTicks()); } set { setXTicks(value); } }
        /// <summary>
        /// Turn on the X ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make horizontal (X-axis) tick marks visible on the display frame.")]
        public bool XTicksVisible { get { return (getTicksVisible(0)); } set { setTicksVisible(0, value); } }
        /// <summary>
        /// Get/Set the fine x ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"),Browsable(false),EditorBrowsable(EditorBrowsableState.Never) ,Description("If non-zero: make horizontal (X-axis) sub (fine) tick marks visible on the display frame.")]
        public int XTicksFine { get { return (getXFineTicks()); } set { setXFineTicks(value); } }
        /// <summary>
        /// Turn on the X fine ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make right-hand side horizontal (X-axis) sub (fine) tick marks visible on the display frame.")]
        public bool XFineTicks { get { return (getShowFineTicks(0)); } set { setShowFineTicks(0, value); } }
        /// <summary>
        /// Turn on or off the X tick text
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: show the horizontal (X-axis) coordinate next to a tick mark.")]
        public bool XTicksText { get { return (isXTickText()); } set { setXTickText(value); } }
        /// <summary>
        /// Set the Y ticks number
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("The preferred number Y-axis tick marks on the display frame (0 => best value).")]
        public int YTicks { get { return (getYTicks()); } set { setYTicks(value); } }
        /// <summary>
        /// Turn on the Y ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make vertical (Y-axis) tick marks visible on the display frame.")]
        public bool YTicksVisible { get { return (getTicksVisible(1)); } set { setTicksVisible(1, value); } }
        /// <summary>
        /// Gets/Sets the number of Y-axis tick marks to display on the frame.
        /// There is no way to apply a sub-tick grid vertically
        /// </summary>
        [Category("Fensavan.Display.Axes"),Browsable(false),EditorBrowsable(EditorBrowsableState.Never) ,Description("If non-zero: make vertical (Y-axis) sub (fine) tick marks visible on the display frame.")]
        public int YTicksFine { get { return (sca[1].nFineTicks); } set { setYFineTicks(value);} }
        /// <summary>
        /// Turn on the Y fine ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make right-hand side vertical (Y-axis) sub (fine) tick marks visible on the display frame.")]
        public bool YFineTicks { get { return (getShowFineTicks(1)); } set { setShowFineTicks(1, value); } }
        /// <summary>
        /// Turn on or off the Y tick text
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: show the vertical (Y-axis) coordinate next to a tick mark.")]
        public bool YTicksText { get { return (isYTickText()); } set { setYTickText(value); } }
        /// <summary>
        /// Gets/Set the number of secondary Y-axis tick marks to display on the frame.
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("the number of right-hand side vertical (secondary Y-axis) tick marks to display on the display frame (0 => best value).")]
        public int SecondaryYTicks { get { return (getSecondaryYTicks()); } set { setSecondaryYTicks(value); } }
        /// <summary>
        /// Turn on the right-hand Y ticks
        /// </summary>
        [Category("Fensavan.Display.Axes"), Description("If true: make right-hand side vertical (secondary Y-axis) tick marks visible on the display frame.")]
        public bool SecondaryYTicksVisible { get { return (getTicksVisible(2)); } set { setTicksVisible(2, value); } }
    }
}
