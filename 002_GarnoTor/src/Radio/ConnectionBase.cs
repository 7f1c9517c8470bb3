using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using GarnoTor.Device;
using SyvaTo.Manager.XNL_XCMP;
using XcmpProtocol;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("GarnoTor.Tests")]

namespace Radio
{
    /// <summary>
    /// The XNL link to a radio and the XCMP requests carried on it. The transport sends what is
    /// queued in msgOut and hands every received buffer to HandleXnlMsg. Connecting runs: master
    /// status, auth key request and reply, connection request and reply, system map, then the
    /// device init status exchange, after which Connected fires.
    /// </summary>
    public abstract class ConnectionBase
    {
        /// <summary>
        /// The authentication key: four TEA key words in hex, a fifth replacing the delta, from the
        /// GARNOTOR_XNL_KEY environment variable. Unset, the radio's value is sent back as it came.
        /// </summary>
        public static uint[] AuthKey = ReadKey(Environment.GetEnvironmentVariable("GARNOTOR_XNL_KEY"));

        private static readonly Encoding latin1 = Encoding.GetEncoding(28591);

        protected IPEndPoint netEP;
        protected CStatus status;
        protected AutoResetEvent resetEvent;
        protected MsgList msgOut;
        private byte lastRequest;

        public XCMPDataProgramm DataProgramm = new XCMPDataProgramm();
        public event MyEventHandler Connected;
        public event XCMPReplyEventHandler StatusReplyReceived;
        public event XCMPReplyEventHandler VersionReplyReceived;

        protected ConnectionBase()
        {
            status = new CStatus();
            resetEvent = new AutoResetEvent(false);
            msgOut = new MsgList(resetEvent);
        }

        public abstract void Dispose();

        protected abstract void SysMapMsgHandler(ref CXNLMsg recvXnlMsg);

        public void RequestStatus(XCMP_RSTAT_CONDITION condition)
        {
            SendXcmp(EXcmpOpcode.RSTATUS, (byte)condition);
        }

        public void RequestVersionInfo(XCMP_VERINFO_TYPE type)
        {
            SendXcmp(EXcmpOpcode.VERINFO, (byte)type);
        }

        /// <summary>
        /// Addressed to the option board found in the system map.
        /// </summary>
        public void RequestDeviceManagement(XCMP_Device_Management_Request_Function function)
        {
            SendXcmp(EXcmpOpcode.DEVMGMTREQ, (byte)function, (byte)(status.optionBoardXNLAddress >> 8), (byte)status.optionBoardXNLAddress);
        }

        /// <summary>
        /// DATAREQ: function, protocol, address type, address size, IPv4 address, port, data
        /// length and data, numbers big-endian. The board answers in a DATABRDCST of the same layout.
        /// </summary>
        public void SendData(byte[] data, XCMP_DATA_FUNCTION function, XCMP_DATA_PROTOCOLVER protocol, ushort port, uint address)
        {
            lastRequest = data[0];
            byte[] args = new byte[12 + data.Length];
            args[0] = (byte)function;
            args[1] = (byte)protocol;
            args[2] = (byte)RemoteAddressType.IPv4Address;
            args[3] = 4;
            PutUInt16(args, 4, (ushort)(address >> 16));
            PutUInt16(args, 6, (ushort)address);
            PutUInt16(args, 8, port);
            PutUInt16(args, 10, (ushort)data.Length);
            Array.Copy(data, 0, args, 12, data.Length);
            SendXcmp(EXcmpOpcode.DATAREQ, args);
        }

        /// <summary>
        /// Ends the exchange: nothing queued is sent any more and no request is repeated.
        /// </summary>
        public void EndExchange()
        {
            msgOut.Clear();
            status.Authorized = false;
        }

        /// <summary>
        /// The buffer may hold several frames back to back; it is cleared once they are handled,
        /// so a zero length ends the next pass.
        /// </summary>
        public void HandleXnlMsg(ref CXNLMsg recvXnlMsg)
        {
            byte[] buf = recvXnlMsg.buf;
            int offset = 0;
            while (offset + CXNLMsg.XCMP_PACKET_OFFSET <= buf.Length)
            {
                int length = ((buf[offset] << 8) | buf[offset + 1]) + 2;
                if (length < CXNLMsg.XCMP_PACKET_OFFSET || offset + length > buf.Length)
                {
                    break;
                }
                byte[] frame = new byte[length];
                Array.Copy(buf, offset, frame, 0, length);
                HandleFrame(new CXNLMsg(frame, recvXnlMsg.epXNL));
                offset += length;
            }
            Array.Clear(buf, 0, buf.Length);
        }

        public string LogMsg(ref CXNLMsg msg, string text)
        {
            return text + " " + (XNL_MESSAGE)msg.XNLOpcode + " " + BitConverter.ToString(msg.buf, 0, Math.Min(msg.MsgLength + 2, msg.buf.Length));
        }

        /// <summary>
        /// A request still unacknowledged after 500 ms is sent again, up to its count.
        /// </summary>
        protected void XNLSendTimer(object state)
        {
            CXNLMsg msg = (CXNLMsg)state;
            status.ValidateAckMsg(msg);
            if (--msg.count > 0)
            {
                msgOut.Add(msg);
            }
        }

        private void HandleFrame(CXNLMsg msg)
        {
            byte[] buf = msg.buf;
            switch ((XNL_MESSAGE)msg.XNLOpcode)
            {
                case XNL_MESSAGE.XNL_MASTER_STATUS_BRDCAST:
                    status.masterXNLAddress = msg.XNLSourceAddress;
                    SendXnl(XNL_MESSAGE.XNL_AUTH_KEY_REQ, 0, 0, status.masterXNLAddress, 0, new byte[0]);
                    break;
                case XNL_MESSAGE.XNL_AUTH_KEY_REPLY:
                    // Temporary address, then the 8-byte value to encrypt.
                    status.mainXNLAddress = msg.GetUInt16FromBuf(14);
                    status.keyWord1 = msg.GetUInt32FromBuf(16);
                    status.keyWord2 = msg.GetUInt32FromBuf(20);
                    uint v0 = status.keyWord1, v1 = status.keyWord2;
                    if (AuthKey != null)
                    {
                        Encrypt(ref v0, ref v1, AuthKey);
                    }
                    // Preferred address 0, device type 0x0A, authentication index 1, the answer.
                    byte[] request = new byte[12];
                    request[2] = 0x0A;
                    request[3] = 0x01;
                    PutUInt16(request, 4, (ushort)(v0 >> 16));
                    PutUInt16(request, 6, (ushort)v0);
                    PutUInt16(request, 8, (ushort)(v1 >> 16));
                    PutUInt16(request, 10, (ushort)v1);
                    SendXnl(XNL_MESSAGE.XNL_CONNECTION_REQUEST, 0, 0, status.masterXNLAddress, 0, request);
                    break;
                case XNL_MESSAGE.XNL_CONNECTION_REPLY:
                    // Result (1 is success), transaction base, address, logical address.
                    if (buf[14] == 1)
                    {
                        status.transactionIdBase = buf[15];
                        status.mainXNLAddress = msg.GetUInt16FromBuf(16);
                        status.logicalAddress = msg.GetUInt16FromBuf(18);
                        status.Authorized = true;
                    }
                    break;
                case XNL_MESSAGE.XNL_SYSMAP_BRDCST:
                    SysMapMsgHandler(ref msg);
                    break;
                case XNL_MESSAGE.XNL_DATA_MSG:
                    SendXnl(XNL_MESSAGE.XNL_DATA_MSG_ACK, buf[4], msg.XNLFlag, msg.XNLSourceAddress, msg.XNLTrans, new byte[0]);
                    HandleXcmp(msg);
                    break;
                case XNL_MESSAGE.XNL_DATA_MSG_ACK:
                    status.ValidateAckMsg(msg);
                    break;
            }
        }

        private void HandleXcmp(CXNLMsg msg)
        {
            byte[] buf = msg.buf;
            int end = CXNLMsg.XCMP_PACKET_OFFSET + msg.PayloadLength;
            switch ((EXcmpOpcode)msg.XCMPOpcode)
            {
                case EXcmpOpcode.DEVINITSTS:
                    // XCMP version, init type (0 status, 2 complete), device type, status, descriptor.
                    if (buf[20] == 0)
                    {
                        SendXcmp(EXcmpOpcode.DEVINITSTS, buf[16], buf[17], buf[18], buf[19], 0x00, 0x0A, 0x00, 0x00, 0x00);
                    }
                    else if (buf[20] == 2)
                    {
                        Connected?.Invoke(this, null);
                    }
                    break;
                case EXcmpOpcode.RSTATUSR:
                    // Result, condition, then the value big-endian.
                    uint value = 0;
                    for (int i = 18; i < end; i++)
                    {
                        value = (value << 8) | buf[i];
                    }
                    status.mainRadioID = value;
                    StatusReplyReceived?.Invoke(this, msg.XCMPReplyResult, value);
                    break;
                case EXcmpOpcode.VERINFOR:
                    // One char a byte, so the version strings keep every code below 256.
                    string version = end > 17 ? latin1.GetString(buf, 17, end - 17).TrimEnd('\0') : null;
                    VersionReplyReceived?.Invoke(this, msg.XCMPReplyResult, version);
                    break;
                case EXcmpOpcode.DATAREP:
                    // A refused request gets the error reply of the request it carried.
                    if (msg.XCMPReplyResult != XCMPReplyResult.Success)
                    {
                        DataProgramm.OnReply(this, 0, new byte[] { (byte)CPackets.EProgrammReplyAction.error }, lastRequest);
                    }
                    break;
                case EXcmpOpcode.DATABRDCST:
                    int size = buf[19];
                    uint address = 0;
                    for (int i = 0; i < size; i++)
                    {
                        address = (address << 8) | buf[20 + i];
                    }
                    byte[] data = new byte[msg.GetUInt16FromBuf(22 + size)];
                    Array.Copy(buf, 24 + size, data, 0, data.Length);
                    DataProgramm.OnReply(this, address, data, lastRequest);
                    break;
            }
        }

        private void SendXcmp(EXcmpOpcode opcode, params byte[] args)
        {
            byte[] payload = new byte[2 + args.Length];
            PutUInt16(payload, 0, (ushort)opcode);
            Array.Copy(args, 0, payload, 2, args.Length);
            msgOut.Add(new CXNLMsg(netEP, status, payload));
        }

        private void SendXnl(XNL_MESSAGE opcode, byte protocol, byte flag, ushort destination, ushort transaction, byte[] payload)
        {
            byte[] buf = new byte[CXNLMsg.XCMP_PACKET_OFFSET + payload.Length];
            PutUInt16(buf, 0, (ushort)(buf.Length - 2));
            PutUInt16(buf, 2, (ushort)opcode);
            buf[4] = protocol;
            buf[5] = flag;
            PutUInt16(buf, 6, destination);
            PutUInt16(buf, 8, status.mainXNLAddress);
            PutUInt16(buf, 10, transaction);
            PutUInt16(buf, 12, (ushort)payload.Length);
            Array.Copy(payload, 0, buf, CXNLMsg.XCMP_PACKET_OFFSET, payload.Length);
            msgOut.Add(new CXNLMsg(buf, netEP));
        }

        private static void PutUInt16(byte[] buf, int offset, ushort value)
        {
            buf[offset] = (byte)(value >> 8);
            buf[offset + 1] = (byte)value;
        }

        private static void Encrypt(ref uint v0, ref uint v1, uint[] key)
        {
            uint delta = key.Length > 4 ? key[4] : 0x9E3779B9, sum = 0;
            for (int i = 0; i < 32; i++)
            {
                sum += delta;
                v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
            }
        }

        private static uint[] ReadKey(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            string[] words = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return Array.ConvertAll(words, w => uint.Parse(w, NumberStyles.HexNumber));
        }
    }

    /// <summary>
    /// The board's answers to the data requests, by their reply code. An error reply goes to the
    /// event of the request it answers (reply code = request code + 0x40).
    /// </summary>
    public class XCMPDataProgramm
    {
        public event XCMPDataProgrammReadEventHandler ReadReceived;
        public event XCMPDataProgrammWriteEventHandler WriteReceived;
        public event XCMPDataProgrammFwWriteEventHandler FwWriteReceived;
        public event XCMPDataProgrammFwEndWriteEventHandler FwEndWriteReceived;

        internal void OnReply(object sender, uint source, byte[] reply, byte request)
        {
            bool ok = reply[0] != (byte)CPackets.EProgrammReplyAction.error;
            byte code = ok ? reply[0] : (byte)(request + 0x40);
            switch ((CPackets.EProgrammReplyAction)code)
            {
                case CPackets.EProgrammReplyAction.read:
                    byte[] data = new byte[ok ? reply.Length - 1 : 0];
                    Array.Copy(reply, 1, data, 0, data.Length);
                    ReadReceived?.Invoke(sender, source, data);
                    break;
                case CPackets.EProgrammReplyAction.write:
                    WriteReceived?.Invoke(sender, source, ok ? FriendlyProgrammWriteResult.OK : FriendlyProgrammWriteResult.Error);
                    break;
                case CPackets.EProgrammReplyAction.fw_start_write:
                case CPackets.EProgrammReplyAction.fw_write:
                    // Next block index (offset / 256) and the code for that block.
                    if (ok)
                    {
                        FwWriteReceived?.Invoke(sender, source, reply[1] << 8, FriendlyProgrammFwWriteResult.OK, reply[2]);
                    }
                    else
                    {
                        FwWriteReceived?.Invoke(sender, source, 0, FriendlyProgrammFwWriteResult.Error, 0);
                    }
                    break;
                case CPackets.EProgrammReplyAction.fw_close_write:
                    FwEndWriteReceived?.Invoke(sender, source, ok ? FriendlyProgrammFwWriteResult.OK : FriendlyProgrammFwWriteResult.Error);
                    break;
            }
        }
    }
}
