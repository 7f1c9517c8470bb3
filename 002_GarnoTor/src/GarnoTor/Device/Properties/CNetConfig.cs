using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;

namespace GarnoTor.Device.Properties
{
    /// <summary>
    /// Класс унаследован от CBaseProperties необходим для формирования класса со свойствами
    /// сетевой конфигурации аппаратуры.
    /// </summary>
    public class CNetConfig : CBaseProperties
    {
        /// <summary>
        /// Длина массива с конфигурацией.
        /// </summary>
        public const Int32 c_iConfigLen = 92;
        private string strNetName = "";
        private UInt64 DeviceId = 0x000000000000;
        private IPAddress IpAdr = new IPAddress(0x00000000);
        private IPAddress Mask = new IPAddress(0x00000000);
        private IPAddress GatewayAdr = new IPAddress(0x00000000);

        /// <summary>
        /// Имя в сети
        /// </summary>
        public string NetName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return strNetName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { strNetName = value; }
        }

        /// <summary>
        /// Сетевой идентификатор устройства.
        /// </summary>
        public UInt64 HwAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DeviceId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DeviceId = value; }
        }

        /// <summary>
        /// IP-адрес устройства.
        /// </summary>
        public IPAddress IpAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return IpAdr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { IpAdr = value; }
        }

        /// <summary>
        /// Маска устройства.
        /// </summary>
        public IPAddress IpMask
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Mask; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Mask = value; }
        }

        /// <summary>
        /// Шлюз устройства.
        /// </summary>
        public IPAddress GateWay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GatewayAdr; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { GatewayAdr = value; }
        }

        /// <summary>
        /// Конструктор класса который создает экземпляр основного класса.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CNetConfig() : base(c_iConfigLen) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CNetConfig(byte[] pData, ref int iOffset) : base(c_iConfigLen, pData, ref iOffset)
        {
            int i = 4;
            IpAddress = Helper.ReadIPAddress(m_pcConfig, ref i);
            GateWay = Helper.ReadIPAddress(m_pcConfig, ref i);
            IpMask = Helper.ReadIPAddress(m_pcConfig, ref i);
            i = 64;
            NetName = Helper.ReadUTF8(m_pcConfig, ref i, 16);
            HwAddress = Helper.ReadBeUInt64(m_pcConfig, ref i) >> 16;
        }

        /// <summary>
        /// Метод вызывается при записи кодоплага в устройство. Формирует параметры сетевой конфигурации для записи в устройство. 
        /// </summary>
        /// <param name="stream">Поток в который непосредственно выполняется запись.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderParameters(System.IO.Stream stream)
        {
            // Bytes 0..3 of the 92-byte block are left unwritten here and are filled by CRC().
            int iOffset = 4;
            Helper.WriteIPAddress(m_pcConfig, ref iOffset, IpAddress);
            Helper.WriteIPAddress(m_pcConfig, ref iOffset, GateWay);
            Helper.WriteIPAddress(m_pcConfig, ref iOffset, IpMask);
            // The gateway address is written into three slots, at offsets 8, 16 and 20.
            Helper.WriteIPAddress(m_pcConfig, ref iOffset, GateWay);
            Helper.WriteIPAddress(m_pcConfig, ref iOffset, GateWay);
            // Skips a 40-byte region (offsets 24..63) and leaves its content as it was. NetName
            // then sits at 64..79.
            iOffset += 40;
            Helper.WriteUTF8(m_pcConfig, ref iOffset, NetName, 16);
            // Aligned to 80, where the shift places the 48-bit hardware address in the top six
            // bytes. Written big-endian, bytes 80..85 hold the address and bytes 86..87 are zero.
            Helper.WriteBeUInt64(m_pcConfig, ref iOffset, HwAddress << 16);
            // A constant 1 at 88..91, which ends exactly at the 92-byte length.
            Helper.WriteLeUInt32(m_pcConfig, ref iOffset, 1);
            // Must run after all fields are written, because it covers the final buffer contents.
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }


    }
}
