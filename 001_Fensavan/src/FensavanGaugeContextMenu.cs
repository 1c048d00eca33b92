using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using FensavanTransport;


namespace Fensavan
{
	/// <summary>
	/// Right-click menu for gauger
	///
	/// Note : You can suppress (stop) the popup menu from appearing by:
	///        private void FensavanGauge_VisibleChanged(object sender, System.EventArgs e) { this.ContextMenu = null; }
	///
	/// </summary>
	public class FensavanGaugeContextMenu : ContextMenu
	{
// --> These variables store all the menu items that can be traversed
		private FensavanGauge gauge;

		/// <summary>
		/// One entry per control panel slot; the constructor and the Tag index assume exactly four.
		/// </summary>
		internal MenuItem[] ctrl = new MenuItem[4];

		/// <summary>
		/// Static, so the single-panel rule applies across every gauge menu in the process, not
		/// just this one.
		/// </summary>
		static private bool ctrlProcessActive;



// -->> constructor of class FensavanGaugeContextmenu: It creates all required Menu tabs and subtabs.
		public FensavanGaugeContextMenu(FensavanGauge gauge)
		{
// --> copy all access-able entries to the scope of the form
			this.gauge = gauge;
// --> create the menu items
			string	ctrlpanel_name;
			for(int j=0; j<4; ++j)
			{
			  // Uses the configured caption if one is set, otherwise "Control Panel", "Control
			  // Panel1", and so on.
			  ctrlpanel_name = gauge.ctrlAppText[j].Length >0? gauge.ctrlAppText[j]:
			                 ( "Control Panel" + (j>0? j.ToString():"" ) );
			  ctrl[j]               = new MenuItem(ctrlpanel_name);
			  ctrl[j].Click        += new System.EventHandler(showControlPanel);
			  // The slot index is stored in Tag so the shared Click handler knows which panel to
			  // open.
			  ctrl[j].Tag         = j;
			  this.MenuItems.Add(ctrl[j]);
			}
		}

// ------------------------------------------------------------------------
		private void ctrlProcess_Exited(object sender, System.EventArgs e)
		{   ctrlProcessActive = false;   }

// ------------------------------------------------------------------------
		private void showControlPanel(object sender, System.EventArgs e)
		{
		  Link	lnk = gauge.GetLink();  // return null if no link
		  string name = gauge.LinkDevice; // this will be correct even if the link does not point to Acnet
		  // Tag holds the slot index 0..3 set in the constructor.
		  int i = (int)((MenuItem)sender).Tag;
// --> invoke the new process if it is defined.
		  if( gauge.ctrlApps != null && gauge.ctrlApps.Length > 0 && gauge.ctrlApp[i].Trim().Length > 0)
		  {
// --> do not invoke other control panels if one is already active
            if( !gauge.allowMultipleControlPanels && ctrlProcessActive)
            {
              MessageBox.Show("A control panel is already active!");
              return;
            }
            // The entry "WinForm" skips the process launch and falls through to the embedded form
            // below.
            string app_name = gauge.ctrlApp[i].Trim();
// --> bypass system for a windows form
            if( ! app_name.Equals("WinForm", StringComparison.CurrentCultureIgnoreCase))
            {
              string arg = null;
// -->   Check if parameters are trailing app_name in the file path string. If there, then extract them from app_name
              int indx = app_name.IndexOf(' ');
              // Text after the first space becomes the argument string, e.g. "panel.exe -x" gives
              // file "panel.exe" and argument "-x".
              if ( indx > 0 )
              { arg = app_name.Substring(indx + 1);  app_name = app_name.Substring(0, indx);  }
              // cmd.exe is started without the file check and without the link address as a
              // default argument.
              if( ! app_name.Equals("cmd.exe", StringComparison.CurrentCultureIgnoreCase) ) // cmd.exe is invoked with no path or arguments
              {   // check if application exists
                if( ! File.Exists(app_name) )
                 {
                   MessageBox.Show("The control panel application '" + app_name + "' was not found in the path given.");
                   return;
                 }
                 if( arg == null)
                   arg = lnk != null? lnk.GetAddress():"";
              }
// --> start up the detached process
              Process ctrlProcess = new Process();
              ctrlProcess.StartInfo.FileName = app_name;
              ctrlProcess.StartInfo.Arguments = arg;
              // Required for Exited to fire, which clears the active flag so another panel may
              // open.
              ctrlProcess.EnableRaisingEvents = true;
              ctrlProcess.Exited += new EventHandler(ctrlProcess_Exited);
              if( ctrlProcess.Start())
                ctrlProcessActive = true;
              return;
            }
	    }
// --> use embedded panel
		  if( gauge.ctrlFrm[i] != null )
		  {
// --> create a new form if the old one as disposed.
            if( gauge.ctrlFrm[i].IsDisposed)
            {
              // A closed form is disposed and cannot be shown again, so a fresh instance of the
              // same type is built through its parameterless constructor.
              Type t = gauge.ctrlFrm[i].GetType();
              gauge.ctrlFrm[i] = Activator.CreateInstance(t) as System.Windows.Forms.Form;
            }
// --> display the new form outside the gauge control; a copy of the link description will be sent to the form
		    if( !gauge.ctrlFrm[i].IsDisposed)
			{
			  gauge.ctrlFrm[i].StartPosition = FormStartPosition.CenterParent;
              // The form gets the link address through Tag, or an empty string when there is no
              // link.
              gauge.ctrlFrm[i].Tag = (lnk != null ? lnk.GetAddress() : "");
              gauge.ctrlFrm[i].Text = GetType().ToString() + " Control : " + name;
              gauge.ctrlFrm[i].Show();
              return;
			}
		  }
          // Reached when no external application was started and no usable embedded form exists.
          MessageBox.Show("No control panel available!");
		}
	}
}
