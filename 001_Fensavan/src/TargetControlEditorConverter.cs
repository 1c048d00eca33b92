/*
 * Lets the property grid show a TargetControlEditorValue as the text from its ToString. Any other
 * value or target type goes to ExpandableObjectConverter, which also supplies the expandable child
 * properties.
 */
using System;
using System.ComponentModel;

namespace Fensavan
{
    /// <summary>Shows a TargetControlEditorValue as its text and expands it to its Component property.</summary>
    public class TargetControlEditorConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TargetControlEditorValue)
                return value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
