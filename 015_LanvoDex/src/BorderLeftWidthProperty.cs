/*
 * Parses and holds the border-left-width property as a BorderWidthProperty. ParseValue takes the
 * first declaration value, tries a border-width keyword first and a length second, and throws when
 * neither fits. CreateInstance supplies an empty instance through the private constructor.
 * CreateInitial builds a medium width and CreateAlternate builds a zero width.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents css property "border-left-width"
/// </summary>
internal class BorderLeftWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderLeftWidthProperty(Token errorTerm, IList<Token> terms)
        : base(PropertyType.BorderLeftWidth, errorTerm, terms)
    {
    }

    internal BorderLeftWidthProperty(BorderWidthProperty val)
        : base(PropertyType.BorderLeftWidth, val)
    {
    }

    private BorderLeftWidthProperty()
    {
    }

    /// <summary>
    /// thin, medium or thick, or a length.
    /// </summary>
    internal override BorderWidthProperty ParseValue(IList<Token> terms)
    {
        DeclarationValues values = new DeclarationValues(Reader(), terms);
        // Validate runs before FirstValue is read; this method uses only the first value and does
        // not look at any later ones.
        values.Validate();
        Token token = values.FirstValue;
        LanvoDex.General.Paper.Css.Model.BorderWidth keyword;
        // The keyword is tried before the length, so a token the keyword converter accepts never
        // reaches the length parser.
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out keyword))
        {
            return new BorderWidthProperty(token, keyword);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new BorderWidthProperty(token, length);
        }
        // Reached when the first value is neither a border-width keyword nor a length the parser
        // accepts.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new BorderLeftWidthProperty();
    }
    public static BorderLeftWidthProperty CreateInitial()
    {
        return new BorderLeftWidthProperty(BorderWidthProperty.CreateMedium());
    }
    public static BorderLeftWidthProperty CreateAlternate()
    {
        return new BorderLeftWidthProperty(BorderWidthProperty.CreateZero());
    }
}
