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
				// Runs a message loop with no main form, so the window stays hidden; closing the
				// form (終了) ends this loop.
				rochocoaForm.Closed += new EventHandler(ApplicationMain.rochocoaForm_Closed);
				Application.Run();
			}
			else {
				Application.Run(rochocoaForm);
			}
		}

		private static void rochocoaForm_Closed(object sender, EventArgs e)
		{
			Application.ExitThread();
		}
	}
}
