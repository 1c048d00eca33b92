using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FensavanControl;


namespace Fensavan
{
  /// <summary>
  /// A user interface component for changing an Acnet device value.
  /// </summary>
  [ToolboxItem(true), ToolboxBitmap(typeof(TextBox))]
  public class FensavanInputBox : FensavanUserComponent
  {
    // -->> keep the following variables in scope of the module because they are needed outside the constructor

    private int fullHeight = 58;    // full height of control

// -->add defined colors for the readback value and adding the text
    private Color labelInSyncForeColor    = Color.DarkBlue;
    /// <summary>
    /// Colour used when the typed input differs from the readback, so the operator can see an
    /// unapplied value.
    /// </summary>
    private Color labelOutOfSyncForeColor = Color.DarkRed;

// -->changed HideDescripion so that it does not lose its value. Default = ShowDescription
    private bool showDescription          = true;
// -->change HideHeader so that it does not lose its value. Default = ShowHeader
    private bool showHead                 = true;
// --> propagate locally the anchoring states of the imput box when hiding/showing the header
    private AnchorStyles inptWithHdr      = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    /// <summary>
    /// Without the header the input box is anchored at the top too, so it fills the control as it
    /// resizes.
    /// </summary>
    private AnchorStyles inptWithoutHdr   = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;


    private FensavanInputBoxMenu cm;        // -->context menu supporting copy/paste and format of numbers

    /// <summary>
    /// Set once the input has been seeded from the first readback; a restored connection then
    /// refreshes the input text.
    /// </summary>
    private bool   trackInputVsReadback;  // when set to true the comparison of the input with the readback determines when the input should be updated
    /// <summary>
    /// One-shot request consumed and cleared by the next defaultUpdate.
    /// </summary>
    internal bool  resetInputText;        // request a refresh of the input text without respect for the settings
    /// <summary>
    /// Starts at a value no real status is expected to take, so the first update counts as a status
    /// change.
    /// </summary>
    private int    lastLinkStatus = 0x9999;
    

    /// <summary>
    /// Ring buffer of 10 entries; prevInputValueIndex points to the newest entry and wraps modulo
    /// 10.
    /// </summary>
    private string[] prevInputValues    = new string[10];       // keep circular queue of last up-to-10 set values
    private int      numPrevInputValues = 0;                    // number of previous values retained in the queue of use in scrolling
    private int      prevInputValueIndex = -1;                  // and index into the queue for scrolling
    private string   prevInputText = "";                        // remember the text of the previous input value before changing it

    private System.Drawing.Font inputBoxFont;                   // font used to display various parts

    private Color    readbackForeColor = Color.Black;
    private Color    referenceForeColor = Color.Black;
    private System.ComponentModel.IContainer components;
    private TextBox InptText;
    private Label label1;
    private Label ReadbackLabel;
    private Label BarLine;
    private Label DescLabel;
    private CheckBox LockCheck;

    /// <summary>
    /// Creates a new Fensavan input box control with default properties.
    /// </summary>
    public FensavanInputBox()
    {
      InitializeComponent();
      // Records the designed height so SetShowHeader can put the input back at the bottom after
      // the header was hidden.
      fullHeight = Height;
      if (!IsDesignMode())
        InptText.Text = "";
      allowDragAndDrop(new Control[] { this, ReadbackLabel });
      SetDefaultUpdater(new defaultUpdaterType(defaultUpdate));
      SetDefaultApplier(new defaultApplierType(defaultApplier));
      setControlsList(new Control[] { InptText, ReadbackLabel, BarLine, DescLabel }, true);
      applyToolTipText(LockCheck, "if checked: apply an exclusive (only this application is allowed) access lock to the set value");
      applyToolTipText(label1, "the current readback value");
      this.SetReadOnlyDelegate(new ReadOnlyDelegate(SetReadOnly));
      // Display settings are fetched by this prolog during late initialization rather than in the
      // constructor.
      SetLateInitializerProlog(new lateInitializerPrologDelegate(initTransportInfo));
  
      StartLateInitialization();
// -->> creat the menu that replaces the context menu in FensavanGauge and supports copy/paste and fortmat of numbers
      cm = new FensavanInputBoxMenu(this);
    }

    protected void SetReadOnly(bool value)
    {
      Enabled = !value;
    }

    // -->>handle ShowDescription
    private void setShowDescription(bool value)
    {
      SuspendLayout();
      DescLabel.Visible  = value;
      BarLine.Visible    = value;
      ResumeLayout();
      showDescription    = value;
    }

    // -->>handle ShowHeader
    private void SetShowHeader(bool value)
    {
      // The early return keeps a repeated call from redoing the layout.
      if (showHead == value)
      {
          return;
      }
      SuspendLayout();
      DescLabel.Visible  = value;
      BarLine.Visible    = value;
      label1.Visible     = value;
      ReadbackLabel.Visible     = value;
      LockCheck.Visible         = value;

      // With the header the input sits 22 pixels above the bottom of the original height; without
      // it the input moves to the top.
      int txtLoc         = value ? (fullHeight - 22) : 0;
      InptText.Size      = new System.Drawing.Size(Width-1, 20);
      InptText.Location  = new System.Drawing.Point(0, txtLoc);
      InptText.Anchor    = value? inptWithHdr : inptWithoutHdr;
      ResumeLayout();
      showHead         = value;
    }

    // -->> returns the numeric input value as a double (0 if it cannot be parsed)
    private double getValueFromLabel()
    {
      double value = 0;
      try
      {
        // Unparsable text, including an empty string, yields 0 rather than an exception.
        value = getValueIsInteger() ? int.Parse(InptText.Text) : double.Parse(InptText.Text);
      }
      catch (Exception)
      {
        value = 0;
      }
      return value;
    }

    /// Display the error string in the input box and display red mark
    public void applyErrorStatus(string sts, bool applyToTTT)
    {
      ReadbackLabel.Text = sts;
      if( applyToTTT )
        applyToolTipText(sts);
      InptText.ForeColor = Color.DarkRed;
    }

    /// <summary>
    ///  establishes the display settings and the description header.
    /// </summary>
    private void initTransportInfo()
    {
// --> Do not be nice while running in the VS environment; it will try to connect to you Acnet node.  Otherwise you might to clean the bin folder and restart VS.
      if ( !IsDesignMode() )
      {
        string[] fullProp = null;
        FensavanTransport.DisplaySettings ds = null;
// --> skip binding if not requisted by attach or update
        if ( !AutoLinkAttach && !AutoLinkUpdate )
        {
          DescLabel.Text = Description;
          displaySettingsAcquired = true;
          return;
        }
// --> new feature: Establish/communicate initial display settings when not in design mode
        ds = acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref fullProp, false);
        // Returns without setting displaySettingsAcquired, so a later first update calls this
        // method again.
        if( ds == null || ds.SettingsStale() )
          return;
        displaySettingsAcquired = true;
        DescLabel.Text = Description;
        // Lengthens the underline to match a long description, about five bar characters per
        // description character.
        if (Description.Length > (BarLine.Text.Length / 5))
        {
          System.Text.StringBuilder sb = new System.Text.StringBuilder();
          for (int i = 0; i < ((Description.Length * 5) - BarLine.Text.Length); i++)
          {
            sb.Append("--");
          }
          BarLine.Text += sb.ToString();
        }
        applyToolTipText(DescLabel, Description);
      }
    }

// -->  Perform the activities associated with the late initializer to establish display settings if an update routine is bound to the control.
    private void defaultUpdate(FensavanLink lnk)
    {
// --> avoid refresh of the data if lateInitializationDone is not true
        if(!lateInitializationDone)
          return;

        if (getAutoUpdate())
        {

          int err_stat = lnk.GetStatus();
          // An error is shown only when no ErrorValue is configured; the tooltip is updated only
          // when the status differs from the last one.
          if(err_stat != 0 && ErrorValue.Length == 0)
          {
            applyErrorStatus(lnk.GetStatusString(), err_stat != lastLinkStatus);
          }
          else
          {
// --> establish refresh of entire contol if error status changes; useful for Output separator which needs to become an input when connection established
            bool requestResetText = resetInputText;
            resetInputText = false;

            if(err_stat != lastLinkStatus )
            {
              applyToolTipText((String)null);
// --> assure new data values are displayed if tracking readbacks and  connection readestablished after failed initial attempt to open display
              if(err_stat == 0 && trackInputVsReadback)
                requestResetText = true;
            }

            double readbackValue = getValueAsDouble(lnk);

            string displayedValue;
            if(getValueIsNumber())
              displayedValue = getLabelString(readbackValue, 6);
            else
               displayedValue = lnk.GetOutputDataAsString()[0];

// --> first update after the link was attached
            if (lnk.GetDisplayId() < 0)
            {
// --> establish initial display settings in late initialization, if not yet established.
              if(!displaySettingsAcquired)
                initTransportInfo();
// --> display the text for a single channel
              lnk.SetDisplayId(1);
// --> establish reset value to display properly if input value property changes
              SetResetValue(readbackValue);
// --> this sets the input text equal to the readback value at startup for first-time display
              if (InptText.Text.Length == 0)
              {
                prevInputText = InptText.Text = displayedValue;
                trackInputVsReadback = true;
              }
            }

            SetReadbackValue(readbackValue);

// --> record the appropriate value for display in the user control's output as well
            ReadbackLabel.Text = displayedValue;

// --> red color means that the readback label does not match the up-down input box.
            InptText.ForeColor = String.Compare(ReadbackLabel.Text, InptText.Text) != 0 ?
              labelOutOfSyncForeColor : labelInSyncForeColor;

// -->  Changing the output display allows for auto-acceptance of new data to display (once a new value has been detected)
            if( requestResetText)
            {
 // --> if resetting text following an acknowledged change in the value then revert to displaying the new value of the input (to let user catch errors without acknowledging)
              prevInputText = InptText.Text = displayedValue;
            }
          }
          // Updated after handling so the next call can detect a status change.
          lastLinkStatus = err_stat;
        }
    }

// -->Apply the result of a setting to the displayed values.
    private int defaultApplier(FensavanLink lnk)
    {
      int err_stat = lnk.GetStatus();
// --> check if the control is displaying a number and the format selection is active
      if (getValueIsNumber() && err_stat == 0)
      {
        double value = getValueFromLabel();
        InptText.Text = getLabelString(value, 6);
      }
      if (err_stat != 0)
        InptText.Text = lnk.GetStatusString();
      else
        ReadbackLabel.Text = InptText.Text;
      return err_stat;
    }

    #region define the routines to clear and display the iput box clear
    internal void putPrevValue(string v)
    {
      // Empty or null values are never stored in the history.
      if (v == null || v.Length == 0)
        return;
      prevInputValueIndex = (prevInputValueIndex + 1) % 10;
      prevInputValues [prevInputValueIndex] = v;
      numPrevInputValues = Math.Max(numPrevInputValues + 1, 10);
    }

    internal string getPrevValue()
    {
      // An empty history returns an empty string.
      if (prevInputValueIndex < 0)
        return "";
      string v = prevInputValues [prevInputValueIndex];
      prevInputValueIndex--;
      numPrevInputValues = Math.Min(numPrevInputValues - 1, 0);
      return v;
    }
    #endregion

// --> deal with enter or click inside the display or up-down window
    private void applySettingFromLabelEvent(object sender)
    {
      Type t = getValueType();
      if (t == null)
        t = getValueType(InptText.Text);
      object v = FensavanLink.GetDataObjectFromString(t, InptText.Text);
      // The history gets the text that is being replaced, and only when the text actually changed.
      if (!InptText.Text.Equals(prevInputText))
      {
        putPrevValue(prevInputText);
        prevInputText = InptText.Text;
      }
      FensavanLink l = FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, null, v, 0, this);
      applySetting(sender, v, l);
    }

// --> deal with enter or click inside the display or up-down window
    private void InputBox_KeyDown(object sender, KeyEventArgs e)
    {
// --> apply user entered value to the device in resopnse to return or enter key
      if (e.KeyCode == Keys.Return)
        applySettingFromLabelEvent(sender);
    }

// -->  Selecting the setting value by double clicking on it causes it to be applied
    private void LabelDoubleClicked(object sender, EventArgs e)
    {
      applySettingFromLabelEvent(sender);
    }

    private void ApplyLockClick(object sender, EventArgs e)
    {
      applyLock(LockCheck);
    }

                    // -->DROPPED STRING DATA IS PLACED IN THE INPUT BOX
    private void InputBoxDrop(object sender, DragEventArgs e)
    {
  // --> ignore bad data drag/drop operations
      try
      {string data = (string)e.Data.GetData(DataFormats.StringFormat);
        InptText.Text = data;
      }
      catch (Exception) { }
    }

    private void InputBoxDragEnter(object sender, DragEventArgs e)
    {
      e.Effect = DragDropEffects.All;
    }

    #region display-format-properties
    // -->>start get input box font these functions are used in property display ="font style"

    private System.Drawing.Font getInputBoxFont()
    {
      // Loaded lazily from the text box so the property shows the designed font until one is
      // assigned.
      if (inputBoxFont == null)
        inputBoxFont = InptText.Font;
      return inputBoxFont;
    }
    //---------------

    // -->>set input box font for property display ="font style"
    private void setInputBoxFont(System.Drawing.Font font)
    {
      inputBoxFont = font;
      InptText.Font = font;
      DescLabel.Font = font;
      // label1 keeps its own family and style and takes only the new size.
      label1.Font = new System.Drawing.Font(label1.Font.Name, font.Size, label1.Font.Style);
      ReadbackLabel.Font = font;
      LockCheck.Font = font;
    }

    //---------------

    // -->>The display fomting function
    [Category("Fensavan.Display")]
    [Description("Font to use in the input box")]
    public Font DisplayFont
    {
      get { return getInputBoxFont(); }
      set { setInputBoxFont(value); }
    }

    #endregion
    #region setGetInput/ReadbackAppearance-property

   

    [Category("Fensavan.Display")]
    [Description("value to display in the input box")]
    public override string Text
    {
      get
      {
        return InptText.Text;
      }
      set
      {
        InptText.Text = value;
      }
    }

    //----------------------------------
    // -->> Method used by LabelInSyncForeColor property to set the sychronized color for setting vs readback value
    private void setLabelInSyncForeColor(Color value)
    {
      labelInSyncForeColor = value;
    }

    // -->> The property that assigns the LabelInSyncSorecolor
    [Category("Fensavan.Display")]
    [Description("ForeColor to use if setting is synchronized with the current readback value")]
    public Color LabelInSyncForeColor
    {
      get { return labelInSyncForeColor; }
      set { setLabelInSyncForeColor(value); }
    }
    //----------------------------------
    // -->> Method used by LabelOutOfSync property to set the unsynchronized color for setting vs readback value
    private void setLabelOutOfSyncForeColor(Color value)
    {
      labelOutOfSyncForeColor = value;
    }

    // -->>The property that assigns the LabelOutOfSyncSorecolor
    [Category("Fensavan.Display")]
    [Description("ForeColor to use if setting is not synchronized with the current readback value")]
    public Color LabelOutOfSyncForeColor
    {
      get { return labelOutOfSyncForeColor; }
      set { setLabelOutOfSyncForeColor(value); }
    }
    //----------------------------------
    // -->> Method used by ReadbackForeColor property to set the forecolor for readback label
    private void setReadbackForeColor(Color value)
    {
      readbackForeColor = value;
      // apply to readback display if it is visible
      ReadbackLabel.ForeColor = value;
    }

    // -->> Method used to store the forecolor for reference label
    private void setReferenceForeColor(Color value)
    {
      referenceForeColor = value;
    }

    // -->>The property that assigns the ReadbackForeColor
    [Category("Fensavan.Display")]
    [Description("Default ForeColor to use for the Readback label")]
    public Color ReadbackForeColor
    {
      get { return readbackForeColor; }
      set { setReadbackForeColor(value); }
    }

    #endregion
    #region editAndInfoStatus-property (get/set)

    #region display settings

    // -->> property "Show the description as a control header"
    [Category("Fensavan.Display")]
    [Description("Show the description as a control header")]
    [DefaultValue(true)]
    public bool ShowDescription
    {
      get { return showDescription; }
      set { setShowDescription(value); }
    }

    // -->> property "Show the information header"
    [Category("Fensavan.Display")]
    [Description("Show the information header")]
    [DefaultValue(true)]
    public bool ShowHeader
    {
      get { return showHead; }
      set { SetShowHeader(value); }
    }

    [Category("Fensavan.Display")]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool DisplayAsMultiChannel { get; set; }

    [Category("Fensavan.Transport")]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool LinkInputValue { get; set; }        // not available in the input box

    [Category("Fensavan.Transport")]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool LinkGrouped { get; set; }

    [Category("Fensavan.Transport")]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool IgnoreLinkGrouped {get ; set; }
    #endregion

    #endregion

    private void FensavanInputBox_Resize(object sender, EventArgs e)
    {
      SuspendLayout();
      // Only the width tracks the control; the height stays at 20 pixels.
      InptText.Size      = new Size(Width-1,20);
      ResumeLayout();
    }

    private void InptText_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
// --> show the custom menu when the right mouse button clicked in this control
        Point pnt = this.PointToClient(Cursor.Position);
        // Shows the copy/paste and number format menu at the cursor position instead of the
        // default text box menu.
        cm.Show(this, pnt, LeftRightAlignment.Right);
      }
    }



    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.InptText = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.ReadbackLabel = new System.Windows.Forms.Label();
      this.BarLine = new System.Windows.Forms.Label();
      this.DescLabel = new System.Windows.Forms.Label();
      this.LockCheck = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // InptText
      // 
      this.InptText.AllowDrop = true;
      this.InptText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.InptText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.InptText.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.InptText.ForeColor = System.Drawing.SystemColors.WindowText;
      this.InptText.Location = new System.Drawing.Point(0, 36);
      this.InptText.Name = "InptText";
      this.InptText.Size = new System.Drawing.Size(149, 20);
      this.InptText.TabIndex = 0;
      this.InptText.Text = "FensavanInputBox";
      this.InptText.WordWrap = false;
      this.InptText.DragDrop += new System.Windows.Forms.DragEventHandler(this.InputBoxDrop);
      this.InptText.DragEnter += new System.Windows.Forms.DragEventHandler(this.InputBoxDragEnter);
      this.InptText.DoubleClick += new System.EventHandler(this.LabelDoubleClicked);
      this.InptText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.InputBox_KeyDown);
      this.InptText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.InptText_MouseDown);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(3, 20);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(25, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "rbv:";
      // 
      // ReadbackLabel
      // 
      this.ReadbackLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.ReadbackLabel.AutoSize = true;
      this.ReadbackLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ReadbackLabel.Location = new System.Drawing.Point(30, 20);
      this.ReadbackLabel.Name = "ReadbackLabel";
      this.ReadbackLabel.Size = new System.Drawing.Size(33, 14);
      this.ReadbackLabel.TabIndex = 7;
      this.ReadbackLabel.Text = "value";
      // 
      // BarLine
      // 
      this.BarLine.AutoSize = true;
      this.BarLine.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.BarLine.Font = new System.Drawing.Font("Microsoft Sans Serif", 1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.BarLine.Location = new System.Drawing.Point(2, 17);
      this.BarLine.Name = "BarLine";
      this.BarLine.Size = new System.Drawing.Size(121, 2);
      this.BarLine.TabIndex = 8;
      this.BarLine.Text = "-----------------------------------------------------------------------------------------------------------------------";
      // 
      // DescLabel
      // 
      this.DescLabel.AutoSize = true;
      this.DescLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.DescLabel.Location = new System.Drawing.Point(-3, 0);
      this.DescLabel.Name = "DescLabel";
      this.DescLabel.Size = new System.Drawing.Size(70, 14);
      this.DescLabel.TabIndex = 9;
      this.DescLabel.Text = "description";
      // 
      // LockCheck
      // 
      this.LockCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.LockCheck.AutoSize = true;
      this.LockCheck.Font = new System.Drawing.Font("Arial Narrow", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.LockCheck.Location = new System.Drawing.Point(78, 17);
      this.LockCheck.Name = "LockCheck";
      this.LockCheck.Size = new System.Drawing.Size(76, 19);
      this.LockCheck.TabIndex = 47;
      this.LockCheck.Text = "lock access";
      this.LockCheck.UseVisualStyleBackColor = true;
      this.LockCheck.Click += new System.EventHandler(this.ApplyLockClick);
      // 
      // FensavanInputBox
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.LockCheck);
      this.Controls.Add(this.DescLabel);
      this.Controls.Add(this.BarLine);
      this.Controls.Add(this.ReadbackLabel);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.InptText);
      this.Name = "FensavanInputBox";
      this.Size = new System.Drawing.Size(150, 58);
      this.Resize += new System.EventHandler(this.FensavanInputBox_Resize);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

  }
}
