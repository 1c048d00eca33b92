/*
 * Captures the screen area of a chosen process's window and prints it, either as an XML entry sent
 * raw to a logbook printer or as a scaled image on an ordinary printer. Callers first set the
 * process id, then the process, printer, title and author. A setter that fails adds a message and
 * raises the shared error flag instead of throwing. DoPrint then takes the screenshot into
 * screenBmp, and checkPrinter picks the path from the resolved printer name. Either PrintToLogbook
 * or PrintToPrinter then reads screenBmp, title, author and that printer name.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Threading;
using System.IO;
using System.Security;

namespace PrintWindow
{
    public class PrintHelper
    {
        [DllImport("user32.dll")]
        static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr ShowWindow(IntPtr hWnd, Int32 nCmdShow);
        /// <summary>
        /// ShowWindow command that shows the window and returns a minimized or maximized window to
        /// its normal size and position.
        /// </summary>
        const Int32 SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern IntPtr GetWindowRect(IntPtr hWnd, ref Rect rect);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Matches the Win32 RECT layout that GetWindowRect fills with the screen coordinates of
        /// the window's edges.
        /// </summary>
        public struct Rect
        {
            public Int32 left;
            public Int32 top;
            public Int32 right;
            public Int32 bottom;
        }

        /// <summary>
        /// -1 means no id was given, and SetProcess then takes the first process with the name.
        /// </summary>
        private int pid = -1;
        private string fullLogbookPrinterName;
        /// <summary>
        /// checkPrinter overwrites this on each DoPrint before it is read, so the initial value is
        /// never used for a decision.
        /// </summary>
        private bool toLog = true;
        private Process proc;
        private string title;
        private string author;
        private Bitmap screenBmp;
        /// <summary>
        /// Raised by any failing setter; Program checks it before printing and shows errMsg when it
        /// is set.
        /// </summary>
        private bool err;
        private ArrayList errMsg = new ArrayList();

        public PrintHelper()
        {}

        public void SetError(bool value)
        {
            err = value;
        }

        public bool GetError()
        {
            return err;
        }

        public void AddErrMsg(String msg)
        {
            errMsg.Add(msg);
        }

        public void PrintErrorText()
        {
            for (int i = 0; i < errMsg.Count; i++)
            {
                Console.WriteLine(errMsg[i].ToString());
            }
        }

        public void SetTitle(String value)
        {
            title = value;
        }

        public void SetAuthor(String value)
        {
            // The check is case-sensitive against the marker default from CmdOptions, so
            // "UserName" becomes the login name while "username" is kept as given.
            if (value.Equals("UserName"))
            {
                author = Environment.UserName;
            }
            else
            {
                author = value;
            }
        }

        public void SetLogbook(string logbook)
        {
            // The first name that contains the text, ignoring case, wins. Because "Default" is
            // entry 0, an argument such as "def" resolves to it before any installed printer is
            // checked.
            string[] printers = GetPrintersList();
            for (int i = 0; i < printers.Length; i++)
            {
                if (printers[i].IndexOf(logbook, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    fullLogbookPrinterName = printers[i];
                    return;
                }
            }
            AddErrMsg("Printer " + logbook + " not found");
            err = true;
        }

        /// <summary>
        /// Builds the searchable list with the literal "Default" first, then the installed printers
        /// in the order the system reports them. If enumeration throws, the names gathered so far
        /// are still returned along with an error.
        /// </summary>
        private string[] GetPrintersList()
        {
            ArrayList nameList = new ArrayList();
            nameList.Add("Default");
            try
            {
                int numOfPrinters = PrinterSettings.InstalledPrinters.Count;
                for (int i = 0; i < numOfPrinters; i++)
                {
                    string strOutput = PrinterSettings.InstalledPrinters[i];
                    nameList.Add(strOutput);
                }
            }
            catch (Exception)
            {
                err = true;
                AddErrMsg("No printers found!");
            }
            return (string[])nameList.ToArray(typeof(string));
        }

        public void SetProcessID(int id)
        {
            pid = id;
        }

        public void SetProcess(string procName)
        {
            try
            {
                Process[] proc_arr = Process.GetProcessesByName(procName);
                // Takes the first match when it is the only one or when no id was given, so the id
                // is only compared when several processes share the name.
                if (proc_arr.Length == 1 || pid == -1)
                {
                    proc = proc_arr[0];
                    return;
                }
                for (int i = 0; i < proc_arr.Length; i++)
                {
                    if (proc_arr[i].Id == pid)
                    {
                        proc = proc_arr[i];
                        return;
                    }
                }
                // No process carried the requested id, so the first match is used.
                proc = proc_arr[0];
            }
            catch (IndexOutOfRangeException)
            {
                // An empty result from GetProcessesByName makes proc_arr[0] throw, and that
                // exception is how a missing process is detected.
                AddErrMsg("Process " + procName + " not found");
                err = true;
            }
        }

        public void DoPrint()
        {
            // A null screenshot skips both print paths.
            screenBmp = CreateScreenshot();
            if (screenBmp != null)
            {
                checkPrinter();
                if (toLog)
                    PrintToLogbook();
                else
                    PrintToPrinter();
            }
        }

        private Bitmap CreateScreenshot()
        {

            // Brings the window forward and restores it, then waits a second so it can redraw
            // before its pixels are copied.
            SetForegroundWindow(proc.MainWindowHandle);
            ShowWindow(proc.MainWindowHandle, SW_RESTORE);
            Thread.Sleep(1000);

            Rect rc = new Rect();
            int sizeRC = Marshal.SizeOf(typeof(Rect));
            // The rectangle comes from whichever window is in front after the wait, not from the
            // process handle directly.
            IntPtr size = GetWindowRect(GetForegroundWindow(), ref rc);

            //calculate window size
            try
            {
                int width = 0, height = 0;
                // Right and bottom are exclusive edges, so a window spanning 100 to 900 gives
                // width 800. A zero or negative size makes the Bitmap constructor throw, and the
                // catch turns that into null.
                width = rc.right - rc.left;
                height = rc.bottom - rc.top;

                //copy window image
                Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(rc.left, rc.top, 0, 0, new Size(width, height), CopyPixelOperation.SourceCopy);

                return bmp;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Decides toLog from the name that SetLogbook stored.
        /// </summary>
        private void checkPrinter()
        {
            string lowerName = fullLogbookPrinterName.ToLower();
            // Compares a lower-case copy; the stored name keeps its case for the print document.
            // Logbook mode needs a name that starts with \\adprint and ends with log; any other
            // printer falls to the normal printing path.
            if (lowerName.StartsWith(@"\\adprint") & lowerName.EndsWith("log"))
                toLog = true;
            else
                toLog = false;
        }

        private void PrintToLogbook()
        {
            // image encoding
            ImageCodecInfo jgpEncoder = GetEncoder(ImageFormat.Jpeg);
            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            // The JPEG at quality 100 is written into memory. ToArray still returns the bytes
            // after Close, so the stream can be closed before its bytes are encoded.
            MemoryStream imgStream = new MemoryStream();
            screenBmp.Save(imgStream, jgpEncoder, myEncoderParameters);
            imgStream.Close();

            //content print to logbook
            string severity = ToSeverityString(LogbookSeverity_ENUM.Info);
            // Author and title are escaped for XML; the title stays as given for the job name.
            string outMsg = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + "<entry>" + Environment.NewLine;
            outMsg += "<author>" + SecurityElement.Escape(author) + "</author>" + Environment.NewLine;
            outMsg += "<title>" + SecurityElement.Escape(title) + "</title>" + Environment.NewLine;
            outMsg += "<keywords>Software</keywords>" + Environment.NewLine;
            outMsg += "<severity>" + severity + "</severity>" + Environment.NewLine;
            // The JPEG bytes go in as base64 so the whole entry stays plain text.
            outMsg += "<image>" + Convert.ToBase64String(imgStream.ToArray()) + "</image>" + Environment.NewLine;
            outMsg += "</entry>";

            // The title doubles as the spooler document name, and the XML text is sent as the raw
            // job data.
            RawPrinterHelper.SendStringToPrinter(title, fullLogbookPrinterName, outMsg);
        }

        private void PrintToPrinter()
        {
            using (PrintDocument pd = new PrintDocument())
            {
                pd.PrintPage += new PrintPageEventHandler(PrintPage);
                // "Default" (the list's first entry) keeps the system default printer.
                if (fullLogbookPrinterName != "Default")
                    pd.PrinterSettings.PrinterName = fullLogbookPrinterName;
                // Margins are in hundredths of an inch, so each side gets one inch, and PrintPage
                // fits the image inside the resulting bounds.
                pd.PrinterSettings.DefaultPageSettings.Margins.Left = 100;
                pd.PrinterSettings.DefaultPageSettings.Margins.Top = 100;
                pd.PrinterSettings.DefaultPageSettings.Margins.Right = 100;
                pd.PrinterSettings.DefaultPageSettings.Margins.Bottom = 100;
                pd.PrinterSettings.DefaultPageSettings.Landscape = false;
                pd.DocumentName = "Print_Screen";
                pd.Print();
            }
        }

        private void PrintPage(Object sender, PrintPageEventArgs e)
        {
            // The print controller owns e.Graphics and disposes it.
            Graphics g = e.Graphics;
            {
                // set graphic quality
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

                Rectangle m = e.MarginBounds;

                // scale image according to aspect scaling
                if ((double)screenBmp.Width / (double)screenBmp.Height > (double)m.Width / (double)m.Height)
                {
                    m.Height = (int)(((double)screenBmp.Height / (double)screenBmp.Width) * m.Width);
                }
                else
                {
                    m.Width = (int)(((double)screenBmp.Width / (double)screenBmp.Height) * m.Height);
                }
                // The image is drawn from the top-left margin corner at the scaled size.
                g.DrawImage(screenBmp, m);
            }
            // The screenshot always fits on a single page.
            e.HasMorePages = false;
        }

        /// <summary>
        /// Returns the codec whose FormatID equals the format's Guid, or null when none does.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        public enum LogbookSeverity_ENUM
        {
            Fatal = 0, Error = 1, Warning = 2, Info = 3
        }

        private String ToSeverityString(LogbookSeverity_ENUM severity)
        {
            switch (severity)
            {
                case LogbookSeverity_ENUM.Fatal:
                    return "FATAL";
                case LogbookSeverity_ENUM.Error:
                    return "ERROR";
                case LogbookSeverity_ENUM.Warning:
                    return "WARN";
                case LogbookSeverity_ENUM.Info:
                    return "INFO";
                default:
                    // Values outside the four named members give null.
                    return null;
            }
        }
    }
}
