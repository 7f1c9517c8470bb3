/*
 * Shows one check box and one name box for each entry of a CChannelsConfig's Channels array, and
 * copies them back in UpdateData. InitializeComponent sizes both arrays from settingObj, so
 * settingObj must be assigned before it runs. The number of rows then stays fixed for the life of
 * the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    /// <summary>
    /// Channels page: one row per channel with its enable box and name.
    /// </summary>
    public class UserControlChannelsConfig : BaseViewUserControl
    {
        CChannelsConfig settingObj;

        public UserControlChannelsConfig(CChannelsConfig theChannelsConfig)
        {
            settingObj = theChannelsConfig;
            InitializeComponent();

            for (int i = 0; i < checkBoxEnabled.Length; i++)
            {
                checkBoxEnabled[i].Checked = theChannelsConfig.Channels[i].Enabled;
                textBoxName[i].Text = theChannelsConfig.Channels[i].Name;
            }

            bModifiedFlag = false;
            bUpdatedFlag = true;
        }

        public override bool UpdateData()
        {
            if (!bUpdatedFlag)
            {
                // No value is checked here, so this page's UpdateData returns true whenever it is
                // called.
                for (int i = 0; i < checkBoxEnabled.Length; i++)
                {
                    settingObj.Channels[i].Enabled = checkBoxEnabled[i].Checked;
                    settingObj.Channels[i].Name = textBoxName[i].Text;
                }
                bUpdatedFlag = true;
                bModifiedFlag = false;
            }
            return true;
        }

        /// <summary>
        /// Rows start at y 36 and step down 24 pixels each, so channel 3 (i = 2) sits at y 84.
        /// AutoScroll lets the user reach rows that fall below the visible page.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            label1.Text = "Channels";
            AutoScroll = true;
            checkBoxEnabled = new CheckBox[settingObj.Channels.Length];
            textBoxName = new TextBox[settingObj.Channels.Length];
            for (int i = 0; i < checkBoxEnabled.Length; i++)
            {
                checkBoxEnabled[i] = new CheckBox();
                checkBoxEnabled[i].Location = new Point(12, 36 + i * 24);
                checkBoxEnabled[i].Size = new Size(100, 20);
                checkBoxEnabled[i].Text = "Channel " + (i + 1);
                checkBoxEnabled[i].CheckedChanged += new EventHandler(ChangedHandler);
                textBoxName[i] = new TextBox();
                textBoxName[i].Location = new Point(120, 36 + i * 24);
                textBoxName[i].Size = new Size(150, 20);
                // The device keeps 14 UTF-16 units and a terminator.
                textBoxName[i].MaxLength = 14;
                textBoxName[i].TextChanged += new EventHandler(ChangedHandler);
                Controls.Add(checkBoxEnabled[i]);
                Controls.Add(textBoxName[i]);
            }
            Name = "UserControlChannelsConfig";
            ResumeLayout(false);
            PerformLayout();
        }

        private CheckBox[] checkBoxEnabled;
        private TextBox[] textBoxName;
    }
}
