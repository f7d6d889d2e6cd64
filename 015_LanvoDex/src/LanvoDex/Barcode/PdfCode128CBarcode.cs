/*
 * Builds a Code 128C barcode by packing each pair of decimal digits into one character, using a
 * symbol table that Initialize fills at construction. GetTextToEncode is the entry point: it
 * checks Text against the digit-pair pattern and picks ExtendedText or Text. When check digits are
 * enabled it calls CalculateCheckDigit, which weights each pair's value by its position, adds the
 * start symbol's value, reduces the sum modulo 103 and maps the result back to a table character
 * through GetSymbolByValue. CalculateCheckDigit overwrites Text with the packed characters, so
 * GetTextToEncode saves Text first and restores it afterwards. The isCheckDigitAdded flag stops
 * later calls from appending the check character again, and GetDataToEncode applies the same pair
 * packing to any string.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents the Code 128C unidimensional barcode.
    /// </summary>
    public class PdfCode128CBarcode : PdfUnidimensionalBarcode
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128CBarcode"/> class.
        /// </summary>
        public PdfCode128CBarcode()
            : base()
        {
            // The symbol table is filled here, and the text constructor chains through this one,
            // so the table exists before Text is first assigned.
            Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode128CBarcode"/> class.
        /// </summary>
        /// <param name="text">The Text.</param>
        public PdfCode128CBarcode(string text)
            : this()
        {
            // The text is stored as given. Validation happens only later, when GetTextToEncode
            // runs.
            this.Text = text;
        }
        #endregion

        #region Method Override
        /// <summary>
        /// Calculates the check digit.
        /// </summary>
        /// <returns>The Check Digit.</returns>
        protected internal override char[] CalculateCheckDigit()
        {
            // sum collects the weighted pair values, and str collects one packed character per
            // pair. If Text is empty the loop never runs, so str stays null and Text becomes null
            // at the end.
            int sum = 0;
            string data = this.Text;
            string str = null;

            // When check digits are disabled, the method returns null and leaves Text untouched.
            if (EnableCheckDigit)
            {
                if (data.Length % 2 == 1)
                {
                    // A leading zero keeps the numeric value and makes the length even. For
                    // example, "123" becomes "0123", which gives the pairs 01 and 23.
                    data = "0" + data;
                }
                for (int i = 0; i < data.Length; i += 2)
                {
                    // int.Parse throws on any non-digit character. Two digits give a value from 0
                    // to 99.
                    int nextTwoDigit = int.Parse(data.Substring(i, 2));
                    // The comparison is between a char and an int, so it matches by character
                    // code. For every value from 0 to 99 the table has an entry whose character
                    // code equals that value, so each pair finds a match.
                    foreach (DictionaryEntry item in BarcodeSymbols)
                    {
                        BarcodeSymbol code128 = (BarcodeSymbol)item.Value;
                        if (code128.GetSymbol() == nextTwoDigit)
                        {
                            // Each value is weighted by its 1-based pair position. For "1234" the
                            // sum is 12*1 + 34*2 = 80.
                            sum += code128.GetOffset() * (i / 2 + 1);
                            // Appending the character, not its number, builds the packed string,
                            // one character per pair.
                            str += code128.GetSymbol();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Returning null here is what GetTextToEncode checks for.
                return null;
            }
            // 105 is the value the table gives the start symbol 'þ'. Continuing the example, 80 +
            // 105 = 185, and 185 mod 103 = 82.
            sum += 105;
            sum %= 103;
            // The result is always between 0 and 102, and each value in that range has a table
            // entry. Value 82 maps to 'R'.
            char symbol = GetSymbolByValue(sum);
            // This is a side effect: Text now holds the packed characters (for "1234", the
            // characters with codes 12 and 34). Callers must restore Text themselves.
            Text = str;
            return new[] { symbol };
        }
        /// <summary>
        /// Validates the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        ///     <c>true</c> if the specified data is valid; otherwise, <c>false</c>.
        ///</returns>
        protected internal override bool Validate(string data)
        {
             // A new compiled Regex is built on every call from the pattern set in Initialize.
             Regex regex = new Regex(this.ValidatorExpression,RegexOptions.Compiled );
             MatchCollection matches = regex.Matches(data);
             // The count includes zero-length matches the pattern can produce. For "12" there is
             // one match "12" plus an empty match at the end, so the count 2 equals the length 2
             // and the method returns true.
             if (matches.Count == data.Length)
             {
                 return true;
             }
             else
             {
                 return false;
             }
        }
       /// <summary>
       /// Get Text To Encode
       /// </summary>
       /// <returns></returns>
        protected override string GetTextToEncode()
        {
            string text;
            string stringData = Text;

            // Only Text is validated; ExtendedText is not checked.
            if (!Validate(Text))
            {
                throw new PdfBarcodeException("Not a valid input string.");
            }

            // A non-empty ExtendedText takes precedence over Text. Trim strips '*' from both ends
            // only, so inner asterisks stay.
            if (ExtendedText.Equals(string.Empty))
            {
                text = Text.Trim(new char[] { '*' });
            }
            else
            {
                text = ExtendedText.Trim(new char[] { '*' });
            }

            // This early return makes repeated calls return the text without computing or
            // appending the check character again.
            if (isCheckDigitAdded || !EnableCheckDigit)
            {
                return text;
            }

            Char[] checkSums = CalculateCheckDigit();
            // CalculateCheckDigit returns null only when check digits are disabled, a case that
            // has already returned above.
            if (checkSums == null || checkSums.Length == 0)
            {
                return text;
            }

            // Both conditions are already known to hold here, so the check character is always
            // appended. For "1234" without ShowCheckDigit, the result is "1234R".
            if (EnableCheckDigit && !isCheckDigitAdded)
            {
                foreach (char checkSum in checkSums)
                {
                    text += checkSum.ToString();
                }
            }

            if (ShowCheckDigit && !isCheckDigitAdded)
            {
                // This compares the last character of the result with the last check character.
                if (text[text.Length - 1] != checkSums[checkSums.Length - 1])
                {
                    foreach (char checkSum in checkSums)
                    {
                        text += checkSum.ToString();
                    }
                }
                isCheckDigitAdded = true;
                if (ExtendedText.Equals(string.Empty))
                {
                    // Text still holds the packed pairs at this point, so the result becomes those
                    // characters plus the check character. For "1234" that is the characters with
                    // codes 12 and 34 followed by 'R'.
                    text = Text;
                    foreach (char checkSum in checkSums)
                    {
                        text += checkSum.ToString();
                    }
                }
            }

            // Restores the caller's text, undoing the overwrite done by CalculateCheckDigit.
            Text = stringData;
            // With ShowCheckDigit, the check character also becomes part of the visible Text. For
            // example, "1234" becomes "1234R".
            if (ShowCheckDigit)
            {
                foreach (char checkSum in checkSums)
                {
                    Text += checkSum.ToString();
                }
            }
            isCheckDigitAdded = true;
            return text;
        }
        /// <summary>
        /// Get Data To Encode
        /// </summary>
        /// <param name="originalData"></param>
        /// <returns></returns>
        protected string GetDataToEncode(string originalData)
        {
            int i = 0;
            StringBuilder barcodeData = new StringBuilder();
            string data = originalData;
            // Uses the same zero padding as CalculateCheckDigit, so the pairs line up the same
            // way.
            if (originalData.Length % 2 == 1)
            {
                data = "0" + data;
            }
            while (i < data.Length)
            {
                // Each pair becomes the character whose code equals the pair value, which is a key
                // in BarcodeSymbols. For example, "123" becomes "0123", which gives '\x01' and
                // '\x17'. int.Parse throws on non-digits.
                char encodeCharPair = (char)int.Parse(data.Substring(i, 2));
                barcodeData.Append(encodeCharPair);
                i += 2;
            }
            // The result has half the length of the padded input.
            return barcodeData.ToString();
        }


        #endregion

        #region Private Methods
        private void Initialize()
        {
            // The start symbol's table value of 105 is the constant added in CalculateCheckDigit.
            this.StartSymbol = 'þ';
            this.StopSymbol = 'ÿ';
            // Validate uses this pattern of repeated digit pairs.
            this.ValidatorExpression = "([0-9][0-9])*";
            // Each entry holds a character, a value used for the checksum and a width array. For
            // keys 0x00 to 0x63 the character code equals the value, so a pair's number serves
            // both as lookup key and as checksum value.
            this.BarcodeSymbols['\x00'] = new BarcodeSymbol(Convert.ToChar(0x00), 0, new byte[] { 2, 1, 2, 2, 2, 2 });
            this.BarcodeSymbols['\x01'] = new BarcodeSymbol(Convert.ToChar(0x01), 1, new byte[] { 2, 2, 2, 1, 2, 2 });
            this.BarcodeSymbols['\x02'] = new BarcodeSymbol(Convert.ToChar(0x02), 2, new byte[] { 2, 2, 2, 2, 2, 1 });
            this.BarcodeSymbols['\x03'] = new BarcodeSymbol(Convert.ToChar(0x03), 3, new byte[] { 1, 2, 1, 2, 2, 3 });
            this.BarcodeSymbols['\x04'] = new BarcodeSymbol(Convert.ToChar(0x04), 4, new byte[] { 1, 2, 1, 3, 2, 2 });
            this.BarcodeSymbols['\x05'] = new BarcodeSymbol(Convert.ToChar(0x05), 5, new byte[] { 1, 3, 1, 2, 2, 2 });
            this.BarcodeSymbols['\x06'] = new BarcodeSymbol(Convert.ToChar(0x06), 6, new byte[] { 1, 2, 2, 2, 1, 3 });
            this.BarcodeSymbols['\x07'] = new BarcodeSymbol(Convert.ToChar(0x07), 7, new byte[] { 1, 2, 2, 3, 1, 2 });
            this.BarcodeSymbols['\x08'] = new BarcodeSymbol(Convert.ToChar(0x08), 8, new byte[] { 1, 3, 2, 2, 1, 2 });
            this.BarcodeSymbols['\x09'] = new BarcodeSymbol(Convert.ToChar(0x09), 9, new byte[] { 2, 2, 1, 2, 1, 3 });
            this.BarcodeSymbols['\x0a'] = new BarcodeSymbol(Convert.ToChar(0x0a), 10, new byte[] { 2, 2, 1, 3, 1, 2 });
            this.BarcodeSymbols['\x0b'] = new BarcodeSymbol(Convert.ToChar(0x0b), 11, new byte[] { 2, 3, 1, 2, 1, 2 });
            this.BarcodeSymbols['\x0c'] = new BarcodeSymbol(Convert.ToChar(0x0c), 12, new byte[] { 1, 1, 2, 2, 3, 2 });
            this.BarcodeSymbols['\x0d'] = new BarcodeSymbol(Convert.ToChar(0x0d), 13, new byte[] { 1, 2, 2, 1, 3, 2 });
            this.BarcodeSymbols['\x0e'] = new BarcodeSymbol(Convert.ToChar(0x0e), 14, new byte[] { 1, 2, 2, 2, 3, 1 });
            this.BarcodeSymbols['\x0f'] = new BarcodeSymbol(Convert.ToChar(0x0f), 15, new byte[] { 1, 1, 3, 2, 2, 2 });
            this.BarcodeSymbols['\x10'] = new BarcodeSymbol(Convert.ToChar(0x10), 16, new byte[] { 1, 2, 3, 1, 2, 2 });
            this.BarcodeSymbols['\x11'] = new BarcodeSymbol(Convert.ToChar(0x11), 17, new byte[] { 1, 2, 3, 2, 2, 1 });
            this.BarcodeSymbols['\x12'] = new BarcodeSymbol(Convert.ToChar(0x12), 18, new byte[] { 2, 2, 3, 2, 1, 1 });
            this.BarcodeSymbols['\x13'] = new BarcodeSymbol(Convert.ToChar(0x13), 19, new byte[] { 2, 2, 1, 1, 3, 2 });
            this.BarcodeSymbols['\x14'] = new BarcodeSymbol(Convert.ToChar(0x14), 20, new byte[] { 2, 2, 1, 2, 3, 1 });
            this.BarcodeSymbols['\x15'] = new BarcodeSymbol(Convert.ToChar(0x15), 21, new byte[] { 2, 1, 3, 2, 1, 2 });
            this.BarcodeSymbols['\x16'] = new BarcodeSymbol(Convert.ToChar(0x16), 22, new byte[] { 2, 2, 3, 1, 1, 2 });
            this.BarcodeSymbols['\x17'] = new BarcodeSymbol(Convert.ToChar(0x17), 23, new byte[] { 3, 1, 2, 1, 3, 1 });
            this.BarcodeSymbols['\x18'] = new BarcodeSymbol(Convert.ToChar(0x18), 24, new byte[] { 3, 1, 1, 2, 2, 2 });
            this.BarcodeSymbols['\x19'] = new BarcodeSymbol(Convert.ToChar(0x19), 25, new byte[] { 3, 2, 1, 1, 2, 2 });
            this.BarcodeSymbols['\x1a'] = new BarcodeSymbol(Convert.ToChar(0x1a), 26, new byte[] { 3, 2, 1, 2, 2, 1 });
            this.BarcodeSymbols['\x1b'] = new BarcodeSymbol(Convert.ToChar(0x1b), 27, new byte[] { 3, 1, 2, 2, 1, 2 });
            this.BarcodeSymbols['\x1c'] = new BarcodeSymbol(Convert.ToChar(0x1c), 28, new byte[] { 3, 2, 2, 1, 1, 2 });
            this.BarcodeSymbols['\x1d'] = new BarcodeSymbol(Convert.ToChar(0x1d), 29, new byte[] { 3, 2, 2, 2, 1, 1 });
            this.BarcodeSymbols['\x1e'] = new BarcodeSymbol(Convert.ToChar(0x1e), 30, new byte[] { 2, 1, 2, 1, 2, 3 });
            this.BarcodeSymbols['\x1f'] = new BarcodeSymbol(Convert.ToChar(0x1f), 31, new byte[] { 2, 1, 2, 3, 2, 1 });
            this.BarcodeSymbols[' '] = new BarcodeSymbol(Convert.ToChar(0x20), 32, new byte[] { 2, 3, 2, 1, 2, 1 });
            this.BarcodeSymbols['!'] = new BarcodeSymbol(Convert.ToChar(0x21), 33, new byte[] { 1, 1, 1, 3, 2, 3 });
            this.BarcodeSymbols['\"'] = new BarcodeSymbol(Convert.ToChar(0x22), 34, new byte[] { 1, 3, 1, 1, 2, 3 });
            this.BarcodeSymbols['#'] = new BarcodeSymbol(Convert.ToChar(0x23), 35, new byte[] { 1, 3, 1, 3, 2, 1 });
            this.BarcodeSymbols['$'] = new BarcodeSymbol(Convert.ToChar(0x24), 36, new byte[] { 1, 1, 2, 3, 1, 3 });
            this.BarcodeSymbols['%'] = new BarcodeSymbol(Convert.ToChar(0x25), 37, new byte[] { 1, 3, 2, 1, 1, 3 });
            this.BarcodeSymbols['&'] = new BarcodeSymbol(Convert.ToChar(0x26), 38, new byte[] { 1, 3, 2, 3, 1, 1 });
            this.BarcodeSymbols['\''] = new BarcodeSymbol(Convert.ToChar(0x27), 39, new byte[] { 2, 1, 1, 3, 1, 3 });
            this.BarcodeSymbols['('] = new BarcodeSymbol(Convert.ToChar(0x28), 40, new byte[] { 2, 3, 1, 1, 1, 3 });
            this.BarcodeSymbols[')'] = new BarcodeSymbol(Convert.ToChar(0x29), 41, new byte[] { 2, 3, 1, 3, 1, 1 });
            this.BarcodeSymbols['*'] = new BarcodeSymbol(Convert.ToChar(0x2a), 42, new byte[] { 1, 1, 2, 1, 3, 3 });
            this.BarcodeSymbols['+'] = new BarcodeSymbol(Convert.ToChar(0x2b), 43, new byte[] { 1, 1, 2, 3, 3, 1 });
            this.BarcodeSymbols[','] = new BarcodeSymbol(Convert.ToChar(0x2c), 44, new byte[] { 1, 3, 2, 1, 3, 1 });
            this.BarcodeSymbols['-'] = new BarcodeSymbol(Convert.ToChar(0x2d), 45, new byte[] { 1, 1, 3, 1, 2, 3 });
            this.BarcodeSymbols['.'] = new BarcodeSymbol(Convert.ToChar(0x2e), 46, new byte[] { 1, 1, 3, 3, 2, 1 });
            this.BarcodeSymbols['/'] = new BarcodeSymbol(Convert.ToChar(0x2f), 47, new byte[] { 1, 3, 3, 1, 2, 1 });
            this.BarcodeSymbols['0'] = new BarcodeSymbol(Convert.ToChar(0x30), 48, new byte[] { 3, 1, 3, 1, 2, 1 });
            this.BarcodeSymbols['1'] = new BarcodeSymbol(Convert.ToChar(0x31), 49, new byte[] { 2, 1, 1, 3, 3, 1 });
            this.BarcodeSymbols['2'] = new BarcodeSymbol(Convert.ToChar(0x32), 50, new byte[] { 2, 3, 1, 1, 3, 1 });
            this.BarcodeSymbols['3'] = new BarcodeSymbol(Convert.ToChar(0x33), 51, new byte[] { 2, 1, 3, 1, 1, 3 });
            this.BarcodeSymbols['4'] = new BarcodeSymbol(Convert.ToChar(0x34), 52, new byte[] { 2, 1, 3, 3, 1, 1 });
            this.BarcodeSymbols['5'] = new BarcodeSymbol(Convert.ToChar(0x35), 53, new byte[] { 2, 1, 3, 1, 3, 1 });
            this.BarcodeSymbols['6'] = new BarcodeSymbol(Convert.ToChar(0x36), 54, new byte[] { 3, 1, 1, 1, 2, 3 });
            this.BarcodeSymbols['7'] = new BarcodeSymbol(Convert.ToChar(0x37), 55, new byte[] { 3, 1, 1, 3, 2, 1 });
            this.BarcodeSymbols['8'] = new BarcodeSymbol(Convert.ToChar(0x38), 56, new byte[] { 3, 3, 1, 1, 2, 1 });
            this.BarcodeSymbols['9'] = new BarcodeSymbol(Convert.ToChar(0x39), 57, new byte[] { 3, 1, 2, 1, 1, 3 });
            this.BarcodeSymbols[':'] = new BarcodeSymbol(Convert.ToChar(0x3a), 58, new byte[] { 3, 1, 2, 3, 1, 1 });
            this.BarcodeSymbols[';'] = new BarcodeSymbol(Convert.ToChar(0x3b), 59, new byte[] { 3, 3, 2, 1, 1, 1 });
            this.BarcodeSymbols['<'] = new BarcodeSymbol(Convert.ToChar(0x3c), 60, new byte[] { 3, 1, 4, 1, 1, 1 });
            this.BarcodeSymbols['='] = new BarcodeSymbol(Convert.ToChar(0x3d), 61, new byte[] { 2, 2, 1, 4, 1, 1 });
            this.BarcodeSymbols['>'] = new BarcodeSymbol(Convert.ToChar(0x3e), 62, new byte[] { 4, 3, 1, 1, 1, 1 });
            this.BarcodeSymbols['?'] = new BarcodeSymbol(Convert.ToChar(0x3f), 63, new byte[] { 1, 1, 1, 2, 2, 4 });
            this.BarcodeSymbols['@'] = new BarcodeSymbol(Convert.ToChar(0x40), 64, new byte[] { 1, 1, 1, 4, 2, 2 });
            this.BarcodeSymbols['A'] = new BarcodeSymbol(Convert.ToChar(0x41), 65, new byte[] { 1, 2, 1, 1, 2, 4 });
            this.BarcodeSymbols['B'] = new BarcodeSymbol(Convert.ToChar(0x42), 66, new byte[] { 1, 2, 1, 4, 2, 1 });
            this.BarcodeSymbols['C'] = new BarcodeSymbol(Convert.ToChar(0x43), 67, new byte[] { 1, 4, 1, 1, 2, 2 });
            this.BarcodeSymbols['D'] = new BarcodeSymbol(Convert.ToChar(0x44), 68, new byte[] { 1, 4, 1, 2, 2, 1 });
            this.BarcodeSymbols['E'] = new BarcodeSymbol(Convert.ToChar(0x45), 69, new byte[] { 1, 1, 2, 2, 1, 4 });
            this.BarcodeSymbols['F'] = new BarcodeSymbol(Convert.ToChar(0x46), 70, new byte[] { 1, 1, 2, 4, 1, 2 });
            this.BarcodeSymbols['G'] = new BarcodeSymbol(Convert.ToChar(0x47), 71, new byte[] { 1, 2, 2, 1, 1, 4 });
            this.BarcodeSymbols['H'] = new BarcodeSymbol(Convert.ToChar(0x48), 72, new byte[] { 1, 2, 2, 4, 1, 1 });
            this.BarcodeSymbols['I'] = new BarcodeSymbol(Convert.ToChar(0x49), 73, new byte[] { 1, 4, 2, 1, 1, 2 });
            this.BarcodeSymbols['J'] = new BarcodeSymbol(Convert.ToChar(0x4a), 74, new byte[] { 1, 4, 2, 2, 1, 1 });
            this.BarcodeSymbols['K'] = new BarcodeSymbol(Convert.ToChar(0x4b), 75, new byte[] { 2, 4, 1, 2, 1, 1 });
            this.BarcodeSymbols['L'] = new BarcodeSymbol(Convert.ToChar(0x4c), 76, new byte[] { 2, 2, 1, 1, 1, 4 });
            this.BarcodeSymbols['M'] = new BarcodeSymbol(Convert.ToChar(0x4d), 77, new byte[] { 4, 1, 3, 1, 1, 1 });
            this.BarcodeSymbols['N'] = new BarcodeSymbol(Convert.ToChar(0x4e), 78, new byte[] { 2, 4, 1, 1, 1, 2 });
            this.BarcodeSymbols['O'] = new BarcodeSymbol(Convert.ToChar(0x4f), 79, new byte[] { 1, 3, 4, 1, 1, 1 });
            this.BarcodeSymbols['P'] = new BarcodeSymbol(Convert.ToChar(0x50), 80, new byte[] { 1, 1, 1, 2, 4, 2 });
            this.BarcodeSymbols['Q'] = new BarcodeSymbol(Convert.ToChar(0x51), 81, new byte[] { 1, 2, 1, 1, 4, 2 });
            this.BarcodeSymbols['R'] = new BarcodeSymbol(Convert.ToChar(0x52), 82, new byte[] { 1, 2, 1, 2, 4, 1 });
            this.BarcodeSymbols['S'] = new BarcodeSymbol(Convert.ToChar(0x53), 83, new byte[] { 1, 1, 4, 2, 1, 2 });
            this.BarcodeSymbols['T'] = new BarcodeSymbol(Convert.ToChar(0x54), 84, new byte[] { 1, 2, 4, 1, 1, 2 });
            this.BarcodeSymbols['U'] = new BarcodeSymbol(Convert.ToChar(0x55), 85, new byte[] { 1, 2, 4, 2, 1, 1 });
            this.BarcodeSymbols['V'] = new BarcodeSymbol(Convert.ToChar(0x56), 86, new byte[] { 4, 1, 1, 2, 1, 2 });
            this.BarcodeSymbols['W'] = new BarcodeSymbol(Convert.ToChar(0x57), 87, new byte[] { 4, 2, 1, 1, 1, 2 });
            this.BarcodeSymbols['X'] = new BarcodeSymbol(Convert.ToChar(0x58), 88, new byte[] { 4, 2, 1, 2, 1, 1 });
            this.BarcodeSymbols['Y'] = new BarcodeSymbol(Convert.ToChar(0x59), 89, new byte[] { 2, 1, 2, 1, 4, 1 });
            this.BarcodeSymbols['Z'] = new BarcodeSymbol(Convert.ToChar(0x5a), 90, new byte[] { 2, 1, 4, 1, 2, 1 });
            this.BarcodeSymbols['['] = new BarcodeSymbol(Convert.ToChar(0x5b), 91, new byte[] { 4, 1, 2, 1, 2, 1 });
            this.BarcodeSymbols['\\'] = new BarcodeSymbol(Convert.ToChar(0x5c), 92, new byte[] { 1, 1, 1, 1, 4, 3 });
            this.BarcodeSymbols[']'] = new BarcodeSymbol(Convert.ToChar(0x5d), 93, new byte[] { 1, 1, 1, 3, 4, 1 });
            this.BarcodeSymbols['^'] = new BarcodeSymbol(Convert.ToChar(0x5e), 94, new byte[] { 1, 3, 1, 1, 4, 1 });
            this.BarcodeSymbols['_'] = new BarcodeSymbol(Convert.ToChar(0x5f), 95, new byte[] { 1, 1, 4, 1, 1, 3 });
            this.BarcodeSymbols['`'] = new BarcodeSymbol(Convert.ToChar(0x60), 96, new byte[] { 1, 1, 4, 3, 1, 1 });
            this.BarcodeSymbols['a'] = new BarcodeSymbol(Convert.ToChar(0x61), 97, new byte[] { 4, 1, 1, 1, 1, 3 });
            this.BarcodeSymbols['b'] = new BarcodeSymbol(Convert.ToChar(0x62), 98, new byte[] { 4, 1, 1, 3, 1, 1 });
            this.BarcodeSymbols['c'] = new BarcodeSymbol(Convert.ToChar(0x63), 99, new byte[] { 1, 1, 3, 1, 4, 1 });
            // These three entries carry values 100 to 102 under characters outside the 0x00 to
            // 0x63 range. Together with the first hundred entries, they give GetSymbolByValue a
            // match for every possible check result.
            this.BarcodeSymbols['ð'] = new BarcodeSymbol('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
            this.BarcodeSymbols['ú'] = new BarcodeSymbol('ú', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
            this.BarcodeSymbols['û'] = new BarcodeSymbol('û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
            // Value 105 lies outside the 0 to 102 range of check results, so it never collides
            // with them.
            this.BarcodeSymbols['þ'] = new BarcodeSymbol('þ', 105, new byte[] { 2, 1, 1, 2, 3, 2 });
            // The value -1 means GetSymbolByValue never returns the stop symbol for a non-negative
            // sum. Its width array has seven elements, while every other entry has six.
            this.BarcodeSymbols['ÿ'] = new BarcodeSymbol('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }
        /// <summary>
        /// Gets the symbol whose value matches the specified one.
        /// </summary>
        /// <param name="value">The symbol value.</param>
        /// <returns>The matching symbol, or '\0' when none matches.</returns>
        private char GetSymbolByValue(int value)
        {
            // This is a linear search through the table. The values in the table are distinct, so
            // the enumeration order does not change the result.
            foreach (DictionaryEntry item in this.BarcodeSymbols)
            {
                BarcodeSymbol code128 = (BarcodeSymbol)item.Value;
                if (code128.GetOffset() == value)
                {
                    return code128.GetSymbol();
                }
            }
            // No entry has the value 103 or 104, for example, so those values fall through to
            // '\0'.
            return '\0';
        }
        #endregion
    }
}
