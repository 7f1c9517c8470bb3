/*
 * Drives the lan exchange dialog, the LanHandler, the search form and the main window's USB read
 * against a SwiftBoard.Board process run with ip netns exec in the gt-board namespace, then checks
 * what that process wrote. Each test builds a codeplug with DeviceTests.Make. StartBoard renders
 * that codeplug into a per-instance temp directory, starts the board and waits until the board
 * prints a line starting with TCP. The test then runs a dialog under a 15 s close timer. Results
 * are read back from the out.codeplug and out.fw files the board writes, so a missing out.codeplug
 * means nothing was written.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using GarnoTor.Device;
using GarnoTor.Device.Properties;
using SyvaTo.Manager.User;
using SyvaTo.Manager.User.FormProgress;
using SyvaTo.Manager.User.Lan;
using Xunit;
using Fn = SyvaTo.Manager.User.Lan.lan.EExchangeFunction;

namespace GarnoTor.Tests
{
    /// <summary>
    /// The LAN and NRF jobs against the board stand-in, started in the test hosts' gt-board
    /// namespace (stubs/netns.sh); the tests themselves run only inside gt-prog, as build.sh runs them.
    /// </summary>
    public class LanBoardTests : IDisposable
    {
        /// <summary>
        /// The board's address in gt-board; the exchange dialogs connect to it and the search tests
        /// expect it in their result grid.
        /// </summary>
        const string BoardIP = "192.0.2.1";
        /// <summary>
        /// A fresh directory for each test instance, since xUnit makes one instance per test, so
        /// the codeplug and firmware files of different tests never mix.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "gt-lan-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set only by StartBoard and left null in tests that start no board, which Dispose checks
        /// before killing it.
        /// </summary>
        Process board;

        public LanBoardTests()
        {
            Assert.True(FormSearchDevice.GetNetworkInterfaces().Contains(IPAddress.Parse("192.0.2.2")),
                "LAN tests run only inside the gt-prog namespace: stubs/netns.sh up; ip netns exec gt-prog ... (build.sh does it)");
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // WaitForExit after Kill makes sure the board no longer writes into the directory
            // before it is deleted.
            if (board != null && !board.HasExited)
            {
                board.Kill();
                board.WaitForExit();
            }
            // The recursive delete takes the input codeplug together with whatever out.codeplug or
            // out.fw the board left.
            Directory.Delete(dir, true);
        }

        string At(string name)
        {
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// A codeplug of the given type and model from DeviceTests.Make, with 1 as the last
        /// argument; used both as the board's content and as the edit sent to it.
        /// </summary>
        static BaseDevice Agent()
        {
            return DeviceTests.Make(typeof(CSwiftAgent), EModels.SwiftAgent, 1);
        }

        static BaseDevice Transfer()
        {
            return DeviceTests.Make(typeof(CSwiftTransfer), EModels.SwiftOB, 1);
        }

        /// <summary>
        /// Writes the device's rendering as the board's input and runs the SwiftBoard.Board
        /// assembly under mono in gt-board, naming the files it writes a received codeplug and
        /// firmware to. With a password given, the board takes a write only with that password.
        /// </summary>
        void StartBoard(BaseDevice device, string password = null)
        {
            File.WriteAllBytes(At("in.codeplug"), DeviceTests.Render(device));
            string args = string.Format("netns exec gt-board mono \"{0}\" --codeplug \"{1}\" --codeplug-out \"{2}\" --firmware-out \"{3}\"",
                typeof(SwiftBoard.Board).Assembly.Location, At("in.codeplug"), At("out.codeplug"), At("out.fw"));
            if (password != null)
                args += " --password " + password;
            board = new Process { StartInfo = new ProcessStartInfo("ip", args) { UseShellExecute = false, RedirectStandardOutput = true } };
            // The board prints a line starting with TCP once it listens. Waiting for that line, up
            // to 10 s, keeps the first exchange from reaching a port nobody is listening on yet.
            // The output handler runs on another thread, hence the ManualResetEvent.
            ManualResetEvent listening = new ManualResetEvent(false);
            board.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("TCP")) listening.Set(); };
            board.Start();
            board.BeginOutputReadLine();
            Assert.True(listening.WaitOne(10000), "the board stand-in did not start");
        }

        /// <summary>
        /// Shows the exchange dialog as the program does; a form still open after 15 s is closed.
        /// </summary>
        static DialogResult Run(Fn function, ref BaseDevice device, string password = null, byte[] fw = null)
        {
            // The device goes in by ref and comes back as the dialog's m_device, so a read
            // replaces the caller's null with the codeplug the dialog got.
            using (lan dialog = new lan(BoardIP, function) { m_device = device, strPassWord = password, m_fwBuf = fw })
            using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 15000 })
            {
                // A Windows Forms timer ticks on the UI thread inside the modal loop. It closes
                // the topmost open form, either the dialog or a message box the dialog raised, so
                // ShowDialog always returns.
                guard.Tick += (s, e) => Application.OpenForms[Application.OpenForms.Count - 1].Close();
                guard.Start();
                DialogResult result = dialog.ShowDialog();
                device = dialog.m_device;
                return result;
            }
        }

        /// <summary>
        /// LAN and NRF reads: the dialog starts with no device and must return one of the board's
        /// type whose rendering equals the held codeplug byte for byte.
        /// </summary>
        [Theory]
        [InlineData(Fn.read, typeof(CSwiftAgent), EModels.SwiftAgent)]
        [InlineData(Fn.nrf_read, typeof(CSwiftTransfer), EModels.SwiftOB)]
        public void Read_GivesTheBoardsCodeplug(Fn function, Type type, EModels model)
        {
            BaseDevice held = DeviceTests.Make(type, model, 1);
            StartBoard(held);
            BaseDevice read = null;

            Assert.Equal(DialogResult.OK, Run(function, ref read));

            Assert.IsType(type, read);
            Assert.Equal(DeviceTests.Render(held), DeviceTests.Render(read));
        }

        /// <summary>
        /// The board asks for its password when it has one; a wrong one ends the write unwritten.
        /// </summary>
        [Theory]
        [InlineData(null, null, DialogResult.OK)]
        [InlineData("pw1", "pw1", DialogResult.OK)]
        [InlineData("pw1", "pw2", DialogResult.Abort)]
        public void LanWrite_LeavesTheEditOnTheBoard_OnlyWithItsPassword(string boardPassword, string given, DialogResult expected)
        {
            // The board holds an unedited agent and the edit differs only in NetName, so finding
            // "edited" in out.codeplug shows the write reached the board.
            StartBoard(Agent(), boardPassword);
            BaseDevice edit = Agent();
            ((CSwiftAgent)edit).NetConfig.NetName = "edited";

            Assert.Equal(expected, Run(Fn.write, ref edit, given));

            if (expected == DialogResult.OK)
                Assert.Equal("edited", ((CSwiftAgent)BaseDevice.OnReadData(File.ReadAllBytes(At("out.codeplug")))).NetConfig.NetName);
            else
                Assert.False(File.Exists(At("out.codeplug")));
        }

        /// <summary>
        /// An edit of another model can't be merged into the one read; the board refuses it whole.
        /// </summary>
        [Fact]
        public void NrfWrite_LeavesTheEditOnTheBoard_AnotherModelIsRefused()
        {
            // The edit differs from the board's transfer only in channel 99, which must come back
            // from out.codeplug.
            StartBoard(Transfer());
            BaseDevice edit = Transfer();
            ((CSwiftTransfer)edit).NrfConfig.Channel = 99;

            Assert.Equal(DialogResult.OK, Run(Fn.nrf_write, ref edit));
            Assert.Equal(99, ((CSwiftTransfer)BaseDevice.OnReadData(File.ReadAllBytes(At("out.codeplug")))).NrfConfig.Channel);

            // Deleted so that the second write's outcome is judged on its own.
            File.Delete(At("out.codeplug"));
            // An agent sent by nrf_write to a board holding a transfer must be refused, leaving no
            // output file.
            edit = Agent();
            Assert.Equal(DialogResult.Abort, Run(Fn.nrf_write, ref edit));
            Assert.False(File.Exists(At("out.codeplug")));
        }

        [Theory]
        [InlineData(Fn.fwwrite, typeof(CSwiftAgent), EModels.SwiftAgent)]
        [InlineData(Fn.nrf_fwwrite, typeof(CSwiftTransfer), EModels.SwiftOB)]
        public void FirmwareWrite_LeavesTheWholeImageOnTheBoard(Fn function, Type type, EModels model)
        {
            StartBoard(DeviceTests.Make(type, model, 1));
            // Six 256-byte blocks of seeded random bytes, the same every run. A lost, repeated or
            // reordered block shows in the comparison with out.fw.
            byte[] image = new byte[6 * 256];
            new Random(7).NextBytes(image);
            BaseDevice none = null;

            // A firmware write needs no device; the image goes in as fw.
            Assert.Equal(DialogResult.OK, Run(function, ref none, null, image));

            Assert.Equal(image, File.ReadAllBytes(At("out.fw")));
        }

        /// <summary>
        /// No answer is a time-out; a port that another program holds is an error, not the end of the process.
        /// </summary>
        [Fact]
        public void Handler_ReportsTimedOut_WhenNoBoardAnswers_AndAnError_WhenItsPortIsHeld()
        {
            Assert.Equal(LanHandler.enmLanResult.TimedOut, FirstResult());
            // A UDP socket bound exclusively to 3836 on every address holds that port. The
            // handler's first result must then be ReadError, and the test process must go on.
            using (var held = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp) { ExclusiveAddressUse = true })
            {
                held.Bind(new IPEndPoint(IPAddress.Any, 3836));
                Assert.Equal(LanHandler.enmLanResult.ReadError, FirstResult());
            }
        }

        static LanHandler.enmLanResult FirstResult()
        {
            // Starts a read handler at an address where nothing answers and takes the first result
            // it reports within 5 s. The callback adds to a BlockingCollection so the result can
            // be taken whichever thread reports it.
            using (BlockingCollection<LanHandler.enmLanResult> results = new BlockingCollection<LanHandler.enmLanResult>())
            {
                LanHandler handler = new LanReadHandler("192.0.2.9", (r, p) => results.Add(r));
                handler.Start();
                LanHandler.enmLanResult result;
                Assert.True(results.TryTake(out result, 5000));
                handler.Dispose();
                return result;
            }
        }

        /// <summary>
        /// Device > Read by USB probes the gateway on TCP 8002: refusing (no board), it is no device
        /// to read; with the board there, its codeplug opens in a child window.
        /// </summary>
        [Fact]
        public void UsbReadFromTheMenu_OnlyAGatewayThatAcceptsIsRead()
        {
            // The USB path is a setting of the shared CConfig; the previous value is restored in
            // finally so that later tests see what they started with.
            CConfig config = CConfig.GetConfig();
            CConfig.EPath path = config.m_Path;
            config.m_Path = CConfig.EPath.USB;
            try
            {
                using (var main = new MDIParent1())
                {
                    main.Show();
                    ToolStripItem read = UiTests.Item(((ToolStripMenuItem)UiTests.Item(main.MainMenuStrip.Items, "Device")).DropDownItems, "Read");
                    // No board is running yet, so nothing accepts on TCP 8002 and the click must
                    // not bring up FormUSB.
                    Assert.DoesNotContain("FormUSB", UiTests.CloseModals(read.PerformClick));

                    BaseDevice held = DeviceTests.Make(typeof(CSwiftUsbAgentTransfer), EModels.UsbAgentTransfer, 1);
                    // Now the board listens, and the same menu item reads it under the same 15 s
                    // guard as Run.
                    StartBoard(held);
                    using (System.Windows.Forms.Timer guard = new System.Windows.Forms.Timer { Interval = 15000 })
                    {
                        guard.Tick += (s, e) => Application.OpenForms[Application.OpenForms.Count - 1].Close();
                        guard.Start();
                        read.PerformClick();
                    }
                    // Single throws unless the read opened exactly one MDI child, and that child's
                    // device must render as the held one.
                    Assert.Equal(DeviceTests.Render(held), DeviceTests.Render(((ChildForm)main.MdiChildren.Single()).theBaseDevice));
                    main.Close();
                }
            }
            finally
            {
                config.m_Path = path;
            }
        }

        /// <summary>
        /// The search form's result grid, found by control name; column 2 holds the address of each
        /// board found.
        /// </summary>
        static DataGridView Grid(FormSearchDevice search)
        {
            return (DataGridView)search.Controls.Find("dataGridViewTarget", true)[0];
        }

        /// <summary>
        /// Runs the message loop in 20 ms steps until done holds or ms have passed; 2000 ms gives
        /// at most 100 rounds. It never fails on its own, so each caller asserts afterwards.
        /// </summary>
        static void Pump(Func<bool> done, int ms)
        {
            for (int waited = 0; !done() && waited < ms; waited += 20)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The NRF paths search only for the beacon model; the search for any model finds every board.
        /// </summary>
        [Theory]
        [InlineData(0, EModels.SwiftAgent, true)]
        [InlineData((byte)EModels.SwiftIndoorBeacon, EModels.SwiftIndoorBeacon, true)]
        [InlineData((byte)EModels.SwiftIndoorBeacon, EModels.SwiftAgent, false)]
        public void Search_FindsTheBoardByBroadcast_OfTheModelSought(byte sought, EModels model, bool found)
        {
            // The model sought is a byte: 0 asks for any model, a model code only for that model.
            // An agent board answers the open search and is skipped by a search for the beacon.
            StartBoard(DeviceTests.Make(model == EModels.SwiftAgent ? typeof(CSwiftAgent) : typeof(CSwiftIndoorBeacon), model, 1));
            using (FormSearchDevice search = new FormSearchDevice(sought))
            {
                search.Show();
                // Waits up to 2 s for a row; when none should appear, the full 2 s pass before the
                // empty grid is checked.
                Pump(() => Grid(search).Rows.Count > 0, 2000);

                Assert.Equal(found ? new[] { BoardIP } : new string[0], Grid(search).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value));
                if (found)
                    Assert.Equal((byte)model, search.Model.nModelCode);
                search.Close();
            }
        }

        [Fact]
        public void Search_FindsTheBoardByTypedIP()
        {
            // The broadcast search is let run first. The Search button then opens FormIP, which
            // the timer fills with the board's address and confirms 200 ms later from inside the
            // modal loop.
            StartBoard(Agent());
            using (FormSearchDevice search = new FormSearchDevice())
            using (System.Windows.Forms.Timer type = new System.Windows.Forms.Timer { Interval = 200 })
            {
                search.Show();
                Pump(() => Grid(search).Rows.Count > 0, 2000);
                type.Tick += (s, e) =>
                {
                    type.Stop();
                    FormIP ask = Application.OpenForms.OfType<FormIP>().Single();
                    ask.Controls.Find("textBoxIP", true)[0].Text = BoardIP;
                    ((Button)ask.Controls.Find("buttonOK", true)[0]).PerformClick();
                };
                type.Start();
                ((Button)search.Controls.Find("buttonSearch", true)[0]).PerformClick();
                // The private timerIPSearch is read by reflection. Once it is off, within 2 s,
                // DeviceIP must be the typed board's address.
                System.Windows.Forms.Timer timeOut = (System.Windows.Forms.Timer)typeof(FormSearchDevice).GetField("timerIPSearch",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(search);
                Pump(() => !timeOut.Enabled, 2000);

                Assert.False(timeOut.Enabled);
                Assert.Equal(BoardIP, search.DeviceIP);
                search.Close();
            }
        }
    }
}
