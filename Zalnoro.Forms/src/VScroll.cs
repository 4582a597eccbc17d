/*
 * Draws and drives a themed vertical scrollbar on top of a Label: a 20-pixel arrow button at each
 * end, a track between them, and a thumb whose position and length come from Value, Maximum and
 * LargeChange. A left press is sorted into one of the State regions and applied once by
 * MoveScroll. A 75 ms timer then repeats it, after one skipped tick, until the button is released.
 * MouseMove keeps mouseY in value units, and MoveScroll reads it for track paging and thumb
 * dragging. Value changes made by MoveScroll raise both ValueChanged and Scroll, and each step
 * ends with a repaint.
 */
namespace Zalnoro.Forms {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Arrow direction passed to ThemeGraphics.DirectionArrow; this control uses only Up and Down.
    /// </summary>
    public enum Direction {
        Up,
        Down,
        Left,
        Right
    }

    public class VScroll : Label {
        /// <summary>
        /// Region that took the current left press; None means no button is held, and the next
        /// timer tick then stops the timer.
        /// </summary>
        private enum State {
            None,
            UpButton,
            UpSpace,
            MiddleButton,
            DownSpace,
            DownButton
        }

        private System.ComponentModel.Container components = null;
        private Color primaryColour = Color.DodgerBlue;
        private Color secondaryColour = Color.LightBlue;
        private bool mouseOver = false;
        private State mouseDown = State.None;
        /// <summary>
        /// mouseY is the pointer's track position in value units, set by MouseMove, not a pixel
        /// coordinate.
        /// </summary>
        private int mouseY = 0,
                    firstMouseY = 0;
        /// <summary>
        /// False right after a press so the first timer tick is skipped, giving a pause before
        /// auto-repeat starts.
        /// </summary>
        private bool firstTick = false;
        private int curValue = 0,
                    maxValue = 100,
                    smallChange = 1,
                    largeChange = 10;
        private Timer timer = new Timer();

        public VScroll() {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            InitializeComponent();

            MouseEnter += new EventHandler(VScroll_MouseEnter);
            MouseLeave += new EventHandler(VScroll_MouseLeave);
            MouseDown += new MouseEventHandler(VScroll_MouseDown);
            MouseUp += new MouseEventHandler(VScroll_MouseUp);
            MouseMove += new MouseEventHandler(VScroll_MouseMove);

            this.Text = "";
            this.Font = new Font("Tahoma", 10, FontStyle.Bold);
            this.BackColor = Color.Transparent;

            timer.Enabled = false;
            timer.Interval = 75;
            timer.Tick += new EventHandler(timer_Tick);
        }

        public VScroll(Color primary, Color secondary)
            : this() {
            primaryColour = primary;
            secondaryColour = secondary;
        }

        /// <summary>
        /// Stores the position without clamping, repainting or raising events; it shows on the next
        /// repaint.
        /// </summary>
        public int Value {
            get { return curValue; }
            set { curValue = value; }
        }

        /// <summary>
        /// Repaints because Maximum is the divisor for thumb length and step size in GetBarHeight
        /// and GetSingleSpace.
        /// </summary>
        public int Maximum {
            get { return maxValue; }
            set {
                maxValue = value;
                this.Refresh();
            }
        }

        public int SmallChange {
            get { return smallChange; }
            set { smallChange = value; }
        }

        /// <summary>
        /// Repaints because LargeChange sets the thumb length and the upper limit of Value.
        /// </summary>
        public int LargeChange {
            get { return largeChange; }
            set {
                largeChange = value;
                this.Refresh();
            }
        }

        public Color PrimaryColour {
            get { return primaryColour; }
            set { primaryColour = value; }
        }

        public Color SecondaryColour {
            get { return secondaryColour; }
            set { secondaryColour = value; }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            Color forecolour;
            // Hovering switches the outline and arrow colour to the secondary colour.
            if (mouseOver) {
                forecolour = secondaryColour;
            }
            else {
                forecolour = primaryColour;
            }
            ThemeGraphics.RoundedButton(e.Graphics, primaryColour, forecolour, new Rectangle(0, 18, Width, Height - 37));
            // ScaleTransform multiplies into the current transform, so it is reset after each
            // pressed button and narrows only that button.
            if (mouseDown == State.UpButton) e.Graphics.ScaleTransform(0.9f, 1.0f);
            ThemeGraphics.CircleButton(e.Graphics, primaryColour, secondaryColour, new Rectangle(0, 0, Width, 20));
            ThemeGraphics.DirectionArrow(e.Graphics, forecolour, new Rectangle(0, 0, Width, 20), Direction.Up);
            e.Graphics.ResetTransform();
            if (mouseDown == State.DownButton) e.Graphics.ScaleTransform(0.9f, 1.0f);
            ThemeGraphics.CircleButton(e.Graphics, primaryColour, secondaryColour, new Rectangle(0, Height - 21, Width, 20));
            ThemeGraphics.DirectionArrow(e.Graphics, forecolour, new Rectangle(0, Height - 21, Width, 20), Direction.Down);
            e.Graphics.ResetTransform();
            if (mouseDown != State.None) e.Graphics.ScaleTransform(0.9f, 1.0f);
            // The thumb is drawn only above 60 pixels of height; the same limit gates thumb
            // dragging in VScroll_MouseDown.
            if (Height > 60)
                ThemeGraphics.RoundedButton(e.Graphics, secondaryColour, secondaryColour, new Rectangle(2, (int)GetBarTop(), Width - 4, (int)GetBarHeight()));
            e.Graphics.ResetTransform();

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            SolidBrush brush = new SolidBrush(ForeColor);
            e.Graphics.DrawString(Text, Font, brush, new Rectangle(3, 3, Width - 7, Height - 7), sf);
            brush.Dispose();
            sf.Dispose();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Pixels per value unit: Height 240, Maximum 100 and LargeChange 10 give 200 / 100 = 2.0.
        /// Once the thumb is held at its 15-pixel minimum, the spare length is used instead: Height
        /// 140 gives (100 - 15 + 10) / 100 = 0.95.
        /// </summary>
        private double GetSingleSpace() {
            const int space = 20;
            double totalSpace = (Height - space * 2);
            if (GetBarHeight() <= 15) {
                return (Height - space * 2 - 15 + largeChange) / (double)maxValue;
            }
            else {
                return totalSpace / maxValue;
            }
        }

        /// <summary>
        /// Thumb length is LargeChange - 1 value units of track, floored at 15 pixels: Height 240
        /// gives 2 * 9 = 18, and Height 140 gives 9, raised to 15.
        /// </summary>
        private double GetBarHeight() {
            int space = 20;
            double totalSpace = (Height - space * 2),
                   height = totalSpace / maxValue * (largeChange - 1);
            if (height >= 15)
                return totalSpace / maxValue * (largeChange - 1);
            else
                return 15;
        }

        /// <summary>
        /// Thumb top sits below the 20-pixel up button: Height 240 at Value 91 gives 20 + 91 * 2 =
        /// 202, so the 18-pixel thumb ends at 220, where the down button begins.
        /// </summary>
        private double GetBarTop() {
            return 20 + curValue * GetSingleSpace();
        }

        private void InitializeComponent() {
            Name = "DirectionButton";
            Size = new Size(20, 20);
        }

        private void VScroll_MouseEnter(object sender, EventArgs e) {
            mouseOver = true;
            this.Refresh();
        }

        private void VScroll_MouseLeave(object sender, EventArgs e) {
            mouseOver = false;
            this.Refresh();
        }

        private void VScroll_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                // The checks run from top to bottom, so the thumb test only sees points below its
                // top edge.
                if (e.Y <= 20)
                    mouseDown = State.UpButton;
                else if (e.Y < GetBarTop())
                    mouseDown = State.UpSpace;
                else if (e.Y < GetBarTop() + GetBarHeight() && Height > 60) {
                    firstMouseY = (int)((e.Y - GetBarTop()) / (GetBarHeight() / largeChange));
                    mouseDown = State.MiddleButton;
                }
                else if (e.Y < Height - 21)
                    mouseDown = State.DownSpace;
                else
                    mouseDown = State.DownButton;
                // Applies the press immediately; the timer then repeats it while the button is
                // held.
                MoveScroll();
                firstMouseY = e.Y;
                firstTick = false;
                timer.Enabled = true;
            }
        }

        private void MoveScroll() {
            int oldValue = Value;
            // raw converts mouseY back to pixels so track paging stops once the thumb has reached
            // the pointer.
            int raw = (int)(20 + mouseY * GetSingleSpace());
            switch (mouseDown) {
                case State.UpButton: Value -= smallChange; if (Value < 0) Value = 0; break;
                case State.UpSpace: if (raw < GetBarTop()) { Value -= largeChange; if (Value < 0) Value = 0; } break;
                // The upper limit maxValue - largeChange + 1 keeps the thumb's far end at Maximum;
                // for 100 and 10 it is 91.
                case State.DownButton: Value += smallChange; if (Value > maxValue - largeChange + 1) Value = maxValue - largeChange + 1; break;
                case State.DownSpace: if (raw > GetBarTop() + GetBarHeight() - GetSingleSpace()) { Value += largeChange; if (Value > maxValue - largeChange + 1) Value = maxValue - largeChange + 1; } break;
                // Centres the thumb on the pointer: with LargeChange 10 and mouseY 50, Value
                // becomes 45, then it is clamped to 0 through the upper limit.
                case State.MiddleButton: Value = mouseY - largeChange / 2; if (Value < 0) Value = 0; else if (Value > maxValue - largeChange + 1) Value = maxValue - largeChange + 1; break;
                // Reached on the first tick after release, and this is the only place the timer is
                // switched off.
                case State.None: timer.Enabled = false; break;
            }
            // Events fire only on a real change, so clamped presses at either end stay silent.
            if (Value != oldValue)
                ScrollOrValueChanged(new EventArgs());
            this.Refresh();
        }


        /// <summary>
        /// The timer is not stopped here; the next tick sees None and stops it.
        /// </summary>
        private void VScroll_MouseUp(object sender, MouseEventArgs e) {
            mouseDown = State.None;
            this.Refresh();
        }

        private void timer_Tick(object sender, EventArgs e) {
            // Skips the first tick after a press, then repeats the press on every later tick.
            if (firstTick)
                MoveScroll();
            firstTick = true;
        }

        private void VScroll_MouseMove(object sender, MouseEventArgs e) {
            // Moves over the arrow buttons are ignored, so mouseY keeps its last track value; at
            // Height 240 a pointer at y 120 gives 100 / 2 = 50.
            if (e.Y > 20 && e.Y < Height - 21)
                mouseY = (int)Math.Round((e.Y - 20) / GetSingleSpace());
        }

        public event EventHandler ValueChanged;
        public event EventHandler Scroll;
        /// <summary>
        /// Raises ValueChanged and then Scroll with the same arguments, each only if it has
        /// handlers.
        /// </summary>
        protected virtual void ScrollOrValueChanged(EventArgs e) {
            if (ValueChanged != null) ValueChanged(this, e);
            if (Scroll != null) Scroll(this, e);
        }
    }
}
