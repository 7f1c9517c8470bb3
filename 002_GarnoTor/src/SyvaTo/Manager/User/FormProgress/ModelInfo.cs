using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User.FormProgress
{
    /// <summary>
    /// One reply to the find packet. The Model column of the search shows it by ToString.
    /// </summary>
    public class ModelInfo
    {
        public string strDeviceName;
        public string strIpAddress;
        public byte nModelCode;
        public bool bPassword;

        public override string ToString()
        {
            switch ((EModels)nModelCode)
            {
                case EModels.UsbAgentTransfer:
                    return Resource1.UsbAgentTransfer;
                case EModels.SwiftOB:
                    return Resource1.SwiftOB;
                case EModels.SwiftAgent:
                    return Resource1.SwiftAgent;
                case EModels.SwiftIndoorBeacon:
                    return Resource1.SwiftIndoorBeacon;
                case EModels.Swift6:
                    return Resource1.Swift6;
                case EModels.SwiftAnalogAgent:
                    return Resource1.SwiftAnalogAgent;
                case EModels.SwiftOBtest:
                    return Resource1.SwiftOBtest;
                case EModels.SwiftAgentWNrfPrg:
                    return Resource1.SwiftAgentWNrfPrg;
                case EModels.AgentTransfer:
                    return Resource1.AgentTransfer;
                case EModels.TrackerTransfer:
                    return Resource1.TrackerTransfer;
                case EModels.SwiftRetranslator:
                    return Resource1.SwiftRetranslator;
            }
            return Resource1.UnknownDevice;
        }
    }
}
