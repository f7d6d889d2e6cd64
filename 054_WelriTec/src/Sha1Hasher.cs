/*
 * Computes a SHA-1 digest of a whole byte array in one call. ComputeHash passes the message to
 * hashCore, which compresses each complete 64-byte block into the five-word chaining state and
 * keeps any leftover bytes in buffer. hashFinal then pads the leftover, compresses one or two
 * final blocks and writes the state out big-endian. count tracks bytes already compressed and
 * index the bytes waiting in buffer. initialize resets both fields and the state, so the same
 * instance can hash the next message.
 */
using System;

/// <summary>
/// Computes SHA-1 digests (20 bytes) of byte arrays.
/// </summary>
internal class Sha1Hasher
{
    private const int BlockSize = 64;
    /// <summary>
    /// Running 32-bit chaining values that become the 20-byte digest.
    /// </summary>
    private readonly uint[] state; // a, b, c, d, e
    private readonly byte[] buffer;
    /// <summary>
    /// Number of pending bytes held in buffer, from 0 to 63.
    /// </summary>
    private int index;
    /// <summary>
    /// Bytes already compressed; hashBlock adds 64 for every block.
    /// </summary>
    private long count;
    /// <summary>
    /// Message schedule, rebuilt for every block.
    /// </summary>
    private readonly uint[] words;
    private byte[] value;

    public Sha1Hasher()
    {
        state = new uint[5];
        buffer = new byte[64];
        words = new uint[80];
        initialize();
    }

    /// <summary>
    /// Computes the SHA-1 hash of the given message.
    /// </summary>
    /// <param name="inputBuffer"> the message to hash (must be not null) </param>
    /// <returns> the hash digest as byte array (20 bytes) </returns>
    public byte[] ComputeHash(byte[] inputBuffer)
    {
        if (inputBuffer == null)
        {
            throw new System.ArgumentNullException("p_unit");
        }
        hashCore(inputBuffer, 0, inputBuffer.Length);
        value = hashFinal();
        // Resetting after finishing means the next call starts with index 0, so hashCore goes
        // straight to whole blocks.
        initialize();
        return value;
    }

    private void hashCore(byte[] array, int ibStart, int cbSize)
    {
        int startIndex;
        // A partly filled buffer is topped up first; if the new data still doesn't complete it,
        // the bytes are only appended.
        if (index != 0)
        {
            if (cbSize < BlockSize - index)
            {
                Array.Copy(array, ibStart, buffer, index, cbSize);
                index += cbSize;
                return;
            }
            startIndex = BlockSize - index;
            Array.Copy(array, ibStart, buffer, index, startIndex);
            hashBlock(buffer, 0);
            index = 0;
            ibStart += startIndex;
            cbSize -= startIndex;
        }

        // The bound rounds cbSize down to a multiple of 64, so 150 bytes hash blocks at 0 and 64
        // and leave 22 bytes for buffer.
        for (startIndex = 0; startIndex < cbSize - cbSize % BlockSize; startIndex += BlockSize)
        {
            hashBlock(array, ibStart + startIndex);
        }

        if (cbSize % BlockSize != 0)
        {
            Array.Copy(array, cbSize - cbSize % BlockSize + ibStart, buffer, 0, cbSize % BlockSize);
            index = cbSize % BlockSize;
        }
    }

    private byte[] hashFinal()
    {
        byte[] digest = new byte[20];
        processFinalBlock(buffer, 0, index);
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Each word is written most significant byte first, so j=0 takes bits 24 to 31.
                digest[i * 4 + j] = (byte)(state[i] >> 8 * (3 - j));
            }
        }
        return digest;
    }

    private void initialize()
    {
        count = 0L;
        index = 0;
        state[0] = 0x67452301u;
        state[1] = 0xEFCDAB89u;
        state[2] = 0x98BADCFEu;
        state[3] = 0x10325476u;
        state[4] = 0xC3D2E1F0u;
    }

    private void hashBlock(byte[] block, int offset)
    {
        count += BlockSize;
        for (int i = 0; i < 16; i++)
        {
            int pos = offset + 4 * i;
            words[i] = (uint)block[pos] << 24 | (uint)block[pos + 1] << 16 | (uint)block[pos + 2] << 8 | block[pos + 3];
        }
        // Expands 16 input words to 80, each the XOR of four earlier words rotated left by one.
        for (int i = 16; i < 80; i++)
        {
            uint mixed = words[i - 3] ^ words[i - 8] ^ words[i - 14] ^ words[i - 16];
            words[i] = mixed << 1 | mixed >> 31;
        }

        uint a = state[0];
        uint b = state[1];
        uint c = state[2];
        uint d = state[3];
        uint e = state[4];

        for (int i = 0; i < 80; i++)
        {
            uint f;
            uint k;
            if (i < 20)
            {
                // Choose function: takes bits of c where b is 1 and bits of d where b is 0.
                f = ((c ^ d) & b) ^ d;
                k = 0x5A827999u;
            }
            else if (i < 40)
            {
                f = b ^ c ^ d;
                k = 0x6ED9EBA1u;
            }
            else if (i < 60)
            {
                // Majority function: each bit is set when at least two of b, c and d have it.
                f = (b & c) | (b & d) | (c & d);
                k = 0x8F1BBCDCu;
            }
            else
            {
                f = b ^ c ^ d;
                k = 0xCA62C1D6u;
            }
            uint temp = (a << 5 | a >> 27) + f + e + k + words[i];
            e = d;
            d = c;
            c = b << 30 | b >> 2;
            b = a;
            a = temp;
        }

        // Adds this block's result into the chaining state modulo 2^32.
        state[0] += a;
        state[1] += b;
        state[2] += c;
        state[3] += d;
        state[4] += e;
    }

    private void processFinalBlock(byte[] input, int offset, int length)
    {
        long totalLength = count + length;
        // padding counts the 0x80 byte plus zeros so the 8-byte length ends on a 64-byte boundary;
        // 55 leftover bytes give padding 1 and one block, while 56 give 0, raised to 64, and a
        // 128-byte array hashed as two blocks.
        int padding = 56 - (int)(totalLength % 64L);
        if (padding < 1)
        {
            padding += 64;
        }

        byte[] block = new byte[length + padding + 8];
        for (int i = 0; i < length; i++)
        {
            block[i] = input[i + offset];
        }

        block[length] = 128; // insert bit "1"
        for (int i = length + 1; i < length + padding; i++)
        {
            block[i] = 0;
        }

        // count and length are in bytes, so shifting by 3 gives the bit length the padding stores.
        long lengthInBits = totalLength << 3;
        WriteLength(lengthInBits, block, length + padding);
        hashBlock(block, 0);
        if (length + padding + 8 == 128)
        {
            hashBlock(block, 64);
        }
    }

    #region helper
    /// <summary>
    /// Writes the value as 8 bytes in big-endian order.</summary>
    internal void WriteLength(long input, byte[] output, int start_loc)
   {
      output[start_loc++] = (byte) (input >> 56);
      output[start_loc++] = (byte) (input >> 48);
      output[start_loc++] = (byte) (input >> 40);
      output[start_loc++] = (byte) (input >> 32);
      output[start_loc++] = (byte) (input >> 24);
      output[start_loc++] = (byte) (input >> 16);
      output[start_loc++] = (byte) (input >> 8);
      output[start_loc] = (byte) input;
   }
    #endregion
}
