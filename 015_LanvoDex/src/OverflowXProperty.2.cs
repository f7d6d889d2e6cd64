using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Expands an overflow-x shorthand into two longhand entries: an OverflowXProperty2 and a
/// SimpleProperty, always added in that order. One token goes whole to both entries. Two tokens
/// either mark the value as important, which passes the parsed value to both, or split as first
/// token to the first entry and second to the second. CreateInitialValues supplies the initial
/// value of both entries in the same order.
/// </summary>
internal class OverflowXProperty : ShorthandProperty
{
    internal OverflowXProperty(TokenReader token, IList<TokenReader> next)
        : base(PropertyType.OverflowX, token, next) { }

    private OverflowXProperty() : base() { }

    protected override PropertyList ExpandValues(IList<TokenReader> tokens, PropertyList result)
    {
        if (tokens.Count == 1)
        {
            result.Add(new OverflowXProperty2(this.Property, tokens));
            result.Add(new SimpleProperty(this.Property, tokens));
        }
        else if (tokens.Count == 2)
        {
            // ParsedValueProperty decides whether the second token is the importance marker or a
            // second value.
            ParsedValueProperty property = new ParsedValueProperty(this.Property, tokens);
            if (property.IsImportant())
            {
                result.Add(new OverflowXProperty2(this.Property, new TokenReader[] { property.GetValue() }));
                result.Add(new SimpleProperty(this.Property, new TokenReader[] { property.GetValue() }));
            }
            else
            {
                // For a value such as "a b", "a" goes to OverflowXProperty2 and "b" to
                // SimpleProperty.
                result.Add(new OverflowXProperty2(this.Property, new TokenReader[] { tokens[0] }));
                result.Add(new SimpleProperty(this.Property, new TokenReader[] { tokens[1] }));
            }
        }
        else
        {
            // Three or more tokens are rejected, and the exception points at the third token.
            throw new CssParseException(tokens[2]);
        }

        return result;
    }

    protected override PropertyList CreateInitialValues()
    {
        PropertyList result = new PropertyList();
        result.Add(OverflowXProperty2.Initial);
        result.Add(SimpleProperty.Initial);
        return result;
    }

    protected override TypedStyleProperty<DeclarationListText> CreateInstance()
    {
        return new OverflowXProperty();
    }
}
