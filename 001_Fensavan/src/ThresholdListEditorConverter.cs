/*
 * Lets the property grid show a ThresholdListEditorValue as the text from its ToString. Any other
 * value or target type goes to ExpandableObjectConverter, which also supplies the expandable child
 * properties.
 */
using System;
using System.ComponentModel;

namespace Fensavan
{
    /// <summary>Shows a ThresholdListEditorValue as its text and expands it to its Thresholds property.</summary>
    public class ThresholdListEditorConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ThresholdListEditorValue)
                return value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
