/*
 * Drives the AttachFec window in process against a local FecServer, reached by named pipe or by
 * TCP, and once runs AttachFec as a separate mono process driven by X11 key events. Each test gets
 * a new FecServer from the field initializer, listening on the test pipe name and the configured
 * port, and Dispose stops it after the test. Forms open through Attach, which swaps the runtime's
 * command line so Form1 reads the FEC name. The tests then poll the form's output box or status
 * label with WaitFor.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AttachFec;
using Fec;
using Xunit;

namespace Tests
{
    /// <summary>AttachFec (004) as its start runs it: Form1 shown with the FEC name on the command
    /// line, against the FEC stand-in (stubs/fec) through the kernel32 pipe shim or over TCP.</summary>
    public class AttachFecTests : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        /// <summary>
        /// The process id keeps this pipe name apart from that of any other test process running at
        /// the same time.
        /// </summary>
        static readonly string Pipe = "AFTEST." + Process.GetCurrentProcess().Id;
        const string Server = "/TEST/SineServer";
        /// <summary>
        /// The setting under the server name holds host and port joined by a colon: Address[0] is
        /// the host the tests connect to, and Address[1] is the port the FecServer listens on.
        /// </summary>
        static readonly string[] Address = ConfigurationManager.OpenExeConfiguration(typeof(Form1).Assembly.Location)
            .AppSettings.Settings[Server].Value.Split(':');
        readonly FecServer fec = new FecServer(Pipe, int.Parse(Address[1]));

        public void Dispose() { fec.Dispose(); }

        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>Shows Form1 as `AttachFec.exe NAME` does: Interaction.Command() reads this
        /// process's arguments, which are that command line while the form loads.</summary>
        static Form1 Attach(string name)
        {
            var args = Environment.GetCommandLineArgs();
            // The form reads its arguments while it is shown, so the command line of program path
            // plus name must be in place before Show. It is put back in finally even when Show
            // throws.
            mono_runtime_set_main_args(2, new[] { args[0], name });
            var form = new Form1();
            try { form.Show(); }
            finally { mono_runtime_set_main_args(args.Length, args); }
            return form;
        }

        static T Get<T>(Form form, string name) where T : Control { return (T) form.Controls.Find(name, true)[0]; }

        static string Output(Form form) { return Get<RichTextBox>(form, "outputText").Text.Replace("\r", ""); }

        static string Status(Form form) { return Get<Label>(form, "statusLabel").Text; }

        /// <summary>
        /// Checks done every 20 ms until it holds or ms milliseconds pass, pumping window messages
        /// in between so the form can handle replies. It returns one last check, so a condition
        /// that comes true at the deadline still passes.
        /// </summary>
        static bool WaitFor(Func<bool> done, int ms = 5000)
        {
            for (var end = DateTime.Now.AddMilliseconds(ms); !done() && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
            return done();
        }

        static void Click(Form form, string name) { ((dynamic) form.Controls.Find(name, true)[0]).PerformClick(); }

        static void PressEnter(Form form, string text)
        {
            var box = Get<TextBox>(form, "cmdText");
            box.Text = text;
            // OnKeyDown is protected, so it is called through reflection to raise the Return key
            // as if it were typed into the command box.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        }

        [Fact]
        public void PipeAttachShowsRepliesAndDebugOutput()
        {
            var form = Attach(Pipe);
            try
            {
                Assert.Equal(Pipe + " Activity", form.Text);
                Assert.True(WaitFor(() => Output(form).Contains("debug level = 0")), Output(form));
                // The form has already sent set debug=0 and echoed it after a prompt, so the
                // output starts with that command and the next prompt.
                Assert.StartsWith("\n>set debug=0\n>", Output(form));
                Click(form, "dbg1Button");
                Assert.True(WaitFor(() => Output(form).Contains("debug level = 1")), Output(form));
                // A TCP connection to the configured address shows up in the pipe-attached form's
                // output as a tcp entry naming the host.
                using (new TcpClient(Address[0], int.Parse(Address[1])))
                    Assert.True(WaitFor(() => Output(form).Contains(" tcp " + Address[0])), Output(form));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void StreamAttachAnswersAndClosesOnExit()
        {
            var form = Attach(Server);
            // The second form watches the same FEC over the pipe, so it can report when the first
            // form's TCP connection ends.
            var watch = Attach(Pipe);
            try
            {
                Assert.True(WaitFor(() => Output(form).Contains("debug level = 0")), Output(form));
                Click(form, "cmdClients");
                Assert.True(WaitFor(() => Output(form).Contains("tcp " + Address[0])), Output(form));
                Click(watch, "dbg1Button");
                Assert.True(WaitFor(() => Output(watch).Contains("debug level = 1")), Output(watch));
                // Closing the TCP-attached form must end its connection, which the watching form
                // then shows as detached.
                form.Close();
                Assert.True(WaitFor(() => Output(watch).Contains(" detached")), Output(watch));
            }
            finally { watch.Close(); }
        }

        [DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11.so.6")]
        static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        [DllImport("libX11.so.6")]
        static extern int XCloseDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        static extern int XFlush(IntPtr display);

        [DllImport("libXtst.so.6")]
        static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, UIntPtr delay);

        [Fact]
        public void NoNameEmptyAnswerShowsUsageAndEnds()
        {
            // Started with no arguments, so AttachFec asks for a name instead of attaching.
            var run = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "AttachFec.exe") + "\"") { UseShellExecute = false });
            // A null name opens the display named by the DISPLAY environment variable. The fake
            // key events go to the window that has focus there.
            IntPtr display = XOpenDisplay(null);
            try
            {
                // Enter answers the input box with nothing, then closes the usage box.
                for (int i = 0; i < 30 && !run.WaitForExit(1000); i++)
                    foreach (bool press in new[] { true, false })
                    {
                        // Each round presses and releases the key once, then waits up to a second
                        // for the process to end, which gives it about 30 seconds in all.
                        XTestFakeKeyEvent(display, XKeysymToKeycode(display, (IntPtr) 0xff0d), press, UIntPtr.Zero);
                        XFlush(display);
                    }
                Assert.True(run.HasExited);
                // Exit code 0 shows that the empty answer ended the program by itself rather than
                // through the kill in finally.
                Assert.Equal(0, run.ExitCode);
            }
            finally
            {
                XCloseDisplay(display);
                if (!run.HasExited)
                    run.Kill();
            }
        }

        [Fact]
        public void TypedCommandsAndHistory()
        {
            var form = Attach(Pipe);
            try
            {
                PressEnter(form, "get time");
                // The time reply contains today's date in yyyy-MM-dd form.
                Assert.True(WaitFor(() => Output(form).Contains(DateTime.Now.ToString("yyyy-MM-dd"))), Output(form));
                Get<TextBox>(form, "cmdText").Text = "get version";
                Click(form, "sendCmd");
                Assert.True(WaitFor(() => Output(form).Contains("FEC stand-in")), Output(form));
                var box = Get<TextBox>(form, "cmdText");
                // History stops at its ends: a second Back stays on the oldest command, and a
                // second Fwd stays on the newest.
                Click(form, "cmdBack");
                Assert.Equal("get time", box.Text);
                Click(form, "cmdBack");
                Assert.Equal("get time", box.Text);
                Click(form, "cmdFwd");
                Assert.Equal("get version", box.Text);
                Click(form, "cmdFwd");
                Assert.Equal("get version", box.Text);
            }
            finally { form.Close(); }
        }

        [Fact]
        public void QueryAndDebugLevelButtons()
        {
            var form = Attach(Server);
            try
            {
                // Clearing the output before each button makes the wait match only the new reply.
                // The list ends at level 2, which the command checks below rely on.
                foreach (int level in new[] { 1, 3, 4, 0, 2 })
                {
                    Get<RichTextBox>(form, "outputText").Clear();
                    Click(form, level == 0 ? "dbgButton" : "dbg" + level + "Button");
                    Assert.True(WaitFor(() => Output(form).Contains("debug level = " + level)), Output(form));
                }
                // At debug level 2 the FEC shows each command it was sent.
                var sent = new[] { "cmdHelp", "help", "cmdClients", "get clients", "cmdContracts", "get contracts", "cmdConnections", "get connections",
                    "cmdStats", "get stats", "cmdModules", "get modules", "cmdTime", "get time", "cmdVersion", "get version", "cmdSecurity", "get settings" };
                // sent holds pairs of a button name and the command it sends. For example, at i =
                // 0 the cmdHelp button must make the output show ": help" ending a line.
                for (int i = 0; i < sent.Length; i += 2)
                {
                    Get<RichTextBox>(form, "outputText").Clear();
                    Click(form, sent[i]);
                    Assert.True(WaitFor(() => Output(form).Contains(": " + sent[i + 1] + "\n")), sent[i] + ": " + Output(form));
                }
            }
            finally { form.Close(); }
        }

        [Fact]
        public void EmptyCommandKeepsThePipe()
        {
            var form = Attach(Pipe);
            try
            {
                // An empty command is sent first. The typed command after it must still get a
                // reply over the same pipe.
                Get<TextBox>(form, "cmdText").Text = "";
                Click(form, "sendCmd");
                PressEnter(form, "get time");
                Assert.True(WaitFor(() => Output(form).Contains(DateTime.Now.ToString("yyyy-MM-dd"))), Output(form));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void PipeOpensWhenTheFecComesAndReopensAfterItWentAway()
        {
            string name = Pipe + ".late";
            var form = Attach(name);
            try
            {
                // No server listens on this name yet, so the form starts without a pipe and its
                // status says so.
                Assert.StartsWith("invalid pipeHandle", Status(form));
                foreach (int round in new[] { 1, 2 })
                    using (var late = new FecServer(name, 0))
                    {
                        // Each round's first click must reach the newly started server, so the
                        // form opens the pipe when it sends. Round 2 checks this again after the
                        // previous server went away.
                        Click(form, "cmdHelp");
                        Assert.True(WaitFor(() => Output(form).Contains("commands:")), Output(form));
                        Get<RichTextBox>(form, "outputText").Clear();
                        late.Dispose();
                        Click(form, "cmdTime");
                        // With the server stopped, the next send fails and the status label shows
                        // the error.
                        Assert.StartsWith("error sending request", Status(form));
                    }
            }
            finally { form.Close(); }
        }
    }
}
