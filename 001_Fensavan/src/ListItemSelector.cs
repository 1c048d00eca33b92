/*
 * Edits a semicolon-separated list as one entry per text line. SetEditor loads the editor's
 * valuesString into the box, and OK joins the trimmed, non-empty lines back with ';' and assigns
 * the result through a new ListItemEditorValue. Both buttons report to the editor through
 * SetValuesStale whether anything was written. SetEditor has to be called before the dialog is
 * shown: without it the box starts empty and no flag is reported.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Dialog of the ListItemEditor: edits a colour list (or a chart's draw-style list), one item
    /// per line; OK writes the list to the control through a ListItemEditorValue.
    /// </summary>
    public class ListItemSelector : Form
    {
        private readonly UserControl target;
        private readonly bool isStyleList;
        private ListItemEditor editor;
        internal readonly TextBox items = new TextBox();
        private readonly Button addColor = new Button();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public ListItemSelector(UserControl target, bool isStyleList)
        {
            this.target = target;
            this.isStyleList = isStyleList;
            Text = isStyleList ? "Draw styles" : "Colours";
            ClientSize = new Size(260, 240);
            items.Multiline = true;
            items.ScrollBars = ScrollBars.Vertical;
            items.SetBounds(10, 10, 240, 185);
            addColor.SetBounds(10, 205, 75, 25);
            addColor.Text = "Colour...";
            // The colour picker is shown only for colour lists; style-list entries are typed by
            // hand.
            addColor.Visible = !isStyleList;
            addColor.Click += (s, e) =>
            {
                // A newline is put first only when the text is non-empty and does not already end
                // in one, so every picked colour lands on its own line. Named colours are written
                // by name and others in HTML hex form via ColorTranslator.
                using (ColorDialog d = new ColorDialog())
                    if (d.ShowDialog(this) == DialogResult.OK)
                        items.AppendText((items.Text.Length > 0 && !items.Text.EndsWith(Environment.NewLine) ? Environment.NewLine : "")
                            + (d.Color.IsNamedColor ? d.Color.Name : ColorTranslator.ToHtml(d.Color)) + Environment.NewLine);
            };
            okButton.SetBounds(95, 205, 75, 25);
            okButton.Text = "OK";
            okButton.Click += (s, e) => { apply(); DialogResult = DialogResult.OK; Close(); };
            cancelButton.SetBounds(175, 205, 75, 25);
            cancelButton.Text = "Cancel";
            // Clearing the flag tells the editor that nothing was written.
            cancelButton.Click += (s, e) => { if (editor != null) editor.SetValuesStale(false); Close(); };
            Controls.AddRange(new Control[] { items, addColor, okButton, cancelButton });
            CancelButton = cancelButton;
        }

        public void SetEditor(ListItemEditor editor)
        {
            this.editor = editor;
            // Empty entries are dropped, so "Red;;Blue;" shows as the two lines Red and Blue, and
            // a null valuesString gives an empty box.
            items.Text = string.Join(Environment.NewLine, (editor.valuesString ?? "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void apply()
        {
            // Lines " Red ", "" and "Blue" give "Red;Blue", and a box with only blank lines gives
            // "".
            string list = string.Join(";", items.Lines.Select(l => l.Trim()).Where(l => l.Length > 0));
            // Only a FensavanUserComponent supplies a colour-list key; any other target passes
            // null.
            string key = target is FensavanUserComponent ? ((FensavanUserComponent)target).GetCurrentColorListKey() : null;
            new ListItemEditorValue(list, key, target, isStyleList).Value = list;
            if (editor != null) editor.SetValuesStale(true);
        }
    }
}
