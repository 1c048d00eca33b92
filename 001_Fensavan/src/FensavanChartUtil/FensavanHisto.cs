/*
 * Holds one curve of the chart: the numeric x and y buffers, their pixel positions, per-point
 * visibility flags, pens, and the settings copied from the owning FensavanChart. setHisto must run
 * first, because it allocates every per-point array, applies shift, scale, invert, bit-display and
 * fit or transform settings, and records them in the save* fields. updateScreen then writes new
 * samples into the same buffer, either by scrolling or as a ring, and reapplies those saved
 * settings. It either asks the chart for a full redraw or repaints only the changed strip.
 * mapScreen and the sliding part of updateScreen turn data into ix/iy pixels through the chart's
 * sca scales and aFrame geometry, and drawhist draws those pixels in the style chosen by dismode,
 * while the chart's tag colour array, wrap range, scales and last-drawn indices are shared state
 * these methods read and write.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace Fensavan.FensavanChartUtil
{
/// <summary>
/// Every per-point array is allocated together in setHisto and indexed by the same slot numbers, so
/// a change to one array's length must be made to all of them, as redim does.
/// </summary>
public class FensavanHisto
{
	/* ==============================================================  */
	// This is meant to be an internal data structure. It is manipulated and moved
	// almost exclusively via FensavanChart methods. Consequently, most of the public fields 
	// have been protected, nstead of internal.

   	protected internal Color tagColor, foreColor ; 
    /// <summary>
    /// tagHist becomes 1 when the curve takes part in tagging; setHisto and updateScreen set it for
    /// display modes 2, 3, 4, 5, 6, 15 and 19, and selTagErrPen uses the tag colours only while it
    /// is nonzero. initTagBuffer stays 0 until setHisto has filled m_tagColorArray once, which
    /// decides how shared colours are merged on the next load.
    /// </summary>
    protected internal short tagHist, initTagBuffer ;
	/// <summary>
	/// penBrush fills dots, bars and areas; keepBrush and foreBrush remember the brushes of the
	/// keep and foreground styles so keephisto and forehisto can switch between them.
	/// </summary>
	protected SolidBrush penBrush, keepBrush, foreBrush ;
	/// <summary>
	/// thisIndex is this curve's position in the chart and is written into the chart's m_histstart,
	/// lastDisp and lastTagHisto markers.
	/// </summary>
	protected internal int thisIndex, partnerIndex, keepIndex, pointMarkerIndex, legendIndex ;
	/// <summary>
	/// npoints is the number of buffer slots in use, which can exceed the number of input samples
	/// when padding slots are added. drawhist draws nothing while displayON is 0. marker_ary_cpy
	/// set to 1 makes the next mapping copy current values into the marker buffer, and it is
	/// cleared after that pass.
	/// </summary>
	protected internal int npoints, displayON, number, markerFlag, marker_ary_cpy ;
	/// <summary>
	/// xextent and yextent are half sizes, in pixels, of the mark drawn at each point, computed by
	/// setExtent. dismode picks the drawing branch in drawhist and the visibility rules in
	/// mapScreen and updateScreen.
	/// </summary>
	protected internal int xextent, yextent, tagWidth, lockFlag, dismode ;
	protected internal bool yScaleEnable ;
	protected internal int displayModeSetting, disBarHisto;
	protected internal int disDots ;
	/// <summary>
	/// disFlag counts slots whose disable entry is nonzero; several methods skip per-point checks
	/// when it is 0, so every change to disable must adjust it. wrapindex is the slot drawn first
	/// in wrap-around mode, and wraphigh encodes which slots correctWrapPosition moves by one wrap
	/// period.
	/// </summary>
	protected internal int xlabON, disFlag, xlabLength, wrapindex, wraphigh ;
	protected internal bool errWindowEnable ;
	protected internal Color errorColor ;
	protected internal double err_xmin, err_xmax, err_ymin, err_ymax ;
	/// <summary>
	/// Padded x range found by getMaxWindow; setHisto resets both to ±1.7e+308, which getMaxWindow
	/// treats as not yet computed.
	/// </summary>
	protected double originxmin, originxmax ;
	/// <summary>
	/// arrpoints is the number of samples taken from the last setHisto input; nextPos is the slot
	/// where the next append starts when no start index is given.
	/// </summary>
	internal int arrpoints, nextPos;

	// variable for draw style
	protected internal int penStyle, penWidth, halfWidth ;
	/// <summary>
	/// stroke is the pen for the current style; keepStroke and foreStroke hold the pens of the keep
	/// and foreground styles. tmpPen is a cached pen for the last tag or error colour, tmpColor, so
	/// drawhist does not build a pen for every point.
	/// </summary>
	protected internal Pen stroke, tmpPen, keepStroke, foreStroke ;
	protected internal Color penColor, tmpColor, keepColor ;
	protected int pixelWidth ;

	// plot variables
	protected internal int[] ix, iy, imy ;
	/// <summary>
	/// Data buffers after shift, scale, invert, bit display and fitting; a curve fit overwrites y
	/// with the fitted values.
	/// </summary>
	protected internal double[] x, y;
    /// <summary>
    /// The last inputs converted to double, kept as given before they are copied into x and y.
    /// </summary>
    internal double[] keep_x, keep_y;
    internal bool isRefreshing = false;
	protected string[] str ;
	/// <summary>
	/// Text drawn at each point in display mode 19.
	/// </summary>
	internal string plotSymbol = "+";
	/// <summary>
	/// Marker value per slot: either a copy of y or, with markerKeepMaximum, the largest y seen in
	/// that slot.
	/// </summary>
	protected double[] markery ;
	/// <summary>
	/// dispOn is the final draw flag per slot. In display mode 0, dispxOn instead holds
	/// out-of-range bits (1 left, 2 right, 4 below, 8 above) and dispyOn marks in-range slots
	/// counted by polycounter; in mode 1 they are separate x and y in-range flags.
	/// </summary>
	protected int[] dispOn, dispxOn, dispyOn ;
	/// <summary>
	/// A nonzero entry excludes the slot from drawing, range and output; disFlag counts them.
	/// </summary>
	protected internal char[] disable ;
	/// <summary>
	/// Runs of drawable slots built by makePolyArray: dispindex holds each run's first slot and
	/// ends with -1, so it has one more entry than dispnumber, which holds each run's length.
	/// </summary>
	protected int[] dispindex, dispnumber ;
	/// <summary>
	/// Tag colour per slot; setHisto may publish this array as the chart's shared pTagColorArray.
	/// </summary>
	protected internal Color[] m_tagColorArray ;
	/// <summary>
	/// X-axis labels per slot; getDrawnData returns them when asked for a string array.
	/// </summary>
	protected internal string[] xlab ;
	/// <summary>
	/// Symbol size in data units; setExtent halves it and converts it to pixels.
	/// </summary>
	protected internal double xext, yext ;
	/// <summary>
	/// setHisto applies yShift and yScale as (y + yShift) * yScale. When yScaleModified is set,
	/// getDrawnData divides by yScale and subtracts yShift to give back values before that step.
	/// </summary>
	protected internal double yScale = 1.0 ;
	private double fitScale = 1.0 ;
   	protected internal bool needsReNormalization, needsReScale, colorfilled ;
	/// <summary>
	/// plotFilled 0 draws lines only; a negative value fills down to the bottom of the plot and a
	/// positive value up to the top. xaryFlag is 0 when x never decreases, 1 when x drops at the
	/// second point and never rises after, and 2 or more when the direction changes; drawing, hit
	/// testing and wrap logic branch on it.
	/// </summary>
	protected internal int plotFilled, xaryFlag ;

	// data format
  	protected int format ;

	// data processing variables
	protected bool saveInvert ;
	protected int DrawDataSize;
	/// <summary>
	/// Combined shift, scale and invert settings captured at the end of setHisto; updateScreen
	/// applies them to appended samples so new points match those already loaded.
	/// </summary>
	protected internal double saveYShift, saveYScale, saveXShift, saveXScale ; 
	/// <summary>
	/// saveBitDisplayMode 1 maps any nonzero value to base + height, and 2 tests the value against
	/// saveBitDisplayMask. mapedBase is the pixel row of the base, used to fill bars in mode 1.
	/// </summary>
	protected int saveBitDisplayMode;
	protected double saveGanttBitDisplayBase, saveGanttBitDisplayHeight;
	protected int  saveBitDisplayMask, mapedBase ;

	// data analysis variables
	// curveFit
	private FensavanChart fensavan;
	/// <summary>
	/// Transform helper, created by setHisto or setFFT the first time a transform code is
	/// requested.
	/// </summary>
	private FensavanFFT acopfft = null;
	protected internal int fitType;
	/// <summary>
	/// Slot 0 holds the fit code; the following slots hold the fitted parameters, the residual and
	/// the iteration counts written by drawChanges.
	/// </summary>
	protected internal double[] curveFitResults;
 
	protected internal double yShift;
	internal bool yScaleModified = false;

	/// <summary>
	/// bindSecondaryY makes every mapping use scale sca[2] instead of sca[1] for y.
	/// </summary>
	protected internal bool yReferenceEnable, bindSecondaryY;
  
		// zooming parameters
	protected internal double yMaxSetting, yMinSetting, xMaxSetting, xMinSetting;
	/// <summary>
	/// Amount added to y before taking logarithms in curveFit; drawChanges subtracts it from the
	/// fitted offset or baseline again.
	/// </summary>
	private double fitOffset;
	private bool needsPruning;
   
	/* =========================================================================
		* Leading edge variables
		* ========================================================================= */
	protected internal bool isFitPlot, isPointMarkerPlot, isHidden, isDrawing;
	/// <summary>
	/// When set, input y values are replaced by their magnitudes on load.
	/// </summary>
	protected internal bool useAbsoluteValues;
	/// <summary>
	/// gaps is the number of disabled slots kept ahead of the newest data. moving nonzero makes
	/// appends wrap around the buffer like a ring, and 0 makes them scroll older data down.
	/// </summary>
	protected int gaps ;
	protected internal int moving ;
	/// <summary>
	/// edgeIndex is the slot of the newest appended point, where the leading-edge marker is drawn;
	/// edgeMode bit 1 draws a horizontal bar and bit 2 a vertical one.
	/// </summary>
	protected internal int edgeIndex, edgeMode;
	protected Pen edgeStroke ;
	protected int edgeStyle, edgeWidth ;
	protected Color edgeColor ;
	/// <summary>
	/// A negative percent means not yet computed; drawLeadingEdgeMarker derives it from the extent
	/// and the current scale on first draw.
	/// </summary>
	protected double edgePercentX, edgePercentY;
	protected double edgeExtentX, edgeExtentY;
	/// <summary>
	/// Full leading-edge width in pixels; updateScreen widens its repaint strip when this exceeds
	/// 2.
	/// </summary>
	protected int edgePixel;
	
	/* =========================================================================
		* Marker variables
		* ========================================================================= */
	protected bool markerKeepMaximum ;
	/// <summary>
	/// Marker pen and settings copied from the chart in setHisto; markerMode bits 1 and 2 select
	/// horizontal and vertical bars, and negative percents are recomputed in drawMarker.
	/// </summary>
	protected Pen mStroke ;
	protected int markerStyle, markerWidth ;
	protected Color markerColor ;
	protected int markerMode ;
	protected double markerExtentX, markerExtentY;
	protected double markerPercentX, markerPercentY;
	
	// poly array for more efficient drawing
	protected int polycounter ;

	// internal data
	private NumberFormatInfo nfi = new NumberFormatInfo();

	/* =========================================================================
		*  Constructor
		* ========================================================================= */
	public FensavanHisto( FensavanChart fensavan,  int index ) 
	{
		// Only the owner, slot number and fit result buffer are set here. The data and per-point
		// arrays stay null until setHisto allocates them, so most methods need setHisto to have
		// run first.
		this.fensavan = fensavan;
		npoints = 0; 
		y = null;
		thisIndex = index;
		curveFitResults = new double[100];
		nfi.NumberDecimalSeparator = ".";
	}

	/* =========================================================================
		*  redimension arrays
		* ========================================================================= */
	internal void redim ( int length ) {
		// Shrinks the buffer to its first length slots. Nothing happens before setHisto has
		// allocated ix, or when length is below 1 or larger than the current arrays, so this never
		// grows them.
		if ( ix == null )		return;
		if ( length < 1 || length > ix.Length ) return;
		
		// Each array is replaced by a new truncated copy; dispindex keeps length + 1 entries so
		// makePolyArray still has room for its -1 terminator. Example: with 100 slots, redim(40)
		// leaves npoints 40 and 40-slot arrays.
		npoints = length; 
		ix = ix.Skip( 0 ).Take( length ).ToArray();
		if ( iy != null ) iy = iy.Skip( 0 ).Take( length ).ToArray();
		if ( imy != null ) imy = imy.Skip( 0 ).Take( length ).ToArray();
		if ( markery != null ) markery = markery.Skip( 0 ).Take( length ).ToArray();
		if ( dispOn != null ) dispOn = dispOn.Skip( 0 ).Take( length ).ToArray();
		if ( dispxOn != null ) dispxOn = dispxOn.Skip( 0 ).Take( length ).ToArray();
		if ( dispyOn != null ) dispyOn = dispyOn.Skip( 0 ).Take( length ).ToArray();
		if ( disable != null ) disable = disable.Skip( 0 ).Take( length ).ToArray();
		if ( dispindex != null ) dispindex = dispindex.Skip( 0 ).Take( length + 1 ).ToArray();
		if ( dispnumber != null ) dispnumber = dispnumber.Skip( 0 ).Take( length ).ToArray();
		if ( m_tagColorArray != null ) m_tagColorArray = m_tagColorArray.Skip( 0 ).Take( length ).ToArray();
		if ( xlab != null ) xlab = xlab.Skip( 0 ).Take( length ).ToArray();
	}

	/* *******************************************************************
	 * Copies all the data from this instance of FensavanHisto to the specified
	 * FensavanHisto. Please note that copying of FensavanChart and FensavanFFT is NOT
	 * supported.
	  @param target The FensavanHisto that will inherit this object's properties  
	  @return 0 on success 
	 * ******************************************************************* */
	public int CopyHisto(FensavanHisto target)
	{
		// Returns -1 for a null target and 0 otherwise.
		if ( target == null ) return (-1);
		
		// Per-point arrays are cloned so the two curves can change their data separately. Pens,
		// brushes, the owning chart, the transform helper, curveFitResults and nfi are assigned by
		// reference and stay shared. thisIndex, the keep and fore pens and brushes, keepColor and
		// str are not assigned, so the target keeps its own.
		target.penBrush = this.penBrush;
		target.npoints = this.npoints;
		target.displayON = this.displayON;
		target.number = this.number;
		target.markerFlag = this.markerFlag;
		target.marker_ary_cpy = this.marker_ary_cpy;
		target.xextent = this.xextent;
		target.yextent = this.yextent;
		target.lockFlag = this.lockFlag;
		target.dismode = this.dismode;
		target.displayModeSetting = this.displayModeSetting;
		target.disBarHisto = this.disBarHisto;
		target.disDots = this.disDots;
		target.xlabON = this.xlabON;
		target.disFlag = this.disFlag;
		target.xlabLength = this.xlabLength;
		target.wrapindex = this.wrapindex;
		target.wraphigh = this.wraphigh;
		target.originxmin = this.originxmin;
		target.originxmax = this.originxmax;
		target.penStyle = this.penStyle;
		target.penWidth = this.penWidth;
		target.halfWidth = this.halfWidth;
		target.stroke = this.stroke;
		target.tmpPen = this.tmpPen;
		target.penColor = this.penColor;
		target.tmpColor = this.tmpColor;
		target.pixelWidth = this.pixelWidth;
		target.ix = ix == null ? null : (int[])ix.Clone();
		target.iy = iy == null ? null : (int[])iy.Clone();
		target.x = x == null ? null : (double[])x.Clone();
		target.y = y == null ? null : (double[])y.Clone();
		target.imy = imy == null ? null : (int[])imy.Clone();
		target.markery = markery == null ? null : (double[])markery.Clone(); 
		target.dispOn = dispOn == null ? null : (int[])dispOn.Clone();
		target.dispxOn = dispxOn == null ? null : (int[])dispxOn.Clone();
		target.dispyOn = dispyOn == null ? null : (int[])dispyOn.Clone();
		target.disable = disable == null ? null : (char[])disable.Clone();
		target.dispindex = dispindex == null ? null : (int[])dispindex.Clone();
		target.dispnumber = dispnumber == null ? null : (int[])dispnumber.Clone();
		target.m_tagColorArray = m_tagColorArray == null ? null :  (Color[])m_tagColorArray.Clone();
		target.xlab = xlab == null ? null : (string[])xlab.Clone();
		target.xext = xext;
		target.yext = yext;
		target.colorfilled = colorfilled;
		target.plotFilled = plotFilled;
		target.xaryFlag = xaryFlag;
		target.format = format;
		target.saveInvert = saveInvert;
		target.DrawDataSize = DrawDataSize;
		target.saveYShift = this.saveYShift;
		target.saveYScale = this.saveYScale;
		target.saveXShift = this.saveXShift;
		target.saveXScale = this.saveXScale;
		target.saveBitDisplayMode = this.saveBitDisplayMode;
		target.saveGanttBitDisplayBase = this.saveGanttBitDisplayBase;
		target.saveGanttBitDisplayHeight = this.saveGanttBitDisplayHeight;
		target.saveBitDisplayMask = this.saveBitDisplayMask;
		target.mapedBase = this.mapedBase;
		target.tagHist = this.tagHist;
		target.initTagBuffer = this.initTagBuffer;
		target.tagColor = this.tagColor;
		target.foreColor = this.foreColor;
		target.tagWidth = this.tagWidth;
		target.yScaleEnable = this.yScaleEnable;
		target.errWindowEnable = this.errWindowEnable;
		target.errorColor = this.errorColor;
		target.err_xmin = this.err_xmin;
		target.err_xmax = this.err_xmax;
		target.err_ymin = this.err_ymin;
		target.err_ymax = this.err_ymax;
		target.arrpoints = this.arrpoints;
		target.nextPos = this.nextPos;
		target.gaps = this.gaps;
		target.moving = this.moving;
		target.fitType = this.fitType;
		target.edgeIndex = this.edgeIndex;
		target.edgeMode = this.edgeMode;
		target.edgeStroke = this.edgeStroke;
		target.edgeStyle = this.edgeStyle;
		target.edgeWidth = this.edgeWidth;
		target.edgeColor = this.edgeColor;
		target.edgePercentX = this.edgePercentX;
		target.edgePercentY = this.edgePercentY;
		target.edgeExtentX = this.edgeExtentX;
		target.edgeExtentY = this.edgeExtentY;
		target.edgePixel = this.edgePixel;
		target.markerKeepMaximum = this.markerKeepMaximum;
		target.mStroke = this.mStroke;
		target.markerStyle = this.markerStyle;
		target.markerWidth = this.markerWidth;
		target.markerColor = this.markerColor;
		target.markerMode = this.markerMode;
		target.markerExtentX = this.markerExtentX;
		target.markerExtentY = this.markerExtentY;
		target.markerPercentX = this.markerPercentX;
		target.markerPercentY = this.markerPercentY;
		target.polycounter = this.polycounter;
		target.yReferenceEnable = this.yReferenceEnable;
		target.bindSecondaryY = this.bindSecondaryY;
		target.fensavan = this.fensavan;
		target.acopfft = this.acopfft;
		target.curveFitResults = this.curveFitResults;
		target.nfi = this.nfi;
		target.yScale = this.yScale;
		target.yShift = this.yShift;
		target.yMaxSetting = this.yMaxSetting;
		target.yMinSetting = this.yMinSetting;
		target.xMaxSetting = this.xMaxSetting;
		target.xMinSetting = this.xMinSetting;
			
		return (0);
	}
	
	/* =========================================================================
    *  Helper function determines if the curve supports tagging or pass-fail color coding 
    * ========================================================================= */
	internal bool canApplyTagging()
	{
		// Modes 2, 3, 4, 5, 6, 15 and 19 take tag and pass-fail colours; this is the same set
		// updateScreen and setHisto use when they mark a curve for tagging.
		switch ( dismode ) {
			case 2:  
			case 4:
			case 3: 
			case 15: 
			case 5: 
			case 6:
			case 19:
				return (true);			
			}		
		
		return (false);
	}

	/* =========================================================================
        * Helper function determines if the curve is a chart where a single
		* symbol (point) will be displayed. All other curves are lines
        * ========================================================================= */
	internal bool isSymbolDisplay()
	{
		// The tagging modes without 2 and 4 draw one mark per point. For these, mapScreen and
		// updateScreen hide a point outside the y range as well as the x range, whereas other
		// modes test only x.
		switch ( dismode ) {
			case 3:
			case 15: 
			case 5: 
			case 6:	
			case 19:
				return (true);		
			}		
		
		return (false);
	}

	/* =========================================================================
        * Calculation Determination
        * ========================================================================= */
	protected int calcDetermination( double[] matrix, int dimens, double[] pOut )
	{
		// Computes the determinant of a dimens by dimens matrix stored row by row and writes it to
		// pOut[0]. It returns -1 for dimens below 2 and 0 otherwise, and the elimination branch
		// works on a copy, so the caller's matrix is not changed.
		double prod1 = 0, prod2 = 0, determinant = 0;
		int j, i1, i2, kk;

		if ( dimens < 2 )
			return (-1);

		// Example: [[2,1],[4,3]] gives 2*3 - 1*4 = 2.
		if ( dimens == 2 ) 
			pOut[0] = (matrix[0]*matrix[3]-matrix[1]*matrix[2]);
		else if ( dimens == 3 ) {
			// Rule of Sarrus: each pass multiplies one wrapped down-right diagonal into prod1 and
			// one wrapped down-left diagonal into prod2. For j = 0, prod1 = a00*a11*a22 and prod2
			// = a02*a11*a20.
			for ( j = 0; j < dimens; j++ ) {
				i1 = j;
				i2 = dimens-j-1;
				prod1 = matrix[i1];
				prod2 = matrix[i2];
				for( kk = 1; kk < dimens; kk++) {
					if ((++i1) >= dimens)
						i1 = 0;
					if ((--i2) < 0)
						i2 = dimens -1;
					prod1 *= matrix[ kk*dimens+ i1];
					prod2 *= matrix[kk*dimens + i2];
				}
				determinant += (prod1 - prod2);
			}
			pOut[0] = determinant  ;
		}
		else {
			// Larger matrices use elimination with row pivoting on a copy. Each row swap flips the
			// sign.
			double[] m = (double[])matrix.Clone();
			determinant = 1;
			// Partial pivoting picks the row with the largest magnitude in column j before
			// eliminating. The determinant is the product of the pivots with one sign flip per
			// swap.
			for ( j = 0; j < dimens; j++ ) {
				i1 = j;
				for ( kk = j+1; kk < dimens; kk++ )
					if ( Math.Abs(m[kk*dimens+j]) > Math.Abs(m[i1*dimens+j]) )
						i1 = kk;
				if ( i1 != j ) {
					for ( i2 = 0; i2 < dimens; i2++ ) {
						prod1 = m[j*dimens+i2];
						m[j*dimens+i2] = m[i1*dimens+i2];
						m[i1*dimens+i2] = prod1;
					}
					determinant = -determinant;
				}
				determinant *= m[j*dimens+j];
				// A zero pivot means the matrix is singular; stopping here leaves 0 and avoids
				// dividing by that pivot below.
				if ( determinant == 0 ) break;
				for ( kk = j+1; kk < dimens; kk++ ) {
					prod2 = m[kk*dimens+j]/m[j*dimens+j];
					for ( i2 = j; i2 < dimens; i2++ )
						m[kk*dimens+i2] -= prod2*m[j*dimens+i2];
				}
			}
			pOut[0] = determinant;
		}

		return 0;
	}

	/* =========================================================================
        * Calculation Matrix
        * ========================================================================= */
	protected int matrixCalculation( double[] matDiv, double[] matTmp, double[] vector, 
									double[] result, int n) 
	{
		// Solves matDiv * result = vector by Cramer's rule: result[i] is the determinant with
		// column i replaced by vector, divided by the determinant of matDiv. matTmp is scratch
		// space of at least n*n entries. A nonzero code from calcDetermination is returned at
		// once, and a failure inside the column loop leaves the later result entries as they were.
		int success = 0, i, j;
		double[] dd = new double[1];
		double[] dt = new double[1];

		success = calcDetermination( matDiv, n, dd);
		if (success != 0)
			return (success);

		for ( i = 0; i < n; i++) {
			Array.Copy(matDiv, 0, matTmp , 0, n*n);
			for (j = 0; j < n; j++) 
				matTmp[j*n+i] = vector[j];
			success = calcDetermination( matTmp, n, dt);
			if (success != 0)  break ;
			// With a zero main determinant the column determinant is stored as is, without
			// division.
			result[i] = dd[0] != 0 ? dt[0]/dd[0] : dt[0];
		}
		return success;
	}

	/* =========================================================================
        * does polynormal fitting
        * ========================================================================= */
	protected int polyfit ( double[] xin, double[] yin, int length, int dimension, 
						  double[] fitParameter ) 
	{
		// Least-squares fit of a polynomial of the given degree by the normal equations.
		// Coefficients come out highest power first: for degree 1, fitParameter[0] is the slope
		// and fitParameter[1] the intercept. fitParameter[dimension + 1] receives the residual
		// standard error, so the array needs dimension + 2 entries.
		double[] matDiv, matTmp, sumPow, resolution;
		double sResiduals, sSquare, si ;
		int success, dim, i, j, n;

		// Error codes: -1 for a degree below 1, -2 when there are not more points than the degree,
		// and -3 when an input array is shorter than length.
		if (dimension < 1) return (-1);
		if (length <= dimension) return (-2);
		if ( xin.Length < length || yin.Length < length) return (-3);

		dim = dimension+1;
		matDiv = new double[dim*dim];
		sumPow = new double[dim];
		matTmp = new double[dim*dim];
		resolution = new double[dim];

		sResiduals = 0;				
		/*  sumPow[i]  */
		for (i = 0; i < dim; i++) {
			// sumPow[i] is sum(y * x^(dim-i-1)) and matDiv[i][j] is sum(x^(dim-j-1) *
			// x^(dim-i-1)). Only the upper triangle is summed, into the freshly zeroed array, and
			// the lower triangle is mirrored from rows already finished because the matrix is
			// symmetric.
			sumPow[i] = 0; 
			for (n = 0; n < length; n++)
				sumPow[i] += yin[n]*Math.Pow(xin[n], dim-i-1);
			for (j = 0; j < dim; j++) {
				if (i <= j) {
					for (n = 0; n < length; n++)
						matDiv[i*dim+j] += Math.Pow(xin[n], dim-j-1) * Math.Pow(xin[n], dim-i-1);
				}
				else 
					matDiv[i*dim+j] = matDiv[j*dim+i];
			}
		}
		success = matrixCalculation( matDiv, matTmp, sumPow, resolution, dim);

		Array.Copy(resolution, 0, fitParameter, 0, dim);

		// Residuals start from the constant term and subtract each higher coefficient times a
		// power of x built by repeated multiplication. Example: points (0,1), (1,3), (2,5) with
		// degree 1 give slope 2, intercept 1, every residual 0, and a standard error of 0 over
		// length - dim = 1.
		sSquare = 0;
		for (n = 0; n < length; n++) {
			sResiduals = yin[n]-fitParameter[dim-1];

			si = 1; 
			for (j = dim-2; j>= 0; j--) {
				si *= xin[n];
				sResiduals -= fitParameter[j]*si;
			}
			sSquare +=sResiduals*sResiduals;
		}
		fitParameter[dim] = Math.Sqrt(sSquare/(length-dim));
		return success;
	}

	/* =========================================================================
		*  does nonLinearFit fitting
		*  flag 1: gaussian, otherwise exponential
		* ========================================================================= */
	protected int gaussianNonLinearFit( double[] xin, double[] yin, int length, 
									   int flag, double[] fitParameter )
	{
		// One Gauss-Newton step. For flag 1 the model is a*exp(-(x-c)^2/(2s^2)) + d with
		// parameters a, c, s, d; otherwise a*exp(b*x) + c. It builds J'J and J'r from the partial
		// derivatives at the current parameters and solves for the increments, which overwrite
		// fitParameter[0..param-1], so the caller must keep the old values and add them back.
		// fitParameter[param] receives the residual standard error at the old parameters.
		double[] matDiv, matTmp, sumPow1, al ;
		double sResiduals, sSquare, ff, dd, der0, residual ;
		int success, i, j, param, ii;

		param = (flag == 1)?4:3 ;

		matDiv = new double[param*param]; 
		matTmp = new double[param*param]; 

		sumPow1 = new double[param];
		al = new double[param];

		// der0, dd and sResiduals hold the first three current parameters; fitParameter[3] is read
		// directly as the Gaussian baseline.
		der0 = fitParameter[0]; 
		dd = fitParameter[1]; 
		sResiduals = fitParameter[2]; 
		sSquare = 0;
		for ( i = 0; i < param; i++) {
			sumPow1[i] = 0;
			// The derivatives in al are recomputed for every row i, and residuals are summed into
			// sSquare only during the first row, so each point counts once.
			for (j = 0; j < length; j++) {
				if (flag == 1) {
					// al holds the partial derivatives of the Gaussian model with respect to a, c,
					// s and d, in that order.
					ff = Math.Exp(-0.5*Math.Pow(xin[j]-dd, 2)/Math.Pow(sResiduals, 2));
					residual = yin[j] - der0*ff - fitParameter[3] ;
					al[0] = ff;
					al[1] = der0 * (xin[j]-dd)/Math.Pow(sResiduals, 2) * ff  ;
					al[2] = der0 * Math.Pow(xin[j]-dd, 2) / Math.Pow(sResiduals, 3)*ff;
					al[3] = 1;
				}
				else {
					// al holds the partial derivatives of a*exp(b*x) + c with respect to a, b and
					// c.
					ff = Math.Exp(dd*xin[j]);
					residual = yin[j] - der0*ff - sResiduals ;
					al[0] = ff;
					al[1] = der0 * ff*xin[j];
					al[2] = 1;
				}
				sumPow1[i] += al[i]*residual;
				for (ii = 0; ii < param; ii++) {
					if (i <= ii)
						matDiv[i*param+ii] += al[i]*al[ii];
					else matDiv[i*param+ii] = matDiv[ii*param+i];
				}
				if (i == 0) {
					sSquare += residual*residual ;
				}
			}
		}
		// The standard error divides by length - param, so it needs more points than parameters.
		ff = Math.Sqrt(sSquare/(length-param));

		success = matrixCalculation( matDiv, matTmp, sumPow1, fitParameter, param);

		fitParameter[param] = ff;

		return success;
	}

	/* =========================================================================
		* curveFit
		* ========================================================================= */
	protected int curveFit( int npoints, double[] x, double[] y,
							int flag, double[] fitResults)
	{ 
		double[] curveFit ;
		int power;

		// fitOffset is cleared on every call so a lift from an earlier fit is not reused.
		fitOffset = 0;
		// A straight line is fitted on the data directly; the result is [slope, intercept, error].
		if (flag == FensavanConst.FFT_LINE_FIT )  return polyfit( x, y, npoints, 1, fitResults) ;
		else if ( flag == FensavanConst.FFT_EXPONENTIAL_FIT || flag == FensavanConst.FFT_GAUSSIAN_FIT) {
			// Exponential and Gaussian fits are linearised: ln y is fitted with a line for
			// a*exp(b*x) or a parabola for a Gaussian, and drawChanges turns these into starting
			// values for the nonlinear refinement.
			curveFit = new double[npoints];
			double min = y.Min();
			double max = y.Max();
			// Negative data cannot be logged, so all values are lifted by 1.1 times the magnitude
			// of the minimum. Example: a minimum of -10 gives fitOffset 11, lifting it to 1. The
			// lift builds a new array and leaves the caller's y unchanged.
			if ( min < 0 )
			{
				fitOffset = -( min*(1.1) );
				y = y.Select( v => v + fitOffset ).ToArray();
			}
			for ( int i = 0; i < npoints; i++ )
			{
				// Values not above zero_check are stored as zero_check itself rather than as a
				// logarithm.
				curveFit[i] = y[i]> FensavanConst.zero_check ? Math.Log(y[i]) : FensavanConst.zero_check ;
			}
								
			if ( flag == FensavanConst.FFT_EXPONENTIAL_FIT )
				return (polyfit(x, curveFit, npoints, 1, fitResults));
			return  polyfit(x, curveFit, npoints, 2, fitResults);
		}
		else { 
			// Any other fit code is treated as a quartic.
			if ( flag == FensavanConst.FFT_POLYNORM_QUADRTIC_FIT)
				power = 2;
			else if ( flag == FensavanConst.FFT_POLYNORM_CUBIC_FIT)
				power = 3;
			else
				power = 4;
			return (polyfit(x, y, npoints, power, fitResults));
		}
	}

	/* =========================================================================
		* Draw Changes
		/* ========================================================================= */
	protected int drawChanges( int flag )
	{
		// Runs the fit or statistic named by flag on this curve's x and y and overwrites y with
		// the result; a statistic also changes npoints. Fit parameters and iteration data go to
		// curveFitResults. Returns the fit's error code, -1 for a code out of range or too few
		// points for a statistic, and 0 otherwise.
		int success = 0;
		double dSlope, dIntercept, dMax, dCenter, dSigma, dBaseLine, dThreshold;
		double[] p ;
		int MAXITERS = 300;
		int i, j, k, index, start;
		double[] b ;
		double[] y1 ;
		int[] conv_cnt ;

		// Valid flags lie strictly above FFT_RI_INVERSE and at most FFT_POLYNORM_QUARTIC_FIT.
		// Transform codes at or below FFT_RI_INVERSE are handled by FensavanFFT instead.
		if ( flag > FensavanConst.FFT_POLYNORM_QUARTIC_FIT || flag <= FensavanConst.FFT_RI_INVERSE )
			return  (-1);

		if ( (flag >= FensavanConst.FFT_LINE_FIT ) && (flag <= FensavanConst.FFT_POLYNORM_QUARTIC_FIT) ) { 
			curveFitResults[0] = flag;

			// p holds up to 20 parameters: first the linear fit result, then the refined nonlinear
			// parameters in the same array.
			p = new double[20];
			b = new double[20];
			y1 = new double[20];
			conv_cnt = new int[20];

			for ( i = 0; i < 20; i++ )
				p[i] = 0;

			/* retrieve fit parameters */
			success = curveFit(npoints, x, y, flag, p);
			// curveFitResults[1..20] gets the raw linear-fit parameters before any refinement, so
			// a failed fit still leaves them there.
			Array.Copy(p, 0, curveFitResults, 1, 20);

			dSlope = p[0];
			dIntercept = p[1];

			if ( success != 0 )  return success;
			// The log-based seeds come from data lifted by fitOffset, so the refinement runs on the
			// same lifted values. y is overwritten by the fitted curve below.
			if ( fitOffset > 0 )
				for ( i = 0; i < npoints; i++ )
					y[i] += fitOffset;
			// Polynomial coefficients come highest power first, so dSlope and dIntercept are just
			// p[0] and p[1] whatever degree was fitted; for the line they are the slope and
			// intercept.
			if ( flag == FensavanConst.FFT_LINE_FIT ) {
				for ( i = 0; i < npoints; i++ )
					y[i] = dSlope*x[i] + dIntercept;
			}
			else if ( flag == FensavanConst.FFT_EXPONENTIAL_FIT ) {
				// Starting values come from ln y = slope*x + intercept: a = exp(intercept), b =
				// slope, offset 0.
				p[0] = Math.Exp(dIntercept);
				p[1] = dSlope;
				p[2] = 0;

				dThreshold = 1.0E-10;
				// Each pass saves the parameters in b, lets gaussianNonLinearFit replace p with
				// increments, counts the increments below 1e-10 and adds the saved values back.
				// The loop ends when all three are below the threshold, or after 300 passes.
				for ( j = 0; j < MAXITERS; j++ )
				{
					Array.Copy(p, 0, b, 0, 20);
					gaussianNonLinearFit( x, y, npoints, 0, p );
					k = 0;
					for ( i = 0; i < 3; i++ ) {
						if ( Math.Abs(p[i]) < dThreshold)
							k++;
					}
					// conv_cnt[i] counts consecutive passes in which parameter i's increment did
					// not grow in magnitude; y1 holds the previous increments.
					for ( i = 0; i < 3; i++ ) {
						if ( j == 0 ) conv_cnt[i] = 0;
						else if (Math.Abs(p[i]) > Math.Abs(y1[i]) )  conv_cnt[i] = 0;
						else conv_cnt[i] += 1;
						y1[i] = p[i];
					}
					for ( i = 0; i < 3; i++ )
						p[i] += b[i];

					if ( k == 3 )  break;
				}
				// curveFitResults[5] receives the passes used; slots 1 to 4 get a, b, the offset
				// and the last standard error, and slots 6 to 8 the convergence counters.
				curveFitResults[5] = j;

				//   curve offset is used to avoid taking the logarithm of negative data.
				if( fitOffset > 0 )
					p[2] =  p[2] - fitOffset;

				for ( i = 0; i < npoints; i++ )
					y[i] = p[0]*Math.Exp(p[1]*x[i]) + p[2] ; 

				Array.Copy(p, 0, curveFitResults, 1, 4);
				for ( i = 0; i < 3; i++ ) {
					curveFitResults[6+i] = conv_cnt[i];
				}
			}
			else if ( flag == FensavanConst.FFT_GAUSSIAN_FIT ) {
				// initial guesses:	(EXP fit is taken as estimate for gaussian curve)
				//  da :	a;
				//  dx:		-0.5c/b;
				//  dy:		-1/2b;
				if ( p[0] >= 0 )	{
					dMax = 0.0;  dSigma = 0.0; dCenter = 0.0;	}
				else	{
					// From ln y = p0*x^2 + p1*x + p2: s = sqrt(-1/(2*p0)), centre = p1*s^2, and
					// height = exp(p2 + centre^2/(2*s^2)). Example: ln y = 1 - x^2/2 gives s 1,
					// centre 0 and height e. An upward parabola (p0 >= 0) has no peak, so all
					// three start at 0.
					dSigma = Math.Sqrt(-1/(2*p[0]));
					dCenter = p[1]*dSigma*dSigma;
					dMax = Math.Exp( p[2] + dCenter*dCenter/(2*dSigma*dSigma) );	}

				p[0] = dMax;
				p[1] = dCenter;
				p[2] = dSigma;
				// The baseline starts at 1 and is replaced below by the mean of the points under
				// 10% of the data peak, when there are any.
				p[3] = 1;

				dThreshold = 0.001;

				// refine the initial guesses from the data
				double a = dMax;
				double d1 = dSigma;
				double d2 = p[1];
				double xmin = x[0];
				double xmax = x[npoints-1];
				// a becomes the largest y in the data, never below 0.
				a = 0.0;
				d1 = p[2];
				for ( k = 0; k < npoints; k++ )
				{
					if ( y[k] > a )
						a = y[k];
				}
				k = 0;
				dBaseLine = 0.0;
				for ( j = 0; j < npoints; j++ )
				{
					if ( y[j] < (a*0.1) )
					{
						dBaseLine += y[j];
						k++;
					}
				}
				if( k > 0 )
				{
					p[3] = dBaseLine/k;
				}
				// If the data peak is below the estimated height or more than twice it, the
				// log-based guess is dropped. The height becomes 3/4 of the peak, and the first
				// and last x above that level give the width (half their distance) and the centre
				// (their midpoint); otherwise xmin and xmax stay at the first and last x.
				if ( (a > 2.0 * dMax) || (a < dMax) )
				{
					p[0] = (a * 3.0 / 4.0) ;
					a = p[0] ;
					k = 0 ;
					for ( j = 0 ; j < npoints; j++ )
					{
						if ( y[j] > a )
						{
							xmin = x[j] ;
							break ;
						}
					}
					for ( j = npoints - 1 ; j >= 0 ; j-- )
					{
						if ( y[j] > a )
						{
							xmax = x[j] ;
							break ;
						}
					}
					p[2] = (xmax - xmin)/2.0 ;
					d1 = p[2] ;
					p[1] = (xmin) + (xmax - xmin)/2.0  ;
					d2 = p[1] ;
				}
			
				// Same step-and-restore loop as the exponential fit, with four parameters and
				// threshold 0.001.
				for ( j = 0; j < MAXITERS; j++ )
				{
					Array.Copy(p, 0, b, 0, 20);
					gaussianNonLinearFit( x, y, npoints, 1, p );
				
					k = 0;
					for ( i = 0; i < 4; i++ ) {
						if ( Math.Abs(p[i]) < dThreshold)
							k++;
					}
					for ( i = 0; i < 4; i++ ) {
						if ( j == 0 ) conv_cnt[i] = 0;
						else if (Math.Abs(p[i]) > Math.Abs(y1[i]) )  conv_cnt[i] = 0;
						else conv_cnt[i] += 1;
						y1[i] = p[i];
					}
					for ( i = 0; i < 4; i++ )
						p[i] += b[i];
										
					if ( k == 4 ) {
						// to make sure that height, sigma, and bkgd 
						// are not negative, due to weird data modeling
						// we will reset everything to the orignal guess, or opposite
						// of sign if that is different from original guess.
						// this process will be take place until the number of loops
						// exceeds the MAXITERS. 
						if ( !(p[0] < 0) && !(p[2] < 0) && !(p[3] < 0) || j >= MAXITERS - 1 )
							break;
						if ( p[0] < 0  ) p[0] = a;
						if ( p[2] < 0  ) p[2] = -p[2];
						if ( p[3] < 0  ) p[3] = -p[3];
					}
					else {
						// same condition as above but in this case only gaussian height 
						// and sigma are checked
						if ( p[0] < a*0.2  ) p[0] = a;
						if ( p[2] < 0  ) p[2] = d1;
						if ( p[3] < 0  ) p[3] = -p[3];
						// A centre that left [xmin, xmax] returns to its starting estimate d2.
						if ( p[1] < xmin  ||  p[1] > xmax ) p[1] = d2;
					}							
			
				}

				dMax = p[0];
				dCenter = p[1];
				dSigma = p[2];
				// curveFitResults[6] receives the passes used; slots 1 to 5 get height, centre,
				// width, baseline and the last standard error, and slots 7 to 10 the convergence
				// counters.
				curveFitResults[6] = j;

				//  offsets used in fitting procedure are subtracted from the baseline
				if( fitOffset > 0 	)
					p[3] = p[3] - fitOffset;

				for ( i = 0; i < npoints; i++ )
					y[i] = dMax*Math.Exp(-(x[i]-dCenter)*(x[i]-dCenter)/(2*dSigma*dSigma)) +
									 p[3];  //  baseline offset

				Array.Copy(p, 0, curveFitResults, 1, 5);
				for ( i = 0; i < 4; i++ ) {
					curveFitResults[7+i] = conv_cnt[i];
				}
			}
			else if ( flag == FensavanConst.FFT_POLYNORM_QUADRTIC_FIT  )
				for ( i = 0; i < npoints; i++ )
					y[i] = dSlope*x[i]*x[i] + dIntercept*x[i] + p[2] ;
			else if ( flag == FensavanConst.FFT_POLYNORM_CUBIC_FIT )
				for ( i = 0; i < npoints; i++ )
					y[i] = dSlope*Math.Pow(x[i], 3) + dIntercept*Math.Pow(x[i], 2) + 
						   p[2]*x[i] + p[3];
			else   // FFT_POLYNORM_QUARTIC_FIT
				for ( i = 0; i < npoints; i++ )
					y[i] = dSlope*Math.Pow(x[i], 4) + dIntercept*Math.Pow(x[i], 3) + 
						   p[2]*Math.Pow(x[i], 2)+ p[3]*x[i] + p[4];		

			// The fitted curve is moved back by the saved shifts: saveYShift is subtracted from
			// every y and saveXShift from every x.
			for ( i = 0; i < npoints; i++ ) {
				if ( Math.Abs(saveYShift) > FensavanConst.zero_check )
					y[i] = y[i] - saveYShift;

				if ( Math.Abs(saveXShift) > FensavanConst.zero_check )
					x[i] = x[i] - saveXShift;
			}
		}
		else if ( (flag == FensavanConst.FFT_DIFFER_STATISTIC) || 
				  (flag == FensavanConst.FFT_INTEGRAL_STATISTIC )) {
			// Histogram statistics use the leading monotonic run of x as bin edges and count how
			// many y values fall in each bin. y is replaced by those counts, and npoints shrinks
			// to the number of edges.
			if ( npoints < 2 )
				return (-1);

			/* check how many monotonic x values */
			k = (x[1] > x[0] ? 1 : 0);
			success = 	0;
			// k is 1 for rising edges and 0 for falling ones. The loop stops at the first step
			// that breaks that direction by less than zero_check, so start is the length of the
			// monotonic run, or npoints if all of x is monotonic.
			for ( j = 1; j < npoints; j++ ) {				
				if ( (k == 1 && ( x[j]-x[j-1] < FensavanConst.zero_check ) ) 
					|| (k == 0 && ( x[j-1]-x[j] < FensavanConst.zero_check )) )
					break;
			}			

			start = j;
			// b[i-1] counts y values in [x[i-1], x[i]) for rising edges, or in [x[i], x[i-1]) for
			// falling ones; the last edge has no bin and stays 0. Example: edges 0,1,2,3 and y
			// 0.5, 0.7, 1.2, 2.5 give counts 2, 1, 1, 0, and the integral form gives 2, 3, 4, 4.
			b = new double[start];
			b[start-1] = 0;
			for ( i = 1; i < start; i++ ) {
				b[i-1] = 0;
				for ( index = 0; index < npoints; index++ ) {  
					if ( k == 1  ) {
						if ( y[index] >= x[i-1] && y[index] < x[i] )
							b[i-1] +=1 ; 
					}
					else {
						if ( y[index] < x[i-1] && y[index] >= x[i])
							b[i-1] +=1 ; 
					}
				}	
			}

			npoints = start;
			for ( i = 0; i < npoints; i++ ) {
				y[i] = b[i];
				// The integral form turns the counts into a running total.
				if ( flag == FensavanConst.FFT_INTEGRAL_STATISTIC ) {
					if ( i != 0 ) 
						y[i] += y[i-1]; 
				}
			}
		}


		return success;
	}

	/* =========================================================================
		* Display histogram of a array within a range
		* ========================================================================= */
	protected int disHisto(int start, int stop)
	{
		// Disables slots start to stop-1, wrapping indices past the end by subtracting npoints
		// once. Only slots that were enabled are counted into disFlag. Example: npoints 10, start
		// 8, stop 12 disables slots 8, 9, 0 and 1.
		int index, i;

		for ( i = start; i < stop; i++ )
		{ 
			index = (i < npoints ? i : i-npoints);
			if ( disable[index] == 0 )
			{
                disFlag++;
				disable[index] = (char) 1;
			}
		}
	
		return 0;
	}

	/* =========================================================================
	* Get logical length of input data array
	*	inputArray - input data array.
	*
	* return:
	*	return The logial length of input array
	* ========================================================================= */
	protected internal static int getArrayLength( object inputArray ) {

		// Length of the supported numeric and Color arrays; null and any other type give 0, which
		// callers treat as no data.
		int length;
		if ( inputArray == null )
			length = 0;
		else if ( inputArray is double[] )
			length = ((double[])inputArray).Length;
		else if ( inputArray is float[] )
			length = ((float[])inputArray).Length;
		else if ( inputArray is int[] )
			length = ((int[])inputArray).Length;
		else if ( inputArray is short[] )
			length = ((short[])inputArray).Length;
		else if ( inputArray is byte[] )
			length = ((byte[])inputArray).Length;
		else if ( inputArray is char[] )
			length = ((char[])inputArray).Length;
		else if ( inputArray is Color[] )
			length = ((Color[])inputArray).Length;
		else length = 0;

		return length;
	}

	/* =========================================================================
	* Copy the data from a array to an double array within a range
	*	doubleArray - destination double array.
	*	inputArray - input array.
	*	start - start index in the input array.
	*	length - length of input array.
	*	aryMaxNumber - max number of double array.
	*	loadToDoubleArray - direction of copy, 
	*						1: (inputArray -> doubleArray)
	*						0: (doubleArray -> inputArray). 
	*
	* return:
	*	return Logical length of input data array
	* ========================================================================= */
	protected internal static int copyArray( double[] doubleArray, object inputArray, 
										int start, int length, 
                                        int aryMaxNumber, int loadToDoubleArray )
	{
		// length is the exclusive end of the logical range, not a count. Logical index i reads or
		// writes element i - start of inputArray and slot i of doubleArray, minus aryMaxNumber
		// once when i reaches it, so a range can wrap around the buffer. Example: start 8, length
		// 12, aryMaxNumber 10 moves input elements 0 to 3 into slots 8, 9, 0 and 1. Narrowing back
		// to integer types truncates, and unsupported types copy nothing and return 0.
		int i, outputIndex;

		if ( inputArray is double[] ) {
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((double[]) inputArray)[array_i];
				else
					((double[]) inputArray)[array_i] = doubleArray[outputIndex];
			}
		}
		else if ( inputArray is float[] ) {
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((float[]) inputArray)[array_i];
				else
					((float[]) inputArray)[array_i] = (float)doubleArray[outputIndex];
			}
		}
		else if ( inputArray is int[] ) {
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((int[]) inputArray)[array_i] ;
				else
					((int[]) inputArray)[array_i] = (int) doubleArray[outputIndex];
			}
		}
		else if ( inputArray is short[] ) {
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((short[]) inputArray)[array_i];
				else
					((short[]) inputArray)[array_i] =  (short) doubleArray[outputIndex];
			}
		}
		else if ( inputArray is byte[] ){
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((byte[]) inputArray)[array_i];
				else
					((byte[]) inputArray)[array_i] = (byte) doubleArray[outputIndex];
			}
		}
		else if ( inputArray is char[] ) {
			for ( i = start; i < length ; i++ ) {
				int array_i = i - start;
				outputIndex = (i < aryMaxNumber ? i : i - aryMaxNumber);
				if ( loadToDoubleArray == 1 )
					doubleArray[outputIndex] = ((char[]) inputArray)[array_i] ;
				else
					((char[]) inputArray)[array_i] = (char) doubleArray[outputIndex];
			}
		}
		else length = 0;

		return length;
	}

	/* =========================================================================
	* Copy data from a array to a char array
	*
	*	charArray - destination char array.
	*	inputArray - input array.
	*	length - length of input array.
	*
	* return:
	*	return Logical length of input data array
	* ========================================================================= */
	protected static int copyCharArray( char[] charArray, object inputArray, int length ) {

		// Converts the first length elements to char codes by casting; charArray must hold length
		// entries. Unsupported types copy nothing and return 0.
		if ( inputArray is double[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  (char) ((double[]) inputArray)[i]  ;
			}
		}
		else if ( inputArray is float[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  (char) ((float[]) inputArray)[i]  ;
			}
		}
		else if ( inputArray is int[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  (char) ((int[]) inputArray)[i]  ;
			}
		}
		else if ( inputArray is short[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  (char) ((short[]) inputArray)[i]  ;
			}
		}
		else if ( inputArray is byte[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  (char) ((byte[]) inputArray)[i]  ;
			}
		}
		else if ( inputArray is char[] ) {
			for ( int i  =  0 ; i < length ; i++ ) {
				charArray[i] =  ((char[]) inputArray)[i]  ;
			}	
		}
		else length = 0;

		return length;
	}

	/* =========================================================================
		* Keep old histogram 
		* ========================================================================= */
	protected internal void keephisto( int pwidth)
	{
		// The foreground brush and pen are captured once, the first time the curve switches to the
		// keep style, so forehisto can return to them.
		if ( foreBrush == null ) {
			foreBrush = penBrush;
		}
		if ( foreStroke == null ) {
			foreStroke = stroke ;
		}
		
		int finding ;
		// finding is 0 when width, style and colour already match the keep settings; then the
		// existing pen is kept and no new one is made.
		if ( (penWidth == fensavan.keepWidth) && (penStyle == fensavan.keepStyle) && (penColor == keepColor) )
			finding = 0;
		else
			finding = 1;

		// A positive pwidth leaves penWidth as it is; only 0 or less takes the chart's keep width.
		if ( pwidth <= 0 )	
			penWidth = fensavan.keepWidth;
		halfWidth = penWidth/2;
		penStyle = fensavan.keepStyle;
		penColor = keepColor;
		if ( finding == 0 )	return;

		stroke = keepStroke = FensavanConst.createStroke( penColor, penWidth, penStyle);
		penBrush = keepBrush = new SolidBrush( penColor );
	}

	/* =========================================================================
	* Keep new histogram 
	* ========================================================================= */
 	internal void forehisto() 
	{
		int finding;
		// An unset foreground colour falls back to the chart's ForeColor.
		if ( foreColor == Color.Empty  )
			foreColor = fensavan.ForeColor;

		// When width, style and colour already match the draw settings nothing changes. Otherwise
		// the settings come from the chart, and the pen and brush saved by keephisto or setHisto
		// are restored rather than rebuilt.
		if ( (penWidth == fensavan.drawWidth) && (penStyle == fensavan.drawStyle) 
		     && (penColor == foreColor) )
            finding = 0;
        else 
            finding = 1;
        
        bool isCurveChanged = (finding != 0);
        if ( !isCurveChanged )  return;
        
		penWidth = fensavan.drawWidth; 
		penStyle = fensavan.drawStyle;   
		penColor = foreColor;

		if ( isCurveChanged )
		{
		    stroke = foreStroke;
		    penBrush = foreBrush;
        }
	}

	/* ========================================================================
		* Needs pruning
		* ========================================================================= */
	protected internal bool getNeedsPruning()
	{
		return needsPruning;
	}
	protected internal void setNeedsPruning( bool value )
	{
		needsPruning = value;
	}

	// Adds sign*saveXShift to the x values that a curve fit shifts back, skipping the slots
	// first..end-1 (wrapped) when they were just written.
	private void shiftUntouchedX( int first, int end, bool written, int sign )
	{
		// Does nothing unless fitType is a fit code and saveXShift is not close to zero.
		if ( !FensavanConst.IsFit( fitType ) || Math.Abs( saveXShift ) <= FensavanConst.zero_check )
			return;
		// Example: npoints 10, first 8, end 12 skips slots 8 and 9, and also 0 and 1 because i >=
		// end - npoints = 2 fails for them; the rest are shifted. A block 3 to 6 that does not
		// wrap skips only 3, 4 and 5.
		for ( int i = 0; i < npoints; i++ )
			if ( !written || ( ( i < first || i >= end ) && i >= end - npoints ) )
				x[i] += sign * saveXShift;
	}

	/* ========================================================================
		* Helper function support counting the number of visible data points
		* ========================================================================= */
	protected internal int getNumberDrawnData( bool isTrendDisplay )
	{
		int i;
		int disoff = 0;

		// With disabled slots the count is the number of slots before the first disabled one.
		// Without them it is npoints, or, for a trend display, the number of slots whose x is not
		// 0.
		if ( disFlag != 0 ) {
			for ( disoff = 0; disoff < npoints; disoff++ ) {
				if ( disable[disoff] != 0 )
					break;
			}
		}
		else {
			if ( ! isTrendDisplay ) {
				return (npoints);
			}
			else  {
				for ( i = 0; i < npoints; i++ )
					if ( x[i] != 0 )
						disoff++;
			}
		}
		
		return (disoff);
	}

	/* ========================================================================
		* Counts the number of visible data points
		* ========================================================================= */
	protected internal int getNumberDrawnPoints( )
	{
		int i;

		// Returns the index of the first disabled slot, or npoints when none is disabled, without
		// looking at disFlag.
		for ( i = 0; i < npoints; i++ ) {
			if ( disable[i] != 0 )
				break;
		}
		
		return i;
	}

	/* =========================================================================
	* Gets data from this FensavanHisto
	*	Yarray - destination Y array. Default is null 
	*	Xarray - destination X array. Default is null.
	*	Npoints - number of data points to get. 
	*					Default is a total number in FensavanHisto.
	*	StartIndex - start index of data points to get. Default is 0.
	*	hDisplay - not used.
	*
	* return:
	*	retrun Number of data points returned or Negative number on error.
	* ========================================================================= */
	protected internal int getDrawnData( object Yarray, object Xarray, 
										int Npoints, int StartIndex, 
										 int hDisplay )
	{
		// Copies stored values out to the caller's arrays, undoing the y scale when yScaleModified
		// is set. Error codes: -7 for Npoints 0, -8 for a start past the data, -2 when both
		// destinations are null, and -9 when the first requested slot is disabled. Otherwise it
		// returns the number of points copied.
		int i, idx  ;
		int inputArray_length ;

		/* Check how many points will be drawn. */
		int temp =  Npoints  ;
		if ( temp < 0 ) temp = npoints;
		else if ( temp == 0 ) return -7;

		int start = StartIndex ;
		if ( start < 0 ) start = 0;
		else if ( start >= npoints ) return -8;

		// temp becomes the exclusive end slot. Example: npoints 10, StartIndex 7, Npoints 5 clamps
		// to 3 points with end 10.
		if ( (temp + start) > npoints ) temp = npoints - start;
		temp += start;

		if ( (Yarray == null) && (Xarray == null) ) return -2;

		/* Check 'disable' option. If there are disabled points,
		 *  exclude them from Yarray and Xarray.
		 */ 
		if ( disFlag != 0 ) {
			// Output stops at the first disabled slot in the range.
			for ( i = start; i < temp; i++ ) {
				if ( disable[i] != 0 ) break;
			}
			if ( i != temp ) temp = i; /* Set new temp */
			if ( i == start ) return -9; 
        }
		
		/* Y data output */
		if ( Yarray != null ) {
			// A destination shorter than the range receives only its own length, by lowering the
			// end to start + its length.
			inputArray_length = getArrayLength( Yarray );
			if ( inputArray_length < (temp - start) ) 
				inputArray_length += start;
			else
				inputArray_length = temp;
            double[] yValues = y;
            if(yScaleModified)
            {
                // Without other chart factors, setHisto stored (v + yShift) * yScale, so v =
                // stored / yScale - yShift. Example: yShift 1, yScale 3, input 2 is stored as 9
                // and returned as 9 / 3 - 1 = 2.
                yValues = y.Select(x => x / yScale - yShift).ToArray();
            }

				copyArray( yValues, Yarray, start, inputArray_length, npoints, 0 ) ;
		}

		/* X data output */
		if ( Xarray != null ) {
			inputArray_length = getArrayLength( Xarray );
			if ( inputArray_length < (temp-start) ) 
				inputArray_length +=start;
			else
				inputArray_length = temp;

				// A string destination receives the x labels, or the slot numbers as text when no
				// labels were set.
				if ( Xarray is string[] ) {
					for ( i = start; i < temp && i - start < ((string[])Xarray).Length; i++ ) {
						int j = i - start ;
						idx = (i < npoints ? i : i - npoints);   

						if ( xlab != null )
							((string[])Xarray)[j] = xlab[idx];
						else
							((string[]) Xarray)[ j ] = idx.ToString();   
					}
				}
				else
                       copyArray(  x, Xarray, start, inputArray_length, npoints, 0);
		}

		return (temp-start) ;
	}

	// ====================================================================
	internal static double[] getPlotableArray ( object data, bool useAbsValue )	
	{
		// With useAbsValue a new array of magnitudes is returned; otherwise the converted array
		// itself.
		double[] plotable = getPlotableArray( data );
		if ( !useAbsValue )	return plotable;
		return plotable.Select(x => Math.Abs(x)).ToArray();
	}

	// ====================================================================
	internal static double[] getPlotableArray ( object data )	
	{
		// Single numbers become one-element arrays. A double[] is returned as the same array
		// object, while float, byte, short, int and long arrays are copied into new double arrays;
		// null and other types give null.
		if ( ! (data is Array) )
		{
			if ( data is double )
				return new double[] { (double) data };
			if ( data is float )
				return new double[] { (float) data };
			if ( data is byte )
				return new double[] { (byte) data };
			if ( data is short )
				return new double[] { (short) data };
			if ( data is int )
				return new double[] { (int) data };
			if ( data is long )
                return new double[] { (long) data };
        }
				
		// check for array types
		if ( data is double[] )
			return (double[]) data;

		if ( data is float[] )
		{
			int length = ((float[]) data).Length;
			double[] ret = new double[ length ];
			for ( int i=0; i < length; i++ )
				ret[i] = ((float[]) data)[i];
			return ret;
		}
				       
		if ( data is byte[] )
		{
			int length = ((byte[]) data).Length;
			double[] ret = new double[ length ];
			for ( int i=0; i < length; i++ )
				ret[i] = ((byte[]) data)[i];
			return ret;
		}
		if ( data is short[] )
		{
			int length = ((short[]) data).Length;
			double[] ret = new double[ length ];
			for ( int i=0; i < length; i++ )
				ret[i] = ((short[]) data)[i];
			return ret;
		}

		if ( data is int[] )
		{
			int length = ((int[]) data).Length;
			double[] ret = new double[ length ];
			for ( int i=0; i < length; i++ )
				ret[i] = ((int[]) data)[i];
			return ret;
		}
		if ( data is long[] )
		{
			int length = ((long[]) data).Length;
			double[] ret = new double[ length ];
			for ( int i=0; i < length; i++ )
				ret[i] = ((long[]) data)[i];
			return ret;
		}

        return null;
	 }

	/* =========================================================================
	* Update data to display on the screen.
	*	AppendFlag - 0 (Not appended data) / 1 (Appended data)
	*	Yarray - Y data array to add to the screen. Default is null.
	*	Npoints - number of data to add. Default is 0 
	*				(which is Actual index = StartIndex).
	*	StartIndex - Index where an update begins. Default is -1.
	*				 (if AppendFlag = 1, StartIndex = next position
	*						 AppendFlag = 0, StartIndex = 0;
	*	Xarray - X data array to add to the screen. Default is null.
	*
	* return:
	*	return 
	*			0 on success and 
	*			negative number on error.
	* ========================================================================= */
	protected internal int updateScreen( bool AppendFlag, object Yarray, 
									    int Npoints, int StartIndex, 
									    object Xarray, bool repaintable)
	{
		// Writes new samples into the buffer and refreshes the display. With AppendFlag it
		// continues at nextPos. With moving 0, older data scrolls down when the block does not
		// fit; otherwise the buffer works as a ring with gaps disabled slots ahead of the newest
		// data. New values get the saved shift, scale, invert, bit display and transform or fit
		// settings. An advancing time axis, a whole-buffer block or dismode 7 and above trigger a
		// full prepareDraw; otherwise only changed pixels are recomputed and a strip is repainted.
		int index, i, t1, t2;
		 
		/* initialize local variables */
		double xpos = 0, yVal;
		int set_pos = 0, err, iloop, isMoving;
		int inputArray_length ;
		
		double xpos_1 = 0, xpos_2 = 0, xpos_t;
		double yVal_1 = 0;
		double xlast =  0 ;
		int xWritten = 0;
		bool xleft, xright, yabove, ybelow;
		int iy_n;
		double[] copy_y, copy_x;
		// The converted arrays are also kept in keep_y and keep_x; a double[] input is stored as
		// the caller's own array object.
		keep_y = copy_y = getPlotableArray ( Yarray, useAbsoluteValues );
		keep_x = copy_x = getPlotableArray ( Xarray );
		
		int history_flag =  0 ;

		// sca[0] is the x scale; y uses sca[1], or sca[2] when the curve is bound to the secondary
		// axis.
		int yAxisIndex = bindSecondaryY ? 2 : 1;

		/* check range of N-points given */
		if ( Npoints < 1 )	{
			// A count below 1 means one point when appending and the whole buffer otherwise; more
			// than npoints gives -7.
			Npoints = AppendFlag ? 1 : npoints;
		}
		else if ( Npoints > npoints )	
			return -7;
		t2 = Npoints;

		/* check range of StartIndex */
		t1 = StartIndex;
		if ( t1 >= npoints )
			return -8;
		// A negative start continues at nextPos when appending, or starts at 0. An explicit start
		// that differs from nextPos sets history_flag, which changes how gap slots are disabled.
		if ( t1 < 0 ) {
			t1 = AppendFlag ? nextPos : 0;
		} 
		else if ( t1 != nextPos )	 	
			history_flag = 1;

		// nextPos is saved so it can be restored if the input turns out to be empty.
		set_pos = nextPos;

		/* Check the number of data to add according to the append option */
		if ( AppendFlag ) {
			// The block plus the gap must fit in the buffer.
			if ( (t2 + gaps) > npoints ) 
				t2 = npoints - gaps;

			if ( moving == 0 ) {
				// Scrolling: when the block would run past the end, the gap slots at the end are
				// disabled and the newest npoints - gaps - t2 points before t1 move to the front.
				// x moves only on a time scale and markers only when enabled, and the block lands
				// right after them. Example: npoints 10, gaps 0, t1 10, t2 3 moves slots 3 to 9
				// into 0 to 6 and writes at 7 to 9.
				if ( (t1 >= npoints ) || ( t1 + t2 > npoints ) ) {
					if ( gaps != 0 ) {
		  		   	  disHisto((npoints - gaps), npoints) ;
					}

	                index = 0;
					for ( i = t1 - ( npoints - gaps - t2 ); i < t1; i++ ) {
						y[index] = y[i];
						if ( markerFlag != 0 )
							markery[index] = markery[i];
						if (fensavan.sca[0].timeScale)
							x[index] = x[i];
						index++;
					}
					t1 = npoints - gaps - t2 ;

					// After a scroll every slot has moved, so the whole buffer is remapped; iy_n -
					// iloop equal to npoints also selects the full redraw below.
					iloop = 0;
					iy_n = npoints;
				} else {
					iloop = t1 ;
					iy_n = t1 + t2;
				}

				nextPos = t1 + t2;
			}
			else {
				index = 0;
				// Ring mode: a start past the end wraps to slot 0, and index records that it
				// wrapped.
				if ( t1 >= npoints )  {
					t1 = 0;  
					index = 1;
				}
				if ( gaps != 0 ) {
					// The gap of disabled slots goes after the block, and disHisto wraps indices
					// past the end. When the block continues at nextPos and is no larger than the
					// gap, only slots t1 + gaps to t1 + t2 + gaps - 1, the ones newly entering the
					// gap, need disabling.
					if ( history_flag != 0 || t2 > gaps ) {
						disHisto((t1 + t2), (t1 + t2 + gaps)) ;
					} else {
						disHisto(t1 + gaps, t1 + t2 + gaps) ;
					}
				}

				nextPos = t1 + t2;
				iloop = t1;
				// iy_n can pass npoints here; the sliding branch then splits the remap into two
				// segments.
				iy_n = t1 + t2 + gaps;

				// With a leading-edge marker and a wrapped start, remapping starts at the last
				// slot so the join to slot 0 is refreshed.
				if ( edgeMode != 0 && index != 0 ) {
					iloop = npoints-1;
				}
			}
			// t2 is the exclusive end index of the block from here on.
			t2 += t1;
		}
		else { 
			if ( (t2 + t1) > npoints ) 
				t2 = npoints - t1;
			t2 += t1;
			iloop = t1;
			iy_n = t2;
		}

		/* Check the available number of data in the input array */
		index = getArrayLength( copy_y );
		// An empty or unsupported y input restores nextPos and returns index - 1, which is -1.
		if ( index <= 0 ) {
			if ( AppendFlag )  
				nextPos = set_pos;
			return (int)(index - 1);
		}
		// A short input shortens the block.
		if ( index < t2 - t1 ) t2 = t1 + index;

		// Only a full replacement without append leaves existing disable flags alone; any partial
		// or appended write re-enables the slots it fills.
		if ( !AppendFlag && ( t2 - t1 >= npoints ) )		isMoving = 0;
		else		isMoving = 1;

        /* Set data */
        copyArray(y, copy_y, t1, t2, npoints, 1);
		fensavan.averagingScaling( y, t1, t2, thisIndex);

		// Applies (v + saveYShift) * saveYScale, which matches the setHisto chain when its scales
		// are nonzero.
		for ( i = t1; i < t2; i++ ) {
			index = (i < npoints ? i : i - npoints);

			if ( Math.Abs( saveYShift ) > FensavanConst.zero_check )
				y[index] += saveYShift ;
			y[index] *= saveYScale ;

			if ( disFlag != 0 ) {
				if ( isMoving != 0 && disable[index] != 0 ) {
					disFlag--;
					disable[index] = (char) 0;
					// In mode 0 the in-range flags of a re-enabled slot are cleared, so the next
					// mapping counts it in polycounter again.
					if ( dismode == 0 ) { 
						dispxOn[index] = 0;
						dispyOn[index] = 0;
					}
				}
			}
		} 

		/* Invert */
		if ( saveInvert  )
			for ( i = t1; i < t2; i++ ) {
				index = (i < npoints ? i : i - npoints);
				if ( Math.Abs(y[index]) > FensavanConst.zero_check )
					y[index] = 1.0/y[index] ;
			}

		/* Bit Display Mode */
		if ( saveBitDisplayMode != 0) {
			for ( i = t1; i < t2; i++ ) {
				index = (i < npoints ? i : i - npoints);

				if ( saveBitDisplayMode == 1 ) {
					if ( (int) y[index] != 0 )
						y[index] = saveGanttBitDisplayBase + saveGanttBitDisplayHeight;
					else 
						y[index] = saveGanttBitDisplayBase;
				} 
				else {
					// Mode 2 with mask 0 marks any nonzero value; otherwise the value's bits are
					// tested against the mask. Example: mask 4 maps 6 to base + height and 3 to
					// base.
					if ( ((saveBitDisplayMask == 0) && ((int)y[index] != 0)) 
						|| (((int)y[index] & saveBitDisplayMask) != 0)) 
						y[index] = saveGanttBitDisplayBase + saveGanttBitDisplayHeight;
					else
						y[index] = saveGanttBitDisplayBase;
			 	}
			}
		}
		
		/* FFT */
		if ( fitType > 0 ) {
			// Transform codes run over the whole buffer in place with the parameter array {0, 0.5,
			// 12}.
			if ( fitType <= FensavanConst.FFT_RI_INVERSE || fitType == FensavanConst.FFT_SP_INVERSE )
			{
			  double[] tmparr = new double[3];
			  tmparr[1] = 0.5;
			  tmparr[2] = 12;
			  acopfft.fFT(npoints, y, y, tmparr , fitType );
			}
		}
		
		if ( AppendFlag && ( edgeMode != 0) ) {
			// The leading edge follows the last slot written.
			index = t2 - 1;
			edgeIndex = index < npoints ? index : index - npoints;
		}
		
		/* Set X array if X array is not NULL */
		inputArray_length = getArrayLength( copy_x ) ;
		if ( inputArray_length > 0 ) {
			// The x block is limited by the x input length, and t2 shrinks with it, which also
			// limits the remapped range.
			if ( inputArray_length < (t2 - t1) ) t2 =  t1 + inputArray_length;

            /* Set data  */
            copyArray( x, copy_x, t1, t2, npoints, 1 ) ;

			index = i;
            for ( i = t1; i < t2; i++ ) { 
				index = (i < npoints ? i : i - npoints);
				if ( Math.Abs(saveXShift) > FensavanConst.zero_check )
					x[index] += saveXShift;

				x[index] *= saveXScale;
			}
			// After the loop, index is the last x slot written. On a time axis a point past the
			// right limit sets xlast to that x plus gaps time steps, unless the chart is zoomed
			// without zoomXmaxFlag 1; xlast then drives the axis advance below.
			if ( (fensavan.sca[0].timeScale) && (x[index] > xMaxSetting ) )  {
				if  ( !fensavan.isZoomedFlag || fensavan.zoomXmaxFlag == 1)  {
					xlast = x[index] + (gaps)*FensavanConst.timeScale[ fensavan.sca[0].time_scale ];
				}
			}
			xWritten = 1;
		}
		// The cached limits follow the chart's current x display range.
		xMaxSetting = fensavan.sca[0].max;
		xMinSetting = fensavan.sca[0].min;
		
		if ( (fitType > FensavanConst.FFT_RI_INVERSE) && 		/* curve fit */
			  (fitType != FensavanConst.FFT_SP_INVERSE) ) {
			// drawChanges subtracts saveXShift from every x, so the x values not written in this
			// call get it added first; if the fit fails, the addition is taken back.
			shiftUntouchedX( t1, t2, xWritten != 0, 1 );
			err = drawChanges( fitType );
			if ( err != 0 ) shiftUntouchedX( t1, t2, xWritten != 0, -1 );
		}

		// The first curve to update a chart that has not drawn yet and is not locked becomes the
		// chart's reference curve.
		if ( !fensavan.aFrame.drawFlag && ( fensavan.m_lock == 0 ) ) 
			fensavan.m_histstart = thisIndex ;
		
		displayON = 1;
		fensavan.aFrame.drawFlag = true;

		// added for updated tagging mode
		if ( dismode == 2
			|| dismode == 4
            || dismode == 3
            || dismode == 5
            || dismode == 6
            || dismode == 15
			|| dismode == 19 )    {
			tagHist = 1;
			fensavan.lastTagHisto = thisIndex ;
		}

		fensavan.lastDisp = thisIndex ;

		// Full redraw when the axis must advance, when the whole buffer was rewritten, or for
		// dismode 7 and above; the sliding branch handles everything else.
		if ( (xlast > 0.001 ) || ( iy_n - iloop >= npoints ) || (dismode >= 7 ) ) { /* Flowing */
			if ( xlast > 0.001 ) {
				// The x display window moves right by diff. Example: usermax 100 and xlast 105
				// move a 0 to 100 window to 5 to 105.
				double diff = xlast - fensavan.sca[0].usermax;
				fensavan.sca[0].setDispscale( fensavan.sca[0].min + diff, 
												fensavan.sca[0].max +  diff) ;
				fensavan.sca[0].usermin += diff;
				fensavan.sca[0].usermax = xlast;
				// On a log y axis whose display range differs from its R range, and without
				// isNormalScaledUnits, the display scale is set again from 10^min to 10^max.
				if ( ( fensavan.sca[yAxisIndex].min != fensavan.sca[yAxisIndex].Rmin || 
					fensavan.sca[yAxisIndex].max != fensavan.sca[yAxisIndex].Rmax ) 
					&& fensavan.sca[yAxisIndex].logScale 
                    && !fensavan.sca[yAxisIndex].isNormalScaledUnits)
				{
					fensavan.sca[yAxisIndex].setDispscale( Math.Pow(10, fensavan.sca[yAxisIndex].min), 
					Math.Pow(10, fensavan.sca[yAxisIndex].max));
				}
				// bestScale is switched off around scaleToGrid so the shifted limits are kept, and
				// is restored after prepareDraw.
				bool best = fensavan.sca[0].bestScale;
				fensavan.sca[0].bestScale = false;
				fensavan.sca[0].scaleToGrid() ;
				if ( fensavan.m_marker == 2 ) {
					fensavan.setmarkerflag(2);
				}
				fensavan.rescaleFlag = FensavanChart.ScaleMode.keep_limits;
				fensavan.rescaleTextFlag = FensavanConst.NEW_ZOOM_WINDOW;
				fensavan.prepareDraw(repaintable, thisIndex) ;
				fensavan.sca[0].bestScale = best;


			}
			else {
				// Without wrap-around, a log x axis needs the wrap index recomputed before the
				// redraw.
				if ( !fensavan.wrapAround && fensavan.sca[0].logScale ) {
					setwrapindex();
				}
				if ( fensavan.m_marker == 2 ) {
					fensavan.setmarkerflag(2);
				}
				fensavan.prepareDraw(repaintable, thisIndex) ;
			}
		} else {		/* Sliding */
			int[] pT = new int[2];
			int[] pC = new int[2];
			int iloopend;
			int found;
			int tmp_xposf = 0;
			int xposf;
			int last_flag =  0 ;
			int last_y =  0 ;
			double mini = 0, maxi = 0;
			double tmp_min = 0, tmp_max = 0, tmp_xpos = 0 ;
			int saved_xposf = 0;

			// pT and pC hold the start and exclusive end of each segment to remap; a block that
			// wraps past the end becomes [iloop, npoints) and [0, end). Example: npoints 10, iloop
			// 8, iy_n 12 gives slots 8 to 9 and 0 to 1.
			pT[0] = iloop; 
			if ( iy_n > npoints || iy_n < iloop) {
				iloopend = 2;
				pC[0] = npoints;
				pT[1] = 0;
				pC[1] = iy_n > npoints ? iy_n - npoints : iy_n;
			}
			else {
				iloopend = 1;
				pC[0] = iy_n;
			}
		
			for ( i = 0; i < iloopend; i++ ) {
				xpos_t = xaryFlag == 1 ? -1.7e+308 : 1.7e+308 ;
				found = 0;
				mini = 1.7e+308;
				maxi = -1.7e+308;
				// Each segment also visits the slot before it and, unless it ends at npoints, the
				// slot after it, so lines joining new points to old ones are repainted.
				index = pT[i] != 0 ? pT[i] - 1 : pT[i];
				while ( index < (pC[i] == npoints ? pC[i] : pC[i]+ 1) ) {
					yVal = (fensavan.sca[yAxisIndex].logScale ? 
							Math.Log( FensavanConst.log_check( y[index] ))/Math.Log( 10 ) : 
							y[index]) ;
					xpos = correctWrapPosition(index);
					// Data-to-pixel map: ix = (x - min) / dispSize * dxwidth + xleft, clamped to
					// ±16777216; iy = height - (y - min) / dispSize * height, with any row outside
					// those bounds set to 16777216. Example: min 0, dispSize 10, dxwidth 500,
					// xleft 40 and x 2 give ix 140.
					ix[index] = (int)(((xpos - fensavan.sca[0].min)/ fensavan.sca[0].dispSize 
							* fensavan.aFrame.dxwidth) + fensavan.aFrame.xleft + 0.01 );    
					if ( ix[index] <= -16777216 )
						ix[index] = -16777216 ;
					else if ( ix[index] >= 16777216 )
					    ix[index] = 16777216 ;
					iy[index] = (int)((fensavan.aFrame.histRect.Height - 
						(yVal - (fensavan.sca[yAxisIndex].min)) / fensavan.sca[yAxisIndex].dispSize 
						* fensavan.aFrame.histRect.Height));
					if ( iy[index] <= -16777216 || iy[index] >= 16777216 )
					    iy[index] = 16777216 ;

					if ( index < pT[i] ) {
						/* point before the update: remember its x position */
						if ( disable[index] == 0 && (dismode == 1 ? dispxOn[index] : dispOn[index]) != 0 ) {
							xpos_t = xpos;
							found = 1;
						}
					}
					else if ( index < pC[i] ) {
						// The visibility rules for updated slots match those of mapScreen.
						xleft = (xpos < fensavan.sca[0].min ? true : false );
						xright = (xpos > fensavan.sca[0].max ? true : false );
						ybelow = (yVal < fensavan.sca[yAxisIndex].min ? true : false );
						yabove = (yVal > fensavan.sca[yAxisIndex].max ? true : false );

						if ( dismode != 0 ) {
							if ( dismode == 1 ) {
								dispxOn[index] = (xleft || xright ? 0 : 1);
								dispyOn[index] = (ybelow || yabove ? 0 : 1);

								// In mode 1 a point outside the range is still drawn when the
								// segment from the previous point crosses the whole plot from one
								// side to the other while the other coordinate stays in range.
								if ( index != (pT[i] != 0 ? pT[i]-1 : pT[i]) ) {
									if ( ( dispxOn[index] == 0 && last_flag == 0 
										&& ( (xleft && xpos_1 > fensavan.sca[0].max) || 
										 ( xpos_1 < fensavan.sca[0].min && xright ) )
										&& last_y != 0 ) || ( dispyOn[index] == 0 
										&& last_y == 0 && ( (ybelow && yVal_1 > fensavan.sca[yAxisIndex].max) || 
										(yVal_1 < fensavan.sca[yAxisIndex].min && yabove) ) && dispxOn[index] != 0 ) ) {
				                        dispxOn[index] = 1;
				                        dispyOn[index] = 1;
				                    }
								}
			                    last_flag = dispxOn[index];
			                    last_y =  dispyOn[index];
								xpos_1 = xpos;
								yVal_1 = yVal;		                    
			                    dispOn[index] = dispxOn[index] * dispyOn[index];
							} 
							else if ( isSymbolDisplay() ) 
								dispOn[index] = ((xleft || xright || ybelow || yabove) ? 0 : 1) ;
							else 
								dispOn[index] = (xleft || xright ?  0 : 1) ;

							if ( disable[index] != 0 )
								dispOn[index] = 0 ;
							// Modes 2 and 4 put rows outside the plot just beyond its edge (-20 or
							// height + 20) so bars still reach the edge.
							if ( dismode == 2 || dismode == 4 ) {
								if ( iy[index] < 0 ) 
									iy[index] = -20 ;
								else if ( iy[index] > fensavan.aFrame.histRect.Height )
									iy[index] = fensavan.aFrame.histRect.Height + 20 ;
							}
						} 
						else {
							dispOn[index] = (disable[index] != 0 ? 0 : 1) ;
							if ( dispOn[index] != 0 ) {
								dispxOn[index] = 0;
								if ( xleft ) dispxOn[index] |= 1 ;
								if ( xright ) dispxOn[index] |= 2 ;
								if ( ybelow )	dispxOn[index] |= 4 ;
								if ( yabove )	dispxOn[index] |= 8 ;
								// polycounter counts in-range slots and changes only when a slot
								// enters or leaves the range.
								if ( dispxOn[index] == 0  ) {
									if ( dispyOn[index] == 0 ) {
										dispyOn[index] = 1;
										polycounter++ ;
									}
								}
								else 
									if ( dispyOn[index] != 0 ) {
										dispyOn[index] = 0;
										polycounter-- ;
									}
							}
						}

						if ( (marker_ary_cpy != 0) && (markerFlag != 0)  ) {
							loadMarker(index);
						}

						// A new point against the recorded x direction (0 rising, 1 falling) sets
						// xaryFlag to 2; the repaint strip then comes from the min and max visible
						// x instead.
						if ( xWritten != 0 && xaryFlag <= 1 && found == 1 ) {
							if ( xaryFlag == 1 ) {
								if ( xpos_t < xpos ) 
	                                xaryFlag = 2 ;
							} 
	                        else {
								if ( xpos_t > xpos ) 
	                                xaryFlag = 2 ;
							}
						}
						// At the first new slot, tmp_xposf becomes the pixel of the strip edge on
						// the old-data side: the nearer of the previous visible point and this
						// one.
						if ( index == pT[i] && xaryFlag <= 1 ) {
							if ( found == 1 ) {
								if ( xaryFlag == 1 ) {
									xpos_2 = xpos_t > xpos ? xpos_t : xpos;
									if ( xpos_t > xpos ) 
										xpos_t = xpos ;
								}
								else {
									xpos_2 = xpos_t < xpos ? xpos_t : xpos;
									if ( xpos_t < xpos ) 
										xpos_t = xpos ;
								}
							}
							else {
								xpos_t = xpos;
								found = 1;
								xpos_2 = xpos;
							}
							tmp_xposf = (int)( (xpos_2 - fensavan.sca[0].min) / fensavan.sca[0].dispSize 
								* fensavan.aFrame.dxwidth + fensavan.aFrame.xleft + 0.01 );
						}

						// xpos_t tracks the furthest visible x reached so far in the scan
						// direction.
						if ( (dismode == 1 ? dispxOn[index] :  dispOn[index] ) != 0 ) {
							if ( xaryFlag == 1 ) {
								if ( xpos_t > xpos) {
									xpos_t = xpos;
								}
							}
							else if ( xpos_t < xpos ) {
								xpos_t = xpos;
							}
						}
					}
					else if ( disable[index] == 0 && (dismode == 1 ? dispxOn[index] : dispOn[index]) != 0 ) {
						/* point after the update */
						if ( xaryFlag <= 1 ) {
							// The slot after the block sets the strip's far edge to whichever is
							// further, itself or the furthest new x.
							if ( xaryFlag == 1 ? xpos_t < xpos : xpos_t > xpos )
								xpos = xpos_t;
						}
						if ( xWritten != 0 && xaryFlag <= 1 && found == 1 ) {
							if ( xaryFlag == 1 ) {
								if ( xpos_t < xpos ) 
	                                xaryFlag = 2 ;
							} 
	                        else {
								if ( xpos_t > xpos ) 
	                                xaryFlag = 2 ;
							}
						}
					}

					if ( disable[index] == 0 && (dismode == 1 ? dispxOn[index] : dispOn[index]) != 0 ) {
						if ( xpos < mini ) mini = xpos;
						if ( xpos > maxi ) maxi = xpos;
					}
					index ++;
				}
			
				// With two segments, the first segment's values are saved because the loop
				// variables are reused for the second.
				if ( iloopend == 2 && i == 0 ) {
					tmp_min = mini;
					tmp_max = maxi;
					tmp_xpos = xpos;
					saved_xposf = tmp_xposf;
				}
			} /* for iloopend */

			if ( dismode == 0 ) makePolyArray();

			if ( (marker_ary_cpy != 0) && (markerFlag != 0) ) marker_ary_cpy = 0;

			// Repaint strips are computed per segment from its saved values; a non-monotonic curve
			// uses the min and max visible x instead of the scan edges.
			for ( i = iloopend-1; i >= 0; i-- ) {
				if ( iloopend == 2 && i == 0 ) {
					mini = tmp_min;
					maxi = tmp_max;
					xpos = tmp_xpos;
					tmp_xposf = saved_xposf;
				}

				if ( xaryFlag <= 1 )
					xposf = (int)( (xpos - fensavan.sca[0].min) / fensavan.sca[0].dispSize 
							* fensavan.aFrame.dxwidth + fensavan.aFrame.xleft + 0.01);
				else {
					tmp_xposf =  (int)( (mini - fensavan.sca[0].min) / fensavan.sca[0].dispSize 
							* fensavan.aFrame.dxwidth + fensavan.aFrame.xleft + 0.01);
					xposf = (int)( (maxi - fensavan.sca[0].min) / fensavan.sca[0].dispSize 
							* fensavan.aFrame.dxwidth + fensavan.aFrame.xleft + 0.01);
				}

				// Nothing is repainted when both edges fall outside the plot.
				if ( (tmp_xposf >= 0 && tmp_xposf <= fensavan.aFrame.histRect.Width ) 
					|| (xposf >= 0 && xposf <= fensavan.aFrame.histRect.Width) )  {
					
					if ( xaryFlag ==	1 ) {
						t1 = tmp_xposf;
						tmp_xposf = xposf;
						xposf = t1;
					}
					// With a leading edge wider than 2 pixels, the strip grows by (edgePixel + 1)
					// * width on each side.
					bool temp2 = edgeMode != 0 && edgePixel > 2 ;
					int leadingEdgeAdjustment = temp2 ? 
						(edgePixel+1) * fensavan.aFrame.histRect.Width : 0 ;
					
					// An ordered strip is clipped to the plot, widened by the pen width and
					// repainted. A strip whose left edge lies right of its right edge has wrapped,
					// so it is repainted in two parts: from the left edge to the plot end, and
					// from the plot start to the right edge.
					if ( tmp_xposf <= xposf ) {
						if ( tmp_xposf < 0 ) 
							tmp_xposf = 0;
						if ( xposf > fensavan.aFrame.histRect.Width )
							xposf = fensavan.aFrame.histRect.Width ;
						else
							xposf += penWidth;
						fensavan.tagRect.X = tmp_xposf - leadingEdgeAdjustment + fensavan.aFrame.histRect.X;
						fensavan.tagRect.Width = xposf + leadingEdgeAdjustment - tmp_xposf 
							+ leadingEdgeAdjustment;
						fensavan.repaintTagging();
					}
					else {	/* tmp_xposf > xposf */
						if ( tmp_xposf < fensavan.aFrame.histRect.Width ) {
							fensavan.tagRect.X = tmp_xposf - leadingEdgeAdjustment + fensavan.aFrame.histRect.X;
							fensavan.tagRect.Width = fensavan.aFrame.histRect.Width - ( tmp_xposf - leadingEdgeAdjustment );
							fensavan.repaintTagging();
						}
						if ( xposf > 0 ) {
							if ( xposf < fensavan.aFrame.histRect.Width ) 
								xposf += penWidth;
							fensavan.tagRect.X = fensavan.aFrame.histRect.X;
							fensavan.tagRect.Width = xposf;
							fensavan.repaintTagging();
						}
					}
				}
			}
		}

		// t2 is exclusive, so t2 - 1 is the last logical index written; in ring mode it can exceed
		// npoints - 1.
		return (t2-1) ;
	}
	
	/* =========================================================================
	* Set histogram data
	*	ydata - data array for Y-axis. (y-lab: yext) Default is null.
	*	xdata - data array for x-xais. (x-lab: xext) Default is null.
	*	dis - disable array (that is used for X - asix filtering)
	*			0 - include, 1 - exclude. Default is null.
	*	xlabel - array of strings containing X labels
	*	arraySize - somewhat like Npoints, but not exactly
	*			     ydata and xdata may have more points than arraySize
	*				 and arraySize may indicate the # of data to use
	*				 whereas the rest of the arrays are filled
	*				 with a copy of the last element of ydata and xdata.
	*	maxNumber - width of histogram. Default is 0.
	*	c - color of histogram line
	*
	* return:
	*	return 
	*			0 on success and 
	*			negative number on error.
	* ========================================================================= */
	protected internal int setHisto ( object ydata, object xdata, object dis, string[] xlabel, 
									  int arraySize, int maxNumber, 
									  Color c, Color keepc ) 
	{
		// Loads a whole curve. It converts the inputs, allocates or reuses the per-point arrays,
		// copies pen, edge, marker and tag settings from the chart, and applies shift, scale,
		// invert and bit display. It then detects the x direction, saves the settings for later
		// appends, and runs any transform or fit. Returns -1 when the data is too short or an axis
		// has an empty user range, and 0 otherwise.
		int i, point ;
		int inputArray_length, dataLength ;
		int x_length, dis_length ;

		int xary_d=0, xary_i=0;

		// Text data is stored as lines in str for the text display of mapScreen, and nothing else
		// is set up.
		if ( ydata is string[] ) {
			inputArray_length = ((string[])ydata).Length ;
			str = new string[inputArray_length] ;
			for( i = 0 ; i < inputArray_length ; i++ )
				str[i] = ((string[])ydata)[i] ;
			npoints = inputArray_length ;
			return 0 ;
		} 
		if ( ydata is string ) {
			str = ((string) ydata).Split( new char[]{'\n'} );
			npoints = str.Length;
			return 0;
		}

		if ( keepc == Color.Empty )
			keepc = fensavan.keepColor;
		keepColor = keepc;
		str = null ;

		double[] copy_y, copy_x;
		keep_y = copy_y = getPlotableArray ( ydata, useAbsoluteValues );
		keep_x = copy_x = getPlotableArray ( xdata );
		// Null y data leaves npoints at 0.
		if ( ydata == null ) npoints = 0;
		inputArray_length = getArrayLength( copy_y );

		// arraySize can take fewer samples than the input has, while maxNumber can make the buffer
		// longer; the extra slots are filled and disabled below.
		if ( arraySize > 0 && arraySize < inputArray_length ) 
			inputArray_length = arraySize;
		x_length = getArrayLength( copy_x );
		dis_length = getArrayLength( dis ) ;
		dataLength = inputArray_length;

		if (maxNumber > inputArray_length) 
			inputArray_length = maxNumber;
		// At least two points are needed when the global display mode is below 2, and one
		// otherwise.
		if ( inputArray_length <= (fensavan.globalDisplayMode < 2 ? 1 : 0) )
			return (-1);

		// Both the x and the y user ranges must be non-empty unless that scale is automatic or
		// logarithmic.
		for ( i = 0; i < 2; i++ )	 {
			if	( fensavan.sca[i].usermax <= fensavan.sca[i].usermin 
				&& (!fensavan.sca[i].bestScale && !fensavan.sca[i].logScale) ) {
				return ( -1);
			}
		}

		if ( inputArray_length > FensavanConst.max_points )
			inputArray_length = FensavanConst.max_points;

		/* Init */
		if ( ( y == null ) || ( y.Length < inputArray_length) ) {
			displayON = 0;
			markerFlag = 0;
			marker_ary_cpy = 0;
			lockFlag = 0;
			// If the chart's shared tag colours are this curve's old array, the link is dropped
			// before the array is replaced.
			if ( fensavan.pTagColorArray == m_tagColorArray )
				fensavan.pTagColorArray = null ;
			iy = new int[inputArray_length];
			ix = new int[inputArray_length];
			imy = new int[inputArray_length];
			y = new double[inputArray_length];
			x = new double[inputArray_length];
			markery = new double[inputArray_length];
			dispOn = new int[inputArray_length];
			dispxOn = new int[inputArray_length];
			dispyOn = new int[inputArray_length];
			disable = new char[inputArray_length];
			dispindex = new int[inputArray_length+1];
			dispnumber = new int[inputArray_length];
			m_tagColorArray = new Color[inputArray_length]; 

			wrapindex = wraphigh = 0;
			disFlag = 0;
			originxmin = -1.7e+308;
			originxmax = 1.7e+308;
			initTagBuffer = 0;
			errWindowEnable = fensavan.errWindowOn ;		

			yScaleEnable = fensavan.ScaleEnable ;
			yReferenceEnable = fensavan.ReferenceEnable ;
			err_xmin = fensavan.e_xmin;
			err_xmax = fensavan.e_xmax;
			err_ymin = fensavan.e_ymin;
			err_ymax = fensavan.e_ymax;
			edgeIndex = 0;
		}
	
		// arrpoints is the real sample count, npoints the buffer length including padding.
		arrpoints = dataLength ;
		npoints = inputArray_length ;
		if ( x_length > inputArray_length ) x_length = inputArray_length;
		if ( dis_length > inputArray_length ) dis_length = inputArray_length;
	
		errorColor = fensavan.m_errorColor;
		polycounter = 0;
			
		// Large curves force the chart's draw width to 1 unless forceWidth is set; this changes
		// the chart setting for later curves too.
		if ( arrpoints > fensavan.drawWidthPointsLimit && fensavan.drawWidth > 1 && !fensavan.forceWidth) {
		    fensavan.drawWidth = 1;
		}
		// The pen and brush are rebuilt only when width, style or colour changed, and the new ones
		// also become the foreground pair.
		if ( (stroke == null ) ||  penWidth != fensavan.drawWidth 
              || penStyle != fensavan.drawStyle   || penColor != c ) 
        {
            penWidth = fensavan.drawWidth;
            penStyle = fensavan.drawStyle;
            foreColor = penColor = c;
        		foreBrush = penBrush = new SolidBrush( penColor );
            foreStroke = stroke = FensavanConst.createStroke(c, penWidth, penStyle);
        }
        halfWidth = (int)(fensavan.drawWidth/2) ;
				
		xaryFlag = 0 ;
		
	/* =========================================================================
	* Leading edge display
	* ========================================================================= */
		gaps = fensavan._LeadingEdgeGapSize ;
		// A gap as large as the buffer would hide everything, so it is dropped.
		if ( gaps >= npoints  ) gaps = 0 ;
		moving = fensavan._LeadingEdgeMotion ;
		edgeMode = fensavan._LeadingEdgeMode ;
		edgeExtentX = fensavan._LeadingEdgeXExtent ;
		edgeExtentY = fensavan._LeadingEdgeYExtent;
		edgePercentX = -1;
		edgePercentY = -1;
		edgePixel = fensavan._LeadingEdgeWidth;

		// The edge pen is rebuilt only when its settings changed; the percent fields are reset so
		// drawLeadingEdgeMarker recomputes them.
		if ( (edgeStroke ==  null ) || edgeWidth != fensavan._LeadingEdgeWidth 
			|| edgeStyle != fensavan._LeadingEdgeStyle || edgeColor != fensavan._LeadingEdgeColor ) {
			edgeStroke = FensavanConst.createStroke( fensavan._LeadingEdgeColor, 
				fensavan._LeadingEdgeWidth, fensavan._LeadingEdgeStyle ) ;
		}
		edgeWidth = fensavan._LeadingEdgeWidth;
		edgeStyle = fensavan._LeadingEdgeStyle;
		edgeColor = fensavan._LeadingEdgeColor;
	/* =========================================================================
	* Marker display
	* ========================================================================= */
		if ( (mStroke == null )  
            || markerWidth != fensavan.m_markerWidth 
			|| markerStyle != fensavan.m_markerStyle   
            || markerColor != fensavan.m_markerColor  ) {
			mStroke = FensavanConst.createStroke( fensavan.m_markerColor, fensavan.m_markerWidth, fensavan.m_markerStyle );
		}
		markerKeepMaximum = fensavan.markerKeepMaximum;
		markerMode = fensavan.m_markerMode;
		markerStyle = fensavan.m_markerStyle;
		markerWidth = fensavan.m_markerWidth;
		markerColor = fensavan.m_markerColor ;
		markerExtentX = fensavan.m_markerXExtent;
		markerExtentY = fensavan.m_markerYExtent;
		markerPercentX = -1;
		markerPercentY = -1;
		/* =========================================================================
		* END OF Marker display
		* ========================================================================= */
		/* =========================================================================
		* Tagging Data
		* ========================================================================= */
		if ( fensavan.globalDisplayMode == 2 || fensavan.globalDisplayMode == 4 
            || fensavan.globalDisplayMode == 3 || fensavan.globalDisplayMode == 5 
            || fensavan.globalDisplayMode == 6  || fensavan.globalDisplayMode == 19
            || fensavan.globalDisplayMode == 15 )
		{
			// First tagging curve: every slot takes this pen colour, and the array becomes the
			// chart's shared tag array.
			if	( fensavan.pTagColorArray == null ) {
		        fensavan.nElement = inputArray_length;
				for	( i = 0; i < inputArray_length; i++ ) {
					m_tagColorArray[i] = penColor ;
				}
				fensavan.pTagColorArray = m_tagColorArray;
				fensavan.TagBackColor = penColor;
			}  
			else if ( initTagBuffer == 0  || (dismode != 2 && dismode != 4 && dismode != 3 
				&& dismode != 5 && dismode != 6 && dismode != 19 && dismode != 15 )) {
				// Slots that carried the old background colour take this pen colour, and other tag
				// colours are kept. Slots beyond the shared array get the pen colour, and this
				// array becomes the shared one.
				for ( i = 0; i < inputArray_length; i++ ) {
					if ( i < fensavan.nElement )
						m_tagColorArray[i] = (fensavan.TagBackColor == fensavan.pTagColorArray[i] ) ? penColor : fensavan.pTagColorArray[i] ;
					else
						m_tagColorArray[i] = penColor ; 
				}
				fensavan.pTagColorArray = m_tagColorArray ;
				fensavan.TagBackColor = penColor;
				fensavan.nElement = inputArray_length;
			}
			else if ( ( foreColor != penColor ) ) {
					// If the pen colour changed since the last load, slots in the old colour are
					// recoloured.
					for ( i = 0; i < inputArray_length; i++ ) {
						if ( m_tagColorArray[i] == foreColor )
							m_tagColorArray[i] = penColor;
					}
					fensavan.pTagColorArray = m_tagColorArray ;
					fensavan.TagBackColor = penColor;

					fensavan.nElement = inputArray_length;
			}
	        initTagBuffer = 1 ;			
			tagHist = 1 ;
			tagColor = fensavan.m_tagColor;
			tagWidth = fensavan.m_tagWidth;
			foreColor = penColor ;
			fensavan.lastTagHisto = thisIndex ;
		} 
		else tagHist = 0 ;				
		/* =========================================================================
		* END OF Tagging Data
		* ========================================================================= */

			
		if ( xlabel == null ) 
			xlabON = 0 ;
		else {
			xlabON = 1;
			xlabLength = xlabel.Length ;
			// Labels are copied up to the buffer length; a label array of another length replaces
			// xlab.
			if ( xlab == null || xlab.Length != inputArray_length ) xlab = new string[inputArray_length];
			for ( i = 0; i < xlabel.Length; i++ ) {
				if ( i >= inputArray_length) break;
				xlab[i] = xlabel[i] ;
			}
		} 
		
		// copy data points
		point = arrpoints < npoints ? (int) arrpoints : (int) npoints;
        // Only the first min(arrpoints, npoints) samples are copied.
        copyArray(y, copy_y, 0, point, point, 1);
		fensavan.averagingScaling( y, 0, npoints, thisIndex ) ;
		
		// copy x values
		if ( x_length != 0 ) copyArray( x, copy_x, 0, x_length, x_length, 1);

		// Missing x values become the slot index when no x array was given, or repeat the last
		// given x.
		for ( i = x_length; i < point; i++ ) {			
			if ( copy_x == null ) 
				x[i] = i;
			else 
				x[i]= x[x_length-1];
		}
		
		// clear the dis() array which indicates whether not a point should be displayed
		disFlag = 0 ;
		// The caller's disable values are copied; within the data, any slot the disable input does
		// not reach is disabled.
		if ( dis_length != 0 )
			copyCharArray( disable, dis, dis_length );
		for ( i = 0; i < point; i++ ) {
			if ( dis == null ) 
				disable[i] = (char) 0;
			else if ( i < dis_length ) {
				if ( disable[i] != 0 ) disFlag++;
			} else {
				disable[i] = (char) 1;
				disFlag++;
			}
		}

		// Padding slots repeat the last sample and are disabled. Example: 5 samples with maxNumber
		// 8 fill slots 5 to 7 with sample 4 and add 3 to disFlag.
		for ( i = arrpoints < npoints ? arrpoints : npoints; i < inputArray_length; i++ ) {
			// turn off the points beyond the data array length
			y[i] = y[arrpoints - 1] ;
			x[i]= x[arrpoints-1] ;
			disable[i] = (char) 1;
			disFlag++ ;
		}
		
		// Display modes 18 and 17 select bit display modes 2 and 1.
		if ( fensavan.displayMode == 18 ) {
			saveBitDisplayMode = 2;
		} else if ( fensavan.displayMode == 17 ) {
			saveBitDisplayMode = 1;
		} else {
			saveBitDisplayMode = 0;
		}
		
		// scale and shift
		for ( i = 0; i < inputArray_length; i++ ) {
			if (i >= npoints)
				break;

			// Each y becomes ((y + yShift) * yScale + yShiftFactor) * yScaleFactor, and each x
			// becomes (x + xShiftFactor) * xScaleFactor; factors near zero are skipped rather than
			// applied.
			if ( Math.Abs( yShift ) > FensavanConst.zero_check )
				y[i] += yShift;
			if ( Math.Abs( yScale ) > FensavanConst.zero_check )
				y[i] *= yScale;

			if ( Math.Abs( fensavan.xShiftFactor ) > FensavanConst.zero_check )
				x[i] += fensavan.xShiftFactor;
			if ( Math.Abs( fensavan.xScaleFactor ) > FensavanConst.zero_check )
				x[i] *= fensavan.xScaleFactor;

			if ( Math.Abs( fensavan.yShiftFactor ) > FensavanConst.zero_check )
				y[i] += fensavan.yShiftFactor;
			if ( Math.Abs( fensavan.yScaleFactor ) > FensavanConst.zero_check )
				y[i] *= fensavan.yScaleFactor;

			if ( fensavan.invert && Math.Abs(y[i]) > FensavanConst.zero_check )
				y[i] = 1/y[i];

			if ( fensavan.displayMode == 18 || 
				fensavan.displayMode == 17 ) {
				if ( saveBitDisplayMode != 0) {
					if ( saveBitDisplayMode == 1 ) {
						if ( (int) y[i] != 0 ) 
							y[i] = fensavan.ganttBitDisplayBase + fensavan.ganttBitDisplayHeight;
						else
							y[i] = fensavan.ganttBitDisplayBase;
					}
					else { 
						if ( (( fensavan.bitDisplayMask == 0 ) && ( (int) y[i] != 0 )) || 
								(((int) y[i] & fensavan.bitDisplayMask ) != 0 ) )
							 y[i] = fensavan.ganttBitDisplayBase + fensavan.ganttBitDisplayHeight;
						else 
							 y[i] = fensavan.ganttBitDisplayBase;
					}
				}
			}
			
			// xary_i counts direction changes: a first drop at the second point gives 1, a first
			// drop later gives 2, and each later rise after a drop adds 1.
			if ( copy_x != null ) {
				if ( i > 0 ) {
					if ( xary_d == 0 ) {
						if ( x[i] < x[i-1] ) {
							xary_i++;
							if ( i!=1 && xary_i == 1 ) 
								xary_i++;
							xary_d = 1;
						}
					} else {
						if ( x[i] > x[i-1] )  {
							xary_i++;
							xary_d = 0;
						}
					}
				}
			}
		} 

		saveXShift = fensavan.xShiftFactor;
		saveXScale = fensavan.xScaleFactor;
		// The saved pair reproduces the chain above as (v + saveYShift) * saveYScale. Example:
		// yShift 1, yScale 2, yShiftFactor 4, yScaleFactor 3 and v 5 give 48 both ways, with
		// saveYShift 3 and saveYScale 6.
		saveYShift = yShift + ( Math.Abs( yScale ) > FensavanConst.zero_check ? 
			fensavan.yShiftFactor / yScale : fensavan.yShiftFactor );
		saveYScale = fensavan.yScaleFactor * yScale;
		saveInvert = fensavan.invert;
		saveGanttBitDisplayBase = fensavan.ganttBitDisplayBase;
		saveGanttBitDisplayHeight = fensavan.ganttBitDisplayHeight;
		saveBitDisplayMask = fensavan.bitDisplayMask;
		
		if ( copy_x == null ) xaryFlag = 0; else xaryFlag = xary_i;
		
		fitType = fensavan.FFT;
		// Transform codes run at once, creating the helper if needed; fit codes go through
		// drawChanges.
		if ( fitType > 0 && ( fitType <= FensavanConst.FFT_RI_INVERSE || fitType == FensavanConst.FFT_SP_INVERSE ) ) {
		    if ( acopfft == null ) 
		        acopfft = new FensavanFFT();
			acopfft.fFT(npoints, y, y, 
				new double[] { 0 , 0.5, 12 } , fitType );
		}
		else if ( fitType > FensavanConst.FFT_RI_INVERSE && fitType != FensavanConst.FFT_SP_INVERSE ) 
			drawChanges(fitType);

		// When any slot is enabled, appends continue from the end (nextPos npoints), so the next
		// append scrolls or wraps at once. If only the padding is disabled, appends fill the
		// padding first. Example: 5 samples in 8 slots give nextPos 5.
		nextPos = disFlag < npoints ? npoints : 0;
		if ( arrpoints < npoints && disFlag == (npoints - arrpoints) )
			nextPos = arrpoints ;
		xMaxSetting = fensavan.XMax;		
		xMinSetting = fensavan.XMin;	
		return 0;
	}
	
	/* =========================================================================
	* Select color of pen according to tagging or error window
	* color code:  error window > tagging
	* ========================================================================= */
	private Color selTagErrPen ( Graphics a, int i, Color lastColor ) {
		Color o;			
						
		// The error window takes precedence: a point outside err_xmin..err_xmax or
		// err_ymin..err_ymax gets errorColor whatever its tag colour.
		if ( errWindowEnable ) { //error checking
			if ( x[i] < err_xmin || x[i] > err_xmax || y[i] < err_ymin || y[i] > err_ymax ) {
				o = errorColor ;	
				return o ;
			}
		}

		// Otherwise the slot gets its tag colour while tagging is on for both this curve and the
		// chart, and the pen colour if not.
		if ( tagHist != 0  && fensavan.m_tagging  ) { // check the tagging
			o = m_tagColorArray[i];
		} else o = penColor ;

		return o;
	}

	/* =========================================================================
	* Set the blob size of histogram
	* ========================================================================= */
	protected internal void setExtent() 
	{
		// Symbol half sizes in pixels, used by drawhist; nothing is computed unless the mode draws
		// symbols or dots are on.
		int yAxisIndex = bindSecondaryY ? 2 : 1;

		if ( !isSymbolDisplay() && disDots == 0 )
			return ;

		// Symbol modes other than 3 and 15 convert the half extent from data units to pixels using
		// the axis span; on a log axis the span is 10^max - 10^min.
		if ( dismode != 3 && disDots == 0 && dismode != 15 )  {

			xextent = (short) ((fensavan.aFrame.dxwidth * Math.Abs(xext/2))/  
				(fensavan.sca[0].logScale ? 
				(Math.Pow( 10, fensavan.sca[0].max ) - Math.Pow( 10, fensavan.sca[0].min)) : fensavan.sca[0].dispSize) ) ; 
			yextent = (short)((fensavan.aFrame.histRect.Height * Math.Abs(yext/2))/ 
				(fensavan.sca[yAxisIndex].logScale ? 
				(Math.Pow( 10, fensavan.sca[yAxisIndex].max ) - Math.Pow( 10, fensavan.sca[yAxisIndex].min)) : fensavan.sca[yAxisIndex].dispSize)) ; 
		}
		else if ( disDots != 0 ) {
			// Dots use a percentage of the pen width from dotsScale, or 105% above width 7.
			// Example: width 2 gives 2 * 150 / 100 = 3.
			if ( penWidth > 7 )    {
				xextent = (int)(penWidth*105/100) ;
				yextent = (int)(penWidth*105/100) ;
			}
			else {
				xextent = (short)(penWidth * dotsScale[(int)penWidth]/100) ;
				yextent = (short)(penWidth * dotsScale[(int)penWidth]/100) ;
			}
		}
		else {
			xextent = 1 ;
			yextent = 1 ;
		}

		// A size that rounds to 0 falls back to the pen width.
		if ( xextent == 0 )
			xextent = (short)penWidth;
		if ( yextent == 0 )
			yextent = (short)penWidth;
	}

	/* =========================================================================
	* Load Marker
	* ========================================================================= */
	private void loadMarker( int i ) {
		double yVal ;

		int yAxisIndex = bindSecondaryY ? 2 : 1;

		// marker_ary_cpy 1 copies the current value and pixel. Otherwise, with markerKeepMaximum,
		// the held value only rises, and its pixel is recomputed from the current y scale.
		if ( marker_ary_cpy == 1 ) {
			markery[i] = y[i];
			imy[i] = iy[i];
		}
		else {
			if ( markerKeepMaximum && (y[i] > markery[i]) )
				markery[i] = y[i];

			
			yVal = (fensavan.sca[yAxisIndex].logScale ? 
					Math.Log( FensavanConst.log_check(markery[i]) )/Math.Log( 10 ) : markery[i]);
			imy[i] = (int)(fensavan.aFrame.histRect.Height - 
						(yVal - fensavan.sca[yAxisIndex].min) / 
						fensavan.sca[yAxisIndex].dispSize * fensavan.aFrame.histRect.Height);
			// Rows outside the plot are set just beyond it, at -20 or height + 20.
			if ( imy[i] < 0 )
				imy[i] = -20 ;
			else if ( imy[i] > fensavan.aFrame.histRect.Height )
	        	imy[i] = fensavan.aFrame.histRect.Height + 20 ;
		}
	}

	/* =========================================================================
	* correct the wrap position considering in wraparound mode.
	* ========================================================================= */
	private double correctWrapPosition( int i ) {
		// Returns the x position in axis units (log10 on a log axis). In wrap-around mode, slots
		// belonging to the other lap are moved by one wrap period, wrapxmax - wrapxmin.
		double xpos = (fensavan.sca[0].logScale ? 
							Math.Log( FensavanConst.log_check(x[i]) )/Math.Log( 10 ) : x[i]);
		if ( (!fensavan.wrapAround) || ( wraphigh == 0 ) || fensavan.sca[0].logScale )
			return xpos;
		// A negative wraphigh encodes -(first slot + 1): that slot and all after it are moved,
		// while a positive one moves the slots before it. The direction depends on xaryFlag.
		// Example: period 100, rising x and wraphigh 3 add 100 to slots 0 to 2.
		if ( wraphigh < 0 ) {
			if ( i >= -(wraphigh+1) ) {
				if ( xaryFlag == 1 )
					xpos += fensavan.wrapxmax - fensavan.wrapxmin;
				else
					xpos -= fensavan.wrapxmax - fensavan.wrapxmin;
			}
		} else {
			if ( i < wraphigh ) {
				if ( xaryFlag == 1 )
					xpos -= fensavan.wrapxmax - fensavan.wrapxmin;
				else
					xpos += fensavan.wrapxmax - fensavan.wrapxmin;
			}
		}

		return xpos;
	}

	/* =========================================================================
	* Map Screen
	* ========================================================================= */
	protected internal void mapScreen( int index )
	{
		// Recomputes pixels and visibility for one slot, or for all slots when index is negative;
		// dismode 7 builds text lines for the chart's list box instead.
		double yVal, xpos ;
		int t1, t2, pos, i;
		double xpos_1 = 0, yVal_1 = 0 ;
		int last_flagx = 0, last_flag = 0 ;
		bool xleft, xright, yabove, ybelow ;
		int yAxisIndex = bindSecondaryY ? 2 : 1;
        
		string t = "";

		// A full remap resets polycounter, since every in-range slot is counted again below.
		if ( index < 0 ) {
			t1 = 0 ;
			t2 = npoints ;
			polycounter = 0 ;
		} 
		else {
			t1 = index;
			t2 = index + 1;
		}
	    string listBoxAppendMsg = "";

		// A full remap visits points in display order starting at wrapindex, so the step logic compares
		// each point with its on-screen predecessor.
		for ( i = t1, pos = ( index < 0 ? wrapindex : t1 ); i < t2; i++, pos++ ) {
			if ( pos >= npoints ) 
			    pos = 0;

			// Text lines show x and y to three decimals, optionally prefixed by curve and slot
			// numbers, with a note for disabled slots; string data shows the stored lines.
			if ( (dismode == 7 ) )	{
				if ( str != null ) {
					if ( pos >= str.Length )
						return;
					if ( fensavan.appendLineIndexInTextMode ) {
						t = "(" + thisIndex.ToString() + "," + pos.ToString() +  ")  " + str[pos];
					} else {
						t = str[pos];
					}
                }
                else {
					if ( fensavan.appendLineIndexInTextMode ) {
						t = "(" + thisIndex.ToString() + "," + pos.ToString() 
							+  ")  " + x[pos].ToString() + "    " + string.Format( "{0:0.###}", y[pos]); 
					} else {
						t = x[pos].ToString() + "    " + string.Format("{0:0.###}", y[pos]);
					}
                }

				if ( disable != null && pos < disable.Length &&  disable [ pos ] != 0 ) {
					t += " [disabled]";
				}
				
				listBoxAppendMsg += t + "\n";

			} else {
				yVal = (fensavan.sca[yAxisIndex].logScale ? 
					          Math.Log( FensavanConst.log_check(y[pos]) ) / Math.Log( 10 ) : y[pos] ) ;


				xpos = correctWrapPosition(pos);
				if ( fensavan.sca[yAxisIndex].logScale )
				{
					// On a log y axis, bounds strictly between 0 and 1 are replaced with the tick
					// bounds, and the chart's rescale flag is cleared.
					bool jump = false;
					if ( fensavan.sca[yAxisIndex].min > 0 &&  fensavan.sca[yAxisIndex].min < 1 ) 
						jump = true;
					if ( fensavan.sca[yAxisIndex].max > 0 &&  fensavan.sca[yAxisIndex].max < 1 )
                        jump = true;
					if ( jump )
					{
						fensavan.sca[yAxisIndex].min = fensavan.sca[yAxisIndex].tick_min;
						fensavan.sca[yAxisIndex].max = fensavan.sca[yAxisIndex].tick_max;
						fensavan.rescaleFlag = FensavanChart.ScaleMode.none;
					}        
				}

				ix[pos] = (int)(((xpos - fensavan.sca[0].min) / fensavan.sca[0].dispSize 
							* fensavan.aFrame.dxwidth) + fensavan.aFrame.xleft + 0.01);      
				iy[pos] = (int)(fensavan.aFrame.histRect.Height - (yVal - fensavan.sca[yAxisIndex].min) / 
							fensavan.sca[yAxisIndex].dispSize * fensavan.aFrame.histRect.Height);

				if ( iy[pos] <= -16777216 || iy[pos] >= 16777216 )
					iy[pos] = 16777216 ;
				
				xleft = (xpos < (double)fensavan.sca[0].min ? true : false );
				xright = (xpos > (double)fensavan.sca[0].max ? true : false );
				ybelow = (yVal < fensavan.sca[yAxisIndex].min ? true : false );
				yabove = (yVal > (double)fensavan.sca[yAxisIndex].max ? true : false );
	
				// ix is clamped to four plot widths on either side.
				if ( ix[pos] < -fensavan.aFrame.histRect.Width * 4 )
					ix[pos] = -fensavan.aFrame.histRect.Width * 4;
				else if ( ix[pos] > fensavan.aFrame.histRect.Width * 4 )
					ix[pos] = fensavan.aFrame.histRect.Width * 4;

				if ( dismode != 0 ) {
					if ( dismode == 1 ) {
						dispxOn[pos] = (xleft || xright ? 0 : 1);
						dispyOn[pos] = (ybelow || yabove ? 0 : 1);

						// The crossing rule compares each slot with its predecessor in display
						// order, so the first slot shown (wrapindex, or 0 when wrapindex equals
						// npoints) is skipped.
						if ( (wrapindex != npoints && pos != wrapindex ) 
							|| ( wrapindex == npoints && pos != 0 ) ) {
							if ( ( dispxOn[pos] == 0 && last_flagx == 0 && 
								( ( xleft && xpos_1 > (double)fensavan.sca[0].max ) || 
								( xpos_1 < (double)fensavan.sca[0].min && xright ) ) && last_flag != 0 )
								|| ( dispyOn[pos] == 0 && last_flag == 0 
								&& ( (ybelow && yVal_1 > (double)fensavan.sca[yAxisIndex].max) || 
								(yVal_1 < (double)fensavan.sca[yAxisIndex].min && yabove) ) 
								&& dispxOn[pos] != 0 ) ) {
								
								dispxOn[pos] = 1;
								dispyOn[pos] = 1;
							}
						}
						last_flagx = dispxOn[pos];
						last_flag =  dispyOn[pos];
						xpos_1 = xpos ;
						yVal_1 = yVal;
						dispOn[pos] = dispxOn[pos] * dispyOn[pos];
					} 
					else if ( isSymbolDisplay() ) 
						dispOn[pos] = ((xleft || xright || ybelow || yabove) ? 0 : 1) ;
					else 
						dispOn[pos] = (xleft || xright ?  0 : 1) ;
	
					if ( disable[pos] != 0 )
						dispOn[pos] = 0 ;
	
					/* adjust the symbols to fall in the visible space of the graph */
					if ( dismode == 2 || dismode == 4 ) {
						if ( iy[pos] < 0 ) 
							iy[pos] = -20 ;
						else if ( iy[pos] > fensavan.aFrame.histRect.Height )
							iy[pos] = fensavan.aFrame.histRect.Height + 20 ;
					}
				} else {
					dispOn[pos] = (disable[pos] != 0 ? 0 : 1) ;
					if ( dispOn[pos] != 0 ) {
						dispxOn[pos] = 0;
						dispyOn[pos] = 0 ;
						if ( xleft ) dispxOn[pos] |= 1 ;
						if ( xright ) dispxOn[pos] |= 2 ;
						if ( ybelow )	dispxOn[pos] |= 4 ;
						if ( yabove )	dispxOn[pos] |= 8 ;
						if ( dispxOn[pos] == 0  ) {
							// A full remap counts every in-range slot; a single-slot remap adjusts
							// the count only when the slot changes state.
							if ( dispyOn[pos] == 0 || index < 0 ) {
								dispyOn[pos] = 1;
								polycounter++ ;
							}
						}
						else 
							if ( index >= 0 && dispyOn[pos] != 0 ) {
								dispyOn[pos] = 0;
								polycounter-- ;
							}
					}
				}
	
				if ( (marker_ary_cpy != 0) && (markerFlag != 0) ) {
					loadMarker(pos);
				}
			}	// end of text

		}
		
		if ( (dismode == 7 ) )	{
			fensavan.addItemsToListBox( listBoxAppendMsg.Split(new char[]{'\n'}) ); 
		}
		
		if ( dismode == 0 ) 
			makePolyArray();
		
		if ( (marker_ary_cpy != 0) && (markerFlag != 0) ) 
			marker_ary_cpy = 0;
		
		// Pixel row of the bit display base, used as the bottom of mode 1 bars in drawhist.
		if ( saveBitDisplayMode > 0) {
			mapedBase = (int) (fensavan.aFrame.histRect.Height - (saveGanttBitDisplayBase - fensavan.sca[yAxisIndex].min) / 
												fensavan.sca[yAxisIndex].dispSize * fensavan.aFrame.histRect.Height);
		}
	}

	/* =========================================================================
	* Get point index given x position.
	*
	* Parameter
	*	x - under mouse pointer
	*
	* return
	*	point index
	* ========================================================================= */
	protected int getIndex( int x ) {
		// Finds the slot at a pixel column by walking display order from wrapindex. For rising x
		// it returns the last slot left of x, or wrapindex when x is left of every slot; for
		// falling x it returns the first slot at or left of x. Example: ix 10, 20, 30 with rising
		// x and column 25 returns slot 1.
		int i, index2, index3;
		int flag = 0, limit = 0;

		if ( ix == null ) return 0;
		if ( dismode == 7 ) return 0;
		
		for ( i = 0, index2 = wrapindex; i < npoints; i++, index2++ ) {
			if ( index2 >= npoints ) index2 = 0;
			if ( index2 == wrapindex ) {
				if ( xaryFlag == 1 ) {
					if ( x >= ix[index2] ) {
						flag = 1 ;
						break ;
					}
				}
				else {
					if ( x < ix[index2] ) {
						flag = 1 ;
						break;
					}
				}
				limit = penWidth;
			} else
				limit = ix[index2] ;
			if ( xaryFlag == 1) {
					if ( x < limit ) continue ;
					else
					break ;
			} else 
				if ( x < limit ) break ;
		}
		if ( flag == 1 ) index3 = index2 ;
		else if ( xaryFlag == 1 )
			index3 = index2 == npoints ? index2 - 1 : index2 ;
		else {
			if ( wrapindex != 0 && index2 == 0 )
				index2 = npoints ;
			index3 = (index2 == 0 ? 0 : index2 - 1) ;
		}
		
		return index3 ;
	}
		
	/* =========================================================================
	* Get histo location by mouse pointer
	* ========================================================================= */
	protected internal int getHistoIndex( double x, double y )
	{
		int index;
		
	    // Converts a data x to a pixel column, the same map mapScreen uses, and looks up the slot
	    // there.
	    double xp = (fensavan.sca[0].logScale ? Math.Log( FensavanConst.log_check(x) )/ Math.Log( 10 ) : x);
		index = (int)((xp - fensavan.sca[0].min) * fensavan.aFrame.dxwidth / fensavan.sca[0].dispSize
			+ fensavan.aFrame.xleft);
		
		return getIndex( index );
	}
	
	/* =========================================================================
	* Get histo information under mouse pointer
	*	point - mouse point
	*	userPoint - 0: x, 1: y, 2: z
	*
	* return
	*	histo index on success
	* ========================================================================= */
	protected internal int getMousePosition( Point point, double[] userPoint )
	{
		int yindex, zindex ;

		yindex = bindSecondaryY ? 2 : 1 ;
		zindex = yindex == 1 ? 2 : 1 ;

		// point is a copy, so moving it into plot-area coordinates does not affect the caller.
		point.X = (int)point.X - fensavan.aFrame.histRect.X;
		point.Y = (int)point.Y - fensavan.aFrame.histRect.Y;

		/* compute user point */
		userPoint[0] = fensavan.sca[0].dispSize * ( point.X - fensavan.aFrame.xleft)
				               / fensavan.aFrame.dxwidth + fensavan.sca[0].min ;
		// userPoint[0..2] receive the inverse map for x, the curve's y axis and the other y axis
		// (z); values on log axes are raised as powers of 10. Example: dispSize 10, min 0, dxwidth
		// 500 and xleft 40 map column 140 to x 2.
		userPoint[1] = fensavan.sca[yindex].dispSize * ( fensavan.aFrame.histRect.Height - point.Y ) 
			                   / fensavan.aFrame.histRect.Height + fensavan.sca[yindex].min ;
		userPoint[2] = fensavan.sca[zindex].dispSize * ( fensavan.aFrame.histRect.Height - point.Y) 
			                   / fensavan.aFrame.histRect.Height + fensavan.sca[zindex].min ;
		if ( fensavan.sca[0].logScale ) userPoint[0] = Math.Pow( 10 , userPoint[0] );
		if ( fensavan.sca[yindex].logScale ) userPoint[1] = Math.Pow( 10, userPoint[1] );
		if ( fensavan.sca[zindex].logScale ) userPoint[2] = Math.Pow( 10, userPoint[2] );
		
		/* get a point or line index */
		return getIndex( point.X );
	}
	
	/* =========================================================================
	* Get a max data
	*	arr - double type data array
	*
	* return
	*	maximum number in the input data array
	* ========================================================================= */
	protected internal double maxOf(double[] arr )
	{
		int i;
		double max = -1.7e+308;
		// Disabled slots are skipped; with none enabled, the -1.7e+308 start value is returned,
		// which getMaxWindow checks for.
		if ( disFlag == 0 ) {
			for ( i = 0; i < npoints; i++ ) {
				if ( arr[i] > max )  max = arr[i];
			}
		}
		else {
			for ( i = 0; i < npoints; i++ ) {
				if ( (disable[i] == 0) && arr[i] > max ) max = arr[i];
			}
		}
		return (max);
	}

	/* =========================================================================
	* Get a min data
	*	arr - double type data array
	*
	* return
	*	minimum number in the input data array
	* ========================================================================= */
	protected internal double minOf(double[] arr )
	{
		int i;
		double min = 1.7e+308;
		// Same as maxOf, starting from 1.7e+308.
		if ( disFlag == 0 ) {
			for ( i = 0; i < npoints; i++ ) {
				if ( arr[i] < min )  min = arr[i];
			}
		}
		else {
			for ( i = 0; i < npoints; i++ ) {
				if ( (disable[i] == 0) && arr[i] < min ) min = arr[i];
			}
		}
		return (min);
	}

	/* =========================================================================
	* Calculates max and min x coordinate values for this FensavanHisto
	* Max = largest possible value; min = smallest possible
    * The result is stored in the originxmin and originxmax instance variables
	* ========================================================================= */
	protected internal void getMaxWindow()
	{
		int noX = 0;		
		double dif, xmax = 0, xmin = 0;
				
		// a curve should hav at least 1 point
		if ( npoints < 2 ) {
			// A single point gets a range of ±1 around it.
			xmax = x[0] + 1; 
			xmin = x[0] - 1;
		} else {
			
		    xmax = maxOf( x );
			xmin = minOf( x );
			// When all slots are disabled and no range is stored yet, a placeholder 2 units wide
			// ending at dispSize/2 + 1 is used.
			if ( (Math.Abs( xmax +  1.7e+308 ) < FensavanConst.zero_check)
				 && ( Math.Abs(originxmin + 1.7e+308) < FensavanConst.zero_check )
				 && ( Math.Abs(originxmax - 1.7e+308) < FensavanConst.zero_check)
				 ) {
				
				noX = 1;
				xmax = (fensavan.sca[0].dispSize/2) + 1;
				xmin = xmax - 2;
			}

			// The range is padded by half the average spacing on each side. Example: 11 points
			// from 0 to 10 give dif 0.5 and a range of -0.5 to 10.5.
			dif = (xmax - xmin)/(2*(npoints-1));
			if ( dif < FensavanConst.zero_check ) dif = 1;

			xmax += dif;
			xmin -= dif;
		} 
		
		// A changed range is stored, and the chart's reference curve also publishes it as the wrap
		// range.
		if ( Math.Abs(xmax - originxmax) > FensavanConst.zero_check || 
			Math.Abs(xmin - originxmin) > FensavanConst.zero_check || noX != 0 ) {
			originxmax = xmax;
		    originxmin = xmin;
		    if (thisIndex == fensavan.m_histstart ) {
				fensavan.wrapxmin = originxmin;
				fensavan.wrapxmax = originxmax;
			}
		}

		if ( fensavan.sca[0].logScale ) setwrapindex() ;
	}

	/* ========================================================================= */
	/* =========================================================================
	* Ordering wrap index for wrap mode
	* ========================================================================= */
	protected internal void setwrapindex()
	{
		int i, flag;
		double xpos_1;
		
		// flag 1 means the x window sits left of the wrap range and flag 2 right of it, swapped
		// for falling x; 0 means no wrap, and both indices stay 0.
		if ( fensavan.sca[0].min < fensavan.wrapxmin && fensavan.sca[0].max < fensavan.wrapxmax) 
		    flag = (xaryFlag == 1 ? 2 : 1);
		else if ( fensavan.sca[0].max > fensavan.wrapxmax && fensavan.sca[0].min > fensavan.wrapxmin )
		    flag = (xaryFlag == 1 ? 1 : 2);
		else flag = 0 ;

		
		wrapindex = wraphigh = 0;
		
		// The scan finds the first slot of the lap drawn first, which becomes wrapindex (0 if
		// none). Flag 1 stores -(wrapindex + 1) in wraphigh, so correctWrapPosition moves that
		// slot and all after it. Flag 2 stores a positive bound just past the last slot lying a
		// period away (wraplow), so the slots before it are moved.
		if ( flag > 0 ) {
		    int wraplow = -1;
			for ( i = 0; i < npoints; i++ ) {
				xpos_1 = x[i];
				if ( flag == 1 ) {
					if ( xaryFlag == 1 ) {
						if ( xpos_1 > (fensavan.wrapxmin + (fensavan.sca[0].max-fensavan.wrapxmax)) 
							|| xpos_1 > fensavan.sca[0].min ) continue ;
						break;
					} 
					else {
						if ( xpos_1 < (fensavan.wrapxmax - (fensavan.wrapxmin-fensavan.sca[0].min)) 
							|| xpos_1 < fensavan.sca[0].max ) continue ;
						break;

					}
				}
				else {
					if ( xaryFlag == 1 ) {
                        if ( xpos_1 >= (fensavan.wrapxmax - (fensavan.wrapxmin - fensavan.sca[0].min))
							&& xpos_1 > fensavan.sca[0].max ) {
							wraplow = i ;
						}
						if ( xpos_1 <= fensavan.sca[0].max )  break ;
					} 
					else  {
						if ( xpos_1 <= (fensavan.wrapxmin + (fensavan.sca[0].max-fensavan.wrapxmax)) 
							&& xpos_1 < fensavan.sca[0].min ) {
							wraplow = i ;
						}
                        if ( xpos_1 >= fensavan.sca[0].min ) break;
					}
				}
			}
			wrapindex = (i == npoints ? 0 : i);
			if ( flag == 1 ) {
				if ( i != npoints ) wraphigh = -(wrapindex+1) ;
			} else {
                if ( wraplow != -1 ) {
				wraphigh = wraplow ;
				if ( wraplow < npoints - 1 && i != npoints ) 
                        wraphigh = (i == wraplow + 1) ? wraplow : wraplow+1;
				    wraphigh += 1;
				}
			}
		}
	}

	/* ========================================================================= */
	/* =========================================================================
	* Make Polygon Data
	* ========================================================================= */
	private void makePolyArray()
	{
		int i, j ;
		int index1 = 0, index2 = 0 ;

		// Without disabled slots or wrapping, one run covers the whole buffer.
		if ( (disFlag == 0) && (!fensavan.wrapAround || fensavan.sca[0].logScale) ) {
			dispindex[0] = 0 ;
			dispnumber[0] = npoints ;
			dispindex[1] = -1 ;
		} 
		else {
			index1 = 0 ;
			index2 = 0 ;
			dispindex[index2] = -1 ;
			// Walks display order from wrapindex, starting a run at each drawable slot after a gap
			// and closing it at each non-drawable one. With wrapping, a run also closes at the
			// last slot, so no run crosses the end of the array, and slots from wraphigh up to
			// wrapindex end the walk. Example: dispOn 1,1,0,1 with wrapindex 0 gives dispindex 0,
			// 3, -1 and dispnumber 2, 1.
			for ( i = 0, j = wrapindex; i < npoints && 					index2 < npoints; i++, j++ ) {
					if ( j >= npoints ) 
                        j = 0;
					if ( dispOn[j] !=  0 ) {
						if ( (wrapindex != 0) && (wraphigh > 0) && (j >= wraphigh )
							&& (j < wrapindex) ) 
								break ;
						else {
							if ( dispindex[index2] == -1 ) dispindex[index2] = j;
							index1++ ;
							if ( ( wrapindex != 0 ) && j == npoints-1 ) {
								dispnumber[index2] = index1;
								index1 = 0 ;
								dispindex[++index2] = -1 ;
							}
						}
					} else {
						if ( dispindex[index2] != -1 ) {
							dispnumber[index2] = index1 ;
							index1 = 0 ;
							dispindex[++index2] = -1 ;
						}
					}
			}
			if ( dispindex[index2] != -1 ) {
				dispnumber[index2] = index1 ;
				dispindex[++index2] = -1 ;
			}
		}
	}	

	/* =========================================================================
	* Draw Poly
	*	a - Graphics
	*	pen - Pen
	*	pstart - start  position
	*	pend - end position
	* ========================================================================= */
	private void drawPoly( Graphics a, Pen pen, int pstart, int pend )
	{
		// Draws slots pstart to pend-1 as one polyline. On a time axis, slots at or left of pixel
		// 0 are left out and the point array shrinks to those kept; fewer than two points draw no
		// line.
		Point[] xpoints = new Point[ pend - pstart ] ;
		int i, j, k ;

		i = 0;
		for ( j = 0, k = pstart; j < (pend - pstart) && k < pend ; j++ , k++ )  
		{
			if ( fensavan.sca[0].timeScale ) {
				if ( ix[ k ] <= 0 ) {
					j-- ;
					continue ;
				}
			}

			xpoints[ j ].X = ix[ k ] ;
			xpoints[ j ].Y = iy[ k ] ;
			i++ ;
		}

		if ( xpoints.Length > i )
			Array.Resize( ref xpoints, i ) ;
		
		if ( i > 1 ) 
			a.DrawLines( pen, xpoints );

		/* Check color filled mode */ 
		if ( plotFilled != 0 ) {
			// The fill closes the line down to the bottom of the clip area for negative
			// plotFilled, or up to row 0 for positive.
			Point[] zpoints = new Point[ xpoints.Length + 2 ] ;
			Array.Copy( xpoints, 0, zpoints, 1, xpoints.Length ) ;
			if ( plotFilled < 0 ) {
				zpoints[ 0 ].X = xpoints[ 0 ].X ;
				zpoints[ 0 ].Y = (int)a.VisibleClipBounds.Height;
				zpoints[ xpoints.Length + 1 ].X = xpoints[ xpoints.Length - 1 ].X;
				zpoints[ xpoints.Length + 1 ].Y = (int) a.VisibleClipBounds.Height;
			}
			else {
				zpoints[ 0 ].X = xpoints[ 0 ].X ;
				zpoints[ 0 ].Y = 0 ;
				zpoints[ xpoints.Length + 1 ].X = xpoints[ xpoints.Length - 1 ].X;
				zpoints[ xpoints.Length + 1 ].Y = 0 ;
			}
			GraphicsPath pathForColorFill = new GraphicsPath();
			pathForColorFill.AddPolygon( zpoints );
			pathForColorFill.CloseFigure();
			a.FillPath( penBrush, pathForColorFill );
		}

	}
	
	/* =========================================================================
	* Draw histogram
	*	a - Graphics
	*	p - Pen
	* ========================================================================= */
	internal delegate void drawhistDelegate( Graphics a, Pen p);


	internal void drawhist( Graphics a, Pen p ) {
		// Calls from another thread are queued on the list box's UI thread with the same Graphics
		// and pen.
		if ( fensavan.listTextBox.InvokeRequired ) {
			fensavan.listTextBox.BeginInvoke( new drawhistDelegate(  drawhist ), new object[]{ a, p} );
			return;
		}
		    
	    if ( !fensavan.Visible )
	        return;
	        
		// Nothing is drawn while displayON is 0.
		if ( displayON == 0 ) 
			return ;


		int i, j ;
		int index, index1, index2, index3, start, xposf ;
		Color c = penColor ;
		Color temp ;
		bool isCurveChanged;
		// locPen and c track the current colour while tag and error colours change from point to
		// point.
		Pen locPen = stroke ;
		System.Drawing.SolidBrush penFillBrush = new System.Drawing.SolidBrush( c );

		// Text mode shows the list box filled by mapScreen instead of drawing.
		if ( dismode == 7 ) {
			fensavan.listTextBox.Visible = true;
			return ;
		}

		isDrawing = true;
		fensavan.listTextBox.Visible = false;




		/* Switch according to each histogram's display mode */
		switch ( dismode ) {
			// Mode 0: each run from makePolyArray is split wherever two neighbours share an
			// out-of-range side (their dispxOn bits overlap), since that segment lies wholly
			// outside the plot. The parts in between go to drawPoly, and a filled plot is never
			// split. disDots 2 adds a cross at each in-range point; other nonzero values add a
			// filled square.
			case 0:
				/* LINE_HISTO */
				bool found = true;
				for ( index2 = 0; index2 < npoints; index2++ ) {
					if ( (index1 = dispindex[ index2 ])== -1 ) break ;
					start = index1;
					for ( index = 1; index < dispnumber[index2]; index++ ) {
						if ( ( dispxOn[index1 + index] & dispxOn[index1+index-1])!= 0
							&& plotFilled == 0) {
							if ( start != -1 ) { 
								if (index1+index-1 > start) {
									drawPoly(a, p,start, index1+index);
									found = false;
									if ( disDots != 0 ) {
										for ( i = start; i < index1+index-1; i++ ) {
											if ( dispyOn[ i ] != 0 )   {
												if ( disDots == 2 ) {
													a.DrawLine( p, (int) (ix[i]-xextent), 
														(int)(iy[i]-yextent), (int)(ix[i]+xextent),
														(int)(iy[i]+yextent) ) 
														;
													a.DrawLine( p, (int) (ix[i]-xextent), (int)(iy[i]+yextent),
														(int)(ix[i]+xextent), (int)(iy[i]-yextent) )
														;
												} else if ( disDots != 0 )
												a.FillRectangle( penBrush, (int)(ix[i]-xextent),
														(int)(iy[i]-yextent), 
														(int)(xextent*2), (int)(yextent*2) );
											}
										}
                                        if ( dispyOn[i+1] != 0 ) {
                                           if ( disDots == 2 ) {
                                              a.DrawLine( p, (int) (ix[i+1]-xextent), 
												(int) (iy[i+1]-yextent), 
												(int) (ix[i+1]+xextent),
												(int) (iy[i+1]+yextent) )
												;
                                               a.DrawLine( p, (int) (ix[i+1]-xextent), (int) (iy[i+1]+yextent),
												(int) (ix[i+1]+xextent),(int) (iy[i+1]-yextent) )
												;
                                           } else if ( disDots != 0 )
												a.FillRectangle(  penBrush, (int)(ix[i+1]-xextent),
														(int)(iy[i+1]-yextent), 
														(int)(xextent*2), (int)(yextent*2) );
										}
                                    }
								}
								start = -1;
							}
						} else if ( start == -1 )
							start = index1 + index -1;
					}
					if ( start !=  -1 ) {
						if ( (index1+index-1) > start) {
							drawPoly( a, p, start, index1+index );
							found = false;
							if ( disDots != 0 ) {
								for ( i = start; i < index1+index-1; i++ ) {
									if ( dispyOn[ i ] != 0 )   {
										if ( disDots == 2 ) {
											a.DrawLine( p, (int) (ix[i]-xextent), 
												(int)(iy[i]-yextent), (int)(ix[i]+xextent),
												(int)(iy[i]+yextent) ) 
												;
											a.DrawLine( p, (int) (ix[i]-xextent), (int)(iy[i]+yextent),
												(int)(ix[i]+xextent), (int)(iy[i]-yextent) )
												;
										} else if ( disDots != 0 )
												a.FillRectangle( penBrush, (int)(ix[i]-xextent),
														(int)(iy[i]-yextent), 
														(int)(xextent*2), (int)(yextent*2) );

									}
								}
                                if ( dispyOn[i] != 0 ) {
									if ( disDots == 2 ) {
										 a.DrawLine( p, (int) (ix[i]-xextent), 
												(int) (iy[i]-yextent), 
												(int) (ix[i]+xextent),
												(int) (iy[i]+yextent) )
												;
											 a.DrawLine( p, (int) (ix[i]-xextent), (int) (iy[i]+yextent),
												(int) (ix[i]+xextent),(int) (iy[i]-yextent) )
												;
									
									}  else if ( disDots != 0 )
										 a.FillRectangle( penBrush,
												(int)(ix[i]-xextent),
												(int)(iy[i]-yextent), 
												(int)(xextent*2), (int)(yextent*2) );
								}
                            }
						}
					}
				}
				
				/* 'wrapAround' can not be used with 'log'; drawing is not
					guaranteed to be correct in that combination */
				if ( fensavan.wrapAround && wrapindex != 0 && !fensavan.sca[0].logScale) {
					/* connect first and last data points */
					index1 = npoints - 1 ; 
					// The line from slot 0 to the last slot joins the two laps. It is drawn when
					// both slots are visible, not on the same outside side, and their pixels are
					// in drawing order.
					if ( dispOn[0] != 0 && 
					    dispOn[index1] != 0 && 
						( dispxOn[0] & dispxOn[index1]) == 0 ) {
						if ( xaryFlag == 1 ) {
							if ( ix[ 0 ] <= ix[ index1 ] )
							{
								a.DrawLine( p, ix[ 0 ], iy[ 0 ], ix[ index1 ], iy[ index1 ] );
							}
						}
						else if ( ix[ 0 ] >= ix[ index1 ] ) {
							a.DrawLine( p , ix[ 0 ], iy[ 0 ], ix[ index1 ], iy[ index1 ] );
						}
				   }
				}

				// If no run produced a polyline, slots 0 to the total run length minus 1 are drawn
				// as one line.
				if ( found == true ) {
					int total = 0;
		   			for ( index2 = 0; index2 < npoints; index2++ ) {
						if ( (index1 = dispindex[index2]) == -1 ) break ;
						total += dispnumber[ index2 ] ;
					}
					drawPoly( a, p, 0, total );
				}
				break;
			// Mode 1 draws steps between neighbours in display order and skips pairs with a
			// disabled slot. disBarHisto puts the riser halfway between the points. Bit display
			// mode 2 draws plain steps, and mode 1 fills a bar down to mapedBase when the value is
			// above the base. Fills run to the bottom or top as plotFilled says.
			case 1:
				/* HISTO LINE BAR GRAPH  STAIRS */
				index2 = wrapindex;
				    
				for (i = 0; i < npoints -1; index2++, i++ ) {
					if ( index2 >= npoints ) {
						index2 = 0 ;
					}
					index3 = index2 + 1;
					if ( index3 >= npoints ) 
						index3 = 0;
					if ( disable[index3] == 0 && disable[index2] == 0 ) {
						if ( disBarHisto != 0 ) {
							xposf = ix[index2] + ((int)(ix[index3] - ix[index2])/2);
							if ( plotFilled == 0) {
								a.DrawLine( p, ix[ index2 ], iy[ index2 ], xposf, iy[ index2 ] );
								a.DrawLine( p, xposf, iy[index2], xposf, iy[index3] );
								a.DrawLine( p, xposf, iy[ index3 ], ix[index3], iy[index3]);
							}
							else {
								if ( plotFilled < 0 ) { 
									a.FillRectangle( penBrush, ix[index2], iy[index2],
										(int)xposf - ix[index2], 
										(int)fensavan.aFrame.histRect.Height-iy[index2] );
									a.FillRectangle( penBrush, xposf, iy[index3],
										(int) ix[index3]-xposf,
										(int) fensavan.aFrame.histRect.Height-iy[index3] );
								}
								else {
									a.FillRectangle( penBrush, ix[index2], 0, 
										(int)xposf - ix[index2], (int)iy[index2] );
									a.FillRectangle( penBrush, xposf, 0, 
										(int)ix[index3]-xposf, (int)iy[index3] );
								}
							}
						} 
						else if ( saveBitDisplayMode == 2) {
							a.DrawLine( p, ix[index2], iy[index2], ix[index3], iy[index2]);
							a.DrawLine( p, ix[index3], iy[index2], ix[index3], iy[index3]);
						}
						else if ( saveBitDisplayMode == 1 ) {
							if ( y[index2] > saveGanttBitDisplayBase + 0.001 ) 
								a.FillRectangle(  penBrush, ix[index2], iy[index2], 
												ix[index3]-ix[index2], mapedBase-iy[index2] );
						}
						else {
							if ( plotFilled == 0 ) {
								a.DrawLine( p, ix[index2], iy[index2], ix[index3], iy[index2]);
								a.DrawLine( p, ix[index3], iy[index2], ix[index3], iy[index3]);
							}
							else {
								if ( plotFilled < 0 )
									a.FillRectangle(  penBrush, ix[index2], iy[index2],
												ix[index3]-ix[index2],
												(int) fensavan.aFrame.histRect.Height-iy[index2] );
								else
									a.FillRectangle( penBrush, ix[index2], 0,
										ix[index3]-ix[index2], iy[index2] );
							}
						}
						// The first pair also dots its left point; after that only the right point
						// is dotted, so each slot gets one dot.
						if ( disDots != 0 ) {
							if ( i == 0 && disable[index2] == 0 )
								a.FillRectangle( penBrush, ix[index2]-xextent, iy[index2]-yextent,
									xextent*2, yextent*2 );
							a.FillRectangle( penBrush, ix[index3]-xextent, iy[index3]-yextent,
									xextent*2, yextent*2 );
						}
					}
				}
				break;
			
				
			case 2:
			case 4:
				
		    	// Modes 2 and 4 draw a bar from the chart's zero row to each point. Per-point
		    	// colours are looked up only when the error window or tagging is active. A pen is
		    	// made only for a colour that differs from both the pen colour and the cached
		    	// tmpColor, and tag colours use the tag width.
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
                    
					for ( index = 0; index < npoints; index++ ) {
						if ( dispOn[index] != 0 ) {
							if ( isCurveChanged ) {
								temp = selTagErrPen ( a, index, c );
								if ( temp != c ) {
									if ( temp != penColor && temp != tmpColor  ) {
										if ( tagHist != 0 && fensavan.m_tagging &&  temp != penColor)
											j = tagWidth ;
										else
											j = penWidth;
										tmpPen = FensavanConst.createStroke( temp, j, penStyle );
										tmpColor = temp ;
									} 
									c = temp ;
									locPen = ( ( c == penColor ) ? stroke : tmpPen ) ;
									penFillBrush = new SolidBrush( c ) ;
								}
							}
							// A zero-height bar is drawn only for pens wider than 2, as a
							// one-pixel stub at the zero row.
							if ( iy[index] != fensavan.yzero || fensavan.drawWidth > 2 ) {
								if ( iy[index] == fensavan.yzero) 
									a.DrawLine( locPen, 
										ix[index], (int)fensavan.yzero, ix[index], (int)fensavan.yzero+1) ;
								else
									a.DrawLine( locPen, ix[index], (int) fensavan.yzero, ix[index], iy[index]) ;
								if ( disDots != 0 ) 
									a.FillRectangle( penFillBrush, ix[index] - xextent, iy[index] - yextent,
										xextent*2, yextent*2 );
							}
						}
					}
				break;
			
			// Mode 3 fills a square of side 2 * extent + 1 centred on each visible point.
			case 3:
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
					for ( index = 0; index < npoints; index++ ) {
						if ( dispOn[index] != 0 ) {
							if ( isCurveChanged ) {
								temp = selTagErrPen( a, index, c );
								if ( temp != c ) {
									if ( temp != penColor && temp != tmpColor ) {
										tmpPen = FensavanConst.createStroke( temp, penWidth, penStyle );
										tmpColor = temp;
									}
									c = temp;
									locPen = ( ( c == penColor ) ? stroke : tmpPen );
									penFillBrush = new SolidBrush( c );
								}
							}
							a.FillRectangle( penFillBrush, ix[index]-xextent, 
								iy[index]-yextent, xextent*2+1, yextent*2+1	);
						}
					}
				break;

            // Mode 15 draws the annotation icon at the top of the plot, in each point's column,
            // for every slot whether visible or not.
            case 15:
                for ( index = 0; index < npoints; index++ )	{
					a.FillRectangle( FensavanHisto.ANNOTATION_BRUSH, ix[ index] - 4,
								1, FensavanConst.AnnotationSize, FensavanConst.AnnotationSize);
					a.DrawString( ANNOTATION_TEXT, FensavanHisto.ANNOTATION_FONT, penBrush, 
						ix[ index ] - 2, -1 );
				}
				break;
			case 16:
		    	// Mode 16 writes an X at each point's column on the bottom edge of the rounded
		    	// plot rectangle, for every slot.
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
					int halfTextWidth = (int)a.MeasureString("X", ANNOTATION_FONT).Width/2;
					for ( index = 0; index < npoints; index++ )	{
						if ( isCurveChanged ) {
						    temp = selTagErrPen( a, index, c );
							if ( temp != c ) {
								c = temp ; 
							}
						}
						a.DrawString( "X", FensavanHisto.ANNOTATION_FONT,
							penBrush, ix[ index ] - halfTextWidth, fensavan.histRoundRect.Height ) ;
					}
				break;
			// Mode 5 draws squares, filled when colorfilled is set and outlined otherwise.
			case 5:
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
					for ( index = 0; index < npoints; index++ ) {
						if ( dispOn[index] != 0 ) {
							if ( isCurveChanged ) {
								temp = selTagErrPen( a, index, c );
								if ( temp  != c ) {
									if ( temp != penColor && temp != tmpColor ) {
										tmpPen = FensavanConst.createStroke( temp, penWidth, penStyle );
										tmpColor = temp;
									} 
									c = temp ;
									locPen = ( ( c == penColor ) ? stroke : tmpPen );
									penFillBrush = new SolidBrush( c );
								}
							}
							if ( colorfilled )
								a.FillRectangle( penFillBrush, ix[ index ] - xextent, iy[ index ] - yextent,
									xextent*2, yextent*2);
							else
								a.DrawRectangle( locPen, ix[ index ] - xextent, iy[ index ] - yextent,
									xextent*2, yextent*2);
						}

				}	
				break;
			// Mode 6 draws circles whose radius is the smaller of the two extents.
			case 6:
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
					for ( index = 0; index < npoints; index++ ) {
						if ( dispOn[index] != 0 )  {
							if ( isCurveChanged ) {
								temp = selTagErrPen( a, index, c );
								if ( temp != c ) {
									if ( temp != penColor && temp != tmpColor ) {
										tmpPen = FensavanConst.createStroke( temp, penWidth, penStyle );
										tmpColor = temp;
									} 
									c = temp;
									locPen = ( (c == penColor ) ? stroke : tmpPen );
									penFillBrush = new SolidBrush( c );
								}
							}
							i = Math.Min( xextent, yextent );
							a.DrawEllipse( locPen, ix[index] - i, iy[index] - i, i*2, i*2 );
						}
					}
				break;	
            // Mode 19 centres plotSymbol on each visible point.
            case 19:
		    	if ( ( !errWindowEnable ) && ( tagHist == 0 || !fensavan.m_tagging ) )
		            isCurveChanged = false;
                else 
                    isCurveChanged = true;
                SizeF textSizeF = a.MeasureString( plotSymbol, SYMBOL_FONT );
                float xoffset = textSizeF.Width/2;
                float yoffset = textSizeF.Height/2;
				for ( index = 0; index < npoints; index++ )	{
					if ( dispOn[ index ] != 0 ) {
				        if ( isCurveChanged ) {
                            Color newColor = selTagErrPen( a, index, c ); 
							if ( newColor != c ) {
								if ( newColor != penColor && newColor != tmpColor ) {
									tmpPen = FensavanConst.createStroke( newColor, penWidth, penStyle );
									tmpColor = newColor;
								}
								c = newColor;
								locPen = ( ( c == penColor ) ? stroke : tmpPen  );
								penFillBrush = new SolidBrush( c ) ;
							}
						}
						a.DrawString( plotSymbol, SYMBOL_FONT,
							penFillBrush, ix[ index ] - xoffset, iy[ index ] - yoffset );
					}
				}
				break;	
			// Any other mode shows the list box instead.
			default:
				fensavan.listTextBox.Visible = true ;
				break ;
		}
		/* end of switch */
		
		if ( edgeMode != 0 )
			drawLeadingEdgeMarker( a );
		drawMarker( a );
		isDrawing = false;
	}

	/* =========================================================================
	* Drawes Leading Edge
	* ========================================================================= */
	private void drawLeadingEdgeMarker( Graphics a )
	{
		int i ;
		int yAxisIndex = bindSecondaryY ? 2 : 1;

		/* horizontal or both */
		if ( (edgeMode & 1) != 0 ) {
			// The half-length of the horizontal bar is a fraction of the plot width. With a
			// negative extent the fraction is 1; otherwise it is the extent over the axis span
			// (dispSize on a time axis, tick span otherwise), halved. Example: extent 10, span 100
			// and dxwidth 500 give fraction 0.05, a bar 25 pixels each side of the point, and
			// edgePixel 50.
			if ( edgePercentX < 0 ) {
				if ( edgeExtentX < 0 )
					edgePercentX = 1.0 ;
				else {
					edgePercentX = ((fensavan.sca[0].logScale ? 
						Math.Log( edgeExtentX ) / Math.Log( 10 ) : 
						edgeExtentX ) / 
						 (fensavan.sca[0].timeScale ? fensavan.sca[0].dispSize 
							   : 
						(fensavan.sca[0].tick_max - fensavan.sca[0].tick_min))) / 2 ;
				}
				// edgePixel is the full bar width and is never less than the edge pen width;
				// updateScreen uses it to widen its repaint strip.
				edgePixel = (int) (fensavan.aFrame.dxwidth * edgePercentX * 2);
				// make a minimum edge width
				if ( edgePixel < edgeWidth )
					edgePixel = edgeWidth;
			}
			i = (int)(fensavan.aFrame.dxwidth * edgePercentX);
			if ( i < 1 ) i = 1;

			a.DrawLine( edgeStroke, ix[edgeIndex]-i, iy[edgeIndex], ix[edgeIndex]+i, iy[edgeIndex]) ;
		}

		/* vertical or both */
		if ( (edgeMode & 2) != 0 ) {
			// The vertical bar is worked out the same way from the y extent and the plot height,
			// with no minimum length.
			if ( edgePercentY < 0 ) {
				if ( edgeExtentY < 0 )
					edgePercentY = 1.0 ;
				else
					edgePercentY = ((fensavan.sca[yAxisIndex].logScale ? 
						Math.Log( edgeExtentY ) / Math.Log( 10 ) : 
						edgeExtentY ) / 
						(fensavan.sca[yAxisIndex].dispSize )) / 2 ;
			}
			i = (int)(fensavan.aFrame.histRect.Height * edgePercentY);

			a.DrawLine( edgeStroke, ix[edgeIndex],iy[edgeIndex]-i, ix[edgeIndex],iy[edgeIndex]+i ) ;
		}		
	}

	/* =========================================================================
	* Draws Marker
	* ========================================================================= */
	private void drawMarker( Graphics a )
	{
		int i, j, k;
		int xextent ;	
		int yAxisIndex = bindSecondaryY ? 2 : 1;

		// No markers are drawn unless the chart enables them and this curve has marker data.
		if ( fensavan.m_marker == 0 || markerFlag == 0  ) return ;
				
		if ( fensavan.m_markerMode == 0 )
		{
			// Marker mode 0 uses the chart's shared marker pen, rebuilt when this curve's pen
			// width differs from the width it was made for.
			if ( fensavan.saveMarkerWidth != penWidth) {
				fensavan.markerStroke = FensavanConst.createStroke( fensavan.m_markerColor, penWidth, 0 );
				fensavan.saveMarkerWidth = penWidth ;
			}
		}
			
		for ( i = 0; i < npoints; i++ ) {
			if ( dispOn[i] != 0 ) {
				// m_marker 2 draws at the held marker row imy, and any other value at the current
				// row iy; this local xextent holds a row, not the symbol size.
				xextent = fensavan.m_marker == 2 ? imy[i] : iy[i] ;
				j = ix[i] ;
				if ( fensavan.m_markerMode == 0 ) {
					// Mode 0 draws a short horizontal tick of ±m_markerWidth pixels, and only when
					// the row lies inside the plot.
					if ( xextent > 0 && xextent < fensavan.aFrame.histRect.Height )
						a.DrawLine( fensavan.markerStroke, (int)(j-fensavan.m_markerWidth), xextent, 
							(int)(j+fensavan.m_markerWidth), xextent) ;
				} 
				else {
					// Other modes draw bars sized like the leading edge, but the horizontal bar
					// uses the full plot width as its base.
					if ( ( markerMode & 1 ) != 0 ) {
						if ( markerPercentX < 0 ) {
							if ( markerExtentX < 0 )
								markerPercentX = 1.0;
							else
								markerPercentX =  
									  ((fensavan.sca[0].logScale ? 
									    Math.Log( markerExtentX ) / Math.Log( 10 ) : 
										 markerExtentX ) / 
										(fensavan.sca[0].timeScale ? fensavan.sca[0].dispSize 
									   	: 
								         (fensavan.sca[0].tick_max - fensavan.sca[0].tick_min))) / 2 ;
						}
						k = (int)(fensavan.aFrame.histRect.Width * markerPercentX) ;
						if ( k < 1 ) k = 1;
						a.DrawLine( mStroke, j-k, xextent, j+k, xextent );
					}
					if ( ( markerMode & 2 ) != 0 ) {
						if ( markerPercentY < 0 ) {
							if ( markerExtentY < 0 ) 
								markerPercentY = 1.0 ;
							else
								markerPercentY = ((fensavan.sca[yAxisIndex].logScale ? 
									Math.Log( markerExtentY ) / Math.Log( 10 ) : 
									markerExtentY) / 
									fensavan.sca[yAxisIndex].dispSize / 2) ;
						}
						k = (int)(fensavan.aFrame.histRect.Height * markerPercentY);
						a.DrawLine( mStroke, j, xextent-k, j, xextent+k ) ;
					}
				}

			}
		}
	}

	/* =========================================================================
	* Returns array containing values to be used as xpixel coordinates
	* for annotation text display. XPixel coords are stored by internally
	* in the ix[] array; this helper function is used to get at that array.
	* The array is returned only for annotation curves, otherwise null.
    /* =========================================================================*/
	public int[] getAnnotationPoints()
	{
	    // Returns the live ix array, not a copy, so changes made by the caller reach the drawing.
	    return ( dismode == 15 ? ix : null );
	}

	/* =========================================================================
	* Returns array containing values to be used as xpixel coordinates
	* for status text display. XPixel coords are stored by internally
	* in the ix[] array; this helper function is used to get at that array.
	* The array is returned only for status curves, otherwise null.
    /* =========================================================================*/

	public int[] getStatusPoints()
	{
	    // Same as getAnnotationPoints, for display mode 16.
	    return ( dismode == 16 ? ix : null );
	}

    
	/* =========================================================================
	* Calculate data statistics
	* ========================================================================= */

    /* =========================================================================
	* Returns max x or y datapoint for this FensavanHisto
	*
	* @see FensavanHisto#getYDataMin
    * @see FensavanHisto#getYDataMean
    * @see FensavanHisto#getYDataRms
    * @see FensavanHisto#getYDataStdDev
    /* =========================================================================*/
	public double getPlotDataMax( bool yFlag ) {
		int i ;
		double max;
		
		// Scans every slot, including disabled and padding slots, unlike maxOf.
		max = yFlag ? y[0] : x[0] ;
		if ( yFlag ) {
			for ( i = 0; i < npoints; i++ ) {
				if ( y[i] > max ) max = y[i] ;
			}
		} 
		else {
			for ( i = 0; i < npoints; i++ ) {
				if ( x[i] > max ) max = x[i] ;
			}

		}
		return max;
	}
	
	/* =========================================================================
	 * Returns min x or y datapoint for this FensavanHisto
	 *
	 * @see FensavanHisto#getYDataMax
     * @see FensavanHisto#getYDataMean
     * @see FensavanHisto#getYDataRms
    /* =========================================================================*/ 
	public double getYDataMin( bool yFlag ) {
		int i ;
		double min;

		// Also covers disabled and padding slots.
		min = yFlag ? y[0] : x[0] ;
		if ( yFlag ) {
			for ( i = 0; i < npoints; i++ ) {
				if ( y[i] < min ) min = y[i] ;
			}
		}
		else {
			for ( i = 0; i < npoints; i++ ) {
				if ( x[i] < min ) min = x[i] ;
			}
		}
		return  min ;
	}

    /* =========================================================================
	* Helper function for getYDataMean
	*
	* @see FensavanHisto#getYDataMean
    /* =========================================================================*/ 
	private double getYDataSum( bool yFlag )
	{ 
		int i;
		double sum = 0;
		
		// Plain sum over all npoints slots.
		if ( yFlag ) {
			for ( i = 0; i < npoints; i++ ) {
				sum += y[i];
			}
		}
		else {
			for ( i = 0; i < npoints; i++ ) {
				sum += x[i];
			}
		}
		return sum;
	}

	/* =========================================================================
	/* Returns mean y datapoint for this FensavanHisto.
     * If this.fensavan includes the weightStatistics 
     * returns the weighted average 
     *
	 * @see FensavanHisto#getYDataMin
     * @see FensavanHisto#getYDataMax
     * @see FensavanHisto#getYDataRms
    /* =========================================================================*/ 
	public double getYDataMean( bool yFlag ) {
		double mean = 0;
		// For yFlag false the result is the y-weighted mean of x, sum(x*y) / sum(y), treating y as
		// counts.
		double sum = getYDataSum( !yFlag );
		int i;

		// For yFlag, each y except the last is weighted by the following x step when
		// weightStatistics is set, and the last y counts once. The divisor is npoints, or the x
		// span + 1 when weighted. Example: x 0, 2, 3 and y 1, 2, 3 give (1*2 + 2*1 + 3) / 4 = 1.75
		// weighted and (1 + 2 + 3) / 3 = 2 unweighted.
		if ( yFlag ) {
			mean = y[npoints - 1];
			for ( i = 1; i < npoints; ++i ) {
				sum = y[i - 1];
				if ( fensavan.weightStatistics )
					sum *= x[i] - x[i - 1];
				mean += sum;
			}
			sum = fensavan.weightStatistics ? x[ npoints - 1] - x[0] + 1 : npoints ;
			return mean / sum ;
		}
		else {
			for ( i = 0; i < npoints; ++i ) {
				mean += x[i] * y[i];
			}
			return mean / sum ;
		}
	}

	/* =========================================================================
	/* Returns root-mean-square (rms) y datapoint for this FensavanHisto.
     * If this.fensavan includes the weightStatistics 
     * returns the weighted rms 
     *
	 * @see FensavanHisto#getYDataMin
     * @see FensavanHisto#getYDataMax
     * @see FensavanHisto#getYDataMean
    /* =========================================================================*/ 
	public double getYDataRms( bool yFlag ) {
		double rms = 0;
		double sum = getYDataSum( !yFlag );
		int i;

		// Applies the same weighting as getYDataMean to y squared, then takes the square root; for
		// yFlag false the result is sqrt(sum(y*x^2) / sum(y)).
		if ( yFlag ) {
			rms = y[npoints - 1] * y[npoints - 1];
			for ( i = 1; i < npoints; ++i ) {
				sum = y[i - 1] * y[i - 1];
				if ( fensavan.weightStatistics )
					sum *= x[i] - x[i - 1];
				rms += sum;
			}
			sum = fensavan.weightStatistics ? x[ npoints - 1] - x[0] + 1 : npoints ;
			return Math.Sqrt(rms / sum ) ;
		}
		else {
			for ( i = 0; i < npoints; ++i ) {
				rms += y[i] * x[i] * x[i];
			}
			return Math.Sqrt( rms / sum ) ;
		}
	}

	/* =========================================================================
	/* Returns 'Standard deviation' y datapoint for this FensavanHisto
     * returns the weighted standard deviation
     *
	 * @see FensavanHisto#getYDataMin
     * @see FensavanHisto#getYDataMax
     * @see FensavanHisto#getYDataMean
     * @see FensavanHisto#etYDataRms
    /* =========================================================================*/ 
	public double getYDataStdDiv( bool yFlag ) {
		double stdDev = 0;
		double sum = getYDataSum ( !yFlag );
		double mean = getYDataMean( yFlag );
		int i;

		// For yFlag the deviation is sqrt(rms^2 - mean^2) with the same weighting. Otherwise it is
		// the y-weighted spread of x around the weighted mean. Example: x 1, 2, 3 with y 1, 1, 1
		// give mean 2 and sqrt(2/3), about 0.816.
		if ( yFlag ) {
			stdDev = getYDataRms( yFlag );
			mean = getYDataMean( yFlag );
			return Math.Sqrt( stdDev*stdDev - mean*mean );
		}
		else {
			for ( i = 0; i < npoints; ++i ) {
				stdDev += y[i] * ( x[i] - mean ) * ( x[i] - mean ) ;
			}
			return Math.Sqrt( stdDev/sum);
		}
	}

    /* =========================================================================
	* Returns color used to display this FensavanHisto
	*
	* @return color used to draw it.
     * @see FensavanChart#getSamColorCurveIfOnly
    /* =========================================================================*/ 
	public Color getCurveColor() 
	{
		// A hidden curve reports gray.
		if ( isHidden ) return Color.Gray ;
		
		return penColor ; 
	}

    /* =========================================================================
    * Get's the pen color of this FensavanHisto
    * =========================================================================*/
   public Color getPenColor() {
        return penColor;
    }
    
    /* =========================================================================
    * Update the pen color of a FensavanHisto instance. 
    * Updates are recorded with a call to FensavanHisto.applyStrokeChange
    * @see FensavanHisto#applyStrokeChange
    *
    * @param color the new color to assign to the FensavanHisto instance
    /* =========================================================================*/
    public void setPenColor( Color c ) {
        // Only the brush is rebuilt; the line pen keeps its old colour until applyStrokeChange.
        penColor = c;
		foreBrush = penBrush = new SolidBrush( penColor );
    }
    
    /* =========================================================================
    * Gets pen line width of this FensavanHisto instance
    /* =========================================================================*/
    public int getCurveWidth() {
        return penWidth;
    }

    /* =========================================================================
    * Sets pen line width of this FensavanHisto instance. Updates are recorded with
    * a call to FensavanHisto.applyStrokeChange. 
    * @see FensavanHisto#applyStrokeChange
    * 
    * @param w new width value (in pixels)
    /* =========================================================================*/
    public void setCurveWidth( int w ) {
        // No pen is rebuilt and halfWidth is not updated here.
        penWidth = w;
    }
    
    /* =========================================================================
    * Records a change to the FensavanHisto's Pen or stroke. Changes to the pen color
    * and pen width use this method. Performing changes to these fields without 
    * calling this method afterwards will not be saved.
    * Only plotting curves (not fit curves derived from them) use this method.
    /* =========================================================================*/
    public void applyStrokeChange() {
		// Rebuilds the pen from the current colour, width and style, and makes it the foreground
		// pen as well.
		foreStroke = stroke = FensavanConst.createStroke( penColor, penWidth, penStyle );
    }
	 
	/* ========================================================================
    * Sets the FFT (curve fit) setting of this FensavanHisto
    * @param fft - see FensavanConst for a list of valid values and meanings.
	* ========================================================================== */
	public void setFFT( int fft ) {
		// Setting the current code again does nothing. Any other code is passed at once to the
		// transform helper with the current y, creating the helper if needed; fit codes are not
		// sent through drawChanges here.
		if ( fitType == fft ) return ;
		fitType = fft;
		if ( acopfft == null ) acopfft = new FensavanFFT();
		acopfft.fFT(npoints, y, y, 
			new double[] { 0 , 0.5, 12 } , fitType );
    }
	
	/* =========================================================================
	* Helper function that supports the FensavanChart method "isDisplayModeValid()"
	*
	* @see FensavanChart#isDisplayModeValid
    /* =========================================================================*/
	public int GetDisplayMode()
	{
	    return dismode;
	}


	/* =========================================================================
	* Sets the display mode
	* @param - dmode selected display mode
	* @see FensavanChart#isDisplayModeValid
    /* =========================================================================*/
	public void SetDisplayMode(int dmode)
	{
	    // Only the field changes; pixels and visibility flags keep the old mode's values until the
	    // next mapping.
	    dismode = dmode;
	}
	
		/* =========================================================================
	*  static globals 
	* ========================================================================= */
	private static System.Drawing.FontFamily histFont = new System.Drawing.FontFamily("Times New Roman") ;
	/// <summary>
	/// The fonts and the annotation brush are static and shared by all curves.
	/// </summary>
	private static System.Drawing.Font SYMBOL_FONT = new System.Drawing.Font( 
                                                                    histFont, 
                                                                    FensavanConst.AnnotationSize-4, 
                                                                    FontStyle.Bold);
	private static System.Drawing.Font ANNOTATION_FONT = new System.Drawing.Font( 
                                                                    histFont, 
                                                                    FensavanConst.AnnotationSize-2, 
                                                                    FontStyle.Bold | FontStyle.Italic);
	/// <summary>
	/// Text of the annotation icon drawn in mode 15.
	/// </summary>
	private static string                   ANNOTATION_TEXT = "i" ;
	private static System.Drawing.Color     ANNOTATION_COLOR = System.Drawing.Color.FromArgb( 200, 200, 200);
	private static System.Drawing.SolidBrush    ANNOTATION_BRUSH = new System.Drawing.SolidBrush( ANNOTATION_COLOR ) ;
	/// <summary>
	/// Percent of the pen width used as the dot half size for widths 0 to 7, read by setExtent.
	/// </summary>
	private static int[] dotsScale = new int[]{ 200, 200, 150, 140, 130, 120, 110, 105 };
		
} // main class FensavanHisto

} // namespace Fensavan.FensavanChartUtil
