/// <summary>
/// Tells the symbol-font kind (BodyFormat) of a font from its name as it is read: BlockDecoder feeds the text bytes of an
/// RTF font-table entry (255 for a token that is not text; the entry's name ends at ';'), WordMarkupConverter the
/// characters of a style attribute (the name after "font-family:"). Symbol for the Symbol font, Wingdings for the
/// Wingdings fonts, Unicode (plain text) otherwise - the same choice as CharCodes.TryParse makes for a SYMBOL field's \f.
/// From its callers; no copy holds it.
/// </summary>
internal struct AttributeSet
{
	private const int MaxLength = 64;
	private char[] text;
	private int length;
	private bool complete;

	internal bool IsComplete()
	{
		return complete;
	}

	internal void Add(byte value)
	{
		if (value != 255)
		{
			Add((char)value);
		}
	}

	internal void Add(char value)
	{
		if (complete)
		{
			return;
		}
		if (text == null)
		{
			text = new char[MaxLength];
		}
		text[length++] = value;
		if (length == MaxLength)
		{
			complete = true;
		}
	}

	internal BodyFormat Result()
	{
		if (length == 0)
		{
			return BodyFormat.Unicode;
		}
		string value = new string(text, 0, length);
		int family = value.IndexOf("font-family", System.StringComparison.OrdinalIgnoreCase);
		if (family >= 0)
		{
			int colon = value.IndexOf(':', family);
			value = colon < 0 ? string.Empty : value.Substring(colon + 1);
		}
		int end = value.IndexOfAny(new char[] { ';', ',' });
		if (end >= 0)
		{
			value = value.Substring(0, end);
		}
		value = value.Trim().Trim('"', '\'').Trim();
		if (value.StartsWith("Wingdings", System.StringComparison.OrdinalIgnoreCase))
		{
			return BodyFormat.Wingdings;
		}
		if (value.Equals("Symbol", System.StringComparison.OrdinalIgnoreCase))
		{
			return BodyFormat.Symbol;
		}
		return BodyFormat.Unicode;
	}
}
