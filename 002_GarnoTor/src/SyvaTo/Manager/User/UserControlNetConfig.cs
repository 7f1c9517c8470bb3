/*
 * Shows a CNetConfig's network name, hardware address and three IPv4 addresses for editing.
 * UpdateData writes everything except the hardware address back, and does so all or nothing. The
 * hardware address sits in a read-only box with no change handler, so it is display only. The
 * constructor fills the boxes after InitializeComponent creates them and leaves the page marked
 * unmodified and up to date.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User
{
    /// <summary>
    /// Network settings page for one CNetConfig. Edits reach it only through UpdateData.
    /// </summary>
    public class UserControlNetConfig : BaseViewUserControl
    {
        CNetConfig settingObj;

        public UserControlNetConfig(CNetConfig theNetConfig)
        {
            settingObj = theNetConfig;
            InitializeComponent();

            textBoxNetName.Text = theNetConfig.NetName;
            // X12 gives upper-case hex padded with leading zeros to 12 digits, so 0xABC shows as
            // 000000000ABC.
            textBoxHwAddress.Text = theNetConfig.HwAddress.ToString("X12");
            textBoxIpAddress.Text = theNetConfig.IpAddress.ToString();
            textBoxIpMask.Text = theNetConfig.IpMask.ToString();
            textBoxGateWay.Text = theNetConfig.GateWay.ToString();

            bModifiedFlag = false;
            bUpdatedFlag = true;
        }

        // An IPv4 address in dotted form or nothing, since the device keeps 4 octets.
        static IPAddress ParseIPv4(string text)
        {
            IPAddress address;
            // IPv6 text such as "::1" parses, but it fails the InterNetwork check and gives null,
            // so UpdateData refuses it.
            if (IPAddress.TryParse(text, out address) && address.AddressFamily == AddressFamily.InterNetwork)
                return address;
            return null;
        }

        public override bool UpdateData()
        {
            if (!bUpdatedFlag)
            {
                IPAddress ip = ParseIPv4(textBoxIpAddress.Text);
                IPAddress mask = ParseIPv4(textBoxIpMask.Text);
                IPAddress gateway = ParseIPv4(textBoxGateWay.Text);
                // Nothing is written unless all three addresses parse.
                if (ip == null || mask == null || gateway == null)
                    return false;
                settingObj.NetName = textBoxNetName.Text;
                settingObj.IpAddress = ip;
                settingObj.IpMask = mask;
                settingObj.GateWay = gateway;
                bUpdatedFlag = true;
                bModifiedFlag = false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            label1.Text = "Network";
            textBoxNetName = AddTextField("textBoxNetName", "Network name", 0, ChangedHandler);
            textBoxNetName.MaxLength = 15;
            textBoxHwAddress = AddTextField("textBoxHwAddress", "Hardware address", 1, null);
            textBoxHwAddress.ReadOnly = true;
            textBoxIpAddress = AddTextField("textBoxIpAddress", "IP address", 2, ChangedHandler);
            textBoxIpMask = AddTextField("textBoxIpMask", "Subnet mask", 3, ChangedHandler);
            textBoxGateWay = AddTextField("textBoxGateWay", "Gateway", 4, ChangedHandler);
            Name = "UserControlNetConfig";
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox textBoxNetName;
        private TextBox textBoxHwAddress;
        private TextBox textBoxIpAddress;
        private TextBox textBoxIpMask;
        private TextBox textBoxGateWay;
    }
}
