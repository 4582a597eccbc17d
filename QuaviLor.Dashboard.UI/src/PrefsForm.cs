/*
 * A modal dialog that copies a PrefsNode into six check boxes and two drop-down lists when
 * Preferences is set, and copies the controls back into that same node when Preferences is read.
 * The OK and Cancel buttons only set the dialog result, so nothing changes in the node until the
 * getter runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	/// <summary>
	/// Edits every program preference but the theme, which Change Theme sets.
	/// </summary>
	public class PrefsForm : Form
	{
		PrefsNode pnPrefs = new PrefsNode();
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public PrefsForm()
		{
			InitializeComponent();
			this.comboBox1.Items.AddRange(new object[] { "Left", "Right" });
			this.comboBox2.Items.Add("Primary Screen");
			// Items follow the DockScreen format, so two monitors give "Primary Screen", "Screen
			// 0" and "Screen 1"; a saved "Screen 2" would then match no item.
			for (int i = 0; i < Screen.AllScreens.Length; i++)
				this.comboBox2.Items.Add("Screen " + i.ToString());
		}

		/// <summary>
		/// The node returned is the one given, with the fields shown here updated; the others, such
		/// as the theme, stay as they were.
		/// </summary>
		public PrefsNode Preferences
		{
			get
			{
				pnPrefs.bStartWithWindows = checkBox1.Checked;
				pnPrefs.AutoHide = checkBox2.Checked;
				pnPrefs.ShowSystemButtons = checkBox3.Checked;
				pnPrefs.AlwaysOnTop = checkBox4.Checked;
				pnPrefs.CheckForUpdates = checkBox5.Checked;
				pnPrefs.bStartSuspended = checkBox6.Checked;
				// An index of -1 means the stored value matched no item, and the old value is kept
				// rather than replaced by null.
				if (comboBox1.SelectedIndex >= 0)
					pnPrefs.strSide = (string)comboBox1.SelectedItem;
				if (comboBox2.SelectedIndex >= 0)
					pnPrefs.DockScreen = (string)comboBox2.SelectedItem;
				return pnPrefs;
			}
			set
			{
				// The given node itself is kept, so the getter later changes and returns the
				// caller's own object, theme included.
				pnPrefs = value;
				checkBox1.Checked = value.bStartWithWindows;
				checkBox2.Checked = value.AutoHide;
				checkBox3.Checked = value.ShowSystemButtons;
				checkBox4.Checked = value.AlwaysOnTop;
				checkBox5.Checked = value.CheckForUpdates;
				checkBox6.Checked = value.bStartSuspended;
				comboBox1.SelectedItem = value.strSide;
				comboBox2.SelectedItem = value.DockScreen;
			}
		}

		private void InitializeComponent()
		{
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// checkBox1 to checkBox6
			// 
			this.checkBox1.Bounds = new System.Drawing.Rectangle(16, 16, 264, 20);
			this.checkBox1.Text = "Start Dashboard with Windows";
			this.checkBox2.Bounds = new System.Drawing.Rectangle(16, 40, 264, 20);
			this.checkBox2.Text = "Hide the bar when it is not in use";
			this.checkBox3.Bounds = new System.Drawing.Rectangle(16, 64, 264, 20);
			this.checkBox3.Text = "Show the system buttons";
			this.checkBox4.Bounds = new System.Drawing.Rectangle(16, 88, 264, 20);
			this.checkBox4.Text = "Keep the bar on top of other windows";
			this.checkBox5.Bounds = new System.Drawing.Rectangle(16, 112, 264, 20);
			this.checkBox5.Text = "Check for updates when Dashboard starts";
			this.checkBox6.Bounds = new System.Drawing.Rectangle(16, 136, 264, 20);
			this.checkBox6.Text = "Start with all components suspended";
			// 
			// label1, comboBox1
			// 
			this.label1.Bounds = new System.Drawing.Rectangle(16, 168, 96, 16);
			this.label1.Text = "Side:";
			this.comboBox1.Bounds = new System.Drawing.Rectangle(120, 164, 160, 21);
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// label2, comboBox2
			// 
			this.label2.Bounds = new System.Drawing.Rectangle(16, 196, 96, 16);
			this.label2.Text = "Dock on:";
			this.comboBox2.Bounds = new System.Drawing.Rectangle(120, 192, 160, 21);
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Bounds = new System.Drawing.Rectangle(128, 228, 72, 23);
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Bounds = new System.Drawing.Rectangle(208, 228, 72, 23);
			this.button2.Text = "Cancel";
			// 
			// PrefsForm
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(296, 264);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.checkBox1, this.checkBox2, this.checkBox3, this.checkBox4, this.checkBox5, this.checkBox6,
				this.label1, this.comboBox1, this.label2, this.comboBox2, this.button1, this.button2 });
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Program Preferences";
			this.ResumeLayout(false);
		}
	}
}
