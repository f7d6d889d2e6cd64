internal class ColorValueParser : ValueParser<ColorData>
{
    public ColorValueParser()
    {
    }

    public override bool TryResolve(TokenReader reader, out ColorData color)
    {
        return ColorParser.TryParseColor(reader, out color);
    }

    public override ColorData Resolve(TokenReader reader)
    {
        ColorData color;
        if (!TryResolve(reader, out color))
        {
            throw new CssParseException(reader);
        }
        return color;
    }
}
