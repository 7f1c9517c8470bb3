// Stand-in for the radio library's enums that the option-board controller uses. Values are this
// stand-in's own, except where the controller fixes them (FactoryTest.RADIO is 0x01, and no
// GobFlashMessageType is 0x10, the first byte of a factory result broadcast).
namespace Mototrbo
{
    public enum StartVectorAddress : uint
    {
        Bootloader = 0x08000000,
        BottomFW = 0x08040000
    }

    public enum GobFunction : byte
    {
        ResetGOB = 0x01,
        BootModePin = 0x02
    }

    public enum GobFlashMessageType : byte
    {
        GET_CURRENT_STATE = 0x01,
        SEND_HEX = 0x02,
        READY_TO_RECEIVE_HEX = 0x03,
        SEND_FLASH_WRITE_SUCCESS = 0x04,
        SEND_FLASH_WRITE_FAIL = 0x05,
        SET_INSTALL_FIRMWARE = 0x06,
        END_SESSION = 0x07,
        DEVICE_ERROR = 0x08,
        START_FACTORY_MODE = 0x09,
        FACTORY_RESULTS = 0x0A
    }

    public enum FactoryTest : byte
    {
        RADIO = 0x01
    }

    public enum SelfTestType : byte
    {
        RDM_SELF_TEST_TYPE_ACCELEROMETER = 0x01,
        RDM_SELF_TEST_TYPE_SERIAL_FLASH = 0x02
    }
}

namespace Mototrbo.Xcmp
{
    public enum ResultCodes : byte
    {
        Success = 0x00,
        Failure = 0x01
    }

    public enum VerInfoDeviceType : byte
    {
        HardwareVerInfo = 0x01,
        FirmwareVerInfo = 0x02
    }

    public enum DeviceType : byte
    {
        DT_RDM = 0x01
    }

    public enum DataSessionState : byte
    {
        DATA = 0x00
    }

    public enum DataTransferFunction : byte
    {
        START_SESSION = 0x01,
        QUIET_STOP_SESSION = 0x02,
        XCMP_TEST = 0x03
    }

    public enum DataProtocol : byte
    {
        GOB_PROTOCOL = 0x01,
        RESET_MSG_COUNTER_REQ = 0x02
    }

    public enum ShutDownFunction : byte
    {
        ShutDown = 0x00
    }

    public enum ShutdownReason : byte
    {
        HardReset = 0x01
    }
}
