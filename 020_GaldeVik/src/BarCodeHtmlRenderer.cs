/*
 * Turns an input string into a fixed-length digit code plus one computed check character, and
 * emits the result as a separator-joined sequence of symbol characters. Decode drives the flow:
 * FixPadding normalises the digits, Convert expands each character into its four-character pattern
 * from the PatternTable, PatternEncoder derives the check character from those same patterns, and
 * the CharMapping list rewrites pattern characters before output. RenderPrimary and WriteOutput
 * separately clamp the narrow bar width and the bar height to millimetre ranges and store pixel
 * values in Layout. The constructor builds both lookup structures, and Decode depends on them.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Drawing;
using System.Collections;
using System.Globalization;
using GaldeVik.WebUI;

internal class BarCodeHtmlRenderer : EncoderBase
{
    /// <summary>
    /// Number of digits FixPadding keeps or pads to, and the exact length EncodeText requires
    /// before it computes a check character.
    /// </summary>
    const int PZN_CODE_LENGTH = 6;
    const string PZN_CODE_ID = "1";
    const string PZN_CODE_ID2 = "0";
    const string PendingCount = "123456";
    /// <summary>
    /// Ordered list of CharMapping pairs that Decode applies one after another to every pattern
    /// string.
    /// </summary>
    ArrayList WorkBuffer;
    /// <summary>
    /// Character-to-pattern lookup shared by Convert and by PatternEncoder.EncodeText, so both work
    /// from the same patterns.
    /// </summary>
    BarCodeHtmlRenderer.PatternTable BarRows;
    /// <summary>
    /// Both tables are built here because Decode reads BarRows and WorkBuffer on every call.
    /// </summary>
    internal BarCodeHtmlRenderer(BarcodeControl baseDrawBarCode)
        : base(baseDrawBarCode)
    {
        BarRows = PatternTable.Create();
        initGuard();
    }
    /// <summary>
    /// The order matters: '0' becomes '1' last, so the '1' characters it produces are not turned
    /// into 'A' by the earlier pair; the targets 'T', 'D' and 'A' are never sources of a later
    /// pair.
    /// </summary>
    private void initGuard()
    {
        WorkBuffer = new ArrayList();
        WorkBuffer.Add(new CharMapping('3', 'T'));
        WorkBuffer.Add(new CharMapping('2', 'D'));
        WorkBuffer.Add(new CharMapping('1', 'A'));
        WorkBuffer.Add(new CharMapping('0', '1'));
    }
    /// <summary>
    /// Builds the symbol string from left guard, data patterns, check pattern and right guard, then
    /// stores the six digits plus the check character as display text.
    /// </summary>
    internal override string Decode(string arg)
    {
        string beginpos = "", endpos = "", setted = "", guardedbarcode = "", output = "";
        // For example, "12-34" keeps the digits "1234" and is padded to "001234".
        string fixedAndPadded = FixPadding(arg);
        // Digits with no table entry add nothing here, so a short or empty result means the table
        // lacks patterns for the input.
        string fixedcode = Convert(fixedAndPadded);
        if (CharValidator.IsNullOrEmpty(fixedcode))
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 4));
        // Six mapped digits of four characters each give 24, which passes this check.
        if (fixedcode.Length % 3 != 0)
            throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 4));
        beginpos = BarCodeHtmlHelper.DecodeString("", 4);
        endpos = BarCodeHtmlHelper.DecodeString("", 4);
        // The check character comes from the normalised digits, not from the expanded patterns,
        // and is empty when those digits are not exactly six.
        string str = PatternEncoder.EncodeText(fixedAndPadded, BarRows);
        setted = Convert(str);
        // Each mapping is applied to all four parts before the next mapping runs, which keeps the
        // rewrite order the same across the whole symbol.
        IEnumerator en = WorkBuffer.GetEnumerator();
        while (en.MoveNext())
        {
            CharMapping guard = (CharMapping)en.Current;
            char current = guard.From;
            char replacement = guard.To;
            fixedcode = fixedcode.Replace(current, replacement);
            beginpos = beginpos.Replace(current, replacement);
            endpos = endpos.Replace(current, replacement);
            setted = setted.Replace(current, replacement);
        }
        guardedbarcode = beginpos + fixedcode + setted + endpos;
        int i = 0;
        // Each symbol character is followed by a separator, so the output alternates character and
        // separator.
        while (i < guardedbarcode.Length)
        {
            char c = guardedbarcode[i];
            output += c + BarCodeHtmlHelper.DecodeString("", 4);
            i++;
        }
        // Dropping the last character strips the trailing separator when the separator is a single
        // character; an empty output is left unchanged.
        if (output.Length > 0)
            output = output.Remove(output.Length - 1, 1);
        SetDisplayText(fixedAndPadded + str);
        return output;
    }
    /// <summary>
    /// Expands each character into its table pattern and concatenates the results; characters with
    /// no entry are skipped silently.
    /// </summary>
    string Convert(string fixedcode)
    {
        StringBuilder builder = new StringBuilder();
        string code = "";
        char[] tablecode = null;
        string input = fixedcode;
        int i = 0;
        while (i < input.Length)
        {
            char c = input[i];
            tablecode = BarRows[c];
            if (tablecode != null)
            {
                code = "";
                for (int j = 0; j < tablecode.Length; j++)
                {
                    char character = tablecode[j];
                    code += character;
                }
                if (!CharValidator.IsNullOrEmpty(code))
                    builder.Append(code);
            }
            i++;
        }
        return builder.ToString();
    }
    /// <summary>
    /// Keeps only the digits of the input, then cuts or left-pads them to six; an input with no
    /// digits returns a helper string instead.
    /// </summary>
    static string FixPadding(string ean128)
    {
        string code = "", source = ean128;
        int pos = 0;

        while (pos < source.Length)
        {
            char character = source[pos];
            if (CharValidator.IsDigit(character))
                code += character;
            pos++;
        }

        if (CharValidator.IsNullOrEmpty(code))
            return BarCodeHtmlHelper.DecodeString("", 16);

        if (code.Length == PZN_CODE_LENGTH)
            return code;

        // Extra digits are dropped from the right, so "12345678" becomes "123456".
        if (code.Length > PZN_CODE_LENGTH)
            return code.Substring(0, PZN_CODE_LENGTH);

        while (code.Length < PZN_CODE_LENGTH)
            code = '0' + code;

        return code;
    }
    /// <summary>
    /// Converts the requested narrow bar width to millimetres and uses 0.5 mm when it falls outside
    /// 0.4 to 0.6 mm; for example 0.3 mm and 0.7 mm both become 0.5 mm, while 0.45 mm is kept.
    /// Adding 0.5 before the integer cast rounds the positive pixel value to the nearest whole
    /// pixel.
    /// </summary>
    internal override void RenderPrimary()
    {
        const float threshhold = 0.4F;
        float relativeWidth = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Width, Source.NarrowBarWidth);
        if (relativeWidth < threshhold)
            Layout.NarrowBarWidth = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Width, 0.5F) + 0.5);
        else if (relativeWidth > 0.6F)
            Layout.NarrowBarWidth = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Width, 0.5F) + 0.5);
        else
            Layout.NarrowBarWidth = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Width, relativeWidth) + 0.5);
    }
    /// <summary>
    /// Reads QuietZoneTop as the bar height in millimetres and uses 5 mm when it falls outside 4.2
    /// to 5.8 mm, then rounds to whole pixels.
    /// </summary>
    internal override void WriteOutput()
    {
        float relativeHeight = GraphicsUnitConverter.FromMillimeters(Source.Unit, Source.Resolution.Height, Source.QuietZoneTop);
        if (relativeHeight < 4.2F)
            Layout.BarHeight = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Height, 5F) + 0.5);
        else if (relativeHeight > 5.8F)
            Layout.BarHeight = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Height, 5F) + 0.5);
        else
            Layout.BarHeight = (int)(GraphicsUnitConverter.ToPixels(GraphicsUnit.Millimeter, Source.Resolution.Height, relativeHeight) + 0.5);
        // The ascender is the bar height minus 3.15/5 of it, rounded; a 60 px bar gives 60 * 3.15
        // / 5 = 37.8, rounded to 38, leaving an ascender of 22 px.
        Layout.AscenderHeight = Layout.BarHeight - (int)((Layout.BarHeight * 3.15F / 5) + 0.5);
    }
    /// <summary>
    /// Hashtable from an upper-case digit or ASCII letter to a four-character pattern made only of
    /// digits.
    /// </summary>
    private class PatternTable
    {
        const int CODE_LENGTH = 4;
        Hashtable table;
        private PatternTable()
        {
            table = new Hashtable();
            Init();
        }
        public static PatternTable Create()
        {
            return new PatternTable();
        }
        /// <summary>
        /// Ignores null patterns, patterns of the wrong length, patterns with non-digits and keys
        /// that are not digits or ASCII letters; Hashtable.Add throws if the same upper-cased key
        /// is added twice.
        /// </summary>
        private void Add(char key, char[] value)
        {
            if (value == null)
                return;
            if (value.Length != CODE_LENGTH)
                return;
            string _key_tmp = "";
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                _key_tmp += c;
            }
            if (!CharValidator.IsAllDigits(_key_tmp))
                return;
            key = key.ToString(CultureInfo.InvariantCulture).ToUpper()[0];
            if (CharValidator.IsDigit(key) || CharValidator.IsAsciiLetter(key))
                table.Add(key, value);
        }
        /// <summary>
        /// Registers the letters A to Z and the digits 0 to 9, each with a pattern from the helper;
        /// any pattern that fails the checks in Add leaves its key unmapped.
        /// </summary>
        private void Init()
        {
            Add('A', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('B', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('C', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('D', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('E', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('F', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('G', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('H', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('I', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('J', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('K', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('L', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('M', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('N', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('O', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('P', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('Q', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('R', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('S', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('T', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('U', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('V', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('W', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('X', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('Y', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('Z', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('0', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('1', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('2', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('3', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('4', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('5', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('6', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('7', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('8', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
            Add('9', BarCodeHtmlHelper.DecodeString("", 2).ToCharArray());
        }
        /// <summary>
        /// Returns the stored pattern, or null when the key has no entry, which callers treat as
        /// "skip this character".
        /// </summary>
        public char[] this[char key]
        {
            get
            {
                if (ContainsKey(key))
                    return (char[])table[key];
                else
                    return null;
            }
        }
        private bool ContainsKey(char key)
        {
            key = key.ToString(CultureInfo.InvariantCulture).ToUpper()[0];
            return table.ContainsKey(key);
        }
    }
    /// <summary>
    /// Computes the check character: each digit's pattern yields two small values, the two sums are
    /// reduced modulo six, and the pair picks one cell of a 6×6 character grid.
    /// </summary>
    private class PatternEncoder
    {
        const int CODE_LEFT_GUARD_LENGTH = 4;
        const int ODD_LEFT_PARITY = 6;
        const int EVEN_LEFT_PARITY = 6;
        const int RIGHT_PARITY = 6;
        private static char[,] ShiftChar;
        private PatternEncoder()
        {
        }
        /// <summary>
        /// Fills the grid row by row with '0' to '9' and then 'A' to 'Z', so cell [r, c] holds the
        /// character at position r * 6 + c in that sequence.
        /// </summary>
        static PatternEncoder()
        {
            ShiftChar = new char[ODD_LEFT_PARITY, EVEN_LEFT_PARITY];
            ShiftChar[0, 0] = '0';
            ShiftChar[0, 1] = '1';
            ShiftChar[0, 2] = '2';
            ShiftChar[0, 3] = '3';
            ShiftChar[0, 4] = '4';
            ShiftChar[0, 5] = '5';
            ShiftChar[1, 0] = '6';
            ShiftChar[1, 1] = '7';
            ShiftChar[1, 2] = '8';
            ShiftChar[1, 3] = '9';
            ShiftChar[1, 4] = 'A';
            ShiftChar[1, 5] = 'B';
            ShiftChar[2, 0] = 'C';
            ShiftChar[2, 1] = 'D';
            ShiftChar[2, 2] = 'E';
            ShiftChar[2, 3] = 'F';
            ShiftChar[2, 4] = 'G';
            ShiftChar[2, 5] = 'H';
            ShiftChar[3, 0] = 'I';
            ShiftChar[3, 1] = 'J';
            ShiftChar[3, 2] = 'K';
            ShiftChar[3, 3] = 'L';
            ShiftChar[3, 4] = 'M';
            ShiftChar[3, 5] = 'N';
            ShiftChar[4, 0] = 'O';
            ShiftChar[4, 1] = 'P';
            ShiftChar[4, 2] = 'Q';
            ShiftChar[4, 3] = 'R';
            ShiftChar[4, 4] = 'S';
            ShiftChar[4, 5] = 'T';
            ShiftChar[5, 0] = 'U';
            ShiftChar[5, 1] = 'V';
            ShiftChar[5, 2] = 'W';
            ShiftChar[5, 3] = 'X';
            ShiftChar[5, 4] = 'Y';
            ShiftChar[5, 5] = 'Z';
        }
        public static string EncodeText(string pzn, PatternTable codetable)
        {
            IntList Leftsequence, Rightsequence;
            IntList newsequence, letters_sequence;
            char[] letter_code_seq = null;
            int i, j, LeftValue, RightValue, RightIndex, lSum, RSum;
            string functionReturnValue;
            // Any input other than exactly six digits yields an empty string rather than an
            // exception.
            if (CharValidator.IsNullOrEmpty(pzn))
                return "";
            if (pzn.Length != PZN_CODE_LENGTH)
                return "";
            if (!CharValidator.IsAllDigits(pzn))
                return "";

            Leftsequence = new IntList();
            Rightsequence = new IntList();

            for (i = 0; i < pzn.Length; i++)
            {
                letter_code_seq = codetable[pzn[i]];
                if (letter_code_seq == null)
                    continue;
                newsequence = new IntList();
                letters_sequence = new IntList();
                for (j = 0; j < letter_code_seq.Length; j++)
                {
                    newsequence.Add(toInt(letter_code_seq[j], true));
                    letters_sequence.Add(toInt(letter_code_seq[j], false));
                }
                // The weights are 4 >> j, that is 4, 2, 1 and then 0, so only the first three
                // pattern characters count and each value lies between 0 and 7.
                RightIndex = 2;
                LeftValue = 0;
                for (j = 0; j < newsequence.Count; j++)
                    LeftValue += ((int)Math.Pow(2, RightIndex) >> j) * newsequence.ValueAt(j);
                // Values of six or seven are reset to zero, keeping each digit's contribution
                // below six.
                if (LeftValue >= ODD_LEFT_PARITY)
                    LeftValue = 0;
                Leftsequence.Add(LeftValue);
                RightValue = 0;
                for (j = 0; j < letters_sequence.Count; j++)
                    RightValue += ((int)Math.Pow(2, RightIndex) >> j) * letters_sequence.ValueAt(j);
                if (RightValue >= RIGHT_PARITY)
                    RightValue = 0;
                Rightsequence.Add(RightValue);
            }

            lSum = 0;
            foreach (int num2 in Leftsequence)
                lSum += num2;
            RSum = 0;
            foreach (int k in Rightsequence)
                RSum += k;

            // Both sums are non-negative, so the remainders are already in the range toBit
            // accepts; the catch turns any exception into an empty check character.
            try
            {
                functionReturnValue = toBit(lSum % ODD_LEFT_PARITY, RSum % RIGHT_PARITY).ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                functionReturnValue = "";
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Maps a pattern character to 0 or 1: '3' gives 0 and '0' gives 1 in both modes; '1' gives
        /// 1 only when op is true and '2' gives 1 only when it is false. For a pattern such as
        /// "0123", op true gives 1,1,0,0 (value 6, reset to 0) and op false gives 1,0,1,0 (value
        /// 5).
        /// </summary>
        private static int toInt(char c, bool op)
        {
            if (c == '3')
                return 0;
            if (c == '0')
                return 1;
            if (op)
            {
                if (c == '1')
                    return 1;
                return 0;
            }
            if (c == '2')
                return 1;
            return 0;
        }
        /// <summary>
        /// Shifts both indices down by one, with zero wrapping to the last row or column; for
        /// example bit 0 and pos 2 select row 5, column 1, which is 'V'.
        /// </summary>
        private static char toBit(int bit, int pos)
        {
            int row, col;
            if (bit < 0 || pos < 0 || bit >= ODD_LEFT_PARITY || pos >= EVEN_LEFT_PARITY)
                throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", 10));
            if (bit == 0)
                row = ODD_LEFT_PARITY - 1;
            else
                row = bit - 1;
            if (pos == 0)
                col = EVEN_LEFT_PARITY - 1;
            else
                col = pos - 1;
            return ShiftChar[row, col];
        }
    }
    /// <summary>
    /// One replacement pair used by Decode: every From character is rewritten to To.
    /// </summary>
    struct CharMapping
    {
        public char From;
        public char To;
        public CharMapping(char from, char to)
        {
            this.From = from;
            this.To = to;
        }
    }
}
