/*
 * Defines the drop-initial-after-align property. It uses the same AlignmentBaseline enum as
 * alignment-baseline and differs only in the PropertyType it passes to the base. It is built from
 * tokens or from a fixed enum value, and CreateEmpty returns a blank instance through the private
 * constructor.
 */
using System.Collections.Generic;

internal class DropInitialAfterAlignProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>
{
    internal DropInitialAfterAlignProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign, from, to)
    {
    }

    internal DropInitialAfterAlignProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline defaultValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAlign, defaultValue)
    {
    }

    private DropInitialAfterAlignProperty()
    {
    }

    protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.AlignmentBaseline>> CreateEmpty()
    {
        return new DropInitialAfterAlignProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialAfterAlignProperty CreateBaseline()
    {
        return new DropInitialAfterAlignProperty(LanvoDex.General.Paper.Css.Model.AlignmentBaseline.Baseline);
    }
}
