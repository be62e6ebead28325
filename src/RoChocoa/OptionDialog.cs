/*
 * Modal settings form: the caller fills it through the properties, whose setters push each value
 * into its control, then shows it and reads the properties back after OK. The getters return
 * backing fields that only ok_Click copies from the controls, so after Cancel they still hold what
 * the caller set. The CheckedChanged handlers keep dependent controls in step: the hidden-window
 * box is usable only with the task tray box checked, and the interval box only with auto search
 * checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RoChocoa{
	public class OptionDialog : System.Windows.Forms.Form{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox editBoxIntervalTime;
		private System.Windows.Forms.GroupBox groupBoxHotKey;
		private System.Windows.Forms.CheckBox checkBoxAutoChoice;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBoxUseTaskTray;
		private System.Windows.Forms.CheckBox checkBoxHiddenWindow;
		private System.Windows.Forms.CheckBox checkBoxAutoSearch;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxClientType;
		private System.Windows.Forms.RadioButton radioButtonChocoa;
		private System.Windows.Forms.RadioButton radioButtonLimeChat;
		private System.Windows.Forms.CheckBox checkBoxCtrlCursol;
		private System.Windows.Forms.CheckBox checkBoxCtrlNum;
		private System.Windows.Forms.CheckBox checkBoxCtrlPage;

		/// <summary>
		/// Backing fields for the public properties, written only by their setters and by ok_Click.
		/// </summary>
		private bool tasktray = false;
		private bool window = false;
		private bool timer = false;
		private int interval;
		private bool ctrlcursol = false;
		private bool ctrlnum = false;
		private bool ctrlpage = false;
		private int clienttype = 0;
		private System.ComponentModel.IContainer components = null;
		
		public OptionDialog(){
			InitializeComponent();
		}
		protected override void Dispose(bool disposing){
			if(disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent(){
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.editBoxIntervalTime = new System.Windows.Forms.TextBox();
			this.checkBoxAutoChoice = new System.Windows.Forms.CheckBox();
			this.checkBoxCtrlCursol = new System.Windows.Forms.CheckBox();
			this.checkBoxCtrlNum = new System.Windows.Forms.CheckBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.groupBoxHotKey = new System.Windows.Forms.GroupBox();
			this.checkBoxCtrlPage = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBoxUseTaskTray = new System.Windows.Forms.CheckBox();
			this.checkBoxHiddenWindow = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoSearch = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxClientType = new System.Windows.Forms.GroupBox();
			this.radioButtonChocoa = new System.Windows.Forms.RadioButton();
			this.radioButtonLimeChat = new System.Windows.Forms.RadioButton();
			this.groupBoxHotKey.SuspendLayout();
			this.groupBoxClientType.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(136, 288);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(64, 24);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.ok_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 288);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// editBoxIntervalTime
			// 
			this.editBoxIntervalTime.Location = new System.Drawing.Point(136, 88);
			this.editBoxIntervalTime.Name = "editBoxIntervalTime";
			this.editBoxIntervalTime.Size = new System.Drawing.Size(64, 19);
			this.editBoxIntervalTime.TabIndex = 5;
			this.editBoxIntervalTime.Text = "1000";
			this.editBoxIntervalTime.TextChanged += new System.EventHandler(this.intervalTime_TextChanged);
			// 
			// checkBoxAutoChoice
			// 
			this.checkBoxAutoChoice.Enabled = false;
			this.checkBoxAutoChoice.Location = new System.Drawing.Point(24, 176);
			this.checkBoxAutoChoice.Name = "checkBoxAutoChoice";
			this.checkBoxAutoChoice.Size = new System.Drawing.Size(152, 16);
			this.checkBoxAutoChoice.TabIndex = 7;
			this.checkBoxAutoChoice.Text = "起動時に選択を復元する";
			// 
			// checkBoxCtrlCursol
			// 
			this.checkBoxCtrlCursol.Checked = true;
			this.checkBoxCtrlCursol.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCtrlCursol.Location = new System.Drawing.Point(24, 16);
			this.checkBoxCtrlCursol.Name = "checkBoxCtrlCursol";
			this.checkBoxCtrlCursol.Size = new System.Drawing.Size(88, 16);
			this.checkBoxCtrlCursol.TabIndex = 9;
			this.checkBoxCtrlCursol.Text = "CTRL+矢印";
			this.checkBoxCtrlCursol.CheckedChanged += new System.EventHandler(this.checkBoxCtrlCursol_CheckedChanged);
			// 
			// checkBoxCtrlNum
			// 
			this.checkBoxCtrlNum.Checked = true;
			this.checkBoxCtrlNum.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCtrlNum.Location = new System.Drawing.Point(112, 16);
			this.checkBoxCtrlNum.Name = "checkBoxCtrlNum";
			this.checkBoxCtrlNum.Size = new System.Drawing.Size(88, 16);
			this.checkBoxCtrlNum.TabIndex = 10;
			this.checkBoxCtrlNum.Text = "CTRL+数字";
			this.checkBoxCtrlNum.CheckedChanged += new System.EventHandler(this.checkBoxCtrlNum_CheckedChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.Enabled = false;
			this.checkBox1.Location = new System.Drawing.Point(24, 192);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(160, 16);
			this.checkBox1.TabIndex = 12;
			this.checkBox1.Text = "IRCの通信をROに投影する";
			// 
			// groupBoxHotKey
			// 
			this.groupBoxHotKey.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.checkBoxCtrlPage,
																						 this.checkBoxCtrlNum,
																						 this.checkBoxCtrlCursol});
			this.groupBoxHotKey.Location = new System.Drawing.Point(16, 112);
			this.groupBoxHotKey.Name = "groupBoxHotKey";
			this.groupBoxHotKey.Size = new System.Drawing.Size(208, 56);
			this.groupBoxHotKey.TabIndex = 13;
			this.groupBoxHotKey.TabStop = false;
			this.groupBoxHotKey.Text = "ホットキーを有効にする";
			// 
			// checkBoxCtrlPage
			// 
			this.checkBoxCtrlPage.Checked = true;
			this.checkBoxCtrlPage.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCtrlPage.Location = new System.Drawing.Point(24, 32);
			this.checkBoxCtrlPage.Name = "checkBoxCtrlPage";
			this.checkBoxCtrlPage.Size = new System.Drawing.Size(136, 16);
			this.checkBoxCtrlPage.TabIndex = 11;
			this.checkBoxCtrlPage.Text = "CTRL+PageUp/Down";
			// 
			// checkBox4
			// 
			this.checkBox4.Enabled = false;
			this.checkBox4.Location = new System.Drawing.Point(48, 208);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(120, 16);
			this.checkBox4.TabIndex = 14;
			this.checkBox4.Text = "選択チャンネルのみ";
			// 
			// checkBoxUseTaskTray
			// 
			this.checkBoxUseTaskTray.Location = new System.Drawing.Point(24, 16);
			this.checkBoxUseTaskTray.Name = "checkBoxUseTaskTray";
			this.checkBoxUseTaskTray.Size = new System.Drawing.Size(136, 16);
			this.checkBoxUseTaskTray.TabIndex = 19;
			this.checkBoxUseTaskTray.Text = "タスクトレイを使用する";
			this.checkBoxUseTaskTray.CheckedChanged += new System.EventHandler(this.checkBoxUseTaskTray_CheckedChanged);
			// 
			// checkBoxHiddenWindow
			// 
			this.checkBoxHiddenWindow.Enabled = false;
			this.checkBoxHiddenWindow.Location = new System.Drawing.Point(40, 48);
			this.checkBoxHiddenWindow.Name = "checkBoxHiddenWindow";
			this.checkBoxHiddenWindow.Size = new System.Drawing.Size(168, 16);
			this.checkBoxHiddenWindow.TabIndex = 20;
			this.checkBoxHiddenWindow.Text = "起動時にWindowを開かない";
			// 
			// checkBoxAutoSearch
			// 
			this.checkBoxAutoSearch.Checked = true;
			this.checkBoxAutoSearch.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAutoSearch.Location = new System.Drawing.Point(24, 72);
			this.checkBoxAutoSearch.Name = "checkBoxAutoSearch";
			this.checkBoxAutoSearch.Size = new System.Drawing.Size(176, 16);
			this.checkBoxAutoSearch.TabIndex = 21;
			this.checkBoxAutoSearch.Text = "IRCクライアントを自動検索する";
			this.checkBoxAutoSearch.CheckedChanged += new System.EventHandler(this.checkBoxAutoSearch_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(40, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(216, 16);
			this.label2.TabIndex = 23;
			this.label2.Text = "（Windowを閉じるとプログラムは終了します）";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(40, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 22;
			this.label1.Text = "検索頻度（ミリ秒）";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// groupBoxClientType
			// 
			this.groupBoxClientType.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.radioButtonChocoa,
																							 this.radioButtonLimeChat});
			this.groupBoxClientType.Location = new System.Drawing.Point(16, 232);
			this.groupBoxClientType.Name = "groupBoxClientType";
			this.groupBoxClientType.Size = new System.Drawing.Size(208, 40);
			this.groupBoxClientType.TabIndex = 24;
			this.groupBoxClientType.TabStop = false;
			this.groupBoxClientType.Text = "IRCクライアント";
			// 
			// radioButtonChocoa
			// 
			this.radioButtonChocoa.Location = new System.Drawing.Point(24, 16);
			this.radioButtonChocoa.Name = "radioButtonChocoa";
			this.radioButtonChocoa.Size = new System.Drawing.Size(72, 16);
			this.radioButtonChocoa.TabIndex = 15;
			this.radioButtonChocoa.TabStop = true;
			this.radioButtonChocoa.Text = "CHOCOA";
			// 
			// radioButtonLimeChat
			// 
			this.radioButtonLimeChat.Location = new System.Drawing.Point(112, 16);
			this.radioButtonLimeChat.Name = "radioButtonLimeChat";
			this.radioButtonLimeChat.Size = new System.Drawing.Size(72, 16);
			this.radioButtonLimeChat.TabIndex = 16;
			this.radioButtonLimeChat.TabStop = true;
			this.radioButtonLimeChat.Text = "LimeChat";
			// 
			// OptionDialog
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 327);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.checkBoxUseTaskTray,
																		  this.checkBoxHiddenWindow,
																		  this.checkBoxAutoSearch,
																		  this.label2,
																		  this.label1,
																		  this.groupBoxClientType,
																		  this.editBoxIntervalTime,
																		  this.buttonCancel,
																		  this.buttonOk,
																		  this.checkBox4,
																		  this.checkBox1,
																		  this.groupBoxHotKey,
																		  this.checkBoxAutoChoice});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "OptionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "設定";
			this.groupBoxHotKey.ResumeLayout(false);
			this.groupBoxClientType.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
	    /// <summary>
	    /// A non-numeric or non-positive interval disables auto search, sets interval to 0 and
	    /// keeps the dialog open; DialogResult becomes OK only here, once the interval is good.
	    /// </summary>
	    private void ok_Click(object sender, System.EventArgs e){
			bool badInterval = false;
			this.tasktray = this.checkBoxUseTaskTray.Checked;
			this.window = this.checkBoxHiddenWindow.Checked;
			// The interval is parsed and checked even when auto search is unchecked and its box is
			// disabled.
			this.timer = this.checkBoxAutoSearch.Checked;
			try{
				this.interval = Convert.ToInt32(this.editBoxIntervalTime.Text);
				if(this.interval <= 0){
					throw new ApplicationException();
				}
			} catch {
				this.timer = false;
				this.interval = 0;
				badInterval = true;
				this.DialogResult = DialogResult.None;
				MessageBox.Show("検索頻度に適切な数値を入力して下さい", "フォーマットエラー");
			}
			this.ctrlcursol = this.checkBoxCtrlCursol.Checked;
			this.ctrlnum = this.checkBoxCtrlNum.Checked;
			this.ctrlpage = this.checkBoxCtrlPage.Checked;
			// If neither radio button is checked, clienttype keeps its earlier value.
			if(radioButtonChocoa.Checked == true){
				clienttype = 0;
			} else if(radioButtonLimeChat.Checked == true){
				clienttype = 1;
			}
			if(badInterval == false){
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		
		/// <summary>
		/// buttonCancel carries DialogResult.Cancel, so closing here returns Cancel and leaves
		/// every backing field untouched.
		/// </summary>
		private void cancel_Click(object sender, System.EventArgs e){
			this.Close();
		}
		
		/// <summary>
		/// Unchecking the tray option also clears the hidden-window option, which stays enabled
		/// only while the tray option is checked.
		/// </summary>
		private void checkBoxUseTaskTray_CheckedChanged(object sender, System.EventArgs e){
			if(checkBoxUseTaskTray.Checked == true){
				checkBoxHiddenWindow.Enabled = true;
			} else {
				checkBoxHiddenWindow.Enabled = false;
				checkBoxHiddenWindow.Checked = false;
			}
		}
		
		private void hiddenWindow_CheckedChanged(object sender, System.EventArgs e){
		}
		
		private void checkBoxAutoSearch_CheckedChanged(object sender, System.EventArgs e){
			if(checkBoxAutoSearch.Checked == true){
				label1.Enabled = true;
				editBoxIntervalTime.Enabled = true;
			} else {
				label1.Enabled = false;
				editBoxIntervalTime.Enabled = false;
			}
		}
		
		private void intervalTime_TextChanged(object sender, System.EventArgs e){
		}
		
		public bool UseTaskTray{
			get{return tasktray;}
			set{this.tasktray = value;
				this.checkBoxUseTaskTray.Checked = tasktray;}
		}
		
		/// <summary>
		/// Set UseTaskTray first: this setter enables the box from the tasktray field, and a later
		/// UseTaskTray change that turns the tray off clears the box again through
		/// checkBoxUseTaskTray_CheckedChanged.
		/// </summary>
		public bool HiddenWindow{
			get{return window;}
			set{this.window = value;
				this.checkBoxHiddenWindow.Checked = window;
				this.checkBoxHiddenWindow.Enabled = tasktray;}
		}
		
		/// <summary>
		/// Setting false disables the interval box and its label through
		/// checkBoxAutoSearch_CheckedChanged; the box starts checked, so editing starts enabled.
		/// </summary>
		public bool AutoSearch{
			get{return timer;}
			set{this.timer = value;
				this.checkBoxAutoSearch.Checked = timer;}
		}
		
		/// <summary>
		/// Overwrites the text box's starting text of 1000; ok_Click later rejects the value if it
		/// is zero or negative.
		/// </summary>
		public int IntervalTime{
			get{return interval;}
			set{this.interval = value;
				this.editBoxIntervalTime.Text = this.interval.ToString();}
		}
		
		public bool CtrlCursol{
			get{return ctrlcursol;}
			set{this.ctrlcursol = value;
				this.checkBoxCtrlCursol.Checked = ctrlcursol;}
		}

		public bool CtrlNum{
			get{return ctrlnum;}
			set{this.ctrlnum = value;
				this.checkBoxCtrlNum.Checked = ctrlnum;}
		}

		public bool CtrlPage{
			get{return ctrlpage;}
			set{this.ctrlpage = value;
				this.checkBoxCtrlPage.Checked = ctrlpage;}
		}

		/// <summary>
		/// Only 0 and 1 check a radio button; any other value is stored while both stay unchecked,
		/// and ok_Click then keeps it unless the user picks one.
		/// </summary>
		public int ClientType{
			get{return clienttype;}
			set{
				this.clienttype = value;
				switch(this.clienttype){
					case 0:
						radioButtonChocoa.Checked = true;
						break;
					case 1:
						radioButtonLimeChat.Checked = true;
						break;
					default:
						break;
				}
			}
		}
		
		private void checkBoxCtrlCursol_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void checkBoxCtrlNum_CheckedChanged(object sender, System.EventArgs e)
		{
		}
	}
}
