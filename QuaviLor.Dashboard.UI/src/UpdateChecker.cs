using System;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Updater
{
	/// <summary>
	/// Compares the version number served at the UpdateUrl setting of dashboard.exe.config with the
	/// running one and tells the user when a newer version exists.
	/// </summary>
	public class UpdateChecker
	{
		public static void CheckForUpdates()
		{
			string strUrl = ConfigurationManager.AppSettings["UpdateUrl"];
			if (strUrl == null || strUrl == "")
				return;
			Version vNewest;
			try
			{
				WebClient wc = new WebClient();
				vNewest = new Version(wc.DownloadString(strUrl).Trim());
			}
			catch (Exception)
			{
				// No answer, or no version number in it: there is nothing to tell.
				return;
			}
			if (vNewest > Assembly.GetExecutingAssembly().GetName().Version)
				MessageBox.Show("Dashboard " + vNewest.ToString() + " is available. You are running version " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + ".", "Dashboard Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
