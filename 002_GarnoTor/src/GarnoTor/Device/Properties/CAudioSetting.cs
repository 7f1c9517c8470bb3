/*
 * Reads and writes the audio block, where ADC volume is the raw byte 7 and DAC volume is a
 * magnitude in byte 8 with bit 6 set.
 */
using System.IO;

namespace GarnoTor.Device.Properties
{
    public class CAudioSetting : CBaseProperties
    {
        public CAudioSetting()
            : base(c_iConfigLen)
        {
        }
        public CAudioSetting(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            ADCVolume = m_pcConfig[7];
            // Clears bit 6 and negates: byte 74 gives 74 & ~64 = 10, so DACVolume is -10, and
            // rendering turns it back into 10 | 64 = 74.
            DACVolume = -(m_pcConfig[8] & ~64);
        }
        public const int c_iConfigLen = 16;

        public int ADCVolume { get; set; }

        public int DACVolume { get; set; }
        public override void RenderParameters(Stream stream)
        {
            m_pcConfig[7] = (byte)((ADCVolume < 0 ? 31 : ADCVolume));
            m_pcConfig[8] = (byte)(-DACVolume | 64);
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
