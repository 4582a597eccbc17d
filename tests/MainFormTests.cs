/*
 * Drives the main form through its menu, buttons, tray icons and window messages, checking both
 * what the bar does on screen and what it saves to prefs. Menu(n) reaches the main menu by
 * position, so inserting or reordering entries shifts every index used here. Entry 0 checks for
 * updates, 1 suspends all, 3 changes theme, 4 switches side, 7 opens preferences, 8 adds or
 * removes components, 10 is About and 11 exits. Dispose closes the form in mf and deletes
 * Broken.dll, the unloadable file several tests write into the components folder.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JCMLib;
using Microsoft.Win32;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Themer;
using QuaviLor.Dashboard.UI;
using QuaviLor.Dashboard.UI.Controls.Menus;
using Xunit;

namespace Dashboard.Tests
{
	public class MainFormTests : IDisposable
	{
		MainForm mf;

		public void Dispose()
		{
			if (mf != null && !mf.IsDisposed)
				mf.Close();
			File.Delete(Path.Combine(Bar.Components, "Broken.dll"));
		}

		MenuItem Menu(int nIndex)
		{
			return Bar.Field<MELLANOContextMenu>(mf, "mainMenu").MenuItems[nIndex];
		}

		OuterComponentContainer Outer
		{
			get { return Bar.Field<OuterComponentContainer>(mf, "outerComponentContainer1"); }
		}

		[Fact]
		public void FirstStartDocksTheBarAndListsWhatFailedToLoad()
		{
			// Text that is not an assembly makes a load failure.
			File.WriteAllText(Path.Combine(Bar.Components, "Broken.dll"), "not an assembly");
			// With no prefs file, the first start writes defaults, which include every DLL in the
			// components folder.
			Bar.SetPrefs(null, null);
			mf = Bar.Start();
			Rectangle rScreen = Screen.PrimaryScreen.Bounds;
			// The bar docks on the right of the primary screen, 156 pixels wide and as tall as the
			// screen.
			Assert.Equal(new Rectangle(rScreen.Right - 156, 0, 156, rScreen.Height), mf.Bounds);
			Assert.Contains(Bar.Prefs().igNonePin.ifFeature, f => f.DLLName == "Broken.dll");
			Assert.Equal(12, Bar.Field<MELLANOContextMenu>(mf, "mainMenu").MenuItems.Count);
			string strListed = null;
			// Clicking the failure balloon opens a list whose first row holds the DLL name and a
			// non-empty reason.
			Bar.Modal(() => Ui.Call(mf, "IgnoreIcon_BalloonClick", new NotifyIconEx(), EventArgs.Empty), f =>
			{
				ListViewItem lvi = Bar.Field<ListView>(f, "listView1").Items[0];
				strListed = lvi.SubItems[0].Text + "|" + lvi.SubItems[1].Text;
				return DialogResult.OK;
			});
			Assert.StartsWith("Broken.dll|", strListed);
			Assert.True(strListed.Length > "Broken.dll|".Length);
		}

		[Fact]
		public void UpdateAndAboutEntriesShowTheirMessages()
		{
			Bar.SetPrefs(null);
			mf = Bar.Start();
			// Entry 0 reports the website as unavailable, and About shows the assembly version in
			// label2.
			Assert.Equal(new object[] { "Website Not Available" }, Bar.Modal(() => Menu(0).PerformClick()).ToArray());
			string strVersion = null;
			Assert.Equal(new object[] { "About Dashboard" }, Bar.Modal(() => Menu(10).PerformClick(), f => { strVersion = Bar.Field<Label>(f, "label2").Text; return DialogResult.OK; }).ToArray());
			Assert.Equal("Version " + typeof(MainForm).Assembly.GetName().Version, strVersion);
		}

		[Fact]
		public void SuspendAllSuspendsEveryComponentAndBack()
		{
			Bar.SetPrefs(null);
			mf = Bar.Start();
			Probe p = Bar.AddProbe(Outer, "Probe.dll");
			// The entry toggles its caption and calls Suspend, then Resume, on the component.
			Menu(1).PerformClick();
			Assert.Equal("Resume All Components", Menu(1).Text);
			Assert.True(p.bSuspend);
			Menu(1).PerformClick();
			Assert.Equal("Suspend All Components", Menu(1).Text);
			Assert.Equal(new object[] { "Suspend", "Resume" }, p.alCalls.ToArray());
		}

		[Fact]
		public void ChangeThemeRedrawsTheBarAndItsComponentsAndSavesIt()
		{
			// A Dark theme is copied from Default with only the font colour turned red; the
			// Replace works only while Default's theme.xml holds exactly "<FontColor>#102030".
			string strDark = Path.Combine(ThemeClass.ThemesFolder, "Dark");
			Directory.CreateDirectory(strDark);
			foreach (string strFile in Directory.GetFiles(Path.Combine(ThemeClass.ThemesFolder, "Default")))
				File.Copy(strFile, Path.Combine(strDark, Path.GetFileName(strFile)), true);
			File.WriteAllText(Path.Combine(strDark, "theme.xml"), File.ReadAllText(Path.Combine(strDark, "theme.xml")).Replace("<FontColor>#102030", "<FontColor>#FF0000"));
			try
			{
				Bar.SetPrefs(null);
				mf = Bar.Start();
				Probe p = Bar.AddProbe(Outer, "Probe.dll");
				// button1 applies the choice before the dialog is cancelled, so the theme is saved
				// and the bar, its components and its menu take the new colour at once.
				Bar.Modal(() => Menu(3).PerformClick(), f =>
				{
					Assert.Equal("Default", ((ChangeThemeForm)f).CurrentTheme);
					((ChangeThemeForm)f).CurrentTheme = "Dark";
					Bar.Field<System.Windows.Forms.Button>(f, "button1").PerformClick();
					return DialogResult.Cancel;
				});
				Assert.Equal("Dark", Bar.Prefs().pnPrefs.strCurrentTheme);
				Assert.Equal(Color.Red.ToArgb(), Bar.Field<ThemeClass>(mf, "currentTheme").V2FontColor.ToArgb());
				Assert.Equal(Color.Red.ToArgb(), p.ComponentTextColor.ToArgb());
				Color clrMenu = Bar.Field<MELLANOContextMenu>(mf, "mainMenu").FontColor;
				Assert.Equal(Color.Red.ToArgb(), clrMenu.ToArgb());
			}
			finally
			{
				// The copy is removed even when an assertion fails.
				Directory.Delete(strDark, true);
			}
		}

		[Fact]
		public void SwitchSideMovesTheBarAndSavesIt()
		{
			Bar.SetPrefs(null);
			mf = Bar.Start();
			// Switching moves the bar to x 0 and saves "Left"; switching back returns it to the
			// right edge minus its 156-pixel width.
			Menu(4).PerformClick();
			Assert.Equal(0, mf.Left);
			Assert.Equal("Left", Bar.Prefs().pnPrefs.strSide);
			Menu(4).PerformClick();
			Assert.Equal(Screen.PrimaryScreen.Bounds.Right - 156, mf.Left);
			Assert.Equal("Right", Bar.Prefs().pnPrefs.strSide);
		}

		[Fact]
		public void ProgramPreferencesAreSavedAndAppliedAtOnce()
		{
			Bar.SetPrefs(pc => pc.pnPrefs.strCurrentTheme = "Default");
			mf = Bar.Start();
			// Each run of the dialog flips the same three settings, so a second run undoes the
			// first.
			Func<Form, DialogResult> answer = f =>
			{
				PrefsNode pn = ((PrefsForm)f).Preferences;
				pn.bStartWithWindows = !pn.bStartWithWindows;
				pn.ShowSystemButtons = !pn.ShowSystemButtons;
				pn.AlwaysOnTop = !pn.AlwaysOnTop;
				((PrefsForm)f).Preferences = pn;
				return DialogResult.OK;
			};
			Bar.Modal(() => Menu(7).PerformClick(), answer);
			RegistryKey rkRun = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
			// Start with Windows is written as the Dashboard2 value under the user's Run key, with
			// a backslash path. panel3 hides with the system buttons, and TopMost follows
			// AlwaysOnTop.
			Assert.Equal(Application.StartupPath + "\\dashboard.exe", rkRun.GetValue("Dashboard2"));
			Assert.False(Bar.Field<Panel>(mf, "panel3").Visible);
			Assert.True(mf.TopMost);
			PrefsNode pnSaved = Bar.Prefs().pnPrefs;
			Assert.True(pnSaved.bStartWithWindows && !pnSaved.ShowSystemButtons && pnSaved.AlwaysOnTop);
			// The dialog leaves the theme as it was.
			Assert.Equal("Default", pnSaved.strCurrentTheme);
			Bar.Modal(() => Menu(7).PerformClick(), answer);
			rkRun = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
			// The second run removes the Run value.
			Assert.Null(rkRun.GetValue("Dashboard2"));
			Assert.True(Bar.Field<Panel>(mf, "panel3").Visible);
			Assert.False(mf.TopMost);
		}

		[Fact]
		public void AddRemoveTakesTheComponentOutNowAndForGood()
		{
			Bar.SetPrefs(null, "Probe.dll", "Other.dll");
			mf = Bar.Start();
			Probe p = Bar.AddProbe(Outer, "Probe.dll");
			Bar.Modal(() => Menu(8).PerformClick(), f =>
			{
				Bar.Field<ListBox>(f, "listBox1").SelectedItem = "Probe.dll";
				Bar.Field<System.Windows.Forms.Button>(f, "button1").PerformClick();
				return DialogResult.Cancel;
			});
			// Removing Probe.dll disposes the control at once, after its Closing call, and leaves
			// only Other.dll in prefs.
			Assert.True(p.IsDisposed);
			Assert.Contains("Closing", p.alCalls.ToArray());
			Assert.Equal(new string[] { "Other.dll" }, Array.ConvertAll(Bar.Prefs().igNonePin.ifFeature, f => f.DLLName));
		}

		[Fact]
		public void ExitAndTheCloseButtonEndTheBar()
		{
			Bar.SetPrefs(null);
			mf = Bar.Start();
			// The Exit entry and button2 each dispose the form; a new form is started between the
			// two checks.
			Menu(11).PerformClick();
			Assert.True(mf.IsDisposed);
			mf = Bar.Start();
			Ui.Call(Bar.Field<Control>(mf, "button2"), "OnClick", EventArgs.Empty);
			Assert.True(mf.IsDisposed);
		}

		[Fact]
		public void ExitAfterALoadFailureEndsTheProgramWithoutAnError()
		{
			File.WriteAllText(Path.Combine(Bar.Components, "Broken.dll"), "not an assembly");
			Bar.SetPrefs(null, "Broken.dll");
			// Runs a separate dashboard.exe under Mono with a failing DLL in prefs, so the exit
			// follows a load failure in a real process.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "dashboard.exe");
			psi.WorkingDirectory = Bar.Folder;
			psi.UseShellExecute = false;
			psi.RedirectStandardError = true;
			Process p = Process.Start(psi);
			// The close button, 16 pixels square at 136, 2 in the bar, is clicked until the bar ends.
			for (int i = 0; i < 60 && !p.WaitForExit(500); i++)
				Process.Start("xdotool", "mousemove " + (Screen.PrimaryScreen.Bounds.Right - 12) + " 10 click 1").WaitForExit();
			// Ends the process if the clicks never closed it.
			Bar.End(p);
			p.WaitForExit();
			// Mono may print that it could not set the X locale modifiers, and nothing worse.
			Assert.DoesNotContain("Exception", p.StandardError.ReadToEnd());
			// The process must also exit with code 0.
			Assert.Equal(0, p.ExitCode);
		}

		[Fact]
		public void MinimizeAndAutoHideHideTheBarUntilTheTrayIconIsClicked()
		{
			// With AutoHide on, losing focus starts the hide timer.
			Bar.SetPrefs(pc => pc.pnPrefs.AutoHide = true);
			mf = Bar.Start();
			// button3 hides the bar and shows the tray icon, and clicking that icon brings the bar
			// back at the right edge.
			Ui.Call(Bar.Field<Control>(mf, "button3"), "OnClick", EventArgs.Empty);
			Assert.False(mf.Visible);
			Assert.True(Bar.Field<NotifyIconEx>(mf, "hideIcon").Visible);
			Ui.Call(mf, "hideIcon_Click", null, EventArgs.Empty);
			Assert.True(mf.Visible);
			Assert.Equal(Screen.PrimaryScreen.Bounds.Right - 156, mf.Left);
			// Deactivation starts a 5-second timer whose tick hides the bar again.
			Ui.Call(mf, "OnDeactivate", EventArgs.Empty);
			Timer timer1 = Bar.Field<Timer>(mf, "timer1");
			Assert.True(timer1.Enabled);
			Assert.Equal(5000, timer1.Interval);
			Ui.Call(mf, "timer1_Tick", null, EventArgs.Empty);
			Assert.False(mf.Visible);
		}

		[Fact]
		public void HeaderMenuPinsAndUnpinsBetweenContainersAndGroups()
		{
			Bar.SetPrefs(null, "Probe.dll");
			mf = Bar.Start();
			Probe p = Bar.AddProbe(Outer, "Probe.dll");
			ContextMenu cm = Bar.Field<ContextMenu>(p, "thisComponentMenu");
			string[] strarrItems = new string[cm.MenuItems.Count];
			for (int i = 0; i < strarrItems.Length; i++)
				strarrItems[i] = cm.MenuItems[i].Text;
			// The component's header menu; pinning moves the control between containers and its
			// feature between prefs groups.
			Assert.Equal(new string[] { "Preferences...", "Suspend", "-", "Pin to Top", "Pin to Bottom", "Unpin" }, strarrItems);
			cm.MenuItems[0].PerformClick();
			cm.MenuItems[1].PerformClick();
			Assert.True(p.bSuspend);
			// Pin to Top puts it in componentContainer1, which is then 40 pixels tall, and moves
			// its prefs entry from the unpinned group to the top group.
			cm.MenuItems[3].PerformClick();
			Assert.Same(Bar.Field<ComponentContainer>(mf, "componentContainer1"), p.Parent);
			Assert.Equal(40, p.Parent.Height);
			Assert.Equal("Probe.dll", Bar.Prefs().igTopPin.ifFeature[0].DLLName);
			Assert.Empty(Bar.Prefs().igNonePin.ifFeature);
			// Unpin returns it to the outer container and the unpinned group, and Pin to Bottom
			// uses componentContainer2.
			cm.MenuItems[5].PerformClick();
			Assert.Same(Outer, p.Parent);
			Assert.Empty(Bar.Prefs().igTopPin.ifFeature);
			Assert.Equal("Probe.dll", Bar.Prefs().igNonePin.ifFeature[0].DLLName);
			cm.MenuItems[4].PerformClick();
			Assert.Same(Bar.Field<ComponentContainer>(mf, "componentContainer2"), p.Parent);
			Assert.Equal("Probe.dll", Bar.Prefs().igBottomPin.ifFeature[0].DLLName);
			// Only Preferences and Suspend reach the component; none of the moves calls anything
			// the probe records.
			Assert.Equal(new object[] { "Preferences", "Suspend" }, p.alCalls.ToArray());
		}

		/// <summary>
		/// Builds a message with no window handle, which serves for WndProc called directly.
		/// </summary>
		static Message Msg(int nMessage, int wParam, int lParam)
		{
			return Message.Create(IntPtr.Zero, nMessage, new IntPtr(wParam), new IntPtr(lParam));
		}

		[Fact]
		public void InstallMessagesLoadTheLastUnpinnedFeatureQuitAndReachComponents()
		{
			File.WriteAllText(Path.Combine(Bar.Components, "Broken.dll"), "not an assembly");
			Bar.SetPrefs(null);
			mf = Bar.Start();
			Probe p = Bar.AddProbe(Outer, "Probe.dll");
			// Once 0xC123 is registered, such a message reaches components as
			// "message,wParam,lParam".
			mf.RegisterWindowsMessageNotification(0xC123);
			Ui.Call(mf, "WndProc", Msg(0xC123, 2, 3));
			Assert.Equal(new object[] { 0xC123 + ",2,3" }, p.alCalls.ToArray());
			// The restart message loads only the last unpinned feature in prefs, here
			// Channel9.dll, so Broken.dll is not tried and the failure list stays empty.
			Bar.SetPrefs(null, "Broken.dll", "Channel9.dll");
			Assert.Equal(new object[] { "Install Done" }, Bar.Modal(() => Ui.Call(mf, "WndProc", Msg(MainForm.NCM_RESTARTDASHBOARD, 0, 0))).ToArray());
			int nListed = -1;
			Bar.Modal(() => Ui.Call(mf, "IgnoreIcon_BalloonClick", new NotifyIconEx(), EventArgs.Empty), f => { nListed = Bar.Field<ListView>(f, "listView1").Items.Count; return DialogResult.OK; });
			Assert.Equal(0, nListed);
			Assert.Equal("Channel9.dll", ((ComponentControl)Outer.Controls[1]).MyFeature.DLLName);
			// With Broken.dll last, it is tried and lands in alIgnoredComponents.
			Bar.SetPrefs(null, "Missing.dll", "Broken.dll");
			Ui.Call(mf, "WndProc", Msg(MainForm.NCM_RESTARTDASHBOARD, 0, 0));
			ArrayList alIgnored = Bar.Field<ArrayList>(mf, "alIgnoredComponents");
			Assert.Equal("Broken.dll", ((AssemblyIgnoreLoad)alIgnored[0]).DLLName);
			// The quit message disposes the form.
			Ui.Call(mf, "WndProc", Msg(MainForm.NCM_QUITDASHBOARD, 0, 0));
			Assert.True(mf.IsDisposed);
		}

		[Fact]
		public void UpdateCheckTellsOfANewerVersionOnly()
		{
			// UpdateUrl in the app settings is a file URI, and the version file is written at its
			// local path.
			string strVersion = new Uri(ConfigurationManager.AppSettings["UpdateUrl"]).LocalPath;
			File.WriteAllText(strVersion, "9.1.0.0\n");
			Bar.SetPrefs(pc => pc.pnPrefs.CheckForUpdates = true);
			ArrayList alTitles = Bar.Modal(() => mf = Bar.Start());
			Assert.Equal(new object[] { "Dashboard Update" }, alTitles.ToArray());
			// The running version itself, and then no file at all, show nothing.
			File.WriteAllText(strVersion, typeof(MainForm).Assembly.GetName().Version.ToString());
			Assert.Empty(Bar.Modal(() => QuaviLor.Dashboard.Updater.UpdateChecker.CheckForUpdates()));
			File.Delete(strVersion);
			Assert.Empty(Bar.Modal(() => QuaviLor.Dashboard.Updater.UpdateChecker.CheckForUpdates()));
		}
	}
}
