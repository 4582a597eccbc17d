/*
 * Builds a rounded-rectangle outline with corner radius 5 from two overlapping rectangles and four
 * 10-pixel corner circles, filled as a single union.
 */
namespace Zalnoro.Forms
{
	using System.Drawing;
	using System.Drawing.Drawing2D;

	public class GraphicsPaths
	{
		public static GraphicsPath RoundedRectangle(Rectangle size)
		{
			GraphicsPath output = new GraphicsPath();
			output.AddRectangle(new Rectangle(size.Left, size.Top+5, size.Width-1, size.Height-11));
			output.AddRectangle(new Rectangle(size.Left+5, size.Top, size.Width-11, size.Height-1));
			output.AddEllipse(size.Left, size.Top, 10, 10);
			output.AddEllipse(size.Left, size.Bottom-11, 10, 10);
			output.AddEllipse(size.Right-11, size.Top, 10, 10);
			output.AddEllipse(size.Right-11, size.Bottom-11, 10, 10);
			// Winding fill keeps the overlapping pieces solid instead of cancelling them.
			output.FillMode = FillMode.Winding;
			return output;
		}
	}
}
