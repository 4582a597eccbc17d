/*
 * Paints the shaded shapes shared by the button controls. RoundedButton fills three nested rounded
 * outlines from GraphicsPaths: a dark vertical shadow, a face gradient and a half-white highlight.
 * CircleButton does the same with two ellipses, and DirectionArrow fills a triangle. Each method
 * turns antialiasing on for its fills and sets SmoothingMode to None at the end, whatever it was
 * before.
 */
namespace Zalnoro.Forms
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	public class ThemeGraphics
	{
		public static void RoundedButton(Graphics e, Color primaryColour, Color secondaryColour, Rectangle size)
		{
			LinearGradientBrush brush;
			GraphicsPath path;
			e.SmoothingMode = SmoothingMode.AntiAlias;
			// The face path is inset 1 pixel so that the shadow shows as a rim, and the highlight
			// path is inset 3 pixels.
			path = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left, size.Top, size.Width, size.Height));
			GraphicsPath frontPath = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left+1, size.Top+1, size.Width-2, size.Height-2));
			GraphicsPath highPath = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left+3, size.Top+3, size.Width-6, size.Height-6));
			// Black fading to transparent from top to bottom darkens the rim, most strongly at the
			// top.
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), Color.Black, Color.Transparent, 90f, true);
			e.FillPath(brush, path);
			brush.Dispose();
			// The 30 degree angle runs the face gradient diagonally, starting from primaryColour
			// at the top left.
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), primaryColour, secondaryColour, 30f, true);
			e.FillPath(brush, frontPath);
			brush.Dispose();
			brush = new LinearGradientBrush(new Rectangle(size.Left+3, size.Top+3, size.Width-6, size.Height-6), Color.FromArgb(128, Color.White), Color.Transparent, 90f, true);
			e.FillPath(brush, highPath);
			brush.Dispose();
			path.Dispose();
			frontPath.Dispose();
			highPath.Dispose();
			e.SmoothingMode = SmoothingMode.None;
		}

		/// <summary>
		/// Same layers with every alpha scaled by opacity, e.g. 0.5 gives 127 for the shadow and
		/// the face and 64 for the highlight; Color.FromArgb replaces the colours' own alpha.
		/// </summary>
		public static void RoundedButton(Graphics e, Color primaryColour, Color secondaryColour, Rectangle size, double opacity)
		{
			LinearGradientBrush brush;
			GraphicsPath path;
			e.SmoothingMode = SmoothingMode.AntiAlias;
			path = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left, size.Top, size.Width, size.Height));
			GraphicsPath frontPath = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left+1, size.Top+1, size.Width-2, size.Height-2));
			GraphicsPath highPath = GraphicsPaths.RoundedRectangle(new Rectangle(size.Left+3, size.Top+3, size.Width-6, size.Height-6));
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), Color.FromArgb((int)(opacity * 255),Color.Black), Color.Transparent, 90f, true);
			e.FillPath(brush, path);
			brush.Dispose();
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), Color.FromArgb((int)(opacity * 255), primaryColour), Color.FromArgb((int)(opacity * 255), secondaryColour), 30f, true);
			e.FillPath(brush, frontPath);
			brush.Dispose();
			brush = new LinearGradientBrush(new Rectangle(size.Left+3, size.Top+3, size.Width-6, size.Height-6), Color.FromArgb((int)(opacity * 128),Color.White), Color.Transparent, 90f, true);
			e.FillPath(brush, highPath);
			brush.Dispose();
			path.Dispose();
			frontPath.Dispose();
			highPath.Dispose();
			e.SmoothingMode = SmoothingMode.None;
		}

		/// <summary>
		/// Solid triangle centred in size and pointing in dir; its base is two thirds of the smaller
		/// side and its height half of that, e.g. 12 by 6 in a 20x20 rectangle.
		/// </summary>
		public static void DirectionArrow(Graphics e, Color colour, Rectangle size, Direction dir)
		{
			// For a 20x20 rectangle at the origin, x = y = 10 and r = 6, so Up gives the points
			// (4,13), (16,13) and (10,7).
			int x = size.Left + size.Width / 2;
			int y = size.Top + size.Height / 2;
			int r = System.Math.Min(size.Width, size.Height) / 3;
			Point[] points;
			// Any value other than Up, Down or Left draws the right-pointing triangle.
			if (dir == Direction.Up)
				points = new Point[] { new Point(x - r, y + r / 2), new Point(x + r, y + r / 2), new Point(x, y - r / 2) };
			else if (dir == Direction.Down)
				points = new Point[] { new Point(x - r, y - r / 2), new Point(x + r, y - r / 2), new Point(x, y + r / 2) };
			else if (dir == Direction.Left)
				points = new Point[] { new Point(x + r / 2, y - r), new Point(x + r / 2, y + r), new Point(x - r / 2, y) };
			else
				points = new Point[] { new Point(x - r / 2, y - r), new Point(x - r / 2, y + r), new Point(x + r / 2, y) };
			e.SmoothingMode = SmoothingMode.AntiAlias;
			using (SolidBrush brush = new SolidBrush(colour))
				e.FillPolygon(brush, points);
			e.SmoothingMode = SmoothingMode.None;
		}

		public static void CircleButton(Graphics e, Color primaryColour, Color secondaryColour, Rectangle size)
		{
			LinearGradientBrush brush;
			e.SmoothingMode = SmoothingMode.AntiAlias;
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), Color.Black, Color.Transparent, 90f, true);
			// The ellipse sizes are reduced by 1 and 3 so that the face, inset 1 pixel, leaves an
			// even rim inside the shadow.
			e.FillEllipse(brush, size.Left, size.Top, size.Width-1, size.Height-1);
			brush.Dispose();
			brush = new LinearGradientBrush(new Rectangle(size.Left, size.Top, size.Width, size.Height), primaryColour, secondaryColour, 30f, true);
			e.FillEllipse(brush, size.Left+1, size.Top+1, size.Width-3, size.Height-3);
			brush.Dispose();
			e.SmoothingMode = SmoothingMode.None;
		}
	}
}
