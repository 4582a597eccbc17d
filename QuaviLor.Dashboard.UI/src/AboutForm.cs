/*
 * Shows a fixed About dialog with the executing assembly's version; OK or Enter closes it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	public class AboutForm : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;

		public AboutForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent, which creates label2.
			this.label2.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Size = new System.Drawing.Size(240, 24);
			this.label1.Text = "Codename: Dashboard";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 44);
			this.label2.Size = new System.Drawing.Size(240, 16);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(184, 72);
			this.button1.Size = new System.Drawing.Size(72, 23);
			this.button1.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new System.Drawing.Size(272, 108);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Dashboard";
			this.ResumeLayout(false);
		}
	}
}
