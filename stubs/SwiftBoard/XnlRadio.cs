// Stand-in for the radio that carries the Swift option board (a device): the radio's side of the
// XNL link on TCP (connection, system map with the board in it, acknowledgements) and its XCMP
// answers: radio status (radio ID), versions (the board's strings), device management, and data
// for the board, which Board.Handle answers. As a plain device stand-in it does not check the
// authentication answer.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SyvaTo.Manager.XNL_XCMP;

namespace SwiftBoard
{
    public class XnlRadio
    {
        const ushort RadioAddress = 0x0001;
        const ushort BoardAddress = 0x0002;
        const byte OptionBoardType = 0x07;

        private static readonly Encoding latin1 = Encoding.GetEncoding(28591);
        private readonly Board board;
        private readonly TcpListener listener;
        private int clients;

        public XnlRadio(Board board, IPAddress address, int port)
        {
            this.board = board;
            listener = new TcpListener(address, port);
        }

        public void Start()
        {
            listener.Start();
            Background(() =>
            {
                while (true)
                {
                    Socket socket = listener.AcceptSocket();
                    Background(() => new Link(this, socket).Serve());
                }
            });
        }

        private static void Background(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// One program connected: its XNL address, the radio's message flag and transaction, and
        /// the last data message taken, so a repeated one is acknowledged but not taken again.
        /// </summary>
        private class Link
        {
            private readonly XnlRadio radio;
            private readonly Socket socket;
            private readonly ushort address;
            private readonly Random random = new Random();
            private byte flag;
            private ushort transaction;
            private int last = -1;

            public Link(XnlRadio radio, Socket socket)
            {
                this.radio = radio;
                this.socket = socket;
                address = (ushort)(0x0010 + Interlocked.Increment(ref radio.clients));
            }

            public void Serve()
            {
                Console.WriteLine("XNL {0} connected, address {1:X4}", socket.RemoteEndPoint, address);
                try
                {
                    // Minor and major version, logical address, no data message sent.
                    Send(Frame(XNL_MESSAGE.XNL_MASTER_STATUS_BRDCAST, 0, 0, 0, 0, new byte[] { 0, 0, 0, 1, 0x01, 0x00, 0 }));
                    byte[] head = new byte[2];
                    while (Read(head, 0, 2))
                    {
                        byte[] buf = new byte[((head[0] << 8) | head[1]) + 2];
                        head.CopyTo(buf, 0);
                        if (buf.Length < CXNLMsg.XCMP_PACKET_OFFSET || !Read(buf, 2, buf.Length - 2))
                        {
                            break;
                        }
                        CXNLMsg msg = new CXNLMsg(buf, socket.RemoteEndPoint);
                        Console.WriteLine("XNL <- {0} {1}", (XNL_MESSAGE)msg.XNLOpcode, BitConverter.ToString(buf));
                        Handle(msg);
                    }
                }
                catch (SocketException)
                {
                }
                Console.WriteLine("XNL {0} closed", address.ToString("X4"));
                socket.Close();
            }

            private void Handle(CXNLMsg msg)
            {
                byte[] buf = msg.buf;
                switch ((XNL_MESSAGE)msg.XNLOpcode)
                {
                    case XNL_MESSAGE.XNL_AUTH_KEY_REQ:
                        // The address, then 8 bytes to encrypt.
                        byte[] reply = new byte[10];
                        random.NextBytes(reply);
                        Put(reply, 0, address);
                        Send(Frame(XNL_MESSAGE.XNL_AUTH_KEY_REPLY, 0, 0, msg.XNLSourceAddress, 0, reply));
                        break;
                    case XNL_MESSAGE.XNL_CONNECTION_REQUEST:
                        // Success, transaction base, address, logical address (the device type asked
                        // for), then the answer back.
                        byte[] answer = new byte[14];
                        answer[0] = 1;
                        answer[1] = (byte)address;
                        Put(answer, 2, address);
                        answer[4] = buf[16];
                        answer[5] = (byte)address;
                        Array.Copy(buf, 18, answer, 6, 8);
                        Send(Frame(XNL_MESSAGE.XNL_CONNECTION_REPLY, 0, 0, address, 0, answer));
                        // The system map: size, then type, number, address and auth index per device.
                        byte[] map = { 0, 3, 0x01, 0, 0, 0, 0, OptionBoardType, 1, 0, 0, 0, buf[16], 1, 0, 0, buf[17] };
                        Put(map, 4, RadioAddress);
                        Put(map, 9, BoardAddress);
                        Put(map, 14, address);
                        Send(Frame(XNL_MESSAGE.XNL_SYSMAP_BRDCST, 0, 0, 0, 0, map));
                        // Device init status: XCMP version, status, radio, no descriptor.
                        SendXcmp(transaction++, 0xB400, 0, 0, 0, 1, 0, 0x01, 0, 0, 0);
                        break;
                    case XNL_MESSAGE.XNL_DATA_MSG:
                        Send(Frame(XNL_MESSAGE.XNL_DATA_MSG_ACK, buf[4], msg.XNLFlag, msg.XNLSourceAddress, msg.XNLTrans, new byte[0]));
                        int key = (msg.XNLFlag << 16) | msg.XNLTrans;
                        if (key != last)
                        {
                            last = key;
                            Xcmp(msg);
                        }
                        break;
                }
            }

            private void Xcmp(CXNLMsg msg)
            {
                byte[] buf = msg.buf;
                ushort trans = msg.XNLTrans;
                ushort opcode = msg.XCMPOpcode;
                Board board = radio.board;
                switch (opcode)
                {
                    case 0xB400:
                        // The program's init status gets the init complete.
                        if (buf[20] == 0)
                        {
                            SendXcmp(transaction++, 0xB400, buf[16], buf[17], buf[18], buf[19], 2, 0x01, 0, 0, 0);
                        }
                        break;
                    case 0x000E:
                        if (buf[16] == (byte)XCMP_RSTAT_CONDITION.RadioID)
                        {
                            SendXcmp(trans, 0x800E, 0, buf[16], (byte)(board.RadioId >> 16), (byte)(board.RadioId >> 8), (byte)board.RadioId);
                        }
                        else
                        {
                            SendXcmp(trans, 0x800E, (byte)XCMPReplyResult.InvalidParameter, buf[16]);
                        }
                        break;
                    case 0x000F:
                        string version = buf[16] == (byte)XCMP_VERINFO_TYPE.OptionBoardFirmwareVersion ? board.FirmwareVersion
                            : buf[16] == (byte)XCMP_VERINFO_TYPE.OptionBoardHardwareVersion ? board.HardwareVersion : null;
                        if (version == null)
                        {
                            SendXcmp(trans, 0x800F, (byte)XCMPReplyResult.InvalidParameter);
                            break;
                        }
                        byte[] text = new byte[version.Length + 2];
                        latin1.GetBytes(version, 0, version.Length, text, 1);
                        SendXcmp(trans, 0x800F, text);
                        break;
                    case 0x0428:
                        Console.WriteLine("   device management {0}", (XCMP_Device_Management_Request_Function)buf[16]);
                        SendXcmp(trans, 0x8428, 0, buf[16]);
                        break;
                    case 0x041D:
                        Data(msg, board);
                        break;
                    default:
                        if ((opcode & 0xF000) != 0xB000)
                        {
                            SendXcmp(trans, (ushort)(opcode | 0x8000), (byte)XCMPReplyResult.OpcodeNotSupported);
                        }
                        break;
                }
            }

            /// <summary>
            /// Function, protocol, address type and size, address, port, length, data. Only the
            /// board's own address (the radio's, 12.x.x.x) takes it.
            /// </summary>
            private void Data(CXNLMsg msg, Board board)
            {
                byte[] buf = msg.buf;
                int size = buf[19];
                uint target = 0;
                for (int i = 0; i < size; i++)
                {
                    target = (target << 8) | buf[20 + i];
                }
                uint own = 0x0C000000u | (board.RadioId & 0x00FFFFFF);
                if (target != own)
                {
                    Console.WriteLine("   data for {0:X8}, not {1:X8}", target, own);
                    SendXcmp(msg.XNLTrans, 0x841D, (byte)XCMPReplyResult.InvalidTargetAddress, buf[16]);
                    return;
                }
                SendXcmp(msg.XNLTrans, 0x841D, 0, buf[16]);
                byte[] request = new byte[msg.GetUInt16FromBuf(22 + size)];
                Array.Copy(buf, 24 + size, request, 0, request.Length);
                byte[] answer = board.Handle(request);
                if (answer == null)
                {
                    return;
                }
                byte[] args = new byte[8 + size + answer.Length];
                Array.Copy(buf, 16, args, 0, 8 + size - 2);
                Put(args, 6 + size, (ushort)answer.Length);
                answer.CopyTo(args, 8 + size);
                SendXcmp(transaction++, 0xB41D, args);
            }

            private void SendXcmp(ushort trans, ushort opcode, params byte[] args)
            {
                byte[] payload = new byte[2 + args.Length];
                Put(payload, 0, opcode);
                args.CopyTo(payload, 2);
                Send(Frame(XNL_MESSAGE.XNL_DATA_MSG, 1, flag, address, trans, payload));
                flag = (byte)((flag + 1) & 0x07);
            }

            private byte[] Frame(XNL_MESSAGE opcode, byte protocol, byte msgFlag, ushort destination, ushort trans, byte[] payload)
            {
                byte[] buf = new byte[CXNLMsg.XCMP_PACKET_OFFSET + payload.Length];
                Put(buf, 0, (ushort)(buf.Length - 2));
                Put(buf, 2, (ushort)opcode);
                buf[4] = protocol;
                buf[5] = msgFlag;
                Put(buf, 6, destination);
                Put(buf, 8, RadioAddress);
                Put(buf, 10, trans);
                Put(buf, 12, (ushort)payload.Length);
                payload.CopyTo(buf, CXNLMsg.XCMP_PACKET_OFFSET);
                return buf;
            }

            private void Send(byte[] frame)
            {
                Console.WriteLine("XNL -> {0} {1}", (XNL_MESSAGE)((frame[2] << 8) | frame[3]), BitConverter.ToString(frame));
                socket.Send(frame);
            }

            private bool Read(byte[] buf, int offset, int count)
            {
                while (count > 0)
                {
                    int n = socket.Receive(buf, offset, count, SocketFlags.None);
                    if (n == 0)
                    {
                        return false;
                    }
                    offset += n;
                    count -= n;
                }
                return true;
            }

            private static void Put(byte[] buf, int offset, ushort value)
            {
                buf[offset] = (byte)(value >> 8);
                buf[offset + 1] = (byte)value;
            }
        }
    }
}
