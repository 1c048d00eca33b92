/*
 * Shows linked values in a grid on a TableLayoutPanel. rebuild lays out an optional header row, an
 * optional description column, the value columns and optional text-box input columns. It reuses
 * the TableRow objects in tblLst, so their labels and texts survive a resize. Link updates reach
 * defaultUpdate, which the constructor registers. defaultUpdate finds the link's column with
 * columnOf, writes one value per row, and colours each label by checkThreshold, or else by the
 * colour lists of the other partial part. Layout properties call rebuild at once. Fonts, colours,
 * alignments and headers are only read by rebuild, so they show at the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Table of linked values: one row per element (with a description label), one value column
    /// per link (LinkAddress first, then the LinkList entries), optional input columns. Each column
    /// is checked against its threshold list entry ("low:high" or a text to match) and shown in
    /// the warning colours when it violates it.
    /// </summary>
    [ToolboxItem(true)]
    public partial class FensavanTable : FensavanUserComponent
    {
        public enum DisplayBitsStyleSetting { on_off, one_zero, true_false }

        /// <summary>
        /// Holds one value label. TableRow keeps one of these per value column, in column order.
        /// </summary>
        public class TableCell
        {
            public Label valLab = new Label();
        }

        /// <summary>
        /// Holds one row's controls, kept across rebuilds. cells has NumberColumns entries and
        /// inputs has one per input column, or none while inputs are hidden.
        /// </summary>
        public class TableRow
        {
            public Label dscLab = new Label();
            public List<TableCell> cells = new List<TableCell>();
            public List<TextBox> inputs = new List<TextBox>();
        }

        /// <summary>
        /// Has exactly numberRows entries after each rebuild, and row r of this list is drawn at
        /// grid row r, or r + 1 when a header is shown.
        /// </summary>
        public List<TableRow> tblLst = new List<TableRow>();
        private readonly TableLayoutPanel panel = new TableLayoutPanel();
        private readonly List<Label> headers = new List<Label>();
        private int numberRows = 1;
        private int numberColumns = 1;
        private int numberInputColumns;
        private int maximumRows = 256;
        private string thresholdList = "";
        private string[] descriptionList = new string[0];
        /// <summary>
        /// The row painted in the selection colours, or null when no row is selected.
        /// </summary>
        private TableRow selectedRow;
        private bool showHeader, showDescription = true, showInput;

        public FensavanTable() : base()
        {
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            // Runs rebuild once here, so the default 1 × 1 grid exists before any update arrives.
            SetDefaultUpdater(defaultUpdate);
            rebuild();
            StartLateInitialization();
        }

        #region designer properties

        [Category("Fensavan.Display")]
        public int NumberRows
        {
            get { return numberRows; }
            set
            {
                // Clamped to 0..maximumRows; with the default maximum of 256, setting 300 gives
                // 256 rows.
                numberRows = Math.Max(0, Math.Min(maximumRows, value));
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public int NumberColumns
        {
            get { return numberColumns; }
            set
            {
                // At least one value column always exists, so column 0 (the LinkAddress column)
                // can be written.
                numberColumns = Math.Max(1, value);
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public int NumberInputColumns
        {
            get { return numberInputColumns; }
            set
            {
                numberInputColumns = Math.Max(0, value);
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public int MaximumRows
        {
            get { return maximumRows; }
            set
            {
                // When lowering the maximum below the current row count, it shrinks the table
                // through NumberRows, which also rebuilds. Otherwise no rebuild happens.
                maximumRows = Math.Max(1, value);
                if (numberRows > maximumRows)
                    NumberRows = maximumRows;
            }
        }

        [Category("Fensavan.Display")]
        public bool ShowHeader
        {
            get { return showHeader; }
            set
            {
                showHeader = value;
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public bool ShowDescriptionColumn
        {
            get { return showDescription; }
            set
            {
                showDescription = value;
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public bool ShowInputColumn
        {
            get { return showInput; }
            set
            {
                showInput = value;
                rebuild();
            }
        }

        [Category("Fensavan.Display")]
        public int DescriptionColumnSize
        {
            get;
            set;
        } = 80;

        [Category("Fensavan.Display")]
        public string DescriptionHeader
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display")]
        public string ValueHeader
        {
            get;
            set;
        } = "";

        [Category("Fensavan.Display")]
        public string[] DescriptionList
        {
            get { return descriptionList; }
            set
            {
                // A null list counts as empty. Unlike the layout properties, this relabels the
                // existing rows in place without a rebuild.
                descriptionList = value ?? new string[0];
                applyDescriptions();
            }
        }
        [Category("Fensavan.Display")]
        public Font DescriptionFont
        {
            get;
            set;
        } = SystemFonts.DefaultFont;

        [Category("Fensavan.Display")]
        public Font DisplayFont
        {
            get;
            set;
        } = SystemFonts.DefaultFont;

        [Category("Fensavan.Display")]
        public bool DisplayAsBits
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public uint DisplayBitMask
        {
            get;
            set;
        } = uint.MaxValue;

        [Category("Fensavan.Display")]
        public DisplayBitsStyleSetting DisplayBitsStyle
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public bool AllowSelections
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public bool TableAutoScroll
        {
            get { return panel.AutoScroll; }
            set { panel.AutoScroll = value; }
        }

        [Category("Fensavan.Display")]
        public TableLayoutPanelCellBorderStyle TableBorderStyle
        {
            get { return panel.CellBorderStyle; }
            set { panel.CellBorderStyle = value; }
        }

        [Category("Fensavan.Display")]
        public TableLayoutPanelCellBorderStyle HeaderBorderStyle
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public BorderStyle LabelBorderStyle
        {
            get;
            set;
        }

        [Category("Fensavan.Display")]
        public ContentAlignment TableDescriptionAlignment
        {
            get;
            set;
        } = ContentAlignment.MiddleLeft;

        [Category("Fensavan.Display")]
        public ContentAlignment TableValueAlignment
        {
            get;
            set;
        } = ContentAlignment.MiddleRight;

        [Category("Fensavan.Display")]
        public Color HeaderForeColor
        {
            get;
            set;
        } = SystemColors.ControlText;

        [Category("Fensavan.Display")]
        public Color LabelBackColor
        {
            get;
            set;
        } = SystemColors.Control;

        [Category("Fensavan.Display")]
        public Color LabelForeColor
        {
            get;
            set;
        } = SystemColors.ControlText;

        [Category("Fensavan.Display")]
        public Color LabelHiWarnBackColor
        {
            get;
            set;
        } = Color.Red;

        [Category("Fensavan.Display")]
        public Color LabelHiWarnForeColor
        {
            get;
            set;
        } = Color.White;

        [Category("Fensavan.Display")]
        public Color LabelLowWarnBackColor
        {
            get;
            set;
        } = Color.Yellow;

        [Category("Fensavan.Display")]
        public Color LabelLowWarnForeColor
        {
            get;
            set;
        } = Color.Black;

        [Category("Fensavan.Display")]
        public Color InputBackColor
        {
            get;
            set;
        } = Color.White;

        [Category("Fensavan.Display")]
        public Color InputForeColor
        {
            get;
            set;
        } = SystemColors.ControlText;

        [Category("Fensavan.Display"),
            Description("input text that differs from the shown value")]
        public Color InputForeColorOutOfSync
        {
            get;
            set;
        } = Color.DarkRed;

        [Category("Fensavan.Display")]
        public Color SelectionBackColor
        {
            get;
            set;
        } = Color.LightSteelBlue;

        [Category("Fensavan.Display")]
        public Color SelectionForeColor
        {
            get;
            set;
        } = SystemColors.ControlText;

        [Category("Fensavan.Display")]
        [Description("per value column: \"low:high\" or a text to match, separated by ';'")]
        [Editor(typeof(ThresholdListEditor), typeof(UITypeEditor))]
        public ThresholdListEditorValue ThresholdList
        {
            get { return new ThresholdListEditorValue(thresholdList, this); }
            // Stores only the string. The new thresholds are used from the next link update on,
            // and labels already coloured keep their colours until then.
            set { SetThresholdListString(value == null ? "" : value.Thresholds); }
        }

        public string GetThresholdListString()
        {
            return thresholdList;
        }

        public void SetThresholdListString(string value)
        {
            // Entries are separated by ';', and entry k applies to value column k. A null value
            // becomes an empty string, so every column falls back to the ThresholdHighWarn,
            // ThresholdLowWarn and ThresholdMatch checks.
            thresholdList = value ?? "";
        }

        #endregion

        #region layout

        /// <summary>
        /// Clears and refills the panel from scratch, inside SuspendLayout and ResumeLayout so the
        /// layout is computed once. For example, with a description column, 3 value columns and
        /// shown inputs with NumberInputColumns 0, there are 1 + 3 + 1 = 5 columns. The description
        /// column gets DescriptionColumnSize pixels and the other 4 get 25 % each.
        /// </summary>
        private void rebuild()
        {
            panel.SuspendLayout();
            panel.Controls.Clear();
            panel.ColumnStyles.Clear();
            panel.RowStyles.Clear();
            int cols = (showDescription ? 1 : 0) + numberColumns + (showInput ? Math.Max(1, numberInputColumns) : 0);
            panel.ColumnCount = cols;
            if (showDescription) panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, DescriptionColumnSize));
            for (int c = showDescription ? 1 : 0; c < cols; c++)
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / Math.Max(1, cols - (showDescription ? 1 : 0))));
            // One extra grid row goes on top for the header, which is why the data rows below
            // start at y = r + 1 in that case.
            panel.RowCount = numberRows + (showHeader ? 1 : 0);
            headers.Clear();
            if (showHeader)
            {
                int c = 0;
                if (showDescription) panel.Controls.Add(header(DescriptionHeader), c++, 0);
                // Header labels are added for the description and value columns only, and every
                // value column shows the same ValueHeader text.
                for (int k = 0; k < numberColumns; k++) panel.Controls.Add(header(ValueHeader), c++, 0);
            }
            while (tblLst.Count < numberRows) tblLst.Add(new TableRow());
            // Removes surplus rows from the end, so shrinking and regrowing gives new, empty rows.
            if (tblLst.Count > numberRows) tblLst.RemoveRange(numberRows, tblLst.Count - numberRows);
            for (int r = 0; r < numberRows; r++)
            {
                TableRow row = tblLst[r];
                int y = r + (showHeader ? 1 : 0), c = 0;
                panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                if (showDescription)
                {
                    style(row.dscLab, DescriptionFont, TableDescriptionAlignment);
                    // A description list shorter than the table leaves the remaining descriptions
                    // blank.
                    row.dscLab.Text = r < descriptionList.Length ? descriptionList[r] : "";
                    panel.Controls.Add(row.dscLab, c++, y);
                }
                while (row.cells.Count < numberColumns) row.cells.Add(new TableCell());
                if (row.cells.Count > numberColumns) row.cells.RemoveRange(numberColumns, row.cells.Count - numberColumns);
                foreach (TableCell cell in row.cells)
                {
                    style(cell.valLab, DisplayFont, TableValueAlignment);
                    panel.Controls.Add(cell.valLab, c++, y);
                }
                // Showing inputs always gives at least one input column, even when
                // NumberInputColumns is 0.
                int inputs = showInput ? Math.Max(1, numberInputColumns) : 0;
                while (row.inputs.Count < inputs) row.inputs.Add(newInput());
                if (row.inputs.Count > inputs) row.inputs.RemoveRange(inputs, row.inputs.Count - inputs);
                foreach (TextBox t in row.inputs) panel.Controls.Add(t, c++, y);
            }
            panel.ResumeLayout();
        }

        private Label header(string text)
        {
            Label l = new Label { Text = text, ForeColor = HeaderForeColor, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            headers.Add(l);
            return l;
        }

        /// <summary>
        /// Resets each label to the base label colours, so any warning or selection colour is lost
        /// on a rebuild until the next update or click.
        /// </summary>
        private void style(Label l, Font font, ContentAlignment align)
        {
            l.Dock = DockStyle.Fill;
            l.AutoSize = false;
            // AutoSize is off, so the height is set here: the font height plus 6 pixels.
            l.Height = font.Height + 6;
            l.Font = font;
            l.TextAlign = align;
            l.BorderStyle = LabelBorderStyle;
            l.BackColor = LabelBackColor;
            l.ForeColor = LabelForeColor;
            // Removes the handler before adding it because the same labels are styled on every
            // rebuild. Adding it alone would attach it once more each time, and one click would
            // then toggle the selection several times.
            l.Click -= rowClicked;
            l.Click += rowClicked;
        }

        private TextBox newInput()
        {
            TextBox t = new TextBox { Dock = DockStyle.Fill, BackColor = InputBackColor, ForeColor = InputForeColor };
            // Recolours the input as it is typed, by comparing it with the shown value.
            t.TextChanged += (s, e) => markInputSync((TextBox)s);
            return t;
        }

        private void applyDescriptions()
        {
            for (int r = 0; r < tblLst.Count; r++)
                tblLst[r].dscLab.Text = r < descriptionList.Length ? descriptionList[r] : "";
        }

        private void rowClicked(object sender, EventArgs e)
        {
            if (!AllowSelections) return;
            // Finds the row owning the clicked description or value label. Header labels are never
            // styled, so they never reach here.
            TableRow row = tblLst.FirstOrDefault(r => r.dscLab == sender || r.cells.Any(c => c.valLab == sender));
            if (selectedRow != null) paintRow(selectedRow, LabelBackColor, LabelForeColor);
            // A click on the selected row clears the selection, and a click on another row moves
            // it there.
            selectedRow = row == selectedRow ? null : row;
            if (selectedRow != null) paintRow(selectedRow, SelectionBackColor, SelectionForeColor);
        }

        /// <summary>
        /// Recolours only the description label. The value labels keep their warning or list
        /// colours.
        /// </summary>
        private static void paintRow(TableRow row, Color back, Color fore)
        {
            row.dscLab.BackColor = back;
            row.dscLab.ForeColor = fore;
        }

        private void markInputSync(TextBox t)
        {
            TableRow row = tblLst.FirstOrDefault(r => r.inputs.Contains(t));
            // Compares with the text of the row's first value column, which includes any Units
            // suffix that defaultUpdate appends. An input is in sync only when it matches that
            // text as displayed.
            string shown = row != null && row.cells.Count > 0 ? row.cells[0].valLab.Text : "";
            t.ForeColor = t.Text == shown ? InputForeColor : InputForeColorOutOfSync;
        }

        #endregion

        #region values

        public void SetTableValue(int row, string value)
        {
            SetTableValue(row, 0, value);
        }

        public void SetTableValue(int row, int col, string value)
        {
            // Calls outside the current rows or columns are ignored rather than throwing, because
            // updates can arrive for columns that a rebuild has just removed.
            if (row < 0 || row >= tblLst.Count || col < 0 || col >= tblLst[row].cells.Count) return;
            tblLst[row].cells[col].valLab.Text = value;
        }

        public void SetTableInput(int row, string value)
        {
            // Works on the first input column only, and does nothing when inputs are hidden.
            if (row < 0 || row >= tblLst.Count || tblLst[row].inputs.Count == 0) return;
            tblLst[row].inputs[0].Text = value;
        }

        public string GetTableInput(int row)
        {
            // Returns an empty string, never null, when the row or its input does not exist.
            if (row < 0 || row >= tblLst.Count || tblLst[row].inputs.Count == 0) return "";
            return tblLst[row].inputs[0].Text;
        }

        /// <summary>The column of a link: 0 for LinkAddress, then the LinkList entries in order.</summary>
        private int columnOf(FensavanControl.FensavanLink lnk)
        {
            // Compares addresses and properties case-insensitively. The table's own LinkAddress
            // and LinkProperty take column 0.
            if (string.Equals(lnk.GetAddress(), LinkAddress, StringComparison.OrdinalIgnoreCase)
                && string.Equals(lnk.GetProperty(), LinkProperty, StringComparison.OrdinalIgnoreCase)) return 0;
            LinkGroupListItem[] items = GetAutoGroupLinks();
            for (int i = 0; i < items.Length; i++)
                if (string.Equals(items[i].GetAddress(), lnk.GetAddress(), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(items[i].GetProperty(), lnk.GetProperty(), StringComparison.OrdinalIgnoreCase))
                    return LinkAddress.Length > 0 ? i + 1 : i;
            // A link that matches nothing also writes into column 0.
            return 0;
        }

        private void defaultUpdate(FensavanControl.FensavanLink lnk)
        {
            if (!getAutoUpdate()) return;
            int col = columnOf(lnk);
            if (lnk.GetStatus() != 0)
            {
                // On a bad link status, every row of the link's column shows ErrorValue, or the
                // link's status string when ErrorValue is empty. Nothing is recoloured.
                for (int r = 0; r < tblLst.Count; r++) SetTableValue(r, col, ErrorValue.Length > 0 ? ErrorValue : lnk.GetStatusString());
                return;
            }
            string[] values = DisplayAsBits ? bits(lnk) : lnk.GetOutputDataAsString();
            if (values == null) return;
            // Grows the table to fit a longer value array, but only up to MaximumRows, and never
            // in bit mode, where bits already produces one entry per existing row. For example, 10
            // values on a 4-row table make it 10 rows, while 300 values with a maximum of 256
            // leave it at 4 rows and show the first 4.
            if (values.Length > numberRows && values.Length <= maximumRows && !DisplayAsBits) NumberRows = values.Length;
            string[] thresholds = thresholdList.Split(';');
            // A column with no threshold entry gets an empty threshold and falls back to the
            // table-wide warning settings.
            string threshold = col < thresholds.Length ? thresholds[col] : "";
            for (int r = 0; r < tblLst.Count && r < values.Length; r++)
            {
                string v = values[r] + (Units.Length > 0 && !DisplayAsBits ? " " + Units : "");
                SetTableValue(r, col, v);
                // Checks the raw value, not the text with units, so that numbers still parse.
                int warn = checkThreshold(values[r], threshold);
                Label l = tblLst[r].cells[col].valLab;
                l.BackColor = warn > 0 ? LabelHiWarnBackColor : warn < 0 ? LabelLowWarnBackColor : LabelBackColor;
                l.ForeColor = warn > 0 ? LabelHiWarnForeColor : warn < 0 ? LabelLowWarnForeColor : LabelForeColor;
                // The colour lists apply only when no warning is shown, so a warning always keeps
                // its colours.
                if (warn == 0) applyColorLists(l, r, col);
            }
        }

        /// <summary>Colours a value label from the label colour lists (FensavanTable.colors.cs).</summary>
        partial void applyColorLists(Label label, int row, int col);

        /// <summary>1 above the range or matching the text, -1 below, 0 otherwise.</summary>
        internal int checkThreshold(string value, string threshold)
        {
            double v;
            bool isNumber = double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v);
            // A "low:high" range counts only numeric values. For example, with "0:100", a value of
            // "120" gives 1, "-5" gives -1, and "50" or a text such as "abc" gives 0. An empty
            // bound, as in ":100", checks only the other side.
            if (threshold != null && threshold.Contains(':'))
            {
                string[] b = threshold.Split(':');
                double low, high;
                if (isNumber && double.TryParse(b[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out high) && v > high) return 1;
                if (isNumber && double.TryParse(b[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out low) && v < low) return -1;
                return 0;
            }
            // Any other non-empty entry is a regular expression: with "ALARM", the value "ALARM
            // ON" gives 1. It never gives -1.
            if (threshold != null && threshold.Length > 0)
                return System.Text.RegularExpressions.Regex.IsMatch(value ?? "", threshold) ? 1 : 0;
            // With no entry, the value is checked against ThresholdHighWarn and ThresholdLowWarn
            // if it is numeric, then against ThresholdMatch.
            if (isNumber && v > ThresholdHighWarn) return 1;
            if (isNumber && v < ThresholdLowWarn) return -1;
            if (ThresholdMatch.Length > 0 && System.Text.RegularExpressions.Regex.IsMatch(value ?? "", ThresholdMatch)) return 1;
            return 0;
        }

        /// <summary>The bits of the first value under DisplayBitMask, one row per bit.</summary>
        private string[] bits(FensavanControl.FensavanLink lnk)
        {
            int[] ints = lnk.GetOutputDataAsInteger();
            if (ints == null || ints.Length == 0) return null;
            // Masks the first integer only. For example, 5 with a full mask on 4 rows gives on,
            // off, on, off.
            uint word = (uint)ints[0] & DisplayBitMask;
            string on = DisplayBitsStyle == DisplayBitsStyleSetting.one_zero ? "1" : DisplayBitsStyle == DisplayBitsStyleSetting.true_false ? "true" : "on";
            string off = DisplayBitsStyle == DisplayBitsStyleSetting.one_zero ? "0" : DisplayBitsStyle == DisplayBitsStyleSetting.true_false ? "false" : "off";
            // Produces exactly numberRows entries. Rows past bit 31 always show the off text.
            return Enumerable.Range(0, numberRows).Select(i => i < 32 && (word & (1u << i)) != 0 ? on : off).ToArray();
        }

        #endregion
    }
}
