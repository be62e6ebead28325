using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RoChocoa
{
	/// <summary>
	/// Wraps one chat-program window found by the search, together with the edit box inside it that
	/// receives pasted text.
	/// </summary>
	public class Client
	{
		private const int	MAX_PATH = 260;
		private const uint	NULL = 0;
		private const uint	WM_KEYDOWN = 0x0100;
		private const uint	WM_KEYUP = 0x0101;
		private const uint	WM_SETTEXT = 0x000C;
		private const uint	GW_HWNDNEXT = 2;
		private const uint	GW_CHILD = 5;

		private const uint	VK_HOME = 0x24;	// ＨＯＭＥキー
		private const uint	VK_DELETE = 0x2E;	// ＤＥＬキー
        private const uint	VK_RETURN = 0x0D;	// Ｅｎｔｅｒキー
		private const uint	VK_SHIFT = 0x10;
		private const uint	VK_CONTROL = 0x11;
		private const uint	VK_UP = 0x26;		// 上カーソル
		private const uint	VK_DOWN = 0x28;		// 下カーソル
		private const uint	VK_TAB = 0x09;		// Ｔａｂキー

		/// <summary>
		/// Index into editBoxName; shared by all instances, so changing it changes which class name
		/// every Client matches.
		/// </summary>
		private static	int			clientType = 0;
		private static	string		classNameNow;
				string		windowNameNow;
				IntPtr			hClient;
				IntPtr			hClientBox;
		readonly string[]	editBoxName;

		[DllImport("user32")]
		public static extern void SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
		[DllImport("user32")]
		public static extern void PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
		[DllImport("user32")]
		public static extern IntPtr FindWindow(string lpClassName, uint lpWindowName);
		[DllImport("user32")]
		public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);
		[DllImport("user32")]
		public static extern IntPtr GetForegroundWindow();

		public Client(IntPtr hClient)
		{
			this.hClient = hClient;
			// The window title is read once here and is not refreshed later.
			this.windowNameNow = ( WinApi._GetWindowText(hClient, MAX_PATH) );
			// Order matches clientType: index 0 looks for "Edit" and index 1 for "TEditEx".
			this.editBoxName = new string[]{ "Edit", "TEditEx" };
		}
		
		/// <summary>
		/// Called once for each child window; the last child whose class name matches becomes
		/// hClientBox.
		/// </summary>
		public void PickupEditBox(IntPtr hChildWnd)
		{
			string className = WinApi._GetClassName(hChildWnd, MAX_PATH);
			// An out-of-range clientType throws here, so only 0 and 1 are usable.
			if ( className.CompareTo(editBoxName[clientType]) == 0 ) {
				this.hClientBox = hChildWnd;
				return;
			}
		}
		
		public void SendToClient()
		{
			IntPtr			hRoFindWindow;
			IntPtr			hFore;
			string			roClient;
			IDataObject	biCopyData;
			string			caption;

			/// 生きてるか確認
			if ( IsValidHandle() == false ) {
				return;
			}

			/// アクティブなウインドウが取得してＩＤであるか確認
			hRoFindWindow = FindWindow("Ragnarok", NULL);
			hFore = GetForegroundWindow();
			roClient = WinApi._GetClassName(hFore, MAX_PATH);
			// Only acts while the game window is in the foreground, so hotkeys pressed in other
			// programs are ignored.
			if ( roClient.CompareTo("Ragnarok") != 0 ) {
				return;
			}

			// Home then Delete are sent to the game's input before anything is pasted into the
			// chat program.
			SendMessage(hRoFindWindow, WM_KEYDOWN, VK_HOME, 0);
			SendMessage(hRoFindWindow, WM_KEYUP, VK_HOME, 0);
			SendMessage(hRoFindWindow, WM_KEYDOWN, VK_DELETE, 0);
			SendMessage(hRoFindWindow, WM_KEYUP, VK_DELETE, 0);

			// Returns early and leaves the clipboard as it is when it holds no text.
			biCopyData = Clipboard.GetDataObject();
			if ( biCopyData.GetDataPresent(DataFormats.Text)) {
				caption = (string)biCopyData.GetData(DataFormats.Text);
				WinApi._SendMessageSetText(hClientBox, WM_SETTEXT, NULL, caption);
				// Enter is posted rather than sent, so it is queued behind WM_SETTEXT and the box
				// already holds the text.
				PostMessage(hClientBox, WM_KEYDOWN, VK_RETURN, 0);
				PostMessage(hClientBox, WM_KEYUP, VK_RETURN, 0);
			}
			else {
				return;
			}

			/// clipboardの初期化
			Clipboard.SetDataObject("");
		}

		public bool IsValidHandle()
		{
			string className = WinApi._GetClassName(hClient, MAX_PATH);
			// An empty class name means the handle no longer names a live window.
			if ( className.Length == 0 ) {
				return false;
			}
			if ( className.CompareTo(classNameNow) != 0 ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Up becomes Ctrl+Shift+Tab, Down becomes Ctrl+Tab, and any other key becomes Ctrl plus
		/// that key.
		/// </summary>
		public void ChangeChannel(uint vk_key)
		{
			// Ctrl is held for the whole sequence and released last, so the target window sees a
			// Ctrl chord.
			PostMessage(hClientBox, WM_KEYDOWN, VK_CONTROL, 0);
			if ( vk_key == VK_UP ) {
				PostMessage(hClientBox, WM_KEYDOWN, VK_SHIFT, 0);
				PostMessage(hClientBox, WM_KEYDOWN, VK_TAB, 0);
				PostMessage(hClientBox, WM_KEYUP, VK_TAB, 0);
				PostMessage(hClientBox, WM_KEYUP, VK_SHIFT, 0);
			}
			else if ( vk_key == VK_DOWN ) {
				PostMessage(hClientBox, WM_KEYDOWN, VK_TAB, 0);
				PostMessage(hClientBox, WM_KEYUP, VK_TAB, 0);
			}
			else {
				PostMessage(hClientBox, WM_KEYDOWN, vk_key, 0);
				PostMessage(hClientBox, WM_KEYUP, vk_key, 0);
			}
			PostMessage(hClientBox, WM_KEYUP, VK_CONTROL, 0);
		}

		public static int ClientType {
			set { clientType = value; }
		}
		public static string ClassName {
            get {
				return classNameNow;
			}
			set {
				classNameNow = value;
			}
		}
		public string WindowName {
            get {
				return windowNameNow;
            }
			set {
				windowNameNow = value;
			}
		}

		public IntPtr HClient {
			get { return hClient; }
		}
	}
}
