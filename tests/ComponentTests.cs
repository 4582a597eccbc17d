/*
 * Exercises the Channel 9 feed reader and the slideshow component inside a running bar. Each test
 * first serves a feed or writes a picture folder and its prefs. Load then puts the one named DLL
 * on the bar and keeps the form in mf, so Dispose can close it whatever the test did. Private
 * state is reached through Bar.Field by field name, and menu entries are found by caption, so
 * renaming a field or a caption in the components breaks these tests. WmpControl derives from
 * Probe, so a probe with that full type name can sit in the bar as the player and record what
 * Channel 9 sends it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.UI;
using Xunit;

namespace QuaviLor.Dashboard.MediaPlayer10
{
	/// <summary>
	/// Takes the place of the player component that Channel 9 looks for.
	/// </summary>
	public class WmpControl : global::Dashboard.Tests.Probe
	{
	}
}

namespace Dashboard.Tests
{
	public class ComponentTests : IDisposable
	{
		/// <summary>
		/// The address the component fetches; Web.Serve ties each test's feed text, or null for no
		/// feed, to it.
		/// </summary>
		const string FeedUrl = "http://channel9.msdn.com/rss.aspx";
		MainForm mf;

		public void Dispose()
		{
			if (mf != null && !mf.IsDisposed)
				mf.Close();
		}

		static string Feed(string strTitle, int nItems, params int[] narrMedia)
		{
			string strItems = "";
			for (int i = 0; i < nItems; i++)
			{
				strItems += "<item><title>" + strTitle + " " + (i + 1) + "</title><link>http://channel9.msdn.com/show/" + (i + 1) + "</link>";
				if (Array.IndexOf(narrMedia, i) >= 0)
					strItems += "<enclosure url=\"http://media.example/" + (i + 1) + ".wmv\" />";
				strItems += "</item>";
			}
			return "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Channel 9</title>" + strItems + "</channel></rss>";
		}

		/// <summary>
		/// The DLL becomes the only component in prefs, so the first control of the outer container
		/// is the component under test.
		/// </summary>
		ComponentControl Load(string strDLL)
		{
			Bar.SetPrefs(null, strDLL);
			mf = Bar.Start();
			return (ComponentControl)Bar.Field<OuterComponentContainer>(mf, "outerComponentContainer1").Controls[0];
		}

		/// <summary>
		/// Returns null for an unknown caption, so a misspelt entry makes the caller's PerformClick
		/// throw.
		/// </summary>
		static MenuItem Item(ComponentControl cc, string strText)
		{
			foreach (MenuItem mi in Bar.Field<ContextMenu>(cc, "thisComponentMenu").MenuItems)
			{
				if (mi.Text == strText)
					return mi;
			}
			return null;
		}

		static string[] Titles(ComponentControl cc)
		{
			return Array.ConvertAll(Bar.Field<LinkLabel[]>(cc, "labels"), l => l.Text);
		}

		[Fact]
		public void Channel9ListsElevenTitlesWithMediaIconsAndFitsItsHeight()
		{
			// Thirteen items with media on indexes 1, 4 and 12. Only 11 are listed, so index 12
			// falls outside the list, and the height is 11 rows of 14 pixels plus 22, that is 176.
			Web.Serve(FeedUrl, Feed("Episode", 13, 1, 4, 12));
			ComponentControl c9 = Load("Channel9.dll");
			LinkLabel[] labels = Bar.Field<LinkLabel[]>(c9, "labels");
			Assert.Equal(11, labels.Length);
			Assert.Equal("Episode 11", labels[10].Text);
			Assert.Equal(11 * 14 + 22, c9.Height);
			Bitmap bmp = Ui.Paint(c9);
			// The icon's own centre pixel is the reference. On the bar it is expected 10 pixels in
			// and 8 down from a label's top, and only labels with an enclosure show it.
			Color clrIcon = new Bitmap(c9.GetType().Assembly.GetManifestResourceStream("QuaviLor.Dashboard.Channel9.Images.wmp.bmp")).GetPixel(8, 8);
			Assert.Equal(clrIcon.ToArgb(), bmp.GetPixel(10, labels[1].Top + 8).ToArgb());
			Assert.Equal(clrIcon.ToArgb(), bmp.GetPixel(10, labels[4].Top + 8).ToArgb());
			Assert.NotEqual(clrIcon.ToArgb(), bmp.GetPixel(10, labels[0].Top + 8).ToArgb());
			// With those offsets, x 2 on the label's top row is the icon's top-left corner, and it
			// must not show Fuchsia.
			Assert.NotEqual(Color.Fuchsia.ToArgb(), bmp.GetPixel(2, labels[1].Top).ToArgb());
			mf.Close();
			// An empty feed leaves only the 22 pixels that hold no rows.
			Web.Serve(FeedUrl, Feed("Episode", 0));
			Assert.Equal(22, Load("Channel9.dll").Height);
		}

		[Fact]
		public void Channel9RefreshFetchesAgainAndKeepsItsListWhenTheFeedIsGoneOrBroken()
		{
			Web.Serve(FeedUrl, Feed("Old", 3));
			ComponentControl c9 = Load("Channel9.dll");
			Web.Serve(FeedUrl, Feed("New", 2));
			// A refresh fetches again and replaces the titles.
			Item(c9, "Refresh Feed").PerformClick();
			Assert.Equal(new string[] { "New 1", "New 2" }, Titles(c9));
			// With no feed served, and then with HTML that is not RSS, the refresh fails and the
			// last good titles stay; the timer is still running afterwards.
			Web.Serve(FeedUrl, null);
			Item(c9, "Refresh Feed").PerformClick();
			Assert.Equal(new string[] { "New 1", "New 2" }, Titles(c9));
			Web.Serve(FeedUrl, "<html><body>Service unavailable</body></html>");
			Item(c9, "Refresh Feed").PerformClick();
			Assert.Equal(new string[] { "New 1", "New 2" }, Titles(c9));
			Assert.True(Bar.Field<System.Windows.Forms.Timer>(c9, "timer1").Enabled);
		}

		[Fact]
		public void Channel9TitlesOpenInTheRegisteredBrowserIfTheyAreWebLinks()
		{
			// The script appends its arguments to a log and becomes the registered http open
			// command, with "-url" before the link. Channel 9 is expected to report the script
			// path alone as BrowserLocation.
			string strScript = Path.Combine(Bar.Folder, "browser.sh");
			string strLog = strScript + ".log";
			File.WriteAllText(strScript, "#!/bin/sh\necho \"$@\" >> \"" + strLog + "\"\n");
			System.Diagnostics.Process.Start("chmod", "+x " + strScript).WaitForExit();
			File.Delete(strLog);
			RegistryKey rk = Registry.ClassesRoot.CreateSubKey("http\\shell\\open\\command");
			rk.SetValue("", "\"" + strScript + "\" -url \"%1\"");
			rk.Close();
			// The second link is turned into ftp, which is not a web link.
			Web.Serve(FeedUrl, Feed("Episode", 2).Replace("http://channel9.msdn.com/show/2", "ftp://channel9.msdn.com/show/2"));
			ComponentControl c9 = Load("Channel9.dll");
			Assert.Equal(strScript, c9.BrowserLocation);
			LinkLabel[] labels = Bar.Field<LinkLabel[]>(c9, "labels");
			Ui.Call(c9, "Channel9Control_LinkClicked", labels[0], null);
			// The script runs in its own process, so the log is awaited for up to 5 seconds (50
			// waits of 100 ms).
			for (int i = 0; i < 50 && !File.Exists(strLog); i++)
				Thread.Sleep(100);
			// Clicking the ftp title brings up one message box with an empty title instead of a
			// launch; the 300 ms pause gives any wrong launch time to write.
			Assert.Equal(new object[] { "" }, Bar.Modal(() => Ui.Call(c9, "Channel9Control_LinkClicked", labels[1], null)).ToArray());
			Thread.Sleep(300);
			// The log line is the link alone, not "-url link", so the launch passes only the URL
			// and not the registered arguments.
			Assert.Equal(new string[] { "http://channel9.msdn.com/show/1" }, File.ReadAllLines(strLog));
		}

		[Fact]
		public void Channel9MediaGoesToThePlayerComponentOrIsLaunchedOnce()
		{
			Web.Serve(FeedUrl, Feed("Episode", 2, 1));
			ComponentControl c9 = Load("Channel9.dll");
			// Only the second item has an enclosure; its icon is hit at x 8, 8 pixels below its
			// label's top.
			int nTop = Bar.Field<LinkLabel[]>(c9, "labels")[1].Top;
			// Emptying the loaded-component list leaves no player to find.
			ComponentControl.alLoadedComponents.Clear();
			// Mono's shell cannot open a web address here, so each launch ends in the message.
			Assert.Equal(new object[] { "Windows Error" }, Bar.Modal(() => Ui.Call(c9, "OnMouseUp", Ui.Mouse(8, nTop + 8))).ToArray());
			// A probe added as Player.dll with the WmpControl type then receives the video
			// instead, and no message box appears.
			Probe pPlayer = Bar.AddProbe(Bar.Field<ComponentContainer>(mf, "componentContainer1"), "Player.dll", new QuaviLor.Dashboard.MediaPlayer10.WmpControl());
			Assert.Empty(Bar.Modal(() => Ui.Call(c9, "OnMouseUp", Ui.Mouse(8, nTop + 8))));
			Assert.Equal(new object[] { "PlayVideo:http://media.example/2.wmv" }, pPlayer.alCalls.ToArray());
		}

		[Fact]
		public void Channel9SuspendStopsItsRefreshUntilResumed()
		{
			Web.Serve(FeedUrl, Feed("Episode", 1));
			ComponentControl c9 = Load("Channel9.dll");
			System.Windows.Forms.Timer timer1 = Bar.Field<System.Windows.Forms.Timer>(c9, "timer1");
			Assert.True(timer1.Enabled);
			// 300000 ms is a five-minute refresh; Suspend is a toggle that stops and restarts the
			// same timer.
			Assert.Equal(300000, timer1.Interval);
			Item(c9, "Suspend").PerformClick();
			Assert.False(timer1.Enabled);
			Item(c9, "Suspend").PerformClick();
			Assert.True(timer1.Enabled);
		}

		/// <summary>
		/// The slideshow keeps its chosen folder in this file, which ShowFolder writes before a
		/// load and the tests read after a change.
		/// </summary>
		static readonly string SlideshowPrefs = Path.Combine(PrefsSerializer.PrefsFolder, "ComponentPrefs/Slideshow.xml");

		/// <summary>
		/// A fresh folder with one plain image per extension given, in the colours given.
		/// </summary>
		static string Pictures(string strName, params object[] oarrFiles)
		{
			// Arguments come in name and colour pairs, so an odd count throws at oarrFiles[i + 1];
			// deleting first keeps pictures from an earlier test out of the show.
			string strFolder = Path.Combine(Bar.Folder, strName);
			if (Directory.Exists(strFolder))
				Directory.Delete(strFolder, true);
			Directory.CreateDirectory(strFolder);
			for (int i = 0; i < oarrFiles.Length; i += 2)
			{
				Bitmap bmp = new Bitmap(40, 30);
				Graphics.FromImage(bmp).Clear((Color)oarrFiles[i + 1]);
				string strFile = (string)oarrFiles[i];
				// Any extension other than .bmp, .gif or .png is saved as JPEG, so both .jpg and
				// .jpeg get JPEG data.
				ImageFormat ifFormat = strFile.EndsWith(".bmp") ? ImageFormat.Bmp : strFile.EndsWith(".gif") ? ImageFormat.Gif : strFile.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg;
				bmp.Save(Path.Combine(strFolder, strFile), ifFormat);
			}
			return strFolder;
		}

		static void ShowFolder(string strFolder)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SlideshowPrefs));
			// Writes the prefs file the slideshow reads on load, with the folder as its only
			// setting.
			File.WriteAllText(SlideshowPrefs, "<SlideshowPrefs><DisplayFolder>" + strFolder + "</DisplayFolder></SlideshowPrefs>");
		}

		/// <summary>
		/// Moves the slideshow on and checks the middle of its picture (JPEG and GIF come close).
		/// </summary>
		static void AssertNext(ComponentControl cc, Color clrExpected)
		{
			// One tick advances one picture. The summed R, G and B difference at (78, 98) must
			// stay under 40; Color.Empty has zero channels, so it asks for a near-black middle.
			Ui.Call(cc, "timer1_Tick", null, EventArgs.Empty);
			Color clrShown = Ui.Paint(cc).GetPixel(78, 98);
			Assert.True(Math.Abs(clrShown.R - clrExpected.R) + Math.Abs(clrShown.G - clrExpected.G) + Math.Abs(clrShown.B - clrExpected.B) < 40, clrShown.ToString());
		}

		[Fact]
		public void SlideshowShowsItsFolderInExtensionOrderOneEverySevenSeconds()
		{
			// The names run d, c, b, a, e, so alphabetical order differs from the extension order
			// the show follows. bmp, gif, png, jpg and jpeg give red, white, lime, blue and
			// yellow, and the sixth tick wraps back to red.
			ShowFolder(Pictures("pictures", "d.jpeg", Color.Yellow, "c.jpg", Color.Blue, "b.png", Color.Lime, "a.bmp", Color.Red, "e.gif", Color.White));
			ComponentControl cc = Load("SlideShow.dll");
			Assert.Equal(7000, Bar.Field<System.Windows.Forms.Timer>(cc, "timer1").Interval);
			AssertNext(cc, Color.Red);
			AssertNext(cc, Color.White);
			AssertNext(cc, Color.Lime);
			AssertNext(cc, Color.Blue);
			AssertNext(cc, Color.Yellow);
			AssertNext(cc, Color.Red);
			Ui.Call(cc, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 50, 50, 0));
			mf.Close();
			// An empty folder shows no picture.
			ShowFolder(Pictures("pictures", new object[0]));
			cc = Load("SlideShow.dll");
			AssertNext(cc, Color.Empty);
		}

		[Fact]
		public void SlideshowPreferencesOpenBesideTheBarAndSaveTheNewFolder()
		{
			ShowFolder(Pictures("pictures", "a.bmp", Color.Red));
			string strOther = Pictures("other", "b.png", Color.Lime);
			ComponentControl cc = Load("SlideShow.dll");
			Bar.Modal(() => Item(cc, "Preferences...").PerformClick(), f =>
			{
				Assert.Equal("Slideshow Preferences", f.Text);
				// The dialog's right edge meets the bar's left edge; the bar docks on the right by
				// default.
				Assert.Equal(mf.Left, f.Right);
				Assert.Equal(Path.Combine(Bar.Folder, "pictures"), Bar.Field<TextBox>(f, "textBox1").Text);
				Bar.Field<TextBox>(f, "textBox1").Text = strOther;
				return DialogResult.OK;
			});
			// OK saves the new folder to the prefs file, and the next tick already shows its
			// picture.
			Assert.Contains(strOther, File.ReadAllText(SlideshowPrefs));
			AssertNext(cc, Color.Lime);
		}

		/// <summary>
		/// Opens Preferences and confirms the folder typed in, as a user would.
		/// </summary>
		static void ChooseFolder(ComponentControl cc, string strFolder)
		{
			Bar.Modal(() => Item(cc, "Preferences...").PerformClick(), f =>
			{
				Bar.Field<TextBox>(f, "textBox1").Text = strFolder;
				return DialogResult.OK;
			});
		}

		[Fact]
		public void SlideshowSkipsAMissingFolderOrPictureAndDefaultsToMyPictures()
		{
			// A folder that does not exist shows no picture, and choosing another missing folder
			// is still saved.
			ShowFolder(Path.Combine(Bar.Folder, "no such folder"));
			ComponentControl cc = Load("SlideShow.dll");
			AssertNext(cc, Color.Empty);
			ChooseFolder(cc, Path.Combine(Bar.Folder, "gone"));
			Assert.Contains("gone", File.ReadAllText(SlideshowPrefs));
			string strFolder = Pictures("pictures", "a.bmp", Color.Red, "b.png", Color.Lime);
			// c.jpg holds text, not image data.
			File.WriteAllText(Path.Combine(strFolder, "c.jpg"), "no picture");
			ChooseFolder(cc, strFolder);
			AssertNext(cc, Color.Red);
			AssertNext(cc, Color.Lime);
			// In extension order c.jpg comes third; that tick is not checked, and the next one
			// wraps back to a.bmp.
			Ui.Call(cc, "timer1_Tick", null, EventArgs.Empty);
			AssertNext(cc, Color.Red);
			mf.Close();
			// Without a prefs file the slideshow writes one that points at My Pictures.
			File.Delete(SlideshowPrefs);
			Load("SlideShow.dll");
			Assert.Contains("<DisplayFolder>" + Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "</DisplayFolder>", File.ReadAllText(SlideshowPrefs));
		}
	}
}
