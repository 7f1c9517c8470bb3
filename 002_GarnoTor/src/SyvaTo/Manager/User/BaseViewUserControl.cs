/*
 * A base page with a designer-laid caption label, a pair of edit flags that ChangedHandler sets,
 * and a helper that places caption and text box rows in code.
 */
namespace SyvaTo.Manager.User
{
	public class BaseViewUserControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label label1;
		public bool bModifiedFlag;
		/// <summary>
		/// True while nothing is pending; it is set before layout and cleared by ChangedHandler.
		/// </summary>
		protected bool bUpdatedFlag;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseViewUserControl));
			this.label1 = new System.Windows.Forms.Label();
			base.SuspendLayout();
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.label1);
			this.Name = "BaseViewUserControl";
			base.ResumeLayout(false);
		}
		public BaseViewUserControl()
		{
			this.bUpdatedFlag = true;
			this.InitializeComponent();
		}
		/// <summary>
		/// A base page has nothing to save, so it reports success.
		/// </summary>
		public virtual bool UpdateData()
		{
			return true;
		}
		// Flags pending edits for UpdateData; the pages laid out in code hand it to their fields.
		protected void ChangedHandler(object sender, System.EventArgs e)
		{
			this.bModifiedFlag = true;
			this.bUpdatedFlag = false;
		}
		// One caption and text box row of the pages laid out in code.
		protected System.Windows.Forms.TextBox AddTextField(string name, string caption, int row, System.EventHandler changed)
		{
			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			label.AutoSize = true;
			// Rows step 27 pixels and each label sits 3 pixels below its box: row 0 gives label y
			// 43 and box y 40, while row 2 gives 97 and 94.
			label.Location = new System.Drawing.Point(12, 43 + row * 27);
			label.Text = caption;
			System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
			box.Name = name;
			box.Location = new System.Drawing.Point(160, 40 + row * 27);
			box.Size = new System.Drawing.Size(150, 20);
			if (changed != null)
				box.TextChanged += changed;
			this.Controls.Add(label);
			this.Controls.Add(box);
			return box;
		}
	}
}
