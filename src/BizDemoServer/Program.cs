/*
 * Starts the Windows Forms message loop with the main form shown.
 */
using System;
using System.Windows.Forms;

namespace BizDemoServer
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
