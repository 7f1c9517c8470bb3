/*
 * Models one agent device whose configuration travels as a single byte record. The parsing
 * constructor passes one offset by reference through the base part and then the network, RS232,
 * channel and audio blocks, so each block starts where the previous one ended. RenderParameters
 * writes the blocks back in that same order. V2 appends a password block and V3 a pins block to
 * the end of both the parse and the render sequences, while V4 and V5 keep the V3 layout.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CSwiftAnalogAgent : BaseDevice
    {
        public CSwiftAnalogAgent()
        {
        }
        /// <summary>
        /// Reads the blocks in the order they sit in pData; reordering these calls would shift
        /// every later block onto the wrong bytes, and any change must be mirrored in
        /// RenderParameters.
        /// </summary>
        public CSwiftAnalogAgent(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            NetConfig = new CNetConfig(pData, ref iOffset);
            RS232Setting = new CRS232Setting(pData, ref iOffset);
            ChannelsConfig = new CChannelsConfig(pData, ref iOffset);
            AudioSetting = new CAudioSetting(pData, ref iOffset);
        }
        /// <summary>
        /// Subclasses hide this with their own larger value, so which length is used depends on the
        /// class name written in the expression, not on the runtime type of the device.
        /// </summary>
        public const int c_iConfigLen = 660;
        public CNetConfig NetConfig { get; set; }
        public CRS232Setting RS232Setting { get; set; }
        public CChannelsConfig ChannelsConfig { get; set; }
        public CAudioSetting AudioSetting { get; set; }
        public override bool IsCorrect
        {
            get
            {
                // The non-short-circuit & evaluates every block's IsCorrect even after one is
                // false.
                return base.IsCorrect & NetConfig.IsCorrect & RS232Setting.IsCorrect & ChannelsConfig.IsCorrect & AudioSetting.IsCorrect;
            }
        }
        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            NetConfig.RenderParameters(stream);
            RS232Setting.RenderParameters(stream);
            ChannelsConfig.RenderParameters(stream);
            AudioSetting.RenderParameters(stream);
        }
        /// <summary>
        /// The cast throws unless device is a CSwiftAnalogAgent or a subclass, so Clone needs a
        /// source of at least this type; only the subclass overrides tolerate a source that lacks
        /// their extra block.
        /// </summary>
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            NetConfig = ((CSwiftAnalogAgent)device).NetConfig;
            RS232Setting = ((CSwiftAnalogAgent)device).RS232Setting;
            ChannelsConfig = ((CSwiftAnalogAgent)device).ChannelsConfig;
            AudioSetting = ((CSwiftAnalogAgent)device).AudioSetting;
        }
    }
    public class CSwiftAnalogAgentV2 : CSwiftAnalogAgent
    {
        /// <summary>
        /// Appends the password block length to the base record length; declared new so it hides
        /// the inherited constant.
        /// </summary>
        public new const int c_iConfigLen = CSwiftAnalogAgent.c_iConfigLen + CPassword.c_iConfigLen;
        public CPassword Password { get; set; }
        public override bool IsCorrect
        {
            get
            {
                return base.IsCorrect & Password.IsCorrect;
            }
        }
        public CSwiftAnalogAgentV2()
            : base()
        {
        }
        public CSwiftAnalogAgentV2(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            // Runs after the base constructor has consumed the base blocks, so the password is
            // read from the bytes that follow the audio block.
            Password = new CPassword(pData, ref iOffset);
        }
        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            Password.RenderParameters(stream);
        }
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            // If device is an older agent type, the cast throws and the empty catch absorbs it, so
            // Password keeps its current value; the base blocks have already been copied by then.
            try
            {
                Password = ((CSwiftAnalogAgentV2)device).Password;
            }
            catch
            {
            }
        }
    }
    public class CSwiftAnalogAgentV3 : CSwiftAnalogAgentV2
    {
        /// <summary>
        /// V2's length plus the pins block.
        /// </summary>
        public new const int c_iConfigLen = CSwiftAnalogAgentV2.c_iConfigLen + CPinsSettings.c_iConfigLen;
        public CPinsSettings PinsSettings { get; set; }
        public override bool IsCorrect
        {
            get
            {
                return base.IsCorrect & PinsSettings.IsCorrect;
            }
        }
        public CSwiftAnalogAgentV3()
            : base()
        {
        }
        public CSwiftAnalogAgentV3(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            // Read last, after the password block, matching RenderParameters, which also writes it
            // last.
            PinsSettings = new CPinsSettings(pData, ref iOffset);
        }
        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            PinsSettings.RenderParameters(stream);
        }
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            try
            {
                PinsSettings = ((CSwiftAnalogAgentV3)device).PinsSettings;
            }
            catch
            {
            }
        }
    }

    public class CSwiftAnalogAgentV4 : CSwiftAnalogAgentV3
    {
        public CSwiftAnalogAgentV4()
            : base()
        {
        }
        /// <summary>
        /// Adds no block, so a V4 record parses with exactly the V3 layout.
        /// </summary>
        public CSwiftAnalogAgentV4(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }

    public class CSwiftAnalogAgentV5 : CSwiftAnalogAgentV4
    {
        public CSwiftAnalogAgentV5()
            : base()
        {
        }
        /// <summary>
        /// Adds no block either, so a V5 record also parses with the V3 layout.
        /// </summary>
        public CSwiftAnalogAgentV5(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
        }
    }
}
