/*
 * Fakes four virtual desktops by hiding and showing top-level windows through user32 calls. A
 * click on one of four icons calls ShowDesktop, which hides the titled visible windows through
 * EnumWindows and EnumCallback, storing their handles in the list for the desktop being left, and
 * then shows the handles stored for the chosen desktop. The four handle lists and _currentDesktop
 * are the state that every method shares, and painting follows _currentDesktop. ShowAllWindows
 * shows every stored window again and empties all lists; it runs from the menu item, when the
 * component closes, and on unhandled exceptions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;

namespace QuaviLor.Dashboard.VirtualDesktops
{
	/// <automated>
	/// <component_title>Virtual Desktops</component_title>
	/// <initial_height>56</initial_height>
	/// <install_category>Helper Components</install_category>
	/// </automated>
	[InstallCategory("Helper Components")]
	[ComponentTitle("Virtual Desktops")]
	[InitialHeight(56)]
	public class DesktopsControl : ComponentControl
	{
		/// <summary>
		/// ShowWindow command values: 0 hides a window, 5 shows it at its current size and
		/// position.
		/// </summary>
		const int SW_HIDE = 0;
		const int SW_SHOW = 5;
		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsCallback cb, IntPtr hUser);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern int GetWindowTextLength(IntPtr hwnd);

		[DllImport("user32.dll")]
		public static extern int GetWindowText(IntPtr hwnd,StringBuilder sb,int nMaxCount);

		/// <summary>
		/// EnumWindows calls this once per top-level window, handing on its second argument as
		/// hUser; returning false stops the enumeration.
		/// </summary>
		public delegate bool EnumWindowsCallback(IntPtr hwnd,IntPtr hUser);

		/// <summary>
		/// Desktop number from 1 to 4: it picks the highlighted icon and the list that
		/// HideCurrentDesktop refills.
		/// </summary>
		private int _currentDesktop = 1;
		Icon icoDesktop1, icoDesktop2, icoDesktop3, icoDesktop4, icoDesktop1Current, icoDesktop2Current, icoDesktop3Current, icoDesktop4Current;
		Rectangle rDesktop1, rDesktop2, rDesktop3, rDesktop4;
		/// <summary>
		/// Handles of the windows hidden when desktop n was last left; they are shown again on
		/// returning to n or by ShowAllWindows.
		/// </summary>
		ArrayList alDesktop1 = new ArrayList();
		ArrayList alDesktop2 = new ArrayList();
		ArrayList alDesktop3 = new ArrayList();
		ArrayList alDesktop4 = new ArrayList();
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DesktopsControl()
		{
			InitializeComponent();

			// The plain icons mark the other desktops and the Current ones the desktop on show;
			// each hit rectangle is its icon's place.
			icoDesktop1 = LoadIcon("desktop1.ico");
			icoDesktop2 = LoadIcon("desktop2.ico");
			icoDesktop3 = LoadIcon("desktop3.ico");
			icoDesktop4 = LoadIcon("desktop4.ico");
			icoDesktop1Current = LoadIcon("desktop1_2.ico");
			icoDesktop2Current = LoadIcon("desktop2_2.ico");
			icoDesktop3Current = LoadIcon("desktop3_2.ico");
			icoDesktop4Current = LoadIcon("desktop4_2.ico");
			// These match the draw positions in OnPaintBackground, 38 pixels apart; Contains
			// excludes the right edge, so desktop 1 covers x 4 to 35 and desktop 2 covers x 42 to
			// 73.
			rDesktop1 = new Rectangle(4, 20, 32, 32);
			rDesktop2 = new Rectangle(42, 20, 32, 32);
			rDesktop3 = new Rectangle(80, 20, 32, 32);
			rDesktop4 = new Rectangle(118, 20, 32, 32);
		}

		private Icon LoadIcon(string strName)
		{
			return new Icon(GetType().Assembly.GetManifestResourceStream("QuaviLor.Dashboard.VirtualDesktops.Images." + strName));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			// Both events are static, so a removed component would otherwise stay alive and called.
			if( disposing )
			{
				Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
				AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// From here on an unhandled exception makes every stored window visible again; Dispose
		/// removes both handlers.
		/// </summary>
		public override void InitializeControl()
		{
			base.InitializeControl ();

			//assorted exit handlers.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
		}

		public override void ClosingComponent()
		{
			// Shows every stored window so that none stays hidden after the component is closed.
			base.ClosingComponent ();
			ShowAllWindows();
		}

		public override void CreateComponentMenu()
		{
			base.CreateComponentMenu ();
			// Index 0 puts this item at the top of the component menu.
			thisComponentMenu.MenuItems.Add(0, new MenuItem("Put All Windows on This Desktop",new System.EventHandler(this.ShowAllClick)));
		}
		private void ShowAllClick(object sender, System.EventArgs e)
		{
			ShowAllWindows();
		}
		private void InitializeComponent()
		{
			this.Name = "DesktopsControl";
			this.Size = new System.Drawing.Size(156, 56);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);

			// Only the icon whose number equals _currentDesktop uses its highlighted form.
			if (_currentDesktop == 1)
				e.Graphics.DrawIcon (icoDesktop1Current, 4, 20);
			else
				e.Graphics.DrawIcon (icoDesktop1, 4, 20);

			if (_currentDesktop == 2)
				e.Graphics.DrawIcon (icoDesktop2Current, 42, 20);
			else
				e.Graphics.DrawIcon (icoDesktop2, 42, 20);

			if (_currentDesktop == 3)
				e.Graphics.DrawIcon (icoDesktop3Current, 80, 20);
			else
				e.Graphics.DrawIcon (icoDesktop3, 80, 20);

			if (_currentDesktop == 4)
				e.Graphics.DrawIcon (icoDesktop4Current, 118, 20);
			else
				e.Graphics.DrawIcon (icoDesktop4, 118, 20);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			// The rectangles do not overlap, so a click calls ShowDesktop at most once; a click
			// outside all four only repaints.
			if (rDesktop1.Contains(new Point(e.X, e.Y)))
				ShowDesktop(1);
			if (rDesktop2.Contains(new Point(e.X, e.Y)))
				ShowDesktop(2);

			if (rDesktop3.Contains(new Point(e.X, e.Y)))
				ShowDesktop(3);

			if (rDesktop4.Contains(new Point(e.X, e.Y)))
				ShowDesktop(4);

			Invalidate();
		}

		/// <summary>
		/// Empties the list of the desktop being left before refilling it; passing _currentDesktop
		/// as hUser tells EnumCallback which list to fill.
		/// </summary>
		private void HideCurrentDesktop()
		{
			//hide current desktop
			switch (_currentDesktop)
			{
				case 1: 
					alDesktop1.Clear();
					break;
				case 2:
					alDesktop2.Clear();
					break;
				case 3:
					alDesktop3.Clear();
					break;
				case 4:
					alDesktop4.Clear();
					break;
			}

			EnumWindows(new EnumWindowsCallback(this.EnumCallback),new IntPtr(_currentDesktop));
		}
		private void ShowDesktop (int nDesktop)
		{
			//change back older desktop
			ArrayList alArray = null;
			switch (nDesktop)
			{
				case 1: 
					alArray = alDesktop1;
					break;
				case 2:
					alArray = alDesktop2;
					break;
				case 3:
					alArray = alDesktop3;
					break;
				case 4:
					alArray = alDesktop4;
					break;
			}

			// A number outside 1 to 4 returns before anything is hidden.
			if (alArray == null)
				return;

			// This must run before _currentDesktop changes, or the hidden windows would be filed
			// under the new desktop.
			HideCurrentDesktop();
			_currentDesktop = nDesktop;

			//show new desktop
			for (int i = 0; i < alArray.Count;i++)
			{
				ShowWindow((IntPtr)alArray[i],SW_SHOW);
			}
		}

		#region Event Handlers
		private bool EnumCallback(IntPtr hwnd,IntPtr hUser)
		{
			ArrayList alArray = null;
			switch (hUser.ToInt32())
			{
				case 1: 
					alArray = alDesktop1;
					break;
				case 2:
					alArray = alDesktop2;
					break;
				case 3:
					alArray = alDesktop3;
					break;
				case 4:
					alArray = alDesktop4;
					break;
			}

			// An hUser outside 1 to 4 stops the enumeration at once.
			if (alArray == null)
				return false;

			// Windows that are already hidden are not recorded, so switching desktops never shows
			// them.
			if (IsWindowVisible(hwnd) == false)
				return true;

			// The buffer gets one extra character for the terminating null: a 7-character title
			// gives capacity 8, and GetWindowText copies at most 7 characters.
			int l = GetWindowTextLength(hwnd);
			StringBuilder sb = new StringBuilder(l+1, l+1);
			GetWindowText(hwnd,sb,l+1);
			string s = sb.ToString();

			// The dashboard window and the shell's desktop window stay visible on every desktop.
			if ((s == "Codename: Dashboard") | (s == "Program Manager"))
				return true;

			// Windows whose title is empty or only spaces and tabs are left visible on every
			// desktop.
			if (s.Replace(" ","").Replace("\t","") == "")
				return true;

			// The handle is stored before the window is hidden, so it can be shown again later.
			alArray.Add(hwnd);
			ShowWindow(hwnd,SW_HIDE);
			return true;
		}
		private void ShowAllWindows()
		{
			// This also shows the list of the desktop on show, which is normally empty because it
			// is only filled when that desktop is left.
			for (int i = 0; i < alDesktop1.Count;i++)
			{
				ShowWindow((IntPtr)alDesktop1[i],SW_SHOW);
			}
			for (int i = 0; i < alDesktop2.Count;i++)
			{
				ShowWindow((IntPtr)alDesktop2[i],SW_SHOW);
			}
			for (int i = 0; i < alDesktop3.Count;i++)
			{
				ShowWindow((IntPtr)alDesktop3[i],SW_SHOW);
			}
			for (int i = 0; i < alDesktop4.Count;i++)
			{
				ShowWindow((IntPtr)alDesktop4[i],SW_SHOW);
			}

			//remove all windows from any array
			alDesktop1.Clear();
			alDesktop2.Clear();
			alDesktop3.Clear();
			alDesktop4.Clear();
		}
		/// <summary>
		/// Shows every stored window after an unhandled exception on a UI thread.
		/// </summary>
		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			ShowAllWindows();
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Shows every stored window after an unhandled exception on any thread.
			ShowAllWindows();
		}
		/// <summary>
		/// Each of these four handlers switches to desktop 1 to 4 through ShowDesktop.
		/// </summary>
		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			ShowDesktop(1);
		}

		private void pictureBox2_Click(object sender, System.EventArgs e)
		{
			ShowDesktop(2);
		}
		private void pictureBox3_Click(object sender, System.EventArgs e)
		{
			ShowDesktop(3);
		}
		private void pictureBox4_Click(object sender, System.EventArgs e)
		{
			ShowDesktop(4);
		}
		#endregion
	}
}
