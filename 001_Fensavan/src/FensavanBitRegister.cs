using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using FensavanControl;

namespace Fensavan
{
	/// <summary>
	/// The implementation of an Fensavan register control.
	/// </summary>
	[ToolboxItem(true)] //Make it visible in the VS toolbox
	[ToolboxBitmap(typeof(CheckedListBox))] //The icon in the tool box
	public class FensavanBitRegister : FensavanUserComponent
	{
        /// <summary>
        /// Bits are laid out left to right for Horizontal and top to bottom for Vertical, with bit
        /// numbers before the bits and descriptions after them.
        /// </summary>
        public enum orientationEnum { Horizontal, Vertical};

        //Properties
		private const int GAP = 5;
        /// <summary>
        /// Upper limit for DisplayedLength, since the register value is held in a long of 64 bits.
        /// </summary>
        private const int MAX_BIT_LENGTH = 64;
        private int xydim = 15;
        private int bLength = 8;
        private int sBit = 0;
        private int rSize = 0;
        /// <summary>
        /// Space reserved for the bit number labels; it is set to 0 when bit numbers are hidden, so
        /// the bits move to the edge.
        /// </summary>
        private int descPos = 15;
        private int maxDescSize = 0;
        /// <summary>
        /// Cached value used to skip redundant updates. Clicking a bit also writes it, so a host
        /// value equal to the clicked state does not repaint.
        /// </summary>
        private long rValue = 0;

        private bool sBitNum = true;
        private bool edit = false;
        private bool cmEdit = false;
        private bool sDesc = false;
        private bool wasError = false;
        private string[] descriptionList = new string[] { };

        private List<Label> lBitNumList = new List<Label>();
        private List<DescriptionLabel> lDescList = new List<DescriptionLabel>();
        private List<RegisterBitLabel> bitList = new List<RegisterBitLabel>();

        private Color bitOnBackCol = Color.Green;
        private Color bitOffBackCol = Color.White;
        
        private ContextMenu cm;
        private MenuItem inputItem;

        private orientationEnum ori = orientationEnum.Vertical;

        /// <summary>
        /// Initial value to compare against the first link status. It is only meant to differ from
        /// 0 and from real statuses, so the first status always counts as a change.
        /// </summary>
        private int lastLinkStatus = 39321;

        /// <summary>
        /// Constructor
        /// </summary>
		public FensavanBitRegister ()
		{
			// InitializeComponent builds the bits and the context menu. Both must exist before
			// SetReadOnly can run, because SetReadOnly walks cm.MenuItems.
			InitializeComponent();
            SetDefaultUpdater(new defaultUpdaterType(defaultUpdate));
            setControlsList(new Control[] { this }, true);
            SetReadOnlyDelegate(new ReadOnlyDelegate(SetReadOnly));
            StartLateInitialization();
        }

        /// <summary>
        /// Override on read only 
        /// </summary>
        /// <param name="value">read only</param>
        protected void SetReadOnly (bool value){

            // Only the context menu items are disabled; the bits stay clickable in edit mode.
            foreach (MenuItem m in cm.MenuItems) { 
                m.Enabled = ! value;
            }

        }

		/// <summary>
		/// Initialize the bit register
		/// </summary>
		private void InitializeComponent ()
		{
            // Builds the default 8 bits with the default orientation. The initial Size only covers
            // the bit strip's length, and the first UpdateBitRegister fixes both dimensions.
            InitBits(sBit, bLength);
            Size = new System.Drawing.Size(50, rSize);
            MinimumSize = new System.Drawing.Size(50, rSize);

            AddAll();

            cm = new ContextMenu();
            inputItem = new MenuItem("Open input dialog");
            inputItem.Click += new EventHandler(OpenInputWindow);
            cm.MenuItems.Add(inputItem);
        }


        /// <summary>
        /// Create the individual bits 
        /// </summary>
        /// <param name="startBit">First (least significant) bit</param>
        /// <param name="bitLength">Number of bits</param>
        private void InitBits(int startBit, int bitLength)
        {
            // group counts completed bytes, so a GAP is added after every 8 bits. For example,
            // with xydim 15, bit 9 sits at 9*15 + 1*5 = 140.
            int group = 0;
            sBit = startBit;
            bLength = bitLength;

            // Label lists are rebuilt from scratch. Callers must clear the old ones first
            // (RemoveAll), or the new labels are appended after stale ones.
            for (int i = 0; i < bLength; ++i)
            {
                RegisterBitLabel bit = new RegisterBitLabel();
                bit.Size = new System.Drawing.Size(xydim, xydim);
                bit.BitValue = 0;
                bit.BitOnColor = bitOnBackCol;
                bit.BitOffColor = bitOffBackCol;
                if ((rValue & ((long)Math.Pow(2, i + sBit))) > 0)
                {
                    bit.BitValue = 1;
                }
                if (edit)
                {
                    bit.MouseClick += new MouseEventHandler(FensavanMouseClick);
                }

                Label bitNum = new Label();
                bitNum.Font = new Font(FontFamily.GenericMonospace, (float) 6, FontStyle.Regular);
                bitNum.Text = Convert.ToString(sBit + i);

                DescriptionLabel bitDesc = new DescriptionLabel();
                bitDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                if (i == 8)
                {
                    group = 1;
                } else if (i == 16)
                {
                    group = 2;
                } else if (i == 24)
                {
                    group = 3;
                } else if (i == 32)
                {
                    group = 4;
                } else if (i == 40)
                {
                    group = 5;
                } else if (i == 48)
                {
                    group = 6;
                } else if (i == 56)
                {
                    group = 7;
                }

                // Offset along the strip axis, the same for the number, bit and description of one
                // bit index.
                int position = i * xydim + group * GAP;

                switch (ori)
                {
                    case orientationEnum.Horizontal:
                        bitNum.Size = new System.Drawing.Size(xydim, descPos);
                        bitNum.Location = new System.Drawing.Point(position, 0);
                        bitNum.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
                        bit.Location = new System.Drawing.Point(position, descPos);
                        bitDesc.Location = new System.Drawing.Point(position, descPos + xydim + GAP);
                        bitDesc.RotateAngle = 90;
                        break;
                    case orientationEnum.Vertical:
                        bitNum.Size = new System.Drawing.Size(descPos, xydim);
                        bitNum.Location = new System.Drawing.Point(0, position);
                        bitNum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                        bit.Location = new System.Drawing.Point(descPos, position);
                        bitDesc.Location = new System.Drawing.Point(descPos + xydim + GAP, position);
                        bitDesc.RotateAngle = 0;
                        break;
                    default:
                        break;
                }
                //set bit register size
                rSize = position + xydim;

                bitList.Add(bit);
                lDescList.Add(bitDesc);
                lBitNumList.Add(bitNum);
            }
        }


        /// <summary>
        /// Update bit register
        /// </summary>
        private void UpdateBitRegister()
        {
            // The order is required. RemoveAll resets maxDescSize, and AddAll recomputes it before
            // the size formulas below read it.
            RemoveAll();
            InitBits(sBit, bLength);
            AddAll();

            // Cross-axis extent is the number column, then the bit, then GAP, then the widest
            // description, then GAP.
            switch (ori)
            {
                case orientationEnum.Horizontal:
                    Size = new System.Drawing.Size(rSize, (descPos + xydim + 2 * GAP + maxDescSize));
                    MinimumSize = new System.Drawing.Size(rSize, (descPos + xydim + 2 * GAP + maxDescSize));
                    break;
                case orientationEnum.Vertical:
                    Size = new System.Drawing.Size((descPos + xydim + 2 * GAP + maxDescSize), rSize);
                    MinimumSize = new System.Drawing.Size((descPos + xydim + 2 * GAP + maxDescSize), rSize);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Add all this register's controls to form
        /// </summary>
        private void AddAll()
        {
            foreach (RegisterBitLabel bit in bitList)
            {
                this.Controls.Add(bit);
            }

            if (sBitNum)
            {
                foreach (Label bitNum in lBitNumList)
                {
                    this.Controls.Add(bitNum);
                }
            }

            if (sDesc)
            {
                // Labels beyond the end of descriptionList are still added, with whatever text
                // they already hold. New labels are empty.
                int counter = 0;
                foreach (DescriptionLabel bitDesc in lDescList)
                {
                    if (counter < descriptionList.Length)
                    {
                        bitDesc.NewText = descriptionList[counter];
                        if (bitDesc.maxStringSize > maxDescSize)
                        {
                            maxDescSize = bitDesc.maxStringSize;
                        }
                    }
                    this.Controls.Add(bitDesc);
                    ++counter;
                }
            }
        }


        /// <summary>
        /// Remove all controls from this form
        /// </summary>
        private void RemoveAll()
        {
            // Labels are disposed as well as removed, because each one owns a window handle.
            foreach (RegisterBitLabel bit in bitList)
            {
                this.Controls.Remove(bit);
                bit.Dispose();
            }

            foreach (Label bitNum in lBitNumList)
            {
                this.Controls.Remove(bitNum);
                bitNum.Dispose();
            }

            foreach (DescriptionLabel bitDesc in lDescList)
            {
                this.Controls.Remove(bitDesc);
                bitDesc.Dispose();
            }

            bitList.Clear();
            lBitNumList.Clear();
            lDescList.Clear();
            rSize = 0;
            maxDescSize = 0;
        }

        /// <summary>
        /// Set the background color of the bit control to be on (this function is faster than window refresh)
        /// </summary>
        /// <param name="value">the color</param>
        private void SetBitOnColor (Color value)
        {
            bitOnBackCol = value;
            foreach (RegisterBitLabel bit in bitList) {
                bit.BitOnColor = value;
            }
        }

        /// <summary>
        /// Set the background color of the bit control to be off (this function is faster than window refresh)
        /// </summary>
        /// <param name="value">the color</param>
        private void SetBitOffColor(Color value)
        {
            bitOffBackCol = value;
            foreach (RegisterBitLabel bit in bitList) {
                bit.BitOffColor = value;
            }
        }


        /// <summary>
        /// Set the register status
        /// </summary>
        /// <param name="value">the new register value</param>
        private void SetRegisterValue(long value)
        {
            // If the value has not changed, the bits are left alone, so setting the same value
            // twice costs nothing.
            if (value == rValue) 
                return;
            
            rValue = value;

            for (int i = 0; i < bLength; ++i)
            {
                // Bit i on screen shows register bit (i + sBit). The test is "> 0", so when bit 63
                // of a negative value is set, the AND result is negative and bit 63 is shown off.
                if ((rValue & ((long)Math.Pow(2, i + sBit))) > 0)
                {
                    bitList[i].BitValue = 1;
                }
                else
                {
                    bitList[i].BitValue = 0;
                }
            }
        }

        /// <summary>
        /// Get the current register value
        /// </summary>
        /// <returns>the register value</returns>
        public long GetRegisterValue()
        {
            // This is the inverse of SetRegisterValue. Bits outside the displayed range come back
            // as 0, so hidden bits are not preserved.
            long value = 0;

            for (int i = 0; i < bLength; ++i)
            {
                if (bitList[i].BitValue == 1)
                {
                    value += (long) Math.Pow(2, i + sBit);
                }
            }
            return value;
        }

        /// <summary>
        /// Enable editing via context menu
        /// </summary>
        /// <param name="value">true: edit possible via context menu</param>
        private void SetIsEditable(bool value)
        {
            if (value == cmEdit) 
                return;

            cmEdit = value;

            if (cmEdit)
            {
                // The same menu instance is attached or detached. It is built once in
                // InitializeComponent.
                this.ContextMenu = cm;
            }
            else
            {
                this.ContextMenu = null;
            }
        }

        /// <summary>
        /// Set value of this bit register starting bit
        /// </summary>
        /// <param name="value">the index of this register's less significant bit</param>
        private void SetStartBit(int value)
        {
            // Negative start bits are ignored silently. There is no upper check, so sBit + bLength
            // may exceed 64.
            if (value < 0) 
                return;
            if (value == sBit) 
                return;
            
            sBit = value;
            UpdateBitRegister();
        }

        /// <summary>
        /// Setter for number of bits displayed.
        /// </summary>
        /// <param name="value">the number of displayed bits</param>
        private void SetBitLength(int value)
        {
            // cannot be 0, since underlying data isn't zero-width itself.
            if (value < 1) 
                return;
            // Values of 1 to 64 are accepted. Anything else is ignored without feedback.
            if (value == bLength) 
                return;
            if (value > MAX_BIT_LENGTH) 
                return;
            
            bLength = value;
            UpdateBitRegister();
        }

        /// <summary>
        /// Set if bit numbers are diplayed
        /// </summary>
        /// <param name="value">true: display bit numbers</param>
        private void ShowBitNum(bool value)
        {
            if (value == sBitNum) 
                return;
            sBitNum = value;
          
            if (sBitNum) { 
               // 15 matches the initial value of descPos, so switching numbers off and on again
               // restores the original layout.
               descPos = 15;
            } else {
               descPos = 0;
            }

            UpdateBitRegister();
        }

        /// <summary>
        /// Set if bit description are displayed
        /// </summary>
        /// <param name="value">true: display bit description</param>
        private void ShowBitDesc(bool value)
        {
            if (value == sDesc) 
                return;
            
            sDesc = value;
            UpdateBitRegister();
        }

        /// <summary>
        /// Setter for bit size.
        /// </summary>
        /// <param name="value">the displayed bit size</param>
        private void setBitSize(int value)
        {
            if (value == xydim)
                return;

            // Sizes below 10 are ignored, so the bits never become smaller than 10 pixels.
            if (value < 10)
                return;

            xydim = value;
            UpdateBitRegister();
       }
 

        /// <summary>
        /// Getter for bit descriptions
        /// </summary>
        /// <returns>the string array of the individual bit descriptions</returns>
        private string[] GetDescArray()
        {
            return descriptionList;
        }

        /// <summary>
        /// Setter for the bit description list
        /// </summary>
        /// <param name="items">the string array of the individual bit descriptions</param>
        private void SetDescArray(string[] items)
        {
            descriptionList = items;
            // With an empty list, existing labels are blanked explicitly, because AddAll only
            // overwrites labels that have an entry.
            if (descriptionList.Length == 0) {
                foreach (DescriptionLabel bitDesc in lDescList) {
                    bitDesc.NewText = "";
                }
            }

            for (int i = 0; i < descriptionList.Length; ++i)
            {
                // Extra descriptions beyond the displayed length are ignored.
                if (i == lDescList.Count) 
					break;
                lDescList[i].NewText = descriptionList[i];
            }
            // The rebuild recomputes maxDescSize, so the control resizes to the new text widths.
            UpdateBitRegister();
        }

        /// <summary>
        /// Apply the error status to the bit labels
        /// </summary>
        /// <param name="error">the error state</param>
        private void SetErrorState (bool error)
        {
            foreach (RegisterBitLabel bit in bitList) {
                bit.HasError = error;
            }
        }

        /// <summary>
        /// Apply the orientation (layout) of the bits
        /// </summary>
        /// <param name="value">the orientation</param>
        private void SetOrientation (orientationEnum value)
        {
            if (value == ori)
                return;
            ori = value;
            UpdateBitRegister();
        }

        /// <summary>
        /// Write error messages and error state in register control
        /// </summary>
        /// <param name="sts">the error status</param>
		/// <param name="applyToTTT">apply error string to tooltip</param>
        public void ApplyErrorStatus(string sts, bool applyToTTT)
        {
            SetErrorState(true);
            // wasError lets defaultUpdate clear the error look once, on the first good status,
            // rather than on every update.
            wasError = true;

			if (applyToTTT) {
			   applyToolTipText(sts);
            }
        }

        /// <summary>
        /// Default update to register from fensavan host
        /// </summary>
        /// <param name="lnk">the FensavanLink object with the host variable value</param>
        private void defaultUpdate (FensavanLink lnk) 
        {
			// Host updates arriving before late initialization finishes are dropped.
			if (!lateInitializationDone) {	
				return;
			}
			
			if (getAutoUpdate ())	{		
	            int linkStatus = lnk.GetStatus();
	            // An error is shown only when no ErrorValue is configured. Otherwise the value
	            // path below is taken even with a non-zero status.
	            if (linkStatus != 0 && ErrorValue.Length == 0)
	            {
	                // The tooltip is rewritten only when the status code changes, so a repeated
	                // error does not reset it.
	                ApplyErrorStatus(lnk.GetStatusString(), !(linkStatus == lastLinkStatus));
	            }
	            else
	            {
	                if (wasError == true)
	                {
	                    SetErrorState(false);
	                    wasError = false;
	                }
					if (linkStatus != lastLinkStatus ) {  //if link error has changed => delete tool tip
						applyToolTipText (null);
					}
	                double hostValue = getValueAsDouble(lnk);
	                // The host value arrives as a double and is truncated to long. Doubles above
	                // 2^53 lose their low bits before display.
	                SetRegisterValue((long)hostValue);
	            }
	            // Updated on every auto update, error or not, so the comparisons above always
	            // refer to the previous call.
	            lastLinkStatus = linkStatus;
	        }
		}

        /// <summary>
        /// Apply a transport value from outside to the FensavanLink of his register
        /// </summary>
        /// <param name="sender">the sending control</param>
        /// <param name="value">the value to be sent</param> 
        public void ApplySendValue(object sender, long value)
        {
            ApplyRegisterSettings(sender, value);
        }

        /// <summary>
        /// Send a register change to the host
        /// </summary>
        /// <param name="sender">the sending control</param>
        /// <param name="value">the value to be sent</param>
        /// <returns>error status</returns>
        public int ApplyRegisterSettings(object sender, long value)
        {
            // Without a known host type, the value is sent as int, so values beyond the int range
            // depend on how GetDataObjectFromString converts them.
            Type valueType = getValueType();
            if (valueType == null){
                valueType = typeof(int);
            }
            // The value travels as its decimal string and is converted to the host type from
            // there.
            object sendVal = FensavanLink.GetDataObjectFromString(valueType, value.ToString());

            FensavanLink lnk = FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, null, sendVal, 0, this);
            return applySetting(sender, sendVal, lnk);
        }

        /// <summary>
        /// Handle the mouse click event of the composite bits
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the mouse event</param>
        private void FensavanMouseClick(object sender, MouseEventArgs e)
        {   
            if (e.Button != MouseButtons.Left)
                return;

            // The handler is only attached to RegisterBitLabel instances by setBitEditMode, so the
            // cast is expected to succeed.
            RegisterBitLabel rbl = sender as RegisterBitLabel;

            if (rbl.BitValue == 0)
            {
                rbl.BitValue = 1;
            }
            else
            {
                rbl.BitValue = 0;
            }

            // rValue is kept in step with clicks, so a later SetRegisterValue with the old host
            // value still repaints the bits.
            rValue = GetRegisterValue();
        }

        /// <summary>
        /// Handle a click on the lock checkbox from the edit dialog
        /// </summary>
        /// <param name="sender">the initiating widget</param>
        public void ApplyLockClick(object sender)
        {
            applyLock((CheckBox)sender);
        }

        /// <summary>
        /// Enable setting of bits via mouse click
        /// </summary>
        /// <param name="mode">true: individual bit setting possible</param>
        public void setBitEditMode(bool mode)
        {
            // Returning on an unchanged mode keeps handlers from being attached twice.
            if (mode == edit) 
                return;

            edit = mode;
            // Handlers are attached here to the bits that exist now. Bits rebuilt later by
            // UpdateBitRegister receive them in InitBits.
            foreach (RegisterBitLabel bit in bitList)
            {
                if (edit) {
                    bit.MouseClick += new MouseEventHandler(FensavanMouseClick);
                } else {
                    bit.MouseClick -= new MouseEventHandler(FensavanMouseClick);
                }
            }
        }


        /// <summary>
        /// Opens the edit dialog window
        /// </summary>
        /// <param name="sender">the initiating widget</param>
        /// <param name="e">event args</param>
        private void OpenInputWindow(object sender, EventArgs e)
        {

            InputDialog id = new InputDialog(this);
            id.StartPosition = FormStartPosition.CenterParent;
            // The dialog is modal. It is disposed by its own button handlers.
            id.ShowDialog();

        }

        /// <summary>
        /// The width and height of the bits
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The width and height of the bits")]
        [DefaultValue(15)]
        public int BitSize
        {
            get { return xydim; }
            set { setBitSize(value); }
        }

        /// <summary>
        /// The color if the bit has the value 1
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The color if the bit has the value 1")]
        [DefaultValue(typeof(Color), "0x008000")]
        public Color BitOnColor
        {
            get { return bitOnBackCol; }
            set { SetBitOnColor(value); }
        }

        /// <summary>
        /// The color if the bit has the value 0
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The color if the bit has the value 0")]
        [DefaultValue(typeof(Color), "0xFFFFFF")]
        public Color BitOffColor
        {
            get { return bitOffBackCol; }
            set { SetBitOffColor(value); }
        }

        /// <summary>
        /// The register value
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The register value")]
        [DefaultValue(0L)]
        public long RegisterValue
        {
            get { return rValue; }
            set { SetRegisterValue(value); }
        }

        /// <summary>
        /// Allows the setting of individual bits via the context menu
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("If true allows the setting of individual bits via the context menu")]
        [DefaultValue(false)]
        public bool IsEditable
        {
            get { return cmEdit; }
            set { SetIsEditable(value); }
        }

        /// <summary>
        /// The start bit
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Specifies the start bit")]
        [DefaultValue(0)]
        public int DisplayedFirstBit
        {
            get { return sBit; }
            set { SetStartBit(value); }
        }

        /// <summary>
        /// The number of displayed bits
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The number of bits to be displayed")]
        [DefaultValue(8)]
        public int DisplayedLength
        {
            get { return bLength; }
            set { SetBitLength(value); }
        }

        /// <summary>
        /// The register orientation
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Set the register orientation")]
        [DefaultValue(orientationEnum.Vertical)]
        public orientationEnum Orientation
        {
            get { return ori; }
            set { SetOrientation(value); }
        }

        /// <summary>
        /// Show the bit numbers
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Show the bit numbers")]
        [DefaultValue(true)]
        public bool ShowBitNumbers
        {
            get { return sBitNum; }
            set { ShowBitNum(value); }
        }

        /// <summary>
        /// Show the description labels for each bit
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Show the description labels for each bit")]
        [DefaultValue(false)]
        public bool ShowBitDescription
        {
            get { return sDesc; }
            set { ShowBitDesc(value); }
        }

        /// <summary>
        /// The description of the individual bits
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The description of the individual bits")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version = 2.0.0.0, Culture = neutral, PublicKeyToken = b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public string[] DescriptionList
        {
            get { return GetDescArray(); }
            set { SetDescArray(value); }
        }

        /// <summary>
        /// This and the following hidden properties are plain storage and are not read by this
        /// control.
        /// </summary>
        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Precision { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Description { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Units { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DisplayAsMultiChannel { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool LinkGrouped { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IgnoreLinkGrouped { get; set; }
	
	} // class
} // namespace
