/*
 * Lets the user take a component out of the saved preferences; the list holds the DLL name of each
 * feature in the three pin groups.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.UI
{
	public delegate void RemoveButtonClickedDelegate(string DLL);

	/// <summary>
	/// Lists the components in the preferences. Remove takes the chosen one out of every group,
	/// saves, and raises RemoveButtonClicked so that the bar unloads it.
	/// </summary>
	public class AddRemoveForm : Form
	{
		public event RemoveButtonClickedDelegate RemoveButtonClicked;

		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public AddRemoveForm()
		{
			InitializeComponent();
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			// List order: top pinned, bottom pinned, then unpinned.
			foreach (ItemGroup igGroup in new ItemGroup[] { pc.igTopPin, pc.igBottomPin, pc.igNonePin })
			{
				foreach (ItemFeature ifItem in igGroup.ifFeature)
					this.listBox1.Items.Add(ifItem.DLLName);
			}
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
			this.button1.Text = "Remove";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Bounds = new System.Drawing.Rectangle(168, 160, 72, 23);
			this.button2.Text = "Close";
			// 
			// AddRemoveForm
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
			this.Text = "Add/Remove Components";
			this.ResumeLayout(false);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string strDLL = (string)listBox1.SelectedItem;
			// Nothing selected: nothing is saved and no event is raised.
			if (strDLL == null)
				return;
			// Preferences are read again here, not kept from the constructor, so the save starts
			// from the latest stored state.
			PrefsClass pc = new PrefsClass();
			PrefsSerializer.Deserialize(ref pc);
			pc.igTopPin.RemoveFeature(strDLL);
			pc.igBottomPin.RemoveFeature(strDLL);
			pc.igNonePin.RemoveFeature(strDLL);
			PrefsSerializer.Serialize(ref pc);
			listBox1.Items.Remove(strDLL);
			// Raised only after the save and the list update.
			if (RemoveButtonClicked != null)
				RemoveButtonClicked(strDLL);
		}
	}
}
