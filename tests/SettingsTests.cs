using System;
using System.IO;
using System.Windows.Forms;
using FileAccessControl;
using Xunit;

namespace RoChocoa.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void UserDataSaveThenLoadGivesBackEveryKey()
		{
			Directory.SetCurrentDirectory(Desktop.Dir);
			UserData saved = new UserData();
			saved.location = new System.Drawing.Point(12, 34);
			saved.tasktray = true;
			saved.window = true;
			saved.timer = false;
			saved.interval = 750;
			saved.ctrlcursol = false;
			saved.ctrlnum = true;
			saved.ctrlpage = false;
			saved.clienttype = 1;
			saved.Save();

			UserData loaded = new UserData();
			loaded.Load();
			Assert.Equal(saved.location, loaded.location);
			Assert.Equal(new bool[] { true, true, false, false, true, false },
				new bool[] { loaded.tasktray, loaded.window, loaded.timer, loaded.ctrlcursol, loaded.ctrlnum, loaded.ctrlpage });
			Assert.Equal(750, loaded.interval);
			Assert.Equal(1, loaded.clienttype);
			Assert.Contains("ClientType=LimeChat", Desktop.Ini());
		}

		[Theory]
		[InlineData("ClientType=Unknown")]
		[InlineData("ClientTyp=CHOCOA")]
		public void UserDataLoadOfABadFileTakesTheParseFailurePath(string clientType)
		{
			Directory.SetCurrentDirectory(Desktop.Dir);
			Desktop.WriteIni("IntervalTime=300", "ClientType=CHOCOA");
			File.WriteAllText("RoChocoa.ini", Desktop.Ini().Replace("ClientType=CHOCOA", clientType));
			UserData data = new UserData();
			data.clienttype = 1;
			var seen = Desktop.OnModal(delegate(Form box) { box.Close(); });

			data.Load();

			Assert.Equal(new string[] { "初期化エラー: iniファイルの解析に失敗しました。" }, seen.ToArray());
			Assert.Equal(300, data.interval);
			Assert.Equal(1, data.clienttype);
		}

		[Fact]
		public void OptionDialogKeepsABadIntervalOpenAndReturnsAGoodOne()
		{
			OptionDialog dialog = new OptionDialog();
			dialog.AutoSearch = true;
			dialog.IntervalTime = 1000;
			dialog.CtrlNum = false;
			dialog.ClientType = 1;
			bool openAfterBadInterval = false;
			bool autoSearchAfterBadInterval = true;
			var seen = Desktop.OnModal(
				delegate(Form form) { Desktop.Get<TextBox>(form, "editBoxIntervalTime").Text = "0"; Desktop.Get<Button>(form, "buttonOk").PerformClick(); },
				delegate(Form box) { box.Close(); },
				delegate(Form form) {
					openAfterBadInterval = form.Visible;
					autoSearchAfterBadInterval = ((OptionDialog)form).AutoSearch;
					Desktop.Get<CheckBox>(form, "checkBoxAutoSearch").Checked = true;
					Desktop.Get<TextBox>(form, "editBoxIntervalTime").Text = "250";
					Desktop.Get<Button>(form, "buttonOk").PerformClick();
				});

			dialog.ShowDialog();

			Assert.Equal("フォーマットエラー: 検索頻度に適切な数値を入力して下さい", seen[1]);
			Assert.True(openAfterBadInterval);
			Assert.False(autoSearchAfterBadInterval);
			Assert.Equal(DialogResult.OK, dialog.DialogResult);
			Assert.Equal(250, dialog.IntervalTime);
			Assert.True(dialog.AutoSearch);
			Assert.False(dialog.CtrlNum);
			Assert.Equal(1, dialog.ClientType);
			dialog.Dispose();
		}

		[Fact]
		public void FileAccessControlWritesAppendsAndReads()
		{
			string path = Path.Combine(Desktop.Dir, "lines.txt");
			Assert.True(ReadWriteLineWin.FileWrite(new string[] { "one\r\n", "two\r\n" }, path));
			Assert.True(ReadWriteLineWin.FileWriteAppend(new string[] { "three\r\n" }, path));

			Assert.Equal(new string[] { "one", "two", "three" }, ReadWriteLineWin.FileRead(path));
			Assert.Null(ReadWriteLineWin.FileRead(Path.Combine(Desktop.Dir, "missing.txt")));
		}
	}
}
