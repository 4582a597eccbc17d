/*
 * Places one of each Zalnoro.Forms control on a white form at fixed bounds, then logs changes from
 * the SelectionBox and the VScroll to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalnoro.Forms;

namespace Zalnoro.Forms.Example
{
	/// <summary>
	/// Shows each Zalnoro.Forms control on one form; prints the SelectionBox's choice and the
	/// VScroll's Value when they change.
	/// </summary>
	public class ExampleForm : Form
	{
		SelectionBox selectionBox = new SelectionBox();
		VScroll vScroll = new VScroll();

		public ExampleForm()
		{
			this.Text = "Zalnoro.Forms example";
			this.ClientSize = new Size(320, 200);
			this.BackColor = Color.White;

			// The name is written in full because System.Windows.Forms, also imported, has its own
			// Button.
			Zalnoro.Forms.Button button = new Zalnoro.Forms.Button();
			button.Bounds = new Rectangle(10, 10, 100, 28);
			BubbleButton bubbleButton = new BubbleButton();
			bubbleButton.Bounds = new Rectangle(10, 48, 100, 28);
			bubbleButton.Text = "Bubble";
			OnlyHoverButton onlyHoverButton = new OnlyHoverButton();
			onlyHoverButton.Bounds = new Rectangle(10, 86, 120, 28);
			onlyHoverButton.Text = "Hover";
			Controls.AddRange(new Control[] { button, bubbleButton, onlyHoverButton });

			// Four buttons, 26 pixels apart on the row at y 130, land at x 10, 36, 62 and 88.
			int nLeft = 10;
			foreach (Direction dir in new Direction[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right })
			{
				DirectionButton directionButton = new DirectionButton(Color.DodgerBlue, Color.LightBlue, dir);
				directionButton.Location = new Point(nLeft, 130);
				Controls.Add(directionButton);
				nLeft += 26;
			}

			selectionBox.Bounds = new Rectangle(150, 10, 100, 24);
			selectionBox.Add("First");
			selectionBox.Add("Second");
			selectionBox.Add("Third");
			// Each time TextChanged fires, the handler prints both the Text and the Selected
			// value.
			selectionBox.TextChanged += new EventHandler(selectionBox_TextChanged);
			// The scroll bar runs down the right edge, 180 of the form's 200 pixels tall.
			vScroll.Bounds = new Rectangle(280, 10, 20, 180);
			vScroll.ValueChanged += new EventHandler(vScroll_ValueChanged);
			Controls.Add(selectionBox);
			Controls.Add(vScroll);
		}

		private void selectionBox_TextChanged(object sender, EventArgs e)
		{
			Console.WriteLine("SelectionBox: " + selectionBox.Text + " (" + selectionBox.Selected + ")");
		}

		private void vScroll_ValueChanged(object sender, EventArgs e)
		{
			Console.WriteLine("VScroll Value: " + vScroll.Value);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
