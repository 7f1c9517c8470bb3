/*
 * Flashes firmware to the device once ConnectForm has read its versions. ConnectOK picks an
 * embedded image by matching the firmware version, unless a caller has already assigned one, and
 * sends a begin-write packet. Each acknowledgement from the device then triggers OnFwWrite, which
 * sends the next chunk from the offset the device reports. It sends the end-write packet once the
 * last chunk is reached and finally sends a reset packet, closing with OK 800 ms later. timer1 is
 * restarted after every packet as a per-step timeout, and FormClosing detaches the handlers and
 * ends the exchange whatever the outcome.
 */
using System;
using System.Windows.Forms;
using SyvaTo.Manager.XNL_XCMP;
using SyvaTo.Manager.firmware;

using GarnoTor.Device;

namespace Firmware
{
    using Connection;

    internal class  FirmwareUpdateForm: ConnectForm
    {
        private XCMPDataProgrammFwWriteEventHandler fwWriteHandler;
        private XCMPDataProgrammFwEndWriteEventHandler fwEndWriteHandler;

        /// <summary>
        /// If a caller sets this before showing the form, ConnectOK uses it and skips selecting an
        /// image by version.
        /// </summary>
        public byte[] firmwareImage;

        public FirmwareUpdateForm(string address)
         : base(address)
        {
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this .FirmwareUpdateForm_FormClosing);
        }

        private void FirmwareUpdateForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs 
            e)
        {
            this.timer1.Stop();
            // Either handler is still null if the form closes before that stage is reached, for
            // example on a timeout or an unknown version.
            if (fwWriteHandler != null)
            {
                this.Session.DataProgramm.FwWriteReceived -= fwWriteHandler;
            }
            if (fwEndWriteHandler != null)
            {
                this.Session.DataProgramm.FwEndWriteReceived -= fwEndWriteHandler;
            }
            // Runs on every close path, whether the result is OK, Cancel or Abort.
            this.Session.EndExchange();
        }


        public override void ConnectOK()
        {
            if (this.firmwareImage == null)
            {
                // Matching is by exact string; a version not listed here, or a null one, leaves
                // firmwareImage null, so the update is refused below.
                switch (this.firmwareVersion)
                {
                    // Two version strings share the same image.
                    case "\x00005342":
                    case "\x00010342":
                        this.firmwareImage = UpgradeRes.swiftOB;
                        break;
                    case "\x00A0F342":
                        this.firmwareImage = UpgradeRes.swiftUsbOB;
                        break;
                    case "\x00D8E342":
                        this.firmwareImage = UpgradeRes.swiftTrrOB;
                        break;
                    case "\x003913A":
                        this.firmwareImage = UpgradeRes.SwiftRetr;
                        break;
                    case "\x008E423":
                        this.firmwareImage = UpgradeRes.SWIFT6;
                        break;
                    case "\x005C823":
                        this.firmwareImage = UpgradeRes.swiftTest;
                        break;
                }
                
            }
            if (this.firmwareImage != null)
            {
                // Switches from the marquee default so that progressBar1.Value can track the byte
                // offset against the image length.
                this.progressBar1.Style = ProgressBarStyle.Continuous;
                this.progressBar1.Maximum = firmwareImage.Length;
                this.Text = SyvaTo.Manager.User.Resource1.strUpdate;
                this.Session.DataProgramm.FwWriteReceived += this.fwWriteHandler = new XCMPDataProgrammFwWriteEventHandler(this.OnFwWriteReceived);
                this.progressBar1.Maximum = firmwareImage.Length;
                this.Session.RequestDeviceManagement(XCMP_Device_Management_Request_Function.Start);
                // The first FwWriteReceived acknowledgement of this begin-write packet starts the
                // OnFwWrite loop. Every packet here uses the same destination, a constant plus
                // optionBoardFirmware.
                this.Session.SendData(CPackets.GetFwBeginWritePacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
                this.timer1.Start();
                return;
            }
            MessageBox.Show(SyvaTo.Manager.User.Resource1.strUpdateFileNotFound);
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The device reports the offset it expects next together with a sequence byte; both are
        /// fed back into the next packet, so the device paces the transfer.
        /// </summary>
        private void OnFwWrite(object sender, uint source, int offset, FriendlyProgrammFwWriteResult result, byte sequence)
        {
            this.timer1.Stop();
            if (result == FriendlyProgrammFwWriteResult.OK)
            {
                this.UpdateProgress(offset);
                byte[] data;
                // For a 1000-byte image, offset 998 gives 1000 > 999, so another chunk is sent;
                // offset 999 gives 1000 > 1000, which is false, so the end-write packet is sent.
                if (this.firmwareImage.Length > offset + 1)
                {
                    data = CPackets.GetFwWritePacket(this.firmwareImage, offset, sequence);
                }
                else
                {
                    // Subscribed before the end-write packet is sent, so its reply cannot arrive
                    // unhandled.
                    this.Session.DataProgramm.FwEndWriteReceived += this.fwEndWriteHandler = new XCMPDataProgrammFwEndWriteEventHandler(this.OnFwEndWriteReceived);
                    data = CPackets.GetFwEndWritePacket(this.firmwareImage, offset);
                }
                this.Session.SendData(data, XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
                this.timer1.Start();
                return;
            }
            // Abort, unlike the Cancel used for other failures, marks a refused write step.
            this.DialogResult = DialogResult.Abort;
        }

        private void OnResetTimerTick(object sender, EventArgs e)
        {
            var resetTimer = sender as Timer;
            if (resetTimer != null)
            {
                // Stopping the timer makes it fire only once.
                resetTimer.Stop();
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shows the byte offset as a percentage in the title and as a byte count in the label.
        /// </summary>
        private void UpdateProgress(int offset)
        {
            // The ProgressBar throws ArgumentOutOfRangeException if offset is negative or above
            // Maximum, which is the image length.
            this.progressBar1.Value = offset;
            // Integer percentage: offset 250 of 1000 gives 250 * 100 / 1000 = 25.
            int value = this.progressBar1.Value * 100 / this.progressBar1.Maximum;
            this.Text = value.ToString() + "%" + SyvaTo.Manager.User.Resource1.strUpdate;
            this.label1.Text = SyvaTo.Manager.User.Resource1.strLoaded + offset.ToString() +SyvaTo.Manager.User.Resource1.strBytes;
        }

        private void OnFwWriteReceived(object sender, uint source, int offset, FriendlyProgrammFwWriteResult result, byte sequence)
        {
             this. BeginInvoke(new XCMPDataProgrammFwWriteEventHandler(this.OnFwWrite),
                 new object[] { sender, source, offset, result, sequence });
        }

        private void OnFwEndWriteReceived(object sender, uint source, FriendlyProgrammFwWriteResult result)
        {
            // Only the result is forwarded, because the end-write step needs neither the source
            // nor an offset.
            BeginInvoke(new Action<FriendlyProgrammFwWriteResult>(this.OnFwEndWrite), new object[] { result });
        }

        void OnFwEndWrite(FriendlyProgrammFwWriteResult result)
        {
            if (result == FriendlyProgrammFwWriteResult.OK)
            {
                this.Session.SendData(CPackets.GetResetDevicePacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, 0x0C000000u + this.optionBoardFirmware);
                // No reply is awaited for the reset, so the step timeout is stopped and a separate
                // 800 ms one-shot timer closes the dialog with OK.
                this.timer1.Stop();

                Timer resetTimer = new Timer();
                resetTimer.Tick += this.OnResetTimerTick;
                resetTimer.Interval = 800;
                resetTimer.Start();
                return;
            }
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
