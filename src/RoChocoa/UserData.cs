/*
 * Holds the program settings and stores them in RoChocoa.ini as key=value lines under section
 * headers. Save writes every key in indexstr order. Load finds each key by its prefix at the start
 * of a line, so headers and blank lines are skipped and a repeated key takes its last value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RoChocoa {
	/// <summary>
	/// Settings persisted as key=value lines; the indexstr order is the order of the values that
	/// Load and Save use.
	/// </summary>
	public class UserData {
		private	const string	filename	= "RoChocoa.ini";
		
		public		Point	location;
		public		bool	tasktray;
		public		bool	window;
		public		bool	timer;
		public		int		interval;
		public		bool	ctrlcursol;
		public		bool	ctrlnum;
		public		bool	ctrlpage;
		public		int		clienttype;
		
		readonly string[] indexstr = {"LocationX="
									 ,"LocationY="
									 ,"UseTaskTray="
									 ,"HiddenWindow="
									 ,"AutoSearch="
									 ,"IntervalTime="
									 ,"CTRLCursol="
									 ,"CTRLNum="
									 ,"CTRLPage="
			   						 ,"ClientType="
									 };
		
		public void Load(){
			string[] lines = FileAccessControl.ReadWriteLineWin.FileRead(filename);
			// A failed read leaves every field at its current value.
			if(lines == null){
				MessageBox.Show("iniファイルの読み出しに失敗しました。\n初期設定に戻します。", "初期化エラー");
				return;
			}
			try{
				string[] values = new string[indexstr.Length];
				for(int i=0; i<lines.Length; i++){
					for(int j=0; j<indexstr.Length; j++){
						if(lines[i].IndexOf(indexstr[j]) ==0){
							values[j] = lines[i].Substring(indexstr[j].Length);
						}
					}
				}
				// A missing key leaves its slot null: Convert.ToInt32 turns null into 0 and the
				// bool tests give false, but Enum.Parse throws, so fields assigned before the
				// failure keep their new values.
				this.location.X = Convert.ToInt32(values[0]);
				this.location.Y = Convert.ToInt32(values[1]);
				// Only the exact text True, as bool.ToString writes it in Save, reads as true;
				// "true" reads as false.
				this.tasktray = (values[2]=="True")? true:false;
				this.window   = (values[3]=="True")? true:false;
				this.timer    = (values[4]=="True")? true:false;
				this.interval = Convert.ToInt32(values[5]);
				this.ctrlcursol = (values[6]=="True")? true:false;
				this.ctrlnum = (values[7]=="True")? true:false;
				this.ctrlpage = (values[8]=="True")? true:false;
				this.clienttype = (int)Enum.Parse(typeof(ClientName), values[9]);
			} catch {
				MessageBox.Show("iniファイルの解析に失敗しました。", "初期化エラー");
			}
		}

		public void Save(){
			string str = "";
			str += "[WindowState]\r\n";
			str += indexstr[0] + location.X.ToString() + "\r\n";
			str += indexstr[1] + location.Y.ToString() + "\r\n";
			str += indexstr[2] + tasktray.ToString() + "\r\n";
			str += indexstr[3] + window.ToString() + "\r\n";
			str += "\r\n";
			str += "[Timer]\r\n";
			str += indexstr[4] + timer.ToString() + "\r\n";
			str += indexstr[5] + interval.ToString() + "\r\n";
			str += "\r\n";
			str += "[Client]\r\n";
			str += indexstr[6] + ctrlcursol.ToString() + "\r\n";
			str += indexstr[7] + ctrlnum.ToString() + "\r\n";
			str += indexstr[8] + ctrlpage.ToString() + "\r\n";
			// The type is stored by enum name, e.g. ClientType=LimeChat for 1, which Load turns
			// back into a number with Enum.Parse.
			str += indexstr[9] + Enum.GetName(typeof(ClientName), clienttype) + "\r\n";
			if(FileAccessControl.ReadWriteLineWin.FileWrite(new string[1]{str}, filename) == false){
				MessageBox.Show("iniファイルの書き出しに失敗しました。", "保存エラー");
			}
		}

		/// <summary>
		/// The order matches InitClient's prototype arrays and the dialog's radio buttons: CHOCOA
		/// is 0, LimeChat 1.
		/// </summary>
		public enum	ClientName{
			CHOCOA,
			LimeChat,
			EndNum
		}
	}
}
