/*
 * A progress form that runs one device exchange over the LAN. When shown, it picks the LanHandler
 * matching the requested function, gives it the device and starts it. The handler reports results
 * through a callback on its own thread, and each result is posted to the form's thread. There,
 * password and firmware requests are answered and the waiting handler is released, firmware ticks
 * move the progress bar, and final results set DialogResult. The handler is disposed when the form
 * closes.
 */
using System;
using System.Windows.Forms;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using SyvaTo.Manager.User.FormProgress;
using SyvaTo.Manager.firmware;

namespace SyvaTo.Manager.User.Lan
{
    /// <summary>
    /// Runs the LanHandler of its exchange once shown and answers its callbacks on the form's
    /// thread. Closes with OK (m_device holds the device read), Abort on an error, Cancel on a
    /// time-out.
    /// </summary>
    public class lan : FormProgress.FormProgress
    {
        /// <summary>
        /// Chosen at construction; lan_Shown maps each value to its handler class and window title.
        /// </summary>
        public enum EExchangeFunction
        {
            read,
            write,
            nrf_read,
            nrf_write,
            fwwrite,
            nrf_fwwrite
        }

        /// <summary>
        /// Handed to the handler when it reports NeedPass.
        /// </summary>
        public string strPassWord;
        /// <summary>
        /// Input to the exchange, set before showing; it is replaced by the handler's device only
        /// on Success.
        /// </summary>
        public BaseDevice m_device;
        /// <summary>
        /// The image for a firmware write; if it is null when NeedFw arrives, one is chosen by the
        /// model that was read.
        /// </summary>
        public byte[] m_fwBuf;

        private string strIP;
        private EExchangeFunction function;
        private LanHandler handler;

        public lan(string strIP, EExchangeFunction function)
        {
            this.strIP = strIP;
            this.function = function;
            this.Shown += new EventHandler(this.lan_Shown);
            this.FormClosed += new FormClosedEventHandler(this.lan_FormClosed);
        }

        /// <summary>
        /// The handler is created only once the form is shown, so its callbacks arrive after the
        /// form has a window to post to.
        /// </summary>
        private void lan_Shown(object sender, EventArgs e)
        {
            LanEventHandler callBack = new LanEventHandler(this.OnLanEventReceived);
            this.label1.Text = strIP;
            switch (function)
            {
                case EExchangeFunction.read:
                    this.Text = Resource1.strRead;
                    handler = new LanReadHandler(strIP, callBack);
                    break;
                case EExchangeFunction.nrf_read:
                    this.Text = Resource1.strRead;
                    handler = new LanNrfReadHandler(strIP, callBack);
                    break;
                case EExchangeFunction.write:
                    this.Text = Resource1.strWrite;
                    handler = new LanWriteHandler(strIP, callBack);
                    break;
                case EExchangeFunction.nrf_write:
                    this.Text = Resource1.strWrite;
                    handler = new LanNrfWriteHandler(strIP, callBack);
                    break;
                case EExchangeFunction.fwwrite:
                    this.Text = Resource1.strUpdate;
                    // Only fwwrite receives the image up front; nrf_fwwrite gets one when it
                    // reports NeedFw.
                    handler = new LanFwWriteHandler(strIP, callBack);
                    ((LanFwWriteHandler)handler).pUpgradeBuf = m_fwBuf;
                    break;
                case EExchangeFunction.nrf_fwwrite:
                    this.Text = Resource1.strUpdate;
                    handler = new LanNrfFwWriteHandler(strIP, callBack);
                    break;
            }
            // The write handlers merge this device into the one they read.
            handler.theDevice = m_device;
            handler.Start();
        }

        private void lan_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The handler is null when the form closes before it was ever shown.
            if (handler != null)
            {
                handler.Dispose();
            }
        }

        private void OnLanEventReceived(LanHandler.enmLanResult result, object param)
        {
            // Called on the handler's thread; BeginInvoke posts the result to the form's thread
            // without blocking the handler.
            this.BeginInvoke(new LanEventHandler(this.OnLanEvent), new object[] { result, param });
        }

        /// <summary>
        /// The handler's thread waits on m_autoEvent after NeedPass and NeedFw until they are
        /// answered here.
        /// </summary>
        private void OnLanEvent(LanHandler.enmLanResult result, object param)
        {
            switch (result)
            {
                case LanHandler.enmLanResult.NeedPass:
                    handler.Password = strPassWord;
                    // The password is set before the event is raised, so the released handler
                    // reads it.
                    handler.m_autoEvent.Set();
                    break;
                case LanHandler.enmLanResult.NeedFw:
                    // The preset image takes priority; otherwise the image for the model in the
                    // device the handler read is used.
                    byte[] fwBuf = m_fwBuf != null ? m_fwBuf : GetFirmware(handler.theDevice);
                    if (fwBuf == null)
                    {
                        MessageBox.Show(Resource1.strUpdateFileNotFound);
                        // The handler's event is left unset, and closing with Cancel disposes the
                        // handler through lan_FormClosed.
                        this.DialogResult = DialogResult.Cancel;
                        break;
                    }
                    ((LanFwWriteHandler)handler).pUpgradeBuf = fwBuf;
                    this.progressBar1.Style = ProgressBarStyle.Continuous;
                    // The bar counts bytes: with a 65536-byte image, a tick of 32768 shows it half
                    // full.
                    this.progressBar1.Maximum = fwBuf.Length;
                    handler.m_autoEvent.Set();
                    break;
                case LanHandler.enmLanResult.WriteFwTick:
                    this.progressBar1.Value = (int)param;
                    break;
                case LanHandler.enmLanResult.Success:
                    m_device = handler.theDevice;
                    this.DialogResult = DialogResult.OK;
                    break;
                case LanHandler.enmLanResult.TimedOut:
                    MessageBox.Show(Resource1.strTimeOut);
                    this.DialogResult = DialogResult.Cancel;
                    break;
                default:
                    this.DialogResult = DialogResult.Abort;
                    break;
            }
        }

        /// <summary>
        /// The image for the model read; null for a model that has none.
        /// </summary>
        private static byte[] GetFirmware(BaseDevice device)
        {
            // Several models share an image; for example, SwiftAgent and SwiftAgentWNrfPrg both
            // get Agent. The null returned for any unlisted model becomes the missing-update-file
            // message at NeedFw.
            switch (device.ModelInfo.Model)
            {
                case EModels.SwiftAgent:
                case EModels.SwiftAgentWNrfPrg:
                    return UpgradeRes.Agent;
                case EModels.SwiftAnalogAgent:
                    return UpgradeRes.AAgent;
                case EModels.SwiftOB:
                case EModels.AgentTransfer:
                    return UpgradeRes.swiftOB;
                case EModels.UsbAgentTransfer:
                    return UpgradeRes.swiftUsbOB;
                case EModels.TrackerTransfer:
                    return UpgradeRes.swiftTrrOB;
                case EModels.SwiftRetranslator:
                    return UpgradeRes.SwiftRetr;
                case EModels.Swift6:
                    return UpgradeRes.SWIFT6;
                case EModels.SwiftOBtest:
                    return UpgradeRes.swiftTest;
            }
            return null;
        }
    }
}
