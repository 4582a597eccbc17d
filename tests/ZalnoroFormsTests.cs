/*
 * Tests the Zalnoro.Forms drawing helpers and controls without a message loop. Controls are
 * rendered with Ui.Paint and their pixels are checked, while protected handlers and private
 * members are reached through Ui.Call and Ui.Get. Only the popup test shows a real Form, so that
 * the popup appears in Application.OpenForms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Zalnoro.Forms;

namespace Dashboard.Tests
{
	public class ZalnoroFormsTests
	{
		[Theory]
		[InlineData(Direction.Up)]
		[InlineData(Direction.Down)]
		[InlineData(Direction.Left)]
		[InlineData(Direction.Right)]
		public void DirectionArrowFillsOnlyItsRectangleAndPointsItsWay(Direction dir)
		{
			// A new 60×60 bitmap starts fully transparent, so any pixel with nonzero alpha must
			// come from the 21×21 rectangle at (20,20), which spans 20 to 40 on both axes.
			Bitmap bmp = new Bitmap(60, 60);
			using (Graphics g = Graphics.FromImage(bmp))
				ThemeGraphics.DirectionArrow(g, Color.Red, new Rectangle(20, 20, 21, 21), dir);
			int nTip = 0, nBase = 0;
			for (int x = 0; x < 60; x++)
				for (int y = 0; y < 60; y++)
				{
					if (bmp.GetPixel(x, y).A == 0)
						continue;
					Assert.InRange(x, 20, 40);
					Assert.InRange(y, 20, 40);
					int nAlong = dir == Direction.Up ? 30 - y : dir == Direction.Down ? y - 30 : dir == Direction.Left ? 30 - x : x - 30;
					if (nAlong > 0) nTip++;
					if (nAlong < 0) nBase++;
				}
			Assert.True(nTip > 0 && nBase > nTip, nTip + " " + nBase);
		}

		[Fact]
		public void DirectionButtonDrawsItsArrowOnTheCircle()
		{
			DirectionButton b = new DirectionButton(Color.Red, Color.Lime, Direction.Left);
			// Only the top-left 20×20 area is compared, so the painted button must be at least
			// that large.
			Bitmap expected = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(expected))
			{
				ThemeGraphics.CircleButton(g, Color.Red, Color.Lime, b.ClientRectangle);
				ThemeGraphics.DirectionArrow(g, Color.Red, b.ClientRectangle, Direction.Left);
			}
			Bitmap actual = Ui.Paint(b);
			for (int x = 0; x < 20; x++)
				for (int y = 0; y < 20; y++)
					Assert.Equal(expected.GetPixel(x, y), actual.GetPixel(x, y));
		}

		[Fact]
		public void ButtonsShowTheirBodyOnHover()
		{
			Zalnoro.Forms.Button button = new Zalnoro.Forms.Button(Color.Red, Color.Lime);
			OnlyHoverButton onlyHover = new OnlyHoverButton(Color.Red, Color.Lime);
			button.Size = onlyHover.Size = new Size(60, 20);
			// This pixel only serves as a reference, and the test needs it to change after
			// OnMouseEnter.
			Color flat = Ui.Paint(button).GetPixel(40, 10);
			Assert.Equal(0, Ui.Paint(onlyHover).GetPixel(5, 14).A);
			Ui.Call(button, "OnMouseEnter", EventArgs.Empty);
			Ui.Call(onlyHover, "OnMouseEnter", EventArgs.Empty);
			Assert.NotEqual(flat, Ui.Paint(button).GetPixel(40, 10));
			Assert.NotEqual(0, Ui.Paint(onlyHover).GetPixel(5, 14).A);
		}

		[Fact]
		public void BubbleButtonFadesInAfterEachVisibilityChange()
		{
			BubbleButton b = new BubbleButton();
			// After a visibility change, opacity restarts at 0, and twelve direct timer_Tick calls
			// must reach exactly 1 and leave the timer stopped.
			Ui.Call(b, "OnVisibleChanged", EventArgs.Empty);
			Assert.Equal(0, b.Opacity);
			for (int i = 0; i < 12; i++)
				Ui.Call(b, "timer_Tick", null, EventArgs.Empty);
			Assert.Equal(1, b.Opacity);
			Assert.False(((Timer)Ui.Get(b, "timer")).Enabled);
		}

		[Fact]
		public void VScrollDownArrowRaisesValueChangedAndStopsAtTheLastPage()
		{
			VScroll v = new VScroll();
			v.Size = new Size(20, 200);
			int nRaised = -1;
			v.ValueChanged += delegate { nRaised = v.Value; };
			// y=195 falls in the last 5 pixels of the 200-pixel-high bar.
			Ui.Call(v, "OnMouseDown", Ui.Mouse(5, 195));
			Assert.Equal(1, nRaised);
			v.Maximum = 10;
			v.LargeChange = 5;
			for (int i = 0; i < 10; i++)
				Ui.Call(v, "MoveScroll");
			// Ten steps would overshoot, and the expected 6 is Maximum 10 − LargeChange 5 + 1.
			Assert.Equal(6, v.Value);
			Ui.Call(v, "OnMouseDown", Ui.Mouse(5, 5));
			for (int i = 0; i < 10; i++)
				Ui.Call(v, "MoveScroll");
			Assert.Equal(0, v.Value);
		}

		[Fact]
		public void VScrollBarKeepsItsMinimumHeight()
		{
			VScroll v = new VScroll();
			v.Size = new Size(20, 240);
			// At 240 high the bar must be 18 to six decimals, and at 100 high exactly 15.
			Assert.Equal(18.0, (double)Ui.Call(v, "GetBarHeight"), 6);
			v.Height = 100;
			Assert.Equal(15.0, (double)Ui.Call(v, "GetBarHeight"));
		}

		[Fact]
		public void SelectionBoxKeepsItsEntriesAsItsCommentsSay()
		{
			SelectionBox box = new SelectionBox();
			box.Add("a");
			box.Add("b");
			box.Add("a");
			Assert.Equal("a", box.Text);
			// Reads past the end give null, and Select(7) leaves the selection at 0. After
			// Remove(2) the test expects exactly "b" then "a".
			Assert.Null(box.Get(3));
			box.Select(7);
			Assert.Equal(0, box.Selected);
			box.Select("b");
			Assert.Equal(1, box.Selected);
			box.Remove(2);
			Assert.Equal("b", box.Get(0));
			Assert.Equal("a", box.Get(1));
			Assert.Null(box.Get(2));
		}

		[Fact]
		public void SelectionBoxPopupEntryChangesTheSelection()
		{
			Form f = new Form();
			SelectionBox box = new SelectionBox();
			box.Size = new Size(80, 20);
			f.Controls.Add(box);
			f.Show();
			box.Add("one");
			box.Add("two");
			box.Add("three");
			Ui.Call(box, "OnClick", EventArgs.Empty);
			// The popup is taken to be the most recently opened form, with one control per entry.
			Form popup = Application.OpenForms[Application.OpenForms.Count - 1];
			Assert.Equal(3, popup.Controls.Count);
			Ui.Call(popup.Controls[2], "OnClick", EventArgs.Empty);
			Assert.Equal("three", box.Text);
			Assert.Equal(2, box.Selected);
			f.Close();
		}
	}
}
