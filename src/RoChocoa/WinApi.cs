using System;
using System.Text;
using System.Runtime.InteropServices;

namespace RoChocoa
{
	/// <summary>
	/// user32 calls that pass strings, wrapped so callers get the text back as a string.
	/// </summary>
	public class WinApi
	{
		[DllImport("user32")]
		private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
		[DllImport("user32")]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32")]
		private static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, string lParam);

		/// <summary>
		/// An empty string when the call copies nothing.
		/// </summary>
		public static string _GetWindowText(IntPtr hWnd, int nMaxCount)
		{
			StringBuilder	buf = new StringBuilder(nMaxCount);

			if ( GetWindowText(hWnd, buf, nMaxCount) == 0 ) {
				return "";
			}
			return buf.ToString();
		}

		public static string _GetClassName(IntPtr hWnd, int nMaxCount)
		{
			StringBuilder	buf = new StringBuilder(nMaxCount);

			if ( GetClassName(hWnd, buf, nMaxCount) == 0 ) {
				return "";
			}
			return buf.ToString();
		}

		/// <summary>
		/// Sends the string as lParam, as WM_SETTEXT expects.
		/// </summary>
		public static void _SendMessageSetText(IntPtr hWnd, uint Msg, uint wParam, string lParam)
		{
			SendMessage(hWnd, Msg, wParam, lParam);
		}
	}
}
