/*
 * Theme names come from folder names under ThemeClass.ThemesFolder; CurrentTheme is simply the
 * list selection, read by Apply and settable from outside.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.Themer;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Lists the themes whose settings can be read. Apply saves the chosen one as the current theme
	/// and raises ApplyTheme with its name.
	/// </summary>
	public class ChangeThemeForm : Form
	{
		public delegate void ApplyThemeHandler(string strTheme);
		public event ApplyThemeHandler ApplyTheme;

		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public ChangeThemeForm()
		{
			InitializeComponent();
			string[] strarrThemes = Directory.GetDirectories(ThemeClass.ThemesFolder);
			// Sorting full paths that share one parent gives the folders in name order.
			Array.Sort(strarrThemes);
			foreach (string strFolder in strarrThemes)
			{
				try
				{
					// Built only as a check: a folder whose theme throws DashboardThemeException
					// is left out, while other exceptions propagate.
					new ThemeClass(Path.GetFileName(strFolder), true);
					this.listBox1.Items.Add(Path.GetFileName(strFolder));
				}
				catch (DashboardThemeException)
				{
				}
			}
		}

		public string CurrentTheme
		{
			get { return (string)listBox1.SelectedItem; }
			set { listBox1.SelectedItem = value; }
		}

		private void InitializeComponent()
		{
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.Bounds = new System.Drawing.Rectangle(16, 16, 224, 134);
			// 
			// button1
			// 
			this.button1.Bounds = new System.Drawing.Rectangle(88, 160, 72, 23);
			this.button1.Text = "Apply";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Bounds = new System.Drawing.Rectangle(168, 160, 72, 23);
			this.button2.Text = "Close";
			// 
			// ChangeThemeForm
			// 
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(256, 196);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Change Theme";
			this.ResumeLayout(false);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string strTheme = CurrentTheme;
			// Nothing selected: the preferences stay unchanged and no event is raised.
			if (strTheme == null)
				return;
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			pc.pnPrefs.strCurrentTheme = strTheme;
			PrefsSerializer.Serialize(ref pc);
			// Raised after the save, so the stored preference already names this theme when
			// listeners run.
			if (ApplyTheme != null)
				ApplyTheme(strTheme);
		}
	}
}
