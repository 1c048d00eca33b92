/*
 * A button that, when clicked, finds each name in TargetList among the controls under its form (or
 * its parent when it is not on a form) and asks every FensavanSlider or FensavanWheelSwitch found
 * to apply its setting, passing itself as the source. getParent supplies that search root.
 * getListLabels and getListFilter expose the two list captions and the FENSAVAN_ONLY filter.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>Which controls the ComponentSelector offers.</summary>
    public enum TargetComponentFiler { ALL, FENSAVAN_ONLY }

    /// <summary>
    /// A button that applies the set values of its target controls (sliders and wheel switches
    /// named in TargetList) with one click.
    /// </summary>
    [ToolboxItem(true)]
    public class ApplierControl : Button
    {
        private string targetList = "";

        public ApplierControl()
        {
            Text = "Apply";
        }

        [Category("Fensavan.Behavior")]
        [Description("the controls whose settings are applied, separated by ';'")]
        [Editor(typeof(SelectorEditor), typeof(UITypeEditor))]
        public string TargetList
        {
            get { return targetList; }
            set { setTargetList(value); }
        }

        public string[] getListLabels()
        {
            return new string[] { "components", "targets" };
        }

        public Control getParent()
        {
            // FindForm gives null when the button is not on a form; the direct parent is used
            // then, which can still be null.
            return (Control)FindForm() ?? Parent;
        }

        public TargetComponentFiler getListFilter()
        {
            return TargetComponentFiler.FENSAVAN_ONLY;
        }

        public void setTargetList(string value)
        {
            // A null value is stored as "" so that the Split in OnClick always has a string.
            targetList = value ?? "";
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Control root = getParent();
            if (root == null) return;
            var controls = ComponentSelector.GetControls(root);
            // Entries split on ';', CR or LF with empty ones dropped: "a;;b\r\nc" gives a, b, c.
            // Names are not trimmed, so " b" does not match a control named "b".
            foreach (string name in targetList.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Control c;
                // A name with no matching control is skipped without error.
                if (!controls.TryGetValue(name, out c)) continue;
                if (c is FensavanSlider) ((FensavanSlider)c).applySliderSetting(this);
                else if (c is FensavanWheelSwitch) ((FensavanWheelSwitch)c).applyWheelSettings(this);
            }
        }
    }
}
