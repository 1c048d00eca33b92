using System;
using System.ComponentModel;
using System.Linq;

namespace Fensavan
{
    /// <summary>
    /// Shows a ListItemEditorValue (a colour list, or a chart's draw-style list when isStyleList is
    /// set) as its text and expands it to its Value.
    /// </summary>
    public class ListItemEditorConverter : ExpandableObjectConverter
    {
        protected internal bool isStyleList;

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ListItemEditorValue)
                return value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(value, attributes).Cast<PropertyDescriptor>()
                .Where(p => p.Name == "Value").ToArray());
        }
    }
}
