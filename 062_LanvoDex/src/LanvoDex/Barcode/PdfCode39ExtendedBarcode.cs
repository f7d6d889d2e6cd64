/*
 * Encodes 7-bit ASCII text as Code 39 by translating each character into one or two characters of
 * the base Code 39 set and keeping that translation in ExtendedText beside the original Text.
 * Construction always passes through the parameterless constructor, which loads the base symbols
 * and builds a 128-entry translation table before the text constructor uses it.
 * CalculateCheckDigit rebuilds ExtendedText from the current Text, sums the Width() values of the
 * translated characters' CodeEntry objects, reduces the sum modulo one less than the symbol count,
 * and maps the result back to a character through RetrieveSymbol.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Grid;
namespace LanvoDex.Barcode
{
	/// <summary>
	/// Represents an extended Code 39 barcode, which encodes the full ASCII character set.
	/// </summary>
	public class PdfCode39ExtendedBarcode : PdfCode39Barcode
	{	      
        // Declare the character mask array
        private Hashtable extendedBarcodeMap;
        


		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode39ExtendedBarcode"/> class.
		/// </summary>
		public PdfCode39ExtendedBarcode() : base()
		{
			// The translation table is built here, so the text constructor, which chains via
			// this(), has it ready before it translates anything.
			this.InitializeBarcodeSymbols();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode39ExtendedBarcode"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		public PdfCode39ExtendedBarcode(string text): this()
		{
            //Build the extended text equivalent of the specified text.
            StringBuilder extendedTxt = new StringBuilder();
            // Translates character by character: for example "a1" becomes "+A1", because 'a' (97)
            // maps to the pair '+', 'A' and '1' maps to itself.
            for (int i = 0; i < text.Length; i++)
            {
                //Get the extended text value
                char[] bytes = (char[])this.extendedBarcodeMap[text[i]];
                // A character with no table entry, such as any code above 127, yields null from
                // the Hashtable and is dropped from ExtendedText without an error.
                if(bytes == null)
                    continue;

                //Append the extended text equivalent of the character
                for (int j = 0; j < bytes.Length; j++)
                    extendedTxt.Append(bytes[j]);
            }
            
            // ExtendedText is assigned before Text, and CalculateCheckDigit later rebuilds it from
            // Text in any case.
            this.ExtendedText = extendedTxt.ToString();
            
			// Text keeps the caller's original string, not the translated one.
			this.Text = text;
		}

		/// <summary>
		/// Calculates the check digit: the sum of all character values modulus the symbol count less one.
		/// </summary>
		/// <returns>
		/// A char array.
		/// </returns>
		protected internal override char[] CalculateCheckDigit()
		{
			// Running total of Width() values; it stays 0 for empty data, which gives a check
			// value of 0.
			int value = 0;
			string data;				

			// With check digits disabled the method returns null rather than an empty array, so
			// callers must handle null.
			if (!this.EnableCheckDigit)
				return null;

			// Refreshes ExtendedText from the current Text, so a change to Text made after
			// construction is reflected in the checksum.
			GenerateExtendedText();

			//Calculate check digit for extended text
			if (this.ExtendedText.Equals(string.Empty))
				data = this.Text;
			else
				data = this.ExtendedText;

			
			// Sums over the translated characters, falling back to Text only when ExtendedText
			// came out empty.
			foreach (char letter in data)
			{
				// Each character is looked up in the base symbol table; translated characters are
				// digits, uppercase letters, space or one of '$', '%', '/' and '+', so the lookup
				// depends on the base table holding those keys.
				CodeEntry symbol = BarcodeSymbols[letter] as CodeEntry;
				// The Width() value of each CodeEntry is what enters the sum, and RetrieveSymbol
				// later matches on that same value.
				value += symbol.Width();
			}

			// Example: a sum of 50 with 44 entries in BarcodeSymbols gives 50 % 43 = 7, so for a
			// non-negative sum the result stays below Count - 1.
			value = (value % (BarcodeSymbols.Count - 1));

			// The check character comes back as a one-element array, holding '\0' when no symbol
			// has that Width() value.
			return new char[] { this.RetrieveSymbol(value) };
 		}

      
        #region Other protected methods
        /// <summary>
        /// Initializes the barcodeSymbols hashtable at initialization.
        /// </summary>
        private void InitializeBarcodeSymbols() // for Extended Code 39
        {
            // Base Code 39 symbols are loaded first, because CalculateCheckDigit and
            // RetrieveSymbol look up the translated characters in BarcodeSymbols.
            this.InitializeCode39Symbols();
            // Assigned after the base symbol setup, so this ValidatorExpression is the one that
            // remains.
            this.ValidatorExpression = LanvoDex.Actions.PdfNamedAction.DecryptString("", 13);

            // Keys are cast to char because Hashtable compares boxed keys with Equals, and a boxed
            // int would never match the char read from text[i].
            this.extendedBarcodeMap = new Hashtable();
            // Entries cover codes 0 to 127: digits, uppercase letters and space map to themselves,
            // and every other code maps to a two-character pair led by '$', '%', '/' or '+'.
            this.extendedBarcodeMap.Add((char)0, new char[] { '%', 'U' });
            this.extendedBarcodeMap.Add((char)1, new char[] { '$', 'A' });
            this.extendedBarcodeMap.Add((char)2, new char[] { '$', 'B' });
            this.extendedBarcodeMap.Add((char)3, new char[] { '$', 'C' });
            this.extendedBarcodeMap.Add((char)4, new char[] { '$', 'D' });
            this.extendedBarcodeMap.Add((char)5, new char[] { '$', 'E' });
            this.extendedBarcodeMap.Add((char)6, new char[] { '$', 'F' });
            this.extendedBarcodeMap.Add((char)7, new char[] { '$', 'G' });
            this.extendedBarcodeMap.Add((char)8, new char[] { '$', 'H' });
            this.extendedBarcodeMap.Add((char)9, new char[] { '$', 'I' });
            this.extendedBarcodeMap.Add((char)10, new char[] { '$', 'J' });
            this.extendedBarcodeMap.Add((char)11, new char[] { '$', 'K' });
            this.extendedBarcodeMap.Add((char)12, new char[] { '$', 'L' });
            this.extendedBarcodeMap.Add((char)13, new char[] { '$', 'M' });
            this.extendedBarcodeMap.Add((char)14, new char[] { '$', 'N' });
            this.extendedBarcodeMap.Add((char)15, new char[] { '$', 'O' });
            this.extendedBarcodeMap.Add((char)16, new char[] { '$', 'P' });
            this.extendedBarcodeMap.Add((char)17, new char[] { '$', 'Q' });
            this.extendedBarcodeMap.Add((char)18, new char[] { '$', 'R' });
            this.extendedBarcodeMap.Add((char)19, new char[] { '$', 'S' });
            this.extendedBarcodeMap.Add((char)20, new char[] { '$', 'T' });
            this.extendedBarcodeMap.Add((char)21, new char[] { '$', 'U' });
            this.extendedBarcodeMap.Add((char)22, new char[] { '$', 'V' });
            this.extendedBarcodeMap.Add((char)23, new char[] { '$', 'W' });
            this.extendedBarcodeMap.Add((char)24, new char[] { '$', 'X' });
            this.extendedBarcodeMap.Add((char)25, new char[] { '$', 'Y' });
            this.extendedBarcodeMap.Add((char)26, new char[] { '$', 'Z' });
            // Codes 27 to 31 continue the control range with '%' pairs, since the '$' pairs end at
            // 26 with 'Z'.
            this.extendedBarcodeMap.Add((char)27, new char[] { '%', 'A' });
            this.extendedBarcodeMap.Add((char)28, new char[] { '%', 'B' });
            this.extendedBarcodeMap.Add((char)29, new char[] { '%', 'C' });
            this.extendedBarcodeMap.Add((char)30, new char[] { '%', 'D' });
            this.extendedBarcodeMap.Add((char)31, new char[] { '%', 'E' });
            // Space is the only character outside digits and uppercase letters that maps to
            // itself.
            this.extendedBarcodeMap.Add((char)32, new char[] { ' ' });
            // Codes 33 to 47 use '/' pairs, so even '-', '.' and '/' are translated, to "/M", "/N"
            // and "/O".
            this.extendedBarcodeMap.Add((char)33, new char[] { '/', 'A' });
            this.extendedBarcodeMap.Add((char)34, new char[] { '/', 'B' });
            this.extendedBarcodeMap.Add((char)35, new char[] { '/', 'C' });
            this.extendedBarcodeMap.Add((char)36, new char[] { '/', 'D' });
            this.extendedBarcodeMap.Add((char)37, new char[] { '/', 'E' });
            this.extendedBarcodeMap.Add((char)38, new char[] { '/', 'F' });
            this.extendedBarcodeMap.Add((char)39, new char[] { '/', 'G' });
            this.extendedBarcodeMap.Add((char)40, new char[] { '/', 'H' });
            this.extendedBarcodeMap.Add((char)41, new char[] { '/', 'I' });
            this.extendedBarcodeMap.Add((char)42, new char[] { '/', 'J' });
            this.extendedBarcodeMap.Add((char)43, new char[] { '/', 'K' });
            this.extendedBarcodeMap.Add((char)44, new char[] { '/', 'L' });
            this.extendedBarcodeMap.Add((char)45, new char[] { '/', 'M' });
            this.extendedBarcodeMap.Add((char)46, new char[] { '/', 'N' });
            this.extendedBarcodeMap.Add((char)47, new char[] { '/', 'O' });
            // Digits need no prefix and pass through unchanged.
            this.extendedBarcodeMap.Add((char)48, new char[] { '0' });
            this.extendedBarcodeMap.Add((char)49, new char[] { '1' });
            this.extendedBarcodeMap.Add((char)50, new char[] { '2' });
            this.extendedBarcodeMap.Add((char)51, new char[] { '3' });
            this.extendedBarcodeMap.Add((char)52, new char[] { '4' });
            this.extendedBarcodeMap.Add((char)53, new char[] { '5' });
            this.extendedBarcodeMap.Add((char)54, new char[] { '6' });
            this.extendedBarcodeMap.Add((char)55, new char[] { '7' });
            this.extendedBarcodeMap.Add((char)56, new char[] { '8' });
            this.extendedBarcodeMap.Add((char)57, new char[] { '9' });
            this.extendedBarcodeMap.Add((char)58, new char[] { '/', 'Z' });
            this.extendedBarcodeMap.Add((char)59, new char[] { '%', 'F' });
            this.extendedBarcodeMap.Add((char)60, new char[] { '%', 'G' });
            this.extendedBarcodeMap.Add((char)61, new char[] { '%', 'H' });
            this.extendedBarcodeMap.Add((char)62, new char[] { '%', 'I' });
            this.extendedBarcodeMap.Add((char)63, new char[] { '%', 'J' });
            // '@' (64) and '`' (96) are the only codes given "%V" and "%W".
            this.extendedBarcodeMap.Add((char)64, new char[] { '%', 'V' });
            this.extendedBarcodeMap.Add((char)65, new char[] { 'A' });
            this.extendedBarcodeMap.Add((char)66, new char[] { 'B' });
            this.extendedBarcodeMap.Add((char)67, new char[] { 'C' });
            this.extendedBarcodeMap.Add((char)68, new char[] { 'D' });
            this.extendedBarcodeMap.Add((char)69, new char[] { 'E' });
            this.extendedBarcodeMap.Add((char)70, new char[] { 'F' });
            this.extendedBarcodeMap.Add((char)71, new char[] { 'G' });
            this.extendedBarcodeMap.Add((char)72, new char[] { 'H' });
            this.extendedBarcodeMap.Add((char)73, new char[] { 'I' });
            this.extendedBarcodeMap.Add((char)74, new char[] { 'J' });
            this.extendedBarcodeMap.Add((char)75, new char[] { 'K' });
            this.extendedBarcodeMap.Add((char)76, new char[] { 'L' });
            this.extendedBarcodeMap.Add((char)77, new char[] { 'M' });
            this.extendedBarcodeMap.Add((char)78, new char[] { 'N' });
            this.extendedBarcodeMap.Add((char)79, new char[] { 'O' });
            this.extendedBarcodeMap.Add((char)80, new char[] { 'P' });
            this.extendedBarcodeMap.Add((char)81, new char[] { 'Q' });
            this.extendedBarcodeMap.Add((char)82, new char[] { 'R' });
            this.extendedBarcodeMap.Add((char)83, new char[] { 'S' });
            this.extendedBarcodeMap.Add((char)84, new char[] { 'T' });
            this.extendedBarcodeMap.Add((char)85, new char[] { 'U' });
            this.extendedBarcodeMap.Add((char)86, new char[] { 'V' });
            this.extendedBarcodeMap.Add((char)87, new char[] { 'W' });
            this.extendedBarcodeMap.Add((char)88, new char[] { 'X' });
            this.extendedBarcodeMap.Add((char)89, new char[] { 'Y' });
            this.extendedBarcodeMap.Add((char)90, new char[] { 'Z' });
            this.extendedBarcodeMap.Add((char)91, new char[] { '%', 'K' });
            this.extendedBarcodeMap.Add((char)92, new char[] { '%', 'L' });
            this.extendedBarcodeMap.Add((char)93, new char[] { '%', 'M' });
            this.extendedBarcodeMap.Add((char)94, new char[] { '%', 'N' });
            this.extendedBarcodeMap.Add((char)95, new char[] { '%', 'O' });
            this.extendedBarcodeMap.Add((char)96, new char[] { '%', 'W' });
            // Lowercase letters reuse the matching uppercase letter after a '+' prefix, so 'z'
            // (122) becomes "+Z".
            this.extendedBarcodeMap.Add((char)97, new char[] { '+', 'A' });
            this.extendedBarcodeMap.Add((char)98, new char[] { '+', 'B' });
            this.extendedBarcodeMap.Add((char)99, new char[] { '+', 'C' });
            this.extendedBarcodeMap.Add((char)100, new char[] { '+', 'D' });
            this.extendedBarcodeMap.Add((char)101, new char[] { '+', 'E' });
            this.extendedBarcodeMap.Add((char)102, new char[] { '+', 'F' });
            this.extendedBarcodeMap.Add((char)103, new char[] { '+', 'G' });
            this.extendedBarcodeMap.Add((char)104, new char[] { '+', 'H' });
            this.extendedBarcodeMap.Add((char)105, new char[] { '+', 'I' });
            this.extendedBarcodeMap.Add((char)106, new char[] { '+', 'J' });
            this.extendedBarcodeMap.Add((char)107, new char[] { '+', 'K' });
            this.extendedBarcodeMap.Add((char)108, new char[] { '+', 'L' });
            this.extendedBarcodeMap.Add((char)109, new char[] { '+', 'M' });
            this.extendedBarcodeMap.Add((char)110, new char[] { '+', 'N' });
            this.extendedBarcodeMap.Add((char)111, new char[] { '+', 'O' });
            this.extendedBarcodeMap.Add((char)112, new char[] { '+', 'P' });
            this.extendedBarcodeMap.Add((char)113, new char[] { '+', 'Q' });
            this.extendedBarcodeMap.Add((char)114, new char[] { '+', 'R' });
            this.extendedBarcodeMap.Add((char)115, new char[] { '+', 'S' });
            this.extendedBarcodeMap.Add((char)116, new char[] { '+', 'T' });
            this.extendedBarcodeMap.Add((char)117, new char[] { '+', 'U' });
            this.extendedBarcodeMap.Add((char)118, new char[] { '+', 'V' });
            this.extendedBarcodeMap.Add((char)119, new char[] { '+', 'W' });
            this.extendedBarcodeMap.Add((char)120, new char[] { '+', 'X' });
            this.extendedBarcodeMap.Add((char)121, new char[] { '+', 'Y' });
            this.extendedBarcodeMap.Add((char)122, new char[] { '+', 'Z' });
            this.extendedBarcodeMap.Add((char)123, new char[] { '%', 'P' });
            this.extendedBarcodeMap.Add((char)124, new char[] { '%', 'Q' });
            this.extendedBarcodeMap.Add((char)125, new char[] { '%', 'R' });
            this.extendedBarcodeMap.Add((char)126, new char[] { '%', 'S' });
            // Add throws on a duplicate key, so each code can appear only once; 127 is the last
            // entry.
            this.extendedBarcodeMap.Add((char)127, new char[] { '%', 'T' }); 
        }

        /// <summary>
        /// A helper method to retrieve the barcode symbol based on the symbol value.
        /// </summary>
        /// <param name="symbolValue">The symbol value.</param>
        /// <returns></returns>
        private char RetrieveSymbol(int symbolValue)
        {
            // Scans every entry and returns the first whose Width() equals the value; Hashtable
            // enumeration order is not specified, so when several entries share a value, which one
            // is returned is not fixed.
            foreach (DictionaryEntry entry in this.BarcodeSymbols)
            {
                CodeEntry symbol = (CodeEntry)entry.Value;
                if (symbol.Width() == symbolValue)
                    return symbol.Character();
            } 

            // '\0' signals that no entry matched, and it is returned rather than an exception
            // being thrown.
            return '\0';
        }

        /// <summary>
        /// Generates the extended text equivalent of the normal barcode text.
        /// </summary>
        private void GenerateExtendedText()
        {
            //Build the extended text equivalent of the specified text.
            string text = this.Text;
            // Starts from an empty string, so the previous ExtendedText, including the
            // constructor's result, is fully replaced.
            string extendedTxt = "";
            // Uses the same table as the text constructor, but reads Text at call time and appends
            // by string concatenation.
            for (int i = 0; i < text.Length; i++)
            {
                //Get the extended text value
                char[] bytes = (char[])this.extendedBarcodeMap[text[i]];

                //Append the extended text equivalent of the character
                for (int j = 0; j < bytes.Length; j++)
                    extendedTxt += bytes[j].ToString();
            }

            // An empty Text produces an empty ExtendedText, which makes CalculateCheckDigit fall
            // back to Text.
            this.ExtendedText = extendedTxt;
        }
        #endregion
    }
}
