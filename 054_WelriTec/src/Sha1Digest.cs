/*
 * Computes a SHA-1 digest of a byte array in one call. ComputeHash feeds the input to Update,
 * which compresses each full 64-byte block through ProcessBlock and keeps any leftover bytes in
 * buffer. FinishHash then pads that remainder and appends the length in bits, using
 * ProcessFinalBlock and WriteBigEndianLength, and serializes the five state words. The state,
 * buffer, byte counter and word schedule are instance fields shared by these methods, so the call
 * order Update, FinishHash, Reset matters. Reset returns the state to its starting values so the
 * same instance can hash the next input.
 */
using System;

using System.Security.Cryptography;
internal class Sha1Digest
{
    /// <summary>
    /// Bytes per compression block. ProcessBlock also uses it as a plain array index of 64.
    /// </summary>
    private const int BlockSize = 64;

    /// <summary>
    /// Five 32-bit chaining words. Each ProcessBlock updates them, and FinishHash reads them out as
    /// the 20-byte digest.
    /// </summary>
    private readonly uint[] state;

    /// <summary>
    /// Holds a partial block between Update and FinishHash. Only the first bufferLength bytes are
    /// meaningful.
    /// </summary>
    private readonly byte[] buffer;

    /// <summary>
    /// Number of pending bytes in buffer. Update keeps this in the range 0..63.
    /// </summary>
    private int bufferLength;

    /// <summary>
    /// Bytes already compressed by ProcessBlock, always a multiple of 64 before the final padding.
    /// ProcessFinalBlock adds the buffered count to it to get the message length.
    /// </summary>
    private long processedBytes;

    /// <summary>
    /// Message schedule of 80 words. It is rebuilt from scratch for each block, so it needs no
    /// reset.
    /// </summary>
    private readonly uint[] words;

    /// <summary>
    /// Last digest produced. ComputeHash returns this same array.
    /// </summary>
    private byte[] hashValue;

    /// <summary>
    /// Allocates the fixed-size arrays once, then calls Reset to load the starting state.
    /// </summary>
    public Sha1Digest()
    {
        this.state = new uint[5];
        this.buffer = new byte[Sha1Digest.BlockSize];
        this.words = new uint[80];
        this.Reset();
    }

    /// <summary>
    /// Hashes the whole input and returns a 20-byte array. A null input throws
    /// ArgumentNullException before any state changes. An empty array still yields a digest, from a
    /// single padding block. Reset runs after the digest is taken, so the next call starts clean.
    /// </summary>
    internal byte[] ComputeHash(byte[] input)
    {
        if (input == null)
        {
            throw new ArgumentNullException("input");
        }
        this.Update(input, 0, input.Length);
        this.hashValue = this.FinishHash();
        this.Reset();
        return this.hashValue;
    }

    /// <summary>
    /// Feeds count bytes starting at offset. Any bytes already buffered are topped up first: if the
    /// new bytes cannot fill the block they are only appended, otherwise the block is completed and
    /// compressed. Full blocks are then compressed directly from input, and the tail is copied to
    /// buffer. Example with an empty buffer and count 150: blocks at offsets 0 and 64 are
    /// processed, bytes 128..149 go to buffer, and bufferLength ends at 22.
    /// </summary>
    private void Update(byte[] input, int offset, int count)
    {
        int chunk;
        if (this.bufferLength != 0)
        {
            // This is a strict less-than. Input that exactly fills the remaining space falls
            // through and is compressed now, so bufferLength never reaches 64.
            if (count < Sha1Digest.BlockSize - this.bufferLength)
            {
                Array.Copy(input, offset, this.buffer, this.bufferLength, count);
                this.bufferLength += count;
                return;
            }
            chunk = Sha1Digest.BlockSize - this.bufferLength;
            Array.Copy(input, offset, this.buffer, this.bufferLength, chunk);
            this.ProcessBlock(this.buffer, 0);
            this.bufferLength = 0;
            offset += chunk;
            count -= chunk;
        }
        chunk = 0;
        // The loop bound is count rounded down to a multiple of 64, so only whole blocks are read
        // from input.
        while (chunk < count - count % Sha1Digest.BlockSize)
        {
            this.ProcessBlock(input, offset + chunk);
            chunk += Sha1Digest.BlockSize;
        }
        if (count % Sha1Digest.BlockSize != 0)
        {
            // The source index is the first byte after the last whole block, shifted by offset.
            Array.Copy(input, count - count % Sha1Digest.BlockSize + offset, this.buffer, 0, count % Sha1Digest.BlockSize);
            this.bufferLength = count % Sha1Digest.BlockSize;
        }
    }

    /// <summary>
    /// Pads and compresses the buffered tail, then writes each state word most significant byte
    /// first. Example: state[0] = 0x01020304 gives digest bytes 01 02 03 04 at positions 0..3,
    /// since j = 0 shifts by 24. It does not reset, so callers must do that afterwards.
    /// </summary>
    private byte[] FinishHash()
    {
        byte[] digest = new byte[20];
        this.ProcessFinalBlock(this.buffer, 0, this.bufferLength);
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                digest[i * 4 + j] = (byte)(this.state[i] >> 8 * (3 - j));
            }
        }
        return digest;
    }

    /// <summary>
    /// Clears both counters and loads the fixed starting values of the five chaining words. Buffer
    /// and words are left as they are, because they are overwritten before being read.
    /// </summary>
    private void Reset()
    {
        this.processedBytes = 0L;
        this.bufferLength = 0;
        this.state[0] = 1732584193u;
        this.state[1] = 4023233417u;
        this.state[2] = 2562383102u;
        this.state[3] = 271733878u;
        this.state[4] = 3285377520u;
    }

    /// <summary>
    /// Compresses one 64-byte block, read from data at offset, into state. The first 16 words are
    /// read big-endian; each later word is the XOR of four earlier words, rotated left by one. The
    /// 80 steps are unrolled. Instead of moving values between registers, each step names them in a
    /// shifted order: it adds rotl5 of one register, a mixing function, a constant and one schedule
    /// word into another, then rotates a third left by 30. All additions rely on uint wrapping
    /// modulo 2^32.
    /// </summary>
    private void ProcessBlock(byte[] data, int offset)
    {
        // This is counted before compression. ProcessFinalBlock reads the total only before its
        // own calls, and the next Reset clears the extra 64 or 128 added there.
        this.processedBytes += 64L;
        for (int i = 0; i < 16; i++)
        {
            int position = offset + 4 * i;
            this.words[i] = (uint)((uint)data[position] << 24 | (uint)((uint)data[position + 1] << 16) | (uint)((uint)data[position + 2] << 8) | data[position + 3]);
        }
        for (int i = 16; i < 80; i++)
        {
            uint mixed = this.words[i - 3] ^ this.words[i - 8] ^ this.words[i - 14] ^ this.words[i - 16];
            // Rotate left by one: the top bit shifted out is carried into bit 0.
            uint shiftedLeft = mixed << 1;
            uint carried = mixed >> 31;
            this.words[i] = (shiftedLeft | carried);
        }
        uint regA = this.state[0];
        uint regB = this.state[1];
        uint regC = this.state[2];
        uint regD = this.state[3];
        uint regE = this.state[4];
        // Steps 0 to 19 use the select function, written as ((C ^ D) & B) ^ D. It takes each bit
        // from C where B is set and from D elsewhere.
        regE += ((regA << 5 | regA >> 27) + (((regC ^ regD) & regB) ^ regD) + 1518500249u + this.words[0]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (((regB ^ regC) & regA) ^ regC) + 1518500249u + this.words[1]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (((regA ^ regB) & regE) ^ regB) + 1518500249u + this.words[2]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (((regE ^ regA) & regD) ^ regA) + 1518500249u + this.words[3]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (((regD ^ regE) & regC) ^ regE) + 1518500249u + this.words[4]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (((regC ^ regD) & regB) ^ regD) + 1518500249u + this.words[5]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (((regB ^ regC) & regA) ^ regC) + 1518500249u + this.words[6]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (((regA ^ regB) & regE) ^ regB) + 1518500249u + this.words[7]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (((regE ^ regA) & regD) ^ regA) + 1518500249u + this.words[8]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (((regD ^ regE) & regC) ^ regE) + 1518500249u + this.words[9]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (((regC ^ regD) & regB) ^ regD) + 1518500249u + this.words[10]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (((regB ^ regC) & regA) ^ regC) + 1518500249u + this.words[11]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (((regA ^ regB) & regE) ^ regB) + 1518500249u + this.words[12]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (((regE ^ regA) & regD) ^ regA) + 1518500249u + this.words[13]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (((regD ^ regE) & regC) ^ regE) + 1518500249u + this.words[14]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (((regC ^ regD) & regB) ^ regD) + 1518500249u + this.words[15]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (((regB ^ regC) & regA) ^ regC) + 1518500249u + this.words[16]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (((regA ^ regB) & regE) ^ regB) + 1518500249u + this.words[17]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (((regE ^ regA) & regD) ^ regA) + 1518500249u + this.words[18]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (((regD ^ regE) & regC) ^ regE) + 1518500249u + this.words[19]);
        regC = (regC << 30 | regC >> 2);
        // Steps 20 to 39 switch to the three-way XOR of the other registers, with a new constant.
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 1859775393u + this.words[20]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 1859775393u + this.words[21]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 1859775393u + this.words[22]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 1859775393u + this.words[23]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 1859775393u + this.words[24]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 1859775393u + this.words[25]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 1859775393u + this.words[26]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 1859775393u + this.words[27]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 1859775393u + this.words[28]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 1859775393u + this.words[29]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 1859775393u + this.words[30]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 1859775393u + this.words[31]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 1859775393u + this.words[32]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 1859775393u + this.words[33]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 1859775393u + this.words[34]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 1859775393u + this.words[35]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 1859775393u + this.words[36]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 1859775393u + this.words[37]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 1859775393u + this.words[38]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 1859775393u + this.words[39]);
        regC = (regC << 30 | regC >> 2);
        // Steps 40 to 59 use the majority function: each bit is set when at least two of the three
        // inputs have it set.
        regE += ((regA << 5 | regA >> 27) + (regB & regC | regB & regD | regC & regD) + 2400959708u + this.words[40]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA & regB | regA & regC | regB & regC) + 2400959708u + this.words[41]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE & regA | regE & regB | regA & regB) + 2400959708u + this.words[42]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD & regE | regD & regA | regE & regA) + 2400959708u + this.words[43]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC & regD | regC & regE | regD & regE) + 2400959708u + this.words[44]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB & regC | regB & regD | regC & regD) + 2400959708u + this.words[45]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA & regB | regA & regC | regB & regC) + 2400959708u + this.words[46]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE & regA | regE & regB | regA & regB) + 2400959708u + this.words[47]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD & regE | regD & regA | regE & regA) + 2400959708u + this.words[48]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC & regD | regC & regE | regD & regE) + 2400959708u + this.words[49]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB & regC | regB & regD | regC & regD) + 2400959708u + this.words[50]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA & regB | regA & regC | regB & regC) + 2400959708u + this.words[51]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE & regA | regE & regB | regA & regB) + 2400959708u + this.words[52]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD & regE | regD & regA | regE & regA) + 2400959708u + this.words[53]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC & regD | regC & regE | regD & regE) + 2400959708u + this.words[54]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB & regC | regB & regD | regC & regD) + 2400959708u + this.words[55]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA & regB | regA & regC | regB & regC) + 2400959708u + this.words[56]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE & regA | regE & regB | regA & regB) + 2400959708u + this.words[57]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD & regE | regD & regA | regE & regA) + 2400959708u + this.words[58]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC & regD | regC & regE | regD & regE) + 2400959708u + this.words[59]);
        regC = (regC << 30 | regC >> 2);
        // Steps 60 to 79 return to the three-way XOR, with a fourth constant.
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 3395469782u + this.words[60]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 3395469782u + this.words[61]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 3395469782u + this.words[62]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 3395469782u + this.words[63]);
        regD = (regD << 30 | regD >> 2);
        // BlockSize here is just index 64 of the schedule.
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 3395469782u + this.words[Sha1Digest.BlockSize]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 3395469782u + this.words[65]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 3395469782u + this.words[66]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 3395469782u + this.words[67]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 3395469782u + this.words[68]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 3395469782u + this.words[69]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 3395469782u + this.words[70]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 3395469782u + this.words[71]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 3395469782u + this.words[72]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 3395469782u + this.words[73]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 3395469782u + this.words[74]);
        regC = (regC << 30 | regC >> 2);
        regE += ((regA << 5 | regA >> 27) + (regB ^ regD ^ regC) + 3395469782u + this.words[75]);
        regB = (regB << 30 | regB >> 2);
        regD += ((regE << 5 | regE >> 27) + (regA ^ regB ^ regC) + 3395469782u + this.words[76]);
        regA = (regA << 30 | regA >> 2);
        regC += ((regD << 5 | regD >> 27) + (regE ^ regA ^ regB) + 3395469782u + this.words[77]);
        regE = (regE << 30 | regE >> 2);
        regB += ((regC << 5 | regC >> 27) + (regD ^ regE ^ regA) + 3395469782u + this.words[78]);
        regD = (regD << 30 | regD >> 2);
        regA += ((regB << 5 | regB >> 27) + (regC ^ regD ^ regE) + 3395469782u + this.words[79]);
        regC = (regC << 30 | regC >> 2);
        // After 80 steps the register roles have cycled back to A..E. Each register is therefore
        // added into the matching state word, chaining this block onto the previous ones.
        this.state[0] += regA;
        this.state[1] += regB;
        this.state[2] += regC;
        this.state[3] += regD;
        this.state[4] += regE;
    }

    /// <summary>
    /// Builds the padding tail, which is one or two blocks long. It holds the count pending bytes,
    /// a 0x80 marker byte, zero bytes up to 8 short of a 64-byte boundary, and the message length
    /// in bits as 8 big-endian bytes.
    /// </summary>
    private void ProcessFinalBlock(byte[] data, int offset, int count)
    {
        long totalLength = this.processedBytes + count;
        // Because processedBytes is a multiple of 64, totalLength % 64 equals count. Examples:
        // count 3 gives padding 53 and a 64-byte block, and count 55 gives padding 1, which is
        // just the marker. Count 56 gives 0, raised to 64, and a 128-byte block; count 60 gives
        // -4, raised to 60, also 128 bytes.
        int padding = 56 - (int)(totalLength % 64L);
        // A padding of 0 would leave no room for the marker byte, so 0 and negative values both
        // move the length into the next block.
        if (padding < 1)
        {
            padding += Sha1Digest.BlockSize;
        }
        byte[] block = new byte[count + padding + 8];
        for (int i = 0; i < count; i++)
        {
            block[i] = data[i + offset];
        }
        block[count] = 128;
        for (int i = count + 1; i < count + padding; i++)
        {
            block[i] = 0;
        }
        // The length is in bits, hence the multiply by 8 via the shift. For example, 3 bytes
        // encode as 24.
        long bitLength = totalLength << 3;
        this.WriteBigEndianLength(bitLength, block, count + padding);
        this.ProcessBlock(block, 0);
        // A 128-byte tail means the length spilled into a second block, which is compressed from
        // offset 64.
        if (count + padding + 8 == 128)
        {
            this.ProcessBlock(block, Sha1Digest.BlockSize);
        }
    }

    /// <summary>
    /// Writes value as 8 bytes, most significant first, at target[offset..offset+7], so the caller
    /// must leave that room. Example: 24 writes seven zero bytes, then 0x18.
    /// </summary>
    internal void WriteBigEndianLength(long value, byte[] target, int offset)
    {
        target[offset++] = (byte)(value >> 56);
        target[offset++] = (byte)(value >> 48);
        target[offset++] = (byte)(value >> 40);
        target[offset++] = (byte)(value >> 32);
        target[offset++] = (byte)(value >> 24);
        target[offset++] = (byte)(value >> 16);
        target[offset++] = (byte)(value >> 8);
        target[offset] = (byte)value;
    }
}
