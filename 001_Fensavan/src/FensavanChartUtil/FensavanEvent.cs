/*
 * Carries one chart notification in one of three forms, chosen by the constructor: a link id and
 * error, mouse data (pixel point, axis-unit position, histogram index, area code and the original
 * MouseEventArgs), or a zoom rectangle with a secondary Y range. Fields the chosen constructor
 * does not set keep their defaults (0, null or an empty Point). Link id and status come from the
 * chart's current Link when there is one, so they reflect the link at call time, not at
 * construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan.FensavanChartUtil
{
    public class FensavanEvent
    {
        protected Int32 event_type;
        protected Int32 link_id;
        protected Int32 link_error;

        protected Int32 histo_index;
        protected Point mouse_point;
        protected double mouseUserX;
        protected double mouseUserY;
        protected double mouseUserSecondY;

        protected double zoomX1, zoomY1;
        protected double zoomX2, zoomY2;
        protected double secondaryYMin;
        protected double secondaryYMax;
        protected MouseEventArgs mouseEvent;

        protected Int32 outsideHistoRect;
        private FensavanChart chart;
        /// <summary>
        /// Event type codes that GetEventType is compared against: 1–8 for mouse activity, 10 for
        /// receive and 11 for annotation.
        /// </summary>
        public static readonly Int32 FENSAVAN_MOUSE_MOVE_EVENT = 1;
        public static readonly Int32 FENSAVAN_MOUSE_CLICK_EVENT = 2;
        public static readonly Int32 FENSAVAN_MOUSE_ZOOM_EVENT = 3;
        public static readonly Int32 FENSAVAN_MOUSE_ENTER_EVENT = 4;
        public static readonly Int32 FENSAVAN_MOUSE_EXIT_EVENT = 5;
        public static readonly Int32 FENSAVAN_MOUSE_DCLICK_EVENT = 6;
        public static readonly Int32 FENSAVAN_MOUSE_PRESSED_EVENT = 7;
        public static readonly Int32 FENSAVAN_MOUSE_DRAG_EVENT = 8;


        public static readonly Int32 FENSAVAN_RECEIVE_EVENT = 10;

        public static readonly Int32 FENSAVAN_ANNOTATION_EVENT = 11;

        /// <summary>
        /// Link-status form. The stored id and error are used only as fallbacks by GetLinkId and
        /// GetLinkError when the chart or its link is null.
        /// </summary>
        public FensavanEvent(FensavanChart chart, Int32 eventId, Int32 linkId, Int32 error)
        {
            this.event_type = eventId;
            this.link_id = linkId;
            this.link_error = error;
            this.chart = chart;
        }

        /// <summary>
        /// Mouse form. x and y become the pixel point. The user values are the pointer position in
        /// axis units for the primary and secondary Y axes. mArea is handed back unchanged by
        /// GetframeClick.
        /// </summary>
        public FensavanEvent(FensavanChart chart, Int32 eventId, Int32 histIndex, Int32 x, Int32 y, double userx, double usery,
                  double userSecondy, MouseEventArgs mEvent, int mArea)
        {
            this.event_type = eventId;
            this.histo_index = histIndex;
            this.mouse_point = new Point(x, y);
            this.mouseUserX = userx;
            this.mouseUserY = usery;
            this.mouseUserSecondY = userSecondy;
            this.mouseEvent = mEvent;
            this.outsideHistoRect = mArea;
            this.chart = chart;
        }

        /// <summary>
        /// Zoom form. Note the argument order xMin, yMin, xMax, yMax, which is stored as the X1/Y1
        /// and X2/Y2 corners; the secondary Y limits follow, minimum first.
        /// </summary>
        public FensavanEvent(FensavanChart chart, Int32 eventId, double xMin, double yMin, double xMax, double yMax,
                         double secondaryYMin, double secondaryYMax)
        {
            this.event_type = eventId;
            this.zoomX1 = xMin;
            this.zoomY1 = yMin;
            this.zoomX2 = xMax;
            this.zoomY2 = yMax;
            this.secondaryYMax = secondaryYMax;
            this.secondaryYMin = secondaryYMin;
            this.chart = chart;
        }
        public Int32 GetEventType() { return event_type; }
        /// <summary>
        /// Prefers the chart's live Link. With no chart or no link, it returns the id given to the
        /// link-status constructor, or 0 for the other two forms.
        /// </summary>
        public Int32 GetLinkId()
        {
            if (this.chart != null)
            {
                Link pLink = this.chart.GetLink();
                if (pLink != null)
                {
                    return pLink.GetLinkId();
                }
            }
            return link_id;
        }
        /// <summary>
        /// Uses the same fallback order as GetLinkId, but returns the link's status instead of its
        /// id.
        /// </summary>
        public Int32 GetLinkError()
        {
            if (this.chart != null)
            {
                Link pLink = this.chart.GetLink();
                if (pLink != null)
                {
                    return pLink.GetStatus();
                }
            }
            return link_error;
        }
        /// <summary>
        /// Returns null when no chart was given; otherwise returns whatever link the chart reports
        /// now.
        /// </summary>
        public Link GetLink()
        {
            if (this.chart == null)
            {
                return null;
            }
            return this.chart.GetLink();
        }
        public Int32 GetArrayIndex() { return histo_index; }
        public Point GetMousePoint() { return mouse_point; }
        public double GetMousePositionX() { return mouseUserX; }
        public double GetMousePositionY() { return mouseUserY; }
        public double GetMousePositionSecondY() { return mouseUserSecondY; }
        public double GetZoomXMin() { return zoomX1; }
        public double GetZoomYMin() { return zoomY1; }
        public double GetZoomXMax() { return zoomX2; }
        public double GetZoomYMax() { return zoomY2; }
        public double GetSecondaryYMax() { return secondaryYMax; }
        public double GetSecondaryYMin() { return secondaryYMin; }
        public MouseEventArgs GetmouseEvent() { return mouseEvent; }
        public Int32 GetframeClick() { return outsideHistoRect; }
    }
}
