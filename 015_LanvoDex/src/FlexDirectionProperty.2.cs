/*
 * Defines the flex-direction property, whose value is one FlexDirection enum member. It is built
 * either from a token and a token list or from a fixed value. The private constructor backs
 * CreateEmpty, which gives the base class a blank instance.
 */
using System.Collections.Generic;

internal class FlexDirectionProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.FlexDirection>
{
    internal FlexDirectionProperty(CssToken from, IList<CssToken> to)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection, from, to)
    {
    }

    internal FlexDirectionProperty(LanvoDex.General.Paper.Css.Model.FlexDirection defaultValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection, defaultValue)
    {
    }

    private FlexDirectionProperty()
    {
    }

    protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.FlexDirection>> CreateEmpty()
    {
        return new FlexDirectionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FlexDirectionProperty CreateRow()
    {
        return new FlexDirectionProperty(LanvoDex.General.Paper.Css.Model.FlexDirection.Row);
    }
}
