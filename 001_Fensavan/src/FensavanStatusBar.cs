using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Status bar of a Fensavan screen with buttons that open its commands, alarms and trend
    /// viewers. Each viewer keeps the address it is started with (SetStartupList); the alarms viewer
    /// shows the monitoring state set with FensavanUtils.SetAlarmsState. The transport has no source
    /// of command or alarm records, so those viewers list their addresses only; a double-click on
    /// an entry of the trends viewer opens its trend (FensavanTrendForm).
    /// </summary>
    [ToolboxItem(true)]
    public class FensavanStatusBar : StatusStrip
    {
        public FensavanTrendViewer trendview = new FensavanTrendViewer();
        private readonly FensavanTrendViewer commandsView = new FensavanTrendViewer();
        private readonly FensavanTrendViewer alarmsView = new FensavanTrendViewer();

        public FensavanStatusBar()
        {
            Dock = DockStyle.Bottom;
            Items.Add(viewerButton("Commands", commandsView));
            Items.Add(viewerButton("Alarms", alarmsView));
            Items.Add(viewerButton("Trends", trendview));
            trendview.list.DoubleClick += (s, e) => openTrend(trendview.list.SelectedItem as string);
        }

        /// <summary>Opens the trend of an entry "/context/server/device/property" over a link of
        /// its own, attached while the trend form is open.</summary>
        private void openTrend(string entry)
        {
            if (entry == null) return;
            int p = entry.LastIndexOf('/');
            string address = entry.Substring(0, p), property = entry.Substring(p + 1);
            FensavanControl.FensavanLink lnk = new FensavanControl.FensavanLink();
            lnk.SetConnectionAddress(address, property);
            lnk.Attach(FensavanControl.FensavanLink.GetOutputDataObject(lnk, address, property));
            Form f = new FensavanTrendViewUtil.FensavanTrendForm(lnk);
            f.FormClosed += (s, e) => lnk.Detach();
            f.Show(FindForm());
        }

        private ToolStripButton viewerButton(string text, FensavanTrendViewer viewer)
        {
            ToolStripButton b = new ToolStripButton(text);
            b.Click += (s, e) => showViewer(text, viewer);
            return b;
        }

        private void showViewer(string title, FensavanTrendViewer viewer)
        {
            if (viewer.Parent is Form) { ((Form)viewer.Parent).Activate(); return; }
            if (viewer == alarmsView)
            {
                // The alarms viewer shows the monitoring state set for each of its addresses.
                viewer.list.Items.Clear();
                foreach (string a in viewer.GetStartupList())
                    viewer.list.Items.Add(a + " : " + FensavanUtils.GetAlarmsState(a));
            }
            Form f = new Form { Text = title, ClientSize = new Size(300, 200) };
            viewer.Dock = DockStyle.Fill;
            f.Controls.Add(viewer);
            f.FormClosing += (s, e) => f.Controls.Remove(viewer);
            f.Show(FindForm());
        }

        public FensavanTrendViewer GetCommandsViewer() { return commandsView; }
        public FensavanTrendViewer GetAlarmsViewer() { return alarmsView; }
        public FensavanTrendViewer GetTrendViewer() { return trendview; }
    }
}
