/*
 * Serves as a modal property-grid editor for a component's threshold list. EditValue caches the
 * list string from an FensavanTable, opens a ThresholdSelector dialog holding this editor, and, if
 * the stale flag is set by then, returns a ThresholdListEditorValue built from the re-read string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Fensavan
{
    public class ThresholdListEditor : UITypeEditor
    {
        /// <summary>
        /// Set only through SetValuesStale; when true after the dialog closes, EditValue returns a
        /// new wrapper instead of the incoming value.
        /// </summary>
        private bool valuesStale;
        private string valuesString = "";

        public ThresholdListEditor() { }

        public ThresholdListEditor(string value)
        {
            this.valuesString = value;
        }

        public override string ToString()
        {
            return valuesString;
        }

        public void SetValuesStale(bool value)
        {
            valuesStale = value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast throws if the edited instance is not an FensavanUserComponent.
            FensavanUserComponent component = (FensavanUserComponent)context.Instance;
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the editor service no dialog can be shown, so the property receives null
            // rather than its original value.
            if (editorService == null)
            {
                return null;
            }

            FensavanTable tableComponent = component is FensavanTable channel ? channel : null;
            if (tableComponent != null)
            {
                valuesString = tableComponent.GetThresholdListString();
            }

            ThresholdSelector thresholdSelector = new ThresholdSelector(component);
            // Gives the dialog this editor, so SetValuesStale can be called while it is open.
            thresholdSelector.SetEditor(this);
            editorService.ShowDialog(thresholdSelector);
            if (valuesStale)
            {
                // The list is read again because the dialog may have changed the table. Components
                // that are not an FensavanTable get an empty string.
                valuesString = tableComponent != null ? tableComponent.GetThresholdListString() : "";
                value = new ThresholdListEditorValue(this.valuesString, component);
            }
            // The base UITypeEditor returns value unchanged, so this is the original value or the
            // new wrapper.
            return base.EditValue(context, provider, value);
        }
    }
}
