using System;
using System.Windows.Forms;

namespace Fensavan
{
    public class FensavanInputBoxMenu : ContextMenu
    {
        private FensavanInputBox box;

        MenuItem back;
        MenuItem reset;

        public FensavanInputBoxMenu(FensavanInputBox box)
        {
            this.box = box;

            back = new MenuItem("Back");
            back.Click += showPrevious;

            reset = new MenuItem("Reset Input");
            reset.Click += resetSelections;

            this.MenuItems.Add(back);
            this.MenuItems.Add(reset);
        }

       private void showPrevious(Object sender, EventArgs e)
        {
            string str = box.getPrevValue();
            // Nothing is shown when no previous value exists.
            if ( str ==  null || 0 == str.Length )
                return;
            box.Text = str;
        }

       private void resetSelections(Object sender, EventArgs e)
       {
           // Only raises the flag. The input box acts on it.
           box.resetInputText = true;
       }
    }
}
