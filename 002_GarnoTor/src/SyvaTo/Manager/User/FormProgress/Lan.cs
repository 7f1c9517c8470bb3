/*
 * Runs one-shot exchanges with a device over UDP: reading its settings, writing them and uploading
 * firmware, each in a plain and an nrf_* packet variant. Start launches a worker thread running
 * the subclass's ThreadFun, which first calls PrepareConnect (discovery, then a fresh socket, then
 * a password if the device asks for one), then does its read, write or firmware steps, and finally
 * reports its result through the callback via Close. The worker pauses at NeedPass and NeedFw
 * until m_autoEvent is signalled. A one-shot 1000 ms timer, re-armed step by step, reports
 * TimedOut when it runs out.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GarnoTor.Device;
using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User.FormProgress
{
    /// <summary>
    /// param is the block address (an int) for WriteFwTick and null for every other result raised
    /// in this file.
    /// </summary>
    public delegate void LanEventHandler(LanHandler.enmLanResult result, object param);

    #region LanHandler
    /// <summary>
    /// Base for one device exchange over UDP: Start runs its worker thread, which reports every
    /// outcome through the callback.
    /// </summary>
    public abstract class LanHandler
    {
        /// <summary>
        /// NeedPass, NeedFw and WriteFwTick arrive mid-exchange while the worker waits or keeps
        /// going, and TimedOut comes from the timer; ThreadFun passes Success or one of the error
        /// values to Close at its end.
        /// </summary>
        public enum enmLanResult
        {
            Success = 0,
            NeedPass = 1,
            NeedFw = 2,
            WriteFwTick = 3,
            TimedOut = 4,
            PassError = 5,
            ReadError = 6,
            WriteError = 7,
            WriteFwError = 8
        }

        /// <summary>
        /// Find binds DISCOVERY_PORT on its own short-lived socket, and the exchange that follows
        /// binds LOCAL_PORT, so both must be bindable on this machine or the SocketException ends
        /// the exchange as ReadError.
        /// </summary>
        const int LOCAL_PORT = 3837;
        const int DISCOVERY_PORT = 3836;
        const int REMOTE_PORT = 3836;

        /// <summary>
        /// Raised on the worker thread or on the timer's thread-pool callback, not on the thread
        /// that called Start, so WinForms receivers cannot touch controls directly.
        /// </summary>
        private event LanEventHandler LanEvent;
        protected Socket m_socket = null;
        protected IPEndPoint m_endpoint = null;
        /// <summary>
        /// Created in PrepareConnect, so it is null until the worker has run that far.
        /// </summary>
        protected Timer m_timer = null;
        protected Thread m_thread = null;
        /// <summary>
        /// SetPassword reads this only after any NeedPass wait, so it can be filled in during that
        /// wait.
        /// </summary>
        public  string Password = null;
        /// <summary>
        /// The write handlers take this as the settings to send; Read and NrfRead overwrite it with
        /// the parsed reply, even when that parse result is null.
        /// </summary>
        public  BaseDevice theDevice = null;
        /// <summary>
        /// Auto-reset: each Set releases one WaitOne in SetPassword or GetFw, so one signal is
        /// needed per request.
        /// </summary>
        public  AutoResetEvent m_autoEvent = null;
        protected abstract void ThreadFun();
        public LanHandler(string strIPAddress, LanEventHandler CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
            m_autoEvent = new AutoResetEvent(false);
            LanEvent += CallBackFun;
            // The device's port is the same number as the discovery bind.
            m_endpoint = new IPEndPoint(IPAddress.Parse(strIPAddress), REMOTE_PORT);
            // Only SocketException is caught here; any other exception thrown in ThreadFun ends
            // the worker without a Close call.
            m_thread = new Thread(() =>
            {
                // A socket error, such as a port held by another program or an unreachable
                // device, ends the exchange with an error result instead of ending the process.
                try
                {
                    ThreadFun();
                }
                catch (SocketException)
                {
                    Close(enmLanResult.ReadError);
                }
            });
        }

        /// <summary>
        /// Starts the worker; the caller sets theDevice and pUpgradeBuf first.
        /// </summary>
        public void Start()
        {
            m_thread.Start();
        }

        /// <summary>
        /// Assumes PrepareConnect has run, since m_timer and m_socket are created there.
        /// </summary>
        public void Dispose()
        {
            m_thread.Abort();
            m_timer.Dispose();
            // No Shutdown: on an unconnected UDP socket it throws under Mono.
            m_socket.Close();
        }
        /// <summary>
        /// Only reports the timeout; it neither closes the socket nor stops the worker.
        /// </summary>
        private void TimerCallback(object state)
        {
            LanEvent(enmLanResult.TimedOut, null);
        }
        protected void Close(enmLanResult result)
        {
            LanEvent(result, null);
        }

        #region LanFind
        /// <summary>
        /// Sends the find packet from the discovery port and waits for one reply. Byte 20 of the
        /// reply is the password flag, so a reply of 20 bytes or fewer counts as no password. The
        /// socket is closed here, and PrepareConnect opens a new one.
        /// </summary>
        private bool Find()
        {
            bool need_password = false;
            byte[] data = new byte[1024];

            m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_socket.DontFragment = true;
            m_socket.Bind(new IPEndPoint(IPAddress.Any, DISCOVERY_PORT));

            m_socket.SendTo(CPackets.GetFindPacket(), m_endpoint);

            int receiveLength = m_socket.Receive(data);
            m_socket.Close();

            if (receiveLength > 20)
                need_password = (data[20] != 0);

            return need_password;
        }
        protected enmLanResult SetPassword()
        {
            if (Password == null)
            {
                // Pausing the timer keeps the time spent waiting for a password from counting as a
                // device timeout; afterwards the timer gets a fresh 1000 ms.
                m_timer.Change(Timeout.Infinite, Timeout.Infinite);
                LanEvent(enmLanResult.NeedPass, null);
                m_autoEvent.WaitOne();
                m_timer.Change(1000, Timeout.Infinite);
            }

            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetPasswordPacket(Password), m_endpoint);
            m_socket.Receive(data);
            // Only the password reply counts as accepted; any other first byte is a password error.
            if (data[0] == (byte)CPackets.EProgrammReplyAction.password)
                return enmLanResult.Success;
            else
                return enmLanResult.PassError;
        }
        #endregion        

        #region LanProcess                
        /// <summary>
        /// Makes the same paused wait as SetPassword, but for NeedFw. The firmware handlers read
        /// pUpgradeBuf only after this returns, so it can be supplied during the wait.
        /// </summary>
        protected void GetFw()
        {
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            LanEvent(enmLanResult.NeedFw, null);
            m_autoEvent.WaitOne();
            m_timer.Change(1000, Timeout.Infinite);
        }
        /// <summary>
        /// The timer starts before Find, so discovery is covered by the timeout too. When Find
        /// reports no password, Success is returned without sending one.
        /// </summary>
        protected enmLanResult PrepareConnect()
        {
            enmLanResult result = enmLanResult.Success;

            m_timer = new Timer(TimerCallback, null, 1000, Timeout.Infinite);

            bool need_password = Find();
            m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_socket.DontFragment = true;
            m_socket.Bind(new IPEndPoint(IPAddress.Any, LOCAL_PORT));

            if (need_password)
            {
                result = SetPassword();
            }

            return result;
        }
        /// <summary>
        /// Reply byte 0 is the response code (the read reply); the rest is the settings payload
        /// handed to the device parser. A null parse result is a read error.
        /// </summary>
        protected enmLanResult Read()
        {
            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetReadPacket(), m_endpoint);
            int receiveLength = m_socket.Receive(data);
            if (receiveLength < 1)
                return enmLanResult.ReadError;

            // A 65-byte reply yields a 64-byte payload (bytes 1 to 64).
            byte[] tempData = new byte[receiveLength - 1];
            Array.Copy(data,1,tempData,0,receiveLength-1);

            if (data[0] == (byte)CPackets.EProgrammReplyAction.read)
            {
                if ((theDevice = BaseDevice.OnReadData(tempData)) != null)
                    return enmLanResult.Success;
            }
            return enmLanResult.ReadError;
        }
        /// <summary>
        /// Works like Read, differing only in the request packet and the expected nrf_read reply
        /// code.
        /// </summary>
        protected enmLanResult NrfRead()
        {
            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetNrfReadPacket(), m_endpoint);
            int receiveLength = m_socket.Receive(data);
            if (receiveLength < 1)
                return enmLanResult.ReadError;

            byte[] tempData = new byte[receiveLength - 1];
            Array.Copy(data, 1, tempData, 0, receiveLength - 1);

            if (data[0] == (byte)CPackets.EProgrammReplyAction.nrf_read)
            {
                if ((theDevice = BaseDevice.OnReadData(tempData)) != null)
                    return enmLanResult.Success;
            }
            return enmLanResult.ReadError;
        }        
        /// <summary>
        /// Only byte 0 of the reply is checked; device itself is not changed here.
        /// </summary>
        protected enmLanResult Write(BaseDevice device)
        {
            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetWritePacket(device), m_endpoint);
            m_socket.Receive(data);
            if (data[0] == (byte)CPackets.EProgrammReplyAction.write)
                return enmLanResult.Success;
            return enmLanResult.WriteError;
        }
        protected enmLanResult NrfWrite(BaseDevice device)
        {
            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetNrfWritePacket(device), m_endpoint);
            m_socket.Receive(data);
            // The reset packet goes out after the reply arrives and before the result is judged,
            // so the device is told to reset whether the write succeeded or not.
            m_socket.SendTo(CPackets.GetNrfResetDevicePacket(), m_endpoint);
            if (data[0] == (byte)CPackets.EProgrammReplyAction.nrf_write && data[1] == 0)
                return enmLanResult.Success;
            else
                return enmLanResult.WriteError;
        }
        /// <summary>
        /// Device drives the transfer: each fw_write reply carries in byte 1 the next block index
        /// (address = index × 256) and in byte 2 the checksum to echo. For example, index 3 gives
        /// address 768.
        /// </summary>
        protected enmLanResult FwWrite(byte[] pFw)
        {
            byte[] data = new byte[1024];

            m_socket.SendTo(CPackets.GetFwBeginWritePacket(), m_endpoint);
            m_socket.Receive(data);
            if (data[0] != (byte)CPackets.EProgrammReplyAction.fw_write)
                return enmLanResult.WriteFwError;

            int address;
            bool sendEnd = false;
            do
            {
                // Re-arming at the top of each pass gives every block its own 1000 ms.
                m_timer.Change(1000, Timeout.Infinite);
                address = data[1] << 8;
                // With a 1024-byte image, index 3 gives address 768, which is below 1023, so a
                // block is sent. Index 4 gives 1024, which is not below 1023, so the loop ends.
                if ((pFw.Length - 1 > address))
                {
                    LanEvent(enmLanResult.WriteFwTick, address);
                    byte checkSum = data[2];
                    Thread.Sleep(5);
                    m_socket.SendTo(CPackets.GetFwWritePacket(pFw, address, checkSum), m_endpoint);
                    m_socket.Receive(data);
                }
                else
                {
                    sendEnd = true;
                    break;
                }
            }
            while (data[0] == (byte)CPackets.EProgrammReplyAction.fw_write);

            // Reaching here without sendEnd means the device replied with something other than fw_write
            // mid-transfer.
            if (!sendEnd)
                return enmLanResult.WriteFwError;

            // address is the first one at or beyond the image end, taken from the last reply; in
            // the 1024-byte example it is 1024.
            m_socket.SendTo(CPackets.GetFwEndWritePacket(pFw, address), m_endpoint);
            m_socket.Receive(data);
            if (data[0] != (byte)CPackets.EProgrammReplyAction.fw_close_write)
                return enmLanResult.WriteFwError;

            return enmLanResult.Success;
        }
        /// <summary>
        /// Same block handshake as FwWrite, but the nrf_* reply codes are used, byte 1 must stay zero
        /// as a status, and the address and checksum sit one byte later.
        /// </summary>
        protected enmLanResult NrfFwWrite(byte[] pFw)
        {
            byte[] data = new byte[1024];
            m_socket.SendTo(CPackets.GetNrfFwBeginWritePacket(), m_endpoint);
            m_socket.Receive(data);
            if (data[0] != (byte)CPackets.EProgrammReplyAction.nrf_open_fw_write)
                return enmLanResult.WriteFwError;

            int address;
            bool sendEnd = false;
            do
            {
                m_timer.Change(1000, Timeout.Infinite);
                if (data[1] != 0)// read failed while the device resets during the firmware update
                    return enmLanResult.WriteFwError;
                
                // Here the status is byte 1, the block index byte 2 and the checksum byte 3. The
                // loop continues only while the reply is nrf_fw_write with a zero status.
                address = data[2] << 8;
                if ((pFw.Length - 1 > address))
                {
                    LanEvent(enmLanResult.WriteFwTick, address);
                    byte checkSum = data[3];
                    m_socket.SendTo(CPackets.GetNrfFwWritePacket(pFw, address, checkSum), m_endpoint);
                    m_socket.Receive(data);
                }
                else
                {
                    sendEnd = true;
                    break;
                }
            }
            while (data[0] == (byte)CPackets.EProgrammReplyAction.nrf_fw_write && data[1] == 0);

            if (!sendEnd)
                return enmLanResult.WriteFwError;

            m_socket.SendTo(CPackets.GetNrfFwEndWritePacket(pFw, address), m_endpoint);
            m_socket.Receive(data);
            // As in NrfWrite, the reset is sent before the closing reply is checked, so it goes
            // out on success and failure alike.
            m_socket.SendTo(CPackets.GetNrfResetDevicePacket(), m_endpoint);

            if (data[0] == (byte)CPackets.EProgrammReplyAction.nrf_fw_close_write && data[1] == 0)
                return enmLanResult.Success;
            else
                return enmLanResult.WriteFwError;
        }
        #endregion
    }
    #endregion

    #region LanRead
    public class LanReadHandler: LanHandler   
    {
        public LanReadHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        /// <summary>
        /// Close receives the PrepareConnect error if that step failed, otherwise the Read result.
        /// </summary>
        protected override void ThreadFun()
        {
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
           		result= Read();
            Close(result);
        }
    }
    #endregion

    #region LanNrfRead
    public class LanNrfReadHandler : LanHandler
    {
        public LanNrfReadHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        /// <summary>
        /// Has the same flow as LanReadHandler, using NrfRead.
        /// </summary>
        protected override void ThreadFun()
        {
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
                result = NrfRead();
            Close(result);
        }
    }
    #endregion
    
    #region LanWrite
    public class LanWriteHandler: LanHandler
    {
        public LanWriteHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        protected override void ThreadFun()
        { 
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
            { 
                // backupDevice keeps the settings the caller placed in theDevice before Start,
                // because Read replaces theDevice with what the device currently holds.
                BaseDevice backupDevice = theDevice;
                result = Read();
                if (result == enmLanResult.Success)
                {
                    try
                    {
                        // Clone is called on the freshly read device, with the caller's settings
                        // as its argument. If it throws, the caller's object is sent unchanged
                        // instead.
                        theDevice.Clone(backupDevice);
                        result = Write(theDevice);
                    }
                    catch
                    {
                        result = Write(backupDevice);
                    }
                }
            }
            Close(result);
        }
    }
    #endregion

    #region LanNrfWrite
    public class LanNrfWriteHandler : LanHandler
    {
        public LanNrfWriteHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        /// <summary>
        /// Has the same flow as LanWriteHandler, using NrfRead and NrfWrite.
        /// </summary>
        protected override void ThreadFun()
        {
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
            {
                BaseDevice backupDevice = theDevice;
                result = NrfRead();
                if (result == enmLanResult.Success)
                {
                    try
                    {
                        theDevice.Clone(backupDevice);
                        result = NrfWrite(theDevice);
                    }
                    catch
                    {
                        result = NrfWrite(backupDevice);
                    }
                }
            }
            Close(result);
        }
    }
    #endregion
    #region LanWriteFw
    public class LanFwWriteHandler: LanHandler
    {
        /// <summary>
        /// If this is still null when the worker starts, the handler first reads the device and
        /// sends its stored password. Either way, the buffer is passed to FwWrite only after the
        /// NeedFw wait.
        /// </summary>
        public byte[] pUpgradeBuf = null;
        public LanFwWriteHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        protected override void ThreadFun()
        {
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
            {
                if (pUpgradeBuf == null)
                {
                    result = Read();
                    if (result == enmLanResult.Success)
                    {
                        // The password is found by reflection on the parsed device's type, so
                        // devices without a Password property skip this step, and one that has it
                        // must return a CPassword. A Password already set on the handler takes
                        // priority over the device's own.
                        System.Reflection.PropertyInfo prop = theDevice.GetType().GetProperty("Password");
                        if (prop != null)
                        {
                            if (Password == null)
                                Password = ((CPassword)prop.GetValue(theDevice, null)).Password;
                            result = SetPassword();
                        }
                    }                   
                }

                if(result==enmLanResult.Success)
                {
                    GetFw();
                    result = FwWrite(pUpgradeBuf);
                }
            }
            Close(result);
        }
    }
    #endregion

    #region LanNrfWriteFw
    public class LanNrfFwWriteHandler : LanFwWriteHandler
    {
        public LanNrfFwWriteHandler(string strIPAddress, LanEventHandler CallBackFun)
            : base(strIPAddress, CallBackFun)
        {
            Uqvjho9sZqcUdm9II1.to9OlUfAkZ6IRRVAWh.B4Z3IWozfSkQw();
        }
        /// <summary>
        /// Unlike its base, this handler reads with NrfRead whether pUpgradeBuf is set or not, and
        /// sends no extra password.
        /// </summary>
        protected override void ThreadFun()
        {
            enmLanResult result = PrepareConnect();
            if (result == enmLanResult.Success)
            {
                result = NrfRead();

                if (result == enmLanResult.Success)
                {
                    GetFw();
                    result = NrfFwWrite(pUpgradeBuf);
                }
            }
            Close(result);
        }
    }
    #endregion
}
