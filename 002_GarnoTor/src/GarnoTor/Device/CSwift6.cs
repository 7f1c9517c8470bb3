/*
 * Defines the Swift6 device, whose 32-byte configuration holds only the base header blocks, and an
 * indoor beacon that adds one radio block after them. The beacon reads and writes its extra block
 * after the base blocks, through the same offset and the same stream, so the header always comes
 * first.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CSwift6 : BaseDevice
    {
        public const int c_iConfigLen = 32;

        public override bool IsCorrect
        {
            get { return base.IsCorrect; }
        }


        public CSwift6()
        {
        }

        public CSwift6(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }

        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
        }
    }

    /// <summary>
    /// 44 bytes: the Swift6 header plus a CNrfConfigV2 block, which IsCorrect checks too.
    /// </summary>
    public class CSwiftIndoorBeacon : CSwift6
    {
        public const int c_iConfigLen = 44;
        CNrfConfigV2 m_pcNrfConfig;

        public CNrfConfigV2 NrfConfig
        {
            get { return m_pcNrfConfig; }
            set { m_pcNrfConfig = value; }
        }

        public override bool IsCorrect
        {
            get { return base.IsCorrect && NrfConfig.IsCorrect; }
        }


        public CSwiftIndoorBeacon()
        {
        }

        public CSwiftIndoorBeacon(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            // This must run after the base constructor has moved iOffset past the header, because
            // the radio block follows the header in the buffer.
            NrfConfig = new CNrfConfigV2(pData, ref iOffset);
        }

        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            // The radio block is written after the header, mirroring the read order in the
            // constructor.
            NrfConfig.RenderParameters(stream);
        }
    }
}
