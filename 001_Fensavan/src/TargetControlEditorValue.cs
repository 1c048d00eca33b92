/*
 * Holds a target component name for the property grid and keeps it in step with one
 * FensavanUserComponent. The constructor only stores the name, turning null into an empty string.
 * Setting Component stores the new name and passes it at once to setTargetComponent on the bound
 * component.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace Fensavan
{
    [TypeConverter(typeof(TargetControlEditorConverter))]
    public class TargetControlEditorValue
    {
        FensavanUserComponent fensavan;

        String valuesString;

        /// <summary>
        /// Every set also retargets the component; fensavan must be non-null by then or this throws.
        /// </summary>
        private void setValuesString(String value)
        {
            this.valuesString = value;
            fensavan.setTargetComponent(value);
        }
        public String Component
        {
            get
            {
                // Returns the stored string without asking the component, so it reflects only the
                // last value given here.
                return this.valuesString;
            }
            set
            {
                setValuesString(value);
            }
        }

        public TargetControlEditorValue (String value, FensavanUserComponent fensavan)
        {
            if (value == null)
                value = "";
            this.valuesString = value;
            this.fensavan = fensavan;
        }
        public override String ToString()
        {
            return this.valuesString;
        }
    }
}
