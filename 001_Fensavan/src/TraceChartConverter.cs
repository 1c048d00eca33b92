/*
 * Lets the property grid expand a TraceChart by reporting that properties are supported and
 * returning TraceChart's property descriptors, ignoring the context, the instance and the
 * attribute filter.
 */
using System;
using System.ComponentModel;

namespace Fensavan{
	public class TraceChartConverter: TypeConverter{
		
		public override bool GetPropertiesSupported(ITypeDescriptorContext context){
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes){
			return TypeDescriptor.GetProperties(typeof(TraceChart));
		}
	}
}
