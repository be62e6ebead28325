using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RoChocoa.Tests
{
	public class MainWindowTests
	{
		static void Click(Form form, string name)
		{
			Button button = Desktop.Get<Button>(form, name);
			button.PerformClick();
		}

		[Fact]
		public void OptionsOkAppliesAndSavesAndHotkeysKeepWorking()
		{
			Form1 form = Desktop.Start();
			Desktop.OnModal(delegate(Form dialog) {
				Desktop.Get<CheckBox>(dialog, "checkBoxUseTaskTray").Checked = true;
				Desktop.Get<CheckBox>(dialog, "checkBoxAutoSearch").Checked = true;
				Desktop.Get<TextBox>(dialog, "editBoxIntervalTime").Text = "300";
				Desktop.Get<CheckBox>(dialog, "checkBoxCtrlNum").Checked = false;
				Click(dialog, "buttonOk");
			});

			Desktop.Get<MenuItem>(form, "menuOption").PerformClick();

			Assert.Contains("UseTaskTray=True\r\n", Desktop.Ini());
			Assert.Contains("AutoSearch=True\r\nIntervalTime=300\r\n", Desktop.Ini());
			Assert.Contains("CTRLNum=False\r\n", Desktop.Ini());
			Assert.False(form.ShowInTaskbar);
			Assert.True(Desktop.Get<Button>(form, "taskTrayButton").Enabled);
			Timer timer = Desktop.Get<Timer>(form, "searchTimer1");
			Assert.True(timer.Enabled);
			Assert.Equal(300, timer.Interval);
			// Ctrl+Right still reaches the form (its handle changed with the taskbar setting); Ctrl+3 is off.
			Assert.Equal(HotkeyTests.CtrlTab(Desktop.ChocoaB), string.Join(",", Desktop.Press("ctrl 33", "ctrl 27", "ctrl 28")));
			form.Dispose();
		}

		[Fact]
		public void OptionsRefuseABadIntervalAndCancelChangesNothing()
		{
			Form1 form = Desktop.Start();
			string ini = Desktop.Ini();
			var seen = Desktop.OnModal(
				delegate(Form dialog) { Desktop.Get<TextBox>(dialog, "editBoxIntervalTime").Text = "abc"; Click(dialog, "buttonOk"); },
				delegate(Form box) { box.Close(); },
				delegate(Form dialog) { Desktop.Get<CheckBox>(dialog, "checkBoxUseTaskTray").Checked = true; Click(dialog, "buttonCancel"); });

			Desktop.Get<MenuItem>(form, "menuOption").PerformClick();

			Assert.Equal(new string[] { "設定", "フォーマットエラー: 検索頻度に適切な数値を入力して下さい", "設定" }, seen.ToArray());
			Assert.Equal(ini, Desktop.Ini());
			Assert.True(form.ShowInTaskbar);
			Assert.Equal(100, Desktop.Get<Timer>(form, "searchTimer1").Interval);
			form.Dispose();
		}

		[Fact]
		public void TrayHidesAndShowsTheWindow()
		{
			Form1 form = Desktop.Start("UseTaskTray=True");

			Desktop.Get<Button>(form, "taskTrayButton").PerformClick();
			Assert.False(form.Visible);
			Desktop.Get<MenuItem>(form, "contextMenuOpen").PerformClick();
			Assert.True(form.Visible);
			Desktop.Get<MenuItem>(form, "menuDelete").PerformClick();
			Assert.False(form.Visible);
			form.Dispose();
		}

		[Fact]
		public void HelpOpensThePageAndVersionShowsTheDialog()
		{
			// xdg-open hands the page to $BROWSER, here a script that records what it was given.
			string opened = Path.Combine(Desktop.Dir, "opened");
			string browser = Path.Combine(Desktop.Dir, "browser");
			File.WriteAllText(browser, "#!/bin/sh\necho \"$@\" > " + opened + "\n");
			Process.Start("chmod", "+x " + browser).WaitForExit();
			Environment.SetEnvironmentVariable("BROWSER", browser);
			File.WriteAllText("index.html", "<html></html>");
			Form1 form = Desktop.Start();

			Desktop.Get<MenuItem>(form, "menuHelp").PerformClick();
			Assert.True(Desktop.Until(delegate { return File.Exists(opened) && File.ReadAllText(opened).Length > 0; }));
			Assert.Equal("index.html", File.ReadAllText(opened).Trim());

			string version = null;
			var seen = Desktop.OnModal(delegate(Form dialog) {
				version = Desktop.Get<Label>(dialog, "labelVersion").Text;
				Click(dialog, "buttonOk");
			});
			Desktop.Get<MenuItem>(form, "menuVersion").PerformClick();
			Assert.Equal(new string[] { "バージョン情報" }, seen.ToArray());
			Assert.Equal("Version " + typeof(Form1).Assembly.GetName().Version, version);
			form.Dispose();
		}

		[Fact]
		public void ExitFromTheHiddenStartEndsTheProgramAndSaves()
		{
			Desktop.WriteIni("UseTaskTray=True", "HiddenWindow=True");
			bool wasHidden = false, timedOut = false;
			Timer exit = new Timer();
			exit.Interval = 300;
			exit.Tick += delegate {
				exit.Dispose();
				Form1 form = (Form1)Control.FromHandle(InitClient.HRoClient);
				wasHidden = !form.Visible;
				Desktop.Get<MenuItem>(form, "contextMenuExit").PerformClick();
			};
			Timer guard = new Timer();
			guard.Interval = 10000;
			guard.Tick += delegate { guard.Dispose(); timedOut = true; Application.ExitThread(); };
			exit.Start();
			guard.Start();

			ApplicationMain.Main();

			guard.Dispose();
			Assert.True(wasHidden);
			Assert.False(timedOut, "Main's loop did not end");
			Assert.Contains("HiddenWindow=True\r\n", Desktop.Ini());
			Assert.Empty(Desktop.Press("ctrl 28"));
		}
	}
}
