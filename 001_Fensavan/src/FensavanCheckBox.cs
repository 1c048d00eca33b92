/*
 * Exposes the check box's designer settings: its caption, the two values written for checked and
 * unchecked, an optional bit index that switches the control into bit-toggle mode, and the texts
 * and switch for the confirmation dialog. Setters go through private set methods in the other
 * partial files, which hold the backing fields. The trailing auto-properties carry
 * Browsable(false) and EditorBrowsable(Never), so they stay out of the property grid and editor
 * completion.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using FensavanTransport;
using Fensavan;

namespace Fensavan{
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(CheckBox))]
	public partial class FensavanCheckBox: FensavanUserComponent{
	
		#region web interface elements

			/// <summary>
			/// Setting the text also copies it onto the inner check box, not just into the field.
			/// </summary>
			[Category("Fensavan.Display"), Description("specifies the checkbox description")]
				[DefaultValue("Fensavan CheckBox")]
			public string CheckBoxText{
				get{return cbText;}
				set{setCheckBoxText(value);}
			}

			/// <summary>
			/// In value mode, an update whose readback equals this value marks the box checked; a
			/// readback that matches neither value leaves the state unchanged.
			/// </summary>
			[Category("Fensavan.Display"), Description("The set value when checked")]
			[DefaultValue(1d)]
			public double SelectedValue{
				get{return selectedVal;}
				set{setSelectedValue(value);}
			}//SelectedValue

			[Category("Fensavan.Display"), Description("The set value when un-checked")]
			[DefaultValue(0d)]
			public double DeSelectedValue{
				get{return deSelectedVal;}
				set{setDeSelectedValue(value);}
			}//DeSelectedValue

			[Category("Fensavan.Display"), Description("The dialog text to display for the checked state")]
			public string CheckedStateText{
				// Index 0 holds the checked text and index 1 the unchecked text; a null assignment
				// is stored as an empty string.
				get{return checkStateText[0];}
				set{setCheckStateText(0, value);}
			}//CheckedStateText

			[Category("Fensavan.Display"), Description("The dialog text to display for the un-checked state")]
			public string UncheckedStateText{
				get{return checkStateText[1];}
				set{setCheckStateText(1, value);}
			}//UncheckedStateText

			[Category("Fensavan.Display"), Description("The dialog text to display for the device item (empty => LinkDevice)")]
			public string DeviceText{
				get{return deviceText;}
				set{setDeviceText(value);}
			}//DeviceText

			[Category("Fensavan.Display"), Description("If 'true' then a message box with an option to cancel will appear prior to applying any changes")]
			public bool ShowCheckDialog{
				// When false, a click skips both the dialog and the test that the box actually
				// differs from the readback state.
				get{return showCheckedDialog;}
				set{showCheckedDialog = value;}
			}

			/// <summary>
			/// Example: with ToggleBit 3 and a readback of 5, bit value 8 is clear, so the box
			/// shows unchecked, and checking it writes 5 | 8 = 13.
			/// </summary>
			[Category("Fensavan.Display"), Description("Bit to be toggled in integer readback or -1 for no selected bit. If a bit is selected then SelectedValue and DeSelectedValue will be ignored."), DefaultValue(-1)]
			public int ToggleBit{
				get{return selectedBit;}
				set{setSelectedBit(value);}
			}//ToggleBit

            [Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DisplayAsMultiChannel { get; set; }

            [Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public int Precision { get; set; }

            [Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public string Units { get; set; }

            [Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public string ErrorValue { get; set; }

			[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public string Description { get; set; }// re‐map property to hide it

            [Category("Fensavan.Transport"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public bool LinkGrouped { get; set; }

            [Category("Fensavan.Transport"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
            public bool IgnoreLinkGrouped { get; set; }

		#endregion web interface elements
	}//FensavanCheckBox
}//namespace Fensavan
