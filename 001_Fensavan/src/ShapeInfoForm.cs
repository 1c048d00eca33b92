/*
 * Builds a topmost, fixed-width window with a status line, a one-column value table with one row
 * per given description, and an optional yellow information box below it. Form height comes from
 * the table's row count plus the box. A static helper picks a numeric format string from a value's
 * magnitude.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Fensavan
{
    class ShapeInfoForm : Form
    {
        private IContainer components = null;
        internal FensavanTable infoTable;
        private Label StatusLabel;
        internal Label StatusValue;
        internal Label InfoLabel;

        internal bool hasToolTipText;

        /// <summary>
        /// Each description adds a 30-pixel table row. With nStatusLines of zero or less, InfoLabel
        /// keeps its default settings and the form ends at the table.
        /// </summary>
        public ShapeInfoForm(string[] rowDesriptions, int nStatusLines)
        {
            InitializeComponent(rowDesriptions, nStatusLines);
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
        private void InitializeComponent(string[] rowDesriptions, int nstatus)
        {
            AddressEditor addressEditor = new Fensavan.AddressEditor();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FensavanMagnet));
            this.infoTable = new Fensavan.FensavanTable();
            this.StatusLabel = new Label();
            this.StatusValue = new Label();
            this.InfoLabel = new Label();
            this.SuspendLayout();

            int nrows = rowDesriptions.Length;
            //
            // infoTable
            //
            this.infoTable.AddressEditor = addressEditor;
            this.infoTable.AllowSelections = true;
            this.infoTable.ApplyFensavanLinkUpdateAfterAutoUpdate = false;
            this.infoTable.ApplyBackColorListToColumns = false;
            this.infoTable.ApplyForeColorListToColumns = false;
            this.infoTable.AutoLinkAttach = false;
            this.infoTable.AutoLinkCapacity = 1;
            this.infoTable.AutoLinkUpdate = false;
            this.infoTable.Blink = FensavanUserComponent.BlinkMode.off;
            this.infoTable.BlinkIntensity = 50;
            this.infoTable.BlinkInterval = 500;
            this.infoTable.BlinkSlot = 0;
            this.infoTable.BrowsingServiceAvailable = true;
            this.infoTable.Description = null;
            this.infoTable.DescriptionColumnSize = 50;
            this.infoTable.DescriptionFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.infoTable.DescriptionHeader = "";
            this.infoTable.DescriptionList = rowDesriptions;
            this.infoTable.DisplayAsBits = false;
            this.infoTable.DisplayBitMask = uint.MaxValue;
            this.infoTable.DisplayBitsStyle = FensavanTable.DisplayBitsStyleSetting.on_off;
            this.infoTable.DisplayFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.infoTable.ErrorValue = "";
            this.infoTable.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.infoTable.ForeColor = Color.Black;
            this.infoTable.HeaderBorderStyle = TableLayoutPanelCellBorderStyle.InsetDouble;
            this.infoTable.HeaderForeColor = SystemColors.ControlText;
            this.infoTable.InputBackColor = Color.White;
            this.infoTable.InputForeColor = SystemColors.ControlText;
            this.infoTable.InputForeColorOutOfSync = Color.DarkRed;
            this.infoTable.LabelBackColor = SystemColors.Control;
            this.infoTable.LabelBackColorList.Value = "";
            this.infoTable.LabelBorderStyle = BorderStyle.None;
            this.infoTable.LabelForeColor = Color.MidnightBlue;
            this.infoTable.LabelForeColorList.Value = "";
            this.infoTable.LabelHiWarnBackColor = Color.Empty;
            this.infoTable.LabelHiWarnForeColor = Color.Empty;
            this.infoTable.LabelLowWarnBackColor = Color.Empty;
            this.infoTable.LabelLowWarnForeColor = Color.Empty;
            this.infoTable.LinkGrouped = true;
            this.infoTable.LinkInputValue = "";
            this.infoTable.Location = new Point(16, 46);
            this.infoTable.MaximumRows = 30;
            this.infoTable.Name = "infoTable";
            this.infoTable.NumberBlinkSlots = 2;
            this.infoTable.NumberColumns = 1;
            this.infoTable.NumberInputColumns = 1;
            this.infoTable.NumberRows = nrows;
            this.infoTable.Precision = 4;
            this.infoTable.ReadOnly = false;
            this.infoTable.SelectionBackColor = Color.LightSteelBlue;
            this.infoTable.SelectionForeColor = SystemColors.ControlText;
            this.infoTable.ShowDescriptionColumn = true;
            this.infoTable.ShowHeader = false;
            this.infoTable.ShowInputColumn = false;
            this.infoTable.Size = new System.Drawing.Size(256, nrows * 30);
            this.infoTable.TabIndex = 0;
            this.infoTable.TableAutoScroll = true;
            this.infoTable.TableBorderStyle = TableLayoutPanelCellBorderStyle.None;
            this.infoTable.TableDescriptionAlignment = ContentAlignment.MiddleRight;
            this.infoTable.TableValueAlignment = ContentAlignment.MiddleLeft;
            this.infoTable.ThresholdHighWarn = 1E+100;
            this.infoTable.ThresholdList.Thresholds = "";
            this.infoTable.ThresholdLowWarn = -1E+100;
            this.infoTable.ThresholdMatch = "";
            this.infoTable.ToolTipText = "";
            this.infoTable.Units = "";
            this.infoTable.ValueHeader = "";
            //
            // StatusLabel
            //
            this.StatusLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.StatusLabel.ForeColor = Color.Teal;
            this.StatusLabel.Location = new Point(20, 12);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(70, 21);
            this.StatusLabel.TabIndex = 1;
            this.StatusLabel.Text = "Status :";
            this.StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // StatusValue
            //
            this.StatusValue.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.StatusValue.ForeColor = Color.Teal;
            this.StatusValue.Location = new Point(90, 12);
            this.StatusValue.Name = "StatusValue";
            this.StatusValue.Size = new System.Drawing.Size(170, 21);
            this.StatusValue.TabIndex = 2;
            this.StatusValue.Text = "???";
            this.StatusValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // InfoLabel
            //

            int fheight = infoTable.Location.Y + infoTable.Size.Height;
            if(nstatus > 0)
            {
                int n = nstatus*16;
                this.InfoLabel.BackColor = Color.LightGoldenrodYellow;
                this.InfoLabel.BorderStyle = BorderStyle.FixedSingle;
                this.InfoLabel.Location = new Point(18, fheight + 4);
                this.InfoLabel.Name = "InfoLabel";
                this.InfoLabel.Size = new System.Drawing.Size(254, n);
                this.InfoLabel.TabIndex = 3;
                this.InfoLabel.Text = "additional information";
                fheight += this.InfoLabel.Height + 8;
            }
            //
            // SynopticShapeInfoForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, fheight);
            this.Controls.Add(infoTable);
            this.Controls.Add(StatusValue);
            this.Controls.Add(StatusLabel);
            this.Controls.Add(InfoLabel);
            this.MaximumSize = new System.Drawing.Size(300, Size.Height);
            this.MinimumSize = new System.Drawing.Size(300, Size.Height);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SynopticShapeInfoForm";
            this.ShowIcon = false;
            this.Text = "SynopticShapeInfoForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// 150 gives "F1", -42.5 gives "F2" and 3.2 gives "F3".
        /// </summary>
        internal static String GetDisplayPrecision(double value)
        {
            if (Math.Abs(value) >= 100.0)
                return "F1";
            if (Math.Abs(value) >= 10.0)
                return "F2";
            if (Math.Abs(value) >= 0.0)
                return "F3";
            else
                return "F4";
        }
    }
}
