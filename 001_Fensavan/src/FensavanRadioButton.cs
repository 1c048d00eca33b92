/*
 * Shows a group of radio buttons inside a group box that fills the control, and links each button
 * by index to a description (its text) and a value string. A left click on a button converts that
 * button's value, builds a link from the control's link protocol, address and property, and passes
 * it to applySetting. If a dead time is set, the buttons are also disabled until a one-shot timer
 * fires. Link updates arriving through defaultUpdate look up the link's first output string in the
 * value list and check the matching button, or clear them all. Changing the count, size,
 * orientation or descriptions rebuilds every button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Timers;
using FensavanControl;

namespace Fensavan
{
    /// <summary>
    /// Shown in the designer toolbox with the standard RadioButton bitmap.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(RadioButton))]
    public class FensavanRadioButton : FensavanUserComponent
    {
        /// <summary>
        /// Set when an error status is applied and cleared by the next non-error update, so the
        /// error state is reset once per error spell.
        /// </summary>
        private bool wasError;
        /// <summary>
        /// Dead time in milliseconds; zero turns off the post-click wait.
        /// </summary>
        private int dTime;
        /// <summary>
        /// True while the dead-time timer runs; defaultUpdate drops every link update during that
        /// time.
        /// </summary>
        private bool wait;
        private CheckAlignEnum align;
        private List<RadioButton> radioList = new List<RadioButton>();
        private GroupBox radioGroupBox = new GroupBox();
        /// <summary>
        /// Kept at 2 or more by SetRadioButtonCount.
        /// </summary>
        private int radioBtnCount = 2;
        /// <summary>
        /// Pixels between neighbouring buttons along the chosen orientation.
        /// </summary>
        private int gap = 6;
        private System.Drawing.Size btnSize = new System.Drawing.Size(85, 17);
        private Point startPos = new Point(6, 19);
        /// <summary>
        /// descriptionList and valueList are parallel to radioList by index, but nothing ties their
        /// lengths to the button count.
        /// </summary>
        private String[] descriptionList = new String[] { "", "" };
        private String[] valueList = new String[] { "", "" };
        /// <summary>
        /// Status from the previous auto update; the first update compares against this starting
        /// value.
        /// </summary>
        private int lastLinkStatus = 39321;
        /// <summary>
        /// A System.Timers timer raises Elapsed off the UI thread, which is why WaitTimerEvent
        /// marshals back before touching buttons.
        /// </summary>
        private System.Timers.Timer waitTimer = new System.Timers.Timer();
        private OrientationEnum ori = OrientationEnum.Vertical;
        private DescriptionValuesEditor descriptionValues = new DescriptionValuesEditor();

        /// <summary>
        /// Buttons exist before the base class gets the updater delegate, and defaultUpdate ignores
        /// links until late initialization has finished.
        /// </summary>
        public FensavanRadioButton()
        {
            InitializeComponent();
            SetDefaultUpdater(new FensavanUserComponent.defaultUpdaterType(defaultUpdate));
            setControlsList(new Control[] { this }, true);
            SetReadOnlyDelegate(new FensavanUserComponent.ReadOnlyDelegate(SetReadOnly));
            StartLateInitialization();
        }

        /// <summary>
        /// Disabling the whole control also disables every button inside it.
        /// </summary>
        protected void SetReadOnly(bool value)
        {
            Enabled = !value;
        }

        #region Private
        /// <summary>
        /// Builds the default two unlabeled buttons; no alignment step is needed because a new
        /// RadioButton already has its check on the left, matching the default Left.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // FensavanRadioButton
            //
            this.Size = new System.Drawing.Size(110, 70);
            //
            // radioGroupBox
            //
            radioGroupBox.Location = new System.Drawing.Point(0, 0);
            radioGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            radioGroupBox.Text = "FensavanRadio";
            //
            // waitTimer
            //
            waitTimer.Enabled = false;
            waitTimer.Elapsed += new ElapsedEventHandler(WaitTimerEvent);
            waitTimer.AutoReset = false;

            //Create RadioButtons
            CreateRadioButtons(radioBtnCount);
            SetRadioDescription();
            AddRadioButtons();
            this.Controls.Add(radioGroupBox);
        }

        /// <summary>
        /// Buttons are thrown away and rebuilt from the current count, size, orientation and
        /// descriptions. Each caller changes one of these first. Check alignment is reapplied to
        /// the rebuilt buttons.
        /// </summary>
        internal void UpdateRadioGroup()
        {
            RemoveRadioButtons();
            CreateRadioButtons(radioBtnCount);
            SetRadioDescription();
            SetRadioCheckAlign(align);
            AddRadioButtons();
        }


        /// <summary>
        /// Each button is offset from startPos by its index times size plus gap. Vertical with
        /// 85x17 and gap 6: i=2 lands at (6, 19+23*2) = (6, 65). Horizontal: i=1 lands at (6+91,
        /// 19) = (97, 19). Nothing here resizes the control to fit.
        /// </summary>
        private void CreateRadioButtons(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RadioButton rad = new RadioButton();

                //size
                rad.Size = btnSize;
                //position
                Point pos = startPos;
                if (i != 0)
                {
                    switch (ori)
                    {
                        case OrientationEnum.Horizontal:
                            pos.X = pos.X + (btnSize.Width + gap) * i;
                            break;
                        case OrientationEnum.Vertical:
                            pos.Y = pos.Y + (btnSize.Height + gap) * i;
                            break;
                        default:
                            break;
                    }
                }
                rad.Location = pos;

                //event handling
                rad.MouseClick += new MouseEventHandler(FensavanMouseClick);
                radioList.Add(rad);
            }

        }
        /// <summary>
        /// Buttons past the end of the description list keep empty text; extra descriptions are
        /// ignored.
        /// </summary>
        private void SetRadioDescription()
        {
            for (int i = 0; i < radioList.Count; i++)
            {
                if (i < descriptionList.Length)
                {
                    radioList[i].Text = descriptionList[i];
                }
            }
        }

        private void AddRadioButtons()
        {
            foreach (RadioButton rad in radioList)
            {
                radioGroupBox.Controls.Add(rad);
            }
        }

        /// <summary>
        /// Each old button is disposed as it leaves the group box, and the list is emptied so the
        /// next build starts again at index 0.
        /// </summary>
        private void RemoveRadioButtons()
        {

            foreach (RadioButton rad in radioList)
            {
                radioGroupBox.Controls.Remove(rad);
                rad.Dispose();
            }
            radioList.Clear();
        }
        /// <summary>
        /// Values other than Left and Right leave the current alignment alone.
        /// </summary>
        private void SetRadioCheckAlign(CheckAlignEnum ca)
        {
            foreach (RadioButton rad in radioList)
            {
                switch (ca)
                {
                    case CheckAlignEnum.Left:
                        rad.CheckAlign = ContentAlignment.MiddleLeft;
                        break;
                    case CheckAlignEnum.Right:
                        rad.CheckAlign = ContentAlignment.MiddleRight;
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// The rebuild gives new, unchecked buttons, so the check mark is lost until the next link
        /// update.
        /// </summary>
        private void SetDescriptionList(String[] desc)
        {
            this.descriptionList = desc;
            UpdateRadioGroup();
        }
        private String[] GetDescriptionList()
        {
            return this.descriptionList;
        }

        /// <summary>
        /// No rebuild; the new values are used on the next click or link update.
        /// </summary>
        private void SetValueList(String[] val)
        {
            this.valueList = val;
        }
        private String[] GetValueList()
        {
            return this.valueList;
        }

        /// <summary>
        /// Requests below 2 are ignored silently, and an unchanged count skips the rebuild.
        /// </summary>
        private void SetRadioButtonCount(int value)
        {
            if (value == radioBtnCount)
            {
                return;
            }
            if (value < 2)
            {
                // dont set less the 2
                return;
            }
            this.radioBtnCount = value;
            UpdateRadioGroup();
        }

        private void SetOrientation(OrientationEnum value)
        {
            if (value == ori)
            {
                return;
            }
            this.ori = value;
            UpdateRadioGroup();

        }

        /// <summary>
        /// Alignment is applied to the existing buttons in place, without a rebuild.
        /// </summary>
        private void SetCheckAlign(CheckAlignEnum value)
        {
            if (value == this.align)
            {
                return;
            }
            this.align = value;
            SetRadioCheckAlign(align);
        }

        private void SetRadioButtonSize(System.Drawing.Size siz)
        {
            if (siz == btnSize)
            {
                return;
            }
            this.btnSize = siz;
            UpdateRadioGroup();
        }

        private void SetGroupText(String value)
        {
            this.radioGroupBox.Text = value;
        }
        private String GetGroupText()
        {
            return this.radioGroupBox.Text;
        }

        private void SetDeadTime(int value)
        {
            if (value < 0)
            {
                return;
            }
            dTime = value;
        }

        /// <summary>
        /// applyToTTT decides whether the tooltip is rewritten; defaultUpdate passes false when the
        /// status code equals the previous one, so each new error code sets the tooltip once.
        /// </summary>
        public void ApplyErrorStatus(String sts, bool applyToTTT)
        {
            SetErrorState(true);
            this.wasError = true;
            if (applyToTTT)
            {
                applyToolTipText(sts);
            }
        }


        private void SetErrorState(bool error)
        {
        }


        private void UncheckRadioButtons()
        {
            foreach (RadioButton rad in radioList)
            {
                rad.Checked = false;
            }

        }
        /// <summary>
        /// A null link or a negative link id clears every button. Only the first output string is
        /// matched. Because Array.IndexOf returns the first equal entry, duplicate values always
        /// pick the earlier button. A match beyond the button count also clears them.
        /// </summary>
        private void SetRadioChecked(FensavanLink lnk)
        {
            if (lnk == null || lnk.GetLinkId() < 0)
            {
                UncheckRadioButtons();
                return;
            }

            String[] data = lnk.GetOutputDataAsString();
            // Example: valueList {"0","1"} and data[0] "1" give index 1, so the second button is
            // checked and WinForms unchecks its siblings in the group box.
            int index = Array.IndexOf(valueList, data[0]);
            if (index != -1 && index < radioList.Count)
            {
                radioList[index].Checked = true;
                return;
            }
            UncheckRadioButtons();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Indexes out of range are ignored; the color is lost when the group is rebuilt.
        /// </summary>
        public void SetRadioForeColor(int index, System.Drawing.Color value)
        {
            if (index >= 0 && index < radioList.Count)
            {
                radioList[index].ForeColor = value;
            }
        }
        /// <summary>
        /// All buttons are cleared first, so an index out of range leaves none checked.
        /// </summary>
        public void SetRadioChecked(int index)
        {
            UncheckRadioButtons();
            if (index >= 0 && index < radioList.Count)
            {
                radioList[index].Checked = true;
            }
        }

        /// <summary>
        /// Returns the checked button's description text, not its value, and "unknown" when none is
        /// checked.
        /// </summary>
        public String GetState()
        {
            foreach (RadioButton rad in radioList)
            {
                if (rad.Checked)
                {
                    return rad.Text;
                }
            }
            return "unknown";
        }

        #endregion

        #region TIMER
        /// <summary>
        /// Sets the interval before enabling the timer; with AutoReset off it fires once. The
        /// buttons stay disabled so no second click can be sent during the dead time.
        /// </summary>
        private void StartTimer()
        {
            if (dTime <= 0)
            {
                return;
            }
            waitTimer.Interval = dTime;
            foreach (RadioButton rad in radioList)
            {
                rad.Enabled = false;
            }
            wait = true;
            waitTimer.Enabled = true;

        }
        /// <summary>
        /// Re-enables every button and lets defaultUpdate process links again.
        /// </summary>
        private void StopTimer()
        {
            waitTimer.Enabled = false;
            foreach (RadioButton rad in radioList)
            {
                rad.Enabled = true;
            }
            wait = false;
        }


        private delegate void TimerUpdateDelegate(object sender, ElapsedEventArgs e);
        /// <summary>
        /// When called on the timer thread, the method reposts itself to the UI thread; on that
        /// second pass InvokeRequired is false and StopTimer runs.
        /// </summary>
        private void WaitTimerEvent(object sender, ElapsedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TimerUpdateDelegate(WaitTimerEvent), new object[] { sender, e });
                return;
            }
            StopTimer();
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Updates are skipped before late initialization, during the dead time, and when auto
        /// update is off. The error branch runs only for a nonzero status while ErrorValue is
        /// empty; otherwise the normal branch runs even with a nonzero status. Statuses 5, 5, 0:
        /// the first 5 sets the tooltip, the second 5 leaves it alone, and 0 resets the error,
        /// clears the tooltip and checks the matching button.
        /// </summary>
        private void defaultUpdate(FensavanLink lnk)
        {
            if (!lateInitializationDone)
            {
                return;
            }

            if (wait)
            {
                return;
            }
            if (getAutoUpdate())
            {
                int linkError = lnk.GetStatus();
                if (linkError != 0
                    && ErrorValue.Length == 0)
                {
                    ApplyErrorStatus(lnk.GetStatusString(), (linkError == lastLinkStatus) ? false : true);
                }
                else
                {
                    if (wasError)
                    {
                        SetErrorState(false);
                        wasError = false;
                    }

                    if (linkError != this.lastLinkStatus)
                    {
                        applyToolTipText(null);
                    }


                    SetRadioChecked(lnk);
                }
                this.lastLinkStatus = linkError;
            }
        }

        /// <summary>
        /// Clicks with other mouse buttons send nothing.
        /// </summary>
        private void FensavanMouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            ApplyRadioClick(sender);
        }

        /// <summary>
        /// Returns -1 when the sender is not one of the buttons or has no value at its index;
        /// otherwise returns applySetting's result. The value string is converted using the type
        /// that getValueType gives for it. The timer starts before the send, so link updates that
        /// arrive during the dead time are dropped.
        /// </summary>
        private int ApplyRadioClick(object sender)
        {
            RadioButton radioBtn = sender as RadioButton;
            int index = Array.IndexOf(radioList.ToArray(), radioBtn);
            if (index != -1 && index < valueList.Length)
            {
                radioBtn.Checked = true;

                Object output = FensavanLink.GetDataObjectFromString(getValueType(valueList[index]), valueList[index]);

                FensavanLink lnk = FensavanLink.GetFensavanLink(this.LinkProtocol, this.LinkAddress, this.LinkProperty, null, output, 0, this);
                if (dTime > 0)
                {
                    StartTimer();
                }
                return applySetting(sender, output, lnk);
            }
            return -1;
        }

        #endregion

        #region ENUM
        /// <summary>
        /// Left maps to MiddleLeft and Right maps to MiddleRight in SetRadioCheckAlign.
        /// </summary>
        public enum CheckAlignEnum
        {
            Left,
            Right
        };
        public enum OrientationEnum
        {
            Horizontal,
            Vertical
        };

        #endregion

        #region PROPERTIES

        #region TransportProperties

        /// <summary>
        /// This property and the other transport and display properties in the next regions are
        /// hidden from the property grid and from IntelliSense.
        /// </summary>
        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool LinkGrouped { get; set; }

        [Category("Fensavan.Transport")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IgnoreLinkGrouped { get; set; }

        #endregion

        #region DisplayProperties

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Precision { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public String Description { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public String Units { get; set; }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DisplayAsMultiChannel { get; set; }
        #endregion

        #region HiddenProperties




        /// <summary>
        /// Negative values are ignored by SetDeadTime.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Set a dead time [ms] to suppress GUI update from server")]
        [DefaultValue(0)]
        public int DeadTime
        {
            get
            {
                return dTime;
            }
            set
            {
                SetDeadTime(value);
            }
        }

        /// <summary>
        /// Values below 2 are ignored.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("The number of RadioButtons (min 2)")]
        [DefaultValue(2)]
        public int RadioButtonCount
        {
            get
            {
                return radioBtnCount;
            }
            set
            {
                SetRadioButtonCount(value);
            }
        }


        [Category("Fensavan.Display")]
        [Description("Determines the location of the check box inside the control")]
        [DefaultValue(CheckAlignEnum.Left)]
        public CheckAlignEnum CheckAlign
        {
            get
            {
                return align;
            }
            set
            {
                SetCheckAlign(value);
            }
        }



        /// <summary>
        /// Any change of width or height rebuilds every button.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Sets the size of the RadioButtons")]
        [DefaultValue(typeof(Size), "85, 17")]
        public Size RadioButtonSize
        {
            get
            {
                return btnSize;
            }
            set
            {
                SetRadioButtonSize(value);
            }
        }

        [Category("Fensavan.Display")]
        [Description("Set the RadioButtons orientation")]
        [DefaultValue(OrientationEnum.Vertical)]
        public OrientationEnum Orientation
        {
            get
            {
                return ori;
            }
            set
            {
                SetOrientation(value);
            }
        }
        [Category("Fensavan.Display")]
        [Description("Set the groupbox header text")]
        [DefaultValue("FensavanRadio")]
        public String GroupText
        {
            get
            {
                return GetGroupText();
            }
            set
            {
                SetGroupText(value);
            }
        }

        /// <summary>
        /// The property is the hook the property grid uses to open RadioButtonsSettingsEditor; the
        /// editor hands back the same object.
        /// </summary>
        [Category("Fensavan.Display")]
        [Description("Description / Values Editor")]
        [Editor(typeof(RadioButtonsSettingsEditor), typeof(UITypeEditor))]
        public DescriptionValuesEditor DescriptionValues
        {
            get
            {
                return descriptionValues;
            }
            set
            {
                descriptionValues = value;
            }
        }

        /// <summary>
        /// Hidden from the grid; assigning a list rebuilds the buttons, but assigning ValList does
        /// not.
        /// </summary>
        [Category("Fensavan.Display")]
        [Browsable(false)]
        public String[] DescList
        {
            get
            {
                return GetDescriptionList();
            }
            set
            {
                SetDescriptionList(value);
            }
        }

        [Category("Fensavan.Display")]
        [Browsable(false)]
        public String[] ValList
        {
            get
            {
                return GetValueList();
            }
            set
            {
                SetValueList(value);
            }
        }

        #endregion

        #endregion
    }

    public class DescriptionValuesEditor
    {
        public DescriptionValuesEditor()
        {
        }
    }

    /// <summary>
    /// Modal designer editor: if there is no editor service it returns null. Otherwise it opens a
    /// settings dialog built from the edited control, ignores the dialog result, and returns the
    /// incoming value unchanged through the base EditValue.
    /// </summary>
    public class RadioButtonsSettingsEditor : System.Drawing.Design.UITypeEditor
    {

        public RadioButtonsSettingsEditor()
        {
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            if (edSvc == null)
            {
                return null;
            }

            RadioButtonsSettings settings = new RadioButtonsSettings((FensavanRadioButton)context.Instance);
            edSvc.ShowDialog(settings);
            return base.EditValue(context, provider, value);
        }
    }
}
