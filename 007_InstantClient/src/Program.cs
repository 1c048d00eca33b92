/*
 * Starts the Windows Forms client, handing the command-line arguments to its main form.
 */
using System;
using System.Windows.Forms;

namespace Instant_Client
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Enabled before any form exists, so every control is drawn with visual styles.
            Application.EnableVisualStyles();
            Application.Run(new Form_InstantClient(args));
        }
    }
}
