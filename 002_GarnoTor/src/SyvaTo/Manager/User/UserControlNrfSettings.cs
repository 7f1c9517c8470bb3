/*
 * Shows one nRF radio configuration object in four drop-down lists and writes the chosen values
 * back into it only when UpdateData runs. The constructor fills the lists with channels 0 to 125
 * and with every member of three enums wrapped in CItem, selects the current values by their text,
 * then marks the view unchanged and in sync. Any selection change runs onNewModemSettings, which
 * marks the view modified and not yet written back. The next UpdateData then copies all four
 * selections into the config object and restores both flags.
 */
using System;
using System.Windows.Forms;

using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    //  = UserControlNrfSettings : OA wrapper for Nrf Config settings
    //
    public class UserControlNrfSettings : BaseViewUserControl
    {
        // Class private members
        //
        private CNrfConfig  m_TheNrfConfig;
        
        // Constructor function
        //
        public UserControlNrfSettings( CNrfConfig theNrfConfig)
        {   
            // The combo boxes are created here, so this call must come before the lists are
            // filled.
            InitializeComponent();
            
            // Keep the Nrf Config Object - this will only be updated if the user
            // calls update data.
            this.m_TheNrfConfig  =  theNrfConfig;
            // Populate the Data
            for(int i = 0; i <= 125; i++)
            {   this.channel_comboBoxInput.Items.Add(i);
            }
            // On a DropDownList box, setting Text selects the item whose displayed text matches,
            // so channel 5 shows as "5" and selects index 5.
            this.channel_comboBoxInput.Text             =  theNrfConfig.Channel.ToString();
            
            foreach (Object item in Enum.GetValues( typeof(ENrfTxPower)))
            {   this.txPower_comboBoxInput.Items.Add( new CItem(item));
            }
            // The selection is found by comparing this text with the displayed text of the CItem
            // entries just added.
            this.txPower_comboBoxInput.Text             =  CItem.ToString( theNrfConfig.NrfTxPower);
            
            foreach (Object item in Enum.GetValues( typeof(ENrfAirDataRate)))
            {   this.dataRate_comboBoxInput.Items.Add( new CItem(item));
            }
            this.dataRate_comboBoxInput.Text             =  CItem.ToString( theNrfConfig.NrfAirDataRate);

            foreach (Object item in Enum.GetValues( typeof(ENrfALnaGain)))
            {   this.aLnaGain_comboBoxInput.Items.Add( new CItem(item));
            }
            this.aLnaGain_comboBoxInput.Text             =  CItem.ToString( theNrfConfig.NrfALnaGain);

            
            // Update UI Status & State flags
            this.bModifiedFlag  =  false;
            // The Text assignments above fire SelectedIndexChanged, which marks the view modified.
            // These flags undo that, so a freshly built view reads as unchanged.
            this.bUpdatedFlag   =   true;
        }
        // onNewModemSettings() - Event Handler for the new modem settings
        //
        private void onNewModemSettings(object o, System.EventArgs e)
        {   this.bModifiedFlag  =  true;
            // Clearing the updated flag is what lets the next UpdateData copy the selections.
            this.bUpdatedFlag   = false;
        }
        // UpdateData() - Pull the data out from the UI Controls into the Nrf Config object
        //
        public override bool UpdateData()
        {
            // When nothing changed since construction or the last update, nothing is written and
            // true is still returned.
            if (!this.bUpdatedFlag)
            {
                // Each enum list holds CItem entries, so the selected entry's Value is the enum
                // member, cast back to its type.
                this.m_TheNrfConfig.NrfALnaGain           = (ENrfALnaGain)(this.aLnaGain_comboBoxInput.SelectedItem as CItem).Value;
                this.m_TheNrfConfig.NrfAirDataRate        = (ENrfAirDataRate)(this.dataRate_comboBoxInput.SelectedItem as CItem).Value;
                this.m_TheNrfConfig.NrfTxPower            = (ENrfTxPower)(this.txPower_comboBoxInput.SelectedItem as CItem).Value;
                // Channel items were added as boxed ints, so they are unboxed to int before
                // narrowing to byte; 125 fits in a byte.
                this.m_TheNrfConfig.Channel               = (byte)(int)this.channel_comboBoxInput.SelectedItem;
                
                this.bUpdatedFlag       =   true;
                this.bModifiedFlag      =  false;
            }
            return( true);
        }
        /// <summary> 
        /// Standard Dispose() - Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing)
        {
            if( disposing && (this.components != null))
            {   
                this.components.Dispose();
            }
            base.Dispose( disposing);
        }
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlNrfSettings));
            this.channel_label = new System.Windows.Forms.Label();
            this.dataRate_label = new System.Windows.Forms.Label();
            this.txPower_label = new System.Windows.Forms.Label();
            this.aLnaGain_label = new System.Windows.Forms.Label();
            this.aLnaGain_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.dataRate_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.txPower_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.channel_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            // 
            // channel_label
            // 
            this.channel_label.AccessibleDescription = null;
            this.channel_label.AccessibleName = null;
            resources.ApplyResources(this.channel_label, "channel_label");
            this.channel_label.Font = null;
            this.channel_label.Name = "channel_label";
            // 
            // dataRate_label
            // 
            this.dataRate_label.AccessibleDescription = null;
            this.dataRate_label.AccessibleName = null;
            resources.ApplyResources(this.dataRate_label, "dataRate_label");
            this.dataRate_label.Font = null;
            this.dataRate_label.Name = "dataRate_label";
            // 
            // txPower_label
            // 
            this.txPower_label.AccessibleDescription = null;
            this.txPower_label.AccessibleName = null;
            resources.ApplyResources(this.txPower_label, "txPower_label");
            this.txPower_label.Font = null;
            this.txPower_label.Name = "txPower_label";
            // 
            // aLnaGain_label
            // 
            this.aLnaGain_label.AccessibleDescription = null;
            this.aLnaGain_label.AccessibleName = null;
            resources.ApplyResources(this.aLnaGain_label, "aLnaGain_label");
            this.aLnaGain_label.Font = null;
            this.aLnaGain_label.Name = "aLnaGain_label";
            // 
            // aLnaGain_comboBoxInput
            // 
            this.aLnaGain_comboBoxInput.AccessibleDescription = null;
            this.aLnaGain_comboBoxInput.AccessibleName = null;
            resources.ApplyResources(this.aLnaGain_comboBoxInput, "aLnaGain_comboBoxInput");
            this.aLnaGain_comboBoxInput.BackgroundImage = null;
            this.aLnaGain_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.aLnaGain_comboBoxInput.Font = null;
            this.aLnaGain_comboBoxInput.FormattingEnabled = true;
            this.aLnaGain_comboBoxInput.Name = "aLnaGain_comboBoxInput";
            this.aLnaGain_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewModemSettings);
            // 
            // dataRate_comboBoxInput
            // 
            this.dataRate_comboBoxInput.AccessibleDescription = null;
            this.dataRate_comboBoxInput.AccessibleName = null;
            resources.ApplyResources(this.dataRate_comboBoxInput, "dataRate_comboBoxInput");
            this.dataRate_comboBoxInput.BackgroundImage = null;
            this.dataRate_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dataRate_comboBoxInput.Font = null;
            this.dataRate_comboBoxInput.FormattingEnabled = true;
            this.dataRate_comboBoxInput.Name = "dataRate_comboBoxInput";
            this.dataRate_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewModemSettings);
            // 
            // txPower_comboBoxInput
            // 
            this.txPower_comboBoxInput.AccessibleDescription = null;
            this.txPower_comboBoxInput.AccessibleName = null;
            resources.ApplyResources(this.txPower_comboBoxInput, "txPower_comboBoxInput");
            this.txPower_comboBoxInput.BackgroundImage = null;
            this.txPower_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txPower_comboBoxInput.Font = null;
            this.txPower_comboBoxInput.FormattingEnabled = true;
            this.txPower_comboBoxInput.Name = "txPower_comboBoxInput";
            this.txPower_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewModemSettings);
            // 
            // channel_comboBoxInput
            // 
            this.channel_comboBoxInput.AccessibleDescription = null;
            this.channel_comboBoxInput.AccessibleName = null;
            resources.ApplyResources(this.channel_comboBoxInput, "channel_comboBoxInput");
            this.channel_comboBoxInput.BackgroundImage = null;
            this.channel_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channel_comboBoxInput.Font = null;
            this.channel_comboBoxInput.FormattingEnabled = true;
            this.channel_comboBoxInput.Name = "channel_comboBoxInput";
            this.channel_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewModemSettings);
            // 
            // UserControlNrfSettings
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.aLnaGain_comboBoxInput);
            this.Controls.Add(this.dataRate_comboBoxInput);
            this.Controls.Add(this.txPower_comboBoxInput);
            this.Controls.Add(this.channel_comboBoxInput);
            this.Controls.Add(this.aLnaGain_label);
            this.Controls.Add(this.txPower_label);
            this.Controls.Add(this.dataRate_label);
            this.Controls.Add(this.channel_label);
            this.Font = null;
            this.Name = "UserControlNrfSettings";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.channel_label, 0);
            this.Controls.SetChildIndex(this.dataRate_label, 0);
            this.Controls.SetChildIndex(this.txPower_label, 0);
            this.Controls.SetChildIndex(this.aLnaGain_label, 0);
            this.Controls.SetChildIndex(this.channel_comboBoxInput, 0);
            this.Controls.SetChildIndex(this.txPower_comboBoxInput, 0);
            this.Controls.SetChildIndex(this.dataRate_comboBoxInput, 0);
            this.Controls.SetChildIndex(this.aLnaGain_comboBoxInput, 0);
            this.ResumeLayout(false);
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label channel_label;
        private System.Windows.Forms.Label dataRate_label;
        private System.Windows.Forms.Label txPower_label;
        private System.Windows.Forms.Label aLnaGain_label;
        private System.Windows.Forms.ComboBox aLnaGain_comboBoxInput;
        private System.Windows.Forms.ComboBox dataRate_comboBoxInput;
        private System.Windows.Forms.ComboBox txPower_comboBoxInput;
        private System.Windows.Forms.ComboBox channel_comboBoxInput;
    }
}
