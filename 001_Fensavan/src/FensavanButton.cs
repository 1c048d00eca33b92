/*
 * Implements a button that can be placed in the designer and that, when clicked, writes a
 * configured value to a linked property or to a target control. It recolors its caption by
 * comparing incoming readback values with that value. The constructor registers defaultUpdate as
 * the link update handler, initTransportInfo as the late-initialization prolog and SetReadOnly as
 * the read-only handler, then starts late initialization. Two parallel two-element arrays hold the
 * primary and secondary captions and set values, and setValuesIndex picks the active pair.
 * ButtonClicked converts the active value to a typed object and passes it to the base class's
 * applySetting, and a toggle button flips the active pair after each successful click.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

using FensavanTransport;

namespace Fensavan
{
	/// <summary>
	/// A button that applies a setting to a linked property or target control.
	/// </summary>
	[ToolboxBitmapAttribute(typeof(Button))]
	[System.ComponentModel.ToolboxItem(true)]
	public partial class FensavanButton : FensavanUserComponent {

		private bool isToggleButton = false;

		/// <summary>
		/// Index 0 selects the primary caption and value, 1 the secondary; only toggleButtonState
		/// changes it, and it keeps the index at 0 or 1.
		/// </summary>
		private int setValuesIndex = 0;
		private string[] setTexts = { "Set", "Set" };
		/// <summary>
		/// An empty entry means no value: ButtonClicked turns it into null before applying it.
		/// </summary>
		private string[] setValues = { "", "" };

		private bool showErrorMessages = true;

		/// <summary>
		/// defaultUpdate uses these caption colors when the readback text does or does not match
		/// the active set value.
		/// </summary>
		private System.Drawing.Color labelInSyncForeColor = System.Drawing.Color.DarkBlue;
		private System.Drawing.Color labelOutOfSyncForeColor = System.Drawing.Color.DarkRed;
		private Color buttonBackgroundColor = System.Drawing.SystemColors.Control;

		FlatStyle btnStyle = FlatStyle.Standard;

		/// <summary>
		/// Initializes a new instance of the FensavanButton class.
		/// </summary>
		public FensavanButton()
		{
			InitializeComponent();

			SetDefaultUpdater(defaultUpdate);
			setControlsList(new Control[] { this.Button }, true);

			// Set initial button text
			Button.Text = setTexts[setValuesIndex];

			// initTransportInfo runs as the late-initialization prolog; if it cannot acquire
			// display settings yet, defaultUpdate retries it later.
			SetLateInitializerProlog(this.initTransportInfo);
			StartLateInitialization();

			SetReadOnlyDelegate(SetReadOnly);
		}

		/// <summary>
		/// Read-only disables the whole component, so clicks have no effect while it is set.
		/// </summary>
		protected void SetReadOnly(bool value)
		{
			this.Enabled = !value;
		}
		
		/// <summary>
		/// The status text becomes the tooltip; defaultUpdate clears the tooltip on the next
		/// error-free update, and its color comparison replaces the red.
		/// </summary>
		public void applyErrorStatus(String sts)
		{
			applyToolTipText(sts);
			Button.ForeColor = Color.DarkRed;
		}

		private void initTransportInfo()
		{
			// In the designer nothing is fetched and displaySettingsAcquired is left unchanged.
			if (!IsDesignMode()) {
				String[] names = null;
				DisplaySettings dSt = null;

				// no need to fetch settings if no attachments are requested
				if (!AutoLinkAttach && !AutoLinkUpdate)
				{
					displaySettingsAcquired = true;
					return;
				}
				dSt = acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref names, false);
				// Returning without setting displaySettingsAcquired keeps the retry in
				// defaultUpdate active.
				if (dSt == null || dSt.SettingsStale()) return; // check again later...

				displaySettingsAcquired = true;
			}
		}

		private void defaultUpdate(FensavanControl.FensavanLink lnk)
		{
			String newText;
			Double val;

			if (!lateInitializationDone) return; // ignore updates until initialization is done.

			if (getAutoUpdate())
			{
			    if (lnk.GetStatus() != 0)
			    {
			        // error in link : indicate
			        applyErrorStatus(lnk.GetStatusString());
			        return;
			    }
			    applyToolTipText(null);
				val = getValueAsDouble(lnk);
				// Numeric readbacks are reformatted through getLabelString so they can be compared
				// as text with the set value; other readbacks use the first output string as is.
				if (ValueIsNumber())
					newText = getLabelString(val, 6);
				else
					newText = lnk.GetOutputDataAsString()[0];
				// A negative display id is the case of a link that was not configured at startup:
				// settings acquisition is retried here, and an empty caption is filled with an
				// arrow and the active value, so a value of 5 gives "-> 5".
				if (lnk.GetDisplayId() < 0)
				{
					if (!displaySettingsAcquired) initTransportInfo(); // started out with invalid link : delayed configuration of transport information (now its available...)
					if (Button.Text.Length == 0)
						Button.Text = "-> " + setValues[setValuesIndex];
				}
				// The match is case-insensitive text: a readback of "ON" against a set value of
				// "on" gives the in-sync color.
				Button.ForeColor = (newText.Equals(setValues[setValuesIndex], StringComparison.OrdinalIgnoreCase) ? labelInSyncForeColor : labelOutOfSyncForeColor);
			}
		}

		private String getPrimaryValue(String[] tgt)
		{
			return tgt[0];
		}

		private void setPrimaryValue(String[] tgt, String value)
		{
			// Null is stored as an empty string, so these setters never put null into the arrays
			// that later Length and Equals calls read.
			if (value == null) value = "";
			tgt[0] = value;
		}

		private String getSecondaryValue(String[] tgt)
		{
			return tgt[1];
		}

		private void setSecondaryValue(String[] tgt, String value)
		{
			if (value == null) value = "";
			tgt[1] = value;
		}

		private void toggleButtonState()
		{
			// The index alternates between 0 and 1: from 1, (1+1)%2 gives 0.
			setValuesIndex = (setValuesIndex + 1) % 2;
			Button.Text = setTexts[setValuesIndex];
		}

		private void ButtonClicked(object sender, System.EventArgs e)
		{
			object vl = setValues[setValuesIndex];
			if (((String)vl).Length == 0) vl = null;
			if (vl != null)
			{
				// The component's own value type takes priority, and a type is inferred from the
				// text only when it is unknown; if neither gives a type, the value is sent as
				// null.
				Type tp = getValueType();
				if (tp == null) tp = getValueType((String)vl);
				if (tp == null) vl = null;
				else vl = FensavanControl.FensavanLink.GetDataObjectFromString(tp, setValues[setValuesIndex]);
			}

			FensavanControl.FensavanLink lnk = null;
			// A transport link is built only when no target control is attached; with a target,
			// lnk stays null and applySetting receives just the converted value.
			if (!this.hasTargetComponent())
				lnk = FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, null, vl, 0, this);

			// applySetting returns 0 on success, and only then does a toggle button switch pairs,
			// so a failed click leaves the active caption and value as they were.
			if (applySetting(sender, vl, lnk) == 0)
			{
				// OK
				if (isToggleButton)
					toggleButtonState();
			}
			else if (showErrorMessages)
			{
				// With value 5, address A and property P the message reads "apply setting 5 to A
				// [P] : " followed by the link status; an empty value skips the extra space and
				// reads "apply setting to ...".
				String msg = "apply setting " + setValues[setValuesIndex];
				if (setValues[setValuesIndex].Length > 0) msg = msg + " ";
				if (lnk != null)
					msg = msg + "to " + LinkAddress + " [" + LinkProperty + "] : " + lnk.GetStatusString();
				else if (this.hasTargetComponent())
					msg = msg + "to " + getTargetComponent() + " failed";
				else
					msg = msg + "failed";
				MessageBox.Show(msg);
			}
		}

		private void SetButtonFlatStyle(FlatStyle value)
		{
			// The field and the inner button's style are set together so the getter reports the
			// style that is shown.
			Button.FlatStyle = btnStyle = value;
		}

		#region Extended Properties

		[Category("Fensavan.Display"), Description("Determines whether a message box appears when a button click results in an error")]
		[DefaultValue(true)]
		public bool ShowErrorMessages
		{
			get
			{
				return showErrorMessages;
			}
			set
			{
				showErrorMessages = value;
			}
		}

		[Category("Fensavan.Display"), Description("Determines whether this button toggles between primary and secondary settings")]
		[DefaultValue(false)]
		public bool IsToggleButton
		{
			get { return isToggleButton; }
			set { isToggleButton = value; }
		}

		[Category("Fensavan.Display"), Description("Primary setting to be used when button is pressed")]
		public String PrimarySetValue
		{
			get
			{
				return getPrimaryValue(setValues);
			}
			set
			{
				setPrimaryValue(setValues, value);
			}
		}

		[Category("Fensavan.Display"), Description("Primary button caption displayed when the primary setting is active")]
		[DefaultValue("Set")]
		public String PrimaryButtonText
		{
			get
			{
				return getPrimaryValue(setTexts);
			}
			set
			{
				setPrimaryValue(setTexts, value);
				// The caption changes at once even if the secondary pair is active; the secondary
				// caption reaches the button only through toggleButtonState.
				Button.Text = value;
			}
		}

		[Category("Fensavan.Display"), Description("Secondary setting to be used when button is pressed (toggle button only)")]
		public String SecondarySetValue
		{
			get
			{
				return getSecondaryValue(setValues);
			}
			set
			{
				setSecondaryValue(setValues, value);
			}
		}

		[Category("Fensavan.Display"), Description("Secondary button caption displayed when the primary setting is active (toggle button only)")]
		[DefaultValue("Set")]
		public String SecondaryButtonText
		{
			get
			{
				return getSecondaryValue(setTexts);
			}
			set
			{
				setSecondaryValue(setTexts, value);
			}
		}

		private void setLabelInSyncForeColor(System.Drawing.Color value)
		{
			labelInSyncForeColor = value;
		}

		[Category("Fensavan.Display"), Description("The background color")]
		public Color ButtonBackColor
		{
			get { return buttonBackgroundColor; }
			set { setButtonBackColor(value); }
		}

		private void setButtonBackColor(System.Drawing.Color value)
		{
			buttonBackgroundColor = value;
			// The color goes to the inner button, not to the component's own BackColor.
			Button.BackColor = buttonBackgroundColor;
		}

		[Category("Fensavan.Display"), Description("ForeColor to use if setting is synchronized with the current readback value")]
		[DefaultValue(typeof(System.Drawing.Color), "0x00008B")]
		public System.Drawing.Color LabelInSyncForeColor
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

		private void setLabelOutOfSyncForeColor(System.Drawing.Color value)
		{
			labelOutOfSyncForeColor = value;
		}

		[Category("Fensavan.Display"), Description("Determines the appearance of the control when a user moves the mouse over the control and clicks.")]
		[DefaultValue(FlatStyle.Standard)]
		public FlatStyle ButtonFlatStyle
		{
			get { return btnStyle; }
			set { SetButtonFlatStyle(value); }
		}

		[Category("Fensavan.Display"), Description("ForeColor to use if setting is not synchronized with the current readback value")]
		[DefaultValue(typeof(System.Drawing.Color), "0x8B0000")]
		public System.Drawing.Color LabelOutOfSyncForeColor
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
		/// This property carries no attributes, so it stays visible in the property grid; it
		/// forwards to the base class's target component accessors.
		/// </summary>
		public String TargetComponent
		{
			get { return getTargetComponent(); }
			set { setTargetComponent(value); }
		}

		[Category("Fensavan.Display"), Description("If not empty, attach the target control property to the button set value")]
        [EditorAttribute(typeof(TargetControlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(TargetControlEditorConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TargetControlEditorValue Target
		{
			get { return getTargetControlEditorValue(); }
			set { setTargetControlEditorValue(value); }
		}

		/// <summary>
		/// These auto-properties are hidden from the property grid and from code completion.
		/// </summary>
		[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool DisplayAsMultiChannel { get; set; }

		[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int Precision { get; set; }

		[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public String Units { get; set; }

		[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public String ErrorValue { get; set; }

		[Category("Fensavan.Display"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public String Description { get; set; }

		[Category("Fensavan.Transport"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool LinkGrouped { get; set; }

		[Category("Fensavan.Transport"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IgnoreLinkGrouped { get; set; }

		#endregion

	}
}
