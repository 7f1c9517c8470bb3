/*
 * Holds a 20-byte password block whose bytes 4 to 19 carry the password as up to 16 bytes of
 * UTF-8, coded with Helper.Coder and key 113. The constructor decodes these bytes in place, and
 * RenderParameters writes them plain, computes the CRC, then codes them again.
 */
using System.IO;

namespace GarnoTor.Device.Properties
{
    public class CPassword : CBaseProperties
    {
        public const int c_iConfigLen = 20;
        private string m_szPassword;

        public string Password
        {
            get { return m_szPassword; }
            set { m_szPassword = value; }
        }


        public CPassword()
            : base(c_iConfigLen)
        {
        }

        /// <summary>
        /// Decodes bytes 4 to 19 in place, so IsCorrect checks the CRC over the plain text.
        /// </summary>
        public CPassword(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            byte[] tmp = new byte[16];
            System.Array.Copy(m_pcConfig, 4, tmp, 0, 16);
            Helper.Coder(ref tmp, 113);
            System.Array.Copy(tmp, 0, m_pcConfig, 4, 16);
            int iPos = 4;
            // Reading starts at byte 4 because the password field takes bytes 4 to 19.
            Password = Helper.ReadUTF8(m_pcConfig, ref iPos, 16);
        }

        public override void RenderParameters(Stream stream)
        {
            int iOffset = 4;
            Helper.WriteUTF8(m_pcConfig, ref iOffset, Password, 16);
            // The CRC is computed while the text is still plain. After this method returns,
            // m_pcConfig holds coded bytes, but a later call first rewrites the field from
            // Password.
            CRC();

            byte[] tmp = new byte[16];
            System.Array.Copy(m_pcConfig, 4, tmp, 0, 16);
            Helper.Coder(ref tmp, 113);
            System.Array.Copy(tmp, 0, m_pcConfig, 4, 16);
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
