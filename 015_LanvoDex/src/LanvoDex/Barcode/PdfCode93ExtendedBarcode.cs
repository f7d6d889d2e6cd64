/*
 * Builds Code 93 extended barcodes. Each input character is expanded through a lookup table into
 * one or two base characters, and two check characters are computed over that expanded text. Init
 * fills the table at construction. The text constructor and CalculateCheckDigitValue both store
 * the expansion in ExtendedText, and GetCheckSumSymbols reads ExtendedText, so the expansion must
 * exist before the check characters are computed. CalculateCheckDigit keeps that order: it
 * rebuilds ExtendedText and then returns the two check characters. Character values come from the
 * BarcodeSymbols table inherited from the base class.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents Code-93 Extended barcode.
    /// </summary>
	public class PdfCode93ExtendedBarcode : PdfCode93Barcode
	{
       #region Fields
        private int m_checkSum9ASCII;
        private byte m_mod;
        private string m_sText1;
        private int[] m_arr;
        private bool m_showText;
        private long m_iWidth;
        /// <summary>
        /// Lookup table from each input character to the char array that replaces it in the
        /// extended text; it is filled by Init.
        /// </summary>
        private Hashtable m_t93Ext;
        #endregion

        /// <summary>
        /// Initializes a new instance of the PdfCode93ExtendedBarcode class.
        /// </summary>
        public PdfCode93ExtendedBarcode()
          : base()
        {
            // The table must exist before any text is expanded, so the text constructor chains
            // here first.
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the PdfCode93ExtendedBarcode class with the text. 
        /// </summary>
        /// <param name="text">Barcode value</param>
		public PdfCode93ExtendedBarcode(String text)
            : this()
		{
            // Expands the text into ExtendedText before Text is assigned. Characters with no table
            // entry get null from the Hashtable and are skipped, so they add nothing to the
            // expansion.
            StringBuilder sb=new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                // Hashtable indexing boxes the char key, and it matches the char keys stored in
                // Init.
                char[] arr1 = (char[])m_t93Ext[text[i]];
                if (arr1 != null)
                {
                    for (int j = 0; j < arr1.Length; j++)
                    {
                        sb.Append(arr1[j]);
                    }
                }
            }

            ExtendedText = sb.ToString();
			Text = text;			
		}

        /// <summary>
        ///   Calculates the check digit.
        /// </summary>
        protected internal override char[] CalculateCheckDigit()
        {
            // With check digits disabled, null is returned and the extended text is not rebuilt.
            if (!EnableCheckDigit)
                return null;
            int iCheckSum9 = 0;
            string sBarcode = string.Empty;
            // GetCheckSumSymbols reads ExtendedText, so the expansion is refreshed here first to
            // match the current Text.
            CalculateCheckDigitValue(); // build the extended text

            #region Check Sum
            // Falls back to the raw Text only if the expansion came out empty.
            if (!ExtendedText.Equals(string.Empty))
                sBarcode = ExtendedText;
            else
                sBarcode = Text;

            foreach (char c in sBarcode)
            {
                // Assumes every character in sBarcode is a key in BarcodeSymbols; a missing key
                // gives null from the as cast.
                BarcodeSymbol ch93 = BarcodeSymbols[(object)c] as BarcodeSymbol;
                iCheckSum9 = (iCheckSum9 + (ch93.GetOffset()));

            }
            #endregion

            char[] checkDigits = new char[1];
            // The returned array holds two characters: the weight-20 check character first, then
            // the weight-15 one.
            checkDigits = GetCheckSumSymbols();
            return checkDigits;
        }

        /// <summary>
        /// Finds a character by its numeric value with a linear search over BarcodeSymbols. It
        /// returns the first match in Hashtable enumeration order, or '\0' when no symbol has that
        /// value.
        /// </summary>
        private char AddValueToCheckDigit(int value)
        {
            #region AddValueToCheckDigit
            foreach (DictionaryEntry dictionaryEntry in BarcodeSymbols)
            {
                BarcodeSymbol ch93 = (BarcodeSymbol)dictionaryEntry.Value;
                if (ch93.GetOffset() == value)
                    return ch93.GetSymbol();
            }
            return '\0';
            #endregion
        }

        /// <summary>
        /// Builds the extended text from the text.
        /// </summary>    
        private void  CalculateCheckDigitValue()
        {
            #region CalculateCheckDigitValue

            // Unlike the constructor, this loop reads Length from each table entry, so every
            // character of Text needs an entry in m_t93Ext.
            char[] HashChars;

            #region First Check
            string sT1 = Text, sT3 = "";
            foreach (char c in sT1)
            {
                HashChars = (char[])m_t93Ext[c];
                for (int i = 0; i < HashChars.Length; i++)
                {
                    // Builds the expansion in order. For example, with Text "a1", 'a' maps to
                    // 'þ','A' and '1' maps to '1', giving the three characters "þA1".
                    sT3 = sT3 + HashChars[i].ToString();
                }
            }
            ExtendedText = sT3;
            #endregion
            #endregion
        }

        /// <summary>
        /// Inittialization procedure
        /// </summary>
        private void Init()
        {
            #region Extended character table
            // Each character from '\0' through '\x7f' gets an entry below; characters above that
            // range have none. Space, the digits and the uppercase letters map to themselves
            // alone. Every other character maps to a two-character pair: one of the prefix
            // characters 'ü', 'û', 'ý' or 'þ', followed by a base letter.
            HideNumber();
            ValidatorExpression = LanvoDex.Actions.PdfNamedAction.defaultLanguage;
            m_t93Ext = new Hashtable();
            m_t93Ext['\0'] = new char[2] { 'ü', 'U' };

            m_t93Ext['\x0001'] = new char[2] { 'û', 'A' };
            m_t93Ext['\x0002'] = new char[2] {'û', 'B'};
            m_t93Ext['\x0003'] = new char[2] { 'û', 'C' };
            m_t93Ext['\x0004'] = new char[2] { 'û', 'D' };
            m_t93Ext['\x0005'] = new char[2] { 'û', 'E' };
            m_t93Ext['\x0006'] = new char[2] { 'û', 'F' };
            m_t93Ext['\x0007'] = new char[2] { 'û', 'G' };
            m_t93Ext['\b'] = new char[2] { 'û', 'H' };
            m_t93Ext['\t'] = new char[2] { 'û', 'I' };
            m_t93Ext['\n'] = new char[2] { 'û', 'J' };
            m_t93Ext['\v'] = new char[2] { 'û', 'K' };
            m_t93Ext['\f'] = new char[2] { 'û', 'L' };
            m_t93Ext['\r'] = new char[2] { 'û', 'M' };
            m_t93Ext['\x000e'] = new char[2] { 'û', 'N' };
            m_t93Ext['\x000f'] = new char[2] { 'û', 'O' };
            m_t93Ext['\x0010'] = new char[2] { 'û', 'P' };
            m_t93Ext['\x0011'] = new char[2] { 'û', 'Q' };
            m_t93Ext['\x0012'] = new char[2] { 'û', 'R' };
            m_t93Ext['\x0013'] = new char[2] { 'û', 'S' };
            m_t93Ext['\x0014'] = new char[2] { 'û', 'T' };
            m_t93Ext['\x0015'] = new char[2] { 'û', 'U' };
            m_t93Ext['\x0016'] = new char[2] { 'û', 'V' };
            m_t93Ext['\x0017'] = new char[2] { 'û', 'W' };
            m_t93Ext['\x0018'] = new char[2] { 'û', 'X' };
            m_t93Ext['\x0019'] = new char[2] { 'û', 'Y' };
            m_t93Ext['\x001a'] = new char[2] { 'û', 'Z' };

            m_t93Ext['\x001b'] = new char[2] { 'ü', 'A' };
            m_t93Ext['\x001c'] = new char[2] { 'ü', 'B' };
            m_t93Ext['\x001d'] = new char[2] { 'ü', 'C' };
            m_t93Ext['\x001e'] = new char[2] { 'ü', 'D' };
            m_t93Ext['\x001f'] = new char[2] { 'ü', 'E' };

            m_t93Ext[' '] = new char[1] { ' ' };

            m_t93Ext['!'] = new char[2] { 'ý', 'A' };
            m_t93Ext['\"'] = new char[2] { 'ý', 'B' };
            m_t93Ext['#'] = new char[2] { 'ý', 'C' };
            m_t93Ext['$'] = new char[2] { 'ý', 'D' };
            m_t93Ext['%'] = new char[2] { 'ý', 'E' };
            m_t93Ext['&'] = new char[2] { 'ý', 'F' };
            m_t93Ext['\''] = new char[2] { 'ý', 'G' };
            m_t93Ext['('] = new char[2] { 'ý', 'H' };
            m_t93Ext[')'] = new char[2] { 'ý', 'I' };
            m_t93Ext['*'] = new char[2] { 'ý', 'J' };
            m_t93Ext['+'] = new char[2] { 'ý', 'K' };
            m_t93Ext[','] = new char[2] { 'ý', 'L' };
            m_t93Ext['-'] = new char[2] { 'ý', 'M' };
            m_t93Ext['.'] = new char[2] { 'ý', 'N' };
            m_t93Ext['/'] = new char[2] { 'ý', 'O' };

            m_t93Ext['0'] = new char[1] { '0' };
            m_t93Ext['1'] = new char[1] { '1' };
            m_t93Ext['2'] = new char[1] { '2' };
            m_t93Ext['3'] = new char[1] { '3' };
            m_t93Ext['4'] = new char[1] { '4' };
            m_t93Ext['5'] = new char[1] { '5' };
            m_t93Ext['6'] = new char[1] { '6' };
            m_t93Ext['7'] = new char[1] { '7' };
            m_t93Ext['8'] = new char[1] { '8' };
            m_t93Ext['9'] = new char[1] { '9' };

            m_t93Ext[':'] = new char[2] { 'ý', 'Z' };
            m_t93Ext[';'] = new char[2] { 'ü', 'F' };
            m_t93Ext['<'] = new char[2] { 'ü', 'G' };
            m_t93Ext['='] = new char[2] { 'ü', 'H' };
            m_t93Ext['>'] = new char[2] { 'ü', 'I' };
            m_t93Ext['?'] = new char[2] { 'ü', 'J' };
            m_t93Ext['@'] = new char[2] { 'ü', 'V' };

            m_t93Ext['A'] = new char[1] { 'A' };
            m_t93Ext['B'] = new char[1] { 'B' };
            m_t93Ext['C'] = new char[1] { 'C' };
            m_t93Ext['D'] = new char[1] { 'D' };
            m_t93Ext['E'] = new char[1] { 'E' };
            m_t93Ext['F'] = new char[1] { 'F' };
            m_t93Ext['G'] = new char[1] { 'G' };
            m_t93Ext['H'] = new char[1] { 'H' };
            m_t93Ext['I'] = new char[1] { 'I' };
            m_t93Ext['J'] = new char[1] { 'J' };
            m_t93Ext['K'] = new char[1] { 'K' };
            m_t93Ext['L'] = new char[1] { 'L' };
            m_t93Ext['M'] = new char[1] { 'M' };
            m_t93Ext['N'] = new char[1] { 'N' };
            m_t93Ext['O'] = new char[1] { 'O' };
            m_t93Ext['P'] = new char[1] { 'P' };
            m_t93Ext['Q'] = new char[1] { 'Q' };
            m_t93Ext['R'] = new char[1] { 'R' };
            m_t93Ext['S'] = new char[1] { 'S' };
            m_t93Ext['T'] = new char[1] { 'T' };
            m_t93Ext['U'] = new char[1] { 'U' };
            m_t93Ext['V'] = new char[1] { 'V' };
            m_t93Ext['W'] = new char[1] { 'W' };
            m_t93Ext['X'] = new char[1] { 'X' };
            m_t93Ext['Y'] = new char[1] { 'Y' };
            m_t93Ext['Z'] = new char[1] { 'Z' };
            m_t93Ext['['] = new char[2] { 'ü', 'K' };
            m_t93Ext['\\'] = new char[2] { 'ü', 'L' };
            m_t93Ext[']'] = new char[2] { 'ü', 'M' };
            m_t93Ext['^'] = new char[2] { 'ü', 'N' };
            m_t93Ext['_'] = new char[2] { 'ü', 'O' };
            m_t93Ext['`'] = new char[2] { 'ü', 'W' };

            m_t93Ext['a'] = new char[2] { 'þ', 'A' };
            m_t93Ext['b'] = new char[2] { 'þ', 'B' };
            m_t93Ext['c'] = new char[2] { 'þ', 'C' };
            m_t93Ext['d'] = new char[2] { 'þ', 'D' };
            m_t93Ext['e'] = new char[2] { 'þ', 'E' };
            m_t93Ext['f'] = new char[2] { 'þ', 'F' };
            m_t93Ext['g'] = new char[2] { 'þ', 'G' };
            m_t93Ext['h'] = new char[2] { 'þ', 'H' };
            m_t93Ext['i'] = new char[2] { 'þ', 'I' };
            m_t93Ext['j'] = new char[2] { 'þ', 'J' };
            m_t93Ext['k'] = new char[2] { 'þ', 'K' };
            m_t93Ext['l'] = new char[2] { 'þ', 'L' };
            m_t93Ext['m'] = new char[2] { 'þ', 'M' };
            m_t93Ext['n'] = new char[2] { 'þ', 'N' };
            m_t93Ext['o'] = new char[2] { 'þ', 'O' };
            m_t93Ext['p'] = new char[2] { 'þ', 'P' };
            m_t93Ext['q'] = new char[2] { 'þ', 'Q' };
            m_t93Ext['r'] = new char[2] { 'þ', 'R' };
            m_t93Ext['s'] = new char[2] { 'þ', 'S' };
            m_t93Ext['t'] = new char[2] { 'þ', 'T' };
            m_t93Ext['u'] = new char[2] { 'þ', 'U' };
            m_t93Ext['v'] = new char[2] { 'þ', 'V' };
            m_t93Ext['w'] = new char[2] { 'þ', 'W' };
            m_t93Ext['x'] = new char[2] { 'þ', 'X' };
            m_t93Ext['y'] = new char[2] { 'þ', 'Y' };
            m_t93Ext['z'] = new char[2] { 'þ', 'Z' };

            m_t93Ext['{'] = new char[2] { 'ü', 'P' };
            m_t93Ext['|'] = new char[2] { 'ü', 'Q' };
            m_t93Ext['}'] = new char[2] { 'ü', 'R' };
            m_t93Ext['~'] = new char[2] { 'ü', 'S' };
            m_t93Ext['\x007f'] = new char[2] { 'ü', 'T' };
            #endregion
        }
        
        //To Calclate a Check sum symbols
        protected internal char[] GetCheckSumSymbols()
        {
            #region check symbols
            // Computes the first check character over ExtendedText, then the second over
            // ExtendedText plus the first. Every character of the expanded text must have an entry
            // in BarcodeSymbols.
            string sExt = ExtendedText;
            char[] charCheckSum = new char[2];
            int iCheckSum = 0;
            int iDigitCount = sExt.Length;
            for (int i = 0; i < iDigitCount; ++i)
            {
                // The weight counts from the right end, starting at 1 and wrapping after 20. In a
                // 21-character text, the first character gets 21 % 20 = 1, the second gets 20 % 20
                // = 0, which becomes 20, and the last gets 1.
                int iWeight = (iDigitCount - i) % 20;
                if (iWeight == 0)
                    iWeight = 20;
                BarcodeSymbol ch93 = BarcodeSymbols[sExt[i]] as BarcodeSymbol;
                // For example, if a two-character text had values 10 and 11, the sum is 10*2 +
                // 11*1 = 31, and 31 % 47 leaves 31.
                iCheckSum = iCheckSum + (ch93.GetOffset() * iWeight);
            }

            // Reduces the sum to the range 0 to 46 so it can be matched against a symbol value.
            iCheckSum = iCheckSum % 47;

            // Stays a space if no symbol in BarcodeSymbols has the computed value.
            char ch1 = ' ';

            foreach (DictionaryEntry dictionaryEntry in BarcodeSymbols)
            {
                BarcodeSymbol ch93 = (BarcodeSymbol)dictionaryEntry.Value;
                if (ch93.GetOffset() == iCheckSum)
                {
                    ch1 = ch93.GetSymbol();
                    break;
                }
            }

            // The second check covers the first check character as well, so this one must be
            // computed first.
            string sExtChecked = ExtendedText + ch1;
            charCheckSum[0] = ch1;
            #endregion
            int checkSum = 0;
            sExt = sExtChecked;
            iDigitCount = sExt.Length;
            for (int i = 0; i < iDigitCount; ++i)
            {
                // The same right-to-left weighting, but wrapping after 15. The first check
                // character, which is now last, always gets weight 1.
                int iWeight = (iDigitCount - i) % 15;
                if (iWeight == 0)
                    iWeight = 15;
                BarcodeSymbol ch93 = BarcodeSymbols[sExt[i]] as BarcodeSymbol;
                checkSum = checkSum + (ch93.GetOffset() * iWeight);
            }

            checkSum = checkSum % 47;

            // Reset, so that a missing match gives a space rather than repeating the first check
            // character.
            ch1 = ' ';

            foreach (DictionaryEntry dictionaryEntry in BarcodeSymbols)
            {
                BarcodeSymbol ch93 = (BarcodeSymbol)dictionaryEntry.Value;
                if (ch93.GetOffset() == checkSum)
                {
                    ch1 = ch93.GetSymbol();
                    break;
                }
            }
            // The second check character follows the first; the caller receives them in this
            // order.
            charCheckSum[1] = ch1;
                return charCheckSum;
        }
    }
}
