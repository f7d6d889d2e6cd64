/*
 * Builds the word-break CSS property from a CSS term and its sibling terms, or directly from a
 * WordBreak value.
 */
using System.Collections.Generic;

/// <summary>
/// Specifies whether to use word-internal line breaks.
/// </summary>
internal class WordBreakProperty : CssProperty<LanvoDex.General.Paper.Css.Model.WordBreak>
{
    internal WordBreakProperty(CssTerm box, IList<CssTerm> siblingBoxes)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordBreak, box, siblingBoxes)
    {
    }

    internal WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordBreak, value)
    {
    }

    private WordBreakProperty()
    {

    }

    /// <summary>
    /// Gives the base class a new instance of this exact type, made with the private parameterless
    /// constructor.
    /// </summary>
    protected override CssProperty2<CssTypedValue<LanvoDex.General.Paper.Css.Model.WordBreak>> CreateEmpty()
    {
        return new WordBreakProperty();
    }

    /// <summary>
    /// Shortcut for a property set to WordBreak.Normal.
    /// </summary>
    public static WordBreakProperty CreateNormal()
    {
        return new WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak.Normal);
    }
}
