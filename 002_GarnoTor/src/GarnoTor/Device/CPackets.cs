/*
 * Builds the request frames sent to a device: one-byte commands, a password request, configuration
 * writes and the firmware upload sequence. A firmware upload is an open packet, then a run of
 * 260-byte chunks, then a close packet that carries the CRC of the whole image. Each nrf_* method
 * builds the same frame as its plain counterpart, with the radio-chip opcode instead. A
 * configuration write is the opcode, then three zero bytes, then the device's rendered blocks.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CPackets
    {
        /// <summary>
        /// Request opcodes use 0x5X, and each reply opcode is the request code with 0x40 added
        /// (read 0x51 -&gt; 0x91). The nrf_* codes target the second, radio chip.
        /// </summary>
        public enum EProgrammRequestAction : byte
        {
            find = 0x50,
            read = 0x51,
            write = 0x52,
            fw_open_write = 0x53,
            fw_write = 0x54,
            fw_close_write = 0x55,
            password = 0x5E,
            reset = 0x5F,

            nrf_read = 0x58,
            nrf_write = 0x59,
            nrf_fw_open_write = 0x5A,
            nrf_fw_write = 0x5B,
            nrf_fw_close_write = 0x5C,
            nrf_reset = 0x5D
        };

        /// <summary>
        /// The reset request has no reply code listed here.
        /// </summary>
        public enum EProgrammReplyAction : byte
        {
            error = 0x90,
            read = 0x91,
            write = 0x92,
            fw_start_write = 0x93,
            fw_write = 0x94,
            fw_close_write = 0x95,
            password = 0x9E,

            nrf_read = 0x98,
            nrf_write = 0x99,
            nrf_open_fw_write = 0x9A,
            nrf_fw_write = 0x9B,
            nrf_fw_close_write = 0x9C
        };

        public static byte[] GetFindPacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.find };
        }

        public static byte[] GetReadPacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.read };
        }

        public static byte[] GetNrfReadPacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.nrf_read };
        }

        /// <summary>
        /// The text goes into a field of CPassword.c_iConfigLen - 4 = 16 bytes, the same size as
        /// the field CPassword keeps at bytes 4 to 19. Here it is written without Helper.Coder,
        /// unlike CPassword.RenderParameters.
        /// </summary>
        public static byte[] GetPasswordPacket(string password)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte((byte)EProgrammRequestAction.password);
                Helper.WriteUTF8(ms, password, CPassword.c_iConfigLen - 4);
                return ms.ToArray();
            }
        }

        public static byte[] GetWritePacket(BaseDevice device)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte((byte)EProgrammRequestAction.write);
                // Three zero bytes follow the opcode, so the rendered blocks start at byte 4 of
                // the packet.
                ms.WriteByte(0);
                ms.WriteByte(0);
                ms.WriteByte(0);
                // The payload length and layout come entirely from the device's RenderParameters
                // chain, so they differ by device class.
                device.RenderParameters(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Same framing as GetWritePacket, but with the radio-chip write opcode.
        /// </summary>
        public static byte[] GetNrfWritePacket(BaseDevice device)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte((byte)EProgrammRequestAction.nrf_write);
                ms.WriteByte(0);
                ms.WriteByte(0);
                ms.WriteByte(0);
                device.RenderParameters(ms);
                return ms.ToArray();
            }
        }

        public static byte[] GetFwBeginWritePacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.fw_open_write };
        }

        public static byte[] GetNrfFwBeginWritePacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.nrf_fw_open_write };
        }

        /// <summary>
        /// Builds one 260-byte firmware chunk: opcode, the block index (offset / 256, low byte
        /// only), the CRC16 of the plain 256 bytes stored little-endian, and then the 256 bytes
        /// after Coder. nFileOffset must be a multiple of 256 with 256 bytes left in the buffer, or
        /// Array.Copy throws. Example: offset 0x0300 gives Req[1] = 3.
        /// </summary>
        public static byte[] GetFwWritePacket(byte[] pUpgradeBuf, int nFileOffset, byte nCode)
        {
            // 260 bytes are the 4-byte header plus 256 data bytes.
            byte[] Req = new byte[260];
            Req[0] = (byte)EProgrammRequestAction.fw_write;
            Req[1] = (byte)(nFileOffset >> 8);
            Helper.WriteLeUInt16(Req, 2, (ushort)Helper.calc_crc16(pUpgradeBuf, nFileOffset, 256));
            byte[] tmp = new byte[256];
            // The chunk is coded in a separate copy, so pUpgradeBuf keeps its plain bytes for
            // later chunk CRCs and for the whole-image CRC in the close packet.
            System.Array.Copy(pUpgradeBuf, nFileOffset, tmp, 0, 256);
            Helper.Coder(ref tmp, nCode);
            System.Array.Copy(tmp, 0, Req, 4, 256);
            return Req;
        }

        /// <summary>
        /// Same layout and preconditions as GetFwWritePacket, with the nrf_fw_write opcode.
        /// </summary>
        public static byte[] GetNrfFwWritePacket(byte[] pUpgradeBuf, int nFileOffset, byte nCode)
        {
            byte[] Req = new byte[260];
            Req[0] = (byte)EProgrammRequestAction.nrf_fw_write;
            Req[1] = (byte)(nFileOffset >> 8);
            Helper.WriteLeUInt16(Req, 2, (ushort)Helper.calc_crc16(pUpgradeBuf, nFileOffset, 256));
            byte[] tmp = new byte[256];
            System.Array.Copy(pUpgradeBuf, nFileOffset, tmp, 0, 256);
            Helper.Coder(ref tmp, nCode);
            System.Array.Copy(tmp, 0, Req, 4, 256);
            return Req;
        }

        /// <summary>
        /// The close packet is 4 bytes: the opcode, the offset's second byte, and the CRC16 of the
        /// whole upgrade buffer rather than of one chunk. For example, nFileOffset 0x1200 gives
        /// Req[1] = 0x12.
        /// </summary>
        public static byte[] GetFwEndWritePacket(byte[] pUpgradeBuf, int nFileOffset)
        {
            byte[] Req = new byte[4];
            Req[0] = (byte)EProgrammRequestAction.fw_close_write;
            Req[1] = (byte)(nFileOffset >> 8);
            Helper.WriteLeUInt16(Req, 2, (ushort)Helper.calc_crc16(pUpgradeBuf));
            return Req;
        }

        /// <summary>
        /// Same layout as GetFwEndWritePacket, with the radio-chip close opcode.
        /// </summary>
        public static byte[] GetNrfFwEndWritePacket(byte[] pUpgradeBuf, int nFileOffset)
        {
            byte[] Req = new byte[4];
            Req[0] = (byte)EProgrammRequestAction.nrf_fw_close_write;
            Req[1] = (byte)(nFileOffset >> 8);
            Helper.WriteLeUInt16(Req, 2, (ushort)Helper.calc_crc16(pUpgradeBuf));
            return Req;
        }

        public static byte[] GetResetDevicePacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.reset };
        }

        public static byte[] GetNrfResetDevicePacket()
        {
            return new byte[] { (byte)EProgrammRequestAction.nrf_reset };
        }
    }
}
