/*
 * Runs Virtual Desktops against real X windows opened with xlogo, and clicks the shutdown,
 * restart, log off and standby buttons. Windows are found by exact title through the user32
 * imports and checked for visibility. Standard error is redirected with libc calls to read what
 * the system buttons call. Every started xlogo is kept in alApps and ended in Dispose, after the
 * form is closed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.UI;
using Xunit;

namespace Dashboard.Tests
{
	/// <summary>
	/// Virtual Desktops on real X windows, and the system buttons, through the Windows stand-in.
	/// </summary>
	public class DesktopsTests : IDisposable
	{
		delegate bool EnumProc(IntPtr hwnd, IntPtr hUser);
		[DllImport("user32.dll")] static extern bool EnumWindows(EnumProc cb, IntPtr hUser);
		[DllImport("user32.dll")] static extern bool IsWindowVisible(IntPtr hwnd);
		[DllImport("user32.dll")] static extern int GetWindowText(IntPtr hwnd, StringBuilder sb, int nMax);
		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int fd2);
		[DllImport("libc")] static extern int open(string strPath, int nFlags, int nMode);
		[DllImport("libc")] static extern int close(int fd);

		ArrayList alApps = new ArrayList();
		MainForm mf;

		public void Dispose()
		{
			if (mf != null && !mf.IsDisposed)
				mf.Close();
			foreach (Process p in alApps)
				Bar.End(p);
		}

		/// <summary>
		/// Stops enumerating at the first window whose text equals the title exactly, and returns
		/// IntPtr.Zero when none does.
		/// </summary>
		static IntPtr Window(string strTitle)
		{
			IntPtr hFound = IntPtr.Zero;
			EnumWindows((h, u) =>
			{
				StringBuilder sb = new StringBuilder(256);
				GetWindowText(h, sb, 256);
				if (sb.ToString() == strTitle)
					hFound = h;
				return hFound == IntPtr.Zero;
			}, IntPtr.Zero);
			return hFound;
		}

		static bool Shown(string strTitle)
		{
			IntPtr hWindow = Window(strTitle);
			return hWindow != IntPtr.Zero && IsWindowVisible(hWindow);
		}

		/// <summary>
		/// Waits, 20 seconds at most, until each window is shown or hidden as asked (a title
		/// starting with ! is to be hidden); fails with what it saw.
		/// </summary>
		static void AssertWindows(params string[] strarrTitles)
		{
			string strSeen = null;
			// strSeen starts as null, so the loop runs at least once; DoEvents lets the bar handle
			// pending work between checks.
			for (DateTime dtEnd = DateTime.Now.AddSeconds(20); strSeen != "" && DateTime.Now < dtEnd; Thread.Sleep(50))
			{
				Application.DoEvents();
				strSeen = "";
				foreach (string strTitle in strarrTitles)
				{
					// A title mismatches when its visibility equals its '!' flag, so "!First"
					// still shown is reported as "'First' is shown."
					if (Shown(strTitle.TrimStart('!')) == strTitle.StartsWith("!"))
						strSeen += "'" + strTitle.TrimStart('!') + "' is " + (strTitle.StartsWith("!") ? "shown. " : "hidden. ");
				}
			}
			Assert.True(strSeen == "", strSeen);
		}

		void Open(string strTitle)
		{
			alApps.Add(Process.Start("xlogo", "-title \"" + strTitle + "\""));
			AssertWindows(strTitle);
		}

		/// <summary>
		/// What the action writes to standard error, where the stand-in prints its calls.
		/// </summary>
		static string StdErr(Action action)
		{
			string strFile = Path.GetTempFileName();
			// Saves descriptor 2, opens the existing temp file write-only (flag 1), puts it on
			// descriptor 2 and closes the spare copy. The finally block restores the saved
			// descriptor even when the action throws.
			int fdSaved = dup(2);
			int fd = open(strFile, 1, 0);
			dup2(fd, 2);
			close(fd);
			try { action(); }
			finally { dup2(fdSaved, 2); close(fdSaved); }
			string strErr = File.ReadAllText(strFile);
			File.Delete(strFile);
			return strErr;
		}

		[Fact]
		public void DesktopsHideAndShowTitledWindows()
		{
			Open("First");
			Open("Second");
			// A title of only spaces is expected to stay shown on every desktop.
			Open("   ");
			Bar.SetPrefs(null, "VirtualDesktops.dll");
			mf = Bar.Start();
			ComponentControl dc = (ComponentControl)Bar.Field<OuterComponentContainer>(mf, "outerComponentContainer1").Controls[0];
			Bitmap bmp = new Bitmap(dc.Width, dc.Height);
			Ui.Call(dc, "OnPaintBackground", new PaintEventArgs(Graphics.FromImage(bmp), dc.ClientRectangle));
			// The point at x 20 is painted unlike the points at x 58 and x 134, which match each
			// other.
			Assert.NotEqual(bmp.GetPixel(20, 36), bmp.GetPixel(58, 36));
			Assert.Equal(bmp.GetPixel(58, 36), bmp.GetPixel(134, 36));
			// A click at x 50 hides the first two windows, while the blank-titled window and the
			// bar stay shown.
			Ui.Call(dc, "OnMouseUp", Ui.Mouse(50, 30));
			AssertWindows("!First", "!Second", "   ", "Codename: Dashboard");
			Open("Third");
			Ui.Call(dc, "OnMouseUp", Ui.Mouse(10, 30));
			// Third opened while that desktop was current, so going back with x 10 hides it and
			// shows the others.
			AssertWindows("First", "Second", "!Third");
			// Desktop number 5 changes nothing.
			Ui.Call(dc, "ShowDesktop", 5);
			AssertWindows("First", "Second", "!Third");
			Ui.Call(dc, "OnMouseUp", Ui.Mouse(50, 30));
			AssertWindows("!First", "!Second", "Third");
			// The first header entry shows every window and empties all four desktop lists.
			Bar.Field<ContextMenu>(dc, "thisComponentMenu").MenuItems[0].PerformClick();
			AssertWindows("First", "Second", "Third");
			for (int i = 1; i <= 4; i++)
				Assert.Empty(Bar.Field<ArrayList>(dc, "alDesktop" + i));
			// After that, a click at x 90 hides Third, and closing the bar shows every window
			// again.
			Ui.Call(dc, "OnMouseUp", Ui.Mouse(90, 30));
			AssertWindows("!Third");
			mf.Close();
			AssertWindows("First", "Second", "Third");
		}

		/// <summary>
		/// Each row gives the button, the answer to its dialog and the call expected on standard
		/// error; Cancel calls nothing, and standby answered Yes or No passes different arguments.
		/// </summary>
		[Theory]
		[InlineData("shutdownButton", DialogResult.Yes, "ExitWindowsEx(1, 0x80000000)")]
		[InlineData("restartButton", DialogResult.Yes, "ExitWindowsEx(2, 0x80000000)")]
		[InlineData("logoffButton", DialogResult.Yes, "ExitWindowsEx(0, 0x80000000)")]
		[InlineData("standbyButton", DialogResult.Yes, "SetSuspendState(0, 0, 0)")]
		[InlineData("standbyButton", DialogResult.No, "SetSuspendState(1, 0, 0)")]
		[InlineData("shutdownButton", DialogResult.Cancel, null)]
		[InlineData("restartButton", DialogResult.Cancel, null)]
		[InlineData("standbyButton", DialogResult.Cancel, null)]
		[InlineData("logoffButton", DialogResult.Cancel, null)]
		public void SystemButtonsCallWhatTheAnswerChose(string strButton, DialogResult drAnswer, string strCall)
		{
			Bar.SetPrefs(null);
			mf = Bar.Start();
			string strErr = StdErr(() => Bar.Modal(() => Ui.Call(Bar.Field<Control>(mf, strButton), "OnClick", EventArgs.Empty), f => drAnswer));
			if (strCall == null)
				Assert.False(strErr.Contains("ExitWindowsEx") || strErr.Contains("SetSuspendState"), strErr);
			else
				Assert.Contains(strCall, strErr);
			// The form is disposed only after an ExitWindowsEx call.
			Assert.Equal(strCall != null && strCall.StartsWith("Exit"), mf.IsDisposed);
		}
	}
}
