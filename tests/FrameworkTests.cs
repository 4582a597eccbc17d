/*
 * Tests the parts under the bar: the prefs file and its defaults, ItemGroup feature lists, theme
 * loading, component load failures, messaging between components, and the restart after a theme
 * fails to load. The tests share no fields. Each sets up prefs through Bar, and those that add
 * files to the components folder remove them in a finally block.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Themer;
using QuaviLor.Dashboard.UI;
using Xunit;

namespace Dashboard.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Kills the Dashboards that the code under test started, and says how many there were.
		/// A restart may start itself again from its real path and end (Program.Main), so this
		/// waits, 20 seconds at most, for the first, then until none is left.
		/// </summary>
		static int KillStartedDashboards()
		{
			int nKilled = 0;
			for (DateTime dtEnd = DateTime.Now.AddSeconds(20); DateTime.Now < dtEnd; Thread.Sleep(50))
			{
				int nFound = 0;
				// The /proc cmdline file separates arguments with NUL, so the match is
				// dashboard.exe followed by a /waitforit argument.
				foreach (string strProc in Directory.GetDirectories("/proc"))
				{
					string strCommand = "";
					// A process can end between listing and reading, so a failed read counts as no
					// match and an ArgumentException from GetProcessById is ignored.
					try { strCommand = File.ReadAllText(Path.Combine(strProc, "cmdline")); }
					catch (Exception) { }
					if (strCommand.Contains("dashboard.exe\0/waitforit"))
					{
						nFound++;
						try { Bar.End(Process.GetProcessById(Convert.ToInt32(Path.GetFileName(strProc)))); }
						catch (ArgumentException) { }
					}
				}
				// The loop ends once something was killed and a later scan finds none; if nothing
				// shows up, it returns 0 after 20 seconds.
				nKilled += nFound;
				if (nKilled > 0 && nFound == 0)
					break;
			}
			return nKilled;
		}

		[Fact]
		public void AThemeThatCannotBeReadRestartsDashboardOnTheDefault()
		{
			Bar.SetPrefs(pc => pc.pnPrefs.strCurrentTheme = "Missing");
			// Program's static Application_ThreadException is attached for this run and removed in
			// finally, so later tests run without it.
			ThreadExceptionEventHandler teh = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), typeof(Program), "Application_ThreadException");
			Application.ThreadException += teh;
			MainForm mf = null;
			ArrayList alTitles;
			try
			{
				alTitles = Bar.Modal(() => mf = Bar.Start());
				mf.Dispose();
			}
			finally
			{
				Application.ThreadException -= teh;
			}
			// The handler shows "Error Reading Theme", resets the saved theme to Default and
			// starts at least one restart.
			Assert.Equal("Error Reading Theme", alTitles[0]);
			Assert.Equal("Default", Bar.Prefs().pnPrefs.strCurrentTheme);
			Assert.True(KillStartedDashboards() > 0);
		}

		[Fact]
		public void FirstReadWritesTheDefaultsAndPrefsRoundTrip()
		{
			// B.dll is written before A.dll, yet the defaults list A.dll first.
			File.WriteAllText(Path.Combine(Bar.Components, "B.dll"), "");
			File.WriteAllText(Path.Combine(Bar.Components, "A.dll"), "");
			try
			{
				Bar.SetPrefs(null, null);
				PrefsClass pc = Bar.Prefs();
				Assert.Equal("Default", pc.pnPrefs.strCurrentTheme);
				Assert.Equal("Right", pc.pnPrefs.strSide);
				Assert.Equal("Primary Screen", pc.pnPrefs.DockScreen);
				Assert.True(pc.pnPrefs.ShowSystemButtons);
				// Only five-character names are kept, which picks A.dll and B.dll out of whatever
				// else the folder holds.
				Assert.Equal(new string[] { "A.dll", "B.dll" }, Array.FindAll(Array.ConvertAll(pc.igNonePin.ifFeature, f => f.DLLName), s => s.Length == 5));
				Assert.True(Directory.Exists(Path.Combine(PrefsSerializer.PrefsFolder, "ComponentPrefs")));
				// Changed values survive Serialize and a fresh read.
				pc.pnPrefs.DockScreen = "Screen 0";
				pc.igTopPin.AddFeature("T.dll", 3, "Top");
				PrefsSerializer.Serialize(ref pc);
				pc = Bar.Prefs();
				Assert.Equal("Screen 0", pc.pnPrefs.DockScreen);
				Assert.Equal("T.dll", pc.igTopPin.ifFeature[0].DLLName);
				Assert.Equal(3, pc.igTopPin.ifFeature[0].Version);
			}
			finally
			{
				File.Delete(Path.Combine(Bar.Components, "A.dll"));
				File.Delete(Path.Combine(Bar.Components, "B.dll"));
			}
		}

		[Fact]
		public void AddFeatureAppendsAndRemoveFeatureTakesEveryEntryOfThatDLL()
		{
			ItemGroup ig = new ItemGroup();
			// Adding the same DLL twice keeps both entries. Removing an unknown name changes
			// nothing, and removing a.dll drops both of its entries, leaving the version 2 entry.
			ig.AddFeature("a.dll", 1, "");
			ig.AddFeature("b.dll", 2, "");
			ig.AddFeature("a.dll", 3, "");
			ig.RemoveFeature("c.dll");
			Assert.Equal(3, ig.ifFeature.Length);
			ig.RemoveFeature("a.dll");
			Assert.Single(ig.ifFeature);
			Assert.Equal(2, ig.ifFeature[0].Version);
		}

		[Fact]
		public void ThemeClassLoadsEveryImageOrThrowsAThemeException()
		{
			// A theme that cannot be read throws DashboardThemeException.
			Assert.Throws<DashboardThemeException>(() => new ThemeClass("Missing", false));
			// Loading with true reads settings such as ControlHeight but leaves the images null.
			// With false every Bitmap field is filled, and the component background is 156 pixels
			// wide, the bar's width.
			ThemeClass tcSettings = new ThemeClass("Default", true);
			Assert.Equal(24, tcSettings.ControlHeight);
			Assert.Null(tcSettings.V2MainBackground);
			ThemeClass tcFull = new ThemeClass("Default", false);
			foreach (System.Reflection.FieldInfo fi in typeof(ThemeClass).GetFields())
			{
				if (fi.FieldType == typeof(System.Drawing.Bitmap))
					Assert.NotNull(fi.GetValue(tcFull));
			}
			Assert.Equal(156, tcFull.V2ComponentBackground.Width);
		}

		[Fact]
		public void LoadAppListsMissingFilesAndAssembliesWithoutAComponent()
		{
			// AppBars.dll is a real assembly with no component, and Missing.dll does not exist.
			File.Copy(Path.Combine(Bar.Folder, "AppBars.dll"), Path.Combine(Bar.Components, "NoComponent.dll"), true);
			try
			{
				Bar.SetPrefs(null, "Missing.dll", "NoComponent.dll");
				OuterComponentContainer occ = new OuterComponentContainer();
				ArrayList alFailed = occ.LoadApp();
				// Failures come back in prefs order, each with a reason, and neither adds a
				// control.
				Assert.Equal(2, alFailed.Count);
				Assert.Equal("Missing.dll", ((AssemblyIgnoreLoad)alFailed[0]).DLLName);
				Assert.NotEmpty(((AssemblyIgnoreLoad)alFailed[0]).Reason);
				Assert.Equal("The assembly holds no Dashboard component.", ((AssemblyIgnoreLoad)alFailed[1]).Reason);
				Assert.Empty(occ.Controls);
			}
			finally
			{
				File.Delete(Path.Combine(Bar.Components, "NoComponent.dll"));
			}
		}

		[Fact]
		public void SendMessageReachesTheComponentThatFindComponentFound()
		{
			Bar.SetPrefs(null);
			// The list is cleared so the probe's index is known and no earlier component matches
			// the name.
			ComponentControl.alLoadedComponents.Clear();
			Probe p = Bar.AddProbe(new OuterComponentContainer(), "Probe.dll");
			try
			{
				// FindComponent takes the full type name and returns the index into
				// alLoadedComponents, or -1 when nothing matches.
				int nHandle = p.FindComponent("Dashboard.Tests.Probe");
				Assert.Same(p, ComponentControl.alLoadedComponents[nHandle]);
				ComponentMessage cm = new ComponentMessage();
				cm.Title = "Hello";
				cm.Payload = "there";
				Assert.Equal(ComponentMessageResult.Success, p.SendMessage(nHandle, cm));
				// The probe records the message as title:payload.
				Assert.Equal("Hello:there", p.alCalls[0]);
				Assert.Equal(-1, p.FindComponent("No.Such.Component"));
				Assert.Equal(ComponentMessageResult.UnknownComponent, p.SendMessage(-1, cm));
			}
			finally
			{
				// The probe is taken out of the static list so later tests do not find it.
				ComponentControl.alLoadedComponents.Remove(p);
			}
		}
	}
}
