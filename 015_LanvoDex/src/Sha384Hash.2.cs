/*
 * Computes a 384-bit digest through the HashAlgorithm pipeline, using an 80-round compression over
 * 128-byte blocks of 64-bit words. HashCore feeds the input, keeps a partial block in buffer
 * between calls and counts the bytes of completed blocks in processedBytes. HashFinal pads the
 * leftover bytes, appends the bit length, compresses the last one or two blocks and outputs the
 * first six of the eight state words big-endian. Initialize must run before the object is reused,
 * because the state, the counter and the buffer all carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

internal class Sha384Hash : HashAlgorithm
{
    /// <summary>
    /// Eight running chaining words. ProcessBlock adds each block's result into them, and
    /// Initialize restores these same starting values.
    /// </summary>
    private ulong[] state = new ulong[]
    {
        14680500436340154072u,
        7105036623409894663u,
        10473403895298186519u,
        1526699215303891257u,
        7436329637833083697u,
        10282925794625328401u,
        15784041429090275239u,
        5167115440072839076u
    };

    private const int BlockSize = 128;

    private byte[] buffer;

    /// <summary>
    /// Number of bytes held in buffer; it is below 128 whenever HashCore returns.
    /// </summary>
    private int bufferLength;

    /// <summary>
    /// Bytes already compressed in whole blocks, not counting the bytes still in buffer;
    /// PadAndProcess uses it for the padding position and the encoded bit length.
    /// </summary>
    private long processedBytes;

    /// <summary>
    /// Per-round addends filled by the static constructor, read by index in each round of
    /// ProcessBlock.
    /// </summary>
    private static ulong[] RoundConstants;

    public Sha384Hash()
    {
        base.HashSizeValue = 384;
        this.Initialize();
    }

    public override void Initialize()
    {
        this.state = new ulong[]
        {
            14680500436340154072u,
            7105036623409894663u,
            10473403895298186519u,
            1526699215303891257u,
            7436329637833083697u,
            10282925794625328401u,
            15784041429090275239u,
            5167115440072839076u
        };
        this.processedBytes = 0L;
        this.bufferLength = 0;
        this.buffer = new byte[128];
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        int i;
        int num;
        if (this.bufferLength > 0)
        {
            // If the new bytes still leave the buffer short of 128, they are only appended; for
            // example, 100 buffered plus 27 new makes 127 and nothing is compressed.
            if (cbSize < 128 - this.bufferLength)
            {
                Array.Copy(array, ibStart, this.buffer, this.bufferLength, cbSize);
                this.bufferLength += cbSize;
                return;
            }
            else
            {
                // Otherwise the buffer is topped up to exactly 128 and compressed, and the loop
                // continues with the rest of the input; with 100 buffered and 50 new, 28 bytes
                // fill the block and 22 remain.
                i = 128 - this.bufferLength;
                Array.Copy(array, ibStart, this.buffer, this.bufferLength, i);
                this.ProcessBlock(this.buffer, 0);
                this.processedBytes += 128L;
                this.bufferLength = 0;
                ibStart += i;
                cbSize -= i;
            }
        }
        // Compresses each whole 128-byte block directly from the caller's array, without staging
        // it in buffer.
        for (i = 0; i < cbSize - cbSize % 128; i += 128)
        {
            this.ProcessBlock(array, ibStart + i);
            this.processedBytes += 128L;
        }
        num = cbSize % 128;
        if (num != 0)
        {
            // The trailing partial block goes to the start of buffer; bufferLength is 0 at this
            // point, so no buffered bytes are overwritten.
            Array.Copy(array, cbSize - num + ibStart, this.buffer, 0, num);
            this.bufferLength = num;
        }
    }

    protected override byte[] HashFinal()
    {
        return this.FinalizeHash(this.buffer, 0, this.bufferLength);
    }

    private void ProcessBlock(byte[] block, int offset)
    {
        // Message schedule: the first 16 words are the block read big-endian, and the other 64 are
        // expanded from them.
        ulong[] array = new ulong[80];
        ulong num = this.state[0];
        ulong num2 = this.state[1];
        ulong num3 = this.state[2];
        ulong num4 = this.state[3];
        ulong num5 = this.state[4];
        ulong num6 = this.state[5];
        ulong num7 = this.state[6];
        ulong num8 = this.state[7];
        ulong[] array2 = Sha384Hash.ToUInt64Array(block, offset, 128);
        Array.Copy(array2, 0, array, 0, array2.Length);
        for (int i = 16; i < 80; i++)
        {
            // Each new word mixes words i-2 and i-15 through rotations and shifts and adds words
            // i-7 and i-16, all wrapping modulo 2^64.
            array[i] = ((array[i - 2] >> 19 | array[i - 2] << 45) ^ (array[i - 2] >> 61 | array[i - 2] << 3) ^ array[i - 2] >> 6) + array[i - 7] + ((array[i - 15] >> 1 | array[i - 15] << 63) ^ (array[i - 15] >> 8 | array[i - 15] << 56) ^ array[i - 15] >> 7) + array[i - 16];
        }
        for (int i = 0; i < 80; i++)
        {
            // num9 combines rotations of the fifth working word, a choose of words five to seven,
            // the round constant and the schedule word; num10 combines rotations of the first word
            // with a majority of words one to three.
            ulong num9 = num8 + ((num5 >> 14 | num5 << 50) ^ (num5 >> 18 | num5 << 46) ^ (num5 >> 41 | num5 << 23)) + (num5 & num6 ^ ~num5 & num7) + Sha384Hash.RoundConstants[i] + array[i];
            ulong num10 = ((num >> 28 | num << 36) ^ (num >> 34 | num << 30) ^ (num >> 39 | num << 25)) + (num & num2 ^ num & num3 ^ num2 & num3);
            // Shifts the eight working words down by one, putting num4 + num9 into the fifth and
            // num9 + num10 into the first.
            num8 = num7;
            num7 = num6;
            num6 = num5;
            num5 = num4 + num9;
            num4 = num3;
            num3 = num2;
            num2 = num;
            num = num9 + num10;
        }
        // Feed-forward: adds the working words into the chaining state, so the next block
        // continues from this result.
        this.state[0] += num;
        this.state[1] += num2;
        this.state[2] += num3;
        this.state[3] += num4;
        this.state[4] += num5;
        this.state[5] += num6;
        this.state[6] += num7;
        this.state[7] += num8;
    }

    private byte[] FinalizeHash(byte[] data, int offset, int count)
    {
        this.PadAndProcess(data, offset, count);
        List<byte> list = new List<byte>();
        // Only state[0] to state[5] are output, giving 6 × 8 = 48 bytes; the last two words are
        // dropped.
        for (int i = 0; i < this.state.Length - 2; i++)
        {
            ulong num3 = this.state[i];
            byte[] bytes = Sha384Hash.ToByteArray(new ulong[]
            {
                num3
            }, 0, 1);
            list.AddRange(bytes);
        }
        return list.ToArray();
    }

    private void PadAndProcess(byte[] data, int offset, int count)
    {
        // Pads so that the message ends 16 bytes short of a block boundary. For example, 10 bytes
        // in total give 112 − 10 = 102 padding bytes and a 128-byte array, while 115 bytes give −3
        // + 128 = 125 and a 256-byte array.
        int num = (int)((ulong)(count + this.processedBytes) % 128uL);
        num = 112 - num;
        if (num < 1)
        {
            num += 128;
        }
        byte[] array = new byte[count + num + 16];
        Array.Copy(data, offset, array, 0, count);
        // The padding starts with a single 0x80 byte; the rest stays zero from allocation.
        array[count] = 128;
        // Message length in bits, written big-endian into the final 8 bytes; the 8 bytes before it
        // stay zero as the high half of the 16-byte length field.
        ulong num2 = ((ulong)this.processedBytes + (ulong)count) * 8uL;
        byte[] array2 = Sha384Hash.ToByteArray(new ulong[]
        {
            num2
        }, 0, 1);
        Array.Copy(array2, 0, array, array.Length - 8, 8);
        this.ProcessBlock(array, 0);
        // When the padding spills into a second block, that block is compressed too.
        if (array.Length == 256)
        {
            this.ProcessBlock(array, 128);
        }
    }

    /// <summary>
    /// Reads count bytes from offset as big-endian 64-bit words; count must be a multiple of 8 and
    /// must fit within data.
    /// </summary>
    private static ulong[] ToUInt64Array(byte[] data, int offset, int count)
    {
        if (count + offset > data.Length)
        {
            throw new ArgumentException();
        }
        if (count % 8 != 0)
        {
            throw new ArgumentException(Path.DirectorySeparatorChar.ToString());
        }
        ulong[] array = new ulong[count / 8];
        int num = 0;
        int num2 = offset;
        while (num < array.Length)
        {
            array[num] = ((ulong)data[num2++] & 255uL) << 56 | ((ulong)data[num2++] & 255uL) << 48 | ((ulong)data[num2++] & 255uL) << 40 | ((ulong)data[num2++] & 255uL) << 32 | ((ulong)data[num2++] & 255uL) << 24 | ((ulong)data[num2++] & 255uL) << 16 | ((ulong)data[num2++] & 255uL) << 8 | ((ulong)data[num2++] & 255uL);
            num++;
        }
        return array;
    }

    /// <summary>
    /// Writes each word as 8 big-endian bytes, most significant byte first; the limit on count
    /// keeps count * 8 within int range.
    /// </summary>
    private static byte[] ToByteArray(ulong[] data, int offset, int count)
    {
        int num2;
        if (count + offset > data.Length)
        {
            throw new ArgumentException();
        }
        if (count <= 268435455)
        {
            byte[] array = new byte[count * 8];
            int num = offset;
            while (num < offset + count)
            {
                for (num2 = 0; num2 < 8; num2++)
                {
                    array[(num - offset) * 8 + (7 - num2)] = (byte)(data[num] >> num2 * 8);
                }
                num++;
            }
            return array;
        }
        throw new ArgumentOutOfRangeException(Path.DirectorySeparatorChar.ToString());
    }

    static Sha384Hash()
    {
        // Each round reads the entry at its own index, 0 to 79, so the table must keep at least 80
        // entries.
        Sha384Hash.RoundConstants = new ulong[]
        {
            4794697086780616226u,
            8158064640168781261u,
            13096744586834688815u,
            16840607885511220156u,
            4131703408338449720u,
            6480981068601479193u,
            10538285296894168987u,
            12329834152419229976u,
            15566598209576043074u,
            1334009975649890238u,
            2608012711638119052u,
            6128411473006802146u,
            8268148722764581231u,
            9286055187155687089u,
            11230858885718282805u,
            13951009754708518548u,
            16472876342353939154u,
            17275323862435702243u,
            1135362057144423861u,
            2597628984639134821u,
            3308224258029322869u,
            5365058923640841347u,
            6679025012923562964u,
            8573033837759648693u,
            10970295158949994411u,
            12119686244451234320u,
            12683024718118986047u,
            13788192230050041572u,
            14330467153632333762u,
            15395433587784984357u,
            489312712824947311u,
            1452737877330783856u,
            2861767655752347644u,
            3322285676063803686u,
            5560940570517711597u,
            5996557281743188959u,
            7280758554555802590u,
            8532644243296465576u,
            9350256976987008742u,
            10552545826968843579u,
            11727347734174303076u,
            12113106623233404929u,
            14000437183269869457u,
            14369950271660146224u,
            15101387698204529176u,
            15463397548674623760u,
            17586052441742319658u,
            1182934255886127544u,
            1847814050463011016u,
            2177327727835720531u,
            2830643537854262169u,
            3796741975233480872u,
            4115178125766777443u,
            5681478168544905931u,
            6601373596472566643u,
            7507060721942968483u,
            8399075790359081724u,
            8693463985226723168u,
            9568029438360202098u,
            10144078919501101548u,
            10430055236837252648u,
            11840083180663258601u,
            13761210420658862357u,
            14299343276471374635u,
            14566680578165727644u,
            15097957966210449927u,
            16922976911328602910u,
            17689382322260857208u,
            500013540394364858u,
            748580250866718886u,
            1242879168328830382u,
            1977374033974150939u,
            2944078676154940804u,
            3659926193048069267u,
            4368137639120453308u,
            4836135668995329356u,
            5532061633213252278u,
            6448918945643986474u,
            6902733635092675308u,
            7801388544844847127u
        };
    }
}
