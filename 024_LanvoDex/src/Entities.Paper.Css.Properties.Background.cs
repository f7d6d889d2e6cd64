/*
 * Splits a whitespace-separated shorthand value into up to four sub-property items: decoration
 * colours, decoration lines, border line styles and paint-area skip keywords.
 * ConvertToSubProperties sorts each token into one of these groups by its token type and appends
 * one item per non-empty group to the parent list. GetDefaultValues supplies the four initial
 * items, and CreateEmptyTypedProperty supplies a blank instance of this class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents background property.
/// </summary>
internal class BackgroundProperty : MultiValueProperty
{
    internal BackgroundProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.Background, term, specificityStack)
    {
    }

    /// <summary>
    /// Parameterless instance returned by CreateEmptyTypedProperty.
    /// </summary>
    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Token order in the input does not matter, because each token is bucketed by type and each
    /// group is emitted in a fixed order. For example, "dotted red underline" yields a colour item
    /// with [red], a line item with [underline] and a style item with [dotted], in that order.
    /// </summary>
    protected override AnimationItemList ConvertToSubProperties(IList<CssTerm> sequence, AnimationItemList parent)
    {
        if (sequence.Count == 0)
        {
            // An empty sequence has no token to report, so the error carries the property's own
            // context.
            throw new CssParseException(MainContext);
        }

        var colors = new List<CssTerm>();
        var lines = new List<CssTerm>();
        var styles = new List<CssTerm>();
        var skips = new List<CssTerm>();

        for (int i = 0; i < sequence.Count; i++)
        {
            var item = sequence[i];
            var type = item.TokenType;

            switch (type)
            {
                case TokenType.Hexcolor:
                // Any plain identifier that the tokenizer did not classify as one of the keywords
                // below is treated as a colour.
                case TokenType.Ident:
                case TokenType.Color:
                    colors.Add(item);
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    lines.Add(item);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordWavy:
                    styles.Add(item);
                    break;
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                    skips.Add(item);
                    break;
                default:
                    // One unrecognised token aborts the whole value, and nothing is added to
                    // parent in that case.
                    throw new CssParseException(item);
            }
        }

        // Groups with no tokens add nothing, so parent can receive fewer than four items.
        if (colors.Count != 0)
        {
            parent.Add(new TextDecorationColorProperty(MainContext, colors));
        }

        if (lines.Count != 0)
        {
            parent.Add(new TextDecorationItem(MainContext, lines));
        }

        if (styles.Count != 0)
        {
            parent.Add(new BorderStyleItem(MainContext, styles));
        }

        if (skips.Count != 0)
        {
            parent.Add(new PaintAreaItem(MainContext, skips));
        }

        return parent;
    }

    /// <summary>
    /// Same four groups, in the same order as ConvertToSubProperties appends them.
    /// </summary>
    protected override AnimationItemList GetDefaultValues()
    {
        return new AnimationItemList()
        {
            TextDecorationColorProperty.CreateDefault(),
            TextDecorationItem.Initial,
            BorderStyleItem.Initial,
            PaintAreaItem.Initial
        };
    }

    protected override CssPropertyBase<AnimationValue> CreateEmptyTypedProperty()
    {
        return new BackgroundProperty();
    }
}
