using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RoChocoa{
	/// <summary>
	/// Shows the program's name and assembly version; the caller sets DesktopLocation.
	/// </summary>
	public class VersionDialog : System.Windows.Forms.Form{
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelVersion;
		private System.ComponentModel.IContainer components = null;

		public VersionDialog(){
			InitializeComponent();
			this.labelVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		protected override void Dispose(bool disposing){
			if(disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent(){
			this.buttonOk = new System.Windows.Forms.Button();
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(72, 64);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(64, 24);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(16, 16);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(176, 16);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "RoChocoa";
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(16, 36);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(176, 16);
			this.labelVersion.TabIndex = 2;
			// 
			// VersionDialog
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.buttonOk;
			this.ClientSize = new System.Drawing.Size(208, 100);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelName,
																		  this.labelVersion,
																		  this.buttonOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VersionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "バージョン情報";
			this.ResumeLayout(false);
		}
	}
}
