/*
 * Runs the connect sequence behind a progress dialog. Once the form is shown it opens a TCP
 * session, waits for Connected, asks for the radio ID status and then requests the firmware
 * version and the hardware version, one after the other. Each reply arrives through an event
 * handler that removes itself once it is no longer needed. When both version strings are held,
 * ConnectOK is called, and subclasses override it to start their own exchange. A refused reply or
 * a timeout from timer1 closes the dialog with Cancel.
 */
using System;
using System.Windows.Forms;
using SyvaTo.Manager.XNL_XCMP;

namespace Connection
{
using SyvaTo.Manager.User.FormProgress;
    internal class ConnectForm: FormProgress
    {
        private string address;

        /// <summary>
        /// Set in ConnectForm_Shown, so it is null until the form has been shown; subclasses send
        /// all their packets through it.
        /// </summary>
        public Radio.ConnectionBase Session;
        /// <summary>
        /// Raw value from the RadioID status reply, kept for addressing every later data packet.
        /// </summary>
        protected uint optionBoardFirmware;
        protected string hardwareVersion;
        protected string firmwareVersion;

        /// <summary>
        /// Handlers are kept in fields so the same delegate instances can be unsubscribed later.
        /// </summary>
        private MyEventHandler connectedHandler;
        private XCMPReplyEventHandler statusReplyHandler;
        private SyvaTo.Manager.XNL_XCMP.XCMPReplyEventHandler versionReplyHandler;


        public ConnectForm(string address)
        {
            this.address = address;
            this.Shown += new System.EventHandler(this.ConnectForm_Shown);
        }

        private void ConnectForm_Shown(object sender, EventArgs e)
        {
            this.Text = SyvaTo.Manager.User.Resource1.strConnect;
            this.Session =
                new Transport.TcpConnection(this.address);
            // The version handler is attached before connecting and stays attached for both
            // version replies; it is removed only after the hardware version arrives.
            this.Session.VersionReplyReceived += this.versionReplyHandler = new SyvaTo.Manager.XNL_XCMP.XCMPReplyEventHandler(this.OnVersionReplyReceived);
            this.Session.Connected += this.connectedHandler = new SyvaTo.Manager.XNL_XCMP.MyEventHandler(this.OnConnected);
            // timer1 is stopped only in OnVersionReply, so the connection, the status reply and
            // the first version reply must all arrive within one timer interval, or the timeout
            // tick cancels the dialog.
            this.timer1.Start();
        }

        /// <summary>
        /// The first OK reply, to the firmware version request, fills firmwareVersion while it is
        /// still null and sends the hardware version request. The second OK reply fills
        /// hardwareVersion. Any non-OK result cancels the dialog.
        /// </summary>
        private void OnVersionReply(object sender, XCMPReplyResult result, object value)
        {
            // Each reply stops the timeout; it is restarted only when another reply is awaited.
            this.timer1.Stop();
            if (result == XCMPReplyResult.Success)
            {
                if (this.firmwareVersion == null)
                {
                    // If value is not a string, firmwareVersion stays null, and the next OK reply
                    // is handled as the first again.
                    this.firmwareVersion =  value as string;
                    this.timer1.Start();
                    this.Session.RequestVersionInfo( XCMP_VERINFO_TYPE.OptionBoardHardwareVersion);
                }
                else
                {
                    this.hardwareVersion = value as string;
                    this.Session.VersionReplyReceived -= this.versionReplyHandler;
                    
                    ConnectOK();
                }
                return;
            }
            // Setting DialogResult closes a modally shown form.
            this.DialogResult = DialogResult.Cancel;
           
        }

        /// <summary>
        /// In the base class this just closes with OK once both versions are known.
        /// </summary>
        public virtual void ConnectOK()
        {
            this.DialogResult = DialogResult.OK;
        }

        private void OnVersionReplyReceived(object sender, XCMPReplyResult result, object value)
        {
            // BeginInvoke queues OnVersionReply onto the form's own thread without blocking the
            // caller, because it touches the timer and DialogResult.
            this.BeginInvoke(new XCMPReplyEventHandler(this.OnVersionReply), new object[] { sender, result, value });
        }

        private void OnConnected(object sender, object args)
        {
            // Handled once: a repeated Connected event does not send another status request.
            this.Session.Connected -= this.connectedHandler;
            this.Session.StatusReplyReceived += this.statusReplyHandler = new SyvaTo.Manager.XNL_XCMP.XCMPReplyEventHandler(this.OnStatusReply);
            this.Session.RequestStatus( XCMP_RSTAT_CONDITION.RadioID);
        }

        private void OnStatusReply(object sender, XCMPReplyResult result, object value)
        {
            // One-shot: the handler is removed before the result is even checked.
            this.Session.StatusReplyReceived -= this.statusReplyHandler;
            // A refused request carries no radio ID: the dialog is cancelled on its own thread, as
            // for a refused version request.
            if (result != XCMPReplyResult.Success)
            {
                this.BeginInvoke(new MethodInvoker(() => this.DialogResult = DialogResult.Cancel));
                return;
            }
            // value must be a boxed uint; any other type throws InvalidCastException at this cast.
            this.optionBoardFirmware = (uint)value;
            // The reply arrives through OnVersionReplyReceived, which was attached in
            // ConnectForm_Shown.
            this.Session.RequestVersionInfo( XCMP_VERINFO_TYPE.OptionBoardFirmwareVersion);
        }
    }
}
