/*
 * Holds a text-emphasis-position declaration as a TextEmphasisPositionValue built from exactly two
 * tokens. Initial uses the value type's Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionProperty : CssPropertyValue<TextEmphasisPositionValue>
{
    internal TextEmphasisPositionProperty(Token name, IList<Token> tokens) : base(PropertyType.TextEmphasisPosition, name, tokens) { }

    private TextEmphasisPositionProperty(TextEmphasisPositionValue value) : base(PropertyType.TextEmphasisPosition, value) { }

    private TextEmphasisPositionProperty() { }

    internal override TextEmphasisPositionValue ParseValue(IList<Token> tokens)
    {
        // One token and three tokens are both rejected, with the reader position reported. The two
        // tokens are passed in their written order, first then second.
        if (tokens.Count != 2)
            throw new UnexpectedTokenException(Reader());

        return new TextEmphasisPositionValue(tokens[0], tokens[1]);
    }

    protected override CssPropertyValue<TextEmphasisPositionValue> CreateInstance()
    {
        return new TextEmphasisPositionProperty();
    }

    internal static TextEmphasisPositionProperty Initial
    {
        get { return new TextEmphasisPositionProperty(TextEmphasisPositionValue.Default); }
    }
}
