/*
 * Defines the 64-byte transfer layout, which is the base header plus one radio block, and four
 * subclasses that add no fields. OnReadData picks one of these five classes by model, so the bytes
 * parse the same way and only the runtime type records which model was read.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CSwiftTransfer : BaseDevice
    {
        public const int c_iConfigLen = 64;
        CNrfConfig m_pcNrfConfig;

        public CNrfConfig NrfConfig
        {
            get { return m_pcNrfConfig; }
            set { m_pcNrfConfig = value; }
        }

        public override bool IsCorrect
        {
            get { return base.IsCorrect && NrfConfig.IsCorrect; }
        }


        public CSwiftTransfer()
        {
        }

        public CSwiftTransfer(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            // This reads from where the base constructor left iOffset, right after the header.
            NrfConfig = new CNrfConfig(pData, ref iOffset);
        }

        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            NrfConfig.RenderParameters(stream);
        }

        /// <summary>
        /// The cast requires the source to be a CSwiftTransfer or one of its subclasses, and
        /// NrfConfig is then shared by reference.
        /// </summary>
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            NrfConfig = ((CSwiftTransfer)device).NrfConfig;
        }
    }

    /// <summary>
    /// Parses and renders exactly like CSwiftTransfer; only the runtime type differs.
    /// </summary>
    public class CSwiftAgentTransfer : CSwiftTransfer
    {
        public CSwiftAgentTransfer()
        {

        }

        public CSwiftAgentTransfer(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }

    public class CSwiftUsbAgentTransfer : CSwiftTransfer
    {
        public CSwiftUsbAgentTransfer()
        {

        }

        public CSwiftUsbAgentTransfer(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }

    public class CSwiftTrackerTransfer : CSwiftTransfer
    {
        public CSwiftTrackerTransfer()
        {

        }

        public CSwiftTrackerTransfer(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }

    public class CSwiftRetranslator : CSwiftTransfer
    {
        public CSwiftRetranslator()
        {

        }

        public CSwiftRetranslator(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }
}
