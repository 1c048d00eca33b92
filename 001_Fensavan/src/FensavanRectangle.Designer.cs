using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Fensavan {
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(FensavanRectangle), "Rectangle")]
    public class FensavanRectangle : FensavanShape {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FensavanRectangle()
        {
            InitializeComponent();
            setShapeType(ShapeTypes.rectangle);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FensavanRectangle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FensavanRectangle";
            this.ResumeLayout(false);

        }

        #endregion

        [Category("Fensavan.Display"), Description("establishes the specific rectangle shape")]
        public QuadrilateralType RectangleShape {
            get { return quadType; }
            set { setQuadrilateralType(value);}
        }

        [Category("Fensavan.Display"), Description("establishes the length (in percent of drawn width) of the top leg of the rectangle")]
        public int FractionTop {
            get { return quadTop; }
            set { setQuadTop(value); }
        }

        [Category("Fensavan.Display"), Description("establishes the length (in percent of drawn width) of the bottom leg of the rectangle")]
        public int FractionBottom {
            get { return quadBot; }
            set { setQuadBottom(value); }
        }

        [Category("Fensavan.Display"), Description("gives the fraction (0 to 1) of the rectangle to be filled with the fill color.")]
        public float FractionFilled {
            get { return relFilled; }
            set { setFractionFilled(value); }
        }

        [Category("Fensavan.Display"), Description("get/set hot spot parameters")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FensavanSpot Spot {
            get { return getFensavanHotSpot(); }
            set { setFensavanHotSpot(value); }
        }

        [Category("Fensavan.Display"), Description("Determines whether treshold violations are added to the application's trip log")]
        public bool AddToTripLog {
            get { return needsTripLogSetting; }
            set { setNeedsTripLog(value); }
        }

    }
}
