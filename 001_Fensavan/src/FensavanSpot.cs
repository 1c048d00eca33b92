using System;
using System.Drawing;
using System.ComponentModel;
using FensavanTransport;

namespace Fensavan {
    /// ---------------------------------------------------------------------------------------
    /// <summary>
    ///     type converter class that can be used by the FensavanSpot class to have its serialized code in the forms designer</summary>
    /// ---------------------------------------------------------------------------------------
    public class SpotConverter : TypeConverter {
        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Retrieves the state of a component or object.</summary>
        /// <param name="context">
        ///     An ITypeDescriptorContext that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
        /// <returns>
        ///     <para>if true, then overridden GetProperties() will be called, otherwise base.GetProperties() will used</para></returns>
        /// ---------------------------------------------------------------------------------------
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            // Returning true lets the designer expand FensavanSpot as a nested group of properties in
            // the property grid.
            return true;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Retrieves the set of properties for FensavanSpot as a collection pairs. [descriptor, value]</summary>
        /// <param name="value">
        ///     an instance of object that is used in the construction of the state collection</param>
        /// <param name="context">
        ///     provides context information about the use of the converter using one or more of its member 'attributes'</param>
        /// <param name="attributes">
        ///     collection of attributes for this type of object, and are used as a filter to a subset of properties of the object</param>
        /// <returns>
        ///     <para>the properties (pairs) of the FensavanSpot object associated serialized and initialized in the forms designer</para></returns>
        /// ---------------------------------------------------------------------------------------
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                   object                         value,
                                                                   Attribute[]                    attributes) {
            // The same FensavanSpot property set is always returned. The value and attributes
            // arguments are ignored, so no filtering by attribute takes place.
            return TypeDescriptor.GetProperties(typeof(FensavanSpot));
        }
    }

    /// ---------------------------------------------------------------------------------------
    /// <summary>
    ///     The class for a hot spot style shape which receives a device value for display depiction</summary>
    /// ---------------------------------------------------------------------------------------
    [TypeConverter(typeof(SpotConverter))]
    public class FensavanSpot {
        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Constructor of the FensavanSpot class</summary>
        /// <param name="shape">
        ///     the parent FensavanShape object which will display this spot</param>
        /// ---------------------------------------------------------------------------------------
        public FensavanSpot(FensavanShape shape) {
            // The shape must be non-null and already sized. Its Width and Height are read on the
            // next line, and its hotSpot is replaced after that.
            this.shape = shape;
            // The spot starts at the center of the shape. For example, a 200x100 shape gives a
            // starting point of (100, 50).
            this.p = new Point(shape.Width / 2, shape.Height / 2);
            // Field initializers run before this constructor body does. At this point minRadius is
            // 5, the border color is Red and the interior color is Yellow.
            this.shape.hotSpot = new Spot(p, minRadius, spotColor, hotColor);
        }

        internal bool GetIsActive() {
            return this.isActive;
        }

        internal void SetIsActive(bool value) {
            // Setting the same value again does nothing, so shape.hotSpot is not touched in that
            // case.
            if(value == this.isActive)
                return;
            this.isActive = value;
            // The flag is also written into the shape's Spot, which keeps the designer Active
            // property and the drawn spot in step.
            shape.hotSpot.SetActive(value);
        }

        private FensavanShape shape;
        private bool isActive;
        private String spotServer;
        private String vertProperty;
        private String horzProperty;
        private String vertDevice;
        private String horzDevice;

        internal String getSpotServer() {
            // When nothing has been set, the shape's LinkServer is copied in on the first read and
            // kept. After that point, changes to the shape's link no longer reach this spot.
            if(this.spotServer == null) {
                this.spotServer = this.shape.LinkServer;
            }
            return this.spotServer;
        }

        internal void setSpotServer(String value) {
            // A null value is ignored. Once a server has been stored, it cannot be reset to follow
            // the shape's link again.
            if(value != null) {
                this.spotServer = value;
            }
        }

        internal String getVertDevice() {
            // When nothing has been set, the first read takes the shape's LinkDevice and caches
            // it.
            if(this.vertDevice == null) {
                this.vertDevice = this.shape.LinkDevice;
            }
            return this.vertDevice;
        }

        internal void setVertDevice(String value) {
            if(value != null) {
                this.vertDevice = value;
            }
        }

        internal String getHorzDevice() {
            // The horizontal device falls back to the same LinkDevice as the vertical one. Unless
            // both are set, both axes read from one device.
            if(this.horzDevice == null) {
                this.horzDevice = this.shape.LinkDevice;
            }
            return this.horzDevice;
        }

        internal void setHorzDevice(String value) {
            if(value != null) {
                this.horzDevice = value;
            }
        }

        internal String getVertProperty() {
            // When nothing has been set, the first read takes the shape's LinkProperty and caches
            // it.
            if(this.vertProperty == null) {
                this.vertProperty = this.shape.LinkProperty;
            }
            return this.vertProperty;
        }

        internal void setVertProperty(string value) {
            if(value != null) {
                this.vertProperty = value;
            }
        }

        internal String getHorzProperty() {
            // The horizontal property falls back to the same LinkProperty as the vertical one.
            if(this.horzProperty == null) {
                this.horzProperty = this.shape.LinkProperty;
            }
            return this.horzProperty;
        }

        internal void setHorzProperty(string value) {
            if(value != null) {
                this.horzProperty = value;
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     Setter method for the radius property</summary>
        /// <param name="value">
        ///     the radius value in the display coordinates</param>
        /// ---------------------------------------------------------------------------------------
        public void SetRadius(int value) {
            // If the value is unchanged, or lies outside [minRadius, maxRadius], it is ignored
            // without any error. With the defaults, only 5 to 10 is accepted.
            if(this.radius == value) 
                return;
            if((value < this.minRadius) || (value > maxRadius))
                return;
            this.radius = value;
            // The stored center is kept, and only the radius is pushed to the shape for redrawing.
            this.shape.SetHotSpot(this.p, value);
        }

        internal void SetMinRadius(int value) {
            if(this.minRadius == value) {
                return;
            }
            this.minRadius = value;
            // The spot is redrawn only at design time, so the designer shows the new minimum right
            // away. At run time the next data point picks it up.
            if(this.shape.IsDesignMode()) { 
                this.shape.SetHotSpot(this.p, value);
            }
        }

        internal int GetMinRadius() {
            return this.minRadius;
        }

        internal void SetMaxRadius(int value) {
            // No check against minRadius and no redraw happens here. The new limit first takes
            // effect on the next SetRadius or SetDataPoint call.
            this.maxRadius = value;
        }

        internal int GetMaxRadius() {
            return this.maxRadius;
        }

        internal Color GetSpotColor() {
            return this.spotColor;
        }

        internal void SetSpotColor(Color value) {
            // The shape refreshes only when the color actually changes, which avoids repainting
            // when the same value is assigned again.
            if(value == this.spotColor)
                return;
            this.spotColor = value;
            this.shape.Refresh();
        }

        internal Color GetHotColor() {
            return this.hotColor;
        }

        internal void SetHotColor(Color value) {
            if(value == this.hotColor)
                return;
            this.hotColor = value;
            this.shape.Refresh();
        }

        /// <summary>
        /// The write goes to whichever field the caller passes by ref, so each range property
        /// updates its own backing field.
        /// </summary>
        internal void SetSetting(ref double s, double value) {
            s = value;
        }

        internal double GetSetting(ref double s) {
            return s;
        }

        private int minRadius = 5;
        private int maxRadius = 10;
        private int radius = 5;

        private Color spotColor = Color.Red;
        private Color hotColor = Color.Yellow;

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter of the data point to display the position on the shape synoptic display</summary>
        /// <param name="x">
        ///     read-back position value on the horizontal axis</param>
        /// <param name="y">
        ///     read-back position value on the vertical axis</param>
        /// ---------------------------------------------------------------------------------------
        public void SetDataPoint(double x, double y) {
            // This passes the current radius, so the growth rule below always applies. Repeated
            // identical points make the spot grow, and a move resets it.
            SetDataPoint(x, y, radius);
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter of the data point to display the position on the shape synoptic display</summary>
        /// <param name="x">
        ///     read-back position value on the horizontal axis</param>
        /// <param name="y">
        ///     read-back position value on the vertical axis</param>
        /// <param name="radius">
        ///     current radius of the hot-spot</param>
        /// ---------------------------------------------------------------------------------------
        public void SetDataPoint(double x, double y, int radius) {
            // The raw read-back values are stored before any scaling takes place.
            this.xVal = x;
            this.yVal = y;

            var rect = this.shape.getShapeRectangle();
            int width = rect.Width;
            int height = rect.Height;

            // A value of zero maps to the center, and the span xMax - xMin maps to the full width.
            // For example, a width of 200 with a span of 20 and x = 5 gives 100 + 50 = 150.
            int newX = width / 2 + (int)(x * width / (this.xMax - this.xMin));
            // The vertical axis uses the same scaling as the horizontal one, with the height and
            // the span yMax - yMin.
            int newY = height / 2 + (int)(y * height / (this.yMax - this.yMin));
            // The growth rule applies only when the caller's radius equals the stored one. Any
            // other radius is used as given and skips the min/max logic.
            if(radius == this.radius) {
                if((p.X == newX) && (p.Y == newY)) {
                    // If the spot is still in the same place, it grows by 1 per call and stops at
                    // maxRadius. With the defaults, that is 5, 6, and so on up to 10.
                    if(radius < this.maxRadius) {
                        radius += 1;
                    }
                }
                else {
                    // Once the spot moves, it shrinks back to the minimum, so the growth only ever
                    // shows how long the beam has stayed in one place.
                    radius = this.minRadius;
                }
            }
            this.p = new Point(newX, newY);
            this.radius = radius;
            // The stored point and radius are updated before the shape redraws, which keeps them
            // consistent with what is on screen.
            this.shape.SetHotSpot(this.p, radius);
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter to enable the processing of data points on the spot</summary>
        /// <param name="value">
        ///     true 'enable'</param>
        /// ---------------------------------------------------------------------------------------
        public void SetActive(bool value) {
            // This writes only the shape's Spot flag. The isActive field behind the Active
            // property stays unchanged, so the two can end up disagreeing.
            this.shape.hotSpot.SetActive(value);
        }

        public bool GetActive() {
            return this.shape.hotSpot.GetActive();
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine getter for the border color property</summary>
        /// <returns>
        ///     border color of the spot</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The primary color of the hot spot")]
        public Color SpotColor {
            get {
                return GetSpotColor();
            }
            set {
                SetSpotColor(value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the hot (interior) color property</summary>
        /// <param name="value">
        ///     interior color of the spot</param>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The interior (hot) color of the hot spot")]
        public Color HotColor {
            get {
                return GetHotColor();
            }
            set {
                SetHotColor(value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the maximum radius property</summary>
        /// <returns>
        ///     maximum radius in display coordinates</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The maximum radius of the hot spot")]
        public int RadiusMaximum {
            get {
                return GetMaxRadius();
            }
            set {
                SetMaxRadius(value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the minimum radius property</summary>
        /// <returns>
        ///     minimum radius in display coordinates</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The minimum radius of the hot spot")]
        public int RadiusMinimum {
            get {
                return GetMinRadius();
            }
            set {
                SetMinRadius(value);
            }
        }


        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the horizontal maximum property</summary>
        /// <returns>
        ///     maximum horizontal value</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The horizontal maximum of the hotspot's readback value")]
        public double XMaximum {
            get {
                return GetSetting(ref this.xMax);
            }
            set {
                // The value is stored without a repaint. The new range is first used by the next
                // SetDataPoint call.
                SetSetting(ref xMax, value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the horizontal minimum property</summary>
        /// <returns>
        ///     minimum horizontal value</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The horizontal minimum of the hotspot's readback value")]
        public double XMinimum {
            get {
                return GetSetting(ref this.xMin);
            }
            set {
                SetSetting(ref xMin, value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the vertical maximum property</summary>
        /// <returns>
        ///     maximum vertical value</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The vertical maximum of the hotspot's readback value")]
        public double YMaximum {
            get {
                return this.GetSetting(ref this.yMax);
            }
            set {
                this.SetSetting(ref this.yMax, value);
            }
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        ///     routine setter for the vertical minimum property</summary>
        /// <returns>
        ///     minimum vertical value</returns>
        /// ---------------------------------------------------------------------------------------
        [Category("Fensavan.Transport")]
        [Description("The vertical minimum of the hotspot's readback value")]
        public double YMinimum {
            get {
                return this.GetSetting(ref this.yMin);
            }
            set {
                this.SetSetting(ref this.yMin, value);
            }
        }

        /// <summary>
        /// These range fields default to 0. SetDataPoint divides by max - min, so the ranges have
        /// to be configured before data arrives.
        /// </summary>
        internal double xMax;
        internal double xMin;
        internal double yMax;
        internal double yMin;

        internal double xVal;
        internal double yVal;
        /// <summary>
        /// This is the spot center in shape coordinates. SetDataPoint compares it with each new
        /// position to decide whether the spot grows or resets.
        /// </summary>
        internal Point p;

        /// <summary>
        /// DefaultValue(false) matches the field's initial state, so the designer serializes this
        /// property only when it is true.
        /// </summary>
        [Category("Fensavan.Display"), DefaultValue(false)]
        [Description("if 'true' then the synoptic shape will use the link property and device to obtain the hot spot position")]
        public bool Active {
            get {
                return this.GetIsActive();
            }
            set {
                this.SetIsActive(value);
            }
        }

        [Category("Fensavan.Transport")]
        [Description("The property which gives this hotspot's horizontal read-back position value")]
        [Browsable(true), TypeConverter(typeof(FensavanShape.SpotLinkPropertyConverter))]
        public String XPositionProperty {
            get {
                return this.getHorzProperty();
            }
            set {
                this.setHorzProperty(value);
            }
        }

        [Category("Fensavan.Transport")]
        [Description("The property which gives this hotspot's vertical read-back position value")]
        [Browsable(true), TypeConverter(typeof(FensavanShape.SpotLinkPropertyConverter))]
        public String YPositionProperty {
            get {
                return this.getVertProperty();
            }
            set {
                this.setVertProperty(value);
            }
        }

        [Category("Fensavan.Transport")]
        [Description("The device which gives this hotspot's horizontal read-back position value")]
        [Browsable(true), TypeConverter(typeof(FensavanShape.SpotLinkDeviceConverter))]
        public String XPositionDevice {
            get {
                return this.getHorzDevice();
            }
            set {
                this.setHorzDevice(value);
            }
        }

        [Category("Fensavan.Transport")]
        [Description("The device which gives this hotspot's vertical read-back position value")]
        [Browsable(true), TypeConverter(typeof(FensavanShape.SpotLinkDeviceConverter))]
        public String YPositionDevice {
            get {
                return this.getVertDevice();
            }
            set {
                this.setVertDevice(value);
            }
        }

        [Category("Fensavan.Transport")]
        [Description("The server which gives this hotspot's read-back position values")]
        [Browsable(true), TypeConverter(typeof(FensavanUserComponent.LinkServerConverter))]
        public String PositionServer {
            get {
                return this.getSpotServer();
            }
            set {
                this.setSpotServer(value);
            }
        }
    }
}
