using GarnoTor.Device.Properties;

namespace SyvaTo.Manager.User.FormProgress
{
    /// <summary>
    /// One reply to the find packet. The Model column of the search shows it by ToString: the
    /// model's resource string, or the unknown-device one for a code without a string.
    /// </summary>
    public class ModelInfo
    {
        public string strDeviceName;
        public string strIpAddress;
        public byte nModelCode;
        public bool bPassword;

        public override string ToString()
        {
            string text = CItem.ToString((EModels)nModelCode);
            return text != null ? text : CItem.ToString(EModels.UnknownDevice);
        }
    }
}
