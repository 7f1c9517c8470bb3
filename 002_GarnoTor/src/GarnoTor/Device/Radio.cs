/*
 * Packs a 24-bit ID and an 8-bit CAI into one 32-bit word, with CAI in the top byte. For example,
 * CAI 3 and ID 0x1234 give Address 0x03001234.
 */
namespace GarnoTor.Device
{
    public class Radio
    {
        private uint m_dwRadio;

        public Radio()
        {
            m_dwRadio = 0x0C000001;
        }

        public Radio(uint id, uint cai)
        {
            m_dwRadio = 0x0C000001;
            ID = id;
            CAI = cai;
        }

        public Radio(uint radio)
        {
            m_dwRadio = 0x0C000001;
            // Splits a packed word the same way the getters read it, so Address then returns the
            // same value that was passed in.
            ID = radio & 0x00FFFFFF;
            CAI = radio >> 24;
        }

        public uint ID
        {
            get { return m_dwRadio & 0x00FFFFFF; }
            set
            {
                m_dwRadio &= 0xFF000000;
                // The value is ORed in without a mask, so it must fit in 24 bits; any higher bits
                // would land in the CAI byte.
                m_dwRadio |= value;
            }
        }

        public uint CAI
        {
            get { return m_dwRadio >> 24; }
            set
            {
                m_dwRadio &= 0x00FFFFFF;
                // The shift drops bits above the low 8, so CAI 0x1FF is stored as 0xFF.
                m_dwRadio |= (value << 24);
            }
        }

        public uint Address
        {
            get { return m_dwRadio; }
        }

        public override string ToString()
        {
            return string.Format("CAI={0} ID={1}", CAI, ID);
        }
    }
}
