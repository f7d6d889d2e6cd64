/// <summary>
/// Adapts ColorParser to IParser. The out-parameter overload forwards to ColorParser.TryParse, and
/// the single-argument overload calls it and throws CssUnexpectedTokenException on failure instead
/// of returning false.
/// </summary>
internal class ColorValueParser : IParser<ColorProvider>
{
    public override bool __n5feceb66ffc86f38d952786c(CssToken vValue, out ColorProvider vResult)
    {
        return ColorParser.TryParse(vValue, out vResult);
    }

    public override ColorProvider __n5feceb66ffc86f38d952786c(CssToken vValue)
    {
        ColorProvider vResult;

        if (!this.__n5feceb66ffc86f38d952786c(vValue, out vResult))
        {
            throw new CssUnexpectedTokenException(vValue);
        }

        return vResult;
    }
}
