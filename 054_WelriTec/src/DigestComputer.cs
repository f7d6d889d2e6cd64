/*
 * Computes a 20-byte SHA-1 digest of a byte array in one call. ComputeHash feeds the input through
 * AddData, which sends each complete 64-byte block to ProcessBlock and keeps any leftover bytes in
 * a buffer. GetResult then pads the leftover bytes with the bit length in AddFinalBlock and
 * serializes the five state words. The hash state, buffer and counters are shared instance fields,
 * so Reset must run before any new input. ComputeHash calls Reset after each digest, which lets
 * one instance hash several arrays one after another, but not from several threads at once.
 */
using System;

internal class DigestComputer
{
    const int BlockSize = 64;

    /// <summary>
    /// Five 32-bit chaining words, updated in place by ProcessBlock and read by GetResult.
    /// </summary>
    private readonly uint[] hashState;
    /// <summary>
    /// Holds bytes of an incomplete block between AddData and AddFinalBlock; only the first
    /// bufferLength entries are meaningful.
    /// </summary>
    private readonly byte[] buffer;
    /// <summary>
    /// Number of valid bytes in buffer, kept in the range 0 to 63 after each AddData call.
    /// </summary>
    private int bufferLength;
    /// <summary>
    /// Byte count of the whole blocks already compressed, always a multiple of 64 while input is
    /// being added.
    /// </summary>
    private long processedLength;
    /// <summary>
    /// Message schedule for one block, rebuilt in full by each ProcessBlock call so values from
    /// earlier blocks never leak in.
    /// </summary>
    private readonly uint[] words;
    /// <summary>
    /// Keeps the most recent digest; ComputeHash returns this same array.
    /// </summary>
    private byte[] hashResult;

    /// <summary>
    /// Create a Sha1 hashing object.
    /// </summary>
    public DigestComputer()
    {

        // The state arrays are created once and reused, so Reset only needs to rewrite their
        // contents.
        hashState = new uint[5];
        buffer = new byte[BlockSize];
        words = new uint[80];
        Reset();
    }

    /// <summary>Hashes input data with SHA1 algorithm.</summary>
    /// <seealso cref="AddData(byte[], int, int)"/>
    public byte[] ComputeHash(byte[] data)
    {
        if (data == null)
        {
            // The argument name passed to the exception comes from an encoded string.
            throw new ArgumentNullException(WelriTec.BookmarkStart.DecodeString("", 18));
        }
        // The whole array is added in one pass, so AddData enters with bufferLength zero and its
        // first branch is skipped here.
        AddData(data, 0, data.Length);
        // GetResult must come before Reset, because it reads the buffered tail and
        // processedLength.
        hashResult = GetResult();
        // Resetting after the digest clears the state for the next call, while hashResult still
        // holds the digest just returned.
        Reset();
        return hashResult;
    }

    /// <summary>
    /// Adds the byte data for hashing
    /// </summary>
    /// <param name="data">Data stream</param>
    /// <param name="startAt">Data stream start offset</param>
    /// <param name="length">Data length to hash</param>
    private void AddData(byte[] data, int startAt, int length)
    {
        int i;
        // Leftover bytes from an earlier call must be completed into a full block before any block
        // is read straight from data.
        if (bufferLength != 0)
        {
            // Strictly less than the free space, so input that exactly fills the buffer falls
            // through and the block is processed at once.
            if (length < BlockSize - bufferLength)
            {
                System.Array.Copy(data, startAt, buffer, bufferLength, length);
                bufferLength += length;
                return;
            }
            // Example: with 10 bytes buffered and 100 new bytes, 54 bytes fill the buffer, it is
            // processed, and the remaining 46 go on with startAt moved forward by 54.
            i = BlockSize - bufferLength;
            System.Array.Copy(data, startAt, buffer, bufferLength, i);
            ProcessBlock(buffer, 0);
            bufferLength = 0;
            startAt += i;
            length -= i;
        }
        // Processes every whole block directly from the caller's array without copying it; length
        // - length % 64 is the byte count of those whole blocks.
        for (i = 0; i < length - length % BlockSize; i += BlockSize)
        {
            ProcessBlock(data, startAt + i);
        }
        if (length % BlockSize != 0)
        {
            // Copy rest of the data to local buffer.
            System.Array.Copy(data, startAt + length - length % BlockSize, buffer, 0, length % BlockSize);
            // A remainder of 0 leaves bufferLength at zero, which the earlier reset or the fill
            // path already set.
            bufferLength = length % BlockSize;
        }
        return;
    }

    /// <summary>
    /// Gets the hash results.
    /// </summary>
    /// <returns>Hashed data with SHA1</returns>
    private byte[] GetResult()
    {
        // Pads and compresses the buffered tail; this changes hashState and processedLength, so
        // the call cannot be repeated without a Reset.
        AddFinalBlock(buffer, 0, bufferLength);

        byte[] hasharray = new byte[20];
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Each word is written most significant byte first, so an untouched hashState[0]
                // of 0x67452301 becomes bytes 67 45 23 01.
                hasharray[i * 4 + j] = (byte)(hashState[i] >> 8 * (3 - j));
            }
        }
        return hasharray;
    }

    /// <summary>
    /// Initializes this instance of the Sha1 object.
    /// </summary>
    private void Reset()
    {
        // These five values are the standard SHA-1 starting state; changing any of them changes
        // every digest.
        hashState[0] = 0x67452301;
        hashState[1] = 0xefcdab89;
        hashState[2] = 0x98badcfe;
        hashState[3] = 0x10325476;
        hashState[4] = 0xc3d2e1f0;

        // Clearing both counters discards any partial block, since buffer contents beyond
        // bufferLength are ignored.
        processedLength = 0L;
        bufferLength = 0;
    }

    /// <summary>
    /// Hashes the chunk data with SHA1 algorithm.
    /// </summary>
    /// <param name="data">Data to be hashed</param>
    /// <param name="startAt">Start offset of data to be hashed</param>
    private void ProcessBlock(byte[] data, int startAt)
    {
        // This method processes 1 chunk at a time.
        processedLength += BlockSize;

        // Loads the 64-byte block as sixteen big-endian words starting at startAt; the caller must
        // supply at least 64 bytes from that offset.
        for (int i = 0; i < 16; i++)
        {
            int j = startAt + i * 4;
            words[i] = ((uint)data[j] << 24 | (uint)data[j + 1] << 16 | (uint)data[j + 2] << 8 | data[j + 3]);
        }

        for (int i = 16; i < 80; i++)
        {
            // Each later schedule word is the XOR of four earlier words, rotated left by one bit
            // in the next three lines.
            uint value = (words[i - 3] ^ words[i - 8] ^ words[i - 14] ^ words[i - 16]);

            uint mod = (value << 1);
            uint shiftedValue = (value >> 31);

            words[i] = mod | shiftedValue;
        }

        // The 80 rounds are unrolled; the roles of a through e rotate from step to step instead of
        // shifting values through variables, so each step adds a rotate-left-by-5 term, the round
        // function, a constant and one schedule word into one variable and rotates another left by
        // 30.
        uint a;
        uint b;
        uint c;
        uint d;
        uint e;
        a = hashState[0];
        b = hashState[1];
        c = hashState[2];
        d = hashState[3];
        e = hashState[4];

        // Steps 0 to 19 use the selection function, written (c ^ d) & b ^ d, which picks bits of c
        // where b is set and bits of d elsewhere.
        e += (((a << 5) | (a >> (32 - 5))) + ((c ^ d) & b ^ d) + 0x5a827999 + words[0]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + ((b ^ c) & a ^ c) + 0x5a827999 + words[1]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + ((a ^ b) & e ^ b) + 0x5a827999 + words[2]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + ((e ^ a) & d ^ a) + 0x5a827999 + words[3]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + ((d ^ e) & c ^ e) + 0x5a827999 + words[4]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + ((c ^ d) & b ^ d) + 0x5a827999 + words[5]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + ((b ^ c) & a ^ c) + 0x5a827999 + words[6]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + ((a ^ b) & e ^ b) + 0x5a827999 + words[7]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + ((e ^ a) & d ^ a) + 0x5a827999 + words[8]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + ((d ^ e) & c ^ e) + 0x5a827999 + words[9]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + ((c ^ d) & b ^ d) + 0x5a827999 + words[10]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + ((b ^ c) & a ^ c) + 0x5a827999 + words[11]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + ((a ^ b) & e ^ b) + 0x5a827999 + words[12]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + ((e ^ a) & d ^ a) + 0x5a827999 + words[13]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + ((d ^ e) & c ^ e) + 0x5a827999 + words[14]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + ((c ^ d) & b ^ d) + 0x5a827999 + words[15]);

        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + ((b ^ c) & a ^ c) + 0x5a827999 + words[16]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + ((a ^ b) & e ^ b) + 0x5a827999 + words[17]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + ((e ^ a) & d ^ a) + 0x5a827999 + words[18]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + ((d ^ e) & c ^ e) + 0x5a827999 + words[19]);
        c = ((c << 30) | (c >> (32 - 30)));
        // Steps 20 to 39 use the three-way XOR (parity) function with their own constant.
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0x6ed9eba1 + words[20]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0x6ed9eba1 + words[21]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0x6ed9eba1 + words[22]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0x6ed9eba1 + words[23]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0x6ed9eba1 + words[24]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0x6ed9eba1 + words[25]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0x6ed9eba1 + words[26]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0x6ed9eba1 + words[27]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0x6ed9eba1 + words[28]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0x6ed9eba1 + words[29]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0x6ed9eba1 + words[30]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0x6ed9eba1 + words[31]);
        a = ((a << 30) | (a >> (32 - 30)));

        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0x6ed9eba1 + words[32]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0x6ed9eba1 + words[33]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0x6ed9eba1 + words[34]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0x6ed9eba1 + words[35]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0x6ed9eba1 + words[36]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0x6ed9eba1 + words[37]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0x6ed9eba1 + words[38]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0x6ed9eba1 + words[39]);
        c = ((c << 30) | (c >> (32 - 30)));

        // Steps 40 to 59 use the majority function, where each result bit is set when at least two
        // of the three inputs have it set.
        e += (((a << 5) | (a >> (32 - 5))) + (b & c | b & d | c & d) + 0x8f1bbcdc + words[40]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a & b | a & c | b & c) + 0x8f1bbcdc + words[41]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e & a | e & b | a & b) + 0x8f1bbcdc + words[42]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d & e | d & a | e & a) + 0x8f1bbcdc + words[43]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c & d | c & e | d & e) + 0x8f1bbcdc + words[44]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b & c | b & d | c & d) + 0x8f1bbcdc + words[45]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a & b | a & c | b & c) + 0x8f1bbcdc + words[46]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e & a | e & b | a & b) + 0x8f1bbcdc + words[47]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d & e | d & a | e & a) + 0x8f1bbcdc + words[48]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c & d | c & e | d & e) + 0x8f1bbcdc + words[49]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b & c | b & d | c & d) + 0x8f1bbcdc + words[50]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a & b | a & c | b & c) + 0x8f1bbcdc + words[51]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e & a | e & b | a & b) + 0x8f1bbcdc + words[52]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d & e | d & a | e & a) + 0x8f1bbcdc + words[53]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c & d | c & e | d & e) + 0x8f1bbcdc + words[54]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b & c | b & d | c & d) + 0x8f1bbcdc + words[55]);

        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a & b | a & c | b & c) + 0x8f1bbcdc + words[56]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e & a | e & b | a & b) + 0x8f1bbcdc + words[57]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d & e | d & a | e & a) + 0x8f1bbcdc + words[58]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c & d | c & e | d & e) + 0x8f1bbcdc + words[59]);
        c = ((c << 30) | (c >> (32 - 30)));
        // Steps 60 to 79 go back to the parity function with a fourth constant.
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0xca62c1d6 + words[60]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0xca62c1d6 + words[61]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0xca62c1d6 + words[62]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0xca62c1d6 + words[63]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0xca62c1d6 + words[64]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0xca62c1d6 + words[65]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0xca62c1d6 + words[66]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0xca62c1d6 + words[67]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0xca62c1d6 + words[68]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0xca62c1d6 + words[69]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0xca62c1d6 + words[70]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0xca62c1d6 + words[71]);
        a = ((a << 30) | (a >> (32 - 30)));

        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0xca62c1d6 + words[72]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0xca62c1d6 + words[73]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0xca62c1d6 + words[74]);
        c = ((c << 30) | (c >> (32 - 30)));
        e += (((a << 5) | (a >> (32 - 5))) + (b ^ c ^ d) + 0xca62c1d6 + words[75]);
        b = ((b << 30) | (b >> (32 - 30)));
        d += (((e << 5) | (e >> (32 - 5))) + (a ^ b ^ c) + 0xca62c1d6 + words[76]);
        a = ((a << 30) | (a >> (32 - 30)));
        c += (((d << 5) | (d >> (32 - 5))) + (e ^ a ^ b) + 0xca62c1d6 + words[77]);
        e = ((e << 30) | (e >> (32 - 30)));
        b += (((c << 5) | (c >> (32 - 5))) + (d ^ e ^ a) + 0xca62c1d6 + words[78]);
        d = ((d << 30) | (d >> (32 - 30)));
        a += (((b << 5) | (b >> (32 - 5))) + (c ^ d ^ e) + 0xca62c1d6 + words[79]);
        c = ((c << 30) | (c >> (32 - 30)));

        // Adds the block result into the chaining state; these sums rely on uint arithmetic
        // wrapping around at 32 bits.
        hashState[0] += a;
        hashState[1] += b;
        hashState[2] += c;
        hashState[3] += d;
        hashState[4] += e;
    }

    /// <summary>Adds last few bytes as the remainder of the hashing process.</summary>
    /// <param name="data">Data stream</param>
    /// <param name="startAt">Data stream start offset</param>
    /// <param name="length">Total length to be hashed</param>
    private void AddFinalBlock(byte[] data, int startAt, int length)
    {
        //first need to calculate total length
        long BitSize = (processedLength + length);
        //Now append padding
        //Pad to make inbuffer size 56 or 120
        int padlen = 56 - (int)(BitSize % BlockSize);
        // The tail needs at least one padding byte for 0x80; a padlen below 1 means the tail is
        // too long for one block. Example: 56 tail bytes give padlen 0, which becomes 64 and
        // produces a 128-byte padded array.
        if (padlen < 1)
            padlen += BlockSize;

        // Holds one block when the tail is 0 to 55 bytes and two blocks when it is 56 to 63 bytes.
        // Example: 55 tail bytes give padlen 1 and 55 + 1 + 8 = 64.
        byte[] paddedchunk = new byte[length + padlen + 8];

        for (int i = 0; i < length; i++)
            paddedchunk[i] = data[i + startAt];

        // The 0x80 byte marks the end of the message and sets the single one bit that starts the
        // padding.
        paddedchunk[length] = 0x80;
        for (int i = (length + 1); i < (length + padlen); i++)
            paddedchunk[i] = 0;

        //Now append the length to make the hashed data of multiple of 64
        WriteLengthBigEndian((long)((ulong)BitSize << 3), paddedchunk, (length + padlen));
        ProcessBlock(paddedchunk, 0);
        // The second block is needed only when the padding spilled past the first 64 bytes.
        if (length + padlen + 8 == 2 * BlockSize)
            ProcessBlock(paddedchunk, BlockSize);
    }

    /// <summary>
    /// Writes the eight bytes of val most significant byte first at buf[offset] to buf[offset + 7].
    /// Example: 0x1B8 is written as six zero bytes followed by 01 B8.
    /// </summary>
    internal void WriteLengthBigEndian(long val, byte[] buf, int offset)
    {
        buf[offset++] = (byte)(val >> 56);
        buf[offset++] = (byte)(val >> 48);
        buf[offset++] = (byte)(val >> 40);
        buf[offset++] = (byte)(val >> 32);
        buf[offset++] = (byte)(val >> 24);
        buf[offset++] = (byte)(val >> 16);
        buf[offset++] = (byte)(val >> 8);
        buf[offset] = (byte)val;

    }

}
