/*
 * Reads and writes the 32-byte serial block. The first four bytes are not touched here, and seven
 * little-endian 32-bit words follow from offset 4: main clock, baud divisor, a packed control
 * word, timeout, time guard, destination address and maximum PDU size. The enums name the raw
 * values found in those words. The control word is split by bit masks on parse and recombined with
 * OR on render.
 */
using System.IO;

namespace GarnoTor.Device.Properties
{
    public class CRS232Setting : CBaseProperties
    {

        #region SRS232E_PDU_Size
        /// <summary>
        /// Each stored value is 41 below the size in its name, for example 1500 is stored as 1459.
        /// </summary>
        public enum EMaxPduSize : uint
        {
            _300 = 259,
            _500 = 459,
            _750 = 709,
            _1500 = 1459
        }
        #endregion
        #region SRS232E_USART_Mode
        public enum ERS232UsartMode : uint
        {
            Normal = 0x0000,
            HardwareHandshaking = 0x002
        }
        #endregion
        #region SRS232E_Character_length
        /// <summary>
        /// Character length (0x00C0), parity (0x0E00), stop bits (0x3000) and mode (0x000F) use
        /// separate bit ranges of the control word, so their values can be ORed together without
        /// overlap.
        /// </summary>
        public enum ERS232CharacterLength : uint
        {
            _5_bits = 0x0000,
            _6_bits = 0x0040,
            _7_bits = 0x0080,
            _8_bits = 0x00C0
        }
        #endregion
        #region SRS232E_Number_of_stop_bits
        public enum ERS232NumberOfStopBits : uint
        {
            _1_bit = 0x0000,
            _15_bit = 0x1000,
            _2_bit = 0x2000
        }
        #endregion
        #region SRS232E_Parity_Type
        public enum ERS232ParityType : uint
        {
            EvenParity = 0x0000,
            OddParity = 0x0200,
            SpaceParity = 0x0400,
            MarkParity = 0x0600,
            NoParity = 0x0800
        }
        #endregion
        #region SRS232E_TimeGuard
        public enum ERS232TimeGuard : uint 
        {
            _Blocked = 0,
            _16 = 16,
            _32 = 32,
            _64 = 64,
            _128 = 128,
            _255 = 255
        }
        #endregion
        #region SRS232E_TimeOut
        public enum ERS232TimeOut : uint
        {
            _16 = 16,
            _32 = 32,
            _64 = 64,
            _128 = 128,
            _256 = 256,
            _512 = 512,
            _1024 = 1024
        }
        #endregion
        #region SRS232E_BaudRate
        /// <summary>
        /// Values are clock divisors, not rates: clock / (16 × rate), truncated by integer
        /// division, so 53248000 / 153600 gives 346 for 9600 and 53248000 / 1843200 gives 28 for
        /// 115200. They are fixed to d_MainClock_Garcia, so a name matches the real rate only when
        /// the block's clock equals that constant.
        /// </summary>
        public enum ERS232BaudRate : uint
        {
            _110 = (uint)(d_MainClock_Garcia / (16 * 110)),
            _300 = (uint)(d_MainClock_Garcia / (16 * 300)),
            _600 = (uint)(d_MainClock_Garcia / (16 * 600)),
            _1200 = (uint)(d_MainClock_Garcia / (16 * 1200)),
            _1800 = (uint)(d_MainClock_Garcia / (16 * 1800)),
            _2400 = (uint)(d_MainClock_Garcia / (16 * 2400)),
            _4800 = (uint)(d_MainClock_Garcia / (16 * 4800)),
            _7200 = (uint)(d_MainClock_Garcia / (16 * 7200)),
            _9600 = (uint)(d_MainClock_Garcia / (16 * 9600)),
            _14400 = (uint)(d_MainClock_Garcia / (16 * 14400)),
            _19200 = (uint)(d_MainClock_Garcia / (16 * 19200)),
            _38400 = (uint)(d_MainClock_Garcia / (16 * 38400)),
            _57600 = (uint)(d_MainClock_Garcia / (16 * 57600)),
            _115200 = (uint)(d_MainClock_Garcia / (16 * 115200)),
        }
        #endregion
        const uint d_MainClock_Panama = 18432000;
        const uint d_MainClock_Garcia = 53248000;
        public CRS232Setting()
            : base(c_iConfigLen)
        {
            // A new block starts with the clock the baud enum is computed from; the other settings
            // keep their zero defaults, and DataDestinationAddress stays null, so it must be set
            // before rendering.
            m_ulMainClock = d_MainClock_Garcia;
        }
        public CRS232Setting(byte[] pData, ref int iOffset)
            : base(c_iConfigLen, pData, ref iOffset)
        {
            // Reading starts at offset 4 and each helper call advances i by four, so the seven
            // words end exactly at 4 + 7 × 4 = 32, the block length.
            int i = 4;
            // The clock comes from the device block rather than from the constants and is written
            // back unchanged.
            m_ulMainClock = Helper.ReadLeUInt32(m_pcConfig, ref i);
            BaudRate = (ERS232BaudRate)Helper.ReadLeUInt32(m_pcConfig, ref i);
            uint uiControl = Helper.ReadLeUInt32(m_pcConfig, ref i);
            // Each field is isolated by its own mask and cast without shifting; a control word of
            // 0x08C0 gives NoParity, one stop bit, 8 bits and Normal mode.
            ParityType = (ERS232ParityType)(uiControl & 0x0E00);
            NumberOfStopBits = (ERS232NumberOfStopBits)(uiControl & 0x3000);
            CharacterLength = (ERS232CharacterLength)(uiControl & 0x00C0);
            // The 0x000F mask admits values besides the two named modes; these are kept as unnamed
            // enum values and written back as read.
            UsartMode = (ERS232UsartMode)(uiControl & 0x000F);
            TimeOut = (ERS232TimeOut)Helper.ReadLeUInt32(m_pcConfig, ref i);
            TimeGuard = (ERS232TimeGuard)Helper.ReadLeUInt32(m_pcConfig, ref i);
            DataDestinationAddress = new Radio(Helper.ReadLeUInt32(m_pcConfig, ref i));
            MaxPduSize = (EMaxPduSize)Helper.ReadLeUInt32(m_pcConfig, ref i);
        }
        public const int c_iConfigLen = 8 * 4;
        uint m_ulMainClock;	//!< The main clock frequency in Hz.
        public ERS232BaudRate BaudRate { get; set; }//   //!< The baudrate to set up SPI and serial free frame communication. calculated from main clock frequency
        public ERS232TimeOut TimeOut { get; set; }
        public ERS232TimeGuard TimeGuard { get; set; }
        public Radio DataDestinationAddress { get; set; }
        public EMaxPduSize MaxPduSize { get; set; }
        public ERS232ParityType ParityType { get; set; }
        public ERS232NumberOfStopBits NumberOfStopBits { get; set; }
        public ERS232CharacterLength CharacterLength { get; set; }
        public ERS232UsartMode UsartMode { get; set; }
        public override void RenderParameters(Stream stream)
        {
            int i = 4;
            Helper.WriteLeUInt32(m_pcConfig, ref i, m_ulMainClock);
            Helper.WriteLeUInt32(m_pcConfig, ref i, (uint)BaudRate); 
            // Only bits inside the four masks survive a read, so any other control bits from the
            // device are written back as zero.
            uint uiControl = (uint)ParityType | (uint)NumberOfStopBits | (uint)CharacterLength | (uint)UsartMode;
            Helper.WriteLeUInt32(m_pcConfig, ref i, uiControl);
            Helper.WriteLeUInt32(m_pcConfig, ref i, (uint)TimeOut);
            Helper.WriteLeUInt32(m_pcConfig, ref i, (uint)TimeGuard);
            Helper.WriteLeUInt32(m_pcConfig, ref i, DataDestinationAddress.Address);
            Helper.WriteLeUInt32(m_pcConfig, ref i, (uint)MaxPduSize);
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
