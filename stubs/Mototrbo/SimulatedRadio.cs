// Stand-in for the device: a radio with its option board attached, kept in this process (no
// network). The host sets the radios up in SimulatedRadio.Radios; the Xcmp stand-in hands each
// request to the radio it is connected to, and the board answers from what it is sent and what it
// holds: the start vector it runs (SET_INSTALL_FIRMWARE sets it), the hex records received, its
// version strings and its self-test results. A reset drops the link and keeps the radio away
// for ResetMilliseconds; a boot-mode pin set beforehand makes it come back on the bootloader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Mototrbo.Xcmp;
using Mototrbo.Xcmp.Messages;

namespace Mototrbo
{
    public class SimulatedRadio
    {
        public const ushort RadioXcmpAddress = 0x0001;

        public static readonly List<SimulatedRadio> Radios = new List<SimulatedRadio>();

        /// <summary>
        /// The radio's address on this machine.
        /// </summary>
        public IPAddress Address { get; set; } = IPAddress.Loopback;
        public string SerialNumber { get; set; } = "SIM0000001";
        public string RadioFwVer { get; set; } = "R01.07.00";
        public ushort GobAddress { get; set; } = 0x000E;
        public string GobHWVer { get; set; } = "H01.00.00";
        public string GobFWVer { get; set; } = "?02.00.01";
        public StartVectorAddress ActiveApp { get; set; } = StartVectorAddress.BottomFW;
        /// <summary>
        /// Self-test results, zero for passed.
        /// </summary>
        public byte AccelerometerResult { get; set; }
        public byte SerialFlashResult { get; set; }
        public int ResetMilliseconds { get; set; } = 2000;

        /// <summary>
        /// Hex records of the last flashing session, one array per SEND_HEX chunk.
        /// </summary>
        public List<string[]> Hex { get; } = new List<string[]>();
        public bool BootModePin { get; private set; }
        public int Resets { get; private set; }
        public string LastResetBy { get; private set; }
        public bool Connected { get { return Link != null; } }
        public bool Present { get { return DateTime.UtcNow >= _backAt; } }

        internal Mototrbo.Xcmp.Xcmp Link;
        private DateTime _backAt;
        private byte _session;
        private byte _lastSession;
        private byte _hexSession;

        internal static SimulatedRadio Find(string address)
        {
            return Radios.FirstOrDefault(r => r.Address.ToString() == address && r.Present);
        }

        internal void Reset(string by)
        {
            Link?.Disconnect();
            Resets++;
            LastResetBy = by;
            _session = 0;
            if (BootModePin)
            {
                ActiveApp = StartVectorAddress.Bootloader;
                BootModePin = false;
            }
            _backAt = DateTime.UtcNow.AddMilliseconds(ResetMilliseconds);
        }

        internal void DevMgmt(GobFunction function, byte value, object state)
        {
            if (function == GobFunction.ResetGOB)
            {
                Reset("device management");
                return;
            }
            BootModePin = value != 0;
            Reply(new XcmpDevMgmtReply { Result = ResultCodes.Success }, state);
        }

        internal void VerInfo(VerInfoDeviceType type, ushort address, object state)
        {
            if (address == GobAddress)
            {
                Reply(new XcmpVersionInfoReply
                {
                    Result = ResultCodes.Success,
                    Value = type == VerInfoDeviceType.HardwareVerInfo ? GobHWVer : GobFWVer
                }, state);
            }
        }

        internal void DataRequest(DataTransferFunction function, DataProtocol protocol, byte sessionID, ushort address, byte[] data, object state)
        {
            if (address != GobAddress)
            {
                return;
            }
            var reply = new XcmpDataReply { Function = function, SessionID = sessionID, Result = ResultCodes.Success };
            if (function == DataTransferFunction.START_SESSION)
            {
                if (protocol == DataProtocol.GOB_PROTOCOL)
                {
                    if (++_lastSession == 0)
                    {
                        _lastSession = 1;
                    }
                    _session = reply.SessionID = _lastSession;
                }
                else
                {
                    reply.Result = ResultCodes.Failure;
                }
            }
            else if (function == DataTransferFunction.QUIET_STOP_SESSION)
            {
                _session = 0;
            }
            else if (function == DataTransferFunction.XCMP_TEST)
            {
                var result = (SelfTestType)data[0] == SelfTestType.RDM_SELF_TEST_TYPE_ACCELEROMETER ? AccelerometerResult : SerialFlashResult;
                reply.Result = result == 0 ? ResultCodes.Success : ResultCodes.Failure;
            }
            Reply(reply, state);
        }

        internal void DataBroadcast(byte sessionID, GobFlashMessageType type, ushort address, byte[] data)
        {
            if (address != GobAddress || sessionID == 0 || sessionID != _session)
            {
                return;
            }
            if (type == GobFlashMessageType.SEND_HEX)
            {
                var records = HexRecords(Encoding.UTF8.GetString(data));
                if (records == null)
                {
                    Broadcast((byte)GobFlashMessageType.SEND_FLASH_WRITE_FAIL);
                    return;
                }
                if (_hexSession != sessionID)
                {
                    Hex.Clear();
                    _hexSession = sessionID;
                }
                Hex.Add(records);
                Broadcast((byte)GobFlashMessageType.READY_TO_RECEIVE_HEX);
            }
            else if (type == GobFlashMessageType.SET_INSTALL_FIRMWARE)
            {
                ActiveApp = (StartVectorAddress)BitConverter.ToUInt32(Util.ReverseBytes(data), 0);
                Broadcast((byte)GobFlashMessageType.END_SESSION);
            }
            else if (type == GobFlashMessageType.START_FACTORY_MODE)
            {
                Broadcast(0x10, (byte)FactoryTest.RADIO, SerialFlashResult, 0x02, AccelerometerResult);
            }
        }

        /// <summary>
        /// Splits a chunk of concatenated Intel HEX lines into its records; null when any part is
        /// not a record with a right length and checksum.
        /// </summary>
        private static string[] HexRecords(string chunk)
        {
            if (!chunk.StartsWith(":"))
            {
                return null;
            }
            var records = chunk.Substring(1).Split(':');
            foreach (var record in records)
            {
                if (record.Length < 10 || record.Length % 2 != 0)
                {
                    return null;
                }
                int sum = 0;
                for (int i = 0; i < record.Length; i += 2)
                {
                    byte b;
                    if (!byte.TryParse(record.Substring(i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out b))
                    {
                        return null;
                    }
                    sum += b;
                }
                if (Convert.ToInt32(record.Substring(0, 2), 16) * 2 + 10 != record.Length || (sum & 0xFF) != 0)
                {
                    return null;
                }
            }
            return records.Select(r => ":" + r).ToArray();
        }

        private void Broadcast(params byte[] payload)
        {
            Reply(new XcmpDataBroadcast { DataPayload = new XcmpDataPayload { SessionID = _session, Payload = payload } }, null);
        }

        private void Reply(XcmpMessage message, object state)
        {
            Link?.Deliver(message, state);
        }
    }
}
