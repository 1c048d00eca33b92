/*
 * Provides a modal designer editor for the list-valued properties of FensavanUserComponent,
 * FensavanTrendViewer and FensavanStatusBar controls. EditValue works out which control is being
 * edited and reads its current list into valuesString. On a FensavanChart with isStyleList set it
 * reads the draw-style list; otherwise it reads the color list for the component's current key. It
 * then shows a ListItemSelector as a modal dialog with this editor attached. Only if valuesStale
 * is true after the dialog does it read the list from the control again and return a new
 * ListItemEditorValue; otherwise the incoming value goes back through the base implementation.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace Fensavan
{
    public class ListItemEditor :UITypeEditor
    {
        /// <summary>
        /// Changed only through SetValuesStale; EditValue reads it once the dialog closes to decide
        /// whether to build a new value.
        /// </summary>
        private bool valuesStale = false;
        internal String valuesString;
        /// <summary>
        /// Color-list key taken from the component at the start of EditValue, used again after the
        /// dialog to read the same list, and passed into the new ListItemEditorValue.
        /// </summary>
        private String key;
        /// <summary>
        /// Chooses the draw-style list over a color list, but only for a FensavanChart target; it
        /// is also handed to the selector and the value object.
        /// </summary>
        internal bool isStyleList;

        public ListItemEditor()
        {
        }
        public ListItemEditor(String value)
        {
            valuesString = value;
        }
        public override String ToString()
        {
            return this.valuesString;
        }
        public void SetValuesStale(bool value)
        {
            this.valuesStale = value;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {

            // Modal style makes the property grid offer a button that opens EditValue.
            return UITypeEditorEditStyle.Modal;

        }
        public override Object EditValue(ITypeDescriptorContext context,
                IServiceProvider provider, Object value)
        {
            IWindowsFormsEditorService svc =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the editor service no dialog can be shown, so null is returned in place of
            // the value.
            if (svc == null)
                return (null);

            UserControl target;

            // go around a problem with having two encapsulated subcontrols
            if (context.Instance.GetType() == typeof(FensavanStatusBar))
            {
                // The check is an exact type match, so a subclass of FensavanStatusBar takes the
                // direct cast below; here the status bar's trendview field becomes the control
                // that is read and edited.
                target = ((FensavanStatusBar)context.Instance).trendview;
            } else {
                target = (UserControl)context.Instance;
            }

            FensavanUserComponent fensavan = null;
            FensavanTrendViewer trnd = null;

            // If the target is neither type, both references stay null and nothing is read from
            // the control after the dialog.
            if (target is FensavanUserComponent)
            {
                fensavan = (FensavanUserComponent)target;
                key = fensavan.GetCurrentColorListKey();
                if ((fensavan is FensavanChart) && isStyleList)
                    this.valuesString = ((FensavanChart)fensavan).getDrawStyleListString();
                else
                    this.valuesString = fensavan.GetParseableColorList(key);
            }
            if (target is FensavanTrendViewer)
            {
                trnd = (FensavanTrendViewer)target;
                this.valuesString = trnd.GetParseableColorList();
            }

            //----------------------------------------------
            //create editing control
            ListItemSelector s = new ListItemSelector(target, isStyleList);
            // SetEditor gives the selector a reference to this editor, which is how SetValuesStale
            // can be reached while the dialog is open.
            s.SetEditor(this);
            svc.ShowDialog(s);
            //----------------------------------------------
            if (valuesStale)
            {
                // Read again after the dialog, using the same branch choice as before it, so the
                // returned value matches what the control now holds.
                if (fensavan != null)
                {
                    if ((fensavan is FensavanChart) && isStyleList)
                        this.valuesString = ((FensavanChart)fensavan).getDrawStyleListString();
                    else
                        this.valuesString = fensavan.GetParseableColorList(key);
                }
                if (trnd != null)
                    this.valuesString = trnd.GetParseableColorList();
                // A new value object bound to the same target, key and list mode replaces the
                // incoming one.
                value = new ListItemEditorValue(valuesString, key, target, isStyleList);
            }

            // The base UITypeEditor.EditValue returns value unchanged, so the result is either the
            // original value or the rebuilt one.
            return base.EditValue(context, provider, value);
        }

    }
}
