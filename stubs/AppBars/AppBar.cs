// Stand-in for the AppBars library, which registers a form as a Windows application desktop
// toolbar (SHAppBarMessage). There is no Windows shell here: while registered, the form simply
// keeps itself at the chosen edge of the primary screen, IdealSize.Width wide and the screen's
// full height.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppBars
{
	public enum AppBarDockStyle
	{
		None,
		Left,
		Top,
		Right,
		Bottom
	}

	public class AppBar : Form
	{
		bool bRegistered = false;
		Size szIdeal = Size.Empty;
		AppBarDockStyle abDock = AppBarDockStyle.None;

		public AppBar()
		{
			this.FormBorderStyle = FormBorderStyle.None;
		}

		public bool IsRegistered
		{
			get { return bRegistered; }
			set { bRegistered = value; }
		}

		public Size IdealSize
		{
			get { return szIdeal; }
			set { szIdeal = value; DockToEdge(); }
		}

		public AppBarDockStyle AppBarDock
		{
			get { return abDock; }
			set { abDock = value; DockToEdge(); }
		}

		public void RegisterAppBar(IntPtr hWnd)
		{
			bRegistered = true;
			DockToEdge();
		}

		public void UnregisterAppBar()
		{
			bRegistered = false;
		}

		public bool IsAppBarRegistered()
		{
			return bRegistered;
		}

		private void DockToEdge()
		{
			if (!bRegistered || (abDock != AppBarDockStyle.Left && abDock != AppBarDockStyle.Right))
				return;
			Rectangle rScreen = Screen.PrimaryScreen.Bounds;
			int nWidth = szIdeal.Width > 0 ? szIdeal.Width : this.Width;
			int nLeft = abDock == AppBarDockStyle.Left ? rScreen.Left : rScreen.Right - nWidth;
			this.Bounds = new Rectangle(nLeft, rScreen.Top, nWidth, rScreen.Height);
		}
	}
}
