/*
 * Gives a wheel switch a context menu with three entries: Apply, Set Reference and Restore
 * Reference. Each entry forwards its click to a matching method on the wheel passed to the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fensavan
{
    [ToolboxItem(false)]
    public class FensavanWheelSwitchContextMenu: ContextMenu
    {
        FensavanWheelSwitch wheel;
        MenuItem apply;
        MenuItem reset;
        MenuItem save;
        /// <summary>
        /// Items are added in this order, which is the order they appear in the menu. The wheel is
        /// used on every click, so it must not be null.
        /// </summary>
        public FensavanWheelSwitchContextMenu(FensavanWheelSwitch wheel)
        {
            this.wheel = wheel;
            this.apply = new MenuItem("Apply");
            this.apply.Click += applyChanges;
            this.save = new MenuItem("Set Reference");
            this.save.Click += applySave;
            this.reset = new MenuItem("Restore Reference");
            this.reset.Click += applyReset;
            this.MenuItems.Add(apply);
            this.MenuItems.Add(save);
            this.MenuItems.Add(reset);
        }
        /// <summary>
        /// Only the sender, the clicked MenuItem, is passed on here; the other two handlers also
        /// pass the event args.
        /// </summary>
        private void applyChanges(Object sender, EventArgs e){
            wheel.applyWheelSettings(sender);
        }
        private void applySave(Object sender, EventArgs e) {
            wheel.applySaveRefClick(sender, e);
        }
        private void applyReset(Object sender, EventArgs e) {
            wheel.applyResetClick(sender, e);
        }
    }
}
