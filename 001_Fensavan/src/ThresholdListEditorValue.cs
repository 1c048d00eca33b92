/*
 * Holds a threshold list string for the property grid and forwards changes to a FensavanTable. The
 * constructor keeps the given component and binds it as the table only when it is a FensavanTable.
 * Setting Thresholds stores the string and, when a table is bound, passes it to
 * SetThresholdListString.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace Fensavan
{
    [TypeConverter(typeof(ThresholdListEditorConverter))]
    public class ThresholdListEditorValue
    {
        private FensavanUserComponent fensavan;
        private FensavanTable at;

        String valuesString;

        private void setValuesString(String value)
        {
            this.valuesString = value;
            // For a null component or any type other than FensavanTable, a set only changes the
            // stored string.
            if (at != null)
            {
                at.SetThresholdListString(valuesString);
            }
        }
        public String Thresholds
        {
            get
            {
                return this.valuesString;
            }
            set
            {
                setValuesString(value);
            }
        }

        public ThresholdListEditorValue(String value, FensavanUserComponent fensavan)
        {
            // Null becomes empty, and the constructor never writes to the table.
            if (value == null)
                value = "";
            this.valuesString = value;
            if (fensavan != null)
            {
                this.fensavan = fensavan;
                if (fensavan is FensavanTable)
                {
                    at = (FensavanTable)fensavan;
                }
            }

        }

        public override String ToString()
        {
            return this.valuesString;
        }
    }
}
