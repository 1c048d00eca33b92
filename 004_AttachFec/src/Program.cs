using System;
using System.Windows.Forms;

namespace AttachFec
{
	static class Program
	{
		/// <summary>The start the VB application framework supplied: runs Form1, which takes the FEC
		/// name from the command line.</summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}
	}
}
