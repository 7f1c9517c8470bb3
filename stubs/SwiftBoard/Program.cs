// Stand-in for a Swift option board on its radio (a device), as a console program: the board
// answers on UDP 3836 (LAN and NRF paths) and, through its radio's XNL side, on TCP 8002 (USB path).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace SwiftBoard
{
    public static class Program
    {
        const int LAN_PORT = 3836;
        const int RADIO_PORT = 8002;

        const string Usage = "SwiftBoard.exe --codeplug FILE [--password PW] [--hw VERSION] [--fw VERSION]"
            + " [--radio-id ID] [--bind ADDRESS] [--name NAME] [--codeplug-out FILE] [--firmware-out FILE]\n"
            + "  versions take \\uXXXX escapes; UDP listens on every address (broadcast), TCP on ADDRESS";

        public static int Main(string[] args)
        {
            Board board = new Board { HardwareVersion = "", FirmwareVersion = "", RadioId = 1,
                CodeplugOut = "written.codeplug", FirmwareOut = "received.fw" };
            IPAddress address = IPAddress.Any;
            try
            {
                for (int i = 0; i < args.Length; i += 2)
                {
                    string value = args[i + 1];
                    switch (args[i])
                    {
                        case "--codeplug": board.Codeplug = File.ReadAllBytes(value); break;
                        case "--password": board.Password = value; break;
                        case "--hw": board.HardwareVersion = Regex.Unescape(value); break;
                        case "--fw": board.FirmwareVersion = Regex.Unescape(value); break;
                        case "--radio-id": board.RadioId = value.StartsWith("0x") ? Convert.ToUInt32(value, 16) : uint.Parse(value); break;
                        case "--bind": address = IPAddress.Parse(value); break;
                        case "--name": board.Name = value; break;
                        case "--codeplug-out": board.CodeplugOut = value; break;
                        case "--firmware-out": board.FirmwareOut = value; break;
                        default: throw new ArgumentException(args[i]);
                    }
                }
                if (board.Codeplug == null || board.Codeplug.Length < 17)
                    throw new ArgumentException("--codeplug");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            Console.WriteLine("board: model {0}, codeplug {1} bytes, password {2}, hw \"{3}\", fw \"{4}\", radio id {5}",
                board.Model, board.Codeplug.Length, string.IsNullOrEmpty(board.Password) ? "none" : "set",
                Escape(board.HardwareVersion), Escape(board.FirmwareVersion), board.RadioId);

            Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            udp.EnableBroadcast = true;
            udp.Bind(new IPEndPoint(IPAddress.Any, LAN_PORT));
            Thread lan = new Thread(() => Serve(board, udp));
            lan.Start();
            Console.WriteLine("UDP {0} listening", LAN_PORT);

            new XnlRadio(board, address, RADIO_PORT).Start();
            Console.WriteLine("TCP {0}:{1} listening", address, RADIO_PORT);
            lan.Join();
            return 0;
        }

        private static string Escape(string text)
        {
            string escaped = "";
            foreach (char c in text)
                escaped += c < ' ' || c > '~' ? "\\u" + ((int)c).ToString("X4") : c.ToString();
            return escaped;
        }

        private static void Serve(Board board, Socket udp)
        {
            byte[] buffer = new byte[2048];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int length = udp.ReceiveFrom(buffer, ref from);
                Console.WriteLine("UDP from {0}", from);
                byte[] request = new byte[length];
                Array.Copy(buffer, request, length);
                byte[] reply = board.Handle(request);
                if (reply != null)
                    udp.SendTo(reply, from);
            }
        }
    }
}
