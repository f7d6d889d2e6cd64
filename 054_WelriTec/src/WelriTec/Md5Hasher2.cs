/*
 * Computes MD5 digests. Initialize loads the four chaining words and zeroes the bit counter, and
 * HashCore buffers input into 64-byte blocks and passes each full block to Transform. HashFinal
 * then appends padding and the 64-bit little-endian bit length and reads the state out as 16
 * bytes. One-shot callers use ComputeHash on arrays or streams, or the static helpers that also
 * format the digest as text. Incremental callers feed TransformBlock, finish with
 * TransformFinalBlock, then read Hash. Every path shares the state, bitCount and block fields, so
 * one instance can run only one computation at a time.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace WelriTec
{
    internal class Md5Hasher2 : IDisposable
    {
        /// <summary>
        /// Per-step rotation amounts, four for each of the four rounds; Transform passes the same
        /// values as literals in the same order, so changing one here has no effect there.
        /// </summary>
        private const byte S11 = 7;
        private const byte S12 = 12;
        private const byte S13 = 17;
        private const byte S14 = 22;
        private const byte S21 = 5;
        private const byte S22 = 9;
        private const byte S23 = 14;
        private const byte S24 = 20;
        private const byte S31 = 4;
        private const byte S32 = 11;
        private const byte S33 = 16;
        private const byte S34 = 23;
        private const byte S41 = 6;
        private const byte S42 = 10;
        private const byte S43 = 15;
        private const byte S44 = 21;
        /// <summary>
        /// 64 bytes: 0x80 followed by zeros, built in the static constructor; HashFinal feeds a
        /// prefix of it to end the message.
        /// </summary>
        private static byte[] padding;
        /// <summary>
        /// Four 32-bit chaining words; Transform adds each block's result into them, and HashFinal
        /// encodes them as the digest.
        /// </summary>
        private uint[] state = new uint[4];
        /// <summary>
        /// Message length in bits as a 64-bit value split into low word [0] and high word [1]; bits
        /// 3 to 8 of the low word also give the fill position inside block.
        /// </summary>
        private uint[] bitCount = new uint[2];
        /// <summary>
        /// Holds the partial 64-byte block between HashCore calls until enough bytes arrive to
        /// transform it.
        /// </summary>
        private byte[] block = new byte[64];
        /// <summary>
        /// Digest from the last finalization; ComputeHash and Hash hand out clones so callers
        /// cannot alter it.
        /// </summary>
        protected byte[] HashValue;
        /// <summary>
        /// Set to 1 by the first TransformBlock of a sequence and back to 0 by TransformFinalBlock;
        /// while it is nonzero, Hash throws and later TransformBlock calls keep accumulating
        /// instead of restarting.
        /// </summary>
        protected int Finalized;
        protected int HashSizeValue = 128;

        /// <summary>
        /// Returns a new instance only when the name equals the string returned by BookmarkStart.b;
        /// any other name throws NotSupportedException.
        /// </summary>
        public static Md5Hasher2 Create(string algorithmName)
        {
            if (algorithmName == BookmarkStart.b("", 0))
                return new Md5Hasher2();
            throw new NotSupportedException();
        }

        /// <summary>
        /// Encodes the text as UTF-8 without a byte-order mark and returns the formatted digest of
        /// those bytes.
        /// </summary>
        public static string ComputeHashHex(string text)
        {
            UTF8Encoding utF8Encoding = new UTF8Encoding();
            return Md5Hasher2.ToHexString(utF8Encoding.GetBytes(text));
        }

        /// <summary>
        /// Hashes data with a fresh instance and joins each digest byte formatted with the format
        /// string from BookmarkStart.b; null data gives an empty string without hashing.
        /// </summary>
        public static string ToHexString(byte[] data)
        {
            if (data == null)
                return string.Empty;
            Md5Hasher2 md5CryptoServiceProvider = Md5Hasher2.Create();
            try
            {
                byte[] numArray = md5CryptoServiceProvider.ComputeHash(data);
                StringBuilder stringBuilder = new StringBuilder();
                byte[] numArray1 = numArray;
                for (int index = 0; index < numArray1.Length; ++index)
                {
                    byte num = numArray1[index];
                    stringBuilder.Append(num.ToString(BookmarkStart.b("", 18)));
                }
                return stringBuilder.ToString();
            }
            finally
            {
                if (md5CryptoServiceProvider != null)
                    md5CryptoServiceProvider.Dispose();
            }
        }

        public static Md5Hasher2 Create()
        {
            return new Md5Hasher2();
        }

        /// <summary>
        /// Bitwise choice: each result bit comes from y where x has a 1 and from z where x has a 0.
        /// </summary>
        private static uint F(uint x, uint y, uint z)
        {
            return x & y | ~x & z;
        }

        /// <summary>
        /// Bitwise choice driven by z: bits of x where z is 1, bits of y where z is 0.
        /// </summary>
        private static uint G(uint x, uint y, uint z)
        {
            return x & z | y & ~z;
        }

        private static uint H(uint x, uint y, uint z)
        {
            return x ^ y ^ z;
        }

        /// <summary>
        /// Mixes y with x OR NOT z by XOR; used in the fourth round.
        /// </summary>
        private static uint I(uint x, uint y, uint z)
        {
            return y ^ (x | ~z);
        }

        /// <summary>
        /// Shifts used here are 4 to 23, so both shift counts stay within 1 to 31.
        /// </summary>
        private static uint RotateLeft(uint value, byte bits)
        {
            return value << bits | value >> 32 - bits;
        }

        /// <summary>
        /// One first-round step: a becomes b + RotateLeft(a + F(b,c,d) + x + constant, shift), with
        /// all additions wrapping modulo 2^32. GG, HH and II differ only in the mixing function.
        /// </summary>
        private static void FF(
          ref uint a,
          uint b,
          uint c,
          uint d,
          uint x,
          byte shift,
          uint constant)
        {
            a = a + (Md5Hasher2.F(b, c, d) + x + constant);
            a = Md5Hasher2.RotateLeft(a, shift);
            a = a + b;
        }

        private static void GG(
          ref uint a,
          uint b,
          uint c,
          uint d,
          uint x,
          byte shift,
          uint constant)
        {
            a = a + (Md5Hasher2.G(b, c, d) + x + constant);
            a = Md5Hasher2.RotateLeft(a, shift);
            a = a + b;
        }

        private static void HH(
          ref uint a,
          uint b,
          uint c,
          uint d,
          uint x,
          byte shift,
          uint constant)
        {
            a = a + (Md5Hasher2.H(b, c, d) + x + constant);
            a = Md5Hasher2.RotateLeft(a, shift);
            a = a + b;
        }

        private static void II(
          ref uint a,
          uint b,
          uint c,
          uint d,
          uint x,
          byte shift,
          uint constant)
        {
            a = a + (Md5Hasher2.I(b, c, d) + x + constant);
            a = Md5Hasher2.RotateLeft(a, shift);
            a = a + b;
        }

        internal Md5Hasher2()
        {
            Initialize();
        }

        /// <summary>
        /// Zeroes the bit count and loads the standard MD5 starting words; block keeps stale bytes,
        /// which is harmless because the count marks it empty.
        /// </summary>
        public virtual void Initialize()
        {
            this.bitCount[0] = this.bitCount[1] = 0U;
            this.state[0] = 1732584193U;
            this.state[1] = 4023233417U;
            this.state[2] = 2562383102U;
            this.state[3] = 271733878U;
        }

        /// <summary>
        /// Appends length bytes from input at offset. Example: with 60 bytes buffered and length
        /// 10, the first 4 bytes complete the block, which is transformed; the loop is skipped
        /// because 4 + 63 is not below 10; the last 6 bytes go to the start of block.
        /// </summary>
        protected virtual void HashCore(byte[] input, int offset, int length)
        {
            // Byte count so far modulo 64, which is where new bytes land in block.
            int index = (int)(this.bitCount[0] >> 3 & 63);
            this.bitCount[0] += (uint)(length << 3);
            // A low word smaller than the amount just added means the 32-bit addition wrapped, so
            // carry into the high word.
            if (this.bitCount[0] < (uint)(length << 3))
                ++this.bitCount[1];
            // Bits of length << 3 that do not fit in 32 bits belong to the high word.
            this.bitCount[1] += (uint)length >> 29;
            int partLength = 64 - index;
            int position;
            if (length >= partLength)
            {
                Buffer.BlockCopy(input, offset, this.block, index, partLength);
                this.Transform(this.block, 0);
                // Full 64-byte chunks are transformed directly from input without copying; the
                // loop runs while at least 64 bytes remain from position.
                for (position = partLength; position + 63 < length; position += 64)
                    this.Transform(input, offset + position);
                index = 0;
            }
            else
            {
                position = 0;
            }
            // Buffers whatever is left, which is under 64 bytes; it may be zero bytes.
            Buffer.BlockCopy(input, offset + position, this.block, index, length - position);
        }

        /// <summary>
        /// The length is encoded before padding because the padding calls to HashCore increase
        /// bitCount.
        /// </summary>
        protected virtual byte[] HashFinal()
        {
            byte[] numArray1 = new byte[16];
            byte[] numArray2 = new byte[8];
            Md5Hasher2.Encode(numArray2, 0, this.bitCount, 0, 8);
            int num = (int) this.bitCount[0] >> 3 & 63;
            // Pads so 56 bytes sit in the block, leaving room for the 8 length bytes. Example: 3
            // bytes buffered gives 53 bytes of padding; 60 buffered gives 60, filling one block
            // and 56 bytes of the next.
            this.HashCore(Md5Hasher2.padding, 0, num < 56 ? 56 - num : 120 - num);
            // These 8 bytes complete the final block, so block ends empty and state holds the
            // digest.
            this.HashCore(numArray2, 0, 8);
            Md5Hasher2.Encode(numArray1, 0, this.state, 0, 16);
            this.bitCount[1] = this.bitCount[0] = 0U;
            this.state[0] = this.state[1] = this.state[2] = this.state[3] = 0U;
            // Restores the starting state so the instance can hash again without an explicit
            // Initialize.
            this.Initialize();
            return numArray1;
        }

        /// <summary>
        /// Runs the 64 compression steps on the 64 bytes at offset and adds the results into state.
        /// </summary>
        private void Transform(byte[] input, int offset)
        {
            uint ds = this.state[0];
            uint res = this.state[1];
            uint tmpa_ = this.state[2];
            uint tmpb_ = this.state[3];
            uint[] values = new uint[16];
            // Reads the 64 bytes as sixteen little-endian 32-bit words.
            Md5Hasher2.Decode(values, 0, input, offset, 64);
            // Round 1 uses F and takes message words in order 0 to 15; each step rotates which of
            // the four variables is updated.
            Md5Hasher2.FF(ref ds, res, tmpa_, tmpb_, values[0], 7, 3614090360U);
            Md5Hasher2.FF(ref tmpb_, ds, res, tmpa_, values[1], 12, 3905402710U);
            Md5Hasher2.FF(ref tmpa_, tmpb_, ds, res, values[2], 17, 606105819U);
            Md5Hasher2.FF(ref res, tmpa_, tmpb_, ds, values[3], 22, 3250441966U);
            Md5Hasher2.FF(ref ds, res, tmpa_, tmpb_, values[4], 7, 4118548399U);
            Md5Hasher2.FF(ref tmpb_, ds, res, tmpa_, values[5], 12, 1200080426U);
            Md5Hasher2.FF(ref tmpa_, tmpb_, ds, res, values[6], 17, 2821735955U);
            Md5Hasher2.FF(ref res, tmpa_, tmpb_, ds, values[7], 22, 4249261313U);
            Md5Hasher2.FF(ref ds, res, tmpa_, tmpb_, values[8], 7, 1770035416U);
            Md5Hasher2.FF(ref tmpb_, ds, res, tmpa_, values[9], 12, 2336552879U);
            Md5Hasher2.FF(ref tmpa_, tmpb_, ds, res, values[10], 17, 4294925233U);
            Md5Hasher2.FF(ref res, tmpa_, tmpb_, ds, values[11], 22, 2304563134U);
            Md5Hasher2.FF(ref ds, res, tmpa_, tmpb_, values[12], 7, 1804603682U);
            Md5Hasher2.FF(ref tmpb_, ds, res, tmpa_, values[13], 12, 4254626195U);
            Md5Hasher2.FF(ref tmpa_, tmpb_, ds, res, values[14], 17, 2792965006U);
            Md5Hasher2.FF(ref res, tmpa_, tmpb_, ds, values[15], 22, 1236535329U);
            // Round 2 uses G and takes words starting at 1 and stepping by 5 modulo 16.
            Md5Hasher2.GG(ref ds, res, tmpa_, tmpb_, values[1], 5, 4129170786U);
            Md5Hasher2.GG(ref tmpb_, ds, res, tmpa_, values[6], 9, 3225465664U);
            Md5Hasher2.GG(ref tmpa_, tmpb_, ds, res, values[11], 14, 643717713U);
            Md5Hasher2.GG(ref res, tmpa_, tmpb_, ds, values[0], 20, 3921069994U);
            Md5Hasher2.GG(ref ds, res, tmpa_, tmpb_, values[5], 5, 3593408605U);
            Md5Hasher2.GG(ref tmpb_, ds, res, tmpa_, values[10], 9, 38016083U);
            Md5Hasher2.GG(ref tmpa_, tmpb_, ds, res, values[15], 14, 3634488961U);
            Md5Hasher2.GG(ref res, tmpa_, tmpb_, ds, values[4], 20, 3889429448U);
            Md5Hasher2.GG(ref ds, res, tmpa_, tmpb_, values[9], 5, 568446438U);
            Md5Hasher2.GG(ref tmpb_, ds, res, tmpa_, values[14], 9, 3275163606U);
            Md5Hasher2.GG(ref tmpa_, tmpb_, ds, res, values[3], 14, 4107603335U);
            Md5Hasher2.GG(ref res, tmpa_, tmpb_, ds, values[8], 20, 1163531501U);
            Md5Hasher2.GG(ref ds, res, tmpa_, tmpb_, values[13], 5, 2850285829U);
            Md5Hasher2.GG(ref tmpb_, ds, res, tmpa_, values[2], 9, 4243563512U);
            Md5Hasher2.GG(ref tmpa_, tmpb_, ds, res, values[7], 14, 1735328473U);
            Md5Hasher2.GG(ref res, tmpa_, tmpb_, ds, values[12], 20, 2368359562U);
            // Round 3 uses H and takes words starting at 5 and stepping by 3 modulo 16.
            Md5Hasher2.HH(ref ds, res, tmpa_, tmpb_, values[5], 4, 4294588738U);
            Md5Hasher2.HH(ref tmpb_, ds, res, tmpa_, values[8], 11, 2272392833U);
            Md5Hasher2.HH(ref tmpa_, tmpb_, ds, res, values[11], 16, 1839030562U);
            Md5Hasher2.HH(ref res, tmpa_, tmpb_, ds, values[14], 23, 4259657740U);
            Md5Hasher2.HH(ref ds, res, tmpa_, tmpb_, values[1], 4, 2763975236U);
            Md5Hasher2.HH(ref tmpb_, ds, res, tmpa_, values[4], 11, 1272893353U);
            Md5Hasher2.HH(ref tmpa_, tmpb_, ds, res, values[7], 16, 4139469664U);
            Md5Hasher2.HH(ref res, tmpa_, tmpb_, ds, values[10], 23, 3200236656U);
            Md5Hasher2.HH(ref ds, res, tmpa_, tmpb_, values[13], 4, 681279174U);
            Md5Hasher2.HH(ref tmpb_, ds, res, tmpa_, values[0], 11, 3936430074U);
            Md5Hasher2.HH(ref tmpa_, tmpb_, ds, res, values[3], 16, 3572445317U);
            Md5Hasher2.HH(ref res, tmpa_, tmpb_, ds, values[6], 23, 76029189U);
            Md5Hasher2.HH(ref ds, res, tmpa_, tmpb_, values[9], 4, 3654602809U);
            Md5Hasher2.HH(ref tmpb_, ds, res, tmpa_, values[12], 11, 3873151461U);
            Md5Hasher2.HH(ref tmpa_, tmpb_, ds, res, values[15], 16, 530742520U);
            Md5Hasher2.HH(ref res, tmpa_, tmpb_, ds, values[2], 23, 3299628645U);
            Md5Hasher2.II(ref ds, res, tmpa_, tmpb_, values[0], 6, 4096336452U);
            Md5Hasher2.II(ref tmpb_, ds, res, tmpa_, values[7], 10, 1126891415U);
            Md5Hasher2.II(ref tmpa_, tmpb_, ds, res, values[14], 15, 2878612391U);
            Md5Hasher2.II(ref res, tmpa_, tmpb_, ds, values[5], 21, 4237533241U);
            Md5Hasher2.II(ref ds, res, tmpa_, tmpb_, values[12], 6, 1700485571U);
            Md5Hasher2.II(ref tmpb_, ds, res, tmpa_, values[3], 10, 2399980690U);
            Md5Hasher2.II(ref tmpa_, tmpb_, ds, res, values[10], 15, 4293915773U);
            Md5Hasher2.II(ref res, tmpa_, tmpb_, ds, values[1], 21, 2240044497U);
            Md5Hasher2.II(ref ds, res, tmpa_, tmpb_, values[8], 6, 1873313359U);
            Md5Hasher2.II(ref tmpb_, ds, res, tmpa_, values[15], 10, 4264355552U);
            Md5Hasher2.II(ref tmpa_, tmpb_, ds, res, values[6], 15, 2734768916U);
            Md5Hasher2.II(ref res, tmpa_, tmpb_, ds, values[13], 21, 1309151649U);
            Md5Hasher2.II(ref ds, res, tmpa_, tmpb_, values[4], 6, 4149444226U);
            Md5Hasher2.II(ref tmpb_, ds, res, tmpa_, values[11], 10, 3174756917U);
            Md5Hasher2.II(ref tmpa_, tmpb_, ds, res, values[2], 15, 718787259U);
            Md5Hasher2.II(ref res, tmpa_, tmpb_, ds, values[9], 21, 3951481745U);
            // Adding rather than replacing chains this block onto every earlier block.
            this.state[0] = this.state[0] + ds;
            this.state[1] = this.state[1] + res;
            this.state[2] = this.state[2] + tmpa_;
            this.state[3] = this.state[3] + tmpb_;
            // Zeroes the copy of the message words once they are used.
            for (int index = 0; index < values.Length; ++index)
                values[index] = 0U;
        }

        /// <summary>
        /// Writes input words as little-endian bytes; length counts output bytes and should be a
        /// multiple of 4, giving length / 4 words.
        /// </summary>
        private static void Encode(byte[] output, int outputOffset, uint[] input, int inputOffset, int length)
        {
            int num1 = outputOffset + length;
            int index = inputOffset;
            for (int index1 = outputOffset; index1 < num1; index1 += 4)
            {
                uint num2 = input[index];
                output[index1] = (byte) (num2 & byte.MaxValue);
                output[index1 + 1] = (byte) ((num2 >> 8) & byte.MaxValue);
                output[index1 + 2] = (byte) ((num2 >> 16) & byte.MaxValue);
                output[index1 + 3] = (byte) ((num2 >> 24) & byte.MaxValue);
                ++index;
            }
        }

        private static void Decode(uint[] output, int outputOffset, byte[] input, int inputOffset, int length)
        {
            int num1 = inputOffset + length;
            int index = outputOffset;
            for (int in2 = inputOffset; in2 < num1; in2 += 4)
            {
                // Little-endian: the byte at in2 is the least significant byte of the word.
                output[index] = input[in2] | (uint) input[in2 + 1] << 8 | (uint) input[in2 + 2] << 16 | (uint) input[in2 + 3] << 24;
                ++index;
            }
        }

        [SpecialName]
        public virtual bool CanRead()
        {
            return true;
        }

        [SpecialName]
        public virtual bool CanWrite()
        {
            return true;
        }

        /// <summary>
        /// Returns a copy of the last digest; throws while a TransformBlock sequence is open.
        /// </summary>
        [SpecialName]
        public virtual byte[] Hash()
        {
            if (this.Finalized != 0)
                throw new InvalidOperationException();
            return (byte[]) this.HashValue.Clone();
        }

        [SpecialName]
        public virtual int HashSize()
        {
            return this.HashSizeValue;
        }

        /// <summary>
        /// A block size of 1 means TransformBlock accepts any byte count; HashCore does its own
        /// 64-byte buffering.
        /// </summary>
        [SpecialName]
        public virtual int InputBlockSize()
        {
            return 1;
        }

        [SpecialName]
        public virtual int OutputBlockSize()
        {
            return 1;
        }

        /// <summary>
        /// Clear and Dispose both call Dispose2 with true.
        /// </summary>
        public void Clear()
        {
            this.Dispose2(true);
        }

        public byte[] ComputeHash(byte[] data)
        {
            return this.ComputeHash(data, 0, data.Length);
        }

        /// <summary>
        /// Always starts from a fresh state, so any earlier unfinished TransformBlock input is
        /// discarded.
        /// </summary>
        public byte[] ComputeHash(byte[] data, int offset, int count)
        {
            this.Initialize();
            this.HashCore(data, offset, count);
            this.HashValue = this.HashFinal();
            return (byte[]) this.HashValue.Clone();
        }

        /// <summary>
        /// Reads 4096-byte chunks until Read returns 0; the stream is left open and positioned at
        /// its end.
        /// </summary>
        public byte[] ComputeHash(System.IO.Stream stream)
        {
            this.Initialize();
            byte[] buffer = new byte[4096];
            int count;
            while (0 < (count = stream.Read(buffer, 0, 4096)))
                this.HashCore(buffer, 0, count);
            this.HashValue = this.HashFinal();
            return (byte[]) this.HashValue.Clone();
        }

        /// <summary>
        /// Adds the given bytes to an ongoing hash and copies them to output. Returns inputCount.
        /// </summary>
        public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
        {
            if (input == null)
                throw new ArgumentNullException(BookmarkStart.b("", 1));
            if (inputOffset < 0)
                throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
            if (inputCount < 0)
                throw new ArgumentException(BookmarkStart.b("", 1));
            if (inputCount > input.Length)
                throw new ArgumentException(BookmarkStart.b("", 1));
            // Rejects ranges that run past the end of input, written so that inputOffset +
            // inputCount cannot overflow.
            if (input.Length - inputCount < inputOffset)
                throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
            // Only the first call of a sequence resets the state; later calls continue the same
            // hash.
            if (this.Finalized == 0)
            {
                this.Initialize();
                this.Finalized = 1;
            }
            this.HashCore(input, inputOffset, inputCount);
            // When output is the same array region, the bytes are already in place, so the copy is
            // skipped.
            if (input == output && inputOffset == outputOffset)
                return inputCount;
            Buffer.BlockCopy(input, inputOffset, output, outputOffset, inputCount);
            return inputCount;
        }

        /// <summary>
        /// Hashes the last bytes, stores the digest in HashValue for Hash, and returns a copy of
        /// those input bytes rather than the digest.
        /// </summary>
        public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
        {
            if (input == null)
                throw new ArgumentNullException(BookmarkStart.b("", 5));
            if (inputOffset < 0)
                throw new ArgumentOutOfRangeException(BookmarkStart.b("", 5));
            if (inputCount < 0)
                throw new ArgumentException(BookmarkStart.b("", 5));
            if (inputCount > input.Length)
                throw new ArgumentException(BookmarkStart.b("", 5));
            if (input.Length - inputCount < inputOffset)
                throw new ArgumentOutOfRangeException(BookmarkStart.b("", 5));
            // Without an open sequence, this call alone makes up the whole message.
            if (this.Finalized == 0)
                this.Initialize();
            this.HashCore(input, inputOffset, inputCount);
            this.HashValue = this.HashFinal();
            byte[] numArray = new byte[inputCount];
            Buffer.BlockCopy(input, inputOffset, numArray, 0, inputCount);
            // Closes the sequence, so Hash works again and the next TransformBlock starts a new
            // message.
            this.Finalized = 0;
            return numArray;
        }

        /// <summary>
        /// Only a false argument resets the state through Initialize; true returns without changing
        /// anything.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (disposing)
                return;
            this.Initialize();
        }

        public void Dispose()
        {
            this.Dispose2(true);
        }

        /// <summary>
        /// Builds the shared padding array once before any instance is used.
        /// </summary>
        static Md5Hasher2()
        {
            byte[] numArray = new byte[64];
            numArray[0] = 128;
            Md5Hasher2.padding = numArray;
        }
    }
}
