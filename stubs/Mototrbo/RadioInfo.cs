// Stand-in for the radio library's radio discovery: RadioInfo describes one radio found, and
// RadioInfoController lists the radios of SimulatedRadio.Radios (a radio that is restarting is
// listed without its serial number). Util holds the byte helper the controller uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mototrbo
{
    public class RadioInfo
    {
        public IPAddress LocalIPAddress { get; set; }
        /// <summary>
        /// XCMP addresses of the radio's devices: the radio's own first, then its option board.
        /// </summary>
        public ushort[] SysmapArray { get; set; }
        public string SerialNumber { get; set; }
        public string RadioFwVer { get; set; }
        public string GobHWVer { get; set; }
        public string GobFWVer { get; set; }
        public StartVectorAddress GOBActiveApp { get; set; }

        /// <summary>
        /// The same radio is the one with the same serial number, so it is found again after a reset.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RadioInfo;
            return other != null && other.SerialNumber == SerialNumber;
        }

        public override int GetHashCode()
        {
            return SerialNumber == null ? 0 : SerialNumber.GetHashCode();
        }
    }

    public static class Util
    {
        public static byte[] ReverseBytes(byte[] bytes)
        {
            return bytes.Reverse().ToArray();
        }
    }
}

namespace Mototrbo.Controller
{
    public class RadioInfoController
    {
        private static readonly RadioInfoController _instance = new RadioInfoController();

        public static RadioInfoController Instance
        {
            get { return _instance; }
        }

        public ICollection<RadioInfo> GetRadioInfo(bool refresh)
        {
            return SimulatedRadio.Radios.Select(r => new RadioInfo
            {
                LocalIPAddress = r.Address,
                SysmapArray = new ushort[] { SimulatedRadio.RadioXcmpAddress, r.GobAddress },
                SerialNumber = r.Present ? r.SerialNumber : null,
                RadioFwVer = r.RadioFwVer,
                GOBActiveApp = r.ActiveApp
            }).ToList();
        }

        public ushort GetGobAddress(ushort[] sysmap)
        {
            return sysmap != null && sysmap.Length > 1 ? sysmap[1] : (ushort)0;
        }
    }
}
