/*
 * Converts input text into a string of Patterns entries. Each character with code 0 to 127 is
 * mapped through two 128-entry tables: ExtendedCodes supplies symbols that are written out
 * directly, and ChecksumCodes builds a separate text that is handed to CheckDigitCalculator.
 * Decode puts Patterns[47] at both ends of the output and adds a trailing '1'. When Theme allows
 * it, the checksum's patterns go just before the closing entry. A checksum symbol is either a
 * single Alphabet character or a three-character group starting with '(' that selects one of the
 * entries 43 to 46. All tables are static, filled once by the static constructor and shared by
 * every instance.
 */
using GaldeVik.WebUI;

internal class EncodedTextDecoder : EncoderBase {
    /// <summary>
    /// Position lookup for Patterns: a symbol at position k in Alphabet is written as Patterns[k].
    /// Every symbol coming from ExtendedCodes, or from a checksum outside a '(' group, must
    /// therefore occur here. IndexOf returns -1 for a missing symbol, and indexing Patterns with -1
    /// throws IndexOutOfRangeException.
    /// </summary>
    private static string Alphabet;

    /// <summary>
    /// Holds 48 entries. Patterns.Length - 5 through Patterns.Length - 2 therefore resolve to
    /// indexes 43 to 46, and index 47 is the last entry, used to open and close every result.
    /// </summary>
    private static string[] Patterns;

    /// <summary>
    /// Holds 128 entries, one per character code 0 to 127. Each entry is a string of Alphabet
    /// symbols, and each of those symbols is expanded to one Patterns entry in the output.
    /// </summary>
    private static string[] ExtendedCodes;

    /// <summary>
    /// Holds 128 entries, parallel to ExtendedCodes. They are concatenated per input character to
    /// form the text passed to CheckDigitCalculator and are never written to the output directly.
    /// </summary>
    private static string[] ChecksumCodes;

    /// <summary>
    /// Only hands the control to EncoderBase; the instance keeps no state of its own, because all
    /// lookup tables are static.
    /// </summary>
    internal EncodedTextDecoder(BarcodeControl control) : base(control)
	{
	}

    /// <summary>
    /// Builds the output string in three stages: opening entry plus mapped characters, an optional
    /// checksum, then the closing entry and '1'. It throws BarcodeEncodingException when
    /// ForceDisable meets a symbology that IsSupported accepts, or when a '(' group in the checksum
    /// matches none of the known groups.
    /// </summary>
    internal override string Decode(string text)
	{
		char ch = '\0';
		string mapped;
		int i;
		EncodedSegment segment = null;
		string checksum;
		string token;
		string result;
		string checksumText;
		int index;
		char symbol;
		// Runs before any table lookup, so whatever ValidateText rejects never reaches the mapping
		// loop.
		this.ValidateText(text);
		result = "";
		checksumText = "";
		// The opening frame is the last Patterns entry; the same entry is appended again before
		// the trailing '1'.
		result = Patterns[47];
		index = 0;
		while (index < text.Length)
		{
			ch = text[index];
			if (ch <= 127)
			{
				mapped = ExtendedCodes[ch];
				// checksumText grows in input order, one ChecksumCodes entry per accepted
				// character, so the checksum covers exactly the characters that were mapped.
				checksumText += ChecksumCodes[ch];
				i = 0;
				while (i < mapped.Length)
				{
					symbol = mapped[i];
					// Each symbol is turned into a pattern through its position in Alphabet, not
					// through its character code.
					result += Patterns[Alphabet.IndexOf(symbol)];
					i++;
				}
			}
			index++;
		}
		// This check runs after the mapping loop, so table errors surface before Theme errors.
		// ForceDisable is rejected only when IsSupported accepts the symbology; with an
		// unsupported symbology it falls through and the result has no checksum. Any Theme value
		// other than Auto or ForceEnable also skips the checksum.
		if (this.Theme == TokenKind.ForceDisable && CheckDigitCalculator.IsSupported(this.Source.Symbology))
		{
			// The message is formatted with this.Source.Symbology as its single argument.
			throw new BarcodeEncodingException(string.Format(BarCodeHtmlHelper.DecodeString("", 6), this.Source.Symbology));
		}
		if (this.Theme == TokenKind.Auto || this.Theme == TokenKind.ForceEnable)
		{
			// A null segment, or a null result from GetText, leaves the output without checksum
			// patterns instead of failing; the closing entry is still appended.
			segment = new CheckDigitCalculator().CreateBarcode(CodeValue.Aztec, checksumText);
			if (segment != null)
			{
				checksum = segment.GetText();
				if (checksum != null)
				{
					// SetChecksumText receives the whole checksum before the loop consumes it.
					// Remove returns a new string, so the value passed here is not shortened by
					// the loop.
					this.SetChecksumText(checksum);
					// Consumes the checksum from the front until it is empty: one character per
					// plain symbol, three per '(' group. For example, a five-character checksum
					// that starts with a '(' group is consumed in steps of 3, 1 and 1 and appends
					// three Patterns entries.
					while (checksum.Length > 0)
					{
						if (checksum[0] != '(')
						{
							// A plain symbol is looked up in Alphabet, appended, and removed
							// before continue skips the three-character removal below.
							result += Patterns[Alphabet.IndexOf(checksum[0])];
							checksum = checksum.Remove(0, 1);
							continue;
						}
						// Substring(0, 3) needs at least three characters left. A '(' that begins
						// a shorter tail makes Substring throw ArgumentOutOfRangeException.
						token = checksum.Substring(0, 3);
						// The group is tested against DecodeString results in this order and the
						// first match wins, appending Patterns[43], [44], [45] or [46]
						// respectively.
						if (token == BarCodeHtmlHelper.DecodeString("", 6))
						{
							result += Patterns[Patterns.Length - 5];
						}
						else
						{
							if (token == BarCodeHtmlHelper.DecodeString("", 6))
							{
								result += Patterns[Patterns.Length - 4];
							}
							else
							{
								if (token == BarCodeHtmlHelper.DecodeString("", 6))
								{
									result += Patterns[Patterns.Length - 3];
								}
								else
								{
									// A group that matches none of the four comparisons throws
									// BarcodeEncodingException, so Decode returns no partial
									// result.
									if (token != BarCodeHtmlHelper.DecodeString("", 6))
									{
										throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 6));
									}
									result += Patterns[Patterns.Length - 2];
								}
							}
						}
						// Drops the three characters of the group just handled, so the next pass
						// starts at the character after it.
						checksum = checksum.Remove(0, 3);
					}
				}
			}
		}
		// The closing entry comes after any checksum patterns, so the checksum always sits inside
		// the frame opened at the start.
		result += Patterns[47];
		// A single '1' character follows the closing pattern and is the last character of every
		// string Decode returns.
		result = result + '1';
		return result;
	}

    /// <summary>
    /// Runs once, before the type is first used, and fills all four tables. Decode reads them
    /// without null checks and depends on this having completed.
    /// </summary>
    static EncodedTextDecoder()
	{
        // The same key is passed to every DecodeString call in this constructor.
        int break_key = 14;
		EncodedTextDecoder.Alphabet = BarCodeHtmlHelper.DecodeString("", break_key);
		// Order matters: Decode addresses entries by position, by the fixed index 47, and by
		// offsets from Patterns.Length, so inserting or removing an entry shifts all of them.
		EncodedTextDecoder.Patterns = new string[]
        {
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key)
		};
		// Index equals character code. Entry n serves input character n, so all 128 entries must
		// stay in code order.
		EncodedTextDecoder.ExtendedCodes = new string[]
        {
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key)
		};
		// Kept in the same code order as ExtendedCodes, since Decode reads both tables with the
		// same index ch for each character.
		EncodedTextDecoder.ChecksumCodes = new string[]
        {
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key),
			BarCodeHtmlHelper.DecodeString("", break_key)
		};
	}
}
