/*
 * Sets up Code 11 encoding on the inherited barcode base and computes its check characters. The
 * constructor fills the inherited symbol table, and the text constructor chains to it before
 * assigning Text. CalculateCheckDigit turns Text into one or two modulo-11 check characters. It
 * maps each remainder back to a character through the symbol offsets in GetCheckCharacter.
 */
namespace LanvoDex.Barcode
{
    public class PdfCode11Barcode : PdfUnidimensionalBarcode
    {
        public PdfCode11Barcode()
        {
            this.InitializeSymbols();
        }

        public PdfCode11Barcode(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Each pass appends one check character, and the second pass weighs that first check
        /// character too. For "123", the weights from the right are 1,2,3, so the sum is 3+4+3=10
        /// and 10 mod 11 is 10, giving '-'. The string "123-" is under 10 characters long, so only
        /// '-' is returned.
        /// </summary>
        protected internal override char[] CalculateCheckDigit()
        {
            string data = Text;
            int pass = 0;
            int weight = 1;

            while (pass != -1)
            {
                int[] weights = new int[data.Length];
                weight = 1;
                // Weights are assigned from the rightmost character. They cycle 1..10 on pass 0
                // and 1..9 on pass 1.
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    weights[i] = weight;
                    weight++;
                    if (weight == 11 && pass == 0)
                    {
                        weight = 1;
                    }

                    if (weight == 10 && pass == 1)
                    {
                        weight = 1;
                    }
                }

                int sum = 0;
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    if (data[i] == '-')
                    {
                        sum += 10 * weights[i];
                    }
                    else
                    {
                        // Every character other than '-' must be a digit here, or int.Parse throws
                        // a FormatException.
                        int digit = int.Parse(data[i].ToString());
                        sum += digit * weights[i];
                    }
                }

                sum %= 11;
                char checkCharacter = GetCheckCharacter(sum);
                data += checkCharacter.ToString();

                // A second check character is computed only when Text plus the first check
                // character is at least 10 characters long.
                if (data.Length < 10 || data.Length - Text.Length > 2 || pass == 1)
                {
                    pass = -1;
                }
                else
                {
                    pass++;
                }
            }

            // The result is the characters appended after the original Text.
            char[] checkDigits = data.ToCharArray(Text.Length, data.Length - Text.Length);
            return checkDigits;
        }

        private void InitializeSymbols()
        {
            this.StartSymbol = '*';
            this.StopSymbol = '*';
            this.ValidatorExpression = LanvoDex.Actions.PdfNamedAction.b("", 9);
            // Each symbol has five element widths. The second argument is the value used in the
            // modulo-11 sum, with '-' counting as 10.
            this.BarcodeSymbols['0'] = new BarcodeSymbol('0', 0, new byte[] {1, 1, 1, 1, 2});
            this.BarcodeSymbols['1'] = new BarcodeSymbol('1', 1, new byte[] {2, 1, 1, 1, 2});
            this.BarcodeSymbols['2'] = new BarcodeSymbol('2', 2, new byte[] {1, 2, 1, 1, 2});
            this.BarcodeSymbols['3'] = new BarcodeSymbol('3', 3, new byte[] {2, 2, 1, 1, 1});
            this.BarcodeSymbols['4'] = new BarcodeSymbol('4', 4, new byte[] {1, 1, 2, 1, 2});
            this.BarcodeSymbols['5'] = new BarcodeSymbol('5', 5, new byte[] {2, 1, 2, 1, 1});
            this.BarcodeSymbols['6'] = new BarcodeSymbol('6', 6, new byte[] {1, 2, 2, 1, 1});
            this.BarcodeSymbols['7'] = new BarcodeSymbol('7', 7, new byte[] {1, 1, 1, 2, 2});
            this.BarcodeSymbols['8'] = new BarcodeSymbol('8', 8, new byte[] {2, 1, 1, 2, 1});
            this.BarcodeSymbols['9'] = new BarcodeSymbol('9', 9, new byte[] {2, 1, 1, 1, 1});
            this.BarcodeSymbols['-'] = new BarcodeSymbol('-', 10, new byte[] {1, 1, 2, 1, 1});
            this.BarcodeSymbols['*'] = new BarcodeSymbol('*', 0, new byte[] {1, 1, 2, 2, 1});
        }

        private char GetCheckCharacter(int index)
        {
            // '0' and '*' both have offset 0, so 0 is answered directly rather than searched.
            if (index == 0)
            {
                return '0';
            }

            foreach (System.Collections.DictionaryEntry entry in BarcodeSymbols)
            {
                BarcodeSymbol symbol = (BarcodeSymbol) entry.Value;
                if (symbol.GetOffset() == index)
                {
                    return symbol.GetSymbol();
                }
            }

            return '\0';
        }

        /// <summary>
        /// Returns the first symbol whose offset equals value, or null if there is none.
        /// </summary>
        private BarcodeSymbol FindSymbol(int value)
        {
            foreach (System.Collections.DictionaryEntry entry in BarcodeSymbols)
            {
                var bar = (BarcodeSymbol) entry.Value;
                if (bar.GetOffset() == value)
                {
                    return bar;
                }
            }

            return null;
        }
    }
}
