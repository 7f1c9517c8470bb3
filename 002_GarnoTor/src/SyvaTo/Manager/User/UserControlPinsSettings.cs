/*
 * Shows an analog agent's pin settings in drop-down lists and writes the chosen values into the
 * agent's PinsSettings object only when UpdateData runs. The constructor uses the agent's exact
 * runtime type to choose which squelch-detect enum to list. It fills the pin lists, and for a
 * CSwiftAnalogAgentV5 agent it also fills the delay list and makes it and its label visible.
 * Selection changes mark the view modified and not yet written back, and UpdateData copies the
 * selections and resets the flags.
 */
using System;
using System.Windows.Forms;
using GarnoTor.Device;
using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    // = UserControlPinsSettings : OA wrapper for Pins Settings
    //
    public class UserControlPinsSettings : BaseViewUserControl
    {
        // Class private members 
        //
        private CPinsSettings m_ThePinsSettings;
        
        // Constructor function
        //
        public UserControlPinsSettings( CSwiftAnalogAgentV3 agent)
        {   InitializeComponent();
            // Keep the Pins Settings Object - this will only be updated if the user
            // calls update data.
            this.m_ThePinsSettings  =  agent.PinsSettings;
            // Populate the Data
            Type csqEnumType = typeof(CPinsSettings.ECsqDetectPin);
            // GetType tests the exact runtime type, so only an instance of CSwiftAnalogAgentV3
            // itself gets the ECsqDetectPinV1 list. A subclass keeps ECsqDetectPin.
            if (agent.GetType() == typeof(CSwiftAnalogAgentV3))
                csqEnumType = typeof(CPinsSettings.ECsqDetectPinV1);
            
            foreach (object item in Enum.GetValues(csqEnumType))
            {   this.CsqDetectPin_comboBoxInput.Items.Add( new CItem( item));
            }
            // This box is Sorted, so items appear in text order rather than enum order, and the
            // current value is still selected by matching text.
            this.CsqDetectPin_comboBoxInput.Text = CItem.ToString( this.m_ThePinsSettings.CsqDetectPin);
            
            // Populate the Data
            foreach (object item in Enum.GetValues( typeof(CPinsSettings.EPttPin)))
            {   this.PttPin_comboBoxInput.Items.Add( new CItem(item));
            }
            this.PttPin_comboBoxInput.Text = CItem.ToString( this.m_ThePinsSettings.PttPin);

            // This is again an exact type test. For any other agent the delay list stays empty and
            // hidden items are never added.
            if (agent.GetType() == typeof(CSwiftAnalogAgentV5))
            {
                // Populate the Data
                foreach (object item in Enum.GetValues( typeof(CPinsSettings.ECsqDetectDelay)))
                {   this.DvCSqDelayIntervalInput.Items.Add( new CItem(item));
                }
                this.DvCSqDelayIntervalInput.Text = CItem.ToString( this.m_ThePinsSettings.CsqDetectDelay);

                this.DvCSqDelayIntervalInput.Visible = true;
                this.dvcSqDelayIntervalLabel.Visible = true;
            }
            
            // Update UI Status & State flags
            this.bModifiedFlag = false;
            // Filling the lists fired SelectedIndexChanged, so both flags are reset here to mark
            // the new view as unchanged.
            this.bUpdatedFlag   =  true;
        }
        // onNewPinsSettings() - Event Handler for the new pins settings
        //
        private void onNewPinsSettings(object o, System.EventArgs e)
        {   this.bModifiedFlag  =  true;
            // Clearing the updated flag makes the next UpdateData copy the selections.
            this.bUpdatedFlag   = false;
        }
        // UpdateData() - Pull the data out from the UI Controls into the Pins Settings object
        //
        public override bool UpdateData()
        {
            if (!this.bUpdatedFlag)
            {
                this.m_ThePinsSettings.CsqDetectPin    = (CPinsSettings.ECsqDetectPin)(this.CsqDetectPin_comboBoxInput.SelectedItem as CItem).Value;
                this.m_ThePinsSettings.PttPin       = (CPinsSettings.EPttPin)(this.PttPin_comboBoxInput.SelectedItem as CItem).Value;
                // The delay list is empty unless the agent is a CSwiftAnalogAgentV5, so nothing is
                // selected there. In that case CsqDetectDelay keeps its value.
                if (this.DvCSqDelayIntervalInput.SelectedItem != null)
                    this.m_ThePinsSettings.CsqDetectDelay = (CPinsSettings.ECsqDetectDelay)(this.DvCSqDelayIntervalInput.SelectedItem as CItem).Value;
                
                this.bUpdatedFlag       =   true;
                this.bModifiedFlag      =  false;
            }
            // Returns true on both paths, whether or not anything was written.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlPinsSettings));
            this.CsqDetectPin_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.csqDetectPinLabel = new System.Windows.Forms.Label();
            this.PttPin_comboBoxInput = new System.Windows.Forms.ComboBox();
            this.pttPinLabel = new System.Windows.Forms.Label();
            this.dvcSqDelayIntervalLabel = new System.Windows.Forms.Label();
            this.DvCSqDelayIntervalInput = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            // 
            // CsqDetectPin_comboBoxInput
            // 
            this.CsqDetectPin_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CsqDetectPin_comboBoxInput.FormattingEnabled = true;
            resources.ApplyResources(this.CsqDetectPin_comboBoxInput, "CsqDetectPin_comboBoxInput");
            this.CsqDetectPin_comboBoxInput.Name = "CsqDetectPin_comboBoxInput";
            this.CsqDetectPin_comboBoxInput.Sorted = true;
            this.CsqDetectPin_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewPinsSettings);
            // 
            // csqDetectPinLabel
            // 
            resources.ApplyResources(this.csqDetectPinLabel, "csqDetectPinLabel");
            this.csqDetectPinLabel.Name = "csqDetectPinLabel";
            // 
            // PttPin_comboBoxInput
            // 
            this.PttPin_comboBoxInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PttPin_comboBoxInput.FormattingEnabled = true;
            resources.ApplyResources(this.PttPin_comboBoxInput, "PttPin_comboBoxInput");
            this.PttPin_comboBoxInput.Name = "PttPin_comboBoxInput";
            this.PttPin_comboBoxInput.SelectedIndexChanged += new System.EventHandler(this.onNewPinsSettings);
            // 
            // pttPinLabel
            // 
            resources.ApplyResources(this.pttPinLabel, "pttPinLabel");
            this.pttPinLabel.Name = "pttPinLabel";
            // 
            // dvcSqDelayIntervalLabel
            // 
            resources.ApplyResources(this.dvcSqDelayIntervalLabel, "dvcSqDelayIntervalLabel");
            this.dvcSqDelayIntervalLabel.Name = "dvcSqDelayIntervalLabel";
            // 
            // DvCSqDelayIntervalInput
            // 
            this.DvCSqDelayIntervalInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DvCSqDelayIntervalInput.FormattingEnabled = true;
            resources.ApplyResources(this.DvCSqDelayIntervalInput, "DvCSqDelayIntervalInput");
            this.DvCSqDelayIntervalInput.Name = "DvCSqDelayIntervalInput";
            this.DvCSqDelayIntervalInput.SelectedIndexChanged += new System.EventHandler(this.onNewPinsSettings);
            // 
            // UserControlPinsSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DvCSqDelayIntervalInput);
            this.Controls.Add(this.dvcSqDelayIntervalLabel);
            this.Controls.Add(this.PttPin_comboBoxInput);
            this.Controls.Add(this.pttPinLabel);
            this.Controls.Add(this.CsqDetectPin_comboBoxInput);
            this.Controls.Add(this.csqDetectPinLabel);
            this.Name = "UserControlPinsSettings";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.csqDetectPinLabel, 0);
            this.Controls.SetChildIndex(this.CsqDetectPin_comboBoxInput, 0);
            this.Controls.SetChildIndex(this.pttPinLabel, 0);
            this.Controls.SetChildIndex(this.PttPin_comboBoxInput, 0);
            this.Controls.SetChildIndex(this.dvcSqDelayIntervalLabel, 0);
            this.Controls.SetChildIndex(this.DvCSqDelayIntervalInput, 0);
            this.ResumeLayout(false);
        }
        #endregion

        private ComboBox            CsqDetectPin_comboBoxInput;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label csqDetectPinLabel;
        private System.Windows.Forms.ComboBox PttPin_comboBoxInput;
        private System.Windows.Forms.Label pttPinLabel;
        private System.Windows.Forms.Label dvcSqDelayIntervalLabel;
        /// <summary>
        /// Holds items only for a CSwiftAnalogAgentV5 agent; otherwise SelectedItem stays null.
        /// </summary>
        private System.Windows.Forms.ComboBox DvCSqDelayIntervalInput;
    }
}
