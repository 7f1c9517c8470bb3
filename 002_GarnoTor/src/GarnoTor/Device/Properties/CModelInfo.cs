using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GarnoTor.Device.Properties
{
    /// <summary>
    /// Класс отвечает за основную информацию об устройстве - Тип модели и версия программного обеспечения.
    /// </summary>
    public class CModelInfo : CBaseProperties
    {
        public const int c_iConfigLen = 20;
        private EModels Model_ = EModels.UnknownDevice;
        private UInt16 CodeplugVer_ = 0;
        private String SoftVerNumber_ = "[not loaded]";

        /// <summary>
        /// Модель устройства.
        /// </summary>
        public EModels Model
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Model_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Model_ = value; }
        }

        /// <summary>
        /// Версия кодоплага.
        /// </summary>
        public UInt16 CodeplugVer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CodeplugVer_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { CodeplugVer_ = value; }
        }

        /// <summary>
        /// Версия программного обеспечения.
        /// </summary>
        public String SoftVerNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SoftVerNumber_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SoftVerNumber_ = value; }
        }

        /// <summary>
        /// Конструктор класа который создает экземпляр основного класа.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModelInfo() : base(c_iConfigLen) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModelInfo(byte[] pData, ref int iOffset) : base(c_iConfigLen, pData, ref iOffset)
        {
            int i = 4;
            CodeplugVer = Helper.ReadLeUInt16(m_pcConfig, ref i);
            SoftVerNumber = Helper.ReadUTF8(m_pcConfig, ref i, 10);
            Model = (EModels)m_pcConfig[i];
        }

        /// <summary>
        /// Метод вызывается при записи кодоплага в устройство.
        /// Формирует информацию для записи в устройство.
        /// В данном классе напоняется информация о версии кодоплага, ПО, модели.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderParameters(System.IO.Stream stream)
        {
            // Bytes 0..3 are left for CRC(), and the codeplug version goes to bytes 4..5.
            int iOffset = 4;
            Helper.WriteLeUInt16(m_pcConfig, ref iOffset, CodeplugVer);
            // Ten bytes at 6..15, so the software version keeps at most 9 UTF-8 bytes plus a zero.
            Helper.WriteUTF8(m_pcConfig, ref iOffset, SoftVerNumber, 10);
            // The model byte goes at 16. The enum is cast to byte, so any value above 255 loses
            // its high bits. Bytes 17..19 are not written here.
            m_pcConfig[iOffset] = (Byte)Model;
            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }
    }
}
