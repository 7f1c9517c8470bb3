using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using SwiftBoard;
using SyvaTo.Manager.XNL_XCMP;
using Xunit;

namespace GarnoTor.Tests
{
    // The USB path: the XNL/XCMP link against the board stand-in's radio on 127.0.0.1:8002 (the
    // port TcpConnection takes), and the link's branches fed frames directly.
    public class LinkTests
    {
        const string Ip = "127.0.0.1";
        /// <summary>
        /// Requests sent to this address are answered; Address + 1 is refused, as
        /// Link_RefusalsReachTheEventOfTheirRequest checks.
        /// </summary>
        const uint Address = 0x0C012345;
        /// <summary>
        /// One Board shared by every test in the class. A write changes its Codeplug, so tests
        /// compare against its current Codeplug, not the starting channel 21.
        /// </summary>
        static readonly Board board = new Board
        {
            HardwareVersion = "hw 1.0", FirmwareVersion = "\x00A0F342", RadioId = 0x012345, Codeplug = DeviceTests.Render(Device(21))
        };

        static LinkTests()
        {
            // Runs once, before the first test here touches the class; the radio then listens on
            // 8002 for all of them.
            new XnlRadio(board, IPAddress.Loopback, 8002).Start();
        }

        /// <summary>
        /// A UsbAgentTransfer codeplug that varies only in its NRF channel, so the channel read
        /// back tells which codeplug the board holds.
        /// </summary>
        static BaseDevice Device(byte channel)
        {
            return new CSwiftUsbAgentTransfer
            {
                ModelInfo = new CModelInfo { Model = EModels.UsbAgentTransfer, CodeplugVer = 1, SoftVerNumber = "1.0" },
                ProgDateTimeInfo = new CProgDateTimeInfo { ProgrDateTime = new DateTime(2020, 1, 2, 3, 4, 5) },
                NrfConfig = new CNrfConfig { Channel = channel }
            };
        }

        static byte Channel(BaseDevice device)
        {
            return ((CSwiftTransfer)device).NrfConfig.Channel;
        }

        // A dialog that hangs (e.g. on a time-out message box) ends the run rather than blocking it.
        static DialogResult Show(Connection.ConnectForm form)
        {
            // A threading timer, since the UI thread is inside ShowDialog; it fires once after 60
            // s and ends the process. The session is disposed whatever the dialog returns, so its
            // connection does not carry into the next test.
            using (new System.Threading.Timer(_ => Environment.FailFast("LinkTests: dialog hung"), null, 60000, -1))
            {
                try
                {
                    return form.ShowDialog();
                }
                finally
                {
                    form.Session.Dispose();
                }
            }
        }

        static object Next(BlockingCollection<object> got)
        {
            object value;
            Assert.True(got.TryTake(out value, 5000), "no event");
            return value;
        }

        /// <summary>
        /// Hooks every reply event to the collection, then waits for Connected, so the test's
        /// requests go only to a connected link.
        /// </summary>
        static Transport.TcpConnection Connect(BlockingCollection<object> got)
        {
            var link = new Transport.TcpConnection(Ip);
            link.Connected += (s, e) => got.Add("connected");
            link.StatusReplyReceived += (s, r, v) => got.Add(v);
            link.VersionReplyReceived += (s, r, v) => got.Add(v);
            link.DataProgramm.ReadReceived += (s, a, d) => got.Add(d);
            link.DataProgramm.WriteReceived += (s, a, r) => got.Add(r);
            link.DataProgramm.FwWriteReceived += (s, a, o, r, c) => got.Add(r);
            Assert.Equal("connected", Next(got));
            return link;
        }

        [Fact]
        public void Link_ConnectsThenGivesRadioIdVersionsAndTheBoardsCodeplug()
        {
            var got = new BlockingCollection<object>();
            var link = Connect(got);
            try
            {
                // Each request's reply is the next item taken: the radio id as a uint, the two
                // version strings, then the board's codeplug for a read packet sent to Address.
                link.RequestStatus(XCMP_RSTAT_CONDITION.RadioID);
                Assert.Equal(0x012345u, Next(got));
                link.RequestVersionInfo(XCMP_VERINFO_TYPE.OptionBoardFirmwareVersion);
                Assert.Equal("\x00A0F342", Next(got));
                link.RequestVersionInfo(XCMP_VERINFO_TYPE.OptionBoardHardwareVersion);
                Assert.Equal("hw 1.0", Next(got));
                link.SendData(CPackets.GetReadPacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, Address);
                Assert.Equal(board.Codeplug, (byte[])Next(got));
            }
            finally
            {
                link.Dispose();
            }
        }

        [Fact]
        public void Link_RefusalsReachTheEventOfTheirRequest()
        {
            var got = new BlockingCollection<object>();
            var link = Connect(got);
            try
            {
                // Another radio's address: the radio refuses the request, the read gets no data.
                link.SendData(CPackets.GetReadPacket(), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, Address + 1);
                Assert.Empty((byte[])Next(got));
                // The board's error reply to a codeplug it can't take, and to a block with no open.
                link.SendData(new byte[] { (byte)CPackets.EProgrammRequestAction.write, 0, 0, 0, 1 }, XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, Address);
                Assert.Equal(FriendlyProgrammWriteResult.Error, Next(got));
                link.SendData(CPackets.GetFwWritePacket(new byte[256], 0, 0), XCMP_DATA_FUNCTION.SingleDataUnit, XCMP_DATA_PROTOCOLVER.RawData, 4004, Address);
                Assert.Equal(FriendlyProgrammFwWriteResult.Error, Next(got));
            }
            finally
            {
                link.Dispose();
            }
        }

        [Fact]
        public void ReadByUsb_OpensTheBoardsCodeplug()
        {
            var form = new SyvaTo.Manager.User.Usb.FormUSB(Ip);
            Assert.Equal(DialogResult.OK, Show(form));
            // Compares channels of the codeplug the form read and the board's current one, which
            // another test's write may have changed.
            Assert.Equal(Channel(BaseDevice.OnReadData(board.Codeplug)), Channel(form.mUsbDevice));
        }

        [Fact]
        public void WriteByUsb_TheBoardKeepsTheEditedCodeplug()
        {
            // Channel 42 differs from the starting 21, so finding 42 in the board's Codeplug shows
            // the write replaced it.
            var form = new Programming.DeviceWriteForm(Ip, Device(42));
            Assert.Equal(DialogResult.OK, Show(form));
            Assert.Equal(42, Channel(BaseDevice.OnReadData(board.Codeplug)));
        }

        [Fact]
        public void FirmwareByUsb_ImagePickedByFirmwareVersionReachesTheBoard()
        {
            string file = Path.GetTempFileName();
            // FirmwareOut makes the board save the received image to this file. It is reset in
            // finally, before the file is deleted.
            board.FirmwareOut = file;
            try
            {
                var form = new Firmware.FirmwareUpdateForm(Ip);
                Assert.Equal(DialogResult.OK, Show(form));
                // The form must pick the swiftUsbOB image from the board's firmware version string
                // and send exactly those bytes.
                Assert.Equal(SyvaTo.Manager.firmware.UpgradeRes.swiftUsbOB, form.firmwareImage);
                Assert.Equal(form.firmwareImage, File.ReadAllBytes(file));
            }
            finally
            {
                board.FirmwareOut = null;
                File.Delete(file);
            }
        }

        // A radio of the test's own: a frame sent in two pieces still arrives whole, and when the
        // radio closes the connection the link connects again.
        [Fact]
        public void Link_GathersASplitFrame_AndConnectsAgainWhenTheRadioCloses()
        {
            // Port 0 lets the system choose a free port; the link is built on a socket already
            // connected to the listener.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var got = new BlockingCollection<object>();
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(listener.LocalEndpoint);
            var link = new Transport.TcpConnection(socket);
            link.StatusReplyReceived += (s, r, v) => got.Add(v);
            try
            {
                using (var radio = listener.AcceptSocket())
                {
                    // The same status reply as in the HandleXnlMsg test. Sending 5 bytes, pausing
                    // 200 ms, then sending the rest makes the link receive the frame in two
                    // pieces.
                    byte[] frame = Frame(XNL_MESSAGE.XNL_DATA_MSG, 3, 6, 0x0102, 0x80, 0x0E, 0, 14, 0x01, 0x02, 0x03);
                    radio.Send(frame, 0, 5, SocketFlags.None);
                    Thread.Sleep(200);
                    radio.Send(frame, 5, frame.Length - 5, SocketFlags.None);
                    Assert.Equal(0x010203u, Next(got));
                }
                // Disposing the accepted socket closes the connection. A pending connection on the
                // listener within 5 s (the argument is in microseconds) shows that the link
                // connected again.
                Assert.True(listener.Server.Poll(5000000, SelectMode.SelectRead), "no new connection");
            }
            finally
            {
                link.Dispose();
                listener.Stop();
            }
        }

        // The link with no transport: frames go in through HandleXnlMsg, msgOut is read back.
        class Probe : Radio.ConnectionBase
        {
            public MsgList Out { get { return msgOut; } }
            public CStatus Status { get { return status; } }
            public override void Dispose() { }
            protected override void SysMapMsgHandler(ref CXNLMsg recvXnlMsg) { }
            public void Tick(CXNLMsg msg) { XNLSendTimer(msg); }
            public void Feed(params byte[][] frames)
            {
                var msg = new CXNLMsg { buf = new byte[1024] };
                frames.SelectMany(f => f).ToArray().CopyTo(msg.buf, 0);
                HandleXnlMsg(ref msg);
            }
        }

        /// <summary>
        /// Builds one 14-byte header and the payload. The header holds a two-byte length of 12 +
        /// payload, which counts every byte after the length field; the opcode; a 1; the flag;
        /// 0x0022; the source; the transaction; and the payload length. For example, a 3-byte
        /// payload gives length 15 and a 17-byte frame. Lengths are written into one byte, so
        /// payloads stay under 244 bytes.
        /// </summary>
        static byte[] Frame(XNL_MESSAGE opcode, byte flag, ushort source, ushort trans, params byte[] payload)
        {
            byte[] head = { 0, (byte)(12 + payload.Length), 0, (byte)opcode, 1, flag, 0, 0x22,
                (byte)(source >> 8), (byte)source, (byte)(trans >> 8), (byte)trans, 0, (byte)payload.Length };
            return head.Concat(payload).ToArray();
        }

        [Fact]
        public void HandleXnlMsg_TwoFramesInOneReceive_BothAnsweredAndAcked()
        {
            var p = new Probe();
            var got = new BlockingCollection<object>();
            p.StatusReplyReceived += (s, r, v) => got.Add(v);
            p.VersionReplyReceived += (s, r, v) => got.Add(v);
            // Two data frames from 6 in one buffer: a status reply whose last three bytes give
            // 0x010203, and a version reply with flag 4.
            p.Feed(Frame(XNL_MESSAGE.XNL_DATA_MSG, 3, 6, 0x0102, 0x80, 0x0E, 0, 14, 0x01, 0x02, 0x03),
                Frame(XNL_MESSAGE.XNL_DATA_MSG, 4, 6, 0x0103, 0x80, 0x0F, 0, 0x00, (byte)'5', (byte)'3', (byte)'4', (byte)'2', 0));
            Assert.Equal(0x010203u, Next(got));
            // A leading zero stays: the version strings the firmware is picked by start with one.
            Assert.Equal("\x00005342", Next(got));
            // Each frame gets its own acknowledgement, addressed back to source 6 and carrying
            // that frame's flag and transaction: 03 with 0102, then 04 with 0103.
            Assert.Equal(new[] { "000C0306:0102", "000C0406:0103" },
                p.Out.Select(m => string.Format("{0:X4}{1:X2}{2:X2}:{3:X4}", m.XNLOpcode, m.XNLFlag, m.XNLDestinationAddress, m.XNLTrans)));
        }

        [Fact]
        public void HandleXnlMsg_ConnectSequence_AuthAnswerAddressesAndTransactions()
        {
            var p = new Probe();
            byte[] challenge = { 0, 0, 0, 0, 0, 0, 0, 0 };
            // A master status broadcast from 6 makes the link send an auth key request addressed
            // to 6.
            p.Feed(Frame(XNL_MESSAGE.XNL_MASTER_STATUS_BRDCAST, 0, 6, 0, 0, 0, 0, 1, 1, 0, 0));
            Assert.Equal(XNL_MESSAGE.XNL_AUTH_KEY_REQ, (XNL_MESSAGE)p.Out[0].XNLOpcode);
            Assert.Equal(6, p.Out[0].XNLDestinationAddress);
            // No key set: the value goes back as it came; with one (here all zero) it is TEA-encrypted.
            p.Feed(Frame(XNL_MESSAGE.XNL_AUTH_KEY_REPLY, 0, 6, 0, new byte[] { 0, 0x21 }.Concat(challenge).ToArray()));
            // With no key, the eight challenge bytes go back unchanged after a four-byte prefix,
            // from the address 0x21 given in the reply.
            Assert.Equal(new byte[] { 0, 0, 0x0A, 1 }.Concat(challenge), p.Out[1].buf.Skip(14));
            Assert.Equal(0x21, p.Out[1].XNLSourceAddress);
            // AuthKey is static and shared by every ConnectionBase, so it is reset to null in
            // finally before any other test runs.
            Radio.ConnectionBase.AuthKey = new uint[4];
            try
            {
                p.Feed(Frame(XNL_MESSAGE.XNL_AUTH_KEY_REPLY, 0, 6, 0, new byte[] { 0, 0x21 }.Concat(challenge).ToArray()));
            }
            finally
            {
                Radio.ConnectionBase.AuthKey = null;
            }
            Assert.Equal("41EA3A0A94BAA940", string.Concat(p.Out[2].buf.Skip(18).Select(b => b.ToString("X2"))));
            // A refused connection leaves the link unauthorized; an accepted one sets base and address.
            p.Feed(Frame(XNL_MESSAGE.XNL_CONNECTION_REPLY, 0, 6, 0, 0, 9, 0, 0x30, 0x0A, 0x30));
            Assert.False(p.Status.Authorized);
            p.Feed(Frame(XNL_MESSAGE.XNL_CONNECTION_REPLY, 0, 6, 0, 1, 5, 0, 0x22, 0x0A, 0x22));
            Assert.True(p.Status.Authorized);
            // After the accepted reply, a request goes to 6 from 0x22, and its transaction's high
            // byte is the 5 the reply carried.
            p.RequestStatus(XCMP_RSTAT_CONDITION.RadioID);
            CXNLMsg request = p.Out.Last();
            Assert.Equal(new[] { 0x0006, 0x0022, 0x05 }, new[] { request.XNLDestinationAddress, request.XNLSourceAddress, request.XNLTrans >> 8 });
        }

        [Fact]
        public void XNLSendTimer_ResendsAnUnackedRequestTwiceThenGivesUp()
        {
            var p = new Probe();
            p.RequestVersionInfo(XCMP_VERINFO_TYPE.OptionBoardFirmwareVersion);
            CXNLMsg msg = p.Out[0];
            // Clear leaves Out with only what the timer sends. Three ticks give exactly two
            // resends of the same message object; the third tick sends nothing.
            p.Out.Clear();
            p.Tick(msg);
            p.Tick(msg);
            p.Tick(msg);
            Assert.Equal(2, p.Out.Count);
            Assert.All(p.Out, m => Assert.Same(msg, m));
        }
    }
}
