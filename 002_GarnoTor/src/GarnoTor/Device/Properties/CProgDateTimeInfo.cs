using System;
using System.IO;

namespace GarnoTor.Device.Properties
{
    /// <summary>
    /// 12-byte block: CRC word, the programmed date in device time format at 4..7; 8..11 stay as read.
    /// </summary>
    public class CProgDateTimeInfo : CBaseProperties
    {
        public const int c_iConfigLen = 12;

        public DateTime ProgrDateTime { get; set; }

        public CProgDateTimeInfo()
            : base(c_iConfigLen)
        {
        }

        public CProgDateTimeInfo(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            ProgrDateTime = Helper.IntToDateTime(Helper.ReadLeUInt32(m_pcConfig, 4));
        }

        public override void RenderParameters(Stream stream)
        {
            Helper.WriteLeUInt32(m_pcConfig, 4, Helper.DateTimeToInt(ProgrDateTime));
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
