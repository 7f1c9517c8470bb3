/*
 * Drives the XcmpController singleton against SimulatedRadio boards and checks both the order of
 * Status callbacks and what each board ends up holding. Each test puts its own board in the static
 * SimulatedRadio.Radios list and starts a controller operation with OnStatus as the callback. Most
 * operations finish after the call returns, so the test polls with WaitFor until the expected end
 * state, and the recorded statuses are kept behind a lock. OnStatus also answers FlashingRadio
 * with FlashContinue and remembers which image was active at EndDetectingRadio. Dispose
 * disconnects the shared controller and deletes any temporary HEX file, so the next test starts
 * clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mototrbo;
using Xunit;
using static GOBFlash.Controller.Status;

namespace GOBFlash.Controller.Tests
{
    /// <summary>
    /// Each test sets up its own simulated radio; the controller is one shared instance, so the
    /// tests run one at a time.
    /// </summary>
    [Collection("XcmpController")]
    public class XcmpControllerTests : IDisposable
    {
        /// <summary>
        /// One controller instance serves every test, which is why the class sits in a single xUnit
        /// collection and has to leave the controller disconnected.
        /// </summary>
        private readonly XcmpController _controller = XcmpController.Instance;
        /// <summary>
        /// A fresh board for each test; the GetRadioInfo test expects its defaults to be serial
        /// SIM0000001 and GOB address 0x000E.
        /// </summary>
        private readonly SimulatedRadio _board = new SimulatedRadio();
        /// <summary>
        /// Every status the callback saw, in arrival order; it is locked because callbacks can land
        /// while the test thread is reading it.
        /// </summary>
        private readonly List<Status> _statuses = new List<Status>();
        private string _hexFile;
        /// <summary>
        /// The board's active image at the moment EndDetectingRadio was reported, so a test can
        /// check which image the controller found after a reset.
        /// </summary>
        private StartVectorAddress _appWhenDetected;

        public XcmpControllerTests()
        {
            // Clearing first drops boards left by an earlier test, so the controller finds exactly
            // this one.
            SimulatedRadio.Radios.Clear();
            SimulatedRadio.Radios.Add(_board);
        }

        public void Dispose()
        {
            // Closes any link a test left open, including one whose operation timed out, before
            // the next test uses the shared controller.
            _controller.Disconnect();
            if (_hexFile != null)
            {
                File.Delete(_hexFile);
            }
        }

        private void OnStatus(Status status)
        {
            lock (_statuses)
            {
                _statuses.Add(status);
            }
            // Captured here rather than after the run, because the flash that follows detection
            // changes the active image again.
            if (status == EndDetectingRadio)
            {
                _appWhenDetected = _board.ActiveApp;
            }
            // Every FlashingRadio is answered at once with FlashContinue; the flash tests rely on
            // this handler, and their expected sequences show SendingHEXFile after it.
            if (status == FlashingRadio)
            {
                _controller.FlashContinue();
            }
        }

        private Status[] Statuses
        {
            // Returns a copy, so callers can enumerate it while more statuses arrive.
            get { lock (_statuses) { return _statuses.ToArray(); } }
        }

        private RadioInfo Radio
        {
            // Single throws unless exactly one radio is listed, so the test that adds a second
            // board calls GetRadioInfo directly.
            get { return _controller.GetRadioInfo().Single(); }
        }

        private void WaitFor(Func<bool> done, int seconds = 10)
        {
            // Polls every 10 ms until done holds or the deadline passes; the closing assertion
            // evaluates done once more and, on failure, lists the statuses seen so far.
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < until)
            {
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out after " + string.Join(", ", Statuses));
        }

        private void WaitForStatus(Status last, int seconds = 10)
        {
            WaitFor(() => Statuses.Contains(last), seconds);
        }

        /// <summary>
        /// A file of Intel HEX data records; the line numbered badLine (from 1) is no record.
        /// </summary>
        private string HexFile(int lines, int badLine = 0)
        {
            // A new temporary file on each call; its path is kept so that Dispose deletes it.
            _hexFile = Path.GetTempFileName();
            File.WriteAllLines(_hexFile, Enumerable.Range(1, lines).Select(n =>
            {
                if (n == badLine)
                {
                    return "this is no hex record";
                }
                // Record n has byte count 4, address n*4 with high byte 0, type 0 (data), then
                // data bytes n, 0x11, 0x22 and 0x33.
                var record = new byte[] { 4, 0, (byte)(n * 4), 0, (byte)n, 0x11, 0x22, 0x33 };
                // Intel HEX checksum: the negated byte sum, so that record plus checksum sums to
                // zero mod 256. For n = 1 the sum is 0x6F and the checksum 0x91, giving
                // :040004000111223391.
                var checksum = (byte)(-record.Sum(b => b));
                return ":" + BitConverter.ToString(record.Concat(new[] { checksum }).ToArray()).Replace("-", "");
            }));
            return _hexFile;
        }

        private void Flash(StartVectorAddress active, AppType type, string file)
        {
            // The board and the controller are given the same active image; the flash tests show
            // the path taken depending on that image and on the AppType.
            _board.ActiveApp = active;
            _controller.Flash(Radio, active, file, type, OnStatus);
        }

        [Fact]
        public void GetRadioInfo_ListsTheRadiosAndGetGobAddressTheirBoards()
        {
            // A second board beside the default one; both must be listed in order, each mapped to
            // its own GOB address.
            SimulatedRadio.Radios.Add(new SimulatedRadio
            {
                Address = System.Net.IPAddress.Parse("127.0.0.2"), SerialNumber = "SIM0000002", GobAddress = 0x0021
            });

            var radios = _controller.GetRadioInfo();

            Assert.Equal(new[] { "SIM0000001", "SIM0000002" }, radios.Select(r => r.SerialNumber));
            Assert.Equal(new ushort[] { 0x000E, 0x0021 }, radios.Select(r => _controller.GetGobAddress(r)));
        }

        /// <summary>
        /// Neither case needs a start vector switch before flashing: a Moto image flashed while
        /// BottomFW runs ends on Bootloader, and a ThirdPart image flashed while Bootloader runs
        /// ends on BottomFW.
        /// </summary>
        [Theory]
        [InlineData(StartVectorAddress.BottomFW, AppType.Moto, StartVectorAddress.Bootloader)]
        [InlineData(StartVectorAddress.Bootloader, AppType.ThirdPart, StartVectorAddress.BottomFW)]
        public void Flash_WhenTheBootImageFits_SendsTenLinesABroadcastThenSetsTheStartVector(
            StartVectorAddress active, AppType type, StartVectorAddress installed)
        {
            Flash(active, type, HexFile(25));
            // Waiting for the board to drop the link as well as for EndFlashingRadio makes sure
            // the start vector change and the single reset are done before asserting.
            WaitFor(() => Statuses.Contains(EndFlashingRadio) && !_board.Connected);

            Assert.Equal(new[] { DoesNotNeedSettingBeginAddress, FlashingRadio,
                SendingHEXFile, SendingHEXFile, SendingHEXFile, EndFlashingRadio }, Statuses);
            // The 25 records reach the board in chunks of at most 10, that is 10, 10 and 5.
            Assert.Equal(new[] { 10, 10, 5 }, _board.Hex.Select(chunk => chunk.Length));
            Assert.Equal(installed, _board.ActiveApp);
            Assert.Equal(1, _board.Resets);
        }

        [Fact]
        public void Flash_WhenTheBootImageDoesNotFit_SwitchesResetsRedetectsAndFlashes()
        {
            // With Bootloader running and a Moto image, the expected run first switches the start
            // vector, resets and redetects, and only then flashes; the 45-second wait covers that
            // detour.
            Flash(StartVectorAddress.Bootloader, AppType.Moto, HexFile(12));
            WaitFor(() => Statuses.Contains(EndFlashingRadio) && !_board.Connected, 45);

            Assert.Equal(new[] { SettingBeginAddress, EndSettingBeginAddress, ResetingRadio, EndResetingRadio,
                DetectingRadio, DetectingRadio, EndDetectingRadio, FlashingRadio,
                SendingHEXFile, SendingHEXFile, EndFlashingRadio }, Statuses);
            // The redetection saw BottomFW running, which shows the switch took effect before
            // flashing began.
            Assert.Equal(StartVectorAddress.BottomFW, _appWhenDetected);
            // 12 records give chunks of 10 and 2; the board ends on Bootloader after two resets in
            // all.
            Assert.Equal(new[] { 10, 2 }, _board.Hex.Select(chunk => chunk.Length));
            Assert.Equal(StartVectorAddress.Bootloader, _board.ActiveApp);
            Assert.Equal(2, _board.Resets);
        }

        [Fact]
        public void Flash_ChunkThatIsNoHexRecords_StopsWithFlashFailAndNoReset()
        {
            Flash(StartVectorAddress.BottomFW, AppType.Moto, HexFile(25, badLine: 13));
            WaitFor(() => Statuses.Contains(FlashFail) && !_board.Connected);

            Assert.Equal(new[] { DoesNotNeedSettingBeginAddress, FlashingRadio, SendingHEXFile, FlashFail }, Statuses);
            Assert.Equal(new[] { 10 }, _board.Hex.Select(chunk => chunk.Length));
            Assert.Equal(StartVectorAddress.BottomFW, _board.ActiveApp);
            Assert.Equal(0, _board.Resets);
        }

        [Fact]
        public void Flash_BoardStopsAnswering_WatchdogStopsTheFlash()
        {
            _board.ActiveApp = StartVectorAddress.BottomFW;
            // After the first SendingHEXFile the board is given another GOB address; the expected
            // result is SessionExpired with one chunk received and the link closed.
            _controller.Flash(Radio, StartVectorAddress.BottomFW, HexFile(25), AppType.Moto, status =>
            {
                OnStatus(status);
                if (status == SendingHEXFile)
                {
                    _board.GobAddress = 0x0099;
                }
            });
            WaitForStatus(SessionExpired);

            Assert.Equal(new[] { DoesNotNeedSettingBeginAddress, FlashingRadio, SendingHEXFile, SessionExpired }, Statuses);
            Assert.Single(_board.Hex);
            Assert.False(_board.Connected);
        }

        /// <summary>
        /// In every case the other image becomes active and no status is reported. The radio
        /// firmware version picks how the reset is sent: device management for 01.06.00 and
        /// 01.06.11, a shutdown HardReset for 01.06.12, and no recorded reset for 01.05.99. The
        /// leading letter varies across the cases.
        /// </summary>
        [Theory]
        [InlineData(StartVectorAddress.BottomFW, "R01.06.00", StartVectorAddress.Bootloader, "device management")]
        [InlineData(StartVectorAddress.Bootloader, "x01.06.11", StartVectorAddress.BottomFW, "device management")]
        [InlineData(StartVectorAddress.BottomFW, "R01.06.12", StartVectorAddress.Bootloader, "shutdown HardReset")]
        [InlineData(StartVectorAddress.Bootloader, "R01.05.99", StartVectorAddress.BottomFW, null)]
        public void UpdateBeginAddress_SwitchesToTheOtherImageAndResetsAsTheRadioFirmwareAllows(
            StartVectorAddress active, string radioFw, StartVectorAddress installed, string resetBy)
        {
            _board.ActiveApp = active;
            _board.RadioFwVer = radioFw;

            _controller.UpdateBeginAddress(active, Radio, OnStatus);
            // The board dropping the link marks the end, since this operation reports no status to
            // wait for.
            WaitFor(() => !_board.Connected);

            Assert.Equal(installed, _board.ActiveApp);
            Assert.Equal(resetBy, _board.LastResetBy);
            Assert.Empty(Statuses);
        }

        [Fact]
        public void ForceBootMode_SetsThePinAndResetsTheRadioOntoTheBootloader()
        {
            // Expected to end with the board on Bootloader after exactly one reset, again with no
            // status reported.
            _controller.ForceBootMode(GobFunction.BootModePin, Radio, OnStatus);
            WaitFor(() => !_board.Connected);

            Assert.Equal(StartVectorAddress.Bootloader, _board.ActiveApp);
            Assert.Equal(1, _board.Resets);
            Assert.Empty(Statuses);
        }

        [Fact]
        public void StartGOBFeatureTest_OnTheBootloaderWith02_00_01_RunsTheSelfTests()
        {
            // With Bootloader running, each self test begins and passes in turn; the disconnection
            // test begins twice before it passes.
            _board.ActiveApp = StartVectorAddress.Bootloader;

            _controller.StartGOBFeatureTest(Radio, OnStatus);
            WaitForStatus(DisconnectionTestPassed);

            Assert.Equal(new[] { DetectingRadio, BeginConnectionTest, ConnectionTestPassed,
                BeginHwVersionTest, HwVersionTestPassed, BeginFwVersionTest, FwVersionTestPassed,
                BeginAccelerometerTest, AccelerometerTestPassed, BeginSerialFlashTest, SerialFlashTestPassed,
                BeginDisconnectionTest, BeginDisconnectionTest, DisconnectionTestPassed }, Statuses);
            Assert.False(_board.Connected);
        }

        [Fact]
        public void StartGOBFeatureTest_FactoryMode_ReadsAccelerometerAndSerialFlashResults()
        {
            // Left on its default image, the board gets the factory test instead of the self
            // tests, and the nonzero accelerometer result fails that check. Skip(6) drops
            // DetectingRadio through BeginFwVersionTest, which match the self-test run.
            _board.AccelerometerResult = 1;

            _controller.StartGOBFeatureTest(Radio, OnStatus);
            WaitForStatus(DisconnectionTestPassed);

            Assert.Equal(new[] { FwVersionTestPassed, BeginFactoryTest, AccelerometerTestFail, SerialFlashTestPassed,
                BeginDisconnectionTest, BeginDisconnectionTest, DisconnectionTestPassed }, Statuses.Skip(6).ToArray());
        }

        /// <summary>
        /// Self tests run only with Bootloader active and GOB firmware 02.00.00 to 02.00.02;
        /// version 02.00.03, BottomFW and the bare ?2 all lead to the factory test. The leading ?
        /// is carried unchanged in every case.
        /// </summary>
        [Theory]
        [InlineData(StartVectorAddress.Bootloader, "?02.00.00", true)]
        [InlineData(StartVectorAddress.Bootloader, "?02.00.02", true)]
        [InlineData(StartVectorAddress.Bootloader, "?02.00.03", false)]
        [InlineData(StartVectorAddress.BottomFW, "?02.00.01", false)]
        [InlineData(StartVectorAddress.Bootloader, "?2", false)]
        public void StartGOBFeatureTest_SelfTestsOnlyOnTheBootloaderWithFirmware2_0_0To2_0_2(
            StartVectorAddress active, string gobFw, bool selfTests)
        {
            _board.ActiveApp = active;
            _board.GobFWVer = gobFw;

            _controller.StartGOBFeatureTest(Radio, OnStatus);
            WaitForStatus(DisconnectionTestPassed);

            Assert.Equal(selfTests, Statuses.Contains(BeginAccelerometerTest));
            Assert.Equal(!selfTests, Statuses.Contains(BeginFactoryTest));
        }

        [Fact]
        public void StartGOBFeatureTest_FirmwareVersionOfNulsOnly_FailsTheRestAndDisconnects()
        {
            // Only NUL characters: the version check fails, the accelerometer and serial flash are
            // marked failed without being begun, and the disconnection test begins only once.
            _board.GobFWVer = "\0\0\0";

            _controller.StartGOBFeatureTest(Radio, OnStatus);
            WaitForStatus(DisconnectionTestPassed);

            Assert.Equal(new[] { BeginFwVersionTest, FwVersionTestFail, AccelerometerTestFail, SerialFlashTestFail,
                BeginDisconnectionTest, DisconnectionTestPassed }, Statuses.Skip(5).ToArray());
        }

        [Fact]
        public void StartGOBFeatureTest_EmptyHardwareVersion_FailsItAndGoesOn()
        {
            // An empty hardware version fails that check alone; the firmware version test still
            // runs and passes.
            _board.GobHWVer = "";

            _controller.StartGOBFeatureTest(Radio, OnStatus);
            WaitForStatus(DisconnectionTestPassed);

            Assert.Equal(new[] { BeginHwVersionTest, HwVersionTestFail, BeginFwVersionTest, FwVersionTestPassed }, Statuses.Skip(3).Take(4).ToArray());
        }

        [Fact]
        public void StartGOBFeatureTest_RadioGone_ReportsNotDetected()
        {
            // The radio info is taken before the board list is cleared, so the controller is asked
            // for a radio it can no longer find. Both statuses are asserted straight after the
            // call, with no wait.
            var radio = Radio;
            SimulatedRadio.Radios.Clear();

            _controller.StartGOBFeatureTest(radio, OnStatus);

            Assert.Equal(new[] { DetectingRadio, RadioNotDetectedError }, Statuses);
        }

        [Fact]
        public void Disconnect_ClosesTheLinkAnOperationLeftOpen()
        {
            // Changing the GOB address after ConnectionTestPassed leaves the link open at
            // BeginHwVersionTest, which gives Disconnect something to close; the running test then
            // reports ConnectionTestFail.
            _controller.StartGOBFeatureTest(Radio, status =>
            {
                OnStatus(status);
                if (status == ConnectionTestPassed)
                {
                    _board.GobAddress = 0x0099;
                }
            });
            WaitForStatus(BeginHwVersionTest);
            Assert.True(_board.Connected);

            _controller.Disconnect();

            // The link is already closed when Disconnect returns, so no wait comes before this
            // assertion.
            Assert.False(_board.Connected);
            WaitForStatus(ConnectionTestFail);
        }
    }
}
