/*
 * Holds the first Swift agent configuration layout: the base header, then network, radio and
 * RS-232 blocks. These blocks are parsed, validated, written and copied in that fixed order.
 * CSwiftAgentV2 extends this layout by adding a password block at the end.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CSwiftAgent : BaseDevice
    {
        /// <summary>
        /// OnReadData requires exactly this many bytes for codeplug version 1 of the agent models.
        /// </summary>
        public const int c_iConfigLen = 188;
        CNetConfig m_pcNetConfig;
        CNrfConfig m_pcNrfConfig;
        CRS232Setting m_pcRS232Setting;

        public CNetConfig NetConfig
        {
            get { return m_pcNetConfig; }
            set { m_pcNetConfig = value; }
        }

        public CNrfConfig NrfConfig
        {
            get { return m_pcNrfConfig; }
            set { m_pcNrfConfig = value; }
        }

        public CRS232Setting RS232Setting
        {
            get { return m_pcRS232Setting; }
            set { m_pcRS232Setting = value; }
        }

        public override bool IsCorrect
        {
            get { return base.IsCorrect && NetConfig.IsCorrect && NrfConfig.IsCorrect && RS232Setting.IsCorrect; }
        }


        public CSwiftAgent()
        {
        }

        public CSwiftAgent(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            // These reads continue from where the base constructor left iOffset, and their order
            // must match RenderParameters.
            NetConfig = new CNetConfig(pData, ref iOffset);
            NrfConfig = new CNrfConfig(pData, ref iOffset);
            RS232Setting = new CRS232Setting(pData, ref iOffset);
        }

        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            NetConfig.RenderParameters(stream);
            NrfConfig.RenderParameters(stream);
            RS232Setting.RenderParameters(stream);
        }

        /// <summary>
        /// The source blocks are copied by reference, so both devices then share the same block
        /// objects. A source that is not a CSwiftAgent makes the cast throw InvalidCastException.
        /// </summary>
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            NetConfig = ((CSwiftAgent)device).NetConfig;
            NrfConfig = ((CSwiftAgent)device).NrfConfig;
            RS232Setting = ((CSwiftAgent)device).RS232Setting;
        }
    }
}
