/*
 * Lets tests reach protected and private members by reflection, searching from the object's
 * runtime type up through each base type so that inherited members such as OnPaint are found.
 * Paint renders a control into a new bitmap by calling OnPaint directly, and Mouse builds a
 * left-click event to pass to handlers.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Dashboard.Tests
{
	/// <summary>
	/// Reaches the protected and private members that the window system would call.
	/// </summary>
	public static class Ui
	{
		/// <summary>
		/// DeclaredOnly limits each lookup to a single type, so the loops climb BaseType
		/// themselves.
		/// </summary>
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static object Call(object o, string name, params object[] args)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, All);
				if (m != null)
				{
					// Unwrapping the TargetInvocationException lets tests see the exception the
					// member itself threw.
					try { return m.Invoke(o, args); }
					catch (TargetInvocationException e) { throw e.InnerException; }
				}
			}
			throw new MissingMethodException(name);
		}

		public static object Get(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null)
					return f.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		public static Bitmap Paint(Control c)
		{
			// The bitmap has the control's full size, and the caller owns it.
			Bitmap bmp = new Bitmap(c.Width, c.Height);
			using (Graphics g = Graphics.FromImage(bmp))
				Call(c, "OnPaint", new PaintEventArgs(g, c.ClientRectangle));
			return bmp;
		}

		public static MouseEventArgs Mouse(int x, int y)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
		}
	}
}
