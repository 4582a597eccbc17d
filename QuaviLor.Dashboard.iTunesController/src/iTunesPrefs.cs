namespace QuaviLor.Dashboard.iTunesController
{
	/// <summary>
	/// The iTunes Controller's two options, as PrefsForm shows them.
	/// </summary>
	public class iTunesPrefs
	{
		public bool StartiTunesWithDashboard = false;
		public bool AutoHideiTunes = false;

		public iTunesPrefs()
		{
		}
	}
}
