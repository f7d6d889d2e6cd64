using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class MarginLeftProperty : CssPropertyValue<ZeroableLength>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MarginLeftProperty" /> class.
    /// </summary>
    internal MarginLeftProperty(Token term, IList<Token> list)
        : base(PropertyType.MarginLeft, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarginLeftProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal MarginLeftProperty(ZeroableLength value)
        : base(PropertyType.MarginLeft, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance61, filled by the base class.
    /// </summary>
    private MarginLeftProperty()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    /// <summary>
    /// auto, or a length.
    /// </summary>
    internal override ZeroableLength ParseValue(IList<Token> list)
    {
        DeclarationValues values = new DeclarationValues(Reader(), list);
        values.Validate();
        Token token = values.FirstValue;
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            return new ZeroableLength(token);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new ZeroableLength(token, length);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<ZeroableLength> CreateInstance()
    {
        return new MarginLeftProperty();
    }

    /// <summary>
    /// Default left margin is zero; ZeroableLength lets a unitless zero stand in for a length.
    /// </summary>
    public static MarginLeftProperty Initial()
    {
        return new MarginLeftProperty(ZeroableLength.CreateZero());
    }
}
