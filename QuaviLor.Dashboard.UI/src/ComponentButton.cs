using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Components.Controls
{
	/// <summary>
	/// Image button: Images holds the normal, highlight and down pictures. It takes the size of the
	/// normal one, shows the highlight under the mouse and the down one while pressed.
	/// </summary>
	public class ComponentButton : Control
	{
		Bitmap[] bmpImages = null;
		int nState = 0;

		public ComponentButton()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			this.BackColor = Color.Transparent;
		}

		public Bitmap[] Images
		{
			get { return bmpImages; }
			set
			{
				bmpImages = value;
				this.Size = bmpImages[0].Size;
				Invalidate();
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			nState = 1;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			nState = 0;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			nState = 2;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			nState = ClientRectangle.Contains(e.X, e.Y) ? 1 : 0;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (bmpImages != null && bmpImages[nState] != null)
				e.Graphics.DrawImage(bmpImages[nState], 0, (Height - bmpImages[nState].Height) / 2, bmpImages[nState].Width, bmpImages[nState].Height);
			base.OnPaint(e);
		}
	}
}
