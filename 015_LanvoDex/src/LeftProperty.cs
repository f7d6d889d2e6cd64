/// <summary>
/// Left property holding a NullableLengthValue, which is either the auto keyword or a parsed
/// length. ParseValue validates the declaration, checks the first value for auto before trying a
/// length, and throws for anything else. Create uses NullableLengthValue.Default().
/// </summary>
internal class LeftProperty : CssPropertyValue<NullableLengthValue> {
    internal LeftProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, token, values)
    {
    }

    internal LeftProperty(NullableLengthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, value)
    {
    }

    private LeftProperty()
        : base()
    {
    }

    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // auto is tested first and stored with its token only, with no length attached.
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            return new NullableLengthValue(token);
        }
        CssLength length;
        // A token that CssValueParser accepts as a length is stored with both the token and the
        // parsed CssLength.
        if (new CssValueParser().TryParse(token, out length))
        {
            return new NullableLengthValue(token, length);
        }
        // Reached when the first value is neither auto nor a length.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new LeftProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LeftProperty Create()
    {
        return new LeftProperty(NullableLengthValue.Default());
    }
}
