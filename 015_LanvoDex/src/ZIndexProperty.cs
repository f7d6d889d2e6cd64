using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css z index value class
/// </summary>
internal class ZIndexProperty : CssPropertyValue<NullableLengthValue>
{
    #region Constructors

    internal ZIndexProperty(Token token, IList<Token> tokens) : base(PropertyType.ZIndex, token, tokens) { }

    internal ZIndexProperty(NullableLengthValue value) : base(PropertyType.ZIndex, value) { }

    private ZIndexProperty() { }

    #endregion

    #region Methods

    /// <summary>
    /// Used by the base class to get a blank instance of this exact type.
    /// </summary>
    /// <summary>
    /// auto, or an integer.
    /// </summary>
    internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            return new NullableLengthValue(token);
        }
        if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            throw new UnexpectedTokenException(token);
        }
        return new NullableLengthValue(token, new CssValueParser(true).Parse(token));
    }

    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new ZIndexProperty();
    }

    /// <summary>
    /// Each read returns a new instance holding NullableLengthValue.Default, so callers may change
    /// it freely.
    /// </summary>
    public static ZIndexProperty CreateZIndex
    {
        get
        {
            return new ZIndexProperty(NullableLengthValue.Default);
        }
    }
    #endregion
}
