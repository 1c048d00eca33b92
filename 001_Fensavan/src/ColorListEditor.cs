/*
 * Modal property-grid editor for a colour list. EditValue reads the parseable list from the edited
 * control and shows a ColorSelector dialog that is handed this editor. If the valuesStale flag is
 * set when the dialog closes, it re-reads the list and wraps it in a new ColorListEditorValue
 * bound to the control. Otherwise the incoming value goes to base.EditValue unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;

namespace Fensavan
{
    public class ColorListEditor : UITypeEditor
    {
        /// <summary>
        /// Set through SetValuesStale. When true after the dialog closes, EditValue builds a fresh
        /// value instead of passing the incoming one through.
        /// </summary>
        bool valuesStale = false;
        string valuesString;
        /// <summary>
        /// Colour-list key of the last FensavanUserComponent edited. It is not updated for a
        /// FensavanTrendViewer, so it then keeps an earlier key or null.
        /// </summary>
        string key;

        public ColorListEditor() : base() { }
       public ColorListEditor(string value) : base() { valuesString = value; }

        public override string ToString()
        {
            return valuesString;
        }

        public void SetValuesStale(bool value)
        {
            valuesStale = value;
        }

        /// <summary>
        /// UITypeEditor requires this to decide which UI we're going to implement
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid offer an ellipsis button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }


        /// <summary>
        /// UITypeEditor requires this method to show the UI after it received the request
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // dialog service, which allows to show a dialog from within the propertygrid
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service no dialog can be shown, so null is returned in place of
            // the value.
            if (edSvc == null)
            {
                return null;
            }
            UserControl ctl;
            // This is an exact type comparison, so a subclass of FensavanStatusBar falls to the
            // else branch and is cast straight to UserControl. An instance that is not a
            // UserControl throws InvalidCastException there.
            if (context.Instance.GetType() == typeof(FensavanStatusBar)) { 
            ctl = ((FensavanStatusBar)context.Instance).trendview;
        } else
            {
                ctl = (UserControl)context.Instance;
            }
            FensavanUserComponent fensavan = null;
            FensavanTrendViewer trnd = null;
            // If neither type matches, valuesString keeps its previous contents and both locals
            // stay null.
            if (ctl is FensavanUserComponent)
            {
                fensavan = ((FensavanUserComponent)ctl);
                key = fensavan.GetCurrentColorListKey();
                valuesString = fensavan.GetParseableColorList(key);
            }
            if (ctl is FensavanTrendViewer)
            {
                trnd = ((FensavanTrendViewer)ctl);
                valuesString = trnd.GetParseableColorList();
            }
            ColorSelector colorSelector = new ColorSelector(ctl);

            // Handing this editor to the selector gives it a way to call SetValuesStale.
            colorSelector.SetEditor(this);

            // Blocks until the dialog closes.
            edSvc.ShowDialog(colorSelector);

            // Re-reading here makes the returned value reflect what the dialog left on the control
            // rather than what was read before it opened.
            if (valuesStale)
            {
                if (fensavan != null)
                {
                    valuesString = fensavan.GetParseableColorList(key);
                }
                
                if (trnd != null)
                {
                    valuesString = trnd.GetParseableColorList();
                }
                // For a trend viewer, key may be null, in which case the new value keeps its
                // default Primary key.
                value = new ColorListEditorValue(valuesString,key,ctl);
            }

            return base.EditValue(context, provider, value);
        }
    }

}
