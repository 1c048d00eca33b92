/*
 * Wraps a list string for the property grid and writes each change straight back to the control it
 * was built for. The constructor binds it to either a FensavanUserComponent or a
 * FensavanTrendViewer. setValuesString stores the string and pushes it to whichever control is
 * bound. On a FensavanChart with isStyleList set it writes the draw-style list; otherwise it
 * writes the color list under key. Colors reads as empty and ignores writes in style mode, while
 * Value reads and writes the string in either mode.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace Fensavan
{
    [TypeConverter(typeof(ListItemEditorConverter))]
    public class ListItemEditorValue
    {
        private FensavanUserComponent fensavan;
        private FensavanTrendViewer trnd;
        internal String valuesString;
        internal Boolean isStyleList;
        public String Colors { get { return getColorsString(); } set { setColorsString(value); } }

        /// <summary>
        /// If neither control reference is set, only the stored string changes.
        /// </summary>
        internal void setValuesString(String value)
        {
            this.valuesString = value;

            if (fensavan != null)
            {
                if ((fensavan is FensavanChart) && isStyleList)
                    ((FensavanChart)fensavan).setDrawStyleListString(value);
                else
                    fensavan.SetParseableColorList(key, value);

            }
            // Both checks run, but the constructor binds at most one of the two references.
            if (trnd != null)
            {
                trnd.SetParseableColorList(value);
            }
        }

        private String getColorsString()
        {
            if (isStyleList)
                return "";
            return this.valuesString;
        }
        private void setColorsString(String value)
        {
            if (isStyleList)
                return;
            setValuesString(value);
        }
        private String getStylesString()
        {
            if (!isStyleList)
                return "";
            return this.valuesString;
        }
        private void setStylesString(String value)
        {
            if (!isStyleList)
                return;
            setValuesString(value);
        }

        public String Value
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
        /// <summary>
        /// Stays in place when the constructor receives a null key.
        /// </summary>
        String key = "Primary";

        /// <summary>
        /// Delegates with isStyleList false, so the value is treated as a color list.
        /// </summary>
        public ListItemEditorValue(String value, String key, System.Windows.Forms.UserControl target) : this(value, key, target, false)
        {
        }

        public ListItemEditorValue(String value, String key, System.Windows.Forms.UserControl target, Boolean isStyleList)
        {
            if (value == null)
                value = "";
            // Construction only stores the string; nothing is written to the control until a
            // setter runs.
            this.valuesString = value;
            this.isStyleList = isStyleList;

            // Only the first matching type is bound; a null target or any other control type
            // leaves the object unbound, so later sets only update the string.
            if (target != null)
            {
                if (target is FensavanUserComponent)
                {
                    fensavan = (FensavanUserComponent)target;
                }
                else if (target is FensavanTrendViewer)
                {
                    trnd = (FensavanTrendViewer)target;
                }
            }
            // For example, new ListItemEditorValue(null, null, chart) stores an empty string,
            // keeps key "Primary" and treats the value as a color list.
            if (key != null)
                this.key = key;
        }
        public override String ToString()
        {
            return this.valuesString;
        }
    }
}
