/// <summary>
/// Computes a SHA-512 digest through the HashAlgorithm pipeline. HashCore feeds input in 128-byte
/// blocks to ProcessBlock and keeps any partial block in buffer. HashFinal hands that tail to
/// Finish, whose PadAndProcess pads it with the bit count before the eight state words are written
/// out big-endian as 64 bytes. state, buffer, bufferLength and processedLength carry over between
/// calls and are reset only by Initialize, which the constructor runs once.
/// </summary>
internal class Sha512Hash : System.Security.Cryptography.HashAlgorithm
{
    private const int BlockSize = 128;
    private byte[] buffer;
    /// <summary>
    /// Number of pending bytes in buffer; it is always below 128 when HashCore returns.
    /// </summary>
    private int bufferLength;
    /// <summary>
    /// Bytes already compressed, always a multiple of 128; PadAndProcess adds the pending count to
    /// it for the final bit length.
    /// </summary>
    private long processedLength;
    /// <summary>
    /// Round constants read by ProcessBlock as RoundConstants[t] for rounds 0 to 79; the static
    /// constructor fills them.
    /// </summary>
    private static ulong[] RoundConstants;
    /// <summary>
    /// The eight 64-bit chaining words that every block updates; Initialize sets them back to these
    /// same starting values.
    /// </summary>
    private ulong[] state = new ulong[] { 7640891576956012808UL, 13503953896175478587UL, 4354685564936845355UL, 11912009170470909681UL, 5840696475078001361UL, 11170449401992604703UL, 2270897969802886507UL, 6620516959819538809UL };

    public override void Initialize()
    {
        this.state = new ulong[] { 7640891576956012808UL, 13503953896175478587UL, 4354685564936845355UL, 11912009170470909681UL, 5840696475078001361UL, 11170449401992604703UL, 2270897969802886507UL, 6620516959819538809UL };
        this.processedLength = 0;
        this.bufferLength = 0;
        this.buffer = new byte[128];
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        // A partial block left by an earlier call is topped up first, so blocks stay contiguous
        // across calls.
        if (this.bufferLength > 0)
        {
            // With too little input to complete the block the bytes are only appended:
            // bufferLength 100 and cbSize 20 give 120 and return.
            if (cbSize < 128 - this.bufferLength)
            {
                System.Array.Copy(array, ibStart, this.buffer, this.bufferLength, cbSize);
                this.bufferLength += cbSize;
                return;
            }

            // Completes the block, compresses it and moves the input window past the bytes used:
            // bufferLength 100 and cbSize 50 take 28 bytes, leaving 22 for the loop below.
            int fill = 128 - this.bufferLength;
            System.Array.Copy(array, ibStart, this.buffer, this.bufferLength, fill);
            this.ProcessBlock(this.buffer, 0);
            this.processedLength += 128;
            this.bufferLength = 0;
            ibStart += fill;
            cbSize -= fill;
        }

        // Compresses whole blocks straight from the input; cbSize 300 gives two blocks, at offsets
        // 0 and 128.
        for (int i = 0; i < cbSize - (cbSize % 128); i += 128)
        {
            this.ProcessBlock(array, ibStart + i);
            this.processedLength += 128;
        }

        // The tail, 44 bytes for cbSize 300, copied from offset 256 past ibStart, is kept in
        // buffer for the next call or for HashFinal.
        int remainder = cbSize % 128;
        if (remainder != 0)
        {
            System.Array.Copy(array, cbSize - remainder + ibStart, this.buffer, 0, remainder);
            this.bufferLength = remainder;
        }
    }

    protected override byte[] HashFinal()
    {
        // Only the uncompressed tail is passed on; Finish pads it, compresses it and emits the
        // digest.
        return this.Finish(this.buffer, 0, this.bufferLength);
    }

    public Sha512Hash()
    {
        // HashSizeValue is in bits: 512 bits matches the 64 bytes that Finish returns.
        this.HashSizeValue = 512;
        this.Initialize();
    }

    private void ProcessBlock(byte[] data, int offset)
    {
        // w is the 80-word message schedule; its first 16 words are the block read as big-endian
        // words.
        ulong[] w = new ulong[80];
        ulong a = this.state[0];
        ulong b = this.state[1];
        ulong c = this.state[2];
        ulong d = this.state[3];
        ulong e = this.state[4];
        ulong f = this.state[5];
        ulong g = this.state[6];
        ulong h = this.state[7];
        ulong[] words = BytesToWords(data, offset, 128);
        System.Array.Copy(words, 0, w, 0, words.Length);

        // Expands words 16 to 79 with the SHA-512 small sigma functions. Each shift pair is a
        // rotation, for example x >> 19 | x << 45 rotates right by 19, and the ulong sums wrap
        // modulo 2^64 under C#'s default unchecked arithmetic.
        int t = 16;
        while (t < 80)
        {
            w[t] = ((w[t - 2] >> 19 | w[t - 2] << 45) ^ (w[t - 2] >> 61 | w[t - 2] << 3) ^ w[t - 2] >> 6) + w[t - 7] + ((w[t - 15] >> 1 | w[t - 15] << 63) ^ (w[t - 15] >> 8 | w[t - 15] << 56) ^ w[t - 15] >> 7) + w[t - 16];
            t++;
        }

        // In each of the 80 rounds, temp1 adds h, the big sigma of e, the choose of e, f and g,
        // the round constant and the schedule word. temp2 is the big sigma of a plus the majority
        // of a, b and c, and the working words then shift down one place.
        t = 0;
        while (t < 80)
        {
            ulong temp1 = h + ((e >> 14 | e << 50) ^ (e >> 18 | e << 46) ^ (e >> 41 | e << 23)) + (e & f ^ ~e & g) + Sha512Hash.RoundConstants[t] + w[t];
            ulong temp2 = (a >> 28 | a << 36) ^ (a >> 34 | a << 30) ^ (a >> 39 | a << 25);
            temp2 = temp2 + (a & b ^ a & c ^ b & c);
            h = g;
            g = f;
            f = e;
            e = d + temp1;
            d = c;
            c = b;
            b = a;
            a = temp1 + temp2;
            t++;
        }

        // Adding the round results into the chaining state makes each block depend on every block
        // before it.
        this.state[0] += a;
        this.state[1] += b;
        this.state[2] += c;
        this.state[3] += d;
        this.state[4] += e;
        this.state[5] += f;
        this.state[6] += g;
        this.state[7] += h;
    }

    private byte[] Finish(byte[] data, int offset, int count)
    {
        this.PadAndProcess(data, offset, count);
        // Each state word is serialized big-endian in order, so a word 0x0102030405060708
        // contributes bytes 01 to 08; eight words give 64 bytes.
        System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();

        ulong[] words = this.state;
        int i = 0;
        while (i < words.Length)
        {
            ulong word = words[i];
            byte[] bytes = WordsToBytes(new ulong[] { word }, 0, 1);
            result.AddRange(bytes);
            i++;
        }

        return result.ToArray();
    }

    private void PadAndProcess(byte[] data, int offset, int count)
    {
        // Picks the padding so that data plus padding ends 16 bytes short of a block boundary,
        // with at least one byte for the 0x80 marker. For count 5 and processedLength 256, 261 %
        // 128 is 5, the padding is 107 and the block is 128 bytes. For count 112 the result is 0,
        // so the padding becomes 128 and the block is 256 bytes.
        int padding = (int)((ulong)(count + this.processedLength) % 128);
        padding = 112 - padding;
        while (padding < 1)
        {
            padding += 128;
        }

        byte[] block = new byte[count + padding + 16];

        System.Array.Copy(data, offset, block, 0, count);

        // The 0x80 marker follows the data directly; the rest of the padding stays zero from
        // allocation.
        block[count] = 128;

        // Total message length in bits; only the low 8 of the 16 length bytes are written, and the
        // upper 8 stay zero.
        ulong bitLength = ((ulong)this.processedLength + (ulong)count) * 8;

        byte[] lengthBytes = WordsToBytes(new ulong[] { bitLength }, 0, 1);
        System.Array.Copy(lengthBytes, 0, block, block.Length - 8, 8);

        this.ProcessBlock(block, 0);
        // Since count is below 128 the block is either 128 or 256 bytes, and the second half is
        // compressed only when the padding spilled over.
        if (block.Length == 256)
        {
            this.ProcessBlock(block, 128);
        }
    }

    /// <summary>
    /// Reads count bytes as big-endian 64-bit words and throws when the range runs past data or
    /// count is not a multiple of 8.
    /// </summary>
    private static ulong[] BytesToWords(byte[] data, int offset, int count)
    {
        if (count + offset > data.Length)
        {
            throw new System.ArgumentException("Bad Len");
        }

        if (count % 8 != 0)
        {
            throw new System.ArgumentException("Input needs to be a multiple of 8 bytes");
        }

        ulong[] words = new ulong[count / 8];
        int i = 0;
        int position = offset;
        while (i < words.Length)
        {
            // The first byte goes to the top, so bytes 01 02 03 04 05 06 07 08 become
            // 0x0102030405060708.
            ulong word = (ulong)(data[position++] & 0xFF) << 56 | (ulong)(data[position++] & 0xFF) << 48 | (ulong)(data[position++] & 0xFF) << 40 | (ulong)(data[position++] & 0xFF) << 32 | (ulong)(data[position++] & 0xFF) << 24 | (ulong)(data[position++] & 0xFF) << 16 | (ulong)(data[position++] & 0xFF) << 8 | (ulong)(data[position++] & 0xFF);
            words[i] = word;
            i++;
        }

        return words;
    }

    private static byte[] WordsToBytes(ulong[] words, int offset, int count)
    {
        if (offset + count > words.Length)
        {
            throw new System.ArgumentException("Bad Len");
        }

        // Keeps count * 8 inside int: 0x0FFFFFFF * 8 is 0x7FFFFFF8.
        if (count > 0x0FFFFFFF)
        {
            throw new System.ArgumentOutOfRangeException("count");
        }

        byte[] bytes = new byte[count * 8];
        int i = offset;
        while (i < offset + count)
        {
            for (int j = 0; j < 8; j++)
            {
                // Slot position 7 - j receives bits 8j to 8j+7, which puts the most significant
                // byte first.
                bytes[(i - offset) * 8 + (7 - j)] = (byte)(words[i] >> j * 8);
            }

            i++;
        }

        return bytes;
    }

    static Sha512Hash()
    {
        Sha512Hash.RoundConstants = new ulong[] { 4794697086780616226UL, 8158064640168781261UL, 13096744586834688815UL, 16840607885511220156UL, 4131703408338449720UL, 6480981068601479193UL, 10538285296894168987UL, 12329834152419229976UL, 15566598209576043074UL, 1334009975649890238UL, 2608012711638119052UL, 6128411473006802146UL, 8268148722764581231UL, 9286055187155687089UL, 11230858885718282805UL, 13951009754708518548UL, 16472876342353939154UL, 17275323862435702243UL, 1135362057144423861UL, 2597628984639134821UL, 3308224258029322869UL, 5365058923640841347UL, 6679025012923562964UL, 8573033837759648693UL, 10970295158949994411UL, 12119686244451234320UL, 12683024718118986047UL, 13788192230050041572UL, 14330467153632333762UL, 15395433587784984357UL, 489312712824947311UL, 1452737877330783856UL, 2861767655752347644UL, 3322285676063803686UL, 5560940570517711597UL, 5996557281743188959UL, 7280758554555802590UL, 8532644243296465576UL, 9350256976987008742UL, 10552545826968843579UL, 11727347734174303076UL, 12113106623233404929UL, 14000437183269869457UL, 14369950271660146224UL, 15101387698204529176UL, 15463397548674623760UL, 17586052441742319658UL, 1182934255886127544UL, 1847814050463011016UL, 2177327727835720531UL, 2830643537854262169UL, 3796741975233480872UL, 4115178125766777443UL, 5681478168544905931UL, 6601373596472566643UL, 7507060721942968483UL, 8399075790359081724UL, 8693463985226723168UL, 9568029438360202098UL, 10144078919501101548UL, 10430055236837252648UL, 11840083180663258601UL, 13761210420658862357UL, 14299343276471374635UL, 14566680578165727644UL, 15097957966210449927UL, 16922976911328602910UL, 17689382322260857208UL, 500013540394364858UL, 748580250866718886UL, 1242879168328830382UL, 1977374033974150939UL, 2944078676154940804UL, 3659926193048069267UL, 4368137639120453308UL, 4836135668995329356UL, 5532061633213252278UL, 6448918945643986474UL, 6902733635092675308UL, 7801388544844847127UL };
    }
}
