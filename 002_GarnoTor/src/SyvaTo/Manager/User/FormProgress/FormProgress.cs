/*
 * Base progress dialog with a label on top and a marquee progress bar at the bottom. timer1 is a
 * 4000 ms timeout that subclasses start before each awaited reply and stop on its arrival. If it
 * ticks, the dialog shows a timeout message and cancels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SyvaTo.Manager.User.FormProgress
{
    public class FormProgress : Form
    {
        private IContainer components;
        protected ProgressBar progressBar1;
        protected Label label1;
        protected Timer timer1;

        public FormProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// components owns timer1, so disposing it also disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.progressBar1 = new ProgressBar();
            this.label1 = new Label();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = DockStyle.Bottom;
            this.progressBar1.Location = new Point(0, 21);
            this.progressBar1.Size = new Size(360, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            this.progressBar1.UseWaitCursor = true;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Top;
            this.label1.Location = new Point(0, 0);
            this.label1.Size = new Size(360, 21);
            this.label1.TabIndex = 2;
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            this.label1.UseWaitCursor = true;
            // 
            // timer1
            // 
            this.timer1.Interval = 4000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // FormProgress
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(360, 44);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.UseWaitCursor = true;
            this.FormClosed += new FormClosedEventHandler(this.FormProgress_FormClosed);
            this.ResumeLayout(false);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick fires only once while the message box is open.
            this.timer1.Stop();
            MessageBox.Show(Resource1.strTimeOut);
            this.DialogResult = DialogResult.Cancel;
        }

        private void FormProgress_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the timeout so that no tick can set DialogResult after the form has closed.
            if (this.timer1.Enabled)
            {
                this.timer1.Stop();
            }
        }
    }
}
