/*
 * Declares the kernel32 functions and flag values used to open a named pipe and to write to, peek
 * at and read from it. The public WriteFile and ReadFile wrappers call the private imports and
 * turn their success flag into a SafeFileHandle, so callers test IsInvalid rather than a bool.
 * ReadFile reads into a byte array and copies only the bytes received, as ASCII text, into the
 * caller's StringBuilder.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace AttachFec
{
	/// <summary>
	/// The kernel32 named-pipe calls Form1 makes. WriteFile and ReadFile return their BOOL result as
	/// a handle that owns nothing, which is invalid when the call failed.
	/// </summary>
	static class Module1
	{
		/// <summary>
		/// Every member is a 32-bit int, so the layout has three 4-byte fields.
		/// </summary>
		public struct SECURITY_ATTRIBUTES
		{
			public int nLength;
			public int lpSecurityDescriptor;
			public int bInheritHandle;
		}

		/// <summary>
		/// Flags, so read and write access can be combined, e.g. GenericRead | GenericWrite.
		/// </summary>
		[Flags]
		public enum EFileAccess : uint
		{
			GenericRead = 0x80000000,
			GenericWrite = 0x40000000
		}

		public enum EFileShare : uint
		{
			FILE_SHARE_NONE = 0
		}

		public enum ECreationDisposition : uint
		{
			OPEN_EXISTING = 3
		}

		public enum EFileAttributes : uint
		{
			FILE_ATTRIBUTE_NORMAL = 0x80
		}

		/// <summary>
		/// On failure the returned handle is invalid; SetLastError lets Marshal.GetLastWin32Error
		/// give the reason.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode, IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition, EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

		/// <summary>
		/// Returns the event handle as a plain int rather than a SafeHandle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int CreateEvent(ref SECURITY_ATTRIBUTES lpEventAttributes, int bManualReset, int bInitialState, ref string lpName);

		[DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
		static extern bool Win32WriteFile(SafeFileHandle hFile, StringBuilder lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref NativeOverlapped lpOverlapped);

		[DllImport("kernel32.dll", EntryPoint = "ReadFile", SetLastError = true)]
		static extern bool Win32ReadFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref NativeOverlapped lpOverlapped);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool PeekNamedPipe(SafeFileHandle hNamedPipe, StringBuilder lpBuffer, int nBufferSize, ref int lpBytesRead, ref int lpTotalBytesAvail, ref int lpBytesLeftThisMessage);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(SafeFileHandle hObject);

		/// <summary>
		/// The byte count is passed through unchanged, and the number of bytes written comes back
		/// through the ref argument.
		/// </summary>
		public static SafeFileHandle WriteFile(SafeFileHandle hFile, StringBuilder lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref NativeOverlapped lpOverlapped)
		{
			return Result(Win32WriteFile(hFile, lpBuffer, nNumberOfBytesToWrite, ref lpNumberOfBytesWritten, ref lpOverlapped));
		}

		public static SafeFileHandle ReadFile(SafeFileHandle hFile, StringBuilder lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref NativeOverlapped lpOverlapped)
		{
			// The bytes read replace the builder's text: a StringBuilder marshalled as a string
			// would end at the first NUL after them, which ReadFile does not write.
			var bytes = new byte[nNumberOfBytesToRead];
			bool ok = Win32ReadFile(hFile, bytes, nNumberOfBytesToRead, ref lpNumberOfBytesRead, ref lpOverlapped);
			lpBuffer.Length = 0;
			// ASCII maps every byte above 127 to '?'. The count is whatever lpNumberOfBytesRead
			// holds after the call, so it must stay within the buffer length.
			lpBuffer.Append(Encoding.ASCII.GetString(bytes, 0, lpNumberOfBytesRead));
			return Result(ok);
		}

		static SafeFileHandle Result(bool ok)
		{
			// ownsHandle is false, so disposing this handle never closes anything. A value of 0
			// makes IsInvalid true, which marks a failed call, while 1 marks success.
			return new SafeFileHandle((IntPtr) (ok ? 1 : 0), false);
		}
	}
}
