/*
 * A dialog that reads one IP address, which the caller takes from the public ip field after OK.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace SyvaTo.Manager.User.FormProgress
{
    /// <summary>
    /// Asks for the address of a device to search directly; OK stays disabled while the text is
    /// no IP address.
    /// </summary>
    public class FormIP : Form
    {
        public IPAddress ip;
        private TextBox textBoxIP;
        private Button buttonOK;
        private Button buttonCancel;

        public FormIP()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.textBoxIP = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            this.textBoxIP.Location = new Point(12, 12);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new Size(200, 20);
            this.textBoxIP.TabIndex = 0;
            this.textBoxIP.TextChanged += new EventHandler(this.textBoxIP_TextChanged);
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new Point(56, 42);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(137, 42);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(224, 77);
            this.Controls.Add(this.textBoxIP);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormIP";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "IP";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void textBoxIP_TextChanged(object sender, EventArgs e)
        {
            // TryParse rewrites ip on every keystroke and leaves null for text that fails, so
            // after OK the field holds the parsed address.
            this.buttonOK.Enabled = IPAddress.TryParse(this.textBoxIP.Text, out ip);
        }
    }
}
