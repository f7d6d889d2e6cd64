/*
 * Computes a CRC-32 checksum using a 256-entry lookup table that the static constructor builds
 * once. Bytes are folded into a running register that starts with all bits set. ProcessBuffer does
 * this directly, and TransformStream reads a stream in 8192-byte chunks, optionally copying each
 * chunk to a second stream. Checksum returns the bitwise complement of the register, and
 * TotalBytes counts the bytes processed.
 */
using System.IO;

internal class Crc32Calculator
{
    static Crc32Calculator()
    {
        // Each table entry is its index shifted right eight times, XORing in the polynomial
        // whenever the bit shifted out is set; this is the low-bit-first form that ProcessBuffer
        // consumes.
        uint polynomial = 3988292384u;
        Crc32Calculator.crcTable = new uint[256];
        for (uint i = 0u; i < 256u; i++)
        {
            uint value = i;
            for (uint bit = 8u; bit > 0u; bit--)
            {
                if ((value & 1u) != 1u)
                {
                    value >>= 1;
                }
                else
                {
                    value = (value >> 1 ^ polynomial);
                }
            }
            Crc32Calculator.crcTable[i] = value;
        }
    }

    public long TotalBytes
    {
        get
        {
            return this.totalBytes;
        }
    }

    public int Checksum
    {
        get
        {
            return ~(int)this.register;
        }
    }

    public int ComputeChecksum(Stream input)
    {
        return this.TransformStream(input, null);
    }

    public int TransformStream(Stream input, Stream output)
    {
        if (input == null)
        {
            throw new DataFormatException(WelriTec.BookmarkStart.b("", 14));
        }
        byte[] buffer = new byte[BufferSize];
        int readSize = BufferSize;
        // Only the byte count is reset here; the register keeps whatever earlier calls left in it.
        this.totalBytes = 0L;
        // The first chunk is read and copied before the loop so the loop test sees its count; the
        // last read returns zero, and that write copies nothing.
        int count = input.Read(buffer, 0, readSize);
        if (output != null)
        {
            output.Write(buffer, 0, count);
        }
        while (count > 0)
        {
            this.ProcessBuffer(buffer, 0, count);
            count = input.Read(buffer, 0, readSize);
            if (output != null)
            {
                output.Write(buffer, 0, count);
            }
        }
        return this.Checksum;
    }

    public int UpdateChecksum(int crc, byte value)
    {
        return this.UpdateState((uint)crc, value);
    }

    internal int UpdateState(uint crc, byte value)
    {
        // Single table step on the caller's value as given, with no initial or final inversion,
        // unlike the register path behind Checksum.
        return (int)(Crc32Calculator.crcTable[(crc ^ value) & 255u] ^ crc >> 8);
    }

    public void ProcessBuffer(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new DataFormatException(WelriTec.BookmarkStart.b("", 0));
        }
        for (int i = 0; i < count; i++)
        {
            int index = offset + i;
            this.register = (this.register >> 8 ^ Crc32Calculator.crcTable[buffer[index] ^ this.register & 255u]);
        }
        this.totalBytes += (long)count;
    }

    /// <summary>
    /// Starts with all bits set, and Checksum complements it, so an empty input yields zero.
    /// </summary>
    private uint register = uint.MaxValue;

    private long totalBytes;

    private const int BufferSize = 8192;

    private static readonly uint[] crcTable;
}
