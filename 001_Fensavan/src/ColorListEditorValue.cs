/*
 * Wraps a parseable colour-list string, converted for display by ColorListEditorConverter, and
 * binds it to at most one control. Assigning Colors stores the string and writes it through to the
 * bound FensavanUserComponent under key, or to the bound FensavanTrendViewer. The constructor
 * stores its string without writing it through.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Fensavan
{
    [TypeConverter(typeof(ColorListEditorConverter))]
    public class ColorListEditorValue
    {
        private FensavanUserComponent fensavan = null;
        private FensavanTrendViewer trnd = null;
        private string valuesString;
        /// <summary>
        /// Default used when the constructor gets a null key. Only a FensavanUserComponent write
        /// uses it.
        /// </summary>
        private string key = "Primary";
        /// <summary>
        /// The constructor sets at most one of fensavan and trnd, so at most one write-through
        /// happens.
        /// </summary>
        private void setValuesString(string value)
        {
            valuesString = value;
            if (fensavan != null)
            {
                fensavan.SetParseableColorList(key, value);
            }
            if (trnd != null)
            {
                trnd.SetParseableColorList( value);
            }
        }
        public string Colors { get { return valuesString; } set { setValuesString(value); } }

        /// <summary>
        /// A null value becomes an empty string and a null key keeps "Primary". Only an
        /// FensavanUserComponent or an FensavanTrendViewer is bound; any other control is ignored.
        /// </summary>
        public ColorListEditorValue(string value,string key,UserControl target)
        {
            if (value == null)
            {
                value = "";
            }
            valuesString = value;
            if (target != null)
            {
                // FensavanUserComponent is tested first, so a control matching both types binds
                // only as a user component.
                if (target is FensavanUserComponent)
                {
                    fensavan = (FensavanUserComponent)target;
                }
                else if (target is FensavanTrendViewer)
                {
                    trnd = (FensavanTrendViewer)target;
                }
            }
            if (key != null)
            {
                this.key = key;
            }
        }

        public override string ToString()
        {
            // Never null unless Colors was later assigned null, since the constructor turns a null
            // value into an empty string.
            return valuesString; 
        }
    }
}
