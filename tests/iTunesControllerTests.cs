/*
 * Tests PrefsForm's two options and ProgressControl's fill and click handling through their public
 * properties, painting and clicking the progress bar through the Ui helpers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.iTunesController;
using Xunit;

namespace Dashboard.Tests
{
	public class iTunesControllerTests
	{
		[Fact]
		public void PrefsFormTicksWhatItIsGivenAndGivesBothOptions()
		{
			PrefsForm pf = new PrefsForm();
			iTunesPrefs itp = new iTunesPrefs();
			itp.StartiTunesWithDashboard = true;
			pf.Prefs = itp;
			Assert.True(Bar.Field<CheckBox>(pf, "checkBox1").Checked);
			Assert.False(pf.Prefs.AutoHideiTunes);
			Bar.Field<CheckBox>(pf, "checkBox2").Checked = true;
			Assert.True(pf.Prefs.StartiTunesWithDashboard && pf.Prefs.AutoHideiTunes);
			// Even after a fresh iTunesPrefs is assigned, both options are still expected to read
			// true.
			pf.Prefs = new iTunesPrefs();
			Assert.True(pf.Prefs.StartiTunesWithDashboard && pf.Prefs.AutoHideiTunes);
		}

		[Fact]
		public void ProgressControlFillsToItsValueAndReportsWhereItIsClicked()
		{
			ProgressControl pc = new ProgressControl();
			pc.Size = new Size(200, 20);
			// Asking for height 20 is expected to leave the control 8 high.
			Assert.Equal(8, pc.Height);
			pc.Value = 50;
			Bitmap bmp = Ui.Paint(pc);
			// Value 50 fills up to about x=100 of 200, and ToArgb is compared because Color
			// equality also compares names.
			Assert.Equal(Color.FromArgb(135, 210, 0).ToArgb(), bmp.GetPixel(99, 3).ToArgb());
			Assert.NotEqual(Color.FromArgb(135, 210, 0).ToArgb(), bmp.GetPixel(102, 3).ToArgb());
			int nReported = -1;
			pc.ValueChanged += delegate(object sender, int NewValue) { nReported = NewValue; };
			Ui.Call(pc, "OnMouseUp", Ui.Mouse(150, 4));
			// The same scale applies to clicks, so x=150 of 200 maps to 75.
			Assert.Equal(75, nReported);
			Assert.Equal(75, pc.Value);
		}
	}
}
