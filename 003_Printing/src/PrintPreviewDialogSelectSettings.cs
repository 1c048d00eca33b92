using System.Windows.Forms;

namespace Printing
{
    /// <summary>
    /// The preview dialog of PrintForm.PrintPreview. It keeps the PrintForm whose capture it shows.
    /// </summary>
    public class PrintPreviewDialogSelectSettings : PrintPreviewDialog
    {
        private readonly PrintForm printForm;

        public PrintPreviewDialogSelectSettings(ref PrintForm printForm)
        {
            this.printForm = printForm;
        }
    }
}
