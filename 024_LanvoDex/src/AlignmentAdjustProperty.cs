/*
 * Defines the alignment-adjust property on top of the generic CssProperty2 base. Terms are parsed
 * into an AlignmentAdjustValue in BuildValue, or a ready value is wrapped directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignmentAdjustProperty : CssProperty2<AlignmentAdjustValue>
{
    internal AlignmentAdjustProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.AlignmentAdjust, token, tokens)
    {

    }

    internal AlignmentAdjustProperty(AlignmentAdjustValue origin)
        : base(PropertyType.AlignmentAdjust, origin)
    {
    }

    private AlignmentAdjustProperty()
    {
    }

    internal override AlignmentAdjustValue BuildValue(IList<CssTerm> terms)
    {
        CssValueParser alignmentAdjust = new CssValueParser(GetParseContext(), terms);

        return new AlignmentAdjustValue(alignmentAdjust.ParseAlignmentAdjust());
    }

    /// <summary>
    /// Returns a blank instance from the private constructor, which passes no property type, terms
    /// or value to the base.
    /// </summary>
    protected override CssProperty2<AlignmentAdjustValue> CreateEmpty()
    {
        return new AlignmentAdjustProperty();
    }

    /// <summary>
    /// Wraps the value type's own default, so no terms are parsed.
    /// </summary>
    public static AlignmentAdjustProperty CreateDefault()
    {
        return new AlignmentAdjustProperty(AlignmentAdjustValue.CreateDefault());
    }
}
