/*
 * Shows a fixed-size about dialog whose text comes from the running assembly's own attributes. The
 * constructor builds the controls in InitializeComponent first, then overwrites their text with
 * the results of the Assembly* readers. Each reader looks up one attribute on the executing
 * assembly and falls back to an empty string when it is absent; the title reader falls back to the
 * file name instead.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;

namespace SyvaTo.Manager.User.FormProgress
{
    class AboutBox : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private PictureBox logoPictureBox;
        private Label labelProductName;
        private Label labelVersion;
        private Label labelCopyright;
        private Label labelCompanyName;
        private TextBox textBoxDescription;
        private Button okButton;

        public AboutBox()
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
            InitializeComponent();
            Text += AssemblyTitle();
            labelProductName.Text=AssemblyProduct();
            labelVersion.Text+="Ver. "+AssemblyVersion();
            labelCopyright.Text = AssemblyCopyright();
            labelCompanyName.Text = AssemblyCompany();
            textBoxDescription.Text = zRkc1xgKdUKfrNySQi.fRVORmwaOhhf5kQAad.LJG7EEwI44();
        }

        #region 程序集特性访问器

        #region AssemblyTitle

        /// <summary>
        /// Uses the first AssemblyTitleAttribute's title. When there is none, or it is empty, it
        /// falls back to the assembly file name without extension, so a code base ending in App.exe
        /// gives App.
        /// </summary>
        public string AssemblyTitle()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (attributes.Length > 0)
            {
                AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                if (titleAttribute.Title != "")
                {
                    return titleAttribute.Title;
                }
            }
            return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
        }
        #endregion

        #region AssemblyVersion

        public string AssemblyVersion()
        {           
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();


        }

        #endregion

        #region AssemblyDescription

        /// <summary>
        /// Like the other readers below, it uses only the first attribute of its type, and a
        /// missing attribute gives String.Empty, which leaves the target label blank.
        /// </summary>
        public string AssemblyDescription()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (attributes.Length == 0)
            {
                return String.Empty;
            }
            return ((AssemblyDescriptionAttribute)attributes[0]).Description;
        }

        #endregion

        #region AssemblyProduct

        public string AssemblyProduct()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes.Length == 0)
            {
                return String.Empty;
            }
            return ((AssemblyProductAttribute)attributes[0]).Product;
        }

        #endregion

        #region AssemblyCopyright

        public string AssemblyCopyright()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attributes.Length == 0)
            {
                return String.Empty;
            }
            return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        #endregion

        #region AssemblyCompany

        public string AssemblyCompany()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes.Length == 0)
            {
                return String.Empty;
            }
            return ((AssemblyCompanyAttribute)attributes[0]).Company;
        }
        #endregion

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region APP

        /// <summary>
        /// The logo sits in column 0 and spans all six rows, while the five text controls and the
        /// button stack in column 1. Row 4, the description, gets 50% of the height and the other
        /// five rows 10% each, which totals 100%. The button is both AcceptButton and
        /// DialogResult.Cancel, so pressing Enter or clicking it closes the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutBox));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.tableLayoutPanel, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8300));
            this.tableLayoutPanel.Controls.Add(this.logoPictureBox, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.labelProductName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.labelVersion, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.labelCopyright, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.labelCompanyName, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.textBoxDescription, 1, 4);
            this.tableLayoutPanel.Controls.Add(this.okButton, 1, 5);
            this.tableLayoutPanel.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8336);
            // 
            // logoPictureBox
            // 
            resources.ApplyResources(this.logoPictureBox, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8372));
            this.logoPictureBox.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8404);
            this.tableLayoutPanel.SetRowSpan(this.logoPictureBox, 6);
            this.logoPictureBox.TabStop = false;
            // 
            // labelProductName
            // 
            resources.ApplyResources(this.labelProductName, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8436));
            this.labelProductName.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8472);
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8508));
            this.labelVersion.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8536);
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8564));
            this.labelCopyright.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8596);
            // 
            // labelCompanyName
            // 
            resources.ApplyResources(this.labelCompanyName, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8628));
            this.labelCompanyName.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8664);
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8700));
            this.textBoxDescription.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8740);
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.TabStop = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8780));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8800);
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8820));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = iCMrZ1DD6bNqiKXWHQ.NtJC8lErba60cqXeL6.P8gATGZvrM(8834);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            // The resource names above are hidden and find nothing, so the layout is set here.
            this.ClientSize = new System.Drawing.Size(435, 283);
            this.StartPosition = FormStartPosition.CenterParent;
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 67F));
            this.tableLayoutPanel.RowCount = 6;
            for (int i = 0; i < 6; i++)
                this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, i == 4 ? 50F : 10F));
            foreach (Control c in new Control[] { this.logoPictureBox, this.labelProductName, this.labelVersion, this.labelCopyright, this.labelCompanyName, this.textBoxDescription })
                c.Dock = DockStyle.Fill;
            this.textBoxDescription.Multiline = true;
            this.okButton.Anchor = AnchorStyles.Right;
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
