/*
 * Keeps a rolling window of float samples and plots it as one trace on the owner's shared chart,
 * toggled by a checkbox. A link callback stores each scaled readback in value, optionally one step
 * late. RotateValues shifts new samples into the window and DisplayValues draws or clears the
 * trace. The chart trace id did is created on the first checked draw and reused afterwards.
 */
using System;
using System.Windows.Forms;
using Fensavan;
using lanronia;

namespace D2StromCtrl {
    public class CurrentDisplay {

        public const int ARRAY_SIZE = 1116;

        private D2StromControl ctrl;
        private FensavanChart chrt;

        internal CheckBox cb;
        private TLink lnk;
        private int did, lid;

        internal float[] values; // values to display
        private float[] rbv;     // temp storage of readback value
        internal float value;    // last readback value from link

        private float lastValue = 0.0f;
        private float scale = 1.0f;

        private string addr, prp;

        private bool isDelayed, filled, isChecked, isShown;

        /// <summary>
        /// In delayed mode value gets the previous reading and the current one is held in
        /// lastValue; with scale 1 and readings 2 then 3, value becomes 0 then 2.
        /// </summary>
        public void lcb(TLink lnk) {
            if (isDelayed) {
                value = lastValue;
                lastValue = rbv[0] * scale;
            } else {
                value = rbv[0] * scale;
            }
        }

        public CurrentDisplay(string linkAddress, string linkProperty,
                              D2StromControl instance, CheckBox chbox) {

            if (chbox == null || linkAddress == null || linkProperty == null) {
                throw new Exception("invalid argument");
            }
            ctrl = instance;
            cb = chbox;
            addr = linkAddress;
            prp = linkProperty;

            values = new float[ARRAY_SIZE];
            rbv    = new float[1];

            // Traces are filled below by default unless SetFilled(false) is called before the
            // first draw.
            filled = true;

            // A value of -1 means there is no chart trace and no attached link yet.
            did = lid = -1;
            chrt     = ctrl.D2CurChart;

            ctrl.toolTip1.SetToolTip(cb, linkAddress + "/" + linkProperty);
        }

        public void SetReadbackDelay(bool value) {
            isDelayed = value;
        }

        public void SetScaleFactor(float value) {
            scale = value;
        }

        public void SetFilled(bool value) {
            filled = value;
        }

        /// <summary>
        /// Checking also shows the item, but unchecking leaves it shown.
        /// </summary>
        public void SetChecked(bool value) {
            isChecked = value;
            if (value) SetShown(true);
        }

        public bool IsChecked() {
            return isChecked;
        }

        public void SetShown(bool value) {
            isShown = value;
            // isShown is always updated, while the checkbox visibility only follows it when
            // ctrl.CCBvisible is set.
            if (ctrl.CCBvisible) cb.Visible = value;
        }

        public bool IsShown() {
            return isShown;
        }

        public void RotateValues(float[] newValues) {
            if (newValues == null || newValues.Length == 0)
                return;

            // With 3 new values, elements 3..1115 move to 0..1112 and the new values fill
            // 1113..1115.
            System.Array.Copy((float[])values.Clone(), newValues.Length,
                              values, 0, ARRAY_SIZE - newValues.Length);
            System.Array.Copy(newValues, 0, values, ARRAY_SIZE - newValues.Length,
                              newValues.Length);
        }

        public void DisplayValues() {
            if (!cb.Checked) {
                // did is kept after clearing, so checking again refreshes the same trace instead
                // of drawing a new one.
                if (did >= 0) 
                    chrt.ClearScreen(did);
                return;
            }

            // Plot style and colour are set only when the trace is first created, so later
            // SetFilled calls do not change an existing trace.
            if (did < 0) {
                chrt.PlotMode = FensavanChart.FensavanPlotMode.polyline;
                chrt.PlottedLinesFilled = 
                    filled ? FensavanChart.FensavanBarLineFilledStyle.fill_below 
                           : FensavanChart.FensavanBarLineFilledStyle.no_fill;
                chrt.DrawWidth = 1;
                chrt.ForeColor = cb.ForeColor;
                did = chrt.Draw(values);
            } else {
                chrt.RefreshScreen(values, did);
            }
        }

        public void StartLink(int interval) {
            // While a link exists, repeated calls do nothing and their interval is ignored.
            if (lnk == null) {
                lnk = new TLink(addr, prp, new TDataType(rbv), null, 1);
                lid = lnk.Attach(3, new TLink.TLinkCallback(lcb), interval);
                lnk.SetQueueDepth(0);
            }
        }

        public void StopLink() {
            if (lnk == null)
                return;
            lnk.Close();
            // Resetting lnk to null lets StartLink open a fresh link later.
            lid = -1;
            lnk = null;
        }
    }
}
