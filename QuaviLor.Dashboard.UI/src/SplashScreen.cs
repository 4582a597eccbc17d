/*
 * A borderless, topmost window centred on screen; ShowStatus replaces its second line of text, and
 * BeginClose closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Shown while the components load; the containers name each one on it.
	/// </summary>
	public class SplashScreen : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

		public SplashScreen()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Size = new System.Drawing.Size(288, 28);
			this.label1.Text = "Codename: Dashboard";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 56);
			this.label2.Size = new System.Drawing.Size(288, 16);
			this.label2.Text = "Starting...";
			// 
			// SplashScreen
			// 
			this.BackColor = System.Drawing.Color.FromArgb(168, 192, 216);
			this.ClientSize = new System.Drawing.Size(320, 88);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}

		public void ShowStatus(string strStatus)
		{
			label2.Text = strStatus;
			// Under Mono the labels paint only once the window's events have been handled.
			Application.DoEvents();
			// Refresh repaints at once instead of waiting for a later paint message.
			Refresh();
		}

		public void BeginClose()
		{
			Close();
		}
	}
}
