/*
 * Opens the modal LinkProperties dialog on the control being edited in the property grid, and
 * hands the dialog this editor through SetEditor. If SetValuesStale(true) is called before the
 * dialog closes, EditValue returns a new AddressEditor; otherwise it returns the value it was
 * given.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Fensavan
{
    /// <summary>
    /// Property-grid editor of a control's link address (its AddressEditor property): opens the
    /// LinkProperties dialog on the control, which applies what is chosen to it.
    /// </summary>
    public class LinkAddressEditor : UITypeEditor
    {
        /// <summary>
        /// Cleared at the start of each edit and read once the dialog has closed.
        /// </summary>
        private bool valuesStale;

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
            IWindowsFormsEditorService svc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // With no editor service or no edited instance, nothing is shown and the value comes
            // back unchanged.
            if (svc == null || context == null || context.Instance == null)
                return value;
            // Reset so a flag left from an earlier edit does not turn this edit into a change.
            valuesStale = false;
            LinkProperties dialog = new LinkProperties(context.Instance);
            dialog.SetEditor(this);
            if (context.Instance is FensavanUserComponent)
                dialog.SetControl((FensavanUserComponent)context.Instance);
            svc.ShowDialog(dialog);
            // The incoming value is returned as it was, null included, unless the values were
            // marked stale during the dialog.
            return valuesStale ? new AddressEditor() : value;
        }
    }
}
