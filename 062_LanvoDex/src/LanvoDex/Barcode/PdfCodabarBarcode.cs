/*
 * Sets up a Codabar barcode by filling the inherited BarcodeSymbols table with one CodeEntry per
 * accepted character and choosing 'A' and 'B' as the start and stop characters. Both constructors
 * run this setup, and the text constructor assigns Text only after it.
 */
using LanvoDex;
using LanvoDex.Grid;
namespace LanvoDex.Barcode
{
	/// <summary>
	/// Represents paramaters 
	/// for Codabar barcode.
	/// </summary>
	public class PdfCodabarBarcode : PdfUnidimensionalBarcode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCodabarBarcode"/> class.
		/// </summary>
		public PdfCodabarBarcode()
		{
			// The text constructor chains here through this(), so the symbol table and the start
			// and stop characters exist before any Text is assigned.
			this.InitializeBarcodeSymbols();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCodabarBarcode"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public PdfCodabarBarcode(string text)
            : this()
        {
            this.Text = text;
        }

		#region Protected methods

		/// <summary>
		/// Initializes the barcodeSymbols hashtable.
		/// </summary>
		private void InitializeBarcodeSymbols()
		{
            // Both chosen characters get their own entries at the end of this method, so a lookup
            // for either of them finds an entry in BarcodeSymbols.
            StartSymbol = 'A';
            StopSymbol = 'B';
            
			this.ValidatorExpression = LanvoDex.Actions.PdfNamedAction.DecryptString("", 3);

			//Initializes symbols
			base.BarcodeSymbols['0'] = new CodeEntry('0', 0, new byte[] { 1, 1, 1, 1, 1, 2, 2 });
			// Each entry is keyed by the character it holds, so a text character can index the
			// table directly, and every entry here also carries 0 and a seven-element array.
			base.BarcodeSymbols['1'] = new CodeEntry('1', 0, new byte[] { 1, 1, 1, 1, 2, 2, 1 });
			base.BarcodeSymbols['2'] = new CodeEntry('2', 0, new byte[] { 1, 1, 1, 2, 1, 1, 2 });
			base.BarcodeSymbols['3'] = new CodeEntry('3', 0, new byte[] { 2, 2, 1, 1, 1, 1, 1 });
            base.BarcodeSymbols['4'] = new CodeEntry('4', 0, new byte[] { 1, 1, 2, 1, 1, 2, 1 });
            base.BarcodeSymbols['5'] = new CodeEntry('5', 0, new byte[] { 2, 1, 1, 1, 1, 2, 1 });
			base.BarcodeSymbols['6'] = new CodeEntry('6', 0, new byte[] { 1, 2, 1, 1, 1, 1, 2 });
			base.BarcodeSymbols['7'] = new CodeEntry('7', 0, new byte[] { 1, 2, 1, 1, 2, 1, 1 });
			base.BarcodeSymbols['8'] = new CodeEntry('8', 0, new byte[] { 1, 2, 2, 1, 1, 1, 1 });
			base.BarcodeSymbols['9'] = new CodeEntry('9', 0, new byte[] { 2, 1, 1, 2, 1, 1, 1 });
			base.BarcodeSymbols['-'] = new CodeEntry('-', 0, new byte[] { 1, 1, 1, 2, 2, 1, 1 });
			base.BarcodeSymbols['$'] = new CodeEntry('$', 0, new byte[] { 1, 1, 2, 2, 1, 1, 1 });
			base.BarcodeSymbols[':'] = new CodeEntry(':', 0, new byte[] { 2, 1, 1, 1, 2, 1, 2 });
			base.BarcodeSymbols['/'] = new CodeEntry('/', 0, new byte[] { 2, 1, 2, 1, 1, 1, 2 });
			base.BarcodeSymbols['.'] = new CodeEntry('.', 0, new byte[] { 2, 1, 2, 1, 2, 1, 1 });
			base.BarcodeSymbols['+'] = new CodeEntry('+', 0, new byte[] { 1, 1, 2, 1, 2, 1, 2 });

			//Generate start and stop symbol.
            base.BarcodeSymbols['A'] = new CodeEntry('A', 0, new byte[] { 1, 1, 2, 2, 1, 2, 1 }); 
            // The indexer is used rather than Add, so assigning an existing key a second time
            // overwrites the old entry instead of throwing.
            base.BarcodeSymbols['B'] = new CodeEntry('B', 0, new byte[] {1, 1, 1, 2, 1, 2, 2});
		}
		#endregion
	}
}
