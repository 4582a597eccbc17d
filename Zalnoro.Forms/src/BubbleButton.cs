/*
 * A label drawn as a rounded, shaded button that fades in whenever its visibility changes. The
 * mouse handlers set hover and press flags and call Refresh, and OnPaint reads those flags: hover
 * adds the secondary colour to the face gradient, and a press shrinks the drawing to 90%.
 * OnVisibleChanged zeroes the opacity and starts a 20 ms timer whose ticks raise it by 0.1 and
 * repaint until it reaches 1. OnPaint scales the button and fades its face and text by that value.
 */
namespace Zalnoro.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class BubbleButton : System.Windows.Forms.Label
	{
		private System.ComponentModel.Container components = null;
		Color primaryColour = Color.DodgerBlue;
		Color secondaryColour = Color.LightBlue;
		bool mouseOver = false;
		bool mouseDown = false;
		/// <summary>
		/// Fade level from 0 to 1, read by OnPaint; OnVisibleChanged resets it to 0.
		/// </summary>
		double opacity = 1;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		public BubbleButton()
		{
			timer.Enabled = false;
			timer.Interval = 20;
			timer.Tick += new EventHandler(timer_Tick);

			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			InitializeComponent();

			this.MouseEnter += new EventHandler(Button_MouseEnter);
			this.MouseLeave += new EventHandler(Button_MouseLeave);
			this.MouseDown += new MouseEventHandler(Button_MouseDown);
			this.MouseUp += new MouseEventHandler(Button_MouseUp);
			this.Text = "Button";
			this.Font = new Font("Tahoma", 10, FontStyle.Bold);
			this.BackColor = Color.Transparent;
		}

		/// <summary>
		/// Values outside 0..1 are clamped, e.g. 1.3 stores 1 and -0.2 stores 0; the timer relies
		/// on this when its last step overshoots 1.
		/// </summary>
		public double Opacity
		{
			set 
			{
				opacity = value;
				if (value > 1)
					opacity = 1;
				if (value < 0)
					opacity = 0;
			}
			get
			{
				return opacity;
			}
		}

		public BubbleButton(Color primary, Color secondary) : this()
		{
			primaryColour = primary;
			secondaryColour = secondary;
		}

		public Color PrimaryColour
		{
			get { return primaryColour; }
			set { primaryColour = value; }
		}

		public Color SecondaryColour
		{
			get { return secondaryColour; }
			set { secondaryColour = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (mouseDown)
				e.Graphics.ScaleTransform(0.9f, 0.9f);
			// While fading, the press scale is discarded and the drawing grows from half size with
			// opacity, e.g. 0.4 gives a scale of 0.7.
			if (opacity < 1 && opacity > 0)
			{
				e.Graphics.ResetTransform();
				e.Graphics.ScaleTransform((float)(opacity / 2 + 0.5), (float)(opacity / 2 + 0.5));
			}
			if (mouseOver)
				ThemeGraphics.RoundedButton(e.Graphics, primaryColour, secondaryColour, this.ClientRectangle, opacity);
			else
				ThemeGraphics.RoundedButton(e.Graphics, primaryColour, primaryColour, this.ClientRectangle, opacity);
            
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// Text alpha follows opacity, e.g. 0.5 gives 127.
			SolidBrush brush = new SolidBrush(Color.FromArgb((int)(this.Opacity*255), ForeColor));
			e.Graphics.DrawString(Text, Font, brush, new Rectangle(3, 3, Width - 7, Height - 7),
				format);		
			brush.Dispose();
			format.Dispose();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				timer.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "DirectionButton";
			this.Size = new System.Drawing.Size(20, 20);
		}
		#endregion

		private void Button_MouseEnter(object sender, EventArgs e)
		{
			mouseOver = true;
			this.Refresh();
		}
		private void Button_MouseLeave(object sender, EventArgs e)
		{
			mouseOver = false;
			this.Refresh();
		}
		private void Button_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			this.Refresh();
		}
		private void Button_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
			this.Refresh();
		}
		/// <summary>
		/// This runs on hiding as well as showing, so every visibility change restarts the fade
		/// from 0.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
			opacity = 0;
			timer.Enabled = true;
		}
		/// <summary>
		/// Ten steps of 0.1 leave the sum just below 1, so the eleventh step is clamped to 1 and
		/// the tick after that stops the timer, about a quarter second in all.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			if (this.Opacity < 1)
			{
				this.Opacity += 0.1;
			}
			else
			{
				timer.Enabled = false;
				opacity = 1;
			}
			this.Refresh();
		}
	}
}
