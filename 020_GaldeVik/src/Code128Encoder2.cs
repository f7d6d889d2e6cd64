/*
 * Packs text into a string of Code 128 symbol values, one char per value, and reads values from
 * byte arrays bit by bit, most significant bit first. BitStreamReader keeps a bit position inside
 * the current byte alongside the base class's byte index aoa, so ReadBits calls pick up where the
 * last one stopped. Code128Encoder2 builds its output in one StringBuilder across calls. Encode
 * writes the start symbol for the current set only while the buffer is empty. SwitchSetMode adds a
 * switch symbol only after something has been written, so a set chosen before the first Encode
 * decides the start symbol.
 */
using GaldeVik;
using GaldeVik.WebUI;
using System;
using System.Text;

internal class BitStreamReader : sprᡧ
{
    /// <summary>
    /// Number of bits already consumed in any[aoa], kept in 0..7; it returns to 0 whenever a byte
    /// is used up and aoa moves on.
    /// </summary>
    private int bitOffset;

    public BitStreamReader()
    {
    }

    public BitStreamReader(byte[] data) : base(data)
    {
    }

    /// <summary>
    /// Joins up to 32 bits into an int, high bits first. For example, with bitOffset 3 and bitCount
    /// 7, the rest of the current byte gives 5 bits, then aoa moves on and the top 2 bits of the
    /// next byte are appended, leaving bitOffset at 2.
    /// </summary>
    public int ReadBits(int bitCount)
    {
        int result = 0;
        if (bitOffset > 0)
        {
            int available = 8 - bitOffset;
            int count = bitCount < available ? bitCount : available;
            int shift = available - count;
            // Selects count bits ending shift places above bit 0, e.g. count 5 and shift 0 gives
            // 0x1F.
            int mask = (255 >> (8 - count)) << shift;
            result = (any[aoa] & mask) >> shift;
            bitCount -= count;
            bitOffset += count;
            if (bitOffset == 8)
            {
                bitOffset = 0;
                aoa++;
            }
        }
        if (bitCount > 0)
        {
            while (bitCount >= 8)
            {
                result = result << 8 | any[aoa] & 0xFF;
                aoa++;
                bitCount -= 8;
            }
            if (bitCount > 0)
            {
                // Takes only the top bitCount bits of the last byte and leaves aoa on that byte,
                // because it is only partly read.
                int shift = 8 - bitCount;
                int mask = (255 >> shift) << shift;
                result = result << bitCount | (any[aoa] & mask) >> shift;
                bitOffset += bitCount;
            }
        }
        return result;
    }

    /// <summary>
    /// Counts bits from the current position up to the end of the last nonzero byte, so trailing
    /// zero bytes are ignored; if every byte is zero, the end is treated as byte 0.
    /// </summary>
    public long RemainingBits()
    {
        int lastIndex = 0;
        for (int i = any.Length - 1; i >= 0; i--)
        {
            if (any[i] > 0)
            {
                lastIndex = i;
                break;
            }
        }
        return 8 * (lastIndex + 1 - aoa) - bitOffset;
    }
}

internal sealed class Code128Encoder2
{
    private Code128SetMode setMode;

    private readonly StringBuilder buffer;

    public Code128Encoder2(Code128SetMode mode)
    {
        buffer = new StringBuilder();
        setMode = mode;
    }

    public Code128Encoder2()
    {
        buffer = new StringBuilder();
    }

    /// <summary>
    /// Appends to the existing buffer, so calls can be chained with SwitchSetMode to mix sets in
    /// one symbol string.
    /// </summary>
    public Code128Encoder2 Encode(string text)
    {
        if (text == null || text.Length == 0)
        {
            throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 15));
        }
        if (buffer.Length == 0)
        {
            AppendStartCode();
        }
        int index = 0;
        switch (setMode)
        {
            case Code128SetMode.OnlyA:
                for (index = 0; index < text.Length; index++)
                {
                    buffer.Append((char)Code128Encoder.ShiftCharacter(text[index]));
                }
                break;
            case Code128SetMode.OnlyB:
                for (index = 0; index < text.Length; index++)
                {
                    buffer.Append((char)Code128Encoder.NormalizeChar(text[index]));
                }
                break;
            case Code128SetMode.OnlyC:
                index = 0;
                while (index < text.Length - 1)
                {
                    // Packs two digit characters into one value, e.g. "12" gives 10*1+2 = 12, so
                    // "123" yields 12 followed by a lone 3.
                    buffer.Append((char)(10 * (text[index] - 48) + text[index + 1] - 48));
                    index += 2;
                }
                if (index < text.Length)
                {
                    buffer.Append((char)(text[index] - 48));
                }
                break;
        }
        return this;
    }

    public override string ToString()
    {
        return buffer.ToString();
    }

    private void AppendStartCode()
    {
        switch (setMode)
        {
            case Code128SetMode.OnlyB:
                // These are Code 128 start symbols: 'h' is value 104 (Start B), 'g' is 103 (Start
                // A) and 'i' is 105 (Start C).
                buffer.Append('h');
                break;
            case Code128SetMode.OnlyA:
                buffer.Append('g');
                break;
            case Code128SetMode.OnlyC:
                buffer.Append('i');
                break;
        }
    }

    public Code128Encoder2 SwitchSetMode(Code128SetMode mode)
    {
        // Values 101, 100 and 99 are the Code 128 switches to set A, B and C. Nothing is written
        // when the set is unchanged or the buffer is still empty.
        if (buffer.Length > 0 && setMode != mode)
        {
            switch (mode)
            {
                case Code128SetMode.OnlyA:
                    buffer.Append('e');
                    break;
                case Code128SetMode.OnlyB:
                    buffer.Append('d');
                    break;
                case Code128SetMode.OnlyC:
                    buffer.Append('c');
                    break;
                default:
                    throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 10));
            }
        }
        setMode = mode;
        return this;
    }

    private class Code128Values
    {
        public const int Value64 = 64;
        public const int Value65 = 65;
        public const int Value66 = 66;
        public const int Value67 = 67;
        public const int Value68 = 68;
        public const int Value69 = 69;
        public const int Value70 = 70;
        public const int Value71 = 71;
        public const int Value72 = 72;
    }

    private class PlaceholderA
    {
    }

    private class PlaceholderB
    {
    }
}
