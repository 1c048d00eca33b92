/*
 * Holds which of the four axis limits (X min, X max, Y min, Y max) were set by auto-scaling, along
 * with a display handle. The constructor fixes all values, and the getters only read them back.
 */
using System;

namespace Fensavan.FensavanChartUtil
{
    public class FensavanAutoScaleEvent
    {
        private Boolean xMinAutoScaled;
        private Boolean xMaxAutoScaled;
        private Boolean yMinAutoScaled;
        private Boolean yMaxAutoScaled;
        private Int32 hDisplay = -1;

        /// <summary>
        /// Arguments run X min, X max, Y min, Y max, then the handle that GetDisplayHandle returns.
        /// </summary>
        public FensavanAutoScaleEvent(Boolean xMin, Boolean xMax, Boolean yMin, Boolean yMax, Int32 hDisplay)
        {
            xMinAutoScaled = xMin;
            xMaxAutoScaled = xMax;
            yMinAutoScaled = yMin;
            yMaxAutoScaled = yMax;
            this.hDisplay = hDisplay;
        }
        public Boolean GetXMinAutoScaled() { return xMinAutoScaled; }
        public Boolean GetXMaxAutoScaled() { return xMaxAutoScaled; }
        public Boolean GetYMinAutoScaled() { return yMinAutoScaled; }
        public Boolean GetYMaxAutoScaled() { return yMaxAutoScaled; }
        public Int32 GetDisplayHandle() { return hDisplay; }
    }
}
