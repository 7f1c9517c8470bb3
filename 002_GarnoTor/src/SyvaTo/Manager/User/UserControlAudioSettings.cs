/*
 * Lets the user edit the ADC and DAC volumes of one CAudioSetting in two text boxes, and copies
 * them back only when UpdateData is called. The constructor fills the boxes only after
 * InitializeComponent has created them. It then leaves the page marked unmodified and up to date.
 * UpdateData acts only while bUpdatedFlag is false, and this class itself only ever sets that flag
 * to true.
 */
using System;
using System.Windows.Forms;

using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    /// <summary>
    /// Audio page: the ADC and DAC volumes of one CAudioSetting.
    /// </summary>
    public class UserControlAudioSettings : BaseViewUserControl
    {
        CAudioSetting settingObj;

        public UserControlAudioSettings(CAudioSetting theAudioSetting)
        {
            settingObj = theAudioSetting;
            InitializeComponent();

            textBoxADCVolume.Text = theAudioSetting.ADCVolume.ToString();
            textBoxDACVolume.Text = theAudioSetting.DACVolume.ToString();

            bModifiedFlag = false;
            bUpdatedFlag = true;
        }

        public override bool UpdateData()
        {
            // Both texts must parse as int before either volume is written. So "12" with "x"
            // leaves the setting unchanged, returns false and keeps the page marked as not
            // updated.
            if (!bUpdatedFlag)
            {
                int adc, dac;
                if (!int.TryParse(textBoxADCVolume.Text, out adc) || !int.TryParse(textBoxDACVolume.Text, out dac))
                    return false;
                settingObj.ADCVolume = adc;
                settingObj.DACVolume = dac;
                bUpdatedFlag = true;
                bModifiedFlag = false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            label1.Text = "Audio";
            textBoxADCVolume = AddTextField("textBoxADCVolume", "ADC volume", 0, ChangedHandler);
            textBoxDACVolume = AddTextField("textBoxDACVolume", "DAC volume", 1, ChangedHandler);
            Name = "UserControlAudioSettings";
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox textBoxADCVolume;
        private TextBox textBoxDACVolume;
    }
}
