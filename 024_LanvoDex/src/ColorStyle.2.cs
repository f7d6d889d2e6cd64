internal partial class ColorStyle : ColorEffectBase
{
    public ColorStyle()
    {
    }

    public ColorStyle(string value)
    {
        Value(value);
    }

    public string Value()
    {
        // A null name is replaced with an empty string and stored, so Value() never returns null
        // and Resolve can test Length safely.
        if (colorName == null)
        {
            colorName = string.Empty;
        }

        return colorName;
    }

    public void Value(string value)
    {
        colorName = value;
    }

    protected override ArgbColor Resolve(ActionContext context)
    {
        // An empty name resolves to ArgbColor.Empty without calling the parser.
        if (Value().Length == 0)
        {
            return ArgbColor.Empty;
        }

        return ParseColor(Value());
    }

    public override ClonedOperand Clone()
    {
        ColorStyle clone = new ColorStyle();
        clone.Value(Value());
        // The name is copied first, then CopyTo copies the members held by the base class onto the
        // clone.
        CopyTo(clone);
        return clone;
    }

    internal static ArgbColor ParseColor(string value)
    {
        // OR-ing with -16777216 (0xFF000000) sets the top eight bits, so the alpha byte is always
        // fully opaque whatever the parsed RGB value holds.
        int argb = ColorParser.ParseRgb(value) | -16777216;
        return new ArgbColor(argb);
    }
}
