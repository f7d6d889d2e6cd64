/*
 * Computes and encodes Code 11 symbols: the constructors fill the shared BarcodeSymbols table with
 * the digits, '-' and the '*' start/stop character, each carrying a weight. CalculateCheckDigit
 * sums those weights over the text, maps each sum modulo 11 back to a character through
 * GetCodeCheckChar, and returns one check character or two for longer text. GetBarcodeSymbol looks
 * up a symbol by its weight in the same table.
 */
using System.Collections;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents a Code 11(Korodjit) barcode. 
    /// </summary>
    public class PdfCode11Barcode : PdfUnidimensionalBarcode
    {
        //Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LanvoDex.Barcode.PdfCode11Barcode" /> class.
        /// </summary>
        public PdfCode11Barcode()
        {
            // Fills the symbol table and the start/stop characters first, so the text constructor
            // chains here before it assigns Text.
            Initialize();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LanvoDex.Barcode.PdfCode11Barcode" />
        /// class with a specified text to encode.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfCode11Barcode(string text)
            : this()
        {
            Text = text;
        }
        
        //Methods
        /// <summary>
        /// Calculates the check digit.
        /// </summary>
        /// <returns>Check digits.</returns>
        protected internal override char[] CalculateCheckDigit()
        {
            // Works on a copy that grows by one character per pass; Text itself stays unchanged,
            // and its length later marks where the appended check characters begin.
            string code = Text;
            //index of the check digit being calculated, -1 when finished
            int checkIndex = 0;
            while (checkIndex != -1)
            {
                // Weights are rebuilt on each pass because the previous check character has been
                // appended and is now weighted too.
                int[] weights = new int[code.Length];
                //initial weight
                int barWeight = 1;
                //Calculation of weight for each bar
                for (int znDigit = code.Length - 1; znDigit >= 0; znDigit--)
                {
                    weights[znDigit] = barWeight;
                    barWeight++;
                    // Counting from the rightmost character, the first check cycles weights 1 to
                    // 10 and the second cycles 1 to 9.
                    if (barWeight == 11 && checkIndex == 0)
                    {
                        barWeight = 1;
                    }
                    if (barWeight == 10 && checkIndex == 1)
                    {
                        barWeight = 1;
                    }
                }
                int check = 0;
                for (int extDigit = code.Length - 1; extDigit >= 0; extDigit--)
                {
                    // '-' counts as value 10; every other character is parsed as a decimal digit.
                    if (code[extDigit].Equals('-'))
                    {
                        check += 10 * weights[extDigit];
                    }
                    else
                    {
                        int num = (int.Parse(code[extDigit].ToString()));
                        check += num * weights[extDigit];
                    }
                }
                // Example: for "123" the weights from the right are 1, 2, 3, so 3*1 + 2*2 + 1*3 =
                // 10, and 10 % 11 = 10 maps to '-'.
                check = check % 11;
                char chkChr = GetCodeCheckChar(check);
                code = code + chkChr.ToString();
                // A second check is added only when the code with its first check has at least 10
                // characters, meaning Text has at least 9; the pass with checkIndex 1 always ends
                // the loop.
                if (code.Length < 10 || code.Length - Text.Length > 2 || checkIndex == 1)
                {
                    checkIndex = -1;
                }
                else
                {
                    checkIndex++;
                }
            }
            // Returns only the characters past the original text, which is one or two check
            // characters.
            char[] checkDigits = code.ToCharArray(Text.Length, code.Length - Text.Length);
            return checkDigits;
        }
        private void Initialize()
        {
            ValidatorExpression = "^[-*0-9]$";
            StartSymbol = '*';
            StopSymbol = '*';

            // The second argument is the weight that the checksum and the weight lookups compare
            // against; '-' has weight 10.
            BarcodeSymbols.Add('0', new BarcodeSymbol('0' , 0 , new byte[] { 1 , 1 , 1 , 1 ,  2}));
            BarcodeSymbols.Add('1', new BarcodeSymbol('1', 1, new byte[] { 2, 1, 1, 1, 2 }));
            BarcodeSymbols.Add('2', new BarcodeSymbol('2', 2, new byte[] { 1, 2, 1, 1, 2 }));
            BarcodeSymbols.Add('3', new BarcodeSymbol('3', 3, new byte[] { 2, 2, 1, 1, 1 }));
            BarcodeSymbols.Add('4', new BarcodeSymbol('4', 4, new byte[] { 1, 1, 2, 1, 2 }));
            BarcodeSymbols.Add('5', new BarcodeSymbol('5', 5, new byte[] { 2, 1, 2, 1, 1 }));
            BarcodeSymbols.Add('6', new BarcodeSymbol('6', 6, new byte[] { 1, 2, 2, 1, 1 }));
            BarcodeSymbols.Add('7', new BarcodeSymbol('7', 7, new byte[] { 1, 1, 1, 2, 2 }));
            BarcodeSymbols.Add('8', new BarcodeSymbol('8', 8, new byte[] { 2, 1, 1, 2, 1 }));
            BarcodeSymbols.Add('9', new BarcodeSymbol('9', 9, new byte[] { 2, 1, 1, 1, 1 }));
            BarcodeSymbols.Add('-', new BarcodeSymbol('-', 10, new byte[] { 1, 1, 2, 1, 1 }));
            BarcodeSymbols.Add('*', new BarcodeSymbol('*', 0, new byte[] { 1, 1, 2, 2, 1 }));
        }

        private char GetCodeCheckChar(int value)
        {
            // A sum of 0 returns '0' directly because '*' also has weight 0; a sum of 10 finds
            // '-'.
            if (value == 0)
            {
                return '0';
            }
            IDictionaryEnumerator symbols = BarcodeSymbols.GetEnumerator();
            while (symbols.MoveNext())
            {
                BarcodeSymbol symbol = (BarcodeSymbol) ((DictionaryEntry) symbols.Current).Value;
                if (symbol.Weight == value)
                {
                    return symbol.Char;
                }
            }
            return '0';
        }

        /// <summary>
        /// Scans the table linearly and returns the first symbol the enumerator yields with a
        /// matching weight, or null when none matches.
        /// </summary>
        private BarcodeSymbol GetBarcodeSymbol(int weight)
        {
            IDictionaryEnumerator symbols = BarcodeSymbols.GetEnumerator();
            BarcodeSymbol result = null;
            while (symbols.MoveNext())
            {
                BarcodeSymbol symbol = (BarcodeSymbol)((DictionaryEntry)symbols.Current).Value;
                if (symbol.Weight == weight)
                {
                    result = symbol;
                    break;
                }
            }
            return result;
        }
    }
}
