/*
 * Byte-backed codes for device models and for the ENrf radio settings, with fixed values and no
 * logic.
 */
namespace GarnoTor.Device.Properties
{
    public enum EModels : byte
    {
        UnknownDevice = 0,
        FS_5000 = 10,
        FS1000_232oIP = 6,
        FS1000_DATATRBO = 1,
        FS1000_GENERIC = 3,
        FS1000_GENERIC256 = 8,
        FS1000_TRBO = 5,
        FS2000_PBx40 = 9,
        FS2000_PBx60 = 7,
        FS2000_PBx80 = 4,
        FS3000_DATATRBO = 2,
        SOVA = 11,
        /// <summary>
        /// Member order is not value order: the FS and SOVA models use 1 to 11, these Swift and
        /// transfer models run without gaps from 0x20 (32) to 43, and no member covers 12 to 31.
        /// </summary>
        UsbAgentTransfer = 0x20,
        SwiftOB = 0x21,
        SwiftAgent = 34,
        SwiftIndoorBeacon =35,
        Swift6 = 36,
        SwiftTracker = 37,
        SwiftAnalogAgent = 38,
        SwiftOBtest = 39,
        SwiftAgentWNrfPrg = 40,
        AgentTransfer = 41,
        TrackerTransfer = 42,
        SwiftRetranslator = 43
    }

    public enum ENrfALnaGain : byte
    {
        HCURR = 1,
        LCURR = 0
    }

    public enum ENrfAirDataRate : byte
    {
        _1MBPS = 0,
        _2MBPS = 8
    }

    public enum ENrfTxPower : byte
    {
        /// <summary>
        /// The values step by two, from _18dBm at 0 up to _0dBm at 6.
        /// </summary>
        _0dBm = 6,
        _12dBm = 2,
        _18dBm = 0,
        _6dBm = 4
    }
}
