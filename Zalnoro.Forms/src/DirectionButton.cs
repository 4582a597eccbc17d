/*
 * A small round button carrying a triangular arrow that points in the chosen Direction. State is
 * kept in the direction and in two mouse flags, and each setter or handler calls Refresh. OnPaint
 * draws a shaded circle, then the arrow in primaryColour, or in secondaryColour while hovered, and
 * shrinks both to 90% while pressed.
 */
namespace Zalnoro.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class DirectionButton : System.Windows.Forms.Label
	{
		Direction dir;
		private System.ComponentModel.Container components = null;
		Color primaryColour = Color.DodgerBlue;
		Color secondaryColour = Color.LightBlue;
		Point[] points = new Point[3];
		bool mouseOver = false;
		bool mouseDown = false;

		public DirectionButton()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			InitializeComponent();

			this.Resize += new EventHandler(DirectionButton_Resize);
			this.MouseEnter += new EventHandler(DirectionButton_MouseEnter);
			this.MouseLeave += new EventHandler(DirectionButton_MouseLeave);
			this.MouseDown += new MouseEventHandler(DirectionButton_MouseDown);
			this.MouseUp += new MouseEventHandler(DirectionButton_MouseUp);
			// The Direction setter repaints, so setting it here draws the default upward arrow.
			this.Direction = Zalnoro.Forms.Direction.Up;
			this.BackColor = Color.Transparent;
		}

		public DirectionButton(Color primary, Color secondary) : this()
		{
			primaryColour = primary;
			secondaryColour = secondary;
		}

		/// <summary>
		/// This chains through the two-colour constructor to the default one, so the direction is
		/// applied last and overrides Up.
		/// </summary>
		public DirectionButton(Color primary, Color secondary, Direction dir) : this(primary, secondary)
		{
			this.Direction = dir;
		}

		/// <summary>
		/// Setting repaints at once; the colour setters below do not, so a colour change shows only
		/// on the next repaint.
		/// </summary>
		public Direction Direction
		{
			set
			{
				this.dir = value;
				this.Refresh();
			}
			get
			{
				return dir;
			}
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
			base.OnPaint (e);
			if (mouseDown)
				e.Graphics.ScaleTransform(0.9f, 0.9f);
			// The circle always shades from primary to secondary; only the arrow colour reacts to
			// hover.
			ThemeGraphics.CircleButton(e.Graphics, primaryColour, secondaryColour, base.ClientRectangle);
			if (mouseOver)
				ThemeGraphics.DirectionArrow(e.Graphics, secondaryColour, this.ClientRectangle, dir);
			else
				ThemeGraphics.DirectionArrow(e.Graphics, primaryColour, this.ClientRectangle, dir);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
		/// <summary>
		/// Repaints on resize because the circle and the arrow are sized from ClientRectangle.
		/// </summary>
		private void DirectionButton_Resize(object sender, EventArgs e)
		{
			this.Refresh();
		}

		private void DirectionButton_MouseEnter(object sender, EventArgs e)
		{
			mouseOver = true;
			this.Refresh();
		}
		private void DirectionButton_MouseLeave(object sender, EventArgs e)
		{
			mouseOver = false;
			this.Refresh();
		}
		private void DirectionButton_MouseDown(object sender, MouseEventArgs e)
		{
			mouseDown = true;
			this.Refresh();
		}
		private void DirectionButton_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
			this.Refresh();
		}
	}
}
