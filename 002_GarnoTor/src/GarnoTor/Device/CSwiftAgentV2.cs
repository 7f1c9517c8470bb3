/*
 * Extends the agent layout with a password block that is read and written after the RS-232 block.
 * OnReadData selects this 208-byte layout for codeplug version 2.
 */
using GarnoTor.Device.Properties;
using System.IO;

namespace GarnoTor.Device
{
    public class CSwiftAgentV2 : CSwiftAgent
    {
        public const int c_iConfigLen = 208;

        CPassword m_pcPassword;

        public CPassword Password
        {
            get { return m_pcPassword; }
            set { m_pcPassword = value; }
        }

        public override bool IsCorrect
        {
            get { return base.IsCorrect && Password.IsCorrect; }
        }

        public CSwiftAgentV2()
        {
        }

        public CSwiftAgentV2(byte[] pData, ref int iOffset)
            : base(pData, ref iOffset)
        {
            Password = new CPassword(pData, ref iOffset);
        }

        public override void RenderParameters(Stream stream)
        {
            base.RenderParameters(stream);
            Password.RenderParameters(stream);
        }

        /// <summary>
        /// The base Clone casts to CSwiftAgent outside this try, so only the password copy is
        /// guarded. A version 1 CSwiftAgent source fails this cast silently, and Password keeps its
        /// current value.
        /// </summary>
        public override void Clone(BaseDevice device)
        {
            base.Clone(device);
            try
            {
                Password = ((CSwiftAgentV2)device).Password;
            }
            catch
            {

            }
        }
    }
}
