/*
 * Defines the status values the controller reports to the caller's callback and the two kinds of
 * image that can be flashed.
 */
namespace GOBFlash.Controller
{
    /// <summary>
    /// Steps and results reported to the caller's UpdateStatusDelegate; also the controller's next action.
    /// </summary>
    public enum Status
    {
        DoesNotNeedSettingBeginAddress,
        SettingBeginAddress,
        EndSettingBeginAddress,
        UpdateBeginAddressOnly,
        ResetingRadio,
        EndResetingRadio,
        DetectingRadio,
        EndDetectingRadio,
        RadioNotDetectedError,
        /// <summary>
        /// The example answers this status by calling FlashContinue from inside the callback.
        /// </summary>
        FlashingRadio,
        SendingHEXFile,
        /// <summary>
        /// The example treats this as the end of a flash run, as it does the failure values in its
        /// Final list.
        /// </summary>
        EndFlashingRadio,
        FlashFail,
        ForcingBootMode,
        ConnectionFail,
        SessionFail,
        SessionExpired,
        BeginConnectionTest,
        ConnectionTestPassed,
        ConnectionTestFail,
        BeginHwVersionTest,
        HwVersionTestPassed,
        HwVersionTestFail,
        BeginFwVersionTest,
        FwVersionTestPassed,
        FwVersionTestFail,
        BeginAccelerometerTest,
        AccelerometerTestPassed,
        AccelerometerTestFail,
        BeginSerialFlashTest,
        SerialFlashTestPassed,
        SerialFlashTestFail,
        BeginFactoryTest,
        BeginDisconnectionTest,
        DisconnectionTestPassed
    }

    /// <summary>
    /// The kind of image being flashed.
    /// </summary>
    public enum AppType
    {
        Moto,
        /// <summary>
        /// The example picks this for any type argument other than moto.
        /// </summary>
        ThirdPart
    }
}
