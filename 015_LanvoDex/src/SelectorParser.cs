/// <summary>
/// Parses color values.
/// </summary>
internal class SelectorParser : ValueParser<ColorValue>
{
    /// <summary>
    /// Parsing is handed entirely to CssColorParser.
    /// </summary>
    public override bool TryParse(Token token, out ColorValue value)
    {
        return CssColorParser.TryParse(token, out value);
    }

    /// <summary>
    /// Throwing form of TryParse: a token that CssColorParser cannot read raises
    /// UnexpectedTokenException carrying that token.
    /// </summary>
    public override ColorValue Parse(Token token)
    {
        ColorValue value;
        if (!TryParse(token, out value))
        {
            throw new UnexpectedTokenException(token);
        }
        return value;
    }

    public SelectorParser()
    {
    }
}
