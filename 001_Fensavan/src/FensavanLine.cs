/*
 * FensavanLine is a line-shaped control built on FensavanShape. Its constructor runs the designer
 * setup and then sets the shape type to line. Several inherited-looking display settings are
 * redeclared as plain auto-properties that are hidden from the property grid and from
 * IntelliSense. They only hold values in this class. The visible line properties read base-class
 * fields and write through base-class setter methods, so any checks or redraws happen in those
 * setters.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Fensavan
{
    /// <summary>
    /// Line variant of FensavanShape; shape-type setup happens after InitializeComponent in the
    /// constructor.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap( typeof(Fensavan.FensavanLine), "Line" )]    // note that the name MUST match the name of the image 
    public class FensavanLine : FensavanShape
    {
        private System.ComponentModel.IContainer components;
        public FensavanLine()
            : base()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the line shape type is set once the designer's
            // scaling and name are in place.
            setShapeType(ShapeTypes.line);
        }

        // no longer required hide
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int CornerRadius { get; set; }
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int RotationAngle { get; set; }
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color FillColor { get; set; }
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public GradientStyleEnum GradientStyle { get; set; }
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public GradientEnum Gradient { get; set; }
        /// <summary>
        /// This auto-property is separate from the borderColor field, so setting it does not change
        /// the drawn line color; LineColor does that.
        /// </summary>
        [Category("Fensavan.Display")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Color BorderColor { get; set; }

        #region properties

        // these properties mirror those above
        [Category("Fensavan.Display")]
        [Description("line color")]
        public Color LineColor
        {
            // Reads the same borderColor field that the hidden BorderColor property does not
            // touch; writes go through setBorderColor.
            get { return borderColor; }
            set { setBorderColor(value); }
        }
        [Category("Fensavan.Display")]
        [Description("draw line from bottom left to top right")]
        public bool BottomToTop
        {
            get { return botToTop; }
            set { SetBottomToTop(value); }
        }
        [Category("Fensavan.Display")]
        [Description("determines the proper bounding region height to width ratio for which a straight line is drawn")]
        public int StraightLineAspectRatio
        {
            // Has no backing field here; both directions go through the base get/set methods for
            // the straight-line aspect.
            get { return getStraightLineAspect(); }
            set { setStraightLineAspect(value); }
        }
        [Category("Fensavan.Display")]
        [Description("if either LeftArrow or RightArrow is set to true: sets the size of the arrow drawn.")]
        public int ArrowSize
        {
            get { return lineArrowSize; }
            set { setLineArrowSize(value); }
        }
        [Category("Fensavan.Display")]
        [Description("if true draws an arrow on the left hand side of the line")]
        public bool LeftArrow
        {
            get { return lineLeftArrow; }
            set { setLineLeftArrow(value); }
        }
        [Category("Fensavan.Display")]
        [Description("if true draws an arrow on the right hand side of the line")]
        public bool RightArrow
        {
            get { return lineRightArrow; }
            set { setLineRightArrow(value); }
        }
        [Category("Fensavan.Display")]
        [Description("height of optional text area (otherwise text is overlayed)")]
        public int TextRectangleHeight
        {
            // The text area size is stored in the base extraHeight and extraWidth fields that this
            // property and TextRectangleWidth expose.
            get { return extraHeight; }
            set { setExtraHeight(value); }
        }
        [Category("Fensavan.Display")]
        [Description("width of optional text area (otherwise text is overlayed)")]
        public int TextRectangleWidth
        {
            get { return extraWidth; }
            set { setExtraWidth(value); }
        }

        [Category("Fensavan.Display")]
        [Description("sets the arc start angle in degrees relative to the X axis (0 to 360)")]
        public float StartAngle
        {
            // Returns the stored arcStartAngle field; whatever setStartAngle does to the value
            // shows up here.
            get { return arcStartAngle; }
            set { setStartAngle(value); }
        }

        [Category("Fensavan.Display")]
        [Description("sets the arc sweep angle in degrees (> 0 and <= 180); 0 = straight line")]
        public float SweepAngle
        {
            get { return arcSweepAngle; }
            set { setSweepAngle(value); }
        }
        #endregion

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null unless set elsewhere,
            // and the null check keeps Dispose from failing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while font-based autoscaling and the name are set;
        /// ResumeLayout(false) resumes without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FensavanLine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FensavanLine";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
