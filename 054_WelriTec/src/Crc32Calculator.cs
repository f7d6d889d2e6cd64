using System;
using System.IO;

/// <summary>
/// CRC32 хешер.
/// </summary>
internal class Crc32Calculator
{
    #region Constants

    private const Int32 BufferSize = 8192;
    private static readonly UInt32[] Table;

    #endregion

    private long totalLength;
    private uint crc = 0xFFFFFFFFu;

    #region ClassConstructors
    static Crc32Calculator()
    {
        uint poly = 0xEDB88320u;
        Table = new UInt32[256];

        for (uint n = 0u; n < 256u; n++)
        {
            uint value = n;
            for (uint bit = 8u; bit > 0u; bit--)
            {
                if ((value & 1u) == 1u)
                {
                    value = value >> 1 ^ poly;
                }
                else
                {
                    value >>= 1;
                }
            }
            Table[n] = value;
        }
    }
    #endregion
    #region Properties

    /// <summary>
    /// Получает число обработанных байтов.
    /// </summary>
    public Int64 TotalLength
    {
        get
        {
            return totalLength;
        }
    }

    /// <summary>
    /// Получает рассчитанную контрольную сумму.
    /// </summary>
    public Int32 Checksum
    {
        get
        {
            return ~(Int32)crc;
        }
    }

    #endregion

    /// <summary>
    /// Вычисляет хэш, используя содержимое указанного потока.
    /// </summary>
    /// <param name="stream">Поток для вычисления хэша.</param>
    public Int32 ComputeChecksum( Stream stream )
    {
        return CopyStream(stream, null);
    }

    /// <summary>
    /// Вычисляет хэш, используя содержимое указанного потока, и одновременно копирует содержимое потока в другой поток.
    /// </summary>
    /// <param name="inputStream">Входной поток.</param>
    /// <param name="outputStream">Выходной поток.</param>
    public Int32 CopyStream( Stream inputStream, Stream outputStream )
    {
        if (inputStream == null)
        {
            throw new DocFormatException(string.Empty);
        }

        byte[] buffer = new byte[BufferSize];
        int bufferSize = BufferSize;
        totalLength = 0;

        int readSize = inputStream.Read(buffer, 0, bufferSize);
        if (outputStream != null)
        {
            outputStream.Write(buffer, 0, readSize);
        }

        while (readSize > 0)
        {
            // Обновляем хэш.
            Update(buffer, 0, readSize);
            readSize = inputStream.Read(buffer, 0, bufferSize);
            if (outputStream != null)
            {
                outputStream.Write(buffer, 0, readSize);
            }
        }

        return ~(Int32)crc;
    }

    /// <summary>
    /// Вычисляет один шаг CRC для указанного байта.
    /// </summary>
    /// <param name="byteNum">Текущее значение CRC.</param>
    /// <param name="ch">Byte из байтового массива.</param>
    public Int32 UpdateByte( Int32 byteNum, Byte ch )
    {
        return ComputeCrcStep((UInt32)byteNum, ch);
    }

    internal Int32 ComputeCrcStep( UInt32 byteNum, Byte ch )
    {
        return (Int32)Table[(byteNum ^ ch) & 0xff] ^ (Int32)(byteNum >> 8);
    }

    /// <summary>
    /// Обновляет хэш на основе определённого блока данных.
    /// </summary>
    /// <param name="buffer">Массив байтов, из которых нужно получить хэш.</param>
    /// <param name="offset">Offset</param>
    /// <param name="length">Длина блока</param>
    public void Update( byte[] buffer, Int32 offset, Int32 length )
    {
        if (buffer == null)
        {
            throw new DocFormatException(string.Empty);
        }

        for (int byteSkip = 0; byteSkip < length; byteSkip++)
        {
            Int32 trans = offset + byteSkip;
            crc = ((crc >> 8) ^ Table[buffer[trans] ^ (crc & 0xff)]);
        }

        totalLength += length;
    }

    public Crc32Calculator()
    { }
}
