/*
 * Models the alignment-baseline CSS property as an enum-valued property, built either from parsed
 * CSS terms or from a direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;

internal class AlignmentBaselineProperty
    : EnumProperty<AlignmentBaseline>
{
    #region construct

    internal AlignmentBaselineProperty(CssTerm original, IList<CssTerm> list)
        : base(PropertyType.AlignmentBaseline, original, list)
    {

    }

    internal AlignmentBaselineProperty(AlignmentBaseline value)
        : base(PropertyType.AlignmentBaseline, value)
    {

    }

    private AlignmentBaselineProperty()
    {

    }

    #endregion

    /// <summary>
    /// Returns an empty instance through the private parameterless constructor, which nothing else
    /// in this class calls.
    /// </summary>
    protected override CssProperty<CssValue2<AlignmentBaseline>> CreateInstance()
    {
        return new AlignmentBaselineProperty();
    }

    /// <summary>
    /// Each call builds a new instance holding the Baseline value, so callers never share one
    /// object.
    /// </summary>
    public static AlignmentBaselineProperty CreateBaseline()
    {
        return new AlignmentBaselineProperty(AlignmentBaseline.Baseline);
    }
}
