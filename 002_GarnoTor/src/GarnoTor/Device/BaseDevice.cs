/*
 * Turns a raw configuration block read from a device into the matching device class, and writes
 * that class back out as bytes. OnReadData first reads the model header at offset 0 and picks a
 * subclass by model and codeplug version. It accepts only the exact byte length that subclass
 * expects, then parses again from offset 0, so the subclass constructor reads the header through
 * this base constructor. Each subclass constructor reads its own blocks after the base ones
 * through one shared offset, and RenderParameters writes them in the same order, so the read and
 * write layouts match. A device that fails IsCorrect is returned as null.
 */
using GarnoTor.Device.Properties;
using System.IO;
using System.Xml.Serialization;

namespace GarnoTor.Device
{
    /// <summary>
    /// These attributes let XmlSerializer recognise the listed derived types when it serializes
    /// them through a BaseDevice-typed reference.
    /// </summary>
    [XmlInclude(typeof(CSwiftUsbAgentTransfer))]
    [XmlInclude(typeof(CSwiftTransfer))]
    [XmlInclude(typeof(CSwiftTrackerTransfer))]
    [XmlInclude(typeof(CSwiftIndoorBeacon))]
    [XmlInclude(typeof(CSwift6))]
    [XmlInclude(typeof(CSwiftAgentTransfer))]
    public abstract class BaseDevice
    {
        /// <summary>
        /// This is the minimum length OnReadData needs before it reads the header, and the exact
        /// length accepted for the CSwift6 models; a 20-byte buffer returns null without any
        /// parsing.
        /// </summary>
        public const int c_iConfigLen = 32;
        CModelInfo m_pcModelInfo;
        CProgDateTimeInfo m_pcProgDateTimeInfo;

        public CModelInfo ModelInfo
        {
            get { return m_pcModelInfo; }
            set { m_pcModelInfo = value; }
        }

        public CProgDateTimeInfo ProgDateTimeInfo
        {
            get { return m_pcProgDateTimeInfo; }
            set { m_pcProgDateTimeInfo = value; }
        }

        public virtual bool IsCorrect
        {
            // Both blocks must be set, because after the parameterless constructor they are null
            // and this getter throws NullReferenceException.
            get { return ModelInfo.IsCorrect && ProgDateTimeInfo.IsCorrect; }
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances; all blocks stay
        /// null until they are assigned.
        /// </summary>
        public BaseDevice()
        {
        }

        /// <summary>
        /// Reads the model block and then the date block from iOffset, leaving iOffset just past
        /// both so a derived constructor can continue from there; this order must match
        /// RenderParameters.
        /// </summary>
        public BaseDevice(byte[] pData, ref int iOffset)
        {
            ModelInfo = new CModelInfo(pData, ref iOffset);
            ProgDateTimeInfo = new CProgDateTimeInfo(pData, ref iOffset);
        }

        /// <summary>
        /// Copies only the programming date block, and copies it by reference, so this device keeps
        /// its own ModelInfo and then shares the date object with the source.
        /// </summary>
        public virtual void Clone(BaseDevice device)
        {
            ProgDateTimeInfo = device.ProgDateTimeInfo;
        }

        public virtual void RenderParameters(Stream stream)
        {
            ModelInfo.RenderParameters(stream);
            ProgDateTimeInfo.RenderParameters(stream);
        }

        /// <summary>
        /// Returns null when the buffer is too short, when the model or codeplug version is
        /// unknown, when the length does not match, or when the parsed device fails IsCorrect.
        /// </summary>
        public static BaseDevice OnReadData(byte[] pData)
        {
            BaseDevice cDevice = null;

            if (pData.Length >= c_iConfigLen)
            {
                // This header parse only reads the model and codeplug version; the object is not
                // kept.
                int iOffset = 0;
                CModelInfo cModelInfo = new CModelInfo(pData, ref iOffset);
                // The offset is reset so the chosen subclass parses from byte 0, including the
                // header.
                iOffset = 0;

                switch (cModelInfo.Model)
                {
                    case EModels.SwiftAgent:
                    case EModels.SwiftAgentWNrfPrg:
                        // The codeplug version picks the layout; a version with no case leaves
                        // cDevice null. For example, version 2 with a 208-byte buffer gives a
                        // CSwiftAgentV2.
                        switch (cModelInfo.CodeplugVer)
                        {
                            case 1:
                                if (pData.Length == CSwiftAgent.c_iConfigLen)
                                    cDevice = new CSwiftAgent(pData, ref iOffset);
                                break;
                            case 2:
                                if (pData.Length == CSwiftAgentV2.c_iConfigLen)
                                    cDevice = new CSwiftAgentV2(pData, ref iOffset);
                                break;
                        }
                        break;
                    // Each of these five models is checked against the same 64-byte transfer
                    // length, and each gets a class that parses the same way.
                    case EModels.AgentTransfer:
                        if (pData.Length == CSwiftTransfer.c_iConfigLen)
                            cDevice = new CSwiftAgentTransfer(pData, ref iOffset);
                        break;
                    case EModels.UsbAgentTransfer:
                        if (pData.Length == CSwiftTransfer.c_iConfigLen)
                            cDevice = new CSwiftUsbAgentTransfer(pData, ref iOffset);
                        break;
                    case EModels.TrackerTransfer:
                        if (pData.Length == CSwiftTransfer.c_iConfigLen)
                            cDevice = new CSwiftTrackerTransfer(pData, ref iOffset);
                        break;
                    case EModels.SwiftRetranslator:
                        if (pData.Length == CSwiftTransfer.c_iConfigLen)
                            cDevice = new CSwiftRetranslator(pData, ref iOffset);
                        break;
                    case EModels.SwiftOB:
                        if (pData.Length == CSwiftTransfer.c_iConfigLen)
                            cDevice = new CSwiftTransfer(pData, ref iOffset);
                        break;
                    // Swift6 and SwiftOBtest both map to CSwift6, whose length is the 32-byte base
                    // length.
                    case EModels.Swift6:
                        if (pData.Length == c_iConfigLen)
                            cDevice = new CSwift6(pData, ref iOffset);
                        break;
                    case EModels.SwiftOBtest:
                        if (pData.Length == c_iConfigLen)
                            cDevice = new CSwift6(pData, ref iOffset);
                        break;
                    case EModels.SwiftIndoorBeacon:
                        if (pData.Length == CSwiftIndoorBeacon.c_iConfigLen)
                            cDevice = new CSwiftIndoorBeacon(pData, ref iOffset);
                        break;
                    case EModels.SwiftAnalogAgent:
                        switch (cModelInfo.CodeplugVer)
                        {
                            case 1:
                                if (pData.Length == CSwiftAnalogAgent.c_iConfigLen)
                                    cDevice = new CSwiftAnalogAgent(pData, ref iOffset);
                                break;
                            case 2:
                                if (pData.Length == CSwiftAnalogAgentV2.c_iConfigLen)
                                    cDevice = new CSwiftAnalogAgentV2(pData, ref iOffset);
                                break;
                            case 3:
                                if (pData.Length == CSwiftAnalogAgentV3.c_iConfigLen)
                                    cDevice = new CSwiftAnalogAgentV3(pData, ref iOffset);
                                break;
                            case 4:
                                if (pData.Length == CSwiftAnalogAgentV3.c_iConfigLen)
                                    cDevice = new CSwiftAnalogAgentV4(pData, ref iOffset);
                                break;
                            case 5:
                                if (pData.Length == CSwiftAnalogAgentV3.c_iConfigLen)
                                    cDevice = new CSwiftAnalogAgentV5(pData, ref iOffset);
                                break;
                        }
                        break;
                }
            }
            // This runs after construction, so a block that parses but fails its own checks still
            // returns null.
            if (cDevice != null && !cDevice.IsCorrect)
            {
                cDevice = null;
            }
            return cDevice;
        }
    }
}
