/*
 * Runs one workflow at a time against a radio's GOB device over an XCMP link: flashing a hex
 * firmware file, switching the start vector address, forcing boot mode, or a chain of connection,
 * version and self tests. Each public entry method stores the radio, the status callback and the
 * first step in _nextAction, then calls Connect. After that, OnConnect and the OnMessageReceived
 * dispatcher move the workflow on by reading and rewriting _nextAction as replies and broadcasts
 * arrive, and progress reaches the caller only through the status callback. A one-shot
 * _transactionTimer watchdog is pushed back by replies and reports failure when it expires.
 * Flashing runs on its own thread and hands each chunk over through _hexChunkEvent.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Mototrbo;
using Mototrbo.Xcmp;
using Mototrbo.Xcmp.Messages;
using Mototrbo.Controller;


namespace GOBFlash.Controller
{
    /// <summary>
    /// All workflow state lives in instance fields of the single instance, so each entry call
    /// overwrites the radio, the callback and _nextAction left by any earlier call.
    /// </summary>
    public class XcmpController
    {
        private static XcmpController _instance;
        /// <summary>
        /// Created once in Connect with its handlers subscribed at that time, then reused by every
        /// later workflow.
        /// </summary>
        private IXcmp _xcmp;
        /// <summary>
        /// In Flash, paired with the AppType to decide whether the start vector must be switched
        /// before flashing. In RequestSetBeginAddress the opposite address is the one written.
        /// </summary>
        private StartVectorAddress _activeBeginAddress;
        private RadioInfo _radio;
        private AppType _appType;
        private string _fwFilePath;
        /// <summary>
        /// State machine for the running workflow. It is read by OnConnect, by every reply handler,
        /// by the session watchdog and by the flashing thread, which stops once it sees FlashFail.
        /// </summary>
        private Status _nextAction;
        private UpdateStatusDelegate _statusCallback;
        /// <summary>
        /// Function code sent with the device management request in ForceBootloader.
        /// </summary>
        private GobFunction _pin;
        /// <summary>
        /// Auto-reset event: each Set releases exactly one WaitOne in SendHexData. It is set on
        /// READY_TO_RECEIVE_HEX, on SEND_FLASH_WRITE_FAIL and when the session watchdog expires
        /// during flashing.
        /// </summary>
        private System.Threading.AutoResetEvent _hexChunkEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// One-shot watchdog. StartTimerExpirer and StartSession replace it, handlers extend it
        /// with Change(5000, Infinite) on each reply, and it is disposed when a step completes or
        /// fails.
        /// </summary>
        private System.Threading.Timer _transactionTimer;
        /// <summary>
        /// Volatile because FlashContinue sets it from another thread while Flash or
        /// ResumeDetectRadio poll it.
        /// </summary>
        private volatile bool _resumeFlash;

        private XcmpController() { }

        /// <summary>
        /// Creates the instance lazily on first access and returns the same one afterwards.
        /// </summary>
        public static XcmpController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new XcmpController();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Reads the radio list through RadioInfoController, passing false.
        /// </summary>
        public ICollection<RadioInfo> GetRadioInfo()
        {
            return RadioInfoController.Instance.GetRadioInfo(false);
        }

        /// <summary>
        /// Example: active Bootloader with ThirdPart, or BottomFW with Moto, flashes in this
        /// connection. BottomFW with ThirdPart, or Bootloader with Moto, first writes the start
        /// vector, resets the radio, and flashes after ResumeDetectRadio. Any other pairing leaves
        /// _nextAction as it was.
        /// </summary>
        public void Flash(RadioInfo radio,
            StartVectorAddress activeBeginAddress,
            string filePath,
            AppType type,
            UpdateStatusDelegate callback)
        {
            try
            {
                if (radio != null)
                {
                    _radio = radio;
                    _activeBeginAddress = activeBeginAddress;
                    _appType = type;
                    _statusCallback = callback;
                    _fwFilePath = filePath;

                    if ((_activeBeginAddress == StartVectorAddress.Bootloader && type == AppType.ThirdPart)
                        || (_activeBeginAddress == StartVectorAddress.BottomFW && type == AppType.Moto))
                    {
                        _resumeFlash = false;
                        UpdateStatus(Status.DoesNotNeedSettingBeginAddress);
                        UpdateStatus(Status.FlashingRadio);
                        // Polls every 5 ms until FlashContinue is called, so the caller's thread
                        // is held here until the user confirms.
                        while (!_resumeFlash)
                        {
                            System.Threading.Thread.Sleep(5);
                        }
                        _nextAction = Status.FlashingRadio;
                    }
                    else if ((_activeBeginAddress == StartVectorAddress.BottomFW && type == AppType.ThirdPart)
                        || (_activeBeginAddress == StartVectorAddress.Bootloader && type == AppType.Moto))
                    {
                        // After this session ends, ProcessDataSessionEndReply waits for the reset
                        // and calls ResumeDetectRadio, which carries on with the flash.
                        UpdateStatus(Status.SettingBeginAddress);
                        _nextAction = Status.SettingBeginAddress;
                    }

                    // Returns once the connect is started; the next step runs in OnConnect.
                    Connect();
                }
                else
                {
                    UpdateStatus(Status.ConnectionFail);
                }
            }
            catch (Exception)
            {
                // Stops any pending watchdog so it cannot report a status after the exception has
                // reached the caller.
                if (_transactionTimer != null)
                {
                    _transactionTimer.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Called after the radio reset. It replaces _radio with the freshly detected entry, and if
        /// the start vector was just switched, it waits for FlashContinue and then switches the
        /// workflow to flashing.
        /// </summary>
        public void ResumeDetectRadio()
        {
            if (DetectRadio())
            {
                // Cleared before waiting, so a FlashContinue call from the earlier Flash wait does
                // not skip this confirmation.
                _resumeFlash = false;
                if (_nextAction == Status.SettingBeginAddress)
                {
                    UpdateStatus(Status.EndDetectingRadio);
                    UpdateStatus(Status.FlashingRadio);

                    while (!_resumeFlash)
                    {
                        System.Threading.Thread.Sleep(5);
                    }
                    _nextAction = Status.FlashingRadio;
                }

                try
                {
                    // The watchdog is started before connecting, so a connect that never completes
                    // reports ConnectionFail after 5 s. Exceptions from Connect are discarded and
                    // left to the watchdog to report.
                    StartTimerExpirer(5000, Status.ConnectionFail);
                    Connect();
                }
                catch (Exception)
                { }
            }
            else
            {
                UpdateStatus(Status.RadioNotDetectedError);
            }
        }


        /// <summary>
        /// Releases whichever wait loop in Flash or ResumeDetectRadio is polling _resumeFlash.
        /// </summary>
        public void FlashContinue()
        {
            _resumeFlash = true;
        }

        /// <summary>
        /// OnConnect sees ForcingBootMode and calls ForceBootloader. No watchdog runs until the
        /// link is up.
        /// </summary>
        public void ForceBootMode(GobFunction pin, RadioInfo radio, UpdateStatusDelegate callback)
        {
            _statusCallback = callback;
            _radio = radio;
            _pin = pin;
            _nextAction = Status.ForcingBootMode;

            try
            {
                Connect();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the start vector through a data session like SettingBeginAddress. When the
        /// session-end reply arrives, ProcessDataSessionEndReply resets the device, and no
        /// re-detection or flash follows.
        /// </summary>
        public void UpdateBeginAddress(StartVectorAddress beginAddress, RadioInfo radio, UpdateStatusDelegate callback)
        {
            _statusCallback = callback;
            _radio = radio;
            _activeBeginAddress = beginAddress;
            _nextAction = Status.UpdateBeginAddressOnly;
            try
            {
                Connect(); 
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sequence: connection test, hardware version, firmware version, then either self tests or
        /// factory mode, and finally the disconnection test. Each step is reported through the
        /// callback.
        /// </summary>
        public void StartGOBFeatureTest(RadioInfo radio, UpdateStatusDelegate callback)
        {
            _radio = radio;
            _statusCallback = callback;

            if (DetectRadio())
            {
                UpdateStatus(Status.BeginConnectionTest);
                _nextAction = Status.BeginConnectionTest;

                try
                {
                    // Reports ConnectionTestFail if the connection does not complete within 5 s.
                    StartTimerExpirer(5000, Status.ConnectionTestFail);
                    Connect();
                }
                catch (Exception)
                {
                    if (_transactionTimer != null)
                    {
                        _transactionTimer.Dispose();
                    }
                    UpdateStatus(Status.ConnectionTestFail);
                }
            }
            else
            {
                UpdateStatus(Status.RadioNotDetectedError);
            }
        }

        /// <summary>
        /// Errors from disconnecting are discarded, so callers in handlers and timer callbacks
        /// carry on.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_xcmp != null && _xcmp.IsXCMPConnected())
                {
                    _xcmp.Disconnect();
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Resolves the GOB address from the radio's SysmapArray; every request to the GOB is
        /// addressed with it.
        /// </summary>
        public ushort GetGobAddress(RadioInfo radio)
        {
            return RadioInfoController.Instance.GetGobAddress(radio.SysmapArray);
        }

        /// <summary>
        /// One-shot watchdog: it fires once, the given milliseconds after it starts. On expiry it
        /// disposes itself, disconnects and reports the given status.
        /// </summary>
        private void StartTimerExpirer(int milliseconds, Status status)
        { 
            _transactionTimer = new System.Threading.Timer(param =>
            {
                _transactionTimer.Dispose();
                Disconnect();
                UpdateStatus(status);
            }, null, milliseconds, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Handlers are subscribed only when _xcmp is created, so repeated workflows do not add
        /// duplicate subscriptions.
        /// </summary>
        private void Connect()
        {
            if (_xcmp == null)
            {
                _xcmp = new Mototrbo.Xcmp.Xcmp();
                _xcmp.OnMessageReceived += OnMessageReceived;
                _xcmp.OnConnect += OnConnect;
            }

            // Only starts a connection when none is up.
            if (!_xcmp.IsXCMPConnected())
            {
                _xcmp.Connect(_radio.LocalIPAddress.ToString(),
                       "XNL_AUTH_KEY_PLACEHOLDER",
                       "9E3779B9");
            }
        }

        /// <summary>
        /// Trace for the feature test: BeginConnectionTest sets _nextAction to BeginHwVersionTest,
        /// so the middle branch returns and the version replies drive what follows. Every other
        /// action, such as flashing or setting the address, opens a data session.
        /// </summary>
        private void OnConnect()
        {
            if (_nextAction == Status.BeginConnectionTest)
            {
                BeginConnectionTest();
            }

            if (_nextAction == Status.ForcingBootMode)
            {
                ForceBootloader();
            }
            else if (_nextAction == Status.BeginHwVersionTest)
            {
                // The version request has already been sent, and no data session is needed for it.
                return;
            }
           
            else
            {
                StartSession();                
            }
        }

        /// <summary>
        /// Sends the device management request carrying _pin; its reply is handled in
        /// ProcessXcmpDevMgmtReply and this watchdog covers the wait for it.
        /// </summary>
        private void ForceBootloader()
        {
            StartTimerExpirer(5000, Status.SessionExpired);
            _xcmp.SendDevMgmtRequest(DeviceType.DT_RDM, _pin, 1, 0, null);
        }

        /// <summary>
        /// Reaching OnConnect counts as the connection test passing. The watchdog started in
        /// StartGOBFeatureTest is extended to cover the hardware version request.
        /// </summary>
        private void BeginConnectionTest()
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Change(5000, System.Threading.Timeout.Infinite);
            }

            UpdateStatus(Status.ConnectionTestPassed);
            UpdateStatus(Status.BeginHwVersionTest);
            _nextAction = Status.BeginHwVersionTest;
            _xcmp.SendVerInfoRequest(VerInfoDeviceType.HardwareVerInfo,
                RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                null, null);
        }

        /// <summary>
        /// Handles both the hardware and the firmware version replies, told apart by _nextAction. A
        /// value is treated as missing when the result is not Success, the string is empty, or it
        /// holds only NUL characters; for example "\0\0" becomes empty after Replace and fails.
        /// </summary>
        private void ProcessXcmpVerInfoReply(XcmpMessage message)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Change(5000, System.Threading.Timeout.Infinite);
            }

            var reply = (XcmpVersionInfoReply)message;
            string value;

            if (reply.Result == ResultCodes.Success)
            {
                value = reply.Value;
            }
            else
            {
                value = null;
            }


            if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(value.Replace("\0", string.Empty)))
            {
                if (_nextAction == Status.BeginHwVersionTest)
                {
                    _radio.GobHWVer = value;
                    UpdateStatus(Status.HwVersionTestPassed);
                }
                else if (_nextAction == Status.BeginFwVersionTest)
                {
                    _radio.GobFWVer = value;
                    UpdateStatus(Status.FwVersionTestPassed);
                }
            }
            else if (_nextAction == Status.BeginHwVersionTest)
            {
                UpdateStatus(Status.HwVersionTestFail);
            }
            else if (_nextAction == Status.BeginFwVersionTest)
            {
                // Without a firmware version the self tests are not run: they are reported failed
                // and the test ends directly through ProcessDataSessionEndReply, with no session
                // to stop.
                UpdateStatus(Status.FwVersionTestFail);
                UpdateStatus(Status.AccelerometerTestFail);
                UpdateStatus(Status.SerialFlashTestFail);
                _nextAction = Status.BeginDisconnectionTest;
                ProcessDataSessionEndReply();

                return;
            }

            if (_nextAction == Status.BeginHwVersionTest)
            {
                UpdateStatus(Status.BeginFwVersionTest);
                _nextAction = Status.BeginFwVersionTest;
                _xcmp.SendVerInfoRequest(VerInfoDeviceType.FirmwareVerInfo,
                    RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                    null, null);
            }     
            else if (_nextAction == Status.BeginFwVersionTest)
            {
                // The firmware step is done; StartSession creates its own watchdog if factory mode
                // is used.
                if (_transactionTimer != null)
                {
                    _transactionTimer.Dispose();
                }

                StartFactoryTests();
            }
        }

        /// <summary>
        /// Self tests over XCMP_TEST are used only when the GOB's active app is the bootloader and
        /// its firmware is 02.00.00 to 02.00.02. Example: "V02.00.01" loses its first character and
        /// parses to 2.0.1, which is in range. Any other case, or a value that fails to parse, uses
        /// factory mode through a data session.
        /// </summary>
        private void StartFactoryTests()
        {
            if (_radio.GOBActiveApp == StartVectorAddress.Bootloader)
            {
                try
                {
                    var version = new Version(_radio.GobFWVer.Substring(1));

                    if (version >= new Version("02.00.00") && version <= new Version("02.00.02"))
                    {
                        UpdateStatus(Status.BeginAccelerometerTest);
                        _nextAction = Status.BeginAccelerometerTest;
                        RequestSelfTest(SelfTestType.RDM_SELF_TEST_TYPE_ACCELEROMETER);
                        return;
                    }
                }
                catch (Exception)
                {}
            }

            UpdateStatus(Status.BeginFactoryTest);
            _nextAction = Status.BeginFactoryTest;
            StartSession();
        }

        /// <summary>
        /// Disposes any earlier watchdog and arms a 5 s one before sending START_SESSION with
        /// session id 0. The reply is routed to ProcessDataSessionStartReply.
        /// </summary>
        private void StartSession()
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Dispose();
            }

            // Session watchdog. If it expires during flashing, it marks FlashFail and releases
            // _hexChunkEvent, so the flashing thread blocked in SendHexData wakes and stops.
            _transactionTimer = new System.Threading.Timer(param =>
            {
                _transactionTimer.Dispose();
                if (_nextAction == Status.FlashingRadio)
                {
                    _nextAction = Status.FlashFail;
                    _hexChunkEvent.Set();
                }

                Disconnect();
                UpdateStatus(Status.SessionExpired);
            }, null, 5000, System.Threading.Timeout.Infinite);

            _xcmp.SendXcmpDataRequest(DataTransferFunction.START_SESSION,
                DataProtocol.GOB_PROTOCOL,
                0,
                RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                null, null);
        }

        /// <summary>
        /// With no callback set, the status is dropped. The callback runs on the calling thread,
        /// which may be a timer, the flashing thread or the message receive thread.
        /// </summary>
        private void UpdateStatus(Status status)
        {
            if (_statusCallback != null)
            {
                _statusCallback(status);
            }
        }

        /// <summary>
        /// Dispatches on the runtime message type. Exceptions from any handler are discarded here,
        /// so one failing message does not leave this handler.
        /// </summary>
        private void OnMessageReceived(XcmpMessage message, object state)
        {
            try
            {
                if (message is XcmpDataReply)
                {
                    ProcessXcmpDataReply(message, state);
                }
                else if (message is XcmpDataBroadcast)
                {
                    ProcessXcmpDataBroadcast(message);
                }
                else if (message is XcmpDevMgmtReply)
                {
                    ProcessXcmpDevMgmtReply(message);
                }
                else if (message is XcmpVersionInfoReply)
                {
                    ProcessXcmpVerInfoReply(message);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Chooses how to reset from the radio firmware version, with its first character dropped.
        /// Example: "V01.06.05" is 1.6.5, in range, so ResetGOB is sent; "V01.07.00" sends a
        /// hard-reset shutdown; anything below 01.06.00 sends nothing. Version compares
        /// numerically, so 1.6.11 is above 1.6.5.
        /// </summary>
        private void ResetDevice()
        {
            var v1 = new Version("01.06.00");
            var v2 = new Version("01.06.11");
            var radioFwVer = new Version(_radio.RadioFwVer.Substring(1));

            if (radioFwVer >= v1 &&
                radioFwVer <= v2)
            {
                _xcmp.SendDevMgmtRequest(DeviceType.DT_RDM, GobFunction.ResetGOB, 1, 0, null);
            }
            else if (radioFwVer > v2)
            {
                _xcmp.SendXcmpShutDownRequest(ShutDownFunction.ShutDown, ShutdownReason.HardReset, 0, null);
            }
        }

        /// <summary>
        /// Re-reads the list while no entry has a serial number: tries++ &lt; 10 allows at most 10
        /// extra reads, 11 in all. A match found through Equals replaces _radio, so later steps use
        /// the fresh address and versions.
        /// </summary>
        private bool DetectRadio()
        {
            bool found = false;
            UpdateStatus(Status.DetectingRadio);
            var radios = GetRadioInfo();
            int tries = 0;

            while(!RadiosDetected(radios) && tries++ < 10)
            {
                radios = GetRadioInfo();
            }

            if (radios != null && radios.Contains(_radio))
            {
                var radiosFound = radios.Where(r => r.Equals(_radio)).ToArray();
                _radio = radiosFound[0];
                found = true;
            }
            else
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// An empty collection, or one where every serial number is empty, counts as not detected.
        /// </summary>
        private bool RadiosDetected(ICollection<RadioInfo> radios)
        {
            foreach (var radio in radios)
	        {
                if (!string.IsNullOrEmpty(radio.SerialNumber))
                {
                    return true;
                }
	        }
            return false;
        }

        /// <summary>
        /// Reads the file line by line and joins each 10 lines, without line breaks, into one
        /// chunk. For example, 25 lines are sent as chunks of 10, 10 and 5. Each chunk waits on
        /// _hexChunkEvent before the next one is read.
        /// </summary>
        private void FlashFile(byte sessionID)
        {
            try
            {
                var sbuffer = new System.Text.StringBuilder();
                using (System.IO.StreamReader reader = new System.IO.StreamReader(_fwFilePath))
                {
                    string line;
                    int numLines = 0;
                    while ((line = reader.ReadLine()) != null)
                    {
                        sbuffer.Append(line);
                        numLines++;
                        if (numLines == 10)
                        {
                            SendHexData(sessionID, sbuffer);
                            sbuffer.Length = 0;
                            numLines = 0;
                        }

                        // Checked after every line, so a failure signalled during a wait stops the
                        // loop and the partly filled buffer is never sent.
                        if (_nextAction == Status.FlashFail)
                        {
                            reader.Close();
                            return;
                        }
                    }
                    if (sbuffer.Length > 0)
                    {
                        SendHexData(sessionID, sbuffer);
                    }
                    reader.Close();
                }

                // Only a flash that did not fail is followed, after a 2 s pause, by
                // SET_INSTALL_FIRMWARE. It carries the Bootloader address for Moto apps and
                // BottomFW otherwise, as the uint bytes passed through ReverseBytes.
                if (_nextAction != Status.FlashFail)
                {
                    System.Threading.Thread.Sleep(2000);
                    UpdateStatus(Status.EndFlashingRadio);

                    _xcmp.SendXcmpDataBroadcast(DataSessionState.DATA,
                        sessionID,
                        GobFlashMessageType.SET_INSTALL_FIRMWARE,
                        RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                        Mototrbo.Util.ReverseBytes(BitConverter.GetBytes(_appType == AppType.Moto ?
                                                                        (uint)StartVectorAddress.Bootloader :
                                                                        (uint)StartVectorAddress.BottomFW)),
                        null);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends the chunk as UTF-8 bytes and then blocks. A Set that came before the wait is kept
        /// by the auto-reset event, so the wait returns at once.
        /// </summary>
        private void SendHexData(byte sessionID, System.Text.StringBuilder buffer)
        {
            var encoding = new System.Text.UTF8Encoding();
            var data = encoding.GetBytes(buffer.ToString());
            _xcmp.SendXcmpDataBroadcast(DataSessionState.DATA,
                       sessionID,
                       GobFlashMessageType.SEND_HEX,
                       RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                       data, null);
            _hexChunkEvent.WaitOne();
        }

        /// <summary>
        /// Each broadcast pushes back the watchdog. The first payload byte selects the GOB message
        /// type; an empty payload is ignored.
        /// </summary>
        private void ProcessXcmpDataBroadcast(XcmpMessage message)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Change(5000, System.Threading.Timeout.Infinite);
            }

            var bcast = (XcmpDataBroadcast)message;
            if (bcast.DataPayload.PayloadLength > 0)
            {
                switch ((GobFlashMessageType)bcast.DataPayload.Payload[0])
                {
                    case GobFlashMessageType.GET_CURRENT_STATE:
                    case GobFlashMessageType.FACTORY_RESULTS:
                    case GobFlashMessageType.SEND_FLASH_WRITE_SUCCESS:
                        {
                            break;
                        }

                    case GobFlashMessageType.END_SESSION:
                        {
                            // The radio ended the session, so it is stopped quietly. The reply
                            // reaches ProcessDataSessionEndReply, which resets the device unless
                            // the state says otherwise.
                            _xcmp.SendXcmpDataRequest(DataTransferFunction.QUIET_STOP_SESSION,
                                      DataProtocol.RESET_MSG_COUNTER_REQ,
                                      bcast.DataPayload.SessionID,
                                      RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                                      null, null);
                            break;
                        }

                    case GobFlashMessageType.DEVICE_ERROR:
                        {
                            break;
                        }
                    case GobFlashMessageType.SEND_FLASH_WRITE_FAIL:
                        {
                            // FlashFail is set before the event is released, so the woken flashing
                            // thread sees it and stops. It also makes ProcessDataSessionEndReply
                            // skip the reset.
                            _nextAction = Status.FlashFail;
                            _hexChunkEvent.Set();
                            UpdateStatus(Status.FlashFail);
                            _xcmp.SendXcmpDataRequest(DataTransferFunction.QUIET_STOP_SESSION,
                                      DataProtocol.RESET_MSG_COUNTER_REQ,
                                      bcast.DataPayload.SessionID,
                                      RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                                      null, null);
                            break;
                        }
                    case GobFlashMessageType.READY_TO_RECEIVE_HEX:
                        {
                            UpdateStatus(Status.SendingHEXFile);
                            // Releases the flashing thread so it sends its next chunk.
                            _hexChunkEvent.Set();
                            break;
                        }

                    default:
                        {
                            // Type byte 0x10 with FactoryTest.RADIO in the second byte carries
                            // factory test results.
                            if (bcast.DataPayload.Payload[0] == 0x10 && (FactoryTest)bcast.DataPayload.Payload[1] == FactoryTest.RADIO)
                            {
                                AnalyseFactoryTestResults(bcast);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Results count only when bytes 0, 1 and 3 are 0x10, 0x01 and 0x02. Byte 4 being zero
        /// passes the accelerometer and byte 2 being zero passes serial flash. Example: {0x10,
        /// 0x01, 0x00, 0x02, 0x05} passes serial flash and fails the accelerometer; any other
        /// header fails both.
        /// </summary>
        private void AnalyseFactoryTestResults(XcmpDataBroadcast msg)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Dispose();
            }

            byte[] pl = msg.DataPayload.Payload;
            if (pl[0] == 0x10 &&
                pl[1] == 0x01 &&
                pl[3] == 0x02)
            {
                if (pl[4] == 0x0)
                {
                    UpdateStatus(Status.AccelerometerTestPassed);
                }
                else
                {
                    UpdateStatus(Status.AccelerometerTestFail);
                }

                if (pl[2] == 0x0)
                {
                    UpdateStatus(Status.SerialFlashTestPassed);
                }
                else
                {
                    UpdateStatus(Status.SerialFlashTestFail);
                }
            }
            else
            {
                UpdateStatus(Status.AccelerometerTestFail);
                UpdateStatus(Status.SerialFlashTestFail);
            }

            UpdateStatus(Status.BeginDisconnectionTest);

            // Set before the quiet stop, so its reply ends the test as a disconnection test
            // instead of resetting the device.
            _nextAction = Status.BeginDisconnectionTest;

            _xcmp.SendXcmpDataRequest(DataTransferFunction.QUIET_STOP_SESSION,
                                      DataProtocol.RESET_MSG_COUNTER_REQ,
                                      msg.DataPayload.SessionID,
                                      RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                                      null, null);
        }


        /// <summary>
        /// Routes by the function the reply answers; replies for any other function are ignored.
        /// </summary>
        private void ProcessXcmpDataReply(XcmpMessage message, object state)
        {
            var reply = (XcmpDataReply)message;

            if (reply.Function == DataTransferFunction.START_SESSION)
            {
                ProcessDataSessionStartReply(reply);
            }
            else if (reply.Function == DataTransferFunction.QUIET_STOP_SESSION)
            {
                ProcessDataSessionEndReply();
            }
            else if (reply.Function == DataTransferFunction.XCMP_TEST)
            {
                ProcessSingleDataUnitReply(reply);
            }
        }

        /// <summary>
        /// Runs the self tests in order, accelerometer then serial flash, driven by each XCMP_TEST
        /// reply. After the second one it ends the test directly, since no data session was opened.
        /// </summary>
        private void ProcessSingleDataUnitReply(XcmpDataReply msg)
        {
            if (_nextAction == Status.BeginAccelerometerTest)
            {
                UpdateStatus(msg.Result == ResultCodes.Success ? Status.AccelerometerTestPassed : Status.AccelerometerTestFail);
                UpdateStatus(Status.BeginSerialFlashTest);
              
                _nextAction = Status.BeginSerialFlashTest;
                RequestSelfTest(SelfTestType.RDM_SELF_TEST_TYPE_SERIAL_FLASH);
            }
            else if (_nextAction == Status.BeginSerialFlashTest)
            {
                UpdateStatus(msg.Result == ResultCodes.Success ? Status.SerialFlashTestPassed : Status.SerialFlashTestFail);
                UpdateStatus(Status.BeginDisconnectionTest);
                _nextAction = Status.BeginDisconnectionTest;
                ProcessDataSessionEndReply();
            }
        }

        /// <summary>
        /// Common ending for every session. A disconnection test only reports, FlashFail skips the
        /// reset, and every other state resets the device. After a start vector switch it waits 10
        /// s and then 20 s on this thread before detecting the radio again.
        /// </summary>
        private void ProcessDataSessionEndReply()
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Dispose();
            }

            if (_nextAction == Status.BeginDisconnectionTest)
            {
                UpdateStatus(Status.BeginDisconnectionTest);
            }
            else if(_nextAction != Status.FlashFail)
            {
                ResetDevice();
            }

            Disconnect();

            if (_nextAction == Status.SettingBeginAddress)
            {
                UpdateStatus(Status.EndSettingBeginAddress);
                UpdateStatus(Status.ResetingRadio);
                System.Threading.Thread.Sleep(10000);
                UpdateStatus(Status.EndResetingRadio);
                UpdateStatus(Status.DetectingRadio);

                System.Threading.Thread.Sleep(20 * 1000);
                ResumeDetectRadio();
            }
            else if (_nextAction == Status.BeginDisconnectionTest)
            {
                UpdateStatus(Status.DisconnectionTestPassed);
            }
        }

        /// <summary>
        /// On success the next request is chosen by _nextAction: flashing thread, start vector
        /// write, or factory mode. A refused session stops the watchdog, reports SessionFail and
        /// disconnects.
        /// </summary>
        private void ProcessDataSessionStartReply(XcmpDataReply msg)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Change(5000, System.Threading.Timeout.Infinite);
            }

            if (msg.Result == ResultCodes.Success)
            {
                if (_nextAction == Status.FlashingRadio)
                {
                    StartFlashRadioThread(msg);                    
                }
                else if (_nextAction == Status.SettingBeginAddress ||
                        _nextAction == Status.UpdateBeginAddressOnly)
                {
                    RequestSetBeginAddress(msg);
                }
                else if (_nextAction == Status.BeginFactoryTest)
                {
                    RequestBeginFactoryTest(msg);
                }
            }
            else
            {
                if (_transactionTimer != null)
                {
                    _transactionTimer.Dispose();
                }
                UpdateStatus(Status.SessionFail);
                Disconnect();
            }
        }

        private void RequestBeginFactoryTest(XcmpDataReply msg)
        {
            // Starts factory mode with a single zero byte as its payload; the results come back as
            // a broadcast handled in AnalyseFactoryTestResults.
            _xcmp.SendXcmpDataBroadcast(DataSessionState.DATA,
                                        msg.SessionID,
                                        GobFlashMessageType.START_FACTORY_MODE,
                                        RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                                        new byte[1], null);
        }

        /// <summary>
        /// Flashing runs on its own thread because SendHexData blocks on _hexChunkEvent. The reply
        /// handlers must stay free to deliver the broadcasts that release it. Exceptions on this
        /// thread are discarded.
        /// </summary>
        private void StartFlashRadioThread(XcmpDataReply msg)
        {
            var fileThread = new System.Threading.Thread(() => {
                try
                {                     
                    FlashFile(msg.SessionID);
                }
                catch (Exception)
                { }
            });
            fileThread.Start();
        }

        /// <summary>
        /// Writes the address opposite to the active one. Example: with BottomFW active, Bootloader
        /// is written; with any other value, BottomFW is written.
        /// </summary>
        private void RequestSetBeginAddress(XcmpDataReply msg)
        {
            _xcmp.SendXcmpDataBroadcast(DataSessionState.DATA,
               msg.SessionID,
               GobFlashMessageType.SET_INSTALL_FIRMWARE,
               RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
               Mototrbo.Util.ReverseBytes(BitConverter.GetBytes(_activeBeginAddress == StartVectorAddress.BottomFW ?
                                                                 (uint)StartVectorAddress.Bootloader :
                                                                 (uint)StartVectorAddress.BottomFW)),
               null);
        }

        /// <summary>
        /// Sends the test type as a single byte with session id 0; the reply goes to
        /// ProcessSingleDataUnitReply.
        /// </summary>
        private void RequestSelfTest(SelfTestType type)
        {
            _xcmp.SendXcmpDataRequest(DataTransferFunction.XCMP_TEST,
                                      DataProtocol.GOB_PROTOCOL,
                                      0,
                                      RadioInfoController.Instance.GetGobAddress(_radio.SysmapArray),
                                      new byte[] { (byte)type },
                                      0, 0, null, null);
        }

        /// <summary>
        /// Handles the reply to ForceBootloader. On success the device is reset and the link
        /// closed, with no status reported.
        /// </summary>
        private void ProcessXcmpDevMgmtReply(XcmpMessage message)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Dispose();
            }

            var reply = (XcmpDevMgmtReply)message;
            // The watchdog is stopped above, so a refusal is reported here and the link closed.
            if (reply.Result == ResultCodes.Success)
            {
                ResetDevice();
                Disconnect();
            }
            else
            {
                UpdateStatus(Status.SessionFail);
                Disconnect();
            }
        }

        /// <summary>
        /// Invoked synchronously from UpdateStatus on whatever thread reaches it, so a handler that
        /// blocks also holds up the workflow.
        /// </summary>
        public delegate void UpdateStatusDelegate(Status status);

       
    }
}
