/*
 * Round-trips every device codeplug class through its binary layout and checks how
 * BaseDevice.OnReadData picks, validates and refuses buffers. Make builds a device with each
 * settable block filled, Render writes it with RenderParameters, and OnReadData parses bytes back
 * into a class chosen from the model, the codeplug version and the length. Families lists each
 * class with the byte lengths of its blocks in order; each block begins with a CRC word over the
 * rest of it, so these lengths also locate the bytes to corrupt. Further tests cover the coded
 * password, XML serialization through the base type and the write packet built from a merged
 * codeplug.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using Xunit;

namespace GarnoTor.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Every made device carries this programming time; the tests compare it after parsing, and
        /// a Swift6 codeplug holds it packed at offset 24.
        /// </summary>
        internal static readonly DateTime Programmed = new DateTime(2020, 3, 15, 10, 30, 45);

        // A device of the given class with every field away from its default.
        internal static BaseDevice Make(Type type, EModels model, ushort ver, string password = "secret")
        {
            // Activator needs a public parameterless constructor on each listed class.
            var d = (BaseDevice)Activator.CreateInstance(type);
            d.ModelInfo = new CModelInfo { Model = model, CodeplugVer = ver, SoftVerNumber = "1.2.3" };
            d.ProgDateTimeInfo = new CProgDateTimeInfo { ProgrDateTime = Programmed };
            var nrf = new CNrfConfig { Channel = 77, NrfTxPower = ENrfTxPower._6dBm, NrfAirDataRate = ENrfAirDataRate._2MBPS, NrfALnaGain = ENrfALnaGain.HCURR };
            var net = new CNetConfig
            {
                NetName = "board-7", HwAddress = 0x0011223344AA, IpAddress = IPAddress.Parse("10.1.2.3"),
                IpMask = IPAddress.Parse("255.255.0.0"), GateWay = IPAddress.Parse("10.1.0.1")
            };
            var rs = new CRS232Setting
            {
                BaudRate = CRS232Setting.ERS232BaudRate._19200, TimeOut = CRS232Setting.ERS232TimeOut._512,
                TimeGuard = CRS232Setting.ERS232TimeGuard._64, DataDestinationAddress = new GarnoTor.Device.Radio(1234, 12),
                MaxPduSize = CRS232Setting.EMaxPduSize._750, ParityType = CRS232Setting.ERS232ParityType.OddParity,
                NumberOfStopBits = CRS232Setting.ERS232NumberOfStopBits._2_bit,
                CharacterLength = CRS232Setting.ERS232CharacterLength._7_bits,
                UsartMode = CRS232Setting.ERS232UsartMode.HardwareHandshaking
            };
            // These are separate checks, not an else-if chain, so a device matching several of
            // them gets every matching block; the indoor beacon takes CNrfConfigV2 with an ID
            // instead of CNrfConfig.
            if (d is CSwiftTransfer t) t.NrfConfig = nrf;
            if (d is CSwiftIndoorBeacon b)
                b.NrfConfig = new CNrfConfigV2 { ID = 0xA1B2C3, Channel = 5, NrfTxPower = ENrfTxPower._12dBm, NrfAirDataRate = ENrfAirDataRate._2MBPS, NrfALnaGain = ENrfALnaGain.HCURR };
            if (d is CSwiftAgent a) { a.NetConfig = net; a.NrfConfig = nrf; a.RS232Setting = rs; }
            if (d is CSwiftAgentV2 a2) a2.Password = new CPassword { Password = password };
            if (d is CSwiftAnalogAgent g)
            {
                g.NetConfig = net; g.RS232Setting = rs;
                g.ChannelsConfig = new CChannelsConfig();
                // All 16 channels are filled, each named with its index, and every third one is
                // enabled.
                for (int i = 0; i < 16; i++)
                    g.ChannelsConfig.Channels[i] = new CChannel { Name = "Канал " + i, Enabled = i % 3 == 0 };
                g.AudioSetting = new CAudioSetting { ADCVolume = 12, DACVolume = -5 };
            }
            if (d is CSwiftAnalogAgentV2 g2) g2.Password = new CPassword { Password = password };
            if (d is CSwiftAnalogAgentV3 g3)
                g3.PinsSettings = new CPinsSettings { CsqDetectPin = CPinsSettings.ECsqDetectPin.Pin4_HLvl, PttPin = CPinsSettings.EPttPin.Pin21_HLvl, CsqDetectDelay = CPinsSettings.ECsqDetectDelay._700ms };
            return d;
        }

        internal static byte[] Render(BaseDevice d)
        {
            using (var ms = new MemoryStream())
            {
                d.RenderParameters(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Block lengths in codeplug order; their sum is the rendered size, for example CSwiftAgent
        /// 20+12+92+32+32 = 188 bytes and CSwift6 20+12 = 32. Analog agent versions 3 to 5 share
        /// one layout.
        /// </summary>
        public static TheoryData<Type, EModels, ushort, int[]> Families = new TheoryData<Type, EModels, ushort, int[]>
        {
            { typeof(CSwiftAgent), EModels.SwiftAgent, 1, new[] { 20, 12, 92, 32, 32 } },
            { typeof(CSwiftAgentV2), EModels.SwiftAgentWNrfPrg, 2, new[] { 20, 12, 92, 32, 32, 20 } },
            { typeof(CSwiftAnalogAgent), EModels.SwiftAnalogAgent, 1, new[] { 20, 12, 92, 32, 488, 16 } },
            { typeof(CSwiftAnalogAgentV2), EModels.SwiftAnalogAgent, 2, new[] { 20, 12, 92, 32, 488, 16, 20 } },
            { typeof(CSwiftAnalogAgentV3), EModels.SwiftAnalogAgent, 3, new[] { 20, 12, 92, 32, 488, 16, 20, 8 } },
            { typeof(CSwiftAnalogAgentV4), EModels.SwiftAnalogAgent, 4, new[] { 20, 12, 92, 32, 488, 16, 20, 8 } },
            { typeof(CSwiftAnalogAgentV5), EModels.SwiftAnalogAgent, 5, new[] { 20, 12, 92, 32, 488, 16, 20, 8 } },
            { typeof(CSwiftTransfer), EModels.SwiftOB, 1, new[] { 20, 12, 32 } },
            { typeof(CSwiftAgentTransfer), EModels.AgentTransfer, 1, new[] { 20, 12, 32 } },
            { typeof(CSwiftUsbAgentTransfer), EModels.UsbAgentTransfer, 1, new[] { 20, 12, 32 } },
            { typeof(CSwiftTrackerTransfer), EModels.TrackerTransfer, 1, new[] { 20, 12, 32 } },
            { typeof(CSwiftRetranslator), EModels.SwiftRetranslator, 1, new[] { 20, 12, 32 } },
            { typeof(CSwift6), EModels.Swift6, 1, new[] { 20, 12 } },
            { typeof(CSwiftIndoorBeacon), EModels.SwiftIndoorBeacon, 1, new[] { 20, 12, 12 } },
        };

        [Theory]
        [MemberData(nameof(Families))]
        public void RenderedCodeplugParsesBackEqual(Type type, EModels model, ushort ver, int[] blocks)
        {
            byte[] data = Render(Make(type, model, ver));

            BaseDevice back = BaseDevice.OnReadData(data);

            Assert.IsType(type, back);
            Assert.Equal(model, back.ModelInfo.Model);
            Assert.Equal("1.2.3", back.ModelInfo.SoftVerNumber);
            Assert.Equal(Programmed, back.ProgDateTimeInfo.ProgrDateTime);
            // Rendering the parsed device again must give identical bytes, which covers every
            // field without naming each one.
            Assert.Equal(data, Render(back));
        }

        [Theory]
        [MemberData(nameof(Families))]
        public void EachBlockIsRefusedWhenOneOfItsBytesIsCorrupted(Type type, EModels model, ushort ver, int[] blocks)
        {
            byte[] data = Render(Make(type, model, ver));
            int start = 0;
            // For CSwift6 (20, 12) the flipped bytes are 0, 19, 20 and 31; a single-bit flip in
            // any of them must make the whole buffer refused.
            foreach (int len in blocks)
            {
                // Its CRC word and its last byte, which no field decodes.
                foreach (int at in new[] { start, start + len - 1 })
                {
                    byte[] bad = (byte[])data.Clone();
                    bad[at] ^= 0x10;
                    Assert.Null(BaseDevice.OnReadData(bad));
                }
                start += len;
            }
        }

        [Fact]
        public void BlockCrcIsTheLowCrc16WordOfTheBytesAfterIt()
        {
            byte[] data = Render(Make(typeof(CSwift6), EModels.Swift6, 1));

            // crc16 over the 16 bytes after the first CRC word and over the 8 after the second;
            // the 4-byte word read back must equal the 16-bit value, so its upper two bytes are
            // zero.
            Assert.Equal((ushort)Helper.calc_crc16(data, 4, 16), Helper.ReadLeUInt32(data, 0));
            Assert.Equal((ushort)Helper.calc_crc16(data, 24, 8), Helper.ReadLeUInt32(data, 20));
            Assert.Equal(Helper.DateTimeToInt(Programmed), Helper.ReadLeUInt32(data, 24));
        }

        [Theory]
        [InlineData(EModels.SwiftAgent, 1, 1)]      // one byte too many for its version
        [InlineData(EModels.SwiftAgent, 1, -1)]
        [InlineData(EModels.SwiftAgent, 3, 0)]      // unknown codeplug version
        [InlineData(EModels.SwiftAnalogAgent, 6, 0)]
        [InlineData(EModels.FS_5000, 1, 0)]         // a model the program does not edit
        [InlineData(EModels.UnknownDevice, 1, 0)]
        public void OnReadDataRefusesWrongLengthOrModel(EModels model, ushort ver, int extra)
        {
            // Always rendered as a CSwiftAgent but labelled with another model or version, then
            // grown or shrunk by one byte; a mismatch of either kind must give null.
            byte[] data = Render(Make(typeof(CSwiftAgent), model, ver));
            Array.Resize(ref data, data.Length + extra);

            Assert.Null(BaseDevice.OnReadData(data));
        }

        [Fact]
        public void OnReadDataPicksTheClassByModelAndLength()
        {
            // A 64-byte transfer codeplug labelled Swift6 is not a Swift6, nor is a short buffer anything.
            Assert.Null(BaseDevice.OnReadData(Render(Make(typeof(CSwiftTransfer), EModels.Swift6, 1))));
            // 31 bytes, one short of CSwift6's 32, the smallest layout in Families.
            Assert.Null(BaseDevice.OnReadData(new byte[31]));
            // A 32-byte buffer labelled SwiftOBtest is still read as CSwift6.
            Assert.IsType<CSwift6>(BaseDevice.OnReadData(Render(Make(typeof(CSwift6), EModels.SwiftOBtest, 1))));
            // Versions 3 to 5 share a length; the version alone picks the class.
            Assert.IsType<CSwiftAnalogAgentV4>(BaseDevice.OnReadData(Render(Make(typeof(CSwiftAnalogAgentV3), EModels.SwiftAnalogAgent, 4))));
        }

        [Fact]
        public void PasswordIsCodedWithItsCrcOverThePlainText()
        {
            byte[] data = Render(Make(typeof(CSwiftAgentV2), EModels.SwiftAgentWNrfPrg, 2, "пароль1"));
            byte[] plain = new byte[16];
            Encoding.UTF8.GetBytes("пароль1").CopyTo(plain, 0);

            // The password block starts at 188 (20+12+92+32+32) with its CRC word, and the 16
            // coded bytes follow at 192. Applying Coder with the same key to them gives the
            // zero-padded UTF-8 text back, and the CRC word is computed over that plain text, not
            // over the coded bytes.
            byte[] coded = data.Skip(192).Take(16).ToArray();
            Assert.NotEqual(plain, coded);
            Helper.Coder(ref coded, 113);
            Assert.Equal(plain, coded);
            Assert.Equal((ushort)Helper.calc_crc16(plain), Helper.ReadLeUInt32(data, 188));
            Assert.Equal("пароль1", ((CSwiftAgentV2)BaseDevice.OnReadData(data)).Password.Password);
        }

        [Theory]
        [InlineData(typeof(CSwiftAgentTransfer), EModels.AgentTransfer)]
        [InlineData(typeof(CSwiftIndoorBeacon), EModels.SwiftIndoorBeacon)]
        [InlineData(typeof(CSwift6), EModels.Swift6)]
        public void XmlFileOpensAsTheSameCodeplug(Type type, EModels model)
        {
            BaseDevice d = Make(type, model, 1);
            // The serializer is built for the base type, so the concrete class has to be written
            // and recovered through BaseDevice.
            var xs = new XmlSerializer(typeof(BaseDevice));
            var ms = new MemoryStream();
            xs.Serialize(ms, d);
            ms.Position = 0;

            BaseDevice back = (BaseDevice)xs.Deserialize(ms);

            Assert.IsType(type, back);
            Assert.Equal(Render(d), Render(back));
        }

        [Fact]
        public void WritePacketMergesTheEditedSettingsIntoTheBoardsCodeplug()
        {
            // As the USB write does: the board's codeplug is read, the edited device cloned onto it.
            var board = Make(typeof(CSwiftAgentTransfer), EModels.AgentTransfer, 1);
            board.ModelInfo.SoftVerNumber = "2.0";
            var edited = (CSwiftTransfer)Make(typeof(CSwiftAgentTransfer), EModels.AgentTransfer, 1);
            edited.ModelInfo.SoftVerNumber = "1.0";
            edited.NrfConfig.Channel = 9;
            edited.ProgDateTimeInfo.ProgrDateTime = new DateTime(2026, 12, 14, 18, 0, 0);

            // The board's codeplug is parsed, the edited device is cloned onto it, and the packet
            // is built from the merge: the board keeps its software version, while the channel and
            // the programming time come from the edited copy.
            BaseDevice read = BaseDevice.OnReadData(Render(board));
            read.Clone(edited);
            byte[] packet = CPackets.GetWritePacket(read);

            // The packet is four header bytes followed by a complete codeplug that parses on its
            // own.
            Assert.Equal(new byte[] { 0x52, 0, 0, 0 }, packet.Take(4));
            var written = (CSwiftTransfer)BaseDevice.OnReadData(packet.Skip(4).ToArray());
            Assert.Equal("2.0", written.ModelInfo.SoftVerNumber);
            Assert.Equal(9, written.NrfConfig.Channel);
            Assert.Equal(new DateTime(2026, 12, 14, 18, 0, 0), written.ProgDateTimeInfo.ProgrDateTime);
        }
    }
}
