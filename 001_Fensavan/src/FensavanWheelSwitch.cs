/*
 * Implements a numeric wheel-switch control whose value is shown as a row of single-character
 * digit labels, with an optional sign label and a decimal-point label. The user steps the value
 * with up/down buttons, and a repeating timer changes the selected digit for as long as a button
 * is held. The shown value is kept between a low and a high threshold. It is written to a link or
 * target control on each step in continuous mode, or on the set and reset buttons. Readback
 * updates arrive through the default updater and fill the readback label, colour the digits as in
 * or out of sync, and can seed the digits once. The digit row is rebuilt as a unit whenever the
 * digit count, fraction count or digit size changes; removal resets the shared layout cursor and
 * format string that creation then rebuilds.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using System.Collections.Generic;
using Fensavan.FensavanWheelSwitchUtil;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Text;
using System.Globalization;
using FensavanControl;
using FensavanLink = FensavanControl.FensavanLink;
using FensavanTransport;

namespace Fensavan
{
    /// <summary>
    /// Marked for the designer toolbox, reusing the NumericUpDown toolbox bitmap as its icon.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(NumericUpDown))]
    public class FensavanWheelSwitch : FensavanUserComponent
    {
        /// <summary>
        /// Context menu shown on right click, but only while the information header is hidden.
        /// </summary>
        private FensavanWheelSwitchContextMenu cm;

        /// <summary>
        /// Four display sizes; each one selects one block of the pixel and font-size constants
        /// below.
        /// </summary>
        public enum wheelDigitSizeEnum { Smaller, Normal, Larger, Largest }
        /// <summary>
        /// Used to re-run setDigitValue on the UI thread when it is called from another thread.
        /// </summary>
        private delegate void DigitsUpdateDelegate(double value);
        /// <summary>
        /// Used to re-run holdTimerEvent on the UI thread, because System.Timers.Timer raises
        /// Elapsed on a thread-pool thread.
        /// </summary>
        private delegate void TimerUpdateDelegate(object sender, ElapsedEventArgs e);

        /// <summary>
        /// Normal size: each digit cell is 15 by 30 pixels at y 5, the step buttons are 12 by 20,
        /// and the fonts are 16 for digits and 12 for units.
        /// </summary>
        private const int NORMAL_DIGIT_X_SIZE = 15;
        private const int NORMAL_DIGIT_Y_SIZE = 30;
        private const int NORMAL_DIGIT_Y_POS = 5;
        private const int NORMAL_BTN_X_SIZE = 12;
        private const int NORMAL_BTN_Y_SIZE = 20;
        private const int NORMAL_DIGITS_FONTSIZE = 16;
        private const int NORMAL_UNITLABEL_FONTSIZE = 12;

        /// <summary>
        /// Smaller size: 10 by 18 digit cells at y 6 and 10 by 15 buttons.
        /// </summary>
        private const int SMALLER_DIGIT_X_SIZE = 10;
        private const int SMALLER_DIGIT_Y_SIZE = 18;
        private const int SMALLER_DIGIT_Y_POS = 6;
        private const int SMALLER_BTN_X_SIZE = 10;
        private const int SMALLER_BTN_Y_SIZE = 15;
        private const int SMALLER_DIGITS_FONTSIZE = 9;
        private const int SMALLER_UNITLABEL_FONTSIZE = 8;

        /// <summary>
        /// Larger size: 20 by 40 digit cells and 16 by 24 buttons; LARGER_DIGIT_X_POS is the value
        /// copied into digitYPos for this size.
        /// </summary>
        private const int LARGER_DIGIT_X_SIZE = 20;
        private const int LARGER_DIGIT_Y_SIZE = 40;
        private const int LARGER_DIGIT_X_POS = 4;
        private const int LARGER_BTN_X_SIZE = 16;
        private const int LARGER_BTN_Y_SIZE = 24;
        private const int LARGER_DIGITS_FONTSIZE = 22;
        private const int LARGER_UNITLABEL_FONTSIZE = 18;

        /// <summary>
        /// Largest size: 25 by 50 digit cells at y 3 and 20 by 28 buttons.
        /// </summary>
        private const int LARGEST_DIGIT_X_SIZE = 25;
        private const int LARGEST_DIGIT_Y_SIZE = 50;
        private const int LARGEST_DIGIT_Y_POS = 3;
        private const int LARGEST_BTN_X_SIZE = 20;
        private const int LARGEST_BTN_Y_SIZE = 28;
        private const int LARGEST_DIGITS_FONTSIZE = 30;
        private const int LARGEST_UNITLABEL_FONTSIZE = 26;

        /// <summary>
        /// Header labels; they are only visible while headerPanel is added to the control by
        /// setComponentSize.
        /// </summary>
        private Label descLabel = new Label();
        private Label barLine = new Label();
        private Label rbvLabel = new Label();
        private Label rbvValueLabel = new Label();
        private Label refLabel = new Label();
        private Label refValueLabel = new Label();
        private Label unitLabel = new Label();

        /// <summary>
        /// headerPanel holds the description, readback, reference, check boxes and buttons, and
        /// digitsPanel holds the digit row; with the header shown, the digit panel moves down 100
        /// pixels.
        /// </summary>
        private Panel headerPanel = new Panel();
        private Panel digitsPanel = new Panel();
        private CheckBox lockCheck = new CheckBox();
        private CheckBox continuousCheck = new CheckBox();
        private Button setBtn = new Button();
        private Button refBtn = new Button();
        private Button resetBtn = new Button();

        /// <summary>
        /// Drives the auto-repeat while an up/down button is held; its interval is the dead time in
        /// milliseconds.
        /// </summary>
        private System.Timers.Timer holdTimer = new System.Timers.Timer();

        /// <summary>
        /// Clamp limits for the value; they start at plus/minus MAX_THRESHOLD, which marks them as
        /// not yet configured so initTransportInfo may replace them from display settings.
        /// </summary>
        private double thresholdHigh = FensavanUserComponent.MAX_THRESHOLD;
        private double thresholdLow = -FensavanUserComponent.MAX_THRESHOLD;
        /// <summary>
        /// Digit counts before and after the decimal separator; with the defaults the row holds 4 +
        /// 1 = 5 digit labels.
        /// </summary>
        private int digits = 4;
        private int fractionalDigits = 1;

        /// <summary>
        /// Horizontal gap in pixels between the last digit cell and the up/down buttons.
        /// </summary>
        private int digitBtnGap = 5;
        /// <summary>
        /// Current cell geometry, copied from one constant block by setWheelDigitSize and read by
        /// setDigitLabels and addDynamicComp.
        /// </summary>
        private int digitXSize = NORMAL_DIGIT_X_SIZE;
        private int digitYSize = NORMAL_DIGIT_Y_SIZE;
        private int digitYPos = NORMAL_DIGIT_Y_POS;

        private int btnXSize = NORMAL_BTN_X_SIZE;
        private int btnYSize = NORMAL_BTN_Y_SIZE;

        private int digitsFontSize = NORMAL_DIGITS_FONTSIZE;
        private int unitLabelFontSize = NORMAL_UNITLABEL_FONTSIZE;
        /// <summary>
        /// Link status from the previous update; -1 guarantees that the first update counts as a
        /// status change, so the tooltips get refreshed.
        /// </summary>
        private int lastLinkStatus = -1;

        /// <summary>
        /// Interval in milliseconds between repeat steps while a button is held.
        /// </summary>
        private int deadtime = 50;
        /// <summary>
        /// While true, the next readback value is copied into the digits once and then this flag
        /// drops to false.
        /// </summary>
        private bool rbvStartValue = true;

        /// <summary>
        /// Numeric format string built in step with the labels, e.g. "#0000.0" for 4 digits and 1
        /// fraction, so formatting a value yields exactly one character per digit label.
        /// </summary>
        private StringBuilder sbFormat = new StringBuilder();

        /// <summary>
        /// The constructor flag separates the up button (false) from the down button (true).
        /// </summary>
        private WsBtn upBtn = new WsBtn(false);
        private WsBtn downBtn = new WsBtn(true);

        /// <summary>
        /// Digit labels in display order: integer digits first, then fractional digits. The sign
        /// and point labels are kept apart from this list.
        /// </summary>
        private List<WsLabel> digitsList = new List<WsLabel>();
        private WsLabel signLb = new WsLabel();
        private WsLabel pointLb = new WsLabel();
        /// <summary>
        /// Running x position used while laying out the row; removeDynamicComp resets it to 0
        /// before the row is rebuilt.
        /// </summary>
        private int xLocation;

        /// <summary>
        /// Mirrors the 'cont.' check box: when true, each timer step also applies the new value.
        /// </summary>
        private bool applyContinuous = true;
        /// <summary>
        /// Tracks whether the digits hold a negative magnitude; it decides whether the down button
        /// adds to or subtracts from a digit.
        /// </summary>
        private bool isNegValue = false;
        private bool showHeader = false;
        /// <summary>
        /// Set by the button mouse-down handlers to tell holdTimerEvent which direction to step.
        /// </summary>
        private bool isDownButton = false;
        /// <summary>
        /// Set after a failed apply or a link error status; while set, timer steps do nothing until
        /// a good update clears it.
        /// </summary>
        private bool hasLnkError = false;
        /// <summary>
        /// Set when a formatted value had more characters than there are digit labels; the labels
        /// then show "x" and lose their click handler.
        /// </summary>
        private bool hasRangeError = false;

        private Color labelInSyncForeColor = Color.DarkBlue;
        private Color labelOutOfSyncForeColor = Color.DarkRed;
        private Color readbackForeColor = Color.Black;
        private Color referenceForeColor = Color.Black;
        private Color labelBackColor = Color.Transparent;
        private Color selectedBackColor = Color.LightBlue;
        /// <summary>
        /// Taken from the current culture once; it is used for the point label text and when
        /// rebuilding a number string in getDigitValue.
        /// </summary>
        private string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        private wheelDigitSizeEnum digitSize = wheelDigitSizeEnum.Normal;
        /// <summary>
        /// Keeps the configured start-from-readback choice so that rbvStartValue can be re-armed
        /// when a link is first seen.
        /// </summary>
        private bool rbvStartValueSetting = true;

        /// <summary>
        /// Pushes one back colour to the sign label, the point label and every digit label.
        /// </summary>
        private void setDigitsBackColor(Color value) {
            signLb.setBackColor(value);
            pointLb.setBackColor(value);
            foreach (WsLabel lb in digitsList)
                lb.setBackColor(value);
        }

        /// <summary>
        /// Stores the selection colour and passes it to existing digit labels; labels created later
        /// read it through LabelSelectedColor.
        /// </summary>
        private void setSelectedColor(Color value) {
            selectedBackColor = value;
            foreach (WsLabel lb in digitsList)
                lb.SetSelectedColor(value);
        }

        /// <summary>
        /// Controls passed to allowDragAndDrop so that a drag can start from the component itself
        /// or from these labels.
        /// </summary>
        private Control[] getWSControls() {
            return new List<Control>() { this, rbvValueLabel, descLabel, unitLabel, pointLb}.ToArray();
        }

        // Initializer
        public FensavanWheelSwitch()
        {
            // Initialize any components
            this.InitializeComponent();
            // Must follow InitializeComponent, because the digit labels only exist once
            // setDigitLabels has run.
            this.setDigitsBackColor(this.labelBackColor);

            // Register the Default Updater and Applier
            this.SetDefaultUpdater(this.defaultUpdate);
            // The base class calls defaultUpdate for readback data and defaultApplier after a
            // setting is sent.
            this.SetDefaultApplier(this.defaultApplier);
            // allow the labels of the wheelswitch
            // so that a drag for copy could be started
            this.allowDragAndDrop(this.getWSControls());

            // Hands these four labels to the base class with a flag; what the base class does with
            // them is not shown here.
            this.setControlsList(new Control[] { this.rbvValueLabel, this.refValueLabel, this.descLabel, this.unitLabel }, true);
            this.defaultUnitsLabel = unitLabel;

            this.applyToolTipText(continuousCheck, "if checked: send setting with each value change (independent of 'set' button)");
            this.applyToolTipText(lockCheck, "if checked: apply an exclusive (only this application is allowed) access lock to the set value");
            this.applyToolTipText(rbvLabel, "the current readback value");
            this.applyToolTipText(setBtn, "send the set value to the target");
            this.applyToolTipText(refBtn, "set the reference value to the current wheelswitch value");
            this.applyToolTipText(resetBtn, "send the reference value to the target");

            // AutoReset keeps the timer firing every deadtime milliseconds until a mouse-up
            // disables it; the first step comes one interval after the press.
            this.holdTimer.Interval = (double)this.deadtime;
            this.holdTimer.Enabled = false;
            this.holdTimer.Elapsed += new ElapsedEventHandler(this.holdTimerEvent);
            this.holdTimer.AutoReset = true;

            // Given an opportunity to do any necessary late initialization just prior to delegate map creation 
            // and start of the update thread (if necessary). 
            SetLateInitializerProlog(this.initTransportInfo);
            // Start up the late initialization thread
            StartLateInitialization();
            // Register ReadOnly delegate
            // This will be used by FensavanUserComponent base to set the readonly attribute
            SetReadOnlyDelegate(this.SetReadOnly);

            // The context menu receives this instance so its entries can act on the switch.
            this.cm = new FensavanWheelSwitchContextMenu(this);
            this.ContextMenu = cm;
        }

        /// <summary>
        /// Registered as the base class read-only callback; read-only simply disables the whole
        /// control.
        /// </summary>
        protected void SetReadOnly(bool value)
        {
            this.Enabled = !value;
        }

        /// <summary>
        /// Mouse down event handling
        /// considering the context menu
        /// </summary>
        /// <param name="e">mouse event</param>
        private void
        handleMouseDown(MouseEventArgs e)
        {
            // Right-click menu handling is skipped while the header is shown.
            if (this.showHeader)
                return;
            if (e.Button == MouseButtons.Right)
            {
                // Converts the current screen mouse position to client coordinates so the menu
                // opens at the pointer.
                Point pos = this.PointToClient(Control.MousePosition);
                this.cm.Show(this, pos, LeftRightAlignment.Right);
            }
        }

        /// <summary>
        /// Mouse down event on the wheelswitch
        /// </summary>
        private void
        WheelSwitchMouseDown(object sender, MouseEventArgs e)
        {
            // Forwards the control's MouseDown event to the shared handler.
            this.handleMouseDown(e);
        }

        /// <summary>
        /// Initialize the component
        /// </summary>
        private void InitializeComponent()
        {
            this.Size = new Size(160, 42);
            this.MinimumSize = new Size(125, 42);

            // prepare the header panel
            this.headerPanel.Size = new Size(this.Size.Width, 100);
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // prepare the digit panel
            this.digitsPanel.Size = new Size(this.Size.Width, 60);
            this.digitsPanel.Location = new System.Drawing.Point(0, 0);
            this.digitsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // prepare the description label
            this.descLabel.Location = new System.Drawing.Point(1, 5);
            this.descLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Bold);
            this.descLabel.Text = "description";
            descLabel.AutoSize = true;
            descLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // prepare the line below the description label
            this.barLine.Location = new System.Drawing.Point(1, 20);
            this.barLine.AutoSize = true;
            this.barLine.Font = new Font(FontFamily.GenericSansSerif, 1F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.barLine.Size = new Size(121, 2);
            this.barLine.Text = "-----------------------------------------------------------------------------------------------------------------------";

            // prepare the readback label
            this.rbvLabel.Location = new System.Drawing.Point(1, 25);
            this.rbvLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Italic);
            this.rbvLabel.Text = "rbv:";
            this.rbvLabel.AutoSize = true;
            this.rbvLabel.Anchor = AnchorStyles.Top;

            // prepare the readback value label
            this.rbvValueLabel.Location = new System.Drawing.Point(26, 25);
            this.rbvValueLabel.Text = "0000.0";
            this.rbvValueLabel.ForeColor = this.readbackForeColor;
            rbvValueLabel.AutoSize = true;
            rbvValueLabel.Anchor = AnchorStyles.Top;

            // prepare the reference label
            this.refLabel.Location = new System.Drawing.Point(81, 25);
            this.refLabel.Text = "ref:";
            this.refLabel.Font = new Font(FontFamily.GenericSansSerif, 8.25F, FontStyle.Italic);
            this.refLabel.AutoSize = true;
            this.refLabel.Anchor = AnchorStyles.Top;

            // prepare the reference value label
            this.refValueLabel.Location = new System.Drawing.Point(106, 25);
            this.refValueLabel.Text = "0000.0";
            this.refValueLabel.AutoSize = true;
            this.refValueLabel.Anchor = AnchorStyles.Top;

            // prepare the lock check label
            this.lockCheck.Location = new System.Drawing.Point(50, 40);
            this.lockCheck.Text = "lock access";
            this.lockCheck.Anchor = AnchorStyles.Top;
            this.lockCheck.MouseClick += this.applyLockClick;

            // prepare the continious check label
            this.continuousCheck.Location = new System.Drawing.Point(1, 40);
            this.continuousCheck.Text = "cont.";
            this.continuousCheck.Checked = true;
            this.continuousCheck.Anchor = AnchorStyles.Top;
            this.continuousCheck.MouseClick += this.applyContinousClick;

            // prepare the set button
            this.setBtn.Location = new System.Drawing.Point(1, 65);
            this.setBtn.Text = "set";
            this.setBtn.Size = new Size(40, 20);
            this.setBtn.Anchor = AnchorStyles.Top;
            this.setBtn.MouseClick += this.applySetClick;

            // prepare the ref button
            this.refBtn.Location = new System.Drawing.Point(42, 65);
            this.refBtn.Text = "ref";
            this.refBtn.Size = new Size(40, 20);
            this.refBtn.Anchor = AnchorStyles.Top;
            this.refBtn.MouseClick += this.applySaveRefClick;

            // prepare the reset button
            this.resetBtn.Location = new System.Drawing.Point(84, 65);
            this.resetBtn.Text = "reset";
            this.resetBtn.Size = new Size(40, 20);
            this.resetBtn.Anchor = AnchorStyles.Top;
            this.resetBtn.MouseClick += this.applyResetClick;

            // prepare the units label
            this.unitLabel.Text = this.Units;
            this.unitLabel.AutoSize = true;
            this.unitLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.unitLabel.Font = new Font(FontFamily.GenericSansSerif, (float)this.unitLabelFontSize, FontStyle.Regular);
            this.unitLabel.TextAlign = ContentAlignment.MiddleCenter;

            // register up/down button event handler
            this.upBtn.MouseDown += this.FensavanButtonUpMouseDown;
            this.upBtn.MouseUp += this.FensavanButtonMouseUp;
            this.downBtn.MouseDown += this.FensavanButtonDownMouseDown;
            this.downBtn.MouseUp += this.FensavanButtonMouseUp;

            // fill upper panel
            this.headerPanel.Controls.Add(this.descLabel);
            this.headerPanel.Controls.Add(this.barLine);
            this.headerPanel.Controls.Add(this.rbvLabel);
            this.headerPanel.Controls.Add(this.rbvValueLabel);
            this.headerPanel.Controls.Add(this.refLabel);
            this.headerPanel.Controls.Add(this.refValueLabel);
            this.headerPanel.Controls.Add(this.lockCheck);
            this.headerPanel.Controls.Add(this.continuousCheck);
            this.headerPanel.Controls.Add(this.setBtn);
            this.headerPanel.Controls.Add(this.refBtn);
            this.headerPanel.Controls.Add(this.resetBtn);

            // add panels to the wheel swtich
            this.Controls.Add(this.digitsPanel);

            this.MouseDown += this.WheelSwitchMouseDown;

            // set the dynamic components
            this.setDigitLabels();
            this.addDynamicComp();
        }

        /// <summary>
        /// Prepares the Wheel Switch
        /// removal and recreation of the digit labels
        /// </summary>
        private void
        setWheelSwitch()
        {
            // Order matters: removal clears the old labels, format string and x cursor, creation
            // lays out a new row from x 0, fonts are applied to the new labels, and only then are
            // buttons and units placed after the row's final x position.
            this.removeDynamicComp();
            this.setDigitLabels();
            this.setDigitsFontSize();
            this.addDynamicComp();
        }

        /// <summary>
        /// Sets the wieel switch background color
        /// </summary>
        /// <param name="value">back color</param>
        private void
        setLabelBackColor(Color value)
        {
            // Stores the colour so labels created later by setDigitLabels use it too, then
            // recolours the existing labels.
            this.labelBackColor = value;
            this.setDigitsBackColor(this.labelBackColor);
        }

        /// <summary>
        /// Create the digit labels
        /// </summary>
        private void
        setDigitLabels()
        {
            // The sign label takes the first cell at x 0, so the digits start one cell width in;
            // it stays hidden until a negative value is shown.
            this.signLb.Size = new Size(digitXSize, digitYSize);
            this.signLb.Location = new Point(0, digitYPos);
            this.signLb.Text = "+";
            this.xLocation += this.digitXSize;
            // The leading "#" in the format reserves room for a minus sign in the formatted
            // output.
            this.sbFormat.Append("#");
            this.signLb.Visible = false;

            // Example at Normal size with 4 digits: the digit cells are at x 15, 30, 45 and 60,
            // and xLocation ends at 75.
            for (int i = 0; i < digits; i++) {
                WsLabel lb = new WsLabel();
                lb.setBackColor(this.labelBackColor);
                lb.SetSelectedColor(this.LabelSelectedColor);
                lb.Location = new Point(this.xLocation, digitYPos);
                lb.Size = new Size(digitXSize, digitYSize);
                lb.Text = "0";
                lb.MouseClick += this.FensavanMouseClick;
                this.xLocation += this.digitXSize;
                this.digitsList.Add(lb);
                // PrevDigit chains every label back to the sign label; the first digit links
                // straight to signLb, every later one to the label before it.
                if (i == 0) {
                    lb.FirstDigit = true;
                    lb.PrevDigit = signLb;
                } else {
                    lb.PrevDigit = digitsList[i - 1];
                }
                this.sbFormat.Append("0");
            }

            // With zero fractional digits no point label is created and the format has no ".";
            // getDigitValue and addDynamicComp use the same test.
            if (fractionalDigits > 0) {
                this.pointLb.Size = new Size(digitXSize, digitYSize);
                this.pointLb.Location = new Point(this.xLocation, digitYPos);
                this.pointLb.Text = this.decimalSeparator;
                this.xLocation += this.digitXSize;
                this.sbFormat.Append(".");

                // Fractional labels continue the list at index digits; the first one links back to
                // the last integer digit, so the point label is not part of the chain.
                for (int i = digits; i < digits + fractionalDigits; i++) {
                    WsLabel lb = new WsLabel();
                    lb.setBackColor(this.labelBackColor);
                    lb.SetSelectedColor(this.LabelSelectedColor);
                    lb.Location = new Point(this.xLocation, digitYPos);
                    lb.Size = new Size(digitXSize, digitYSize);
                    lb.Text = "0";
                    lb.MouseClick += this.FensavanMouseClick;
                    this.xLocation += this.digitXSize;
                    this.digitsList.Add(lb);
                    // For i equal to digits this is the last integer digit; the point label is
                    // skipped in the chain.
                    lb.PrevDigit = digitsList[i - 1];
                    this.sbFormat.Append("0");
                }
            }
        }

        /// <summary>
        /// Add the dynamic widget comoponents
        /// based on the characteristics of the
        /// wheel switch
        /// </summary>
        private void
        addDynamicComp()
        {
            // Buttons sit one gap to the right of the row. Example at Normal size with 4+1 digits:
            // the row ends at x 105, so the up button is at x 110 and the down button at y 21.
            this.upBtn.Location = new System.Drawing.Point(this.xLocation + this.digitBtnGap, 0);
            this.upBtn.Size = new Size(this.btnXSize, this.btnYSize);
            // Both buttons start disabled; they are only enabled while a digit label is selected.
            this.upBtn.setEnabled(false);

            this.downBtn.Location = new System.Drawing.Point(this.xLocation + this.digitBtnGap, this.btnYSize + 1);
            this.downBtn.Size = new Size(this.btnXSize, this.btnYSize);
            this.downBtn.setEnabled(false);

            // The font is rebuilt here because the unit font size may have changed with the digit
            // size.
            this.unitLabel.Font = new Font(FontFamily.GenericSansSerif, (float)this.unitLabelFontSize, FontStyle.Regular);
            // The units label goes 2 pixels right of the buttons, e.g. 110 + 12 + 2 = 124 at
            // Normal size.
            this.unitLabel.Location = new System.Drawing.Point(this.xLocation + this.digitBtnGap + this.btnXSize + 2,
                                                               7);

            this.digitsPanel.Controls.Add(signLb);
            if (fractionalDigits > 0)
                this.digitsPanel.Controls.Add(pointLb);
            this.digitsPanel.Controls.Add(this.upBtn);
            this.digitsPanel.Controls.Add(this.downBtn);
            this.digitsPanel.Controls.Add(this.unitLabel);
            foreach (WsLabel lb in digitsList)
                this.digitsPanel.Controls.Add(lb);
        }

        /// <summary>
        /// Removes the widget comoponents
        /// from the control
        /// </summary>
        private void
        removeDynamicComp()
        {
            // The sign and point labels are only detached and later reused; the digit labels are
            // disposed, because setDigitLabels creates new ones.
            this.digitsPanel.Controls.Remove(signLb);
            this.digitsPanel.Controls.Remove(pointLb);
            this.digitsPanel.Controls.Remove(this.upBtn);
            this.digitsPanel.Controls.Remove(this.downBtn);
            this.digitsPanel.Controls.Remove(this.unitLabel);
            foreach (WsLabel lb in digitsList) {
                this.digitsPanel.Controls.Remove(lb);
                lb.Dispose();
            }

            // Clearing the list, the format string and the x cursor is required, or the next
            // setDigitLabels would append to the old row and format.
            this.digitsList.Clear();
            this.sbFormat.Clear();
            this.xLocation = 0;
        }

        private void
        clearSelection()
        {
            // Deselects every digit label; the button state is left to the caller.
            if (this.digitsList.Count > 0)
                foreach (WsLabel lb in digitsList)
                    lb.Selected = false;
        }

        /// <summary>
        /// Public entry for deselecting all digits; the up/down buttons are not disabled by this
        /// call.
        /// </summary>
        public void
        ClearSelection()
        {
            this.clearSelection();
        }

        /// <summary>
        /// Sets the widget values/labels from the given double value
        /// </summary>
        /// <param name="value">double value</param>
        private void
        setDigitValue(double value)
        {
            // Formats with sbFormat, which has one "0" per digit label, so a value in range yields
            // one character per label. Example: with "#0000.0", 12.3 gives "0012.3" and -12.3
            // gives "-0012.3".
            string valueString = value.ToString(sbFormat.ToString());
            int index = 0;
            // The string is already built, but all label writes are deferred to the UI thread when
            // called from another thread.
            if (this.InvokeRequired) {
                this.BeginInvoke(new DigitsUpdateDelegate(setDigitValue), new object[] { value });
                return;
            }
            // The sign is reset to a hidden "+" first, so a positive value needs no sign character
            // in the string.
            this.isNegValue = false;
            this.signLb.Text = "+";
            this.signLb.Visible = false;

            foreach (char ch in valueString) {
                try {
                    // On the first character after a range error, the click handlers removed by
                    // SetErrorStatus are restored, so digit selection works again.
                    if (this.hasRangeError) {
                        this.digitsList.ForEach(this.AddMouseEvent);
                        this.hasRangeError = false;
                    }
                    // The custom format writes the culture's decimal separator, which may be '.'
                    // or ','; it is skipped because the point label shows it.
                    if (ch == '.' || ch == ',')
                        continue;
                    // A sign only shows up in the string for negative values, because the format
                    // has no explicit '+'. For positive values signLb keeps the hidden "+" set
                    // before the loop.
                    if (ch == '+' || ch == '-') {
                        if (ch == '-') {
                            this.isNegValue = true;
                            this.signLb.Visible = true;
                        }
                        else {
                            this.signLb.Visible = false;
                        }
                        this.signLb.Text = ch.ToString();
                    }
                    else {
                        // An out-of-range value gives more digit characters than labels; e.g.
                        // 12345.6 with 4+1 labels gives "12345.6", and the '6' indexes past the
                        // list, which throws and lands in the catch below.
                        this.digitsList[index].Text = ch.ToString();
                        index++;
                    }
                } catch (Exception) {
                    // Every digit label then shows "x", is deselected and loses its click handler,
                    // and the flag makes the next call restore them.
                    this.digitsList.ForEach(this.SetErrorStatus);
                    this.hasRangeError = true;
                }
            }
        }

        /// <summary>
        /// Sets the error status to the given wheelswitch label
        /// </summary>
        /// <param name="lb">the wheelswitch label</param>
        private void
        SetErrorStatus(WsLabel lb)
        {
            // Marks a label as invalid and removes its click handler so it cannot be selected for
            // stepping.
            lb.Text = "x";
            lb.Selected = false;
            lb.MouseClick -= this.FensavanMouseClick;
        }

        /// <summary>
        /// Adds the mouse event to the wheelswitch label
        /// </summary>
        /// <param name="lb">the wheelswitch label</param>
        private void
        AddMouseEvent(WsLabel lb)
        {
            // Used with List.ForEach to restore the handler that SetErrorStatus removed.
            lb.MouseClick += this.FensavanMouseClick;
        }

        /// <summary>
        /// Get the double value from the set of widget labels
        /// </summary>
        /// <returns>double value</returns>
        private double
        getDigitValue()
        {
            // Rebuilds a number from the label texts: sign text, integer digits, then the culture
            // separator and fractional digits. Example: "+", "0012", "3" gives "+0012.3", parsed
            // as 12.3 under the current culture.
            StringBuilder value = new StringBuilder();
            value.Append(this.signLb.Text);
            for (int i = 0; i < digits; i++)
                value.Append(this.digitsList[i].Text);
            if (fractionalDigits > 0) {
                value.Append(this.decimalSeparator);
                for (int i = digits; i < digits + fractionalDigits; i++)
                    value.Append(this.digitsList[i].Text);
            }

            return Convert.ToDouble(value.ToString());
        }

        /// <summary>
        /// Same text as getDigitValue builds, but it is returned unparsed so the link layer can
        /// convert it to the link's own value type.
        /// </summary>
        private string
        getDigitValueString()
        {
            StringBuilder value = new StringBuilder();
            value.Append(this.signLb.Text);
            for (int i = 0; i < digits; i++)
                value.Append(this.digitsList[i].Text);
            if (fractionalDigits > 0)
            {
                value.Append(this.decimalSeparator);
                for (int i = digits; i < digits + fractionalDigits; i++)
                    value.Append(this.digitsList[i].Text);
            }
            return value.ToString();
        }

        /// <summary>
        /// Checks if the given value is in the given range
        /// if not the value is set with upper/lower limit
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>TRUE/FALSE</returns>
        private bool
        isInRange(double value)
        {
            // On a value outside the thresholds, the repeat is stopped and the digits are
            // rewritten to the violated limit, so holding a button stops at the boundary.
            if (value < this.thresholdLow) {
                this.holdTimer.Enabled = false;
                this.setDigitValue(this.thresholdLow);
                return false;
            }

            // The high side works the same way; a false result also blocks the continuous apply in
            // holdTimerEvent.
            if (value > this.thresholdHigh) {
                this.holdTimer.Enabled = false;
                this.setDigitValue(this.thresholdHigh);
                return false;
            }
            // Only a value within the range returns true.
            return true;
        }

        /// <summary>
        /// Sets the upper high limit
        /// </summary>
        /// <param name="value">upper high value</param>
        private void
        setThresholdHigh(double value)
        {
            // Setting exactly MAX_THRESHOLD is ignored, so the property cannot be put back to the
            // unconfigured marker once a real limit is set.
            if (value != FensavanUserComponent.MAX_THRESHOLD)
                this.thresholdHigh = value;
        }

        /// <summary>
        /// Sets the lower low limit
        /// </summary>
        /// <param name="value">lower low value</param>
        private void
        setThresholdLow(double value)
        {
            // Setting exactly -MAX_THRESHOLD is likewise ignored, keeping the previous low limit.
            if (value != -FensavanUserComponent.MAX_THRESHOLD)
                this.thresholdLow = value;
        }

        /// <summary>
        /// Set the number of digits (in front of the decimal sepatator)
        /// </summary>
        /// <param name="value">digits</param>
        private void
        setDigits(Int32 value)
        {
            // Changing the count rebuilds the whole row, so all labels are new and any selection
            // is gone.
            this.digits = value;
            this.setWheelSwitch();
        }

        /// <summary>
        /// Set the number of fractional digitis (after the decimal separator)
        /// </summary>
        /// <param name="value">fractional digits</param>
        private void
        setFractionalDigits(Int32 value)
        {
            // Rebuilds the row; a value of 0 removes the point label and the fractional part of
            // the format.
            this.fractionalDigits = value;
            this.setWheelSwitch();
        }

        /// <summary>
        /// Set the wheelswitch value limited to the
        /// upper and lower thresholds
        /// </summary>
        /// <param name="value">wheelswitch value</param>
        private void
        setWheelValue(double value)
        {
            // Clamps instead of rejecting: e.g. with limits -10..10, a value of 25 shows as 10.0.
            if (value > this.thresholdHigh) {
                value = this.thresholdHigh;
            }
            if (value < this.thresholdLow)
                value = this.thresholdLow;

            // isNegValue is set here for negative values. setDigitValue clears it again for a
            // later non-negative value.
            if (value < 0.0)
                this.isNegValue = true;
         
            // The formatted string itself sets the sign label for negative values.
            this.setDigitValue(value);
        }

        /// <summary>
        /// Get the wheelswitch value
        /// </summary>
        /// <returns>wheelswitch value</returns>
        private double
        getWheelValue()
        {
            // The value is always read back from the label texts, not from a stored double.
            return this.getDigitValue();
        }

        /// <summary>
        /// Set the first readback value as start value
        /// </summary>
        /// <param name="value">TRUE/FALSE</param>
        private void
        setRbvStartValue(bool value)
        {
            // Sets both the one-shot flag and the remembered setting, so defaultUpdate can re-arm
            // the flag when a link is first seen.
            this.rbvStartValue = value;
            this.rbvStartValueSetting = value;
        }

        /// <summary>
        /// Show the info header with the widget
        /// </summary>
        /// <param name="value">TRUE/FALSE</param>
        private void
        setShowHeader(bool value)
        {
            // Adding or removing the header changes the layout and minimum size, so the size is
            // recomputed right away.
            this.showHeader = value;
            this.setComponentSize();
        }

        /// <summary>
        /// Setup the position of the header and widget
        /// panels and the overall size of the wheelswitch.
        /// The size depends on the wigdet size or if the 
        /// header is displayed
        /// </summary>
        private void
        setComponentSize()
        {
            // The header panel is added to or removed from the control's collection, not just
            // hidden; the digit panel moves 100 pixels down to make room for it.
            if (showHeader) {
                this.digitsPanel.Location = new System.Drawing.Point(0, 100);
                this.Controls.Add(this.headerPanel);
            }
            else {
                this.Controls.Remove(this.headerPanel);
                this.digitsPanel.Location = new System.Drawing.Point(0, 0);
            }

            // Minimum sizes follow the digit size. Without a header the height is also forced (42,
            // 32, 49 or 59 pixels); with a header only the minimum is raised, 100 pixels taller.
            switch (digitSize) {
                case wheelDigitSizeEnum.Normal:
                    if (this.showHeader)
                    {
                        this.MinimumSize = new Size(160, 142);
                    }
                    else
                    {
                        this.MinimumSize = new Size(125, 42);
                        this.Size = new Size(this.Width, 42);
                    }
                    break;
                case wheelDigitSizeEnum.Smaller:
                    if (this.showHeader)
                    {
                        this.MinimumSize = new Size(160, 132);
                    }
                    else
                    {
                        this.MinimumSize = new Size(90, 32);
                        this.Size = new Size(this.Width, 32);
                    }
                    break;
                case wheelDigitSizeEnum.Larger:
                    if (this.showHeader)
                    {
                        this.MinimumSize = new Size(175, 149);
                    }
                    else
                    {
                        this.MinimumSize = new Size(165, 49);
                        this.Size = new Size(this.Width, 49);
                    }
                    break;
                case wheelDigitSizeEnum.Largest:
                    if (this.showHeader)
                    {
                        this.MinimumSize = new Size(205, 159);
                    }
                    else
                    {
                        this.MinimumSize = new Size(205, 59);
                        this.Size = new Size(this.Width, 59);
                    }
                        break;
            }
        }

        /// <summary>
        /// Set the apply dead time between applying values
        /// if set button is set to non checked state.
        /// Quasi continuous mode
        /// </summary>
        /// <param name="value">interval</param>
        private void
        setDeadTime(int value)
        {
            // The new interval also applies to a repeat that is already running.
            this.deadtime = value;
            this.holdTimer.Interval = (double)this.deadtime;
        }

        /// <summary>
        /// Label in sync fore color setter
        /// </summary>
        /// <param name="value">fore color</param>
        private void
        setLabelInSyncForeColor(Color value)
        {
            // Stored only; the digits pick the colour up on the next setDigitsInsync call.
            this.labelInSyncForeColor = value;
        }

        /// <summary>
        /// Label out of sync fore color setter
        /// </summary>
        /// <param name="value">fore color</param>
        private void
        setLabelOutOfSyncForeColor(Color value)
        {
            // Stored only; used the next time the digits are shown out of sync.
            this.labelOutOfSyncForeColor = value;
        }

        /// <summary>
        /// Readback fore color setter
        /// </summary>
        /// <param name="value">color</param>
        private void
        setReadbackForeColor(Color value)
        {
            // Applied at once, and again by defaultUpdate and defaultApplier after each good
            // status.
            this.readbackForeColor = value;
            this.rbvValueLabel.ForeColor = value;
        }

        /// <summary>
        /// Reference fore color setter
        /// </summary>
        /// <param name="value">color</param>
        private void
        setReferenceForeColor(Color value)
        {
            // The reference label colour is changed at once; nothing else resets it.
            this.referenceForeColor = value;
            this.refValueLabel.ForeColor = value;
        }

        /// <summary>
        /// Sets the wheel digit size of the widget
        /// based on the available enumeration settings
        /// </summary>
        /// <param name="value">wheel digit size</param>
        private void
        setWheelDigitSize(wheelDigitSizeEnum value)
        {
            // Copies one constant block into the geometry fields, then rebuilds the row with them
            // and resizes the control.
            this.digitSize = value;
            switch (digitSize) {
                case wheelDigitSizeEnum.Normal:
                    this.digitXSize = NORMAL_DIGIT_X_SIZE;
                    this.digitYSize = NORMAL_DIGIT_Y_SIZE;
                    this.digitYPos = NORMAL_DIGIT_Y_POS;
                    this.btnXSize = NORMAL_BTN_X_SIZE;
                    this.btnYSize = NORMAL_BTN_Y_SIZE;
                    this.digitsFontSize = NORMAL_DIGITS_FONTSIZE;
                    this.unitLabelFontSize = NORMAL_UNITLABEL_FONTSIZE;
                    break;
                case wheelDigitSizeEnum.Larger:
                    this.digitXSize = LARGER_DIGIT_X_SIZE;
                    this.digitYSize = LARGER_DIGIT_Y_SIZE;
                    // For the Larger size the vertical position comes from the constant named
                    // LARGER_DIGIT_X_POS (4).
                    this.digitYPos = LARGER_DIGIT_X_POS;
                    this.btnXSize = LARGER_BTN_X_SIZE;
                    this.btnYSize = LARGER_BTN_Y_SIZE;
                    this.digitsFontSize = LARGER_DIGITS_FONTSIZE;
                    this.unitLabelFontSize = LARGER_UNITLABEL_FONTSIZE;
                    break;
                case wheelDigitSizeEnum.Largest:
                    this.digitXSize = LARGEST_DIGIT_X_SIZE;
                    this.digitYSize = LARGEST_DIGIT_Y_SIZE;
                    this.digitYPos = LARGEST_DIGIT_Y_POS;
                    this.btnXSize = LARGEST_BTN_X_SIZE;
                    this.btnYSize = LARGEST_BTN_Y_SIZE;
                    this.digitsFontSize = LARGEST_DIGITS_FONTSIZE;
                    this.unitLabelFontSize = LARGEST_UNITLABEL_FONTSIZE;
                    break;
                case wheelDigitSizeEnum.Smaller:
                    this.digitXSize = SMALLER_DIGIT_X_SIZE;
                    this.digitYSize = SMALLER_DIGIT_Y_SIZE;
                    this.digitYPos = SMALLER_DIGIT_Y_POS;
                    this.btnXSize = SMALLER_BTN_X_SIZE;
                    this.btnYSize = SMALLER_BTN_Y_SIZE;
                    this.digitsFontSize = SMALLER_DIGITS_FONTSIZE;
                    this.unitLabelFontSize = SMALLER_UNITLABEL_FONTSIZE;
                    break;
            }
            // The rebuild must run before the resize so that the new cells exist when the control
            // height changes.
            this.setWheelSwitch();
            this.setComponentSize();
        }

        /// <summary>
        /// Set the fonts of the widget labels
        /// </summary>
        private void
        setDigitsFontSize()
        {
            // Sign and point use the same font size as the digits so that all cells line up.
            this.signLb.setFontSize(this.digitsFontSize);
            this.pointLb.setFontSize(this.digitsFontSize);
            foreach (WsLabel lb in this.digitsList)
                lb.setFontSize(this.digitsFontSize);
        }

        /// <summary>
        /// Set the buttons for the widget labels
        /// enabled/disabled
        /// </summary>
        /// <param name="enabled">TRUE/FALSE</param>
        private void
        setButtonsEnabled(bool enabled)
        {
            // The buttons are redrawn at once with Invalidate and Update so that their enabled
            // look changes without waiting for the message loop.
            this.upBtn.setEnabled(enabled);
            this.downBtn.setEnabled(enabled);
            this.upBtn.Invalidate();
            this.upBtn.Update();
            this.downBtn.Invalidate();
            this.downBtn.Update();
        }
        
        /// <summary>
        /// Set the widget labels color regarding the insync/offsunc settings
        /// </summary>
        /// <param name="insync">in synv TRUE/FALSE</param>
        private void
        setDigitsInsync(bool insync)
        {
            // In-sync means the readback text matched the digits in defaultUpdate; the colour
            // covers the sign, the point and all digits.
            Color fColor;
            if (insync)
                fColor = this.labelInSyncForeColor;
            else
                fColor = this.LabelOutOfSyncForeColor;
            
            this.signLb.ForeColor = fColor;
            this.pointLb.ForeColor = fColor;
            foreach (WsLabel lb in this.digitsList)
                lb.ForeColor = fColor;
        }

        /// <summary>
        /// Selecting a label to be increased/decreased
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">mouse event args</param>
        private void
        FensavanMouseClick(object sender, MouseEventArgs e)
        {
            // only left click
            if (e.Button != MouseButtons.Left)
                return;

            // A click on the selected label toggles it off and disables the buttons; a click on
            // another label moves the selection, so at most one label is selected.
            WsLabel lb = sender as WsLabel;
            if (lb.Selected) {
                this.clearSelection();
                this.setButtonsEnabled(false);
                return;
            }
                
            this.clearSelection();
            lb.Selected = true;
            this.setButtonsEnabled(true);
        }

        /// <summary>
        /// Remembers the direction, then starts the repeat timer; the step itself happens in
        /// holdTimerEvent.
        /// </summary>
        private void
        FensavanButtonUpMouseDown(object sender, MouseEventArgs e)
        {
            // only left click
            if (e.Button != MouseButtons.Left)
                return;

            this.isDownButton = false;
            this.holdTimer.Enabled = true;
        }

        private void
        FensavanButtonDownMouseDown(object sender, MouseEventArgs e)
        {
            // only left click
            if (e.Button != MouseButtons.Left)
                return;

            // Same as the up handler but marks the down direction.
            this.isDownButton = true;
            this.holdTimer.Enabled = true;
        }

        private void
        FensavanButtonMouseUp(object sender, MouseEventArgs e)
        {
            // only left click
            if (e.Button != MouseButtons.Left)
                return;

            // Releasing either button stops the repeat; the last value stays in the digits.
            this.holdTimer.Enabled = false;
        }

        /// <summary>
        /// Timer event for increasing/decreasing the wheel digit lables
        /// </summary>
        /// <param name="sender">widget object</param>
        /// <param name="e">ElapeseEvent</param>
        private void
        holdTimerEvent(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the whole step is re-posted to the UI
            // thread before any label is touched.
            if (this.InvokeRequired) {
                this.BeginInvoke(new TimerUpdateDelegate(this.holdTimerEvent), new object[] { sender, e });
                return;
            }

            // After a failed apply, steps stop until defaultUpdate sees a good link status and
            // clears the flag.
            if (this.hasLnkError)
                return;

            // Only the selected label steps; since the selection allows one label, normally one
            // digit changes per tick.
            foreach (WsLabel lb in digitsList) {
                if (lb.Selected) {
                    // Stepping down from a zero value (this digit and all before it reported zero)
                    // flips the sign to minus; the sign label is only shown if the minimum allows
                    // negative values.
                    if (this.isDownButton) {
                        if (lb.isAllPrevZero() && lb.isZero()) {
                            this.signLb.setText("-");
                            if (MinimumValue < 0.0)
                                this.signLb.Visible = true;
                            this.isNegValue = true;
                        }
                        // For a negative value the magnitude grows on a down step, so the digit
                        // goes up; e.g. -0.1 stepped down on the fraction digit gives -0.2.
                        if (this.isNegValue)
                            lb.plusOne();
                        else
                            lb.minusOne();
                    }
                    else {
                        // Stepping up from zero flips the sign back to a hidden plus, so the next
                        // up step grows a positive magnitude.
                        if (lb.isAllPrevZero() && lb.isZero()) {
                            this.signLb.setText("+");
                            this.signLb.Visible = false;
                            this.isNegValue = false;
                        }
                        if (this.isNegValue)
                            lb.minusOne();
                        else
                            lb.plusOne();
                    }
                    
                    // The range check runs on every step; with continuous mode off, the new value
                    // stays local until the set button is pressed.
                    if (this.isInRange(this.getDigitValue()) && this.applyContinuous) {
                        // The apply is only tried when something can take it: auto link attach, a
                        // target component, an active link or an apply delegate.
                        if (this.AutoLinkAttach || this.hasTargetComponent() || this.hasActiveLink() || this.hasApplyDelegate()) {
                            // Any non-zero status from the apply counts as a link error and blocks
                            // the following steps.
                            if (this.applyWheelSettings(sender) != 0)
                                this.hasLnkError = true;
                            else
                                this.hasLnkError = false;
                        }
                    }
                }
            }
            // Yields the thread and processes queued window messages so the changed digits repaint
            // between repeat steps.
            Thread.Yield();
            Application.DoEvents();
        }

        public int
        applyWheelSettings(object sender)
        {
            // A target control gets the raw double; any other target gets a value converted from
            // the digit text to the link's value type.
            object value=null;
            FensavanLink lnk = null;
            if (hasTargetComponent())
            {
                value = this.getDigitValue();
            }
            else
            {
                // If no value type is configured, the type is derived from the digit string itself
                // before conversion.
                Type type = getValueType();
                string valueString = this.getDigitValueString();
                if (type == null)
                    type = this.getValueType(valueString);
                value = FensavanLink.GetDataObjectFromString(type, valueString);
                // Builds a link for the configured protocol, address and property that carries the
                // converted value; applySetting in the base class sends it.
                lnk = FensavanLink.GetFensavanLink(LinkProtocol,LinkAddress,LinkProperty,null,value,0, this);
            }
            // The returned status is what holdTimerEvent uses to set or clear hasLnkError.
            return applySetting(sender, value, lnk);
        }

        /// <summary>
        /// Change event of the continious check box
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">empty event args</param>
        private void
        applyContinousClick(Object sender, EventArgs e)
        {
            // The box state is copied on click; timer steps read only the copied flag.
            this.applyContinuous = this.continuousCheck.Checked;
        }

        /// <summary>
        /// Set/Apply button click event function
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">empty event args</param>
        private void
        applySetClick(object sender, EventArgs e)
        {
            // Sends the current digits whether or not continuous mode is on; the return status is
            // not used here.
            this.applyWheelSettings(sender);
        }

        /// <summary>
        /// Reference save button click event function
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">empty event args</param>
        public void
        applySaveRefClick(object sender, EventArgs e)
        {
            // Stores the current digit value as the reset value and shows it in the reference
            // label with the 6 passed to getLabelString.
            double value = this.getDigitValue();
            this.SetResetValue(value);
            this.refValueLabel.Text = this.getLabelString(value, 6);
        }

        /// <summary>
        /// Reset button click event function
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">empty event args</param>
        public void
        applyResetClick(object sender, EventArgs e)
        {
            // The digits are always set to the reset value, but the apply is skipped when the
            // readback label text already equals the reference label text.
            this.setDigitValue(this.GetResetValue());
            if (this.rbvValueLabel.Text.CompareTo(this.refValueLabel.Text) == 0)
                return;
            this.applyWheelSettings(sender);
        }

        /// <summary>
        /// Lock access check box event
        /// </summary>
        /// <param name="sender">event object</param>
        /// <param name="e">empty event args</param>
        public void
        applyLockClick(object sender, EventArgs e)
        {
            // Passes the check box so the base class can read its state for the access lock.
            this.applyLock(this.lockCheck);
        }

        private void
        wsApplyToolTipText(string txt)
        {
            // The component gets the given text, and this control, the digit panel and every
            // control on it get the text built by getLinkAddressToolTip, so hovering any part
            // shows the same text.
            this.applyToolTipText(txt);
            txt = getLinkAddressToolTip(txt);
            this.applyToolTipText(this, txt);
            foreach (Control ctrl in this.digitsPanel.Controls)
                this.applyToolTipText(ctrl, txt);
            this.applyToolTipText(this.digitsPanel, txt);
        }

        public void
        applyErrorStatus(string sts, bool applyToTTT)
        {
            // Shows the status text in red in place of the readback value.
            this.rbvValueLabel.Text = sts;
            this.rbvValueLabel.ForeColor = Color.Red;
            // Tooltips are only rewritten when the caller asks for it; defaultUpdate asks only
            // when the status differs from the previous one.
            if (applyToTTT) {
                this.wsApplyToolTipText(sts);
            }
        }

        /// <summary>
        /// Default Update Method
        /// </summary>
        /// <param name="lnk">link</param>
        private void
        defaultUpdate(FensavanLink lnk)
        {
            // Updates that arrive before late initialization or after disposal are dropped.
            if (!this.lateInitializationDone)
                return;

            if (this.IsDisposed)
                return;

            // With auto update off, readback data is ignored entirely, including the status.
            if (getAutoUpdate()) {
                int sts = lnk.GetStatus();
                // An error status is shown only when no error value is configured; otherwise the
                // update goes down the normal path.
                if (sts != 0 && this.ErrorValue.Length == 0) {
                    this.applyErrorStatus(lnk.GetStatusString(), sts != this.lastLinkStatus);
                    this.hasLnkError = true;
                }
                else {
                    // On recovery from a different status the tooltips are reset once.
                    if (sts != this.lastLinkStatus)
                        this.wsApplyToolTipText(null);
                    this.hasLnkError = false;
                    double value = getValueAsDouble(lnk);
                    string valueString;
                    // Numeric values use the shared label formatting; other values show the first
                    // output string as is.
                    if (getValueAvailableAsNumber()) {
                        valueString = getLabelString(value, 6);
                    } else {
                        valueString = lnk.GetOutputDataAsString()[0];
                    }

                    // A display id below 0 marks a link not seen before; the first update then
                    // sets the id to 1, stores the reset and reference values and re-arms the
                    // start-from-readback flag.
                    if (lnk.GetDisplayId() < 0) {
                        // Display settings are fetched here if the late initializer could not get
                        // them yet.
                        if (!displaySettingsAcquired)
                            this.initTransportInfo();
                        lnk.SetDisplayId(1);
                        SetResetValue(value);
                        applyToolTipText(descLabel, this.Description);
                        this.refValueLabel.Text = this.getLabelString(value, 6);
                        this.rbvStartValue = this.rbvStartValueSetting;
                    }

                    // The readback colour is restored, since an earlier error may have turned the
                    // label red.
                    SetReadbackValue(value);
                    this.rbvValueLabel.ForeColor = this.readbackForeColor;
                    this.rbvValueLabel.Text = valueString;

                    // The check compares texts: the readback label against the double's default
                    // ToString of the digits; a range error always shows out of sync.
                    if (this.hasRangeError || this.rbvValueLabel.Text.CompareTo(this.getDigitValue().ToString()) != 0)
                        this.setDigitsInsync(false);
                    else
                        this.setDigitsInsync(true);

                    // On the first readback after arming, the digits take over the readback value,
                    // and the flag then drops so later readbacks leave the user's digits alone.
                    if (this.rbvStartValue) {
                        this.rbvStartValue = false;
                        this.setDigitValue(value);
                    }
                }
                // Stored on the error path too, so the next update can tell whether the status
                // changed.
                this.lastLinkStatus = sts;
            }
        }

        /// <summary>
        /// Initialize Transport data
        /// </summary>
        private void
        initTransportInfo()
        {
            // Nothing is loaded in the designer.
            if ( !IsDesignMode() ) {
                // With a target control, the start value comes from that control's property; a
                // failed read or cast is recorded in the shared exception list and the setup
                // carries on.
                if (this.hasTargetComponent()) {
                    try {
                        this.setWheelValue((double)this.getSettingFromControlProperty(this.getTargetComponent()));
                    } catch (Exception ex) {
                        FensavanUtils.AddExceptionToList(ex);
                    }
                    descLabel.Text = this.Description;
                    unitLabel.Text = this.Units;
                    displaySettingsAcquired = true;
                    return;
                }

                // Filled in by acquireAndApplyDisplaySettings; not read further in this method.
                string[] errDisplaySettings = null;
                // Get the Display Settings from the auxillary transport
                DisplaySettings disp = null;

                // only read the display settings if automatic link attach is set
                if (AutoLinkAttach == false && AutoLinkUpdate == false) {
                    // Without auto attach or update there is no source for display settings, so
                    // the configured description and units are used and the settings are marked as
                    // acquired.
                    descLabel.Text = this.Description;
                    unitLabel.Text = this.Units;
                    displaySettingsAcquired = true;     // they have to be set in this case (example setting from CustApply method)
                    return;
                }
                
                // Stale or missing settings leave displaySettingsAcquired false, so defaultUpdate
                // will try again on a link's first update.
                disp = this.acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref errDisplaySettings, false);
                if (disp == null || disp.SettingsStale())
                    return;

                this.displaySettingsAcquired = true;

                // An explicit Units setting wins over the units from the display settings.
                if (Units == "")
                    this.unitLabel.Text = disp.GetYUnits();
                else
                    this.unitLabel.Text = Units;

                // Only limits still at the unconfigured marker are replaced by the display range;
                // limits set in the designer are kept.
                if (this.thresholdHigh == FensavanUserComponent.MAX_THRESHOLD)
                    this.thresholdHigh = disp.GetYMaximum();
                if (this.thresholdLow == -FensavanUserComponent.MAX_THRESHOLD)
                    this.thresholdLow = disp.GetYMinimum();

                // Equal limits would allow one value only, so the high limit is pushed 100 above
                // the low one; e.g. 0 and 0 become 0..100.
                if (this.thresholdHigh == this.thresholdLow)
                    this.thresholdHigh = this.thresholdLow + 100;

                // The multi-channel description is used only when the link is a multi-channel one
                // and is set to display as such.
                this.descLabel.Text = this.getIsMCA() && this.getDisplayAsMCA() ? this.getMCADescription() : this.getDescription();
            }
        }

        /// <summary>
        /// Default Applier method
        /// </summary>
        /// <param name="lnk">link</param>
        /// <returns>status</returns>
        int
        defaultApplier(FensavanLink lnk)
        {
            // On success with a numeric value, the readback label shows the value just sent until
            // the next readback replaces it.
            int retSts = lnk.GetStatus();
            if (getValueAvailableAsNumber() && retSts == 0) {
                double value = this.getDigitValue();
                this.rbvValueLabel.Text = getLabelString(value, 6);
            }

            // On failure the status text replaces the readback in red; on success the normal
            // colour is restored.
            if (retSts != 0) {
                this.rbvValueLabel.ForeColor = Color.Red;
                this.rbvValueLabel.Text = lnk.GetStatusString();
            } 
            else
                this.rbvValueLabel.ForeColor = this.readbackForeColor;

            // The status goes back to the base class applier path.
            return retSts;
        }

        /*******Fensavan Properties ********/

        [
            DefaultValue(FensavanUserComponent.MAX_THRESHOLD),
            Category("Fensavan.Display"),
            Description("The maximum setting value")
        ]
        public double MaximumValue
        {
            // Reading gives the active high limit, which may come from display settings; writing
            // MAX_THRESHOLD itself is ignored.
            get { return this.thresholdHigh; }
            set { this.setThresholdHigh(value); }
        }

        [
            DefaultValue(-FensavanUserComponent.MAX_THRESHOLD),
            Category("Fensavan.Display"),
            Description("The minimum setting value")
        ]
        public double MinimumValue
        {
            // Also read by holdTimerEvent to decide whether the minus sign is shown.
            get { return this.thresholdLow; }
            set { this.setThresholdLow(value); }
        }

        [
            DefaultValue(4),
            Category("Fensavan.Display"),
            Description("The number of digits (left of decimal point)")
        ]
        public Int32 Digits
        {
            // Each write rebuilds the digit row.
            get { return this.digits; }
            set { this.setDigits(value); }
        }

        [
            DefaultValue(1),
            Category("Fensavan.Display"),
            Description("The number of fractional digits (right of decimal point)")
        ]
        public Int32 FractionalDigits
        {
            // Each write rebuilds the digit row; 0 removes the decimal point.
            get { return this.fractionalDigits; }
            set { this.setFractionalDigits(value); }
        }

        [
            Category("Fensavan.Display"),
            Description("Gets/Sets the Wheel Switch current value")
        ]
        public double WheelSwitchValue
        {
            // The getter parses the label texts; the setter clamps to the limits before showing
            // the value.
            get { return this.getWheelValue(); }
            set { this.setWheelValue(value); }
        }

        [
            DefaultValue(wheelDigitSizeEnum.Normal),
            Category("Fensavan.Display"),
            Description("Set the size of the wheel switch display")
        ]
        public wheelDigitSizeEnum WheelDigitsSize
        {
            // The setter also rebuilds the row and resizes the control.
            get { return this.digitSize; }
            set { this.setWheelDigitSize(value);}
        }

        [
            DefaultValue(true),
            Category("Fensavan.Display"),
            Description("Set the first readback value as start value")
        ]
        public bool StartValueFromRbv
        {
            // Reads the one-shot flag, which becomes false after the first readback, so it may
            // differ from the value that was set.
            get { return this.rbvStartValue; }
            set { this.setRbvStartValue(value); }
        }

        [
            DefaultValue(false),
            Category("Fensavan.Display"),
            Description("Show the information header")
        ]
        public bool ShowHeader
        {
            // The setter adds or removes the header panel and resizes.
            get { return this.showHeader; }
            set { this.setShowHeader(value); }
        }

        [
             DefaultValue(50),
             Category("Fensavan.Display"),
             Description("Set the Apply Deadtime Interval for continuous mode")
        ]
        public Int32 ApplyDeadTimeInterval
        {
            // Milliseconds between repeat steps while a button is held.
            get { return this.deadtime; }
            set { this.setDeadTime(value); }
        }

        [
            DefaultValue(typeof(Color), "0x00008B"),
            Category("Fensavan.Display"),
            Description("ForeColor to use if setting is synchronized with the current readback value")
        ]
        public Color LabelInSyncForeColor
        {
            // Takes effect on the next sync check in defaultUpdate.
            get { return this.labelInSyncForeColor; }
            set { this.setLabelInSyncForeColor(value); }
        }

        [
            DefaultValue(typeof(Color), "0x8B0000"),
            Category("Fensavan.Display"),
            Description("ForeColor to use if setting is not synchronized with the current readback value")
        ]
        public Color LabelOutOfSyncForeColor
        {
            // Used when the readback text does not match the digits or a range error is set.
            get { return this.labelOutOfSyncForeColor; }
            set { this.setLabelOutOfSyncForeColor(value); }
        }

        [
            DefaultValue(typeof(Color), "0x000000"),
            Category("Fensavan.Display"),
            Description("Default ForeColor to use for the Readback label")
        ]
        public Color ReadbackForeColor
        {
            // The setter recolours the readback label at once.
            get { return this.readbackForeColor; }
            set { this.setReadbackForeColor(value); }
        }

        [
            DefaultValue(typeof(Color), "0x000000"),
            Category("Fensavan.Display"),
            Description("Default ForeColor to use for the Reference label")
        ]
        public Color ReferenceForeColor
        {
            // The setter recolours the reference label at once.
            get { return this.referenceForeColor; }
            set { this.setReferenceForeColor(value); }
        }

        [
            Category("Fensavan.Display"),
            Description("BackColor of the digits labels")
        ]
        public Color LabelBackColor
        {
            // The setter recolours all existing digit labels.
            get { return this.labelBackColor; }
            set { this.setLabelBackColor(value); }
        }

        [
            Category("Fensavan.Display"),
            Description("BackColor of the digits labels when selected")
        ]
        public Color LabelSelectedColor
        {
            // Read by setDigitLabels for new labels; the setter updates existing ones.
            get { return this.selectedBackColor; }
            set { this.setSelectedColor(value); }
        }

        [
            Category("Fensavan.Display"),
            Description("If not empty, attach the target control property to the wheel switch"),
            Editor(typeof(TargetControlEditor), typeof(UITypeEditor)),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            TypeConverter(typeof(TargetControlEditorConverter))
        ]
        public TargetControlEditorValue Target
        {
            // The designer edits this through the target control editor and serializes its
            // content.
            get { return getTargetControlEditorValue(); }
            set { setTargetControlEditorValue(value); }
        }

        /// <summary>
        /// Hidden from the designer and from IntelliSense; plain stored flags not read anywhere in
        /// this class.
        /// </summary>
        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            Category("Fensavan.Transport")
        ]
        public bool LinkGrouped { get; set; }

        /// <summary>
        /// Hidden like LinkGrouped; nothing in this class reads it.
        /// </summary>
        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            Category("Fensavan.Transport")
        ]
        public bool IgnoreLinkGrouped { get; set; }

        /// <summary>
        /// Hidden auto-property; this class reads getDisplayAsMCA, not this value.
        /// </summary>
        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            Category("Fensavan.Display")
        ]
        public bool DisplayAsMultiChannel { get; set; }
    }
}
