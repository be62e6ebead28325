using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RoChocoa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoChocoa.Tests
{
	/// <summary>
	/// The desktop the stand-in (libuser32.so) plays for every test of this run: one command file,
	/// read at the first user32 call and watched after that, one message log, and the working folder
	/// that holds RoChocoa.ini. Handles are counted here in the stand-in's creation order.
	/// </summary>
	static class Desktop
	{
		public const string ChocoaClass = "Afx:400000:b:10011:6:1c0b5";
		public static readonly string Dir = Path.Combine(Path.GetTempPath(), "rochocoa-tests-" + Guid.NewGuid().ToString("N"));
		static readonly string file = Path.Combine(Dir, "desktop.txt");
		static readonly string log = Path.Combine(Dir, "stub.log");
		static int handles;
		public static readonly int Game, ChocoaA, ChocoaB;
		public static int LimeChat;

		static Desktop()
		{
			Directory.CreateDirectory(Dir);
			Directory.SetCurrentDirectory(Dir);
			Environment.SetEnvironmentVariable("STUB_DESKTOP", file);
			Environment.SetEnvironmentVariable("STUB_LOG", log);
			File.WriteAllText(file, "");
			Game = Open("Ragnarok", "Ragnarok", null);
			ChocoaA = Open(ChocoaClass, "#a - CHOCOA", "Edit");
			ChocoaB = Open(ChocoaClass, "#b - CHOCOA", "Edit");
			LimeChat = Open("TMainForm", "#c - LimeChat", "TEditEx");
			Command("foreground " + Game);
		}

		public static void Command(string line)
		{
			File.AppendAllText(file, line + "\n");
		}

		/// <summary>Opens a top-level window (with one child when childClass is given); returns its handle.</summary>
		public static int Open(string className, string title, string childClass)
		{
			Command("window " + className + " " + title);
			int handle = ++handles;
			if ( childClass != null ) {
				Command("child " + childClass);
				handles++;
			}
			return handle;
		}

		/// <summary>Waits until the stand-in gives this title for the handle ("" once it is closed).</summary>
		public static bool Shows(int handle, string title)
		{
			return Until(delegate { return WinApi._GetWindowText((IntPtr)handle, 260) == title; });
		}

		public static string[] Log()
		{
			return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
		}

		/// <summary>Presses keys, then waits until the log has grown by the lines expected.</summary>
		public static string[] Keys(int expected, params string[] keys)
		{
			int before = Log().Length;
			foreach ( string key in keys ) {
				Command("key " + key);
			}
			Assert.True(Until(delegate { return Log().Length >= before + expected; }), "the keys' messages did not arrive");
			string[] lines = Log();
			string[] added = new string[lines.Length - before];
			Array.Copy(lines, before, added, 0, added.Length);
			return added;
		}

		/// <summary>The settings file in the format UserData.Save writes, each change replacing its key.</summary>
		public static void WriteIni(params string[] changes)
		{
			List<string> lines = new List<string>(new string[] { "[WindowState]", "LocationX=0", "LocationY=0",
				"UseTaskTray=False", "HiddenWindow=False", "[Timer]", "AutoSearch=False", "IntervalTime=100",
				"[Client]", "CTRLCursol=True", "CTRLNum=True", "CTRLPage=True", "ClientType=CHOCOA" });
			foreach ( string change in changes ) {
				int at = lines.FindIndex(delegate(string line) { return line.Split('=')[0] == change.Split('=')[0]; });
				lines[at] = change;
			}
			File.WriteAllLines("RoChocoa.ini", lines.ToArray());
		}

		public static string Ini()
		{
			return File.ReadAllText("RoChocoa.ini");
		}

		/// <summary>Builds the main window as ApplicationMain does, with these settings, and shows it.</summary>
		public static Form1 Start(params string[] changes)
		{
			WriteIni(changes);
			Form1 form = new Form1();
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static bool Until(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while ( !done() ) {
				if ( DateTime.Now > end ) {
					return false;
				}
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			Until(delegate { return DateTime.Now > end; });
		}

		public static T Get<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// Runs each step, in turn, on the newest open window that is not the main one (a dialog or a
		/// message box, which are modal), and records each such window's caption and message.
		/// </summary>
		public static List<string> OnModal(params Action<Form>[] steps)
		{
			List<string> seen = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			int next = 0;
			timer.Interval = 200;
			timer.Tick += delegate {
				Form top = null;
				foreach ( Form form in Application.OpenForms ) {
					if ( !(form is Form1) ) {
						top = form;
					}
				}
				if ( next == steps.Length ) {
					timer.Dispose();
					return;
				}
				if ( top == null ) {
					return;
				}
				FieldInfo message = top.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				seen.Add(top.Text + (message != null ? ": " + message.GetValue(top) : ""));
				top.BeginInvoke(steps[next++], top);
			};
			timer.Start();
			return seen;
		}
	}
}
