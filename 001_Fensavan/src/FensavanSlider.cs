/*
 * Implements a slider control that maps a double set value between a minimum and a maximum onto a
 * TrackBar with a fixed integer range, and shows the readback value and a saved reference value
 * beside the set value. Values arrive through defaultUpdate, which on the first update of a link
 * also places the slider, the set label and the reference. User actions (dragging, the arrow
 * buttons, set, reset, double-click) end in applySliderSetting. applyScaleText derives the shared
 * sliderFactor, the scale labels and the step sizes from thresholdHigh and thresholdLow, so
 * positions only convert correctly once it has run with both limits known. The initialSetting flag
 * stops programmatic slider moves from sending values in continuous mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FensavanTransport;

namespace Fensavan
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(TrackBar))]
    public partial class FensavanSlider : FensavanUserComponent
    {
        /// <summary>
        /// Integer resolution of the TrackBar; every position lies in 0..fullSliderRange, so a
        /// 0..1000 range gives 0.001 per step.
        /// </summary>
        const  int   fullSliderRange = 1000000;

        /// <summary>
        /// Matches the SliderValueChanged signature so the handler can re-enter itself through
        /// BeginInvoke on the UI thread.
        /// </summary>
        private delegate void SliderValueChangedDelegate(object sender, EventArgs e);

        FensavanSliderContextMenu cm;
        /// <summary>
        /// Mirrors ContinuousCheck; when true, each slider change sends the value at once.
        /// </summary>
        bool    applyContinuous = false;
        /// <summary>
        /// Zero means "not set" and lets applyScaleText derive a step from the range; explicit
        /// values come through setSmallIncrement.
        /// </summary>
        double  smallIncrement = 0.0;
        double largeIncrement = 0.0;
        /// <summary>
        /// Set only while defaultUpdate moves the slider, so SliderValueChanged does not send that
        /// move back to the target.
        /// </summary>
        bool    initialSetting = false;
        /// <summary>
        /// Stays null until getDisplayFont falls back to the font of Label or setDisplayFont stores
        /// one.
        /// </summary>
        Font    sliderFont = null;

        /// <summary>
        /// Stores the flag and lays the controls out again at once, moving the lower rows up or
        /// down by the header height.
        /// </summary>
        private void setShowHeader(bool value)
        {
            showHeader = value;
            redrawSlider(value);
        }


        private bool showHeader = true;
        private Color labelInSyncForeColor = Color.DarkBlue;
        private Color labelOutOfSyncForeColor = Color.DarkRed;
        private Color readbackForeColor = Color.Black;
        private Color referenceForeColor = Color.Black;

        /// <summary>
        /// The initial value is nonzero, so a first status of 0 counts as a change and clears the
        /// tooltip.
        /// </summary>
        int lastLinkStatus = 39321;

        /// <summary>
        /// The MAX_THRESHOLD sentinels mean "not configured"; display settings or a target value
        /// only replace a limit still at its sentinel.
        /// </summary>
        double thresholdHigh = MAX_THRESHOLD;
        double thresholdLow = -MAX_THRESHOLD;
        /// <summary>
        /// Value units per slider step; it stays 1.0 until applyScaleText computes it from both
        /// limits.
        /// </summary>
        double sliderFactor = 1.0;

        public FensavanSlider()
        {

            InitializeComponent();

            // The control and two of its labels accept drag and drop.
            allowDragAndDrop(new Control[] { this, this.ReadbackLabel, this.DescLabel });

            // Registers the update and apply callbacks the base component calls for link data and
            // for sending values.
            SetDefaultUpdater(new defaultUpdaterType(this.defaultUpdate));
            SetDefaultApplier(new defaultApplierType(this.defaultApplier));

            setControlsList(new Control[] {Label, ReadbackLabel, DescLabel, LastLabel, Slider, panel1},true);
            defaultDescriptionLabel = DescLabel;

            // Reassigned from the constant so the TrackBar range always matches fullSliderRange,
            // whatever the designer stored.
            Slider.Maximum = fullSliderRange;
            Slider.TickFrequency = fullSliderRange / 10;

            applyToolTipText(this.ContinuousCheck, "if checked: send setting with each value change (independent of 'set' button)");
            applyToolTipText(this.LockCheck, "if checked: apply an exclusive (only this application is allowed) access lock to the set value");
            applyToolTipText(this.ApplyButton, "send the set value to the target");
            applyToolTipText(this.SaveReferenceButton, "set the reference value to the current slider value");
            applyToolTipText(this.ResetButton, "send the reference value to the target");
            applyToolTipText(this.label1, "the current readback value");
            applyToolTipText(this.label2, "this slider's reference value");

            SetReadOnlyDelegate(SetReadOnly);
            SetLateInitializerProlog(initTransportInfo);
            // Registers initTransportInfo as the prolog and starts late initialization;
            // defaultUpdate ignores data until lateInitializationDone is set.
            StartLateInitialization();

            cm = new FensavanSliderContextMenu(this);
            ContextMenu = cm;

        }

        /// <summary>
        /// Read-only disables the whole control, including the slider and all buttons.
        /// </summary>
        protected void SetReadOnly(bool value)
        {
            Enabled = !value;
        }

        /// <summary>
        /// Shows or hides the header controls and moves the lower rows down by 50 pixels when the
        /// header is shown; X positions are kept and the height becomes 115 with the header or 65
        /// without.
        /// </summary>
        private void redrawSlider(bool showHeaderComponents)
        {
            SuspendLayout();

            DescLabel.Visible = ReadbackLabel.Visible = ResetButton.Visible = showHeaderComponents;
            ApplyButton.Visible = SaveReferenceButton.Visible = LastLabel.Visible = showHeaderComponents;
            label1.Visible = label2.Visible = label3.Visible = showHeaderComponents;

            int yoff = showHeaderComponents ? 50 : 0;

            this.MinimumSize = new System.Drawing.Size(315, yoff + 65);

            Height = yoff + 65;

            IncrMM.Location = new System.Drawing.Point(IncrMM.Location.X, yoff + 1);
            IncrM.Location = new System.Drawing.Point(IncrM.Location.X, yoff + 1);

            Label.Location = new Point(Label.Location.X, yoff + 3);
            LockCheck.Location = new Point(LockCheck.Location.X, yoff + 5);
            ContinuousCheck.Location = new Point(ContinuousCheck.Location.X, yoff + 5);

            IncrPP.Location = new System.Drawing.Point(IncrPP.Location.X, yoff + 1);
            IncrP.Location = new System.Drawing.Point(IncrP.Location.X, yoff + 1);

            MinLabel.Location = new System.Drawing.Point(MinLabel.Location.X, yoff + 48);
            MidLabel.Location = new System.Drawing.Point(MidLabel.Location.X, yoff + 48);
            MaxLabel.Location = new System.Drawing.Point(MaxLabel.Location.X, yoff + 48);

            Slider.Location = new Point(1, yoff + 26);
            Slider.Size = new Size(Width-2, 45);

            panel1.Location = new Point(1, yoff + 53);
            panel1.Size = new System.Drawing.Size(Width - 2, 12);

            ResumeLayout();

        }

        /// <summary>
        /// Like redrawSlider, but it also recomputes X positions from Width, right-aligning the
        /// buttons and splitting the remaining width between the readback and reference labels.
        /// </summary>
        private void resizeSlider(bool showHeaderComponents)
        {
            SuspendLayout();

            int w = Width;
            int yoff = 0;
            int bw;

            DescLabel.Visible = ReadbackLabel.Visible = ResetButton.Visible = showHeaderComponents;
            ApplyButton.Visible = SaveReferenceButton.Visible = LastLabel.Visible = showHeaderComponents;
            label1.Visible = label2.Visible = label3.Visible = showHeaderComponents;

            if (showHeaderComponents)
            {
                DescLabel.Location = new System.Drawing.Point(3, 6);
                label3.Location = new System.Drawing.Point(3, 22);
                label1.Location = new System.Drawing.Point(2, 28);
                ReadbackLabel.Location = new System.Drawing.Point(32, 28);

                // With the designer sizes and a width of 315, reset lands at 268, ref at 226 and
                // set at 183.
                int x = w - ResetButton.Width - 4;
                ResetButton.Location = new System.Drawing.Point(x, 22);

                x = x - SaveReferenceButton.Width - 2;
                SaveReferenceButton.Location = new System.Drawing.Point(x, 22);
                x = x - ApplyButton.Width - 3;
                ApplyButton.Location = new System.Drawing.Point(x, 22);

                // Half the gap between the set button and the two caption labels; with a width of
                // 315 this gives (183 - 2 - 25 - 22) / 2 = 67, putting the "ref:" caption at 95.
                bw = (ApplyButton.Location.X - label1.Location.X - label1.Width - label2.Width)/2;
                x = ReadbackLabel.Location.X + bw-4;

                label2.Location = new System.Drawing.Point(x, 28);

                bw -= 2;

                ReadbackLabel.Size = new System.Drawing.Size(bw, 14);

                x = label2.Location.X + label2.Width + 1;
                LastLabel.Location = new System.Drawing.Point(x, 28);
                LastLabel.Size = new System.Drawing.Size(bw, 14);

                yoff = 50;

            }
            else
            {
                yoff = 0;
            }

            IncrMM.Location = new System.Drawing.Point(1, yoff + 1);
            IncrM.Location = new System.Drawing.Point(33, yoff + 1);

            Label.Location = new Point(55, yoff + 3);

            // With a width of 315 and the designer widths, lock lands at 230, cont. at 181, the
            // big and small increase buttons at 140 and 120, and the set value box is 63 wide.
            int a = w - LockCheck.Width - 1;
            LockCheck.Location = new Point(a, yoff + 5);

            a = a - ContinuousCheck.Width + 1;
            ContinuousCheck.Location = new Point(a, yoff + 5);

            a = a - IncrPP.Width - 11;
            IncrPP.Location = new System.Drawing.Point(a, yoff + 1);

            a = a - IncrP.Width - 2;
            IncrP.Location = new System.Drawing.Point(a, yoff + 1);

            // The box starts at 55, so 57 leaves a 2-pixel gap before the small increase button.
            bw = a - 57;

            Label.Size = new System.Drawing.Size(bw,20);

            MinLabel.Location = new System.Drawing.Point(9, yoff + 48);

            a = (w - MidLabel.Width) / 2;
            MidLabel.Location = new System.Drawing.Point(a, yoff + 48);

            a = w - MaxLabel.Width - 8;
            MaxLabel.Location = new System.Drawing.Point(a, yoff + 48);

            Slider.Location = new Point(1, yoff+26);
            Slider.Size = new Size(w-2, 45);

            panel1.Location = new Point(1, yoff + 53);
            panel1.Size = new System.Drawing.Size(w - 4, 12);

            this.MinimumSize = new System.Drawing.Size(315, yoff + 65);

            ResumeLayout();

        }

        /// <summary>
        /// Stored only; the colour takes effect on the next update, when defaultUpdate compares the
        /// readback text with the set text.
        /// </summary>
        private void setLabelInSyncForeColor(Color value)
        {
            labelInSyncForeColor = value;

        }

        private void setLabelOutOfSyncForeColor(Color value)
        {
            labelOutOfSyncForeColor = value;

        }

        /// <summary>
        /// Stored and applied to the readback label at once.
        /// </summary>
        private void setReadbackForeColor(Color value)
        {
            readbackForeColor = value;
            ReadbackLabel.ForeColor = value;
        }

        private void setReferenceForeColor(Color value)
        {
            referenceForeColor = value;
            LastLabel.ForeColor = value;
        }

        /// <summary>
        /// Puts the status text where the readback value normally appears and marks the set value
        /// dark red regardless of labelOutOfSyncForeColor; the tooltip changes only when applyToTTT
        /// is true.
        /// </summary>
        private void applyErrorStatus(string sts, bool applyToTTT)
        {
            ReadbackLabel.Text = sts;
            if (applyToTTT)
            {
                applyToolTipText(sts);
            }
            Label.ForeColor = Color.DarkRed;
        }

        /// <summary>
        /// Outside the designer, gets limits and the description either from a target control or
        /// from the link's display settings, and sets displaySettingsAcquired once it has them.
        /// </summary>
        private void initTransportInfo()
        {
            if (!IsDesignMode())
            {
                if (hasTargetComponent())
                {
                    try
                    {
                        // A value that cannot be read or cast leaves the limits and the slider
                        // unchanged, yet the settings still count as acquired.
                        double lv = (double)getSettingFromControlProperty(getTargetComponent());
                        // With no configured maximum, the range is built around the current value:
                        // 5 gives 0.5..50 and -5 gives -50..-0.5. A value of 0 gives 0..0, and
                        // applyScaleText then widens it to 0..100.
                        if (MaximumValue == MAX_THRESHOLD)
                        {
                            MaximumValue = (lv > 0.0) ? (lv * 10.0) : (lv / 10.0);
                            MinimumValue = (lv > 0.0) ? (lv / 10.0) : (lv * 10.0);
                        }
                        SetSliderValue(lv);
                    }
                    catch(Exception)
                    { 
                    }
                    displaySettingsAcquired = true;
                    return;
                }


                string[] paths = null;

                DisplaySettings dsp = null;

                // Without auto link attach or update there is nothing to query, so only the
                // configured description is shown.
                if (!(AutoLinkAttach || AutoLinkUpdate))
                {
                    DescLabel.Text = Description;
                    displaySettingsAcquired = true;
                    return;
                }

                dsp = acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref paths, false);

                // Null or stale settings return without setting displaySettingsAcquired, so the
                // first defaultUpdate for a link tries again.
                if ((dsp == null) || dsp.SettingsStale()) return;

                displaySettingsAcquired = true;
                // Limits set by the user win over the display settings' Y range.
                if (thresholdHigh == MAX_THRESHOLD)
                {
                    thresholdHigh = dsp.GetYMaximum();
                }
                if (thresholdLow == -MAX_THRESHOLD)
                {
                    thresholdLow = dsp.GetYMinimum();
                }
                applyScaleText(dsp);
                DescLabel.Text = (getIsMCA() && getDisplayAsMCA()) ? getMCADescription() : getDescription();

            }
        }

        /// <summary>
        /// Handles each link update: on error it shows the status, and otherwise it formats the
        /// value, shows it as readback and colours the set value by whether its text matches the
        /// readback text.
        /// </summary>
        private void defaultUpdate(FensavanControl.FensavanLink lnk)
        {
            if (!lateInitializationDone) return;
            if (getAutoUpdate())
            {

                int linkStatus = lnk.GetStatus();

                // An error is shown only when no ErrorValue is configured; otherwise the value is
                // processed as usual.
                if ((linkStatus != 0) && (ErrorValue.Length == 0))
                {
                    applyErrorStatus(lnk.GetStatusString(), linkStatus != lastLinkStatus);
                }
                else
                {

                    // The tooltip is cleared only on a status change, so the same text is not set
                    // again on every update.
                    if (linkStatus != lastLinkStatus)
                    {
                        applyToolTipText((string)null);
                    }

                    double value = getValueAsDouble(lnk);


                    // A zero that is not a number is skipped as an update, and lastLinkStatus is
                    // not updated.
                    if ((value == 0.0) && (!getValueIsNumber())) return;

                    string labelString;

                    if (getValueAvailableAsNumber())
                    {
                        labelString = getLabelString(value, 6);
                    }
                    else
                    {
                        labelString = lnk.GetOutputDataAsString()[0];
                    }



                    // A negative display id marks the first update for this link; setting it to 1
                    // makes the block run once per link.
                    if (lnk.GetDisplayId() < 0)
                    {
                        if (!displaySettingsAcquired)
                        {
                            initTransportInfo();
                        }

                        // Setting Slider.Value raises SliderValueChanged, which rewrites Label
                        // from the slider position; Label.Text is assigned afterwards so it shows
                        // the exact received value rather than the value rounded to a slider step.
                        lnk.SetDisplayId(1);
                        initialSetting = true;
                        // initial setting of slider position
                        Slider.Value = getSliderValue(value);
                        initialSetting = false;
                        SetResetValue(value);
                        panel1.setRefValue = value;
                        Label.Text = labelString;
                        LastLabel.Text = getLabelString(value, 6);
                    }

                    SetReadbackValue(value);
                    panel1.setRbvValue = value;

                    ReadbackLabel.Text = labelString;
                    // Plain string comparison: "1.000000" and "1.0" count as out of sync even if
                    // numerically equal.
                    Label.ForeColor = (ReadbackLabel.Text.CompareTo(Label.Text) != 0) ? labelOutOfSyncForeColor : labelInSyncForeColor;
                }
                lastLinkStatus = linkStatus;
            }
            return;
        }

        /// <summary>
        /// Parses the set value box as int or double depending on the value type; any parse failure
        /// gives 0, so "1.5" in integer mode gives 0.
        /// </summary>
        private double getValueFromLabel()
        {
            double x = 0;
            try
            {
                x = getValueIsInteger() ? (double)(int.Parse(Label.Text)) : double.Parse(Label.Text);
            }
            catch (Exception)
            {
                x = 0;
            }
            return x;
        }

        /// <summary>
        /// Called after a send: on success it reformats numeric text and copies it to the readback
        /// label, and on failure it shows the link status in the set value box; it returns the link
        /// status unchanged.
        /// </summary>
        private int defaultApplier(FensavanControl.FensavanLink lnk)
        {

            int linkStatus = lnk.GetStatus();

            if (getValueAvailableAsNumber() && (linkStatus == 0))
            {
                double v = getValueFromLabel();
                Label.Text = getLabelString(v, 6);

            }

            if (linkStatus != 0)
            {
                Label.Text = lnk.GetStatusString();
            }
            else
            {
                ReadbackLabel.Text = Label.Text;
            }

            return linkStatus;

        }

        private void setApplyContinuous(bool value)
        {
            ContinuousCheck.Checked = value;
            applyContinuous = value;
        }

        /// <summary>
        /// Recomputes the conversion factor, the scale labels, the needle range, the default steps
        /// and the step tooltips. dsp may be null when only user limits changed.
        /// </summary>
        private void applyScaleText(DisplaySettings dsp)
        {
            if ((thresholdHigh == MAX_THRESHOLD) && (dsp != null))
            {
                thresholdHigh = dsp.GetYMaximum();
            }
            if ((thresholdLow == -MAX_THRESHOLD) && (dsp != null))
            {
                thresholdLow = dsp.GetYMinimum();
            }

            // Both limits must be known; otherwise sliderFactor keeps its last value.
            if ((thresholdHigh == MAX_THRESHOLD) || (thresholdLow == -MAX_THRESHOLD)) return;

            // Equal limits would make sliderFactor zero and getSliderValue divide by it, so the
            // range is widened by 100.
            if (thresholdHigh == thresholdLow)
            {
                thresholdHigh = thresholdLow + 100.0; 
            }

            // adjust conversion factors for new limits

            sliderFactor = (thresholdHigh - thresholdLow) / fullSliderRange;
            MinLabel.Text = getLabelString(thresholdLow, 4, true);
            MaxLabel.Text = getLabelString(thresholdHigh, 4, true);
            panel1.setMaxValue = thresholdHigh;
            panel1.setMinValue = thresholdLow;

            double mid = thresholdLow + (thresholdHigh - thresholdLow) / 2.0;
            // Mid labels above 100 are truncated to whole numbers; 0..1000 shows 500, while 0..1
            // keeps 0.5.
            if (mid > 100) mid = (int)mid;

            MidLabel.Text = getLabelString(mid, 4, true);

            // Default steps are 1% and 10% of the range, rounded to whole numbers above 10 and to
            // one decimal above 1: 0..1000 gives 10 and 100, and 0..50 gives 0.5 and 5.
            if (smallIncrement == 0.0)
            {
                mid = (thresholdHigh - thresholdLow) / 100.0;
                smallIncrement = (mid > 10.0) ? Math.Round(mid) : (mid > 1.0) ? Math.Round(mid, 1) : mid;
            }

            if (largeIncrement == 0.0)
            {
                mid = (thresholdHigh - thresholdLow) / 10.0;
                largeIncrement = (mid > 10.0) ? Math.Round(mid) : (mid > 1.0) ? Math.Round(mid, 1) : mid;
            }

            // Steps converted to slider units for keyboard and mouse paging; for 0..1000, 10 and
            // 100 become 10000 and 100000.
            int n_small = (int)Math.Round(smallIncrement / sliderFactor);
            int n_large = (int)Math.Round(largeIncrement / sliderFactor);

            Slider.SmallChange = n_small;
            Slider.LargeChange = n_large;

            string strs = getLabelString(smallIncrement, 3);
            string strl = getLabelString(largeIncrement, 3);

            applyToolTipText(this.IncrP, "adjust set value by +" + strs);
            applyToolTipText(this.IncrPP, "adjust set value by +" + strl);
            applyToolTipText(this.IncrM, "adjust set value by -" + strs);
            applyToolTipText(this.IncrMM, "adjust set value by -" + strl);

        }

        /// <summary>
        /// The sentinel value is ignored, and outside the designer the scale is rebuilt at once; it
        /// has no effect until the low limit is known too.
        /// </summary>
        private void setThresholdHigh(double value)
        {
            if (value != MAX_THRESHOLD)
            {
                thresholdHigh = value;
            }
            if (!IsDesignMode()) applyScaleText(null);
        }

        private void setThresholdLow(double value)
        {
            if (value != -MAX_THRESHOLD)
            {
                thresholdLow = value;
            }
            if (!IsDesignMode()) applyScaleText(null);
        }

        /// <summary>
        /// Values of zero or less are ignored, and integer values are rounded. Slider.SmallChange
        /// and the step tooltips change only at the next applyScaleText call.
        /// </summary>
        private void setSmallIncrement(double value)
        {
            if (value > 0.0)
            {
                if (getValueIsInteger()) value = Math.Round(value);
                smallIncrement = value;
            }
        }

        private void setLargeIncrement(double value)
        {
            if (value > 0.0)
            {
                if (getValueIsInteger()) value = Math.Round(value);
                largeIncrement = value;
            }
        }

        /// <summary>
        /// Converts a value to a slider position, clamped to 0..fullSliderRange; for 0..1000,
        /// 250.0004 becomes 250000 and 2000 becomes 1000000.
        /// </summary>
        private int getSliderValue(double v)
        {
            int x = (int)Math.Round((v - thresholdLow) / sliderFactor);
            if (x < 0) x = 0;
            if (x > fullSliderRange) x = fullSliderRange;
            return x;
        }

        /// <summary>
        /// Inverse of getSliderValue, so values are quantized to multiples of sliderFactor above
        /// thresholdLow.
        /// </summary>
        private double getValueFromSlider()
        {
            return thresholdLow + (Slider.Value * sliderFactor);
        }

        public void SetSliderValue(double v)
        {
            Slider.Value = getSliderValue(v);
        }

        public double GetSliderValue()
        {
            return getValueFromSlider();
        }

        /// <summary>
        /// Builds the value to send and hands it to applySetting: a target control gets the slider
        /// value as a double, and otherwise the text of the set value box is converted to the
        /// link's value type and a link is built for it.
        /// </summary>
        public int applySliderSetting(object sender)
        {
            object ob = null;
            FensavanControl.FensavanLink lnk = null;
            if (hasTargetComponent())
            {
                ob = GetSliderValue();
            }
            else
            {
                Type t = getValueType();
                if (t == null)
                {
                    // Without a known value type, the type is inferred from the text itself.
                    t = getValueType(Label.Text);
                }
                ob = FensavanControl.FensavanLink.GetDataObjectFromString(t, Label.Text);
                lnk = FensavanControl.FensavanLink.GetFensavanLink(LinkProtocol, LinkAddress, LinkProperty, null, ob, 0, this);
            }
            return applySetting(sender, ob, lnk);
        }

        /// <summary>
        /// Keeps the set value box in step with the slider and sends the value in continuous mode;
        /// calls from another thread are posted to the UI thread first.
        /// </summary>
        private void SliderValueChanged(object sender, EventArgs e)
        {
            if (Label.InvokeRequired)
            {
                this.BeginInvoke(new SliderValueChangedDelegate(SliderValueChanged), new object[] { sender, e });
                return;
            }
            
            Label.Text = getLabelString(getValueFromSlider(), 6);

            // initialSetting suppresses sending while defaultUpdate positions the slider from
            // received data.
            if (applyContinuous && !initialSetting)
            {
                applySliderSetting(sender);
            }
        }

        private void ApplyContinousClick(object sender, EventArgs e)
        {
            applyContinuous = ContinuousCheck.Checked;
        }

        private void ApplyClick(object sender, EventArgs e)
        {
            applySliderSetting(sender);
        }

        private void ApplyLockClick(object sender, EventArgs e)
        {
            applyLock(LockCheck);
        }

        private void LabelDoubleCLick(object sender, MouseEventArgs e)
        {
            applySliderSetting(sender);
        }

        /// <summary>
        /// Each arrow handler moves the value by its step from the current slider value, clamps it
        /// to the limits and moves the slider; the other three follow the same pattern.
        /// </summary>
        private void LargeNegativeClick(object sender, EventArgs e)
        {
            double x = getValueFromSlider();
            x -= largeIncrement;
            if (x < thresholdLow) x = thresholdLow;
            Slider.Value = getSliderValue(x);
            if (applyContinuous)
            {
                applySliderSetting(sender);
            }
        }

        private void LargePositiveClick(object sender, EventArgs e)
        {
            double x = getValueFromSlider();
            x += largeIncrement;
            if (x > thresholdHigh) x = thresholdHigh;
            Slider.Value = getSliderValue(x);
            if (applyContinuous)
            {
                applySliderSetting(sender);
            }
        }

        /// <summary>
        /// Moves the slider to the reset value, then sends it unless the readback text already
        /// equals the reference text.
        /// </summary>
        public void Reset(object sender)
        {
            Slider.Value = getSliderValue(GetResetValue());
            // if there's nothing to do return without setting
            if (ReadbackLabel.Text.CompareTo(LastLabel.Text) == 0) return;
            applySliderSetting(sender);
        }

        private void ResetClick(object sender, EventArgs e)
        {
            Reset(sender);
        }

        /// <summary>
        /// Takes the current slider value as the new reset value and shows it in the reference
        /// label and needle; nothing is sent.
        /// </summary>
        public void SaveReference()
        {
            double v = getValueFromSlider();
            SetResetValue(v);
            LastLabel.Text = getLabelString(v, 6);
            panel1.setRefValue = v;

        }

        private void SaveReferenceClick(object sender, EventArgs e)
        {
            SaveReference();
        }

        private void SmallPositiveClick(object sender, EventArgs e)
        {
            double x = getValueFromSlider();
            x += smallIncrement;
            if (x > thresholdHigh) x = thresholdHigh;
            Slider.Value = getSliderValue(x);
            if (applyContinuous)
            {
                applySliderSetting(sender);
            }
        }

        private void SmallNegativeClick(object sender, EventArgs e)
        {
            double x = getValueFromSlider();
            x -= smallIncrement;
            if (x < thresholdLow) x = thresholdLow;
            Slider.Value = getSliderValue(x);
            if (applyContinuous)
            {
                applySliderSetting(sender);
            }
        }

        /// <summary>
        /// The context menu opens only on a right click and only when the header is hidden.
        /// </summary>
        private void handleMouseDown(MouseEventArgs e)
        {

            if (showHeader) return;

            if (e.Button == MouseButtons.Right)
            {
                Point p = PointToClient(Cursor.Position);
                cm.Show(this, p, LeftRightAlignment.Right);
            }

        }

        /// <summary>
        /// Falls back to the set value box's font the first time it is read, and caches it.
        /// </summary>
        private Font getDisplayFont()
        {
            if (sliderFont == null)
            {
                sliderFont = Label.Font;
            }
            return sliderFont;
        }

        /// <summary>
        /// Applies the font to the display controls; the slider, the separator, the three header
        /// buttons and the arrow buttons keep their own fonts. The match is by control Name, so
        /// renaming one changes the result.
        /// </summary>
        private void setDisplayFont(Font font)
        {
            sliderFont = font;
            foreach(Control c in this.Controls)
            {
                if((c is TrackBar) ||
                   c.Name.Equals("label3") ||
                   c.Name.Equals("ApplyButton") ||
                   c.Name.Equals("SaveReferenceButton") ||
                   c.Name.Equals("ResetButton") ||
                   c.Name.StartsWith("Incr")) continue;
                // The two caption labels take only the new size and keep their own face and italic
                // style.
                if (c.Name.Equals("label1") ||
                    c.Name.Equals("label2"))
                {
                    c.Font = new System.Drawing.Font(c.Font.Name, font.Size, c.Font.Style);
                }
                else
                {
                    c.Font = font;
                }
            }
        }
    }

}
