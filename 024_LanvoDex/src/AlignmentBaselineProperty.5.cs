/*
 * Models the alignment-baseline CSS property with an AlignmentBaseline value, built either from a
 * parsed term and its term list or directly from an enum value; both internal constructors tag it
 * with PropertyType.AlignmentBaseline, and CreateBaseline is a shortcut for the Baseline value.
 */
using System.Collections;

using System.Collections.Generic;



using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Css;

internal class AlignmentBaselineProperty : CssPropertyBase<AlignmentBaseline>
{
    internal AlignmentBaselineProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.AlignmentBaseline, term, terms)
    {
    }

    internal AlignmentBaselineProperty(AlignmentBaseline value) : base(PropertyType.AlignmentBaseline, value)
    {
    }

    private AlignmentBaselineProperty()
    {
    }

    /// <summary>
    /// Hands the base class a new instance made by the private constructor, which passes neither a
    /// property type nor a value.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<AlignmentBaseline>> CreateEmpty()
    {
        return new AlignmentBaselineProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AlignmentBaselineProperty CreateBaseline()
    {
        return new AlignmentBaselineProperty(AlignmentBaseline.Baseline);
    }
}
