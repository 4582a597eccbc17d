using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI.Controls.Menus
{
	/// <summary>
	/// Context menu whose MELLANOMenuItems draw themselves in its colours: a 20 px side strip in
	/// SideColor, a gradient from StartColor to EndColor behind the text, and the highlighted item
	/// on the active background.
	/// </summary>
	public class MELLANOContextMenu : ContextMenu
	{
		public Color StartColor;
		public Color EndColor;
		public Color SideColor;
		public Color FontColor;
		public Font Font;
		internal Bitmap bmpActiveBackground = null;

		public MELLANOContextMenu(Control ctlOwner, Color clrStart, Color clrEnd, Color clrSide, Color clrFont, Font fntFont)
		{
			StartColor = clrStart;
			EndColor = clrEnd;
			SideColor = clrSide;
			FontColor = clrFont;
			Font = fntFont;
			CreateActiveBackground(20);
		}

		/// <summary>
		/// Builds the highlight behind the selected item, nHeight high: a vertical gradient from a
		/// light shade of StartColor to StartColor. It also sets every item's height.
		/// </summary>
		public void CreateActiveBackground(int nHeight)
		{
			bmpActiveBackground = new Bitmap(16, nHeight);
			Graphics g = Graphics.FromImage(bmpActiveBackground);
			g.FillRectangle(new LinearGradientBrush(new Rectangle(0, 0, 16, nHeight), ControlPaint.LightLight(StartColor), StartColor, 90f), 0, 0, 16, nHeight);
			g.Dispose();
		}
	}

	public class MELLANOMenuItem : MenuItem
	{
		MELLANOContextMenu mcmMenu;

		public MELLANOMenuItem(MELLANOContextMenu mcmMenu, string strText) : this(mcmMenu, strText, null)
		{
		}

		public MELLANOMenuItem(MELLANOContextMenu mcmMenu, string strText, EventHandler ehClick) : base(strText, ehClick)
		{
			this.mcmMenu = mcmMenu;
			this.OwnerDraw = true;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			if (Text == "-")
			{
				e.ItemHeight = 5;
				return;
			}
			e.ItemHeight = mcmMenu.bmpActiveBackground.Height;
			e.ItemWidth = (int)e.Graphics.MeasureString(Text, mcmMenu.Font).Width + 40;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Rectangle r = e.Bounds;
			e.Graphics.FillRectangle(new LinearGradientBrush(r, mcmMenu.StartColor, mcmMenu.EndColor, 0f), r);
			e.Graphics.FillRectangle(new SolidBrush(mcmMenu.SideColor), r.Left, r.Top, 20, r.Height);
			if (Text == "-")
			{
				e.Graphics.DrawLine(new Pen(mcmMenu.SideColor), r.Left + 24, r.Top + 2, r.Right - 4, r.Top + 2);
				return;
			}
			if ((e.State & DrawItemState.Selected) != 0)
				e.Graphics.DrawImage(mcmMenu.bmpActiveBackground, new Rectangle(r.Left + 20, r.Top, r.Width - 20, r.Height));
			e.Graphics.DrawString(Text, mcmMenu.Font, new SolidBrush(mcmMenu.FontColor), r.Left + 26, r.Top + (r.Height - mcmMenu.Font.Height) / 2);
		}
	}
}
