/*
 * Computes a 384-bit digest as a HashAlgorithm subclass, using SHA-512-family compression over
 * 128-byte blocks. HashCore accepts input in chunks of any size, keeps a partial block in
 * m_byteBuffer and passes each full block to ProcessBlock, which folds it into the eight 64-bit
 * words of m_mstate. HashFinal pads the leftover bytes with a 0x80 marker and the big-endian bit
 * length, processes one or two final blocks, and returns the first six state words as 48 bytes.
 * Initialize resets the state, the counter and the buffer before each message.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LanvoDex.Actions;

internal class Sha384Hash : HashAlgorithm
{
    /// <summary>
    /// The constructor also runs this; without the reset, hashing would continue from whatever
    /// chaining words and byte count remain.
    /// </summary>
    public override void Initialize()
    {
        this.m_mstate = new ulong[]
        {
            14680500436340154072UL,
            7105036623409894663UL,
            10473403895298186519UL,
            1526699215303891257UL,
            7436329637833083697UL,
            10282925794625328401UL,
            15784041429090275239UL,
            5167115440072839076UL
        };
        this.m_bitCount = 0L;
        this.m_bufferSize = 0;
        this.m_byteBuffer = new byte[128];
    }

    /// <summary>
    /// On return m_bufferSize is below 128. Example: 100 buffered bytes plus 50 new ones fill the
    /// buffer with 28, process it, and buffer the remaining 22.
    /// </summary>
    protected override void HashCore(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        if (this.m_bufferSize > 0)
        {
            // The test is strictly less than, so input that exactly fills the buffer is processed
            // rather than left as a full buffer.
            if (inputCount < 128 - this.m_bufferSize)
            {
                Array.Copy(inputBuffer, inputOffset, this.m_byteBuffer, this.m_bufferSize, inputCount);
                this.m_bufferSize += inputCount;
                return;
            }
            int num3 = 128 - this.m_bufferSize;
            Array.Copy(inputBuffer, inputOffset, this.m_byteBuffer, this.m_bufferSize, num3);
            this.ProcessBlock(this.m_byteBuffer, 0);
            this.m_bitCount += 128L;
            this.m_bufferSize = 0;
            inputOffset += num3;
            inputCount -= num3;
        }
        // Rounds inputCount down to whole blocks: 300 bytes hashes offsets 0 and 128 and leaves 44
        // for the buffer.
        for (int i = 0; i < inputCount - inputCount % 128; i += 128)
        {
            this.ProcessBlock(inputBuffer, inputOffset + i);
            this.m_bitCount += 128L;
        }
        int num2 = inputCount % 128;
        if (num2 != 0)
        {
            // The buffer is empty at this point, so the tail always goes to index 0.
            Array.Copy(inputBuffer, inputCount - num2 + inputOffset, this.m_byteBuffer, 0, num2);
            this.m_bufferSize = num2;
        }
    }

    protected override byte[] HashFinal()
    {
        return this.BuildHash(this.m_byteBuffer, 0, this.m_bufferSize);
    }

    public Sha384Hash()
    {
        this.HashSizeValue = 384;
        this.Initialize();
    }

    static Sha384Hash()
    {
        roundConstants = new ulong[]
        {
            4794697086780616226UL, 8158064640168781261UL, 13096744586834688815UL, 16840607885511220156UL,
            4131703408338449720UL, 6480981068601479193UL, 10538285296894168987UL, 12329834152419229976UL,
            15566598209576043074UL, 1334009975649890238UL, 2608012711638119052UL, 6128411473006802146UL,
            8268148722764581231UL, 9286055187155687089UL, 11230858885718282805UL, 13951009754708518548UL,
            16472876342353939154UL, 17275323862435702243UL, 1135362057144423861UL, 2597628984639134821UL,
            3308224258029322869UL, 5365058923640841347UL, 6679025012923562964UL, 8573033837759648693UL,
            10970295158949994411UL, 12119686244451234320UL, 12683024718118986047UL, 13788192230050041572UL,
            14330467153632333762UL, 15395433587784984357UL, 489312712824947311UL, 1452737877330783856UL,
            2861767655752347644UL, 3322285676063803686UL, 5560940570517711597UL, 5996557281743188959UL,
            7280758554555802590UL, 8532644243296465576UL, 9350256976987008742UL, 10552545826968843579UL,
            11727347734174303076UL, 12113106623233404929UL, 14000437183269869457UL, 14369950271660146224UL,
            15101387698204529176UL, 15463397548674623760UL, 17586052441742319658UL, 1182934255886127544UL,
            1847814050463011016UL, 2177327727835720531UL, 2830643537854262169UL, 3796741975233480872UL,
            4115178125766777443UL, 5681478168544905931UL, 6601373596472566643UL, 7507060721942968483UL,
            8399075790359081724UL, 8693463985226723168UL, 9568029438360202098UL, 10144078919501101548UL,
            10430055236837252648UL, 11840083180663258601UL, 13761210420658862357UL, 14299343276471374635UL,
            14566680578165727644UL, 15097957966210449927UL, 16922976911328602910UL, 17689382322260857208UL,
            500013540394364858UL, 748580250866718886UL, 1242879168328830382UL, 1977374033974150939UL,
            2944078676154940804UL, 3659926193048069267UL, 4368137639120453308UL, 4836135668995329356UL,
            5532061633213252278UL, 6448918945643986474UL, 6902733635092675308UL, 7801388544844847127UL
        };
    }

    /// <summary>
    /// Needs 128 bytes from blockOffset; ToUInt64Array throws otherwise.
    /// </summary>
    private void ProcessBlock(byte[] messageBlock, int blockOffset)
    {
        ulong[] array = new ulong[80];
        ulong num10 = this.m_mstate[0];
        ulong num11 = this.m_mstate[1];
        ulong num12 = this.m_mstate[2];
        ulong num13 = this.m_mstate[3];
        ulong num14 = this.m_mstate[4];
        ulong num15 = this.m_mstate[5];
        ulong num16 = this.m_mstate[6];
        ulong num17 = this.m_mstate[7];
        ulong[] array2 = Sha384Hash.ToUInt64Array(messageBlock, blockOffset, 128);
        Array.Copy(array2, 0, array, 0, array2.Length);
        // Each (x >> n | x << (64 - n)) is a 64-bit right rotation by n; the bare >> 6 and >> 7
        // are plain shifts.
        for (int i = 16; i < 80; i++)
        {
            array[i] = ((array[i - 2] >> 19 | array[i - 2] << 45) ^ (array[i - 2] >> 61 | array[i - 2] << 3) ^ array[i - 2] >> 6) + array[i - 7] + ((array[i - 15] >> 1 | array[i - 15] << 63) ^ (array[i - 15] >> 8 | array[i - 15] << 56) ^ array[i - 15] >> 7) + array[i - 16];
        }
        // num8 mixes e..h (num14..num17) with the round constant and schedule word, and num9 mixes
        // a..c; then each word moves down one place, and sums wrap modulo 2^64.
        for (int i = 0; i < 80; i++)
        {
            ulong num8 = num17 + ((num14 >> 14 | num14 << 50) ^ (num14 >> 18 | num14 << 46) ^ (num14 >> 41 | num14 << 23)) + ((num14 & num15) ^ (~num14 & num16)) + roundConstants[i] + array[i];
            ulong num9 = ((num10 >> 28 | num10 << 36) ^ (num10 >> 34 | num10 << 30) ^ (num10 >> 39 | num10 << 25)) + ((num10 & num11) ^ (num10 & num12) ^ (num11 & num12));
            num17 = num16;
            num16 = num15;
            num15 = num14;
            num14 = num13 + num8;
            num13 = num12;
            num12 = num11;
            num11 = num10;
            num10 = num8 + num9;
        }
        // Adding to the state, rather than replacing it, carries every earlier block into the
        // result.
        this.m_mstate[0] += num10;
        this.m_mstate[1] += num11;
        this.m_mstate[2] += num12;
        this.m_mstate[3] += num13;
        this.m_mstate[4] += num14;
        this.m_mstate[5] += num15;
        this.m_mstate[6] += num16;
        this.m_mstate[7] += num17;
    }

    private byte[] BuildHash(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        this.ProcessFinalBlock(inputBuffer, inputOffset, inputCount);
        List<byte> result = new List<byte>();
        // Length - 2 outputs six of the eight words: 6 × 8 = 48 bytes.
        for (int i = 0; i < this.m_mstate.Length - 2; i++)
        {
            byte[] bytes = Sha384Hash.ToByteArray(new ulong[] { this.m_mstate[i] }, 0, 1);
            result.AddRange(bytes);
        }
        return result.ToArray();
    }

    private void ProcessFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
    {
        // m_bitCount is a multiple of 128, so this is inputCount itself. Padding fills up to byte
        // 112 and is at least 1 for the 0x80 marker: 111 leftover bytes give padding 1 and one
        // block, while 112 give 0, raised to 128, and a 256-byte tail.
        int padding = (int)((ulong)(inputCount + this.m_bitCount) % 128UL);
        padding = 112 - padding;
        if (padding < 1)
        {
            padding += 128;
        }
        byte[] block = new byte[inputCount + padding + 16];
        Array.Copy(inputBuffer, inputOffset, block, 0, inputCount);
        block[inputCount] = 128;
        ulong bitLength = ((ulong)this.m_bitCount + (ulong)inputCount) * 8UL;
        byte[] lengthBytes = Sha384Hash.ToByteArray(new ulong[] { bitLength }, 0, 1);
        // Only the low 8 bytes of the 16-byte length field are written; the upper 8 stay zero from
        // allocation.
        Array.Copy(lengthBytes, 0, block, block.Length - 8, 8);
        this.ProcessBlock(block, 0);
        // inputCount + padding is 112 or 240, so the block is 128 or 256 bytes.
        if (block.Length == 256)
        {
            this.ProcessBlock(block, 128);
        }
    }

    /// <summary>
    /// Packs bytes big-endian, so 01 02 .. 08 becomes 0x0102030405060708. Throws if the range
    /// overruns message or blockCount is not a multiple of 8.
    /// </summary>
    private static ulong[] ToUInt64Array(byte[] message, int blockOffset, int blockCount)
    {
        if (blockCount + blockOffset > message.Length)
        {
            throw new ArgumentException(PdfNamedAction.b("", 11));
        }
        if (blockCount % 8 != 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 11));
        }
        ulong[] array = new ulong[blockCount / 8];
        int num3 = blockOffset;
        for (int num2 = 0; num2 < array.Length; num2++)
        {
            ulong word = 0UL;
            for (int k = 0; k < 8; k++)
            {
                word = (word << 8) | message[num3++];
            }
            array[num2] = word;
        }
        return array;
    }

    /// <summary>
    /// Reverses ToUInt64Array: the low byte (j = 0) goes to the eighth slot of each 8-byte group.
    /// </summary>
    private static byte[] ToByteArray(ulong[] values, int offset, int count)
    {
        if (count + offset > values.Length)
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
        // Keeps count * 8 at most 2,147,483,640 so it cannot overflow int.
        if (count > 268435455)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        byte[] result = new byte[count * 8];
        for (int i = offset; i < offset + count; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                result[(i - offset) * 8 + (7 - j)] = (byte)(values[i] >> j * 8);
            }
        }
        return result;
    }

    private const int inital = 128;

    /// <summary>
    /// Holds a partial block between HashCore calls; m_bufferSize says how many leading bytes are
    /// valid.
    /// </summary>
    private byte[] m_byteBuffer;

    private int m_bufferSize;

    /// <summary>
    /// Counts bytes, not bits: HashCore adds 128 per full block, and ProcessFinalBlock multiplies
    /// by 8.
    /// </summary>
    private long m_bitCount;

    private static ulong[] roundConstants;

    /// <summary>
    /// Chaining words updated by each ProcessBlock; Initialize resets them.
    /// </summary>
    private ulong[] m_mstate = new ulong[]
    {
        14680500436340154072UL,
        7105036623409894663UL,
        10473403895298186519UL,
        1526699215303891257UL,
        7436329637833083697UL,
        10282925794625328401UL,
        15784041429090275239UL,
        5167115440072839076UL
    };
}
