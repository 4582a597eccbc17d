using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// The program's preferences: the settings node and the three groups of components, pinned to
	/// the top, pinned to the bottom and unpinned.
	/// </summary>
	[XmlRoot("DashboardPrefs")]
	public class PrefsClass
	{
		public PrefsNode pnPrefs = new PrefsNode();
		public ItemGroup igTopPin = new ItemGroup();
		public ItemGroup igBottomPin = new ItemGroup();
		public ItemGroup igNonePin = new ItemGroup();

		public PrefsClass()
		{
		}
	}

	public class PrefsNode
	{
		public string strCurrentTheme = "Default";
		/// <summary>
		/// "Left" or "Right".
		/// </summary>
		public string strSide = "Right";
		public bool bStartWithWindows = false;
		public bool AutoHide = false;
		/// <summary>
		/// "Primary Screen", or "Screen N" where N is the index in Screen.AllScreens.
		/// </summary>
		public string DockScreen = "Primary Screen";
		public bool ShowSystemButtons = true;
		public bool AlwaysOnTop = false;
		public bool CheckForUpdates = false;
		public bool bStartSuspended = false;

		public PrefsNode()
		{
		}
	}

	public class ItemGroup
	{
		public ItemFeature[] ifFeature = new ItemFeature[0];

		public ItemGroup()
		{
		}

		public void AddFeature(string strDLLName, int nVersion, string strDescription)
		{
			ArrayList alFeatures = new ArrayList(ifFeature);
			alFeatures.Add(new ItemFeature(strDLLName, nVersion, strDescription));
			ifFeature = (ItemFeature[])alFeatures.ToArray(typeof(ItemFeature));
		}

		/// <summary>
		/// Takes out every feature with that DLL name; an unknown name changes nothing.
		/// </summary>
		public void RemoveFeature(string strDLLName)
		{
			ArrayList alFeatures = new ArrayList();
			foreach (ItemFeature ifItem in ifFeature)
			{
				if (ifItem.DLLName != strDLLName)
					alFeatures.Add(ifItem);
			}
			ifFeature = (ItemFeature[])alFeatures.ToArray(typeof(ItemFeature));
		}
	}

	/// <summary>
	/// One component: the DLL under Downloaded Components that holds it.
	/// </summary>
	public class ItemFeature
	{
		[XmlAttribute]
		public string DLLName = "";
		[XmlAttribute]
		public int Version = 0;
		[XmlAttribute]
		public string Description = "";

		public ItemFeature()
		{
		}

		public ItemFeature(string strDLLName, int nVersion, string strDescription)
		{
			DLLName = strDLLName;
			Version = nVersion;
			Description = strDescription;
		}
	}

	/// <summary>
	/// Reads and writes CommonApplicationData\Dashboard\Prefs.xml. The first read writes the
	/// defaults, with every DLL in Downloaded Components unpinned.
	/// </summary>
	public class PrefsSerializer
	{
		public static string PrefsFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dashboard"); }
		}

		public static void Serialize(ref PrefsClass pcPrefs)
		{
			// Components keep their own settings in ComponentPrefs, which they expect to exist.
			Directory.CreateDirectory(Path.Combine(PrefsFolder, "ComponentPrefs"));
			XmlSerializer serializer = new XmlSerializer(typeof(PrefsClass));
			StreamWriter writer = new StreamWriter(Path.Combine(PrefsFolder, "Prefs.xml"));
			serializer.Serialize(writer, pcPrefs);
			writer.Close();
		}

		public static void Deserialize(ref PrefsClass pcPrefs)
		{
			string strFile = Path.Combine(PrefsFolder, "Prefs.xml");
			if (!File.Exists(strFile))
			{
				PrefsClass pcDefaults = new PrefsClass();
				string strComponents = Path.Combine(Application.StartupPath, "Downloaded Components");
				if (Directory.Exists(strComponents))
				{
					string[] strarrDLLs = Directory.GetFiles(strComponents, "*.dll");
					Array.Sort(strarrDLLs);
					foreach (string strDLL in strarrDLLs)
						pcDefaults.igNonePin.AddFeature(Path.GetFileName(strDLL), 100, "Dashboard Component");
				}
				Serialize(ref pcDefaults);
			}
			XmlSerializer serializer = new XmlSerializer(typeof(PrefsClass));
			StreamReader reader = new StreamReader(strFile);
			pcPrefs = (PrefsClass)serializer.Deserialize(reader);
			reader.Close();
		}
	}
}
