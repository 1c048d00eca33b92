/*
 * Exposes the slider's settings to the Windows Forms designer and to code. Most setters go through
 * the private set methods, so changing a limit rebuilds the scale, showing the header lays the
 * controls out again and the colour setters store or apply their colour. Slider and needle
 * properties pass straight to the TrackBar mapping and to panel1. Four transport and display flags
 * are hidden auto-properties, and Target connects the designer's target-control editor.
 */
using System;
using System.ComponentModel;
using FensavanTransport;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    partial class FensavanSlider
    {

        /// <summary>
        /// Reading returns the set value box's font if no font was assigned; writing applies the
        /// font to the display controls only.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Font to use intialize the fensavan control")]
        public Font DisplayFont
        {
            get
            {
                return getDisplayFont();
            }
            set
            {
                setDisplayFont(value);
            }
        }

        /// <summary>
        /// Returns the current high limit; setting the MAX_THRESHOLD sentinel leaves the limit as
        /// is, and outside the designer any set rebuilds the scale.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("the maximum setting value")]
        public double MaximumValue
        {
            get
            {
                return thresholdHigh;
            }
            set
            {
                setThresholdHigh(value);
            }
        }

        /// <summary>
        /// Same rules as MaximumValue, with -MAX_THRESHOLD as the ignored value.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("the minimum setting value")]
        public double MinimumValue
        {
            get
            {
                return thresholdLow;
            }
            set
            {
                setThresholdLow(value);
            }
        }

        /// <summary>
        /// Reads 0 until a positive value is set or applyScaleText derives 1% of the range.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("the small increment setting value")]
        public double SmallIncrement
        {
            get
            {
                return smallIncrement;
            }
            set
            {
                setSmallIncrement(value);
            }
        }

        /// <summary>
        /// Reads and writes through the slider position, so a value set here is clamped to the
        /// limits and read back rounded to a slider step.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Value at position of slider")]
        public double SliderValue
        {
            get
            {
                return GetSliderValue();
            }
            set
            {
                SetSliderValue(value);
            }
        }

        /// <summary>
        /// Same rules as SmallIncrement, with a derived default of 10% of the range.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("the large increment setting value")]
        public double LargeIncrement
        {
            get
            {
                return largeIncrement;
            }
            set
            {
                setLargeIncrement(value);
            }
        }

        /// <summary>
        /// Colour of the set value text when it matches the readback text; used from the next
        /// update.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("ForeColor to use if setting is synchronized with the current readback value")]
        public Color LabelInSyncForeColor
        {
            get
            {
                return labelInSyncForeColor;
            }
            set
            {
                setLabelInSyncForeColor(value);
            }
        }

        [Category("Fensavan.Display")]
        [Description("ForeColor to use if setting is not synchronized with the current readback value")]
        public Color LabelOutOfSyncForeColor
        {
            get
            {
                return labelOutOfSyncForeColor;
            }
            set
            {
                setLabelOutOfSyncForeColor(value);
            }
        }

        /// <summary>
        /// Applied to the readback label as soon as it is set.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Default ForeColor to use for the Readback label")]
        public Color ReadbackForeColor
        {
            get
            {
                return readbackForeColor;
            }
            set
            {
                setReadbackForeColor(value);
            }
        }

        [Category("Fensavan.Display")]
        [Description("Default ForeColor to use for the Reference label")]
        public Color ReferenceForeColor
        {
            get
            {
                return referenceForeColor;
            }
            set
            {
                setReferenceForeColor(value);
            }
        }

        /// <summary>
        /// Visibility of the readback needle, stored by panel1.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Show the readback needle in the slider")]
        [DefaultValue(false)]
        public Boolean ShowReadBack
        {
            get
            {
                return panel1.showRbv;
            }
            set
            {
                panel1.showRbv = value;
            }
        }

        [Category("Fensavan.Display")]
        [Description("Show the reference needle in the slider")]
        [DefaultValue(false)]
        public Boolean ShowReference
        {
            get
            {
                return panel1.showRef;
            }
            set
            {
                panel1.showRef = value;
            }
        }

        /// <summary>
        /// Setting it hides or shows the header row and resizes the control to 65 or 115 pixels
        /// high.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("true: displays the slider header information and buttons or false: not")]
        public Boolean ShowHeader
        {
            get
            {
                return showHeader;
            }
            set
            {
                setShowHeader(value);
            }
        }

        /// <summary>
        /// Setting it also ticks or clears the cont. checkbox, so both stay in step.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("true: any change in slider position applies a new set value")]
        public bool ApplyContinuous
        {
            get
            {
                return applyContinuous;
            }
            set
            {
                setApplyContinuous(value);
            }
        }

        /// <summary>
        /// Hidden from the property grid and from IntelliSense; it only stores a value.
        /// </summary>
        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean DisplayAsMultiChannel { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean LinkInputValue { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean LinkGrouped { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean IgnoreLinkGrouped { get; set; }

        /// <summary>
        /// Content serialization makes the designer write out the value's members rather than a
        /// reference, and the editor and converter handle it in the property grid.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("If not empty, attach the target control property to the slider value")]
        [Editor(typeof(TargetControlEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(TargetControlEditorConverter))]
        public TargetControlEditorValue Target 
        { 
            get
            {
                return getTargetControlEditorValue();
            }
            set
            {
                setTargetControlEditorValue(value);
            }
        }
    }
}
