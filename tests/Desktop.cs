using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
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
		static int handles, settled;
		public static readonly int Game, ChocoaA, ChocoaB;
		public static int LimeChat;

		static Desktop()
		{
			// An exception in the form fails the test instead of opening Mono's modal error dialog.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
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

		/// <summary>
		/// Presses keys, waits until the stand-in has read them and the form has handled what they
		/// posted, and returns the log lines that they added.
		/// </summary>
		public static string[] Press(params string[] keys)
		{
			int before = Log().Length;
			foreach ( string key in keys ) {
				Command("key " + key);
			}
			Settle();
			string[] lines = Log();
			string[] added = new string[lines.Length - before];
			Array.Copy(lines, before, added, 0, added.Length);
			return added;
		}

		/// <summary>Waits until the stand-in has read every line so far (it retitles the game window last).</summary>
		public static void Settle()
		{
			string title = "Ragnarok " + (++settled);
			Command("title " + Game + " " + title);
			Assert.True(Shows(Game, title));
			Pump(100);
		}

		/// <summary>Puts text on the X clipboard, as a user's copy would.</summary>
		public static void Clip(string text)
		{
			ProcessStartInfo info = new ProcessStartInfo("xclip", "-selection clipboard");
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			Process xclip = Process.Start(info);
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			xclip.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
			xclip.StandardInput.Close();
			xclip.WaitForExit();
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
