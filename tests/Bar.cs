using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;
using QuaviLor.Dashboard.UI;

namespace Dashboard.Tests
{
	/// <summary>
	/// Starts the bar as Program does, from this folder: Mono's Application.StartupPath is the
	/// folder of the process's first argument, which is set here to this folder's dashboard.exe.
	/// The files and registry values that the tests touch are put back as they were afterwards,
	/// and those that were not there are deleted.
	/// </summary>
	public static class Bar
	{
		[DllImport("__Internal")]
		static extern int mono_runtime_set_main_args(int argc, string[] argv);

		public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
		public static readonly string Components = Path.Combine(Folder, "Downloaded Components");
		static readonly string PrefsFile = Path.Combine(PrefsSerializer.PrefsFolder, "Prefs.xml");

		static Bar()
		{
			mono_runtime_set_main_args(1, new string[] { Path.Combine(Folder, "dashboard.exe") });
			Directory.CreateDirectory(Components);
			// The files come before their folders.
			foreach (string strPath in new string[] { PrefsFile, Path.Combine(PrefsSerializer.PrefsFolder, "ComponentPrefs/Slideshow.xml"), Path.GetTempPath() + "channel9.xml", Path.Combine(PrefsSerializer.PrefsFolder, "ComponentPrefs"), PrefsSerializer.PrefsFolder })
			{
				string strSaved = File.Exists(strPath) ? File.ReadAllText(strPath) : null;
				bool bThere = strSaved != null || Directory.Exists(strPath);
				AppDomain.CurrentDomain.DomainUnload += delegate
				{
					if (strSaved != null)
						File.WriteAllText(strPath, strSaved);
					else if (!bThere && Directory.Exists(strPath))
						Directory.Delete(strPath, true);
					else if (!bThere && File.Exists(strPath))
						File.Delete(strPath);
				};
			}
			Keep(Registry.ClassesRoot, "http\\shell\\open\\command", "");
			Keep(Registry.CurrentUser, "Software\\Microsoft\\Windows\\CurrentVersion\\Run", "Dashboard2");
		}

		/// <summary>
		/// Puts the value back afterwards, or deletes the first key of the path that was not there.
		/// </summary>
		static void Keep(RegistryKey rkRoot, string strKey, string strValue)
		{
			string[] strarrKeys = strKey.Split('\\');
			string strMissing = null;
			object oSaved = null;
			for (int i = 1; i <= strarrKeys.Length && strMissing == null; i++)
			{
				RegistryKey rk = rkRoot.OpenSubKey(String.Join("\\", strarrKeys, 0, i));
				if (rk == null)
					strMissing = String.Join("\\", strarrKeys, 0, i);
				else
				{
					if (i == strarrKeys.Length)
						oSaved = rk.GetValue(strValue);
					rk.Close();
				}
			}
			AppDomain.CurrentDomain.DomainUnload += delegate
			{
				if (strMissing != null)
				{
					rkRoot.DeleteSubKeyTree(strMissing, false);
					return;
				}
				RegistryKey rk = rkRoot.OpenSubKey(strKey, true);
				if (oSaved == null)
					rk.DeleteValue(strValue, false);
				else
					rk.SetValue(strValue, oSaved);
				rk.Flush();
				rk.Close();
			};
		}

		/// <summary>
		/// Ends the process unless it has ended already.
		/// </summary>
		public static void End(Process p)
		{
			try { p.Kill(); }
			catch (InvalidOperationException) { }
			catch (System.ComponentModel.Win32Exception) { }
		}

		/// <summary>
		/// Preferences with these DLLs unpinned (null: no Prefs.xml, as on a first start).
		/// </summary>
		public static void SetPrefs(Action<PrefsClass> change, params string[] strarrUnpinned)
		{
			File.Delete(PrefsFile);
			if (strarrUnpinned == null)
				return;
			PrefsClass pc = new PrefsClass();
			foreach (string strDLL in strarrUnpinned)
				pc.igNonePin.AddFeature(strDLL, 100, "Dashboard Component");
			if (change != null)
				change(pc);
			PrefsSerializer.Serialize(ref pc);
		}

		public static PrefsClass Prefs()
		{
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			return pc;
		}

		public static MainForm Start()
		{
			SplashScreen splash = new SplashScreen();
			splash.Show();
			MainForm mf = new MainForm(splash);
			mf.Show();
			Application.DoEvents();
			return mf;
		}

		public static T Field<T>(object o, string strName)
		{
			return (T)Ui.Get(o, strName);
		}

		/// <summary>
		/// Runs the action; each modal window that opens meanwhile is handed to the next answer,
		/// which may use it and returns how it closes. Gives the titles of the windows seen.
		/// </summary>
		public static ArrayList Modal(Action action, params Func<Form, DialogResult>[] answers)
		{
			ArrayList alSeen = new ArrayList();
			ArrayList alTitles = new ArrayList();
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f.Modal && !alSeen.Contains(f))
					{
						alSeen.Add(f);
						alTitles.Add(f.Text);
						f.DialogResult = answers.Length == 0 ? DialogResult.OK : answers[Math.Min(alSeen.Count, answers.Length) - 1](f);
						break;
					}
				}
			};
			t.Start();
			try { action(); }
			finally { t.Stop(); }
			return alTitles;
		}

		public static Probe AddProbe(ComponentContainer ccContainer, string strDLL, Probe p = null)
		{
			p = p ?? new Probe();
			p.MyFeature = new ItemFeature(strDLL, 100, "Dashboard Component");
			if (ccContainer is OuterComponentContainer)
				((OuterComponentContainer)ccContainer).AddComponent(p);
			else
				ccContainer.AddComponent(p, true);
			p.InitializeControl();
			ComponentControl.alLoadedComponents.Add(p);
			return p;
		}
	}

	/// <summary>
	/// The web stand-in, stubs/webproxy.py, serving the files under web/ here on the port that
	/// http_proxy names.
	/// </summary>
	public static class Web
	{
		static readonly string Folder = Path.Combine(Bar.Folder, "web");

		static Web()
		{
			int nPort = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
			ProcessStartInfo psi = new ProcessStartInfo("python3", "webproxy.py web " + nPort);
			psi.WorkingDirectory = Bar.Folder;
			psi.UseShellExecute = false;
			Process pProxy = Process.Start(psi);
			AppDomain.CurrentDomain.DomainUnload += delegate { Bar.End(pProxy); };
			for (int i = 0; i < 400; i++)
			{
				try { new TcpClient("127.0.0.1", nPort).Close(); return; }
				catch (SocketException) { System.Threading.Thread.Sleep(50); }
			}
		}

		/// <summary>
		/// Serves the text at the address; null takes it away.
		/// </summary>
		public static void Serve(string strUrl, string strText)
		{
			Uri u = new Uri(strUrl);
			string strFile = Path.Combine(Folder, u.Host + u.AbsolutePath);
			Directory.CreateDirectory(Path.GetDirectoryName(strFile));
			if (strText == null)
				File.Delete(strFile);
			else
				File.WriteAllText(strFile, strText);
		}
	}

	/// <summary>
	/// A component that records what reaches it.
	/// </summary>
	[CanSuspend, HasPrefs, ComponentTitle("Probe"), InitialHeight(40)]
	public class Probe : ComponentControl
	{
		public ArrayList alCalls = new ArrayList();

		public override void SuspendComponent() { alCalls.Add("Suspend"); }
		public override void ResumeComponent() { alCalls.Add("Resume"); }
		public override void ShowPreferences() { alCalls.Add("Preferences"); }
		public override void ClosingComponent() { alCalls.Add("Closing"); }
		public override void ReceiveWindowsMessage(int nMessage, int wParam, int lParam) { alCalls.Add(nMessage + "," + wParam + "," + lParam); }

		public override ComponentMessageResult ReceiveComponentMessage(ComponentMessage cm)
		{
			alCalls.Add(cm.Title + ":" + cm.Payload);
			return ComponentMessageResult.Success;
		}
	}
}
