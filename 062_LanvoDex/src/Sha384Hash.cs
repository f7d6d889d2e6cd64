/*
 * Computes a 384-bit digest through the .NET HashAlgorithm pipeline. HashCore buffers input in
 * 128-byte blocks and passes each full block to HTransform, which mixes it into eight 64-bit state
 * words. HashFinal pads the leftover bytes with a 0x80 marker, zeros and the message length in
 * bits, transforms the last one or two blocks, and emits the first six state words big-endian.
 * Initialize, which the constructor also runs, must reset digest, ebits and the partial buffer
 * before each new message, because all three carry over between HashCore calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

class Sha384Hash : HashAlgorithm
{
    /// <summary>
    /// Block length in bytes: input is compressed 128 bytes at a time.
    /// </summary>
    private const int BLOCK_SIZE = (128);
    /// <summary>
    /// Holds input bytes that have not yet filled a whole block, until the next HashCore call or
    /// HashFinal.
    /// </summary>
    private byte[] earray;
    /// <summary>
    /// Count of valid bytes at the start of earray; it stays below BLOCK_SIZE between calls.
    /// </summary>
    private int sizearray;
    /// <summary>
    /// Number of input bytes already compressed, in whole blocks; HPad adds the buffered count to
    /// it and multiplies by 8 for the length field.
    /// </summary>
    private long ebits;
    /// <summary>
    /// Eight chaining words updated by every HTransform; HFinal outputs only the first six of them.
    /// </summary>
    private ulong[] digest;
    /// <summary>
    /// Eighty round constants, one added per round in HTransform, filled in by the static
    /// constructor.
    /// </summary>
    readonly static ulong[] K512;

    public Sha384Hash()
    {
        // Tells the HashAlgorithm base that the output is 384 bits, matching the 48 bytes HFinal
        // returns.
        this.HashSizeValue = 384;
        this.Initialize();
    }


    public override void Initialize()
    {
        Hinit();
    }

    /// <summary>
    /// Appends narray bytes of array starting at sarray. For example, with 100 bytes buffered and
    /// 300 arriving, 28 bytes complete the buffer, which is transformed, then 256 more form two
    /// blocks read in place, and the last 16 are saved, leaving sizearray at 16 and ebits raised by
    /// 384.
    /// </summary>
    protected override void HashCore(
        byte[] array,
        int sarray,
        int narray)
    {
        int ofset;
        // Not enough bytes to finish a block, so they are only buffered.
        if (sizearray + narray < BLOCK_SIZE)
        {
            Buffer.BlockCopy(array, sarray, earray, sizearray, narray);
            sizearray += narray;
            return;
        }

        // The partial block is finished first so that every block stays aligned to the start of
        // the message.
        if (sizearray > 0)
        {
            int tl = BLOCK_SIZE - sizearray;

            Buffer.BlockCopy(array, sarray, earray, sizearray, tl);

            HTransform(earray, 0);
            ebits += BLOCK_SIZE;
            sarray += tl;
            narray -= tl;
        }

        // Largest multiple of 128 in the remaining input; these blocks are transformed straight
        // from the caller's array without copying.
        int fullNumberOfBlocksToProcess = narray - (narray % BLOCK_SIZE);
        for (ofset = 0;
            ofset < fullNumberOfBlocksToProcess;
            ofset += BLOCK_SIZE)
        {
            HTransform(array, sarray + ofset);
        }

        ebits += fullNumberOfBlocksToProcess;

        // The tail after the last whole block goes to the start of earray, overwriting bytes that
        // have already been processed.
        sizearray = narray % BLOCK_SIZE;
        if (sizearray > 0)
        {
            Buffer.BlockCopy(
                array,
                narray - sizearray + sarray,
                earray,
                0,
                sizearray);
        }
    }

    protected override byte[] HashFinal()
    {
        return HFinal(earray, 0, sizearray);
    }


    void Hinit()
    {
        digest = new ulong[]
        {
			0xcbbb9d5dc1059ed8, 0x629a292a367cd507,
			0x9159015a3070dd17, 0x152fecd8f70e5939,
			0x67332667ffc00b31, 0x8eb44a8768581511,
			0xdb0c2e0d64f98fa7, 0x47b5481dbefa4fa4
		};

        ebits = 0;
        sizearray = 0;
        earray = new byte[BLOCK_SIZE];
    }

    /// <summary>
    /// Compresses the 128 bytes at mbuf[moffset] into digest. It reads 16 big-endian words, expands
    /// them to an 80-word schedule, runs 80 rounds on working copies, and adds the results back. It
    /// relies on ulong additions wrapping modulo 2^64, as they do in C#'s default unchecked
    /// context.
    /// </summary>
    void HTransform(byte[] mbuf, int moffset)
    {
        ulong[] m1 = new ulong[80];
        ulong a1 = digest[0];
        ulong b1 = digest[1];
        ulong c1 = digest[2];
        ulong d1 = digest[3];
        ulong e1 = digest[4];
        ulong f1 = digest[5];
        ulong g1 = digest[6];
        ulong h1 = digest[7];

        {
            ulong[] tdo = (ToUInt64Array(mbuf, moffset, BLOCK_SIZE));
            Array.Copy(tdo, 0, m1, 0, tdo.Length);
        }
        // Each new schedule word combines four earlier ones, so the schedule must be built in
        // order from index 16.
        for (int j = 16; j < 80; j++)
        {
            m1[j] = Sigma1_512(m1[j - 2])
                    + m1[j - 7]
                    + Sigma0_512(m1[j - 15])
                    + m1[j - 16];
        }

        // Each round derives two temporaries from the current working words and shifts a1 to h1
        // down one slot. The assignments must stay in this order because each one reads its
        // neighbour's previous value.
        for (int j = 0; j < 80; j++)
        {
            ulong T11 = h1
                        + Sum1_512(e1)
                        + Ch(e1, f1, g1)
                        + K512[j]
                        + m1[j];
            ulong T22 = Sum0_512(a1) + Maj(a1, b1, c1);
            h1 = g1;
            g1 = f1;
            f1 = e1;
            e1 = d1 + T11;
            d1 = c1;
            c1 = b1;
            b1 = a1;
            a1 = T11 + T22;
        }

        digest[0] += a1;
        digest[1] += b1;
        digest[2] += c1;
        digest[3] += d1;
        digest[4] += e1;
        digest[5] += f1;
        digest[6] += g1;
        digest[7] += h1;
    }

    byte[] HFinal(byte[] inpBytes, int offset, int nbytes)
    {
        HPad(inpBytes, offset, nbytes);

        // produce output from the state variables
        List<byte> result = new List<byte>();
        // Length minus 2 keeps six of the eight words, giving 6 × 8 = 48 bytes, the 384-bit
        // output.
        for (int i = 0; i < digest.Length - 2; i++)
        {
            byte[] bytes_of_digest = ToBytes(new ulong[] { digest[i] }, 0, 1);
            result.AddRange(bytes_of_digest);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Builds the final block or blocks from nbytes leftover bytes: the data, a 0x80 byte, zero
    /// fill, and a 16-byte length field whose upper 8 bytes stay zero and whose lower 8 hold the
    /// bit length big-endian.
    /// </summary>
    void HPad(byte[] inpBytes, int offset, int nbytes)
    {
        // Position of the message end within its last block; 112 minus this value is the room left
        // before the length field.
        int numZeroBytesToAppend = (int)((ulong)(nbytes + ebits) % (ulong)BLOCK_SIZE);
        numZeroBytesToAppend = BLOCK_SIZE - 16 - numZeroBytesToAppend;

        // A value below 1 leaves no room for the 0x80 byte, so a further block is added. With 120
        // leftover bytes, 112 − 120 = −8 becomes 120, giving 120 + 120 + 16 = 256 bytes, or two
        // blocks. With 3 bytes the value is 109, giving one block.
        if (numZeroBytesToAppend < 1)
        {
            numZeroBytesToAppend += BLOCK_SIZE;
        }

        // A new array is zero-filled, so only the marker and the length need to be written.
        byte[] base_memory = new byte[nbytes + numZeroBytesToAppend + 16];

        Buffer.BlockCopy(inpBytes, offset, base_memory, 0, nbytes);
        base_memory[nbytes] = 0x80;

        ulong msgLenInBits = ((ulong)ebits + (ulong)nbytes) * 8UL;

        byte[] MsgLenBytes = ToBytes(
            new ulong[] { msgLenInBits },
            0,
            1);

        Buffer.BlockCopy(
            MsgLenBytes,
            0,
            base_memory,
            base_memory.Length - 8,
            8);

        HTransform(base_memory, 0);
        // The length is either 128 or 256, since nbytes is below 128.
        if (base_memory.Length == 2 * BLOCK_SIZE)
        {
            HTransform(base_memory, BLOCK_SIZE);
        }
    }

    /// <summary>
    /// Callers pass shifts from 1 to 61, so both shift counts are in range.
    /// </summary>
    static ulong RotateRight(ulong x, int n)
    {
        return (x >> n) | (x << (64 - n));
    }

    static ulong Ch(ulong x, ulong y, ulong z)
    {
        return (x & y) ^ (~x & z);
    }

    static ulong Maj(ulong x, ulong y, ulong z)
    {
        return (x & y) ^ (x & z) ^ (y & z);
    }

    static ulong Sum0_512(ulong x)
    {
        return RotateRight(x, 28) ^ RotateRight(x, 34) ^ RotateRight(x, 39);
    }

    static ulong Sum1_512(ulong x)
    {
        return RotateRight(x, 14) ^ RotateRight(x, 18) ^ RotateRight(x, 41);
    }

    static ulong Sigma0_512(ulong x)
    {
        return RotateRight(x, 1) ^ RotateRight(x, 8) ^ (x >> 7);
    }

    static ulong Sigma1_512(ulong x)
    {
        return RotateRight(x, 19) ^ RotateRight(x, 61) ^ (x >> 6);
    }

    /// <summary>
    /// Reads nBytes from idx as big-endian 64-bit words, with the first byte most significant.
    /// Throws ArgumentException if the range runs past the array or if nBytes is not a multiple of
    /// 8.
    /// </summary>
    static ulong[] ToUInt64Array(byte[] inpBytes, int idx, int nBytes)
    {
        const int BYTES_PER_WORD = sizeof(ulong);
        ulong[] base_memory;
        int i;
        int outputOffset;

        if (idx + nBytes > inpBytes.Length)
        {
            throw new ArgumentException("Length of requested operation shorter than Length of Bytes.");
        }

        if (nBytes % BYTES_PER_WORD != 0)
        {
            throw new ArgumentException("nBytes must be multiple of 8");
        }

        base_memory = new ulong[nBytes / BYTES_PER_WORD];

        outputOffset = 0;
        for (i = idx; i < idx + nBytes; i += 8)
        {
            base_memory[outputOffset++] =
                (((ulong)inpBytes[i]) << 56) |
                (((ulong)inpBytes[i + 1] & 0xFFL) << 48) |
                (((ulong)inpBytes[i + 2] & 0xFFL) << 40) |
                (((ulong)inpBytes[i + 3] & 0xFFL) << 32) |
                (((ulong)inpBytes[i + 4] & 0xFFL) << 24) |
                (((ulong)inpBytes[i + 5] & 0xFFL) << 16) |
                (((ulong)inpBytes[i + 6] & 0xFFL) << 8) |
                (((ulong)inpBytes[i + 7] & 0xFFL) << 0);
        }
        return base_memory;
    }

    /// <summary>
    /// Writes len words from idx as big-endian 8-byte groups. Throws if the range runs past the
    /// array or if the byte count would overflow an int.
    /// </summary>
    static byte[] ToBytes(ulong[] inpBytes, int idx, int len)
    {
        const int BYTES_PER_WORD = sizeof(ulong);
        int i, j;
        byte[] base_memory;

        if (idx + len > inpBytes.Length)
        {
            throw new ArgumentException("Invalid variablelen");
        }

        if (len > Int32.MaxValue / BYTES_PER_WORD)
        {
            throw new ArgumentOutOfRangeException("Invalid variablelen");
        }

        base_memory = new byte[len * BYTES_PER_WORD];

        j = idx;
        for (i = 0; i < len; ++i)
        {
            for (int shiftTimes = BYTES_PER_WORD - 1;
                shiftTimes >= 0; --shiftTimes)
            {
                // Slot shiftTimes takes the word shifted right by 8 × (7 − shiftTimes), so slot 7
                // gets the lowest byte and slot 0 the highest.
                base_memory[((j - idx) * BYTES_PER_WORD) +
                           shiftTimes] = (byte)(
                                             inpBytes[j] >> (8 * (BYTES_PER_WORD - shiftTimes - 1)));
            }
            ++j;
        }

        return base_memory;
    }


    /// <summary>
    /// Fills the K512 table once per type, before any instance runs HTransform.
    /// </summary>
    static Sha384Hash()
    {
        K512 = new ulong[]
        {
			0x428a2f98d728ae22, 0x7137449123ef65cd, 0xb5c0fbcfec4d3b2f,
			0xe9b5dba58189dbbc, 0x3956c25bf348b538, 0x59f111f1b605d019,
			0x923f82a4af194f9b, 0xab1c5ed5da6d8118, 0xd807aa98a3030242,
			0x12835b0145706fbe, 0x243185be4ee4b28c, 0x550c7dc3d5ffb4e2,
			0x72be5d74f27b896f, 0x80deb1fe3b1696b1, 0x9bdc06a725c71235,
			0xc19bf174cf692694, 0xe49b69c19ef14ad2, 0xefbe4786384f25e3,
			0x0fc19dc68b8cd5b5, 0x240ca1cc77ac9c65, 0x2de92c6f592b0275,
			0x4a7484aa6ea6e483, 0x5cb0a9dcbd41fbd4, 0x76f988da831153b5,
			0x983e5152ee66dfab, 0xa831c66d2db43210, 0xb00327c898fb213f,
			0xbf597fc7beef0ee4, 0xc6e00bf33da88fc2, 0xd5a79147930aa725,
			0x06ca6351e003826f, 0x142929670a0e6e70, 0x27b70a8546d22ffc,
			0x2e1b21385c26c926, 0x4d2c6dfc5ac42aed, 0x53380d139d95b3df,
			0x650a73548baf63de, 0x766a0abb3c77b2a8, 0x81c2c92e47edaee6,
			0x92722c851482353b, 0xa2bfe8a14cf10364, 0xa81a664bbc423001,
			0xc24b8b70d0f89791, 0xc76c51a30654be30, 0xd192e819d6ef5218,
			0xd69906245565a910, 0xf40e35855771202a, 0x106aa07032bbd1b8,
			0x19a4c116b8d2d0c8, 0x1e376c085141ab53, 0x2748774cdf8eeb99,
			0x34b0bcb5e19b48a8, 0x391c0cb3c5c95a63, 0x4ed8aa4ae3418acb,
			0x5b9cca4f7763e373, 0x682e6ff3d6b2b8a3, 0x748f82ee5defb2fc,
			0x78a5636f43172f60, 0x84c87814a1f0ab72, 0x8cc702081a6439ec,
			0x90befffa23631e28, 0xa4506cebde82bde9, 0xbef9a3f7b2c67915,
			0xc67178f2e372532b, 0xca273eceea26619c, 0xd186b8c721c0c207,
			0xeada7dd6cde0eb1e, 0xf57d4f7fee6ed178, 0x06f067aa72176fba,
			0x0a637dc5a2c898a6, 0x113f9804bef90dae, 0x1b710b35131c471b,
			0x28db77f523047d84, 0x32caab7b40c72493, 0x3c9ebe0a15c9bebc,
			0x431d67c49c100d4c, 0x4cc5d4becb3e42b6, 0x597f299cfc657e2a,
			0x5fcb6fab3ad6faec, 0x6c44198c4a475817
		};
    }


}
