/// <summary>
/// Turns a 20-digit tracking number plus an optional 5, 9 or 11 digit routing number into a 65-bar
/// four-state pattern, and sizes the bars within fixed inch ranges. Build packs the digits into a
/// 13-byte big-endian integer in binaryData using Multiply and Add, and takes an 11-bit CRC of it
/// with ComputeCrc. ConvertToCodewords then splits that integer, through repeated Divide calls,
/// into ten codewords held in the static codewordTable. Each codeword becomes a 13-bit character
/// through tables made by GenerateTable, CRC bits invert some characters, and the four index tables
/// pick one ascender and one descender bit per bar. Encode retries with FallbackData when the input
/// is rejected.
/// </summary>
internal class IntelligentMailEncoder : BarcodeEncoderBase {
    internal static string InvalidDataMessage;
    internal static string FallbackData;
    /// <summary>
    /// Ten rows of divisor and codeword. The field is static, so every instance shares it, and each
    /// Build overwrites it.
    /// </summary>
    private static double[][] codewordTable;
    private short reserved;
    /// <summary>
    /// Thirteen bytes of one big-endian integer, with byte 0 the most significant. Build fills it,
    /// and each Divide replaces it with the quotient.
    /// </summary>
    private int[] binaryData;
    private double[][] characters;
    /// <summary>
    /// For bar i, ascenderCharacterIndex[i] picks one of the ten characters and ascenderBitIndex[i]
    /// picks which of its 13 bits drives the upper half. The descender pair does the same for the
    /// lower half.
    /// </summary>
    private static int[] ascenderCharacterIndex;
    private static int[] ascenderBitIndex;
    private static int[] descenderCharacterIndex;
    private static int[] descenderBitIndex;
    /// <summary>
    /// One 0 or 1 per bar, for 65 bars.
    /// </summary>
    private int[] ascenderBits = new int[65];
    private int[] descenderBits = new int[65];
    internal IntelligentMailEncoder(BarcodeContext context)
        : base(context) {
    }
    static IntelligentMailEncoder() {
        int key = 13;
        InvalidDataMessage = GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", key);
        FallbackData = GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", key);
        ascenderCharacterIndex = new int[] {
     4, 0, 2, 6, 3, 5, 1, 9, 8, 7, 1, 2, 0, 6, 4, 8, 2, 9, 5, 3, 0, 1, 3, 7,
     4, 6, 8, 9, 2, 0, 5, 1, 9, 4, 3, 8, 6, 7, 1, 2, 4, 3, 9, 5, 7, 8, 3, 0,
     2, 1, 4, 0, 9, 1, 7, 0, 2, 4, 6, 3, 7, 1, 9, 5, 8};
        ascenderBitIndex = new int[] {
     3, 0, 8, 11, 1, 12, 8, 11, 10, 6, 4, 12, 2, 7, 9, 6, 7, 9, 2, 8, 4, 0,
     12, 7, 10, 9, 0, 7, 10, 5, 7, 9, 6, 8, 2, 12, 1, 4, 2, 0, 1, 5, 4, 6,
     12, 1, 0, 9, 4, 7, 5, 10, 2, 6, 9, 11, 2, 12, 6, 7, 5, 11, 0, 3, 2};
        descenderCharacterIndex = new int[] {
     7, 1, 9, 5, 8, 0, 2, 4, 6, 3, 5, 8, 9, 7, 3, 0, 6, 1, 7, 4, 6, 8, 9, 2,
     5, 1, 7, 5, 4, 3, 8, 7, 6, 0, 2, 5, 4, 9, 3, 0, 1, 6, 8, 2, 0, 4, 5, 9,
     6, 7, 5, 2, 6, 3, 8, 5, 1, 9, 8, 7, 4, 0, 2, 6, 3};
        descenderBitIndex = new int[] {
     2, 10, 12, 5, 9, 1, 5, 4, 3, 9, 11, 5, 10, 1, 6, 3, 4, 1, 10, 0, 2, 11,
     8, 6, 1, 12, 3, 8, 6, 4, 4, 11, 0, 6, 1, 9, 11, 5, 3, 7, 3, 10, 7, 11,
     8, 2, 10, 3, 5, 8, 0, 3, 12, 11, 8, 4, 5, 1, 3, 0, 7, 12, 9, 8, 10};
        codewordTable = new double[10][];
        for (int i = 0; i < 10; i++) {
            codewordTable[i] = new double[2];
        }
    }
    /// <summary>
    /// Requested widths outside 0.015 to 0.025 inch are replaced by 0.02 inch. For example, a
    /// request of 0.03 inch yields the pixel width of 0.02 inch. Adding 0.5 before the cast rounds
    /// the result instead of truncating it.
    /// </summary>
    internal override void CalculateModuleWidth() {
        float width = UnitConverter.ToInches(GetSettings().GetUnit(), GetSettings().GetResolution().GetDpiX(), GetSettings().GetModuleWidth());
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Inch;
        if (width < 0.015f || width > 0.025f) {
            GetMetrics().SetModuleWidth((int)(UnitConverter.ToPixels(unit, GetSettings().GetResolution().GetDpiX(), 0.02f) + 0.5));
            return;
        }
        GetMetrics().SetModuleWidth((int)(UnitConverter.ToPixels(unit, GetSettings().GetResolution().GetDpiX(), width) + 0.5));
    }
    /// <summary>
    /// Heights outside 0.125 to 0.165 inch fall back to 0.145 inch, and the pixel value is
    /// truncated without rounding.
    /// </summary>
    internal override void CalculateBarHeight() {
        float height = UnitConverter.ToInches(GetSettings().GetUnit(), GetSettings().GetResolution().GetDpiY(), GetSettings().GetBarHeight());
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Inch;
        if (height < 0.125f || height > 0.165f) {
            GetMetrics().SetBarHeight((int)UnitConverter.ToPixels(unit, GetSettings().GetResolution().GetDpiY(), 0.145f));
        }
        else {
            GetMetrics().SetBarHeight((int)UnitConverter.ToPixels(unit, GetSettings().GetResolution().GetDpiY(), height));
        }
        // Tracker height is the bar height times 43/125, rounded. A 50 px bar gives 17.2, so 17
        // px.
        GetMetrics().SetTrackerHeight((int)(0.5 + GetMetrics().GetBarHeight() * 43f / 125f));
    }
    /// <summary>
    /// If the input is rejected, the display text becomes FallbackData and that is built instead. A
    /// BarcodeDataException from the second Build is not caught here.
    /// </summary>
    internal override string Encode(string data) {
        string result;
        try {
            result = this.Build(data);
        }
        catch (BarcodeDataException) {
            SetDisplayText(FallbackData);
            result = this.Build(GetDisplayText());
        }
        return result;
    }
    private string Build(string data) {
        characters = new double[10][];
        for (int i = 0; i < 10; i++) {
            characters[i] = new double[2];
        }
        // Among 13-bit patterns there are 1287 with exactly five ones and 78 with exactly two, so
        // GenerateTable fills each array to its length.
        int[] twoOfThirteen = new int[78];
        int[] fiveOfThirteen = new int[1287];
        GenerateTable(fiveOfThirteen, 5, 1287);
        GenerateTable(twoOfThirteen, 2, 78);
        try {
            string digits = CharFilter.Filter(data, CharFilter.Digits);
            if (digits.Length < 20) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            // The first 20 digits are the tracking part. Everything after them is routing, which
            // must have 0, 5, 9 or 11 digits.
            string tracking = digits.Substring(0, 20);
            string routing = digits.Substring(20);
            int barcodeIdDigit = int.Parse(tracking.Substring(1, 1));
            if (barcodeIdDigit > 4) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            long value = 0L;
            // Offsets keep the routing lengths distinct: 5 digits add 1, 9 digits add 100001, 11
            // digits add 1000100001, and no routing leaves 0. For example, routing 12345 becomes
            // 12346.
            if (routing.Length == 5) {
                value = long.Parse(routing) + 1L;
            }
            else if (routing.Length == 9) {
                value = long.Parse(routing) + 100000L + 1L;
            }
            else if (routing.Length == 11) {
                value = long.Parse(routing) + 1000000000L + 100000L + 1L;
            }
            else if (routing.Length > 0) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            // The routing value goes into bytes 8 to 12, its low 40 bits, in big-endian order.
            binaryData = new int[13];
            binaryData[12] = (int)(value & 255L);
            binaryData[11] = (int)(value >> 8 & 255L);
            binaryData[10] = (int)(value >> 16 & 255L);
            binaryData[9] = (int)(value >> 24 & 255L);
            binaryData[8] = (int)(value >> 32 & 255L);
            Multiply(binaryData, 10);
            Add(binaryData, int.Parse(tracking.Substring(0, 1)));
            // The second tracking digit was checked to be 0 to 4, so it is folded in with a factor
            // of 5 rather than 10.
            Multiply(binaryData, 5);
            Add(binaryData, int.Parse(tracking.Substring(1, 1)));
            for (int i = 2; i < 20; i++) {
                Multiply(binaryData, 10);
                Add(binaryData, int.Parse(tracking.Substring(i, 1)));
            }
            // The CRC is taken over the whole 13-byte value before ConvertToCodewords divides it
            // away.
            int crc = ComputeCrc(binaryData);
            for (int i = 0; i < 10; i++) {
                codewordTable[i][0] = 1365d;
                codewordTable[i][1] = 0d;
            }
            // ConvertToCodewords divides out codeword 9 first by 636, then codewords 8 to 1 by
            // 1365, then codeword 0 by 659, so codeword 9 is the least significant.
            codewordTable[0][0] = 659d;
            codewordTable[9][0] = 636d;
            if (!this.ConvertToCodewords()) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            if (codewordTable[0][1] >= 659d) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            if (codewordTable[9][1] >= 636d) {
                throw new BarcodeDataException(InvalidDataMessage);
            }
            // Codeword 9 is doubled. Bit 10 of the CRC then raises codeword 0 by 659.
            codewordTable[9][1] = codewordTable[9][1] * 2d;
            if (crc >> 10 != 0) {
                codewordTable[0][1] += 659d;
            }
            for (int i = 0; i < 10; i++) {
                if (codewordTable[i][1] >= 1365d) {
                    throw new BarcodeDataException(InvalidDataMessage);
                }
                characters[i][0] = 8192d;
                // Codewords 0 to 1286 index the five-of-thirteen table, and 1287 to 1364 index the
                // two-of-thirteen table. For example, 1300 selects twoOfThirteen[13].
                if (codewordTable[i][1] >= 1287d) {
                    characters[i][1] = twoOfThirteen[(int)(codewordTable[i][1] - 1287d)];
                }
                else {
                    characters[i][1] = fiveOfThirteen[(int)codewordTable[i][1]];
                }
            }
            // CRC bits 0 to 9 each invert the matching character within its 13 bits. With bit 3
            // set, for example, character 3 is replaced by its 13-bit complement.
            for (int i = 0; i < 10; i++) {
                if ((crc & 1 << i) != 0) {
                    characters[i][1] = ~(int)characters[i][1] & 8191;
                }
            }
            for (int i = 0; i < 65; i++) {
                ascenderBits[i] = (int)characters[ascenderCharacterIndex[i]][1] >> ascenderBitIndex[i] & 1;
                descenderBits[i] = (int)characters[descenderCharacterIndex[i]][1] >> descenderBitIndex[i] & 1;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // A bar with both halves becomes '1', ascender only 'A', descender only 'D', and
            // neither 'T'. A '0' between bars gives 129 characters in all.
            for (int i = 0; i < 65; i++) {
                if (ascenderBits[i] != 0) {
                    builder.Append(descenderBits[i] != 0 ? '1' : 'A');
                }
                else {
                    builder.Append(descenderBits[i] != 0 ? 'D' : 'T');
                }
                if (i < 64) {
                    builder.Append('0');
                }
            }
            SetDisplayText(tracking);
            if (routing.Length > 1) {
                SetDisplayText(GetDisplayText() + routing);
            }
            // Insertions run from the highest position down, so each one leaves the lower
            // positions unshifted. Positions 29 and 25 fall inside the routing digits, 20 falls
            // between tracking and routing, and 11, 5 and 2 fall within the tracking digits.
            if (routing.Length == 11) {
                SetDisplayText(GetDisplayText().Substring(0, 29) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(29));
            }
            if (routing.Length >= 9) {
                SetDisplayText(GetDisplayText().Substring(0, 25) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(25));
            }
            if (routing.Length >= 5) {
                SetDisplayText(GetDisplayText().Substring(0, 20) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(20));
            }
            SetDisplayText(GetDisplayText().Substring(0, 11) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(11));
            SetDisplayText(GetDisplayText().Substring(0, 5) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(5));
            SetDisplayText(GetDisplayText().Substring(0, 2) + GaldeVik.WebUI.BarCodeHtmlHelper.Decrypt("", 2) + GetDisplayText().Substring(2));
            return builder.ToString();
        }
        catch (System.IO.IOException) {
            return "";
        }
    }
    /// <summary>
    /// Each 13-bit value with exactly bitCount ones is stored together with its mirror image.
    /// Mirror pairs fill the table from the front, and self-mirrored values fill it from the back.
    /// The method returns true only when the two ends meet with no gap.
    /// </summary>
    private static bool GenerateTable(int[] table, int bitCount, int length) {
        int low = 0;
        int high = length - 1;
        for (int value = 0; value < 8192; value++) {
            int bits = 0;
            for (int bit = 0; bit < 13; bit++) {
                if ((value & 1 << bit) != 0) {
                    bits++;
                }
            }
            if (bits != bitCount) {
                continue;
            }
            // ReverseBits reverses 16 bits, so shifting right by 3 leaves the 13-bit mirror. For
            // example, 3 mirrors to 6144.
            int reversed = ReverseBits(value) >> 3;
            // A value whose mirror is smaller was already stored as that mirror's partner.
            if (reversed < value) {
                continue;
            }
            if (value == reversed) {
                table[high] = value;
                high--;
            }
            else {
                table[low] = value;
                low++;
                table[low] = reversed;
                low++;
            }
        }
        return low == high + 1;
    }
    private static int ReverseBits(int value) {
        int result = 0;
        for (int i = 0; i < 16; i++) {
            result <<= 1;
            result |= value & 1;
            value >>= 1;
        }
        return result;
    }
    /// <summary>
    /// Each Divide leaves its quotient in binaryData for the next call, and its remainder becomes
    /// that row's codeword. A negative result aborts the conversion.
    /// </summary>
    private bool ConvertToCodewords() {
        int length = 13;
        for (int i = 9; i >= 0; i--) {
            short codeword = this.Divide(length, (int)codewordTable[i][0]);
            if (codeword < 0) {
                return false;
            }
            codewordTable[i][1] = codeword;
        }
        return true;
    }
    /// <summary>
    /// Performs long division of the byte array, most significant part first, two bytes at a time,
    /// carrying the remainder forward. With an odd length, byte 0 is divided alone first. It
    /// returns the final remainder, or -1 for null data, a length under 2 or a zero divisor.
    /// </summary>
    private short Divide(int length, int divisor) {
        if (binaryData == null) {
            return -1;
        }
        if (length < 2) {
            return -1;
        }
        if (divisor == 0) {
            return -1;
        }
        int index = 0;
        int remainder = 0;
        if (length % 2 == 1) {
            int first = binaryData[0];
            remainder = first % divisor;
            first /= divisor;
            binaryData[0] = (byte)first;
            index = 1;
        }
        while (index < length) {
            // The carried remainder is below the divisor, so the 16-bit step's quotient stays
            // below 65536.
            int value = remainder << 16;
            value |= binaryData[index] << 8;
            value |= binaryData[index + 1];
            remainder = value % divisor;
            value /= divisor;
            binaryData[index] = value >> 8;
            binaryData[index + 1] = value;
            index += 2;
        }
        return (short)remainder;
    }
    /// <summary>
    /// Computes an 11-bit CRC with generator 0xF35 and initial value 2047, most significant bit
    /// first, testing bit 10. Byte 0 is shifted left 5 so that only its low six bits are fed, and
    /// the other 12 bytes are shifted left 3 and fed whole, 102 bits in all.
    /// </summary>
    private static int ComputeCrc(int[] data) {
        char polynomial = (char)0x0F35;
        int crc = 2047;
        int value = data[0] << 5;
        for (int bit = 2; bit < 8; bit++) {
            if (((crc ^ value) & 1024) != 0) {
                crc = crc << 1 ^ polynomial;
            }
            else {
                crc <<= 1;
            }
            crc &= 2047;
            value <<= 1;
        }
        for (int i = 1; i < 13; i++) {
            int next = data[i] << 3;
            for (int bit = 0; bit < 8; bit++) {
                if (((crc ^ next) & 1024) != 0) {
                    crc = crc << 1 ^ polynomial;
                }
                else {
                    crc <<= 1;
                }
                crc &= 2047;
                next <<= 1;
            }
        }
        return crc;
    }
    /// <summary>
    /// Adds to the low two bytes as one 16-bit value, then ripples a carry of 1 toward the more
    /// significant bytes.
    /// </summary>
    private static bool Add(int[] data, int addend) {
        int length = 13;
        if (data == null) {
            return false;
        }
        if (length < 1) {
            return false;
        }
        int sum = data[length - 1];
        sum |= data[length - 2] << 8;
        sum += addend;
        data[length - 1] = sum & 255;
        data[length - 2] = sum >> 8 & 255;
        int carry = sum >> 16;
        int index = length - 3;
        while (carry == 1 && index > 0) {
            int next = carry + data[index];
            data[index] = next & 255;
            carry = next >> 8;
            index--;
        }
        return true;
    }
    /// <summary>
    /// Multiplies in place, taking 16-bit pairs from the least significant end and carrying the
    /// bits above 16 into the next pair. Pairs (11,12) down to (1,2) leave the index at 0, so byte
    /// 0 is multiplied alone and keeps only its low 8 bits.
    /// </summary>
    private static bool Multiply(int[] data, int factor) {
        int length = 13;
        if (data == null) {
            return false;
        }
        int carry = 0;
        int index = length - 1;
        while (index > 0) {
            int product = data[index];
            product |= data[index - 1] << 8;
            product *= factor;
            product += carry;
            data[index] = product & 255;
            data[index - 1] = product >> 8 & 255;
            carry = product >> 16;
            index -= 2;
        }
        if (index == 0) {
            int first = data[0];
            first *= factor;
            first += carry;
            data[0] = first & 255;
        }
        return true;
    }
}
