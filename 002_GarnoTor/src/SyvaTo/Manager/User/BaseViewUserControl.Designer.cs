namespace SyvaTo.Manager.User
{
	public class BaseViewUserControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label label1;
		public bool bModifiedFlag;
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
		public virtual bool UpdateData()
		{
			return true;
		}
	}
}
