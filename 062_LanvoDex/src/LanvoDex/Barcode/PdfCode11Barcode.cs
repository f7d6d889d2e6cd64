/*
 * Encodes Code 11 barcodes. Construction fills the inherited symbol table with the digits, the
 * dash and the '*' start/stop mark. CalculateCheckDigit derives one or two check characters from
 * Text using weighted sums modulo 11. FindSymbol maps each remainder back to a character by
 * searching that table, so the table must be filled before any check digit is computed.
 */
using System;
using System.Collections;

namespace LanvoDex.Barcode
{
    /// <summary>
    /// Represents Code 11 barcode.
    /// </summary>
    public class PdfCode11Barcode : PdfUnidimensionalBarcode
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode11Barcode"/> class.
        /// </summary>
        public PdfCode11Barcode()
        {
			Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCode11Barcode"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfCode11Barcode(string text )
            : this()
        {
			// Chaining to this() fills the symbol table before Text is assigned.
			Text = text;
        }

        #endregion //Constructors
        
        #region Overrides
		/// <summary>
		/// Calculates the check digit.
		/// </summary>
        protected internal override char[] CalculateCheckDigit()
        {
            string toCalculate = Text;
            int flag = 0;
			int[] valueArray = null;
			int counter = 1;
			int totalLength = 0;
			int I;
			int J;
			int CheckTotal;

            // Each pass weights characters from the right. The first pass cycles weights 1 to 10,
            // and the second cycles 1 to 9 over Text plus the first check character.
            do
            {
				counter = 1;
				valueArray = new Int32[toCalculate.Length];
				totalLength = toCalculate.Length;
				I = (totalLength - 1);
				while (I >= 0)
				{
					valueArray[I] = counter;
					counter += 1;
					if (counter == 11 && flag == 0)
					{
						counter = 1;
					}
					else if (counter == 10 && flag == 1)
					{
						counter = 1;
					}
					I += -1;
				}
				CheckTotal = 0;
				J = (toCalculate.Length - 1);
				while (J >= 0)
				{
					if (toCalculate[J] != '-')
					{
						// A character that is neither a digit nor '-' makes int.Parse throw a
						// FormatException.
						CheckTotal += int.Parse((toCalculate[J]).ToString()) * valueArray[J];
					}
					else
					{
						CheckTotal += 10 * valueArray[J];
					}
					J -= 1;
				}
				// For Text "123", the weights 3, 2, 1 give 1*3+2*2+3*1=10, so the remainder is 10
				// and the symbol whose Width() is 10 gets appended.
				CheckTotal %= 11;
				var c = FindSymbol(CheckTotal);
				toCalculate = toCalculate + c;
				// A second pass runs only when the string with one check character has at least 10
				// characters. After the second pass, flag is 1, so the loop stops.
				if (toCalculate.Length < 10 || toCalculate.Length - Text.Length > 2 || flag == 1)
				{
					flag = -1;
				}
				else
				{
					flag += 1;
				}
            } while (flag != -1);
			// Only the appended check characters are returned, without the original Text.
			return toCalculate.ToCharArray(Text.Length, toCalculate.Length - Text.Length);
        }
        #endregion //Overrides
        
        #region Methods
        private void Initialize()
        {
			StartSymbol = '*';
			StopSymbol = '*';
			ValidatorExpression = "";
			BarcodeSymbols['0'] = new CodeEntry('0', 0, new byte[] { 1, 1, 1, 1, 2 });
			BarcodeSymbols['1'] = new CodeEntry('1', 1, new byte[] { 2, 1, 1, 1, 2 });
			BarcodeSymbols['2'] = new CodeEntry('2', 2, new byte[] { 1, 2, 1, 1, 2 });
			BarcodeSymbols['3'] = new CodeEntry('3', 3, new byte[] { 2, 2, 1, 1, 1 });
			BarcodeSymbols['4'] = new CodeEntry('4', 4, new byte[] { 1, 1, 2, 1, 2 });
			BarcodeSymbols['5'] = new CodeEntry('5', 5, new byte[] { 2, 1, 2, 1, 1 });
			BarcodeSymbols['6'] = new CodeEntry('6', 6, new byte[] { 1, 2, 2, 1, 1 });
			BarcodeSymbols['7'] = new CodeEntry('7', 7, new byte[] { 1, 1, 1, 2, 2 });
			BarcodeSymbols['8'] = new CodeEntry('8', 8, new byte[] { 2, 1, 1, 2, 1 });
			BarcodeSymbols['9'] = new CodeEntry('9', 9, new byte[] { 2, 1, 1, 1, 1 });
			BarcodeSymbols['-'] = new CodeEntry('-', 10, new byte[] { 1, 1, 2, 1, 1 });
			BarcodeSymbols['*'] = new CodeEntry('*', 0, new byte[] { 1, 1, 2, 2, 1 });
        }
		/// <summary>
		/// Returns the symbol of the first entry whose Width() equals value, or '\0' when no entry
		/// matches.
		/// </summary>
		private char FindSymbol(int value)
		{
			foreach (DictionaryEntry de in BarcodeSymbols)
			{

				CodeEntry symbol = (CodeEntry)de.Value;

				if (symbol.Width() == value)
				{
					return symbol.Symbol();
				}
			}

			return '\0';
		}
		private CodeEntry FindEntry(int value)
		{
			foreach (DictionaryEntry de in BarcodeSymbols)
			{
				CodeEntry symbol = (CodeEntry)de.Value;
				if (symbol.Width() == value)
				{
					return symbol;
				}
			}

			return null;
		}
        #endregion //Methods
    }
}
