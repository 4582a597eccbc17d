/*
 * Edits two iTunes controller preferences through a pair of check boxes on a dashboard component
 * form. Reading Prefs builds a new iTunesPrefs from the boxes, and writing it pushes a given
 * iTunesPrefs into the boxes.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace QuaviLor.Dashboard.iTunesController
{
	public class PrefsForm : QuaviLor.Dashboard.Components.ComponentForm
	{
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;

		/// <summary>
		/// The setter only ticks boxes; a false flag leaves that box as it already is.
		/// </summary>
		public iTunesPrefs Prefs
		{
			get
			{
				iTunesPrefs p = new iTunesPrefs();

				if(checkBox1.Checked)
					p.StartiTunesWithDashboard = true;
				if(checkBox2.Checked)
					p.AutoHideiTunes = true;

				return p;
			}
			set
			{
				if(value.StartiTunesWithDashboard)
					checkBox1.Checked = true;
				if(value.AutoHideiTunes)
					checkBox2.Checked = true;
			}
		}

		private System.ComponentModel.Container components = null;

		public PrefsForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.Location = new System.Drawing.Point(16, 48);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(256, 16);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "Start iTunes when Dashboard starts";
			// 
			// checkBox2
			// 
			this.checkBox2.Location = new System.Drawing.Point(16, 64);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(280, 16);
			this.checkBox2.TabIndex = 1;
			this.checkBox2.Text = "Autohide iTunes when iTunes Controller is running";
			// 
			// PrefsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(300, 128);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox1);
			this.Name = "PrefsForm";
			this.Text = "PrefsForm";
			this.ResumeLayout(false);

		}
	}
}
