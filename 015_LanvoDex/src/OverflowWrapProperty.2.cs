/*
 * Enum-valued overflow-wrap property, built from parsed tokens or an OverflowWrap value.
 * CreateEmpty gives the base class a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : EnumPropertyBase<OverflowWrap>
{
    internal OverflowWrapProperty(CssToken token, IList<CssToken> values) : base(PropertyType.OverflowWrap, token, values)
    {
    }

    internal OverflowWrapProperty(OverflowWrap value) : base(PropertyType.OverflowWrap, value)
    {
    }

    private OverflowWrapProperty()
    {
    }

    protected override PropertyBase<StructValueNode<OverflowWrap>> CreateEmpty()
    {
        return new OverflowWrapProperty();
    }

    /// <summary>
    /// The default is Normal.
    /// </summary>
    public static OverflowWrapProperty CreateDefault()
    {
        return new OverflowWrapProperty(OverflowWrap.Normal);
    }
}
