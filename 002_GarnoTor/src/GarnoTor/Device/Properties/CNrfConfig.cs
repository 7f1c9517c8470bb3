/*
 * Maps two layouts of the radio block onto the same settings. The 32-byte form keeps the channel
 * at byte 11 and a flag byte at 13. The 12-byte V2 form adds a little-endian ID at offset 4 and
 * keeps channel and flags at bytes 8 and 9. Both split the flag byte with masks when parsing and
 * rebuild it with OR when rendering.
 */
using System.IO;

namespace GarnoTor.Device.Properties
{
    public class CNrfConfig : CBaseProperties
    {
        public CNrfConfig()
            : base(c_iConfigLen)
        {
        }
        public CNrfConfig(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            Channel = m_pcConfig[11];
            // The masked bits are cast without shifting, so the enums hold bit 3, bits 1–2 and bit
            // 0 in place; a flag byte of 0x0F yields 8, 6 and 1.
            NrfAirDataRate = (ENrfAirDataRate)(m_pcConfig[13] & 8);
            NrfTxPower = (ENrfTxPower)(m_pcConfig[13] & 6);
            NrfALnaGain = (ENrfALnaGain)(m_pcConfig[13] & 1);
        }
        public const int c_iConfigLen = 32;
        public ENrfTxPower NrfTxPower { get; set; }
        public ENrfAirDataRate NrfAirDataRate { get; set; }
        public ENrfALnaGain NrfALnaGain { get; set; }
        public byte Channel { get; set; }
        public override void RenderParameters(Stream stream)
        {   
            m_pcConfig[11] = Channel;
            // The flag byte is rebuilt from the three enums alone, so bits 4–7 read from the
            // device are written back as zero.
            m_pcConfig[13] = (byte)((byte)NrfAirDataRate | (byte)NrfTxPower | (byte)NrfALnaGain );
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
    public class CNrfConfigV2 : CBaseProperties
    {
        public CNrfConfigV2()
            : base(c_iConfigLen)
        {
        }
        public CNrfConfigV2(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            // V2 does not derive from CNrfConfig, so changes to one layout do not carry over to
            // the other.
            ID = Helper.ReadLeUInt32(m_pcConfig, 4);
            Channel = m_pcConfig[8];
            NrfAirDataRate = (ENrfAirDataRate)(m_pcConfig[9] & 8);
            NrfTxPower = (ENrfTxPower)(m_pcConfig[9] & 6);
            NrfALnaGain = (ENrfALnaGain)(m_pcConfig[9] & 1);
        }
        public const int c_iConfigLen = 12;
        public uint ID { get; set; }
        public byte Channel { get; set; }
        public ENrfTxPower NrfTxPower { get; set; }
        public ENrfAirDataRate NrfAirDataRate { get; set; }
        public ENrfALnaGain NrfALnaGain { get; set; }
        public override void RenderParameters(Stream stream)
        {
            Helper.WriteLeUInt32(m_pcConfig, 4, ID);
            m_pcConfig[8] = Channel;
            m_pcConfig[9] = (byte)((byte)NrfAirDataRate | (byte)NrfTxPower | (byte)NrfALnaGain);
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
