/*
 * Sends bytes to a Windows printer through the spooler as a raw one-page document, so the data
 * reaches the printer without conversion. SendStringToPrinter and SendFileToPrinter each copy
 * their data into unmanaged memory, hand the pointer and length to SendBytesToPrinter, and free
 * the memory once it returns.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace PrintWindow
{
    class RawPrinterHelper
    {
        // Structure and API declarations:
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOCINFOW
        {
            /// <summary>
            /// The sequential Unicode layout matches the level-1 document info passed to
            /// StartDocPrinter, and each string is marshaled as a wide-character pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }

        /// <summary>
        /// The spooler functions are bound to their Unicode entry points. Each returns false on
        /// failure and keeps the error code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPWStr)] string src, out IntPtr hPrinter, int pd);
        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterW", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, ref DOCINFOW pDI);
        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);
        
        // SendBytesToPrinter:
        public static bool SendBytesToPrinter(string documentName, string szPrinterName, IntPtr pBytes, Int32 dwCount)
        {
            Int32 dwError = 0, dwWritten = 0;
            IntPtr hPrinter = new IntPtr(0);
            DOCINFOW di = new DOCINFOW();
            bool bSuccess = false;

            di.pDocName = documentName;
            // RAW tells the spooler to pass the bytes to the printer without conversion.
            di.pDataType = "RAW";

            //Open the printer
            if (OpenPrinter(szPrinterName, out hPrinter, 0))
            {
                if (StartDocPrinter(hPrinter, 1, ref di))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        //Write  the bytes
                        bSuccess = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            if (bSuccess == false)
            {
                dwError = Marshal.GetLastWin32Error();
            }
            return bSuccess;
        }

        public static bool SendFileToPrinter(string szPrinterName, string szFileName)
        {
            //Open the file
            using (FileStream fs = new FileStream(szFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            //Create a binary reader
            using (BinaryReader br = new BinaryReader(fs))
            {
                Byte[] bytes = new Byte[fs.Length + 1];
                Byte[] content = br.ReadBytes((Int32)fs.Length);

                // The whole file is read into memory and copied to unmanaged memory, which is
                // freed once the send returns, whether it succeeded or not.
                IntPtr pUnMContent = Marshal.AllocCoTaskMem((Int32)fs.Length);
                Marshal.Copy(content, 0, pUnMContent, (Int32)fs.Length);

                Boolean success = SendBytesToPrinter(szFileName, szPrinterName, pUnMContent, (Int32)fs.Length);
                Marshal.FreeCoTaskMem(pUnMContent);
                return success;
            }
        }

        public static object SendStringToPrinter(string documentName, string szPrinterName, string szString)
        {
            // The count is the number of characters. StringToCoTaskMemAnsi writes one byte per
            // character for ASCII text such as base64 and XML tags, so the count matches the
            // bytes, and the trailing null it appends is not sent.
            Int32 dwCount = szString.Length;
            IntPtr pBytes = Marshal.StringToCoTaskMemAnsi(szString);

            Boolean success = SendBytesToPrinter(documentName, szPrinterName, pBytes, dwCount);
            Marshal.FreeCoTaskMem(pBytes);
            // The bool result is returned boxed as an object.
            return success;
        }
    }
}
