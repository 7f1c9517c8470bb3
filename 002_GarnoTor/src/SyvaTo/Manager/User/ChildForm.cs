/*
 * Shows one device's configuration as a form with a tree on the left and stacked pages on the
 * right, where selecting a node brings its page to the front. The constructor adds the info page
 * as the root, then adds model-specific pages as its children and registers each in
 * ViewDeviceControls. The order of that list sets the order of validation. UpdateData runs the
 * pages in that order and gates both saving on close and SetProgTime. Saving writes the device's
 * parameters to strFileName and asks for a name when none is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GarnoTor.Device;
using System.IO;
using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    public class ChildForm : Form
    {
        public BaseDevice theBaseDevice;
        
        public string strFileName;

        public string strTitle;

        public string strDeviceIP;
        
        /// <summary>
        /// Every page in the tree, in the order added; the close check and UpdateData both walk
        /// this list.
        /// </summary>
        private List<BaseViewUserControl> ViewDeviceControls;
        
        private UserControlViewInfo viewInfo;

        private System.ComponentModel.IContainer components = null;

        private SplitContainer splitContainer;

        private TreeView treeView;

        public ChildForm(BaseDevice theBaseDevice, string strFileName)
        {
            this.strFileName = strFileName;

            InitializeComponent();

            ViewDeviceControls = new List<BaseViewUserControl>();

            this.theBaseDevice = theBaseDevice;

            strTitle = theBaseDevice.ModelInfo.Model.ToString() + ": " + this.theBaseDevice.ModelInfo.SoftVerNumber;

            Text = strTitle;

            // A null file name means the configuration has no file yet, so model SwiftAgent with
            // version 12 gives just "SwiftAgent: 12".
            if (strFileName != null)
            {
                Text += " - " + strFileName;
            }

            // The info page is always the tree root and the first entry in ViewDeviceControls, so
            // it is checked and validated first.
            // Kept typed so SetProgTime can write the programmed time into its text box.
            viewInfo = new UserControlViewInfo(theBaseDevice);
            splitContainer.Panel2.Controls.Add(viewInfo);

            TreeNode nd = treeView.Nodes.Add(this.theBaseDevice.ModelInfo.Model.ToString());
            nd.Tag = viewInfo;
            
            ViewDeviceControls.Add(viewInfo); // Добавляем в список активных контроллов

            // Models not listed here get only the info page. Each case casts the device to the
            // class that exposes its settings, so the model value must match the object's actual
            // type.
            switch (this.theBaseDevice.ModelInfo.Model)
            {
                case EModels.SwiftOB:
                case EModels.AgentTransfer:
                case EModels.TrackerTransfer:
                case EModels.SwiftRetranslator:
                    AddConfigControl(new UserControlNrfSettings(((CSwiftTransfer)theBaseDevice).NrfConfig));
                    break;

                case EModels.SwiftAgent:
                case EModels.SwiftAgentWNrfPrg:
                    AddConfigControl(new UserControlNrfSettings(((CSwiftAgent)theBaseDevice).NrfConfig));
                    AddConfigControl(new UserControlNetConfig(((CSwiftAgent)theBaseDevice).NetConfig));
                    AddConfigControl(new UserControlRS232Setting(((CSwiftAgent)theBaseDevice).RS232Setting));
                    break;

                case EModels.SwiftAnalogAgent:
                    AddConfigControl(new UserControlNetConfig(((CSwiftAnalogAgent)theBaseDevice).NetConfig));
                    AddConfigControl(new UserControlChannelsConfig(((CSwiftAnalogAgent)theBaseDevice).ChannelsConfig));
                    AddConfigControl(new UserControlAudioSettings(((CSwiftAnalogAgent)theBaseDevice).AudioSetting));
                    AddConfigControl(new UserControlRS232Setting(((CSwiftAnalogAgent)theBaseDevice).RS232Setting));
                    // Exact type comparison, so only these three classes get the pins page, not
                    // classes derived from them; the cast below needs V4 and V5 to be assignable
                    // to CSwiftAnalogAgentV3.
                    if (theBaseDevice.GetType() == typeof(CSwiftAnalogAgentV3) ||
                        theBaseDevice.GetType() == typeof(CSwiftAnalogAgentV4) ||
                        theBaseDevice.GetType() == typeof(CSwiftAnalogAgentV5))
                    {
                        AddConfigControl(new UserControlPinsSettings((CSwiftAnalogAgentV3)theBaseDevice));
                    }
                    break;
            }        

            ((BaseViewUserControl)(this.treeView.Nodes[0].Tag)).BringToFront();
            treeView.ExpandAll();
        }

        /// <summary>
        /// Adds a page as a child of the root node, titled by its label1 text. Every page sits in
        /// Panel2 at once, and only z-order decides which one is visible.
        /// </summary>
        private void AddConfigControl(BaseViewUserControl e)
        {
            splitContainer.Panel2.Controls.Add(e);
            TreeNode nd = treeView.Nodes[0].Nodes.Add(e.label1.Text);
            nd.Tag = e;
            ViewDeviceControls.Add(e);
       }

        /// <summary>
        /// Вызывается при выборе из дерева элемента
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ((BaseViewUserControl)(e.Node.Tag)).BringToFront();
        }

        /// <summary>
        /// Вызывается перед закрытием формы
        /// </summary>
        private void ChildForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool bModified = false;

            // Проверяем есть ли изменения в данных
            foreach (BaseViewUserControl cnt in ViewDeviceControls)
            {
                // One modified page is enough to ask about saving, so the loop stops at the first.
                if (cnt.bModifiedFlag)
                {
                    // есть изменения
                    bModified = true;
                    break;
                }
            }

            // Answering No, or having no modified page, lets the form close without writing
            // anything.
            if (bModified && MessageBox.Show(Resource1.strConfigurationIsChanged, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (strFileName == null)
                {
                    SaveFileDialog sd = new SaveFileDialog();
                    sd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    sd.Filter = Resource1.strConfigurationFiles;
                    // Cancelling the dialog returns without setting e.Cancel, so the form still
                    // closes unsaved.
                    if (sd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        strFileName = sd.FileName;
                    }
                    else
                    {
                        return;
                    }
                }

                // Pages are validated before writing; if any fails, the close is cancelled and the
                // failing page stays in view.
                if (UpdateData())
                {
                // FileMode.Create truncates an existing file, so the file holds only what
                // RenderParameters writes.
                using (FileStream file = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                
                // Сохраняем параметры контроллеров
                theBaseDevice.RenderParameters(file);

                file.Close();
                }

                }
                else
                    e.Cancel = true;
            }                
            
        }

        /// <summary>
        /// Обмен данными с экранными контроллами. Проверяем корретность после изменения
        /// </summary>
        public bool UpdateData()
        {
            foreach (BaseViewUserControl cnt in ViewDeviceControls)
            {
                // Stops at the first page that fails, brings it forward and reports; pages earlier
                // in the list have already run their UpdateData.
                if (!cnt.UpdateData())
                {
                    cnt.BringToFront();
                    MessageBox.Show(Resource1.strErrorValue);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Запуск программируемого таймера в отложенный старт
        /// </summary>
        public bool SetProgTime(DateTime theDateTime)
        {
            // The time is stored on the device and shown on the info page only when every page
            // validates; otherwise nothing changes and false is returned.
            if (UpdateData())
            {
                theBaseDevice.ProgDateTimeInfo.ProgrDateTime = theDateTime;                        
                viewInfo.TextBoxProgrDateTime.Text = theDateTime.ToString();
               
                return true;
            }
            else return false;
        }

        // Выполняем после записи конфигурационного файла в ШК
        public void AfterSave(string strFileName)
        {
            // Taking the new name means a later close saves to this file without asking for one.
            this.strFileName = strFileName;
            this.Text = theBaseDevice.ModelInfo.Model + " : "+ theBaseDevice.ModelInfo.SoftVerNumber+ " - " + strFileName;
        }        

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the split layout: the tree fills Panel1, and the constructor adds the pages to
        /// Panel2 later.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.treeView = new TreeView();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.treeView);
            this.splitContainer.Size = new Size(698, 427);
            this.splitContainer.SplitterDistance = 232;
            this.splitContainer.TabIndex = 0;
            // 
            // treeView
            // 
            this.treeView.Dock = DockStyle.Fill;
            this.treeView.Location = new Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new Size(232, 427);
            this.treeView.TabIndex = 0;
            this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // ChildForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(698, 427);
            this.Controls.Add(this.splitContainer);
            this.Name = "ChildForm";
            this.Text = "ChildForm";
            this.FormClosing += new FormClosingEventHandler(this.ChildForm_FormClosing);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
