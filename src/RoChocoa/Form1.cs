using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FileAccessControl;
using System.Diagnostics;

namespace RoChocoa
{
	public class Form1 : System.Windows.Forms.Form
	{
		private const int	MAX_PATH = 260;
		private const uint	WM_USER = 0x0400;
		private const uint	WM_USER_HWND = WM_USER + 30;
		private const uint	WM_USER_HWND_CHILD = WM_USER + 40;
		private const uint	WM_USER_SHIFTENTER = WM_USER + 100;
		private const uint	WM_USER_CTRLCURSOL = WM_USER + 110;
		private const uint	WM_USER_CTRLNUM = WM_USER + 120;
		private const uint	WM_USER_CTRLPAGE = WM_USER + 130;
		private const uint	WM_USER_WINAPPS = WM_USER + 200;

		private const uint	VK_PRIOR = 0x21;		// page up
		private const uint	VK_NEXT = 0x22;			// page down
		private const uint	VK_LEFT = 0x25;			// ←
		private const uint	VK_UP = 0x26;			// ↑
		private const uint	VK_RIGHT = 0x27;		// →
		private const uint	VK_DOWN = 0x28;			// ↓
		private const uint	VK_LWIN = 0x5B;			// winキー(左側)
		private const uint	VK_RWIN = 0x5C;			// winキー(右側)
		private const uint	VK_APPS = 0x5D;			// Application Key

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button taskTrayButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox ListBox1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel3;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuListControl;
		private System.Windows.Forms.MenuItem menuStart;
		private System.Windows.Forms.MenuItem menuStop;
		private System.Windows.Forms.MenuItem menuBar1;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuListOption;
		private System.Windows.Forms.MenuItem menuFinder;
		private System.Windows.Forms.MenuItem menuOption;
		private System.Windows.Forms.MenuItem menuListHelp;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuVersion;
		private System.Windows.Forms.NotifyIcon notifyIcon2;
		private System.Windows.Forms.ContextMenu taskTrayMenu1;
		private System.Windows.Forms.MenuItem contextMenuOpen;
		private System.Windows.Forms.MenuItem contextMenuOption;
		private System.Windows.Forms.MenuItem contextMenuBar1;
		private System.Windows.Forms.MenuItem contextMenuExit;

		private bool bHiddenWindow;
		private bool bUseTaskTray;
		private bool bUseTimer;
		private int	intervalTime;
		private bool bCtrlCursol;
		private bool bCtrlNum;
		private bool bCtrlPage;
		private int clientType;
		private Timer searchTimer1;
		private IntPtr		hWnd;
		private readonly bool bStartHiddenWindow;

		[DllImport("HookKey")]
		public static extern	int		SetHook(IntPtr hParentWindow);
		[DllImport("HookKey")]
		public static extern	int		ResetHook();

		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Reading Handle creates the window handle here, so it exists before the hook below is
			// given it.
			hWnd = Handle;
			// The hook's custom messages (WM_USER_*) reach this window through the handle
			// registered here and passed to SetHook.
			InitClient.HRoClient = hWnd;
			InitUserData();
			SetNotify();
			SetClientType();
            // SetClientType has already run a first client search; the timer only keeps the list
            // up to date after that.
            SetTimer();
            SetHook(hWnd);

			// Setting Visible before Application.Run has no effect on a later
			// Application.Run(form); Main chooses a run mode from StartHiddenWindow instead.
			if ( bHiddenWindow == true ) {
				Visible = false;
			}

			bStartHiddenWindow = bHiddenWindow;
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unhooks and saves settings on every dispose, including the finalizer path where
			// disposing is false.
			ResetHook();
			SaveUserData();
			
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Mono's NotifyIcon does not join the container it is given; left to its
				// finalizer, it blocks the end of the process while a tray is running.
				notifyIcon2.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager	resources = new System.Resources.ResourceManager(typeof(Form1));

			ListBox1 = new System.Windows.Forms.ListBox();
			mainMenu1 = new System.Windows.Forms.MainMenu();
			menuListControl = new System.Windows.Forms.MenuItem();
			menuStart = new System.Windows.Forms.MenuItem();
			menuStop = new System.Windows.Forms.MenuItem();
			menuBar1 = new System.Windows.Forms.MenuItem();
			menuDelete = new System.Windows.Forms.MenuItem();
			menuExit = new System.Windows.Forms.MenuItem();
			menuListOption = new System.Windows.Forms.MenuItem();
			menuFinder = new System.Windows.Forms.MenuItem();
			menuOption = new System.Windows.Forms.MenuItem();
			menuListHelp = new System.Windows.Forms.MenuItem();
			menuHelp = new System.Windows.Forms.MenuItem();
			menuVersion = new System.Windows.Forms.MenuItem();
			label1 = new System.Windows.Forms.Label();
			statusBar1 = new System.Windows.Forms.StatusBar();
			statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
			statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			taskTrayButton = new System.Windows.Forms.Button();
			taskTrayMenu1 = new System.Windows.Forms.ContextMenu();
			contextMenuOpen = new System.Windows.Forms.MenuItem();
			contextMenuOption = new System.Windows.Forms.MenuItem();
			contextMenuBar1 = new System.Windows.Forms.MenuItem();
			contextMenuExit = new System.Windows.Forms.MenuItem();
			notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
			searchTimer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			this.SuspendLayout();
			// 
			// ListBox1
			// 
			this.ListBox1.ItemHeight = 12;
			this.ListBox1.Location = new System.Drawing.Point(8, 16);
			this.ListBox1.Name = "ListBox1";
			this.ListBox1.Size = new System.Drawing.Size(192, 52);
			this.ListBox1.TabIndex = 1;
			this.ListBox1.SelectedIndexChanged += new System.EventHandler(this.ListBox1_SelectedIndexChanged);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuListControl,
																					  this.menuListOption,
																					  this.menuListHelp});
			// 
			// menuListControl
			// 
			this.menuListControl.Index = 0;
			this.menuListControl.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuStart,
																							this.menuStop,
																							this.menuBar1,
																							this.menuDelete,
																							this.menuExit});
			this.menuListControl.Text = "操作(&C)";
			// 
			// menuStart
			// 
			this.menuStart.Checked = true;
			this.menuStart.Index = 0;
			this.menuStart.Text = "開始(&S)";
			this.menuStart.Click += new System.EventHandler(this.menuStart_Click);
			// 
			// menuStop
			// 
			this.menuStop.Index = 1;
			this.menuStop.Text = "停止(&T)";
			this.menuStop.Click += new System.EventHandler(this.menuStop_Click);
			// 
			// menuBar1
			// 
			this.menuBar1.Index = 2;
			this.menuBar1.Text = "-";
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 3;
			this.menuDelete.Text = "Windowの消去";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuExit
			// 
			this.menuExit.Index = 4;
			this.menuExit.Text = "プログラムの終了(&X)";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuListOption
			// 
			this.menuListOption.Index = 1;
			this.menuListOption.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuFinder,
																							this.menuOption});
			this.menuListOption.Text = "設定(&O)";
			// 
			// menuFinder
			// 
			this.menuFinder.Index = 0;
			this.menuFinder.Text = "CHOCOAの検索(&F)";
			this.menuFinder.Click += new System.EventHandler(this.menuFinder_Click);
			// 
			// menuOption
			// 
			this.menuOption.Index = 1;
			this.menuOption.Text = "設定(&O)";
			this.menuOption.Click += new System.EventHandler(this.menuOption_Click);
			// 
			// menuListHelp
			// 
			this.menuListHelp.Index = 2;
			this.menuListHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuHelp,
																						 this.menuVersion});
			this.menuListHelp.Text = "ヘルプ(&H)";
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 0;
			this.menuHelp.Text = "使い方(&H)";
			this.menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
			// 
			// menuVersion
			// 
			this.menuVersion.Index = 1;
			this.menuVersion.Text = "バージョン(&V)";
			this.menuVersion.Click += new System.EventHandler(this.menuVersion_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "対象のクライアントを選んでください。";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 67);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel3,
																						  this.statusBarPanel1});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(210, 16);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 3;
			this.statusBar1.Text = "作動中";
			// 
			// statusBarPanel3
			// 
			this.statusBarPanel3.Text = "作動中";
			this.statusBarPanel3.Width = 80;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Text = "CHOCOAゲット";
			this.statusBarPanel1.Width = 136;
			// 
			// taskTrayButton
			// 
			this.taskTrayButton.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.taskTrayButton.Location = new System.Drawing.Point(184, 0);
			this.taskTrayButton.Name = "taskTrayButton";
			this.taskTrayButton.Size = new System.Drawing.Size(16, 16);
			this.taskTrayButton.TabIndex = 4;
			this.taskTrayButton.Text = "↓";
			this.taskTrayButton.Click += new System.EventHandler(this.taskTrayButton_Click);
			// 
			// taskTrayMenu1
			// 
			this.taskTrayMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.contextMenuOpen,
																						  this.contextMenuOption,
																						  this.contextMenuBar1,
																						  this.contextMenuExit});
			// 
			// contextMenuOpen
			// 
			this.contextMenuOpen.DefaultItem = true;
			this.contextMenuOpen.Index = 0;
			this.contextMenuOpen.Text = "開く(&P)";
			this.contextMenuOpen.Click += new System.EventHandler(this.contextMenuOpen_Click);
			// 
			// contextMenuOption
			// 
			this.contextMenuOption.Index = 1;
			this.contextMenuOption.Text = "設定(&O)";
			this.contextMenuOption.Click += new System.EventHandler(this.contextMenuOption_Click);
			// 
			// contextMenuBar1
			// 
			this.contextMenuBar1.Index = 2;
			this.contextMenuBar1.Text = "-";
			// 
			// contextMenuExit
			// 
			this.contextMenuExit.Index = 3;
			this.contextMenuExit.Text = "終了(&X)";
			this.contextMenuExit.Click += new System.EventHandler(this.contextMenuExit_Click);
			// 
			// notifyIcon2
			// 
			this.notifyIcon2.ContextMenu = this.taskTrayMenu1;
			this.notifyIcon2.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon2.Icon")));
			this.notifyIcon2.Text = "RoChocoa";
			this.notifyIcon2.DoubleClick += new System.EventHandler(this.OnDoubleClicked_notifyIcon2);
			// 
			// searchTimer1
			// 
			this.searchTimer1.Interval = 1000;
			this.searchTimer1.Tick += new System.EventHandler(this.SearchTimer1_Tick);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(210, 83);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.taskTrayButton,
																		  this.statusBar1,
																		  this.label1,
																		  this.ListBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "RoChocoa";
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        private void InitUserData()
        {
			UserData	userData = new UserData();

			userData.Load();
			DesktopLocation = userData.location;
			bUseTaskTray = userData.tasktray;
			bHiddenWindow = userData.window;
			bUseTimer = userData.timer;
			intervalTime = userData.interval;
			bCtrlCursol = userData.ctrlcursol;
			bCtrlNum = userData.ctrlnum;
			bCtrlPage = userData.ctrlpage;
			clientType = userData.clienttype;

			InitClient.ClientType = clientType;
		}

		private void SaveUserData()
		{
			UserData	userData = new UserData();

			userData.location = DesktopLocation;
			userData.tasktray = bUseTaskTray;
			userData.window = bHiddenWindow;
			userData.timer = bUseTimer;
			userData.interval = intervalTime;
			userData.ctrlcursol = bCtrlCursol;
			userData.ctrlnum = bCtrlNum;
			userData.ctrlpage = bCtrlPage;
			userData.clienttype = clientType;
			userData.Save();
		}

		/// <summary>
		/// intervalTime goes straight into Timer.Interval, which throws when the value is below 1.
		/// </summary>
		private void SetTimer()
		{
            searchTimer1.Interval = intervalTime;
            if ( bUseTimer == true ) {
				searchTimer1.Enabled = true;
			}
			else {
                searchTimer1.Enabled = false;
			}
		}

		private void SetNotify()
		{
			if ( bUseTaskTray == true ) {
				ShowInTaskbar = false;
				notifyIcon2.Visible = true;
				menuDelete.Enabled = true;
				taskTrayButton.Enabled = true;
			}
			else {
				ShowInTaskbar = true;
				notifyIcon2.Visible = false;
				menuDelete.Enabled = false;
				taskTrayButton.Enabled = false;
			}
			// Switching ShowInTaskbar can recreate the window with a new handle, so the handle is
			// read again and registered again.
			hWnd = Handle;
			InitClient.HRoClient = hWnd;
		}

		private void SetOption()
		{
			OptionDialog	dialog = new OptionDialog();
			Point			loc = new Point( DesktopLocation.X + 20, DesktopLocation.Y + 20);
			
			dialog.DesktopLocation = loc;

			dialog.UseTaskTray = bUseTaskTray;
			dialog.HiddenWindow = bHiddenWindow;
			dialog.AutoSearch = bUseTimer;
			dialog.IntervalTime = intervalTime;
			dialog.CtrlCursol = bCtrlCursol;
			dialog.CtrlNum = bCtrlNum;
			dialog.CtrlPage = bCtrlPage;
			dialog.ClientType = clientType;
			dialog.ShowDialog();

			// Settings are applied and saved only on OK; Cancel leaves everything as it was.
			if ( dialog.DialogResult == DialogResult.OK ) {
				bUseTaskTray = dialog.UseTaskTray;
				bHiddenWindow = dialog.HiddenWindow;
				bUseTimer = dialog.AutoSearch;
				intervalTime = dialog.IntervalTime;
				bCtrlCursol = dialog.CtrlCursol;
				bCtrlNum = dialog.CtrlNum;
				bCtrlPage = dialog.CtrlPage;
				clientType = dialog.ClientType;
				SaveUserData();
				SetTimer();
                SetNotify();
				// The hook posts to the handle it was given, and SetNotify may have made a new one.
				if ( menuStart.Checked == true ) {
					ResetHook();
					SetHook(hWnd);
				}
                SetClientType();
			}
			dialog.Dispose();
		}

		private void SetClientType()
		{
			// clientType indexes the UserData.ClientName enum by value; with no matching name,
			// GetName returns null and the text loses the name.
			this.label1.Text = "対象の" + Enum.GetName(typeof(UserData.ClientName), clientType) + "を選んでください。";
			this.menuFinder.Text = Enum.GetName(typeof(UserData.ClientName), clientType) + "の検索(&F)";
			InitClient.ClientType = clientType;
			InitClient.SearchAndSet(ListBox1);
			if ( InitClient.ClientNum == 0 ) {
				statusBarPanel1.Text = Enum.GetName(typeof(UserData.ClientName), clientType) + "がないよ～";
			}
			else {
				statusBarPanel1.Text = Enum.GetName(typeof(UserData.ClientName), clientType) + "ゲット";
			}
		}

		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		///
		///		Button & MouseEvent
		///
		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

        private void taskTrayButton_Click(object sender, System.EventArgs e)
        {
            // Hiding the window is only reachable when the tray icon is on, since this button is
            // disabled otherwise.
            Visible = false;
        }

		private void ListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitClient.ChangeClient(ListBox1.SelectedIndex);
		}


		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		///
		///		メニューイベント
		///
		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

		private void menuStart_Click(object sender, System.EventArgs e)
		{
			menuStart.Checked = true;
			menuStop.Checked = false;
			statusBarPanel3.Text = "作動中";
			// Removes any hook first, so pressing Start twice does not install a second one.
			ResetHook();
			SetHook(hWnd);
		}

		private void menuStop_Click(object sender, System.EventArgs e)
		{
			menuStart.Checked = false;
			menuStop.Checked = true;
			statusBarPanel3.Text = "停止中";
			ResetHook();
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			Visible = false;
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuFinder_Click(object sender, System.EventArgs e)
		{
			InitClient.SearchAndSet(ListBox1);
		}

		private void menuOption_Click(object sender, System.EventArgs e)
		{
			SetOption();
		}

		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			// A relative path, so it is resolved against the current working directory.
			string	htmlPath = "index.html";
			try {
				Process.Start(htmlPath);
			}
			catch ( System.ComponentModel.Win32Exception ) {
				// Mono does not hand a document that is not a program to xdg-open itself.
				Process.Start("xdg-open", htmlPath);
			}
		}

		private void menuVersion_Click(object sender, System.EventArgs e)
		{
			VersionDialog	dialog = new VersionDialog();
			Point			loc = new Point( DesktopLocation.X + 20, DesktopLocation.Y + 20);

			dialog.DesktopLocation = loc;
			dialog.ShowDialog();
			dialog.Dispose();
		}

		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		///
		///		タスクトレイメニューイベント
		///
		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

		private void contextMenuOpen_Click(object sender, System.EventArgs e)
		{
			Visible = true;
			Activate();
		}

		private void contextMenuOption_Click(object sender, System.EventArgs e)
		{
			SetOption();
		}

		private void contextMenuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void OnDoubleClicked_notifyIcon2(object sender, System.EventArgs e)
		{
			Visible = true;
			Activate();
		}

		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		///
		///		Timer イベント
		///
		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		/* SearchTimer1_Tick */
		private void SearchTimer1_Tick(object sender, System.EventArgs e)
		{
            InitClient.ClientChecker(ListBox1);
			if ( InitClient.ClientNum == 0 ) {
				statusBarPanel1.Text = Enum.GetName(typeof(UserData.ClientName), clientType) + "がないよ～";
			}
			else {
				statusBarPanel1.Text = Enum.GetName(typeof(UserData.ClientName), clientType) + "ゲット";
			}
		}

		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		///
		///		WndProc (無条件割り込みイベント)
		///
		///＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		/* WndProc */
		protected override void WndProc(ref Message m)
		{
            switch(m.Msg) {
				//親ウインドウ登録
				case ((int)WM_USER_HWND):
					InitClient.PickupClient(m.WParam);
					break;

				//エディットボックス登録 ＞子ウインドウの中から対象のエディットボックスを１つ選択
				case ((int)WM_USER_HWND_CHILD):
					// Registers edit-box candidates on the client at index ClientNum, the slot for
					// the client currently being picked up.
					InitClient.clientObj[InitClient.ClientNum].PickupEditBox(m.WParam);
					break;

				//エンターキーメッセージ送信
				case ((int)WM_USER_SHIFTENTER):
					// Does nothing until a client is selected in the list.
					if ( ListBox1.SelectedIndex != -1) {
						InitClient.sendMessage();
					}
					break;

				//カーソルキーメッセージ送信
				case ((int)WM_USER_CTRLCURSOL):
					if ( bCtrlCursol == true ) {
						if ( ListBox1.SelectedIndex != -1 ) {
							if ( (int)m.WParam == VK_LEFT || (int)m.WParam == VK_RIGHT) {
								if ( (int)m.WParam == VK_LEFT ) {
									// Left and Right move the selection and stop at the ends of
									// the list without wrapping.
									if ( ListBox1.SelectedIndex > 0 ) {
										ListBox1.SelectedIndex--;
									}
								}
								else if ( (int)m.WParam == VK_RIGHT ) {
									if ( ListBox1.SelectedIndex < ListBox1.Items.Count - 1) {
										ListBox1.SelectedIndex++;
									}
								}
								InitClient.ChangeClient(ListBox1.SelectedIndex);
							}
							if ( (int)m.WParam == VK_UP || (int)m.WParam == VK_DOWN) {
								// Up and Down switch the chat channel inside the selected client.
								InitClient.clientObj[ListBox1.SelectedIndex].ChangeChannel((uint)m.WParam);
							}
						}
					}
					break;
					
				//チャンネル切り替えメッセージ送信
				case ((int)WM_USER_CTRLNUM):
					if ( bCtrlNum == true ) {
						if ( ListBox1.SelectedIndex != -1 ) {
							// WParam is passed through as the key that ChangeChannel combines with
							// Ctrl.
							InitClient.clientObj[ListBox1.SelectedIndex].ChangeChannel((uint)m.WParam);
						}
					}
					break;
				
				//クライアントチェンジ
				case ((int)WM_USER_CTRLPAGE):
					if ( bCtrlPage == true ) {
						if ( (int)m.WParam == VK_PRIOR ) {
							// Page Up and Page Down cycle the client type through 0 and 1,
							// wrapping at both ends; for example, 1 followed by Page Up becomes 0.
							clientType++;
							if ( clientType >= (int)UserData.ClientName.EndNum ) {
								clientType = 0;
							}
						}
						if ( (int)m.WParam == VK_NEXT ) {
							clientType--;
							if ( clientType < 0 ) {
								clientType = (int)UserData.ClientName.EndNum - 1;
							}
						}
						// Refreshes the labels and searches again for the new type; the setting is
						// saved on the next dispose.
						SetClientType();
					}
					break;
			}
            //下位クラスへメッセージを送る
            base.WndProc(ref m);
		}

		/// <summary>
		/// The setting as it was at startup, fixed when the form is constructed; later option
		/// changes do not affect it.
		/// </summary>
		public bool StartHiddenWindow {
			get { return bStartHiddenWindow; }
		}
		public int ClientType {
			get { return clientType; }
		}

	}
}
