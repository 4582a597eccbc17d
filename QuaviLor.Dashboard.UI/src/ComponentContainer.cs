using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.UI;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// A component that could not be loaded, and why.
	/// </summary>
	public class AssemblyIgnoreLoad
	{
		public string DLLName;
		public string Reason;

		public AssemblyIgnoreLoad(string strDLLName, string strReason)
		{
			DLLName = strDLLName;
			Reason = strReason;
		}
	}

	/// <summary>
	/// Holds components stacked top-down in load order. PinLocation "Top" or "Bottom" names the
	/// pinned group that LoadApp reads; any other value reads the unpinned group. Unless it fills
	/// its parent, its height is the sum of theirs.
	/// </summary>
	public class ComponentContainer : Panel
	{
		public SplashScreen MainSplash = null;
		public string PinLocation = "";
		bool bStacking = false;

		public ComponentContainer()
		{
		}

		/// <summary>
		/// Loads each component of this container's group and returns those that failed.
		/// </summary>
		public ArrayList LoadApp()
		{
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			ItemGroup igGroup = pc.igNonePin;
			if (PinLocation == "Top")
				igGroup = pc.igTopPin;
			else if (PinLocation == "Bottom")
				igGroup = pc.igBottomPin;
			ArrayList alFailed = new ArrayList();
			foreach (ItemFeature ifItem in igGroup.ifFeature)
			{
				if (MainSplash != null)
					MainSplash.ShowStatus("Loading " + ifItem.DLLName + "...");
				AssemblyIgnoreLoad ail = LoadComponent(Path.Combine(Path.Combine(Application.StartupPath, "Downloaded Components"), ifItem.DLLName), ifItem);
				if (ail != null)
					alFailed.Add(ail);
			}
			return alFailed;
		}

		/// <summary>
		/// Creates the first ComponentControl type of the assembly and initializes it here; on any
		/// failure the component is left out and the reason returned.
		/// </summary>
		protected AssemblyIgnoreLoad LoadComponent(string strPath, ItemFeature ifItem)
		{
			ComponentControl ccComponent = null;
			try
			{
				foreach (Type tType in Assembly.LoadFrom(strPath).GetTypes())
				{
					if (tType.IsSubclassOf(typeof(ComponentControl)) && !tType.IsAbstract)
					{
						ccComponent = (ComponentControl)Activator.CreateInstance(tType);
						break;
					}
				}
				if (ccComponent == null)
					return new AssemblyIgnoreLoad(ifItem.DLLName, "The assembly holds no Dashboard component.");
				ccComponent.MyFeature = ifItem;
				AddComponent(ccComponent, PinLocation == "Top" || PinLocation == "Bottom");
				ccComponent.InitializeControl();
				ComponentControl.alLoadedComponents.Add(ccComponent);
				return null;
			}
			catch (Exception e)
			{
				if (ccComponent != null)
				{
					Controls.Remove(ccComponent);
					ccComponent.Dispose();
				}
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				return new AssemblyIgnoreLoad(ifItem.DLLName, e.Message);
			}
		}

		/// <summary>
		/// Moves a component here from wherever it is; bPinned says whether this container is a
		/// pinned one, which enables the component's Unpin.
		/// </summary>
		public void AddComponent(object objComponent, bool bPinned)
		{
			ComponentControl ccComponent = (ComponentControl)objComponent;
			ccComponent.bPinned = bPinned;
			Controls.Add(ccComponent);
		}

		public void RemoveSingleComponent(string strDLL)
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
			{
				if (ccComponent.MyFeature.DLLName == strDLL)
				{
					ccComponent.ClosingComponent();
					ComponentControl.alLoadedComponents.Remove(ccComponent);
					Controls.Remove(ccComponent);
					ccComponent.Dispose();
				}
			}
		}

		public void ChangeTheme(string strTheme)
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
				ccComponent.ChangeTheme(strTheme);
		}

		public void SuspendAllComponents()
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
			{
				ccComponent.bSuspend = true;
				ccComponent.SuspendComponent();
			}
		}

		public void ResumeAllComponents()
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
			{
				ccComponent.bSuspend = false;
				ccComponent.ResumeComponent();
			}
		}

		public void ClosingAllComponents()
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
				ccComponent.ClosingComponent();
		}

		public void BroadcastWindowsMessage(int nMessage, int wParam, int lParam)
		{
			foreach (ComponentControl ccComponent in LoadedComponents())
				ccComponent.ReceiveWindowsMessage(nMessage, wParam, lParam);
		}

		private ArrayList LoadedComponents()
		{
			ArrayList alComponents = new ArrayList();
			foreach (Control ctlChild in Controls)
			{
				if (ctlChild is ComponentControl)
					alComponents.Add(ctlChild);
			}
			return alComponents;
		}

		private void Restack()
		{
			if (bStacking)
				return;
			bStacking = true;
			int nTop = 0;
			foreach (ComponentControl ccComponent in LoadedComponents())
			{
				ccComponent.SetBounds(0, nTop + AutoScrollPosition.Y, ClientSize.Width, ccComponent.Height);
				nTop += ccComponent.Height;
			}
			if (Dock != DockStyle.Fill)
				Height = nTop;
			bStacking = false;
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.SizeChanged += new EventHandler(Component_SizeChanged);
			Restack();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			e.Control.SizeChanged -= new EventHandler(Component_SizeChanged);
			Restack();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Restack();
		}

		private void Component_SizeChanged(object sender, EventArgs e)
		{
			Restack();
		}
	}

	/// <summary>
	/// The unpinned components, filling the space between the pinned containers and scrolling when
	/// they don't fit.
	/// </summary>
	public class OuterComponentContainer : ComponentContainer
	{
		public OuterComponentContainer()
		{
			this.AutoScroll = true;
		}

		/// <summary>
		/// Loads one component DLL here: null when it loaded, else why it did not.
		/// </summary>
		public AssemblyIgnoreLoad LoadSingleComponent(string strPath)
		{
			string strDLLName = strPath.Substring(strPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			return LoadComponent(strPath, new ItemFeature(strDLLName, 100, "Dashboard Component"));
		}

		public void AddComponent(object objComponent)
		{
			AddComponent(objComponent, false);
		}
	}
}
