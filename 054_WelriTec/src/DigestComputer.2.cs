/*
 * Computes the 16-byte MD5 digest of a byte array. The static ComputeHash creates a fresh instance
 * and passes the first inputLen bytes to HashCore. HashCore copies bytes into a 64-byte buffer and
 * runs Transform on each full block. HashFinal then pads the message, appends the bit count and
 * runs the last block, and EncodeState writes the four state words into Hash. Running state lives
 * in bits, state and buffer, so HashCore may be called several times before HashFinal, but nothing
 * resets the instance afterward.
 */
using System;

internal class DigestComputer
{
    private const UInt32 FtoF = 0xd76aa478;
    private const UInt32 FtoG = 0xe8c7b756;
    private const UInt32 FtoH = 0x242070db;
    private const UInt32 FtoI = 0xc1bdceee;
    private const UInt32 FtoJ = 0xf57c0faf;
    private const UInt32 FtoK = 0x4787c62a;
    private const UInt32 FtoL = 0xa8304613;
    private const UInt32 FtoM = 0xfd469501;
    private const UInt32 FtoN = 0x698098d8;
    private const UInt32 FtoO = 0x8b44f7af;
    private const UInt32 FtoP = 0xffff5bb1;
    private const UInt32 FtoQ = 0x895cd7be;
    private const UInt32 FtoR = 0x6b901122;
    private const UInt32 FtoS = 0xfd987193;
    private const UInt32 FtoT = 0xa679438e;
    private const UInt32 FtoU = 0x49b40821;

    private const UInt32 GtoV = 0xf61e2562;
    private const UInt32 GtoW = 0xc040b340;
    private const UInt32 GtoX = 0x265e5a51;
    private const UInt32 GtoY = 0xe9b6c7aa;
    private const UInt32 GtoZ = 0xd62f105d;

    private const UInt32 GtoAA = 0x2441453;
    private const UInt32 GtoAB = 0xd8a1e681;
    private const UInt32 GtoAC = 0xe7d3fbc8;
    private const UInt32 GtoAD = 0x21e1cde6;
    private const UInt32 GtoAE = 0xc33707d6;
    private const UInt32 GtoAF = 0xf4d50d87;
    private const UInt32 GtoAG = 0x455a14ed;
    private const UInt32 GtoAH = 0xa9e3e905;
    private const UInt32 GtoAI = 0xfcefa3f8;
    private const UInt32 GtoAJ = 0x676f02d9;
    private const UInt32 GtoAK = 0x8d2a4c8a;

    private const UInt32 HtoAL = 0xfffa3942;
    private const UInt32 HtoAM = 0x8771f681;
    private const UInt32 HtoAN = 0x6d9d6122;
    private const UInt32 HtoAO = 0xfde5380c;
    private const UInt32 HtoAP = 0xa4beea44;
    private const UInt32 HtoAQ = 0x4bdecfa9;
    private const UInt32 HtoAR = 0xf6bb4b60;
    private const UInt32 HtoAS = 0xbebfbc70;
    private const UInt32 HtoAT = 0x289b7ec6;
    private const UInt32 HtoAU = 0xeaa127fa;
    private const UInt32 HtoAV = 0xd4ef3085;
    private const UInt32 HtoAW = 0x04881d05;
    private const UInt32 HtoAX = 0xd9d4d039;
    private const UInt32 HtoAY = 0xe6db99e5;
    private const UInt32 HtoAZ = 0x1fa27cf8;
    private const UInt32 HtoBA = 0xc4ac5665;

    private const UInt32 ItoBB = 0xf4292244;
    private const UInt32 ItoBC = 0x432aff97;
    private const UInt32 ItoBD = 0xab9423a7;
    private const UInt32 ItoBE = 0xfc93a039;
    private const UInt32 ItoBF = 0x655b59c3;
    private const UInt32 ItoBG = 0x8f0ccc92;
    private const UInt32 ItoBH = 0xffeff47d;
    private const UInt32 ltoBI = 0x85845dd1;
    private const UInt32 ItoBJ = 0x6fa87e4f;
    private const UInt32 ItoBK = 0xfe2ce6e0;
    private const UInt32 ItoBL = 0xa3014314;
    private const UInt32 ItoBM = 0x4e0811a1;
    private const UInt32 ItoBN = 0xf7537e82;
    private const UInt32 ItoBO = 0xbd3af235;
    private const UInt32 ItoBP = 0x2ad7d2bb;
    private const UInt32 ItoBQ = 0xeb86d391;

    public static byte[] ComputeHash(byte[] input)
    {
        // Reading Length throws NullReferenceException when input is null.
        return ComputeHash(input, input.Length);
    }

    /// <summary>
    /// Hashes the first inputLen bytes of input; zero gives the digest of an empty message, and a
    /// value above input.Length makes HashCore throw IndexOutOfRangeException partway through.
    /// </summary>
    public static byte[] ComputeHash(byte[] input, int inputLen)
    {
        DigestComputer c = new DigestComputer();
        c.HashCore(input, inputLen);
        c.HashFinal();
        return c.Hash;
    }

    /// <summary>
    /// Message length in bits as a 64-bit count split into two words, low word first.
    /// </summary>
    private UInt32[] bits = new UInt32[2];
    /// <summary>
    /// Four chaining words; Transform adds into them after every 64-byte block.
    /// </summary>
    private UInt32[] state = new UInt32[4];
    /// <summary>
    /// Bytes of the current partial block; its fill level is not stored but recomputed from
    /// bits[0].
    /// </summary>
    private byte[] buffer = new byte[64];
    private byte[] finalout = new byte[16];

    public DigestComputer()
    {
        // MD5 starting values for the chaining words; every digest begins from them.
        state[0] = 0x67452301;
        state[1] = 0xefcdab89;
        state[2] = 0x98badcfe;
        state[3] = 0x10325476;
    }

    public void HashCore(byte[] inputBuffer, int inputLen)
    {
        UInt32[] x;
        int i;

        // Compute number of bytes mod 64 
        i = (int)bits[0] >> 3 & 63;

        // Update number of bits 
        if (bits[0] + (UInt32)(inputLen << 3) < bits[0])
            bits[1]++;
        bits[0] += (UInt32)(inputLen << 3);
        // Adds the top three bits of inputLen, which are shifted out of a 32-bit value when it is
        // multiplied by 8.
        bits[1] += (UInt32)inputLen >> 29;

        x = new UInt32[16];
        for (int n = 0; n < inputLen; n++)
        {
            buffer[i++] = inputBuffer[n];
            if (i == 64)
            {
                // Packs the 64 bytes into 16 words little-endian, so bytes 01 02 03 04 become
                // 0x04030201.
                for (int j = 0, k = 0; j < 16; j++, k += 4)
                    x[j] = (UInt32)buffer[k + 3] << 24 | (UInt32)buffer[k + 2] << 16 |
                          (UInt32)buffer[k + 1] << 8 | (UInt32)buffer[k];

                Transform(x);
                // The next byte starts a fresh block at position 0.
                i = 0;
            }
        }
    }

    public void HashFinal()
    {
        UInt32[] x;
        int i;

        x = new UInt32[16];
        // The length words are captured before padding because the HashCore call below counts the
        // padding bytes into bits.
        x[14] = bits[0];
        x[15] = bits[1];
        i = (int)bits[0] >> 3 & 63;
        // Pads until 56 bytes sit in the buffer, leaving 8 for the length. Example: i = 20 gives
        // 36 pad bytes; i = 60 gives 60, which completes the current block (Transform runs) and
        // leaves 56 in a new one.
        int padLen = (i < 56) ? (56 - i) : (120 - i);
        HashCore(PADDING, padLen);

        // Only the first 56 buffer bytes become words 0 to 13; words 14 and 15 already hold the
        // bit count.
        for (int j = 0, k = 0; j < 14; j++, k += 4)
        {
            x[j] = (UInt32)buffer[k + 3] << 24 | (UInt32)buffer[k + 2] << 16 | (UInt32)buffer[k + 1] << 8 | buffer[k];
        }
        Transform(x);

        EncodeState();
    }

    /// <summary>
    /// Writes each state word low byte first, so state[0] fills bytes 0 to 3; it writes into
    /// whatever array Hash holds, so an assigned array shorter than 16 bytes makes it throw.
    /// </summary>
    public void EncodeState()
    {
        for (int i = 0; i < 4; i++)
        {
            Hash[i * 4] = (byte)(state[i] & 0xff);
            Hash[i * 4 + 1] = (byte)(state[i] >> 8 & 0xff);
            Hash[i * 4 + 2] = (byte)(state[i] >> 16 & 0xff);
            Hash[i * 4 + 3] = (byte)(state[i] >> 24 & 0xff);
        }
    }

    /// <summary>
    /// A single set high bit followed by zeros; HashFinal takes between 1 and 64 of these bytes.
    /// </summary>
    private static readonly byte[] PADDING = new byte[64]
    {
        0x80, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
    };

    /// <summary>
    /// Mixes one 16-word block into state through four rounds of sixteen steps; each step adds a
    /// round function of three working words, a constant and one message word to the fourth word,
    /// rotates it left by a fixed amount, then adds the following word.
    /// </summary>
    private void Transform(UInt32[] x)
    {
        UInt32 a = state[0];
        UInt32 b = state[1];
        UInt32 c = state[2];
        UInt32 d = state[3];
        
        // Round one picks bits of c or d according to b, written as (c ^ d) & b ^ d; message words
        // go in order 0 to 15, with rotations 7, 12, 17 and 22.
        a += ((c ^ d) & b ^ d) + FtoF + x[0]; a = a << 7 | a >> 25; a += b;
        d += ((b ^ c) & a ^ c) + FtoG + x[1]; d = d << 12 | d >> 20; d += a;
        c += ((a ^ b) & d ^ b) + FtoH + x[2]; c = c << 17 | c >> 15; c += d;
        b += ((d ^ a) & c ^ a) + FtoI + x[3]; b = b << 22 | b >> 10; b += c;
        a += ((c ^ d) & b ^ d) + FtoJ + x[4]; a = a << 7 | a >> 25; a += b;
        d += ((b ^ c) & a ^ c) + FtoK + x[5]; d = d << 12 | d >> 20; d += a;
        c += ((a ^ b) & d ^ b) + FtoL + x[6]; c = c << 17 | c >> 15; c += d;
        b += ((d ^ a) & c ^ a) + FtoM + x[7]; b = b << 22 | b >> 10; b += c;
        a += ((c ^ d) & b ^ d) + FtoN + x[8]; a = a << 7 | a >> 25; a += b;
        d += ((b ^ c) & a ^ c) + FtoO + x[9]; d = d << 12 | d >> 20; d += a;
        c += ((a ^ b) & d ^ b) + FtoP + x[10]; c = c << 17 | c >> 15; c += d;
        b += ((d ^ a) & c ^ a) + FtoQ + x[11]; b = b << 22 | b >> 10; b += c;
        a += ((c ^ d) & b ^ d) + FtoR + x[12]; a = a << 7 | a >> 25; a += b;
        d += ((b ^ c) & a ^ c) + FtoS + x[13]; d = d << 12 | d >> 20; d += a;
        c += ((a ^ b) & d ^ b) + FtoT + x[14]; c = c << 17 | c >> 15; c += d;
        b += ((d ^ a) & c ^ a) + FtoU + x[15]; b = b << 22 | b >> 10; b += c;

        // Round two makes the same choice with d as selector, takes words at (1 + 5k) mod 16, and
        // rotates by 5, 9, 14 and 20.
        a += ((b ^ c) & d ^ c) + GtoV + x[1]; a = a << 5 | a >> 27; a += b;
        d += ((a ^ b) & c ^ b) + GtoW + x[6]; d = d << 9 | d >> 23; d += a;
        c += ((d ^ a) & b ^ a) + GtoX + x[11]; c = c << 14 | c >> 18; c += d;
        b += ((c ^ d) & a ^ d) + GtoY + x[0]; b = b << 20 | b >> 12; b += c;
        a += ((b ^ c) & d ^ c) + GtoZ + x[5]; a = a << 5 | a >> 27; a += b;
        d += ((a ^ b) & c ^ b) + GtoAA + x[10]; d = d << 9 | d >> 23; d += a;
        c += ((d ^ a) & b ^ a) + GtoAB + x[15]; c = c << 14 | c >> 18; c += d;
        b += ((c ^ d) & a ^ d) + GtoAC +x[4]; b = b << 20 | b >> 12; b += c;
        a += ((b ^ c) & d ^ c) + GtoAD +x[9]; a = a << 5 | a >> 27; a += b;
        d += ((a ^ b) & c ^ b) + GtoAE +x[14]; d = d << 9 | d >> 23; d += a;
        c += ((d ^ a) & b ^ a) + GtoAF +x[3]; c = c << 14 | c >> 18; c += d;
        b += ((c ^ d) & a ^ d) + GtoAG +x[8]; b = b << 20 | b >> 12; b += c;
        a += ((b ^ c) & d ^ c) + GtoAH +x[13]; a = a << 5 | a >> 27; a += b;
        d += ((a ^ b) & c ^ b) + GtoAI +x[2]; d = d << 9 | d >> 23; d += a;
        c += ((d ^ a) & b ^ a) + GtoAJ +x[7]; c = c << 14 | c >> 18; c += d;
        b += ((c ^ d) & a ^ d) + GtoAK +x[12]; b = b << 20 | b >> 12; b += c;

        // Round three XORs the three words, takes words at (5 + 3k) mod 16, and rotates by 4, 11,
        // 16 and 23.
        a += (b ^ c ^ d) + HtoAL + x[5]; a = a << 4 | a >> 28; a += b;
        d += (a ^ b ^ c) + HtoAM +x[8]; d = d << 11 | d >> 21; d += a;
        c += (d ^ a ^ b) + HtoAN +x[11]; c = c << 16 | c >> 16; c += d;
        b += (c ^ d ^ a) + HtoAO +x[14]; b = b << 23 | b >> 9; b += c;
        a += (b ^ c ^ d) + HtoAP +x[1]; a = a << 4 | a >> 28; a += b;
        d += (a ^ b ^ c) + HtoAQ +x[4]; d = d << 11 | d >> 21; d += a;
        c += (d ^ a ^ b) + HtoAR +x[7]; c = c << 16 | c >> 16; c += d;
        b += (c ^ d ^ a) + HtoAS +x[10]; b = b << 23 | b >> 9; b += c;
        a += (b ^ c ^ d) + HtoAT +x[13]; a = a << 4 | a >> 28; a += b;
        d += (a ^ b ^ c) + HtoAU +x[0]; d = d << 11 | d >> 21; d += a;
        c += (d ^ a ^ b) + HtoAV +x[3]; c = c << 16 | c >> 16; c += d;
        b += (c ^ d ^ a) + HtoAW +x[6]; b = b << 23 | b >> 9; b += c;
        a += (b ^ c ^ d) + HtoAX +x[9]; a = a << 4 | a >> 28; a += b;
        d += (a ^ b ^ c) + HtoAY +x[12]; d = d << 11 | d >> 21; d += a;
        c += (d ^ a ^ b) + HtoAZ +x[15]; c = c << 16 | c >> 16; c += d;
        b += (c ^ d ^ a) + HtoBA +x[2]; b = b << 23 | b >> 9; b += c;

        // Round four computes (~d | b) ^ c, takes words at 7k mod 16, and rotates by 6, 10, 15 and
        // 21.
        a += ((~d | b) ^ c) + ItoBB + x[0]; a = a << 6 | a >> 26; a += b;
        d += ((~c | a) ^ b) + ItoBC +x[7]; d = d << 10 | d >> 22; d += a;
        c += ((~b | d) ^ a) + ItoBD +x[14]; c = c << 15 | c >> 17; c += d;
        b += ((~a | c) ^ d) + ItoBE +x[5]; b = b << 21 | b >> 11; b += c;
        a += ((~d | b) ^ c) + ItoBF +x[12]; a = a << 6 | a >> 26; a += b;
        d += ((~c | a) ^ b) + ItoBG +x[3]; d = d << 10 | d >> 22; d += a;
        c += ((~b | d) ^ a) + ItoBH +x[10]; c = c << 15 | c >> 17; c += d;
        b += ((~a | c) ^ d) + ltoBI +x[1]; b = b << 21 | b >> 11; b += c;
        a += ((~d | b) ^ c) + ItoBJ +x[8]; a = a << 6 | a >> 26; a += b;
        d += ((~c | a) ^ b) + ItoBK +x[15]; d = d << 10 | d >> 22; d += a;
        c += ((~b | d) ^ a) + ItoBL +x[6]; c = c << 15 | c >> 17; c += d;
        b += ((~a | c) ^ d) + ItoBM +x[13]; b = b << 21 | b >> 11; b += c;
        a += ((~d | b) ^ c) + ItoBN +x[4]; a = a << 6 | a >> 26; a += b;
        d += ((~c | a) ^ b) + ItoBO +x[11]; d = d << 10 | d >> 22; d += a;
        c += ((~b | d) ^ a) + ItoBP +x[2]; c = c << 15 | c >> 17; c += d;
        b += ((~a | c) ^ d) + ItoBQ +x[9]; b = b << 21 | b >> 11; b += c;

        // Adding to the previous state rather than replacing it ties each block's result to every
        // earlier block.
        state[0] += a;
        state[1] += b;
        state[2] += c;
        state[3] += d;
    }

    /// <summary>
    /// Holds 16 zero bytes until EncodeState runs; the setter replaces the array EncodeState writes
    /// into.
    /// </summary>
    public byte[] Hash
    {
        get
        {
            return finalout;
        }
        set
        {
            finalout = value;
        }
    }
}
