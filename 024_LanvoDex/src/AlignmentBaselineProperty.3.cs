/*
 * Models the alignment-baseline CSS property as an enum-valued property tagged
 * PropertyType.AlignmentBaseline, built from a parsed term and its value list or from a given
 * AlignmentBaseline value.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class AlignmentBaselineProperty : EnumPropertyBase<AlignmentBaseline>
{
    internal AlignmentBaselineProperty(CssTerm term, IList<CssTerm> valueList) 
        : base(PropertyType.AlignmentBaseline, term, valueList)
    {}

    internal AlignmentBaselineProperty(AlignmentBaseline init)
        : base(PropertyType.AlignmentBaseline, init)
    { }

    private AlignmentBaselineProperty()
    {}

    /// <summary>
    /// Hands the base class a bare instance of this exact subclass via the private constructor.
    /// </summary>
    protected override PropertyBase<PropertyValue2<AlignmentBaseline>> CreateInstance()
    {
        return new AlignmentBaselineProperty();
    }

    public static AlignmentBaselineProperty CreateBaseline()
    {
        return new AlignmentBaselineProperty(AlignmentBaseline.Baseline);
    }
}
