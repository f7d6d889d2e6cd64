/*
 * Parses the border-right-width declaration into BorderWidthValues. Header validates the tokens
 * with ValueParser2 and copies the parser's priority onto the declaration. It then accepts either
 * one of the thin, thick or medium keywords, mapped to a BorderWidth enum member, or a length.
 * Anything else raises CssParseException naming the offending token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the border-right-width property.
/// </summary>
internal class BorderRightWidthProperty : TypedProperty<BorderWidthValues>
{
    internal BorderRightWidthProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.BorderRightWidth, owner, values)
    {
    }
    internal BorderRightWidthProperty(BorderWidthValues arg) : base(PropertyType.BorderRightWidth, arg)
    {
    }
    private BorderRightWidthProperty()
    {
    }
    internal override BorderWidthValues Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(Owner(), values);
        parser.Validate();
        ((Declaration)this).SetPriority(parser.Priority());
        TokenReader value = parser.Value();
        // Only the three width keywords go to the enum parser; every other token type falls
        // through to the length attempt.
        switch(value.GetTokenType())
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                BorderWidth borderWidth;
                if(new EnumKeywordParser<BorderWidth>().TryParse(value, out borderWidth))
                {
                    return new BorderWidthValues(value, borderWidth);
                }
                // A width keyword that fails to map to a BorderWidth member is an error here and
                // is not retried as a length.
                throw new CssParseException(value);
        }
        Length length;
        if(new LengthParser().TryParse(value, out length))
        {
            return new BorderWidthValues(value, length);
        }
        throw new CssParseException(value);
    }
    protected override TypedProperty<BorderWidthValues> CreateEmpty()
    {
        return new BorderRightWidthProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderRightWidthProperty CreateDefault()
    {
        // The default comes from BorderWidthValues.CreateInitial, not from a CreateDefault on the
        // value type.
        return new BorderRightWidthProperty(BorderWidthValues.CreateInitial());
    }
}
