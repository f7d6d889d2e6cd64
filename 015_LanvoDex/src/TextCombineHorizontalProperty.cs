/*
 * Holds the horizontal text-combine value by handing the whole token list to TextCombineProperty,
 * with none as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextCombineHorizontalProperty : CssPropertyValue<TextCombineProperty>
{
    internal TextCombineHorizontalProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.TextCombineHorizontal, declaration, tokens)
    {
    }

    internal TextCombineHorizontalProperty(TextCombineProperty sample)
        : base(PropertyType.TextCombineHorizontal, sample)
    {
    }

    private TextCombineHorizontalProperty()
    {
    }

    internal override TextCombineProperty ParseValue(IList<Token> tokens)
    {
        // An empty list is reported at the reader position. Otherwise every token, not just the
        // first, is passed on unchanged.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        return new TextCombineProperty(tokens);
    }

    protected override CssPropertyValue<TextCombineProperty> CreateInstance()
    {
        return new TextCombineHorizontalProperty();
    }

    public static TextCombineHorizontalProperty CreateInitial()
    {
        return new TextCombineHorizontalProperty(TextCombineProperty.CreateNone());
    }
}
