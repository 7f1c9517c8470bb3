using System;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.CompilerServices;

namespace GarnoTor.Device
{
    /// <summary>
    /// Класс содержит методы - обеспечивающие доп. сервисы для устройств и их параметров:
    /// - чтение/запись в поток и обратно различных типов переменных (В том числе CRC16);
    /// - преобразования времени из устройств в стандартный вид и обратно;
    /// - Декодирование кодоплага.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Таблица содержит заранее подсчитанные константы полинома используемого CRC16
        /// для ускорения процесса вычисления CRC
        /// </summary>
        static private readonly uint[]	crcTable = new uint[]	
	    {	0x0000,	0x1021,	0x2042,	0x3063,	0x4084,	0x50A5,	0x60C6,	0x70E7,	0x8108,	0x9129,	0xA14A,
		    0xB16B,	0xC18C,	0xD1AD,	0xE1CE,	0xF1EF,	0x1231,	0x0210,	0x3273,	0x2252,	0x52B5,	0x4294,
		    0x72F7,	0x62D6,	0x9339,	0x8318,	0xB37B,	0xA35A,	0xD3BD,	0xC39C,	0xF3FF,	0xE3DE,	0x2462,
		    0x3443,	0x0420,	0x1401,	0x64E6,	0x74C7,	0x44A4,	0x5485,	0xA56A,	0xB54B,	0x8528,	0x9509,
		    0xE5EE,	0xF5CF,	0xC5AC,	0xD58D,	0x3653,	0x2672,	0x1611,	0x0630,	0x76D7,	0x66F6,	0x5695,
		    0x46B4,	0xB75B,	0xA77A,	0x9719,	0x8738,	0xF7DF,	0xE7FE,	0xD79D,	0xC7BC,	0x48C4,	0x58E5,
		    0x6886,	0x78A7,	0x0840,	0x1861,	0x2802,	0x3823,	0xC9CC,	0xD9ED,	0xE98E,	0xF9AF,	0x8948,
		    0x9969,	0xA90A,	0xB92B,	0x5AF5,	0x4AD4,	0x7AB7,	0x6A96,	0x1A71,	0x0A50,	0x3A33,	0x2A12,
		    0xDBFD,	0xCBDC,	0xFBBF,	0xEB9E,	0x9B79,	0x8B58,	0xBB3B,	0xAB1A,	0x6CA6,	0x7C87,	0x4CE4,
		    0x5CC5,	0x2C22,	0x3C03,	0x0C60,	0x1C41,	0xEDAE,	0xFD8F,	0xCDEC,	0xDDCD,	0xAD2A,	0xBD0B,
		    0x8D68,	0x9D49,	0x7E97,	0x6EB6,	0x5ED5,	0x4EF4,	0x3E13,	0x2E32,	0x1E51,	0x0E70,	0xFF9F,
		    0xEFBE,	0xDFDD,	0xCFFC,	0xBF1B,	0xAF3A,	0x9F59,	0x8F78,	0x9188,	0x81A9,	0xB1CA,	0xA1EB,
		    0xD10C,	0xC12D,	0xF14E,	0xE16F,	0x1080,	0x00A1,	0x30C2,	0x20E3,	0x5004,	0x4025,	0x7046,
		    0x6067,	0x83B9,	0x9398,	0xA3FB,	0xB3DA,	0xC33D,	0xD31C,	0xE37F,	0xF35E,	0x02B1,	0x1290,
		    0x22F3,	0x32D2,	0x4235,	0x5214,	0x6277,	0x7256,	0xB5EA,	0xA5CB,	0x95A8,	0x8589,	0xF56E,
		    0xE54F,	0xD52C,	0xC50D,	0x34E2,	0x24C3,	0x14A0,	0x0481,	0x7466,	0x6447,	0x5424,	0x4405,
		    0xA7DB,	0xB7FA,	0x8799,	0x97B8,	0xE75F,	0xF77E,	0xC71D,	0xD73C,	0x26D3,	0x36F2,	0x0691,
		    0x16B0,	0x6657,	0x7676,	0x4615,	0x5634,	0xD94C,	0xC96D,	0xF90E,	0xE92F,	0x99C8,	0x89E9,
		    0xB98A,	0xA9AB,	0x5844,	0x4865,	0x7806,	0x6827,	0x18C0,	0x08E1,	0x3882,	0x28A3,	0xCB7D,
		    0xDB5C,	0xEB3F,	0xFB1E,	0x8BF9,	0x9BD8,	0xABBB,	0xBB9A,	0x4A75,	0x5A54,	0x6A37,	0x7A16,
		    0x0AF1,	0x1AD0,	0x2AB3,	0x3A92,	0xFD2E,	0xED0F,	0xDD6C,	0xCD4D,	0xBDAA,	0xAD8B,	0x9DE8,
		    0x8DC9,	0x7C26,	0x6C07,	0x5C64,	0x4C45,	0x3CA2,	0x2C83,	0x1CE0,	0x0CC1,	0xEF1F,	0xFF3E,
		    0xCF5D,	0xDF7C,	0xAF9B,	0xBFBA,	0x8FD9,	0x9FF8,	0x6E17,	0x7E36,	0x4E55,	0x5E74,	0x2E93,
		    0x3EB2,	0x0ED1,	0x1EF0};

        /// <summary>
        /// метод для подсчета контрольной суммы CRC16. Данные переданные в метод, вычисляются в соответствии с полиномом.
        /// Контрольная сумма возвращается методом при его вызове.
        /// </summary>
        /// <param name="data_ptr">Указатель на массив данных которые следует обработать с целью подсчета их контрольной суммы.</param>
        /// <param name="offset"> Смещение от начала массива с которого будет произведен подсчет контрольной суммы.</param>
        /// <param name="length">Длина данных которые должны быть обработаны.</param>
        /// <returns>Контрольная сумма данных, реализованая по 16-битному полиному.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 calc_crc16(byte[] data_ptr, int offset, int length)
        {
            // CRC-16 with a zero start value, MSB-first, driven by the lookup table. The
            // accumulator is never masked to 16 bits, so bits above 15 build up in the returned
            // value; callers that need 16 bits must truncate. Zero length returns 0.
            UInt32 crc = 0;
            while (length-- != 0)
                crc = crcTable[((crc >> 8) ^ data_ptr[offset++]) & 0xFF] ^ (crc << 8);
            return crc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 calc_crc16(byte[] data_ptr)
        {
            // Covers the whole array; an empty array yields 0.
            return calc_crc16(data_ptr, 0, data_ptr.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 calc_crc16(MemoryStream stream)
        {
            // ToArray copies the entire stream content regardless of Position, so bytes before the
            // current position are included too.
            return calc_crc16(stream.ToArray());
        }

        /// <summary>
        /// Метод для "декодирования кодоплага" - необходимо сложить по XOR каждые два байта кодоплага с соотв. словами из массива констант.
        /// </summary>
        /// <param name="data_ptr">Указатель на данные которые требуется сложить по XOR с массивом констант.</param>
        /// <param name="iStartIndex"> Смещение с которого следует вести обработку.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void Coder(ref byte[] data_ptr, int iStartIndex)
        {
            // Works on 16-bit little-endian words. An odd trailing byte is left untouched, e.g. a
            // 5-byte array changes bytes 0..3 only.
            for (int i = 0; i < data_ptr.Length >> 1; i++)
            {
                var swVal = (UInt16)(data_ptr[i << 1] | (data_ptr[(i << 1) + 1] << 8));
                // The key word for word i is table entry i+iStartIndex, so the table's 256 entries
                // limit the range. iStartIndex plus the word count must not exceed 256, e.g. start
                // 200 allows at most 56 words. Applying the call twice with the same start index
                // restores the data.
                swVal ^= (UInt16)crcTable[i + iStartIndex];
                data_ptr[i << 1] = (byte)swVal;
                data_ptr[(i << 1) + 1] = (byte)(swVal >> 8);
            }
        }

        /// <summary>
        /// Метод для преобразования времени из формата устройств в формат TimeStamp.NET
        /// Формат упакован в сдвоенное слово.
        /// </summary>
        /// <param name="infoTime">Дата/время в 32 битном unsigned представлении.</param>
        /// <returns>Время соответствующее формату TS(NET)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public DateTime IntToDateTime(UInt32 infoTime)
        {
            // Zero and all-ones are reserved markers for "no time" and "infinite time". They map
            // to DateTime.MinValue/MaxValue instead of being decoded as fields.
            if (infoTime == 0)
                return DateTime.MinValue;
            if (infoTime == UInt32.MaxValue)
                return DateTime.MaxValue;

            // Bit layout: year-1984 in bits 31..26, month 25..22, day 21..17, hour 16..12, minute
            // 11..6, second 5..0. Year therefore spans 1984..2047. Example: 2020-03-15 10:30:45
            // packs to (36<<26)|(3<<22)|(15<<17)|(10<<12)|(30<<6)|45.
            var hour = (infoTime >> 12) & 0x1F;
            var min = (infoTime >> 6) & 0x3F;
            var sec = infoTime & 0x3F;
            var year = (infoTime >> 26) + 1984;
            var month = (infoTime >> 22) & 0xF;
            var day = (infoTime >> 17) & 0x1F;
            // The fields are not range-checked. A month of 0 or 13..15, or a second of 60..63,
            // makes the DateTime constructor throw ArgumentOutOfRangeException.
            return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)min, (int)sec);
        }

        /// <summary>
        /// Метод, выполняющий обратное преобразование времени из формата NET в формат устройств.
        /// </summary>
        /// <param name="infoTime">Время в формате NET</param>
        /// <returns>Время в формате устройств</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 DateTimeToInt(DateTime infoTime)
        {
            // Mirrors the reserved markers in IntToDateTime so both special values round-trip.
            if (infoTime == DateTime.MinValue)
                return 0;
            if (infoTime == DateTime.MaxValue)
                return UInt32.MaxValue;

            // Only years 1984..2047 fit in 6 bits. An earlier year wraps through the uint cast,
            // and a later one loses its high bits after the shift, so both produce a wrong packed
            // value without any error.
            var time = ((uint)(infoTime.Year - 1984) << 26);
            time |= ((uint)infoTime.Month << 22);
            time |= ((uint)infoTime.Day << 17);
            time |= ((uint)infoTime.Hour << 12);
            time |= ((uint)infoTime.Minute << 6);
            time |= ((uint)infoTime.Second);
            return time;
        }

        /// <summary>
        /// Метод для чтения 64-х битного unsigned.
        /// </summary>
        /// <param name="data"> Откуда читать</param>
        /// <param name="offset">Смещение с которого читается unsigned.</param>
        /// <returns>64-х битное беззнаковое значение.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public ulong ReadLeUInt64(byte[] data, ref int offset)
        {
            ulong value = 0;
            // Rounds the offset up to a multiple of 8 before reading, e.g. offset 5 becomes 8. The
            // ref offset then ends at 16. The array must hold 8 bytes past the aligned offset.
            offset = (offset + 7) & ~7;
            for (int b = 0; b < 64; b += 8)
                value |= (ulong)data[offset++] << b;
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public ulong ReadLeUInt64(byte[] data, int offset)
        {
            return ReadLeUInt64(data, ref offset);
        }

        /// <summary>
        /// Метод для записи 64-х битного unsigned.
        /// </summary>
        /// <param name="data">Куда записывать.</param>
        /// <param name="offset">Смещение с которого записывается unigned.</param>
        /// <param name="value">Значение записываемого unsigned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt64(byte[] data, ref int offset, ulong value)
        {
            // Same 8-byte alignment as the reader, so the padding bytes skipped over are left
            // unchanged in the buffer.
            offset = (offset + 7) & ~7;
            for (int b = 0; b < 64; b += 8)
                data[offset++] = (byte)((value >> b) & 0xFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt64(byte[] data, int offset, ulong value)
        {
            WriteLeUInt64(data, ref offset, value);
        }

        /// <summary>
        /// Метод для чтения 64-х битного unsigned в формате BE из массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <param name="offset">Смещение с которого читается unsigned.</param>
        /// <returns>64-х битное беззнаковое значение.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public ulong ReadBeUInt64(byte[] data, ref int offset)
        {
            ulong value = 0;
            // Big-endian, with the same 8-byte alignment rule as the little-endian variant.
            offset = (offset + 7) & ~7;
            for (int b = 56; b >= 0; b -= 8)
                value |= (ulong)data[offset++] << b;
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public ulong ReadBeUInt64(byte[] data, int offset)
        {
            return ReadBeUInt64(data, ref offset);
        }

        /// <summary>
        /// Метод для записи 64-х битного unsigned в формате BE в массив.
        /// </summary>
        /// <param name="data">В какой массив записывать.</param>
        /// <param name="offset">Смещение с которого записывается unsigned.</param>
        /// <param name="value">Значение записываемого unsigned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteBeUInt64(byte[] data, ref int offset, ulong value)
        {
            // Alignment applies here too. A caller placing a field at a non-multiple of 8 will
            // find it written further along, e.g. offset 68 moves to 72.
            offset = (offset + 7) & ~7;
            for (int b = 56; b >= 0; b -= 8)
                data[offset++] = (byte)((value >> b) & 0xFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteBeUInt64(byte[] data, int offset, ulong value)
        {
            WriteBeUInt64(data, ref offset, value);
        }

        /// <summary>
        /// Метод для чтения 32-х битного unsigned в формате LE из массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <param name="offset">Смещение с которого читается unsigned.</param>
        /// <returns>32-х битное беззнаковое значение.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 ReadLeUInt32(byte[] data, ref int offset)
        {
            UInt32 value = 0;
            // Offset 5 becomes 8 and offset 8 stays 8. Any layout using this reader must place
            // 32-bit fields on 4-byte boundaries or account for the skip.
            offset = (offset + 3) & ~3;	// Align to DWORD boundary
            for (int b = 0; b < 32; b += 8)
                value |= (UInt32)data[offset++] << b;
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt32 ReadLeUInt32(byte[] data, int offset)
        {
            return ReadLeUInt32(data, ref offset);
        }

        /// <summary>
        /// Метод для записи 32-х битного unsigned в формпте LE в массив.
        /// </summary>
        /// <param name="data">В какой массив записывать.</param>
        /// <param name="offset">Смещение с которого записывается unsigned.</param>
        /// <param name="value">Значение записываемого unsigned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt32(byte[] data, ref int offset, UInt32 value)
        {
            offset = (offset + 3) & ~3;  // Align to DWORD boundary
            for (int b = 0; b < 32; b += 8)
                data[offset++] = (byte)((value >> b) & 0xFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt32(byte[] data, int offset, UInt32 value)
        {
            WriteLeUInt32(data, ref offset, value);
        }

        /// <summary>
        /// Метод для чтения 16-битного unsigned в формате LE из массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <param name="offset">Смещение с которого читается unsigned.</param>
        /// <returns>16-ти битное беззнаковое значение.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt16 ReadLeUInt16(byte[] data, ref int offset)
        {
            UInt16 value = 0;
            // Odd offsets round up to the next even one, e.g. 5 becomes 6.
            offset = (offset + 1) & ~1;	// Align to WORD boundary
            for (int b = 0; b < 16; b += 8)
                value |= (UInt16)(data[offset++] << b);
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public UInt16 ReadLeUInt16(byte[] data, int offset)
        {
            return ReadLeUInt16(data, ref offset);
        }

        /// <summary>
        /// Метод для записи 16-битного unsigned в формпте LE в массив.
        /// </summary>
        /// <param name="data">В какой массив записывать.</param>
        /// <param name="offset">Смещение с которого записывается unsigned.</param>
        /// <param name="value">Значение записываемого unsigned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt16(byte[] data, ref int offset, UInt16 value)
        {
            offset = (offset + 1) & ~1;	// Align to WORD boundary
            for (int b = 0; b < 16; b += 8)
                data[offset++] = (byte)((value >> b) & 0xFF);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteLeUInt16(byte[] data, int offset, UInt16 value)
        {
            WriteLeUInt16(data, ref offset, value);
        }

        /// <summary>
        /// Метод для чтения UTF8-строки из массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <param name="offset">Смещение с которого читается строка.</param>
        /// <param name="len">Сколько символов строки читать и сформировать из них строку.</param>
        /// <returns>Считанная строка.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public string ReadUTF8(byte[] data, ref int offset, int len)
        {
            // len counts bytes, not characters. Trailing and leading NULs are trimmed, so the
            // padding written by WriteUTF8 disappears on read. A multi-byte sequence cut at len
            // decodes to a replacement character.
            string value = Encoding.UTF8.GetString(data, offset, len).Trim('\0');
            // The offset always advances by the full field width, regardless of the string's
            // length.
            offset += len;
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteUTF8(byte[] data, ref int offset, string str, int iLen)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);			// Convert to array of bytes.
            // At most iLen-1 bytes are copied, so the field always ends with at least one zero
            // byte. A 16-byte field holds 15 bytes of text. Truncation is by byte and can split a
            // multi-byte UTF-8 character.
            int iStrLen = bytes.Length < iLen - 1 ? bytes.Length : iLen - 1;// Copy no more then "iLen-1" bytes to guarantee zero terminator
            Array.Copy(bytes, 0, data, offset, iStrLen);							// Copy string to destination buffer.
            offset += iStrLen;
            // Pads the remainder with zeros so the full iLen bytes are written and the offset ends
            // exactly iLen past its start.
            for (int i = iStrLen; i < iLen; i++)
                data[offset++] = 0; 											// Fill reset of destination buffer with zeroes
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteUTF8(Stream stream, string str, int iLen)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);					// Convert to array of bytes.
            // Same truncation rule as the array version. The stream always receives exactly iLen
            // bytes.
            int iStrLen = bytes.Length < iLen - 1 ? bytes.Length : iLen - 1;		// Copy no more then "len-1" bytes to guarantee zero terminator.
            stream.Write(bytes, 0, iStrLen);										// Copy string to destination stream.
            for (int i = iStrLen; i < iLen; i++)
                stream.WriteByte(0); 												// Fill reset of destination buffer with zeroes.
        }

        /// <summary>
        /// Метод для чтения строки в кодировке big endian в массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <param name="offset">Смещение с которого читается строка.</param>
        /// <param name="len">Сколько символов строки читать и сформировать из них строку.</param>
        /// <returns>Считанная строка.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public string ReadBigEndianUnicode(byte[] data, ref int offset, int len)
        {
            // Two bytes per UTF-16 code unit, so len must be even for every unit to decode.
            string value = Encoding.BigEndianUnicode.GetString(data, offset, len).Trim('\0');
            offset += len;
            return value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteBigEndianUnicode(byte[] data, ref int offset, string str, int iLen)
        {
            byte[] bytes = System.Text.Encoding.BigEndianUnicode.GetBytes(str);  // Convert to array of bytes.
            // Two bytes are reserved for a UTF-16 zero terminator. If the field fills, an odd
            // iLen-2 can cut a code unit in half.
            int iStrLen = bytes.Length < iLen - 2 ? bytes.Length : iLen - 2;     // Copy no more then "iLen-2" bytes to guarantee zero terminator
            Array.Copy(bytes, 0, data, offset, iStrLen);                     	 // Copy string to destination buffer.
            offset += iStrLen;
            for (int i = iStrLen; i < iLen; i++)
                data[offset++] = 0; // Fill reset of destination buffer with zeroes
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteBigEndianUnicode(Stream stream, string str, int iLen)
        {
            byte[] bytes = System.Text.Encoding.BigEndianUnicode.GetBytes(str);	// Convert to array of bytes.
            int iStrLen = bytes.Length < iLen - 2 ? bytes.Length : iLen - 2;	// Copy no more then "iLen-2" bytes to guarantee zero terminator
            stream.Write(bytes, 0, iStrLen);									// Copy string to destination buffer.
            for (int i = iStrLen; i < iLen; i++)
                stream.WriteByte(0); // Fill reset of destination buffer with zeroes
        }

        /// <summary>
        /// Метод для чтения IP-адреса в формате LE из массива.
        /// </summary>
        /// <param name="data">Из какого массива читать.</param>
        /// <returns>Считанный IP-адрес.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public IPAddress ReadIPAddress(byte[] data, ref int offset)
        {
            // The IPAddress(long) constructor treats the value as the in-memory (little-endian)
            // byte order. Reading the word LE therefore returns the address octets in array order.
            return new IPAddress(ReadLeUInt32(data, ref offset));
        }

        /// <summary>
        /// Метод для записи IP-адреса в 32-битное слово с кодировкой LE в массив.
        /// </summary>
        /// <param name="data">В какой массив записывать.</param>
        /// <param name="offset">Смещение с которого записывается unsigned.</param>
        /// <param name="address">Значение записываемого unsigned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteIPAddress(byte[] data, ref int offset, IPAddress address)
        {
            // Copies the octets in network order without the alignment step of the numeric
            // writers. Only the first 4 bytes are used, and an IPv6 address is silently cut to its
            // first 4 octets. A null address throws.
            Array.Copy(address.GetAddressBytes(), 0, data, offset, 4);
            offset += 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public void WriteIPAddress(Stream stream, IPAddress address)
        {
            // The stream overload also writes exactly 4 octets.
            stream.Write(address.GetAddressBytes(), 0, 4);
        }

    }
}
