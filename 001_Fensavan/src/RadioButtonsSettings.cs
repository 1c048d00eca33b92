/*
 * Builds a two-column grid with one row per radio button and fills each row from DescList and
 * ValList at the same index. OK reads every row back into two new arrays and assigns them to the
 * control. Rows cannot be added or deleted, so both lists written back have exactly
 * RadioButtonCount entries, as counted when the dialog opened.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Dialog of the RadioButtonsSettingsEditor: one row per radio button with the text it shows
    /// and the value it writes; OK applies both lists to the control.
    /// </summary>
    public class RadioButtonsSettings : Form
    {
        private readonly FensavanRadioButton radio;
        internal readonly DataGridView grid = new DataGridView();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public RadioButtonsSettings(FensavanRadioButton radio)
        {
            this.radio = radio;
            Text = "Descriptions and values";
            ClientSize = new Size(320, 260);
            grid.SetBounds(10, 10, 300, 205);
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("Description", "Description");
            grid.Columns.Add("Value", "Value");
            // Null lists count as empty, and short lists are padded with "": with three buttons
            // and DescList {"A"} the descriptions are "A", "", "". Entries beyond the button count
            // get no row, so Apply drops them.
            string[] desc = radio.DescList ?? new string[0];
            string[] vals = radio.ValList ?? new string[0];
            for (int i = 0; i < radio.RadioButtonCount; i++)
                grid.Rows.Add(i < desc.Length ? desc[i] : "", i < vals.Length ? vals[i] : "");
            okButton.SetBounds(154, 225, 75, 25);
            okButton.Text = "OK";
            cancelButton.SetBounds(235, 225, 75, 25);
            cancelButton.Text = "Cancel";
            // Cancel only sets the dialog result and closes; the control is changed only through
            // Apply on OK.
            cancelButton.DialogResult = DialogResult.Cancel;
            okButton.Click += (s, e) => { Apply(); DialogResult = DialogResult.OK; Close(); };
            Controls.AddRange(new Control[] { grid, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Writes the rows' descriptions and values to the radio button control.</summary>
        public void Apply()
        {
            // Commits a cell that is still being edited, so its typed text is read below instead
            // of being lost.
            grid.EndEdit();
            string[] desc = new string[grid.Rows.Count];
            string[] vals = new string[grid.Rows.Count];
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                // Convert.ToString turns an empty cell's null value into "".
                desc[i] = Convert.ToString(grid.Rows[i].Cells[0].Value);
                vals[i] = Convert.ToString(grid.Rows[i].Cells[1].Value);
            }
            radio.DescList = desc;
            radio.ValList = vals;
        }
    }
}
