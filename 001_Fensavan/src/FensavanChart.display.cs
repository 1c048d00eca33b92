using Fensavan.FensavanChartUtil;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Fensavan
{
    public partial class FensavanChart : FensavanUserComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Fits the control's on-screen size into the printable area with one scale factor for both
        /// axes, so the chart keeps its aspect ratio.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            float pageX, pageY,
                  sizeX, sizeY,
                  areaX, areaY,
                  cScale,
                  cScaleX, cScaleY,
                  printX, printY,
                  offsetX, offsetY;

            Graphics g = e.Graphics;
            RectangleF prt = e.PageSettings.PrintableArea;
            if (prt.Width <= 0 || prt.Height <= 0)
                prt = e.MarginBounds;               // no printable area reported (Mono): print inside the margins
            pageX = prt.Width;                      // page width
            sizeX = this.Size.Width;                // client Size Width
            areaX = prt.X;                          // page x origin
            pageY = prt.Height;                     // page Height
            sizeY = this.Size.Height;               // client Size Height
            areaY = prt.Y;                          // page y origin

            // Example: a 400 x 300 control on an 800 x 1000 printable area gives cScaleX = 2 and
            // cScaleY = 3.33; the smaller factor, 2, becomes cScale, and the image is printed 800
            // x 600.
            cScaleX = pageX / sizeX;
            cScaleY = pageY / sizeY;
            printX = 0;
            printY = 0;
            // In ARRANGE_AS_WINDOW mode, printX and printY stay 0, so the image is only centred by
            // offsetX and offsetY.
            if (printScreenPosition != FensavanConst.ARRANGE_AS_WINDOW)
            {
                // Only the axis with spare room gets an extra shift. In the example, the spare
                // height is 1000 - 600 = 400.
                if (cScaleX < cScaleY)
                {
                    // With ARRANGE_CENTER, the 400 is halved to 200; offsetY centres the image at
                    // 200.
                    printY = pageY - sizeY * cScaleX;
                    if (printScreenPosition == FensavanConst.ARRANGE_CENTER)
                        printY = printY / 2;
                }
                else
                {
                    printX = pageX - sizeX * cScaleY;
                    if (printScreenPosition == FensavanConst.ARRANGE_CENTER)
                        printX = printX / 2;
                }
            }
            // Picks the smaller factor, so neither side of the control is printed beyond the
            // printable area.
            if (cScaleX < cScaleY)
                cScaleY = cScaleX;
            cScale = cScaleY;                       // aspect ratio is maintained
            offsetX = (pageX - sizeX * cScale) / 2;
            offsetY = (pageY - sizeY * cScale) / 2;
            // Translates before scaling, so the offset is in page units and is not multiplied by
            // cScale.
            g.TranslateTransform(areaX + offsetX, areaY + offsetY);
            g.ScaleTransform(cScale, cScale);
            // The control paints itself in its own pixel coordinates; the transform maps them onto
            // the page.
            this.paintComponent(g);
            g.ScaleTransform(-cScale, -cScale);
            g.TranslateTransform(-areaX - offsetX, -areaY - offsetY);
        }

        /// <summary>
        /// THIS method is to print a chart image to a paper.
        /// The chart will be re-sized in fitting to the paper size.
        /// Set window size first in landscape or portrait.
        /// </summary>
        /// <returns>
        ///  0: Success 
        /// -1: Aborted by user
        /// -2: Abnormal termination
        /// </returns>
        public int PrintScreen()
        {
            return PrintScreen(FensavanConst.ARRANGE_AS_WINDOW);
        }

        /// <summary>
        /// THIS method is to print a chart image to a paper.
        /// </summary>
        /// <param name="position">
        /// how to arrange graph, where:
        /// FensavanConst.ARRANGE_AS_WINDOW (0: as the window setting),	
        /// FensavanConst.ARRANGE_CENTER (1: maximize at the center of the paper),	
        /// FensavanConst.ARRANGE_BALANCED(2: horizontal; vertical center in the width and length)	
        /// </param>
        /// <returns>
        ///  0: Success 
        /// -1: Aborted by user
        /// -2: Abnormal termination
        /// </returns>
        public int PrintScreen(int position)
        {
            PrintDocument pd = new PrintDocument();
            // Any position outside 0..2 falls back to ARRANGE_AS_WINDOW. PrintPage reads the
            // stored field, so it must be set before Print() is called.
            printScreenPosition = position < 0 || position > 2 ? FensavanConst.ARRANGE_AS_WINDOW : position;
            pd.PrintPage += new PrintPageEventHandler(PrintPage);
            pd.Print();
            return (0);
        }

        /// <summary>
        /// THIS method is to set the background of a chart with a list of arbitrary colors.
        /// </summary>
        /// <param name="colorRegionRect">
        /// The regions of the rectangles in the real coordinate of the axes.
        /// </param>
        /// <param name="regionColor">
        /// The color for each specified region with Alpha-RGB values.
        /// </param>
        /// <param name="fixedR">
        /// Set true if the background regions will not be re-scaled upon zooming
        /// or changing chart rectangle.
        /// </param>
        /// <returns>
        /// The number of backgroud regions effectively set is returned.
        /// </returns>
        public int SetBackgroundRegion(RectangleF[] colorRegionRect, Color[] regionColor, bool fixedR)
        {
            return SetBackgroundRegion(colorRegionRect, regionColor, null, null, fixedR);
        }

        /// <summary>
        ///  THIS method is to display a chart with a list of bitmap images.
        /// </summary>
        /// <param name="imageRegionRect">
        /// The regions of the rectangles in the real coordinate of the axes.
        /// </param>
        /// <param name="imageFilename">
        /// Path name to the image file.
        /// </param>
        /// <param name="fixedR">
        /// Set true if the background regions will not be re-scaled upon zooming
        /// or changing chart rectangle.
        /// </param>
        /// <returns>
        ///  The number of backgroud regions effectively set is returned.
        /// </returns>
        public int SetBackgroundRegion(RectangleF[] imageRegionRect, string[] imageFilename, bool fixedR)
        {
            return SetBackgroundRegion(null, null, imageRegionRect, imageFilename, fixedR);
        }

        /// <summary>
        /// A general method to set the background regions of a chart.
        /// </summary>
        /// <param name="colorRegionRect">
        /// The regions of the rectangles in the real coordinate of the axes.
        /// </param>
        /// <param name="regionColor">
        /// The color for each specified region with Alpha-RGB values.
        /// </param>
        /// <param name="imageRegionRect">
        /// The regions of the rectangles in the real coordinate of the axes.
        /// </param>
        /// <param name="imageFilename">
        /// Path name to the image file.
        /// </param>
        /// <param name="fixedR">
        /// Set true if the background regions will not be re-scaled upon zooming
        /// or changing chart rectangle.
        /// </param>
        /// <returns>
        /// The number of backgroud regions effectively set is returned
        /// on success, or non-zero an error code.
        /// </returns>
        public int SetBackgroundRegion(RectangleF[] colorRegionRect, Color[] regionColor, RectangleF[] imageRegionRect
                                        , string[] imageFilename, bool fixedR)
        {
            // A rectangle array counts only when its matching colour or file-name array is also
            // given. Otherwise, that half contributes no regions.
            int seg = colorRegionRect != null && regionColor != null ? colorRegionRect.Length : 0;
            int seg1 = imageRegionRect != null && imageFilename != null ? imageRegionRect.Length : 0;
            int i;

            // Passing neither kind of region clears all background regions and returns 0.
            if (colorRegionRect == null && imageRegionRect == null || regionColor == null && imageFilename == null)
            {
                nBackRegions = 0;
                return 0;
            }

            if (seg <= 0 && seg1 <= 0)
            {
                nBackRegions = 0;
                return 0;
            }

            int color_size = regionColor != null ? regionColor.Length : 0;
            int image_size = imageFilename != null ? imageFilename.Length : 0;

            // Colour regions come first, at indices 0..seg-1, and image regions follow. The total
            // is capped at MAX_BACKGROUND_REGION, so trailing image regions are dropped first.
            int length = seg + seg1;
            if (length > FensavanConst.MAX_BACKGROUND_REGION)
                length = FensavanConst.MAX_BACKGROUND_REGION;

            for (i = 0; i < length; ++i)
            {
                // Image entries are read at i - seg, because they are stored after the colour
                // entries.
                backRegionUserRect[i] = i < seg ? colorRegionRect[i] : imageRegionRect[i - seg];

                if (i < seg)
                {
                    // If there are fewer colours than rectangles, each extra rectangle reuses the
                    // previous region's colour.
                    backRegionColor[i] = i < color_size ? regionColor[i] : backRegionColor[i - 1];

                    backRegionBrush[i] = new SolidBrush(backRegionColor[i]);
                    backkgroundRegionType[i] = 1;
                }
                else
                {
                    backkgroundRegionType[i] = 2;
                    // If there are fewer file names than image rectangles, each extra rectangle
                    // reuses the previous bitmap. A file that cannot be loaded makes the Bitmap
                    // constructor throw.
                    backRegionImage[i] = i - seg >= image_size ? backRegionImage[i - 1] : new Bitmap(imageFilename[i - seg]);
                }
            }

            backgroundRegionFixed = fixedR;

            // The pixel rectangles are computed immediately, with a forced conversion, so even
            // fixed regions get a position.
            if (length > 0)
            {
                nBackRegions = length;
                convertBackgroundRegion(true);
            }

            return length;
        }

        /// <summary>
        /// Converts each region from axis units to pixels inside histRect. Fixed regions are
        /// converted only when fourceConvert is true, so zooming leaves them in place.
        /// </summary>
        private void convertBackgroundRegion(bool fourceConvert)
        {
            int resEdge, resTopLeft, breadth, height;

            if (nBackRegions == 0) return;

            if (!fourceConvert && backgroundRegionFixed == true) return;

            for (int i = 0; i < nBackRegions; ++i)
            {
                if (backkgroundRegionType[i] != 0)
                {
                    // The y axis grows upward while pixels grow downward, so the top is measured
                    // from the bottom of histRect. Example: histRect at Y = 0 with height 200, a y
                    // range from 0 to 10, and a region at Y = 2 with height 4 give height 80 and a
                    // top edge at 200 * (1 - 0.2) - 80 = 80.
                    height = (int)((float)(aFrame.histRect.Height * backRegionUserRect[i].Height) / sca[1].dispSize);
                    resTopLeft = (int)(aFrame.histRect.Y - height +
                        aFrame.histRect.Height * (1.0 - (backRegionUserRect[i].Y - sca[1].min) / sca[1].dispSize));
                    // The x mapping is linear and needs no inversion: pixel = X + Width * (value -
                    // min) / dispSize.
                    resEdge = (int)(aFrame.histRect.X + aFrame.histRect.Width * (backRegionUserRect[i].X - sca[0].min) / sca[0].dispSize);
                    breadth = (int)(aFrame.histRect.Width * backRegionUserRect[i].Width / sca[0].dispSize);
                    backRegionRect[i] = new Rectangle(resEdge, resTopLeft, breadth, height);
                }
            }
        }

        public int SetDisplayGap(int pixel)
        {
            return SetDisplayGap(pixel, pixel);
        }

        public int SetDisplayGap(int xPixel, int yPixel)
        {
            return SetDisplayGap(xPixel, xPixel, yPixel, yPixel);
        }

        /// <summary>
        /// Each gap must be at least 0 and less than half of the plot's width or height. Any other
        /// value is reset to 0 rather than clamped.
        /// </summary>
        public int SetDisplayGap(int xLeftPixel, int xRightPixel, int yTopPixel, int yBottomPixel)
        {
            if (xLeftPixel < 0 || xLeftPixel >= aFrame.histRect.Width / 2) xLeftPixel = 0;
            if (xRightPixel < 0 || xRightPixel >= aFrame.histRect.Width / 2) xRightPixel = 0;
            if (yTopPixel < 0 || yTopPixel >= aFrame.histRect.Height / 2) yTopPixel = 0;
            if (yBottomPixel < 0 || yBottomPixel >= aFrame.histRect.Height / 2) yBottomPixel = 0;
            fLeftPixel = xLeftPixel;
            fRightPixel = xRightPixel;
            fTopPixel = yTopPixel;
            fBottomPixel = yBottomPixel;
            // Redraws the frame so the new gaps take effect at once.
            scaleFrameDraw();
            // Returns the left gap after validation, which lets a caller detect that the value was
            // reset to 0.
            return xLeftPixel;
        }

        /// <summary>
        /// calculate the moving average if necessary.
        /// </summary>
        /// <param name="df"></param>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <param name="index"></param>
        protected internal void averagingScaling(double[] df, int start, int stop, int index)
        {
            int i;
            int length;

            if (averagingDepth > 0)  //===  averaging  ===+
            {
                double sum;

                // On the first call, the buffer length is fixed to this histogram's point count.
                // Later calls copy no more than that many points.
                if (averagingLength == 0)// first time
                    NumberAveragingData = histo[index].npoints;
                else
                    if (++averagingIndex == averagingDepth) averagingIndex = 0;

                // While the ring is still filling, buffers are allocated on demand and the weight
                // total is recomputed over the filled slots only. Once the ring is full,
                // totalWeight stays fixed.
                if (averagingLength < averagingDepth)
                {
                    if (averagingBuffer[averagingIndex] == null || averagingBuffer[averagingIndex].Length < NumberAveragingData)
                        averagingBuffer[averagingIndex] = new double[NumberAveragingData];
                    ++averagingLength;

                    // Example: weights 1, 2 and 3 with two frames stored give totalWeight = 3, and
                    // the weighted mean divides by 3.
                    totalWeight = 0.0;
                    for (i = 0; i < averagingLength; ++i)
                        totalWeight += averageWeight[i];
                }

                length = histo[index].npoints < NumberAveragingData ? histo[index].npoints : NumberAveragingData;
                Array.Copy(df, 0, averagingBuffer[averagingIndex], 0, length);

                // With a single frame stored, the data passes through unchanged.
                if (averagingLength > 1)
                {
                    for (i = start; i < stop; i++)
                    {
                        if (i >= length) break;

                        sum = 0.0;
                        for (int j = 0; j < averagingLength; ++j)
                        {
                            if (averagingMode == 0)
                                sum += averagingBuffer[j][i];
                            else
                                sum += averagingBuffer[j][i] * averageWeight[j];
                        }
                        // Mode 0 gives the plain mean over the stored frames; any other mode gives
                        // the weighted sum divided by totalWeight.
                        df[i] = sum / (averagingMode == 0 ? averagingLength : totalWeight);
                    }
                }
            }

            // Points beyond the window array's length are left unweighted.
            if (yWAdataSize > 0 && histo[index].yScaleEnable)	//       =======  windowing  ==========	
            {
                length = histo[index].npoints < yWAdataSize ? histo[index].npoints : yWAdataSize;

                for (i = start; i < stop; i++)
                {
                    if (i >= length) break;
                    df[i] *= yWindowArray[i];
                }
            }

            // Points beyond the reference array's length are left unchanged.
            if (yRAdataSize > 0 && histo[index].yReferenceEnable)	//     ======= referencing  ===========
            {
                length = histo[index].npoints < yRAdataSize ? histo[index].npoints : yRAdataSize;
                for (i = start; i < stop; i++)
                {
                    if (i >= length) break;
                    df[i] -= yReferenceArray[i];
                }
            }
        }

        /// <summary>
        /// Associate a user-supplied array to a Window over an x-axis that is displayed upstairs.
        /// </summary>
        /// <param name="WeightArray"> An double or int 1-d array object containing window coefficients</param>
        /// <returns>0 on Success; -1 on failure.</returns>
        public int WeightFunction(object WeightArray)
        {
            return WeightFunction(WeightArray, 0);
        }

        /// <summary>
        /// Associate a user-supplied array to a Window over an x-axis that is displayed upstairs.
        /// </summary>
        /// <param name="WeightArray"> An double or int 1-d array object containing window coefficients</param>
        /// <param name="Length">The number of elements in the array to be considered.</param>
        /// <returns>0 on Success; -1 on failure.</returns>

        public int WeightFunction(object WeightArray, int Length)
        {
            // A null argument keeps the existing buffer and yWAdataSize; it only calls Initialize
            // on the array.
            if (WeightArray == null && yWindowArray != null)
            {
                yWindowArray.Initialize();
                return 0;
            }
            // A positive Length only shortens the copy; a zero, negative or larger Length uses the
            // whole array.
            int dataLength = FensavanHisto.getArrayLength(WeightArray);
            if (dataLength <= 0)
                return -1;

            if (0 < Length && Length < dataLength) dataLength = Length;
            // The buffer only grows. A shorter array reuses it, and yWAdataSize records how many
            // entries are valid.
            if (yWindowArray == null || yWASize < dataLength)
            {
                yWindowArray = new double[dataLength];
                yWASize = dataLength;
            }
            FensavanHisto.copyArray(yWindowArray, WeightArray, 0, dataLength, dataLength, 1);
            yWAdataSize = dataLength;

            return 0;
        }

        /// <summary>
        /// Associate a user-supplied array to data on lower-stairs that is subtracted for reference.
        /// </summary>
        /// <param name="ReferenceArray"> An double or int 1-d array object containing data to be subtracted</param>
        /// <returns>0 on Success; -1 on failure.</returns>
        public int ReferenceFunction(object ReferenceArray)
        {
            return ReferenceFunction(ReferenceArray, 0);
        }

        /// <summary>
        /// Associate a user-supplied array to data on lower-stairs that is subtracted for reference.
        /// </summary>
        /// <param name="ReferenceArray"> An double or int 1-d array object containing data to be subtracted</param>
        /// <param name="Length">The number of elements in the array to be considered.</param>
        /// <returns>0 on Success; -1 on failure.</returns>
        public int ReferenceFunction(object ReferenceArray, int Length)
        {
            // A null argument zeroes the existing reference, so subtraction becomes a no-op while
            // yRAdataSize keeps its value.
            if (ReferenceArray == null && yReferenceArray != null)
            {
                Array.Clear(yReferenceArray, 0, yReferenceArray.Length);
                yReferenceArray.Initialize();
                return 0;
            }
            int dataLength = FensavanHisto.getArrayLength(ReferenceArray);
            if (dataLength <= 0)
                return -1;

            if (0 < Length && Length < dataLength) dataLength = Length;
            // As with the window array, the buffer only grows; yRAdataSize holds the valid length.
            if (yReferenceArray == null || yRASize < dataLength)
            {
                yReferenceArray = new double[dataLength];
                yRASize = dataLength;
            }
            FensavanHisto.copyArray(yReferenceArray, ReferenceArray, 0, dataLength, dataLength, 1);
            yRAdataSize = dataLength;

            return 0;
        }

        /// <summary>
        /// Method to check if scaling windows are on or to turn on and off all scale windows.
        /// </summary>
        /// <returns>true, if on; false, if off</returns>
        public bool IsErrorWindowOn()
        {
            return IsErrorWindowOn(-1, -1);
        }

        /// <summary>
        /// Method to turn on and off each scale window.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>true, if on; false, if off</returns>
        public bool IsErrorWindowOn(int hDisplay)
        {
            return IsErrorWindowOn(hDisplay, -1);
        }


        /// <summary>
        /// Method to turn on and off all scale windows.
        /// </summary>
        /// <param name="turnON">true, to turn on; false, to turn off</param>
        /// <returns>true, if on; false, if off</returns>
        public bool IsErrorWindowOn(bool turnON)
        {
            return IsErrorWindowOn(-1, turnON ? 1 : 0);
        }

        /// <summary>
        /// Method to turn on and off each scale window.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <param name="turnON">true, to turn on; false, to turn off</param>
        /// <returns>true, if on; false, if off</returns>
        public bool IsErrorWindowOn(int hDisplay, bool turnON)
        {
            return IsErrorWindowOn(hDisplay, turnON ? 1 : 0);
        }
        /// <summary>
        /// hDisplay -1 addresses every display. A value outside 0..1 only queries, and 0 or 1 sets
        /// the flag.
        /// </summary>
        private bool IsErrorWindowOn(int hDisplay, int value)
        {
            if (hDisplay < -1 || hDisplay >= n_display)
                return false;

            if ((value > 1 || value < 0))
            {
                // A query for -1, or for an empty slot, returns the chart-wide flag.
                if (hDisplay != -1 && histo[hDisplay] != null)
                    return histo[hDisplay].errWindowEnable;
                else
                    return errWindowOn;
            }

            bool flag = value != 0 ? true : false;

            if (hDisplay != -1)
            {
                if (histo[hDisplay] == null)
                    return false;
                histo[hDisplay].errWindowEnable = flag;
                return histo[hDisplay].errWindowEnable;
            }

            errWindowOn = flag;
            // Displays are filled from index 0 with no gaps, so the loop stops at the first empty
            // slot.
            for (int i = 0; i < n_display; ++i)
            {
                if (histo[i] == null) break;
                histo[i].errWindowEnable = flag;
            }

            return flag;
        }

        /// <summary>
        /// Method to check if the selected weight function is on or not or to turn off or on the weight.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>true, if the weight is on; false, if off</returns>
        public bool IsWeighted(int hDisplay)
        {
            return IsWeighted(hDisplay, -1);
        }

        /// <summary>
        /// Method to check if the selected weight function is on or not or to turn off or on the weight.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <param name="value">FensavanConst.FensavanConst.CHECK_ONLY, for only checking; FensavanConst.USE_ALL for changing the all status.</param>
        ///					0 for turning off; 1 for turning on
        /// <returns>true, if the weight is on; false, if off</returns>
        public bool IsWeighted(int hDisplay, int value)
        {

            if (hDisplay < -1 || hDisplay >= n_display)
                return false;

            if (value < 0 || value > 1)
            {
                if (hDisplay != -1 && histo[hDisplay] != null)
                    return histo[hDisplay].yScaleEnable;
                else
                    return ScaleEnable;
            }

            bool flag = (value != 0) ? true : false;

            if (hDisplay != -1)
            {
                if (histo[hDisplay] == null)
                    return false;
                histo[hDisplay].yScaleEnable = flag;
                return histo[hDisplay].yScaleEnable;
            }

            ScaleEnable = flag;
            for (int i = 0; i < n_display; ++i)
            {
                if (histo[i] == null) break;
                histo[i].yScaleEnable = flag;
            }
            return flag;
        }

        /// <summary>
        /// Method to check if the data is referenced by an array was associated or not.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>true, if the attached waveform to be subtracted; false, if not</returns>
        public bool IsReferenced(int hDisplay)
        {
            return IsReferenced(hDisplay, -1);
        }

        /// <summary>
        /// Method to check if the data is referenced by an array was associated or not.
	    /// or to turn off, on, or reverse referencing status.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <param name="value">FensavanConst.FensavanConst.CHECK_ONLY, for only checking; FensavanConst.USE_ALL for changing the all status.</param>
        ///					 0 for turning off; 1 for turning on</param>
        /// <returns>true, if the reference function is turned on; false, else</returns>
        public bool IsReferenced(int hDisplay, int value)
        {
            if (hDisplay < -1 || hDisplay >= n_display)
                return false;

            if (value < 0 || value > 1)
            {
                if (hDisplay != -1 && histo[hDisplay] != null)
                    return histo[hDisplay].yReferenceEnable;
                else
                    return ReferenceEnable;
            }

            bool flag = value != 0 ? true : false;


            if (hDisplay != -1)
            {
                if (histo[hDisplay] == null)
                    return false;
                histo[hDisplay].yReferenceEnable = flag;
                return histo[hDisplay].yReferenceEnable;
            }

            ReferenceEnable = flag;
            for (int i = 0; i < n_display; ++i)
            {
                if (histo[i] == null) break;
                histo[i].yReferenceEnable = flag;
            }

            return flag;
        }


        /// <summary>
        /// Flag 2 is applied to every display; any other flag is applied only to displays whose
        /// displayON is nonzero.
        /// </summary>
        protected internal void setmarkerflag(int flag)
        {
            for (int i = 0; i < n_display; ++i)
            {
                if (histo[i] == null) break;
                if (flag == 2)
                    histo[i].marker_ary_cpy = flag;
                else if (histo[i].displayON != 0)
                    histo[i].marker_ary_cpy = flag;
            }
        }


        //******************************************************
        // zooming
        //******************************************************
        /// <summary>
        /// Method to set the mouse-zoom window and zoom in or out of the chart,
        /// including the secondary y-axis.
        /// </summary>
        /// <param name="ZoomXMax">xmx is used for the maximum x value, if true.</param>
        /// <param name="ZoomXMin">xmn is used for the minimum x value, if true.</param>
        /// <param name="ZoomYMax">ymx is used for the maximum y value, if true.</param>
        /// <param name="ZoomYMin">ymn is used for the minimum y value, if true.</param>
        /// <param name="SecondaryYMax">ymxSecondary is used for the maximum secondary y value, if true.</param>
        /// <param name="SecondaryYMin">ymnSecondary is used for the minimum secondary y value, if true.</param>
        /// <param name="xmx">The maximum x-axis value for the zoom window.</param>
        /// <param name="xmn">The minimum x-axis value for the zoom window.</param>
        /// <param name="ymx">The maximum y-axis value for the zoom window.</param>
        /// <param name="ymn">The minimum y-axis value for the zoom window.</param>
        /// <param name="ymxSecondary">The maximum value for the secondary y-axis.</param>
        /// <param name="ymnSecondary">The minimum value for the secondary y-axis.</param>
        public void SetZoom(bool ZoomXMax, bool ZoomXMin, bool ZoomYMax, bool ZoomYMin, bool SecondaryYMax, bool SecondaryYMin,
                            double xmx, double xmn, double ymx, double ymn, double ymxSecondary, double ymnSecondary)
        {
            bool zoomBack = false;
            int i;
            double[] lastMin = new double[3];
            double[] lastMax = new double[3];

            if (histo[m_histstart] == null || !aFrame.drawFlag)
                return;

            int savedZoomIndex = zoomIndex;

            // An axis whose flag is false keeps its current range.
            if (!ZoomXMax) xmx = sca[0].getMax();
            if (!ZoomXMin) xmn = sca[0].getMin();
            if (!ZoomYMax) ymx = sca[1].getMax();
            if (!ZoomYMin) ymn = sca[1].getMin();
            if (!SecondaryYMax) ymxSecondary = sca[2].getMax();
            if (!SecondaryYMin) ymnSecondary = sca[2].getMin();

            // An empty or inverted range resets that axis to its full user range.
            if (xmn >= xmx)
            {
                xmn = sca[0].usermin;
                xmx = sca[0].usermax;
            }
            if (ymn >= ymx)
            {
                ymn = sca[1].usermin;
                ymx = sca[1].usermax;
            }
            if (ymnSecondary >= ymxSecondary)
            {
                ymnSecondary = sca[2].usermin;
                ymxSecondary = sca[2].usermax;
            }

            if ((zooming & 4) != 0)
            {
                zoomBack = false;
                if (zoomIndex > 0)
                {
                    for (i = 0; i < 3; i++)
                    {
                        lastMin[i] = sca[i].getMin();
                        lastMax[i] = sca[i].getMax();
                    }

                    // A request whose spans match the current spans within zero_check is ignored,
                    // so a repeated call does not add a history step.
                    if (Math.Abs(xmx - xmn - (lastMax[0] - lastMin[0])) < FensavanConst.zero_check
                        && Math.Abs(ymx - ymn - (lastMax[1] - lastMin[1])) < FensavanConst.zero_check
                        && Math.Abs(ymxSecondary - ymnSecondary - (lastMax[2] - lastMin[2])) < FensavanConst.zero_check)
                        return;                     // same range as before

                    // If any axis is wider than its current span, the request counts as zooming
                    // out. From step 1, the chart returns to the user ranges.
                    if (xmx - xmn > lastMax[0] - lastMin[0] || ymx - ymn > lastMax[1] - lastMin[1]
                        || ymxSecondary - ymnSecondary > lastMax[2] - lastMin[2])
                    {
                        zoomBack = true;            // zooming out
                        if (zoomIndex == 1)
                        {
                            xmn = sca[0].usermin;
                            xmx = sca[0].usermax;
                            ymn = sca[1].usermin;
                            ymx = sca[1].usermax;
                            ymnSecondary = sca[2].usermin;
                            ymxSecondary = sca[2].usermax;
                        }
                    }
                }

                if (!zoomBack && zoomIndex < FensavanConst.lengthZoom)
                {
                    for (i = 0; i < 3; i++)
                    {
                        lastMin[i] = sca[i].getMin();
                        lastMax[i] = sca[i].getMax();
                    }
                }
            }

            // Once zoomXmaxFlag is 2, it stays 2. Otherwise it becomes 2 when the x maximum falls
            // short of the user maximum, and 1 when it does not.
            if (zoomXmaxFlag != 2)
                zoomXmaxFlag = xmx < sca[0].usermax ? 2 : 1;

            sca[0].setDispscale(xmn, xmx);
            sca[1].setDispscale(ymn, ymx);
            sca[2].setDispscale(ymnSecondary, ymxSecondary);

            // Reaching the full original x and y ranges clears all zoom state and the history.
            if (sca[0].isOriginMaxMin() && sca[1].isOriginMaxMin())
            {
                isZoomedFlag = false;
                zoomXmaxFlag = 0;
                if ((zooming & 4) != 0)
                    resetZoom(true);
                return;
            }

            isZoomedFlag = true;

            if ((zooming & 4) != 0)
            {
                if (zoomBack)
                {
                    // When zooming out, the top entry is cleared, the index drops, and the ranges
                    // saved at that step are restored.
                    for (i = 0; i < 3; i++)
                        bufferedMin[zoomIndex, i] = bufferedMax[zoomIndex, i] = 0.0;

                    zoomIndex--;
                    for (i = 0; i < 3; i++)
                    {
                        sca[i].setDispscale(bufferedMin[zoomIndex, i], bufferedMax[zoomIndex, i]);
                        if (sca[i].logScale)
                            sca[i].setDispscale(Math.Pow(10.0, sca[i].min), Math.Pow(10.0, sca[i].max));
                    }
                    zoomXmaxFlag = bufferedXtimeFlag[zoomIndex];
                    bufferedZoomRatio = "Z" + zoomIndex.ToString();
                }
                else if (zoomIndex < FensavanConst.lengthZoom)
                {
                    bufferedXtimeFlag[zoomIndex] = zoomXmaxFlag;
                    sca[0].bufferedTimeScale[zoomIndex] = sca[0].time_scale;
                    for (i = 0; i < 3; i++)
                    {
                        bufferedMin[zoomIndex, i] = lastMin[i];
                        bufferedMax[zoomIndex, i] = lastMax[i];
                        if (sca[i].logScale)
                        {
                            // Non-positive bounds on a log axis are stored as they are, because
                            // log10 is undefined for them.
                            if (lastMin[i] > 0.0)
                                bufferedMin[zoomIndex, i] = Math.Log(lastMin[i]) / Math.Log(10.0);
                            if (lastMax[i] > 0.0)
                                bufferedMax[zoomIndex, i] = Math.Log(lastMax[i]) / Math.Log(10.0);
                        }
                        sca[i].setZoomedTickBoundaries(zoomIndex);
                    }
                    zoomIndex++;
                    bufferedZoomRatio = "Z" + zoomIndex.ToString();
                }
            }

            zoomFlag = false;
            sca[0].scaleToGrid();
            if (m_marker == 2)
                setmarkerflag(2);

            rescaleFlag = ScaleMode.full;
            rescaleTextFlag = FensavanConst.NEW_ZOOM_WINDOW;

            // prepareDraw must run with the index from before this step, so the saved index is
            // restored temporarily and the new one is put back afterwards.
            int newZoomIndex = zoomIndex;
            zoomIndex = savedZoomIndex;
            for (i = 0; i < 3; i++)
            {
                sca[i].isZoomed = false;
                sca[i].setZoomedTickBoundaries(zoomIndex);
            }
            prepareDraw();
            zoomIndex = newZoomIndex;

            // Example: a user span of 100 shown over a span of 25 gives "4:1". The value is
            // rounded to the nearest integer.
            yZoomRatio = "V" + ((int)(sca[1].userSize / sca[1].dispSize + 0.5)).ToString() + ":1";
            xZoomRatio = "H" + ((int)(sca[0].userSize / sca[0].dispSize + 0.5)).ToString() + ":1";

            for (i = 0; i < 3; i++)
                sca[i].isZoomed = isZoomedFlag;
        }

        /// <summary>
        /// Method to set the mouse-zoom window and zoom in or out of the chart.
        /// To turn it on, set follows for ZoomXMax, ZoomXMin, ZoomYMax, ZoomYMin<br/>
        /// to <br/>
        /// true:  if a maximum or minimum value was set by a user,<br/>
        /// false: if the mouse-zoom window was to be reet with<br/>
        /// the same range as the upstairs or downstairs display. <br/>
        /// NOTE: THIS METHOD WILL TURN ON A SUTUMN-COLOR ZOOM WINDOW BY <br/>
        /// DEFAULT; use SetZoomWindow() method to specify a color or turn it off.
        /// When the zoom window is turned on, the chart cannot be upated until <br/>
        /// the zoom window has been manually closed ( = done zooming).  
        /// </summary>
        /// <param name="ZoomXMax">xmx is used for the maximum x value, if this and ZoomXMin are true.</param>
        /// <param name="ZoomXMin">xmn is used for the minimum x value if this and ZoomXMax are true.</param>
        /// <param name="ZoomYMax">ymx is used for the maximum y value if this and ZoomYMin are true.</param>
        /// <param name="ZoomYMin">ymn is used for the minimum y value if this and ZoomYMax are true.</param>
        /// <param name="xmx">The maximum x-axis value for the zoom window.</param>
        /// <param name="xmn">The minimum x-axis value for the zoom window.</param>
        /// <param name="ymx">The maximum y-axis value for the zoom window.</param>
        /// <param name="ymn">The minimum y-axis value for the zoom window.</param>
        public void SetZoom(bool ZoomXMax, bool ZoomXMin, bool ZoomYMax, bool ZoomYMin, double xmx, double xmn, double ymx, double ymn)
        {
            SetZoom(ZoomXMax, ZoomXMin, ZoomYMax, ZoomYMin, false, false, xmx, xmn, ymx, ymn, 0.0f, 0.0f);
        }

        /// <summary>
        /// Method to set the mouse-zoom window and zoom in or out of the chart.
        /// </summary>
        /// <param name="xmx">The maximum x-axis value for the zoom window.</param>
        /// <param name="xmn">The minimum x-axis value for the zoom window.</param>
        /// <param name="ymx">The maximum y-axis value for the zoom window.</param>
        /// <param name="ymn">The minimum y-axis value for the zoom window.</param>
        /// <param name="ymxSecondary">The maximum value for the secondary y-axis.</param>
        /// <param name="ymnSecondary">The minimum value for the secondary y-axis.</param>
        public void SetZoom(double xmx, double xmn, double ymx, double ymn, double ymxSecondary, double ymnSecondary)
        {
            SetZoom(true, true, true, true, true, true, xmx, xmn, ymx, ymn, ymxSecondary, ymnSecondary);
        }

        /// <summary>
        /// Method to set the mouse-zoom window and zoom in or out of the chart.
        /// </summary>
        /// <param name="xmx">The maximum x-axis value for the zoom window.</param>
        /// <param name="xmn">The minimum x-axis value for the zoom window.</param>
        /// <param name="ymx">The maximum y-axis value for the zoom window.</param>
        /// <param name="ymn">The minimum y-axis value for the zoom window.</param>
        public void SetZoom(double xmx, double xmn, double ymx, double ymn)
        {
            this.SetZoom(true, true, true, true, false, false, xmx, xmn, ymx, ymn, 0.0f, 0.0f);
        }

        /// <summary>
        /// Fills the array with x min, x max, y min, y max, secondary min and secondary max, in
        /// that order. At most 6 values are written, and the count copied is returned.
        /// </summary>
        public int getScaledCoordinates(object Coordinates)
        {
            if (Coordinates == null) return 0;

            int dataLength = FensavanHisto.getArrayLength(Coordinates);
            if (dataLength == 0) return 0;

            if (dataLength > 6) dataLength = 6;
            double[] tempArray = new double[dataLength];

            for (int i = 0; i < dataLength; ++i)
                tempArray[i] = i % 2 == 0 ? sca[i / 2].getMin() :
                    sca[i / 2].getMax();

            dataLength = FensavanHisto.copyArray(tempArray, Coordinates, 0, dataLength, dataLength, 0);
            return dataLength;
        }

        //******************************************************
        // Public methods for user-operation
        //******************************************************

        /// <summary>
        /// MEthod to draw Y / X array (from Offset location to Offset+Length).
        /// If X array is null, drawn Y data are only retrieved;
        /// Y array can be null, which can get data array for L1-type trigger
        /// </summary>
        /// <param name="Yarray">Double or 2 or 4 byte integer.</param>
        /// <param name="Xarray">Double or 2 or 4 byte integer.</param>
        /// <param name="Length">The array size to be drawn.</param>
        /// <param name="Offset">The starting position of the array.</param>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns></returns>
        public int GetDrawnData(object Yarray, object Xarray, int Length, int Offset, int hDisplay)
        {
            if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
                return -1;

            return histo[hDisplay].getDrawnData(Yarray, Xarray, Length, Offset, hDisplay);
        }

        /// <summary>
        /// Method to obtain data pair which were used to make histogram
        /// </summary>
        /// <param name="Yarray">returning array for Y Yarray, which can be null</param>
        /// <param name="Xarray">returning array for X Yarray, which can be null</param>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <param name="xPosition">X Position in window space.</param>
        /// <param name="yPosition">Y Position in window space.</param>
        /// <returns>the number of data were obtained; -1 on failure</returns>
        public int GetDrawnData(object Yarray, object Xarray, int hDisplay, double xPosition, double yPosition)
        {
            if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
                return -1;

            int pos = histo[hDisplay].getHistoIndex(xPosition, yPosition);
            return histo[hDisplay].getDrawnData(Yarray, Xarray, 1, pos, hDisplay);
        }
        /// <summary>
        /// ethod to obtain the dispayed number of data points of a histogram.
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>the number of data points of a histogram; -1 on failure;</returns>
        public int GetNumberDrawnData(int hDisplay)
        {
            if (hDisplay < 0 || hDisplay >= n_display || histo[hDisplay] == null)
                return -1;

            return histo[hDisplay].getNumberDrawnData(true);
        }

        /// <summary>
        /// acquire dispayed data in downright
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>displayed data in downstair; null on failurse</returns>
        public double[] GetDrawnYData(int hDisplay)
        {
            return GetDrawnYData(hDisplay, false);
        }

        /// <summary>
        /// With rawData, the display transform is undone: raw = y / yScale - yShift.
        /// </summary>
        public double[] GetDrawnYData(int hDisplay, bool rawData)
        {
            if (hDisplay < 0) hDisplay = 0;
            if (hDisplay >= n_display || histo[hDisplay] == null)
                return null;
            int n_drawn_points = histo[hDisplay].getNumberDrawnPoints();
            int n_drawn_data = histo[hDisplay].getNumberDrawnData(isTrendDisplay());

            // Leading points beyond the drawn count are skipped, so only the last n_drawn_data
            // points are returned.
            dataPruningOffset = n_drawn_points - n_drawn_data;
            double[] yData = new double[n_drawn_data];

            int size = histo[hDisplay].getDrawnData(yData, null, n_drawn_data, dataPruningOffset, hDisplay);
            if (size < 0)
                return null;

            if (rawData)
                yData = yData.Select(x => x / histo[hDisplay].yScale - histo[hDisplay].yShift).ToArray();

            // The array is shortened when fewer values came back than were requested.
            if (size < n_drawn_data)                // for 1-d data only
                Array.Resize(ref yData, size);

            return yData;
        }

        /// <summary>
        ///  acquire dispayed data in upright  
        /// </summary>
        /// <param name="hDisplay">A display window number; up to 16 windows can be used.</param>
        /// <returns>displayed data in upstairs; null if not applied</returns>
        public double[] GetDrawnXData(int hDisplay)
        {
            if (hDisplay < 0) hDisplay = 0;
            if (hDisplay >= n_display || histo[hDisplay] == null)
                return null;

            int n_drawn_points = histo[hDisplay].getNumberDrawnPoints();
            int n_drawn_data = histo[hDisplay].getNumberDrawnData(isTrendDisplay());

            dataPruningOffset = n_drawn_points - n_drawn_data;

            double[] xData = new double[n_drawn_data];

            int size = histo[hDisplay].getDrawnData(null, xData, n_drawn_data, dataPruningOffset, hDisplay);
            if (size < 0)
                return null;

            if (size < n_drawn_data)                // for 1-d data only
                Array.Resize(ref xData, size);

            return xData;
        }

        private bool NeedsPruning(int hDisplay)
        {
            return histo[hDisplay].getNeedsPruning();
        }

        private void SetNeedsPruning(int hDisplay, bool value)
        {
            histo[hDisplay].setNeedsPruning(value);
        }

        private void setlimit()
        {
            isZoomedFlag = false;
            zoomXmaxFlag = 0;
            if ((zooming & 4) != 0)
                zoomIndex = 0;

            for (int i = 0; i < 3; i++)
                sca[i].setscale();
        }

        public bool IsPointOnChart(Point p)
        {
            Region rg = new Region(this.ClientRectangle);
            bool b = rg.IsVisible(p);
            rg.Dispose();
            return b;
        }

        /// <summary>
        /// Clamps each frame margin so the margins stay within the client area, then derives all
        /// layout rectangles from them.
        /// </summary>
        private void scaleframe()
        {
            Rectangle rect = this.ClientRectangle;

            fLeft = frameWidth + frameLeftOffset;
            fRight = frameWidth + frameRightOffset;
            fTop = frameWidth + frameTopOffset;
            fBottom = frameWidth + frameBottomOffset;

            if (fLeft < 0) fLeft = 0;
            else if (fLeft >= rect.Width) fLeft = rect.Width - 1;

            if (fRight < 0) fRight = 0;
            else if (fRight + fLeft >= rect.Width)
                fRight = rect.Width - fLeft - 1;

            if (fTop < 0) fTop = 0;
            else if (fTop >= rect.Height) fTop = rect.Height - 1;

            if (fBottom < 0) fBottom = 0;
            else if (fBottom + fTop >= rect.Height)
                fBottom = rect.Height - fTop - 1;

            titleRect = new Rectangle(0, 0, rect.Width, fTop);

            // The display gaps shrink the plot area inside the frame. histRoundRect adds them
            // back, plus a 1-pixel border.
            aFrame.histRect = new Rectangle(fLeft + fLeftPixel, fTop + fTopPixel, rect.Width - fLeft - fRight - fLeftPixel - fRightPixel,
                                            rect.Height - fTop - fBottom - fTopPixel - fBottomPixel);
            aFrame.zoomIcon = new Rectangle(aFrame.histRect.X + aFrame.histRect.Width - aFrame.ZoomExtent,
                                            aFrame.histRect.Y + 1, aFrame.ZoomExtent - 1, aFrame.ZoomExtent - 1);
            histRoundRect = new Rectangle(aFrame.histRect.X - fLeftPixel - 1, aFrame.histRect.Y - fTopPixel - 1,
                aFrame.histRect.Width + fLeftPixel + fRightPixel + 2, aFrame.histRect.Height + fTopPixel + fBottomPixel + 2);

            xRect = new Rectangle(0, rect.Height - fBottom, rect.Width, fBottom);
            setTickRectangle(0);

            yRect = new Rectangle(0, 0, fLeft, rect.Height);
            yAxisRect = new Rectangle(rect.Width - fRight, 0, fRight, rect.Height);
            setTickRectangle(1);

            tagRect = new Rectangle(histRoundRect.Location, histRoundRect.Size);
            HistRectleftReference = aFrame.histRect.X + leftPixel;
            listTextBox.SetBounds(aFrame.histRect.X, aFrame.histRect.Y, aFrame.histRect.Width, aFrame.histRect.Height);
        }

        /// <summary>
        /// Places the tick and label rectangles for the axis, on the side given by leftBottom.
        /// </summary>
        private void setTickRectangle(int i)
        {
            Rectangle oppositeRect;
            if (sca[i].leftBottom)
            {
                sca[i].ticksRect = i == 0 ? xRect : yRect;
                oppositeRect = i == 0 ? titleRect : yAxisRect;
            }
            else
            {
                sca[i].ticksRect = i == 0 ? titleRect : yAxisRect;
                oppositeRect = i == 0 ? xRect : yRect;
            }

            // The secondary y axis always uses the side opposite the primary y axis, for both its
            // ticks and its labels.
            if (i == 1)		                // for Y secondary
            {
                sca[2].ticksRect = oppositeRect;
                sca[2].labelRect = sca[i].leftBottom != sca[i].leftBottLabel ?
                    sca[i].ticksRect : oppositeRect;
                sca[2].leftBottom = sca[i].leftBottom ? false : true;
                sca[2].leftBottLabel = sca[i].leftBottLabel ? false : true;
            }

            if (i == 0)
            {
                sca[i].labelRect = sca[i].leftBottom ? xRect : titleRect;
                return;
            }

            sca[i].labelRect = sca[i].leftBottom == sca[i].leftBottLabel ? sca[i].ticksRect : oppositeRect;
        }

        /// <summary>
        /// Histograms with more than 10000 points are not drawn here, and the method returns false
        /// for them.
        /// </summary>
        private bool drawOneHist(int num)
        {
            if (histo[num].npoints > 10000)
                return false;

            Graphics graphics = this.CreateGraphics();

            if (graphics == null) return false;
            graphics.SetClip(histRoundRect);
            // Histograms draw relative to the plot's origin, so the graphics are shifted there and
            // shifted back before disposal.
            graphics.TranslateTransform(aFrame.histRect.X, aFrame.histRect.Y);
            histo[num].drawhist(graphics, histo[num].stroke);
            graphics.TranslateTransform(-aFrame.histRect.X, -aFrame.histRect.Y);
            graphics.Dispose();

            return true;
        }

        internal void prepareDraw()
        {
            bool endless_flag = false;

            // The endless flag comes from the first persist entry, and is false when there is
            // none.
            if (persist.Length != 0 && persist[0] != null)
            {
                endless_flag = persist[0].endlessFlag;
            }

            prepareDraw(endless_flag, histIndex);
        }
    }
}
