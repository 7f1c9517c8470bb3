/*
 * Declares the numeric codes and callback shapes for the XNL and XCMP messaging. Byte-backed enums
 * give fixed values for data, status, version, addressing and reply fields. The delegates pass
 * codeplug read results, codeplug write results and firmware write results to subscribers, each
 * with an nRadio number.
 */
namespace SyvaTo.Manager.XNL_XCMP
{
    public enum XCMP_DATA_PROTOCOLVER : byte
    {
        None = 0xff,
        LRRPVer1_1 = 0,
        /// <summary>
        /// TMPVer1_1 and DMRMessageData share 0x20, so a byte 0x20 compares equal to both and
        /// converting it back to a name cannot tell them apart; RawData is decimal 80, which is
        /// 0x50.
        /// </summary>
        TMPVer1_1 = 0x20,
        TPVer1_1 = 0x30,
        RawData = 80,
        DMRMessageData = 0x20
    }

    public enum XCMP_DATA_FUNCTION : byte
    {
        /// <summary>
        /// The session markers 0x10 and 0x11 sit apart from the data unit kinds 1 to 6; each
        /// Unbuffered member is its buffered counterpart plus 3 (1 to 4, 3 to 6), and 5 has no
        /// member.
        /// </summary>
        DataSessionEnd = 0x11,
        DataSessionStart = 0x10,
        ImmediateDataUnit = 3,
        ImmediateUnbufferedDataUnit = 6,
        PriorityDataUnit = 2,
        SingleDataUnit = 1,
        SingleUnbufferedDataUnit = 4
    }

    public enum XCMP_Device_Management_Request_Function : byte
    {
        BootPinDisable = 7,
        BootPinEnable = 6,
        /// <summary>
        /// Query is 0; 1 and 2 have no member, so the remaining requests run from 3 to 7.
        /// </summary>
        Query = 0,
        Reset = 5,
        Start = 3,
        Stop = 4
    }

    public enum XCMP_RSTAT_CONDITION : byte
    {
        ESN = 9,
        ModelNumber = 7,
        RadioID = 14,
        RSSI = 2,
        SerialNumber = 8,
        SignalingMode = 13
    }

    public enum XCMP_VERINFO_TYPE : byte
    {
        HostSoftware = 0,
        OptionBoardFirmwareVersion = 0x80,
        OptionBoardHardwareVersion = 0x81,
        PowerLevel = 0x65,
        RFBand = 0x63
    }

    public enum RemoteAddressType : byte
    {
        IPv4Address = 2,
        LocalDevice = 0,
        Mototrbo = 1,
        MdcID = 5,
        QuikCall = 11
    }

    /// <summary>
    /// The payload is a plain object, so a handler must cast e to whatever type the raiser passes.
    /// </summary>
    public delegate void MyEventHandler(object sender, object e);

    /// <summary>
    /// The board's answer to a codeplug write (an error reply gives Error).
    /// </summary>
    public enum FriendlyProgrammWriteResult
    {
        OK,
        Error
    }

    /// <summary>
    /// The board's answer to a firmware block or to the end of the firmware.
    /// </summary>
    public enum FriendlyProgrammFwWriteResult
    {
        OK,
        Error
    }

    public delegate void XCMPDataProgrammFwEndWriteEventHandler(object sender, uint nRadio, FriendlyProgrammFwWriteResult nResult);

    /// <summary>
    /// nFileOffset is the position in the firmware file this result refers to. nCode carries a raw
    /// byte beside the result.
    /// </summary>
    public delegate void XCMPDataProgrammFwWriteEventHandler(object sender, uint nRadio, int nFileOffset, FriendlyProgrammFwWriteResult nResult, byte nCode);

    public delegate void XCMPDataProgrammReadEventHandler(object sender, uint nRadio, byte[] pBuf);

    public delegate void XCMPDataProgrammWriteEventHandler(object sender, uint nRadio, FriendlyProgrammWriteResult nResult);

    /// <summary>
    /// The reply code comes as its own cResult argument, apart from the untyped e.
    /// </summary>
    public delegate void XCMPReplyEventHandler(object sender, XCMPReplyResult cResult, object e);

    public enum XCMPReplyResult : byte
    {
        /// <summary>
        /// Success is the only zero member; the others cover 1 to 7 and 0x10 to 0x13, so a byte of
        /// 8 to 15 or above 0x13 casts to an unnamed value.
        /// </summary>
        Failure = 1,
        FeatureDisabled = 0x10,
        FunctionNotAvailable = 7,
        IncorrectMode = 2,
        InvalidParameter = 4,
        InvalidTargetAddress = 0x12,
        OpcodeNotSupported = 3,
        RadioBusy = 0x11,
        ReplyTooBig = 5,
        SecurityLocked = 6,
        Success = 0,
        SystemBusy = 0x13
    }

    /// <summary>
    /// Int-backed, unlike the byte enums above; members span 2 to 12 with none for 10, and each
    /// request sits one below its reply (4 and 5, 6 and 7), as the data message does below its ack
    /// (11 and 12).
    /// </summary>
    public enum XNL_MESSAGE
    {
        XNL_AUTH_KEY_REPLY = 5,
        XNL_AUTH_KEY_REQ = 4,
        XNL_CONNECTION_REPLY = 7,
        XNL_CONNECTION_REQUEST = 6,
        XNL_DATA_MSG = 11,
        XNL_DATA_MSG_ACK = 12,
        XNL_DEVICE_MASTER_QUERY = 3,
        XNL_DEVICE_SYSMAP_REQUEST = 8,
        XNL_MASTER_STATUS_BRDCAST = 2,
        XNL_SYSMAP_BRDCST = 9
    }
}
