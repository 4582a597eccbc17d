// Stand-in for JCMLib's NotifyIconEx, a tray icon with balloon tips built on Shell_NotifyIcon.
// It hands each call on to Windows Forms' own NotifyIcon; under X the icon needs a system tray
// (for example trayer) to show.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JCMLib
{
	public class NotifyIconEx
	{
		public enum NotifyInfoFlags
		{
			None,
			Info,
			Warning,
			Error
		}

		NotifyIcon niIcon;

		public event EventHandler Click;
		public event EventHandler BalloonClick;

		public NotifyIconEx()
		{
			CreateIcon();
			// Windows takes a program's icons out of the tray when it ends; here an icon still
			// showing when Windows Forms has ended fails in its finalizer, so it goes first.
			Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
		}

		public Icon Icon
		{
			get { return niIcon.Icon; }
			set { niIcon.Icon = value; }
		}

		public bool Visible
		{
			get { return niIcon.Visible; }
			set { niIcon.Visible = value; }
		}

		public void ShowBalloon(string strTitle, string strText, NotifyInfoFlags nifType, int nTimeout)
		{
			niIcon.ShowBalloonTip(nTimeout, strTitle, strText, (ToolTipIcon)nifType);
		}

		/// <summary>
		/// Takes the icon out of the tray; a new one is ready in case the icon is shown again.
		/// </summary>
		public void Remove()
		{
			Icon icIcon = niIcon.Icon;
			niIcon.Visible = false;
			niIcon.Dispose();
			CreateIcon();
			niIcon.Icon = icIcon;
		}

		private void CreateIcon()
		{
			niIcon = new NotifyIcon();
			niIcon.Click += new EventHandler(niIcon_Click);
			niIcon.BalloonTipClicked += new EventHandler(niIcon_BalloonTipClicked);
		}

		private void Application_ApplicationExit(object sender, EventArgs e)
		{
			niIcon.Dispose();
		}

		private void niIcon_Click(object sender, EventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}

		private void niIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			if (BalloonClick != null)
				BalloonClick(this, e);
		}
	}
}
