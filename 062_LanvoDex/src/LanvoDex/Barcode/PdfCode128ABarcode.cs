/*
 * Sets up a barcode type on top of PdfUnidimensionalBarcode. The constructors call Initialize,
 * which sets the start and stop characters and the validator expression, and fills BarcodeSymbols
 * with one CodeEntry per supported character. Validate checks input against that expression.
 * CalculateCheckDigit walks the text through the same table to get a weighted sum reduced modulo
 * 103. GetCharByValue turns that remainder back into a character by scanning the table.
 * BarcodeSymbols is the shared state that both checks read, so Initialize must have run before
 * either is used.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

namespace LanvoDex.Barcode {
	/// <summary>
	/// The base class supplies Text, ExtendedText, EnableCheckDigit, StartSymbol, StopSymbol,
	/// ValidatorExpression and BarcodeSymbols. This class only fills them in and overrides the
	/// check-digit and validation hooks.
	/// </summary>
	public class PdfCode128ABarcode : PdfUnidimensionalBarcode {
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode128ABarcode" /> class.
		/// </summary>
		/// <example>
		/// <code>
		/// //Create a new PDF document
		/// PdfDocument doc = new PdfDocument();
		/// //Add a section
		/// PdfSection section = doc.Sections.Add();
		/// //Add a page
		/// RectangleF rect = new RectangleF(0, 0, doc.PageSettings.Width, doc.PageSettings.Height);
		/// PdfPageBase page = section.Pages.Add() as PdfPageBase;
		/// 
		/// //Create a new PDF "Code128A" barcode instance
		/// LanvoDex.Barcode.PdfCode128ABarcode codeABar = new LanvoDex.Barcode.PdfCode128ABarcode("MA13051214");
		/// //Specifies that whether "Text" showed or not.
		/// codeABar.ShowText = true;     
		/// //Draw text(optionally) and barcode on page at (0,0).
		/// codeABar.Draw(page as PdfPageBase, new PointF(0, 0));
		/// 
		/// //Save pdf file
		/// doc.SaveToFile("Code128A.pdf");
		/// </code>
		/// </example>
		public PdfCode128ABarcode() {
			// Without this call BarcodeSymbols stays unfilled, so CalculateCheckDigit would throw
			// on the first character and GetCharByValue would return '\0'.
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode128ABarcode" /> class.
		/// </summary>
		/// <example>
		/// <code>
		/// //Create a new PDF document
		/// PdfDocument doc = new PdfDocument();
		/// //Add a section
		/// PdfSection section = doc.Sections.Add();
		/// //Add a page
		/// RectangleF rect = new RectangleF(0, 0, doc.PageSettings.Width, doc.PageSettings.Height);
		/// PdfPageBase page = section.Pages.Add() as PdfPageBase;
		/// 
		/// //Create a new PDF "Code128A" barcode instance
		/// LanvoDex.Barcode.PdfCode128ABarcode CodeABar = new LanvoDex.Barcode.PdfCode128ABarcode("MA13051214");
		/// //Specifies that whether "Text" showed or not.
		/// CodeABar.ShowText = true;     
		/// //Draw text(optionally) and barcode on page at (0,0).
		/// CodeABar.Draw(page as PdfPageBase, new PointF(0, 0));
		/// 
		/// //Save pdf file
		/// doc.SaveToFile("Code128A.pdf");
		/// </code>
		/// </example>
		public PdfCode128ABarcode(string text) : this() {
			// Chaining to the parameterless constructor runs Initialize first, so the symbol table
			// and validator already exist when Text is assigned.
			this.Text = text;
		}

		/// <summary>
		/// Calculates the check digit.
		/// </summary>
		protected internal override char[] CalculateCheckDigit() {
			// When check digits are off, callers get null rather than an empty array and must
			// handle that.
			if (!this.EnableCheckDigit) {
				return null;
			}

			int sum = 0;
			// Extended text takes priority; the plain base Text is used only when ExtendedText is
			// exactly the empty string.
			string data = this.ExtendedText.Equals(string.Empty) ? base.Text : this.ExtendedText;
			int weight = 0;
			// Each character's Width() is multiplied by its 1-based position. For example, two
			// characters whose Width() values are 33 and 34 give 33*1 + 34*2 = 101.
			for (int i = 0; i < data.Length; i++) {
				// The char is boxed to object for the table lookup, and `as` yields null both for
				// a missing key and for a value that is not a CodeEntry.
				CodeEntry symbol = this.BarcodeSymbols[(object)data[i]] as CodeEntry;
				if (symbol == null) {
					// Any character without a table entry aborts the whole calculation with
					// PdfBarcodeException, so input that bypassed Validate surfaces here.
					throw new PdfBarcodeException(PdfNamedAction.DecryptString("", 15));
				}
				sum += symbol.Width() * (weight + 1);
				weight++;
			}

			// For a non-negative sum, adding 103 and then taking the remainder leaves a value from
			// 0 to 102. Continuing the example, 101 + 103 = 204, and 204 % 103 = 101.
			sum += 103;
			sum %= 103;
			// The remainder is mapped back to a character through the same table, so the result is
			// a single-element array holding whichever entry's Width() equals it.
			return new char[] { GetCharByValue(sum) };
		}

		/// <summary>
		/// 尝试检验指定的代码是否和构造器规范的反向表达式匹配。
		/// </summary>
		/// <param name="data">要校验的代码</param>
		/// <returns>如果匹配，则为 true；否则为 false。</returns>
		protected internal override bool Validate(string data) {
			// The regex is built from the current ValidatorExpression on every call, so a changed
			// expression takes effect on the next validation.
			Regex regex = new Regex(this.ValidatorExpression, RegexOptions.Compiled);
			MatchCollection matches = regex.Matches(data);
			// Every match is counted, not the characters covered. Input of length 3 passes only if
			// the expression yields exactly three matches on it, and an empty string passes only
			// if it yields none.
			if (matches.Count != data.Length) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Calling this again reassigns the same keys, since indexer assignment overwrites rather
		/// than duplicates, so the table ends up with the same entries.
		/// </summary>
		protected void Initialize() {
			// 'ù' serves as the start character and also has its own table entry below, so it can
			// be looked up like any other symbol.
			this.StartSymbol = 'ù';
			base.StopSymbol = 'ÿ';
			// The validator pattern comes from PdfNamedAction.DecryptString at run time, and
			// Validate uses it as is.
			this.ValidatorExpression = PdfNamedAction.DecryptString("", 7);
			this.BarcodeSymbols['\0'] = new CodeEntry('\0', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			this.BarcodeSymbols['\u0001'] = new CodeEntry('\u0001', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			this.BarcodeSymbols['\u0002'] = new CodeEntry('\u0002', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			this.BarcodeSymbols['\u0003'] = new CodeEntry('\u0003', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			this.BarcodeSymbols['\u0004'] = new CodeEntry('\u0004', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			this.BarcodeSymbols['\u0005'] = new CodeEntry('\u0005', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			this.BarcodeSymbols['\u0006'] = new CodeEntry('\u0006', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			this.BarcodeSymbols['\u0007'] = new CodeEntry('\u0007', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			this.BarcodeSymbols['\u0008'] = new CodeEntry('\u0008', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			this.BarcodeSymbols['\t'] = new CodeEntry('\t', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			this.BarcodeSymbols['\n'] = new CodeEntry('\n', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			this.BarcodeSymbols['\u000B'] = new CodeEntry('\u000B', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			this.BarcodeSymbols['\u000C'] = new CodeEntry('\u000C', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			this.BarcodeSymbols['\r'] = new CodeEntry('\r', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			this.BarcodeSymbols['\u000E'] = new CodeEntry('\u000E', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			this.BarcodeSymbols['\u000F'] = new CodeEntry('\u000F', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			this.BarcodeSymbols['\u0010'] = new CodeEntry('\u0010', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			this.BarcodeSymbols['\u0011'] = new CodeEntry('\u0011', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			this.BarcodeSymbols['\u0012'] = new CodeEntry('\u0012', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			this.BarcodeSymbols['\u0013'] = new CodeEntry('\u0013', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			this.BarcodeSymbols['\u0014'] = new CodeEntry('\u0014', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			this.BarcodeSymbols['\u0015'] = new CodeEntry('\u0015', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			this.BarcodeSymbols['\u0016'] = new CodeEntry('\u0016', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			this.BarcodeSymbols['\u0017'] = new CodeEntry('\u0017', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			this.BarcodeSymbols['\u0018'] = new CodeEntry('\u0018', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			this.BarcodeSymbols['\u0019'] = new CodeEntry('\u0019', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			this.BarcodeSymbols['\u001A'] = new CodeEntry('\u001A', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			this.BarcodeSymbols['\u001B'] = new CodeEntry('\u001B', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			this.BarcodeSymbols['\u001C'] = new CodeEntry('\u001C', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			this.BarcodeSymbols['\u001D'] = new CodeEntry('\u001D', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			this.BarcodeSymbols['\u001E'] = new CodeEntry('\u001E', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			this.BarcodeSymbols['\u001F'] = new CodeEntry('\u001F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// Space through '_' get the integers 0 to 63, in character order, so each of these
			// integers equals the character code minus 32.
			this.BarcodeSymbols[' '] = new CodeEntry(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			this.BarcodeSymbols['!'] = new CodeEntry('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			this.BarcodeSymbols['"'] = new CodeEntry('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			this.BarcodeSymbols['#'] = new CodeEntry('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			this.BarcodeSymbols['$'] = new CodeEntry('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			this.BarcodeSymbols['%'] = new CodeEntry('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			this.BarcodeSymbols['&'] = new CodeEntry('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			this.BarcodeSymbols['\''] = new CodeEntry('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			this.BarcodeSymbols['('] = new CodeEntry('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			this.BarcodeSymbols[')'] = new CodeEntry(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			this.BarcodeSymbols['*'] = new CodeEntry('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			this.BarcodeSymbols['+'] = new CodeEntry('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			this.BarcodeSymbols[','] = new CodeEntry(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			this.BarcodeSymbols['-'] = new CodeEntry('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			this.BarcodeSymbols['.'] = new CodeEntry('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			this.BarcodeSymbols['/'] = new CodeEntry('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			this.BarcodeSymbols['0'] = new CodeEntry('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			this.BarcodeSymbols['1'] = new CodeEntry('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			this.BarcodeSymbols['2'] = new CodeEntry('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			this.BarcodeSymbols['3'] = new CodeEntry('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			this.BarcodeSymbols['4'] = new CodeEntry('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			this.BarcodeSymbols['5'] = new CodeEntry('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			this.BarcodeSymbols['6'] = new CodeEntry('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			this.BarcodeSymbols['7'] = new CodeEntry('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			this.BarcodeSymbols['8'] = new CodeEntry('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			this.BarcodeSymbols['9'] = new CodeEntry('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			this.BarcodeSymbols[':'] = new CodeEntry(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			this.BarcodeSymbols[';'] = new CodeEntry(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			this.BarcodeSymbols['<'] = new CodeEntry('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			this.BarcodeSymbols['='] = new CodeEntry('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			this.BarcodeSymbols['>'] = new CodeEntry('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			this.BarcodeSymbols['?'] = new CodeEntry('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			this.BarcodeSymbols['@'] = new CodeEntry('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			this.BarcodeSymbols['A'] = new CodeEntry('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			this.BarcodeSymbols['B'] = new CodeEntry('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			this.BarcodeSymbols['C'] = new CodeEntry('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			this.BarcodeSymbols['D'] = new CodeEntry('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			this.BarcodeSymbols['E'] = new CodeEntry('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			this.BarcodeSymbols['F'] = new CodeEntry('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			this.BarcodeSymbols['G'] = new CodeEntry('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			this.BarcodeSymbols['H'] = new CodeEntry('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			this.BarcodeSymbols['I'] = new CodeEntry('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			this.BarcodeSymbols['J'] = new CodeEntry('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			this.BarcodeSymbols['K'] = new CodeEntry('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			this.BarcodeSymbols['L'] = new CodeEntry('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			this.BarcodeSymbols['M'] = new CodeEntry('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			this.BarcodeSymbols['N'] = new CodeEntry('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			this.BarcodeSymbols['O'] = new CodeEntry('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			this.BarcodeSymbols['P'] = new CodeEntry('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			this.BarcodeSymbols['Q'] = new CodeEntry('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			this.BarcodeSymbols['R'] = new CodeEntry('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			this.BarcodeSymbols['S'] = new CodeEntry('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			this.BarcodeSymbols['T'] = new CodeEntry('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			this.BarcodeSymbols['U'] = new CodeEntry('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			this.BarcodeSymbols['V'] = new CodeEntry('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			this.BarcodeSymbols['W'] = new CodeEntry('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			this.BarcodeSymbols['X'] = new CodeEntry('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			this.BarcodeSymbols['Y'] = new CodeEntry('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			this.BarcodeSymbols['Z'] = new CodeEntry('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			this.BarcodeSymbols['['] = new CodeEntry('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			this.BarcodeSymbols['\\'] = new CodeEntry('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			this.BarcodeSymbols[']'] = new CodeEntry(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			this.BarcodeSymbols['^'] = new CodeEntry('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			this.BarcodeSymbols['_'] = new CodeEntry('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			// These eight accented characters take the remaining integers 96 to 103, each used
			// once, and are not in character order.
			this.BarcodeSymbols['ð'] = new CodeEntry('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			this.BarcodeSymbols['ñ'] = new CodeEntry('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			this.BarcodeSymbols['ò'] = new CodeEntry('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			this.BarcodeSymbols['ó'] = new CodeEntry('ó', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			this.BarcodeSymbols['ô'] = new CodeEntry('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			this.BarcodeSymbols['ü'] = new CodeEntry('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			this.BarcodeSymbols['û'] = new CodeEntry('û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			this.BarcodeSymbols['ù'] = new CodeEntry('ù', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
			// The stop character is the only entry with a seven-element byte array and a negative
			// integer.
			this.BarcodeSymbols['ÿ'] = new CodeEntry('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Scans the table linearly and returns the first entry, in the dictionary's enumeration
		/// order, whose Width() equals value. It returns '\0' when none does.
		/// </summary>
		private char GetCharByValue(int value) {
			IDictionaryEnumerator enumerator = BarcodeSymbols.GetEnumerator();
			try {
				while (enumerator.MoveNext()) {
					DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
					CodeEntry symbol = (CodeEntry)entry.Value;
					if (symbol.Width() == value) {
						return symbol.Character();
					}
				}
			} finally {
				// Disposes the enumerator when it supports IDisposable, matching what a foreach
				// loop would do, even when the loop exits early through the return.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			// Reached only when no entry's Width() matches, for example when the table has not
			// been filled.
			return '\0';
		}
	}
}
