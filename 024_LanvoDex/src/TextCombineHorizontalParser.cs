/*
 * Holds the text-combine-horizontal property as a TextCombineValue; the token-list override turns
 * tokens into that value, and Create gives the default from TextCombineValue.npx().
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class TextCombineHorizontalParser : CssProperty<TextCombineValue>
{
    internal TextCombineHorizontalParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.TextCombineHorizontal, originalToken, tokens)
    {
    }

    internal TextCombineHorizontalParser(TextCombineValue value) : base(PropertyType.TextCombineHorizontal, value)
    {
    }

    private TextCombineHorizontalParser()
    {
    }

    /// <summary>
    /// Only the count is checked here: an empty list throws CssParseException, and any non-empty
    /// list is passed whole, every token included, to the TextCombineValue constructor.
    /// </summary>
    internal override TextCombineValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new CssParseException(ilz());
        }
        return new TextCombineValue(tokens);
    }

    protected override CssProperty<TextCombineValue> __n5feceb66ffc86f38d952786c()
    {
        return new TextCombineHorizontalParser();
    }

    public static TextCombineHorizontalParser Create()
    {
        return new TextCombineHorizontalParser(TextCombineValue.npx());
    }
}
