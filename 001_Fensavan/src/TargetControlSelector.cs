/*
 * Lists each control under the component's form (or its parent when it has no form) by the names
 * ComponentSelector.GetControls gives, leaving out the component itself. Choosing one fills the
 * second list with its properties. OK stores "control.property" and None stores an empty string,
 * both through setTargetComponent, and both flag the editor as stale so it reads the new target.
 * Cancel stores nothing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Dialog of the TargetControlEditor: picks another control of the form and one of its
    /// numeric, writable properties as the target that the component sends its settings to.
    /// </summary>
    public class TargetControlSelector : Form
    {
        private readonly FensavanUserComponent fensavan;
        private TargetControlEditor editor;
        internal readonly ListBox controlsList = new ListBox();
        internal readonly ListBox propertiesList = new ListBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        private readonly Button clearButton = new Button();

        public TargetControlSelector(FensavanUserComponent fensavan)
        {
            this.fensavan = fensavan;
            Text = "Target control";
            ClientSize = new Size(360, 230);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            controlsList.SetBounds(10, 10, 160, 180);
            propertiesList.SetBounds(180, 10, 170, 180);
            okButton.SetBounds(110, 198, 75, 25);
            okButton.Text = "OK";
            cancelButton.SetBounds(190, 198, 75, 25);
            cancelButton.Text = "Cancel";
            clearButton.SetBounds(275, 198, 75, 25);
            clearButton.Text = "None";
            controlsList.Sorted = true;
            Controls.AddRange(new Control[] { controlsList, propertiesList, okButton, cancelButton, clearButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // FindForm gives null when the component is not on a form, so Parent is used instead;
            // if both are null the lists stay empty.
            Control root = (Control)fensavan.FindForm() ?? fensavan.Parent;
            if (root != null)
                foreach (var kv in ComponentSelector.GetControls(root))
                    if (kv.Value != fensavan) controlsList.Items.Add(kv.Key);
            controlsList.SelectedIndexChanged += (s, e) => fillProperties();
            // If either list has no selection, null is passed and close ignores it, so the dialog
            // stays open.
            okButton.Click += (s, e) => close(controlsList.SelectedItem != null && propertiesList.SelectedItem != null
                ? controlsList.SelectedItem + "." + propertiesList.SelectedItem : null);
            cancelButton.Click += (s, e) => { if (editor != null) editor.SetValuesStale(false); Close(); };
            clearButton.Click += (s, e) => close("");

            // Preselects the stored target by splitting at its last dot: "chart1.Value" selects
            // control "chart1", then property "Value". Selecting the control raises
            // SelectedIndexChanged, which fills the property list before the property is looked up
            // there. dot > 0 skips an empty target and one that starts with a dot.
            string target = fensavan.getTargetComponent();
            int dot = target.LastIndexOf('.');
            if (dot > 0)
            {
                controlsList.SelectedItem = target.Substring(0, dot);
                propertiesList.SelectedItem = target.Substring(dot + 1);
            }
        }

        public void SetEditor(TargetControlEditor editor)
        {
            this.editor = editor;
        }

        private void fillProperties()
        {
            propertiesList.Items.Clear();
            Control root = (Control)fensavan.FindForm() ?? fensavan.Parent;
            Control c;
            // The name is mapped back to a control by building GetControls again, so a name that
            // no longer resolves leaves the list empty.
            if (root == null || controlsList.SelectedItem == null || !ComponentSelector.GetControls(root).TryGetValue((string)controlsList.SelectedItem, out c))
                return;
            // Only readable, writable, non-indexed properties of type double, float, int or
            // decimal are offered. Distinct removes a name that reflection returns twice, for
            // example when a derived class hides a property with new.
            foreach (var p in c.GetType().GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0
                         && (p.PropertyType == typeof(double) || p.PropertyType == typeof(float) || p.PropertyType == typeof(int) || p.PropertyType == typeof(decimal)))
                         .Select(p => p.Name).Distinct().OrderBy(n => n))
                propertiesList.Items.Add(p);
        }

        private void close(string target)
        {
            // Null means nothing was chosen, while "" from None is a real value that clears the
            // target.
            if (target == null) return;
            fensavan.setTargetComponent(target);
            if (editor != null) editor.SetValuesStale(true);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
