using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the CSS left property.
/// </summary>
internal class LeftProperty : TypedProperty<ZIndexValue>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="f">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal LeftProperty(TokenReader f, IList<TokenReader> values) : base(PropertyType.Left, f, values)
    { }

    internal LeftProperty(ZIndexValue c) : base(PropertyType.Left, c)
    { }

    private LeftProperty() { }

    /// <summary>
    /// Parses the values.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns></returns>
    internal override ZIndexValue Header(IList<TokenReader> values)
    {
        ValueParser2 p = new ValueParser2(PType(), values);
        p.SkipWhiteSpaces();
        AddChild(p.Optional());

        TokenReader primary = p.Current;
        TokenType type = primary.Type;

        if (type == TokenType.KeywordAuto)
        {
            return new ZIndexValue(primary);
        }

        CssMeasure value;
        if (new LengthParser().TryParse(primary, out value))
        {
            return new ZIndexValue(primary, value);
        }
        throw new CssParseException(primary);
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<ZIndexValue> CreateEmpty()
    {
        return new LeftProperty();
    }

    public static LeftProperty CreateInitial
    {
        get
        {
            return new LeftProperty(ZIndexValue.CreateAuto());
        }
    }
}
