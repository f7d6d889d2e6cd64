/*
 * Computes a 384-bit hash over 128-byte blocks with a SHA-512-style compression. HashCore keeps
 * partial blocks in _buffer, compresses each full block with Transform and counts compressed bytes
 * in _totalBytes. HashFinal pads the buffered tail with a 0x80 byte and the bit length, compresses
 * the last one or two blocks, and returns the first six of the eight 64-bit state words as 48
 * big-endian bytes. Initialize must run before hashing, and the constructor calls it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

internal class Sha384Algorithm : HashAlgorithm
{
    private const int BLOCK_SIZE = 128;
    private byte[] _buffer;
    /// <summary>
    /// Number of bytes waiting in _buffer; it stays below BLOCK_SIZE between calls.
    /// </summary>
    private int _index;
    /// <summary>
    /// Grows only in whole blocks. The final padding adds the buffered count to it to get the
    /// message length.
    /// </summary>
    private long _totalBytes;
    private static ulong[] _roundConstants;
    /// <summary>
    /// Eight chaining words that each Transform adds its result into.
    /// </summary>
    private ulong[] _hash = new ulong[8]
    {
        0xcbbb9d5dc1059ed8,
        0x629a292a367cd507,
        0x9159015a3070dd17,
        0x152fecd8f70e5939,
        0x67332667ffc00b31,
        0x8eb44a8768581511,
        0xdb0c2e0d64f98fa7,
        0x47b5481dbefa4fa4
    };

    public override void Initialize()
    {
        // A new array is assigned because each earlier Transform has added into the old one.
        _hash = new ulong[8]
        {
            0xcbbb9d5dc1059ed8,
            0x629a292a367cd507,
            0x9159015a3070dd17,
            0x152fecd8f70e5939,
            0x67332667ffc00b31,
            0x8eb44a8768581511,
            0xdb0c2e0d64f98fa7,
            0x47b5481dbefa4fa4
        };
        _buffer = new byte[BLOCK_SIZE];
        _index = 0;
        _totalBytes = 0;
    }

    /// <summary>
    /// Routes data written to the object into the hash algorithm for computing the hash.
    /// </summary>
    /// <param name="array">The input to compute the hash code for.</param>
    /// <param name="offset">The ofsset into the byte array.</param>
    /// <param name="count">The number of bytes in the array to use as data.</param>
    protected override void HashCore(byte[] array, int offset, int count)
    {
        int num = 0;
        if (_index > 0)
        {
            // Only the sign of num matters; a negative value means the new bytes still do not fill
            // the pending block. For example, _index 100 and count 200 give 172. The first 28
            // bytes complete the buffer, which is compressed, leaving count 172 with offset
            // advanced by 28.
            num = count + _index - BLOCK_SIZE;
            if (num >= 0)
            {
                Array.Copy(array, offset, _buffer, _index, BLOCK_SIZE - _index);
                Transform(_buffer, 0);
                _totalBytes += BLOCK_SIZE;
                offset += BLOCK_SIZE - _index;
                count -= BLOCK_SIZE - _index;
                _index = 0;
            }
            else
            {
                Array.Copy(array, offset, _buffer, _index, count);
                _index += count;
                return;
            }
        }
        // Whole blocks are compressed straight from the caller's array. In the example, 172 bytes
        // give one block and leave 44.
        for (int i = 0; i < count - count % BLOCK_SIZE; i += BLOCK_SIZE)
        {
            Transform(array, offset + i);
            _totalBytes += BLOCK_SIZE;
        }
        int num2 = count % BLOCK_SIZE;
        if (num2 != 0)
        {
            // The tail goes to the start of the buffer. With 44 bytes left, _index becomes 44 for
            // the next call or for HashFinal.
            Array.Copy(array, count - num2 + offset, _buffer, 0, num2);
            _index = num2;
        }
    }

    /// <summary>
    /// Finalizes the hash computation after the last data is processed by the cryptographic stream object.
    /// </summary>
    /// <returns>The computed hash code</returns>
    protected override byte[] HashFinal()
    {
        return TransformFinal(_buffer, 0, _index);
    }

    public Sha384Algorithm()
    {
        HashSizeValue = 384;
        // This allocates _buffer, which the field initializers leave null.
        Initialize();
    }

    private void Transform(byte[] array, int offset)
    {
        ulong[] array2 = new ulong[80];
        ulong num = _hash[0];
        ulong num2 = _hash[1];
        ulong num3 = _hash[2];
        ulong num4 = _hash[3];
        ulong num5 = _hash[4];
        ulong num6 = _hash[5];
        ulong num7 = _hash[6];
        ulong num8 = _hash[7];
        ulong[] array3 = ToUInt64(array, offset, BLOCK_SIZE);
        Array.Copy(array3, 0, array2, 0, array3.Length);
        for (int i = 16; i < 80; i++)
        {
            // Each later word adds words i-7 and i-16 to mixes of word i-2 (rotations by 19 and
            // 61, shift by 6) and word i-15 (rotations by 1 and 8, shift by 7).
            array2[i] = (((array2[i - 2] >> 19) | (array2[i - 2] << 45)) ^ ((array2[i - 2] >> 61) | (array2[i - 2] << 3)) ^ (array2[i - 2] >> 6)) + array2[i - 7] + (((array2[i - 15] >> 1) | (array2[i - 15] << 63)) ^ ((array2[i - 15] >> 8) | (array2[i - 15] << 56)) ^ (array2[i - 15] >> 7)) + array2[i - 16];
        }

        for (int i = 0; i < 80; i++)
        {
            // num9 combines num8, rotations of num5 by 14, 18 and 41, num5's bitwise choice
            // between num6 and num7, the round constant and the schedule word. num10 combines
            // rotations of num by 28, 34 and 39 with the majority of num, num2 and num3. The eight
            // variables then shift down one place.
            ulong num9 = num8 + (((num5 >> 14) | (num5 << 50)) ^ ((num5 >> 18) | (num5 << 46)) ^ ((num5 >> 41) | (num5 << 23))) + ((num5 & num6) ^ (~num5 & num7)) + _roundConstants[i] + array2[i];
            ulong num10 = (((num >> 28) | (num << 36)) ^ ((num >> 34) | (num << 30)) ^ ((num >> 39) | (num << 25))) + ((num & num2) ^ (num & num3) ^ (num2 & num3));
            num8 = num7;
            num7 = num6;
            num6 = num5;
            num5 = num4 + num9;
            num4 = num3;
            num3 = num2;
            num2 = num;
            num = num9 + num10;
        }

        _hash[0] += num;
        _hash[1] += num2;
        _hash[2] += num3;
        _hash[3] += num4;
        _hash[4] += num5;
        _hash[5] += num6;
        _hash[6] += num7;
        _hash[7] += num8;
    }

    private byte[] TransformFinal(byte[] array, int offset, int count)
    {
        Transform(array, offset, count);
        List<byte> list = new List<byte>();
        ArrayList arrayList = new ArrayList();
        // Stopping two words early keeps six words, which is 48 bytes and matches the 384-bit
        // HashSizeValue.
        for (int i = 0; i < _hash.Length - 2; i++)
        {
            ulong value = _hash[i];
            byte[] collection = ToByteArray(new ulong[1] { value }, 0, 1);
            arrayList.AddRange(collection);
            list.AddRange(collection);
        }

        return list.ToArray();
    }

    private void Transform(byte[] array, int offset, int count)
    {
        // Because _totalBytes is a multiple of 128, this is count modulo 128. num becomes the
        // marker plus the zero bytes needed to reach offset 112 of a block.
        int num = (int)((ulong)(count + _totalBytes) % BLOCK_SIZE);
        num = 112 - num;
        // When the tail leaves no room for the marker, a whole extra block is added. Count 112
        // gives num 128 and a 256-byte buffer, while count 111 gives num 1 and exactly 128 bytes.
        if (num < 1)
        {
            num += BLOCK_SIZE;
        }

        byte[] array2 = new byte[count + num + 16];
        Array.Copy(array, offset, array2, 0, count);
        array2[count] = 128;
        // The length in bits is written big-endian into the last 8 bytes; the 8 bytes before it
        // stay zero from allocation.
        ulong num2 = ((ulong)_totalBytes + (ulong)count) * 8;
        byte[] array3 = ToByteArray(new ulong[1] { num2 }, 0, 1);
        Array.Copy(array3, 0, array2, array2.Length - 8, 8);
        Transform(array2, 0);
        // With count below 128, the padded buffer is 128 or 256 bytes, so one or two blocks are
        // compressed.
        if (array2.Length == 256)
        {
            Transform(array2, BLOCK_SIZE);
        }
    }

    private static ulong[] ToUInt64(byte[] array, int offset, int count)
    {
        // count bytes must be available from offset, and count must be a multiple of 8. Each 8
        // bytes become one word, with the first byte as the most significant.
        if (count + offset > array.Length)
        {
            throw new ArgumentException("");
        }

        if (count % 8 != 0)
        {
            throw new ArgumentException("");
        }

        ulong[] array2 = new ulong[count / 8];
        int i = 0;
        int num = offset;
        for (; i < array2.Length; i++)
        {
            array2[i] = ((ulong)array[num++] & 0xFFuL) << 56 | ((ulong)array[num++] & 0xFFuL) << 48 | ((ulong)array[num++] & 0xFFuL) << 40 | ((ulong)array[num++] & 0xFFuL) << 32 | ((ulong)array[num++] & 0xFFuL) << 24 | ((ulong)array[num++] & 0xFFuL) << 16 | ((ulong)array[num++] & 0xFFuL) << 8 | ((ulong)array[num++] & 0xFFuL);
        }

        return array2;
    }

    private static byte[] ToByteArray(ulong[] array, int offset, int count)
    {
        if (count + offset > array.Length)
        {
            throw new ArgumentException("");
        }

        // This limit keeps count * 8 within int: 268435455 * 8 is 2147483640.
        if ((long)count > 268435455L)
        {
            throw new ArgumentOutOfRangeException("");
        }

        byte[] array2 = new byte[count * 8];
        int i = offset;
        for (; i < offset + count; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // Byte j, counted from the low end, lands at position 7 - j, so each word is
                // written most significant byte first.
                array2[(i - offset) * 8 + (7 - j)] = (byte)(array[i] >> j * 8);
            }
        }

        return array2;
    }

    static Sha384Algorithm()
    {
        // One constant per round, indexed by the round number in Transform.
        _roundConstants = new ulong[80]
        {
            0x428a2f98d728ae22L, 0x7137449123ef65cdL, 0xb5c0fbcfec4d3b2fL, 0xe9b5dba58189dbbcL, 0x3956c25bf348b538L, 0x59f111f1b605d019L, 0x923f82a4af194f9bL, 0xab1c5ed5da6d8118L, 0xd807aa98a3030242L, 0x12835b0145706fbeL,
            0x243185be4ee4b28cL, 0x550c7dc3d5ffb4e2L, 0x72be5d74f27b896fL, 0x80deb1fe3b1696b1L, 0x9bdc06a725c71235L, 0xc19bf174cf692694L, 0xe49b69c19ef14ad2L, 0xefbe4786384f25e3L, 0xfc19dc68b8cd5b5L, 0x240ca1cc77ac9c65L,
            0x2de92c6f592b0275L, 0x4a7484aa6ea6e483L, 0x5cb0a9dcbd41fbd4L, 0x76f988da831153b5L, 0x983e5152ee66dfabL, 0xa831c66d2db43210L, 0xb00327c898fb213fL, 0xbf597fc7beef0ee4L, 0xc6e00bf33da88fc2L, 0xd5a79147930aa725L,
            0x6ca6351e003826fL, 0x142929670a0e6e70L, 0x27b70a8546d22ffcL, 0x2e1b21385c26c926L, 0x4d2c6dfc5ac42aedL, 0x53380d139d95b3dfL, 0x650a73548baf63deL, 0x766a0abb3c77b2a8L, 0x81c2c92e47edaee6L, 0x92722c851482353bL,
            0xa2bfe8a14cf10364L, 0xa81a664bbc423001L, 0xc24b8b70d0f89791L, 0xc76c51a30654be30L, 0xd192e819d6ef5218L, 0xd69906245565a910L, 0xf40e35855771202aL, 0x106aa07032bbd1b8L, 0x19a4c116b8d2d0c8L, 0x1e376c085141ab53L,
            0x2748774cdf8eeb99L, 0x34b0bcb5e19b48a8L, 0x391c0cb3c5c95a63L, 0x4ed8aa4ae3418acbL, 0x5b9cca4f7763e373L, 0x682e6ff3d6b2b8a3L, 0x748f82ee5defb2fcL, 0x78a5636f43172f60L, 0x84c87814a1f0ab72L, 0x8cc702081a6439ecL,
            0x90befffa23631e28L, 0xa4506cebde82bde9L, 0xbef9a3f7b2c67915L, 0xc67178f2e372532bL, 0xca273eceea26619cL, 0xd186b8c721c0c207L, 0xeada7dd6cde0eb1eL, 0xf57d4f7fee6ed178L, 0x6f067aa72176fbaL, 0xa637dc5a2c898a6L,
            0x113f9804bef90daeL, 0x1b710b35131c471bL, 0x28db77f523047d84L, 0x32caab7b40c72493L, 0x3c9ebe0a15c9bebcL, 0x431d67c49c100d4cL, 0x4cc5d4becb3e42b6L, 0x597f299cfc657e2aL, 0x5fcb6fab3ad6faecL, 0x6c44198c4a475817L
        };
    }
}
