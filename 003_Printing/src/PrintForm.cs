/*
 * Captures an image of a form and prints it in one of three ways: through a PrintDocument, in a
 * preview dialog, or as a base64 JPEG inside an XML entry sent as a raw string to a named printer.
 * Each public entry point first stores its options in fields and then calls GrabScreen, which
 * replaces formScreenshot. PrintPage reads those same fields later, when the print controller
 * raises the event. Print hands off to PrintToLogBook when the chosen printer's name matches a
 * fixed pattern. Dispose releases the current screenshot.
 */
using Microsoft.VisualBasic;
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;
using PrintWindow;

namespace Printing
{


    /// <summary>
    /// Wraps one form together with its latest screenshot. The option fields hold whatever the most
    /// recent public call set, and PrintPage reads them.
    /// </summary>
    public class PrintForm : IDisposable
    {
        /// <summary>
        /// GDI bit-block copy, used in GrabScreen's client-area branch to copy the form's pixels
        /// from one device context into the bitmap's device context.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool BitBlt(IntPtr hDIDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// GrabScreen also calls this before each capture, so the previous screenshot is released
        /// each time it is replaced.
        /// </summary>
        public void Dispose()
        {
            if (Information.IsNothing(formScreenshot) == false)
            {
                formScreenshot.Dispose();
            }
        }

        /// <summary>
        /// Holds the settings from the last accepted print dialog. The next dialog opens with them,
        /// so the user's printer choice carries over between Print calls on this instance.
        /// </summary>
        private PrinterSettings myPrinterSettings = null;
        /// <summary>
        /// Stays null until the first GrabScreen. Drawing, inversion and the log entry all read
        /// this bitmap.
        /// </summary>
        private Bitmap formScreenshot = null;
        private PrintMode_ENUM selectedPrintMode = PrintMode_ENUM.FitToPageIfLarger;
        internal bool invertBlackAndWhiteState = false;
        internal bool includeFormCaption = true;
        internal Form formToPrint;

        /// <summary>
        /// ToSeverityString turns each value into the text of the log entry's severity element.
        /// </summary>
        public enum LogbookSeverity_ENUM
        {
            Fatal = 0,
            Error = 1,
            Warning = 2,
            Info = 3
        }

        /// <summary>
        /// Any value outside the four members, such as (LogbookSeverity_ENUM)7, returns null, and
        /// PrintToLogBook then leaves the severity element out.
        /// </summary>
        private string ToSeverityString(PrintForm.LogbookSeverity_ENUM severity)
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
                    return null;
            }
        }

        /// <summary>
        /// The constructor only reads frm and never reassigns it.
        /// </summary>
        public PrintForm(ref Form frm)
        {
            this.formToPrint = frm;
        }

        /// <summary>
        /// Builds one XML entry from the screenshot and the given fields, then sends it as raw text
        /// to the named printer. Optional fields fall back to the form caption, the current user
        /// name or a fixed name.
        /// </summary>
        public void PrintToLogBook(string fullLogbookPrinterName, string author = null, PrintForm.LogbookSeverity_ENUM severity = PrintForm.LogbookSeverity_ENUM.Info, string title = null, string logMessage = null, bool includeScreenshot = true, bool invertBlackAndWhite = false, bool includeFormCaption = true)
        {
            invertBlackAndWhiteState = invertBlackAndWhite;
            this.includeFormCaption = includeFormCaption;
            // Must run after includeFormCaption is set, because GrabScreen reads that field to
            // choose what to capture.
            GrabScreen();

            if (invertBlackAndWhiteState == true)
            {
                InvertBlackAndWhitePixels();
            }

            // A null title takes the form's caption. If that caption is empty, the next check
            // replaces it with a fixed name.
            if (title == null)
            {
                title = formToPrint.Text;
            }
            if (title == null | title == "")
            {
                title = "Lanronia VB Print";
            }
            
            if (author == null)
            {
                author = Environment.UserName;
            }

            string severityString = ToSeverityString(severity);

            // Field values are escaped for XML; the title stays as given for the job name.
            string logEntry = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + "<entry>" + Environment.NewLine +
                "<author>" + SecurityElement.Escape(author) + "</author>" + Environment.NewLine + "<title>" + SecurityElement.Escape(title) + "</title>" + Environment.NewLine + "<keywords>Software</keywords>" + Environment.NewLine;

            // When severity maps to null, the entry simply has no severity element.
            if (severityString != null)
            {
                logEntry = logEntry + "<severity>" + severityString + "</severity>" + Environment.NewLine;
            }

            if (includeScreenshot == true)
            {
                // The JPEG bytes stay readable through ToArray after Close, which MemoryStream
                // allows.
                MemoryStream stream = new MemoryStream();
                formScreenshot.Save(stream, ImageFormat.Jpeg);
                stream.Close();
                // Base64 text holds no XML-special characters, so it goes in without escaping.
                logEntry = logEntry + "<image>" + Convert.ToBase64String(stream.ToArray()) + "</image>" + Environment.NewLine;
            }
           

            if (logMessage != null)
            {
                logEntry = logEntry + "<text>" + SecurityElement.Escape(logMessage) + "</text>" + Environment.NewLine;
            }

            logEntry = logEntry + "</entry>";

            // The title is also passed as the job name.
            RawPrinterHelper.SendStringToPrinter(title, fullLogbookPrinterName, logEntry);
        }

        /// <summary>
        /// Chooses how PrintPage places the screenshot. FitToPageIfLarger scales only when the
        /// image exceeds the margin bounds, FitToPage always scales, and AsIs draws without
        /// scaling.
        /// </summary>
        public enum PrintMode_ENUM
        {
            FitToPageIfLarger = 0,
            FitToPage = 1,
            AsIs = 2
        }

        /// <summary>
        /// Captures the form and prints it either with default settings or with the printer,
        /// margins and orientation chosen in a dialog. It hands off to PrintToLogBook when the
        /// printer name matches.
        /// </summary>
        public void Print(bool useDefaultSettings, int leftMargin = 100, int topMargin = 100, int rightMargin = 100, int bottomMargin = 100, bool landscape = false, bool invertBlackAndWhite = false, bool includeFormCaption = true, PrintForm.PrintMode_ENUM printMode = PrintForm.PrintMode_ENUM.FitToPageIfLarger, string docName = null)
        {
            selectedPrintMode = printMode;
            invertBlackAndWhiteState = invertBlackAndWhite;
            this.includeFormCaption = includeFormCaption;

            PrintDocument objPrintDocument;

            // The capture is taken before any dialog opens, so the print dialog does not appear in
            // the screenshot.
            GrabScreen();

            if (invertBlackAndWhiteState == true)
            {
                InvertBlackAndWhitePixels();
            }

            using (objPrintDocument = new PrintDocument())
            {
                // Print() raises this handler for each page. PrintPage always reports that no
                // pages follow, so it runs once.
                objPrintDocument.PrintPage += PrintPage;

                using (PrintDocument objPrintDocumentToPrint = objPrintDocument)
                {
                    PrintDialog objPrintDialog;
                    string printerName;
                    if (useDefaultSettings == false)
                    {
                        objPrintDialog = new PrintDialog();

                        if ((myPrinterSettings != null))
                        {
                            objPrintDialog.PrinterSettings = myPrinterSettings;
                        }

                        // If the user cancels, nothing is printed, but the screenshot and option
                        // fields stay set from this call.
                        if (objPrintDialog.ShowDialog(formToPrint) != DialogResult.OK)
                        {
                            return;
                        }

                        // The chosen settings are kept so the next dialog opens with them.
                        myPrinterSettings = objPrintDialog.PrinterSettings;
                        objPrintDocumentToPrint.PrinterSettings = myPrinterSettings;

                        // Margins and orientation go onto the page settings the document prints
                        // with, after the printer is set.
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Left = leftMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Top = topMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Right = rightMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Bottom = bottomMargin;

                        objPrintDocumentToPrint.DefaultPageSettings.Landscape = landscape;
                    }
                    else
                    {
                        // With default settings no dialog is shown. Margins and orientation go
                        // straight onto the page settings the document prints with.
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Left = leftMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Top = topMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Right = rightMargin;
                        objPrintDocumentToPrint.DefaultPageSettings.Margins.Bottom = bottomMargin;

                        objPrintDocumentToPrint.DefaultPageSettings.Landscape = landscape;
                    }

                    // Same fallback as the log title: the caption first, then a fixed name when
                    // the caption is empty.
                    if (docName == null)
                    {
                        docName = formToPrint.Text;
                    }
                    if (docName == null | docName == "")
                    {
                        docName = "Lanronia VB Print";
                    }

                    if (docName != null)
                    {
                        objPrintDocumentToPrint.DocumentName = docName;
                    }

                    // The name is lower-cased, so the match ignores case. For example,
                    // "\\ADPRINT01\OpsLog" matches because it starts with "\\adprint" and ends
                    // with "log".
                    printerName = objPrintDocumentToPrint.PrinterSettings.PrinterName;
                    printerName = printerName.ToLower();
                    if (printerName.StartsWith("\\\\adprint") & printerName.EndsWith("log"))
                    {
                        // Passes the caller's original invert flag. PrintToLogBook captures the
                        // screen again and applies the inversion to that capture.
                        PrintToLogBook(objPrintDocumentToPrint.PrinterSettings.PrinterName, null, PrintForm.LogbookSeverity_ENUM.Info, docName, null, true, invertBlackAndWhite, includeFormCaption);
                    }
                    else
                    {
                        // This path renders through PrintPage, using the screenshot and mode
                        // stored above.
                        objPrintDocumentToPrint.Print();
                    }

                }
            }
        }

        /// <summary>
        /// Captures the form and shows it in a modal preview dialog with the given margins,
        /// orientation and document name. The dialog renders the page through PrintPage.
        /// </summary>
        public void PrintPreview(int leftMargin = 100, int topMargin = 100, int rightMargin = 100, int bottomMargin = 100, bool landscape = false, bool invertBlackAndWhite = false, bool includeFormCaption = true, PrintForm.PrintMode_ENUM printMode = PrintForm.PrintMode_ENUM.FitToPageIfLarger, string docName = null)
        {
            selectedPrintMode = printMode;
            invertBlackAndWhiteState = invertBlackAndWhite;
            this.includeFormCaption = includeFormCaption;

            PrintDocument objPrintDocument;

            GrabScreen();
            using (objPrintDocument = new PrintDocument())
            {
                objPrintDocument.PrintPage += PrintPage;
                // The value is copied to a local because this cannot be passed by ref from a
                // class.
                PrintForm thisPrintForm = this;
                using (PrintPreviewDialogSelectSettings pPrevDlg = new PrintPreviewDialogSelectSettings(ref thisPrintForm))
                {
                    pPrevDlg.Width = 800;
                    pPrevDlg.Height = 600;

                    // Once the document is assigned, the preview renders pages by raising the
                    // PrintPage handler attached above.
                    pPrevDlg.Document = objPrintDocument;

                    if (docName == null)
                    {
                        docName = formToPrint.Text;
                    }
                    if (docName == null | docName == "")
                    {
                        docName = "Lanronia VB Print";
                    }


                    if (docName != null)
                    {
                        pPrevDlg.Document.DocumentName = docName;
                    }

                    // PrintDocument margins are in hundredths of an inch, so the default of 100 is
                    // one inch on each side.
                    pPrevDlg.Document.DefaultPageSettings.Margins.Left = leftMargin;
                    pPrevDlg.Document.DefaultPageSettings.Margins.Top = topMargin;
                    pPrevDlg.Document.DefaultPageSettings.Margins.Right = rightMargin;
                    pPrevDlg.Document.DefaultPageSettings.Margins.Bottom = bottomMargin;

                    pPrevDlg.Document.DefaultPageSettings.Landscape = landscape;

                    pPrevDlg.ShowDialog(formToPrint);
                }
            }
        }

        /// <summary>
        /// Scales the screenshot to fill the margin bounds on one axis while keeping its aspect
        /// ratio, anchored at the margins' top-left corner. For a 400x800 image in 650x900 margins,
        /// 0.5 &lt; 0.722, so the image is drawn at 450 wide and 900 high. For an 800x400 image,
        /// 2.0 &gt; 0.722, so it is drawn at 650 wide and 325 high.
        /// </summary>
        private void FitToPage(Graphics objImageToPrint, PrintPageEventArgs e)
        {
            Rectangle objPrintTo;

            if ((double)formScreenshot.Width / formScreenshot.Height < (double)e.MarginBounds.Width / e.MarginBounds.Height)
            {
                objPrintTo = new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, (int)(Math.Round((double)(formScreenshot.Width * e.MarginBounds.Height) / formScreenshot.Height)), e.MarginBounds.Height);
            }
            else
            {
                objPrintTo = new Rectangle(e.MarginBounds.X, e.MarginBounds.Y, e.MarginBounds.Width, (int)(Math.Round((double)(formScreenshot.Height * e.MarginBounds.Width) / formScreenshot.Width)));
            }

            // High-quality interpolation and pixel offset apply because DrawImage with a target
            // rectangle resamples the screenshot.
            objImageToPrint.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            objImageToPrint.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            objImageToPrint.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            objImageToPrint.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objImageToPrint.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            objImageToPrint.DrawImage(formScreenshot, objPrintTo);
        }

        /// <summary>
        /// Draws the stored screenshot according to selectedPrintMode. The print controller calls
        /// this for each page, from both Print and the preview dialog.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {

            // Draws on the Graphics supplied with the event; the print controller owns and
            // disposes it.
            Graphics objImageToPrint = e.Graphics;
            {

                switch (selectedPrintMode)
                {
                    case PrintMode_ENUM.FitToPage:
                        FitToPage(objImageToPrint, e);
                        break;
                    case PrintMode_ENUM.FitToPageIfLarger:
                        // Both sides are evaluated. Exceeding either dimension is enough: a
                        // 700x300 image in 650x900 margins is scaled, while a 600x300 image is
                        // drawn unscaled.
                        if (formScreenshot.Width > e.MarginBounds.Width | formScreenshot.Height > e.MarginBounds.Height)
                        {
                            FitToPage(objImageToPrint, e);
                        }
                        else
                        {
                            // Drawn at the margins' top-left corner without fitting. Anything past
                            // the page edge is lost.
                            objImageToPrint.DrawImage(formScreenshot, e.MarginBounds.X, e.MarginBounds.Y);
                        }

                        break;
                    case PrintMode_ENUM.AsIs:
                        objImageToPrint.DrawImage(formScreenshot, e.MarginBounds.X, e.MarginBounds.Y);
                        break;
                }

            }
            // Only one page is ever produced, so any part of an unscaled image beyond the page is
            // not carried onto another page.
            e.HasMorePages = false;
        }

        /// <summary>
        /// Swaps only pure black (0,0,0) and pure white (255,255,255). Every other color stays the
        /// same, including near-black (1,1,1), and alpha is not compared. GetPixel and SetPixel run
        /// once per pixel, so the cost grows with width times height.
        /// </summary>
        internal void InvertBlackAndWhitePixels()
        {
            int i;
            int j;
            Color pixelColor;
            for (i = 0; i <= (formScreenshot.Width - 1); i++)
            {
                for (j = 0; j <= (formScreenshot.Height - 1); j++)
                {
                    pixelColor = formScreenshot.GetPixel(i, j);

                    if (pixelColor.R == 0 & pixelColor.G == 0 & pixelColor.B == 0)
                    {
                        formScreenshot.SetPixel(i, j, Color.White);
                    }
                    else if (pixelColor.R == 255 & pixelColor.G == 255 & pixelColor.B == 255)
                    {
                        formScreenshot.SetPixel(i, j, Color.Black);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces formScreenshot with a new capture. With includeFormCaption it copies the whole
        /// window, caption and borders included, from the screen. Otherwise it copies only the
        /// client area from the form's device context.
        /// </summary>
        internal void GrabScreen()
        {
            Dispose();

            // The new bitmaps take their resolution from this form Graphics.
            var graph = formToPrint.CreateGraphics();
            if (includeFormCaption == true)
            {
                Size frmSize = formToPrint.Size;
                formScreenshot = new Bitmap(frmSize.Width, frmSize.Height, graph);

                using (Graphics g = Graphics.FromImage(formScreenshot))
                {
                    // CopyFromScreen copies whatever is visible at the form's location, so any
                    // window covering the form at that moment ends up in the image.
                    g.CopyFromScreen(formToPrint.Location.X, formToPrint.Location.Y, 0, 0, frmSize);
                }
            }
            else
            {
                // The client rectangle leaves out the caption and borders, and its size sets the
                // bitmap's size.
                Rectangle frmSize = formToPrint.ClientRectangle;
                formScreenshot = new Bitmap(frmSize.Width, frmSize.Height, graph);

                using (Graphics g = Graphics.FromImage(formScreenshot))
                {
                    // GDI+ requires each device-context handle to be released before the Graphics
                    // objects are used again, which is why the ReleaseHdc calls follow the copy.
                    IntPtr dc1 = graph.GetHdc();
                    IntPtr dc2 = g.GetHdc();
                    BitBlt(dc2, frmSize.X, frmSize.Y, frmSize.Width, frmSize.Height, dc1, 0, 0, 13369376);
                    graph.ReleaseHdc(dc1);
                    g.ReleaseHdc(dc2);
                }
            }
        }
    }
}
