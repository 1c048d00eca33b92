/*
 * Test helpers run window code on a dedicated STA thread, rethrowing any failure on the calling
 * thread, and poll the message loop until a condition holds or time runs out.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using ControlPanel;

namespace Tests
{
    /// <summary>Runs window code on its own STA thread and pumps its messages.</summary>
    static class Ui
    {
        /// <summary>
        /// Blocks the caller until body ends; an exception from body is wrapped with what as its
        /// message and rethrown here.
        /// </summary>
        public static void OnSta(Action body, string what)
        {
            Exception err = null;
            var t = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { err = e; }
            });
            // Windows Forms needs a single-threaded apartment, and this must be set before Start.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            if (err != null) throw new Exception(what, err);
        }

        /// <summary>Runs body with the ControlPanel example's form shown.</summary>
        public static void OnPanel(Action<ControlPanelForm> body)
        {
            OnSta(() => { using (var f = new ControlPanelForm()) { f.Show(); body(f); } }, "on the panel");
        }

        public static bool Pump(Func<bool> done, int ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                // Messages are processed before each check of done, so effects of queued events
                // are seen; after ms elapses it returns false.
                Application.DoEvents();
                if (done()) return true;
                Thread.Sleep(20);
            }
            return false;
        }
    }
}
