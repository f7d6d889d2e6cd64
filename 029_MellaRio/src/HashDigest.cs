/*
 * Computes a 16-byte digest of a string (as UTF-8), a byte array or a single byte, returned as raw
 * bytes or as an uppercase hex string. The compression step has the structure of MD4. Input is fed
 * in through Update, which collects bytes in a 64-byte buffer and hands every full block to
 * ProcessBlock. Finish then pads the data, appends the bit length, emits the four state words and
 * resets the instance. count, state and buffer together form the running state, so Update must
 * never be called after Finish without treating the result as a fresh digest.
 */
using System;
using System.Text;

internal class HashDigest
{
    private const int BlockSize = 64;

    /// <summary>
    /// Total bytes fed since the last Reset; count % 64 is the fill level of buffer.
    /// </summary>
    private long count;

    /// <summary>
    /// Chaining state, updated by every processed block and serialized by Finish.
    /// </summary>
    private uint[] state = new uint[4];

    private byte[] buffer = new byte[64];

    /// <summary>
    /// Scratch space for one block's sixteen words, overwritten by each ProcessBlock call, which is
    /// why the copy constructor does not clone it.
    /// </summary>
    private uint[] words = new uint[16];

    public HashDigest()
    {
        Reset();
    }

    /// <summary>
    /// Calling this() first allocates fresh arrays and resets them, and the clones then replace
    /// them. The copy can therefore continue hashing without touching the original.
    /// </summary>
    private HashDigest(HashDigest other)
        : this()
    {
        state = (uint[])other.state.Clone();
        buffer = (byte[])other.buffer.Clone();
        count = other.count;
    }

    public object CreateCopy()
    {
        return new HashDigest(this);
    }

    private void Reset()
    {
        state[0] = 1732584193u;
        state[1] = 4023233417u;
        state[2] = 2562383102u;
        state[3] = 271733878u;
        count = 0L;
        for (int i = 0; i < 64; i++)
        {
            buffer[i] = 0;
        }
    }

    /// <summary>
    /// Stores one byte at the current fill position and compresses the buffer as soon as its 64th
    /// byte arrives.
    /// </summary>
    private void Update(byte value)
    {
        int num = (int)(count % 64);
        count++;
        buffer[num] = value;
        if (num == 63)
        {
            ProcessBlock(ref buffer, 0);
        }
    }

    /// <summary>
    /// Null data throws from data.Length. Negative offsets, negative lengths and ranges past the
    /// end all throw ArgumentOutOfRangeException, and count is left unchanged in those cases.
    /// </summary>
    private void Update(byte[] data, int offset, int length)
    {
        if (offset >= 0)
        {
            if ((long)offset + (long)length <= data.Length)
            {
                int num;
                if (length < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                int num2 = (int)(count % 64);
                count += length;
                int num3 = 64 - num2;
                num = 0;
                // First tops up the partial buffer and compresses it, then compresses whole
                // 64-byte blocks straight from data without copying them. For example, with 10
                // bytes buffered and length 100, 54 bytes complete the buffer, no full block
                // remains, and 46 bytes are stored at position 0, matching the new count of 110 %
                // 64 = 46.
                if (length >= num3)
                {
                    Array.Copy(data, offset + num, buffer, num2, num3);
                    ProcessBlock(ref buffer, 0);
                    num = num3;
                    while (num + 64 - 1 < length)
                    {
                        ProcessBlock(ref data, offset + num);
                        num += 64;
                    }

                    num2 = 0;
                }

                // Whatever is left over is shorter than a block and waits in buffer for later
                // input or for Finish.
                Array.Copy(data, offset + num, buffer, num2, length - num);
                return;
            }
        }
        throw new ArgumentOutOfRangeException();
    }

    private byte[] Finish()
    {
        int num = (int)(count % 64);
        // Picks a padding length so that the data plus padding ends 8 bytes short of a block
        // boundary. With 3 bytes pending this is 53, for 64 bytes in all; with 60 pending it is
        // 60, for 128.
        int num2 = ((56 > num) ? (56 - num) : (120 - num));
        byte[] array = new byte[num2 + 8];
        array[0] = 128;
        for (int i = 0; i < 8; i++)
        {
            // Writes the bit length in little-endian order, using count from before the padding is
            // fed in.
            array[num2 + i] = (byte)((count * 8) >> 8 * i);
        }

        // Feeding the padding through Update forces the final one or two blocks to be compressed.
        Update(array, 0, array.Length);
        byte[] array2 = new byte[16];
        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 4; k++)
            {
                // Each state word is written low byte first.
                array2[j * 4 + k] = (byte)(state[j] >> 8 * k);
            }
        }

        // Resetting lets the same instance start a new digest.
        Reset();
        return array2;
    }

    public static byte[] ComputeHash(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        HashDigest digest = new HashDigest();
        digest.Update(bytes, 0, bytes.Length);
        return digest.Finish();
    }

    public static byte[] ComputeHash(byte[] data)
    {
        HashDigest digest = new HashDigest();
        digest.Update(data, 0, data.Length);
        return digest.Finish();
    }

    public string ComputeHex(byte[] data)
    {
        byte[] array = ComputeHash(data);
        return ToHexString(array, array.Length);
    }

    public static byte[] ComputeHash(byte value)
    {
        HashDigest digest = new HashDigest();
        digest.Update(value);
        return digest.Finish();
    }

    public string ComputeHex(byte value)
    {
        byte[] array = ComputeHash(value);
        return ToHexString(array, array.Length);
    }

    public string ComputeHex(string text)
    {
        byte[] array = ComputeHash(text);
        return ToHexString(array, array.Length);
    }

    /// <summary>
    /// BitConverter produces pairs of uppercase hex digits separated by hyphens; dropping the
    /// hyphens leaves 32 characters for 16 bytes. length only sizes the builder.
    /// </summary>
    private static string ToHexString(byte[] data, int length)
    {
        string text = BitConverter.ToString(data);
        StringBuilder stringBuilder = new StringBuilder((length - 2) / 2);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '-')
            {
                stringBuilder.Append(text[i]);
            }
        }

        return stringBuilder.ToString();
    }

    private void ProcessBlock(ref byte[] data, int offset)
    {
        for (int i = 0; i < 16; i++)
        {
            // Reads four bytes per word, least significant first, advancing offset through the
            // 64-byte block.
            words[i] = (uint)(data[offset++] | data[offset++] << 8 | data[offset++] << 16) | ((uint)data[offset++] << 24);
        }

        uint num = state[0];
        uint num2 = state[1];
        uint num3 = state[2];
        uint num4 = state[3];
        // Each step passes the four variables in rotated order, so every variable is updated in
        // turn. The three passes read the sixteen words in different orders with different shift
        // amounts.
        num = Round1(num, num2, num3, num4, words[0], 3);
        num4 = Round1(num4, num, num2, num3, words[1], 7);
        num3 = Round1(num3, num4, num, num2, words[2], 11);
        num2 = Round1(num2, num3, num4, num, words[3], 19);
        num = Round1(num, num2, num3, num4, words[4], 3);
        num4 = Round1(num4, num, num2, num3, words[5], 7);
        num3 = Round1(num3, num4, num, num2, words[6], 11);
        num2 = Round1(num2, num3, num4, num, words[7], 19);
        num = Round1(num, num2, num3, num4, words[8], 3);
        num4 = Round1(num4, num, num2, num3, words[9], 7);
        num3 = Round1(num3, num4, num, num2, words[10], 11);
        num2 = Round1(num2, num3, num4, num, words[11], 19);
        num = Round1(num, num2, num3, num4, words[12], 3);
        num4 = Round1(num4, num, num2, num3, words[13], 7);
        num3 = Round1(num3, num4, num, num2, words[14], 11);
        num2 = Round1(num2, num3, num4, num, words[15], 19);
        num = Round2(num, num2, num3, num4, words[0], 3);
        num4 = Round2(num4, num, num2, num3, words[4], 5);
        num3 = Round2(num3, num4, num, num2, words[8], 9);
        num2 = Round2(num2, num3, num4, num, words[12], 13);
        num = Round2(num, num2, num3, num4, words[1], 3);
        num4 = Round2(num4, num, num2, num3, words[5], 5);
        num3 = Round2(num3, num4, num, num2, words[9], 9);
        num2 = Round2(num2, num3, num4, num, words[13], 13);
        num = Round2(num, num2, num3, num4, words[2], 3);
        num4 = Round2(num4, num, num2, num3, words[6], 5);
        num3 = Round2(num3, num4, num, num2, words[10], 9);
        num2 = Round2(num2, num3, num4, num, words[14], 13);
        num = Round2(num, num2, num3, num4, words[3], 3);
        num4 = Round2(num4, num, num2, num3, words[7], 5);
        num3 = Round2(num3, num4, num, num2, words[11], 9);
        num2 = Round2(num2, num3, num4, num, words[15], 13);
        num = Round3(num, num2, num3, num4, words[0], 3);
        num4 = Round3(num4, num, num2, num3, words[8], 9);
        num3 = Round3(num3, num4, num, num2, words[4], 11);
        num2 = Round3(num2, num3, num4, num, words[12], 15);
        num = Round3(num, num2, num3, num4, words[2], 3);
        num4 = Round3(num4, num, num2, num3, words[10], 9);
        num3 = Round3(num3, num4, num, num2, words[6], 11);
        num2 = Round3(num2, num3, num4, num, words[14], 15);
        num = Round3(num, num2, num3, num4, words[1], 3);
        num4 = Round3(num4, num, num2, num3, words[9], 9);
        num3 = Round3(num3, num4, num, num2, words[5], 11);
        num2 = Round3(num2, num3, num4, num, words[13], 15);
        num = Round3(num, num2, num3, num4, words[3], 3);
        num4 = Round3(num4, num, num2, num3, words[11], 9);
        num3 = Round3(num3, num4, num, num2, words[7], 11);
        num2 = Round3(num2, num3, num4, num, words[15], 15);
        // Adds the block result to the previous state with unsigned wrap-around, so a block feeds
        // forward into all later blocks.
        state[0] += num;
        state[1] += num2;
        state[2] += num3;
        state[3] += num4;
    }

    private uint Round1(uint a, uint b, uint c, uint d, uint x, int shift)
    {
        // Each bit of b chooses the matching bit from c when set and from d when clear. The sum
        // wraps modulo 2^32, and the return rotates it left by shift.
        uint num = a + ((b & c) | (~b & d)) + x;
        return (num << shift) | (num >> 32 - shift);
    }

    private uint Round2(uint a, uint b, uint c, uint d, uint x, int shift)
    {
        // Each result bit is set where at least two of b, c and d have it set.
        uint num = a + ((b & (c | d)) | (c & d)) + x + 1518500249u;
        return (num << shift) | (num >> 32 - shift);
    }

    private uint Round3(uint a, uint b, uint c, uint d, uint x, int shift)
    {
        // Each result bit is the parity of the matching bits of b, c and d.
        uint num = a + (b ^ c ^ d) + x + 1859775393u;
        return (num << shift) | (num >> 32 - shift);
    }
}
