/*
 * A label drawn as a rounded, shaded button with hover and press feedback. The four mouse handlers
 * only flip the mouseOver and mouseDown flags and call Refresh; OnPaint reads those flags to
 * choose the face colours and the scale, then centres the text. SelectionBox derives from it, and
 * the popup that SelectionBox opens uses one of these per item.
 */
namespace Zalnoro.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class Button : System.Windows.Forms.Label
	{
		private System.ComponentModel.Container components = null;
		Color primaryColour = Color.DodgerBlue;
		Color secondaryColour = Color.LightBlue;
		bool mouseOver = false;
		bool mouseDown = false;

		public Button()
		{
			// UserPaint with double buffering makes OnPaint draw everything off-screen, which
			// avoids flicker on the repaint that each mouse event forces.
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
		/// This chains to the default constructor first, so the text, font and handlers are set
		/// before the colours.
		/// </summary>
		public Button(Color primary, Color secondary) : this()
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
			// Scaling is about the origin, so a pressed button shrinks toward its top-left corner,
			// e.g. a 100x30 button draws as 90x27.
			if (mouseDown)
				e.Graphics.ScaleTransform(0.9f, 0.9f);
			// Without hover both gradient ends are primaryColour, giving a flat face; hover lets
			// the face shade into secondaryColour.
			if (mouseOver)
				ThemeGraphics.RoundedButton(e.Graphics, primaryColour, secondaryColour, this.ClientRectangle);
			else
				ThemeGraphics.RoundedButton(e.Graphics, primaryColour, primaryColour, this.ClientRectangle);
            
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			SolidBrush brush = new SolidBrush(ForeColor);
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
	}
}
