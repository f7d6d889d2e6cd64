/*
 * Computes a SHA-1 digest through the HashAlgorithm streaming contract. HashCore copies any
 * partial 64-byte block into a buffer and passes each full block to ProcessBlock, which folds it
 * into the five-word state. HashFinal pads the buffered tail with the message bit length and
 * returns the state as 20 big-endian bytes. The buffer, its fill count, the compressed byte count
 * and the state persist across calls, so Initialize must reset them before a new message.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

internal class Sha1Hasher : HashAlgorithm
{
    private const int BlockSize = 64;

    /// <summary>
    /// Holds input that has not yet made a whole block; only the first bufferLength bytes are
    /// meaningful.
    /// </summary>
    private byte[] buffer;

    private int bufferLength;

    /// <summary>
    /// Grows only by whole blocks, so it stays a multiple of 64; Pad adds the buffered count to get
    /// the message length.
    /// </summary>
    private long processedLength;

    private uint[] state = new uint[] { 1732584193u, 4023233417u, 2562383102u, 271733878u, 3285377520u };

    public Sha1Hasher()
    {
        HashSizeValue = 160;
        // Calling Initialize here creates the buffer before the first HashCore.
        Initialize();
    }

    public override void Initialize()
    {
        state = new uint[] { 1732584193u, 4023233417u, 2562383102u, 271733878u, 3285377520u };
        processedLength = 0L;
        bufferLength = 0;
        buffer = new byte[BlockSize];
    }

    protected override void HashCore(byte[] array, int offset, int count)
    {
        // Earlier input left a partial block, so new bytes must complete it first to keep the
        // message order.
        if (bufferLength > 0)
        {
            // Too few bytes to complete the block, so they are appended; for example, 20 buffered
            // plus 30 new leaves 50.
            if (count < BlockSize - bufferLength)
            {
                Array.Copy(array, offset, buffer, bufferLength, count);
                bufferLength += count;
                return;
            }

            // For example, 20 buffered and 100 new gives a fill of 44, which completes one block
            // and leaves 56 bytes for the code below.
            int fill = BlockSize - bufferLength;
            Array.Copy(array, offset, buffer, bufferLength, fill);
            ProcessBlock(buffer, 0);
            processedLength += BlockSize;
            bufferLength = 0;
            offset += fill;
            count -= fill;
        }

        int position = 0;
        // The bound rounds count down to whole blocks, so 56 leftover bytes compress nothing here.
        while (position < count - count % BlockSize)
        {
            ProcessBlock(array, offset + position);
            processedLength += BlockSize;
            position += BlockSize;
        }

        int remainder = count % BlockSize;
        // The leftovers go to the start of the buffer; 56 left sets bufferLength to 56.
        if (remainder != 0)
        {
            Array.Copy(array, count - remainder + offset, buffer, 0, remainder);
            bufferLength = remainder;
        }
    }

    protected override byte[] HashFinal()
    {
        // All whole blocks were already compressed, so only the tail is padded.
        return Finish(buffer, 0, bufferLength);
    }

    private void ProcessBlock(byte[] data, int offset)
    {
        uint[] words = new uint[80];
        uint a = state[0];
        uint b = state[1];
        uint c = state[2];
        uint d = state[3];
        uint e = state[4];

        // Reads 16 big-endian words, which the loop expands to 80.
        uint[] blockWords = ToUInt32Array(data, offset, BlockSize);
        Array.Copy(blockWords, 0, words, 0, blockWords.Length);

        for (int i = 16; i < 80; i++)
        {
            uint mixed = words[i - 16] ^ words[i - 14] ^ words[i - 8] ^ words[i - 3];
            // Each word is the XOR of four earlier words, rotated left by one bit.
            words[i] = mixed << 1 | mixed >> 31;
        }

        for (int i = 0; i < 80; i++)
        {
            uint function;
            uint constant;
            if (i < 20)
            {
                // Takes each bit from c where b has it set and from d elsewhere, without a NOT.
                function = d ^ (b & (c ^ d));
                constant = 1518500249u;
            }
            else if (i < 40)
            {
                function = b ^ c ^ d;
                constant = 1859775393u;
            }
            else if (i < 60)
            {
                // Majority: a bit is set where at least two of b, c and d have it set.
                function = (b & c) | (d & (b | c));
                constant = 2400959708u;
            }
            else
            {
                function = b ^ c ^ d;
                constant = 3395469782u;
            }

            // uint additions wrap modulo 2^32 in an unchecked context.
            uint temp = (a << 5 | a >> 27) + function + constant + e + words[i];
            e = d;
            d = c;
            c = b << 30 | b >> 2;
            b = a;
            a = temp;
        }

        // The block result is added to the running state rather than replacing it.
        state[0] += a;
        state[1] += b;
        state[2] += c;
        state[3] += d;
        state[4] += e;
    }

    private byte[] Finish(byte[] data, int offset, int count)
    {
        Pad(data, offset, count);

        List<byte> result = new List<byte>();
        // Each word gives four big-endian bytes, which is 20 bytes for the 160-bit size.
        for (int i = 0; i < state.Length; i++)
        {
            uint word = state[i];
            byte[] bytes = ToBytes(new uint[] { word }, 0, 1);
            result.AddRange(bytes);
        }
        return result.ToArray();
    }

    private void Pad(byte[] data, int offset, int count)
    {
        // processedLength is a multiple of 64, so this is the total message length mod 64.
        int padLength = (int)((ulong)(count + processedLength) % 64ul);
        // Leaves room for the marker byte and the 8-byte length; 10 left gives 46 (64 bytes
        // padded), and 56 left gives 0, raised to 64 (128 bytes padded).
        padLength = 56 - padLength;
        if (padLength < 1)
        {
            padLength += BlockSize;
        }

        byte[] padded = new byte[count + padLength + 8];
        Array.Copy(data, offset, padded, 0, count);
        padded[count] = 128;

        // The length is in bits and is stored big-endian in the last eight bytes.
        ulong bitLength = ((ulong)processedLength + (ulong)count) * 8ul;
        byte[] lengthBytes = ToBytes(new ulong[] { bitLength }, 0, 1);
        Array.Copy(lengthBytes, 0, padded, padded.Length - 8, 8);

        ProcessBlock(padded, 0);
        // A tail of 56 to 63 bytes needs a second block for its length.
        if (padded.Length == 128)
        {
            ProcessBlock(padded, BlockSize);
        }
    }

    private static uint[] ToUInt32Array(byte[] data, int offset, int count)
    {
        if (count + offset > data.Length)
        {
            throw new ArgumentException("Offset and count exceed the data length.");
        }
        if (count % 4 != 0)
        {
            throw new ArgumentException("Count must be a multiple of 4.");
        }

        uint[] result = new uint[count / 4];
        int position = offset;
        for (int i = 0; i < result.Length; i++)
        {
            // The first byte of each group of four becomes the most significant.
            result[i] = (uint)((data[position++] & 255) << 24 | (data[position++] & 255) << 16 | (data[position++] & 255) << 8) | data[position++] & 255u;
        }
        return result;
    }

    private static byte[] ToBytes(ulong[] values, int offset, int count)
    {
        if (count + offset > values.Length)
        {
            throw new ArgumentException("Offset and count exceed the data length.");
        }
        // Keeps count * 8 within int range.
        if (count > 268435455)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        byte[] result = new byte[count * 8];
        for (int i = offset; i < offset + count; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // j = 0 takes the lowest byte and stores it last, which gives big-endian order.
                result[(i - offset) * 8 + (7 - j)] = (byte)(values[i] >> j * 8);
            }
        }
        return result;
    }

    private static byte[] ToBytes(uint[] values, int offset, int count)
    {
        if (count + offset > values.Length)
        {
            throw new ArgumentException("Offset and count exceed the data length.");
        }
        if (count > 536870911)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        byte[] result = new byte[count * 4];
        for (int i = offset; i < offset + count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                result[(i - offset) * 4 + (3 - j)] = (byte)(values[i] >> j * 8);
            }
        }
        return result;
    }
}
