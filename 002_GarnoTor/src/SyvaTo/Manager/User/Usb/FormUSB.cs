using System;
using System.Windows.Forms;
using SyvaTo.Manager.XNL_XCMP;
using GarnoTor.Device;

namespace SyvaTo.Manager.User.Usb
{
    using Connection;

    /// <summary>
    /// After connecting, reads the board's settings over the XNL link into mUsbDevice; it stays
    /// null when the reply does not parse.
    /// </summary>
    internal class FormUSB: ConnectForm
    {
        public BaseDevice mUsbDevice;
        private XCMPDataProgrammReadEventHandler readHandler;

        public FormUSB(string address)
         : base(address)
        {
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUSB_FormClosing);
        }

        public override void ConnectOK()
        {
            this.Text = Resource1.strRead;
            this.Session.DataProgramm.ReadReceived += this.readHandler = new XCMPDataProgrammReadEventHandler(this.OnReadReceived);
            this.Session.SendData(CPackets.GetReadPacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
            this.timer1.Start();
        }

        private void FormUSB_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.timer1.Stop();
            if (this.readHandler != null)
            {
                this.Session.DataProgramm.ReadReceived -= this.readHandler;
            }
            this.Session.EndExchange();
        }

        private void OnReadReceived(object sender, uint source, byte[] data)
        {
            this.BeginInvoke(new XCMPDataProgrammReadEventHandler(this.OnRead), new object[] { sender, source, data });
        }

        private void OnRead(object sender, uint source, byte[] data)
        {
            this.timer1.Stop();
            // An empty (error) reply parses to null, which the caller reports as a failed read.
            this.mUsbDevice = BaseDevice.OnReadData(data);
            this.DialogResult = DialogResult.OK;
        }
    }
}
