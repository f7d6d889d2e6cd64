/*
 * Holds a text-emphasis-position declaration as an EmphasisPosition built from exactly two tokens;
 * the default comes from EmphasisPosition.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionValue : CssPropertyBase<EmphasisPosition>
{
    internal TextEmphasisPositionValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.TextEmphasisPosition, name, tokens)
    {
    }

    /// <summary>
    /// Private, so outside code gets a preset value only through CreateDefault.
    /// </summary>
    private TextEmphasisPositionValue(EmphasisPosition value)
        : base(PropertyType.TextEmphasisPosition, value)
    {
    }

    private TextEmphasisPositionValue()
    {
    }

    internal override EmphasisPosition Parse(IList<CssToken2> tokens)
    {
        // Exactly two tokens are required, for example a vertical and a horizontal keyword; one or
        // three tokens raise an error that points at the property name token. No priority is read
        // here.
        if (tokens.Count != 2)
        {
            throw new CssSyntaxException(NameToken);
        }
        // The tokens are passed in their written order.
        return new EmphasisPosition(tokens[0], tokens[1]);
    }

    protected override CssPropertyBase<EmphasisPosition> CreateEmpty()
    {
        return new TextEmphasisPositionValue();
    }

    internal static TextEmphasisPositionValue CreateDefault()
    {
        return new TextEmphasisPositionValue(EmphasisPosition.CreateDefault());
    }
}
