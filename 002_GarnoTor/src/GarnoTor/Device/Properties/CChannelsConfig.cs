/*
 * Holds sixteen channels whose enable flags share one little-endian 16-bit mask at offset 4 of the
 * block, with the names packed one after another from offset 6. Parsing and rendering walk the
 * same offsets, so a block is written back in the layout it was read in.
 */
using System.IO;

namespace GarnoTor.Device.Properties
{
    public class CChannelsConfig : CBaseProperties
    {
        public CChannelsConfig()
            : base(c_iConfigLen)
        {
            Channels = new CChannel[16];
        }
        public CChannelsConfig(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            Channels = new CChannel[16];
            // Bit ii belongs to channel ii: a mask of 0x0005 enables channels 0 and 2.
            int channelConfig = Helper.ReadLeUInt16(m_pcConfig, 4);
            int i = 4 + 2;
            for (int ii = 0; ii < 16; ii++)
            {
                Channels[ii] = new CChannel();
                Channels[ii].Enabled = (channelConfig & (1 << ii)) != 0;
                // The helper advances i past each name, so the next name starts right after it.
                Channels[ii].Name = Helper.ReadBigEndianUnicode(m_pcConfig, ref i, 30);
            }
        }
        public const int c_iConfigLen = 488;
        public CChannel[] Channels;
        public override void RenderParameters(Stream stream)
        {
            // The mask is rebuilt from zero, so each of the 16 entries must be set before
            // rendering; after the default constructor they are still null.
            int channelConfig = 0;
            int i = 4 + 2;
            for (int ii = 0; ii < 16; ii++)
            {
                if (Channels[ii].Enabled)
                    channelConfig |= (1 << ii);
                Helper.WriteBigEndianUnicode(m_pcConfig, ref i, Channels[ii].Name, 30);
            }
            Helper.WriteLeUInt16(m_pcConfig, 4, (ushort)channelConfig);
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
    public class CChannel
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
    }
}
