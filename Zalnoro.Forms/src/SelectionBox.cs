/*
 * A button whose text is the current choice from a list of strings. Clicking it opens a
 * borderless, topmost popup with one Button per item, laid over the control so that the current
 * item sits on it. Picking an item copies its text back into the control and closes the popup, and
 * losing focus closes it too. The selection is kept only as Text, so Selected searches the list
 * for it.
 */
namespace Zalnoro.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections;

	public class SelectionBox : Zalnoro.Forms.Button
	{
		ArrayList list = new ArrayList();

		public SelectionBox() : base()
		{
			this.Text = "";
		}
		public SelectionBox(Color primaryColour, Color secondaryColour) : this()
		{
			PrimaryColour = primaryColour;
			SecondaryColour = secondaryColour;
		}
		
		public void Add(string item)
		{
			list.Add(item);
			// The first item added becomes the shown text; later items leave it alone.
			if (list.Count == 1)
				Text = item;
		}

		public string Get(int index)
		{
			if (index < list.Count)
				return (string)list[index];
			return null;
		}

		/// <summary>
		/// Removes by value, so with duplicate strings the first equal one is removed, which is not
		/// necessarily the one at index.
		/// </summary>
		public void Remove(int index)
		{
			if (list.Count > index)
				list.Remove(Get(index));
			list.TrimToSize();
		}

		/// <summary>
		/// Indexes past the end fall back to the last item, e.g. with 3 items Select(5) shows item
		/// 2.
		/// </summary>
		public void Select(int index)
		{
			if (index < list.Count-1)
				Text = (string)list[index];
			else
				Text = (string)list[list.Count-1];
		}
		/// <summary>
		/// Text changes only if the item is found in the list.
		/// </summary>
		public void Select(string item)
		{
			for (int c=0; c<list.Count; c++)
			{
				if (((string)list[c]).Equals(item))
					Text = item;
			}
		}
		
		public int Selected
		{
			get
			{
				for (int c=0; c<list.Count; c++)
				{
					if ((string)list[c] == Text)
						return c;
				}
				return -1;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			SelectionBoxWindow box = new SelectionBoxWindow(this, list);
			box.Show();
		}

		private class SelectionBoxWindow : Form
		{
			SelectionBox parent;
			System.Windows.Forms.Timer timer;

			public SelectionBoxWindow(SelectionBox parent, ArrayList list)
			{
				timer = new System.Windows.Forms.Timer();
				this.ShowInTaskbar = false;
				this.TopMost = true;
				this.FormBorderStyle = FormBorderStyle.None;
				this.StartPosition = FormStartPosition.Manual;
				// The back colour equals the transparency key, so only the painted rounded frame
				// and the buttons are visible.
				this.TransparencyKey = Color.FromArgb(0, 0, 1);
				this.BackColor = Color.FromArgb(0, 0, 1);
				this.parent = parent;
				Left = this.parent.PointToScreen(new Point(0,0)).X-2;
				Width = this.parent.Width+4;
				Height = this.parent.Height*list.Count+4;
				int selected = 0;
				// This loop keeps the last match, while Selected returns the first.
				for (int c=0; c<list.Count; c++)
				{
					if (this.parent.Text == (string)list[c])
						selected = c;
				}
				// Shifts the window up by the selected row, e.g. with height 20 and selected 2 it
				// sits 42 pixels above the control, so row 2 lies over it.
				Top = this.parent.PointToScreen(new Point(0,0)).Y-2-this.parent.Height*selected;
				this.LostFocus += new EventHandler(SelectionBoxWindow_LostFocus);

				foreach (string s in list)
				{
					Button b = new Button(this.parent.PrimaryColour, this.parent.SecondaryColour);
					b.Text = s;
					b.Left = 2;
					b.Height = this.parent.Height;
					b.Width = this.parent.Width;
					// Controls.Count is the number of buttons added so far, so the rows stack
					// downward from 2 pixels below the top.
					b.Top = 2+Controls.Count*b.Height;
					b.Click += new EventHandler(b_Click);
					Controls.Add(b);
				}

				timer.Enabled = false;
				timer.Interval = 50;
				timer.Tick += new EventHandler(timer_Tick);
			}

			private void SelectionBoxWindow_LostFocus(object sender, EventArgs e)
			{
				// Closing takes the focus again, which must not close the window a second time.
				this.LostFocus -= new EventHandler(SelectionBoxWindow_LostFocus);
				this.Close();
			}

			private void b_Click(object sender, EventArgs e)
			{
				parent.Text = ((Button)sender).Text;
				this.LostFocus -= new EventHandler(SelectionBoxWindow_LostFocus);
				this.Close();
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint (e);
				ThemeGraphics.RoundedButton(e.Graphics, parent.PrimaryColour, parent.SecondaryColour, new Rectangle(0, 0, parent.Width+4, Height));
			}

			protected override void OnVisibleChanged(EventArgs e)
			{
				base.OnVisibleChanged (e);
				// Each time the window is shown it starts invisible and the timer fades it in at
				// 0.15 per 50 ms, about 350 ms; hiding or closing it stops the timer.
				Opacity = 0;
				timer.Enabled = Visible;
			}

			private void timer_Tick(object sender, EventArgs e)
			{
				if (Opacity < 1)
				{
					Opacity += 0.15;
				}
				else
				{
					Opacity = 1;
					timer.Enabled = false;
				}
			}
		}
	}
}
