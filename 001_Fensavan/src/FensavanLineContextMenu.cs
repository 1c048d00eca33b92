using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;

namespace Fensavan
{
    /// <summary>
    /// Base class for context menu functionality for Fensavan system with built in line and info menu items as well as the
    /// choice of 4 optional control panel menu items.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanLineContextMenu : ContextMenu {

        #region locals
        private FensavanLabel label;                // associated label
        private MenuItem info;                  // menu item info
        internal MenuItem[] ctrl = new MenuItem[4]; // menu items for up to 4 context menu commands
        /// <summary>
        /// Static, so the flag is shared by every menu instance in the process; one running
        /// external control panel blocks launches from all labels unless multiple panels are
        /// allowed.
        /// </summary>
        private static bool ctrlProcessActive = false; // flag used to determine if control process is active
        #endregion

        #region constructor
        public FensavanLineContextMenu(FensavanLabel label)
        {
            this.label = label;
            
            // load the control panel menu items as necessary
            string s;
            for (int i = 0; i < 4; i++)
            {
                // An empty caption falls back to "Control Panel" for slot 0 and "Control
                // Panel1".."Control Panel3" for the others, so every slot always gets a menu item.
                s = (label.ctrlAppText[i].Length > 0) ? label.ctrlAppText[i] : "Control Panel" + ((i > 0) ? i.ToString() : "");
                ctrl[i] = new MenuItem(s);
                ctrl[i].Click += new EventHandler(this.showControlPanel);
                // The slot index is stored in Tag so the shared click handler can find which panel
                // to open.
                ctrl[i].Tag = i;
                MenuItems.Add(ctrl[i]);
            }

            info = new MenuItem("Information");
            info.Click += new EventHandler(this.showInfoPanel);
            MenuItems.Add(info);
        }
        #endregion

        #region event handlers
        /// <summary>
        /// tidy up after the control process exits
        /// </summary>
        private void ctrlProcess_Exited(object sender, EventArgs e)
        {
            ctrlProcessActive = false;
        }

        /// <summary>
        /// show the control panel as defined by the menu item clicked
        /// </summary>
        private void showControlPanel(object sender, EventArgs e)
        {
            Link link = label.GetLink();
            string s = label.LinkDevice;
            // Tag was set to the boxed slot index in the constructor, so the cast is 0 to 3.
            int i = (int)((MenuItem)sender).Tag;
            bool result;

            // if an exe is constructed to be used for the control panel
            if ((label.ctrlApps != null) && (label.ctrlApps.Length > 0) && (label.ctrlApp[i].Trim().Length > 0))
            {
                // Checked only on the external program path; built-in forms are not limited by
                // this flag.
                if (!label.allowMultipleControlPanels && ctrlProcessActive)
                {
                    MessageBox.Show("A control panel is already active!");
                    return;
                }
                string ctrlApp = label.ctrlApp[i].Trim();
                // A "WinForm" entry skips the process launch and drops through to the built-in
                // form below.
                if (!ctrlApp.Equals("WinForm", StringComparison.CurrentCultureIgnoreCase)) // the WinForm version falls throught to the 
                // standard version
                {
                    string param = null;
                    // Text after the first space becomes the argument string, e.g. "panel.exe -x
                    // 5" runs "panel.exe" with "-x 5". A leading space gives pos 0 and the whole
                    // entry stays as the file name.
                    int pos = ctrlApp.IndexOf(' ');
                    if (pos > 0)
                    {
                        param = ctrlApp.Substring(pos + 1);
                        ctrlApp = ctrlApp.Substring(0, pos);
                    }
                    // cmd.exe skips the file check because it is resolved from the system path
                    // rather than given as a path.
                    if (!ctrlApp.Equals("cmd.exe", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!File.Exists(ctrlApp))
                        {
                            MessageBox.Show("The control panel application '" + ctrlApp + "' was not found in the path given.");
                            return;
                        }
                        // Without explicit arguments, the link address is passed, or an empty
                        // string when there is no link.
                        if (param == null)
                        {
                            param = (link != null) ? link.GetAddress() : "";
                        }
                    }
                    Process ctrlProcess = new Process();
                    ctrlProcess.StartInfo.FileName = ctrlApp;
                    ctrlProcess.StartInfo.Arguments = param; 
                    // Exited is raised only when EnableRaisingEvents is true, and that event is
                    // what clears the active flag.
                    ctrlProcess.EnableRaisingEvents = true;
                    ctrlProcess.Exited += new EventHandler(ctrlProcess_Exited);
                    result = ctrlProcess.Start();
                    if (result)
                    {
                        ctrlProcessActive = true;
                    }
                    // Returns whether or not the start succeeded, so a configured external program
                    // never falls back to the built-in form.
                    return;
                }
            }

            // else a control form is available to be shown
            if (label.ctrlFrm[i] != null)
            {
                // A closed form is disposed and cannot be shown again, so a fresh instance of the
                // same type is made; this needs a public parameterless constructor.
                if (label.ctrlFrm[i].IsDisposed)
                {
                    Type aType = label.ctrlFrm[i].GetType();
                    label.ctrlFrm[i] = Activator.CreateInstance(aType) as Form;
                }
                // Guards against CreateInstance returning an object that is not a Form, which
                // leaves null and ends in the message below.
                if (!label.ctrlFrm[i].IsDisposed)
                {
                    label.ctrlFrm[i].StartPosition = FormStartPosition.CenterParent;
                    // The form receives the link address through Tag, the same value the external
                    // program gets as its default argument.
                    label.ctrlFrm[i].Tag = (link != null) ? link.GetAddress() : "";
                    label.ctrlFrm[i].Text = this.GetType().ToString() + " Control : " + s;
                    label.ctrlFrm[i].Show();
                    return;
                }
            }
            MessageBox.Show("No control panel available!");
        }

        /// <summary>
        /// show default info panel on click event
        /// </summary>
        private void showInfoPanel(object sender, EventArgs e)
        {
            MessageBox.Show(label.GetDefaultInfoString());
        }

        #endregion
    }
}
