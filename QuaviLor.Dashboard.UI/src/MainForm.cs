/*
 * Runs a 156-pixel-wide side bar that reserves a screen edge as an AppBar and hosts three
 * component containers: one pinned at the top, one pinned at the bottom, and an outer one for
 * unpinned components. MainForm_Load fills the containers and reads the stored preferences and
 * theme. It reports components that failed to load through a tray balloon, then applies the
 * preferences and builds the themed menu and buttons. Handlers re-read preferences from
 * PrefsSerializer on each action and save them back after a change, so the stored preferences and
 * currentTheme are the state they share. WndProc reacts to installer messages and screen changes
 * and forwards registered message numbers to every container.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using JCMLib;
using AppBars;
using Microsoft.Win32;
using QuaviLor.Dashboard.Themer;
using QuaviLor.Dashboard.UI.Controls.Menus;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Controls;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : AppBar
	{
		[DllImport("user32.dll")]
		public static extern int SendMessage( int _WindowHandler, int _WM_USER, int _data, int _id );

		#region Button Events

		/// <summary>
		/// Only a Yes from the confirmation dialog requests the shutdown; any other result leaves
		/// the bar running.
		/// </summary>
		private void shutdownButton_Click(object sender, System.EventArgs e)
		{
			ShutdownForm sf = new ShutdownForm( ShutdownType.Shutdown );
			if( sf.ShowDialog() == DialogResult.Yes )
			{
				DoExitWin( EWX_SHUTDOWN );
				// Closing after the exit request runs MainForm_Closing, which tells every
				// container its components are closing and gives the reserved screen edge back.
				this.Close();
			}
		}

		private void restartButton_Click(object sender, System.EventArgs e)
		{
			ShutdownForm sf = new ShutdownForm( ShutdownType.Restart );
			if( sf.ShowDialog() == DialogResult.Yes )
			{
				DoExitWin( EWX_REBOOT );
				this.Close();
			}
		}

		/// <summary>
		/// The one dialog offers two actions: Yes asks for sleep and No asks for hibernation. Each
		/// is requested only when powrprof reports it allowed, and the form stays open because the
		/// session resumes afterwards.
		/// </summary>
		private void standbyButton_Click(object sender, System.EventArgs e)
		{
			ShutdownForm sf = new ShutdownForm( ShutdownType.Standby );
			DialogResult drResult = sf.ShowDialog();

			if( drResult == DialogResult.Yes )
			{
				if( IsPwrSuspendAllowed() )
					SetSuspendState( false, false, false );
			}
			else if( drResult == DialogResult.No )
			{
				if( IsPwrHibernateAllowed() )
					SetSuspendState( true, false, false );
			}
		}

		/// <summary>
		/// Yes logs off and closes the bar; No locks the workstation through rundll32 calling
		/// LockWorkStation in user32, and the bar keeps running.
		/// </summary>
		private void logoffButton_Click(object sender, System.EventArgs e)
		{
			ShutdownForm sf = new ShutdownForm( ShutdownType.Logoff );
			DialogResult drResult = sf.ShowDialog();

			if( drResult == DialogResult.Yes )
			{
				DoExitWin( EWX_LOGOFF );
				this.Close();
			}
			else if( drResult == DialogResult.No )
			{
				Process.Start( 
					System.Environment.GetFolderPath( Environment.SpecialFolder.System ) +
					"\\rundll32.exe",
					"user32.dll,LockWorkStation" );
			}
		}

		#endregion

		#region Constants

		/// <summary>
		/// Win32 values used by DoExitWin for the token privilege and ExitWindowsEx calls, and by
		/// WndProc for the system messages it handles.
		/// </summary>
		internal const int SE_PRIVILEGE_ENABLED = 0x00000002;
		internal const int TOKEN_QUERY = 0x8;
		internal const int TOKEN_ADJUST_PRIVILEGES = 0x20;
		internal const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
		internal const int EWX_LOGOFF = 0x00000000;
		internal const int EWX_SHUTDOWN = 0x00000001;
		internal const int EWX_REBOOT = 0x00000002;
		internal const int EWX_FORCE = 0x00000004;
		internal const int EWX_POWEROFF = 0x00000008;
		internal const int EWX_FORCEIFHUNG = 0x00000010;
		/// <summary>
		/// Passed as the ExitWindowsEx reason so the shutdown is recorded as planned.
		/// </summary>
		internal const uint SHTDN_REASON_FLAG_PLANNED = 0x80000000;
		/// <summary>
		/// Both messages make WndProc re-read preferences and redock or resize the bar.
		/// </summary>
		internal const int WM_SETTINGCHANGE = 0x001A;
		internal const int WM_DISPLAYCHANGE = 0x007E;
		// The installer's messages, above the WM_USER + 1 and + 3 that Mono's Windows Forms uses.
		internal const int NCM_RESTARTDASHBOARD = 0x0400 + 500;
		internal const int NCM_QUITDASHBOARD = 0x0400 + 501;

		#endregion

		#region Shutdown functions

		/// <summary>
		/// Managed copy of TOKEN_PRIVILEGES holding one LUID_AND_ATTRIBUTES entry. Pack = 1 keeps
		/// the 64-bit Luid directly after the 4-byte Count, as in the native struct; default
		/// packing would align the long to 8 bytes and insert padding.
		/// </summary>
		[
			StructLayout( LayoutKind.Sequential, Pack = 1 ),
		] internal struct TokPriv1Luid 
		  { 
			  public int Count; 
			  public long Luid; 
			  public int Attr; 
		  }

		[DllImport( "kernel32.dll", ExactSpelling = true )]
		internal static extern IntPtr GetCurrentProcess();
 
        [DllImport( "advapi32.dll", ExactSpelling = true, SetLastError = true )]    
		internal static extern bool OpenProcessToken(
			IntPtr h, int acc, ref IntPtr phtok );
 
		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool LookupPrivilegeValue(
			string host, string name, ref long pluid );

		[DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
		internal static extern bool AdjustTokenPrivileges( 
			IntPtr htok, bool disall, ref TokPriv1Luid newst,
			int len, IntPtr prev, IntPtr relen );

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		internal static extern bool ExitWindowsEx( int flg, uint rea );

		/// <summary>
		/// Enables SeShutdownPrivilege in this process's own token before calling ExitWindowsEx,
		/// because shutdown and reboot need that privilege to be enabled. The order is fixed: open
		/// the token, look up the privilege's LUID, enable it, then exit.
		/// </summary>
		void DoExitWin( int flg )
		{
			bool ok;
			TokPriv1Luid tp;
			IntPtr hproc = GetCurrentProcess();
			IntPtr htok = IntPtr.Zero;
			ok = OpenProcessToken( hproc, 
				TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok );
			tp.Count = 1;
			tp.Luid = 0;
			tp.Attr = SE_PRIVILEGE_ENABLED;
			// A null host looks the privilege up on the local system; the LUID is written straight
			// into tp.
			ok = LookupPrivilegeValue( null, SE_SHUTDOWN_NAME, ref tp.Luid );
			// false keeps the other privileges as they are; the zero length and null pointers mean
			// the previous state is not returned.
			ok = AdjustTokenPrivileges( htok, false, ref tp, 0,
				IntPtr.Zero, IntPtr.Zero );
			ok = ExitWindowsEx( flg, SHTDN_REASON_FLAG_PLANNED );
		}

		/// <summary>
		/// Used by the standby button: Hibernate true hibernates and false sleeps.
		/// </summary>
		[DllImport("powrprof.dll")]
		public static extern bool SetSuspendState( bool Hibernate, bool ForceCritical, bool DisableWakeEvent );
		[DllImport("powrprof.dll")]
		public static extern bool IsPwrHibernateAllowed();
		[DllImport("powrprof.dll")]
		public static extern bool IsPwrSuspendAllowed();

		#endregion

		#region Fields/Properties

		/// <summary>
		/// Message numbers that components asked to receive through
		/// RegisterWindowsMessageNotification. The default branch of WndProc scans this list for
		/// each message, so a number added twice is broadcast twice.
		/// </summary>
		private ArrayList alWndMessages = new ArrayList();

		/// <summary>
		/// Its contents are copied into alIgnoredComponents during MainForm_Load, so they appear in
		/// the load-failure dialog together with the containers' own failures.
		/// </summary>
		public ArrayList ExceptedComponents
		{
			get{ return alExceptedComponents; }
		}
		MELLANOContextMenu mainMenu;
		SplashScreen mainSplash;
		/// <summary>
		/// DockScreen value cached by CheckPreferences; hideIcon_Click redocks only when it is
		/// "Primary Screen".
		/// </summary>
		string strScreen = "";

		/// <summary>
		/// Mirrors the AutoHide preference. MainForm_Deactivate starts the hide timer only while it
		/// is true, and the modal menu handlers clear it while their dialog is open.
		/// </summary>
		bool bAutoHide = false;
		/// <summary>
		/// Null until MainForm_Load and replaced whenever a theme is applied; the separator paint
		/// handlers throw DashboardThemeException if it is still null.
		/// </summary>
		ThemeClass currentTheme;
		Icon hideImage = new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream( "QuaviLor.Dashboard.Images.dbicon.ico" ) );
		/// <summary>
		/// One tray icon reused by every hide: timer1_Tick and button3_Click show it, and
		/// hideIcon_Click removes it.
		/// </summary>
		JCMLib.NotifyIconEx hideIcon = new NotifyIconEx();
		private QuaviLor.Dashboard.OuterComponentContainer outerComponentContainer1;
		private ArrayList alExceptedComponents = new ArrayList();
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Buttons 1 to 3 and the four system buttons are created in InitializeButtons at load
		/// time, not by the designer, so they stay null until then.
		/// </summary>
		private QuaviLor.Dashboard.Components.Controls.ComponentButton button2;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton button1;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton button3;
		private System.Windows.Forms.Panel panel2;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton shutdownButton;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton restartButton;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton standbyButton;
		private QuaviLor.Dashboard.Components.Controls.ComponentButton logoffButton;
		private System.Windows.Forms.Panel panel3;
		private QuaviLor.Dashboard.ComponentContainer componentContainer1;
		private QuaviLor.Dashboard.ComponentContainer componentContainer2;
		/// <summary>
		/// Components that failed to load, passed to ComponentLoadFailureForm. It is rebuilt in
		/// MainForm_Load and cleared again for each install message.
		/// </summary>
		private ArrayList alIgnoredComponents = new ArrayList();
		/// <summary>
		/// Cached full-form background, painted by MainForm_Paint and rebuilt on resize and on each
		/// theme change.
		/// </summary>
		Bitmap bmpBackground = null;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// MainForm_Load hands this splash to every container and then calls BeginClose on it.
		/// </summary>
		public MainForm( SplashScreen splashScreen )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// With double buffering, user paint and all painting done in WM_PAINT, the form has no
			// separate erase pass; MainForm_Paint draws bmpBackground over the whole client area
			// in one step.
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			mainSplash = splashScreen;
		}

		/// <summary>
		/// Same setup as the splash constructor, except that mainSplash stays null.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// timer1 was created inside components, so disposing the container disposes the timer
			// too.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.outerComponentContainer1 = new QuaviLor.Dashboard.OuterComponentContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.componentContainer1 = new QuaviLor.Dashboard.ComponentContainer();
			this.componentContainer2 = new QuaviLor.Dashboard.ComponentContainer();
			this.panel4 = new System.Windows.Forms.Panel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// outerComponentContainer1
			// 
			this.outerComponentContainer1.BackColor = System.Drawing.SystemColors.Control;
			this.outerComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outerComponentContainer1.Location = new System.Drawing.Point(0, 40);
			this.outerComponentContainer1.Name = "outerComponentContainer1";
			this.outerComponentContainer1.Size = new System.Drawing.Size(156, 352);
			this.outerComponentContainer1.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(156, 24);
			this.panel1.TabIndex = 2;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Transparent;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 24);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(156, 16);
			this.panel2.TabIndex = 3;
			this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.Transparent;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 400);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(156, 32);
			this.panel3.TabIndex = 4;
			// 
			// componentContainer1
			// 
			this.componentContainer1.BackColor = System.Drawing.Color.Black;
			this.componentContainer1.Dock = System.Windows.Forms.DockStyle.Top;
			this.componentContainer1.Location = new System.Drawing.Point(0, 24);
			this.componentContainer1.Name = "componentContainer1";
			this.componentContainer1.Size = new System.Drawing.Size(156, 0);
			this.componentContainer1.TabIndex = 5;
			// 
			// componentContainer2
			// 
			this.componentContainer2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.componentContainer2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.componentContainer2.Location = new System.Drawing.Point(0, 400);
			this.componentContainer2.Name = "componentContainer2";
			this.componentContainer2.Size = new System.Drawing.Size(156, 0);
			this.componentContainer2.TabIndex = 6;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.Transparent;
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 392);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(156, 8);
			this.panel4.TabIndex = 7;
			this.panel4.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
			// 
			// timer1
			// 
			this.timer1.Interval = 5000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(156, 432);
			this.ControlBox = false;
			this.Controls.Add(this.outerComponentContainer1);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.componentContainer2);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.componentContainer1);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Codename: Dashboard";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
			this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
			this.ResumeLayout(false);
		}
		#endregion

		#region AppBar/Hiding code
		/// <summary>
		/// Handles the installer and display messages and forwards registered ones. Each message
		/// still reaches base.WndProc afterwards, so the AppBar base class and Windows Forms
		/// process it as well. The only exception is the install restart, which returns early.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch ( m.Msg )
			{
				#region NCM_RESTARTDASHBOARD
				// An lParam of 1 means the new component needs a restart: the user is told, a new
				// dashboard.exe is started with "/waitforit 1500", and this instance closes. Any
				// other lParam loads the component at once.
				case NCM_RESTARTDASHBOARD:
					IntPtr lParam = m.LParam;
					if( lParam.ToInt32() == 1 )
					{
						MessageBox.Show( "Dashboard must restart to complete installation of this component. Click OK to restart Dashboard.", "Restart Required", MessageBoxButtons.OK, MessageBoxIcon.Information );
						Process.Start( Application.StartupPath + "\\dashboard.exe", "/waitforit 1500" );
						this.Close();
						return;
					}
					PrefsClass pc = new PrefsClass();
					PrefsSerializer.Deserialize( ref pc );
					// The list is cleared so the failure dialog shows only the result of this
					// install.
					alIgnoredComponents.Clear();
					// The last entry of the unpinned feature list is taken as the component just
					// installed. With three entries, for example, index 2's DLLName is loaded from
					// the "Downloaded Components" folder. This needs the list to hold at least one
					// entry.
					AssemblyIgnoreLoad ail = outerComponentContainer1.LoadSingleComponent( Application.StartupPath + "\\Downloaded Components\\" + pc.igNonePin.ifFeature[pc.igNonePin.ifFeature.Length - 1].DLLName );
					alIgnoredComponents.Add( ail );
					// LoadSingleComponent returns null when the component loaded, so null gives
					// the success message and anything else gives the failure balloon.
					if( ail == null )
						MessageBox.Show( "Component installation is complete.", "Install Done", MessageBoxButtons.OK, MessageBoxIcon.Information );
					else
					{
						// A separate tray icon for this failure, not hideIcon.
						// IgnoreIcon_BalloonClick removes it after its dialog closes, and the
						// balloon asks to stay up for 10000 milliseconds.
						NotifyIconEx ni = new NotifyIconEx();
						ni.Icon = new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream( "QuaviLor.Dashboard.Images.dbicon.ico" ) );
						ni.BalloonClick +=new EventHandler(IgnoreIcon_BalloonClick);
						ni.Click +=new EventHandler(IgnoreIcon_BalloonClick);
						ni.Visible = true;
						ni.ShowBalloon( "Component Load Failure", "Some components could not be loaded. Click here to view detailed information", NotifyIconEx.NotifyInfoFlags.Info, 10000 );
					}
					break;
				#endregion
				#region NCM_QUITDASHBOARD
				case NCM_QUITDASHBOARD:
					this.Close();
					break;
				#endregion
				#region WM_SETTINGCHANGE
				// Settings or display changes can move or resize the work area, so the bar redocks
				// or takes the new screen height.
				case WM_SETTINGCHANGE:
					 AdjustHeightAndReskin();
					break;
				#endregion
				#region WM_DISPLAYCHANGE
				case WM_DISPLAYCHANGE:
					 AdjustHeightAndReskin();
					break;
				#endregion
				// Unhandled messages go to all three containers, but only when a component
				// registered that number; WParam and LParam are cast to int for the broadcast.
				default:
					foreach(int SingleValue in alWndMessages)
					{
						if( SingleValue == m.Msg )
						{
							componentContainer1.BroadcastWindowsMessage( m.Msg, (int)m.WParam, (int)m.LParam );
							componentContainer2.BroadcastWindowsMessage( m.Msg, (int)m.WParam, (int)m.LParam );
							outerComponentContainer1.BroadcastWindowsMessage( m.Msg, (int)m.WParam, (int)m.LParam );
						}
					}
					break;
			}
			base.WndProc (ref m);
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Needs currentTheme to be set. The menu's start and side colour is the pixel in the top
		/// row, middle column of the component background: for a 156-pixel-wide image that is pixel
		/// (78, 0). MainForm_Load relabels item index 1, so that item must stay second; "-" entries
		/// are separators.
		/// </summary>
		private void InitializeMenu()
		{
			Color temp = currentTheme.V2ComponentBackground.GetPixel( currentTheme.V2ComponentBackground.Width / 2, 0 );

			mainMenu = new MELLANOContextMenu(this, temp, SystemColors.ControlLightLight, temp, currentTheme.V2FontColor, new Font( currentTheme.V2FontName, 8.5F ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Dashboard Update", new System.EventHandler( this.menuItem1_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Suspend All Components", new System.EventHandler( this.menuItem3_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "-" ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Change Theme", new System.EventHandler( this.menuItem5_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Switch Side", new System.EventHandler( this.menuItem6_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Restart", new System.EventHandler( this.menuItem13_Click) ) );
			mainMenu.MenuItems.Add(	new MELLANOMenuItem( mainMenu, "-" )	);
			mainMenu.MenuItems.Add(	new MELLANOMenuItem( mainMenu, "Program Preferences", new System.EventHandler( this.menuItem8_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Add/Remove Components", new System.EventHandler( this.menuItem14_Click ) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "-" ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "About...", new System.EventHandler( this.menuItem10_Click) ) );
			mainMenu.MenuItems.Add( new MELLANOMenuItem( mainMenu, "Exit", new System.EventHandler( this.menuItem12_Click) ) );
		}

		/// <summary>
		/// Registers the AppBar only if it is not registered yet. The ideal width is 156, the same
		/// width CheckPreferences uses for the right edge. Any side other than "Right" docks left.
		/// </summary>
		private void DockAppBar( string Side )
		{
			if( !IsAppBarRegistered() )
				RegisterAppBar( this.Handle );
			this.IdealSize = new Size( 156, 0 );
			if( Side == "Right" )
				this.AppBarDock = AppBarDockStyle.Right;
			else
				this.AppBarDock = AppBarDockStyle.Left;
		}

		/// <summary>
		/// Clearing IsRegistered makes the next DockAppBar register again.
		/// </summary>
		private void UndockAppBar()
		{
			UnregisterAppBar();
			IsRegistered = false;
		}

		/// <summary>
		/// Re-reads the stored preferences. "Primary Screen" redocks on the stored side. Any other
		/// value undocks and takes the height of the screen named "Screen N", where N is the index
		/// into Screen.AllScreens; "Screen 1", for example, uses AllScreens[1]. A name that matches
		/// no screen leaves the height unchanged.
		/// </summary>
		private void AdjustHeightAndReskin()
		{
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize( ref pc );
			if( pc.pnPrefs.DockScreen == "Primary Screen" )
				DockAppBar( pc.pnPrefs.strSide );
			else
			{
				UndockAppBar();
				for(int i = 0; i < Screen.AllScreens.Length; i++ )
				{
					if( pc.pnPrefs.DockScreen == "Screen " + i.ToString() )
					{
						this.Height = Screen.AllScreens[i].Bounds.Height;
						break;
					}
				}
			}
			this.Invalidate();
			return;
		}

		#endregion

		#region Form Stuff

		#region OnLoad stuff
		/// <summary>
		/// The order matters. Each container's LoadApp returns its failed components, and the theme
		/// must exist before the separators paint and before the menu and buttons read its bitmaps.
		/// CheckPreferences can throw DashboardThemeException on a missing theme name, which stops
		/// the rest of the load.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			componentContainer1.MainSplash = mainSplash;
			componentContainer2.MainSplash = mainSplash;
			componentContainer1.PinLocation = "Top";
			componentContainer2.PinLocation = "Bottom";
			ArrayList LoadOne = componentContainer1.LoadApp();
			ArrayList LoadTwo = componentContainer2.LoadApp();
			outerComponentContainer1.MainSplash = mainSplash;
			ArrayList LoadThree = outerComponentContainer1.LoadApp();
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize( ref pc );
			outerComponentContainer1.ChangeTheme( pc.pnPrefs.strCurrentTheme );
			currentTheme = new ThemeClass( pc.pnPrefs.strCurrentTheme, false );
			// panel1 holds buttons 1 to 3, so its height follows the theme's ControlHeight.
			panel1.Height = currentTheme.ControlHeight;
			// Only panel2 is set here; CheckPreferences decides panel4 a few lines later.
			if( !currentTheme.ShowSep )
				panel2.Hide();
			else
				panel2.Show();
			// The splash closes once loading is done and before any failure balloon or preference
			// dialogs appear.
			mainSplash.BeginClose();
			alIgnoredComponents.Clear();
			alIgnoredComponents.AddRange( alExceptedComponents );
			alIgnoredComponents.AddRange( LoadOne );
			alIgnoredComponents.AddRange( LoadTwo );
			alIgnoredComponents.AddRange( LoadThree );
			// The balloon appears only when at least one component failed or was listed in
			// ExceptedComponents.
			if( alIgnoredComponents.Count > 0 )
			{
				NotifyIconEx ni = new NotifyIconEx();
				ni.Icon = new Icon( Assembly.GetExecutingAssembly().GetManifestResourceStream( "QuaviLor.Dashboard.Images.dbicon.ico" ) );
				ni.BalloonClick +=new EventHandler(IgnoreIcon_BalloonClick);
				ni.Click +=new EventHandler(IgnoreIcon_BalloonClick);
				ni.Visible = true;
				ni.ShowBalloon( "Component Load Failure", "Some components could not be loaded. Click here to view detailed information", NotifyIconEx.NotifyInfoFlags.Info, 10000 );
			}
			CheckPreferences( pc );
			if( pc.pnPrefs.CheckForUpdates )
				Updater.UpdateChecker.CheckForUpdates();
			InitializeMenu();
			InitializeButtons();
			// When the bar starts suspended, item 1 is relabelled so that menuItem3_Click resumes
			// on the next click.
			if( pc.pnPrefs.bStartSuspended == true )
			{
				componentContainer1.SuspendAllComponents();
				componentContainer2.SuspendAllComponents();
				outerComponentContainer1.SuspendAllComponents();
				mainMenu.MenuItems[ 1 ].Text = "Resume All Components";
			}
		}
		#endregion

		#region Icon/Balloon tip for errors
		/// <summary>
		/// Shared by the balloon click and the icon click. It shows the failure list modally, then
		/// removes the tray icon that raised the event, so each failure icon works once.
		/// </summary>
		private void IgnoreIcon_BalloonClick(object sender, System.EventArgs e)
		{
			ComponentLoadFailureForm clff = new ComponentLoadFailureForm();
			clff.IgnoredComponents = alIgnoredComponents;
			clff.ShowDialog();
			((NotifyIconEx)sender).Remove();
		}
		#endregion

		#region Setting the theme buttons
		/// <summary>
		/// Each button gets three bitmaps: normal, highlight and pressed. The four system buttons
		/// are unsubscribed before being subscribed, so repeated theme changes leave exactly one
		/// handler on each; buttons 1 to 3 are wired once in InitializeButtons.
		/// </summary>
		private void ThemeButtons()
		{
			#region Theme Buttons Stuff
			button1.Images = new Bitmap[] { 
											  currentTheme.V2StartButton, 
											  currentTheme.V2StartButtonHighlight, 
											  currentTheme.V2StartButtonDown     };

			button2.Images = new Bitmap[] { 
											  currentTheme.V2CloseButton, 
											  currentTheme.V2CloseButtonHighlight, 
											  currentTheme.V2CloseButtonDown     };

			button3.Images = new Bitmap[] { 
											  currentTheme.V2ComponentMinimizeButton, 
											  currentTheme.V2ComponentMinimizeButtonHighlight, 
											  currentTheme.V2ComponentMinimizeButtonDown     };

			shutdownButton.Images = new Bitmap[] { 
													 currentTheme.V2ShutdownButton,
													 currentTheme.V2ShutdownButtonHighlight,
													 currentTheme.V2ShutdownButtonDown
												 };

			restartButton.Images = new Bitmap[] { 
													currentTheme.V2RestartButton,
													currentTheme.V2RestartButtonHighlight,
													currentTheme.V2RestartButtonDown
												};

			standbyButton.Images = new Bitmap[] { 
													currentTheme.V2StandbyButton,
													currentTheme.V2StandbyButtonHighlight,
													currentTheme.V2StandbyButtonDown
												};

			logoffButton.Images = new Bitmap[] { 
												   currentTheme.V2LogoffButton,
												   currentTheme.V2LogoffButtonHighlight,
												   currentTheme.V2LogoffButtonDown
											   };
			// Removing a handler that is not subscribed does nothing, so this pair is also correct
			// on the first call.
			shutdownButton.Click -= new EventHandler(this.shutdownButton_Click);
			shutdownButton.Click += new EventHandler(this.shutdownButton_Click);
			restartButton.Click -= new EventHandler(this.restartButton_Click);
			restartButton.Click += new EventHandler(this.restartButton_Click);
			standbyButton.Click -= new EventHandler(this.standbyButton_Click);
			standbyButton.Click += new EventHandler(this.standbyButton_Click);
			logoffButton.Click -= new EventHandler(this.logoffButton_Click);
			logoffButton.Click += new EventHandler(this.logoffButton_Click);
			#endregion
		}

		#endregion

		#region All button code, from buttons 1-3 and shutdown buttons
		/// <summary>
		/// Creates the buttons at run time. panel1 gets button1 (menu), button2 (close) and button3
		/// (hide); buttons 2 and 3 are anchored right so they follow the panel's right edge. panel3
		/// gets the four system buttons 20 pixels apart, at x 42, 62, 82 and 102. ThemeButtons then
		/// sets their images and click handlers.
		/// </summary>
		private void InitializeButtons()
		{
			#region Button Control Stuff
			button1 = new ComponentButton();
			button1.Parent = panel1;
			button1.Dock = DockStyle.Left;
			button1.Top = 0;
			button1.Left = 0;
			button1.Click+=new EventHandler(this.button1_Click);
			button1.Show();

			button2 = new ComponentButton();
			button2.Parent = panel1;
			button2.Left = 136;
			button2.Top = 2;
			button2.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			button2.Click +=new EventHandler( button2_Click );
			button2.Show();

			button3 = new ComponentButton();
			button3.Parent = panel1;
			button3.Left = 118;
			button3.Top = 2;
			button3.Anchor = AnchorStyles.Right | AnchorStyles.Top;
			button3.Click +=new EventHandler( button3_Click );
			button3.Show();

			shutdownButton = new ComponentButton();
			shutdownButton.Parent = panel3;
			shutdownButton.Left = 42;
			// Each system button sits 20 pixels above panel3's bottom edge; with the designer
			// height of 32 that is Top 12.
			shutdownButton.Top = panel3.Height - 20;
			shutdownButton.Show();

			restartButton = new ComponentButton();
			restartButton.Parent = panel3;
			restartButton.Left = 62;
			restartButton.Top = panel3.Height - 20;
			restartButton.Show();

			standbyButton = new ComponentButton();
			standbyButton.Parent = panel3;
			standbyButton.Left = 82;
			standbyButton.Top = panel3.Height - 20;
			standbyButton.Show();

			logoffButton = new ComponentButton();
			logoffButton.Parent = panel3;
			logoffButton.Left = 102;
			logoffButton.Top = panel3.Height - 20;
			logoffButton.Show();

			ThemeButtons();
			#endregion
		}

		/// <summary>
		/// Opens the main menu at button1's top-left corner.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			mainMenu.Show( this, new Point( button1.Left, button1.Top ) );
		}

		/// <summary>
		/// The hide timer is stopped and bAutoHide cleared, so the Deactivate raised when the
		/// dialog takes focus cannot restart the timer and hide the bar behind the dialog.
		/// </summary>
		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			bool temp = bAutoHide;
			bAutoHide = false;
			timer1.Stop();
			AboutForm mf = new AboutForm();
			mf.ShowDialog();
			bAutoHide = temp;
		}

		/// <summary>
		/// The dialog edits a copy of the stored preferences. Only OK saves them and applies them
		/// through CheckPreferences.
		/// </summary>
		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			bool temp = bAutoHide;
			bAutoHide = false;
			timer1.Stop();
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize( ref pc );
			PrefsForm pf = new PrefsForm();
			pf.Preferences = pc.pnPrefs;
			DialogResult dResult = pf.ShowDialog();
			if( dResult == DialogResult.OK )
			{
				pc.pnPrefs = pf.Preferences;
				PrefsSerializer.Serialize( ref pc );
				CheckPreferences( pc );
			}
			bAutoHide = temp;
		}

		/// <summary>
		/// The dialog's ApplyTheme event calls ChangeThemeForm_ApplyTheme. After the dialog closes,
		/// the menu colours are derived again from currentTheme, the same way InitializeMenu does
		/// it, and the menu rebuilds its active background.
		/// </summary>
		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			bool temp = bAutoHide;
			bAutoHide = false;
			timer1.Stop();
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize( ref pc );
			ChangeThemeForm ctf = new ChangeThemeForm();
			ctf.CurrentTheme = pc.pnPrefs.strCurrentTheme;
			ctf.ApplyTheme +=new ChangeThemeForm.ApplyThemeHandler(ChangeThemeForm_ApplyTheme);
			ctf.ShowDialog();
			bAutoHide = temp;
			Color temp2 = currentTheme.V2ComponentBackground.GetPixel( currentTheme.V2ComponentBackground.Width / 2, 0 );

			mainMenu.StartColor = temp2;
			mainMenu.EndColor = SystemColors.ControlLightLight;
			mainMenu.SideColor = temp2;
			mainMenu.FontColor = currentTheme.V2FontColor;
			mainMenu.Font = new Font( currentTheme.V2FontName, 8.5F );
			mainMenu.CreateActiveBackground( 20 );
		}

		private void menuItem12_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Starts a new dashboard.exe with "/waitforit", without the delay value that the install
		/// restart passes, and then closes this instance.
		/// </summary>
		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			Process.Start( Application.StartupPath + "\\dashboard.exe", "/waitforit" );
			this.Close();
		}

		/// <summary>
		/// The item's label is the state: "Suspend All Components" suspends every container, and
		/// any other label resumes them.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			if( ( ( MELLANOMenuItem )sender ).Text == "Suspend All Components" )
			{
				( ( MELLANOMenuItem )sender ).Text = "Resume All Components";
				outerComponentContainer1.SuspendAllComponents();
				componentContainer1.SuspendAllComponents();
				componentContainer2.SuspendAllComponents();
			}
			else
			{
				( ( MELLANOMenuItem )sender ).Text = "Suspend All Components";
				outerComponentContainer1.ResumeAllComponents();
				componentContainer1.ResumeAllComponents();
				componentContainer2.ResumeAllComponents();
			}
		}

		/// <summary>
		/// Flips the stored side ("Right" becomes "Left" and anything else becomes "Right"), saves
		/// it, and lets CheckPreferences redock.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			PrefsClass pcClass = new PrefsClass();
			PrefsSerializer.Deserialize( ref pcClass );
			if( pcClass.pnPrefs.strSide == "Right" )
				pcClass.pnPrefs.strSide = "Left";
			else
				pcClass.pnPrefs.strSide = "Right";
			PrefsSerializer.Serialize( ref pcClass );
			CheckPreferences( pcClass );
		}

		/// <summary>
		/// "Top" goes to the top container and any other location to the bottom one. The
		/// component's DLL name then moves in the stored preferences from the unpinned group to
		/// that pin group, so later loads keep it there. The object must implement
		/// IComponentInterface, or the cast throws InvalidCastException.
		/// </summary>
		public void PinComponent( object objComponent, string strLocation )
		{
			if( strLocation == "Top" )
				componentContainer1.AddComponent( objComponent, true );
			else
				componentContainer2.AddComponent( objComponent, true );
			string strDLLHold = ( ( IComponentInterface )objComponent ).MyFeature.DLLName;
			PrefsClass pcClass = new PrefsClass();
			PrefsSerializer.Deserialize( ref pcClass );
			pcClass.igNonePin.RemoveFeature( strDLLHold );
			if( strLocation == "Top" )
				pcClass.igTopPin.AddFeature( strDLLHold, 100, "Dashboard Component" );
			else
				pcClass.igBottomPin.AddFeature( strDLLHold, 100, "Dashboard Component" );
			PrefsSerializer.Serialize( ref pcClass );
		}

		/// <summary>
		/// Moves the component into the outer container and records its DLL only in the unpinned
		/// group, removing it from both pin groups.
		/// </summary>
		public void UnpinComponent( object objComponent )
		{
			outerComponentContainer1.AddComponent( objComponent );
			string strDLLHold = ( ( IComponentInterface )objComponent ).MyFeature.DLLName;
			PrefsClass pcClass = new PrefsClass();
			PrefsSerializer.Deserialize( ref pcClass );
			pcClass.igTopPin.RemoveFeature( strDLLHold );
			pcClass.igBottomPin.RemoveFeature( strDLLHold );
			pcClass.igNonePin.AddFeature( strDLLHold, 100, "Dashboard Component" );
			PrefsSerializer.Serialize( ref pcClass );
		}

		#region Menu Items - Not Sure

		/// <summary>
		/// Shows a fixed notice only; no update check runs here, unlike the CheckForUpdates call at
		/// load.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show( "Dashboard Update is not currently available for this beta version. New beta releases are available for download as complete packages only. If you want to install components, visit the Dashboard2/Components section of the MELLANO Forums.", "Website Not Available", MessageBoxButtons.OK, MessageBoxIcon.Information );
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region Painting Code and Resize
		/// <summary>
		/// Disposes the previous bitmap, then covers a new form-sized bitmap with copies of the
		/// theme's main background. Each copy is stretched to the form width and drawn 3 pixels
		/// lower than the last. For a height of 432 the loop runs 147 times, at y 0 through 438, so
		/// the bottom edge is covered. A NullReferenceException, for example on a resize before
		/// currentTheme exists, skips that copy and leaves the area blank.
		/// </summary>
		private void CreateBackgroundImage()
		{
			if( bmpBackground != null )
				bmpBackground.Dispose();
			bmpBackground = new Bitmap( this.Width, this.Height );
			Graphics backgroundGraphics = Graphics.FromImage( bmpBackground );
			int i;
			for( i = 0 ; i < ( bmpBackground.Height / 3 ) + 3 ; i++ )
			{
				try
				{
					backgroundGraphics.DrawImage( currentTheme.V2MainBackground, 0, i * 3, this.Width, currentTheme.V2MainBackground.Height );
				}
				catch( NullReferenceException ) { }
			}
			backgroundGraphics.Dispose();
		}

		/// <summary>
		/// Draws only the cached bitmap; the user-paint styles set in the constructors keep the
		/// form from erasing its background first.
		/// </summary>
		private void MainForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawImage( bmpBackground, 0, 0 );
		}

		/// <summary>
		/// Draws two one-pixel separator lines in the theme's two separator colours, 10 and 9
		/// pixels above the panel's bottom and inset 20 pixels on each side. At 156 by 16 they run
		/// from x 20 to 136 at y 6 and 7. A missing theme shows a message and throws
		/// DashboardThemeException.
		/// </summary>
		private void panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if( currentTheme == null )
			{
				MessageBox.Show( "An error occurred with the current theme that Dashboard cannot recover from. Dashboard will now restart with the default theme applied.", "Theme Error", MessageBoxButtons.OK, MessageBoxIcon.Information );
				throw new DashboardThemeException( "Theme Error" );
			}
			using( Pen pSep1 = new Pen( currentTheme.V2Sep1 ) )
				e.Graphics.DrawLine( pSep1, new Point( 20, panel2.Height - 10 ), new Point( panel2.Width - 20, panel2.Height - 10 ) );
			using( Pen pSep2 = new Pen( currentTheme.V2Sep2 ) )
				e.Graphics.DrawLine( pSep2, new Point( 20, panel2.Height - 9 ), new Point( panel2.Width - 20, panel2.Height - 9 ) );

		}

		/// <summary>
		/// InitializeComponent wires this to panel4's Paint event. The lines use panel3's width at
		/// y 0 and 1; both panels dock to the bottom across the form's full width.
		/// </summary>
		private void panel3_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if( currentTheme == null )
			{
				MessageBox.Show( "An error occurred with the current theme that Dashboard cannot recover from. Dashboard will now restart with the default theme applied.", "Theme Error", MessageBoxButtons.OK, MessageBoxIcon.Information );
				throw new DashboardThemeException( "Theme Error" );
			}
			using( Pen pSep1 = new Pen( currentTheme.V2Sep1 ) )
				e.Graphics.DrawLine( pSep1, new Point( 20, 0 ),new Point( panel3.Width - 20, 0 ) );
			using( Pen pSep2 = new Pen( currentTheme.V2Sep2 ) )
				e.Graphics.DrawLine( pSep2, new Point( 20, 1 ),new Point( panel3.Width - 20, 1 ) );
		}

		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			CreateBackgroundImage();
		}

		/// <summary>
		/// Components are told they are closing before the AppBar unregisters and releases its
		/// reserved screen edge; the close is never cancelled.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			componentContainer1.ClosingAllComponents();
			componentContainer2.ClosingAllComponents();
			outerComponentContainer1.ClosingAllComponents();

			UndockAppBar();
        }		
		#endregion

		#region Theme-related and Window-related functions
		/// <summary>
		/// The DLL name goes to all three containers, whichever of them holds the component.
		/// </summary>
		public void RemoveSingleComponent( string strDll )
		{
			outerComponentContainer1.RemoveSingleComponent( strDll );
			componentContainer1.RemoveSingleComponent( strDll );
			componentContainer2.RemoveSingleComponent( strDll );
		}

		/// <summary>
		/// Reapplies the theme named in the stored preferences.
		/// </summary>
		public void ForceThemeChange()
		{
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize( ref pc );
			ChangeThemeForm_ApplyTheme( pc.pnPrefs.strCurrentTheme );
		}

		/// <summary>
		/// Retheme order: the containers first, then a new currentTheme, separator visibility,
		/// button images, panel1 height, and a rebuilt background before the repaint.
		/// </summary>
		private void ChangeThemeForm_ApplyTheme( string strTheme )
		{
			outerComponentContainer1.ChangeTheme( strTheme );
			componentContainer1.ChangeTheme( strTheme );
			componentContainer2.ChangeTheme( strTheme );
			currentTheme = new ThemeClass( strTheme, false );
			if( currentTheme.ShowSep == false )
			{
				panel2.Hide();
				panel4.Hide();
			}
			else
			{
				panel2.Show();
				panel4.Show();
			}
			ThemeButtons();
			panel1.Height = currentTheme.ControlHeight;
			CreateBackgroundImage();
			this.Invalidate();
			panel1.Invalidate();
			panel2.Invalidate();
			panel3.Invalidate();
		}

		/// <summary>
		/// Applies stored preferences to the running bar. A null or empty theme name shows a
		/// message and throws DashboardThemeException before anything else is applied. Start with
		/// Windows writes or deletes the "Dashboard2" value under the current user's Run key;
		/// DeleteValue with false does not fail when the value is absent. The method then sets
		/// panel visibility, TopMost, the hide timer and the docking.
		/// </summary>
		private void CheckPreferences( PrefsClass pcPrefs )
		{
			if( pcPrefs.pnPrefs.strCurrentTheme == null )
			{
				MessageBox.Show( "An error occurred reading the selected theme. Dashboard will restart with the default theme.", "Error Reading Theme", MessageBoxButtons.OK, MessageBoxIcon.Information );
				throw new DashboardThemeException( "An error occurred reading the selected theme." );
			}

			if( "" == pcPrefs.pnPrefs.strCurrentTheme )
			{
				MessageBox.Show( "An error occurred reading the selected theme. Dashboard will restart with the default theme.", "Error Reading Theme", MessageBoxButtons.OK, MessageBoxIcon.Information );
				throw new DashboardThemeException( "An error occurred reading the selected theme." );
			}

			ThemeClass themeTempTheme = new ThemeClass( pcPrefs.pnPrefs.strCurrentTheme, false );
			if( pcPrefs.pnPrefs.bStartWithWindows == true )
			{
				RegistryKey rkStartupKey = Registry.CurrentUser.CreateSubKey( "Software\\Microsoft\\Windows\\CurrentVersion\\Run" );
				if( rkStartupKey != null )
				{
					rkStartupKey.SetValue( "Dashboard2", Application.StartupPath + "\\dashboard.exe" );
					rkStartupKey.Close();
				}
				else
					MessageBox.Show( "There was an error setting Dashboard to start with Windows. Dashboard will not start up by itself the next time you boot your computer.", "Preferences Error", MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
			else
			{
				RegistryKey rkStartupKey = Registry.CurrentUser.CreateSubKey( "Software\\Microsoft\\Windows\\CurrentVersion\\Run" );
				if( rkStartupKey != null )
				{
					rkStartupKey.DeleteValue( "Dashboard2", false );
					rkStartupKey.Close();
				}
			}
			bAutoHide = pcPrefs.pnPrefs.AutoHide;
			strScreen = pcPrefs.pnPrefs.DockScreen;
			// Returns before visibility, TopMost, timer and docking if the designer panels do not
			// exist yet.
			if( this.panel3 == null || this.panel4 == null )
				return;
			if( pcPrefs.pnPrefs.ShowSystemButtons == true )
			{
				panel3.Show();
				if( themeTempTheme.ShowSep == true )
					panel4.Show();
				else
					panel4.Hide();
			}
			else
			{
				panel3.Hide();
				panel4.Hide();
			}
			this.TopMost = pcPrefs.pnPrefs.AlwaysOnTop;
			if( bAutoHide == true )
			{
				this.timer1.Start();
			}
			else
				timer1.Stop();

			// "Primary Screen" docks as an AppBar. "Screen N" undocks and places the bar at that
			// screen's top, against its right edge minus the 156-pixel width or against its left
			// edge. With bounds Right 3840, for example, Left becomes 3684. A name that matches no
			// screen changes nothing here.
			if( pcPrefs.pnPrefs.DockScreen == "Primary Screen" )
				DockAppBar( pcPrefs.pnPrefs.strSide );
			else
			{
				for(int i = 0; i < Screen.AllScreens.Length; i++ )
				{
					if( pcPrefs.pnPrefs.DockScreen == "Screen " + i.ToString() )
					{
						UndockAppBar();
						Top = Screen.AllScreens[i].Bounds.Top;
						if( pcPrefs.pnPrefs.strSide == "Right" )
							Left = Screen.AllScreens[i].Bounds.Right - 156;
						else
							Left = Screen.AllScreens[i].Bounds.Left;
						// AdjustHeightAndReskin reads the stored preferences again rather than
						// pcPrefs, so the two agree when pcPrefs was saved first, as the menu
						// handlers do.
						AdjustHeightAndReskin();
						return;
					}
				}
			}
		}
		#endregion

		#region Hide/Show Code
		/// <summary>
		/// With auto-hide on, the bar hides 5000 milliseconds after it loses focus, unless
		/// MainForm_Activated stops the timer first.
		/// </summary>
		private void MainForm_Deactivate(object sender, System.EventArgs e)
		{
			if( bAutoHide == true )
			{
				this.timer1.Start();
			}
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			timer1.Stop();
		}

		/// <summary>
		/// Stopping the timer makes each hide a single tick. Undocking releases the reserved edge
		/// while only the tray icon shows.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timer1.Stop();
			this.Hide();
			// Each hide adds hideIcon_Click to Click, and the click takes it off again.
			hideIcon.Click +=new EventHandler(this.hideIcon_Click);
			hideIcon.Icon = hideImage;
			hideIcon.Visible = true;
			UndockAppBar();
			return;
		}
		
		/// <summary>
		/// Shows the bar again and removes the tray icon. Only a primary-screen bar redocks; on
		/// other screens the window reappears where it was.
		/// </summary>
		private void hideIcon_Click( object sender, System.EventArgs e )
		{
			this.Show();
			hideIcon.Click -=new EventHandler(this.hideIcon_Click);
			hideIcon.Remove();
			if( strScreen == "Primary Screen" )
			{
				PrefsClass pc = new PrefsClass();
				PrefsSerializer.Deserialize( ref pc );
				DockAppBar( pc.pnPrefs.strSide );
			}
		}
		#endregion

		/// <summary>
		/// Remove clicks in the dialog take the component out of the running containers through
		/// RemoveSingleComponent.
		/// </summary>
		private void menuItem14_Click(object sender, System.EventArgs e)
		{
			AddRemoveForm newForm = new AddRemoveForm();
			newForm.RemoveButtonClicked +=new RemoveButtonClickedDelegate(this.newForm_RemoveButtonClicked);
			newForm.ShowDialog();
		}

		private void newForm_RemoveButtonClicked(string DLL)
		{
			RemoveSingleComponent( DLL );
		}

		/// <summary>
		/// Adds the number without checking for duplicates; WndProc then forwards matching messages
		/// to every container.
		/// </summary>
		public void RegisterWindowsMessageNotification( int MessageNumber )
		{
			alWndMessages.Add( MessageNumber );
		}
		#endregion

		/// <summary>
		/// Stops any pending hide tick before hiding by hand.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			timer1.Stop();
			this.Hide();
			// The minimize button hides the bar the same way a timer tick does.
			hideIcon.Click +=new EventHandler(this.hideIcon_Click);
			hideIcon.Icon = hideImage;
			hideIcon.Visible = true;
			UndockAppBar();
			return;
		}
		#endregion
	}
}
