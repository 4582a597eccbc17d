using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// Thrown when the theme cannot be used; the start then restarts Dashboard on the default theme.
	/// </summary>
	public class DashboardThemeException : Exception
	{
		public DashboardThemeException(string strMessage) : base(strMessage)
		{
		}
	}
}

namespace QuaviLor.Dashboard.Themer
{
	/// <summary>
	/// One theme: Themes\&lt;name&gt;\theme.xml under the start folder for the fonts, colours and
	/// sizes, and one PNG beside it for each Bitmap field, named as the field.
	/// </summary>
	public class ThemeClass
	{
		public string V2FontName;
		public Color V2FontColor;
		public Color V2Sep1;
		public Color V2Sep2;
		public bool ShowSep;
		public int ControlHeight;

		public Bitmap V2MainBackground;
		public Bitmap V2ComponentBackground;
		public Bitmap V2StartButton, V2StartButtonHighlight, V2StartButtonDown;
		public Bitmap V2CloseButton, V2CloseButtonHighlight, V2CloseButtonDown;
		public Bitmap V2ComponentMinimizeButton, V2ComponentMinimizeButtonHighlight, V2ComponentMinimizeButtonDown;
		public Bitmap V2ShutdownButton, V2ShutdownButtonHighlight, V2ShutdownButtonDown;
		public Bitmap V2RestartButton, V2RestartButtonHighlight, V2RestartButtonDown;
		public Bitmap V2StandbyButton, V2StandbyButtonHighlight, V2StandbyButtonDown;
		public Bitmap V2LogoffButton, V2LogoffButtonHighlight, V2LogoffButtonDown;

		public static string ThemesFolder
		{
			get { return Path.Combine(System.Windows.Forms.Application.StartupPath, "Themes"); }
		}

		/// <summary>
		/// bSettingsOnly reads theme.xml and leaves the images unloaded, which is enough to tell a
		/// usable theme from a broken one.
		/// </summary>
		public ThemeClass(string strTheme, bool bSettingsOnly)
		{
			string strFolder = Path.Combine(ThemesFolder, strTheme);
			try
			{
				XmlDocument xdSettings = new XmlDocument();
				xdSettings.Load(Path.Combine(strFolder, "theme.xml"));
				XmlElement xeTheme = xdSettings.DocumentElement;
				V2FontName = xeTheme["FontName"].InnerText;
				V2FontColor = ColorTranslator.FromHtml(xeTheme["FontColor"].InnerText);
				V2Sep1 = ColorTranslator.FromHtml(xeTheme["Sep1"].InnerText);
				V2Sep2 = ColorTranslator.FromHtml(xeTheme["Sep2"].InnerText);
				ShowSep = Convert.ToBoolean(xeTheme["ShowSep"].InnerText);
				ControlHeight = Convert.ToInt32(xeTheme["ControlHeight"].InnerText);
				if (bSettingsOnly)
					return;
				foreach (FieldInfo fiField in GetType().GetFields())
				{
					if (fiField.FieldType == typeof(Bitmap))
						fiField.SetValue(this, new Bitmap(Path.Combine(strFolder, fiField.Name + ".png")));
				}
			}
			catch (Exception e)
			{
				throw new DashboardThemeException("The theme \"" + strTheme + "\" could not be read: " + e.Message);
			}
		}
	}
}
