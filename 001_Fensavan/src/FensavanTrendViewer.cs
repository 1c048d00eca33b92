using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Viewer of the status bar: keeps the addresses it starts with and the colours of its
    /// traces, and lists the addresses when opened.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class FensavanTrendViewer : UserControl
    {
        private Color[] colors = new Color[0];
        private string[] startupList = new string[0];
        internal readonly ListBox list = new ListBox();

        public FensavanTrendViewer()
        {
            list.Dock = DockStyle.Fill;
            Controls.Add(list);
        }

        /// <summary>The addresses shown at start, separated by ';' or line breaks.</summary>
        public void SetStartupList(string addresses)
        {
            startupList = (addresses ?? "").Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
            list.Items.Clear();
            list.Items.AddRange(startupList);
        }

        public string[] GetStartupList()
        {
            return startupList;
        }

        /// <summary>The trace colours as names separated by ';' (e.g. "Red;Blue").</summary>
        public string GetParseableColorList()
        {
            return string.Join(";", colors.Select(c => c.IsNamedColor ? c.Name : ColorTranslator.ToHtml(c)));
        }

        public void SetParseableColorList(string value)
        {
            colors = (value ?? "").Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => ColorTranslator.FromHtml(s.Trim())).ToArray();
        }
    }
}
