/// <summary>
/// Computes an MD4 digest of a byte range, keeping the running state between calls in instance
/// arrays. ComputeHash passes the input to HashCore, which stages partial 64-byte blocks in buffer
/// and sends full blocks to Transform. HashFinal then appends padding and the bit length, encodes
/// state into digest and calls Initialize so the next message starts fresh. Transform decodes each
/// block into the shared block array and mixes it through three rounds of sixteen steps built on F,
/// G and H. Because all of this state is shared per instance, calls on one instance must not
/// overlap.
/// </summary>
internal class DigestComputer
{
    /// <summary>
    /// Left-rotation amounts for each step: S1x for round one, S2x for round two and S3x for round
    /// three, each round cycling through its four values every four steps.
    /// </summary>
    private const byte S11 = 3;

    private const byte S12 = 7;

    private const byte S13 = 11;

    private const byte S14 = 19;

    private const byte S21 = 3;

    private const byte S22 = 5;

    private const byte S23 = 9;

    private const byte S24 = 13;

    private const byte S31 = 3;

    private const byte S32 = 9;

    private const byte S33 = 11;

    private const byte S34 = 15;

    /// <summary>
    /// Holds the bytes of the current incomplete 64-byte block between HashCore calls.
    /// </summary>
    private readonly byte[] buffer;

    /// <summary>
    /// Message length in bits as a 64-bit value, with the low word in count[0] and the high word in
    /// count[1].
    /// </summary>
    private readonly uint[] count;

    /// <summary>
    /// Reused output array: HashFinal returns this same array, so a later hash on the instance
    /// overwrites any result the caller kept without copying.
    /// </summary>
    private readonly byte[] digest;

    /// <summary>
    /// Four 32-bit chaining words, set by Initialize and added to by each Transform.
    /// </summary>
    private readonly uint[] state;

    /// <summary>
    /// Scratch words for the block being transformed, reused for every block.
    /// </summary>
    private readonly uint[] block;

    public DigestComputer()
    {
        this.state = new uint[4];
        this.count = new uint[2];
        this.buffer = new byte[64];
        this.digest = new byte[16];
        this.block = new uint[16];
        // Sets the starting state so the instance can hash straight away.
        this.Initialize();
    }

    public byte[] ComputeHash(byte[] data)
    {
        return this.ComputeHash(data, 0, data.Length);
    }

    public byte[] ComputeHash(byte[] data, int offset, int length)
    {
        // Hashes only this range and then finalizes, so each call yields the digest of that range
        // alone, and HashFinal resets the state afterwards.
        this.HashCore(data, offset, length);
        return this.HashFinal();
    }

    private void Initialize()
    {
        this.count[0] = 0;
        this.count[1] = 0;
        this.state[0] = 1732584193;
        this.state[1] = 4023233417;
        this.state[2] = 2562383102;
        this.state[3] = 271733878;
        // Clearing buffer and block leaves no bytes of the previous message in the instance.
        System.Array.Clear(this.buffer, 0, 64);
        System.Array.Clear(this.block, 0, 16);
    }

    protected void HashCore(byte[] data, int offset, int length)
    {
        // Number of bytes already waiting in buffer: the bit count divided by 8, modulo 64. For
        // example, after 70 bytes the count is 560, 560>>3 is 70, and 70&63 is 6.
        int index = (int)(this.count[0] >> 3 & 63);
        this.count[0] += (uint)(length << 3);
        // Wraparound of the unsigned low word shows as a sum smaller than the amount added, and is
        // carried into the high word.
        if (this.count[0] < length << 3)
        {
            this.count[1] += 1;
        }
        // length>>29 adds the bits of length*8 that do not fit in 32 bits.
        this.count[1] += (uint)(length >> 29);
        int partLength = 64 - index;
        int position = 0;
        // Only when this input completes the staged block: partLength bytes fill the buffer, it is
        // transformed, then whole 64-byte blocks are transformed directly from data. With index 6
        // and length 200, 58 bytes finish the buffer, blocks at 58 and 122 are transformed, the
        // loop stops at 186 because 186+63 is not below 200, and 14 bytes are staged.
        if (length >= partLength)
        {
            System.Array.Copy(data, offset, this.buffer, index, partLength);
            this.Transform(this.state, this.buffer, 0);
            for (position = partLength; position + 63 < length; position += 64)
            {
                this.Transform(this.state, data, offset + position);
            }
            index = 0;
        }
        // Stages whatever follows the last full block; when no block was completed, all of data is
        // appended after index.
        System.Array.Copy(data, offset + position, this.buffer, index, length - position);
    }

    protected byte[] HashFinal()
    {
        // The bit count is captured before padding because HashCore on the padding changes count.
        byte[] bits = new byte[8];
        this.Encode(bits, this.count);
        uint index = this.count[0] >> 3 & 63;
        // Padding brings the byte position to 56 mod 64 so the 8-byte length exactly ends a block,
        // and at least one byte is always added: index 6 gives 50, index 56 gives 64, and index 60
        // gives 60, ending in the following block.
        int padLength = (int)(index < 56 ? 56 - index : 120 - index);
        // padLength lies between 1 and 64, so Padding never returns null here.
        this.HashCore(this.Padding(padLength), 0, padLength);
        this.HashCore(bits, 0, 8);
        // Each state word becomes 4 bytes, least significant first, filling the 16-byte digest.
        this.Encode(this.digest, this.state);
        // Resets only after the result has been encoded into digest.
        this.Initialize();
        return this.digest;
    }

    private byte[] Padding(int length)
    {
        if (length > 0)
        {
            byte[] padding = new byte[length];
            // The first padding byte has just its top bit set, and the rest stay zero.
            padding[0] = 128;
            return padding;
        }
        return null;
    }

    private uint F(uint x, uint y, uint z)
    {
        // Bitwise selection: each bit comes from y where x is 1 and from z where x is 0.
        return x & y | ~x & z;
    }

    private uint G(uint x, uint y, uint z)
    {
        // Majority: each result bit is the value held by at least two of x, y and z.
        return x & y | x & z | y & z;
    }

    private uint H(uint x, uint y, uint z)
    {
        return x ^ y ^ z;
    }

    private uint RotateLeft(uint x, byte shift)
    {
        // Every shift passed here lies between 3 and 19, so neither shift count is 0 or 32.
        return x << shift | x >> 32 - shift;
    }

    /// <summary>
    /// The round helpers update a in place through ref, and Transform rotates which of a, b, c and
    /// d comes first so that successive steps update successive variables.
    /// </summary>
    private void Round1(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        a = a + (this.F(b, c, d) + x);
        a = this.RotateLeft(a, shift);
    }

    private void Round2(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        // Rounds two and three add a fixed per-round constant before rotating, and all sums wrap
        // modulo 2^32.
        a = a + (this.G(b, c, d) + x + 1518500249);
        a = this.RotateLeft(a, shift);
    }

    private void Round3(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        a = a + (this.H(b, c, d) + x + 1859775393);
        a = this.RotateLeft(a, shift);
    }

    /// <summary>
    /// Writes each word as four bytes, least significant first. The loop is bounded by output
    /// length, so input must supply one word per 4 output bytes: 2 for count and 4 for state.
    /// </summary>
    private void Encode(byte[] output, uint[] input)
    {
        for (int i = 0, j = 0; j < output.Length; i++, j += 4)
        {
            output[j] = (byte)input[i];
            output[j + 1] = (byte)(input[i] >> 8);
            output[j + 2] = (byte)(input[i] >> 16);
            output[j + 3] = (byte)(input[i] >> 24);
        }
    }

    /// <summary>
    /// Reads 4 bytes per output word from offset, least significant first, so offset+64 must lie
    /// within input for the 16-word block.
    /// </summary>
    private void Decode(uint[] output, byte[] input, int offset)
    {
        for (int i = 0, j = offset; i < output.Length; i++, j += 4)
        {
            output[i] = input[j] | (uint)input[j + 1] << 8 | (uint)input[j + 2] << 16 | (uint)input[j + 3] << 24;
        }
    }

    /// <summary>
    /// One compression of a 64-byte block, where the working copies a to d are added back into
    /// state at the end rather than replacing it.
    /// </summary>
    private void Transform(uint[] state, byte[] data, int offset)
    {
        uint a = state[0];
        uint b = state[1];
        uint c = state[2];
        uint d = state[3];
        uint[] x = this.block;
        this.Decode(x, data, offset);

        // Round one takes the message words in order 0 to 15.
        this.Round1(ref a, b, c, d, x[0], S11);
        this.Round1(ref d, a, b, c, x[1], S12);
        this.Round1(ref c, d, a, b, x[2], S13);
        this.Round1(ref b, c, d, a, x[3], S14);
        this.Round1(ref a, b, c, d, x[4], S11);
        this.Round1(ref d, a, b, c, x[5], S12);
        this.Round1(ref c, d, a, b, x[6], S13);
        this.Round1(ref b, c, d, a, x[7], S14);
        this.Round1(ref a, b, c, d, x[8], S11);
        this.Round1(ref d, a, b, c, x[9], S12);
        this.Round1(ref c, d, a, b, x[10], S13);
        this.Round1(ref b, c, d, a, x[11], S14);
        this.Round1(ref a, b, c, d, x[12], S11);
        this.Round1(ref d, a, b, c, x[13], S12);
        this.Round1(ref c, d, a, b, x[14], S13);
        this.Round1(ref b, c, d, a, x[15], S14);

        // Round two takes the words column by column: 0, 4, 8, 12, then 1, 5, 9, 13, and so on.
        this.Round2(ref a, b, c, d, x[0], S21);
        this.Round2(ref d, a, b, c, x[4], S22);
        this.Round2(ref c, d, a, b, x[8], S23);
        this.Round2(ref b, c, d, a, x[12], S24);
        this.Round2(ref a, b, c, d, x[1], S21);
        this.Round2(ref d, a, b, c, x[5], S22);
        this.Round2(ref c, d, a, b, x[9], S23);
        this.Round2(ref b, c, d, a, x[13], S24);
        this.Round2(ref a, b, c, d, x[2], S21);
        this.Round2(ref d, a, b, c, x[6], S22);
        this.Round2(ref c, d, a, b, x[10], S23);
        this.Round2(ref b, c, d, a, x[14], S24);
        this.Round2(ref a, b, c, d, x[3], S21);
        this.Round2(ref d, a, b, c, x[7], S22);
        this.Round2(ref c, d, a, b, x[11], S23);
        this.Round2(ref b, c, d, a, x[15], S24);

        // Round three takes the words in bit-reversed order of the four index bits: 0, 8, 4, 12,
        // 2, 10, 6, 14, and so on.
        this.Round3(ref a, b, c, d, x[0], S31);
        this.Round3(ref d, a, b, c, x[8], S32);
        this.Round3(ref c, d, a, b, x[4], S33);
        this.Round3(ref b, c, d, a, x[12], S34);
        this.Round3(ref a, b, c, d, x[2], S31);
        this.Round3(ref d, a, b, c, x[10], S32);
        this.Round3(ref c, d, a, b, x[6], S33);
        this.Round3(ref b, c, d, a, x[14], S34);
        this.Round3(ref a, b, c, d, x[1], S31);
        this.Round3(ref d, a, b, c, x[9], S32);
        this.Round3(ref c, d, a, b, x[5], S33);
        this.Round3(ref b, c, d, a, x[13], S34);
        this.Round3(ref a, b, c, d, x[3], S31);
        this.Round3(ref d, a, b, c, x[11], S32);
        this.Round3(ref c, d, a, b, x[7], S33);
        this.Round3(ref b, c, d, a, x[15], S34);

        // Adding this block's result to the previous state chains each block to every block before
        // it.
        state[0] += a;
        state[1] += b;
        state[2] += c;
        state[3] += d;
    }
}
