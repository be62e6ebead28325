using System;
using System.Windows.Forms;
using Xunit;

namespace RoChocoa.Tests
{
	public class HotkeyTests
	{
		static string Home = Desktop.Game + " Ragnarok WM_KEYDOWN 0x24," + Desktop.Game + " Ragnarok WM_KEYUP 0x24,"
			+ Desktop.Game + " Ragnarok WM_KEYDOWN 0x2E," + Desktop.Game + " Ragnarok WM_KEYUP 0x2E";

		static string Relayed(int client, string boxClass, string text)
		{
			int box = client + 1;
			return Home + "," + box + " " + boxClass + " WM_SETTEXT 0x00 " + text + "," + box + " " + boxClass + " WM_KEYDOWN 0x0D,"
				+ box + " " + boxClass + " WM_KEYUP 0x0D";
		}

		internal static string CtrlTab(int client)
		{
			int box = client + 1;
			return box + " Edit WM_KEYDOWN 0x11," + box + " Edit WM_KEYDOWN 0x09," + box + " Edit WM_KEYUP 0x09," + box + " Edit WM_KEYUP 0x11";
		}

		[Fact]
		public void ShiftEnterRelaysTheClipboardOnlyFromTheGame()
		{
			Form1 form = Desktop.Start();
			Desktop.Clip("こんにちは world");

			Assert.Equal(Relayed(Desktop.ChocoaA, "Edit", "こんにちは world"), string.Join(",", Desktop.Press("shift 0D")));
			// The clipboard was emptied, so the next relay reaches only the game window.
			Assert.Equal(Home, string.Join(",", Desktop.Press("shift 0D")));

			Desktop.Clip("again");
			Desktop.Command("foreground " + Desktop.ChocoaA);
			Assert.Empty(Desktop.Press("shift 0D"));
			Desktop.Command("foreground " + Desktop.Game);
			form.Dispose();
		}

		[Fact]
		public void CtrlLeftRightPickTheClientAndStopAtTheEnds()
		{
			Form1 form = Desktop.Start();
			ListBox list = Desktop.Get<ListBox>(form, "ListBox1");
			Desktop.Clip("to b");

			Assert.Equal(Relayed(Desktop.ChocoaB, "Edit", "to b"), string.Join(",", Desktop.Press("ctrl 27", "ctrl 27", "shift 0D")));
			Assert.Equal(1, list.SelectedIndex);
			Assert.Equal(CtrlTab(Desktop.ChocoaA), string.Join(",", Desktop.Press("ctrl 25", "ctrl 25", "ctrl 28")));
			Assert.Equal(0, list.SelectedIndex);

			list.SelectedIndex = 1;
			Desktop.Clip("clicked");
			Assert.Equal(Relayed(Desktop.ChocoaB, "Edit", "clicked"), string.Join(",", Desktop.Press("shift 0D")));
			form.Dispose();
		}

		[Fact]
		public void CtrlUpDownAndDigitsChangeTheChannel()
		{
			Form1 form = Desktop.Start();
			int box = Desktop.ChocoaA + 1;
			string[] expected = {
				box + " Edit WM_KEYDOWN 0x11", box + " Edit WM_KEYDOWN 0x10", box + " Edit WM_KEYDOWN 0x09",
				box + " Edit WM_KEYUP 0x09", box + " Edit WM_KEYUP 0x10", box + " Edit WM_KEYUP 0x11",
				box + " Edit WM_KEYDOWN 0x11", box + " Edit WM_KEYDOWN 0x09", box + " Edit WM_KEYUP 0x09", box + " Edit WM_KEYUP 0x11",
				box + " Edit WM_KEYDOWN 0x11", box + " Edit WM_KEYDOWN 0x33", box + " Edit WM_KEYUP 0x33", box + " Edit WM_KEYUP 0x11" };

			Assert.Equal(expected, Desktop.Press("ctrl 26", "ctrl 28", "ctrl 33"));
			form.Dispose();
		}

		[Fact]
		public void HotkeysWhoseOptionIsOffDoNothing()
		{
			Form1 form = Desktop.Start("CTRLCursol=False", "CTRLNum=False", "CTRLPage=False");

			Assert.Empty(Desktop.Press("ctrl 27", "ctrl 28", "ctrl 33", "ctrl 21"));
			Assert.Equal(0, Desktop.Get<ListBox>(form, "ListBox1").SelectedIndex);
			Assert.Equal("CHOCOAの検索(&F)", Desktop.Get<MenuItem>(form, "menuFinder").Text);
			form.Dispose();
		}

		[Fact]
		public void CtrlPageUpDownSwitchTheClientType()
		{
			Form1 form = Desktop.Start();
			ListBox list = Desktop.Get<ListBox>(form, "ListBox1");

			Desktop.Press("ctrl 21");
			Assert.Equal("対象のLimeChatを選んでください。", Desktop.Get<Label>(form, "label1").Text);
			Assert.Equal("LimeChatの検索(&F)", Desktop.Get<MenuItem>(form, "menuFinder").Text);
			Assert.Equal(new string[] { "#c - LimeChat" }, SearchTests.Items(form));
			Desktop.Clip("lime");
			Assert.Equal(Relayed(Desktop.LimeChat, "TEditEx", "lime"), string.Join(",", Desktop.Press("shift 0D")));

			Desktop.Press("ctrl 22");
			Assert.Equal("CHOCOAの検索(&F)", Desktop.Get<MenuItem>(form, "menuFinder").Text);
			Assert.Equal(2, list.Items.Count);
			form.Dispose();
		}

		[Fact]
		public void StopTurnsHotkeysOffAndStartOn()
		{
			Form1 form = Desktop.Start();
			StatusBarPanel status = Desktop.Get<StatusBarPanel>(form, "statusBarPanel3");
			Desktop.Clip("after stop");

			Desktop.Get<MenuItem>(form, "menuStop").PerformClick();
			Assert.Equal("停止中", status.Text);
			Assert.Empty(Desktop.Press("shift 0D", "ctrl 28"));

			Desktop.Get<MenuItem>(form, "menuStart").PerformClick();
			Assert.Equal("作動中", status.Text);
			Assert.Equal(Relayed(Desktop.ChocoaA, "Edit", "after stop"), string.Join(",", Desktop.Press("shift 0D")));
			form.Dispose();
		}
	}
}
