using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Fensavan
{
    [
        ToolboxItem(true),
        ToolboxBitmap(typeof(FensavanCavity), "Cavity")
    ]
    public class FensavanCavity : FensavanShape
    {
        private System.ComponentModel.IContainer components = null;

        public FensavanCavity()
        {
            InitializeComponent();
            this.MinimumSize = new Size(20, 20);
            this.gap = 10;
            setShapeType(ShapeTypes.cavity);
        }

        internal void setGapSizeFromNumCells()
        {
            int cw = this.Width / ncells;
            gap = Math.Min(10, cw / 3);
            int cavitywidth = (this.Width - gap * (ncells - 1)) / ncells;
            while (cavitywidth < gap)
            {
                gap--;
                cavitywidth = (this.Width - gap * (ncells - 1)) / ncells;
            }
        }

        private void setNumCells(int value)
        {
            if (value < 1)
            {
                value = 1;
            }
            if (value > 10)
            {
                value = 10;
            }
            this.ncells = value;
            setGapSizeFromNumCells();
            this.Refresh();
        }

        [
            Category("Fensavan.Display"),
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never)
        ]
        public int CornerRadius
        {
            get;
            set;
        }

        [
            Category("Fensavan.Display"),
            Description("get/set the number of cavity cells (1 to 10)")
        ]
        public int NumberCells
        {
            get { return this.ncells; }
            set { this.setNumCells(value); }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
