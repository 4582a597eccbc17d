/*
 * Shows failed component loads in a two-column list, rebuilt from IgnoredComponents each time that
 * property is set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Lists each component that failed to load: its DLL and the reason.
	/// </summary>
	public class ComponentLoadFailureForm : Form
	{
		ArrayList alIgnoredComponents = new ArrayList();
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Button button1;

		public ComponentLoadFailureForm()
		{
			InitializeComponent();
		}

		public ArrayList IgnoredComponents
		{
			get { return alIgnoredComponents; }
			set
			{
				// The getter returns the given list itself, null entries included.
				alIgnoredComponents = value;
				// Clears first, so each set replaces the rows rather than adding to them.
				listView1.Items.Clear();
				// A successful install leaves a null entry in MainForm's list.
				foreach (AssemblyIgnoreLoad ail in value)
					if (ail != null)
						listView1.Items.Add(new ListViewItem(new string[] { ail.DLLName, ail.Reason }));
			}
		}

		private void InitializeComponent()
		{
			this.listView1 = new System.Windows.Forms.ListView();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Bounds = new System.Drawing.Rectangle(16, 16, 448, 150);
			this.listView1.Columns.Add("Component", 120, System.Windows.Forms.HorizontalAlignment.Left);
			this.listView1.Columns.Add("Reason", 320, System.Windows.Forms.HorizontalAlignment.Left);
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Bounds = new System.Drawing.Rectangle(392, 176, 72, 23);
			this.button1.Text = "Close";
			// 
			// ComponentLoadFailureForm
			// 
			this.AcceptButton = this.button1;
			this.ClientSize = new System.Drawing.Size(480, 212);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.button1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Component Load Failure";
			this.ResumeLayout(false);
		}
	}
}
