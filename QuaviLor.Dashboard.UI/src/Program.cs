using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuaviLor.Dashboard.Themer;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// The start: waits when asked to, shows the splash screen and runs the bar.
	/// </summary>
	public class Program
	{
		static bool bRestarting = false;

		[STAThread]
		static void Main(string[] args)
		{
			// Restart starts StartupPath + "\\dashboard.exe"; under Mono the backslash makes the
			// folder above the program's base, so the program starts again from its real path.
			string strProgram = Environment.GetCommandLineArgs()[0];
			if (Path.DirectorySeparatorChar != '\\' && strProgram.IndexOf('\\') >= 0)
			{
				Process.Start(strProgram.Replace('\\', Path.DirectorySeparatorChar), String.Join(" ", args));
				return;
			}
			Run(args);
		}

		static void Run(string[] args)
		{
			// Restart passes /waitforit, and the install restart /waitforit 1500, so that the old
			// instance has closed before this one docks.
			if (args.Length > 0 && args[0] == "/waitforit")
				Thread.Sleep(args.Length > 1 ? Convert.ToInt32(args[1]) : 1000);
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			SplashScreen splash = new SplashScreen();
			splash.Show();
			Application.Run(new MainForm(splash));
		}

		/// <summary>
		/// A theme that cannot be used resets the preferences to the default theme, starts a new
		/// Dashboard and ends this one. Any other error gets the standard dialog.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			if (!(e.Exception is DashboardThemeException))
			{
				if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort)
					Application.Exit();
				return;
			}
			if (bRestarting)
				return;
			bRestarting = true;
			// MainForm shows its own message before it throws; a theme that could not be read at
			// all has not been told yet.
			if (e.Exception.TargetSite != null && e.Exception.TargetSite.DeclaringType == typeof(ThemeClass))
				MessageBox.Show("An error occurred reading the selected theme. Dashboard will restart with the default theme.", "Error Reading Theme", MessageBoxButtons.OK, MessageBoxIcon.Information);
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			pc.pnPrefs.strCurrentTheme = "Default";
			PrefsSerializer.Serialize(ref pc);
			Process.Start(Application.StartupPath + "\\dashboard.exe", "/waitforit");
			Application.Exit();
		}
	}
}
