using System;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// The SHA-384 algorithm.
/// </summary>
internal class Sha384Algorithm : HashAlgorithm
{
    // This constant is the block size for SHA-384.        
    const int BlockSizeBytes = 128;

    /// <summary>
    /// Internal hash buffer.
    /// </summary>
    byte[] buffer;
    /// <summary>
    /// Buffer Count.
    /// </summary>
    int bufferCount;
    /// <summary>
    /// Recording Hash size.
    /// </summary>
    long processedBytes;
    /// <summary>
    /// SHA-384 constant ulongs.
    /// </summary>
    static ulong[] RoundConstants = {
            0x428a2f98d728ae22, 0x7137449123ef65cd,
            0xb5c0fbcfec4d3b2f, 0xe9b5dba58189dbbc,
            0x3956c25bf348b538, 0x59f111f1b605d019,
            0x923f82a4af194f9b, 0xab1c5ed5da6d8118,
            0xd807aa98a3030242, 0x12835b0145706fbe,
            0x243185be4ee4b28c, 0x550c7dc3d5ffb4e2,
            0x72be5d74f27b896f, 0x80deb1fe3b1696b1,
            0x9bdc06a725c71235, 0xc19bf174cf692694,
            0xe49b69c19ef14ad2, 0xefbe4786384f25e3,
            0x0fc19dc68b8cd5b5, 0x240ca1cc77ac9c65,
            0x2de92c6f592b0275, 0x4a7484aa6ea6e483,
            0x5cb0a9dcbd41fbd4, 0x76f988da831153b5,
            0x983e5152ee66dfab, 0xa831c66d2db43210,
            0xb00327c898fb213f, 0xbf597fc7beef0ee4,
            0xc6e00bf33da88fc2, 0xd5a79147930aa725,
            0x06ca6351e003826f, 0x142929670a0e6e70,
            0x27b70a8546d22ffc, 0x2e1b21385c26c926,
            0x4d2c6dfc5ac42aed, 0x53380d139d95b3df,
            0x650a73548baf63de, 0x766a0abb3c77b2a8,
            0x81c2c92e47edaee6, 0x92722c851482353b,
            0xa2bfe8a14cf10364, 0xa81a664bbc423001,
            0xc24b8b70d0f89791, 0xc76c51a30654be30,
            0xd192e819d6ef5218, 0xd69906245565a910,
            0xf40e35855771202a, 0x106aa07032bbd1b8,
            0x19a4c116b8d2d0c8, 0x1e376c085141ab53,
            0x2748774cdf8eeb99, 0x34b0bcb5e19b48a8,
            0x391c0cb3c5c95a63, 0x4ed8aa4ae3418acb,
            0x5b9cca4f7763e373, 0x682e6ff3d6b2b8a3,
            0x748f82ee5defb2fc, 0x78a5636f43172f60,
            0x84c87814a1f0ab72, 0x8cc702081a6439ec,
            0x90befffa23631e28, 0xa4506cebde82bde9,
            0xbef9a3f7b2c67915, 0xc67178f2e372532b,
            0xca273eceea26619c, 0xd186b8c721c0c207,
            0xeada7dd6cde0eb1e, 0xf57d4f7fee6ed178,
            0x06f067aa72176fba, 0x0a637dc5a2c898a6,
            0x113f9804bef90dae, 0x1b710b35131c471b,
            0x28db77f523047d84, 0x32caab7b40c72493,
            0x3c9ebe0a15c9bebc, 0x431d67c49c100d4c,
            0x4cc5d4becb3e42b6, 0x597f299cfc657e2a,
            0x5fcb6fab3ad6faec, 0x6c44198c4a475817 
            };

    /// <summary>
    /// Initialize this cryptography object.
    /// </summary>
    public override void Initialize() {
        hashState = new ulong[]{
            //
            // Initial values, according to the standard
            //
            0xCBBB9D5DC1059ED8, 0x629A292A367CD507, 0x9159015A3070DD17, 0x152FECD8F70E5939,
            0x67332667FFC00B31, 0x8EB44A8768581511, 0xDB0C2E0D64F98FA7, 0x47B5481DBEFA4FA4
        };
        processedBytes = 0;
        bufferCount = 0;
        buffer = new byte[BlockSizeBytes];
    }

    /// <summary>
    /// Hash core.
    /// </summary>
    /// <param name="array">New data to be hashed.</param>
    /// <param name="ibStart">The offset in the array at which the data starts.</param>
    /// <param name="cbSize">The number of bytes to hash.</param>
    protected override void HashCore(byte[] array, int ibStart, int cbSize) {
        int i;
        if (bufferCount > 0) {
            if (cbSize < BlockSizeBytes - bufferCount) {
                Array.Copy(array, ibStart, buffer, bufferCount, cbSize);
                bufferCount += cbSize;
                return;
            } else {
                i = BlockSizeBytes - bufferCount;
                Array.Copy(array, ibStart, buffer, bufferCount, i);
                ProcessBlock(buffer, 0);
                processedBytes += BlockSizeBytes;
                bufferCount = 0;
                ibStart += i;
                cbSize -= i;
            }
        }

        for (i = 0; i < cbSize - cbSize % BlockSizeBytes; i += BlockSizeBytes) {
            ProcessBlock(array, ibStart + i);
            processedBytes += BlockSizeBytes;
        }

        int remainder = cbSize % BlockSizeBytes;
        if (remainder == 0)
            return;

        Array.Copy(array, cbSize - remainder + ibStart, buffer, 0, remainder);
        bufferCount = remainder;
    }

    protected override byte[] HashFinal() {
        return FinishHash(buffer, 0, bufferCount);
    }

    /// <summary>
    /// Hash computation.
    /// </summary>
    ulong[] hashState = {
        //
        // Initial values, according to the standard
        //
        0xCBBB9D5DC1059ED8, 0x629A292A367CD507, 0x9159015A3070DD17, 0x152FECD8F70E5939,
        0x67332667FFC00B31, 0x8EB44A8768581511, 0xDB0C2E0D64F98FA7, 0x47B5481DBEFA4FA4
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="Sha384Algorithm"/> class.
    /// </summary>
    public Sha384Algorithm() {

        HashSizeValue = 384;

        Initialize();
    }

    /// <summary>
    /// Hash computation.
    /// </summary>
    /// <param name="data">The data holding the block.</param>
    /// <param name="ibStart">The offset of the block.</param>
    private void ProcessBlock(byte[] data, int ibStart) {
        ulong[] W = new ulong[80];
        ulong a = hashState[0];
        ulong b = hashState[1];
        ulong c = hashState[2];
        ulong d = hashState[3];
        ulong e = hashState[4];
        ulong f = hashState[5];
        ulong g = hashState[6];
        ulong h = hashState[7];

        ulong[] ulongs = BytesToUlongs(data, ibStart, BlockSizeBytes);

        System.Array.Copy(ulongs, 0, W, 0, ulongs.Length);

        int t = 16;
        //
        //  Extend the first 16 Words into the remaining 64 Words
        //
        for (; t < 80; t++) {
            W[t] = (((W[t - 2] >> 19) | (W[t - 2] << (64 - 19)))
                    ^ ((W[t - 2] >> 61) | (W[t - 2] << (64 - 61)))
                    ^ (W[t - 2] >> 6)) + W[t - 7]
                    + (((W[t - 15] >> 1) | (W[t - 15] << (64 - 1)))
                    ^ ((W[t - 15] >> 8) | (W[t - 15] << (64 - 8)))
                    ^ (W[t - 15] >> 7))
                    + W[t - 16];
        }

        for (t = 0; t < 80; t++) {
            ulong x = h + (((e >> 14) | (e << (64 - 14)))
                    ^ ((e >> 18) | (e << (64 - 18))) ^ ((e >> 41) | (e << (64 - 41)))) + (e & f ^ ~e & g) + RoundConstants[t] + W[t];
            ulong y = (((a >> 28) | (a << (64 - 28))) ^ ((a >> 34) | (a << (64 - 34))) ^ ((a >> 39) | (a << (64 - 39)))) + (a & b ^ a & c ^ b & c);

            h = g;
            g = f;
            f = e;
            e = d + x;
            d = c;
            c = b;
            b = a;
            a = x + y;
        }

        hashState[0] += a;
        hashState[1] += b;
        hashState[2] += c;
        hashState[3] += d;
        hashState[4] += e;
        hashState[5] += f;
        hashState[6] += g;
        hashState[7] += h;
    }

    private byte[] FinishHash(byte[] data, int ibStart, int cbSize) {
        List<byte> r = new List<byte>();

        PadAndProcess(data, ibStart, cbSize);
        //
        // Extract the hash value from the hash buffer and put it into an array that
        // we will return
        //

        int t = 0;
        for (; t < hashState.Length - 2; t++) {
            ulong ulValue = hashState[t];
            byte[] array = UlongsToBytes(new ulong[]{ulValue}, 0, 1);
            r.AddRange(array);
        }

        return r.ToArray();
    }

    void PadAndProcess(byte[] data, int ibStart, int cbSize) {
        byte[] M;
        //
        // We can compute the pad length from the cbSize.
        //
        int iPadLen = (int)((cbSize + processedBytes) % BlockSizeBytes);
        iPadLen = 112 - iPadLen;
        while (iPadLen < 1)
            iPadLen += BlockSizeBytes;

        //
        // Allocate padded buffer
        //
        M = new byte[cbSize + iPadLen + 16];

        //
        // Copy message bytes
        //
        System.Array.Copy(data, ibStart, M, 0, cbSize);

        //
        // Pad out to 112 mod 128
        //
        M[cbSize] = 0x80;

        //
        // Append bit count
        //
        ulong ulCount = (ulong)processedBytes + (ulong)cbSize;
        ulCount *= 8;
        byte[] j = UlongsToBytes(new ulong[] { ulCount }, 0, 1);
        System.Array.Copy(j, 0, M, M.Length - 8, 8);

        //
        // Empty out the buffer.
        //
        ProcessBlock(M, 0);
        if (M.Length == 256)
            ProcessBlock(M, 128);
    }

    /// <summary>
    /// Utility method to convert bytes into a ulong.
    /// </summary>
    /// <param name="data">Byte buffer to convert.</param>
    /// <param name="ibStart">Starting index in the byte buffer.</param>
    /// <param name="cbSize">Number of bytes to convert.</param>
    /// <returns>The array ulongs.</returns>
    private static ulong[] BytesToUlongs(byte[] data, int ibStart, int cbSize) {
        if (cbSize + ibStart > data.Length)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("seagalpastafazool", 13));

        if (((cbSize % 8) != 0))
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("mysharonsanders", 13));

        ulong[] o = new ulong[cbSize / 8];

        for (int t = 0, c = ibStart; t < o.Length; t++)
            o[t] = ((((ulong)data[c++]) & 0xff) << 56) | ((((ulong)data[c++]) & 0xff) << 48) | ((((ulong)data[c++]) & 0xff) << 40) |
                   ((((ulong)data[c++]) & 0xff) << 32) | ((((ulong)data[c++]) & 0xff) << 24) | ((((ulong)data[c++]) & 0xff) << 16) |
                   ((((ulong)data[c++]) & 0xff) << 8) | (((ulong)data[c++]) & 0xff);

        return o;
    }

    /// <summary>
    /// convert ulong to byte
    /// </summary>
    /// <param name="data">ulong buffer</param>
    /// <param name="ibStart">index of the first ulong to convert</param>
    /// <param name="cbSize">count</param>
    /// <returns>The bytes, most significant first.</returns>
    private static byte[] UlongsToBytes(ulong[] data, int ibStart, int cbSize) {
        if (cbSize + ibStart > data.Length)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("seagalpastafazool", 12));
        if ((cbSize > 0xfffffff))
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("wildeandersonhaad8966535a", 12));
        byte[] o = new byte[cbSize * 8];
        for (int t = ibStart; t < ibStart + cbSize; t++)
            for (int jj = 0; jj < 8; jj++)
                o[(t - ibStart) * 8 + (7 - jj)] = (byte)(((data[t]) >> (64 / 8 * jj)));

        return o;
    }
}
