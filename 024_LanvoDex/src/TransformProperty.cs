/// <summary>
/// Binds the Transform property type to a TransformValueParser, which Header builds from the value
/// tokens. CreateEmpty returns a bare instance through the private constructor. CreateDefault wraps
/// the parser that TransformValueParser.Create returns.
/// </summary>
internal class TransformProperty : TypedProperty<TransformValueParser> 
{
    internal TransformProperty(TokenReader header, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, header, tokens)
    {
    }

    internal TransformProperty(TransformValueParser value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Transform, value)
    {
    }

    private TransformProperty()
    {
    }

    internal override TransformValueParser Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        // Each call builds a new parser over the given tokens; nothing is cached between calls.
        return new TransformValueParser(tokens);
    }

    protected override TypedProperty<TransformValueParser> CreateEmpty()
    {
        return new TransformProperty();
    }

    public static TransformProperty CreateDefault()
    {
        return new TransformProperty(TransformValueParser.Create());
    }
}
