/*
 * Serves firmware images that are stored as embedded resources of this assembly, with one property
 * per image. Every get opens the resource under the name that Get builds, and returns a new array
 * sized to the stream. Callers can therefore change the array they get without affecting later
 * reads.
 */
using System.IO;

namespace SyvaTo.Manager.firmware
{
    /// <summary>
    /// The firmware images, embedded as SyvaTo.Manager.firmware.NAME.bin from the files beside
    /// this one.
    /// </summary>
    internal static class UpgradeRes
    {
        internal static byte[] swiftOB { get { return Get("swiftOB"); } }
        internal static byte[] swiftUsbOB { get { return Get("swiftUsbOB"); } }
        internal static byte[] swiftTrrOB { get { return Get("swiftTrrOB"); } }
        internal static byte[] SwiftRetr { get { return Get("SwiftRetr"); } }
        internal static byte[] SWIFT6 { get { return Get("SWIFT6"); } }
        internal static byte[] swiftTest { get { return Get("swiftTest"); } }
        internal static byte[] Agent { get { return Get("Agent"); } }
        internal static byte[] AAgent { get { return Get("AAgent"); } }

        private static byte[] Get(string name)
        {
            // For Agent the looked-up name is SyvaTo.Manager.firmware.Agent.bin, and the case of
            // the name must match the resource's.
            using (Stream stream = typeof(UpgradeRes).Assembly.GetManifestResourceStream("SyvaTo.Manager.firmware." + name + ".bin"))
            {
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return data;
            }
        }
    }
}
