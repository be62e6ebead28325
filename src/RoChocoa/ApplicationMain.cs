using System;
using System.Windows.Forms;

namespace RoChocoa
{
	public class ApplicationMain
	{
		/// <summary>
		/// アプリケーションのメインエントリポイント
		/// </summary>
		[STAThread]
		public static void  Main() 
		{
			// Building the form runs its constructor, which loads settings, installs the key hook
			// and searches for clients, so StartHiddenWindow is known before the message loop
			// starts.
			Form1 rochocoaForm = new Form1();
			if ( rochocoaForm.StartHiddenWindow ) {
				// Runs a message loop with no main form: the window stays hidden and closing it
				// does not end this loop.
				Application.Run();
			}
			else {
				Application.Run(rochocoaForm);
			}
		}
	}
}
