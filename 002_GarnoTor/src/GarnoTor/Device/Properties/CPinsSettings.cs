using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GarnoTor.Device.Properties
{
    /// <summary>
    /// Класс хранит конфигурацию пинов.
    /// </summary>
    public class CPinsSettings : CBaseProperties
    {
        /// <summary>
        /// Длина конфигурации.
        /// </summary>
        public const Int32 c_iConfigLen = 8;

        public enum ECsqDetectPinV1 : byte
        {
            Pin22_HLvl,// Пин 22 - Высокий уровень
            Pin4_LLvl,// Пин 4 - Низкий уровень
        }

        /// <summary>
        /// Конфигурирование пина CSQ на пин 22 и 4.
        /// </summary>
        public enum ECsqDetectPin : byte
        {
            Pin22_HLvl,// Пин 22 - Высокий уровень
            Pin4_LLvl,// Пин 4 - Низкий уровень.
            Pin22_LLvl,// Пин 22 - Низкий уровень.
            Pin4_HLvl// Пин 4 - Высокий уровень.
        }


        /// <summary>
        /// Конфигурирование пина PTT.
        /// </summary>
        public enum EPttPin : byte
        {
            Pin21_LLvl,// Пин 21 - Низкий уровень.
            Pin21_HLvl// Пин 21 - Высокий уровень.
        }

        /// <summary>
        /// Конфигурирование задержки пина CSQ.
        /// </summary>
        public enum ECsqDetectDelay : byte
        {
            /// <summary>
            /// These numbers are the raw byte sent to the device, not milliseconds. Keep them
            /// unchanged when editing the names.
            /// </summary>
            _100ms = 0,// 100m
            _200ms = 40,// 200mc
            _300ms = 60,// 300mc
            _400ms = 81,// 400mc
            _500ms = 101,// 500mc
            _600ms = 121,// 600mc
            _700ms = 142,// 700mc
            _800ms = 162,// 800mc
            _900ms = 182,// 900mc
            _1000ms = 203// 1000mc
        }
        /// <summary>
        /// Конфигурация пина CSQ.
        /// </summary>
        private ECsqDetectPin CsqDetectPin_ = ECsqDetectPin.Pin22_HLvl;
        /// <summary>
        /// Конфигурация пина PTT.
        /// </summary>
        private EPttPin PttPin_ = EPttPin.Pin21_LLvl;
        /// <summary>
        /// Конфигурация задержки пина CSQ.
        /// </summary>
        private ECsqDetectDelay CsqDetectDelay_ = ECsqDetectDelay._100ms;

        /// <summary>
        /// Конфигурирование пина CSQ.
        /// </summary>
        public ECsqDetectPin CsqDetectPin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CsqDetectPin_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { CsqDetectPin_ = value; }
        }

        /// <summary>
        /// Конфигурирование пина PTT.
        /// </summary>
        public EPttPin PttPin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PttPin_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { PttPin_ = value; }
        }

        /// <summary>
        /// Конфигурирование задержки пина CSQ.
        /// </summary>
        public ECsqDetectDelay CsqDetectDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CsqDetectDelay_; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { CsqDetectDelay_ = value; }
        }

        /// <summary>
        /// Конструктор класс который создает экземпляр основного класса.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CPinsSettings() : base(c_iConfigLen) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CPinsSettings(byte[] pData, ref int iOffset) : base(c_iConfigLen, pData, ref iOffset)
        {
            CsqDetectPin = (ECsqDetectPin)m_pcConfig[4];
            PttPin = (EPttPin)m_pcConfig[5];
            CsqDetectDelay = (ECsqDetectDelay)m_pcConfig[6];
        }

        /// <summary>
        /// Метод вызывается при записи кодоплага в устройство.
        /// Формирует параметры конфигурации пинов для записи в устройство.
        /// </summary>
        /// <param name="stream">Поток что непосредственно выполняется запись.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderParameters(Stream stream)
        {

            // The layout uses offsets 4..6 after the leading 4 bytes, and byte 7 is not written
            // here. Each enum's underlying value is stored directly, so reordering enum members
            // changes what the device receives.
            m_pcConfig[4] = (byte)CsqDetectPin;
            m_pcConfig[5] = (byte)PttPin;
            m_pcConfig[6] = (byte)CsqDetectDelay;

            CRC();
            stream.Write(m_pcConfig, 0, m_pcConfig.Length);
        }

    }
}
