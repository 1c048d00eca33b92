/*
 * Describes one highlighted band on a gauge: a visibility flag, a back color and a minimum and
 * maximum value. Each property setter goes through a private method that stores the value and then
 * calls Refresh on the gauge given to the constructor, so the gauge repaints with the new band.
 * The attached converter lets a property grid expand the object into its own editable entries.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace Fensavan
{
	[TypeConverter(typeof(Fensavan.RegionOfInterestConverter))]
	public class RegionOfInterest
	{
		private	bool		isRegionVisible;
		private Color		regionColor;
		private double		regionMin;
		private	double		regionMax;
		/// <summary>
		/// Owning gauge; it must not be null, since every setter calls Refresh on it.
		/// </summary>
		private FensavanGauge	gauge;
//
		public RegionOfInterest(FensavanGauge ag)
		{
		  // These starting values match the DefaultValue attributes below, which the designer uses
		  // to decide whether a property differs from its default and needs saving.
		  isRegionVisible	= false;
		  regionColor		= Color.Yellow;
		  regionMin			= 0;
		  regionMax			= 100;
		  gauge             = ag;
		}

// -->seting = property set
		private void setRegionVisible(bool value)
		{
			isRegionVisible	= value;
			gauge.Refresh();
		}
// -->seting = property set
		private void setRegionColor(Color value)
		{
			regionColor		= value;
			gauge.Refresh();
		}
// --> setting property
		private void setMinValue(double value)
		{
			regionMin		= value;
			gauge.Refresh();
		}
// --> setting property
		private void setMaxValue(double value)
		{
			regionMax		= value;
			gauge.Refresh();
		}

		[Category("Fensavan.Display")]
		[Description("Show region on bar")]
		[DefaultValue(false)]
			public bool Visible //get indicates if this region will be displayed on the bargraph
			  {
				 get	  
				 {
					return isRegionVisible;
				 }

				 set
				 {
					setRegionVisible(value);
				 }
			  }


		[Category("Fensavan.Display")]
		[Description("Set the region backcolor")]
		[DefaultValue(typeof(Color), "0xFFFF00") ]
			public Color RegionBackColor //get place to insert region color
			  {
				 get	  
				 {
					return regionColor;
				 }

				 set
				 {
					setRegionColor(value);
				 }
			  }
		[Category("Fensavan.Display")]
		[Description("Set the minimum region value")]
		[DefaultValue(0.0)]
			public double RegionMinValue //get minimum value to fill the region
			  {
				 get	  
				 {
					return regionMin;
				 }
					
				 set
				 {
						setMinValue(value);
				 }
			  }
		[Category("Fensavan.Display")]
		[Description("Set the maximum region value")]
		[DefaultValue(100.0)]
			public double RegionMaxValue //get maximum value to fill the region
			  {
				 get	  
				 {
					return regionMax;
				 }

				 set
				 {
					setMaxValue(value);
				 }
			  }
	}

	public class RegionOfInterestConverter  : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
		{
			// Returns the descriptors of the type itself, ignoring the value and the attribute
			// filter, so the grid lists all four public properties as sub-items.
			return TypeDescriptor.GetProperties(typeof(RegionOfInterest));
		}
	}
}
