/*
 * Integration tests that run PrintWindow.exe as a child Mono process and use PrintForm inside this
 * process. Results are checked through CUPS completed-job counts, new PDF files under $HOME/PDF,
 * and new raw files in a temporary winspool directory. Each test shows a real form and pumps
 * messages so the form is painted before anything captures it. Job counts and file lists are taken
 * before each print, so the assertions can look for exactly one new job or file.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Printing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>PrintWindow (009) as a program and PrintForm (003) as a caller uses them, on the
    /// CUPS PDF queues PDF (default) and Proof and the winspool stand-in.</summary>
    public class PrintingTests
    {
        /// <summary>
        /// Directory of the test assembly, where PrintWindow.exe is expected to sit.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(PrintingTests).Assembly.Location);

        /// <summary>
        /// The form is placed manually at 40,40 on screen, and messages are pumped for 500 ms so
        /// its label is drawn before a test prints it.
        /// </summary>
        static Form ShowForm(string text)
        {
            var form = new Form { Text = text, Width = 320, Height = 200, Left = 40, Top = 40, StartPosition = FormStartPosition.Manual };
            form.Controls.Add(new Label { Text = "printed text", Left = 10, Top = 10, AutoSize = true });
            form.Show();
            Pump(500);
            return form;
        }

        /// <summary>
        /// Processes window messages for about ms milliseconds of wall-clock time, in 10 ms steps,
        /// so painting and timers run while the test waits.
        /// </summary>
        static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        /// <summary>Runs PrintWindow.exe under Mono, pumping this process's windows meanwhile.</summary>
        static string RunPrintWindow(string args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "PrintWindow.exe") + "\" " + args)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
            using (var p = Process.Start(psi))
            {
                p.StandardInput.WriteLine();
                // Both streams are read asynchronously, so a full pipe buffer cannot block the
                // child while the loop below waits for it.
                var output = p.StandardOutput.ReadToEndAsync();
                var error = p.StandardError.ReadToEndAsync();
                while (!p.WaitForExit(20)) Application.DoEvents();
                // Standard output and standard error are joined, so the assertions find a message
                // in either stream.
                return output.Result + error.Result;
            }
        }

        static int CompletedJobs(string queue)
        {
            // lpstat prints completed job ids as queue-number, for example "Proof-12", so only
            // lines starting with the queue name and a dash are counted.
            var psi = new ProcessStartInfo("lpstat", "-W completed -o " + queue) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
                return p.StandardOutput.ReadToEnd().Split('\n').Count(l => l.StartsWith(queue + "-"));
        }

        static void WaitForJobs(string queue, int count)
        {
            // Polls for up to about 30 s (300 × 100 ms). The final assertion requires the exact
            // count, so both a timeout and an extra job fail.
            for (int i = 0; i < 300 && CompletedJobs(queue) < count; i++) Thread.Sleep(100);
            Assert.Equal(count, CompletedJobs(queue));
        }

        [Fact]
        public void PrintWindowHelpAndMissingName()
        {
            Assert.Contains("-n, --name", RunPrintWindow("--help"));
            // Without -n, the parser reports the missing option even though -p is given.
            Assert.Contains("Required option 'n, name' is missing", RunPrintWindow("-p PDF"));
        }

        [Fact]
        public void PrintWindowPrintsTheProcessWindowOnTheChosenPrinter()
        {
            using (var form = ShowForm("PrintWindow target"))
            {
                // The count is taken before the run, so the test waits for exactly one new job.
                // The printer is named "proof" on the command line, but jobs are counted on
                // "Proof".
                int proofJobs = CompletedJobs("Proof");
                // Another process sees every Mono process under the runtime's name, mono-sgen.
                string output = RunPrintWindow("-n mono-sgen -i " + Process.GetCurrentProcess().Id + " -p proof");
                Assert.Contains("print completed", output);
                WaitForJobs("Proof", proofJobs + 1);
            }
        }

        [Fact]
        public void PrintWindowReportsUnknownProcessAndPrinter()
        {
            string output = RunPrintWindow("-n no_such_process -p no_such_printer");
            // Carriage returns are removed so the expected \n-separated text matches either line
            // ending. Both lookup failures must appear together under one ERROR heading.
            Assert.Contains("ERROR:\nProcess no_such_process not found\nPrinter no_such_printer not found", output.Replace("\r", ""));
        }

        [Fact]
        public void PrintFormPrintsOnTheDefaultPrinterWithItsPageSettings()
        {
            using (var form = ShowForm("PrintForm page"))
            {
                // A using variable is read-only and cannot be passed by ref, so a local copy is
                // passed.
                Form frm = form;
                var printForm = new PrintForm(ref frm);
                // without a dialog, then through the print dialog confirmed with its OK
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                // The timer runs on the UI thread, so it fires while the modal print dialog pumps
                // messages. It takes the first other open form that has an AcceptButton, stops
                // itself so it clicks only once, then clicks that button.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(d => d != form && d.AcceptButton != null);
                    if (dialog == null) return;
                    timer.Stop();
                    dialog.AcceptButton.PerformClick();
                };
                foreach (bool useDefaultSettings in new[] { true, false })
                {
                    int jobs = CompletedJobs("PDF");
                    // The start time is set one second back, so a PDF written within the same
                    // second still counts as new.
                    var start = DateTime.Now.AddSeconds(-1);
                    if (!useDefaultSettings) timer.Start();
                    printForm.Print(useDefaultSettings, landscape: true);
                    WaitForJobs("PDF", jobs + 1);
                    // Gives the PDF file time to be written to disk after CUPS reports the job as
                    // completed.
                    Thread.Sleep(1000);
                    // Single fails if no new PDF or more than one appeared since start.
                    var pdf = new DirectoryInfo(Environment.GetEnvironmentVariable("HOME") + "/PDF").GetFiles("*.pdf").Single(f => f.LastWriteTime > start);
                    // A landscape page is wider than high: the MediaBox of the first new PDF.
                    var box = System.Text.RegularExpressions.Regex.Match(File.ReadAllText(pdf.FullName), @"/MediaBox\s*\[\s*0 0 ([\d.]+) ([\d.]+)");
                    // For example, an A4 landscape MediaBox of 0 0 842 595 gives 842 > 595.
                    Assert.True(double.Parse(box.Groups[1].Value) > double.Parse(box.Groups[2].Value), "landscape page expected");
                }
                printForm.Dispose();
            }
        }

        [Fact]
        public void PrintPreviewShowsTheFormDocument()
        {
            using (var form = ShowForm("Preview page"))
            {
                Form frm = form;
                var printForm = new PrintForm(ref frm);
                string shown = null;
                var timer = new System.Windows.Forms.Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    // Records the document name and dialog size, then closes the dialog so
                    // PrintPreview returns.
                    var dialog = Application.OpenForms.OfType<PrintPreviewDialogSelectSettings>().FirstOrDefault();
                    if (dialog == null) return;
                    timer.Stop();
                    shown = dialog.Document.DocumentName + " " + dialog.Width + "x" + dialog.Height;
                    dialog.Close();
                };
                timer.Start();
                printForm.PrintPreview();
                Assert.Equal("Preview page 800x600", shown);
            }
        }

        [Fact]
        public void PrintToLogBookSendsTheXmlEntryRaw()
        {
            string spool = Path.Combine(Path.GetTempPath(), "winspool");
            using (var form = ShowForm("Logbook & form"))
            {
                // The white background is painted before the capture, because the check below
                // expects that white area to come back dark.
                form.BackColor = Color.White;
                Pump(300);
                Form frm = form;
                var printForm = new PrintForm(ref frm);
                // The files present beforehand are listed so the one new job can be found.
                var before = Directory.Exists(spool) ? Directory.GetFiles(spool) : new string[0];
                printForm.PrintToLogBook(@"\\adprint\testlog", "tester", PrintForm.LogbookSeverity_ENUM.Warning, null, "message <text>", true, true, false);
                string job = Directory.GetFiles(spool).Single(f => !before.Contains(f));
                Assert.EndsWith(".raw", job);
                // The title "&" and the message "<text>" must come back as plain text, so they
                // must have been escaped correctly in the XML.
                var entry = System.Xml.Linq.XDocument.Load(job).Root;
                Assert.Equal("tester", entry.Element("author").Value);
                Assert.Equal("Logbook & form", entry.Element("title").Value);
                Assert.Equal("WARN", entry.Element("severity").Value);
                Assert.Equal("message <text>", entry.Element("text").Value);
                using (var image = new Bitmap(new MemoryStream(Convert.FromBase64String(entry.Element("image").Value))))
                {
                    // The image has the size of the client area, not of the whole window.
                    Assert.Equal(form.ClientSize, image.Size);
                    // The white client area was inverted to black.
                    Assert.True(image.GetPixel(image.Width - 5, image.Height - 5).GetBrightness() < 0.2);
                }
            }
        }
    }
}
