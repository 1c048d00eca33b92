/*
 * Attaches to an FEC, sends it text commands and shows its replies and output in the rich text
 * box. openServicePipe picks one of two channels from the name given at startup: a TCP stream when
 * the name starts with "/", or else a local named pipe that SendCmdToFec opens on its first
 * command. SendCmdToFec writes each command and, in pipe mode, reads out the reply bytes already
 * waiting. Timer1 polls every 50 ms for further output on either channel. Commands typed by hand
 * go into a 100-slot ring buffer that the < and > buttons step through. Form1_Load must create
 * pipeReadBuffer and the placeholder pipeHandle before the first command is sent.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Configuration;

namespace AttachFec
{
	public partial class Form1
	{
		/// <summary>
		/// Ring buffer of typed commands. cmdBufferPtr is the next slot to write, and cmdScanPtr is
		/// the slot the &lt; and &gt; buttons last showed.
		/// </summary>
		private string[] cmdBuffer = new string[100];
		private int cmdBufferPtr;
		private int cmdScanPtr;
		private const string PipePath = "\\\\.\\pipe\\";
		private FileStream fp;
		private StringBuilder pipeReadBuffer;
		private StringBuilder nullBuffer;
		private bool pipeHasBeenRead;
		/// <summary>
		/// The last command stored by the send button and by the Enter key are kept apart, so a
		/// repeat is skipped only when the same path stored it last.
		/// </summary>
		private string SharedCmdBtn;
		private string SharedCmdKey;
		private Module1.SECURITY_ATTRIBUTES sa;
		private string PipeName;
		/// <summary>
		/// Nonzero only in stream mode. Every method uses it to choose between the stream and the
		/// pipe.
		/// </summary>
		private int pipePort;
		private string pipePortName;
		
		public Form1()
		{
			Load += Form1_Load;
			FormClosing += Form1_unload;
			// Holds 4097 bytes and is the receive buffer that Timer1_Tick fills from the TCP
			// stream.
			dbgData = new byte[(4096 + 1)];
            InitializeComponent();
		}
		
		private void Form1_Load(object sender, EventArgs e)
		{
			// Interaction.Command returns the command-line arguments. If they are empty, the user
			// is prompted for the name.
			string fecName = Interaction.Command();
			if (Strings.Len(fecName) == 0)
			{
				string prompt = "Enter the FEC Name (via local pipe - normal usage)" + "\r\n" + "    e.g. SINEFEC.1 :" + "\r\n" + "Or fully specified server name (via remote stream)" + "\r\n" + "    e.g. /TEST/SineServer :";
				fecName = Interaction.InputBox(prompt, "Attach to FEC", "", -1, -1);
				if (Strings.Len(fecName) == 0)
				{
					string newPrompt = "Usage: attachfec <fecname>                  (via local pipe - normal usage)" + "\r\n" + "       or: attachfec /<context>/<server>  (via remote stream)";
					Interaction.MsgBox(newPrompt, MsgBoxStyle.OkOnly, "Input Error");
					// A second empty answer ends the application.
					ProjectData.EndApp();
				}
			}
			this.Text = fecName + " Activity";
			
			pipeReadBuffer = new StringBuilder(4096);
			// A SafeFileHandle over IntPtr.Zero reports IsInvalid, so the first SendCmdToFec takes
			// the branch that opens the pipe.
			pipeHandle = new SafeFileHandle(IntPtr.Zero, true);
			openServicePipe(fecName);
			// Clicking the unchecked "off" radio button checks it, and its CheckedChanged handler
			// sends "set debug=0". This first command opens the pipe in pipe mode.
			dbgButton.PerformClick();
		}
		
		public void SendCmdToFec(string cmdString)
		{
			StringBuilder s = new StringBuilder(cmdString);
			int bytesToWrite;
			int bytesToRead = default(int), bytesRead = default(int), dwBytesWritten = default(int);
			SafeFileHandle hPipe = null;
			string sPacket = null;
			
			// In stream mode the command goes out as ASCII with CRLF appended. Replies are not
			// read here; Timer1_Tick shows them.
			if (pipePort != 0) // stream mode
			{ 
				cmdString += "\r\n";
				var sendBytes = System.Text.Encoding.ASCII.GetBytes(cmdString);
				dbgStream.Write(sendBytes, 0, sendBytes.Length);
				return;
			}
			
			// The pipe is opened lazily. If the open fails, the Win32 error goes to the status bar
			// and this command is dropped; the next command tries again.
			if (pipeHandle.IsInvalid)
			{
				sa.bInheritHandle = 0;
				sa.lpSecurityDescriptor = 0;
				sa.nLength = Strings.Len(sa);
				
				pipeHandle = Module1.CreateFile(PipeName, Module1.EFileAccess.GenericRead | Module1.EFileAccess.GenericWrite, Module1.EFileShare.FILE_SHARE_NONE, IntPtr.Zero, Module1.ECreationDisposition.OPEN_EXISTING, Module1.EFileAttributes.FILE_ATTRIBUTE_NORMAL, (IntPtr) 0);
				if (pipeHandle.IsInvalid)
				{
					statusLabel.Text = "invalid pipeHandle " + Conversion.Str(Marshal.GetLastWin32Error());
					return;
				}
				else
				{
					statusLabel.Text = "pipeHandle = " + pipeHandle.ToString();
				}
				
				string eventName = null;
				// One event is created for write completion and one for reads; each is attached to
				// its overlapped structure below.
				hWriteEvent = Module1.CreateEvent(ref sa, -1, 0, ref eventName);
				eventName = null;
				hReadEvent = Module1.CreateEvent(ref sa, -1, 0, ref eventName);
			}
			
			rwOverlapped.EventHandle = (IntPtr) hWriteEvent;
			
			// The length passed is the command's character count.
			bytesToWrite = Strings.Len(cmdString);
			hPipe = Module1.WriteFile(pipeHandle, s, bytesToWrite, ref dwBytesWritten, ref rwOverlapped);
			if (!hPipe.IsInvalid)
			{
				statusLabel.Text = "request = " + cmdString + " sent. Length of message = " + Conversion.Str(dwBytesWritten);
			}
			else
			{
				statusLabel.Text = "error sending request ! " + Conversion.Str(Marshal.GetLastWin32Error());
				Module1.CloseHandle(pipeHandle);
				// The closed handle is dropped, so that the next command opens the pipe again.
				pipeHandle.SetHandleAsInvalid();
				pipeHandle = new SafeFileHandle(IntPtr.Zero, true);
				return;
			}
			
			// Echoes the command between ">" markers before the reply text that follows.
			appendOutput("\r\n>" + cmdString + "\r\n>");
			pipeHasBeenRead = true;
			rOverlapped.EventHandle = (IntPtr) hReadEvent;
			
			do
			{
				int peekBytesRead = 0;
				int peekBytesLeft = 0;
				// Peeking with a zero-size buffer only reports how many bytes are waiting. The
				// loop ends when that count is 0.
				Module1.PeekNamedPipe(pipeHandle, nullBuffer, 0, ref peekBytesRead, ref bytesToRead, ref peekBytesLeft);
				if (bytesToRead == 0)
				{
					break;
				}
				// Each read takes at most 4095 bytes. For example, 5000 waiting bytes come out as
				// 4095 in one pass and 905 in the next.
				if (bytesToRead > 4095)
				{
					bytesToRead = 4095;
				}
				
				pipeReadBuffer.Length = 0;
				
				hPipe = Module1.ReadFile(pipeHandle, pipeReadBuffer, bytesToRead, ref bytesRead, ref rOverlapped);
				// Only the bytesRead characters actually read are taken from the buffer.
				sPacket = pipeReadBuffer.ToString(0, bytesRead);
				
				
				if (hPipe.IsInvalid)
				{
					break;
				}
				appendOutput(sPacket);
				
			} while (! (bytesToRead <= 0));
			
		}

		/// <summary>
		/// Picks the mode from the name: "/context/server" is a remote stream over TCP to the
		/// address (host:port) that the setting of that name in AttachFec.exe.config gives; any
		/// other name is the local pipe \\.\pipe\name, which SendCmdToFec opens on its first
		/// command. Then Timer1 starts showing what the FEC writes.
		/// </summary>
		private void openServicePipe(string fecName)
		{
			if (fecName.StartsWith("/"))
			{
				pipePortName = fecName;
				var settings = ConfigurationManager.OpenExeConfiguration(GetType().Assembly.Location).AppSettings.Settings;
				// For example, a setting value of "host:5001" gives host "host" and port 5001. A
				// missing setting or a value without ":" throws here.
				string[] address = settings[fecName].Value.Split(':');
				pipePort = int.Parse(address[1]);
				// The TcpClient constructor connects before returning, so the stream is ready when
				// Timer1 starts.
				dbgClient = new TcpClient(address[0], pipePort);
				dbgStream = dbgClient.GetStream();
			}
			else
			{
				PipeName = PipePath + fecName;
			}
			// The timer starts only after the mode is chosen, because Timer1_Tick branches on
			// pipePort.
			Timer1.Enabled = true;
		}

		private void appendOutput(string text)
		{
			outputText.AppendText(text);
			// Scrolls so the newest output stays in view.
			outputText.ScrollToCaret();
		}

		private TcpClient dbgClient = null;
		private NetworkStream dbgStream = null;
		private object dbgData = null;
		
		
		//---CreateFile flags---
		public const int FILE_SHARE_READ = 0x1;
		public const int FILE_SHARE_WRITE = 0x2;
		//
		//---CreateFile Options---
		public const int OPEN_EXISTING = 3;
		public const int FILE_ATTRIBUTE_NORMAL = 0x80;
		//
		public const int GENERIC_READ = unchecked((int) 0x80000000);
		public const int GENERIC_WRITE = 0x40000000;
		public const int GENERIC_EXECUTE = 0x20000000;
		public const int GENERIC_ALL = 0x10000000;
		
		//---DosOpen options---
		
		public const int NMPWAIT_NOWAIT = 1;
		public const int NMPWAIT_USE_DEFAULT_WAIT = 0;
		public const int NMPWAIT_WAIT_FOREVER = -1;
		
		
		//--Overides (flags and attributes)
		public const int FILE_FLAG_WRITE_THROUGH = unchecked((int) 0x80000000);
		public const int FILE_FLAG_OVERLAPPED = unchecked((int) 0x40000000);
		public const int FILE_FLAG_NO_BUFFERING = unchecked((int) 0x20000000);
		public const int FILE_FLAG_RANDOM_ACCESS = unchecked((int) 0x10000000);
		public const int FILE_FLAG_SEQUENTIAL_SCAN = unchecked((int) 0x8000000);
		public const int FILE_FLAG_DELETE_ON_CLOSE = unchecked((int) 0x4000000);
		public const int FILE_FLAG_BACKUP_SEMANTICS = unchecked((int) 0x2000000);
		public const int FILE_FLAG_POSIX_SEMANTICS = unchecked((int) 0x1000000);
		//
		
		//
		private NativeOverlapped rwOverlapped = new NativeOverlapped();
		private NativeOverlapped rOverlapped = new NativeOverlapped();
		SafeFileHandle pipeHandle = null;
		int hWriteEvent = 0;
		int hReadEvent = 0;
		
		private void sendCmd_Click(object sender, EventArgs e)
		{
			SendCmdToFec(cmdText.Text);
			// The scan position is set before storing. After "a" is stored in slot 0 and "b" is
			// sent from slot 1, pressing < shows "a".
			cmdScanPtr = cmdBufferPtr;
			//Store(cmdText.Text) --- no repeats in rolling buffer!
			if (Operators.CompareString(cmdText.Text, SharedCmdBtn, false) != 0)
			{
				SharedCmdBtn = cmdText.Text;
				cmdBuffer[cmdBufferPtr] = cmdText.Text;
				// Wraps after slot 99, so the 101st stored command overwrites the oldest.
				cmdBufferPtr = (cmdBufferPtr + 1) % 100;
			}
		}
		
		private void Timer1_Tick(object sender, EventArgs e)
		{
			int bytesToRead = default(int), bytesRead = default(int);
			SafeFileHandle hPipe = null;
			string sPacket = null;
			
			do
			{
				if (pipePort != 0)
				{// stream wait
					// Reads at most the 4097-byte buffer per pass and repeats while bytes were
					// read. With no data waiting, the count is set to 0 to end the loop.
					if (dbgStream.DataAvailable)
					{
						// dbgData is declared as object, so its Length is fetched by late binding.
						bytesToRead = dbgStream.Read((byte[]) dbgData, 0, Conversions.ToInteger(NewLateBinding.LateGet(dbgData, null, "Length", new object[]{}, null, null, null)));
						
						sPacket = Encoding.ASCII.GetString((byte[]) dbgData, 0, bytesToRead);
						appendOutput(sPacket);
					}
					else
					{
						bytesToRead = 0;
					}
				}
				else
				{
					int peekBytesRead = 0;
					int peekBytesLeft = 0;
					// Same peek, cap and read steps as the reply loop in SendCmdToFec, but here
					// they catch output that arrives between commands.
					Module1.PeekNamedPipe(pipeHandle, nullBuffer, 0, ref peekBytesRead, ref bytesToRead, ref peekBytesLeft);
					
					if (bytesToRead == 0)
					{
						break;
					}
					if (bytesToRead > 4095)
					{
						bytesToRead = 4095;
					}
					
					pipeReadBuffer.Length = 0;
					
					hPipe = Module1.ReadFile(pipeHandle, pipeReadBuffer, bytesToRead, ref bytesRead, ref rOverlapped);
					sPacket = pipeReadBuffer.ToString(0, bytesRead);
					
					
					if (hPipe.IsInvalid)
					{
						break;
					}
					appendOutput(sPacket);
				}
				
			} while (! (bytesToRead <= 0));
			
		}
		
		
		
		//---Buttons---
		
		private void dbgButton_CheckedChanged(Object eventSender, EventArgs eventArgs)
		{
			// CheckedChanged also fires on the button being unchecked, so each handler sends only
			// for the newly checked level.
			if (dbgButton.Checked)
			{
				SendCmdToFec("set debug=0");
			}
		}
		
		private void dbg1Button_CheckedChanged(Object eventSender, EventArgs eventArgs)
		{
			if (dbg1Button.Checked)
			{
				SendCmdToFec("set debug=1");
			}
		}
		
		private void dbg2Button_CheckedChanged(Object eventSender, EventArgs eventArgs)
		{
			if (dbg2Button.Checked)
			{
				SendCmdToFec("set debug=2");
			}
		}
		
		private void dbg3Button_CheckedChanged(Object eventSender, EventArgs eventArgs)
		{
			if (dbg3Button.Checked)
			{
				SendCmdToFec("set debug=3");
			}
		}
		
		private void dbg4Button_CheckedChanged(Object eventSender, EventArgs eventArgs)
		{
			if (dbg4Button.Checked)
			{
				SendCmdToFec("set debug=4");
			}
		}
		
		private void cmdHelp_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("help");
		}
		
		private void cmdClients_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get clients");
		}
		private void cmdContracts_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get contracts");
		}
		private void cmdConnections_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get connections");
		}
		private void cmdStats_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get stats");
		}
		private void cmdModules_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get modules");
		}
		private void cmdTime_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get time");
		}
		private void cmdVersion_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get version");
		}
		private void cmdSecurity_Click(System.Object eventSender, EventArgs eventArgs)
		{
			SendCmdToFec("get settings");
		}
		private void cmdText_KeyDown(System.Object eventSender, KeyEventArgs eventArgs)
		{
			// Enter does the same as the send button, but keeps its own last-command record.
			if (eventArgs.KeyCode == Keys.Return)
			{
				SendCmdToFec(cmdText.Text);
				cmdScanPtr = cmdBufferPtr;
				//Store(cmdText.Text) --- no repeats in rolling buffer!
				if (Operators.CompareString(cmdText.Text, SharedCmdKey, false) != 0)
				{
					SharedCmdKey = cmdText.Text;
					cmdBuffer[cmdBufferPtr] = cmdText.Text;
					cmdBufferPtr = (cmdBufferPtr + 1) % 100;
				}
			}
		}
		
		private void cmdBack_Click(System.Object eventSender, EventArgs eventArgs)
		{
			// Adding 99 modulo 100 steps back one slot with wrap, so 0 becomes 99. The position
			// moves only onto a non-empty slot; at the oldest command it stays put and shows that
			// command again.
			int newPosn = (cmdScanPtr + 99) % 100;
			if (Strings.Len(cmdBuffer[newPosn]) > 0)
			{
				cmdScanPtr = newPosn;
			}
			cmdText.Text = cmdBuffer[cmdScanPtr];
		}

		
		private void cmdFwd_Click(System.Object eventSender, EventArgs eventArgs)
		{
			// Steps forward one slot with wrap, so 99 becomes 0. An empty next slot leaves the
			// position unchanged.
			int newPosn = (cmdScanPtr + 1) % 100;
			if (Strings.Len(cmdBuffer[newPosn]) > 0)
			{
				cmdScanPtr = newPosn;
			}
			cmdText.Text = cmdBuffer[cmdScanPtr];
		}
		
		//----Form----
		
		private void Form1_unload(System.Object eventSender, FormClosingEventArgs eventArgs)
		{
			// Only stream mode has a client and stream to close here.
			if (pipePort != 0)
			{
               dbgStream.Close();
               dbgClient.Close();
			}
		}
	}
	
}
