/*
 * Drives the flash controller against one simulated board from the command line. Options fill in
 * the SimulatedRadio before it is added to SimulatedRadio.Radios. The controller singleton then
 * lists the radios, and the first one becomes the target of a single command. One callback prints
 * every status with its elapsed time, answers FlashingRadio with FlashContinue and raises a flag
 * on a final status. Main then polls until the board disconnects and, for flash and test, until
 * that flag is up, never past 120 seconds, and prints the board's state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using GOBFlash.Controller;
using Mototrbo;

namespace GOBFlash.Example
{
    /// <summary>
    /// Plays the host: sets up one simulated radio, lists the radios, runs one controller call,
    /// prints every status and then what the board holds.
    /// Usage: GOBFlashExample.exe [--app bootloader|bottomfw] [--gobfw S] [--radiofw S] [--address IP]
    ///        list | flash FILE moto|thirdpart | switch | force | test
    /// In --gobfw, \0 stands for a NUL character.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Statuses after which a flash or test run is over; the callback sets the final flag when
        /// it sees one.
        /// </summary>
        private static readonly Status[] Final = { Status.EndFlashingRadio, Status.FlashFail, Status.SessionExpired, Status.SessionFail,
            Status.ConnectionFail, Status.RadioNotDetectedError, Status.ConnectionTestFail, Status.DisconnectionTestPassed };

        private static int Main(string[] args)
        {
            var board = new SimulatedRadio();
            var rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // Each option consumes the next argument, so an option given last throws
                    // IndexOutOfRangeException; the enum parse ignores case, so both bootloader
                    // and BootLoader match.
                    case "--app": board.ActiveApp = (StartVectorAddress)Enum.Parse(typeof(StartVectorAddress), args[++i], true); break;
                    // The value is typed as the two characters backslash and zero, so A\0 arrives
                    // as A followed by a NUL; the final print turns it back.
                    case "--gobfw": board.GobFWVer = args[++i].Replace("\\0", "\0"); break;
                    case "--radiofw": board.RadioFwVer = args[++i]; break;
                    case "--address": board.Address = IPAddress.Parse(args[++i]); break;
                    default: rest.Add(args[i]); break;
                }
            }
            SimulatedRadio.Radios.Add(board);

            var controller = XcmpController.Instance;
            var radios = controller.GetRadioInfo();
            foreach (var r in radios)
            {
                Console.WriteLine("radio {0} at {1}: radio fw {2}, board address 0x{3:X4}, active app {4}",
                    r.SerialNumber, r.LocalIPAddress, r.RadioFwVer, controller.GetGobAddress(r), r.GOBActiveApp);
            }
            // First throws InvalidOperationException when no radio is listed.
            var radio = radios.First();

            var clock = Stopwatch.StartNew();
            bool final = false;
            XcmpController.UpdateStatusDelegate callback = status =>
            {
                Console.WriteLine("[{0,5:0.0}s] {1}", clock.Elapsed.TotalSeconds, status);
                if (status == Status.FlashingRadio)
                {
                    controller.FlashContinue();
                }
                if (Final.Contains(status))
                {
                    final = true;
                }
            };

            // With no command the program only lists, because list returns 0 before the wait and
            // the board print.
            string command = rest.Count > 0 ? rest[0] : "list";
            try
            {
                switch (command)
                {
                    case "list": return 0;
                    case "flash":
                        // Anything but moto means ThirdPart; a missing file or type argument
                        // throws ArgumentOutOfRangeException, which is caught below as a failed
                        // call.
                        controller.Flash(radio, radio.GOBActiveApp, rest[1],
                            rest[2] == "moto" ? AppType.Moto : AppType.ThirdPart, callback);
                        break;
                    case "switch": controller.UpdateBeginAddress(radio.GOBActiveApp, radio, callback); break;
                    case "force": controller.ForceBootMode(GobFunction.BootModePin, radio, callback); break;
                    case "test": controller.StartGOBFeatureTest(radio, callback); break;
                    default: Console.WriteLine("unknown command " + command); return 2;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("call failed: " + e.Message);
                // Marks the run finished so the wait below does not hold out for a status that
                // will not come.
                final = true;
            }

            bool waitFinal = command == "flash" || command == "test";
            // For switch and force only the board's connection is awaited; the 120 seconds count
            // from before the command was issued.
            while ((board.Connected || (waitFinal && !final)) && clock.Elapsed.TotalSeconds < 120)
            {
                Thread.Sleep(20);
            }

            Console.WriteLine("board: active app {0}, boot-mode pin {1}, resets {2}{3}, hw {4}, fw {5}",
                board.ActiveApp, board.BootModePin, board.Resets,
                board.Resets > 0 ? " (last by " + board.LastResetBy + ")" : "",
                board.GobHWVer, board.GobFWVer.Replace("\0", "\\0"));
            Console.WriteLine("board holds hex chunks: [{0}] records, {1} lines",
                string.Join(", ", board.Hex.Select(c => c.Length)), board.Hex.Sum(c => c.Length));
            return 0;
        }
    }
}
