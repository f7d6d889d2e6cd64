/// <summary>
/// Parses a value through ParseHelper.TryParseValue; Parse throws ParseException with the reader
/// when TryParse fails.
/// </summary>
internal class ValueParser : ParserBase<ParsedValue>
{
	public override bool TryParse(TokenReader reader, out ParsedValue value)
	{
		return ParseHelper.TryParseValue(reader, out value);
	}

	public override ParsedValue Parse(TokenReader reader)
	{
		ParsedValue value;
		if (!TryParse(reader, out value))
		{
			throw new ParseException(reader);
		}
		return value;
	}
}
