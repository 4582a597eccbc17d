/*
 * Holds the slideshow's one preference, the display folder, and stores it as XML in Slideshow.xml
 * under the common application data folder. SlideshowPrefs wraps an InnerPrefs object that
 * PrefsSerializer writes and reads with XmlSerializer. When the file is absent, Deserialize first
 * writes the current values, so a first run saves the default folder and then reads it back.
 */
using System;
using System.IO;
using System.Xml.Serialization;


namespace QuaviLor.Dashboard.SlideShow
{
	public class SlideshowPrefs
	{
		InnerPrefs data = new InnerPrefs();

		public SlideshowPrefs()
		{
		}

		public string DisplayFolder
		{
			get
			{
				return this.data.DisplayFolder;
			}
			set
			{
				this.data.DisplayFolder = value;
			}
		}

		public void Serialize()
		{
			string strAppPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			
			strAppPath+="\\Dashboard\\ComponentPrefs\\Slideshow.xml";

			PrefsSerializer.Serialize(ref this.data,strAppPath);
		}

		public void Deserialize()
		{
			String file = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
				"\\Dashboard\\ComponentPrefs\\Slideshow.xml";

			if (!File.Exists(file))
				this.Serialize();	// create a default instance to avoid an exception.
			
			PrefsSerializer.Deserialize(ref this.data,file);
		}
	}

	[XmlRoot("SlideshowPrefs")]
	public class InnerPrefs
	{
		public InnerPrefs()
		{

		}

		/// <summary>
		/// The default is the user's My Pictures folder; it lasts only until a loaded file replaces
		/// the whole object.
		/// </summary>
		[XmlElement("DisplayFolder")]
		public string DisplayFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
		
	}

	public class PrefsSerializer
	{
		public static void Serialize (ref InnerPrefs data, string strPath)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(InnerPrefs));
			StreamWriter writer = new StreamWriter(strPath);
			serializer.Serialize(writer,data);
			writer.Close();
		}

		public static void Deserialize(ref InnerPrefs data, string strPath)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(InnerPrefs));
			StreamReader reader = new StreamReader(strPath);
			try
			{
				// The ref parameter lets this replace the caller's field with a newly built object
				// instead of filling in the old one.
				data = (InnerPrefs)serializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
		}
	}
}
