/*
 * Starts the application by running the module selection form as its main window.
 */
using System;
using System.Windows.Forms;

namespace TunningModul
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new ModulSelect());
		}
	}
}
