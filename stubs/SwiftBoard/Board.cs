// Stand-in for a Swift option board on its radio (a device): answers the program's CPackets
// requests from its codeplug, password and firmware state, all computed from what it is sent.
using System;
using System.IO;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using Req = GarnoTor.Device.CPackets.EProgrammRequestAction;
using Rep = GarnoTor.Device.CPackets.EProgrammReplyAction;

namespace SwiftBoard
{
    public class Board
    {
        public string HardwareVersion;
        public string FirmwareVersion;
        public uint RadioId;
        public string Name;
        public string Password;
        public byte[] Codeplug;
        public string CodeplugOut;
        public string FirmwareOut;

        private readonly object sync = new object();
        private readonly Random random = new Random();
        private MemoryStream firmware;
        private int block;
        private byte sequence;

        public byte Model
        {
            get { return Codeplug[16]; }
        }

        /// <summary>
        /// One request packet, as CPackets builds it, to the reply packet (code first), or null.
        /// </summary>
        public byte[] Handle(byte[] request)
        {
            lock (sync)
            {
                if (request == null || request.Length == 0)
                    return null;
                Req action = (Req)request[0];
                Console.WriteLine("<- {0} ({1} bytes)", action, request.Length);
                byte[] reply = Answer(action, request);
                if (reply != null)
                    Console.WriteLine("-> {0} ({1} bytes)", action == Req.find ? "found" : ((Rep)reply[0]).ToString(), reply.Length);
                return reply;
            }
        }

        private byte[] Answer(Req action, byte[] request)
        {
            switch (action)
            {
                case Req.find:
                    return Find();
                case Req.password:
                    return PasswordMatches(request) ? new byte[] { (byte)Rep.password } : Error();
                case Req.read:
                    return WithCodeplug(Rep.read);
                case Req.nrf_read:
                    return WithCodeplug(Rep.nrf_read);
                case Req.write:
                    return Keep(request) ? new byte[] { (byte)Rep.write } : Error();
                case Req.nrf_write:
                    return new byte[] { (byte)Rep.nrf_write, Status(Keep(request)) };
                case Req.fw_open_write:
                    Begin();
                    return new byte[] { (byte)Rep.fw_write, (byte)block, sequence };
                case Req.nrf_fw_open_write:
                    Begin();
                    return new byte[] { (byte)Rep.nrf_open_fw_write, 0, (byte)block, sequence };
                case Req.fw_write:
                    return Block(request) ? new byte[] { (byte)Rep.fw_write, (byte)block, sequence } : Error();
                case Req.nrf_fw_write:
                    return new byte[] { (byte)Rep.nrf_fw_write, Status(Block(request)), (byte)block, sequence };
                case Req.fw_close_write:
                    return End(request) ? new byte[] { (byte)Rep.fw_close_write } : Error();
                case Req.nrf_fw_close_write:
                    return new byte[] { (byte)Rep.nrf_fw_close_write, Status(End(request)) };
                case Req.reset:
                case Req.nrf_reset:
                    Console.WriteLine("   reset");
                    firmware = null;
                    return null;
            }
            return Error();
        }

        private static byte[] Error()
        {
            return new byte[] { (byte)Rep.error };
        }

        private static byte Status(bool ok)
        {
            return (byte)(ok ? 0 : 1);
        }

        /// <summary>
        /// Name in bytes 0..15, model at 16, password flag at 20.
        /// </summary>
        private byte[] Find()
        {
            byte[] reply = new byte[21];
            int offset = 0;
            Helper.WriteUTF8(reply, ref offset, Name ?? ((EModels)Model).ToString(), 16);
            reply[16] = Model;
            reply[20] = (byte)(string.IsNullOrEmpty(Password) ? 0 : 1);
            return reply;
        }

        private bool PasswordMatches(byte[] request)
        {
            if (string.IsNullOrEmpty(Password))
                return true;
            MemoryStream ms = new MemoryStream();
            Helper.WriteUTF8(ms, Password, 16);
            byte[] expected = ms.ToArray();
            if (request.Length != 1 + expected.Length)
                return false;
            for (int i = 0; i < expected.Length; i++)
                if (request[1 + i] != expected[i])
                    return false;
            return true;
        }

        private byte[] WithCodeplug(Rep code)
        {
            byte[] reply = new byte[1 + Codeplug.Length];
            reply[0] = (byte)code;
            Codeplug.CopyTo(reply, 1);
            return reply;
        }

        /// <summary>
        /// Keeps the codeplug after the 4-byte header when it has the held one's length and model.
        /// </summary>
        private bool Keep(byte[] request)
        {
            if (request.Length != 4 + Codeplug.Length || request[4 + 16] != Model)
            {
                Console.WriteLine("   codeplug refused: {0} bytes, model {1}", request.Length - 4, request.Length > 20 ? request[20] : -1);
                return false;
            }
            Codeplug = new byte[request.Length - 4];
            Array.Copy(request, 4, Codeplug, 0, Codeplug.Length);
            Console.WriteLine("   codeplug written: model {0} ({1}), {2} bytes", Model, (EModels)Model, Codeplug.Length);
            Console.WriteLine("   " + BitConverter.ToString(Codeplug).Replace("-", ""));
            if (CodeplugOut != null)
            {
                File.WriteAllBytes(CodeplugOut, Codeplug);
                Console.WriteLine("   saved to " + CodeplugOut);
            }
            return true;
        }

        private void Begin()
        {
            firmware = new MemoryStream();
            block = 0;
            NextSequence();
            Console.WriteLine("   firmware begin");
        }

        /// <summary>
        /// The sequence byte is the Coder key of the next block; 128 words from it stay in the table.
        /// </summary>
        private void NextSequence()
        {
            sequence = (byte)random.Next(129);
        }

        /// <summary>
        /// Index, CRC16 of the plain 256 bytes (LE), then the bytes coded with the sequence sent.
        /// </summary>
        private bool Block(byte[] request)
        {
            if (firmware == null || request.Length != 260 || request[1] != (byte)block)
            {
                Console.WriteLine("   block refused: {0} bytes, index {1}, expected {2}", request.Length, request.Length > 1 ? request[1] : -1, block);
                return false;
            }
            byte[] data = new byte[256];
            Array.Copy(request, 4, data, 0, 256);
            Helper.Coder(ref data, sequence);
            ushort crc = (ushort)Helper.calc_crc16(data);
            if (crc != Helper.ReadLeUInt16(request, 2))
            {
                Console.WriteLine("   block {0}: CRC {1:X4} != {2:X4}", block, crc, Helper.ReadLeUInt16(request, 2));
                return false;
            }
            firmware.Write(data, 0, data.Length);
            block++;
            NextSequence();
            return true;
        }

        /// <summary>
        /// Block count at 1, CRC16 of the whole image (LE) at 2.
        /// </summary>
        private bool End(byte[] request)
        {
            if (firmware == null || request.Length != 4)
                return false;
            byte[] image = firmware.ToArray();
            ushort crc = (ushort)Helper.calc_crc16(image);
            bool ok = request[1] == (byte)block && crc == Helper.ReadLeUInt16(request, 2);
            Console.WriteLine("   firmware end: {0} bytes, {1} blocks, CRC {2:X4}, sent {3:X4}: {4}",
                image.Length, block, crc, Helper.ReadLeUInt16(request, 2), ok ? "accepted" : "refused");
            if (ok && FirmwareOut != null)
            {
                File.WriteAllBytes(FirmwareOut, image);
                Console.WriteLine("   saved to " + FirmwareOut);
            }
            firmware = null;
            return ok;
        }
    }
}
