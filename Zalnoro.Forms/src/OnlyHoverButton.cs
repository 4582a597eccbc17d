/*
 * A label that shows only its text until hovered, and then draws the rounded, shaded button behind
 * it. The mouse handlers set hover and press flags and call Refresh; OnPaint shrinks the drawing
 * to 90% while pressed and draws left-aligned text 20 pixels in. Release lets a caller clear the
 * pressed state without a MouseUp.
 */
namespace Zalnoro.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	public class OnlyHoverButton : System.Windows.Forms.Label
	{
		private System.ComponentModel.Container components = null;
		Color primaryColour = Color.DodgerBlue;
		Color secondaryColour = Color.LightBlue;
		bool mouseOver = false;
		bool mouseDown = false;
		/// <summary>
		/// Horizontal text alignment; nothing in this class changes it from Near, so the text is
		/// left-aligned.
		/// </summary>
		StringAlignment alignement = StringAlignment.Near;

		public OnlyHoverButton()
		{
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

		public OnlyHoverButton(Color primary, Color secondary) : this()
		{
			primaryColour = primary;
			secondaryColour = secondary;
		}

		/// <summary>
		/// Clears only the pressed flag; the hover flag is left to the mouse handlers.
		/// </summary>
		public void Release()
		{
			mouseDown = false;
			this.Refresh();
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
			// The press scale also shrinks and shifts the text, since it applies to the DrawString
			// below as well.
			if (mouseDown)
				e.Graphics.ScaleTransform(0.9f, 0.9f);
			// There is no else branch: when the control is not hovered nothing is painted behind
			// the text, and the control's background shows through.
			if (mouseOver)
				ThemeGraphics.RoundedButton(e.Graphics, primaryColour, secondaryColour, this.ClientRectangle);
            
			StringFormat format = new StringFormat();
			// Example: in a 120x30 control the text box is 93x23 at (20, 3), and the text is
			// centred vertically in it.
			format.Alignment = alignement;
			format.LineAlignment = StringAlignment.Center;

			// Text starts 20 pixels from the left, leaving room at the left edge, and ends 7
			// pixels short of the right edge.
			SolidBrush brush = new SolidBrush(ForeColor);
			e.Graphics.DrawString(Text, Font, brush, new Rectangle(20, 3, Width - 27, Height - 7),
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
