/*
 * Holds a trace chart's plot options as a plain settings object for the property grid: whether
 * data is drawn as a trace, whether the reference, average and sequence curves are shown, the
 * reference curve's colour and width, triggered updates, server-set axis limits and an x-axis unit
 * exponent. Most public properties forward to private get/set pairs that store the value without
 * checks. ShowSequence and the XAxisExponent getter use their fields directly. The TypeConverter
 * attribute lets the object expand in the grid.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Fensavan;

namespace Fensavan
{
	[TypeConverter(typeof(TraceChartConverter))]
	public class TraceChart
	{
		/// <summary>
		/// Each value is the negated power of ten of its SI prefix, so Kilo is -3 and Milli is 3;
		/// NONE is 0.
		/// </summary>
		public enum XLabelExponentEnum {NONE=0, Giga=-9, Mega=-6, Kilo=-3, Milli=3, Micro=6, Nano=9};
		private bool isTrace = false;
		private bool showRef = false;
		private bool showAve = false;
		private bool showSeq = false;
		private bool useTrig = false;
		private bool srvSettings = false;
        /// <summary>
        /// Starts at NONE, which matches the DefaultValue attribute on XAxisExponent.
        /// </summary>
        private XLabelExponentEnum xLbExp = XLabelExponentEnum.NONE;

		public TraceChart(){}

		/// <summary>
		/// These private accessor pairs are reached only through the public properties below.
		/// </summary>
		private void SetIsTrace(bool value){
			isTrace = value;
		}

		private bool GetIsTrace(){
			return isTrace;
		}

		private void SetShowRef(bool value){
			showRef = value;
		}

		private bool GetShowRef(){
			return showRef;
		}

		private void SetShowAve(bool value){
			showAve = value;
		}

		private bool GetShowAve(){
			return showAve;
		}

		private Color colorRef = Color.Black;
		private void SetRefColor(Color value){
			colorRef = value;
		}

		private Color GetRefColor(){
			return colorRef;
		}

		/// <summary>
		/// ReferenceWidth accepts any int, including zero or a negative number, as it stands.
		/// </summary>
		private int lineWidthRef = 1;
		private void SetRefWidth(int value){
			lineWidthRef = value;
		}

		private int GetRefWidth(){
			return lineWidthRef;
		}

		private void SetUseTrigger(bool value){
			useTrig = value;
		}

		private bool GetUseTrigger(){
			return useTrig;
		}

		private void SetSrvSettings(bool value){
			srvSettings = value;
		}

		private bool GetSrvSettings(){
			return srvSettings;
		}

        private void SetXAxisLabel(XLabelExponentEnum value)
        {
            xLbExp = value;
        }


        [Category("Fensavan.Display.Plot"), Description("If true: the data is displayed as trace"),]
			[DefaultValue(false)]
		public bool IsTrace{
			get{return GetIsTrace();}
			set{SetIsTrace(value);}
		}

		[Category("Fensavan.Display.Plot"), Description("If true: the corresponding reference is displayed")]
			[DefaultValue(false)]
		public bool ShowRef{
			get{return GetShowRef();}
			set{SetShowRef(value);}
		}

		[Category("Fensavan.Display.Plot"), Description("If true: the average trace data will be shown"),]
			[DefaultValue(false)]
		public bool ShowAve{
			get{return GetShowAve();}
			set{SetShowAve(value);}
		}

		[Category("Fensavan.Display.Plot"), Description("If true: the trace sequence data will be shown (overlaid)"),]
			[DefaultValue(false)]
		public bool ShowSequence{
			get{return showSeq;}
			set{showSeq = value;}
		}

		[Category("Fensavan.Display.Plot"), Description("Set the color of the reference curve")]
			[DefaultValue(typeof(Color), "0x000000")]
		public Color ReferenceColor{
			get{return GetRefColor();}
			set{SetRefColor(value);}
		}

		[Category("Fensavan.Display.Plot"), Description("Set the width of the reference curve")]
			[DefaultValue(1)]
		public int ReferenceWidth{
			get{return GetRefWidth();}
			set{SetRefWidth(value);}
		}

		/// <summary>
		/// The category string differs from "Fensavan.Display.Plot", so this property and
		/// ServerSettings are listed under a separate group in the property grid.
		/// </summary>
		[Category("Fensavan.Dispay.Plot"), Description("Use triggered updates"),]
			[DefaultValue(false)]
		public bool UseTrigger{
			get{return GetUseTrigger();}
			set{SetUseTrigger(value);}
		}

        [Category("Fensavan.Dispay.Plot"), Description("If true the min/max setting of the axis will be set from server")]
        [DefaultValue(false)]
        public bool ServerSettings
        {
            get { return GetSrvSettings(); }
            set { SetSrvSettings(value); }
        }

        /// <summary>
        /// The setter goes through SetXAxisLabel, which only stores the value.
        /// </summary>
        [Category("Fensavan.Display.Plot"), Description("Convert X axis to desired units")]
        [DefaultValue(XLabelExponentEnum.NONE)]
        public XLabelExponentEnum XAxisExponent
        {
            get { return xLbExp; }
            set { SetXAxisLabel(value); }
        }

	}//TraceChart()
}
