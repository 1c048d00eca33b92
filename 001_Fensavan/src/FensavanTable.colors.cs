/*
 * Resolves the colours of the table's value labels from two colour lists stored under the keys
 * LabelBackColor and LabelForeColor. applyColorLists is the body of the partial method of the same
 * name in the table, and it is called after a value is written whose threshold check gave no
 * warning. listColor reads and parses a list on every call, so a list edited in the designer shows
 * at the next update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// The label colour lists of the table: value labels take their colours from the lists, by
    /// row, or by column when ApplyBack/ForeColorListToColumns is set.
    /// </summary>
    public partial class FensavanTable
    {
        private const string BackListKey = "LabelBackColor";
        private const string ForeListKey = "LabelForeColor";

        [Category("Fensavan.Display")] public bool ApplyBackColorListToColumns { get; set; }
        [Category("Fensavan.Display")] public bool ApplyForeColorListToColumns { get; set; }

        [Category("Fensavan.Display")]
        [Description("colours of the value labels, by row (or column), separated by ';'")]
        [Editor(typeof(ListItemEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListItemEditorValue LabelBackColorList
        {
            get { return new ListItemEditorValue(GetParseableColorList(BackListKey), BackListKey, this); }
        }

        [Category("Fensavan.Display")]
        [Editor(typeof(ListItemEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListItemEditorValue LabelForeColorList
        {
            get { return new ListItemEditorValue(GetParseableColorList(ForeListKey), ForeListKey, this); }
        }

        /// <summary>
        /// Splits the list stored under the key at ';' or ',' and drops any entry
        /// ColorTranslator.FromHtml cannot read. The index wraps around the list: with "Red;Blue",
        /// row 3 gives 3 % 2 = 1, which is Blue. An empty or wholly unreadable list gives null.
        /// </summary>
        private Color? listColor(string key, int index)
        {
            List<Color> colors = new List<Color>();
            foreach (string name in GetParseableColorList(key).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try { colors.Add(ColorTranslator.FromHtml(name.Trim())); }
                catch (Exception) { }
            }
            if (colors.Count == 0) return null;
            return colors[index % colors.Count];
        }

        /// <summary>
        /// A null colour leaves the label as it is, so it keeps the base LabelBackColor or
        /// LabelForeColor that defaultUpdate has just set.
        /// </summary>
        partial void applyColorLists(Label label, int row, int col)
        {
            Color? back = listColor(BackListKey, ApplyBackColorListToColumns ? col : row);
            Color? fore = listColor(ForeListKey, ApplyForeColorListToColumns ? col : row);
            if (back.HasValue) label.BackColor = back.Value;
            if (fore.HasValue) label.ForeColor = fore.Value;
        }
    }
}
