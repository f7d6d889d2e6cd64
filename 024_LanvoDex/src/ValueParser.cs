/// <summary>
/// Parses a token into a ParsedValue through ValueParsing.vdm. One form reports success with an out
/// value; the other throws ParseException2 carrying the token when parsing fails.
/// </summary>
internal class ValueParser
                : ParserBase<ParsedValue>
{
    public override bool
                __n5feceb66ffc86f38d952786c(CssToken token, out ParsedValue value)
    {
        return ValueParsing.vdm(token, out value);
    }

    public override ParsedValue
                __n5feceb66ffc86f38d952786c(CssToken token)
    {
        ParsedValue value;

        if (__n5feceb66ffc86f38d952786c(token, out value))
        {
            return value;
        }

        throw new ParseException2(token);
    }
}
