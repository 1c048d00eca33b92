/*
 * Opens the ComponentSelector modally from the property grid. The dialog sets a flag through
 * SetValuesStale, and that flag decides the property's new value: when set, the dialog has written
 * to the ApplierControl and its TargetList is returned; otherwise the incoming value is kept.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Fensavan
{
    /// <summary>Property-grid editor of an ApplierControl's target list; opens the ComponentSelector.</summary>
    public class SelectorEditor : UITypeEditor
    {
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
            ApplierControl applier = context == null ? null : context.Instance as ApplierControl;
            IWindowsFormsEditorService svc = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without an ApplierControl instance or an editor service, the value is returned
            // unchanged and no dialog opens.
            if (applier == null || svc == null)
                return value;
            // Reset before each showing so a flag left from an earlier edit does not carry over.
            valuesStale = false;
            ComponentSelector selector = new ComponentSelector(applier, this, value as string);
            svc.ShowDialog(selector);
            return valuesStale ? applier.TargetList : value;
        }
    }
}
