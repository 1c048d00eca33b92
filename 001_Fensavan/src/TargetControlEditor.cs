/*
 * Provides a modal designer editor for choosing the target component of a FensavanUserComponent.
 * EditValue reads the component's current target into valuesString and shows a
 * TargetControlSelector as a modal dialog with this editor attached. Afterwards it checks
 * valuesStale. When that flag is true, it reads the target again and wraps it in a new
 * TargetControlEditorValue; otherwise the incoming value passes through the base implementation,
 * which returns it unchanged.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace Fensavan
{
    public class TargetControlEditor :UITypeEditor
    {
        /// <summary>
        /// Changed only through SetValuesStale, which the selector can reach after SetEditor; read
        /// once the dialog closes.
        /// </summary>
        private Boolean valuesStale = false;
        private String valuesString;

        public TargetControlEditor()
        {
        }
        public TargetControlEditor(String value)
        {
            valuesString = value;
        }
        public override String ToString()
        {
            return this.valuesString;
        }
        public void SetValuesStale(Boolean value)
        {
            this.valuesStale = value;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {

            return UITypeEditorEditStyle.Modal;

        }
        /// <summary>
        /// The context instance must be an FensavanUserComponent; the cast throws otherwise.
        /// </summary>
        public override Object EditValue(ITypeDescriptorContext context,
                IServiceProvider provider, Object value)
        {
            // The cast runs before the service check, so a wrong instance type throws even when no
            // editor service is available.
            FensavanUserComponent fensavan = (FensavanUserComponent)context.Instance;

            IWindowsFormsEditorService svc =
                    (IWindowsFormsEditorService)provider.GetService(
                    typeof(IWindowsFormsEditorService));

            // No service means no dialog, so null is returned.
            if (svc == null)
                return (null);

            this.valuesString = fensavan.getTargetComponent();
            //----------------------------------------------
            //create editing control
            TargetControlSelector s = new TargetControlSelector(fensavan);
            s.SetEditor(this);
            svc.ShowDialog(s);
            //----------------------------------------------
            if (valuesStale)
            {
                // Read again so the returned value reflects whatever target the component holds
                // after the dialog.
                this.valuesString = fensavan.getTargetComponent();
                value = new TargetControlEditorValue(valuesString, fensavan);
            }
            return base.EditValue(context, provider, value);
        }

    }
}
