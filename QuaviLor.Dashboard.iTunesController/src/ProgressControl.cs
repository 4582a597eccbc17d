/*
 * Draws a thin, clickable progress bar: a vertical gradient background under a stripe of eight
 * colored rows whose length is Value as a percentage of the width. Setting Value stores it as
 * given and repaints. Releasing the mouse sets the value from the click position and raises
 * ValueChanged, which the Value setter does not do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace QuaviLor.Dashboard.iTunesController
{
	
	public class ProgressControl : Control
	{
		private int _value = 0;
		private LinearGradientBrush _backBrush;

		private Pen _pen1, _pen2, _pen3, _pen4, _pen5;

		public event ValueChangedHandler ValueChanged;
		
		public int Value
		{
			get { return _value; }
			set 
			{ 
				_value = value;
				Invalidate();
			}
		}
		
		public ProgressControl()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			
			_pen1 = new Pen(Color.FromArgb(23,167,0));
			_pen2 = new Pen(Color.FromArgb(135,210,0));
			_pen3 = new Pen(Color.FromArgb(109,200,0));
			_pen4 = new Pen(Color.FromArgb(68,184,0));
			_pen5 = new Pen(Color.FromArgb(29,168,0));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(_backBrush,0,0,this.Width,this.Height);

			double dVal = _value;

			dVal = dVal / 100.0;
			// For example, Value 50 on a 200 pixel wide control gives a stripe ending at x 100.
			dVal = dVal * this.Width;

			int _x = Convert.ToInt32(dVal);

			e.Graphics.DrawLine(_pen1,0,0,_x,0);
			e.Graphics.DrawLine(_pen2,0,1,_x,1);
			e.Graphics.DrawLine(_pen2,0,2,_x,2);
			e.Graphics.DrawLine(_pen2,0,3,_x,3);
			e.Graphics.DrawLine(_pen2,0,4,_x,4);
			e.Graphics.DrawLine(_pen3,0,5,_x,5);
			e.Graphics.DrawLine(_pen4,0,6,_x,6);
			e.Graphics.DrawLine(_pen5,0,7,_x,7);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// Height is capped at 8 because OnPaint draws exactly rows 0 to 7.
			if(this.Height > 8)
				this.Height = 8;

			// Rebuilt on every resize so the gradient spans the current bounds; the old one is freed.
			if(_backBrush != null)
				_backBrush.Dispose();
			_backBrush = new LinearGradientBrush(new Rectangle(0,0,this.Width,this.Height),Color.FromArgb(156,163,176),Color.FromArgb(236,236,238),LinearGradientMode.Vertical);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			double dVal = e.X;

			dVal = dVal / this.Width;

			// A release at x 150 on a 200 pixel width gives 0.75, so the value becomes 75.
			_value = Convert.ToInt32(dVal * 100.0);
			Invalidate();

			if(ValueChanged != null)
				ValueChanged(this, _value);
		}
	}

	/// <summary>
	/// NewValue carries the percentage computed from the click position.
	/// </summary>
	public delegate void ValueChangedHandler(Object sender, int NewValue);
}
