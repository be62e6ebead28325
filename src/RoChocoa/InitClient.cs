/*
 * Finds chat client windows of one kind among the top-level windows, keeps them in a fixed table
 * of Client objects and mirrors their titles into a ListBox. SearchAndSet rebuilds the table by
 * zeroing clientNum and calling the native GetHWnd, so the table refills only if PickupClient runs
 * during that call; PickupClient filters each handle with IsClient before CreateClientObj appends
 * it. ClientChecker is the periodic check and calls SearchAndSet only when the table looks stale.
 * ChangeClient binds the static sendMessage delegate to the chosen entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RoChocoa{
	public class InitClient{

		//呼び出され形式の指定
		public delegate void Choose();
		/// <summary>
		/// Stays null until ChangeClient gets an index inside the table; later out-of-range indexes
		/// leave the last binding in place.
		/// </summary>
		public static Choose sendMessage;
		
		[DllImport("user32", EntryPoint = "FindWindow")]
		public static extern IntPtr FindWindow(string lpClassName, uint lpWindowName);
		[DllImport("user32", EntryPoint = "GetWindow")]
		public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);
		[DllImport("GetHWnd", EntryPoint = "GetHWnd")]
		public static extern bool GetHWnd(IntPtr calledHWnd);
		[DllImport("GetHWnd", EntryPoint = "GetChildHWnd")]
		public static extern bool GetChildHWnd(IntPtr calledHWndChild,IntPtr hClient);
		
		static readonly int MAX_CLIENT_NUM = 32;
		static readonly int MAX_PATH = 260;
		static readonly uint NULL = 0;
		static readonly uint GW_HWNDFIRST = 0;
		static readonly uint GW_HWNDNEXT = 2;
		
		/// <summary>
		/// Both arrays are indexed by clientType, in the same order as UserData.ClientName: 0 for
		/// CHOCOA, 1 for LimeChat.
		/// </summary>
		static readonly string[] classNameProtoType = {"Afx:400000:b:10011:6:","TMainForm"};
		static readonly string[] windowNameProtoType = {"- CHOCOA", "- LimeChat"};
		
		//監視対象のクライアントの種類
		static int clientType = 0;
		//使用中のクライアントの数
		static int clientNum = 0;
		//クライアント情報を格納するリスト
		public static Client[] clientObj = new Client[MAX_CLIENT_NUM];
		//現在選択しているクライアント
		static int clientSelected = 0;
		//ROクライアントのハンドル
		static IntPtr hRoClient = IntPtr.Zero;
		
		public static int ClientType{
			get{return clientType;}
			set{clientType = value;}
		}
		
		public static int ClientNum{
			get{return clientNum;}
			set{if((0 <= value)
			    && (value < MAX_CLIENT_NUM)){
					clientNum = value;
				}}
		}
		
		public static IntPtr HRoClient{
			get{return hRoClient;}
			set{hRoClient = value;}
		}
		
		public static void PickupClient(IntPtr hTemp){
			if(IsClient(hTemp)){
				CreateClientObj(hTemp);
			}
		}
		
		/// <summary>
		/// A window counts as a client when its class name begins with the prototype class for
		/// clientType and its title contains the prototype window name; with clientType 1, a class
		/// starting "TMainForm" and a title containing "- LimeChat" passes.
		/// </summary>
		static bool IsClient(IntPtr hTemp){
			if(WinApi._GetClassName(hTemp, MAX_PATH).Length
			   < classNameProtoType[clientType].Length){
				return false;
			}
			if(WinApi._GetClassName(hTemp, MAX_PATH).IndexOf(classNameProtoType[clientType]) == 0){
				if(WinApi._GetWindowText(hTemp, MAX_PATH).IndexOf(windowNameProtoType[clientType]) >= 0){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Fills slot clientNum, then advances it; the first entry found also fixes Client's static
		/// type and class name, which ClientChecker later hands to FindWindow.
		/// </summary>
		static void CreateClientObj(IntPtr hClient){
			clientObj[clientNum] = new Client(hClient);
			if(clientNum==0){
				Client.ClientType	= clientType;
				Client.ClassName	= WinApi._GetClassName(hClient, MAX_PATH);
			}
			GetChildHWnd(HRoClient, hClient);
			clientNum++;
		}
		
		public static void SearchAndSet(ListBox ListBox1){
			IntPtr hCurrentClient;
			// The selection is remembered by window handle, not by index, so it survives a rebuild
			// that finds the windows in another order.
			if(0 <= ListBox1.SelectedIndex && ListBox1.SelectedIndex < clientNum){
				hCurrentClient	= clientObj[ListBox1.SelectedIndex].HClient;
			} else {
				hCurrentClient	= IntPtr.Zero;
			}
			clientNum = 0;
			GetHWnd(hRoClient);
			ListBox1.BeginUpdate();
			ListBox1.Items.Clear();
			for(int i=0; i<clientNum; i++){
				ListBox1.Items.Add(clientObj[i].WindowName);
			}
			if(clientNum == 0){
				ListBox1.SelectionMode = SelectionMode.None;
				ListBox1.Items.Add(Enum.GetName(typeof(UserData.ClientName), clientType)+"が見つかりません。");
			}
			if(clientNum > 0) {
				ListBox1.SelectionMode = SelectionMode.One;
				bool reselected = false;
				for(int i=0; i<clientNum; i++){
					if(hCurrentClient == clientObj[i].HClient){
						ListBox1.SelectedIndex = i;
						reselected = true;
						break;
					}
				}
				if(!reselected){
					ListBox1.SelectedIndex = 0;
				}
			}
			ListBox1.EndUpdate();
			// With nothing found, the list is in SelectionMode.None and SelectedIndex is -1, so
			// ChangeClient leaves sendMessage as it was.
			ChangeClient(ListBox1.SelectedIndex);
		}
		
		public static void ChangeClient(int clientObjIndex){
			clientSelected = clientObjIndex;
			if(0 <= clientObjIndex && clientObjIndex < ClientNum){
				sendMessage = new Choose(clientObj[clientObjIndex].SendToClient);
			}
		}
		
		public static void ClientChecker(ListBox ListBox1){
			if(clientNum == 0){
				SearchAndSet(ListBox1);
				return;
			}
			for(int i=0; i<clientNum; i++){
				if(clientObj[i].IsValidHandle() == false){
					SearchAndSet(ListBox1);
					return;
				}
			}
			// Passing 0 as the window name gives FindWindow a null pointer, so it matches by class
			// only; GW_HWNDFIRST then moves to the first window at that z-order level, where the
			// walk starts.
			IntPtr hTemp = FindWindow(Client.ClassName, NULL);
			hTemp = GetWindow(hTemp, GW_HWNDFIRST);
			while(IsClient(hTemp) == false){	//clientの最初を探す
				hTemp = GetWindow(hTemp, GW_HWNDNEXT);
				if(hTemp == IntPtr.Zero){
					SearchAndSet(ListBox1);
					return;
				}
			}
			// Counting stops at MAX_CLIENT_NUM. With clientNum 2, reaching the list end after
			// three matches forces a rescan, while two or fewer break out and keep the table.
			int count = 1;
			while(count < MAX_CLIENT_NUM){		//clientの数を数える
				hTemp = GetWindow(hTemp, GW_HWNDNEXT);
				if(IsClient(hTemp)){
					count++;
				}
				if(hTemp == IntPtr.Zero){
					if(count <= clientNum){
						break;
					} else {
						SearchAndSet(ListBox1);
						return;
					}
				}
			}
			
			bool nameChanged = false;
			string name;
			// Titles can change while handles stay valid, so each is reread and the list is
			// rebuilt only if one differs, restoring the old selection when in range, else 0.
			for(int i=0; i<clientNum; i++){
				name = WinApi._GetWindowText(clientObj[i].HClient, MAX_PATH);
				if(clientObj[i].WindowName != name){
					clientObj[i].WindowName = name;
					nameChanged = true;
				}
			}
			if(nameChanged){
				int sel = 0;
				if(0 <= ListBox1.SelectedIndex && ListBox1.SelectedIndex < clientNum){
					sel = ListBox1.SelectedIndex;
				}
				ListBox1.BeginUpdate();
				ListBox1.Items.Clear();
				for(int i=0; i<clientNum; i++){
					ListBox1.Items.Add(clientObj[i].WindowName);
				}
				ListBox1.SelectedIndex = sel;
				ListBox1.EndUpdate();
			}
			return;
		}
	}
}
