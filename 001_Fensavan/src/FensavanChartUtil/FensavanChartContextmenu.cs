/*
 * Builds the right-click menu for a FensavanChart, with items that change the chart's autoscale
 * mode, switch absolute Y values, run one update, set or clear a reference trace, open a
 * properties dialog and pass custom option clicks on to the chart. The scale items act like a
 * group of check marks: each scale handler unchecks the others before it writes
 * chart.AutoScaleUpdate. Custom options come from the chart's semicolon-separated
 * cmMoreOptionsList. They are created in the constructor but appear in the menu only after
 * MoreOptions is set true, which rebuilds them from the current list.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Fensavan.FensavanChartUtil
{
    [System.ComponentModel.ToolboxItem(false)]
    public class FensavanChartContextMenu : ContextMenu
    {
        //Chart connected to this context menu
        private FensavanChart chart;

        //Menu items
        internal MenuItem AutoOnce, AutoAlways,  PeakHold, DefaultScale, AbsoluteValue;
        /// <summary>
        /// Reads or sets only the check mark; setting it does not change the chart's
        /// AutoScaleUpdate mode.
        /// </summary>
        public bool ScaleAlways { get { return AutoAlways.Checked; } set { AutoAlways.Checked = value; } }
        internal MenuItem SingleUpdate;
        internal MenuItem ShowReference;     //Show current data as reference

        private MenuItem ChartProp;
        private MenuItem[] MoreOp;

        private ChartProperties cp;

        //Class constructor
        public FensavanChartContextMenu(FensavanChart chart)
        { this.chart = chart;
            AutoOnce = new MenuItem("AutoScale once"); AutoOnce.Click += new EventHandler(applyAutoScaleOnce);
            AutoAlways = new MenuItem("AutoScale always"); AutoAlways.Checked = false; AutoAlways.Click += new EventHandler(applyAutoScaleAlways);

            PeakHold = new MenuItem("Peak Hold"); PeakHold.Checked = false; PeakHold.Click += new EventHandler(applyPeakHold);

            DefaultScale = new MenuItem("Apply default scale"); DefaultScale.Checked = false; DefaultScale.Click += new EventHandler(applyDefaultScale);
            AbsoluteValue = new MenuItem("Plot Absolute Y-axis values"); AbsoluteValue.Checked = false; AbsoluteValue.Click += new EventHandler(applyAbsoluteValues);
            SingleUpdate = new MenuItem("Apply single update"); SingleUpdate.Checked = false; SingleUpdate.Click += new EventHandler(applySingleUpdate);
            ShowReference = new MenuItem("Set current data as reference"); ShowReference.Checked = false; ShowReference.Click += new EventHandler(applyShowReference);

            // The field initializer sets showChartProperties to true before the constructor body
            // runs, so this branch is taken at construction.
            if (showChartProperties)
            {
                ChartProp = new MenuItem("Chart properties"); ChartProp.Click += new EventHandler(applyChartProp);
            }

            // A null or empty list falls back to a single item titled "More options".
            string moreOptions=chart.cmMoreOptionsList;

            if ((moreOptions == null) || (moreOptions.Length == 0))
            {
                moreOptions = "More options";
            }

            // Empty entries are dropped, so "Export;;Print" gives two items, "Export" with Tag 0
            // and "Print" with Tag 1.
            string[] ss = moreOptions.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
            MoreOp = new MenuItem[ss.Length];
            for (int k = 0; k < MoreOp.Length; k++)
            {
                MoreOp[k] = new MenuItem(ss[k]);
                // The index in Tag lets the chart's click handler tell the custom items apart
                // through sender.
                MoreOp[k].Tag = k;
                MoreOp[k].Click += new EventHandler(ApplyMoreOpt);
            }

            // The custom items are not added here; they only reach the menu through the
            // MoreOptions setter.
            MenuItems.Add(AutoOnce);
            MenuItems.Add(AutoAlways);
            MenuItems.Add(PeakHold);
            MenuItems.Add(DefaultScale);
            MenuItems.Add(AbsoluteValue);
            MenuItems.Add(SingleUpdate);
            MenuItems.Add(ShowReference);
            // Adding the text "-" creates a separator line.
            MenuItems.Add("-");
            MenuItems.Add(ChartProp);
        }

        private void applyAutoScaleOnce(Object sender, EventArgs e)
        {
            // A one-time rescale has no lasting state, so every scale check mark is cleared.
            DefaultScale.Checked = false; PeakHold.Checked = false; AutoAlways.Checked = false;
            chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.once;
        }

        private void applyAutoScaleAlways(Object sender, EventArgs e)
        {
            DefaultScale.Checked = false; PeakHold.Checked = false;
            // Clicking again turns continuous autoscaling off; clicking while it is off turns it
            // on.
            if (AutoAlways.Checked)
            {
                AutoAlways.Checked = false;
                chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.off;
            }
            else
            {
                AutoAlways.Checked = true;
                chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.always;
            }
        }

        private void applyPeakHold(Object sender, EventArgs e)
        {
            DefaultScale.Checked = false; AutoAlways.Checked = false;
            // Toggles in the same way as AutoAlways but selects peak_hold mode.
            if (PeakHold.Checked)
            { PeakHold.Checked = false;
                chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.off;
            }
            else
            { PeakHold.Checked = true;
                chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.peak_hold;
            }
        }

        private void applyDefaultScale(Object sender, EventArgs e)
        {
            // Turns autoscaling off before SetDefaultScale so that no automatic rescale replaces
            // the default scale.
            AutoAlways.Checked = false; chart.AutoScaleUpdate = FensavanChart.AutoScaleMode.off;
            chart.SetDefaultScale();
        }

        private void applyAbsoluteValues(Object sender, EventArgs e)
        {
            AbsoluteValue.Checked = !AbsoluteValue.Checked;
            chart.YAbsoluteValue = AbsoluteValue.Checked;
        }

        private void applySingleUpdate(Object sender, EventArgs e)
        {
            // Kept unchecked because this item runs a one-off command and has no on or off state.
            SingleUpdate.Checked = false;
            chart.SingleUpdate();
        }

        private void applyShowReference(Object sender, EventArgs e)
        {
            // The check mark tracks whether a reference is shown, so each click alternates between
            // capturing the current data and clearing it.
            if (ShowReference.Checked)
            { ShowReference.Checked = false;
                chart.ClearCurrentReference();
            }else
            { ShowReference.Checked = true;
                chart.ShowCurrentDataAsReference();
            }
        }

        private void applyChartProp(Object sender, EventArgs e)
        {
            // The field is internal and may be set false after construction; a click then shows a
            // message instead of the dialog.
            if (!showChartProperties)
            {
                MessageBox.Show("The application has fixed all chart settings for this chart ...\n          Chart properties cannot be altered!", chart.Name + " Chart Properties");
                return;
            }

            try
            {
                // A new modal dialog is created on each click, and exceptions are recorded through
                // FensavanUtils.AddExceptionToList instead of being thrown to the menu.
                cp = new ChartProperties(chart);
                cp.ShowDialog();
            }
            catch (Exception x)
            {
                FensavanUtils.AddExceptionToList(x);
            }
        }

        public class MoreOptsEventArgs : EventArgs
        {
            public int item { get; set; }
        }

        private void ApplyMoreOpt(Object sender, EventArgs e)
        {
            // Passes the original sender on so the chart can read the clicked item's Tag.
            chart.OnMoreOptionsClick(sender,e);
        }

        bool showMoreOption = false;
        /// <summary>
        /// The getter returns the last value set; the setter rebuilds the custom items.
        /// </summary>
        public bool MoreOptions { get { return showMoreOption; } set { ShowMoreOp(value); } }
        internal bool showChartProperties = true;

        private void ShowMoreOp(bool value)
        {
            showMoreOption = value;
            try
            {
                // The previous custom items are removed first, so setting true twice does not add
                // duplicate entries, and setting false leaves them out of the menu.
                foreach (MenuItem item in MoreOp)
                {
                    MenuItems.Remove(item);
                }
            }
            catch (Exception) { }
            
            if (showMoreOption)
            {
                // The list is read again here, so changes to cmMoreOptionsList after construction
                // appear in the rebuilt items.
                string moreOptions = chart.cmMoreOptionsList;

                if ((moreOptions == null) || (moreOptions.Length == 0))
                {
                    moreOptions = "More options";
                }

                string[] ss = moreOptions.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                MoreOp = new MenuItem[ss.Length];
                for (int k = 0; k < MoreOp.Length; k++)
                {
                    MoreOp[k] = new MenuItem(ss[k]);
                    MoreOp[k].Tag = k;
                    MoreOp[k].Click += new EventHandler(ApplyMoreOpt);
                }

                foreach (MenuItem item in MoreOp)
                {
                    MenuItems.Add(item);
                }
            }
        }
    }
}
