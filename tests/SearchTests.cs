using System;
using System.Windows.Forms;
using Xunit;

namespace RoChocoa.Tests
{
	public class SearchTests
	{
		internal static string[] Items(Form1 form)
		{
			ListBox list = Desktop.Get<ListBox>(form, "ListBox1");
			string[] items = new string[list.Items.Count];
			list.Items.CopyTo(items, 0);
			return items;
		}

		[Fact]
		public void StartListsTheOpenClientsOfTheType()
		{
			Form1 form = Desktop.Start();

			Assert.Equal(new string[] { "#a - CHOCOA", "#b - CHOCOA" }, Items(form));
			Assert.Equal(0, Desktop.Get<ListBox>(form, "ListBox1").SelectedIndex);
			Assert.Equal("CHOCOAゲット", Desktop.Get<StatusBarPanel>(form, "statusBarPanel1").Text);
			form.Dispose();
		}

		[Fact]
		public void StartWithNoClientOfTheTypeSaysSo()
		{
			Desktop.Command("close " + Desktop.LimeChat);
			Assert.True(Desktop.Shows(Desktop.LimeChat, ""));
			Form1 form = Desktop.Start("ClientType=LimeChat");

			Assert.Equal(new string[] { "LimeChatが見つかりません。" }, Items(form));
			Assert.Equal("LimeChatがないよ～", Desktop.Get<StatusBarPanel>(form, "statusBarPanel1").Text);
			form.Dispose();
			Desktop.LimeChat = Desktop.Open("TMainForm", "#c - LimeChat", "TEditEx");
			Assert.True(Desktop.Shows(Desktop.LimeChat, "#c - LimeChat"));
		}

		[Fact]
		public void AutoSearchSeesAWindowOpenRetitledAndClosed()
		{
			Form1 form = Desktop.Start("AutoSearch=True", "IntervalTime=100");
			int added = Desktop.Open(Desktop.ChocoaClass, "#d - CHOCOA", "Edit");
			Assert.True(Desktop.Until(delegate { return Items(form).Length == 3; }));
			Assert.Equal("#d - CHOCOA", Items(form)[2]);

			Desktop.Command("title " + added + " #e - CHOCOA");
			Assert.True(Desktop.Until(delegate { return Items(form)[2] == "#e - CHOCOA"; }));

			Desktop.Command("close " + added);
			Assert.True(Desktop.Until(delegate { return Items(form).Length == 2; }));
			Assert.Equal(new string[] { "#a - CHOCOA", "#b - CHOCOA" }, Items(form));
			form.Dispose();
		}

		[Fact]
		public void SearchMenuRescansAtOnce()
		{
			Form1 form = Desktop.Start();
			int added = Desktop.Open(Desktop.ChocoaClass, "#f - CHOCOA", "Edit");
			Assert.True(Desktop.Shows(added, "#f - CHOCOA"));
			Assert.Equal(2, Items(form).Length);

			Desktop.Get<MenuItem>(form, "menuFinder").PerformClick();

			Assert.Equal(new string[] { "#a - CHOCOA", "#b - CHOCOA", "#f - CHOCOA" }, Items(form));
			form.Dispose();
			Desktop.Command("close " + added);
			Assert.True(Desktop.Shows(added, ""));
		}
	}
}
