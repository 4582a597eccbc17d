using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using QuaviLor.Dashboard.Components.Attributes;
using QuaviLor.Dashboard.Themer;
using QuaviLor.Dashboard.UI;

namespace QuaviLor.Dashboard.Components
{
	public interface IComponentInterface
	{
		ItemFeature MyFeature
		{
			get;
			set;
		}
	}

	/// <summary>
	/// A message from one component to another, delivered by SendMessage.
	/// </summary>
	public class ComponentMessage
	{
		public string Title = "";
		public object Payload = null;

		public ComponentMessage()
		{
		}
	}

	public enum ComponentMessageResult
	{
		Success,
		UnknownComponent,
		UnknownMessage
	}

	/// <summary>
	/// Base of every component: a 20 px header with the theme's component background, the icon and
	/// the title, whose click opens the component's menu, above the component's own drawing.
	/// </summary>
	public class ComponentControl : UserControl, IComponentInterface
	{
		/// <summary>
		/// Every component that loaded; a handle from FindComponent is an index into it.
		/// </summary>
		internal static ArrayList alLoadedComponents = new ArrayList();

		protected ContextMenu thisComponentMenu = null;
		public bool bSuspend = false;
		internal bool bPinned = false;
		ItemFeature ifMyFeature = null;
		ThemeClass currentTheme = null;
		Font fntComponent = null;
		string strTitle = "";
		Bitmap bmpIcon = null;
		MenuItem miSuspend = null;
		MenuItem miUnpin = null;

		public ComponentControl()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public ItemFeature MyFeature
		{
			get { return ifMyFeature; }
			set { ifMyFeature = value; }
		}

		public Color ComponentTextColor
		{
			get { return currentTheme.V2FontColor; }
		}

		public Font ComponentFont
		{
			get { return fntComponent; }
		}

		/// <summary>
		/// The program of HKEY_CLASSES_ROOT\http\shell\open\command: the quoted part, or the text up
		/// to the first space. Null when no browser is registered.
		/// </summary>
		public string BrowserLocation
		{
			get
			{
				RegistryKey rkCommand = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command");
				if (rkCommand == null)
					return null;
				string strCommand = rkCommand.GetValue("") as string;
				rkCommand.Close();
				if (strCommand == null || strCommand.Trim() == "")
					return null;
				strCommand = strCommand.Trim();
				if (strCommand.StartsWith("\""))
				{
					int nQuote = strCommand.IndexOf('"', 1);
					return nQuote < 0 ? strCommand.Substring(1) : strCommand.Substring(1, nQuote - 1);
				}
				int nSpace = strCommand.IndexOf(' ');
				return nSpace < 0 ? strCommand : strCommand.Substring(0, nSpace);
			}
		}

		/// <summary>
		/// Reads the attributes (title, icon, height), takes the current theme and builds the menu.
		/// Components call this first from their own InitializeControl.
		/// </summary>
		public virtual void InitializeControl()
		{
			foreach (object oAttribute in GetType().GetCustomAttributes(true))
			{
				if (oAttribute is ComponentTitleAttribute)
					strTitle = ((ComponentTitleAttribute)oAttribute).Title;
				else if (oAttribute is ComponentIconAttribute)
					bmpIcon = LoadIcon(((ComponentIconAttribute)oAttribute).Icon);
				else if (oAttribute is InitialHeightAttribute)
					Height = ((InitialHeightAttribute)oAttribute).Height;
			}
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			ChangeTheme(pc.pnPrefs.strCurrentTheme);
			CreateComponentMenu();
		}

		/// <summary>
		/// Preferences... with [HasPrefs], Suspend/Resume with [CanSuspend], then the pin items.
		/// Components add their own items at index 0.
		/// </summary>
		public virtual void CreateComponentMenu()
		{
			thisComponentMenu = new ContextMenu();
			thisComponentMenu.Popup += new EventHandler(thisComponentMenu_Popup);
			if (GetType().IsDefined(typeof(HasPrefsAttribute), true))
				thisComponentMenu.MenuItems.Add("Preferences...", new EventHandler(PreferencesClick));
			if (GetType().IsDefined(typeof(CanSuspendAttribute), true))
				miSuspend = thisComponentMenu.MenuItems.Add("Suspend", new EventHandler(SuspendClick));
			if (thisComponentMenu.MenuItems.Count > 0)
				thisComponentMenu.MenuItems.Add("-");
			thisComponentMenu.MenuItems.Add("Pin to Top", new EventHandler(PinTopClick));
			thisComponentMenu.MenuItems.Add("Pin to Bottom", new EventHandler(PinBottomClick));
			miUnpin = thisComponentMenu.MenuItems.Add("Unpin", new EventHandler(UnpinClick));
		}

		public virtual void SuspendComponent()
		{
		}

		public virtual void ResumeComponent()
		{
		}

		public virtual void ClosingComponent()
		{
		}

		public virtual void ShowPreferences()
		{
		}

		public virtual void ChangeTheme(string strTheme)
		{
			currentTheme = new ThemeClass(strTheme, false);
			fntComponent = new Font(currentTheme.V2FontName, 8.25F);
			BackColor = currentTheme.V2MainBackground.GetPixel(0, 0);
			Invalidate();
		}

		/// <summary>
		/// Receives the Windows messages registered with MainForm.RegisterWindowsMessageNotification.
		/// </summary>
		public virtual void ReceiveWindowsMessage(int nMessage, int wParam, int lParam)
		{
		}

		/// <summary>
		/// Receives what another component sends with SendMessage.
		/// </summary>
		public virtual ComponentMessageResult ReceiveComponentMessage(ComponentMessage cmMessage)
		{
			return ComponentMessageResult.UnknownMessage;
		}

		public void ResizeComponentToNoAnim(int nHeight)
		{
			Height = nHeight;
		}

		/// <summary>
		/// The handle of the loaded component whose type has this full name, or -1.
		/// </summary>
		public int FindComponent(string strTypeName)
		{
			for (int i = 0; i < alLoadedComponents.Count; i++)
			{
				if (alLoadedComponents[i].GetType().FullName == strTypeName)
					return i;
			}
			return -1;
		}

		public ComponentMessageResult SendMessage(int nHandle, ComponentMessage cmMessage)
		{
			if (nHandle < 0 || nHandle >= alLoadedComponents.Count)
				return ComponentMessageResult.UnknownComponent;
			return ((ComponentControl)alLoadedComponents[nHandle]).ReceiveComponentMessage(cmMessage);
		}

		/// <summary>
		/// Where a component's dialog opens: beside the bar on the side away from the screen edge,
		/// level with this component, kept on the bar's screen.
		/// </summary>
		public Point CalculateFormLocation(int nWidth, int nHeight)
		{
			Form fBar = FindForm();
			Rectangle rScreen = Screen.FromControl(fBar).WorkingArea;
			int nLeft = fBar.Left + fBar.Width / 2 < rScreen.Left + rScreen.Width / 2 ? fBar.Right : fBar.Left - nWidth;
			int nTop = Math.Max(rScreen.Top, Math.Min(PointToScreen(Point.Empty).Y, rScreen.Bottom - nHeight));
			return new Point(nLeft, nTop);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (currentTheme != null)
			{
				e.Graphics.DrawImage(currentTheme.V2ComponentBackground, 0, 0, Width, 20);
				if (bmpIcon != null)
					e.Graphics.DrawImage(bmpIcon, 2, 2, 16, 16);
				e.Graphics.DrawString(strTitle, ComponentFont, new SolidBrush(ComponentTextColor), 20, 4);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Y < 20 && thisComponentMenu != null)
				thisComponentMenu.Show(this, new Point(e.X, e.Y));
			base.OnMouseUp(e);
		}

		private Bitmap LoadIcon(string strIcon)
		{
			Assembly aComponent = GetType().Assembly;
			foreach (string strResource in aComponent.GetManifestResourceNames())
			{
				if (strResource.EndsWith(strIcon))
					return new Bitmap(aComponent.GetManifestResourceStream(strResource));
			}
			return null;
		}

		private void thisComponentMenu_Popup(object sender, EventArgs e)
		{
			if (miSuspend != null)
				miSuspend.Text = bSuspend ? "Resume" : "Suspend";
			miUnpin.Enabled = bPinned;
		}

		private void PreferencesClick(object sender, EventArgs e)
		{
			ShowPreferences();
		}

		private void SuspendClick(object sender, EventArgs e)
		{
			bSuspend = !bSuspend;
			if (bSuspend)
				SuspendComponent();
			else
				ResumeComponent();
		}

		private void PinTopClick(object sender, EventArgs e)
		{
			((MainForm)FindForm()).PinComponent(this, "Top");
		}

		private void PinBottomClick(object sender, EventArgs e)
		{
			((MainForm)FindForm()).PinComponent(this, "Bottom");
		}

		private void UnpinClick(object sender, EventArgs e)
		{
			((MainForm)FindForm()).UnpinComponent(this);
		}
	}
}
