/*
 * Extends the Code 93 barcode so that any ASCII character from 0 to 127 can be encoded. Each input
 * character is rewritten as one or two base Code 93 symbols through a lookup table. The rewritten
 * string is kept in ExtendedText, and the check characters are computed from it. Initialize must
 * run before any expansion, because it builds the table that the constructor and fillExtendedText
 * read. CalculateCheckDigit refreshes ExtendedText from Text and then hands the weighted checksum
 * work to GetCheckSumSymbols.
 */
using System;
using System.Collections;
using System.Text;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represent a extended Code 93 barcode.
    /// Extended Code 93 could encode text from 0 to 127 ASCII characters.
    /// </summary>
    public class PdfCode93ExtendedBarcode : PdfCode93Barcode
    {
        #region Private Field

        private byte _startPattern;
        private string _validatorExpression;
        private float _barWidth;
        private int _quietZone;
        private string[] _codeRepresentation;

        /// <summary>
        /// Maps each char from '\x00' to '\x7f' to a char[] of base symbols. The array holds one
        /// symbol for digits, uppercase letters and space, and two symbols (a shift char plus a
        /// letter) for everything else. Chars with no entry give null on lookup.
        /// </summary>
        private Hashtable _extendedCodeHashtable = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance for Code93ExtendedBarcode class
        /// </summary>
        public PdfCode93ExtendedBarcode()
            : base()
        {
            // Builds the expansion table. The text constructor chains through this one, so the
            // table exists before it is read.
            this.Initialize();
        }

        /// <summary>
        /// Initialize a new instance for Code93ExtendBarcode class with the
        /// specified text.
        /// </summary>
        /// <param name="text"></param>
        public PdfCode93ExtendedBarcode(string text)
            : this()
        {
            // Expands text one char at a time. For example, "a1" becomes "þA1" ('a' maps to
            // 'þ','A' and '1' maps to itself). Chars above '\x7f' have no table entry and are
            // dropped without error. A null text throws at text.Length.
            StringBuilder extendedText = new StringBuilder();

            int j = 0;
            while (j < text.Length)
            {
                char[] extendedItem = (char[])_extendedCodeHashtable[text[j]];
                if (extendedItem == null)
                {
                    j++;
                    continue;
                }
                for (int i = 0; i < extendedItem.Length; i++)
                {
                    extendedText.Append(extendedItem[i]);
                }
                j++;
            }

            // ExtendedText is set before Text. fillExtendedText rebuilds the same value later from
            // Text, so the two stay consistent.
            ExtendedText = extendedText.ToString();
            Text = text;
        }

        #endregion

        #region Event

        #endregion

        #region Property


        #endregion

        #region Methods

        /// <summary>
        /// Calculate the check digits of the barcode text.
        /// Returns the check digits, or null if check digits are disabled.
        /// </summary>
        /// <returns></returns>
        protected internal override char[] CalculateCheckDigit()
        {
            // When check digits are disabled, the method returns null before ExtendedText is
            // refreshed.
            if (!EnableCheckDigit)
                return null;
            int i;
            int result = 0;
            // Rebuilds ExtendedText from the current Text. Any change to Text made after
            // construction is then reflected in the checksum.
            fillExtendedText();
            string barcodeText = Text;

            // This falls back to the raw Text only when the expansion is empty. That happens when
            // Text is empty or holds only chars above '\x7f'.
            if (!String.IsNullOrEmpty(ExtendedText))
            {
                barcodeText = ExtendedText;
            }


            for (i = 0; i < barcodeText.Length; i++)
            {
                char symChar = barcodeText[i];

                // Looks up each symbol's CodeEntry. A char that is not a key in BarcodeSymbols
                // yields null here, and the following Width() call then throws.
                CodeEntry code93Symbol = BarcodeSymbols[symChar] as CodeEntry;
                result += code93Symbol.Width();
            }
            // The check symbols are computed from ExtendedText alone, not from the local
            // barcodeText chosen above.
            return GetCheckSumSymbols();
        }

        /// <summary>
        /// Returns two check chars. Index 0 comes from a mod-47 sum with weights cycling 1 to 20.
        /// Index 1 comes from a mod-47 sum with weights cycling 1 to 15, taken over the text plus
        /// the first check char. Width() is used as the numeric value of a symbol. If no symbol
        /// matches a sum, that array slot stays '\0'.
        /// </summary>
        protected internal char[] GetCheckSumSymbols()
        {
            string barcodeText = ExtendedText;
            char[] symbols = new char[2];

            // get the large check symbol
            int result = 0;
            string barcodeTest = barcodeText;
            int weight, bcLength;
            // Weights start at 1 on the rightmost char and rise leftward. weight % 20 maps 20 to
            // 20 and 21 back to 1. For example, if the last two symbols had values 10 and 11, the
            // sum would start at 11*1 + 10*2 = 31.
            for (weight = 1, bcLength = barcodeTest.Length; weight <= bcLength; weight++)
            {
                CodeEntry c93s = BarcodeSymbols[barcodeTest[bcLength - weight]] as CodeEntry;
                result += c93s.Width() * ((weight % 20) == 0 ? 20 : weight % 20);
            }
            // Reduces the sum to the range 0 to 46, so it can be matched against a symbol value.
            result %= 47;
            char largeCheckChar = ' ';
            // Searches for the symbol whose value equals the sum. Hashtable order is unspecified,
            // so if two entries shared a value, either one could be chosen.
            foreach (DictionaryEntry cw in BarcodeSymbols)
            {
                CodeEntry c93s = cw.Value as CodeEntry;
                if (c93s.Width() == result)
                {
                    largeCheckChar = c93s.SymChar();
                    // Appending the first check char is needed because the second sum must weight
                    // it as the new rightmost symbol. If it is not appended, the second check char
                    // changes.
                    barcodeText += largeCheckChar;
                    symbols[0] = largeCheckChar;
                    break;
                }
            }


            // get the small check symbol
            result = 0;
            barcodeTest = barcodeText;

            for (weight = 1, bcLength = barcodeTest.Length; weight <= bcLength; weight++)
            {
                CodeEntry c93s = BarcodeSymbols[barcodeTest[bcLength - weight]] as CodeEntry;
                // This uses the same scheme as the first sum but with a 15-cycle: weight 15 stays
                // 15 and weight 16 becomes 1.
                result += c93s.Width() * ((weight % 15) == 0 ? 15 : weight % 15);
            }
            result %= 47;

            char sCheckChar = ' ';
            foreach (DictionaryEntry cw in BarcodeSymbols)
            {
                CodeEntry c93s = cw.Value as CodeEntry;
                if (c93s.Width() == result)
                {
                    sCheckChar = c93s.SymChar();
                    symbols[1] = sCheckChar;
                    break;
                }
            }
            return symbols;
        }

        #region private methods

        /// <summary>
        /// Sets the symbol set, the validation pattern and the extended table, in that order. This
        /// runs from the parameterless constructor.
        /// </summary>
        private void Initialize()
        {
            InitializeSymbols();
            // The pattern allows word characters, period, space and hyphen, from 1 to 43 chars in
            // total.
            ValidatorExpression = @"^[\w. -]{1,43}$";

            _extendedCodeHashtable = new Hashtable();
            // The prefix chars 'ü', 'û', 'ý' and 'þ' are combined with a letter so that chars
            // outside the base set can be encoded. Only space, '0' to '9' and 'A' to 'Z' map to a
            // single symbol. For example, '\x7f' expands to "üT".
            _extendedCodeHashtable['\x00'] = new char[] { 'ü', 'U' };
            _extendedCodeHashtable['\x01'] = new char[] { 'û', 'A' };
            _extendedCodeHashtable['\x02'] = new char[] { 'û', 'B' };
            _extendedCodeHashtable['\x03'] = new char[] { 'û', 'C' };
            _extendedCodeHashtable['\x04'] = new char[] { 'û', 'D' };
            _extendedCodeHashtable['\x05'] = new char[] { 'û', 'E' };
            _extendedCodeHashtable['\x06'] = new char[] { 'û', 'F' };
            _extendedCodeHashtable['\x07'] = new char[] { 'û', 'G' };
            _extendedCodeHashtable['\x08'] = new char[] { 'û', 'H' };
            _extendedCodeHashtable['\x09'] = new char[] { 'û', 'I' };
            _extendedCodeHashtable['\x0a'] = new char[] { 'û', 'J' };
            _extendedCodeHashtable['\x0b'] = new char[] { 'û', 'K' };
            _extendedCodeHashtable['\x0c'] = new char[] { 'û', 'L' };
            _extendedCodeHashtable['\x0d'] = new char[] { 'û', 'M' };
            _extendedCodeHashtable['\x0e'] = new char[] { 'û', 'N' };
            _extendedCodeHashtable['\x0f'] = new char[] { 'û', 'O' };
            _extendedCodeHashtable['\x10'] = new char[] { 'û', 'P' };
            _extendedCodeHashtable['\x11'] = new char[] { 'û', 'Q' };
            _extendedCodeHashtable['\x12'] = new char[] { 'û', 'R' };
            _extendedCodeHashtable['\x13'] = new char[] { 'û', 'S' };
            _extendedCodeHashtable['\x14'] = new char[] { 'û', 'T' };
            _extendedCodeHashtable['\x15'] = new char[] { 'û', 'U' };
            _extendedCodeHashtable['\x16'] = new char[] { 'û', 'V' };
            _extendedCodeHashtable['\x17'] = new char[] { 'û', 'W' };
            _extendedCodeHashtable['\x18'] = new char[] { 'û', 'X' };
            _extendedCodeHashtable['\x19'] = new char[] { 'û', 'Y' };
            _extendedCodeHashtable['\x1a'] = new char[] { 'û', 'Z' };
            _extendedCodeHashtable['\x1b'] = new char[] { 'ü', 'A' };
            _extendedCodeHashtable['\x1c'] = new char[] { 'ü', 'B' };
            _extendedCodeHashtable['\x1d'] = new char[] { 'ü', 'C' };
            _extendedCodeHashtable['\x1e'] = new char[] { 'ü', 'D' };
            _extendedCodeHashtable['\x1f'] = new char[] { 'ü', 'E' };
            _extendedCodeHashtable['\x20'] = new char[] { ' ' };
            _extendedCodeHashtable['\x21'] = new char[] { 'ý', 'A' };
            _extendedCodeHashtable['\x22'] = new char[] { 'ý', 'B' };
            _extendedCodeHashtable['\x23'] = new char[] { 'ý', 'C' };
            _extendedCodeHashtable['\x24'] = new char[] { 'ý', 'D' };
            _extendedCodeHashtable['\x25'] = new char[] { 'ý', 'E' };
            _extendedCodeHashtable['\x26'] = new char[] { 'ý', 'F' };
            _extendedCodeHashtable['\x27'] = new char[] { 'ý', 'G' };
            _extendedCodeHashtable['\x28'] = new char[] { 'ý', 'H' };
            _extendedCodeHashtable['\x29'] = new char[] { 'ý', 'I' };
            _extendedCodeHashtable['\x2a'] = new char[] { 'ý', 'J' };
            _extendedCodeHashtable['\x2b'] = new char[] { 'ý', 'K' };
            _extendedCodeHashtable['\x2c'] = new char[] { 'ý', 'L' };
            _extendedCodeHashtable['\x2d'] = new char[] { 'ý', 'M' };
            _extendedCodeHashtable['\x2e'] = new char[] { 'ý', 'N' };
            _extendedCodeHashtable['\x2f'] = new char[] { 'ý', 'O' };
            _extendedCodeHashtable['\x30'] = new char[] { '0' };
            _extendedCodeHashtable['\x31'] = new char[] { '1' };
            _extendedCodeHashtable['\x32'] = new char[] { '2' };
            _extendedCodeHashtable['\x33'] = new char[] { '3' };
            _extendedCodeHashtable['\x34'] = new char[] { '4' };
            _extendedCodeHashtable['\x35'] = new char[] { '5' };
            _extendedCodeHashtable['\x36'] = new char[] { '6' };
            _extendedCodeHashtable['\x37'] = new char[] { '7' };
            _extendedCodeHashtable['\x38'] = new char[] { '8' };
            _extendedCodeHashtable['\x39'] = new char[] { '9' };
            _extendedCodeHashtable['\x3a'] = new char[] { 'ý', 'Z' };
            _extendedCodeHashtable['\x3b'] = new char[] { 'ü', 'F' };
            _extendedCodeHashtable['\x3c'] = new char[] { 'ü', 'G' };
            _extendedCodeHashtable['\x3d'] = new char[] { 'ü', 'H' };
            _extendedCodeHashtable['\x3e'] = new char[] { 'ü', 'I' };
            _extendedCodeHashtable['\x3f'] = new char[] { 'ü', 'J' };
            _extendedCodeHashtable['\x40'] = new char[] { 'ü', 'V' };
            _extendedCodeHashtable['\x41'] = new char[] { 'A' };
            _extendedCodeHashtable['\x42'] = new char[] { 'B' };
            _extendedCodeHashtable['\x43'] = new char[] { 'C' };
            _extendedCodeHashtable['\x44'] = new char[] { 'D' };
            _extendedCodeHashtable['\x45'] = new char[] { 'E' };
            _extendedCodeHashtable['\x46'] = new char[] { 'F' };
            _extendedCodeHashtable['\x47'] = new char[] { 'G' };
            _extendedCodeHashtable['\x48'] = new char[] { 'H' };
            _extendedCodeHashtable['\x49'] = new char[] { 'I' };
            _extendedCodeHashtable['\x4a'] = new char[] { 'J' };
            _extendedCodeHashtable['\x4b'] = new char[] { 'K' };
            _extendedCodeHashtable['\x4c'] = new char[] { 'L' };
            _extendedCodeHashtable['\x4d'] = new char[] { 'M' };
            _extendedCodeHashtable['\x4e'] = new char[] { 'N' };
            _extendedCodeHashtable['\x4f'] = new char[] { 'O' };
            _extendedCodeHashtable['\x50'] = new char[] { 'P' };
            _extendedCodeHashtable['\x51'] = new char[] { 'Q' };
            _extendedCodeHashtable['\x52'] = new char[] { 'R' };
            _extendedCodeHashtable['\x53'] = new char[] { 'S' };
            _extendedCodeHashtable['\x54'] = new char[] { 'T' };
            _extendedCodeHashtable['\x55'] = new char[] { 'U' };
            _extendedCodeHashtable['\x56'] = new char[] { 'V' };
            _extendedCodeHashtable['\x57'] = new char[] { 'W' };
            _extendedCodeHashtable['\x58'] = new char[] { 'X' };
            _extendedCodeHashtable['\x59'] = new char[] { 'Y' };
            _extendedCodeHashtable['\x5a'] = new char[] { 'Z' };
            _extendedCodeHashtable['\x5b'] = new char[] { 'ü', 'K' };
            _extendedCodeHashtable['\x5c'] = new char[] { 'ü', 'L' };
            _extendedCodeHashtable['\x5d'] = new char[] { 'ü', 'M' };
            _extendedCodeHashtable['\x5e'] = new char[] { 'ü', 'N' };
            _extendedCodeHashtable['\x5f'] = new char[] { 'ü', 'O' };
            _extendedCodeHashtable['\x60'] = new char[] { 'ü', 'W' };
            _extendedCodeHashtable['\x61'] = new char[] { 'þ', 'A' };
            _extendedCodeHashtable['\x62'] = new char[] { 'þ', 'B' };
            _extendedCodeHashtable['\x63'] = new char[] { 'þ', 'C' };
            _extendedCodeHashtable['\x64'] = new char[] { 'þ', 'D' };
            _extendedCodeHashtable['\x65'] = new char[] { 'þ', 'E' };
            _extendedCodeHashtable['\x66'] = new char[] { 'þ', 'F' };
            _extendedCodeHashtable['\x67'] = new char[] { 'þ', 'G' };
            _extendedCodeHashtable['\x68'] = new char[] { 'þ', 'H' };
            _extendedCodeHashtable['\x69'] = new char[] { 'þ', 'I' };
            _extendedCodeHashtable['\x6a'] = new char[] { 'þ', 'J' };
            _extendedCodeHashtable['\x6b'] = new char[] { 'þ', 'K' };
            _extendedCodeHashtable['\x6c'] = new char[] { 'þ', 'L' };
            _extendedCodeHashtable['\x6d'] = new char[] { 'þ', 'M' };
            _extendedCodeHashtable['\x6e'] = new char[] { 'þ', 'N' };
            _extendedCodeHashtable['\x6f'] = new char[] { 'þ', 'O' };
            _extendedCodeHashtable['\x70'] = new char[] { 'þ', 'P' };
            _extendedCodeHashtable['\x71'] = new char[] { 'þ', 'Q' };
            _extendedCodeHashtable['\x72'] = new char[] { 'þ', 'R' };
            _extendedCodeHashtable['\x73'] = new char[] { 'þ', 'S' };
            _extendedCodeHashtable['\x74'] = new char[] { 'þ', 'T' };
            _extendedCodeHashtable['\x75'] = new char[] { 'þ', 'U' };
            _extendedCodeHashtable['\x76'] = new char[] { 'þ', 'V' };
            _extendedCodeHashtable['\x77'] = new char[] { 'þ', 'W' };
            _extendedCodeHashtable['\x78'] = new char[] { 'þ', 'X' };
            _extendedCodeHashtable['\x79'] = new char[] { 'þ', 'Y' };
            _extendedCodeHashtable['\x7a'] = new char[] { 'þ', 'Z' };
            _extendedCodeHashtable['\x7b'] = new char[] { 'ü', 'P' };
            _extendedCodeHashtable['\x7c'] = new char[] { 'ü', 'Q' };
            _extendedCodeHashtable['\x7d'] = new char[] { 'ü', 'R' };
            _extendedCodeHashtable['\x7e'] = new char[] { 'ü', 'S' };
            _extendedCodeHashtable['\x7f'] = new char[] { 'ü', 'T' };
        }

        /// <summary>
        /// Returns the symbol char whose value equals sum, or '\0' when none matches. This is the
        /// same lookup GetCheckSumSymbols performs inline.
        /// </summary>
        private char GetElement(int sum)
        {

            char code = '\x00';
            foreach (DictionaryEntry sc in BarcodeSymbols)
            {
                CodeEntry c93s = sc.Value as CodeEntry;
                if (c93s.Width() == sum)
                {
                    code = c93s.SymChar();
                    break;
                }
            }

            return code;
        }

        /// <summary>
        /// Recomputes ExtendedText from Text with the same per-char expansion the text constructor
        /// uses. Chars without a table entry are skipped. A null Text throws at text.Length.
        /// </summary>
        private void fillExtendedText()
        {
            string text = Text;
            string extendText = "";
            int i = 0;

            while (i < text.Length)
            {
                char[] extendedItem = (char[])_extendedCodeHashtable[text[i]];
                if (extendedItem == null)
                {
                    i++;
                    continue;
                }
                for (int j = 0; j < extendedItem.Length; j++)
                {
                    // Builds the string by concatenation, one char at a time. Each two-char entry
                    // adds both the shift char and the letter, in array order.
                    extendText += extendedItem[j].ToString();
                }
                i++;
            }

            // This overwrites any ExtendedText set earlier, so ExtendedText always follows the
            // latest Text when a checksum is computed.
            ExtendedText = extendText;
        }

        #endregion

        #endregion
    }
}
