using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Components
{
	/// <summary>
	/// Base of the components' dialogs: Title in a 32 px top band, and an OK button in a 40 px
	/// bottom band; the dialog's own controls go between, from y 40.
	/// </summary>
	public class ComponentForm : Form
	{
		string strTitle = "";
		System.Windows.Forms.Button btnOK = null;

		public ComponentForm()
		{
			// Kept at its designed size, so that the size given to CalculateFormLocation holds.
			this.AutoScale = false;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.StartPosition = FormStartPosition.Manual;
			this.ShowInTaskbar = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
		}

		public string Title
		{
			get { return strTitle; }
			set
			{
				strTitle = value;
				this.Text = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Places the OK button; called once the dialog has its size and title.
		/// </summary>
		public void InitializeForm()
		{
			if (btnOK != null)
				return;
			btnOK = new System.Windows.Forms.Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Size = new Size(72, 23);
			btnOK.Location = new Point(ClientSize.Width - 84, ClientSize.Height - 32);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.Controls.Add(btnOK);
			this.AcceptButton = btnOK;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(SystemBrushes.ControlDark, 0, 0, ClientSize.Width, 32);
			e.Graphics.FillRectangle(SystemBrushes.ControlLight, 0, ClientSize.Height - 40, ClientSize.Width, 40);
			e.Graphics.DrawString(strTitle, new Font(Font.FontFamily, 11, FontStyle.Bold), SystemBrushes.ControlLightLight, 12, 8);
			base.OnPaint(e);
		}
	}
}
