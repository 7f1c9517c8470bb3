using System;
using System.IO;

namespace GarnoTor.Device.Properties
{
    /// <summary>
    /// A block of the codeplug: m_pcConfig holds its bytes, bytes 0..3 its CRC16 over bytes 4 to the end.
    /// </summary>
    public abstract class CBaseProperties
    {
        protected byte[] m_pcConfig;

        public bool IsCorrect
        {
            get { return Helper.ReadLeUInt32(m_pcConfig, 0) == CalcCrc(); }
        }

        public CBaseProperties(int iConfigLen)
        {
            m_pcConfig = new byte[iConfigLen];
        }

        /// <summary>
        /// Copies the block from pData, so bytes RenderParameters does not write keep what was read.
        /// </summary>
        public CBaseProperties(int iConfigLen, byte[] pData, ref int iOffset)
            : this(iConfigLen)
        {
            Array.Copy(pData, iOffset, m_pcConfig, 0, iConfigLen);
            iOffset += iConfigLen;
        }

        protected void CRC()
        {
            Helper.WriteLeUInt32(m_pcConfig, 0, CalcCrc());
        }

        // calc_crc16 leaves bits above 15 set, so only its low 16 bits are kept.
        UInt32 CalcCrc()
        {
            return (UInt16)Helper.calc_crc16(m_pcConfig, 4, m_pcConfig.Length - 4);
        }

        public abstract void RenderParameters(Stream stream);
    }
}
