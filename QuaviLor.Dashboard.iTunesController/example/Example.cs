using System;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.iTunesController;

namespace QuaviLor.Dashboard.iTunesController.Example
{
	/// <summary>
	/// Opens PrefsForm with one option ticked and prints both options once it closes, then shows a
	/// ProgressControl at 40 % that prints its new value when clicked.
	/// </summary>
	public class ExampleForm : Form
	{
		ProgressControl progressControl = new ProgressControl();

		public ExampleForm()
		{
			this.Text = "iTunes Controller example";
			this.ClientSize = new Size(220, 40);
			progressControl.Bounds = new Rectangle(10, 16, 200, 8);
			progressControl.Value = 40;
			progressControl.ValueChanged += new ValueChangedHandler(progressControl_ValueChanged);
			Controls.Add(progressControl);
		}

		private void progressControl_ValueChanged(object sender, int NewValue)
		{
			Console.WriteLine("ProgressControl: " + NewValue);
		}

		[STAThread]
		static void Main()
		{
			iTunesPrefs itpPrefs = new iTunesPrefs();
			itpPrefs.StartiTunesWithDashboard = true;
			PrefsForm pf = new PrefsForm();
			pf.Prefs = itpPrefs;
			pf.Title = "iTunes Controller Preferences";
			pf.StartPosition = FormStartPosition.CenterScreen;
			pf.InitializeForm();
			pf.ShowDialog();
			itpPrefs = pf.Prefs;
			Console.WriteLine("StartiTunesWithDashboard: " + itpPrefs.StartiTunesWithDashboard + ", AutoHideiTunes: " + itpPrefs.AutoHideiTunes);
			Application.Run(new ExampleForm());
		}
	}
}
