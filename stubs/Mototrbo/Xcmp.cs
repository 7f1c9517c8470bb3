// Stand-in for the radio library's XCMP link. Connect finds the SimulatedRadio at the given
// address (the key is not checked), every request is handed to that radio, and its answers are
// delivered in order on the link's own thread, as from a real link. Answers still queued when the
// link drops (Disconnect or a radio reset) are not delivered.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Mototrbo.Xcmp.Messages;

namespace Mototrbo.Xcmp
{
    public delegate void ConnectHandler();

    public delegate void MessageReceivedHandler(XcmpMessage message, object state);

    public interface IXcmp
    {
        event ConnectHandler OnConnect;
        event MessageReceivedHandler OnMessageReceived;
        bool IsXCMPConnected();
        void Connect(string address, string authKey, string delta);
        void Disconnect();
        void SendDevMgmtRequest(DeviceType device, GobFunction function, byte value, byte index, object state);
        void SendVerInfoRequest(VerInfoDeviceType type, ushort address, byte[] data, object state);
        void SendXcmpDataBroadcast(DataSessionState sessionState, byte sessionID, GobFlashMessageType type, ushort address, byte[] data, object state);
        void SendXcmpDataRequest(DataTransferFunction function, DataProtocol protocol, byte sessionID, ushort address, byte[] data, object state);
        void SendXcmpDataRequest(DataTransferFunction function, DataProtocol protocol, byte sessionID, ushort address, byte[] data,
            byte fragment, byte fragments, byte[] header, object state);
        void SendXcmpShutDownRequest(ShutDownFunction function, ShutdownReason reason, byte delay, object state);
    }

    public class Xcmp : IXcmp
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly object _lock = new object();
        private volatile SimulatedRadio _radio;
        private volatile int _link;

        public event ConnectHandler OnConnect;
        public event MessageReceivedHandler OnMessageReceived;

        public Xcmp()
        {
            var worker = new Thread(() =>
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception)
                    { }
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        public bool IsXCMPConnected()
        {
            return _radio != null;
        }

        public void Connect(string address, string authKey, string delta)
        {
            var radio = SimulatedRadio.Find(address);
            if (radio == null)
            {
                throw new InvalidOperationException("No radio answers at " + address);
            }
            lock (_lock)
            {
                _radio = radio;
                radio.Link = this;
                _link++;
            }
            Post(() => OnConnect?.Invoke());
        }

        public void Disconnect()
        {
            lock (_lock)
            {
                if (_radio != null)
                {
                    _radio.Link = null;
                    _radio = null;
                    _link++;
                }
            }
        }

        internal void Deliver(XcmpMessage message, object state)
        {
            Post(() => OnMessageReceived?.Invoke(message, state));
        }

        private void Post(Action action)
        {
            int link = _link;
            _queue.Add(() =>
            {
                if (link == _link && _radio != null)
                {
                    action();
                }
            });
        }

        private SimulatedRadio Radio
        {
            get
            {
                var radio = _radio;
                if (radio == null)
                {
                    throw new InvalidOperationException("XCMP link is not connected");
                }
                return radio;
            }
        }

        public void SendDevMgmtRequest(DeviceType device, GobFunction function, byte value, byte index, object state)
        {
            Radio.DevMgmt(function, value, state);
        }

        public void SendVerInfoRequest(VerInfoDeviceType type, ushort address, byte[] data, object state)
        {
            Radio.VerInfo(type, address, state);
        }

        public void SendXcmpDataBroadcast(DataSessionState sessionState, byte sessionID, GobFlashMessageType type, ushort address, byte[] data, object state)
        {
            Radio.DataBroadcast(sessionID, type, address, data);
        }

        public void SendXcmpDataRequest(DataTransferFunction function, DataProtocol protocol, byte sessionID, ushort address, byte[] data, object state)
        {
            Radio.DataRequest(function, protocol, sessionID, address, data, state);
        }

        public void SendXcmpDataRequest(DataTransferFunction function, DataProtocol protocol, byte sessionID, ushort address, byte[] data,
            byte fragment, byte fragments, byte[] header, object state)
        {
            Radio.DataRequest(function, protocol, sessionID, address, data, state);
        }

        public void SendXcmpShutDownRequest(ShutDownFunction function, ShutdownReason reason, byte delay, object state)
        {
            Radio.Reset("shutdown " + reason);
        }
    }
}
