using System.IO;

internal class Crc32
{
    private const int BufferSize = 8192;

    private uint runningCrc = 4294967295u;

    private long totalBytesRead;

    private static readonly uint[] crcTable;

    public long TotalBytes
    {
        get { return totalBytesRead; }
    }

    public int Checksum
    {
        get { return ~(int)runningCrc; }
    }

    static Crc32()
    {
        uint polynomial = 3988292384u;
        crcTable = new uint[256];
        for (uint index = 0u; index < 256u; index++)
        {
            uint crc = index;
            for (uint bit = 8u; bit > 0u; bit--)
            {
                if ((crc & 1u) == 1u)
                {
                    crc = (crc >> 1) ^ polynomial;
                    continue;
                }
                crc >>= 1;
            }
            crcTable[index] = crc;
        }
    }

    public int ComputeChecksum(Stream source)
    {
        return ComputeChecksumAndCopy(source, null);
    }

    /// <summary>
    /// Runs the complete CRC 'file check' algorithm on an input stream, while optionally simultaneously copying all of its bytes to an output stream.
    /// </summary>
    /// <param name="source">The [not null] stream to 'check'; read to the end before returning.</param>
    /// <param name="copy">An optional stream to duplicate all read data to.</param>
    /// <returns>The CRC value of the data in <paramref name="source"/> (after reading it to the end).</returns>
    public int ComputeChecksumAndCopy(Stream source, Stream copy)
    {
        if (source == null)
        {
            throw new StyleSheetException("source");
        }
        byte[] buffer = new byte[8192];
        int readSize = 8192;
        totalBytesRead = 0L;
        for (int count = source.Read(buffer, 0, readSize); count > 0; count = source.Read(buffer, 0, readSize))
        {
            if (copy != null)
            {
                copy.Write(buffer, 0, count);
            }
            Write(buffer, 0, count);
        }
        return ~(int)runningCrc;
    }

    /// <summary>
    /// Internal calculation for a single element of the CRC check.  O(1).
    /// </summary>
    /// <param name="currentCrc">The summed CRC value to date.</param>
    /// <param name="nextByte">The next byte to sum into the CRC value.</param>
    /// <returns>The updated CRC value.</returns>
    public int UpdateCrc(int currentCrc, byte nextByte)
    {
        return CrcStep((uint)currentCrc, nextByte);
    }

    /// <summary>
    /// Internal calculation for a single element of the CRC check.  O(1).
    /// </summary>
    /// <param name="currentCrc">The summed CRC value to date.</param>
    /// <param name="nextByte">The next byte to sum into the CRC value.</param>
    /// <returns>The updated CRC value.</returns>
    internal int CrcStep(uint currentCrc, byte nextByte)
    {
        return (int)(crcTable[(currentCrc ^ nextByte) & 0xFFu] ^ (currentCrc >> 8));
    }

    public void Write(byte[] data, int offset, int count)
    {
        if (data == null)
        {
            throw new StyleSheetException("data");
        }
        for (int i = 0; i < count; i++)
        {
            int position = offset + i;
            runningCrc = (runningCrc >> 8) ^ crcTable[data[position] ^ (runningCrc & 0xFF)];
        }
        totalBytesRead += count;
    }
}
