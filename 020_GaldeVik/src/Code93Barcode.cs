/*
 * Turns text into a string of width and gap symbols for a Code 93 style barcode, and also sets the
 * display text and, when the theme allows it, the check digit. A static table of 44 ten-bit
 * patterns is shared by all instances and indexed by CharToIndex. Decode frames the value with the
 * start string, Suffix and stop string. It then splits each character's pattern into two halves of
 * five bits, taking one output symbol from each half in turn. IndexToChar is the inverse mapping
 * of CharToIndex.
 */
using System;

internal class Code93Barcode : EncoderBase
{
	/// <summary>
	/// Shared by every instance and filled once by the static constructor; position k holds the
	/// pattern for the character whose CharToIndex result is k, read as a 10-bit value.
	/// </summary>
	private static int[] patterns;

	/// <summary>
	/// bitMasks[k] selects bit 9-k, so entries 0 to 4 test the upper five bits of a pattern and
	/// entries 5 to 9 the lower five.
	/// </summary>
	private int[] bitMasks;

	private string startCharacter;

	private string stopCharacter;

	static Code93Barcode()
	{
		int stringKey = 8;
		// Each entry is parsed with Convert.ToInt16 in base 2, so every decoded string must be
		// binary digits that fit a signed 16-bit value; otherwise the static constructor throws
		// and the type cannot be used.
		patterns = new int[44]
		{
		Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud908\ub4f6\u4899\u6c66㉓\u8902ៀ枈ḥ㥻⡻⩻썺?", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud900\ub631\u0016\u4874\u496e\u6c60㉼\u8022\u177c挂悊㦻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud90c\ub4f6\u4899\u6c60㉼\u8008\u1464挂悊㦻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fdd\u0f38ਵ၊慾寘ⵈ圴搵៥孶㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\ub470\u4418\u4c91\u4461㉻⭡\u1cb6㑵㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fc4\u0ff8\u1c98\u5e0d㉻⭡\u107b㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fc4\u0c59\u0ffb䰺㉻ⱁ栈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\ub470\u0a98\u1413㊸䅥最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud908\ub4f6\u4899\u2a40㉏\u8902ᱸ䅁最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud900\ub631\u0016\u4874\u491d\u605c䲪䨫르㊫⭺ⱶ盵緺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud90c\ub4f6\u4899\u6c60㉼\u8008\u1464挂悊㦻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fdd\u0f38ਵ၊慾寘ⵈ圴搵៥孶㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\ub470\u4418\u4c91\u4461㉻⭡\u1cb6㑵㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fc4\u0ff8\u1c98\u5e0d㉻⭡\u107b㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0fc4\u0c59\u0ffb䰺㉻ⱁ栈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\ub470\u0a98\u1413㊸䅥最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud908\ub4f6\u4899\u2a40㉏\u8902ᱸ䅁最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud900\ub631\u0016\u4874\u491d\u605c䲪䨫르㊫⭺ⱶ盵緺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud911\u8505㥻ⱁ惉ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud971괷◱䲧匷慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud971괷㎮慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ힱ괷\u147b䲧匷慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud971괷挹慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931ㆯ㉺䨫르㊫⭺ⱶ盵緺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931ㆯ슢◱慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u0f8e㉿᱿마最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931㎮᰼마最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931挹□䲧匷慾寘⥈㥻ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u1750韯㊸䅥最ⱁ⩻썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931挹᱀⭺ⱶ盵緺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931\u109b◱㉿᱿ᔸ", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931◱⡺㉿᱿ᔸ", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931⥍㉿᱿ᔸ", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931⥍㉺䨫лዿ∺ѵĺ", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("\ud931괷◱慾寘ၿᠾ⩷썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ힱ괷慾寘ၿᠾ⩷썺", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2), Convert.ToInt16(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 2)
		};
	}

	internal Code93Barcode(BarcodeControl control)
		: base(control)
	{
		int stringKey = 9;
		bitMasks = new int[10] { 512, 256, 128, 64, 32, 16, 8, 4, 2, 1 };
		startCharacter = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey);
		stopCharacter = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey);
	}

	/// <summary>
	/// Maps 0 to 9 to '0' to '9' and 10 to 35 to 'A' to 'Z', for example 12 gives 65 + 12 - 10 =
	/// 67, which is 'C'; 36 to 43 map to punctuation, and any other index above 35 stays a space.
	/// </summary>
	private static char IndexToChar(short index)
	{
		char result = ' ';
		if (index < 10)
		{
			result = (char)(48 + index);
		}
		else if (index < 36)
		{
			result = (char)(65 + index - 10);
		}
		else
		{
			switch (index)
			{
			case 36:
				result = '-';
				break;
			case 37:
				result = '%';
				break;
			case 38:
				result = '$';
				break;
			case 39:
				result = '*';
				break;
			case 40:
				result = '.';
				break;
			case 41:
				result = '+';
				break;
			case 42:
				result = ' ';
				break;
			case 43:
				result = '/';
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Inverse of IndexToChar; a character outside the table returns -1.
	/// </summary>
	private static int CharToIndex(char character)
	{
		int result = -1;
		if (char.IsDigit(character))
		{
			result = character - 48;
		}
		else if (char.IsLetter(character))
		{
			// Lowercase letters are folded to uppercase, so 'c' (99) becomes 67, and 67 - 65 + 10
			// gives index 12, the same as 'C'.
			result = (short)character;
			if (char.IsLower(character))
			{
				result -= 32;
			}
			result = result - 65 + 10;
		}
		else
		{
			switch (character)
			{
			case ' ':
				result = 42;
				break;
			case '$':
				result = 38;
				break;
			case '%':
				result = 37;
				break;
			case '*':
				result = 39;
				break;
			case '+':
				result = 41;
				break;
			case '-':
				result = 36;
				break;
			case '.':
				result = 40;
				break;
			case '/':
				result = 43;
				break;
			}
		}
		return result;
	}

	internal override string Decode(string value)
	{
		EncodedSegment segment = null;
		string checkDigit = null;
		string result = "";
		int stringKey = 18;
		value = EncodingTables.StripAndPad(value, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey), 6);
		// A check digit is computed and stored only for the Default and Enabled themes; it is
		// handed to SetCheckDigit and is not added to the encoded text here.
		if (Theme == TokenKind.Default || Theme == TokenKind.Enabled)
		{
			segment = new CheckDigitCalculator().Calculate(Source.Symbology, value);
			if (segment != null)
			{
				checkDigit = segment.Digits();
				if (checkDigit != null)
				{
					SetCheckDigit(checkDigit);
				}
			}
		}
		SetDisplayText(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey) + value + Suffix);
		// value gets the same leading string that the display text uses, so the encoded characters
		// begin the same way as what is shown.
		value = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", stringKey) + value;
		// The encoded sequence is start string, value, Suffix, then stop string, in that order.
		string text = startCharacter + value;
		text += Suffix;
		text += stopCharacter;
		for (int i = 0; i < text.Length; i++)
		{
			// A character that maps to -1 makes this lookup throw IndexOutOfRangeException.
			int pattern = patterns[CharToIndex(text[i])];
			// Each input character yields ten output symbols, alternating between the upper-half
			// bit and the lower-half bit at the same position.
			for (int bit = 0; bit < 5; bit++)
			{
				// The mask and shift leave 0 or 1, for example bit 0 tests 512 and shifts by 9, so
				// a set bit 9 writes '2' and a clear one writes '1'.
				switch ((bitMasks[bit] & pattern) >> 9 - bit)
				{
				case 0:
				case 2:
					result += '1';
					break;
				case 1:
				case 3:
					result += '2';
					break;
				}
				// bitMasks[bit + 5] shifted by 4 - bit moves the lower-half bit to position 0, for
				// example bit 0 tests 16 and shifts by 4, so a set bit writes '*' and a clear one
				// writes '0'.
				switch ((bitMasks[bit + 5] & pattern) >> 4 - bit)
				{
				case 0:
				case 2:
					result += '0';
					break;
				case 1:
				case 3:
					result += '*';
					break;
				}
			}
		}
		return result;
	}
}
