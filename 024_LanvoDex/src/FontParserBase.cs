/// <summary>
/// Abstract contract for parsers that read Argb entries, initialize from a Brush and clone
/// themselves.
/// </summary>
internal abstract class FontParserBase : Parser2
{
    public abstract Argb ReadEntry(ParseInput A_0);

    public abstract void Initialize(Brush A_0);

    public abstract FontParserBase CloneParser();

    public virtual ParseResult ResolveValue(ParseInput A_0)
    {
        return ParseResult.ᜀ();
    }
}
