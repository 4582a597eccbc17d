using System;
using System.Drawing;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;
using System.Diagnostics;
using System.IO;

namespace QuaviLor.Dashboard.SlideShow
{
	/// <summary>
	/// Summary description for SlideshowControl.
	/// </summary>
	[ComponentTitle("Slideshow")]
	[ComponentIcon("slideshow.bmp")]
	[InitialHeight(180)]
	[HasPrefs]
	public class SlideshowControl : ComponentControl
	{
		private Bitmap bmpCurrentImage;
		private StringCollection slImagePaths = new StringCollection();
		int nCurrentIndex = 0;
		SlideshowPrefs prefs = new SlideshowPrefs();
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		public SlideshowControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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

		/// <summary>
		/// Hook our own startup code into the ComponentControl
		/// </summary>
		public override void InitializeControl()
		{
			base.InitializeControl ();

			// Settings must be loaded first, since the folder scan reads DisplayFolder.
			prefs.Deserialize();

			InitializeFolder();
		}

		/// <summary>
		/// Handle clicking on the preferences button
		/// </summary>
		public override void ShowPreferences()
		{
			PrefsForm prefs = new PrefsForm();
			Point p = this.CalculateFormLocation(prefs.Width,prefs.Height);
			prefs.Location = p;

			prefs.Title = "Slideshow Preferences";
			// The local form shadows the prefs field; this.prefs holds the stored settings.
			prefs.Folder = this.prefs.DisplayFolder;
			prefs.InitializeForm();
			prefs.ShowDialog();

			// The folder is taken and saved however the dialog closes, and the image list is then
			// rebuilt from it.
			this.prefs.DisplayFolder = prefs.Folder;
			prefs.Dispose();

			this.prefs.Serialize();

			this.InitializeFolder();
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
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 7000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// SlideshowControl
			// 
			this.Name = "SlideshowControl";
			this.Size = new System.Drawing.Size(156, 150);
		}
		#endregion

		/// <summary>
		/// Seek all bitmaps in the DisplayFolder
		/// </summary>
		private void InitializeFolder()
		{
			// Restarts from the first image; the picture on screen stays until the next tick.
			this.nCurrentIndex = 0;
			this.slImagePaths.Clear();

			// A folder that is not there (or none, "") leaves the list empty, so the slideshow
			// waits for another folder in its preferences.
			if (!Directory.Exists(this.prefs.DisplayFolder))
				return;

			string [] strarrBitmaps = Directory.GetFiles(this.prefs.DisplayFolder,"*.bmp");
			string [] strarrGifs	= Directory.GetFiles(this.prefs.DisplayFolder,"*.gif");
			string [] strarrPngs	= Directory.GetFiles(this.prefs.DisplayFolder,"*.png");
			string [] strarrJpgs	= Directory.GetFiles(this.prefs.DisplayFolder,"*.jpg");
			string [] strarrJpegs	= Directory.GetFiles(this.prefs.DisplayFolder,"*.jpeg");

			
			// Images play grouped by extension in this order: bmp, gif, png, jpg, jpeg.
			if ( strarrBitmaps != null )
			{
				foreach(string strPath in strarrBitmaps)
					slImagePaths.Add(strPath);
			}

			if (strarrGifs != null )
			{
				foreach(string strPath in strarrGifs)
					slImagePaths.Add(strPath);
			}

			if (strarrPngs != null )
			{
				foreach(string strPath in strarrPngs)
					slImagePaths.Add(strPath);
			}

			if ( strarrJpgs != null )
			{
				foreach(string strPath in strarrJpgs)
					slImagePaths.Add(strPath);
			}
			
			if ( strarrJpegs != null )
			{
				foreach(string strPath in strarrJpegs)
					slImagePaths.Add(strPath);
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// With no images the last picture stays. nCurrentIndex points one past the image on
			// screen and wraps before loading: with 3 images, 3 becomes 0.
			if ( this.slImagePaths.Count == 0 )
				return;

			// load next image into the buffer
			if(this.nCurrentIndex>this.slImagePaths.Count-1)
				this.nCurrentIndex = 0;

			// The old bitmap is disposed before the next load, releasing the file that GDI+ keeps
			// open for it.
			if ( this.bmpCurrentImage != null )
			{
				this.bmpCurrentImage.Dispose();
				this.bmpCurrentImage = null;

				GC.Collect ();
			}
				
			// A file that is no longer there or is no picture is skipped, and nothing is shown
			// until the next tick.
			try
			{
				this.bmpCurrentImage = new Bitmap(this.slImagePaths[this.nCurrentIndex]);
			}
			catch (Exception)
			{
			}
			this.nCurrentIndex ++;
			this.Invalidate();
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			base.OnPaint (e);
			
			// The whole image is stretched into a fixed 150 by 150 square at (3, 23), ignoring its
			// aspect ratio.
			if ( this.bmpCurrentImage == null )
				return;

			// paint image into our rectangle
			e.Graphics.DrawImage(this.bmpCurrentImage,new Rectangle(3,23,150,150),0,0,this.bmpCurrentImage.Width,this.bmpCurrentImage.Height,GraphicsUnit.Pixel);

		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// open the current image file in its associated program
			if(e.Y>20 && e.Button==MouseButtons.Right)
			{
				// work out current index
				try
				{
					int i;

					// The image on screen is the one before nCurrentIndex; at 0 no image of the list
					// has been shown yet, since a wrap happens just before the next load.
					if ( this.nCurrentIndex == 0 )
						i = -1;
					else
						i = this.nCurrentIndex-1;

					// A file with no associated program raises Win32Exception, which is ignored.
					if ( i >= 0 )
						Process.Start(this.slImagePaths[i]);
				}
				catch (System.ComponentModel.Win32Exception )
				{
				}

				base.OnMouseUp (e);
			}
			else
				base.OnMouseUp (e);
		}
	}
}
