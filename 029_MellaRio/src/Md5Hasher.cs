/*
 * Computes an MD5 digest incrementally. Update appends bytes to a 64-byte buffer and keeps a
 * 64-bit bit count, running Transform on each full block. PadAndFinish then pads with the shared
 * padding array, appends the bit length and processes the final block, and EncodeDigest turns the
 * four state words into the 16 bytes of Digest. Calls go in that order: construct, call Update any
 * number of times, then call PadAndFinish once. The properties return the live arrays, so writes
 * through them change the running computation.
 */
using System;

[CLSCompliant(false)]
internal class Md5Hasher
{
    /// <summary>
    /// Starting values of the four state words, copied in by the instance constructor. Every digest
    /// depends on them.
    /// </summary>
    private const uint InitA = 1732584193U;
    private const uint InitB = 4023233417U;
    private const uint InitC = 2562383102U;
    private const uint InitD = 271733878U;

    /// <summary>
    /// Shared by all instances: 64 bytes with the first set to 128 and the rest zero. PadAndFinish
    /// asks for at most 64 of them.
    /// </summary>
    private static byte[] padding;

    /// <summary>
    /// Message length in bits as two 32-bit halves, low word first. Bits 3 to 8 of the low word
    /// also give the current fill of buffer.
    /// </summary>
    private uint[] count = new uint[2];
    private uint[] state = new uint[4];
    private byte[] buffer = new byte[64];
    private byte[] digest = new byte[16];

    public uint[] BitCount
    {
        get { return this.count; }
        set { this.count = value; }
    }

    public uint[] State
    {
        get { return this.state; }
        set { this.state = value; }
    }

    public byte[] Buffer
    {
        get { return this.buffer; }
        set { this.buffer = value; }
    }

    public byte[] Digest
    {
        get { return this.digest; }
        set { this.digest = value; }
    }

    static Md5Hasher()
    {
        byte[] bytes = new byte[64];
        bytes[0] = 128;
        padding = bytes;
    }

    public Md5Hasher()
    {
        this.count[0] = this.count[1] = 0U;
        this.state[0] = InitA;
        this.state[1] = InitB;
        this.state[2] = InitC;
        this.state[3] = InitD;
    }

    /// <summary>
    /// Precondition: length must not exceed input.Length. The fill position is taken from the bit
    /// count before the count is increased.
    /// </summary>
    public void Update(byte[] input, uint length)
    {
        uint[] block = new uint[16];
        int bufferIndex = (int)(this.count[0] >> 3 & 63U);
        // Carry into the high word: if the low word wraps, the sum is smaller than before.
        // Example: a low word of 0xFFFFFFF8 plus one byte (8 bits) wraps to 0, so the high word
        // gains 1.
        if (this.count[0] + (length << 3) < this.count[0])
            ++this.count[1];
        this.count[0] += length << 3;
        // The shift in length << 3 drops the top three bits of length, and adding length >> 29
        // moves them into the high word.
        this.count[1] += length >> 29;
        uint inputIndex = 0;
        while (inputIndex < length)
        {
            this.buffer[bufferIndex++] = input[inputIndex];
            if (bufferIndex == 64)
            {
                uint word = 0;
                uint index = 0;
                for (; word < 16U; ++word)
                {
                    // Bytes are packed into words little-endian: buffer bytes 01 02 03 04 give
                    // 0x04030201.
                    block[(int)word] = (uint)((int)this.buffer[(int)index + 3] << 24 | (int)this.buffer[(int)index + 2] << 16 | (int)this.buffer[(int)index + 1] << 8 | (int)this.buffer[(int)index]);
                    index += 4U;
                }
                this.Transform(block);
                bufferIndex = 0;
            }
            ++inputIndex;
        }
    }

    public void PadAndFinish()
    {
        uint[] block = new uint[16];
        // The bit count is saved before padding, because the padding Update also adds to count.
        block[14] = this.count[0];
        block[15] = this.count[1];
        uint padLength;
        // Example: after 10 bytes the fill is 10, so 46 pad bytes bring it to 56. After 60 bytes
        // the fill is 60, so 60 pad bytes complete one block at 64, which is transformed, and
        // leave 56 bytes in the next block. The pad length is therefore between 1 and 64.
        if ((this.count[0] >> 3 & 63U) < 56U)
        {
            padLength = 56U - (this.count[0] >> 3 & 63U);
        }
        else
        {
            padLength = 120U - (this.count[0] >> 3 & 63U);
        }
        this.Update(Md5Hasher.padding, padLength);
        uint word = 0;
        uint index = 0;
        // Only words 0 to 13 come from buffer. Words 14 and 15 already hold the saved bit count,
        // low word first.
        for (; word < 14U; ++word)
        {
            block[(int)word] = (uint)((int)this.buffer[(int)index + 3] << 24 | (int)this.buffer[(int)index + 2] << 16 | (int)this.buffer[(int)index + 1] << 8 | (int)this.buffer[(int)index]);
            index += 4U;
        }
        this.Transform(block);
        this.EncodeDigest();
    }

    /// <summary>
    /// Each state word is written low byte first: state[0] goes into digest bytes 0 to 3, and so
    /// on. PadAndFinish calls this at the end, and an earlier call yields the intermediate state.
    /// </summary>
    public void EncodeDigest()
    {
        uint word = 0;
        for (uint index = 0; word < 4U; ++word)
        {
            this.digest[(int)index] = (byte)((int)this.state[(int)word] & byte.MaxValue);
            this.digest[(int)index + 1] = (byte)((int)this.state[(int)word] >> 8 & byte.MaxValue);
            this.digest[(int)index + 2] = (byte)((long)this.state[(int)word] >> 16 & byte.MaxValue);
            this.digest[(int)index + 3] = (byte)((long)this.state[(int)word] >> 24 & byte.MaxValue);
            index += 4U;
        }
    }

    /// <summary>
    /// One of the four nonlinear functions. Each one drives a group of 16 steps in Transform.
    /// </summary>
    private uint F(uint x, uint y, uint z) => (uint)((int)x & (int)y | ~(int)x & (int)z);

    private uint G(uint x, uint y, uint z) => (uint)((int)x & (int)z | (int)y & ~(int)z);

    private uint H(uint x, uint y, uint z) => x ^ y ^ z;

    private uint I(uint x, uint y, uint z) => y ^ (x | ~z);

    /// <summary>
    /// The shift is between 4 and 23 in every call from Transform, so both shift amounts stay
    /// inside 1 to 31.
    /// </summary>
    private uint RotateLeft(uint value, byte shift) => value << (int)shift | value >> 32 - (int)shift;

    /// <summary>
    /// Each step adds the round function, the message word and the constant to a, rotates the
    /// result, then adds b. FF, GG, HH and II differ only in the function used.
    /// </summary>
    private void FF(
      ref uint a,
      uint b,
      uint c,
      uint d,
      uint x,
      byte s,
      uint t)
    {
        a += this.F(b, c, d) + x + t;
        a = this.RotateLeft(a, s);
        a += b;
    }

    private void GG(
      ref uint a,
      uint b,
      uint c,
      uint d,
      uint x,
      byte s,
      uint t)
    {
        a += this.G(b, c, d) + x + t;
        a = this.RotateLeft(a, s);
        a += b;
    }

    private void HH(
      ref uint a,
      uint b,
      uint c,
      uint d,
      uint x,
      byte s,
      uint t)
    {
        a += this.H(b, c, d) + x + t;
        a = this.RotateLeft(a, s);
        a += b;
    }

    private void II(
      ref uint a,
      uint b,
      uint c,
      uint d,
      uint x,
      byte s,
      uint t)
    {
        a += this.I(b, c, d) + x + t;
        a = this.RotateLeft(a, s);
        a += b;
    }

    /// <summary>
    /// Processes one 16-word block in 64 steps, four rounds of 16. Each step updates a, d, c, b in
    /// turn, and each round reads the message words in its own order. The shift counts and
    /// constants are fixed, and changing any of them alters every digest.
    /// </summary>
    private void Transform(uint[] x)
    {
        uint a = this.state[0];
        uint b = this.state[1];
        uint c = this.state[2];
        uint d = this.state[3];
        this.FF(ref a, b, c, d, x[0], 7, 3614090360U);
        this.FF(ref d, a, b, c, x[1], 12, 3905402710U);
        this.FF(ref c, d, a, b, x[2], 17, 606105819U);
        this.FF(ref b, c, d, a, x[3], 22, 3250441966U);
        this.FF(ref a, b, c, d, x[4], 7, 4118548399U);
        this.FF(ref d, a, b, c, x[5], 12, 1200080426U);
        this.FF(ref c, d, a, b, x[6], 17, 2821735955U);
        this.FF(ref b, c, d, a, x[7], 22, 4249261313U);
        this.FF(ref a, b, c, d, x[8], 7, 1770035416U);
        this.FF(ref d, a, b, c, x[9], 12, 2336552879U);
        this.FF(ref c, d, a, b, x[10], 17, 4294925233U);
        this.FF(ref b, c, d, a, x[11], 22, 2304563134U);
        this.FF(ref a, b, c, d, x[12], 7, 1804603682U);
        this.FF(ref d, a, b, c, x[13], 12, 4254626195U);
        this.FF(ref c, d, a, b, x[14], 17, 2792965006U);
        this.FF(ref b, c, d, a, x[15], 22, 1236535329U);
        this.GG(ref a, b, c, d, x[1], 5, 4129170786U);
        this.GG(ref d, a, b, c, x[6], 9, 3225465664U);
        this.GG(ref c, d, a, b, x[11], 14, 643717713U);
        this.GG(ref b, c, d, a, x[0], 20, 3921069994U);
        this.GG(ref a, b, c, d, x[5], 5, 3593408605U);
        this.GG(ref d, a, b, c, x[10], 9, 38016083U);
        this.GG(ref c, d, a, b, x[15], 14, 3634488961U);
        this.GG(ref b, c, d, a, x[4], 20, 3889429448U);
        this.GG(ref a, b, c, d, x[9], 5, 568446438U);
        this.GG(ref d, a, b, c, x[14], 9, 3275163606U);
        this.GG(ref c, d, a, b, x[3], 14, 4107603335U);
        this.GG(ref b, c, d, a, x[8], 20, 1163531501U);
        this.GG(ref a, b, c, d, x[13], 5, 2850285829U);
        this.GG(ref d, a, b, c, x[2], 9, 4243563512U);
        this.GG(ref c, d, a, b, x[7], 14, 1735328473U);
        this.GG(ref b, c, d, a, x[12], 20, 2368359562U);
        this.HH(ref a, b, c, d, x[5], 4, 4294588738U);
        this.HH(ref d, a, b, c, x[8], 11, 2272392833U);
        this.HH(ref c, d, a, b, x[11], 16, 1839030562U);
        this.HH(ref b, c, d, a, x[14], 23, 4259657740U);
        this.HH(ref a, b, c, d, x[1], 4, 2763975236U);
        this.HH(ref d, a, b, c, x[4], 11, 1272893353U);
        this.HH(ref c, d, a, b, x[7], 16, 4139469664U);
        this.HH(ref b, c, d, a, x[10], 23, 3200236656U);
        this.HH(ref a, b, c, d, x[13], 4, 681279174U);
        this.HH(ref d, a, b, c, x[0], 11, 3936430074U);
        this.HH(ref c, d, a, b, x[3], 16, 3572445317U);
        this.HH(ref b, c, d, a, x[6], 23, 76029189U);
        this.HH(ref a, b, c, d, x[9], 4, 3654602809U);
        this.HH(ref d, a, b, c, x[12], 11, 3873151461U);
        this.HH(ref c, d, a, b, x[15], 16, 530742520U);
        this.HH(ref b, c, d, a, x[2], 23, 3299628645U);
        this.II(ref a, b, c, d, x[0], 6, 4096336452U);
        this.II(ref d, a, b, c, x[7], 10, 1126891415U);
        this.II(ref c, d, a, b, x[14], 15, 2878612391U);
        this.II(ref b, c, d, a, x[5], 21, 4237533241U);
        this.II(ref a, b, c, d, x[12], 6, 1700485571U);
        this.II(ref d, a, b, c, x[3], 10, 2399980690U);
        this.II(ref c, d, a, b, x[10], 15, 4293915773U);
        this.II(ref b, c, d, a, x[1], 21, 2240044497U);
        this.II(ref a, b, c, d, x[8], 6, 1873313359U);
        this.II(ref d, a, b, c, x[15], 10, 4264355552U);
        this.II(ref c, d, a, b, x[6], 15, 2734768916U);
        this.II(ref b, c, d, a, x[13], 21, 1309151649U);
        this.II(ref a, b, c, d, x[4], 6, 4149444226U);
        this.II(ref d, a, b, c, x[11], 10, 3174756917U);
        this.II(ref c, d, a, b, x[2], 15, 718787259U);
        this.II(ref b, c, d, a, x[9], 21, 3951481745U);
        // The round output is added to the previous state rather than replacing it, so each
        // block's result carries into the next.
        this.state[0] += a;
        this.state[1] += b;
        this.state[2] += c;
        this.state[3] += d;
    }
}
