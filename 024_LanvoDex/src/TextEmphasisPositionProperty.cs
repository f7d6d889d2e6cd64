/*
 * Defines the text-emphasis-position property. Parse turns the declaration's tokens into an
 * EmphasisPositionValue, Initial() uses the EmphasisPositionValue.uol() default, and CreateEmpty
 * gives the base a blank instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisPositionProperty : PropertyBase<EmphasisPositionValue>
{
    #region ctors

    internal TextEmphasisPositionProperty(CssToken unparsed, IList<CssToken> tokens)
        : base(PropertyType.TextEmphasisPosition, unparsed, tokens)
    {
    }

    private TextEmphasisPositionProperty(EmphasisPositionValue value)
        : base(PropertyType.TextEmphasisPosition, value)
    {
    }

    private TextEmphasisPositionProperty()
    {
    }

    #endregion

    internal override EmphasisPositionValue Parse(IList<CssToken> tokens)
    {
        // Exactly two tokens are required: zero, one or three throw a CssParseException built from
        // ikz(), and the two tokens reach EmphasisPositionValue in their given order.
        if (tokens.Count != 2)
            throw new CssParseException(this.ikz());

        return new EmphasisPositionValue(tokens[0], tokens[1]);
    }

    protected override PropertyBase<EmphasisPositionValue> CreateEmpty()
    {
        return new TextEmphasisPositionProperty();
    }

    #region static

    internal static TextEmphasisPositionProperty Initial()
    {
        return new TextEmphasisPositionProperty(EmphasisPositionValue.uol());
    }

    #endregion
}
