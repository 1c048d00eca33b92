/*
 * Groups a video's analysis-panel settings into one object that a property grid can show and edit.
 * Each public property keeps its value in a field and passes changes to the FensavanVideo through
 * a private setter. The setters for size and both colors do nothing when the new value equals the
 * stored one. The size setter also ignores values outside 10 to 50.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Fensavan
{
	/// <summary>
	/// The converter lets a property grid expand this object into its own sub-properties.
	/// </summary>
	[TypeConverterAttribute(typeof(VideoAnalysisConverter))]
	public class VideoAnalysis 
	{
		FensavanVideo vid;
		bool show=false;
		int size=25;
		Color colorLine = Color.Black;
		Color colorBack = Color.White;
		
		public VideoAnalysis(FensavanVideo vid)
		{
			this.vid=vid;
		}

		/// <summary>
		/// Unlike the other setters, this one always forwards the value, even when it has not
		/// changed.
		/// </summary>
		void SetShowAnalysis(bool value)
		{
			show=value; 
			vid.SetAnalysis(show); 
		}
		void SetAnalysisSize(int value)
		{
			if (size==value) return;
			// A value out of range, such as 5 or 60, is dropped silently: the old size stays and
			// the video is not told.
			if (value<10 || value >50) return;
			size = value;
			vid.SetAnalysisSize(size);
		}
		void SetLineColor(Color value)
		{
			if (colorLine==value) return;
			colorLine = value;
			vid.SetLineColor(colorLine);
		}
		void SetBackColor(Color value)
		{
			if (colorBack==value) return;
			colorBack = value;
			vid.SetPanelBgColor(colorBack);
		}

		[CategoryAttribute("Fensavan.Video"),
		DescriptionAttribute("Show an analysis panel"),
		DefaultValue(false)]
		public bool ShowAnalysis 
		{
			get{return show;}
			set{SetShowAnalysis(value);}
		}

		[CategoryAttribute("Fensavan.Video"),
		DescriptionAttribute("Set the size of the area between 10% and 50% of the image size"),
		DefaultValue(25)]
		public int AnalysisAreaSize
		{
			get{return size;}
			set{SetAnalysisSize(value);}
		}

		[CategoryAttribute("Fensavan.Video"), 
		DescriptionAttribute("The analysisline color"),
		DefaultValue(typeof(Color),"0x000000")		]
		public Color LineColor 
		{
			get{return colorLine;}
			set{SetLineColor(value);}
		}

		[CategoryAttribute("Fensavan.Video"), 
		DescriptionAttribute("The analysispanel backcolor"),
		DefaultValue(typeof(Color),"0xFFFFFF")		]
		public Color BackColor 
		{
			get{return colorBack;}
			set{SetBackColor(value);}
		}

	}

	public class VideoAnalysisConverter:TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,object value,Attribute[] attributes)
		{
			// Returns the descriptors for the type, whatever instance is passed in.
			return TypeDescriptor.GetProperties(typeof(VideoAnalysis));
		}
	}

}
