/*
 * A settings panel that edits an RS-232 setting object with seven drop-down lists, one per
 * property. The constructor fills each list from the values of its enum and selects the setting's
 * current value. Any later selection change marks the panel modified and not stored. UpdateData
 * then copies all seven selections back into the object given to the constructor and clears the
 * marks again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    public class UserControlRS232Setting : BaseViewUserControl
    {
        #region - private members -
        /// <summary>
        /// The object passed to the constructor; UpdateData writes the selections straight into it.
        /// </summary>
        CRS232Setting settingObj;
        #endregion - private members -
        /// <summary>
        /// Disposes the designer container only when called with disposing true, then lets the base
        /// class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every list is DropDownList style, so only listed entries can be chosen, and all seven
        /// share one SelectedIndexChanged handler. Each SetChildIndex call to 0 brings that control
        /// to the front, so the last one moved ends up on top.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlRS232Setting));
            this.comboBoxRS232BaudRate = new System.Windows.Forms.ComboBox();
            this.labelRS232BaudRate = new System.Windows.Forms.Label();
            this.labelRS232CharacterLength = new System.Windows.Forms.Label();
            this.labelRS232ParityType = new System.Windows.Forms.Label();
            this.labelRS232NumberOfStopBits = new System.Windows.Forms.Label();
            this.comboBoxRS232CharacterLength = new System.Windows.Forms.ComboBox();
            this.comboBoxRS232ParityType = new System.Windows.Forms.ComboBox();
            this.comboBoxRS232NumberOfStopBits = new System.Windows.Forms.ComboBox();
            this.labelRS232TimeOut = new System.Windows.Forms.Label();
            this.labelRS232TimeGuard = new System.Windows.Forms.Label();
            this.labelRS232UsartMode = new System.Windows.Forms.Label();
            this.comboBoxRS232TimeOut = new System.Windows.Forms.ComboBox();
            this.comboBoxRS232TimeGuard = new System.Windows.Forms.ComboBox();
            this.comboBoxRS232UsartMode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            // 
            // comboBoxRS232BaudRate
            // 
            this.comboBoxRS232BaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232BaudRate.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232BaudRate, "comboBoxRS232BaudRate");
            this.comboBoxRS232BaudRate.Name = "comboBoxRS232BaudRate";
            this.comboBoxRS232BaudRate.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // labelRS232BaudRate
            // 
            resources.ApplyResources(this.labelRS232BaudRate, "labelRS232BaudRate");
            this.labelRS232BaudRate.Name = "labelRS232BaudRate";
            // 
            // labelRS232CharacterLength
            // 
            resources.ApplyResources(this.labelRS232CharacterLength, "labelRS232CharacterLength");
            this.labelRS232CharacterLength.Name = "labelRS232CharacterLength";
            // 
            // labelRS232ParityType
            // 
            resources.ApplyResources(this.labelRS232ParityType, "labelRS232ParityType");
            this.labelRS232ParityType.Name = "labelRS232ParityType";
            // 
            // labelRS232NumberOfStopBits
            // 
            resources.ApplyResources(this.labelRS232NumberOfStopBits, "labelRS232NumberOfStopBits");
            this.labelRS232NumberOfStopBits.Name = "labelRS232NumberOfStopBits";
            // 
            // comboBoxRS232CharacterLength
            // 
            this.comboBoxRS232CharacterLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232CharacterLength.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232CharacterLength, "comboBoxRS232CharacterLength");
            this.comboBoxRS232CharacterLength.Name = "comboBoxRS232CharacterLength";
            this.comboBoxRS232CharacterLength.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // comboBoxRS232ParityType
            // 
            this.comboBoxRS232ParityType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232ParityType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232ParityType, "comboBoxRS232ParityType");
            this.comboBoxRS232ParityType.Name = "comboBoxRS232ParityType";
            this.comboBoxRS232ParityType.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // comboBoxRS232NumberOfStopBits
            // 
            this.comboBoxRS232NumberOfStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232NumberOfStopBits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232NumberOfStopBits, "comboBoxRS232NumberOfStopBits");
            this.comboBoxRS232NumberOfStopBits.Name = "comboBoxRS232NumberOfStopBits";
            this.comboBoxRS232NumberOfStopBits.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // labelRS232TimeOut
            // 
            resources.ApplyResources(this.labelRS232TimeOut, "labelRS232TimeOut");
            this.labelRS232TimeOut.Name = "labelRS232TimeOut";
            // 
            // labelRS232TimeGuard
            // 
            resources.ApplyResources(this.labelRS232TimeGuard, "labelRS232TimeGuard");
            this.labelRS232TimeGuard.Name = "labelRS232TimeGuard";
            // 
            // labelRS232UsartMode
            // 
            resources.ApplyResources(this.labelRS232UsartMode, "labelRS232UsartMode");
            this.labelRS232UsartMode.Name = "labelRS232UsartMode";
            // 
            // comboBoxRS232TimeOut
            // 
            this.comboBoxRS232TimeOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232TimeOut.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232TimeOut, "comboBoxRS232TimeOut");
            this.comboBoxRS232TimeOut.Name = "comboBoxRS232TimeOut";
            this.comboBoxRS232TimeOut.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // comboBoxRS232TimeGuard
            // 
            this.comboBoxRS232TimeGuard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232TimeGuard.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232TimeGuard, "comboBoxRS232TimeGuard");
            this.comboBoxRS232TimeGuard.Name = "comboBoxRS232TimeGuard";
            this.comboBoxRS232TimeGuard.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // comboBoxRS232UsartMode
            // 
            this.comboBoxRS232UsartMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRS232UsartMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRS232UsartMode, "comboBoxRS232UsartMode");
            this.comboBoxRS232UsartMode.Name = "comboBoxRS232UsartMode";
            this.comboBoxRS232UsartMode.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
            // 
            // UserControlRS232Setting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxRS232UsartMode);
            this.Controls.Add(this.comboBoxRS232TimeGuard);
            this.Controls.Add(this.comboBoxRS232TimeOut);
            this.Controls.Add(this.labelRS232UsartMode);
            this.Controls.Add(this.labelRS232TimeGuard);
            this.Controls.Add(this.labelRS232TimeOut);
            this.Controls.Add(this.comboBoxRS232NumberOfStopBits);
            this.Controls.Add(this.comboBoxRS232ParityType);
            this.Controls.Add(this.comboBoxRS232CharacterLength);
            this.Controls.Add(this.labelRS232NumberOfStopBits);
            this.Controls.Add(this.labelRS232ParityType);
            this.Controls.Add(this.labelRS232CharacterLength);
            this.Controls.Add(this.comboBoxRS232BaudRate);
            this.Controls.Add(this.labelRS232BaudRate);
            this.Name = "UserControlRS232Setting";
            this.Controls.SetChildIndex(this.labelRS232BaudRate, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232BaudRate, 0);
            this.Controls.SetChildIndex(this.labelRS232CharacterLength, 0);
            this.Controls.SetChildIndex(this.labelRS232ParityType, 0);
            this.Controls.SetChildIndex(this.labelRS232NumberOfStopBits, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232CharacterLength, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232ParityType, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232NumberOfStopBits, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.labelRS232TimeOut, 0);
            this.Controls.SetChildIndex(this.labelRS232TimeGuard, 0);
            this.Controls.SetChildIndex(this.labelRS232UsartMode, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232TimeOut, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232TimeGuard, 0);
            this.Controls.SetChildIndex(this.comboBoxRS232UsartMode, 0);
            this.ResumeLayout(false);

        }
        #region - general -
        /// <summary>
        /// Setting Text on a DropDownList selects the entry with matching text, so each current
        /// value is shown only if CItem.ToString gives the same text as its list entry; otherwise
        /// that list starts with no selection.
        /// </summary>
        public UserControlRS232Setting(CRS232Setting theRS232Setting)
        {
            settingObj = theRS232Setting;
            InitializeComponent();

            foreach (CRS232Setting.ERS232BaudRate set in Enum.GetValues(typeof(CRS232Setting.ERS232BaudRate)))
            {
                comboBoxRS232BaudRate.Items.Add(new CItem(set));
            }
            comboBoxRS232BaudRate.Text = CItem.ToString(theRS232Setting.BaudRate);

            foreach (CRS232Setting.ERS232CharacterLength set in Enum.GetValues(typeof(CRS232Setting.ERS232CharacterLength)))
            {
                comboBoxRS232CharacterLength.Items.Add(new CItem(set));
            }
            comboBoxRS232CharacterLength.Text = CItem.ToString(theRS232Setting.CharacterLength);

            foreach (CRS232Setting.ERS232ParityType set in Enum.GetValues(typeof(CRS232Setting.ERS232ParityType)))
            {
                comboBoxRS232ParityType.Items.Add(new CItem(set));
            }
            comboBoxRS232ParityType.Text = CItem.ToString(theRS232Setting.ParityType);

            foreach (CRS232Setting.ERS232NumberOfStopBits set in Enum.GetValues(typeof(CRS232Setting.ERS232NumberOfStopBits)))
            {
                comboBoxRS232NumberOfStopBits.Items.Add(new CItem(set));
            }
            comboBoxRS232NumberOfStopBits.Text = CItem.ToString(theRS232Setting.NumberOfStopBits);

            // Time-out entries are raw uint numbers rather than CItem objects, so the current
            // value is matched by its decimal text: a time-out of 100 selects the entry shown as
            // "100".
            foreach (uint set in Enum.GetValues(typeof(CRS232Setting.ERS232TimeOut)))
            {
                comboBoxRS232TimeOut.Items.Add(set);
            }
            comboBoxRS232TimeOut.Text = ((uint)theRS232Setting.TimeOut).ToString();

            foreach (CRS232Setting.ERS232TimeGuard set in Enum.GetValues(typeof(CRS232Setting.ERS232TimeGuard)))
            {
                comboBoxRS232TimeGuard.Items.Add(new CItem(set));
            }
            comboBoxRS232TimeGuard.Text = CItem.ToString(theRS232Setting.TimeGuard);

            foreach (CRS232Setting.ERS232UsartMode set in Enum.GetValues(typeof(CRS232Setting.ERS232UsartMode)))
            {
                comboBoxRS232UsartMode.Items.Add(new CItem(set));
            }
            comboBoxRS232UsartMode.Text = CItem.ToString(theRS232Setting.UsartMode);

            // Selecting the initial values above raises SelectedIndexChanged, which marks the
            // panel modified. Resetting the flags here makes a freshly opened panel count as
            // unchanged and already stored.
            bModifiedFlag = false;
            bUpdatedFlag = true;
        }

        /// <summary>
        /// Any change means the lists no longer match the setting object, so the next UpdateData
        /// writes them back.
        /// </summary>
        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            bModifiedFlag = true;
            bUpdatedFlag = false;
        }
        #endregion - general -
        /// <summary>
        /// Writes only when a selection changed since the last write; otherwise it does nothing. It
        /// returns true either way.
        /// </summary>
        public override bool UpdateData()
        {
            if(!bUpdatedFlag)
            {
                settingObj.BaudRate = (CRS232Setting.ERS232BaudRate)((CItem)comboBoxRS232BaudRate.SelectedItem).Value;
                settingObj.CharacterLength = (CRS232Setting.ERS232CharacterLength)((CItem)comboBoxRS232CharacterLength.SelectedItem).Value;
                settingObj.ParityType = (CRS232Setting.ERS232ParityType)((CItem)comboBoxRS232ParityType.SelectedItem).Value;
                settingObj.NumberOfStopBits = (CRS232Setting.ERS232NumberOfStopBits)((CItem)comboBoxRS232NumberOfStopBits.SelectedItem).Value;
                // The time-out item is unboxed to uint before the enum cast, unlike the other
                // lists, whose CItem Value is cast.
                settingObj.TimeOut = (CRS232Setting.ERS232TimeOut)(uint)comboBoxRS232TimeOut.SelectedItem;
                settingObj.TimeGuard = (CRS232Setting.ERS232TimeGuard)((CItem)comboBoxRS232TimeGuard.SelectedItem).Value;
                settingObj.UsartMode = (CRS232Setting.ERS232UsartMode)((CItem)comboBoxRS232UsartMode.SelectedItem).Value;
                bUpdatedFlag = true;
                bModifiedFlag = false;
            }
            return true;
        }

        private System.ComponentModel.IContainer components;
        private ComboBox comboBoxRS232BaudRate;
        private Label labelRS232BaudRate;
        private Label labelRS232CharacterLength;
        private Label labelRS232ParityType;
        private Label labelRS232NumberOfStopBits;
        private ComboBox comboBoxRS232CharacterLength;
        private ComboBox comboBoxRS232ParityType;
        private ComboBox comboBoxRS232NumberOfStopBits;
        private Label labelRS232TimeOut;
        private Label labelRS232TimeGuard;
        private Label labelRS232UsartMode;
        private ComboBox comboBoxRS232TimeOut;
        private ComboBox comboBoxRS232TimeGuard;
        private ComboBox comboBoxRS232UsartMode;
    }
}
