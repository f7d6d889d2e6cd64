/*
 * Defines the alignment-baseline property, whose value is one AlignmentBaseline enum member. One
 * constructor takes a token and a token list, another takes a ready enum value, and the private
 * parameterless one backs CreateEmpty, which gives the base class a blank instance of this same
 * type.
 */
using System.Collections.Generic;

internal class AlignmentBaselineProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
    internal AlignmentBaselineProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, from, to)
    {
    }

    internal AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline defaultValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AlignmentBaseline, defaultValue)
    {
    }

    private AlignmentBaselineProperty()
    {
    }

    protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>> CreateEmpty()
    {
        return new AlignmentBaselineProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AlignmentBaselineProperty CreateBaseline()
    {
        return new AlignmentBaselineProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline);
    }
}
