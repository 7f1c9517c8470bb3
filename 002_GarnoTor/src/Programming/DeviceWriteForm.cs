/*
 * Writes a device configuration once ConnectForm has connected. ConnectOK first requests the
 * device's current data. OnRead parses that data, calls Clone on the parsed device with the
 * supplied device, and writes the parsed object back. If parsing or Clone throws, it writes the
 * supplied device as given. The write acknowledgement closes the dialog with OK or Cancel, and
 * FormClosing detaches the handlers and ends the exchange.
 */
using System;
using System.Windows.Forms;
using SyvaTo.Manager.XNL_XCMP;
using GarnoTor.Device;

namespace Programming
{
    using Connection;

    internal class  DeviceWriteForm: ConnectForm
    {
        /// <summary>
        /// The configuration to write, and the one written unchanged when the read data cannot be
        /// used.
        /// </summary>
        private BaseDevice device;
        private XCMPDataProgrammReadEventHandler readHandler;
        private XCMPDataProgrammWriteEventHandler writeHandler;

        public DeviceWriteForm(string address, BaseDevice device)
         : base(address)
        {
            this.device = device;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceWriteForm_FormClosing);
        }

        public override void ConnectOK()
        {
            this.Text = SyvaTo.Manager.User.Resource1.strWrite;
            this.Session.DataProgramm.ReadReceived += this.readHandler = new XCMPDataProgrammReadEventHandler(this.OnReadReceived);
            this.Session.SendData(CPackets.GetReadPacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
            // Times out the read request; OnRead stops it.
            this.timer1.Start();
        }

        private void DeviceWriteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.timer1.Stop();
            // A handler is still null if the form closes before its stage starts.
            if (this.readHandler != null)
            {
                this.Session.DataProgramm.ReadReceived -= this.readHandler;
            }
            if (this.writeHandler != null)
            {
                this.Session.DataProgramm.WriteReceived -= this.writeHandler;
            }
            this.Session.EndExchange();
        }

        private void OnRead(object sender, uint source, byte[] data)
        {
            this.timer1.Stop();
            // An empty read reply cancels without writing anything.
            if (data.Length > 0)
            {
                // Subscribed before the write packet goes out, so the acknowledgement cannot be
                // missed.
                this.Session.DataProgramm.WriteReceived += this.writeHandler = new XCMPDataProgrammWriteEventHandler(this.OnWriteReceived);
                try
                {
                    BaseDevice _mDev = BaseDevice.OnReadData(data);
                    _mDev.Clone(device);
                    this.Session.SendData(CPackets.GetWritePacket(_mDev), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
                }
                catch
                {
                    this.Session.SendData(CPackets.GetWritePacket(this.device), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
                }
                return;
            }
            this.DialogResult = DialogResult.Cancel;
        }

        private void OnReadReceived(object sender, uint source, byte[] data)
        {
             // Marshalled onto the form's thread because OnRead uses the timer, Session and
             // DialogResult.
             this .BeginInvoke ( new XCMPDataProgrammReadEventHandler(this .OnRead),
                    new object[] { sender, source, data});
        }

        private void OnWriteReceived(object sender, uint source, FriendlyProgrammWriteResult result)
        {
            this.  BeginInvoke( new System.Action<FriendlyProgrammWriteResult>(this .OnWriteResult) ,
                    new object[] { result });
        }

        private void OnWriteResult(FriendlyProgrammWriteResult result)
        {
            this.timer1.Stop();
            if (result == FriendlyProgrammWriteResult.OK)
            {
                this.DialogResult = DialogResult.OK;
                return;
            }
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
