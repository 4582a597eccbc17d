/*
 * Shows a dashboard panel listing up to eleven items from an RSS feed as link labels, with a media
 * icon beside each item that has an enclosure. DownloadFile saves the feed to a temp file and
 * calls CreateUiObjects, which reads it through Channel9Rss into the InnerRss, ChannelClass,
 * ItemClass and EnclosureClass tree and rebuilds the labels. The timer repeats this every 300000
 * ms, or five minutes. The labels and sl collections stay parallel by index, so Paint, MouseMove
 * and MouseUp can hit-test the same 16x16 icon box on each row. Clicking an icon sends its URL to
 * a player component or launches it outside, and clicking a label opens the item link in the
 * browser.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;
using System.Xml;
using System.Net;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Drawing.Imaging;

namespace QuaviLor.Dashboard.Channel9
{
	/// <summary>
	/// Summary description for Channel9Control.
	/// </summary>
	[
		ComponentIcon("channel9.png"),
		InstallCategory("Internet Newsfeeds"),
		ComponentTitle("MSDN Channel 9"),
		InitialHeight(100),
		CanSuspend
	]
	public class Channel9Control : ComponentControl
	{
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Paint draws the icon through these attributes, and the constructor sets fuchsia as the
		/// color key so those pixels are left undrawn.
		/// </summary>
		ImageAttributes attr = new ImageAttributes ();
		/// <summary>
		/// Stays null until the first feed is read, then holds one label per shown item, with at
		/// most eleven.
		/// </summary>
		LinkLabel [] labels = null;
		/// <summary>
		/// The entry at each index belongs to the label at the same index and holds the enclosure
		/// URL, or the marker "nothing" when the item has none.
		/// </summary>
		StringCollection sl = new StringCollection ();
		Bitmap bmpWmp = new Bitmap (Assembly.GetExecutingAssembly ().GetManifestResourceStream ("QuaviLor.Dashboard.Channel9.Images.wmp.bmp"));

		public Channel9Control()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			attr.SetColorKey (Color.Fuchsia, Color.Fuchsia);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void InitializeControl()
		{
			base.InitializeControl ();

			// Grab the specified .rss file
			DownloadFile ();

			// DownloadFile has already built labels if the download worked, so this rebuilds them
			// again from the same temp file.
			if (!bSuspend)
				CreateUiObjects ();

			if (labels == null)
			{
				ResizeComponentToNoAnim (22);
			}
			else
			{
				// The height is the 22 px header plus 14 px per row, so eleven labels give 11 * 14
				// + 22 = 176.
				ResizeComponentToNoAnim (labels.Length * 14 + 22);
			}

			timer1.Start ();
		}

		public override void CreateComponentMenu()
		{
			base.CreateComponentMenu ();

			// Both items are inserted at index 0, so Refresh Feed ends up first, followed by the
			// separator and then the base menu.
			thisComponentMenu.MenuItems.Add (0, new MenuItem ("-"));
			thisComponentMenu.MenuItems.Add (0, new MenuItem ("Refresh Feed", new EventHandler (RefreshFeedClick)));
		}

		public override void SuspendComponent ()
		{
			timer1.Stop ();
		}

		public override void ResumeComponent ()
		{
			timer1.Start ();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.timer1.Enabled = true;
      this.timer1.Interval = 300000;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // Channel9Control
      // 
      this.Name = "Channel9Control";
      this.Click += new System.EventHandler(this.Channel9Control_Click);
      this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Channel9Control_MouseUp);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.Channel9Control_Paint);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Channel9Control_MouseMove);

		}
		#endregion

		private void DownloadFile ()
		{
			// Deleting the old copy first means a failed download leaves no file, and a later
			// CreateUiObjects call returns without touching the labels.
			if (File.Exists (Path.GetTempPath () + "channel9.xml"))
				File.Delete (Path.GetTempPath () + "channel9.xml");

			WebClient wc = new WebClient ();

			try
			{
				wc.DownloadFile ("http://channel9.msdn.com/rss.aspx?UserID=46", Path.GetTempPath () + "channel9.xml");
			}
			catch (WebException)
			{
				// A network failure keeps the current labels, while other exception types reach
				// the caller.
				return;
			}

			CreateUiObjects ();
		}

		private void CreateUiObjects ()
		{
			if (!File.Exists (Path.GetTempPath () + "channel9.xml"))
				return;

			Channel9Rss brss = new Channel9Rss ();
			try
			{
				brss.Deserialize (Path.GetTempPath () + "channel9.xml");
			}
			catch (InvalidOperationException)
			{
				// A feed that is not the expected RSS leaves the current labels as they are, like
				// a network failure.
				return;
			}

			// Get rid of the old gdi objects
			if (labels != null)
			{
				for (int i = 0; i < labels.Length; i++)
				{
					labels [i].LinkClicked -= new LinkLabelLinkClickedEventHandler (Channel9Control_LinkClicked);
					labels [i].Hide ();
					labels [i].Dispose ();
					labels [i] = null;
				}
			}

			GC.Collect ();

			sl.Clear ();

			// Make a new set
			int currentTop = 22;
			// Only the first eleven items are shown; with 20 items the array gets 11 slots.
			if (brss.Count > 11)
				labels = new LinkLabel [11];
			else
				labels = new LinkLabel [brss.Count];

			for  (int i = 0; i < brss.Count; i++)
			{
				// Stopping at index 11 matches the array size, so labels and sl both end with
				// eleven entries.
				if (i > 10)
					return;

				if (brss [i].enclosure != null)
					sl.Add (brss [i].enclosure.url);
				else
					sl.Add ("nothing");

				labels [i] = new LinkLabel ();

				labels [i].BackColor = Color.Transparent;
				labels [i].LinkColor = ComponentTextColor;
				labels [i].Font = ComponentFont;
				labels [i].Text = brss [i].title;
				labels [i].Tag = brss [i].link;
				labels [i].Top = currentTop;
				labels [i].Left = 20;
				// Left 20 plus this width leaves the icon column on the left and 3 px free on the
				// right.
				labels [i].Width = Width - 23;
				labels [i].Height = 14;
				labels [i].Parent = this;
				labels [i].LinkClicked += new LinkLabelLinkClickedEventHandler(Channel9Control_LinkClicked);
				labels [i].Show ();

				currentTop += 14;
			}
		}

		private void Channel9Control_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (labels == null)
				return;

			for (int i = 0; i < labels.Length; i++)
			{
				// The icon goes in a 16x16 box at x = 2 on the label's row. The hit tests in
				// MouseMove and MouseUp must use the same rectangle. Under Mono, hiding and showing
				// the labels repaints at once, while CreateUiObjects is still rebuilding both lists.
				if (labels [i] != null && i < sl.Count && sl [i] != "nothing")
					e.Graphics.DrawImage (bmpWmp, new Rectangle (2, labels [i].Top, 16, 16), 0, 0, 16, 16, GraphicsUnit.Pixel, attr);
			}
		}

		private void Channel9Control_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (labels == null)
				return;

			bool bIsMediaLabel = false;
			for (int i = 0; i < labels.Length; i++)
			{
				Rectangle r = new Rectangle (2, labels [i].Top, 16, 16);
				// This is the same rectangle Paint uses, so the hand cursor shows only over a
				// drawn media icon.
				if (r.Contains (new Point (e.X, e.Y)) & sl [i] != "nothing")
					bIsMediaLabel = true;
			}

			if (!bIsMediaLabel)
				this.Cursor = Cursors.Default;
			else
				this.Cursor = Cursors.Hand;
		}

		private void Channel9Control_Click(object sender, System.EventArgs e)
		{
			
		}

		private void DispatchClick (string url)
		{
			// FindComponent returns -1 when no component with that name is loaded. The two player
			// components are tried in order; with neither loaded the link is launched once, here.
			int PlayerHandle = FindComponent ("DorviVio.Dashboard.MediaPlayer.WMP");
			if (PlayerHandle == -1)
			{
				PlayerHandle = FindComponent ("QuaviLor.Dashboard.MediaPlayer10.WmpControl");
				if (PlayerHandle == -1)
				{
					// Play through external application in another window
					try
					{
						if (!IsWebUrl (url))
							throw new ArgumentException ("url");
						Process.Start (url);
					}
					catch (Exception)
					{
						MessageBox.Show ("Could not launch the media link.", "Windows Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return;
				}
			}

			// The found player gets a PlayVideo message with the enclosure URL as its payload.
			ComponentMessage cm = new ComponentMessage ();
			cm.Title = "PlayVideo";
			cm.Payload = url;
			ComponentMessageResult cmr = SendMessage (PlayerHandle, cm);
			// A player that no longer answers is treated as if none were loaded, and the link is
			// launched outside; any other failure shows the result name.
			if (cmr == ComponentMessageResult.UnknownComponent)
			{
				// Play through external application in another window
				try
				{
					if (!IsWebUrl (url))
						throw new ArgumentException ("url");
					Process.Start (url);
				}
				catch (Exception)
				{
					MessageBox.Show ("Could not launch the media link.", "Windows Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else if (cmr != ComponentMessageResult.Success)
				MessageBox.Show ("Cannot play media" + Environment.NewLine + Environment.NewLine + cmr.ToString (), "Cannot Play Media", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Accepts only absolute http or https URLs, so a relative string such as "nothing" or a
		/// file URI returns false.
		/// </summary>
		private static bool IsWebUrl (string url)
		{
			Uri uri;
			return Uri.TryCreate (url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		private void Channel9Control_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Tag holds the item link that CreateUiObjects set.
				string link = ((LinkLabel)sender).Tag.ToString ();
				if (!IsWebUrl (link))
					throw new ArgumentException ("link");
				Process.Start (BrowserLocation, link);
			}
			catch (Exception)
			{
				MessageBox.Show ("Could not launch the link");
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			DownloadFile ();
		}

		private void RefreshFeedClick(object sender, System.EventArgs e)
		{
			// Stop this so that a refresh doesn't happen in the middle of us refreshing
			timer1.Stop ();
			DownloadFile ();
			timer1.Start ();
		}

		private void Channel9Control_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (labels == null)
				return;

			for (int i = 0; i < labels.Length; i++)
			{
				Rectangle r = new Rectangle (2, labels [i].Top, 16, 16);
				// A click inside a media icon box sends that row's enclosure URL to DispatchClick.
				if (r.Contains (new Point (e.X, e.Y)) & sl [i] != "nothing")
					DispatchClick (sl [i]);
			}
		}
	}

	public class Channel9Rss
	{
		/// <summary>
		/// This keeps the last tree that was read; it is replaced only when Deserialize succeeds.
		/// </summary>
		InnerRss data = new InnerRss ();

		public int Count
		{
			get
			{
				// A channel with no item elements leaves the array null, so Count gives 0 here.
				if (data.channel.item == null)
					return 0;

				return data.channel.item.Length;
			}
		}

		public ItemClass this[int Index]
		{
			get
			{
				// Indexes straight into the item array, so callers must stay below Count.
				return data.channel.item [Index];
			}
		}

		public Channel9Rss ()
		{}

		public void Deserialize (string Filename)
		{
			XmlSerializer xs = new XmlSerializer (typeof (InnerRss));
			StreamReader sr = new StreamReader (Filename);

			XmlReaderSettings settings = new XmlReaderSettings ();
			// With DTDs ignored and no resolver, the reader does not fetch any external entity
			// that the feed names.
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.XmlResolver = null;
			XmlReader xr = XmlReader.Create (sr, settings);

			try
			{
				// XmlSerializer reports malformed or unexpected XML as InvalidOperationException,
				// which CreateUiObjects catches.
				data = (InnerRss) xs.Deserialize (xr);
			}
			finally
			{
				// The XmlReader is closed before the StreamReader under it, on success and on
				// failure alike.
				xr.Close ();
				sr.Close ();
			}
		}
	}

	/// <summary>
	/// Maps the document's root rss element onto this class.
	/// </summary>
	[XmlRootAttribute ("rss")]
	public class InnerRss
	{
		public InnerRss()
		{}

		[XmlElement("channel")]
		public ChannelClass channel = null;
	}

	public class ChannelClass
	{
		public ChannelClass()
		{}

		[XmlElement("item")]
		public ItemClass [] item = null;
	}

	public class ItemClass
	{
		public ItemClass()
		{}

		/// <summary>
		/// An item that lacks one of these elements keeps its default value, so a missing title or
		/// link becomes an empty string.
		/// </summary>
		[XmlElement ("title")]
		public string title = "";
		[XmlElement ("link")]
		public string link = "";
		[XmlElement ("enclosure")]
		public EnclosureClass enclosure = null;
	}

	public class EnclosureClass
	{
		public EnclosureClass()
		{}

		/// <summary>
		/// The URL is read from the enclosure element's url attribute, not from its text.
		/// </summary>
		[XmlAttribute ("url")]
		public string url = "";
	}
}
