/*
 * Computes a 48-byte digest on top of the framework HashAlgorithm base, using a block hash with
 * 64-bit words. HashCore takes bytes in and passes each full 128-byte block to ProcessBlock,
 * keeping any tail in buffer; processedLength counts the bytes already compressed. HashFinal hands
 * the tail to ComputeDigest, which pads it, appends the bit length, runs the last one or two
 * blocks and emits the first six of the eight state words big-endian. Initialize restores state,
 * counter and buffer so the instance can start a new message.
 */
using System.Collections.Generic;
using System;
internal class Sha384Hasher : System.Security.Cryptography.HashAlgorithm
{
    private const int BlockSize = 128;
    private byte[] buffer;
    private int bufferLength;
    private long processedLength;
    /// <summary>
    /// Eight running 64-bit chaining words. ProcessBlock adds into them after each block, and
    /// Initialize reassigns these same starting values.
    /// </summary>
    private ulong[] state = new ulong[] { 14680500436340154072uL, 7105036623409894663uL, 10473403895298186519uL, 1526699215303891257uL, 7436329637833083697uL, 10282925794625328401uL, 15784041429090275239uL, 5167115440072839076uL };
    /// <summary>
    /// One additive constant per round, indexed by the round number in ProcessBlock's 80-round
    /// loop.
    /// </summary>
    private static ulong[] roundConstants = new ulong[] { 4794697086780616226uL, 8158064640168781261uL, 13096744586834688815uL, 16840607885511220156uL, 4131703408338449720uL, 6480981068601479193uL, 10538285296894168987uL, 12329834152419229976uL, 15566598209576043074uL, 1334009975649890238uL, 2608012711638119052uL, 6128411473006802146uL, 8268148722764581231uL, 9286055187155687089uL, 11230858885718282805uL, 13951009754708518548uL, 16472876342353939154uL, 17275323862435702243uL, 1135362057144423861uL, 2597628984639134821uL, 3308224258029322869uL, 5365058923640841347uL, 6679025012923562964uL, 8573033837759648693uL, 10970295158949994411uL, 12119686244451234320uL, 12683024718118986047uL, 13788192230050041572uL, 14330467153632333762uL, 15395433587784984357uL, 489312712824947311uL, 1452737877330783856uL, 2861767655752347644uL, 3322285676063803686uL, 5560940570517711597uL, 5996557281743188959uL, 7280758554555802590uL, 8532644243296465576uL, 9350256976987008742uL, 10552545826968843579uL, 11727347734174303076uL, 12113106623233404929uL, 14000437183269869457uL, 14369950271660146224uL, 15101387698204529176uL, 15463397548674623760uL, 17586052441742319658uL, 1182934255886127544uL, 1847814050463011016uL, 2177327727835720531uL, 2830643537854262169uL, 3796741975233480872uL, 4115178125766777443uL, 5681478168544905931uL, 6601373596472566643uL, 7507060721942968483uL, 8399075790359081724uL, 8693463985226723168uL, 9568029438360202098uL, 10144078919501101548uL, 10430055236837252648uL, 11840083180663258601uL, 13761210420658862357uL, 14299343276471374635uL, 14566680578165727644uL, 15097957966210449927uL, 16922976911328602910uL, 17689382322260857208uL, 500013540394364858uL, 748580250866718886uL, 1242879168328830382uL, 1977374033974150939uL, 2944078676154940804uL, 3659926193048069267uL, 4368137639120453308uL, 4836135668995329356uL, 5532061633213252278uL, 6448918945643986474uL, 6902733635092675308uL, 7801388544844847127uL };
    public override void Initialize()
    {
        state = new ulong[] { 14680500436340154072uL, 7105036623409894663uL, 10473403895298186519uL, 1526699215303891257uL, 7436329637833083697uL, 10282925794625328401uL, 15784041429090275239uL, 5167115440072839076uL };
        processedLength = 0;
        bufferLength = 0;
        buffer = new byte[BlockSize];
    }
    protected override void HashCore(byte[] array, int offset, int count)
    {
        int done;
        // A partly filled buffer is topped up first, so bytes stay in order across calls.
        if (bufferLength > 0)
        {
            // Not enough input to finish the block: with bufferLength 100 and count 20, the 20
            // bytes are stored and the method returns.
            if (count < BlockSize - bufferLength)
            {
                System.Array.Copy(array, offset, buffer, bufferLength, count);
                bufferLength += count;
                return;
            }
            // done is the number of bytes that completes the buffer. With bufferLength 100 it
            // needs 28, and offset and count then skip those bytes.
            done = BlockSize - bufferLength;
            System.Array.Copy(array, offset, buffer, bufferLength, done);
            ProcessBlock(buffer, 0);
            processedLength += BlockSize;
            bufferLength = 0;
            offset += done;
            count -= done;
        }
        done = 0;
        // Whole blocks are compressed straight from the caller's array. The bound is count rounded
        // down to a multiple of 128, so 300 gives two blocks.
        while (done < count - count % BlockSize)
        {
            ProcessBlock(array, offset + done);
            processedLength += BlockSize;
            done += BlockSize;
        }
        // Leftover bytes (44 of 300) go to the start of buffer for the next call or for HashFinal.
        int rest = count % BlockSize;
        if (rest != 0)
        {
            System.Array.Copy(array, count - rest + offset, buffer, 0, rest);
            bufferLength = rest;
        }
    }
    protected override byte[] HashFinal()
    {
        return ComputeDigest(buffer, 0, bufferLength);
    }
    public Sha384Hasher()
    {
        // Tells the base class that the digest is 384 bits.
        HashSizeValue = 384;
        Initialize();
    }
    private void ProcessBlock(byte[] block, int offset)
    {
        // Message schedule: the first 16 words come from the block read big-endian, and the other
        // 64 are derived from earlier words.
        ulong[] w = new ulong[80];
        ulong a = state[0];
        ulong b = state[1];
        ulong c = state[2];
        ulong d = state[3];
        ulong e = state[4];
        ulong f = state[5];
        ulong g = state[6];
        ulong h = state[7];
        ulong[] words = ToUInt64Array(block, offset, BlockSize);
        System.Array.Copy(words, 0, w, 0, words.Length);
        for (int n = 16; n < 80; n++)
        {
            w[n] = ((w[n - 2] >> 19 | w[n - 2] << 45) ^ (w[n - 2] >> 61 | w[n - 2] << 3) ^ w[n - 2] >> 6) + w[n - 7] + ((w[n - 15] >> 1 | w[n - 15] << 63) ^ (w[n - 15] >> 8 | w[n - 15] << 56) ^ w[n - 15] >> 7) + w[n - 16];
        }
        // 80 rounds mix the working variables; every addition relies on unsigned 64-bit
        // wraparound.
        for (int n = 0; n < 80; n++)
        {
            ulong t1 = h + ((e >> 14 | e << 50) ^ (e >> 18 | e << 46) ^ (e >> 41 | e << 23)) + (e & f ^ ~e & g) + roundConstants[n] + w[n];
            ulong t2 = ((a >> 28 | a << 36) ^ (a >> 34 | a << 30) ^ (a >> 39 | a << 25)) + (a & b ^ a & c ^ b & c);
            h = g;
            g = f;
            f = e;
            e = d + t1;
            d = c;
            c = b;
            b = a;
            a = t1 + t2;
        }
        // Feed-forward: the block's result is added onto the chaining words, which carry into the
        // next block.
        state[0] += a;
        state[1] += b;
        state[2] += c;
        state[3] += d;
        state[4] += e;
        state[5] += f;
        state[6] += g;
        state[7] += h;
    }
    private byte[] ComputeDigest(byte[] array, int offset, int count)
    {
        PadAndProcess(array, offset, count);
        List<byte> list = new List<byte>();
        // Only the first six words are emitted, giving 6 × 8 = 48 bytes, which matches the
        // HashSizeValue of 384 bits.
        for (int num = 0; num < state.Length - 2; num++)
        {
            byte[] bytes = ToByteArray(new ulong[] { state[num] }, 0, 1);
            list.AddRange(bytes);
        }
        return list.ToArray();
    }
    private void PadAndProcess(byte[] array, int offset, int count)
    {
        // processedLength is a multiple of 128 here, so this is count modulo 128. padding is the
        // gap up to byte 112, which leaves 16 bytes for the length field.
        int padding = (int)((ulong)(count + processedLength) % (ulong)BlockSize);
        padding = 112 - padding;
        // The 0x80 marker needs at least one byte, so a tail of 112 or more spills into a second
        // block. Count 5 gives padding 107 and a 128-byte block; count 120 gives padding 120 and a
        // 256-byte block.
        if (padding < 1)
        {
            padding += BlockSize;
        }
        byte[] block = new byte[count + padding + 16];
        System.Array.Copy(array, offset, block, 0, count);
        block[count] = 128;
        // Message length in bits. Only the low 8 bytes of the 16-byte field are written, and the
        // upper 8 stay zero.
        ulong bitLength = ((ulong)processedLength + (ulong)count) * 8uL;
        byte[] lengthBytes = ToByteArray(new ulong[] { bitLength }, 0, 1);
        System.Array.Copy(lengthBytes, 0, block, block.Length - 8, 8);
        ProcessBlock(block, 0);
        // A 256-byte padded tail holds two blocks, which are compressed in order.
        if (block.Length == 256)
        {
            ProcessBlock(block, BlockSize);
        }
    }
    private static ulong[] ToUInt64Array(byte[] array, int offset, int count)
    {
        // Rejects ranges that run past the array end or cannot be split into whole 8-byte words.
        if (count + offset > array.Length)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (count % 8 != 0)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        ulong[] result = new ulong[count / 8];
        int position = offset;
        for (int num = 0; num < result.Length; num++)
        {
            // Big-endian: the first byte becomes the most significant.
            result[num] = (array[position++] & 255uL) << 56 | (array[position++] & 255uL) << 48 | (array[position++] & 255uL) << 40 | (array[position++] & 255uL) << 32 | (array[position++] & 255uL) << 24 | (array[position++] & 255uL) << 16 | (array[position++] & 255uL) << 8 | array[position++] & 255uL;
        }
        return result;
    }
    private static byte[] ToByteArray(ulong[] array, int offset, int count)
    {
        if (count + offset > array.Length)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        // Keeps count * 8 within int range: 268435455 * 8 = 2147483640.
        if (count > 268435455)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        byte[] result = new byte[count * 8];
        for (int num = offset; num < offset + count; num++)
        {
            for (int num2 = 0; num2 < 8; num2++)
            {
                // Writes each word big-endian, with the least significant byte at position 7 of
                // its 8 bytes.
                result[(num - offset) * 8 + (7 - num2)] = (byte)(array[num] >> num2 * 8);
            }
        }
        return result;
    }
}
// A Secure Hash Algorithm, see NIST: http://csrc.nist.gov/groups/ST/toolkit/secure_hashing.html
