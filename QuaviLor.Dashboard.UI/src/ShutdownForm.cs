/*
 * Builds a confirmation dialog whose text and buttons depend on the ShutdownType. The choice comes
 * back only as the DialogResult of ShowDialog: Yes from button1, No from button2, and Cancel from
 * button3 or Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	public enum ShutdownType
	{
		Shutdown,
		Restart,
		Standby,
		Logoff
	}

	/// <summary>
	/// Asks before the system buttons act. Yes confirms; for Standby No means hibernate, and for
	/// Logoff No means lock the computer; Cancel does nothing.
	/// </summary>
	public class ShutdownForm : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;

		public ShutdownForm(ShutdownType stType)
		{
			InitializeComponent();
			switch (stType)
			{
				case ShutdownType.Shutdown:
					this.label1.Text = "Do you want to shut down the computer?";
					this.button1.Text = "Shut Down";
					// These two types have no second action, so hiding button2 leaves only Yes or
					// Cancel as possible results.
					this.button2.Visible = false;
					break;
				case ShutdownType.Restart:
					this.label1.Text = "Do you want to restart the computer?";
					this.button1.Text = "Restart";
					this.button2.Visible = false;
					break;
				case ShutdownType.Standby:
					this.label1.Text = "Stand by keeps your work in memory; hibernate saves it to disk and turns the computer off.";
					this.button1.Text = "Stand By";
					this.button2.Text = "Hibernate";
					break;
				case ShutdownType.Logoff:
					this.label1.Text = "Log off ends your session; lock keeps it open behind the log-on screen.";
					this.button1.Text = "Log Off";
					this.button2.Text = "Lock";
					break;
			}
			// The caption repeats the first button, so Standby gives a window titled "Stand By".
			this.Text = this.button1.Text;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Size = new System.Drawing.Size(272, 40);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.button1.Location = new System.Drawing.Point(48, 64);
			this.button1.Size = new System.Drawing.Size(76, 23);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.No;
			this.button2.Location = new System.Drawing.Point(130, 64);
			this.button2.Size = new System.Drawing.Size(76, 23);
			// 
			// button3
			// 
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.Location = new System.Drawing.Point(212, 64);
			this.button3.Size = new System.Drawing.Size(76, 23);
			this.button3.Text = "Cancel";
			// 
			// ShutdownForm
			// 
			this.CancelButton = this.button3;
			this.ClientSize = new System.Drawing.Size(304, 100);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button3);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
