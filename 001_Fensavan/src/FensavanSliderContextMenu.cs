/*
 * Builds a right-click menu tied to one FensavanSlider and turns each menu click into a call on
 * that slider. The menu keeps no state of its own besides the slider and its three items. Apply
 * calls applySliderSetting, Set Reference calls SaveReference, and Restore Reference calls Reset.
 * Apply and Restore Reference pass the clicked MenuItem through as sender.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Hidden from the designer toolbox because it is only meaningful when built around an existing
    /// FensavanSlider.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanSliderContextMenu : ContextMenu
    {
        private FensavanSlider slider;
        private MenuItem apply;
        private MenuItem reset;
        private MenuItem save;

        public FensavanSliderContextMenu(FensavanSlider slider)
        {
            // Every handler uses this slider, and nothing here checks it for null.
            this.slider = slider;
            apply = new MenuItem("Apply");
            apply.Click += applyChanges;
            save = new MenuItem("Set Reference");
            save.Click += applySave;
            reset = new MenuItem("Restore Reference");
            reset.Click += applyReset;
            // The items appear in the order they are added.
            this.MenuItems.Add(apply);
            this.MenuItems.Add(save);
            this.MenuItems.Add(reset);
        }

        private void applyChanges(object sender, EventArgs e)
        {
            // The sender here is the MenuItem that raised Click, not the slider.
            slider.applySliderSetting(sender);
        }

        private void applySave(object sender, EventArgs e)
        {
            slider.SaveReference();
        }

        private void applyReset(object sender, EventArgs e)
        {
            slider.Reset(sender);
        }
    }
}
